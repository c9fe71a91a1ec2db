/*
 * Base for the objective actions: at initialize it reads the "objective" ID string, which
 * subclasses split on commas, and a numeric "slot" that defaults to 0.
 */
using UnityEngine;

/**
 * Base method for any action which impacts objectives.
 */ 
internal abstract class Action_Objective : GCAction
{
    protected string objectiveID;
    protected int journalEffectSlot;

    protected Action_Objective()
    {
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
        this.objectiveID = node.getAttribute("objective");
        this.journalEffectSlot = GCTools.stringToInt(node.getAttribute("slot", "0"));
    }

    public override void activate()
    {
        base.activate();

        if (this.journalEffectSlot != 0)
        {
        }
    }
}
