/*
 * Shows a tutorial pointer arrow only during the listed tutorial states, never once the tutorial
 * is done and never while forced hidden. Unity's per-frame Update applies this rule and angles the
 * arrow.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class FTUEWaypointArrow : MonoBehaviour
{
    [SerializeField] private List<FTUEState> showDuringState;
    [SerializeField] private GameObject arrow;

    private bool forceHide;

    public void OnFTUEStateChange()
    {
        Update();
    }

    public void SetHidden(bool hidden)
    {
        forceHide = hidden;

        // Unhiding shows the arrow at once if it is allowed, while hiding waits for the next
        // Update to turn it off.
        if(!hidden && Show())
        {
            arrow.SetActive(true);
        }
    }

    private void Update()
    {
        var show = Show();

        if(!show)
        {
            arrow.SetActive(false);
            return;
        }

        arrow.SetActive(true);

        // Rotate arrow to point at center of waypoint
        var screenWidth = GameController.Instance.ScreenUIWidth;
        var screenHeight = GameController.Instance.ScreenUIHeight;

        // Near the left edge or the top (x below 150, or y within 150 of the screen height) the
        // arrow uses 135 degrees; otherwise it uses 315.
        if (transform.position.x < 150f || transform.position.y > screenHeight - 150f)
            transform.localRotation = Quaternion.Euler(0f, 0f, 135f);

        else
            transform.localRotation = Quaternion.Euler(0f, 0f, 315f);

    }

    private bool Show()
    {
        if (forceHide) return false;

        if (GameController.Instance.FTUEController.GameState == FTUEState.Done) return false;

        foreach (var ftueState in showDuringState)
        {
            if (GameController.Instance.FTUEController.GameState == ftueState)
                return true;
        }
        return false;
    }
}
