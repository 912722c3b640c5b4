/*
 * Plays a discovery banner for a body: it fades out the hideable canvases, shows the name and XP
 * reward while the container grows slightly, holds, fades out, restores the canvases and hides
 * itself. Initialize must supply the canvas fade functions and their duration before Show is
 * called. The steps run in order through an ActionQueue, while onComplete is scheduled separately
 * on GameController after the queue's total duration rather than as a queue step.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DiscoverMessage : MonoBehaviour {

    private const float SHOW_DISCOVERY_TEXT_TIME = 5;
    private const float FADE_DISCOVERY_TEXT_TIME = 1.3f;

    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private Text nameText;
    [SerializeField] private Text rewardText;
    [SerializeField] private GameObject messageContainer;
    [SerializeField] private float highYPosition;
    [SerializeField] private float normalYPosition;

    private Func<LTDescr> fadeOutHideableCanvases;
    private Func<LTDescr> fadeInHideableCanvases;
    private float fadeInHideableCanvasesDuration;

    public void Initialize(Func<LTDescr> fadeOutHideableCanvases, Func<LTDescr> fadeInHideableCanvases, float fadeInHideableCanvasesDuration) {
        this.fadeOutHideableCanvases = fadeOutHideableCanvases;
        this.fadeInHideableCanvases = fadeInHideableCanvases;
        this.fadeInHideableCanvasesDuration = fadeInHideableCanvasesDuration;
    }

    public void Show(String bodyName, int xpReward, bool useHigherYPos, UnityAction onComplete) {
        nameText.text = bodyName.ToUpper();
        // Only the number is coloured purple.
        rewardText.text = "+ " + xpReward.ToString().Color(UIMessage.PURPLE) + "XP";

        SetDiscoveryTextPosition(useHigherYPos);
        // Alpha 0 and scale 0.95 are set before activating, so the banner never appears at full
        // opacity or size.
        PrepareToFadeInDiscoveryText();

        var animQueue = new ActionQueue();
        // The canvas fade-out is started without waiting for it; a fixed 0.25 second delay
        // follows.
        animQueue.EnqueueInstant(() => fadeOutHideableCanvases());
        animQueue.EnqueueDelay(this, 0.25f);
        // The 7.6 second zoom equals fade-in 1.3 + hold 5 + fade-out 1.3, so the growth lasts
        // until the banner is gone.
        animQueue.EnqueueInstant(() => ZoomDiscoveryText());
        // Each tweened step passes its length as the second argument, matching the tween's own
        // time.
        animQueue.Enqueue(() => FadeInDiscoveryText().Continue(animQueue), FADE_DISCOVERY_TEXT_TIME);
        animQueue.EnqueueDelay(this, SHOW_DISCOVERY_TEXT_TIME);
        animQueue.Enqueue(() => FadeOutDiscoveryText().Continue(animQueue), FADE_DISCOVERY_TEXT_TIME);
        animQueue.Enqueue(() => fadeInHideableCanvases().Continue(animQueue), fadeInHideableCanvasesDuration);
        animQueue.EnqueueInstant(AfterFadeOutDiscoveryText);

        GameController.Instance.Schedule(animQueue.GetDuration(), onComplete);
        animQueue.Begin();
    }

    private LTDescr FadeOutDiscoveryText() {
        return LeanTweenHelper.CanvasGroupAlpha(gameObject, canvasGroup, 1f, 0f, FADE_DISCOVERY_TEXT_TIME).setEaseOutQuad();
    }

    private LTDescr FadeInDiscoveryText() {
        return LeanTweenHelper.CanvasGroupAlpha(gameObject, canvasGroup, 0f, 1f, FADE_DISCOVERY_TEXT_TIME).setEaseInQuad();
    }

    private LTDescr ZoomDiscoveryText() {
        // Grows the container from the 0.95 scale set earlier to full size.
        return LeanTween.scale(messageContainer, Vector3.one, 7.6f).setEaseOutQuad();
    }

    private void PrepareToFadeInDiscoveryText() {
        canvasGroup.alpha = 0f;
        messageContainer.transform.localScale = Vector3.one * 0.95f;
        gameObject.SetActive(true);
    }

    private void AfterFadeOutDiscoveryText() {
        gameObject.SetActive(false);
    }

    private void SetDiscoveryTextPosition(bool useHigherYPos) {
        var newPosition = messageContainer.transform.localPosition;
        // Only Y changes; X and Z keep their current values.
        newPosition.y = useHigherYPos ? highYPosition : normalYPosition;
        messageContainer.transform.localPosition = newPosition;
    }
}
