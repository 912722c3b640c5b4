/*
 * Maps the current tutorial state to an on-screen objective HUD. Movement, GearsAndWarp and
 * Landing each show the help button and an objective line. Only Movement adds a continue button,
 * which advances the tutorial to GearsAndWarp; every other state hides the whole HUD.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class FTUEInfoHUD : MonoBehaviour
{
    [SerializeField] private Button helpButton;
    [SerializeField] private Button continueButton;
    [SerializeField] private GameObject objectiveTextContainer;

    [SerializeField] private Text objectiveText;

    public void SetState(FTUEState state)
    {
        switch (state)
        {
            case FTUEState.Movement:
                SetMovementState();
                break;
            case FTUEState.GearsAndWarp:
                SetGearsAndWarpState();
                break;
            case FTUEState.Landing:
                SetLandingState();
                break;
            default:
                SetHiddenState();
                break;
        }
    }

    private void SetMovementState()
    {
        gameObject.SetActive(true);

        ShowHelpButton();
        ShowObjectiveText("Get comfortable with basic movement");
        ShowContinueButton(() => {
            // Continuing from movement advances the tutorial. The later objectives have no button
            // here, so something other than this HUD has to move them on.
            GameController.Instance.FTUEController.SetGameState(FTUEState.GearsAndWarp);
        });
    }

    private void SetGearsAndWarpState()
    {
        gameObject.SetActive(true);

        ShowHelpButton();
        ShowObjectiveText("Try out different gears, then approach the planet");
        HideContinueButton();
    }

    private void SetLandingState()
    {
        gameObject.SetActive(true);

        ShowHelpButton();
        ShowObjectiveText("Get close enough to Taranis to land");
        HideContinueButton();
    }

    private void SetHiddenState()
    {
        // Deactivating the object hides the help button, text and continue button together, so
        // they are not turned off one by one.
        gameObject.SetActive(false);
    }

    private void ShowHelpButton()
    {
        helpButton.gameObject.SetActive(true);
        // The help button reopens the full tutorial page for whatever state is current.
        helpButton.SetAction(() => GameController.Instance.SubviewController.ShowFTUEViewWithCurrentState());
    }

    private void ShowObjectiveText(string objectiveText)
    {
        objectiveTextContainer.SetActive(true);
        // Only the "OBJECTIVE: " prefix is colored green; the objective itself keeps the text's
        // own color.
        this.objectiveText.text = "OBJECTIVE: ".Color(UIMessage.GREEN) +  objectiveText;
    }

    private void ShowContinueButton(UnityAction continueTutorial)
    {
        continueButton.gameObject.SetActive(true);
        continueButton.SetAction(continueTutorial);
    }

    private void HideContinueButton()
    {
        continueButton.gameObject.SetActive(false);
    }
}
