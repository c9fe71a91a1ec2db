/*
 * Steps a scene change through the Mode values in declaration order: fade out, unload, an optional
 * movie, start the load, show a loading screen, wait for bundles, enter the new scene, hide the
 * loading screen and fade in. Each call to nextMode moves one mode. It then either returns to wait
 * for update polling or an outside callback, or falls through to nextModeSafe, which only sets a
 * flag so that the next update advances. play leaves IDLE only when the scene XML loads, and
 * update must then run every frame. The fades drive the GUI manager's masterDarkness alpha, and
 * onTransitionComplete fires on reaching COMPLETE.
 */
using UnityEngine;

public class SceneTransition {
	public enum Mode {
		IDLE,
		FADING_TO_BLACK,
		UNLOADING_SCENE,
		PLAYING_A_VIDEO,
		BEGINNING_LOAD,
		FADING_TO_LOADING_SCREEN,
		LOADING_NEXT_SCENE,
		ENTERING_SCENE,
		RELOADING_GUI,
		FADING_FROM_LOADING_SCREEN,
		TX_POST_FADE_OUT,
		FADING_FROM_BLACK,
		COMPLETE,
		INVALID
	};

	public Game game;
	public GuiManager guiManager;

	public Scene firstScene;
	public Scene secondScene;

	public bool fadeToBlack;
	public bool fadeOutMusic;
	public bool fadeFromBlack;
	public Color fadeToColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	public Color fadeFromColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	public bool fadeFromBlackWhenUnblurring = true;
	public Material fadeMaterial;
	private bool unblurEffect;

	/// <summary>
	/// Target scene path; any part before the last slash names the instance.
	/// </summary>
	private string secondSceneID = string.Empty;
	private string firstSceneID = string.Empty;
	/// <summary>
	/// Bundle name that play reads from the scene XML's name attribute and that BEGINNING_LOAD
	/// hands to game.loadScene.
	/// </summary>
	private string sceneBundle = string.Empty;

	public string instanceID = string.Empty;
	public string movieID = string.Empty;

	/// <summary>
	/// Counts constructed transitions across all instances.
	/// </summary>
	private static int instanceCount = 0;

	private Mode mode = Mode.IDLE;
	public Mode CurrentMode { get { return mode; } }

	/// <summary>
	/// Set by nextModeSafe and consumed at the start of the next update, which then advances one
	/// mode. Because it is a bool, several requests in one frame still advance only once.
	/// </summary>
	private bool nextModeDelayFlag;
	
	private Gui darkness;
	
	private Gui_SceneLoading sceneLoader;

	public VoidEvent onTransitionComplete;

	/// <summary>
	/// Takes the instance from the part of nextSceneID before its last slash, so ep2/rooms/attic
	/// gives ep2/rooms; an id without a slash keeps the game's current instance. Fade flags stay
	/// false and the colours stay transparent black.
	/// </summary>
	public SceneTransition(Game game, GuiManager guiManager, Scene currentScene, string nextSceneID) {
		this.game = game;
		this.guiManager = guiManager;
		this.firstScene = currentScene;
		this.secondSceneID = nextSceneID;
		if (currentScene != null) {
			firstSceneID = currentScene.id;
		}

		if (nextSceneID.Contains("/")) {
			instanceID = nextSceneID.Substring(0, nextSceneID.LastIndexOf("/"));
		} else {
			instanceID = game.CurrentInstance;
		}

		++instanceCount;
	}

	//This one is far more extensible! 
	//For a simplified version, you can try cobbling together paramaters for the old SceneTransition constructor,
	//which uses null material value, and spits out color (0,0,0,0). Enjoy!
	public SceneTransition(Game game, GuiManager guiManager, Scene currentScene, SceneTransitionData data) {
		// Takes the instance straight from data rather than working it out from the scene path.
		this.game = game;
		this.guiManager = guiManager;
		this.firstScene = currentScene;
		this.secondSceneID = data.secondSceneID;

		if (currentScene != null) {
			firstSceneID = currentScene.id;
		}

		movieID = data.movieID;

		fadeToBlack = data.fadeToBlack;
		fadeFromBlack = data.fadeFromBlack;
		fadeFromBlackWhenUnblurring = data.fadeFromBlackWhenUnblurring;
		unblurEffect = data.unblurEffect;
		fadeOutMusic = data.fadeOutMusic;

		fadeToColor = data.fadeToColor;
		fadeFromColor = data.fadeFromColor;

		instanceID = data.instanceID;

		++instanceCount;
	}

