/// <summary>
/// Builds a SceneTransitionData from the XML at initialization and requests a scene change from the
/// owning scene when activated. If a transition is still running, or no scene is attached,
/// activation only sets delayFlag. Update then retries every frame until the transition is COMPLETE
/// or INVALID, or until there is no transition and a scene is available.
/// </summary>
public class Action_SceneTransition : GCAction 
{
	private SceneTransitionData transData;
	
	/// <summary>
	/// Set when activation could not request the change at once, and cleared once update issues the
	/// request.
	/// </summary>
	private bool delayFlag = false;
	
	public override void activate() 
	{
		if (Game.current.sceneTransition != null)
		{
			if (Game.current.sceneTransition.CurrentMode == SceneTransition.Mode.COMPLETE || Game.current.sceneTransition.CurrentMode == SceneTransition.Mode.INVALID)
			{
				scene.requestSceneChange(transData);
			}
			else
			{
				delayFlag = true;
			}
		}
		else
		{
			if (scene != null)
			{
				scene.requestSceneChange(transData);
			}
			else
			{
				delayFlag = true;
			}
		}
	}

	public override void update(float deltaTime)
	{
		if (delayFlag)
		{
			if (Game.current.sceneTransition == null)
			{
				if (scene != null)
				{
					scene.requestSceneChange(transData);
					delayFlag = false;
				}
				else
				{
					// Adopts the game's current scene so the request can go out on the next
					// update.
					scene = Game.current.currentScene;
				}
			}
			else if (Game.current.sceneTransition.CurrentMode == SceneTransition.Mode.COMPLETE || Game.current.sceneTransition.CurrentMode == SceneTransition.Mode.INVALID)
			{
				scene.requestSceneChange(transData);
				delayFlag = false;
			}
		}
		base.update(deltaTime);
	}
	
	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		transData = new SceneTransitionData();

		if( !string.IsNullOrEmpty(node.getAttribute("alt_scene")) )
		{
			// if alt_scene exists, use alt_scene
			transData.secondSceneID = node.getAttribute("alt_scene");
		}
		else
		{
			// else use scene attribute
			transData.secondSceneID = node.getAttribute("scene");
		}

		// "%current%" reloads the scene this action belongs to.
		if (transData.secondSceneID == "%current%")
		{
			transData.instanceID = Game.current.CurrentInstance;
			// This branch uses the scene id as it is, without adding the scene_ prefix.
			transData.secondSceneID = scene.id;
		}
		// if destination scene has a prefix, set that instance
		else if (transData.secondSceneID.Contains("/"))
		{
			// For example, "museum/hall" gives instanceID "museum" and scene "museum/scene_hall",
			// with the split made at the last slash.
			transData.instanceID = transData.secondSceneID.Substring(0, transData.secondSceneID.LastIndexOf("/"));
			transData.secondSceneID = transData.instanceID + "/scene_" + transData.secondSceneID.Substring(transData.secondSceneID.LastIndexOf("/")+1);
		}
		else
		{
			// else check for instance tag, instance is not mandatory
			transData.instanceID = node.getAttribute("instance", Game.current.CurrentInstance);
			
			if (!string.IsNullOrEmpty(transData.instanceID))
			{
				// if instance is set, add it to scene name
				transData.secondSceneID = transData.instanceID + "/scene_" + transData.secondSceneID;
			}
			else
			{
				// else scene name should start with scene_
				transData.secondSceneID = "scene_" + transData.secondSceneID;
			}
		}
		

		transData.fadeToBlack = GCTools.stringToBool(node.getAttribute("fade_to_black"), false);
		transData.fadeFromBlack = GCTools.stringToBool(node.getAttribute("fade_from_black"), false);

		transData.fadeOutMusic = GCTools.stringToBool(node.getAttribute("fade_out_music"), false);
		transData.fadeToColor = GCTools.csvRGBAToColor(node.getAttribute("transition_color", "0,0,0,0"));
		// The incoming colour falls back to transition_color, and then to 0,0,0,0.
		transData.fadeFromColor = GCTools.csvRGBAToColor(node.getAttribute("transition_in_color", node.getAttribute("transition_color", "0,0,0,0")));
		
		transData.movieID = node.getAttribute("movie");
	}
}
