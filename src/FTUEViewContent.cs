/*
 * Holds the inspector settings for one tutorial page: the state it belongs to, its continue label
 * and whether it scrolls.
 */
using UnityEngine;

public class FTUEViewContent : MonoBehaviour
{
    [SerializeField] private FTUEState ftueState;
    [SerializeField] private string continueButtonText;
    [SerializeField] private bool enableScrolling;

    public FTUEState FTUEState => ftueState;
    public string ContinueButtonText => continueButtonText;
    public bool EnableScrolling => enableScrolling;
}
