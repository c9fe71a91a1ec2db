/// <summary>
/// Runs a script through the global scripting service fetched at construction. A non-empty
/// conditional gates the run on GCTools.checkConditional, and with no conditional the script runs
/// unconditionally.
/// </summary>
public class Action_RunGlobalScript : GCAction 
{
	private Service_GlobalScripting globalScriptService = Service.get<Service_GlobalScripting>();
	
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
				globalScriptService.runScript(scriptID);
			}
		}
		else
		{
			globalScriptService.runScript(scriptID);
		}
	}
}
