/*
 * Runs the first-time tutorial as a set of states: SetGameState stores the state, has
 * GameController refresh the tutorial UI, then calls the matching setup method. The setups
 * activate or deactivate celestial bodies, the gear, currency and XP HUD pieces and the starting
 * inventory, and all but Done open the tutorial subview, several through GameController.Schedule.
 * The first four states leave only taranis active and hide some or all of the HUD pieces;
 * AlmostDone and Done restore them. Properties read from the state gate the map button and
 * autopilot, and a separate check gates saving.
 */
using UnityEngine;
using UnityEngine.Events;

// Handles the state of all FTUE related things.
public class FTUEController : MonoBehaviour
{
    public static readonly FTUEState DEFAULT_FTUE_STATE = FTUEState.Welcome;

    private FTUEState currentState;

    public bool FTUECompleted { get { return GameState == FTUEState.Done; } }
    /// <summary>
    /// ShowMapButton and AutopilotAllowed share one rule: false in Welcome and Movement, true from
    /// GearsAndWarp onward.
    /// </summary>
    public bool ShowMapButton { get { return GameState != FTUEState.Welcome && GameState != FTUEState.Movement; } }
    public bool AutopilotAllowed { get { return GameState != FTUEState.Welcome && GameState != FTUEState.Movement; } }

    public FTUEState GameState { get { return currentState; } }

    /// <summary>
    /// setViaDataLoad only suppresses the completion log; the UI update and the per-state setup run
    /// either way.
    /// </summary>
    public void SetGameState(FTUEState state, bool setViaDataLoad = false)
    {
        // Logs only on an actual transition into Done during play: not when the state was already
        // Done, and not when it is restored from save.
        if (state == FTUEState.Done && this.currentState != state && !setViaDataLoad) {
            ZalviDex.Log("FTUECompleted");
        }
        // Assigned before the UI update because UpdateFtueUIStates reads ShowMapButton, which
        // reads GameState.
        currentState = state;
        GameController.Instance.UpdateFtueUIStates(state);

        // There is no equality check, so setting the current state again reruns its whole setup.
        switch (state)
        {
            case FTUEState.Welcome:
                SetFTUEWelcomeState();
                break;
            case FTUEState.Movement:
                SetFTUEMovementState();
                break;
            case FTUEState.GearsAndWarp:
                SetFTUEGearsAndWarpState();
                break;
            case FTUEState.Landing:
                SetFTUELandingState();
                break;
            case FTUEState.TradeSell:
                SetFTUETradeSellState();
                break;
            case FTUEState.TradeBuy:
                SetFTUETradeBuyState();
                break;
            case FTUEState.TradeFinish:
                SetFTUETradeFinishState();
                break;
            case FTUEState.AlmostDone:
                SetFTUEAlmostDoneState();
                break;
            case FTUEState.Done:
                SetFTUEDoneState();
                break;
        }
    }

