/*
 * Turns touch drags over this object into a pan input with inertia. While a pointer is down, each
 * frame takes a touch position in local space. If that position moved more than the dead zone
 * since the previous frame, the movement becomes the input; otherwise the last input decays.
 * Callers read the scaled axes, with Y inverted.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PanArea : MonoBehaviour {

	private const float DEADZONE = 0.5f;
	private const float SENSITIVITY = 0.15f;
	private const bool INVERT_Y = true;
	private const float DECAY = 0.87f;

	private bool pointerDown;
	private Vector2 lastPosition;
	private bool hasLastPosition;

	public bool HasValue { get { return input != Vector2.zero; } }

	private Vector2 input;
	public float GetXAxis() {
		// For example, a movement of 10 units gives 1.5.
		return input.x * SENSITIVITY;
	}
	public float GetYAxis() {
		var retVal = input.y * SENSITIVITY;
		if (INVERT_Y) {
			retVal = -retVal;
		}
		return retVal;
	}

	public void Reset() {
		hasLastPosition = false;
		input = Vector2.zero;
	}

	void Update () {
		Vector2 curPosition = new Vector2();
		bool found = false;
		if (pointerDown) {
			// With several touches, the last one in the list is used.
			foreach (Touch touch in Input.touches) {
				curPosition = (Vector2)transform.InverseTransformPoint(touch.position);
				found = true;
			}
		}

		// Movements are in local units; a move of 0.5 or less counts as no move and lets the input
		// decay.
		if (found && hasLastPosition && Vector2.Distance(curPosition, lastPosition) > DEADZONE) {
			input = new Vector2(curPosition.x - lastPosition.x, curPosition.y - lastPosition.y);
		} else if (input.magnitude > 0f) {
			// Multiplying by 0.87 each frame leaves about a quarter of the input after 10 frames
			// (0.87^10 ≈ 0.25).
			input *= DECAY;
		}

		lastPosition = curPosition;
		// A frame with no touch leaves no last position, so the next touch does not jump from zero.
		hasLastPosition = found;
	}

	void Start() {
		Utilities.AttachCallbackToEventTrigger(gameObject, EventTriggerType.PointerDown, delegate {
			pointerDown = true;
			hasLastPosition = false;
		});
		Utilities.AttachCallbackToEventTrigger(gameObject, EventTriggerType.PointerUp, delegate {
			pointerDown = false;
			hasLastPosition = false;
		});
	}

    void OnDisable() {
		pointerDown = false;
		Reset();
    }
}
