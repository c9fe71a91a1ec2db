/*
 * Finds the "widget" child in the game's current scene, which must be a SlidableItem, and switches
 * on both its ActiveEnabled flag and its sliding, looking the child up once per flag.
 */
using UnityEngine;

public class Action_EnableSlidableItem : GCAction
{
    public string widgetID;

    public Action_EnableSlidableItem()
    {
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
        this.widgetID = node.getAttribute("widget");
    }

    public override void activate()
    {
        base.activate();
        ((SlidableItem)Game.current.currentScene.getChild(this.widgetID)).ActiveEnabled = true;
        ((SlidableItem)Game.current.currentScene.getChild(this.widgetID)).slidingEnabled = true;
    }
}
