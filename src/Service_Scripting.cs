using UnityEngine;

/// <summary>
/// Only relays events, and nothing runs when no handler is subscribed.
/// </summary>
public class Service_Scripting : Service
{
    /// <summary>
    /// Called when a script has been requested.
    /// </summary>
    public StringEvent onRunScript;

    /// <summary>
    /// Called when a running script has finished fucntioning.
    /// </summary>
    public VoidEvent onRunOut;
    
	public Service_Scripting ()
	{
	}

    /// <summary>
    /// Runs a script with the given.
    /// </summary>
    /// <param name='id'>
    /// Identifier of the script to run.
    /// </param>
    public void runScript(string id)
    {
        if (onRunScript != null)
            onRunScript(id);
    }

    /// <summary>
    /// Calls to run out the current script being ran.
    /// </summary>
    public void runOut()
    {
        if ( onRunOut != null )
        {
            onRunOut();
        }
    }
}
