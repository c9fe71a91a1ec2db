/*
 * Disables one objective, or each ID in a comma-separated list, in the current profile, in list
 * order, after the base objective step.
 */
using System;

/**
 * Handles disabling of objectives.
 */ 
internal class Action_ObjectiveDisable : Action_Objective
{
    public Action_ObjectiveDisable()
    {
    }

    public override void activate()
    {
        base.activate();

		if (this.objectiveID.Contains(","))  // item imports multiple widgets
		{
			foreach (string ID in GCTools.csvToStringList(this.objectiveID))
			{
				myProfileManager.currentProfile.objectives.disable(ID);
			}
		}
		else
		{
	        myProfileManager.currentProfile.objectives.disable(this.objectiveID);
		}
    }
}
