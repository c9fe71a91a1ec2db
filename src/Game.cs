using System;
using UnityEngine;

/// <summary>
/// Owns the current scene, transitions, GUI manager, pause state, tooltips and camera panning; the
/// last one constructed is current.
/// </summary>
public class Game
{
	// Construction/Destruction
	public Game(GameObject camera)
	{
		
		cameraRef = camera;

        current = this;
	}

	// Start
	//--------------------
	public void start(bool reload)
    {
		// The console belongs to the level and the title empties the service tables, so each start
		// takes the console and the services as they are now.
		finalization = Service.get<Service_Finalization>();
		exclusivity = Service.get<Service_Exclusivity>();
		GameObject consoleObject;
		consoleObject = GameObject.Find("InGameConsole");
		if(consoleObject != null)
		{
			ConsoleRef = consoleObject.GetComponent<InGameConsole>();
		}
		// On reload the GUI manager and scene root from the first start are reused rather than
		// rebuilt.
		if (!reload)
        {
	        // create an initialize the gui manager and as well as the gui object
			initGuiManager();
						
            // grab a reference to the main scene where all the scene objects reside
			SceneRoot = GameObject.Find("MainScene");
		}
			
		
        // set up the starting scene
		if (myProfileManager.currentProfile != null)
        {
			Service.get<Service_GlobalScripting>().runScript("patches");
			
			// set the cursor
			Gui_Cursor.set("idle");
			
            sceneTransition = new SceneTransition(
                this,
                guiManager,
                currentScene,
                !String.IsNullOrEmpty(myProfileManager.currentProfile.lastScene) ? myProfileManager.currentProfile.lastScene : "episode_0/scene_tutorial");
			
			sceneTransition.fadeToBlack = false;
			sceneTransition.fadeFromBlack = true;
			sceneTransition.play ();
			// The completion handler is attached after play, so a transition finishing inside play
			// would not clear sceneTransition.
			sceneTransition.onTransitionComplete += transitionComplete;
			if (!reload)
			{
				Analytics.AddDeltaGameStartedEvent();
			}
		}
	}
	
	public void loadScene(string id, string sceneBundle)
	{
		// The id gets a trailing slash to act as a bundle folder prefix.
		myBundleManager.TransitionToSceneBundles(id + "/", sceneBundle);
	}

	public void jumpIntoScene(string id)
	{
		if (currentScene != null)
		{
			currentScene.notifySceneTransition(id);
		}

		_scenename = id;

		// The old scene must be saved and torn down before createScene replaces currentScene.
		cleanupScene();
		createScene(id);

		// set the event handler for the new scene
		currentScene.onSceneChangeRequest += new Scene.SceneTransitionDlg(sceneChangeRequest);

		// give the scene access to the gui manager
		currentScene.guiManagerRef = guiManager;

		// load recent state if it's available
		myProfileManager.currentProfile.loadSceneStateFromMemory(ref currentScene);
		myProfileManager.currentProfile.scene = currentScene.id;
		myProfileManager.currentProfile.SaveProfile();

        Main.SetSaveData();

		currentScene.SetDefaultProperties();
		
		// run post-initialization
		//-----------
		{
			currentScene.postInit();
		}
		//-----------

		//------------
		{
			// make sure that guis that are supposed to be visible in the new scene are actually visible
			currentScene.processVisibilityTree(currentScene.visible);
		}
		//------------

		//------------
		{
			guiManager.gameplayGui.setPanLock(true);
		}
		//------------

		// give the scene one update, so the scene's state will be defined properly.
		currentScene.localUpdate(0);

        Main.instance.ResetZoom();

		Gui_InventoryBar.Instance.HideMainBar(0, 0.5f);
	}
	
	private void transitionToSceneViaMovie(string newSceneID, string movieID)
	{
		//stop mouse
		Gui_Cursor.set("idle");
		
		sceneTransition = new SceneTransition(
			this,
			guiManager,
			currentScene,
			newSceneID);
		
		sceneTransition.fadeToBlack = true;
		sceneTransition.fadeFromBlack = true;
		sceneTransition.movieID = movieID;
		sceneTransition.play ();
		sceneTransition.onTransitionComplete += transitionComplete;
	}
	
	private void transitionToSceneFromTitle(string newSceneID)
	{
		//stop mouse
		Gui_Cursor.set("idle");
		
		// this transitions by itself and goes away
		sceneTransition = new SceneTransition(
			this,
			guiManager,
			currentScene,
			newSceneID);
		
		sceneTransition.fadeToBlack = true;
		sceneTransition.fadeFromBlack = true;
		sceneTransition.play ();
		sceneTransition.onTransitionComplete += transitionComplete;
	}
	
