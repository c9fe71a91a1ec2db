/// <summary>
/// Opens or closes a Valve widget found by path in the owning scene, opening when should_open is
/// absent. A widget of another type is ignored, and a missing one is logged.
/// </summary>
public class Action_UseValve : GCAction 
{
	private string valveID;
	private bool shouldOpen;
	
	public override void  initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		this.valveID = node.getAttribute("target");
		this.shouldOpen = GCTools.stringToBool(node.getAttribute("should_open"), true);
	}
	
	public override void  activate() 
	{
		base.activate();
		Widget w = scene.getWidgetByPath(valveID);
		if (w != null)
		{
			if (w is Valve)
			{
				if (shouldOpen)
				{
					((Valve)w).Open();
				}
				else
				{
					((Valve)w).Close();
				}
			}
		}
		else
		{
			UnityEngine.Debug.Log("Could not find valve '" + valveID + "'");
		}
	}
}
