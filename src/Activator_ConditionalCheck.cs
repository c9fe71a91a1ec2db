/*
 * Polls its conditions every frame but fires at most once per change of a game variable.
 * initFromXmlNode subscribes checkOurVariables to varChanged, which re-arms canCheckAgain, and
 * localUpdate activates and disarms once validation passes. OnDestroy removes the subscription.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class Activator_ConditionalCheck : Activator
//------------------------------------------------------------------------------
{
	private  Service_Variables variables = Service.get<Service_Variables>();
	/// <summary>
	/// Starts armed, so the first passing update fires without waiting for a variable change.
	/// </summary>
	private bool canCheckAgain = true;

    //------------------------------------------------------------------------------
    public override void initFromXmlNode(GCXmlNode node)
    //------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);
		variables.varChanged += checkOurVariables;
	}
	
	//------------------------------------------------------------------------------
	public override void localUpdate(float deltaTime)
	//------------------------------------------------------------------------------
	{
		base.localUpdate(deltaTime);
			
		// validateActivation is evaluated first, so it runs every frame even while disarmed; a
		// failing check leaves the flag set and retries next frame.
		if (validateActivation() && canCheckAgain)
		{
			activate();
			canCheckAgain = false;
		}
	}
	
	//------------------------------------------------------------------------------
	public void checkOurVariables(string varname, int value)
	// we do this so conditional checks can only happen when a variable changes.
	//------------------------------------------------------------------------------
	{
		canCheckAgain = true;
	}

	//------------------------------------------------------------------------------
	private void OnDestroy()
	//------------------------------------------------------------------------------
	{
		variables.varChanged -= checkOurVariables;
	}
}
