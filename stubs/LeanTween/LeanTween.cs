// Stand-in for the LeanTween tweening library, written for this project: the members that src/ calls.
// Tweens advance with the engine stand-in's frames (linear easing), call their update with the
// in-between values, then their onComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutQuad, easeInQuad, easeInOutQuad, easeOutCubic, easeOutBack }

public class LTDescr
{
    internal GameObject target;
    internal float time, delay, elapsed;
    internal Action start;
    internal Action<float> update;
    internal Action onComplete;
    internal bool started;

    public int id { get; internal set; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    /// <summary>
    /// The easing argument is ignored here, as in the three calls below, so every tween stays
    /// linear; LeanTween itself applies the chosen easing curve.
    /// </summary>
    public LTDescr setEase(LeanTweenType easeType) { return this; }
    public LTDescr setEaseOutQuad() { return this; }
    public LTDescr setEaseInQuad() { return this; }
    public LTDescr setEaseInOutQuad() { return this; }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int nextId;

    static LeanTween() { Engine.FrameTick += Tick; }

    static LTDescr Add(GameObject target, float time, Action start, Action<float> update)
    {
        var tween = new LTDescr { id = ++nextId, target = target, time = time, start = start, update = update };
        tweens.Add(tween);
        return tween;
    }

    static void Tick(float dt)
    {
        foreach (var tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween)) continue;
            if (tween.target == null) { tweens.Remove(tween); continue; }
            tween.elapsed += dt;
            if (tween.elapsed < tween.delay) continue;
            if (!tween.started) { tween.started = true; tween.start?.Invoke(); }
            float t = tween.time <= 0f ? 1f : Mathf.Clamp01((tween.elapsed - tween.delay) / tween.time);
            tween.update(t);
            if (t < 1f) continue;
            tweens.Remove(tween);
            tween.onComplete?.Invoke();
        }
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, null, t => callOnUpdate(Mathf.Lerp(from, to, t)));
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        return Add(gameObject, time, null, t => callOnUpdate(new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t))));
    }

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        return Add(gameObject, time, null, t => callOnUpdate(Vector3.Lerp(from, to, t)));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = gameObject.transform.localPosition, t => gameObject.transform.localPosition = Vector3.Lerp(from, to, t));
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Quaternion from = Quaternion.identity;
        return Add(gameObject, time, () => from = gameObject.transform.localRotation, t => gameObject.transform.localRotation = Quaternion.Slerp(from, Quaternion.Euler(to), t));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.one;
        return Add(gameObject, time, () => from = gameObject.transform.localScale, t => gameObject.transform.localScale = Vector3.Lerp(from, to, t));
    }

    public static void cancel(int uniqueId) { tweens.RemoveAll(t => t.id == uniqueId); }
    public static LTDescr descr(int uniqueId) { return tweens.Find(t => t.id == uniqueId); }
}
