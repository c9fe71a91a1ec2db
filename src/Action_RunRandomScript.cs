/// <summary>
/// Collects the id of each script child and plays one at random in the owning scene on activation.
/// With more than three scripts, it redraws until the pick differs from the previous two.
/// </summary>
public class Action_RunRandomScript : GCAction
{
	private System.Collections.Generic.List<string> scriptIDs = new System.Collections.Generic.List<string>();
	
	public override void initialize(Scene scene, GCXmlNode node)
	{
		base.initialize(scene, node);
		
		foreach (GCXmlNode child in node.getChildren("script"))
		{
			scriptIDs.Add(child.getAttribute("id"));
		}
		
		// More than three scripts leaves at least two candidates after the last two picks are
		// excluded.
		if (scriptIDs.Count > 3)
		{
			rutReducer = true;			
		}
	}
	
	private bool rutReducer = false;
	
	private int last = -1;
	private int secondLast = -1;
	
	public override void activate()
	{
		base.activate();
		int index = GCTools.getRandomInt(0, scriptIDs.Count);
		
		if (rutReducer)
		{
			while (index == last || index == secondLast)
			{
				index = GCTools.getRandomInt(0, scriptIDs.Count);
			}
			
			secondLast = last;
			last = index;
		}
		
		scene.playScript(scriptIDs[index]);
	}
}
