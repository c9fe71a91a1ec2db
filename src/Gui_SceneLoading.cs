using UnityEngine;

/// <summary>
/// The loading screen a scene transition fades in over the dark screen while the next scene loads,
/// and out again; each finished fade is reported to the transition.
/// </summary>
public class Gui_SceneLoading : Gui
{
	private SceneTransition transition;

	public void FadeIn(SceneTransition sceneTransition)
	{
		transition = sceneTransition;
		NGUITools.SetActive(gameObject, true);
		TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.25f, 1f);
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "fadeInComplete";
	}

	public void FadeOut()
	{
		TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.25f, 0f);
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "fadeOutComplete";
	}

	private void fadeInComplete()
	{
		transition.LoadingFadeComplete(true);
	}

	private void fadeOutComplete()
	{
		NGUITools.SetActive(gameObject, false);
		transition.LoadingFadeComplete(false);
	}
}
