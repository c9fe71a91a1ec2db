/*
 * Adds return-to-start behaviour to a peggable item. When a drag ends with no peg in range it
 * calls ResetPosition, then restores the pre-drag depth and flags a sprite refresh before base
 * mouse handling runs.
 */
using UnityEngine;

public class PeggableItem_Prefab : PeggableItem
{
	
	public PeggableItem_Prefab()
	{
	
	}
	
	public override void initFromXmlNode( GCXmlNode node )
	{
		base.initFromXmlNode(node);	
	}
	
	public override void postInit()
	{
		base.postInit();	
	}
	
	public override void localUpdate (float deltaTime)
	{ 
		base.localUpdate(deltaTime);
		
	}
	
	public override void mouseUp(Point2D mouseLoc)
	{
		if (isDragging)
		{
			// tempPeg is null only if the last mouseMove found no peg within range.
			if (tempPeg == null)
			{
				ResetPosition();
			}
			
			bTexChanged = true;
			depth = baseDepth;
		}

		base.mouseUp(mouseLoc);
	}
}
