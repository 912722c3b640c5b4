/*
 * Tab button that passes a click action to its Button and switches between selected and unselected
 * child objects, starting unselected.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleTabButton : MonoBehaviour
{
    [SerializeField] Button button;
    [SerializeField] GameObject unselectedLook;
    [SerializeField] GameObject selectedLook;

    public void SetAction(UnityEngine.Events.UnityAction action)
    {
        button.SetAction(action);
    }

    public void SetSelected(bool selected)
    {
        // Either look may be left unassigned; only the assigned ones are toggled.
        if (unselectedLook != null)
        {
            unselectedLook.SetActive(!selected);
        }
        if (selectedLook != null)
        {
            selectedLook.SetActive(selected);
        }
    }

    private void Start()
    {
        SetSelected(false);
    }
}
