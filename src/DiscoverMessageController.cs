using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DiscoverMessageController : MonoBehaviour
{
    [SerializeField] private DiscoverMessage discoverMessage = null;
    [SerializeField] private List<CanvasGroup> canvasesToFadeOutWhenShowingMessage = null;
    private const float HIDEABLE_CANVAS_FADE_DURATION = 0.8f;

    //Differs to ftue info page behavior which alters ALL canvases.
    public void Initialize()
    {
        discoverMessage.Initialize(FadeOutHideableCanvases, FadeInHideableCanvases, HIDEABLE_CANVAS_FADE_DURATION);
        ResetVisibility();
    }

    public void ShowMessage(string bodyName, int xpReward, bool useHigherYPos, UnityEngine.Events.UnityAction onComplete)
    {
        discoverMessage.Show(bodyName, xpReward, useHigherYPos, onComplete);
    }

    /// <summary>
    /// Puts every listed canvas back to full alpha, undoing a fade-out left behind when a message
    /// was cut short.
    /// </summary>
    public void ResetVisibility()
    {
        discoverMessage.gameObject.SetActive(false);
        canvasesToFadeOutWhenShowingMessage.ForEach((CanvasGroup cg) => { cg.alpha = 1f; });
    }

    /// <summary>
    /// The last tween in the list is returned so the caller can chain on it; with an empty canvas
    /// list, Last() throws.
    /// </summary>
    private LTDescr FadeOutHideableCanvases()
    {
        //Loop logic to provide back most tween to return, so the message appears after the canvases have disappeared.
        List<LTDescr> tweens = new List<LTDescr>();
        foreach (CanvasGroup canvasGroup in canvasesToFadeOutWhenShowingMessage)
        {
            // Alpha is forced to the end value on completion so an interrupted or rounded tween
            // never leaves a canvas partly visible.
            LTDescr t = LeanTweenHelper.CanvasGroupAlpha(canvasGroup.gameObject, canvasGroup, 1, 0, HIDEABLE_CANVAS_FADE_DURATION)
                .setOnComplete(() => { canvasGroup.alpha = 0; });
            tweens.Add(t);
        }
        return tweens.Last();
    }

    private LTDescr FadeInHideableCanvases()
    {
        //Loop logic to provide back most tween to return, so the application can restart only after the canvases have all faded in.
        List<LTDescr> tweens = new List<LTDescr>();
        foreach (CanvasGroup canvasGroup in canvasesToFadeOutWhenShowingMessage)
        {
            LTDescr t = LeanTweenHelper.CanvasGroupAlpha(canvasGroup.gameObject, canvasGroup, 0, 1, HIDEABLE_CANVAS_FADE_DURATION)
                .setOnComplete(() => { canvasGroup.alpha = 1; });
            tweens.Add(t);
        }
        return tweens.Last();
    }
}
