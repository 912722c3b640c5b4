/*
 * Drives the title screen. On Start it loads settings, starts the soundtrack, and fills the start
 * button and footer text from the saved play count and build settings. Settings and confirmation
 * views are created from prefabs on first open and then reused, while extras, credits and privacy
 * are scene objects opened with a callback that clears their open flag. Each view tracks its state
 * in a bool flag, and the Escape key closes the first open one in a fixed order, or quits when
 * none is open.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleController : MonoBehaviour {

    public static TitleController Instance { get; private set; }

    [SerializeField] private Image fadeInOverlay;
    [SerializeField] private Text startButtonText;
    [SerializeField] private Text footerText;
    [SerializeField] private ExtrasView extrasModal;
    [SerializeField] private CreditsView creditsModal;
    [SerializeField] private PrivacyView privacyModal;
    [SerializeField] private GameObject instantiatedSettingsViewContainer;
    [SerializeField] private GameObject titleHideableContent;
    [SerializeField] private SettingsView settingsViewPrefab;
    [SerializeField] private GameObject instantiatedConfirmationModalContainer;
    [SerializeField] private ConfirmationModal confirmationModalPrefab;

    private SettingsView settingsView;
    private ConfirmationModal confirmationModal; // Lives only as long as the confirmation modal is open
    private bool confirmationModalOpen;
    private bool settingsViewOpen;
    private bool extrasModalOpen;
    private bool creditsModalOpen;
    private bool privacyModalOpen;
    /// <summary>
    /// Records whether Escape was already down, so one press triggers only one back action.
    /// </summary>
    private bool backAlreadyDown = false;
    private int timesPlayed;

    public static readonly string TITLE_SCENE_NAME = "Title";

    public void LoadIntoGame() { // For the start button
        // The incremented play count is saved before the scene transition starts, so the next
        // visit to the title screen shows RESUME.
        string sceneName = SaveDataStore.LoadSceneName();
        SaveDataStore.SaveTimesPlayed(timesPlayed + 1);
        // ZalviDex receives the same incremented count as the "times_played" value.
        ZalviDex.Log("TitleStartButtonClick", PairFactory.Make<string, object>("times_played", timesPlayed + 1));
        LevelManager.Instance.TransitionToOrFromTitle(sceneName);
    }

    public void OpenSettingsView() {
        settingsViewOpen = true;
        // Title content is hidden while settings are open and restored in CloseSettingsView.
        titleHideableContent.SetActive(false);
        instantiatedSettingsViewContainer.gameObject.SetActive(true);
        if (settingsView == null) {
            settingsView = Instantiate(settingsViewPrefab, instantiatedSettingsViewContainer.transform, false);
        }
        var modalData = new SettingsViewData(CloseSettingsView);
        settingsView.Open(modalData);
    }

    public void CloseSettingsView() {
        settingsViewOpen = false;
        settingsView.Close();
        instantiatedSettingsViewContainer.gameObject.SetActive(false);
        titleHideableContent.SetActive(true);
    }

    public void ShowConfirmationModal(string title, string message, UnityAction onConfirm) {
        confirmationModalOpen = true;
        instantiatedConfirmationModalContainer.gameObject.SetActive(true);
        if (confirmationModal == null) {
            confirmationModal = Instantiate(confirmationModalPrefab, instantiatedConfirmationModalContainer.transform, false);
        }
        // Cannot open twice
        var modalData = new ConfirmationModalData(
            title,
            message,
            () => {
                // Closing first lets onConfirm open another confirmation through the same
                // instance.
                CloseConfirmationModal();
                onConfirm();
            },
            () => {
                CloseConfirmationModal();
            }
        );
        confirmationModal.Open(modalData);
    }

    public void CloseConfirmationModal() {
        confirmationModalOpen = false;
        confirmationModal.Close();
        instantiatedConfirmationModalContainer.gameObject.SetActive(false);
    }

    public void OpenExtrasModal() {
        extrasModalOpen = true;
        extrasModal.Initialize(() => {
            // Only the extras callback restores the title content, matching OpenExtrasModal hiding
            // it; credits and privacy leave it as is.
            titleHideableContent.SetActive(true);
            extrasModalOpen = false;
        });
        titleHideableContent.SetActive(false);
        extrasModal.gameObject.SetActive(true);
    }

    public void OpenCreditsModal() {
        creditsModalOpen = true;
        creditsModal.Initialize(() => {
            creditsModalOpen = false;
        });
        creditsModal.gameObject.SetActive(true);
    }

    public void OpenPrivacyModal() {
        privacyModalOpen = true;
        privacyModal.Initialize(() => {
            privacyModalOpen = false;
        });
        privacyModal.gameObject.SetActive(true);
    }

    public void Quit() {
        Application.Quit();
    }

    public void MailDeveloper() {
        Application.OpenURL("mailto:contact@starlane.example");
    }

    public void OpenReactionLab2Link() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.reactionlab2");
    }

    private void OnAndroidBack() {
        // Checks run in the order confirmation, settings, credits, privacy, extras, so each press
        // closes only the first open view; with none open, the app quits.
        if (confirmationModalOpen) {
            confirmationModalOpen = false;
            CloseConfirmationModal();
        } else if (settingsViewOpen) {
            settingsViewOpen = false;
            CloseSettingsView();
        } else if (creditsModalOpen) {
            creditsModalOpen = false;
            creditsModal.Close();
        } else if (privacyModalOpen) {
            privacyModalOpen = false;
            privacyModal.Close();
        } else if (extrasModalOpen) {
            extrasModalOpen = false;
            extrasModal.Close();
        } else {
            Debug.Log("Application Quit Called");
            Application.Quit();
        }
    }

    void Update() {
        // Needed to limit back button to 1 press per update tick.
        if (!Input.GetKey(KeyCode.Escape)) {
            backAlreadyDown = false;
        }
        // Fires only on the first frame Escape is held, and the flag clears once the key is
        // released.
        if (!backAlreadyDown && Input.GetKey(KeyCode.Escape)) {
            backAlreadyDown = true;
            OnAndroidBack();
        }
    }

    private void Start() {
        // Default enabled.
        fadeInOverlay.gameObject.SetActive(true);
        SettingsDataStore.Load();

        AudioManager.Instance.SetBaseSoundtrackLayers(new[] { Music.Space1 });

        timesPlayed = SaveDataStore.LoadTimesPlayed();
        // Any earlier start changes the label from START to RESUME.
        startButtonText.text = timesPlayed > 0 ? "RESUME" : "START";

        var debugString = BuildSettings.DEBUG_BUILD ? " | DEBUG BUILD" : string.Empty;
        // The footer joins the year and version string from BuildSettings, with a debug marker
        // appended in debug builds.
        footerText.text = "© " + BuildSettings.CURRENT_YEAR + " Starlane Studio | " + BuildSettings.VERSION_STRING + debugString;
    }

    private void Awake() {
        // Instance is set in Awake, so it is available before any Start runs.
        Instance = GetComponent<TitleController>();
    }

}
