/*
 * Shows one captured log entry in an input field as condition, a colon, then the stack trace.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExceptionView : MonoBehaviour
{
    [SerializeField] private InputField exceptionText;

    public void Initialize(string condition, string stackTrace)
    {
        exceptionText.text = condition + ": " + stackTrace;
    }
}
