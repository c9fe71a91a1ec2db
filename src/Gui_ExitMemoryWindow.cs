/*
 * A confirmation window whose leave and stay buttons both run the same fade-out. The leaving flag
 * set by the leave button is checked in onFadeComplete. That check happens after the window has
 * deactivated, dropped exclusivity and resumed scripts, and decides whether a scene change is
 * requested.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asks before leaving an episode; leaving goes back to the last scene played outside episodes, or
/// to the hub when there is none.
/// </summary>
public class Gui_ExitMemoryWindow : GuiWindow
{
	private bool leaving;
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();

	public override void Open()
	{
		// Reset on every Open, so a stay after an earlier leave does not change the scene.
		leaving = false;
		NGUITools.SetActive(gameObject, true);
		exclusivity.request(this);
		Game.current.PauseScripts = true;
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
		UIDarkener.Instance.Show(gameObject, 0f);
	}

	private void leave_onMouseClick()
	{
		leaving = true;
		Close();
	}

	private void stay_onMouseClick()
	{
		Close();
	}

	public override void Close()
	{
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");
		UIDarkener.Instance.Hide(gameObject);
	}

	private void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
		exclusivity.drop(this);
		Game.current.PauseScripts = false;

		if (leaving)
		{
			string scene = myProfileManager.currentProfile.lastExplorationScene;
			SceneTransitionData t = new SceneTransitionData();
			t.secondSceneID = string.IsNullOrEmpty(scene) ? Constants.FIRST_SCENE_ID : scene;
			// The instance is the scene ID up to its last slash: "hub/room/3" gives "hub/room".
			t.instanceID = t.secondSceneID.Substring(0, t.secondSceneID.LastIndexOf("/"));
			t.fadeToBlack = true;
			t.fadeFromBlack = true;
			// Requested only after the window has given up exclusivity and unpaused scripts.
			Game.current.currentScene.requestSceneChange(t);
		}

		if (OnClose != null)
		{
			OnClose(this);
		}
	}

	public override void Enqueue(Dictionary<string, string> parameters)
	{
	}
}
