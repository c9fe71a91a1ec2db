/// <summary>
/// Opens the subscene named in the XML within the game's current scene, with the locked flag
/// defaulting to false.
/// </summary>
public class Action_OpenSubScene : GCAction 
{
	private string ssID;
	private bool locked;
	
	public override void  activate() 
	{
		Game.current.currentScene.openSubScene(ssID, locked);
	}
	
	public override void  initialize(Scene scene, GCXmlNode node) 
	{
		this.ssID = node.getAttribute("subscene");
		locked = GCTools.stringToBool(node.getAttribute("locked", "false"));
	}
}