	private void transitionComplete()
	{
		sceneTransition = null;
	}
    #region Cleanup
    /// <summary>
    /// Order matters: scene state is stored to memory before cleanup and delTree destroy the
    /// objects it reads.
    /// </summary>
    internal void cleanupScene()
	{
		
		if (currentScene != null)
		{
		    Service.notifySceneChange();
            myProfileManager.currentProfile.saveSceneStateToMemory(ref currentScene);
			
			// call cleanup function of scene
			currentScene.cleanup();
			
			// remove scene handler callback
			currentScene.onSceneChangeRequest -= sceneChangeRequest;
			
			// destroy the scene game objects from hierarchy
			currentScene.delTree();
			
			// unregister the scene from the game
			currentScene = null;

			// force the GC to collect just in case the game was going to after this
			System.GC.Collect();
		}
	}
    #endregion
    #region Scene related
    #region Reference Variables
    private Conversation currentConversation;
	
	private UICamera m_gameCamera = null;
	/// <summary>
	/// Resolved lazily from Main's children and cached after the first non-null lookup.
	/// </summary>
	public UICamera gameCamera
	{	
		get
		{
			if(m_gameCamera == null)
			{
                m_gameCamera = Main.instance.gameObject.GetComponentInChildren<UICamera>();
			}
			
			return m_gameCamera;
		}
	}

	/// <summary>
	/// Falls back to the last id requested while no scene object exists, for example between
	/// cleanup and creation.
	/// </summary>
	public string SceneName
	{
		get
		{
			if (currentScene == null)
			{
				return _scenename;
			}
			return currentScene.name;
		}
	}

	private string _scenename = string.Empty;

	public string CurrentInstance = string.Empty;
	
	private GameObject cameraRef = null;
	public GameObject SceneRoot = null;

	public Scene currentScene;
	public GuiManager guiManager;
	
	public SceneTransition sceneTransition = null; //for handling episode transitions

	public InGameConsole ConsoleRef;

	private Service_Finalization finalization;
	private Service_Exclusivity exclusivity;
    #endregion
    // Scene Stuff
    #region Scene primary Methods
    private void sceneChangeRequest(SceneTransitionData data)
	{
        // The request is silently ignored when the target scene file is missing.
        XmlFile file = new XmlFile("data/xml/" + data.secondSceneID);
        if (!file.status) return; //if the file doesn't exist... don't do anything.

		//if we are already in scene transition ... might be a set of actions fired on the old scene such as a portal that set off scene change to two different areas
		//the second will happen after we have fired off scene change ... so we just need to ignore subsequent change requests
		if(sceneTransition != null)
			return;

		//stop mouse
		Gui_Cursor.set("idle");

		// before the transition happens, all the items that we have in this scene need to 
		// be removed from the game, so that a bunch of YES! items don't come back the next
		// time.
		finalization.perform();
		
		// this transitions by itself and goes away
		sceneTransition = new SceneTransition(
			this,
			guiManager,
			currentScene,
			data);

		sceneTransition.onTransitionComplete += transitionComplete;
		// Queued help boxes belong to the old scene and are dropped before the transition plays.
		Service_HelpBox helpBoxes = Service.get<Service_HelpBox>();
		helpBoxes.clearHelpBoxQueue();
		sceneTransition.play();
	}

	// Gui Manager

	
	//-------------------
	private void initGuiManager()
	{
		guiManager = new GuiManager(this);
	}
	
	
	
	// Scene creation
	//---------------------
	public Scene createScene(string id)
	{
		// Only a scene node whose id matches is used; a file without one falls through to the last
		// exception.
		XmlFile file = new XmlFile("data/xml/" + id);
		if (file.status)
        {
			foreach (GCXmlNode sceneNode in file.root.getChildren("scene"))
			{
				if (sceneNode.getAttribute("id") == id)
				{
                    GameObject sceneRoot = NGUITools.AddChild(SceneRoot);
                    sceneRoot.name = id;
                    Scene newScene = sceneRoot.AddComponent<Scene>();

					// register the scene
					currentScene = newScene;
					currentScene.transform.parent = SceneRoot.transform;					
					currentScene.transform.localPosition = new Vector3(0, 0, 0);
						
					newScene.initFromXmlNode(sceneNode);

					return newScene;
				}
			}
		}
		else
		{
			throw new System.Exception("File not found: 'data/xml/scene_" + id + ".xml'");
		}
		
		throw new System.Exception("Can't create scene '" + id + "'");
			
	}
	#endregion
	// Updates

