/// <summary>
/// Plays a script in the owning scene on activation. A non-empty conditional makes the play depend
/// on GCTools.checkConditional, while an empty or missing one plays the script unconditionally.
/// </summary>
public class Action_RunScript : GCAction 
{
	private string scriptID;
	private string conditional;
	
	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		this.scriptID = node.getAttribute("script");
		conditional = node.getAttribute("conditional");
	}
	
	public override void activate() 
	{
		base.activate();
		if (!string.IsNullOrEmpty(conditional))
		{
			if (GCTools.checkConditional(conditional))
			{
				scene.playScript(scriptID);
			}
		}
		else
		{
			scene.playScript(scriptID); 
		}
	}
}
