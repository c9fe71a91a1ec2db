//------------------------------------------------------------------------------
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// A timeline of keyframed widget contexts and delayed actions. play starts it, update advances
/// timeIndex and pushes it to every context and action, and cleanUp detaches the run-out handler.
/// </summary>
public class Script
//------------------------------------------------------------------------------
{
	public string id;
	
	bool isPlaying;
	/// <summary>
	/// The latest point on the timeline: the largest context keyframe time or action delay seen in
	/// the constructor.
	/// </summary>
	float duration;
	float timeIndex;
	
	List<ScriptContext> contexts = new List<ScriptContext>();
	List<GCAction> actions = new List<GCAction>();
	
	Service_Scripting scripting = Service.get<Service_Scripting>();

	//------------------------------------------------------------------------------
	public Script(GCXmlNode node, Scene scene)
	//------------------------------------------------------------------------------
	{
		id = node.getAttribute("id");

        foreach (GCXmlNode child in node.getChildren("context"))
		{
			ScriptContext context = new ScriptContext(child, scene);
			contexts.Add(context);
			
			if(context.getMaxTimeIndex() > duration)
				duration = context.getMaxTimeIndex();
		}
		
		float lastDelay = 0;
		foreach (GCXmlNode child in node.getChildren("action"))
		{
			GCAction action =  GCAction.instanceFromString(child.getAttribute("type"));

            if (action == null)
            {
                Debug.LogError("Couldn't create an instance of " + child.getAttribute("type"));
                continue;
            }

			action.initialize(scene, child);

			actions.Add(action);

			// deltaDelay chains delays in XML order, so an action's delay gains the previous
			// action's delay plus its deltaDelay. Example: delays of 1, then 0 with deltaDelay 2,
			// give 1 and 3.
			if (action.deltaDelay > 0)
			{
				action.delay += lastDelay + action.deltaDelay;
			}

			lastDelay = action.delay;
			
			if(action.delay > duration)
				duration = action.delay;		
		}
		
		// The scripting service keeps this script referenced until cleanUp removes the handler.
		scripting.onRunOut += runOut;
	}
	
	public void cleanUp()
	{
		scripting.onRunOut -= runOut;
	}

	//------------------------------------------------------------------------------
	public void runOut()
	//------------------------------------------------------------------------------
	{
		if (isPlaying)
		{
			// Jumps far ahead. From timeIndex 3, contexts and actions are applied at 123 and
			// timeIndex ends at 243; any duration under 123 ends playback within this call.
			timeIndex += 120f;
			update(120f);
		}
	}
	
	//------------------------------------------------------------------------------
	public void update(float deltaTime)
	//------------------------------------------------------------------------------
	{		
		if (isPlaying && !Game.current.PauseScripts)
		{			
			// Playback is flagged as over, but this call still applies the current index, so the
			// last keyframes land.
			if(timeIndex > duration)
				isPlaying = false;
			
			foreach (ScriptContext context in contexts)
				context.applyTimeIndex(timeIndex);
			
			foreach (GCAction action in actions)
				action.applyTimeIndex(timeIndex);

			timeIndex += deltaTime;			
		}
		// Actions update on every call, even when stopped or when scripts are paused.
		foreach (GCAction a in actions)
			a.update(deltaTime);
	}

	//------------------------------------------------------------------------------
	public void play()
	//------------------------------------------------------------------------------
	{
		foreach(GCAction a in actions)
		{
			a.resetDelayTimer();
		}
		isPlaying = true;
		// Restarting at 0 lets each ScriptContext capture its widgets' initial values on the
		// immediate update.
		timeIndex = 0f;
		update(UnityEngine.Time.deltaTime);
	}

	//------------------------------------------------------------------------------
	public void stop()
	//------------------------------------------------------------------------------
	{
		isPlaying = false;
	}
}
