/*
 * Tints the screen with either a plain colour overlay or a halo overlay that fades away once
 * callers stop refreshing it. Initialize must run first to pick the colour overlay and clear it.
 * Each SetColorEffect call restarts a 0.5 second timer; when Update runs it down, a 1.2 second
 * tween fades the active overlay to transparent and then hides the container. Each plain colour
 * call blocks halo requests for the next second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorEffect : MonoBehaviour {

    [SerializeField] private Image colorOverlay;
    [SerializeField] private Image haloOverlay;
    [SerializeField] private GameObject effectContainer;

    private const float EFFECT_END_TIME = 0.5f;
    private const float FORCE_END_TWEEN_TIME = 1.2f;

    private float colorOverlayLastUsedIn;
    private float timeToResetEffect;
    private int? fadeOutTweenId;
    private Image overlayToUse;
    private readonly Color TRANSPARENT = new Color(0f, 0f, 0f, 0f);

    public void Initialize() {
        this.overlayToUse = this.colorOverlay;
        overlayToUse.color = this.TRANSPARENT;
    }

    public void SetColorEffect(Color effectColor, float amount, bool useHaloEffect = false) {
        if (!useHaloEffect) {
            colorOverlayLastUsedIn = 1; // don't allow halo effect to override a recent color overlay
        } else if (useHaloEffect && colorOverlayLastUsedIn > 0) {
            return;
        }

        // A new effect stops a running fade-out, which would otherwise overwrite it and then hide it.
        if (fadeOutTweenId != null) {
            LeanTween.cancel(fadeOutTweenId.Value);
            fadeOutTweenId = null;
        }

        if (!effectContainer.activeSelf) {
            effectContainer.SetActive(true);
        }

        SwitchEffects(useHaloEffect);

        this.timeToResetEffect = EFFECT_END_TIME;

        // The amount scales only the alpha; alpha 0.8 with an amount of 0.5 gives 0.4.
        effectColor.a = effectColor.a * amount;
        this.overlayToUse.color = effectColor;
    }

    /// <summary>
    /// Only one overlay is in use at a time; switching makes the other one transparent so the two
    /// never stack.
    /// </summary>
    private void SwitchEffects(bool useHaloEffect) {
        if (useHaloEffect && overlayToUse == colorOverlay) {
            overlayToUse = haloOverlay;
            colorOverlay.color = TRANSPARENT;
        } else if (!useHaloEffect && overlayToUse == haloOverlay) {
            overlayToUse = colorOverlay;
            haloOverlay.color = TRANSPARENT;
        }
    }

    private void EndColorEffect() {
        // A fade that is already running is left alone rather than restarted.
        if (fadeOutTweenId != null) {
            return;
        }

        // The fade starts from the current colour, and its id is kept so SetColorEffect can cancel
        // it.
        fadeOutTweenId = LeanTween.value(gameObject, col => overlayToUse.color = col, this.overlayToUse.color, TRANSPARENT, FORCE_END_TWEEN_TIME).setOnComplete(
            () => {
                fadeOutTweenId = null;
                effectContainer.SetActive(false);
            }).id;
    }

    private void Update() {
        if (colorOverlayLastUsedIn > 0) {
            colorOverlayLastUsedIn -= Time.deltaTime;
        }

        // Counting only while the timer is positive makes EndColorEffect fire once per effect.
        if (timeToResetEffect > 0f) {
            timeToResetEffect -= Time.deltaTime;
            if (timeToResetEffect <= 0f) {
                EndColorEffect();
            }
        }
    }

}
