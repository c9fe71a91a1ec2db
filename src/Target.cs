/*
 * A clickable scene target that fires activate when a press and its release both land inside its
 * bounds, with no drag in between. Each frame its conditional set decides whether it is valid; it
 * hides while invalid, during a conversation, or when a subscene other than its parent is open.
 * Tooltips combine the localized prefix with the localized tooltip, unless the prefix is "none".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Target : Activator
{
    #region Fields
    private   string          tooltipPrefix;
    protected bool            isPressed;
    protected ConditionalSet  conditionals = new ConditionalSet();
    protected bool            valid        = true;
    #endregion Fields
    #region Init
    /// <summary>
    /// The tooltip prefix defaults to "ui_tooltip_go"; without a texture attribute the alpha is 0,
    /// so the target acts as an invisible hot spot.
    /// </summary>
    public override void initFromXmlNode(GCXmlNode node)
    {
        isClickable = true;
        base.initFromXmlNode(node);
        tooltipPrefix = node.getAttribute("tooltip_prefix", "ui_tooltip_go");
        cursorID = node.getAttribute("cursor");
        ignoreMouseWhenInvisible = false;
        conditionals.init(node);
        if ( string.IsNullOrEmpty(node.getAttribute("texture")) )
            setAlpha(0);
        else
            setAlpha(1);
    }
    #endregion Init
    /// <summary>
    /// Visibility starts from ActiveEnabled, and each later check can only turn it off; the debug
    /// click box follows validity.
    /// </summary>
    public override void localUpdate(float deltaTime)
    {
        base.localUpdate(deltaTime);
        valid              = conditionals.check(); 
        debugClickbox      = valid;
        base.enabled       = visible = ActiveEnabled;
        
        if ( visible && Service.get<Service_Conversation>().IsConversationActive )
        {
            visible = false;
        }
        if ( visible && scene.currentSubScene != null && parent != scene.currentSubScene )
        {
            visible = false;
        }
        if ( !valid ) 
            visible = false;
    }

    /// <summary>
    /// A press counts only when the base class accepts the mouse down.
    /// </summary>
    public override bool mouseDown(Point2D mouseLoc)
    {
        if ( base.mouseDown(mouseLoc) )
        {
            return onPress(mouseLoc);
        }
        return false;
    }
    
    /// <summary>
    /// Called when a mouse has pressed down on the target.
    /// </summary>
    /// <param name="mouseLoc"></param>
    /// <returns></returns>
    public virtual bool onPress(Point2D mouseLoc)
    {
        isPressed = true;
        return true;
    }
    public override void mouseUp(Point2D mouseLoc)
    {
        onRelease( mouseLoc );
    }
    
    /// <summary>
    /// Called when a mouse has released the target.
    /// </summary>
    /// <param name="mouseLoc"></param>
    public virtual void onRelease(Point2D mouseLoc)
    {
        if ( isPressed )
        {
            isPressed = false;
            if ( isPointWithinBounds(mouseLoc) )
            {
                Game.current.ShowToolTip(false);
                activate();
            }
        }
    }
    
    /// <summary>
    /// Any drag cancels the pending press, so a release after it does not activate.
    /// </summary>
    public override void mouseDrag(Vector2 delta)
    {
        base.mouseDrag(delta);
        isPressed = false;
    }

    /// <summary>
    /// With the default prefix the result is Localize("ui_tooltip_go") + " " + Localize(tooltip);
    /// it is empty when the target is invalid, the tooltip is empty, or the mouse is outside.
    /// </summary>
    public override string getToolTip(Point2D mouseLocation)
    {
        if ( valid && !string.IsNullOrEmpty(tooltip) && isPointWithinBounds(mouseLocation) )
        {
            string localizedTooltip = string.Empty;
            if ( tooltipPrefix == "none" ) localizedTooltip = Localization.Localize(tooltip);
            else localizedTooltip = Localization.Localize(tooltipPrefix) + " " + Localization.Localize(tooltip);
            return localizedTooltip;
        }
        return string.Empty;
    }

    /// <summary>
    /// Alpah doesn't serializable, lets fix that.
    /// </summary>
    /// <returns>the save data list</returns>
    protected override List<string> getSaveDataProperties ()
    {
        // Dropping "alpha" keeps the alpha set from the texture attribute out of the saved
        // properties.
        List<string> saveData = base.getSaveDataProperties ();
        if(saveData.Contains("alpha"))
            saveData.Remove("alpha");
        return saveData;
    }
}
