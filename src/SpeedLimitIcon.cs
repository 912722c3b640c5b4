/*
 * Shows at most one of three speed-limit icons for a PlayerShip.SpeedLimitType.
 */
using UnityEngine;

public class SpeedLimitIcon : MonoBehaviour
{
    [SerializeField] GameObject atmosphereLimited;
    [SerializeField] GameObject limited;
    [SerializeField] GameObject warpDisabled;

    public void Set(PlayerShip.SpeedLimitType limitType)
    {
        // Clearing every icon first means switching from one limit to another never leaves two
        // icons lit. None, and any value not listed, leaves them all hidden.
        SetAllIconsDisabled();

        switch (limitType)
        {
            case PlayerShip.SpeedLimitType.AtmosphereLimited:
                atmosphereLimited.SetActive(true);
                break;
            case PlayerShip.SpeedLimitType.Limited:
                limited.SetActive(true);
                break;
            case PlayerShip.SpeedLimitType.WarpDisabled:
                warpDisabled.SetActive(true);
                break;
            case PlayerShip.SpeedLimitType.None:
            default:
                break;
        }
    }

    private void SetAllIconsDisabled()
    {
        atmosphereLimited.SetActive(false);
        limited.SetActive(false);
        warpDisabled.SetActive(false);
    }
}
