/*
 * On-screen flight controls that expose the joystick and buttons to other code and hide while
 * autopilot runs. Enabling autopilot cuts input at once and triggers the hide animation after a
 * delay; disabling restores input and triggers the show animation. The pendingAutopilotAnimation
 * and controlsHidden flags let OnEnable restore the right look when the object is reactivated
 * partway through.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchControls : MonoBehaviour
{
    [SerializeField] Animator animator;
    [SerializeField] TargetCancelledTextAnimator targetCancelledTextAnimator;
    [SerializeField] TouchJoystick touchJoystick;
    [SerializeField] HoldableButton rollPos;
    [SerializeField] HoldableButton rollNeg;
    [SerializeField] HoldableButton thrustPos;
    [SerializeField] HoldableButton thrustNeg;
    [SerializeField] HoldableButton brake;
    [SerializeField] Button gearShift;
    [SerializeField] CanvasGroup canvasGroup;

    private bool pendingAutopilotAnimation = false;
    private bool controlsHidden = false;

    /// <summary>
    /// Input is disabled immediately, but the hide animation starts only after 1.5 seconds, unless
    /// the autopilot is disabled first.
    /// </summary>
    public void EnableAutopilot()
    {
        SetInteractable(false);
        pendingAutopilotAnimation = true;
        controlsHidden = false;
        this.Schedule(1.5f, () =>
        {
            // DisableAutopilot within the delay clears the flag, and the hide is dropped.
            if (!pendingAutopilotAnimation) return;
            pendingAutopilotAnimation = false;
            controlsHidden = true;
            animator.SetTrigger("EnableAutopilot");
        });
    }

    public void DisableAutopilot()
    {
        SetInteractable(true);
        // OnEnable may have switched the animator off while the controls were hidden, so it has to
        // be re-enabled before the trigger can play.
        animator.enabled = true;
        pendingAutopilotAnimation = false;
        controlsHidden = false;
        this.OnEndOfFrame(() =>
        {
            animator.SetTrigger("DisableAutopilot");
        }, 1);
    }

    public void AnimateTargetCancelledText()
    {
        targetCancelledTextAnimator.Animate();
    }

    public TouchJoystick TouchJoystick { get { return touchJoystick; } }

    public HoldableButton RollPos { get { return rollPos; } }

    public HoldableButton RollNeg { get { return rollNeg; } }

    public HoldableButton ThrustPos { get { return thrustPos; } }

    public HoldableButton ThrustNeg { get { return thrustNeg; } }

    public HoldableButton Brake { get { return brake; } }

    public Button GearShift { get { return gearShift; } }

    private void SetInteractable(bool interactable)
    {
        gearShift.interactable = interactable;
        // Turning off raycastTarget as well keeps the disabled gear button from catching touches.
        gearShift.targetGraphic.raycastTarget = interactable;
        TouchJoystick.SetInteractable(interactable);
        rollPos.SetInteractable(interactable);
        rollNeg.SetInteractable(interactable);
        thrustPos.SetInteractable(interactable);
        thrustNeg.SetInteractable(interactable);
        brake.SetInteractable(interactable);
    }

    private void Start()
    {
        // Controls start out usable whatever state was serialized.
        SetInteractable(true);
    }

    // ignore the game object being disabled/enabled outside of it's percieved sense of state (GameController.Instance.AutopilotEnabled)
    private void OnEnable()
    {
        // A hide still pending on reactivation is triggered here directly. Clearing the flag makes
        // the scheduled callback return early instead of triggering it a second time.
        if(pendingAutopilotAnimation)
        {
            pendingAutopilotAnimation = false;
            controlsHidden = true;
            animator.SetTrigger("EnableAutopilot");
        }
        else if(controlsHidden)
        {
            // When the controls are already hidden, the animator is stopped and alpha is forced to
            // 0, so reactivation does not show them again.
            animator.enabled = false;
            canvasGroup.alpha = 0;
        }
    }
}
