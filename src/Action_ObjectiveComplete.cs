/*
 * Completes one objective, or each ID in a comma-separated list, in the current profile, in list
 * order, after the base objective step.
 */
using System;

/**
 * Handles Objective completion.
 */ 
internal class Action_ObjectiveComplete : Action_Objective
{
    public Action_ObjectiveComplete()
    {
    }

    public override void activate()
    {
        base.activate();

		if (this.objectiveID.Contains(","))  // item imports multiple widgets
		{
			foreach (string ID in GCTools.csvToStringList(this.objectiveID))
			{
				myProfileManager.currentProfile.objectives.complete(ID);
			}
		}    
		else
		{
			myProfileManager.currentProfile.objectives.complete(this.objectiveID);
		}
    }
}
