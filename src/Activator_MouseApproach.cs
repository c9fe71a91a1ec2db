/*
 * Fires when the mouse enters or leaves a circle around the widget's location, with separate enter
 * and exit script pairs. mouseMove swaps scriptID and globalScriptID to the matching pair before
 * calling activate, so the one action list runs on both edges.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class Activator_MouseApproach : Activator
// Activates the actionList when it is within range of the mouse.  Works best on sparse activators.
//------------------------------------------------------------------------------
{
	protected float		radius;
	protected float		exitRadius;
	protected string	onEnterScript;
	protected string	onExitScript;
	protected string	globalOnEnterScript;
	protected string	globalOnExitScript;
	
	protected bool		entered;
	
    //------------------------------------------------------------------------------
    public override void initFromXmlNode(GCXmlNode node)
    //------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);
		onEnterScript		= node.getAttribute("entry_script",string.Empty);
		onExitScript		= node.getAttribute("exit_script",string.Empty);
		globalOnEnterScript = node.getAttribute("global_entry_script", string.Empty);
		globalOnExitScript  = node.getAttribute("global_exit_script", string.Empty);
		radius				= GCTools.stringToFloat(node.getAttribute("radius"));
		// A missing exit_radius defaults to "0", which falls back to radius; a larger value adds
		// hysteresis. Example: radius 50, exit 80: entered at 40, a move to 60 changes nothing, a
		// move to 81 exits.
		exitRadius			= GCTools.stringToFloat(node.getAttribute("exit_radius","0"));
		
		if (exitRadius == 0)	
			exitRadius = radius;		
	}

    //------------------------------------------------------------------------------
    public override void mouseMove(Point2D location)
    //------------------------------------------------------------------------------
	{
		base.mouseMove(location);

		if (!ActiveEnabled)
			return;
				
		if (location.getDistanceTo(this.location) <= radius)
		{
			if (!entered)
			{
				scriptID = onEnterScript;
				globalScriptID = globalOnEnterScript;
				activate();
				// entered flips whether or not activate passed, so a rejected entry is not retried
				// until the mouse has left.
				entered = true;
			}
		}
		else if (location.getDistanceTo(this.location) > exitRadius)
		{
			if (entered)
			{
				scriptID = onExitScript;
				globalScriptID = globalOnExitScript;
				activate();
				entered = false;
			}
		}
    }
}
