/*
 * Swaps a scene widget's texture on activation, loading the file named by "texture" from under
 * data/images/ for the widget at path "widget"; "x.png" loads "data/images/x.png".
 */
using UnityEngine;

public class Action_ChangeWidgetTexture : GCAction
{
	private string widgetID;
	private string textureID;
	
	public Action_ChangeWidgetTexture()
	{
	}
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		
		this.widgetID = node.getAttribute("widget");
		this.textureID = node.getAttribute("texture");
	}
	
	public override void activate ()
	{
		base.activate ();
		this.scene.getWidgetByPath(this.widgetID).setTexture(TextureManager.loadTexture("data/images/" + this.textureID));
	}
}
