/*
 * Settings panel that loads values from SettingsDataStore into its switch, picker and cycler
 * controls when opened and writes them all back when closed. OnOpen wires the close action from
 * the SettingsViewData passed in and stretches the view over its anchors. It then fills the
 * controls and sets up the clear-data button. The music and SFX switches also save on every flip,
 * deferred through OnEndOfFrame, and the music switch stops or resumes the soundtrack.
 * ResetToDefaults restores the store's defaults and refills the controls, which also queues those
 * saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsView : SubView
{
    [SerializeField] private Button closeButton;
    [SerializeField] private Switch enableMusic;
    [SerializeField] private Switch enableSFX;
    [SerializeField] private ValuePicker lookSensitivity;
    [SerializeField] private Switch invertY;
    [SerializeField] private ValueCycler units;
    [SerializeField] private ValueCycler unitsScale;
    [SerializeField] private ValueCycler graphicsMode;
    [SerializeField] private Button clearDataButton;

    protected override void OnOpen(object data)
    {
        // CastToType is expected to yield SettingsViewData; its CloseButtonAction becomes the
        // close button's handler.
        var settingsViewData = data.CastToType<SettingsViewData>();

        closeButton.SetAction(settingsViewData.CloseButtonAction);
        
        // position and size ourselves
        transform.position = Vector3.zero;
        // Zero offsetMin and offsetMax put the rect's edges exactly on its anchors, after the
        // position and scale are reset.
        transform.localScale = Vector3.one;
        var rt = gameObject.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;

        // Controls are refilled on every open, so changes made to SettingsDataStore elsewhere show
        // up each time.
        SetUpInputs();
        SetUpClearDataButton();
    }

    protected override void OnClose()
    {
        // Every control's value is written back on close, not only the ones that changed.
        SaveInputValues();
    }

    public void ResetToDefaults()
    {
        SettingsDataStore.SetToDefaults();
        SetUpInputs();
    }

    private void SetUpClearDataButton()
    {
        if (LevelManager.Instance.CurrentSceneName != TitleController.TITLE_SCENE_NAME) // don't allow clearing data when the game is running
        {
            clearDataButton.gameObject.SetActive(false);
        }
        else
        {
            clearDataButton.gameObject.SetActive(true);
            clearDataButton.SetAction(() =>
            {
                // Data is cleared only after confirmation, and the modal and settings view are
                // closed first. The data is then deleted and the title scene is reloaded.
                TitleController.Instance.ShowConfirmationModal("Clear Data?", "Are you sure you want to clear all saved data? You will not be able to reverse this action.", () =>
                {
                    TitleController.Instance.CloseConfirmationModal();
                    TitleController.Instance.CloseSettingsView();
                    BuildSettings.PERSISTENT_DATA_BACKEND.DeleteAll();
                    LevelManager.Instance.TransitionToOrFromTitle(TitleController.TITLE_SCENE_NAME); // reload the scene to simulate the game starting up fresh
                });
            });
        }
        
    }

    private void SetUpInputs()
    {
        // Switch.Initialize calls this callback once with the stored value, so opening the view
        // already stops or resumes the soundtrack and queues a save.
        enableMusic.Initialize("ENABLE MUSIC:", SettingsDataStore.EnableMusic, (enabled) =>
        {
            if (enabled)
            {
                // The save is deferred through OnEndOfFrame. When enabling, the store is saved
                // before the soundtrack resumes; when disabling, the soundtrack stops before the
                // save.
                this.OnEndOfFrame(() =>
                {
                    SaveInputValues();
                    AudioManager.Instance.ResumeSoundtrackIfStopped();
                }, 1);
            }
            else
            {
                AudioManager.Instance.StopSoundtrack();
                this.OnEndOfFrame(() =>
                {
                    SaveInputValues();
                }, 1);
            }
        });
        enableSFX.Initialize("ENABLE SFX:", SettingsDataStore.EnableSFX, (enabled) =>
        {
            this.OnEndOfFrame(() =>
            {
                SaveInputValues();
            }, 1);
        });
        lookSensitivity.Initialize("LOOK SENSITIVITY:", SettingsDataStore.LookSensitivity, 2, 20, 360);
        // The switch shows the inverse of InvertY and SaveInputValues negates it back, so a round
        // trip keeps the stored value.
        invertY.Initialize("INVERT Y AXIS:", !SettingsDataStore.InvertY);
        // Cyclers work in display strings, and SaveInputValues maps "METRIC" back to true and any
        // other string to false.
        units.Initialize("UNITS: ", SettingsDataStore.MetricUnits ? "METRIC" : "IMPERIAL");
        unitsScale.Initialize("DISTANCE SCALE: ", SettingsDataStore.GetUnitsScaleString());
        graphicsMode.Initialize("GRAPHICS QUALITY: ", SettingsDataStore.GetGraphicsModeString());
    }

    /// <summary>
    /// Reads every control and maps the display strings back through SettingsDataStore helpers.
    /// Everything is then persisted with a single Save call.
    /// </summary>
    private void SaveInputValues()
    {
        SettingsDataStore.EnableMusic = enableMusic.GetValue();
        SettingsDataStore.EnableSFX = enableSFX.GetValue();
        SettingsDataStore.LookSensitivity = lookSensitivity.GetFloatValue();
        SettingsDataStore.InvertY = !invertY.GetValue();
        SettingsDataStore.MetricUnits = units.GetValue() == "METRIC";
        SettingsDataStore.SetUnitsScaleByString(unitsScale.GetValue());
        SettingsDataStore.SetGraphicsModeByString(graphicsMode.GetValue());
        SettingsDataStore.Save();
    }
}
