/*
 * Payload for opening a settings view, carrying the action to run when its close button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public struct SettingsViewData {
    public readonly UnityAction CloseButtonAction;

    public SettingsViewData(UnityAction closeButtonAction) {
        CloseButtonAction = closeButtonAction;
    }
}
