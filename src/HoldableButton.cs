/*
 * Reports whether a button is being held down, using pointer events from the required
 * EventTrigger. A press sets the held state and a release clears it. Leaving the button while
 * pressed pauses the hold, and re-entering while still pressed resumes it. IsHeld stays false
 * until SetInteractable(true) is called, because interactable starts false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(EventTrigger))]
public class HoldableButton : MonoBehaviour {
    public bool IsHeld {
        get {
            if (!interactable) {
                return false;
            }
            return isHeld;
        }
    }

    [SerializeField]
    private Image raycastGraphic;

    /// <summary>
    /// pointerDown remembers the press across exit and re-enter; isHeld is true only while the
    /// pointer is also over the button.
    /// </summary>
    private bool pointerDown;
    private bool isHeld;

    private Button button;
    public Button Button {
        get {
            if (button == null) {
                button = GetComponent<Button>();
            }
            return button;
        }
    }

    /// <summary>
    /// Disabling clears both flags, since a release that happens while disabled is never received.
    /// </summary>
    void OnDisable() {
        isHeld=false;
        pointerDown = false;
    }

    void Start() {
        Utilities.AttachCallbackToEventTrigger(Button.gameObject, EventTriggerType.PointerDown, delegate {
            isHeld = true;
            pointerDown = true;
        });
        Utilities.AttachCallbackToEventTrigger(Button.gameObject, EventTriggerType.PointerUp, delegate {
            isHeld = false;
            pointerDown = false;
        });
        Utilities.AttachCallbackToEventTrigger(Button.gameObject, EventTriggerType.PointerExit, delegate {
            isHeld = false;
        });
        Utilities.AttachCallbackToEventTrigger(Button.gameObject, EventTriggerType.PointerEnter, delegate {
            if (pointerDown) {
                isHeld = true;
            }
        });
    }

    private bool interactable;
    public void SetInteractable(bool interactable) {
        this.interactable = interactable;
        // Turning off raycasts stops the graphic from receiving pointer events while the button is
        // not interactable.
        if (raycastGraphic != null) {
            raycastGraphic.raycastTarget = interactable;
        }
    }
}
