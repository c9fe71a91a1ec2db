/*
 * Rotates a dial in one of two modes. In the first it mirrors the three states of a sibling valve
 * named by connects_to. In the second, when no valve is named and exact_gauge is true, it tracks
 * the workspace's calculatedNumber. initFromXmlNode reads the attributes, and postInit resolves
 * the valve among the parent's children and sets the first state. localUpdate polls each frame and
 * tweens only when the watched value changes. currentRotation keeps the last target angle, so each
 * 0.6-second tween starts from where the previous one aimed.
 */
using UnityEngine;

public class Gauge : GhostGameWidget
{
    /// <summary>
    /// Holds the connects_to id from initFromXmlNode until postInit looks up the sibling valve.
    /// </summary>
    private string tempConnected = string.Empty;
    private Valve connectedValve;
    private Valve.ValveState currentState;
    private float currentRotation = 0;
    private bool exactGauge = false;
    private Valve_Workspace theWorkspace;
    /// <summary>
    /// Starts at 1000, so the first exact update tweens unless calculatedNumber is exactly 1000.
    /// </summary>
    private int currentValue = 1000;

    public Gauge()
        : base()
    {
    }

    public override void postInit()
    {
        base.postInit();
        if (!string.IsNullOrEmpty(tempConnected))
        {
            foreach (Widget widget in parent.getChildren())
            {
                // If several siblings match, the last one found stays connected.
                if (widget is Valve && widget.id == tempConnected)
                {
                    connectedValve = (Valve)widget;
                    setState(connectedValve.currentState);
                }
            }
        }
        theWorkspace = FindObjectOfType(typeof(Valve_Workspace)) as Valve_Workspace;
    }

    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);
        tempConnected = node.getAttribute("connects_to");
        // exact_gauge is read only when no valve is named, so a connected gauge ignores it.
        if (string.IsNullOrEmpty(tempConnected))
        {
            if (GCTools.stringToBool(node.getAttribute("exact_gauge", "false")))
            {
                exactGauge = true;
            }
        }
    }

    public override void localUpdate(float deltaTime)
    {
        base.localUpdate(deltaTime);
        float newAngle = 0;
        if (connectedValve != null)
        {
            if (connectedValve.currentState != currentState)
            {
                setState(connectedValve.currentState);
            }
        }
        else if (exactGauge)
        {
            // Only a change in calculatedNumber starts a tween, so a running tween is not
            // restarted every frame.
            if (theWorkspace.calculatedNumber != currentValue)
            {
                if (!string.IsNullOrEmpty(theWorkspace.winningValue) && theWorkspace.highestValue != 0)
                {
                    newAngle = (float)theWorkspace.calculatedNumber / theWorkspace.highestValue;
                    // Example: calculatedNumber 25 over highest 100 gives 0.25, then 65 - 130 =
                    // -65, negated to 65 degrees.
                    newAngle = (260f * newAngle - 130f) * -1f;
                    TweenRotationZ.Begin(gameObject, .6f, newAngle, currentRotation);
                    currentRotation = newAngle;
                    // currentValue changes only when a tween starts, so a change seen while
                    // winningValue is empty is retried next frame.
                    currentValue = theWorkspace.calculatedNumber;
                }
            }
        }

        
    }

    private void setState(Valve.ValveState newState)
    {
        float newAngle = 0;
        // OFF points to 90, HALF to 0 and FULL to -90 degrees.
        if (newState == Valve.ValveState.OFF)
        {
            newAngle = 90;
        }
        else if (newState == Valve.ValveState.HALF)
        {
            newAngle = 0;
        }
        else if (newState == Valve.ValveState.FULL)
        {
            newAngle = -90;
        }
        currentState = newState;
        TweenRotationZ.Begin(gameObject, .6f, newAngle, currentRotation);
        currentRotation = newAngle;
    }
}
