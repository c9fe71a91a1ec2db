/*
 * Reads a help box description from attributes at initialize. On activation it resolves an
 * optional scene widget and an optional gui object to anchor the box, then queues the box on the
 * help box service. Text, size, arrow and flag settings pass through unchanged; only the targets
 * are looked up at activation. If a plain gui name or a dotted gui path cannot be resolved,
 * activation returns without queuing anything.
 */
using System;
using UnityEngine;

/**
 * Use this action to initialize a line of text/help box.
 */ 
public class Action_HelpBox : GCAction
{
	private string text;
    private Point2D location;
    private Point2D size;
	
    private bool modal;
    private bool exclusive;

    private string targetWidget;
    private string targetGui;
    private string targetItem;
	
	private Alignment side;
    private string script;
    public float arrowAngle;
    public float arrowRange;
    public bool arrowVisible;
    public Point2D arrowOffset = new Point2D(0f, 0f);
	
	private bool positionToScreen;

    private Service_HelpBox helpSvc = Service.get<Service_HelpBox>();

    public Action_HelpBox()
    {
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
		
		// Location defaults to 0,0 and size to 320,320 when the attributes are absent.
		this.location = new Point2D(node.getAttribute("location", "0,0"));
		this.size = new Point2D(node.getAttribute("size", "320,320"));
		this.targetWidget = node.getAttribute("widget");
		this.targetGui = node.getAttribute("gui");
		this.targetItem = node.getAttribute("item");
		this.text = node.getAttribute("text");
        this.script = node.getAttribute("script");
		
		this.modal = GCTools.stringToBool(node.getAttribute("modal"), false);
        this.exclusive = GCTools.stringToBool(node.getAttribute("exclusive"), false);

        this.arrowOffset = GCTools.csvToPoint(node.getAttribute("arrow_offset", "0,0"));
        this.arrowAngle = GCTools.stringToFloat(node.getAttribute("arrow_angle"), 0f);
        this.arrowRange = GCTools.stringToFloat(node.getAttribute("arrow_radius"), 0f);
        this.arrowVisible = GCTools.stringToBool(node.getAttribute("arrow_visible"), false);
		this.positionToScreen = GCTools.stringToBool(node.getAttribute("positionToScreen"), false);
    }

    public override void activate()
    {
        base.activate();

        Widget widget = null;
        GameObject gui = null;
		
        if (!string.IsNullOrEmpty(this.targetWidget))
        {
            // The widget is looked up in the game's current scene, not in the scene stored at
            // initialize.
            widget = Game.current.currentScene.getChild(this.targetWidget);
        }
		
		if (!string.IsNullOrEmpty(this.targetGui))
		{
			// Form "getitem:window.item": the window name runs up to the first dot and the item
			// name follows the last dot, so "getitem:a.b.c" asks window a for item c.
			if (this.targetGui.Contains("getitem:"))
			{
				string itemPath = this.targetGui.Replace("getitem:", string.Empty);
				
				ItemWindow itemWindow = GuiManager.current.getGui(itemPath.Substring(0, itemPath.IndexOf("."))) as ItemWindow;
				
				gui = itemWindow.GetItem(itemPath.Substring(itemPath.LastIndexOf(".")+1));
			}
			else if (this.targetGui.Contains("."))
			{
				// Dotted form "gui.child": the gui name runs to the first dot and the child name
				// follows the last dot, searched under the gui's transform; a missing parent
				// returns silently, and a missing child returns after a warning.
				Gui parent = GuiManager.current.getGui(this.targetGui.Substring(0, this.targetGui.IndexOf(".")));
				
				if(parent != null)
				{
					Transform child = GCTools.FindTransform(parent.transform, this.targetGui.Substring(this.targetGui.LastIndexOf(".") + 1));
					
					if (child == null)
					{
                        Debug.LogWarning("Couldn't find '" + this.targetGui.Substring(this.targetGui.LastIndexOf(".") + 1) + "' as child of '" + this.targetGui.Substring(0, this.targetGui.IndexOf(".")) + "'.");
						return;
					}
					
					gui = child.gameObject;
				}
				else
				{
					return;
				}
			}
			else
			{
				// A plain name must match a gui directly; otherwise nothing is queued.
				Gui namedGui = GuiManager.current.getGui(this.targetGui);

                if (namedGui != null)
                {
                    gui = namedGui.gameObject;
                }
                else
                {
					return;
				}
			}
		}
		
        // Widget and gui may both be null, for example when neither attribute is set.
        this.helpSvc.queueHelpBox(new QueuedBox(this.text, this.modal, this.location, this.size, widget, gui, this.targetItem, this.script, this.arrowOffset, this.arrowAngle, this.arrowRange, this.arrowVisible, this.exclusive, this.positionToScreen));
    }
}