    // Checks if the player is sufficiently outside of the tutorial to save the game.
    // These are currently arbitrary decisions, but maintained here for display on console output or elsewhere.
    // Placed here for aesthetic reasons and other convenience stuff.
    public bool IsSafeToSaveGame()
    {
        // Blocks saving only during the three trade steps and AlmostDone; a value matching no case
        // also falls through to false.
        switch (this.currentState)
        {
            case FTUEState.Welcome:
            case FTUEState.Movement:
                return true;
            case FTUEState.GearsAndWarp:
            case FTUEState.Landing:
                return true;
            case FTUEState.TradeSell:
            case FTUEState.TradeBuy:
            case FTUEState.TradeFinish:
            case FTUEState.AlmostDone:
                return false;
            case FTUEState.Done:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Welcome and Movement share the pre-movement setup; Welcome passes 1.8 to Schedule before
    /// opening the tutorial view, while Movement opens it at once.
    /// </summary>
    private void SetFTUEWelcomeState()
    {
        SetFTUEPreMovementState();
        GameController.Instance.Schedule(1.8f, () => {
            GameController.Instance.SubviewController.ShowFTUEViewWithCurrentState();
        });
    }

    private void SetFTUEMovementState()
    {
        SetFTUEPreMovementState();
        GameController.Instance.SubviewController.ShowFTUEViewWithCurrentState();
    }

    private void SetFTUEGearsAndWarpState()
    {
        SetBeginingInventoryState();
        // Order matters: this hides the target diamond on taranis, and ShowTargetOnTaranis right
        // after unhides it.
        HideAllTargetsAndMostBodiesSS1();
        ShowTargetOnTaranis();
        // Turns off the gear button, gear diagram and currency/XP container; the next two calls
        // turn the gear pieces back on, leaving only currency and XP hidden.
        HideGearsXpCreditsUI();
        GameController.Instance.SetGearButtonActive(true);
        GameController.Instance.SetGearDiagramActive(true);
        GameController.Instance.SubviewController.ShowFTUEViewWithCurrentState();
    }

    private void SetFTUELandingState()
    {
        SetBeginingInventoryState(); // Ensure all players have necessary items for FTUE
        HideAllTargetsAndMostBodiesSS1();
        ShowTargetOnTaranis();
        HideGearsXpCreditsUI();
        GameController.Instance.SetGearButtonActive(true);
        GameController.Instance.SetGearDiagramActive(true);
        GameController.Instance.SubviewController.ShowFTUEViewWithCurrentState();
    }

    private void SetFTUETradeSellState()
    {
        SetBeginingInventoryState(); // Ensure all players have necessary items for FTUE
        // TradeSell leaves bodies and HUD as the previous state set them and opens the view after
        // passing 5.4 to Schedule.
        GameController.Instance.Schedule(5.4f, () => {
            GameController.Instance.SubviewController.ShowFTUEViewWithCurrentState();
        });
    }

    private void SetFTUETradeBuyState()
    {
        // TradeBuy and TradeFinish change nothing else and open the view after passing 0.75 to
        // Schedule.
        GameController.Instance.Schedule(0.75f, () => {
            GameController.Instance.SubviewController.ShowFTUEViewWithCurrentState();
        });
    }

    private void SetFTUETradeFinishState()
    {
        GameController.Instance.Schedule(0.75f, () => {
            GameController.Instance.SubviewController.ShowFTUEViewWithCurrentState();
        });
    }

    private void SetFTUEAlmostDoneState()
    {
        // AlmostDone and Done re-enable every body and all three HUD pieces; only AlmostDone opens
        // the tutorial view, after passing 2.2 to Schedule.
        RestoreTargetsAndBodiesSS1();
        GameController.Instance.SetGearButtonActive(true);
        GameController.Instance.SetGearDiagramActive(true);
        GameController.Instance.SetCurrencyAndXpContainerActive(true);
        GameController.Instance.Schedule(2.2f, () => {
            GameController.Instance.SubviewController.ShowFTUEViewWithCurrentState();
        });
    }

    private void SetFTUEDoneState()
    {
        RestoreTargetsAndBodiesSS1();
        GameController.Instance.SetGearButtonActive(true);
        GameController.Instance.SetGearDiagramActive(true);
        GameController.Instance.SetCurrencyAndXpContainerActive(true);
    }

    /// <summary>
    /// Tops up the starting items, hides bodies and all three HUD pieces, and switches the ship to
    /// regular thrusters.
    /// </summary>
    private void SetFTUEPreMovementState()
    {
        SetBeginingInventoryState();
        HideAllTargetsAndMostBodiesSS1();
        HideGearsXpCreditsUI();
        PlayerShip.Instance.SetThrusterType(PlayerShip.ThrusterType.RegularThrusters);
    }

    private void HideAllTargetsAndMostBodiesSS1()
    {
        // Every body is first deactivated; the loop then sets each one again, so only taranis ends
        // active, with its target diamond hidden.
        GameController.Instance.Cache.AllBodiesInSystem.ForEach((CelestialBody body) => { body.SetActive(false); });
        //Turn on taranis animations and keep it on, otherwise turn off but not target diamonds (those are handled elsewhere).
        foreach (CelestialBody body in GameController.Instance.Cache.AllBodiesInSystem)
        {
            // Matches the exact reference string, so any body whose reference differs in spelling
            // or case stays inactive.
            if (body.Reference == "taranis") {
                body.SetActive(true);
                body.HideTargetDiamond();
            } else {
                body.SetActive(false);
            }
        }
    }

    private void RestoreTargetsAndBodiesSS1()
    {
        GameController.Instance.Cache.AllBodiesInSystem.ForEach((CelestialBody body) => { body.SetActive(true); });
    }

    private void ShowTargetOnTaranis()
    {
        foreach (CelestialBody celestialBody in GameController.Instance.Cache.AllBodiesInSystem)
        {
            if (celestialBody.Reference == "taranis") {
                celestialBody.UnhideTargetDiamond();
                // Stops at the first body with that reference.
                break;
            }
        }
    }

    private void HideGearsXpCreditsUI()
    {
        GameController.Instance.SetGearButtonActive(false);
        GameController.Instance.SetGearDiagramActive(false);
        GameController.Instance.SetCurrencyAndXpContainerActive(false);
    }

    /// <summary>
    /// Tops up each initial item to its design quantity without ever removing any: needing 3 with 1
    /// owned grants 2; owning 5 grants nothing.
    /// </summary>
    private void SetBeginingInventoryState()
    {
        foreach (Item item in DesignConstants.INITIAL_ITEMS)
        {
            int qty = InventoryDataManager.GetQuantityOfItemOwned(item.Name);
            if (qty < item.Quantity)
            {
                int amountToGrant = item.Quantity - qty;
                InventoryDataManager.GrantItem(item, amountToGrant);
            }
        }
    }
}
