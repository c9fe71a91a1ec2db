/*
 * Runs one game scene built from an XML node. initFromXmlNode reads the lighting, inventory,
 * music, ambient and script settings, then builds a black darkener sprite that starts hidden.
 * postInit relies on the lists that initFromXmlNode filled, and it starts music and ambient clips
 * only when they are not already playing. While a subscene is current, cursor, tooltip, move, drop
 * and mouse-up handling go to it instead of the scene's own children, and mouse-down goes first to
 * any exclusive widget. Activator children are told about subscenes, messages, items and scene
 * changes. Saving walks a filtered list of member names by reflection and compares each value
 * against its default as a string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
public class Scene : GhostGameWidget {

	public delegate void ScenePuzzleDlg(string id);
	public delegate void SceneTransitionDlg(SceneTransitionData data);

	private GhostGameWidget testWidget;
	private Game game;
	private bool musicAuto;
	private bool showInventory;
	private AudioClip PanSound;
	/// <summary>
	/// Non-null only while a subscene opened through openSubScene is showing; closeCurrentSubscene
	/// clears it, and the input handlers check it before falling back to the base class.
	/// </summary>
	public SubSceneBase currentSubScene;
	
	/// <summary>
	/// Black sprite that covers the whole scene, created in initFromXmlNode with alpha 0.
	/// openSubScene tweens it to 0.7 and closeCurrentSubscene tweens it back to 0, in both cases
	/// only for SubScene instances.
	/// </summary>
	private UISprite subsceneDarkener;

	public GuiManager guiManagerRef;

	/// <summary>
	/// Raised by requestSceneChange; if nothing has subscribed, the request is dropped.
	/// </summary>
	public SceneTransitionDlg onSceneChangeRequest;

	public List<AudioClip> tracks;
	/// <summary>
	/// Filled by setupMusic from the music child's alt_1 to alt_4 attributes. It stays null when
	/// there is no usable music child, and in that case setupMusic has already stopped all music.
	/// </summary>
	private List<string> trackNames;

	public List<AudioClip> ambientTracks;
	/// <summary>
	/// Non-empty ambient_0 to ambient_3 values in slot order; null unless the node has an ambient_1
	/// attribute.
	/// </summary>
	private List<string> ambientNames;

	private List<Script> scripts = new List<Script>();
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();
	public bool PanLocked { get { return panLocked; } set { panLocked = value; } }
	private Service_Inventory invService = Service.get<Service_Inventory>();
	private Service_Scripting scripting = Service.get<Service_Scripting>();
	/// <summary>
	/// Starts locked. It is saved through the PanLocked property and pushed to the gameplay GUI on
	/// every localUpdate.
	/// </summary>
	private bool panLocked = true;

	/// <summary>
	/// When false, postInit starts this scene's tracks only if no music is playing at all.
	/// </summary>
	private bool startMusic = true;

	private Service_Inventory inventorySvc = Service.get<Service_Inventory>();

	/// <summary>
	/// Stores this instance in scene, which postInit reads for the id used to queue background
	/// bundle loads.
	/// </summary>
	private void Awake() {
		scene = this;
	}

	public override void initFromXmlNode(GCXmlNode node) {
		base.initFromXmlNode(node);
		setLighting(GCTools.stringToFloat(node.getAttribute("light")));
		showInventory = GCTools.stringToBool(node.getAttribute("show_inventory"));
		// A missing start_music attribute counts as true.
		startMusic = GCTools.stringToBool(node.getAttribute("start_music"),true);

		// Setup Tracks
		setupMusic(node);

		// Setup Ambient Sound
		setupAmbientSound(node);

		//SetupScripts
		foreach(GCXmlNode scriptNode in node.getChildren("script")) {
			Script script = new Script(scriptNode, this);
			scripts.Add(script);
		}
		// Script ids run through the scripting service arrive at playScript; OnDestroy removes
		// this handler again.
		scripting.onRunScript += new StringEvent(playScript);

		// Falls back to ui_footstep_inside when the node has no panning_sound attribute.
		PanSound = SoundsManager.requestAudioClip(node.getAttribute("panning_sound", "ui_footstep_inside"));

		//make the sub-scene darkener
		Gui_SubScene guiRef = GuiManager.current.getGui("subscene_panel") as Gui_SubScene;

		UIPanel darkenerPanel = NGUITools.AddChild<UIPanel>(gameObject);
		darkenerPanel.name = "Subscene Darkener Panel";

		GCTools.MoveToLayer(darkenerPanel.transform, LayerMask.NameToLayer("Particles"));

		subsceneDarkener = NGUITools.AddWidget<UISprite>(darkenerPanel.gameObject);
		subsceneDarkener.name = "Subscene Darkener";
		subsceneDarkener.atlas = guiRef.frame.atlas;
		subsceneDarkener.spriteName = "solid_pixel";
		subsceneDarkener.type = UIBasicSprite.Type.Sliced;
		subsceneDarkener.color = Color.black;
		// Invisible at start; only the tweens in openSubScene and closeCurrentSubscene change this
		// alpha.
		subsceneDarkener.alpha = 0.0f; 
		subsceneDarkener.pivot = UIWidget.Pivot.TopLeft;

		UIAnchor anchor = subsceneDarkener.gameObject.AddComponent<UIAnchor>();
		anchor.panelContainer = Game.current.SceneRoot.GetComponent<UIPanel>();

		NGUITools.AddWidgetCollider(subsceneDarkener.gameObject);

		// Scaled to the scene's size so the darkener covers the whole scene.
		subsceneDarkener.transform.localScale = new Vector3(size.x, size.y, 1);

		Vector3 tempPos   = subsceneDarkener.transform.localPosition;
		tempPos.z         = -40;
		subsceneDarkener.transform.localPosition = tempPos;

		// Resets the camera to location 0 for the new scene; a saved CameraLocationIndex may move
		// it again through setProperty.
		Game.current.setCameraPosition(0f, true);
	}

	/// <summary>
	/// Loads the atlas prefab and the click map; with no atlas attribute, neither is loaded. The
	/// click map id defaults to the atlas id plus _clickmap and is always prefixed with data/, so
	/// atlas kitchen gives data/kitchen_clickmap. The click map still loads even when the atlas
	/// prefab fails to load.
	/// </summary>
	public override void initAtlas(GCXmlNode node) {

		atlasID = node.getAttribute("atlas");
		string clickMapID = node.getAttribute("clickmap");

		if (!string.IsNullOrEmpty(atlasID)) {
			GameObject atlasObj = myBundleManager.loadPrefabFromAssetBundle(atlasID);
			if (atlasObj == null) {
				Debug.Log("Could not load atlas object '" + atlasID + "'!");
			} else {
				spriteAtlas = atlasObj.GetComponent<UIAtlas>();
			}

			if (string.IsNullOrEmpty(clickMapID)) {
				clickMapID = atlasID + "_clickmap";
			}
			
			clickMapID = "data/" + clickMapID;
			
			Clickmap = TextureManager.loadTexture(clickMapID);
		}
	}

	/// <summary>
	/// Acts only when an ambient_1 attribute exists. Each empty slot from 0 to 3 stops the ambient
	/// channel with that number, and each non-empty slot is appended, so the list closes up gaps.
	/// For example, ambient_0 empty and ambient_1 rain give stop(0) and the list [rain].
	/// </summary>
	private void setupAmbientSound(GCXmlNode node) {
		if(node.attributes.ContainsKey("ambient_1")) {
			ambientNames = new List<string>();
			if (node.getAttribute("ambient_0") != string.Empty) {
				ambientNames.Add(node.getAttribute("ambient_0"));
			} else {
				AmbientSound.stop(0);
			}
			if (node.getAttribute("ambient_1") != string.Empty) {
				ambientNames.Add(node.getAttribute("ambient_1"));
			} else {
				AmbientSound.stop(1);
			}
			if (node.getAttribute("ambient_2") != string.Empty) {
				ambientNames.Add(node.getAttribute("ambient_2"));
			} else {
				AmbientSound.stop(2);
			}
			if (node.getAttribute("ambient_3") != string.Empty) {
				ambientNames.Add(node.getAttribute("ambient_3"));
			} else {
				AmbientSound.stop(3);
			}
		}
	}

	/// <summary>
	/// Collects the music child's non-empty alt_1 to alt_4 attributes in order. A missing music
	/// child, or one with no attributes, stops all music instead.
	/// </summary>
	private void setupMusic(GCXmlNode node) {
		GCXmlNode music = node.getChildSafe("music");

		if (music != null && music.attributes.Count > 0) {
			trackNames = new List<string>();

			for (int ii = 1; ii <= 4; ++ii) {
				if(!String.IsNullOrEmpty(music.getAttribute("alt_" + ii.ToString()))) {
					trackNames.Add(music.getAttribute("alt_" + ii.ToString()));
				}
			}
		} else {
			MusicSound.stopAll();
		}
	}

	public override void postInit() {
		base.postInit();

		if (trackNames != null && trackNames.Count > 0) {
			// If MusicSound reports these tracks as already playing, they carry on untouched.
			if (!MusicSound.areTracksPlaying(trackNames)) {
				tracks = new List<AudioClip>();

				foreach (string track in trackNames) {
					tracks.Add(SoundsManager.requestAudioClip(track));
				}
				// With start_music true, the scene's tracks replace whatever is playing; with
				// false, they start only into silence.
				if (startMusic) {
					MusicSound.playTracks(tracks, trackNames);
				} else {
					if (!MusicSound.isPlaying()) {
						MusicSound.playTracks(tracks, trackNames);
					}
				}
			}
		}

		if (Game.current != null) {
			// The current scene pauses the ambient clips, its own or those kept from an earlier
			// scene; OnDestroy takes the handlers off again.
			Game.current.onGamePaused += current_onGamePaused;
			Game.current.onGameUnPaused += current_onGameUnPaused;
		}

		if (ambientNames != null && ambientNames.Count > 0) {
			// Same rule as the music: clips already reported as playing are left running.
			if (!AmbientSound.areClipsPlaying(ambientNames)) {
				ambientTracks = new List<AudioClip>();
				
				foreach(string track in ambientNames) {
					ambientTracks.Add(SoundsManager.requestAudioClip(track));
				}

				// Clips go to channels numbered from 1 in list order, so the list [rain] plays
				// rain on channel 1.
				for (int i = 1; i <= ambientTracks.Count; ++i) {
					AmbientSound.play(ambientTracks[i - 1], i);
				}
			}
		}

		if (showInventory) {
			invService.inventoryOpen(Service_Inventory.ActivationCause.SCENE_MANDATED);
		}

		depth = 0.0f;

		Service_BundleLoader loader = Service.get<Service_BundleLoader>();
		// Queues background loading of the asset bundles tied to this scene's id.
		loader.QueueBackgroundLoadAssetBundlesForTrigger(scene.id);
	}

	/// <summary>
	/// Closes the inventory for all three activation causes, whichever one opened it. It then
	/// closes any open subscene and lets each script clean up.
	/// </summary>
	public override void cleanup() {
		base.cleanup();
		invService.inventoryClose(Service_Inventory.ActivationCause.SCENE_MANDATED);
		invService.inventoryClose(Service_Inventory.ActivationCause.SUBSCENE);
		invService.inventoryClose(Service_Inventory.ActivationCause.MOUSE);
		if(currentSubScene != null) {
			closeCurrentSubscene();
		}

		foreach (Script script in scripts) {
			script.cleanUp();
		}
	}

	private void OnDestroy() {
		// A new delegate built from the same method and target compares equal, so this removes the
		// handler added in initFromXmlNode.
		scripting.onRunScript -= new StringEvent(playScript);
		if (Game.current != null) {
			Game.current.onGamePaused -= current_onGamePaused;
			Game.current.onGameUnPaused -= current_onGameUnPaused;
		}
	}

	/// <summary>
	/// Only the entries of children that are Activators receive the message.
	/// </summary>
	public void sendActivatorMessage(ActivatorMessage msg) {
		foreach (Widget child in children) {
			if (child is Activator) {
				((Activator)child).sendMessage(msg);
			}
		}
	}

	public override void localUpdate(float deltaTime) {
		base.localUpdate(deltaTime);

		if (guiManagerRef != null && guiManagerRef.gameplayGui != null) {
			// Pushed every frame, so a lockPan or unlockPan from a script shows up on the next
			// update.
			guiManagerRef.gameplayGui.setPanLock(PanLocked);
		}

		// Scripts advance in the order their script nodes appeared in the XML.
		foreach(Script script in scripts) {
			script.update(deltaTime);
		}
	}

	//light value in 0-1 range
	public void setLighting(float value) {
		Main.desiredLightVal = value;
	}

	//================================================================================

	public override string getMouseCursor(Point2D location) {
		// While a subscene is open it decides the cursor; the tooltip, move, drop and mouse-up
		// handlers below follow the same rule.
		if(currentSubScene != null) {
			return currentSubScene.getMouseCursor(location);
		} else {
			return base.getMouseCursor(location);
		}
	}

	public override string getToolTip(Point2D mouseLocation) {
		if(currentSubScene != null) {
			return currentSubScene.getToolTip(mouseLocation);
		} else {
			return base.getToolTip(mouseLocation);
		}
	}

	/// <summary>
	/// An exclusive widget from the exclusivity service takes the click first, then an open
	/// subscene, then the scene's own handling. The other input methods skip the exclusivity check.
	/// </summary>
	public override bool mouseDown(Point2D mouseLoc) {
		Widget currExclusiveWidget = exclusivity.getCurrentWidget();

		//if there were an exclusive widget, inside the scene, then the mouseDown would have been assigned already
		if(currExclusiveWidget != null) {
			return currExclusiveWidget.mouseDown(mouseLoc);
		} else if(currentSubScene != null) {
			return currentSubScene.mouseDown(mouseLoc);
		} else {
			return base.mouseDown(mouseLoc);
		}
	}

	public override void mouseMove(Point2D location) {
		if(currentSubScene != null) {
			currentSubScene.mouseMove(location);
		} else {	
			base.mouseMove(location);
		}
	}

	public override bool dropItem(Point2D location, InventoryItem item) {
		if(currentSubScene != null) {
			return currentSubScene.dropItem(location, item);
		} else {	
			return base.dropItem(location, item);
		}
	}


	public override void mouseUp(Point2D mouseLoc) {
		if(currentSubScene != null) {
			currentSubScene.mouseUp(mouseLoc);
		} else {	
			base.mouseUp(mouseLoc);
		}
	}

	public void requestSceneChange(SceneTransitionData data) {
		if (onSceneChangeRequest != null) {
			onSceneChangeRequest(data);
		}
	}

	/// <summary>
	/// Plays only the first script with a matching id. An empty id is ignored silently, and an
	/// unknown one logs a warning.
	/// </summary>
	public void playScript(string scriptID) {
		if(scriptID != string.Empty) {
			foreach(Script script in scripts) {
				if (script.id == scriptID) {
					script.play();
					return;
				}
			}
			
			Debug.LogWarning("Script '" + scriptID + "' not found in scene '" + id + "'");
		}
	}

	public bool scriptExists(string scriptID) {
		if(scriptID != string.Empty) {
			foreach(Script script in scripts) {
				if (script.id == scriptID) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same lookup as playScript, but stops the match instead.
	/// </summary>
	public void haltScript(string scriptID) {
		if(scriptID != string.Empty) {
			foreach(Script script in scripts) {
				if (script.id == scriptID) {
					script.stop();
					return;
				}
			}
			
			Debug.LogWarning("Script '" + scriptID + "' not found");
		}
	}

	/**SCRIPT SPECIFIC FUNCTIONS**/

	public void unlockPan() { panLocked = false; }	
	public void lockPan() { panLocked = true; }

	public void inventoryItemClicked(string id) {
		foreach (Widget child in children) {
			if (child is Activator) {
				((Activator)child).inventoryItemClicked(id);
			}
		}
	}

	/// <summary>
	/// Opens the subscene without locking it open.
	/// </summary>
	internal void openSubScene(string ssID) {
		openSubScene(ssID, false);
	}

	/// <summary>
	/// Makes the named child current and shows it; if show returns false, the current subscene is
	/// cleared again. On success it subscribes closeCurrentSubscene to the subscene's onClose and
	/// tells each Activator child. For SubScene instances it also darkens the scene to alpha 0.7
	/// over 0.5 seconds.
	/// </summary>
	internal void openSubScene(string ssID, bool lockOpen) {
		currentSubScene = this.getChild(ssID) as SubSceneBase;

		if (currentSubScene.show(lockOpen) == true) {
			currentSubScene.onClose += closeCurrentSubscene;

			foreach (Widget child in children) {
				if (child is Activator) {
					((Activator)child).subSceneOpened(currentSubScene);
				}
			}

			if(currentSubScene is SubScene)
				TweenAlpha.Begin(subsceneDarkener.gameObject, 0.5f, 0.7f);
		} else {	
			currentSubScene = null;
		}
	}

	/** speficially used by script actions to unlock subscenens**/
	internal void setSubSceneLock(string ssID, bool lockOpen) {
		// Changes only the lock; the subscene is neither opened nor closed.
		SubSceneBase subScene = this.getChild(ssID) as SubSceneBase;

		subScene.setLocked(lockOpen);
	}

	/// <summary>
	/// Does nothing when hide returns false, so the subscene stays current and Activators are not
	/// told. Removing the onClose handler keeps a later open from stacking a second subscription.
	/// </summary>
	public void closeCurrentSubscene() {
		if (currentSubScene != null) {
			if (currentSubScene.hide() == true) {
				foreach (Widget child in children) {
					if (child is Activator) {
						((Activator)child).subSceneClosed(currentSubScene);
					}
				}

				if (currentSubScene is SubScene)
					TweenAlpha.Begin(subsceneDarkener.gameObject, 0.5f, 0.0f);

				currentSubScene.onClose -= closeCurrentSubscene;
				currentSubScene = null;
			}
		}
	}

	/// <summary>
	/// Own values are recorded only when hasStateChanged finds a difference from the defaults;
	/// otherwise rawData.dataList stays as constructed. Each name is looked up as a public
	/// property, then as a public field, then through getProperty, and null results from
	/// getProperty are skipped. A repeated name keeps its first value and logs. Children are saved
	/// whenever they report a change, even if the scene itself has not.
	/// </summary>
	public override WidgetStateData getState() {
		preGetState();

		WidgetStateData data   = new WidgetStateData();

		List<string> propList                      = getSaveDataProperties();
		Dictionary<string, object> tmpDataList     = new Dictionary<string, object>();
		System.Type sceneType                               = this.GetType();

		if(hasStateChanged()) {

			foreach(string property in propList) {
				
				System.Reflection.PropertyInfo propInfo               = sceneType.GetProperty(property);

				if(propInfo != null) {
					if(tmpDataList.ContainsKey(property)) {
						Debug.Log("DUPLICATE PROPERTY SAVE DATA VALUE!!! " + property);
					} else {
						tmpDataList.Add(property, propInfo.GetValue(this, null)); //The null is an index into an array that a given method may have. In this case, GetValue for a simple variable doesn't use it
					}
					
				} else {
					
					System.Reflection.FieldInfo fieldInfo = sceneType.GetField(property);
					
					if(fieldInfo != null) {
						if(tmpDataList.ContainsKey(property)) {
							Debug.Log("DUPLICATE FIELD SAVE DATA VALUE!!! " + property);
						} else {
							tmpDataList.Add(property, fieldInfo.GetValue(this));
						}						
					
					} else {
						//if this object has a property we don't recognize, attempt to call its getProperty method
						object ourVal = getProperty(property);
						if(ourVal != null) {
							if(tmpDataList.ContainsKey(property)) {
								Debug.Log("DUPLICATE SAVE DATA VALUE!!! " + property);
							} else {
								tmpDataList.Add(property, ourVal);
							}
						}
					}					
				}
			}

			data.rawData.dataList = tmpDataList;
		}

		foreach (Widget child in getChildren()) {
			if(child.hasStateChanged()) {
				WidgetStateData childData = child.getState();
				
				if(data.childData.ContainsKey(child.id))
				{
					Debug.Log("SAVE DATA DUPLICATE!! " + child.id);
				} else {
					data.childData.Add(child.id, childData);
				}
			}
		}

		return data;
	}
	
	/// <summary>
	/// Only names with an entry in defaultProperties are checked, using the same property, field,
	/// getProperty order as getState. Values are compared by ToString, so any difference in text
	/// counts as a change, and the first difference ends the search.
	/// </summary>
	public override bool hasStateChanged() {

		List<string> propList	= getSaveDataProperties();
		System.Type sceneType					= this.GetType();
	
		foreach(string property in propList) {

			if(defaultProperties.ContainsKey(property)) {
				System.Reflection.PropertyInfo propInfo = sceneType.GetProperty(property);

				if(propInfo != null) {
					if(defaultProperties[property].ToString() != propInfo.GetValue(this, null).ToString()) {
						return true;
					}
					
				} else {

					System.Reflection.FieldInfo fieldInfo = sceneType.GetField(property);
					
					if(fieldInfo != null) {
						if(defaultProperties[property].ToString() != fieldInfo.GetValue(this).ToString()) {
							return true;
						}						
						
					} else {

						object ourVal = getProperty(property);
						if(ourVal != null && defaultProperties[property].ToString() != ourVal.ToString()) {
							return true;
						}
					}					
				}
			}
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Adds PanLocked and CameraLocationIndex to the inherited names and drops visible,
	/// ActiveEnabled, alpha, locationx and locationy, so those are neither saved nor compared.
	/// </summary>
	protected override List<string> getSaveDataProperties() {
		List<string> props = base.getSaveDataProperties();

		props.Add("PanLocked");
		props.Add("CameraLocationIndex");

		if(props.Contains("visible")) {
			props.Remove("visible");
		}

		if(props.Contains("ActiveEnabled")) {
			props.Remove("ActiveEnabled");
		}

		if(props.Contains("alpha")) {
			props.Remove("alpha");
		}

		if(props.Contains("locationx")) {
			props.Remove("locationx"); //don't store this
		}

		if(props.Contains("locationy")) {
			props.Remove("locationy"); //don't store this
		}

		return props;
	}
	
	public override object getProperty(string propertyID) {
		if(propertyID == "CameraLocationIndex") {
			// CameraLocationIndex comes from the game camera as a string, not from a member of
			// this class.
			return Game.current.getCameraLocationIndex().ToString();
		} else {
			return base.getProperty(propertyID);
		}
	}
	
	public override void setProperty(string propertyID, object propertyValue) {
		if(Game.current == null) {
			Debug.Log("\"Game.current == null\" in Scene.cs should never happen; wtf");
			return;
		}
		
		if(propertyValue == null) {
			Debug.Log("\"propertyValue == null\" in Scene.cs is just rude; why'd you do that?");
			return;
		}
		
		// A NaN index is skipped, so the camera keeps its position; either way, the value is still
		// passed to the base class.
		if(propertyID == "CameraLocationIndex" && propertyValue.ToString() != "NaN") {
			Game.current.setCameraPosition(GCTools.stringToFloat(propertyValue.ToString()), true);
		}

		base.setProperty(propertyID, propertyValue);
	}

	public void notifyConversationEnded(Conversation currentConverstation) {
		// Turns a finished conversation into the CONVO_ENDED message for all Activator children.
		sendActivatorMessage(ActivatorMessage.CONVO_ENDED);
	}

	public void notifySceneTransition(string newSceneID) {
		foreach (Widget child in children) {
			if (child is Activator) {
				((Activator)child).sceneTransition(newSceneID);
			}
		}
	}

	/// <summary>
	/// Only Activator_HintUsed children are told; other Activators are skipped.
	/// </summary>
	public void hintUsed() {
		foreach (Widget child in children) {
			if (child is Activator_HintUsed) {
				((Activator_HintUsed)child).HintUsed();
			}
		}
	}

	/// <summary>
	/// Only Activator_HiddenItemFound children receive the found item.
	/// </summary>
	public void itemFound(FlourishableItem item) {
		foreach (Widget child in children) {
			if (child is Activator_HiddenItemFound) {
				((Activator_HiddenItemFound)child).itemFound(item);
			}
		}
	}

	private void current_onGamePaused() {
		AmbientSound.pauseTracks();
	}
	
	private void current_onGameUnPaused() {
		AmbientSound.resumeTracks();
	}
}
