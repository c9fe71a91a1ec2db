/*
 * Groups several small actions that reach beyond the scene: opening and closing gui windows,
 * pointing the map at a scene, moving an object to a named layer, opening the energy store at an
 * item, setting tutorial mode and telling the hint service a puzzle is done. Each reads its
 * attribute strings in initialize and does its lookup only when activated, so targets are resolved
 * against whatever guis, objects and profile exist at that time.
 */
using UnityEngine;

// Used to close Gui Windows via ActionList.
public class Action_CloseGuiWindow : GCAction
{
	private string gui = string.Empty;
	
	public Action_CloseGuiWindow ()
	{
	}
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.gui = node.getAttribute("gui");
	}
	
	/// <summary>
	/// A missing gui, or a gui that is not a GuiWindow, is only logged, so a bad "gui" name does
	/// not stop the remaining actions in an ActionList.
	/// </summary>
	public override void activate ()
	{
		Gui target = GuiManager.current.getGui(this.gui);
		
		if(target != null)
		{
			if(target is GuiWindow)
			{
				((GuiWindow)target).Close();
			}
			else
			{
				Debug.Log ("target gui '" + this.gui + "' does not implement the GuiWindow interface.");
			}
		}
		else
		{
			Debug.Log ("Can't find target gui '" + this.gui + "'.");
		}
	}
}

// Used to open Gui Windows via ActionList.
public class Action_OpenGuiWindow : GCAction
{
	private string gui = string.Empty;
	
	public Action_OpenGuiWindow ()
	{
	}
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.gui = node.getAttribute("gui");
	}
	
	public override void activate ()
	{
		// Same lookup and logging as the close action; only the final Open call differs.
		Gui target = GuiManager.current.getGui(this.gui);
		
		if(target != null)
		{
			if(target is GuiWindow)
			{
				((GuiWindow)target).Open();
			}
			else
			{
				Debug.Log ("target gui '" + this.gui + "' does not implement the GuiWindow interface.");
			}
		}
		else
		{
			Debug.Log ("Can't find target gui '" + this.gui + "'.");
		}
	}
}


public class Action_SetMapLocation : GCAction
{
	string sceneID;
	public Action_SetMapLocation ()
	{
	}
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.sceneID = node.getAttribute("sceneID");
	}
	
	public override void activate ()
	{
		// The cast lets a null lookup through, so the null check skips opening when no "map" gui
		// exists; a gui of another type throws at the cast instead.
		Gui_MapScreen map = (Gui_MapScreen)GuiManager.current.getGui("map");
		if(map != null)
		{
			map.OpenToScene(sceneID);
		}
	}
}

public class Action_ChangeLayer : GCAction
{
	string newLayer;
	string target;
	
	public Action_ChangeLayer ()
	{
	}
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.newLayer = node.getAttribute("layer");
		this.target = node.getAttribute("target");
	}
	
	public override void activate()
	{
		// GameObject.Find matches active objects by name, and nothing happens when no such object
		// is found.
		GameObject targetObject = GameObject.Find(target);
		
		if(targetObject != null)
		{
			GCTools.MoveToLayer(targetObject.transform, LayerMask.NameToLayer(this.newLayer));
		}
	}
}

public class Action_OpenEnergyStoreToItem : GCAction
{
	
	string itemID;
	
	public Action_OpenEnergyStoreToItem ()
	{
		
	}
	
	public override void initialize(Scene scene, GCXmlNode node)
    {
		base.initialize(scene, node);

        this.itemID = node.getAttribute("item");
    }

    public override void activate()
    {
        // The cast throws InvalidCastException if "energy_menu" is not a Gui_ShopWindow.
        Gui_ShopWindow store = (Gui_ShopWindow)GuiManager.current.getGui("energy_menu");
		
		store.openToItem(this.itemID);
    }
}

public class Action_SetTutorialMode : GCAction
{
	private bool value = false;
	
	public Action_SetTutorialMode ()
	{
	}
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.value = GCTools.stringToBool(node.getAttribute("value", "false"));
	}
	
	public override void activate ()
	{
		// Writes to the profile current at activation time, not at initialize; a missing "value"
		// attribute parses from "false".
		myProfileManager.currentProfile.TutorialMode = this.value;
	}
}

// Current use divorces the skip bar from the available objective
public class Action_HideSkipBar : GCAction
{
	/// <summary>
	/// Resolved by the field initializer when the action is constructed, before initialize runs.
	/// </summary>
	private Service_Hint hints = Service.get<Service_Hint>();
	
	public Action_HideSkipBar ()
	{
	}
	
	public override void activate ()
	{
		base.activate ();
		this.hints.PuzzleCompleted();
	}
}
