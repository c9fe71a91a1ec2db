/*
 * Each frame, turns the workspace's winning value into a rotation: the value over the highest
 * value, times 260, minus 130, so 0 maps to -130 and the highest value to 130. Example: "50" over
 * 100 gives 0.5, then 130, then 0 degrees.
 */
using UnityEngine;

class ExactGauge : GhostGameWidget
{
    float calculatedAngle;
    private Valve_Workspace theWorkspace;

    public ExactGauge()
        : base()
    {
    }

    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);
    }

    public override void postInit()
    {
        base.postInit();
        theWorkspace = FindObjectOfType(typeof(Valve_Workspace)) as Valve_Workspace;
    }

    public override void localUpdate(float deltaTime)
    {
        base.localUpdate(deltaTime);
        if (!string.IsNullOrEmpty(theWorkspace.winningValue) && theWorkspace.highestValue != 0)
        {
            calculatedAngle = GCTools.stringToFloat(theWorkspace.winningValue) / theWorkspace.highestValue;
            float rotation = (260f * calculatedAngle);
            calculatedAngle = rotation - 130f;
        }
        // When the check above fails, the last angle is applied again. Before any success that
        // angle is 0.
        setRotation(calculatedAngle, false);
    }
}