	public void update(float deltaTime) {
		if (nextModeDelayFlag) {
			nextModeDelayFlag = false;
			nextMode();
		}

		switch (mode) {
			case Mode.IDLE:
				break;
			// Moves alpha toward 1 with a step of deltaTime / Constants.FADE_DURATION, tinted with
			// fadeToColor, and advances at once when alpha reaches 1.
			case Mode.FADING_TO_BLACK:
				//set darkness
				guiManager.masterDarkness = new Color(
				fadeToColor.r,
				fadeToColor.g,
				fadeToColor.b,
				GCTools.approachValue(guiManager.masterDarkness.a, 1, deltaTime / Constants.FADE_DURATION));
				if (guiManager.masterDarkness.a == 1) {
					nextMode();
				}
				break;
			case Mode.UNLOADING_SCENE:
				nextModeSafe();
				break;
			case Mode.PLAYING_A_VIDEO:
				break;
			case Mode.BEGINNING_LOAD:
				break;
			case Mode.FADING_TO_LOADING_SCREEN:
				// Without a loader GUI, advances once bundle loading is done; with one,
				// LoadingFadeComplete advances instead.
				if (sceneLoader == null && myBundleManager.IsDoneLoadingScenes()) {
					nextMode();
				}
				break;
			case Mode.LOADING_NEXT_SCENE:
				// Polls until the bundle manager reports that the loads are done.
				if (myBundleManager.IsDoneLoadingScenes()) {
					nextMode();
				}
				break;
			case Mode.ENTERING_SCENE:
				break;
			case Mode.RELOADING_GUI:
				break;
			// Fades toward 0 with fadeFromColor in every case, but reaching 0 advances here only
			// when fadeFromBlack is set; otherwise the flag set in nextMode moves on.
			case Mode.FADING_FROM_BLACK:
				guiManager.masterDarkness = new Color(
				fadeFromColor.r,
				fadeFromColor.g,
				fadeFromColor.b,
				GCTools.approachValue(guiManager.masterDarkness.a, 0, deltaTime / Constants.FADE_DURATION));

				if (fadeFromBlack && guiManager.masterDarkness.a == 0) {
					nextMode();
				}
				break;
			case Mode.COMPLETE:
				break;
		}
	}

	public void render() {
	}

	public void play() {


		// Going from a hub/ scene into an episode scene resumes the profile's last scene instead,
		// when that path contains episode.
		if (firstScene != null && firstScene.id.Contains("hub/") && EpisodeManager.IsEpisode(secondSceneID) &&
			!string.IsNullOrEmpty(myProfileManager.currentProfile.lastScene) && myProfileManager.currentProfile.lastScene.Contains("episode")) {

			secondSceneID = myProfileManager.currentProfile.lastScene;
		}

		// Without a readable XML file the transition only logs and stays IDLE.
		XmlFile sceneXml = new XmlFile("data/xml/" + secondSceneID);

		if (sceneXml.status)
		{
			sceneBundle = sceneXml.root.getChild("scene").getAttribute("name");

			nextModeSafe();
		} else {
			Debug.Log("Scene \"" + secondSceneID + "\" does not exist.");
		}
	}

	private void cleanupMode() {
	}

	private void nextModeSafe() {
		nextModeDelayFlag = true;    
	}

