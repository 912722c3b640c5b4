/*
 * A numeric stepper holding an int or a float, depending on which Initialize overload ran. The
 * plus and minus buttons add or subtract the increment, clamped to the min and max. Pressing a
 * button steps once and schedules repeats. Update keeps stepping about every 0.05 seconds until
 * the button is released.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ValuePicker : MonoBehaviour
{
    [SerializeField]
    private Button incrButton;

    [SerializeField]
    private Button decrButton;

    [SerializeField]
    private Text valueText;

    [SerializeField]
    private Text description;

    /// <summary>
    /// Chooses whether Increment and Decrement work on the int fields or the float fields.
    /// </summary>
    private bool usingInts;

    private int intVal;
    private float floatVal;

    private int intMaxVal;
    private float floatMaxVal;

    private int intMinVal;
    private float floatMinVal;

    private int intIncrements;
    private float floatIncrements;

    /// <summary>
    /// float.MaxValue means the button is not held. Update's time check then never passes, since
    /// adding 0.05 leaves it at float.MaxValue.
    /// </summary>
    private float lastIncrTime = float.MaxValue;
    private float lastDecrTime = float.MaxValue;


    /// <summary>
    /// With the default bounds of int.MinValue and int.MaxValue, the value has no practical limit.
    /// </summary>
    public void Initialize(string description, int initialValue, int increments,
        int min=int.MinValue, int max=int.MaxValue)
    {
        this.description.text = description;
        valueText.text = initialValue.ToString();
        intVal = initialValue;
        intIncrements = increments;
        usingInts = true;

        intMaxVal = max;
        intMinVal = min;
        SetUpIncrAndDecrButtons();
    }

    public void Initialize(string description, float initialValue, float increments,
        float min = float.MinValue, float max = float.MaxValue)
    {
        this.description.text = description;
        valueText.text = initialValue.ToString();
        floatVal = initialValue;
        floatIncrements = increments;
        usingInts = false;

        floatMaxVal = max;
        floatMinVal = min;

        SetUpIncrAndDecrButtons();
    }

    public float GetFloatValue()
    {
        return floatVal;
    }

    public int GetIntValue()
    {
        return intVal;
    }

    private void Increment()
    {
        if (usingInts && intVal < intMaxVal)
        {
            // The step is clamped to the max. For example, value 8 with increment 5 and max 10
            // becomes 10, and later presses are ignored.
            intVal = Mathf.Min(intVal + intIncrements, intMaxVal);
            valueText.text = intVal.ToString();
            PlaySFX();
        } 
        else if (floatVal < floatMaxVal)
        {
            floatVal = Mathf.Min(floatVal + floatIncrements, floatMaxVal);
            valueText.text = floatVal.ToString();
            PlaySFX();
        }
    }

    private void Decrement()
    {
        if (usingInts && intVal > intMinVal)
        {
            // The step is clamped to the min. For example, value 2 with increment 5 and min 0
            // becomes 0.
            intVal = Mathf.Max(intVal - intIncrements, intMinVal);
            valueText.text = intVal.ToString();
            PlaySFX();
        }
        else if (floatVal > floatMinVal)
        {
            floatVal = Mathf.Max(floatVal - floatIncrements, floatMinVal);
            valueText.text = floatVal.ToString();
            PlaySFX();
        }
    }

    private void PlaySFX()
    {
        AudioManager.Instance.PlaySFX(SFX.ButtonClick, true, null, 0.8f);
    }

    private void Update()
    {
        // For example, pressing at t=1.0 sets lastIncrTime to 1.2. The first repeat comes on the
        // first frame after 1.25, and later repeats come one frame more than 0.05 seconds apart.
        if (Time.time > lastIncrTime + 0.05f)
        {
            Increment();
            lastIncrTime = Time.time;
        }
        if (Time.time > lastDecrTime + 0.05f)
        {
            Decrement();
            lastDecrTime = Time.time;
        }

    }

    private void SetUpIncrAndDecrButtons()
    {
        // We want it to first register when held down for 0.25 and then every 0.05 from there
        Utilities.AttachCallbackToEventTrigger(incrButton.gameObject, EventTriggerType.PointerDown, () =>
        {
            lastIncrTime = Time.time + 0.2f; // Wait a longer delay for the first of these
            Increment();
        });
        Utilities.AttachCallbackToEventTrigger(incrButton.gameObject, EventTriggerType.PointerUp, () =>
        {
            lastIncrTime = float.MaxValue; // Erase timestamp, we will need that first one registered again
        });

        Utilities.AttachCallbackToEventTrigger(decrButton.gameObject, EventTriggerType.PointerDown, () =>
        {
            lastDecrTime = Time.time + 0.2f; // Wait a longer delay for the first of these
            Decrement();
        });
        Utilities.AttachCallbackToEventTrigger(decrButton.gameObject, EventTriggerType.PointerUp, () =>
        {
            lastDecrTime = float.MaxValue; // Erase timestamp, we will need that first one registered again
        });
    }

}
