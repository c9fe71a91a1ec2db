/*
 * Keeps a registry of every Gui that calls RegisterGui and looks guis up by id. It also handles
 * the dragged item, cutscene playback and a full-screen darkening sprite. The constructor
 * publishes itself through the static current field, so the manager built most recently is the one
 * other code reaches. The darkener, help box and gameplay gui all resolve through this registry,
 * so they exist only once those guis have registered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuiManager
{
	// the parent game
	public Game game = null;
	
	// a pointer to the singleton gameplay gui
	public Gui_Gameplay gameplayGui = null; 

	// the manager's copy of all gui objects in the game
	public List<Gui> allGuis = new List<Gui>();	
	
	// keeps track of the movies
	Gui_Cutscene cutsceneGui = null;
	
	public static GuiManager current = null;
	
	internal UISprite masterDarkener = null;

	private UnityEngine.Color _masterDarkness = new UnityEngine.Color(0, 0, 0, 0);
		
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();
	
	public Gui_HelpBox helpBox = null;
	
	// an event to tell us when the cutscene has ended
	public VoidEvent onMovieCompleted;
	
	
	// Constructors
	public GuiManager(Game parentGame)
	{
		current = this;
		game = parentGame;
		// At construction allGuis is still empty, so this lookup finds no darkener; the
		// masterDarkness setter retries it later.
		initMasterDarkness();
	}

	public void SkipMovie()
	{
		if(cutsceneGui != null && cutsceneGui.isPlayingMovie)
		{
			cutsceneGui.Skip ();
		}
	}

	public Gui_Dragger Dragger  {
		get { return Gui_Dragger.instance; }
	}

	public UnityEngine.Color masterDarkness 
	{
		get { return _masterDarkness; } 
		set 
		{
			_masterDarkness = value; 
			if (masterDarkener != null)
			{
				masterDarkener.color = value;
				// The sprite is active only while alpha is above zero, so a color with alpha 0
				// hides it completely.
				NGUITools.SetActive(masterDarkener.gameObject, value.a > 0);
			}
			else
			{
				// Without a darkener the color is only stored here; the retried lookup lets a
				// later set reach the sprite.
				initMasterDarkness();
			}
		}

	}

	private void initMasterDarkness()
	{
		if (GUIController.instance != null)
		{
			Gui darkener_gui = getGui("full_screen_darkener");
			if (darkener_gui != null)
			{
				masterDarkener = darkener_gui.GetComponent<UISprite>();
			}
		}
	}

	// Item Pickup and drop
	//--------------------------------------------------------
	public InventoryItem getItemInHand()
	{
		if (Dragger != null && Dragger.Item != null)
		{			
			return Dragger.Item;
		}
		return null;
	}
	
	
	//--------------------------------------------------------
	public Gui getGui(string id)
    {
        return getGuiSafe(id, true);
    } 
	
    public Gui getGuiSafe(string id, bool logWarning)
	{	
		// A linear scan returns the first registered gui whose id matches, skipping null entries;
		// a miss returns null.
		foreach(Gui current_gui in allGuis)
		{
			if (current_gui != null && current_gui.id == id) return current_gui;
		}
		
		if (logWarning)
		{
            Debug.Log("Unable to find gui '" + id + "'");
        }
		return null;
	}
	
	public bool hasGui(string id)
	{
		foreach(Gui current_gui in allGuis)
		{
			if (current_gui != null && current_gui.id == id) return true;
		}
		return false;
	}

	//--------------------------------------------------------
	
	// Movies
	//--------------------------------------------------------	
	internal void showMovie(string movieID)
	{
		cutsceneGui = (Gui_Cutscene)getGui("cutscene");
		cutsceneGui.initCutscene(movieID);
		cutsceneGui.onMovieCompleted += movieCompleted;
		cutsceneGui.play ();
	}

	private void movieCompleted()
	{
		if (onMovieCompleted != null) onMovieCompleted();
		cutsceneGui = null;
	}
	
	// Item usage
	//--------------------------------------------------------
	internal void notifyItemUsed(bool success)
	{
		// For items other than UTILIZE, success notifies the help box, unhides the item's
		// inventory-bar icon and empties the dragger, while failure drops the item. UTILIZE items
		// are dropped only on failure and otherwise stay in the dragger.
		if (Dragger != null && Dragger.Item != null)
		{
			if (Dragger.Item.usage != ItemUsage.UTILIZE)
			{
				if (success)
				{
					helpBox.onItemUsed ();
					// unhide the icon in the inventory bar after it's been 
					// dropped into the scene
					GameObject itemInBar = (current.getGui("inventory") as Gui_InventoryBar).GetItem(Dragger.Item.name);
					if (itemInBar != null)
					{
						Gui_InventoryBarItemTemplate template = itemInBar.GetComponent<Gui_InventoryBarItemTemplate>();
						if (template != null)
						{
							template.HidingObject = false;
						}
					}
					Dragger.empty();
				}
				else
				{
					Dragger.drop();
				}
			}
			else if (success == false)
			{
				Dragger.drop();
			}
		}		
	}	
	//-----------------------------------
	
	// drop the gui object if the mouse button is released
	public void emptyDragger()
	{		
		if (Dragger != null)
		{
			Dragger.empty();
		}
	}
	
	// GUI manager functionality
	//-----------------------------------
	public void RegisterGui(Gui newGui)
	{
		// A gui registered twice is added once. The last help box and gameplay gui registered are
		// the ones kept, and the gameplay gui also makes the main object NGUI's fallThrough target
		// for input nothing else handles.
		if (!allGuis.Contains(newGui))
		{
			allGuis.Add(newGui);
			
			//HACK
			if (newGui is Gui_HelpBox) helpBox = newGui as Gui_HelpBox;
			if (newGui is Gui_Gameplay)
			{
				gameplayGui = newGui as Gui_Gameplay;
				UICamera.fallThrough = Main.instance.gameObject;
			}
		}
	}
}