	public void update(float deltaTime)
	{
		// In cheat or debug builds, holding W runs the game thirty times faster.
		if(Input.GetKey(KeyCode.W))
		{
			if(Constants.CHEATS_ENABLED || Constants.DEBUG_MODE)
			{ deltaTime *= 30f; }
		}
		
		// While paused, neither transitions nor scenes nor services advance, and the tooltip timer
		// waits.
		if(!gameIsPaused)
		{
			// update the scene transition if one is playing, then the scene
			updateTransition(deltaTime);
			updateScene (deltaTime);
			
			// update timed text last in case the scene changed
			Service.updateAll(deltaTime);
			
			// A tooltip appears once its delay, set in mouseMove, has passed in unscaled real
			// time.
			if (mTooltipTime != 0 && mTooltipTime < Time.realtimeSinceStartup) ShowToolTip(true);
		}
		else
		{
			// don't update any of the game			
			deltaTime = Time.realtimeSinceStartup - prevPauseTimeScale;
		}
	}
	
	public void lateUpdate(float deltaTime) {
		
	}
	
	private bool updateTransition(float deltaTime)
	{
        //if we are doing a transition
		if(sceneTransition != null)
		{
			sceneTransition.update(deltaTime);
			return true;
		}
		
		return false;
	}
	private void updateScene(float deltaTime)
	{
		// update the scene
		if (currentScene != null)
		{
			currentScene.localUpdate(deltaTime);
		}
	}
	
	// Renders
	public void render()
	{
		if(currentScene != null)
		{
			currentScene.OnPostRender();
		}
		
		// draw the scene transition on top
		if (sceneTransition != null)
		{
			sceneTransition.render();
		}
	}
	#endregion
    #region Debug commands
    // User input
    //---------------------
    public void keyDown(string input)
	{
		// Keys are ignored while the console is open, so typing there triggers no cheat.
		if(ConsoleRef != null && ConsoleRef.IsVisible) return;

		input = input.ToLower();

		// Each letter in the input is checked on its own, so one string can fire several cheats.
		if(Constants.CHEATS_ENABLED)
		{
			if(input.Contains("c") && ConsoleRef != null)
			{ ConsoleRef.Toggle(); }
			if(input.Contains("s"))
			{
				Debug.Log("forcing Save to server!!");
				Main.CanSave = true;
				myProfileManager.currentProfile.SaveProfile();

                Main.SetSaveData();
	        }
			if(input.Contains("d"))
			{
				Constants.DEBUG_MODE = !Constants.DEBUG_MODE;
				
				if(Constants.DEBUG_MODE) { Debug.Log("Debug Mode Activated!"); }
				else { Debug.Log("Debug Mode Deactivated!"); }
			}
			if(input.Contains("i"))
			{
				Constants.ALL_RHOG_ITEMS_MODE = !Constants.ALL_RHOG_ITEMS_MODE;
				
				if(Constants.ALL_RHOG_ITEMS_MODE) { Debug.Log("Hardcore Mode Activated! F*** YEEEEAAAAHHHHH!!!"); }
				else { Debug.Log("Hardcore Mode Deactivated! Wussy :P"); }
			}
			if(input.Contains("r"))
			{
				//dirty hack for skipping the RHOG
				Service_RHog rhog = Service.get<Service_RHog>();
				Service_Hint hint = Service.get<Service_Hint>();

				if(rhog != null)
				{
					rhog.SetComplete();
				}

				if(hint != null && hint.isSkipBarOn())
				{
					hint.skip(true);
				}

				GuiManager.current.SkipMovie();
			}
			if(input.Contains("y"))
			{
				PlayerPrefs.DeleteAll();
				Debug.Log("PlayerPrefs Cleared!");
			}
			if(input.Contains("t"))
			{
				//expires all collections regardless of time.
				foreach(Collection c in Collection.collections)
				{
					// Moves every collection back four hours so their timers count as expired.
					c.lastCollectionTime -= new System.TimeSpan(4,0,0);
				}
				
			}

            if (input.Contains("?"))
            { Constants.CHEATS_ENABLED = false; }
        }
		else if(Main.AppID == "psinttest" || Main.AppID == "psintrelease" || Main.AppID == "mobiletest")
		{
			if(input.Contains("?"))
			{ Constants.CHEATS_ENABLED = true; }
		}
	}
	//---------------------
	#endregion

    // Pause the game
    //---------------------
    bool touchDetected = false;

