using UnityEngine;

/// <summary>
/// The message put over the halted game when the session becomes invalid (Main.ShowError).
/// </summary>
public class ErrorScreen : Gui
{
	public static ErrorScreen instance;

	public UILabel messageLabel;

	protected override void localAwake()
	{
		instance = this;
	}

	public void ShowError(string message)
	{
		NGUITools.SetActive(gameObject, true);
		messageLabel.text = message;
	}
}
