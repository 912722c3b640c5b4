// Stand-in for the Unity player itself, written for this project: the frame loop (fixed steps, the
// MonoBehaviour life cycle called by reflection, coroutines, invokes, animators, tweens, destroys,
// scene loads) and the device hooks (keys, touches, pointer events). Only the host and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public string method; public float next, rate; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, Sprite> placeholders = new Dictionary<string, Sprite>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int suspended;
        static string pendingScene;
        static float fixedAccumulator;

        internal static string activeScene = "";
        internal static int frame;
        internal static readonly HashSet<string> keysDown = new HashSet<string>();
        static readonly HashSet<string> keysNext = new HashSet<string>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static bool mouseDown;
        static bool mouseNext;

        /// <summary>Called once a frame after Update: the tween library advances here.</summary>
        public static event Action<float> FrameTick;
        /// <summary>Where the log is printed (standard output unless the host says otherwise).</summary>
        public static Action<string> Output = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }
        public static float FrameTime = 1f / 30f;

        // ---- registration, done by the host -------------------------------------------------------

        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; if (asset is GameObject go) Prefab(go); }

        /// <summary>Makes an object a prefab: an asset outside the scene, with no life cycle, that Instantiate copies.</summary>
        public static T Prefab<T>(T asset) where T : Object
        {
            var go = asset as GameObject ?? (asset as Component).gameObject;
            foreach (var t in go.GetComponentsInChildren<Transform>(true)) { t.gameObject.isAsset = true; objects.Remove(t.gameObject); }
            return asset;
        }

        /// <summary>Objects made inside build run no life cycle until it returns, as a scene or prefab loads whole.</summary>
        public static T Build<T>(Func<T> build)
        {
            suspended++;
            T result;
            try { result = build(); } finally { suspended--; }
            foreach (var go in objects.ToList()) if (go.transform.parent == null) Refresh(go);
            return result;
        }

        /// <summary>Gives an animator a clip: played on its trigger (null: its default state), calling eventName on its end.</summary>
        public static void AddClip(Animator animator, string trigger, string clipName, float length, string eventName)
        {
            animator.clips.Add(new AnimationClip { name = clipName, length = length, trigger = trigger, eventName = eventName });
        }

        /// <summary>The clip an active animator is playing now, or null.</summary>
        public static AnimationClip Playing(Animator animator) { return animator.enabled && animator.gameObject.activeInHierarchy ? animator.playing : null; }

        /// <summary>A UnityEvent call that is part of the scene or prefab, so Instantiate points it at the clone.</summary>
        public static void Wire(Events.UnityEventBase unityEvent, Object target, string method, params object[] args)
        {
            unityEvent.persistent.Add(new Events.PersistentCall { target = target, method = method, args = args });
        }

        /// <summary>Forgets every object, scene load and input and starts time again, for a fresh start in one process.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); kept.Clear(); pendingDestroy.Clear(); resources.Clear(); placeholders.Clear();
            sceneBuilders.Clear();
            pendingScene = null; activeScene = ""; frame = 0; fixedAccumulator = 0;
            Time.time = 0; Time.deltaTime = 0;
            keysDown.Clear(); keysNext.Clear(); touches.Clear(); mouseDown = mouseNext = false;
            QuitRequested = false;
            PlayerPrefs.Reload();
        }

        /// <summary>The scene's top-level objects, in the order they were made.</summary>
        public static List<GameObject> Roots() { return objects.Where(go => go.transform.parent == null).ToList(); }
        public static List<Component> ComponentsOf(GameObject go) { return go.components.Where(c => !c.destroyed).ToList(); }

        // ---- the device ----------------------------------------------------------------------------

        public static void PressKey(string name) { keysNext.Add(name.ToLowerInvariant()); }
        public static void SetTouches(IEnumerable<Touch> current) { touches.Clear(); touches.AddRange(current); }
        public static void MouseClick() { mouseNext = true; }

        public static void Pointer(GameObject target, EventTriggerType type)
        {
            var data = new PointerEventData();
            foreach (var trigger in target.components.OfType<EventTrigger>().ToList())
                foreach (var entry in trigger.triggers.ToList())
                    if (entry.eventID == type) entry.callback.Invoke(data);
            foreach (var c in target.components.ToList())
            {
                if (type == EventTriggerType.PointerEnter && c is IPointerEnterHandler enter) Guard(() => enter.OnPointerEnter(data));
                if (type == EventTriggerType.PointerExit && c is IPointerExitHandler exit) Guard(() => exit.OnPointerExit(data));
            }
        }

        /// <summary>A click on a button: nothing happens unless it is active and interactable.</summary>
        public static bool Click(GameObject target)
        {
            var button = target.GetComponent<Button>();
            if (button == null || !target.activeInHierarchy || !button.enabled || !button.interactable) return false;
            button.onClick.Invoke();
            return true;
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (var mb in Behaviours()) if (mb.live) Call(mb, "OnApplicationPause", paused);
        }

        // ---- the frame loop ------------------------------------------------------------------------

        public static void Step() { Step(FrameTime); }

        public static void Step(float dt)
        {
            if (pendingScene != null) LoadPendingScene();
            PlaceOverlayCanvases();
            frame++;
            keysDown.Clear(); keysDown.UnionWith(keysNext); keysNext.Clear();
            mouseDown = mouseNext; mouseNext = false;

            fixedAccumulator += dt;
            // Every whole fixed step that dt covers runs here, with no cap; Unity limits how much
            // fixed time one frame catches up on by Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var mb in Behaviours()) if (mb.live && mb.started) Call(mb, "FixedUpdate");
                foreach (var body in Components<Rigidbody>(true)) body.Integrate(Time.fixedDeltaTime);
            }
            Time.time += dt;
            Time.deltaTime = dt;

            foreach (var mb in Behaviours()) if (mb.live && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in Behaviours()) if (mb.live && mb.started) Call(mb, "Update");
            RunCoroutines(false);
            RunInvocations();
            foreach (var animator in Components<Animator>(false)) animator.Tick(dt);
            FrameTick?.Invoke(dt);
            foreach (var mb in Behaviours()) if (mb.live && mb.started) Call(mb, "LateUpdate");
            RunCoroutines(true);
            ProcessDestroys();
            PlaceOverlayCanvases();
        }

        /// <summary>A top-level canvas covers the screen: its position is the screen's centre, in pixels, whatever moved it during the frame (the floating origin moves every root).</summary>
        static void PlaceOverlayCanvases()
        {
            foreach (var go in objects)
                if (go.transform.parent == null && go.GetComponent<Canvas>() != null)
                {
                    go.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                    go.transform.rotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;
                }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToList())
                foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        static List<T> Components<T>(bool activeOnly) where T : Component
        {
            var list = new List<T>();
            foreach (var go in objects.ToList())
                if (!activeOnly || go.activeInHierarchy) foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }

        // ---- objects -------------------------------------------------------------------------------

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(go => !go.destroyed).ToList(); }

        internal static IEnumerable<Object> FindActive(Type type)
        {
            if (type == typeof(GameObject)) return objects.Where(go => go.activeInHierarchy).ToList();
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components)
                .Where(c => type.IsInstanceOfType(c) && !c.destroyed).Cast<Object>().ToList();
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object keeps its whole root tree here; Unity's DontDestroyOnLoad instead
            // warns that it works only for root objects.
            if (go != null) kept.Add(go.transform.parent == null ? go : Root(go));
        }

        static GameObject Root(GameObject go) { var t = go.transform; while (t.parent != null) t = t.parent; return t.gameObject; }

        internal static void Refresh(Object target)
        {
            if (suspended > 0 || target == null) return;
            if (target is GameObject go) RefreshTree(go.transform);
            else if (target is MonoBehaviour mb) RefreshBehaviour(mb);
        }

        static void RefreshTree(Transform t)
        {
            foreach (var c in t.gameObject.components.ToList()) if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            foreach (Transform child in t) RefreshTree(child);
        }

        static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.gameObject.isAsset) return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            active = mb.gameObject.activeInHierarchy;
            bool shouldLive = active && mb.enabled && !mb.destroyed;
            if (shouldLive && !mb.live) { mb.live = true; Call(mb, "OnEnable"); }
            else if (!shouldLive && mb.live) { mb.live = false; Call(mb, "OnDisable"); }
            if (!active) { foreach (var c in mb.coroutines) c.done = true; mb.coroutines.Clear(); }
        }

        internal static void Destroy(Object target)
        {
            if (target != null && !pendingDestroy.Contains(target)) pendingDestroy.Add(target);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var target in batch) DestroyNow(target);
            }
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (target is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else target.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
            kept.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                foreach (var co in mb.coroutines) co.done = true;
                mb.coroutines.Clear();
                mb.invocations.Clear();
            }
            c.destroyed = true;
        }

        // ---- Instantiate ---------------------------------------------------------------------------

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            suspended++;
            try
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from) CopyFields(from, pair.Value, from.GetType(), map);
                if (parent != null)
                {
                    if (worldPositionStays) { copy.transform.position = source.transform.position; copy.transform.rotation = source.transform.rotation; }
                    copy.transform.SetParent(parent, worldPositionStays);
                }
                else { copy.transform.position = source.transform.position; copy.transform.rotation = source.transform.rotation; }
            }
            finally { suspended--; }
            Refresh(copy);
            return original is GameObject ? copy as T : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            foreach (var c in source.components)
            {
                if (c.destroyed) continue;
                Component clone;
                if (c is Transform)
                {
                    if (c is RectTransform) copy.AddComponent<RectTransform>();
                    clone = copy.transform;
                }
                else
                {
                    clone = (Component)Activator.CreateInstance(c.GetType(), true);
                    clone.owner = copy;
                    copy.components.Add(clone);
                }
                map[c] = clone;
            }
            foreach (Transform child in source.transform)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            if (!source.activeSelf) copy.SetActive(false);
            return copy;
        }

        static bool IsStandIn(Type t) { return t.Assembly == typeof(Engine).Assembly; }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!IsStandIn(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object obj) return map.TryGetValue(obj, out var mapped) ? mapped : obj;
            var type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate || value is Type) return value;
            if (map.TryGetValue(value, out var done)) return done;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // An object of a non-serializable class from outside this assembly is shared by
            // reference with the clone; Unity does not copy such a field, so its clone keeps its
            // own initial value.
            if (!type.IsSerializable && !IsStandIn(type)) return value;
            var instance = Activator.CreateInstance(type, true);
            map[value] = instance;
            CopyFields(value, instance, type, map);
            return instance;
        }

        // ---- calls by name ---------------------------------------------------------------------------

        static MethodInfo Find(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            methods[(type, name)] = m;
            return m;
        }

        internal static void Call(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null) return;
            Guard(() => { var result = m.Invoke(target, args); if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine); });
        }

        /// <summary>Runs a callback; an exception is logged as LogType.Exception and the loop goes on.</summary>
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Log(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
            }
        }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            Output(prefix + message + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.RaiseLog(message, stackTrace, type);
        }

        /// <summary>A method by name on every behaviour of the object, as Unity's animation events and SendMessage do.</summary>
        internal static void SendMessage(GameObject go, string method)
        {
            // Only live behaviours are called, and a missing method is skipped silently; Unity's
            // SendMessage also reaches disabled behaviours and by default logs an error when
            // nothing receives it.
            foreach (var c in go.components.ToList()) if (c is MonoBehaviour mb && mb.live) Call(mb, method);
        }

        // ---- coroutines and invokes ------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", "", LogType.Error);
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            Advance(co);
            return co;
        }

        static readonly object EndOfFrame = new object();

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; break; }
                var top = co.stack.Peek();
                bool moved = false;
                Guard(() => moved = top.MoveNext());
                if (co.done) break;
                if (!moved) { co.stack.Pop(); continue; }
                var current = top.Current;
                co.waitingOn = null;
                co.resumeAt = frame + 1;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (current is Coroutine other) co.waitingOn = other;
                else if (current is WaitForSeconds wait) { co.waitingOn = wait; co.resumeAt = Time.time + wait.seconds; }
                else if (current is WaitForEndOfFrame) co.waitingOn = EndOfFrame;
                return;
            }
            co.owner.coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var mb in Behaviours())
                foreach (var co in mb.coroutines.ToList())
                {
                    if (co.done) { mb.coroutines.Remove(co); continue; }
                    bool ready = endOfFrame ? co.waitingOn == EndOfFrame
                        : co.waitingOn == null ? frame >= co.resumeAt
                        : co.waitingOn is WaitForSeconds ? Time.time >= co.resumeAt - 1e-5f
                        : co.waitingOn is Coroutine other && other.done;
                    if (ready) Advance(co);
                }
        }

        static void RunInvocations()
        {
            foreach (var mb in Behaviours())
                foreach (var inv in mb.invocations.ToList())
                    if (mb.gameObject.activeInHierarchy && Time.time >= inv.next - 1e-5f && mb.invocations.Contains(inv))
                    {
                        inv.next += inv.rate > 0 ? inv.rate : float.MaxValue;
                        Call(mb, inv.method);
                    }
        }

        // ---- scenes and resources --------------------------------------------------------------------

        internal static void LoadScene(string name)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.", "", LogType.Error);
                return;
            }
            pendingScene = name;
        }

        static void LoadPendingScene()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var go in objects.Where(o => o.transform.parent == null && !kept.Contains(o)).ToList()) DestroyNow(go);
            activeScene = name;
            Build(() => { sceneBuilders[name](); return 0; });
        }

        internal static Object LoadResource(string path, Type type)
        {
            if (resources.TryGetValue(path, out var asset) && (type == null || type.IsInstanceOfType(asset))) return asset;
            // A missing sprite path yields a placeholder Sprite named after the path, cached per
            // path; Unity's Resources.Load returns null for an asset that does not exist.
            if (type != typeof(Sprite)) return null;
            if (!placeholders.TryGetValue(path, out var sprite)) placeholders[path] = sprite = new Sprite { name = path };
            return sprite;
        }
    }
}
