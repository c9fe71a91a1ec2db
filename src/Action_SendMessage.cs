/// <summary>
/// Finds a GameObject by the target name on each activation and sends it the named method through
/// Unity's SendMessage. A missing object is skipped silently.
/// </summary>
public class Action_SendMessage : GCAction 
{
	private string objectName;
	private string methodName;
	
	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		this.objectName = node.getAttribute("target");
		this.methodName = node.getAttribute("method");
	}
	
	public override void activate() 
	{
		base.activate();
		UnityEngine.GameObject go = UnityEngine.GameObject.Find(objectName);

		if (go != null)
		{
			go.SendMessage(methodName);
		}
	}
}
