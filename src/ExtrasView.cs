/*
 * Runs the extras menu panel, which hides itself on close and then runs the callback given to
 * Initialize; the modal buttons hand off to the title controller.
 */
using UnityEngine;
using UnityEngine.Events;

public class ExtrasView : MonoBehaviour
{
    private UnityAction onClose;

    public void Initialize(UnityAction onClose)
    {
        this.onClose = onClose;
    }

    public void Close()
    {
        gameObject.SetActive(false);
        // Initialize must have run first.
        onClose.Invoke();
    }

    public void OpenCreditsModal()
    {
        TitleController.Instance.OpenCreditsModal();
    }

    public void OpenPrivacyModal()
    {
        TitleController.Instance.OpenPrivacyModal();
    }
}