	private void nextMode() {
	 	cleanupMode();
		// Relies on the Mode order: each call moves to the next declared value, so reordering the
		// enum reorders the transition. Modes with no case below, such as TX_POST_FADE_OUT, pass
		// straight through.
		mode = (Mode)((int)mode + 1);

		switch (mode) {
			case Mode.IDLE:
			break;
			case Mode.FADING_TO_BLACK:
				// With fadeOutMusic set, only the ambient clips are stopped here.
				if (fadeOutMusic) {
					AmbientSound.stopAll();
				}

				Gui_Cursor.instance.ToolTipText = string.Empty;
				// Starting from alpha 0 and returning lets update run the fade; without
				// fadeToBlack, the screen goes dark at once and the mode passes through.
				if (fadeToBlack) {
					guiManager.masterDarkness = new Color(
						guiManager.masterDarkness.r,
						guiManager.masterDarkness.g,
						guiManager.masterDarkness.b,
						0.0f);
					return;
				} else {
					guiManager.masterDarkness = new Color(
						guiManager.masterDarkness.r,
						guiManager.masterDarkness.g,
						guiManager.masterDarkness.b,
						1.0f);                     
				}
			break;
			case Mode.UNLOADING_SCENE:
				Service.get<Service_Scripting>().runOut();
				Resources.UnloadUnusedAssets(); //Causes problems with Xml document names ending in a digit if they haven't been loaded yet.
			break;
			case Mode.PLAYING_A_VIDEO:
				// With a movie, the transition waits for onMovieCompleted; with none, this mode
				// passes through.
				if (movieID != string.Empty) {
					guiManager.onMovieCompleted += guiManager_onMovieCompleted;
					guiManager.showMovie(movieID);
					return;
				}
			break;
			case Mode.BEGINNING_LOAD:
				// A scene id without "/" keeps the current instance.
				if (secondSceneID.Contains("/")) {
					game.CurrentInstance = secondSceneID.Substring(0, secondSceneID.LastIndexOf("/"));
				}
				
				// Stays true until COMPLETE clears it.
				myBundleManager.newLoadStarted = true;
				game.loadScene(secondSceneID, sceneBundle);
				
				// Ids containing rhog update neither last-scene field; episode ids go to
				// lastScene, and all others go to lastExplorationScene.
				if(secondSceneID != string.Empty && !secondSceneID.Contains("rhog"))
				{
					if (EpisodeManager.IsEpisode(secondSceneID))
					{
						myProfileManager.currentProfile.lastScene = secondSceneID;
					}
					else 
					{
						myProfileManager.currentProfile.lastExplorationScene = secondSceneID;
					}
				}

				// rhog scenes show the rhog bar. Other scenes hide it, switch the inventory bar to
				// the inventory tab for episodes or the friends tab otherwise, and record whether
				// the player is now in an episode.
				if(secondSceneID.Contains("rhog"))
				{
					Gui_RHogBar rHobBar = guiManager.getGui("rhog_bar") as Gui_RHogBar;
					if(rHobBar != null)
						rHobBar.ShowBarForRHob(true);
				}
				else
				{
					Gui_RHogBar rHobBar = guiManager.getGui("rhog_bar") as Gui_RHogBar;

					if(rHobBar != null)
						rHobBar.ShowBarForRHob(false);

					Gui_InventoryBar inventoryBar = guiManager.getGuiSafe("inventory", false) as Gui_InventoryBar;
					if(inventoryBar != null && EpisodeManager.IsEpisode(secondSceneID))
						inventoryBar.SetToInventoryTab();

					if(inventoryBar != null && !EpisodeManager.IsEpisode(secondSceneID))
						inventoryBar.SetToFriendsTab();

					EpisodeManager.IsPlayerWithinEpisode = EpisodeManager.IsEpisode(secondSceneID);
				}
			break;
		case Mode.FADING_TO_LOADING_SCREEN:
			if(sceneLoader == null)
			{
				//NOTE: this only works because Gui_SceneLoading is currently tied
				//to the "scene_loader" GUI.
				sceneLoader = GuiManager.current.getGui("scene_loader") as Gui_SceneLoading;
			}

			// The loader's FadeIn receives this transition, and LoadingFadeComplete(true) later
			// advances; without a loader, the mode passes through.
			if(sceneLoader != null) {
				sceneLoader.FadeIn(this);
				return;
			} else {
				nextModeSafe();
			}

			break;
			case Mode.LOADING_NEXT_SCENE:

				if (myBundleManager.IsDoneLoadingScenes()) {
					//nope, we're done
					break;
				} else {
					//wait for the load
					return;
				}
			case Mode.ENTERING_SCENE:
				//ENTER SCENE!
				game.jumpIntoScene(secondSceneID);
				// Releases the previous scene's cached textures after the jump; alpha 1 keeps the
				// screen covered until the fade-in modes.
				TextureManager.uncacheScene(firstScene);
				guiManager.masterDarkness = new Color(
					guiManager.masterDarkness.r,
					guiManager.masterDarkness.g,
					guiManager.masterDarkness.b,
					1.0f);
			break;
			case Mode.RELOADING_GUI:
			break;
		case Mode.FADING_FROM_LOADING_SCREEN:

			// Waits for LoadingFadeComplete(false); without a loader, the mode passes through.
			if(sceneLoader != null) {
				sceneLoader.FadeOut();
				return;
			} else {
				nextModeSafe();
			}

			break;
			case Mode.FADING_FROM_BLACK:

				// With fadeFromBlack, starts from alpha 1 and lets update fade it out. Otherwise
				// alpha drops to 0 at once unless unblurEffect is set, and the mode passes
				// through.
				if (fadeFromBlack) {
					guiManager.masterDarkness = new Color(
						guiManager.masterDarkness.r,
						guiManager.masterDarkness.g,
						guiManager.masterDarkness.b,
						1.0f);                     
					return;
				} else {
					if (!unblurEffect) {
						guiManager.masterDarkness = new Color(
						guiManager.masterDarkness.r,
						guiManager.masterDarkness.g,
						guiManager.masterDarkness.b,
						0.0f);
					}
				}
			break;
			case Mode.COMPLETE:
				// Clears the darkness, notifies listeners and returns without scheduling, so the
				// transition rests in COMPLETE.
				guiManager.masterDarkness = new Color(
					guiManager.masterDarkness.r,
					guiManager.masterDarkness.g,
					guiManager.masterDarkness.b,
					0.0f);
				if (onTransitionComplete != null) onTransitionComplete();
				myBundleManager.newLoadStarted = false;
				return;
		}
	
		nextModeSafe();
	}

	private void guiManager_onMovieCompleted() {
		nextModeSafe();
	}

	/// <summary>
	/// Acts only when the visibility matches the waiting mode: visible while fading to the loading
	/// screen, hidden while fading from it. Any other call is ignored.
	/// </summary>
	public void LoadingFadeComplete(bool isVisible) {
		if(mode == Mode.FADING_TO_LOADING_SCREEN && isVisible){
			//we're fading in, we're done
			nextModeSafe();
		}

		if(mode == Mode.FADING_FROM_LOADING_SCREEN && !isVisible) {
			//we're fading out, and we are invisible? We're done!
			nextModeSafe();
		}
	}

}
