/*
 * An end point that can be dragged onto pegs. It shows the open-clamp sprite while held and its
 * starting sprite again once released, and on release it clears the workspace's checked flag so
 * the next workspace update checks the board.
 */
using UnityEngine;

class A2B_Point : PeggableItem
{
	public A2B_Point sisterPeg;	
	
	public string openClampSprite;
	public string closeClampSprite;	
	
	public A2B_Point () : base () { }
	
    public override void  initFromXmlNode(GCXmlNode node)
    {
        dragEnable = true;
        base.initFromXmlNode(node);
        if(!string.IsNullOrEmpty(node.getAttribute("texture_grab")))
            openClampSprite = GCTools.getSpriteNameFromTextureName(node.getAttribute("texture_grab"));
        // The sprite set up by the base init becomes the closed-clamp sprite that release
        // restores.
        closeClampSprite = spriteID;        
    }
	
    public override void postInit()
    {
        base.postInit();		
        snapToPeg();
        // Recorded after snapping, so the stored location is the peg position rather than the
        // authored one.
        originalLocation = location.copy();
    }
	
    public override string getMouseCursor(Point2D location)
    {
        if(visible && dragEnable)
        {
            if(isBeingDragged)            
                return "grab";
            else
                return base.getMouseCursor(location);
        }
        return string.Empty;
    }
	
    public override void startDrag(Point2D mouseLoc)
    {
        base.startDrag(mouseLoc);
        openClamp();
    }
	
	public override void release ()
	{		
		base.release ();		
		A2B_Workspace.wasChecked = false;
        closeClamp();
	}
	
	public void openClamp()
	{
        if(!string.IsNullOrEmpty(openClampSprite))
            setSprite(openClampSprite);
    }
    
    public void closeClamp()
    {
        if(!string.IsNullOrEmpty(closeClampSprite))
		    setSprite(closeClampSprite);
	}
}
