/*
 * Starts an unranked puzzle straight away, without waiting for player input. Open with ids goes
 * directly to Play, which resets the puzzle's replay count, builds the same fade-to-black
 * transition as the ranked window, starts closing, runs the optional script, and requests the
 * scene change at once. Because the transition is cleared right after that request, onFadeComplete
 * later finds it null and only hides the window, releases exclusivity, unpauses scripts and fires
 * OnClose.
 */
using UnityEngine;
using System.Collections.Generic;

class Gui_HobUnrankedConfirmationWindow : GuiWindow
{
	public UILabel hobTitle;
	public UITexture hobPreviewTexture;
	public UILabel hobDescription;
	private SceneTransitionData transition;

	private string PuzzleID = string.Empty;
	private string SceneID = string.Empty;
	private string ScriptID = string.Empty;
	
	#region services
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();
	#endregion
	
	public void Open(string puzzleID, string scene)
	{
		Open(puzzleID, scene, string.Empty);
	}

	public void Open(string puzzleID, string scene, string script)
	{
		PuzzleID = puzzleID;
		SceneID = scene;
		ScriptID = script;
		// Play is called directly and the window is never queued, so the ids are used as soon as
		// they are set.
		Play();
	}
	
	private void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
		exclusivity.drop(this);
		Game.current.PauseScripts = false;
		
		if(OnClose != null)
		{
			OnClose(this);
		}

		if(transition != null)
		{
			Game.current.currentScene.requestSceneChange(transition);
			transition = null;
		}
	}

	private void PlayClicked()
	{
		Play();
	}
	
	private void Play()
	{
		var t = new SceneTransitionData();

		// If the puzzle is unknown, nothing happens at all, not even Close.
		var puzzle = myProfileManager.currentProfile.puzzles.getByName(PuzzleID);
		if(puzzle != null)
		{
			puzzle.ResetNumReplays();
			
			if (SceneID.Contains("/"))
			{
				t.instanceID = SceneID.Substring(0, SceneID.LastIndexOf("/"));
				// "a/b" gives instance "a" and scene "a/scene_b", and a plain "b" uses the current
				// instance.
				t.secondSceneID = t.instanceID + "/scene_" + SceneID.Substring(SceneID.LastIndexOf("/") + 1);
			}
			else
			{
				t.instanceID = Game.current.CurrentInstance;
				t.secondSceneID = t.instanceID + "/scene_" + SceneID;
			}

			t.fadeToBlack = true;
			t.fadeFromBlack = true;
			t.fadeOutMusic = true;
			t.fadeToColor = GCTools.csvRGBAToColor("0,0,0,0");//black
			t.fadeFromColor = GCTools.csvRGBAToColor("0,0,0,0");//black
			transition = t;

			Close();

			if (!string.IsNullOrEmpty(ScriptID))
			{
				Service.get<Service_Scripting>().runScript(ScriptID);
			}

			// The change is requested before the close fade ends and the field is nulled, so
			// onFadeComplete does not request it a second time.
			if (transition != null)
			{
				Game.current.currentScene.requestSceneChange(transition);
				transition = null;
			}
		}
	}//Begin Play
	
	
	/// <summary>
	/// The details are filled only for a found puzzle whose scene id contains "rhog", and the
	/// window is then shown with the fade-in tweens.
	/// </summary>
	public override void Open()
	{
		Puzzle p = myProfileManager.currentProfile.puzzles.getByName(PuzzleID);
		if(p!=null && SceneID.Contains("rhog"))
		{
			hobTitle.text = Localization.Localize(p.Name);

			p.ResetNumReplays();
			hobDescription.text = Localization.Localize(p.Description);
			hobPreviewTexture.mainTexture = TextureManager.loadTexture("data/images/" + p.ImageID);
		}
	
		//Open request in Exclusivity
		exclusivity.request(this);
		Game.current.PauseScripts = true;
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"),SoundType.EFFECT);
		NGUITools.SetActive(gameObject, true);
		GCTools.playTweens(gameObject, 0, true, true, null, string.Empty);
		UIDarkener.Instance.Show(gameObject, 0);
	}//Open
	
	public override void Close()
	{
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"),SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");
		UIDarkener.Instance.Hide(gameObject);
	}//Close
	
	public override void Enqueue(Dictionary<string, string> parameters)
	{
	}
}
