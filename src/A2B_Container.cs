/*
 * Stretches this widget between two draggable points: postInit finds both by name and makes each
 * the other's sister, and each update centres the widget between them, turns it and both points to
 * the angle of the line joining them, and sets its width to their distance minus 40.
 */
using UnityEngine;

class A2B_Container : DraggableItem
{
	string point1PegName, point2PegName;
	A2B_Point point1Peg, point2Peg;	

	public A2B_Container() : base() {}
	
    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);
        point1PegName = node.getAttribute("point_1");
        point2PegName = node.getAttribute("point_2");
		isClickable = false;
    }
	
    public override void postInit()
    {
        base.postInit();		
		if (!string.IsNullOrEmpty(point1PegName))
        	point1Peg = (A2B_Point)scene.getWidgetByPathSafe(makePathToWidget(point1PegName, parent));
		
		if (!string.IsNullOrEmpty(point2PegName))
        	point2Peg = (A2B_Point)(scene.getWidgetByPathSafe(makePathToWidget(point2PegName, parent)));
		
		point1Peg.sisterPeg = point2Peg;
		point2Peg.sisterPeg = point1Peg;
    }
	
    public override void localUpdate(float deltaTime)
    {
        base.localUpdate(deltaTime);
		
		float x = point1Peg.location.x - point2Peg.location.x;
		float y = point1Peg.location.y - point2Peg.location.y;
		
		location = (point1Peg.location + point2Peg.location) / 2.0f;
		// Points at (0,0) and (100,0) give x = -100 and y = 0, so rot = 180 + 180 = 360, and the
		// width becomes 100 - 40 = 60.
		float rot = (180 / Mathf.PI) * (Mathf.Atan2 (y, x)) + 180.0f;
		
		setRotation(rot);		
		point1Peg.setRotation(rot);
		point2Peg.setRotation(rot);
		
		float distance = Mathf.Sqrt((x*x) + (y*y));
		size.x = distance - 40.0f;
		size = size;
    }
	
	/// <summary>
	/// Prefixes ancestor ids until it reaches the scene, e.g. id p1 under a widget board that sits
	/// directly in the scene yields board.p1.
	/// </summary>
	public string makePathToWidget(string id, Widget widgetToSearch)
	{
		if (scene.id == widgetToSearch.id) return id;
		
		return makePathToWidget(widgetToSearch.id + "." + id, widgetToSearch.getParent());
	}
}
