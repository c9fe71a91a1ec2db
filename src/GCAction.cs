/*
 * Base for all scene actions: instantiate builds an action from an XML node's "type" attribute,
 * initialize stores the scene and timing, and subclasses override activate, activateQuiet,
 * postInit and update, which do nothing here.
 */
using System;
using UnityEngine;

public class GCAction
{
	protected Scene scene;
	public float delay = 0f;
	public float deltaDelay = 0f;
	public ActionActivationType activationType;
	
	public bool delayTimerOn = true;
	
	public GCAction()
	{
	}
	
	public virtual void activate()
	{
	}
	
	public virtual void activateQuiet()
	{
	}
	
	public virtual void postInit()
	{
	}
	
	public virtual void update(float deltaTime)
	{
	}
	
	public void applyTimeIndex(float timeIndex)
	{
		// Fires at most once per arming: with delay 2, a time index of 1 does nothing, while 2.5
		// activates and disarms the timer until resetDelayTimer arms it again.
		if(this.delayTimerOn && timeIndex >= this.delay)
		{
			this.delayTimerOn = false;
			this.activate();
		}
	}
	
	public void resetDelayTimer()
	{
		this.delayTimerOn = true;
	}
	
	public static GCAction instantiate(Scene scene, GCXmlNode node)
	{
		GCAction retVal = GCAction.instanceFromString(node.getAttribute("type"));
		
		if(retVal != null)
		{
			retVal.initialize(scene, node);
		}
		
		return retVal;
	}
	
    public static GCAction instanceFromString(string input)
    {
        try
        {
            // Type "HaltScript" resolves to the class Action_HaltScript, which needs a public
            // parameterless constructor; an unknown name makes GetType return null and falls into
            // the general catch.
            return (GCAction)System.Activator.CreateInstance(System.Type.GetType("Action_" + input));
        }
        catch(InvalidCastException)
        {
         	Debug.LogError("Creation of action '" + input + "' failed due to bad cast. Did you forget to inherit from 'Action'?");
			return null;
        }
		catch
		{
			Debug.LogError("Creation of action '" + input + "' failed.");
			return null;
		}
    }
	
	public virtual void initialize(Scene scene, GCXmlNode node)
	{
		this.scene = scene;
		this.delay = GCTools.stringToFloat(node.getAttribute("time"));
		this.deltaDelay = GCTools.stringToFloat(node.getAttribute("delta_time"));
	}
}
