/// <summary>
/// Looks up the service named by the "service" attribute at initialize and deactivates it on each
/// activation.
/// </summary>
public class Action_DeactivateService : GCAction
{
	private Service service;
	
	public Action_DeactivateService()
	{
	}
	
	public override void initialize(Scene scene, GCXmlNode node)
	{
		base.initialize(scene, node);
		this.service = Service.get(node.getAttribute("service"));
	}
	
	public override void activate ()
	{
		base.activate ();
		this.service.deactivate();
	}
}