    /// <summary>
    /// Pausing hides the tooltip and cursor before showing the save screen, which is looked up once
    /// and cached.
    /// </summary>
    public void PauseGame()
		{
			if(!gameIsPaused)
			{
				ShowToolTip(false);
				Gui_Cursor.set(string.Empty);
				
				gameIsPaused = true;
				if(SaveScreen == null)
				{
					SaveScreen = GuiManager.current.getGui("save_screen") as Gui_SaveScreen;
				}
				if(SaveScreen != null)
				{
					SaveScreen.FadeIn();
				}
				Service_Sound.pauseTracks();
				if(onGamePaused != null)
				{
					onGamePaused();
				}
			}
		}
	
	public void UnPauseGame()
	{
		if(gameIsPaused)
		{
			gameIsPaused = false;
			if(SaveScreen != null)
			{
				SaveScreen.FadeOut();		
			}
			Service_Sound.resumeTracks();
			if(onGameUnPaused != null)
			{
				onGameUnPaused();
			}
		}
	}
	//---------------------

    // Mouse Input Handling
    //---------------------
	private string mTooltipText = string.Empty;
	private float mTooltipTime = 0f;

	private Point2D lastMousePos = new Point2D();
	private Gui_SaveScreen SaveScreen;

    #region Global Variables & Properties
	public bool gameIsPaused = false;

	public VoidEvent onGamePaused;
	public VoidEvent onGameUnPaused;
	private float prevPauseTimeScale = 0;

	public bool PauseScripts;

	public static Game current;
    #endregion
    public Point2D getMousePos()
	{
		if(gameCamera != null)
		{
			Vector3 wp = gameCamera.cachedCamera.ScreenToWorldPoint(Input.mousePosition);
			// The world point is taken into SceneRoot space and Y is flipped, so scene coordinates
			// grow downward.
			wp = SceneRoot.transform.InverseTransformPoint(wp);

			return new Point2D(wp.x, -wp.y);
		}
		return new Point2D();
	}
	
	public void mouseDown()
	{
		// Clicks are ignored during a transition, which also keeps the scene from getting input
		// while it is being swapped.
		if(sceneTransition != null) return;

        #region Variables
        Point2D mousePos = getMousePos();
		
		//if the scene that is active has a gui focus, cause gui focusses preceed scene
		Gui sceneExclusivityGui = exclusivity.getCurrent();
		Widget sceneExclusivityWidget = exclusivity.getCurrentWidget();
        #endregion
        ShowToolTip(false);
		
		if(gameIsPaused)
		{
			return;
		}
		// With an exclusive help box, clicks go only to its sub-scene or its target widget; the
		// scene itself gets no click.
		if(sceneExclusivityGui != null)
		{
			if(sceneExclusivityWidget != null && sceneExclusivityGui is Gui_HelpBox)
			{
				if(currentScene.currentSubScene != null && currentScene.currentSubScene.mouseDown(mousePos))
				{
					((Gui_HelpBox)sceneExclusivityGui).onTargetClicked(sceneExclusivityWidget.gameObject);
                }

				if(sceneExclusivityWidget.isPointWithinBounds(mousePos))
				{
					if(sceneExclusivityWidget.mouseDown(mousePos))
					{
						((Gui_HelpBox)sceneExclusivityGui).onTargetClicked(sceneExclusivityWidget.gameObject);

					}
				}
			}
		}
		else
		{
			if(sceneExclusivityWidget != null)
			{
				if(sceneExclusivityWidget.isPointWithinBounds(mousePos))
				{
					sceneExclusivityWidget.mouseDown(mousePos);
				}
			}
			else if(currentScene != null)
			{
                InventoryItem pickedItem = guiManager.getItemInHand();
				// The scene is not clicked while an item is held; the drop is resolved on mouse up
				// instead.
				if(pickedItem == null && currentScene.mouseDown(mousePos))
				{
					getMouseCursor(mousePos);
				}
			}
		}
	}
	//---------------------
	
	public void mouseUp()
	{
		Point2D mousePos = getMousePos();
		
		InventoryItem pickedItem = guiManager.getItemInHand();
		if(pickedItem == null)
		{
			if(currentScene != null)
			{
				currentScene.mouseUp(mousePos);
			}
		}
		else
		{
			// Assumes a scene exists whenever an item is held; the drop result decides whether the
			// item is consumed or returned.
			bool itemLanded = currentScene.dropItem(mousePos, pickedItem);
			guiManager.notifyItemUsed(itemLanded);
		}
	}
	
