/// <summary>
/// Where an exhibit stands in the hub: the hub scene number and the pan side the camera takes.
/// </summary>
public class ItemCollection
{
	public string ID;
	public string StartingScene;
	public int PanSide;

	public ItemCollection(GCXmlNode node)
	{
		ID = node.getAttribute("id");
		StartingScene = node.getAttribute("starting_scene");
		PanSide = GCTools.stringToInt(node.getAttribute("pan_side", "0"));
	}
}
