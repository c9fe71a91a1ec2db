/*
 * A hidden item the player grabs with a click. The first accepted press plays a sound, raises its
 * depth, starts the sweep, activates its configured actions, runs its local and global scripts and
 * completes its objective. When the sweep ends it hides itself and sets found, which is saved
 * under the Found property. If finalization fires while a grab is still under way, the movement is
 * cancelled and the end state is applied at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class CEHiddenScrap : FlourishableItem
{
	bool found  = false;
	
	public bool Found
	{
		get
		{
			return found;
		}
		set
		{
			found = value;
		}
	}
		
	
	public List<GCAction> actions = new List<GCAction>();
	
    protected Service_Scripting scriptService = Service.get<Service_Scripting>();
    protected Service_GlobalScripting globalScriptService = Service.get<Service_GlobalScripting>();
	protected Service_Finalization finalization = Service.get<Service_Finalization>();
	
		
	public string objectiveName = string.Empty;		
	public bool grabStarted = false;		
	public bool grabComplete = false;	
	protected string script = string.Empty;
	protected string globalScript = string.Empty;
	
	public CEHiddenScrap() : base() {}
	
    public override void initFromXmlNode(GCXmlNode node)
    {
        isClickable = true;
        base.initFromXmlNode(node);
        foreach (GCXmlNode childNode in node.getChildren("action"))
        {
            actions.Add(GCAction.instantiate(scene, childNode));
        }
        script = node.getAttribute("script", string.Empty);
        globalScript = node.getAttribute("globalScript", string.Empty);
        
        objectiveName = node.getAttribute("objective", string.Empty);
		
        finalization.onFinalize += new VoidEvent( finalize );
        
		debugClickbox = true;
    }
	
	private void finalize()	
	{		
		if ( grabStarted && !grabComplete )	// aka grabbed, but then stolen! O.O
		{
			cancelMovement();
			sweepComplete(null);			// and cut to the end of the grab animation
		}
	}
	
	public override void flourishComplete(UITweener tween)						// called when the object should be able to be sweeped
	{
		sweep(Vector3.zero, 0);
	}
	
	public override void sweepComplete( UITweener tween )						// called when the object has been sweeped
	{
		grabComplete = true;
		visible = false;
		found = true;
	}

	public override bool mouseDown(Point2D mouseLoc)
	{		
		// grabStarted is tested first, so once a grab begins later presses return false without
		// reaching the base handler.
		if(!grabStarted && base.mouseDown(mouseLoc))
		{	
			startGrab();
			return true;		
		}
		return false;  
	}
	
	
	private void startGrab()
	{		
        playFoundSound();
        depth = 1.0f;
		flourishComplete(null);		
        foreach (GCAction action in actions)
		{
            action.activate();
		}
		
		grabStarted = true;		
		// Both script fields default to string.Empty, so a missing attribute skips its run.
		if (script != string.Empty)
			scriptService.runScript(script);
            
		if (globalScript != string.Empty)
			globalScriptService.runScript(globalScript);
		
		if (objectiveName != string.Empty)
			myProfileManager.currentProfile.objectives.complete(objectiveName);
	}

    protected override List<string> getSaveDataProperties()
    {
        List<string> properties =  base.getSaveDataProperties();
        
        // Added by name; it matches the public Found property rather than the private field.
        properties.Add("Found");
        
        return properties;
    }
}