	public void mouseMove()
	{
		Point2D mousePos = getMousePos();
		// Repeated calls at the same position return early, so cursor and tooltip work runs only
		// on real movement.
		if(mousePos.x != lastMousePos.x || mousePos.y != lastMousePos.y)
		{ lastMousePos = mousePos; }
		else
		{ return; }
		
		Service.notifyMouseMove(mousePos);
		
		if(currentScene != null && sceneTransition == null)
		{			
			currentScene.mouseMove(mousePos);
			getMouseCursor(mousePos);
			
			string text = getToolTip(mousePos);
			if(String.IsNullOrEmpty(text))
			{
				mTooltipText = string.Empty;
				mTooltipTime = 0f;
				ShowToolTip(false);
			}
			else if(text != mTooltipText)
			{
				mTooltipText = text;
				mTooltipTime = Time.realtimeSinceStartup + gameCamera.tooltipDelay;
			}
		}
	}

	private void getMouseCursor(Point2D mouseLocation)
	{
		// give ownership to gui if any
		string cursorId = string.Empty;
		
		if(gameIsPaused)
		{ 
			Gui_Cursor.set(string.Empty);
			return;
		}

		//give ownership to widget if any
		Widget exclusiveWidget = exclusivity.getCurrentWidget();
		if(exclusiveWidget != null)
		{
			cursorId = string.Empty;							//simulate no scene mouse
			// The exclusive widget is assumed to be a GhostGameWidget; any other Widget type makes
			// this cast throw.
			cursorId = ((GhostGameWidget)exclusiveWidget).getMouseCursor(mouseLocation);
			
			// "illhandleit" means the widget or scene sets the cursor itself, so it is left
			// unchanged here.
			if(cursorId == "illhandleit") return;
			Gui_Cursor.set(cursorId);
			
			return;
		}
		
		// give ownership to scene if any
		cursorId = currentScene.getMouseCursor(mouseLocation);
		if(cursorId == "illhandleit") return;
		
		Gui_Cursor.set(cursorId);
	}

	private string getToolTip(Point2D mouseLocation)
	{
		if(gameIsPaused) return string.Empty;
		Widget exclusiveWidget = exclusivity.getCurrentWidget();
		if(exclusiveWidget != null)
		{
			return ((GhostGameWidget)exclusiveWidget).getToolTip(mouseLocation);
		}
		
		return currentScene.getToolTip(mouseLocation);
	}

	public void ShowToolTip(bool show)
	{
		if (show) UICursorTooltip.ShowText(mTooltipText);
		else
		{
			UICursorTooltip.ShowText(null);
			mTooltipTime = 0f;
		}
	}
    
	public void OnDrag(Vector2 delta)
	{
		if(currentScene != null)
		{ currentScene.mouseDrag(delta); }
	}
	//---------------------

	// Conversations
	//---------------------
	public void thought(string text, string portrait, Alignment portraitSide, string script, Point2D locationOffset, string speaker)
	{
		Service_Conversation conSvc = Service.get<Service_Conversation>();
		conSvc.startThought(text, portrait, portraitSide, script, locationOffset, speaker);
	}

	public void PanLeft()
	{
        if(currentScene != null && gameCamera != null)
		{
            setCameraPosition(new Vector3(0, gameCamera.transform.localPosition.y, gameCamera.transform.localPosition.z), false);
        }
    }
	public void PanRight()
	{
        if (currentScene != null && gameCamera != null)
		{
            // 1280 is the visible width, so the right edge is scene width minus 1280, e.g. 3000
            // gives 1720.
            setCameraPosition(new Vector3(currentScene.size.x -1280, gameCamera.transform.localPosition.y, gameCamera.transform.localPosition.z), false);
        }
    }

    internal void setCameraPosition(float relativePos, bool snap)
	{
        if (gameCamera != null)
        {
			// relativePos 0 to 1 maps across the pannable range, e.g. 0.5 on a 3000-wide scene
			// gives 860.
			setCameraPosition(new Vector3(relativePos * (currentScene.size.x - 1280), gameCamera.transform.localPosition.y, gameCamera.transform.localPosition.z), snap);
		}
    }


    internal void setCameraPosition(Vector3 newLoc, bool snap)
	{
        if (gameCamera != null)
		{
            float time = 2f;
			if(snap)
				time = 0f;

			// The camera glides over two seconds unless snap makes the move take zero time.
			TweenPosition.Begin(gameCamera.gameObject, time, newLoc);
        }
    }

    internal float getCameraLocationIndex()
	{
        // Scenes no wider than 1280 cannot pan, so the index is 0 and no division by zero or less
        // occurs.
        if (gameCamera != null && currentScene.size.x > 1280)
		{
            //we use 1280 to represent full motion of a scene in the camera space. Since 0-(scenewidthMin1280) is the full motion of the camera
			return Mathf.Clamp01(gameCamera.transform.localPosition.x / (currentScene.size.x - 1280)) ;
		}

		return 0;
	}
	//---------------------
}
