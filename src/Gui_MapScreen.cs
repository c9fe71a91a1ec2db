using UnityEngine;

/// <summary>
/// Map of the hub. Each location button is named after its hub scene ("lobby" is hub/scene_lobby)
/// and is enabled once the variable "_hub_" + name is above zero; clicking one travels there. The
/// marker sits on the current scene, or on the scene OpenToScene names.
/// </summary>
public class Gui_MapScreen : Gui
{
	public GameObject[] locations;
	public GameObject marker;

	protected override void localAwake()
	{
		foreach (GameObject location in locations)
		{
			UIEventListener.Get(location).onClick += locationClicked;
		}
	}

	/// <summary>
	/// Not during a scene change, nor inside an episode.
	/// </summary>
	public bool CanOpen
	{
		get { return Game.current.sceneTransition == null && !EpisodeManager.IsEpisode(Game.current.currentScene.name); }
	}

	public void OpenMap()
	{
		OpenToScene(Game.current.currentScene.name.Replace("hub/scene_", string.Empty));
	}

	public void OpenToScene(string sceneID)
	{
		Service_Variables variables = Service.get<Service_Variables>();
		foreach (GameObject location in locations)
		{
			location.GetComponent<UIButton>().isEnabled = variables.get("_hub_" + location.name) > 0;
			if (location.name == sceneID)
			{
				marker.transform.localPosition = location.transform.localPosition;
			}
		}

		if (!NGUITools.GetActive(gameObject))
		{
			NGUITools.SetActive(gameObject, true);
			Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
			GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
			UIDarkener.Instance.Show(gameObject, 0f);
		}
	}

	public void closeMap()
	{
		if (NGUITools.GetActive(gameObject))
		{
			Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
			GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");
			UIDarkener.Instance.Hide(gameObject);
		}
	}

	public void Close()
	{
		closeMap();
	}

	private void close_onMouseClick()
	{
		closeMap();
	}

	private void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
	}

	private void locationClicked(GameObject location)
	{
		closeMap();
		if (Game.current.currentScene.name != "hub/scene_" + location.name)
		{
			SceneTransitionData t = new SceneTransitionData();
			t.instanceID = "hub";
			t.secondSceneID = "hub/scene_" + location.name;
			t.fadeToBlack = true;
			t.fadeFromBlack = true;
			Game.current.currentScene.requestSceneChange(t);
		}
	}
}
