/*
 * Closable panel that hides itself and then runs the callback given to Initialize, which must be
 * called before Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivacyView : MonoBehaviour {
    private UnityEngine.Events.UnityAction onClose;

    public void Initialize(UnityEngine.Events.UnityAction onClose) {
        this.onClose = onClose;
    }

    public void Close() {
        gameObject.SetActive(false);
        onClose();
    }
}
