/*
 * Steps a label through a serialized list of strings on each button press, wrapping from the last
 * back to the first; GetValue returns the one shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ValueCycler : MonoBehaviour
{
    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Text valText;

    [SerializeField]
    private Button button;

    [SerializeField]
    private List<string> values;

    private string val;

    private int index;

    public void Initialize(string description, string initialValue)
    {
        descriptionText.text = description;
        val = initialValue;
        // If initialValue is not in the list, index becomes -1. The first press then shows
        // values[0].
        index = values.FindIndex(str => str == initialValue);
        SetLook();
        button.SetAction(FlipValue);
    }

    public string GetValue()
    {
        return val;
    }

    private void FlipValue()
    {
        // Index keeps growing, and the modulo wraps the lookup. For example, with 3 values and
        // index 2, a press makes index 3 and shows values[0].
        index++;
        val = values[index % values.Count];
        SetLook();
    }

    private void SetLook()
    {
        valText.text = val;
    }
}
