/*
 * Tabbed help screen with five pages, each paired with a tab button. Opening the view wires each
 * button to SelectPage and shows the movement page. SelectPage first hides every page, deselects
 * every tab and scrolls back to the top. It then activates only the chosen page and its tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpView : SubView {
    private enum Page {
        Movement, Movement2, Landing, Trading, ShipsAndExploration
    }

    [SerializeField] private GameObject movementPage;
    [SerializeField] private GameObject movement2Page;
    [SerializeField] private GameObject movementLandingPage;
    [SerializeField] private GameObject movementTradingPage;
    [SerializeField] private GameObject movementShipsAndExplorationPage;

    [SerializeField] private SimpleTabButton movementButton;
    [SerializeField] private SimpleTabButton movement2Button;
    [SerializeField] private SimpleTabButton movementLandingButton;
    [SerializeField] private SimpleTabButton movementTradingButton;
    [SerializeField] private SimpleTabButton movementShipsAndExplorationButton;

    /// <summary>
    /// The page shown every time the view opens, whatever page was viewed last.
    /// </summary>
    const Page DEFAULT_PAGE = Page.Movement;

    [SerializeField] private ScrollRect contentScroller;

    protected override void OnOpen(object data) {
        movementButton.SetAction(() => {
            SelectPage(Page.Movement);
        });
        movement2Button.SetAction(() => {
            SelectPage(Page.Movement2);
        });
        movementLandingButton.SetAction(() => {
            SelectPage(Page.Landing);
        });
        movementTradingButton.SetAction(() => {
            SelectPage(Page.Trading);
        });
        movementShipsAndExplorationButton.SetAction(() => {
            SelectPage(Page.ShipsAndExploration);
        });

        SelectPage(DEFAULT_PAGE);
    }

    void SelectPage(Page page) {
        ResetView();

        switch (page) {
            case Page.Movement:
                movementButton.SetSelected(true);
                // The tab is marked selected now and again through OnEndOfFrame; every case does
                // the same for its own button.
                this.OnEndOfFrame(() => {
                    movementButton.SetSelected(true);
                });
                movementPage.SetActive(true);
                break;
            case Page.Movement2:
                movement2Button.SetSelected(true);
                this.OnEndOfFrame(() => {
                    movement2Button.SetSelected(true);
                });
                movement2Page.SetActive(true);
                break;
            case Page.Landing:
                movementLandingButton.SetSelected(true);
                this.OnEndOfFrame(() => {
                    movementLandingButton.SetSelected(true);
                });
                movementLandingPage.SetActive(true);
                break;
            case Page.Trading:
                movementTradingButton.SetSelected(true);
                this.OnEndOfFrame(() => {
                    movementTradingButton.SetSelected(true);
                });
                movementTradingPage.SetActive(true);
                break;
            case Page.ShipsAndExploration:
                movementShipsAndExplorationButton.SetSelected(true);
                this.OnEndOfFrame(() => {
                    movementShipsAndExplorationButton.SetSelected(true);
                });
                movementShipsAndExplorationPage.SetActive(true);
                break;
        }
    }

    void ResetView() {
        // A value of 1 is the top of a vertical ScrollRect, so each page starts scrolled to its
        // beginning.
        contentScroller.verticalNormalizedPosition = 1f;

        movementPage.SetActive(false);
        movement2Page.SetActive(false);
        movementLandingPage.SetActive(false);
        movementTradingPage.SetActive(false);
        movementShipsAndExplorationPage.SetActive(false);

        // All tabs are cleared so that only the one SelectPage marks stays highlighted.
        movementButton.SetSelected(false);
        movement2Button.SetSelected(false);
        movementLandingButton.SetSelected(false);
        movementTradingButton.SetSelected(false);
        movementShipsAndExplorationButton.SetSelected(false);
    }
}
