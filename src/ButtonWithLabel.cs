/*
 * Exposes a serialized button and its text label read-only, so callers can wire the action and
 * change the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonWithLabel : MonoBehaviour {

    [SerializeField] private Button button;
    [SerializeField] private Text label;

    public Button Button {
        get {
            return button;
        }
    }

    public Text Label {
        get {
            return label;
        }
    }

}
