using UnityEngine;

/// <summary>
/// The screen shown over the game while it is paused.
/// </summary>
public class Gui_SaveScreen : Gui
{
	public void FadeIn()
	{
		NGUITools.SetActive(gameObject, true);
		TweenAlpha.Begin(gameObject, 0.25f, 1f).eventReceiver = null;
	}

	public void FadeOut()
	{
		TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.25f, 0f);
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "fadeOutComplete";
	}

	private void fadeOutComplete()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
