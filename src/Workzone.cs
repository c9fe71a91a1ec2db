/*
 * dropItem tries each context in turn against the dragged item's name. The first match handles the
 * use and, if single use, is removed; with no match the dragger's drop is called and the local and
 * global fail scripts run. Releasing the press while an item is being dragged only clears the
 * press and hides the tooltip, and a successful activation also shows the main inventory bar.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A target that accepts dragged inventory items and activates the matching workzone context.
/// </summary>
public class Workzone : Target
{
    private string failScript;
    private string globalFailScript;
    private List<workzone_context> workzone_contexts = new List<workzone_context>();

    public Workzone() : base() { }

    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);

        foreach (GCXmlNode childNode in node.getChildren("workzone_context"))
        {
            workzone_contexts.Add(new workzone_context(childNode));
        }

        failScript = node.getAttribute("fail_script");
        // The global fail script falls back to item_use_fail when the attribute is missing.
        globalFailScript = node.getAttribute("global_fail_script", "item_use_fail");
    }

    public override bool dropItem(Point2D location, InventoryItem item)
    {
        if (validateActivation())
        {
            // Loops over a copy so a single-use context can be removed from the real list inside
            // the loop.
            foreach (workzone_context context in new List<workzone_context>(workzone_contexts))
            {
                if (context.activate(item.name))
                {
                    if (context.singleUse)
                        workzone_contexts.Remove(context);
                    return true;
                }
            }

            GuiManager.current.Dragger.drop();

            if (!string.IsNullOrEmpty(failScript))
            {
                Service.get<Service_Scripting>().runScript(failScript);
            }
            if (!string.IsNullOrEmpty(globalFailScript))
            {
                Service.get<Service_GlobalScripting>().runScript(globalFailScript);
            }
        }

        // False both when no context matched and when validateActivation rejected the drop, in
        // which case nothing else happens.
        return false;
    }

    public override void onRelease(Point2D mouseLoc)
    {
        if (isPressed)
        {
            if (Gui_Dragger.instance.Item != null)
            {
                // The base release handler is not called in this case; only the press state and
                // the tooltip are reset.
                isPressed = false;
                
                Game.current.ShowToolTip(false);
            }
            else
                base.onRelease(mouseLoc);
        }
    }
    
    protected override bool activate()
    {
        if(base.activate())
        {
            Gui_InventoryBar.Instance.ShowMainBar();
            return true;
        }
        return false;
    }

	/// <summary>
	/// The workzone context containing all the information required to be bound to an Item ID.
	/// </summary>
	private class workzone_context
	{
		public string itemID;
		public bool shouldDropItem;
		public string script;
		public bool singleUse;
		public string useSoundID;
		public ConditionalSet conditional = new ConditionalSet();

		private Service_Scripting scripting = Service.get<Service_Scripting>();

		public workzone_context(GCXmlNode node)
		{
			itemID = node.getAttribute("item");
			shouldDropItem = GCTools.stringToBool(node.getAttribute("should_drop"), false);
			script = node.getAttribute("script");
			// Contexts are single use unless single_use is false; should_drop defaults to false
			// and sound to ui_use_item.
			singleUse = GCTools.stringToBool(node.getAttribute("single_use", "true"));
			useSoundID = node.getAttribute("sound", "ui_use_item");
			conditional.Add(node.getAttribute("conditional", string.Empty));
		}
		
		public bool activate(string item)
		{
			// A context matches only when its conditions pass and the item name equals itemID
			// exactly.
			if(conditional.check() &&  item == itemID)
			{
				// With shouldDropItem the item leaves the inventory and the dragger is emptied;
				// the dragger's drop is called in either case.
				if(shouldDropItem)
				{
					myProfileManager.currentProfile.inventory.drop(item);
					Game.current.guiManager.emptyDragger();
				}
				Game.current.guiManager.Dragger.drop();

				Service_Sound.play(SoundsManager.requestAudioClip(useSoundID), SoundType.EFFECT);
				if (script != string.Empty) scripting.runScript(script);
				myProfileManager.currentProfile.saveSceneStateToMemory( ref Game.current.currentScene );
                
                Analytics.ItemUsedEvent(myProfileManager.currentProfile.getItem(item), "workzone");

				return true;
			}
            
            
            return false;
		}
	}
}
