/*
 * Opens a modal with a title, a message, one confirm button and any number of cancel buttons.
 * OnOpen unpacks the data passed in as ConfirmationModalData, fills in the texts and gives every
 * cancel button the same cancel action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Payload for ConfirmationModal; its fields are readonly and are set only through the constructor.
/// </summary>
public struct ConfirmationModalData {
    public readonly String Title;
    public readonly String Message;
    public readonly UnityAction OnConfirm;
    public readonly UnityAction OnCancel;

    public ConfirmationModalData(String title, String message, UnityAction onConfirm, UnityAction onCancel) {
        Title = title;
        Message = message;
        OnConfirm = onConfirm;
        OnCancel = onCancel;
    }
}

public class ConfirmationModal : SubView {

    [SerializeField] private Text title;
    [SerializeField] private Text message;
    [SerializeField] private Button confirmButton;
    [SerializeField] private List<Button> cancelButtons;

    protected override void OnOpen(object data) {
        var modalData = data.CastToType<ConfirmationModalData>();
        message.text = modalData.Message;
        // The title is upper-cased; the message is shown as given.
        title.text = modalData.Title.ToUpper();
        confirmButton.SetAction(modalData.OnConfirm);
        cancelButtons.ForEach(button => button.SetAction(modalData.OnCancel));
    }

}
