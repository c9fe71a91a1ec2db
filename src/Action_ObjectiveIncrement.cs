/*
 * Calls the profile's objective activate with an extra value, for one ID or for each ID in a
 * comma-separated list.
 */
using System;

/**
 * Handles incrementing objective value.
 */ 
internal class Action_ObjectiveIncrement : Action_Objective
{
    // value to increment by
    private int value;
    
    public Action_ObjectiveIncrement()
    {
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
        // An absent "value" attribute parses from "-1", so each activation passes -1 unless a
        // value is given.
        this.value = GCTools.stringToInt(node.getAttribute("value", "-1"));
    }
    
    public override void activate()
    {
        base.activate();
		
		if (this.objectiveID.Contains(","))  // item imports multiple widgets
		{
			foreach (string ID in GCTools.csvToStringList(this.objectiveID))
			{
				myProfileManager.currentProfile.objectives.activate(ID, this.value);
			}
		}
		else
		{
        	myProfileManager.currentProfile.objectives.activate(this.objectiveID, this.value);
		}
    }
}
