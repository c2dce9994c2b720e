using System;
using UnityEngine;

/// <summary>
/// A modal dialog with one submit button. ShowSubmitDialog shows the title and the message; the
/// button's OnSubmit closes it and calls the callback back with true.
/// </summary>
public class DialogManager : MonoBehaviour
{
	public GameObject dialog;
	public UILabel titleLabel;
	public UILabel messageLabel;

	Action<bool> callback;

	static DialogManager instance;

	public static DialogManager Instance {
		get {
			if (!instance) {
				instance = FindObjectOfType<DialogManager>();
			}
			return instance;
		}
	}

	public void ShowSubmitDialog(string title, string message, Action<bool> callback)
	{
		titleLabel.text = title;
		messageLabel.text = message;
		this.callback = callback;
		dialog.SetActive(true);
	}

	void OnSubmit()
	{
		dialog.SetActive(false);
		Action<bool> closed = callback;
		callback = null;
		if (closed != null) {
			closed(true);
		}
	}
}
