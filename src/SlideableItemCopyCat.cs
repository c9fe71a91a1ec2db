/*
 * Copies, each frame, the slide position of another slidable item found by the item_to_copy path
 * into both its target and current position. Mouse presses and moves are ignored.
 */
using UnityEngine;

public class SlideableItemCopyCat : SlidableItem
{
    string itemToCopyID;
    SlidableItem itemToCopy = null;

    public SlideableItemCopyCat() : base()
    {

    }

    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);
        itemToCopyID = node.getAttribute("item_to_copy");
        // Clearing cursorID after the base read overrides any cursor id taken from XML.
        cursorID = string.Empty;
    }

    public override void localUpdate(float deltaTime)
    {
        base.localUpdate(deltaTime);

        // The lookup repeats every frame. If it finds nothing, the item keeps its last position.
        itemToCopy = (SlidableItem)scene.getWidgetByPath(itemToCopyID);
        if (itemToCopy != null)
        {
            targetPosition = positionOnLine = itemToCopy.getSlidePosition();
        }
    }

    public override bool mouseDown(Point2D mouseLoc)
    {
        return false;
    }

    public override void mouseMove(Point2D location)
    {

    }
}
