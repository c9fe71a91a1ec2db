/*
 * Drives a bottom bar that shows either the current profile's inventory items or friends, and
 * keeps a widget list in step with the profile's inventory. LocalStart subscribes to inventory
 * events and pre-fills widgets for items already owned. Each later event goes through
 * AddItemToInventoryBar, which adds, swaps or removes an item's widget depending on its status.
 * Widgets live in inventoryBar, a UIInventoryPanel that scrolls them into view. localUpdate runs a
 * delayed hide, fades or reveals the pendulum graphic, and mirrors the hint service's fill and
 * readiness onto the hint button.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gui_InventoryBar : Gui
{
	/// <summary>
	/// Static, so every instance shares it. It starts as INVENTORY and records whichever tab
	/// SetToFriendsTab or SetToInventoryTab set last.
	/// </summary>
	private static DisplayState displayState = DisplayState.INVENTORY;
	
	public enum DisplayState
	{
		FRIENDS,
		INVENTORY,
	};

	public static DisplayState GetCurrentDisplayState { get { return Gui_InventoryBar.displayState; } }
	
	/// <summary>
	/// Set by HidePendulum and ShowPendulum; localUpdate reads it every frame to choose the
	/// pendulum's alpha.
	/// </summary>
	bool pendulumHidden = false;

	/// <summary>
	/// Assigned only in LocalStart when a profile exists; otherwise it stays null.
	/// </summary>
	public static Gui_InventoryBar Instance = null;
	
	bool isHidden = false;
	public GameObject MainBar;
	public UICheckbox ToggleButton;
	public GameObject ButtonCluster;
	public UISprite pendulumGraphic;
	private InventoryItem m_pendulum = null;
	private InventoryItem m_questHints = null;
	public UIInventoryPanel inventoryBar;
	public UIInventoryPanel friendBar;
	
	public UILabel ItemLabel;
	public UIButton episodehintButton;
	public UILabel episodehintLabel;
	public UIButton exitMemoryButton;
	public UIButton mapButton;

	public GameObject itemTemplate;
	public GameObject blueprintTemplate;
	public GameObject friendTemplate;
	
	public UISprite hintFill;
	public GameObject hintEffect;
	
	/// <summary>
	/// Only ever increases, and becomes the numeric prefix of each spawned widget's name.
	/// </summary>
	private int m_itemsSpawned = 0;
	/// <summary>
	/// Holds widgets from both the item template and the blueprint template; lookups match on the
	/// attached InventoryItem's name.
	/// </summary>
	private List<GameObject> inventoryItems = new List<GameObject>();
	private List<GameObject> friendItems = new List<GameObject>();
	
	private float m_hideSpeed = 0.5f;
	
	/// <summary>
	/// Lazily fetched from the profile; if the lookup yields null, it is retried on every access.
	/// </summary>
	public InventoryItem thePendulum
	{
		get
		{
			if (m_pendulum == null)
				m_pendulum = myProfileManager.currentProfile.getItem("obj_pendulum");
			return m_pendulum;
		}
		set{ m_pendulum = value; }
	}

	public InventoryItem questHints
	{
		get
		{
			if (m_questHints == null)
				m_questHints = myProfileManager.currentProfile.getItem("obj_quest_hint");
			return m_questHints;
		}
	}

	public override void LocalStart ()
	{
		base.LocalStart ();
		
		// Without a profile, no event is subscribed, Instance stays null and the bar is never
		// placed.
		if(myProfileManager.currentProfile != null) {
			Inventory inv = myProfileManager.currentProfile.inventory;
			// All three "new items" events share one handler, which re-runs AddItemToInventoryBar
			// for each item, so a status change replaces the matching widget.
			inv.onNewItemsToFind += newItemsInHand;
			inv.onNewItemsFound += newItemsInHand;
			inv.onNewItemsInHand += newItemsInHand;
			
			// A lost item goes through the same routine, and its status decides whether its widget
			// is destroyed.
			inv.onItemLost += itemDropped;
			
			preSetupItemLocations(inv.items);
			
			preSetupFriendLocations(myProfileManager.currentProfile.neighbours);
			
			thePendulum = myProfileManager.currentProfile.getItem("obj_pendulum");
			// Shows the pendulum slot for any status other than NOT_YET_FOUND; localUpdate can
			// also activate it later once the pendulum is IN_HAND.
			NGUITools.SetActive(pendulumGraphic.transform.parent.gameObject, thePendulum.Status != ItemStatus.NOT_YET_FOUND);
			
			Instance = this;
			// Places MainBar according to the checkbox's starting state.
			ToggleMainBar();
		}
	}
	
	Gui_MapScreen mapScreen;
	Gui_Collections collectionScreen;
	Gui_ShopWindow storeScreen;
	Gui_StorageWindow storageScreen;
	
	/// <summary>
	/// Each screen is looked up once and cached. The click opens it when its object is inactive and
	/// closes it otherwise; the map, collections and storage handlers below follow the same
	/// pattern.
	/// </summary>
	private void store_onMouseClick()
	{
		if (storeScreen == null)
		{
			storeScreen = (Gui_ShopWindow)GuiManager.current.getGui("shop");
		}
		
		if (storeScreen != null)
		{
			if (!NGUITools.GetActive(storeScreen.gameObject))
			{
				storeScreen.openMenu();
			}
			else
			{
				storeScreen.closeMenu();
			}
		}
	}
	
	private void map_onMouseClick()
	{
		if (mapScreen == null)
		{
			mapScreen = (Gui_MapScreen)GuiManager.current.getGui("map");
		}
		
		// The map toggles only while it reports CanOpen; otherwise the click is ignored.
		if (mapScreen != null && mapScreen.CanOpen)
		{
			if (NGUITools.GetActive(mapScreen.gameObject))
			{
				mapScreen.closeMap();
			}
			else
			{
				mapScreen.OpenMap();
			}
		}
	}
	
	private void collections_onMouseClick()
	{
		if (collectionScreen == null)
		{
			collectionScreen = (Gui_Collections)GuiManager.current.getGui("collections_window");
		}
		
		if (collectionScreen != null)
		{
			if (!NGUITools.GetActive(collectionScreen.gameObject))
			{
				collectionScreen.openMenu();
			}
			else
			{
				collectionScreen.closeMenu();
			}
		}
	}
	
	private void storage_onMouseClick()
	{
		if (storageScreen == null)
		{
			storageScreen = (Gui_StorageWindow)GuiManager.current.getGui("storage");
		}
		
		if (storageScreen != null)
		{
			if (!NGUITools.GetActive(storageScreen.gameObject))
			{
				storageScreen.Open();
			}
			else
			{
				storageScreen.Close();
			}
		}
	}

	private void exitMemory_onMouseClick()
	{
		WindowQueue.Instance.Enqueue(GuiManager.current.getGui("exit_memory_window") as GuiWindow);
	}

	/// <summary>
	/// Fetched once when the component is constructed, and shared by the hint button handler and
	/// localUpdate.
	/// </summary>
	Service_Hint m_hintService = Service.get<Service_Hint>();
	private void episodehintbutton_onMouseClick()
	{
		// A hint is spent only when the service reports it full; otherwise the click does nothing.
		if (m_hintService.isHintFull)
		{
			m_hintService.UseQuestHint();
		}
	}
	
	private void pendulum_onMousePress()
	{
		// Hands the pendulum to the dragger and fades the slot graphic to 0 over 0.2 s; release
		// fades it back to 1.
		Gui_Dragger.instance.pickup(thePendulum);

		TweenAlpha.Begin(this.pendulumGraphic.gameObject, 0.2f, 0f);
		
		if(Main.instance != null) {
			Main.instance.OnPressDelegate(this.gameObject, true);
		}
	}

	private void pendulum_onMouseRelease()
	{
		
		if(Main.instance != null) {
			Main.instance.OnPressDelegate(this.gameObject, false);
		}
		TweenAlpha.Begin(this.pendulumGraphic.gameObject, 0.2f, 1f);
	}
	
	private void addFriendsButton_onMouseClick()
	{
		if (FaceBookWrapper.IsLoggedIn)
		{
			NeighbourItem.SelectedFriend = null;
			FaceBookWrapper.InviteFriends("friendbar");
		}
		else
		{
			// Removing before adding keeps a single subscription however many times the button is
			// clicked.
			Gui_UpsellFacebook.instance.onUpsellComplete -= upsellComplete;
			Gui_UpsellFacebook.instance.onUpsellComplete += upsellComplete;
			Gui_UpsellFacebook.instance.Open();
		}
	}
	
	private void upsellComplete()
	{
		// Retries the invite only after a successful login, so a declined upsell does not reopen
		// itself.
		if(FaceBookWrapper.IsLoggedIn) {
			addFriendsButton_onMouseClick();
		}
	}
	
	/// <summary>
	/// Only REGULAR items other than the pendulum get widgets. An existing widget is kept, removed
	/// or swapped according to the item's status. Otherwise IN_HAND spawns an item widget, and any
	/// status except NO_LONGER_NEEDED or NOT_YET_FOUND spawns a blueprint widget. With reposition
	/// false the caller must call inventoryBar.Reposition itself.
	/// </summary>
	public void AddItemToInventoryBar(InventoryItem item, bool reposition)
	{
		if(itemTemplate == null)
		{ return; }

		if (item == null)
		{ return; }

		if (item.ItemType != ItemType.REGULAR) 
		{ return; }

		if (item.name == "obj_pendulum")
		{ return; }

		// inventoryItems is modified inside this foreach, but every removal is followed by return
		// or break, so enumeration never continues after a change.
		foreach(GameObject widget in inventoryItems)
		{
			Gui_InventoryBarItemTemplate template = widget.GetComponent<Gui_InventoryBarItemTemplate>();

			if (template != null)
			{
				if (template.InventoryItem.name == item.name)
				{
					// An item widget is kept for any status except the two removal statuses;
					// returning early prevents a duplicate widget.
					if (item.Status == ItemStatus.NO_LONGER_NEEDED || item.Status == ItemStatus.NOT_YET_FOUND)
					{
						inventoryItems.Remove(widget);
						NGUITools.Destroy(widget);
						if (reposition)
						{
							inventoryBar.Reposition();
						}
					}
					return;
				}
			}
			else // In the case it is a blueprint
			{
				Gui_InventoryBarBlueprintTemplate blueprintItem = widget.GetComponent<Gui_InventoryBarBlueprintTemplate>();

				if (blueprintItem != null)
				{
					if (blueprintItem.InventoryItem.name == item.name)
					{
						// A blueprint is already the right widget for an item still TO_BE_FOUND.
						if (item.Status == ItemStatus.TO_BE_FOUND)
						{
							return;
						}
						else
						{
							inventoryItems.Remove(widget);
							NGUITools.Destroy(widget);
							if (item.Status == ItemStatus.NO_LONGER_NEEDED || item.Status == ItemStatus.NOT_YET_FOUND)
							{
								if (reposition)
								{
									inventoryBar.Reposition();
								}
								return;
							}
							// Leaves the loop to create the replacement below; for example, a
							// blueprint whose item becomes IN_HAND is swapped for an item widget.
							break;
						}
					}
				}
			}
		}

		if (item.Status == ItemStatus.NO_LONGER_NEEDED || item.Status == ItemStatus.NOT_YET_FOUND)
		{ return; }

		GameObject newGui = item.Status == ItemStatus.IN_HAND ? inventoryBar.AddItem(itemTemplate) : inventoryBar.AddItem(blueprintTemplate);

		if( newGui != null )
		{
			m_itemsSpawned++;
			// For example, the 7th spawn of an item named obj_key is named 00007_obj_key, and
			// Initialize then prefixes A or B. Padding keeps string order equal to spawn order up
			// to 99999.
			newGui.name = m_itemsSpawned.ToString().PadLeft(5, '0') + "_" + item.name;
			if (item.Status == ItemStatus.IN_HAND)
			{
				newGui.GetComponent<Gui_InventoryBarItemTemplate>().Initialize( this, item );
			}
			else
			{
				newGui.GetComponent<Gui_InventoryBarBlueprintTemplate>().Initialize( this, item );
			}
			inventoryItems.Add(newGui);
		}
		else
		{
			Debug.Log("newGui is null!!");
		}

		if (reposition)
		{
			inventoryBar.Reposition();
			if (newGui != null)
			{
				// Negating the widget's x gives a panel offset that brings it toward the left
				// edge; for example, x = 400 becomes -400, which ScrollItemsToLocation clamps to
				// maxScrollDistance.
				Vector3 position = newGui.transform.localPosition;
				position.x *= -1;
				inventoryBar.ScrollItemsToLocation(position);
			}
		}
	}
	
	/// <summary>
	/// Friends are deduplicated by ID only; nothing here ever removes a friend widget.
	/// </summary>
	public void AddFriendToBar(NeighbourItem item, bool reposition)
	{
		if(friendTemplate == null)
		{ return; }
		
		foreach(GameObject widget in friendItems)
		{
			Gui_FriendBarItemTemplate template = widget.GetComponent<Gui_FriendBarItemTemplate>();
			
			if(template != null)
			{
				if(template.NeighbourItem.ID == item.ID)
				{
					return;
				}
			}
		}

		GameObject newGui = friendBar.AddItem(friendTemplate);
		
		if( newGui != null )
		{
			newGui.GetComponent<Gui_FriendBarItemTemplate>().Initialize( this, item );
			friendItems.Add(newGui);
		}
		else
		{
			Debug.Log("newGui is null!!");
		}
		
		if(reposition)
		{
			friendBar.Reposition();
		}
	}
	
	//
	// pre setup the list positions so that we're not broken on the first reposition()!!!
	//
	private void preSetupItemLocations(List<InventoryItem> list)
	{
		foreach(InventoryItem item in list)
		{
			AddItemToInventoryBar(item, false);
		}
		
		// A single layout pass after every widget is added without repositioning.
		inventoryBar.Reposition();
	}
	
	private void preSetupFriendLocations(Dictionary<string, NeighbourItem> list)
	{
	}

	public void SetItemText(string text)
	{
		ItemLabel.text = text;
	}

	public void BlankItemText()
	{
		ItemLabel.text = string.Empty;
	}

	/// <summary>
	/// Shows the friend panel's parent and hides the inventory panel's parent, the label, the hint
	/// button and the exit button, leaving only the map button. SetToInventoryTab is the exact
	/// mirror. Each reference is null-checked, so missing widgets are skipped.
	/// </summary>
	public void SetToFriendsTab()
	{
		NGUITools.SetActive(this.gameObject, true);
		
		if (this.ItemLabel != null)
		{
			NGUITools.SetActive(this.ItemLabel.gameObject, false);
		}

		if (this.inventoryBar != null)
		{
			NGUITools.SetActive(this.inventoryBar.transform.parent.gameObject, false);
		}

		if (this.friendBar != null)
		{
			NGUITools.SetActive(this.friendBar.transform.parent.gameObject, true);
		}
		
		if (this.episodehintButton != null)
		{
			NGUITools.SetActive(this.episodehintButton.gameObject, false);
		}
		
		displayState = DisplayState.FRIENDS;

		if (this.exitMemoryButton != null)
		{
			NGUITools.SetActive(this.exitMemoryButton.gameObject, false);
		}

		if (this.mapButton != null)
		{
			NGUITools.SetActive(this.mapButton.gameObject, true);
		}
	}
	
	public void SetToInventoryTab()
	{
		NGUITools.SetActive(this.gameObject, true);
		
		if (this.ItemLabel != null)
		{
			NGUITools.SetActive(this.ItemLabel.gameObject, true);
		}
		
		if (this.inventoryBar != null)
		{
			NGUITools.SetActive(this.inventoryBar.transform.parent.gameObject, true);
		}
		
		if(this.friendBar != null)
		{
			NGUITools.SetActive(this.friendBar.transform.parent.gameObject, false);
		}
		
		if (this.episodehintButton != null)
		{
			NGUITools.SetActive(this.episodehintButton.gameObject, true);
		}
		
		displayState = DisplayState.INVENTORY;
		
		if (this.exitMemoryButton != null)
		{
			NGUITools.SetActive(this.exitMemoryButton.gameObject, true);
		}

		if (this.mapButton != null)
		{
			NGUITools.SetActive(this.mapButton.gameObject, false);
		}
	}

	private void newItemsInHand(List<InventoryItem> list)
	{
		// The bar is raised first, and then each item repositions and scrolls the panel on its
		// own.
		ShowMainBar();
		
		foreach(InventoryItem item in list) {
			AddItemToInventoryBar(item, true);
		}
	}
	
	private void itemDropped(InventoryItem item)
	{
		AddItemToInventoryBar(item, true);
	}
	

	public void UpdateNeighbours()
	{
		preSetupFriendLocations(myProfileManager.currentProfile.neighbours);
	}

	/// <summary>
	/// Returns the first widget whose item or blueprint has the given name, or null if none
	/// matches.
	/// </summary>
	public GameObject GetItem(string itemId)
	{
		foreach (GameObject widget in this.inventoryItems)
		{
			Gui_InventoryBarItemTemplate item = widget.GetComponent<Gui_InventoryBarItemTemplate>();
			if (item != null)
			{
				if (item.InventoryItem.name == itemId)
				{
					return widget;
				}
			}

			Gui_InventoryBarBlueprintTemplate blueprint = widget.GetComponent<Gui_InventoryBarBlueprintTemplate>();
			if (blueprint != null)
			{
				if (blueprint.InventoryItem.name == itemId)
				{
					return widget;
				}
			}
		}

		return null;
	}

	public void ToggleMainBar()
	{
		// Unchecked tweens MainBar to y 0 and checked tweens it to y -118, both over 0.5 s; only
		// the checked branch clears the label.
		if (!ToggleButton.isChecked)
		{
			TweenPosition.Begin(MainBar, 0.5f, new Vector3(15.0f, 0.0f, 0.0f));
		}
		else
		{
			TweenPosition.Begin(MainBar, 0.5f, new Vector3(15.0f, -118.0f, 0.0f));
			
			BlankItemText();
		}
	}
	
	//prevent the inventory to be opened (useful for puzzles and such)
	public void setToggleLock(bool canToggle)
	{
		NGUITools.SetActive(ToggleButton.gameObject, canToggle);
	}

	/// <summary>
	/// Seconds left before localUpdate hides the bar; zero means no hide is pending. ShowMainBar
	/// resets it, cancelling a pending hide.
	/// </summary>
	private float m_hideDelay = 0;
	public void ShowMainBar()
	{
		//stay visible until the user toggles it on / off
		if (ToggleButton.isChecked)
		{
			ToggleButton.isChecked = false;
		}
		m_hideDelay = 0.0f;
	}

	private bool m_canToggle = true;

	public void HideButtonCluster(bool hide, float speed)
	{
	}

	/// <summary>
	/// A positive delay only starts the countdown, and a later call replaces any pending one. With
	/// zero or a negative delay, the bar is marked checked immediately.
	/// </summary>
	public void HideMainBar(float delay, float speed)
	{
		m_hideSpeed = speed;

		if(delay > 0.0f) {
			m_hideDelay = delay;
		}
		else if (!ToggleButton.isChecked)
		{
			ToggleButton.isChecked = true;
		}
	}
	
	

	protected override void localUpdate() {
		// Counts down before the scene check below, so a pending hide still fires in scenes that
		// skip the rest. For example, a 2 s delay at 60 fps expires after about 120 frames, is
		// clamped to 0, and then HideMainBar runs with no delay.
		if(m_hideDelay > 0.0f) {
			m_hideDelay -= Time.deltaTime;
			
			if(m_hideDelay <= 0.0f) {
				m_hideDelay = 0.0f;
				
				HideMainBar (0.0f, m_hideSpeed);
			}
		}

		// Scenes whose id contains this marker skip the base update and all pendulum and hint
		// handling.
		if(Game.current.currentScene != null
		   && Game.current.currentScene.id.Contains("rhog_")) {
			return;
		}

		base.localUpdate ();
	
		// The slot is activated only when the pendulum is IN_HAND and not hidden. Once active,
		// pendulumHidden changes only the alpha and never deactivates the slot.
		if (!NGUITools.GetActive(pendulumGraphic.transform.parent.gameObject))
		{
			if (thePendulum.Status == ItemStatus.IN_HAND && !pendulumHidden)
			{
				NGUITools.SetActive(pendulumGraphic.transform.parent.gameObject, true);
				pendulumGraphic.alpha = 1.0f;
			}
		}
		else if (pendulumHidden)
		{
			pendulumGraphic.alpha = 0.0f;
		}
		else
		{
			pendulumGraphic.alpha = 1.0f;
		}
		
		// The divisor adds 10 to fillDuration; for example, fill 45 with a duration of 90 gives
		// 0.45.
		hintFill.fillAmount = m_hintService.fill / (m_hintService.fillDuration + 10.0f);
		
		// The effect's active state acts as the previous value, so the ready sound plays and the
		// button changes only when readiness flips.
		if (NGUITools.GetActive(hintEffect))
		{
			if (!m_hintService.isHintFull)
			{
				NGUITools.SetActive(hintEffect, false);
				episodehintButton.isEnabled = false;
			}
		}
		else
		{
			if (m_hintService.isHintFull)
			{
				NGUITools.SetActive(hintEffect, true);
				Service_Sound.play("ui_hint_ready", SoundType.EFFECT);
				episodehintButton.isEnabled = true;
			}
		}
		
	}

	public void HidePendulum()
	{
		pendulumHidden = true;
	}

	public void ShowPendulum()
	{
		pendulumHidden = false;
	}
}
