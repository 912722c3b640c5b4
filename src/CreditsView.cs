/*
 * Credits panel; Close runs the callback stored by Initialize and then hides itself, so Initialize
 * must come first.
 */
using UnityEngine;
using UnityEngine.Events;

public class CreditsView : MonoBehaviour {

    private UnityAction onClose;

    public void Initialize(UnityAction onClose) {
        this.onClose = onClose;
    }

    public void Close() {
        onClose.Invoke();
        gameObject.SetActive(false);
    }

}
