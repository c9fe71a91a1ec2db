/// <summary>
/// Sets the lock state of a subscene in the game's current scene, defaulting to unlocked, and does
/// nothing while no game or current scene exists.
/// </summary>
public class Action_SetSubSceneLock : GCAction 
{
	private string ssID;
	private bool locked;
	
	public override void  activate() 
	{
		if (Game.current != null && Game.current.currentScene != null)
		{
			Game.current.currentScene.setSubSceneLock(ssID, locked);
		}
	}
	
	public override void  initialize(Scene scene, GCXmlNode node) 
	{
		this.ssID = node.getAttribute("subscene");
		locked = GCTools.stringToBool(node.getAttribute("locked", "false"));
	}
}
