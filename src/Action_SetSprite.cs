/*
 * On activation, sets the spriteName of the named widget's UISprite graphic in the owning scene,
 * skipping a missing widget or a graphic of another type.
 */
using UnityEngine;

public class Action_SetSprite : GCAction 
{
	private string targetName;
	private string spriteName;
	
	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		this.targetName = node.getAttribute("widget");
		this.spriteName = node.getAttribute("sprite");		
	}
	
	public override void activate() 
	{
		base.activate();
		Widget target = scene.getChild(targetName);
		
		if (target != null && target.graphic is UISprite)
		{
			UISprite sprite = target.graphic as UISprite;
			sprite.spriteName = spriteName;			
		}
	}
}
