/*
 * Two-state toggle button that shows an on or off image and reports each flip through an optional
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class Switch : MonoBehaviour
{
    [SerializeField] Text description;
    [SerializeField] GameObject onImage;
    [SerializeField] GameObject offImage;
    [SerializeField] Button switchButton;

    private bool val = false;
    private UnityEngine.Events.UnityAction<bool> onFlip;

    public void Initialize(string description, bool initialValue, UnityEngine.Events.UnityAction<bool> onFlip = null)
    {
        val = initialValue;
        this.description.text = description;
        SetLook();
        switchButton.SetAction(FlipValue);
        this.onFlip = onFlip;
        // The callback also fires once with the initial value, so listeners take on that state
        // without a click.
        if(this.onFlip != null)
        {
            this.onFlip.Invoke(val);
        }
    }

    public bool GetValue()
    {
        return val;
    }

    private void FlipValue()
    {
        // XOR with true inverts the value.
        val ^= true;
        SetLook();
        if(onFlip != null)
        {
            onFlip.Invoke(val);
        }
    }

    private void SetLook()
    {
        onImage.gameObject.SetActive(val);
        offImage.gameObject.SetActive(!val);
    }
}
