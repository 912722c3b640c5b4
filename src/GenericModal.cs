/*
 * Modal with a title and a message, opened with a GenericModalData payload; the title is shown in
 * upper case.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public struct GenericModalData {
	public readonly string Title;
	public readonly string Message;

	public GenericModalData(string title, string message) {
		Title = title;
		Message = message;
	}
}

public class GenericModal : SubView {
	[SerializeField]
	private Text title;
	[SerializeField]
	private Text message;

	protected override void OnOpen(object data) {
		var modalData = data.CastToType<GenericModalData>();

		message.text = modalData.Message;
		title.text = modalData.Title.ToUpper();
	}
}
