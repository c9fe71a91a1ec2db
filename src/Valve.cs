/*
 * A three-state valve (OFF, HALF, FULL) that turns in 180-degree steps. Open and Close move one
 * state up or down, and SetState jumps to any state. Each tweens the rotation to the state index
 * times -180 degrees, plays that direction's sound, runs that direction's script and asks the
 * workspace to recalculate its winning state. Per-state values come from state_N_value attributes.
 * The state is saved by enum name and restored without a tween, sound or script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Valve : GhostGameWidget
{
    public bool rotationEnabled = true;
    private string turnLeftScript;
    private string turnRightScript;
    private float currentAngle = 0;
    public ValveState currentState;
    /// <summary>
    /// One value per state, read from state_0_value through state_2_value; a missing attribute
    /// reads as 0.
    /// </summary>
    public List<int> stateValues;
    private AudioClip turnRightSound;
    private AudioClip turnLeftSound;
    private Valve_Workspace theWorkspace;

    public Valve()
		:base()
    {

    }

    public override void postInit()
    {
        base.postInit();
        theWorkspace = FindObjectOfType(typeof(Valve_Workspace)) as Valve_Workspace;
    }

    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);

        turnLeftScript = node.getAttribute("turn_left_script");
        turnRightScript = node.getAttribute("turn_right_script");

        currentState = ValveState.OFF;

        stateValues = new List<int>();
        // Loops once per ValveState member, so the attribute index matches the state's index.
        for (int n = 0; n < Enum.GetValues(typeof(ValveState)).Length; n++)
        {
            stateValues.Add(GCTools.stringToInt(node.getAttribute("state_" + n + "_value", "0")));
        }
        if (stateValues.Count < 1)
        {
            stateValues.Add(0);
        }

        turnLeftSound = SoundsManager.requestAudioClip(node.getAttribute("turn_left_sound"));
        turnRightSound = SoundsManager.requestAudioClip(node.getAttribute("turn_right_sound"));
    }

    public void Close()
    {
        if (currentState != ValveState.OFF)
        {
            // Example: HALF steps down to OFF at angle 0, and FULL steps down to HALF at -180.
            currentState--;
            float newAngle = (int)currentState * -180;
            TweenRotationZ.Begin(gameObject, .6f, newAngle, currentAngle);
            currentAngle = newAngle;
            Service_Sound.play(turnLeftSound, SoundType.EFFECT);
            // The workspace recalculates before the turn script runs.
            theWorkspace.calculateWinningState();
            if (!string.IsNullOrEmpty(turnLeftScript))
            {
                Service_Scripting Scripting = Service.get<Service_Scripting>();
                Scripting.runScript(turnLeftScript);
            }
        }
    }

    public void Open()
    {
        if (currentState != ValveState.FULL)
        {
            currentState++;
            // Example: OFF steps up to HALF at -180, and HALF steps up to FULL at -360. Each tween
            // runs 0.6 seconds from the previous angle.
            float newAngle = (int)currentState * -180;
            TweenRotationZ.Begin(gameObject, .6f, newAngle, currentAngle);
            currentAngle = newAngle;
            Service_Sound.play(turnRightSound, SoundType.EFFECT);
            theWorkspace.calculateWinningState();
            if (!string.IsNullOrEmpty(turnRightScript))
            {
                Service_Scripting Scripting = Service.get<Service_Scripting>();
                Scripting.runScript(turnRightScript);
            }
        }
    }

    protected override List<string> getSaveDataProperties()
    {
        List<string> retVal = base.getSaveDataProperties();
            // Adds the state to the saved properties, read through getProperty and written back
            // through setProperty.
            retVal.Add("currentValveState");
        return retVal;
    }

    public override object getProperty(string propertyID)
    {
        switch (propertyID)
        {
            case "currentValveState":
                return currentState.ToString();
        }
        return base.getProperty(propertyID);
    }

    public override void setProperty(string propertyID, object propertyValue)
    {
        switch (propertyID)
        {
            case "currentValveState":
                // getProperty saves the enum name, such as "HALF".
                this.currentState = (ValveState)Enum.Parse(typeof(ValveState), propertyValue.ToString());
                // Restoring sets the rotation directly, with no tween, sound, script or workspace
                // recalculation.
                currentAngle = (int)currentState * -180;
                transform.localRotation = Quaternion.Euler(0f, 0f, currentAngle);
                break;
        }
        // The base also receives every property, including currentValveState.
        base.setProperty(propertyID, propertyValue);
    }

    /// <summary>
    /// Moving to a lower state plays the left sound and script, and a higher one plays the right
    /// ones. The same state plays nothing but still restarts the tween and recalculates. Unlike
    /// Open and Close, the script runs before currentState changes and before the workspace
    /// recalculates.
    /// </summary>
    public void SetState(ValveState newState)
    {
        if (currentState > newState)
        {
            Service_Sound.play(turnLeftSound, SoundType.EFFECT);
            if (!string.IsNullOrEmpty(turnLeftScript))
            {
                Service_Scripting Scripting = Service.get<Service_Scripting>();
                Scripting.runScript(turnLeftScript);
            }
        }
        else if (currentState < newState)
        {
            Service_Sound.play(turnRightSound, SoundType.EFFECT);
            if (!string.IsNullOrEmpty(turnRightScript))
            {
                Service_Scripting Scripting = Service.get<Service_Scripting>();
                Scripting.runScript(turnRightScript);
            }
        }
        currentState = newState;
        float newAngle = -180 * (int)newState;
        TweenRotationZ.Begin(gameObject, .6f, newAngle, currentAngle);
        currentAngle = newAngle;
        theWorkspace.calculateWinningState();
    }

    /// <summary>
    /// Member order sets both the angle (index times -180) and the state_N_value index.
    /// </summary>
    public enum ValveState
    {
        OFF,
        HALF,
        FULL
    }
}
