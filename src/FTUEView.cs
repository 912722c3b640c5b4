/*
 * Shows a full tutorial page. Opening needs an FTUEViewData carrying the tutorial state. The view
 * shows the content page configured for that state, applies its scrolling and button label,
 * scrolls to the top and binds the continue button. Only Welcome and AlmostDone advance the
 * tutorial on continue; the in-between states just close the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public struct FTUEViewData
{
    public readonly FTUEState FTUEState;

    public FTUEViewData(FTUEState ftueState)
    {
        FTUEState = ftueState;
    }
}

public class FTUEView : SubView
{
    [SerializeField] private List<FTUEViewContent> contentPages;
    [SerializeField] private ScrollRect contentScroller;
    [SerializeField] private ButtonWithLabel continueButton;

    protected override void OnOpen(object data)
    {
        // The data passed when opening must hold an FTUEViewData.
        var ftueViewData = data.CastToType<FTUEViewData>();
        SetContentPage(ftueViewData.FTUEState);
        contentScroller.verticalNormalizedPosition = 1; // Scroll to top
        continueButton.Button.SetAction(GetContinueButtonActionForState(ftueViewData.FTUEState));
    }

    private void SetContentPage(FTUEState ftueState)
    {
        // Deactivate all children
        contentPages.ForEach(page =>
        {
            page.gameObject.SetActive(false);
        });

        // Activate relevant child
        var pageToActivate = contentPages.Find(page => page.FTUEState == ftueState);
        // Pages are matched by their configured state, and the first match is shown.
        pageToActivate.gameObject.SetActive(true);

        // Configure generic components
        contentScroller.vertical = pageToActivate.EnableScrolling;
        continueButton.Label.text = pageToActivate.ContinueButtonText;
    }

    private UnityAction GetContinueButtonActionForState(FTUEState state)
    {
        switch (state)
        {
            // Continuing from the welcome page starts the Movement stage.
            case FTUEState.Welcome:
                return () => {
                    GameController.Instance.SubviewController.CloseFTUEView();
                    GameController.Instance.FTUEController.SetGameState(FTUEState.Movement);
                };
            case FTUEState.Movement:
            case FTUEState.GearsAndWarp:
            case FTUEState.Landing:
            case FTUEState.TradeSell:
            case FTUEState.TradeBuy:
            case FTUEState.TradeFinish:
                return () => {
                    GameController.Instance.SubviewController.CloseFTUEView();
                };
            // Continuing from AlmostDone marks the tutorial done.
            case FTUEState.AlmostDone:
                return () => {
                    GameController.Instance.SubviewController.CloseFTUEView();
                    GameController.Instance.FTUEController.SetGameState(FTUEState.Done);
                };
            // Any state not listed gets a continue button that does nothing.
            default:
                return () => { };
        }
    }
}
