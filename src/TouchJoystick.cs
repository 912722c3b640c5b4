/*
 * Virtual joystick that turns a touch inside its rect into signed X and Y axes, with a thumb pad
 * that follows the finger. PointerDown and PointerUp event triggers set and clear pointerDown.
 * While it is set, Update scans Input.touches and locks onto the first finger that lands inside
 * the rect. It stores that finger's local offset, clamped to joyRadius. The thumb pad mirrors the
 * offset, eases back to center when input returns to zero, and fades its alpha on press and
 * release. SetInteractable gates the raycasts and every axis reading.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class TouchJoystick : MonoBehaviour
{
    [SerializeField] Image thumbPad;
    [SerializeField] Image touchArea;

    /// <summary>
    /// Normalized magnitudes below this read as 0; above it, the range is rescaled so the edge of
    /// the deadzone maps to 0.
    /// </summary>
    private const float DEADZONE = 0.05f;
    /// <summary>
    /// Fraction of the half-width the input vector may reach; width 200 gives joyRadius
    /// 100×0.74=74.
    /// </summary>
    private const float OUTER_DEADZONE = 0.74f;
    private const float THUMB_PAD_MIN_ALPHA = 0.4f;
    private const float THUMB_PAD_GLOW_TIME = 0.15f;
    private const float THUMB_PAD_SNAP_TIME = 0.25f;

    private float joyRadius;
    private bool pointerDown = false;
    private bool pointerStartedOnJoystick = false;
    /// <summary>
    /// Finger ID locked once a touch lands inside the rect; after that, other fingers are ignored.
    /// </summary>
    private int? idOfTouchThatStartedOnJoystick = null;
    private Vector2 input;
    private float width;
    private float height;
    private int? thumbPadCenterSnapTweenId = null;
    private int? thumbPadGlowTweenId = null;
    private bool interactable = false;

    public bool HasValue
    {
        get
        {
            if(!interactable)
            {
                return false;
            }
            return input != Vector2.zero;
        }
    }

    public float GetXAxis()
    {
        if(!interactable)
        {
            return 0;
        }

        var sign = input.x >= 0 ? 1 : -1;
        // The offset is divided by half the width. After clamping to joyRadius the largest
        // magnitude is 0.74, which ApplyDeadzone turns into (0.74−0.05)/0.95≈0.726.
        var magnitude = Mathf.Abs(input.x) / (width / 2f);
        return sign * ApplyDeadzone(magnitude);
    }

    public float GetYAxis()
    {
        if(!interactable)
        {
            return 0;
        }

        var sign = input.y >= 0 ? 1 : -1;
        // Y is scaled by half the width, the same divisor as X.
        var magnitude = Mathf.Abs(input.y) / (width / 2f);
        if(SettingsDataStore.InvertY)
        {
            sign *= -1; // positive is P/down
        }
        return sign * ApplyDeadzone(magnitude);
    }

    public void SetInteractable(bool interactable)
    {
        this.interactable = interactable;
        thumbPad.raycastTarget = interactable;
        touchArea.raycastTarget = interactable;
    }

    /// <summary>
    /// Clearing the pointer state and cancelling both tweens keeps a stale touch or half-finished
    /// animation from carrying over when the object is re-enabled.
    /// </summary>
    private void OnDisable()
    {
        Reset();
        if (thumbPadGlowTweenId != null)
        {
            LeanTween.cancel((int)thumbPadGlowTweenId);
            thumbPadGlowTweenId = null;
        }
        if (thumbPadCenterSnapTweenId != null)
        {
            LeanTween.cancel((int)thumbPadCenterSnapTweenId);
            thumbPadCenterSnapTweenId = null;
        }
    }

    private void Update()
    {
        if (pointerDown)
        {
            var touches = Input.touches;
            for (int i = 0; i < touches.Count(); i++)
            {
                // Before a finger is locked every touch is tried; afterwards only the locked
                // finger updates input.
                if(idOfTouchThatStartedOnJoystick != null && touches[i].fingerId != idOfTouchThatStartedOnJoystick)
                {
                    continue;
                }

                var validStartedOnJoystickTouch = GetInput(touches[i].position);
                if(validStartedOnJoystickTouch)
                {
                    idOfTouchThatStartedOnJoystick = touches[i].fingerId;
                }
            }

            // Clamping the whole vector keeps the pad inside a circle even when the finger has
            // left the rect.
            input = Vector2.ClampMagnitude(input, joyRadius);
        }

        ShowThumbPad(pointerDown, input);
    }

    private void ShowThumbPad(bool pointerDown, Vector2 inputLocalPos)
    {
        // New input interrupts a running snap-back so the pad follows the finger at once.
        if (inputLocalPos != Vector2.zero && thumbPadCenterSnapTweenId != null)
        {
            LeanTween.cancel((int)thumbPadCenterSnapTweenId);
            thumbPadCenterSnapTweenId = null;
        }
        // Nothing is done when the pad is centered and idle, and a running snap-back is left to
        // finish.
        if ((Vector2)thumbPad.transform.localPosition == Vector2.zero && inputLocalPos == Vector2.zero) return;
        if (thumbPadCenterSnapTweenId != null) return;

        if (inputLocalPos == Vector2.zero)
        {
            thumbPadCenterSnapTweenId = LeanTween.moveLocal(thumbPad.gameObject, Vector2.zero, THUMB_PAD_SNAP_TIME).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                thumbPadCenterSnapTweenId = null;
            }).id;
        }
        else
        {
            thumbPad.transform.localPosition = inputLocalPos;
        }
    }

    private bool GetInput(Vector2 pointerPos)
    {
        // The screen position is converted into this transform's local space, so input is measured
        // from its origin.
        var inputLocalPos = base.transform.InverseTransformPoint(pointerPos);
        // A position inside the rect marks the touch as started on the joystick. A position
        // outside still moves input, but only once some touch has started inside.
        if(inputLocalPos.x > (width / -2f) && inputLocalPos.x < (width / 2f) && inputLocalPos.y > (height / -2f) && inputLocalPos.y < (height / 2f))
        {
            input = inputLocalPos;
            pointerStartedOnJoystick = true;
            return true;
        }
        else if (pointerStartedOnJoystick)
        {
            input = inputLocalPos;
        }
         return false;
    }

    private float ApplyDeadzone(float magnitude)
    {
        // Example: 0.03 gives 0, and 0.525 gives (0.525−0.05)/0.95=0.5.
        if(magnitude < DEADZONE)
        {
            return 0;
        }
        return (magnitude - DEADZONE) / (1f - DEADZONE);
    }

    private void Start()
    {
        var rt = GetComponent<RectTransform>();
        // Size and joyRadius are captured once here, and every axis reading depends on them.
        width = rt.rect.width;
        height = rt.rect.height;
        joyRadius = width / 2f * OUTER_DEADZONE;

        thumbPad.SetAlpha(THUMB_PAD_MIN_ALPHA);

        // The triggers only flip pointerDown; the position itself is read from Input.touches in
        // Update.
        Utilities.AttachCallbackToEventTrigger(this.gameObject, EventTriggerType.PointerDown, () =>
        {
            TweenThumbPadAlpha(1);
            pointerDown = true;
        });
        Utilities.AttachCallbackToEventTrigger(this.gameObject, EventTriggerType.PointerUp, () =>
        {
            TweenThumbPadAlpha(THUMB_PAD_MIN_ALPHA);
            // Releasing sets input to zero, which makes the next ShowThumbPad start the snap-back.
            Reset();
        });
    }

    private void Reset()
    {
        pointerDown = false;
        pointerStartedOnJoystick = false;
        idOfTouchThatStartedOnJoystick = null;
        input = Vector2.zero;
    }

    private void TweenThumbPadAlpha(float newAlpha)
    {
        // Cancelling a running fade lets the new one start from the current alpha without two
        // tweens competing.
        if(thumbPadGlowTweenId != null)
        {
            LeanTween.cancel((int)thumbPadGlowTweenId);
        }
        thumbPadGlowTweenId = LeanTween.value(thumbPad.gameObject, (alpha) =>
        {
            thumbPad.SetAlpha(alpha);
        }, thumbPad.color.a, newAlpha, THUMB_PAD_GLOW_TIME).setOnComplete(() =>
        {
            thumbPadGlowTweenId = null;
        }).id;
    }
}
