using UnityEngine;

/// <summary>
/// A full-screen cover that takes the clicks while a purchase or Facebook request is under way.
/// </summary>
public class Gui_ActivityBlocker : Gui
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
