/*
 * Activates one objective, or each ID in a comma-separated list, in the current profile after the
 * base objective step; with "a,b", a is activated before b.
 */
using System;
using UnityEngine;

/**
 * Handles Objective Item Activation.
 */
internal class Action_ObjectiveActivate : Action_Objective
{
    public Action_ObjectiveActivate()
    {
    }

    public override void activate()
    {
        base.activate();

        if (this.objectiveID.Contains(","))  // item imports multiple widgets
        {
            foreach (string ID in GCTools.csvToStringList(this.objectiveID))
            {
                myProfileManager.currentProfile.objectives.activate(ID);
            }
        }
        else
        {
            myProfileManager.currentProfile.objectives.activate(this.objectiveID);
        }
    }
}
