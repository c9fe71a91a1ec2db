using System;
using UnityEngine;

/// <summary>
/// Reads and writes go through the current profile, and set raises varChanged after every write.
/// </summary>
public class Service_Variables : Service
{
    /// <summary>
    /// Delegate for a variable updated event / notification.
    /// </summary>
    public delegate void VarUpdateDelegate( string varname, int value );

    /// <summary>
    /// the event for get notification of a variable change.
    /// </summary>
    public VarUpdateDelegate varChanged;

	public Service_Variables ()
	{
		
	}

	public void set(string varName, int value)
	{
		myProfileManager.currentProfile.setVar( varName, value );
		Main.SetVariable( varName );

        if ( varChanged != null )
            varChanged( varName, value );
	}
	
	public int get(string varName)
	{
		return myProfileManager.currentProfile.getVar(varName);
	}
	
    /// <summary>
    /// Increment a given variable by 1.
    /// </summary>
    /// <param name="varName">The name of the variable to increment.</param>
    /// <returns>
    /// A <see cref="System.Int32"/> representing the incremented value.
    /// </returns>
    public int increment(string varName)
	{
		set(varName, (get(varName) + 1));
		return get(varName);
	}
	
    /// <summary>
    /// Decrement a given variable by 1.
    /// </summary>
    /// <param name="varName">The name of the variable to decrement.</param>
    /// <returns>
    /// A <see cref="System.Int32"/> representing the decremented value.
    /// </returns>
	public int decrement(string varName)
	{
		set(varName, (get(varName) - 1));
		return get(varName);
	}
}
