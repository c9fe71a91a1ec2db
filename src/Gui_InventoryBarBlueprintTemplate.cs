/*
 * Shows one inventory-bar slot for an item not yet in hand, using the item's hidden sprite on a
 * randomly chosen background. Gui_InventoryBar creates the slot and calls Initialize. Update
 * enables the hint button only while the hint service reports full, and a click spends a hint
 * aimed at this item's objective. Highlight raises the slot, shows its label and listens to every
 * global press until Deselect unsubscribes.
 */
using UnityEngine;

public class Gui_InventoryBarBlueprintTemplate : MonoBehaviour
{	
	public UISprite itemImage;
	public UISprite blueprintImage;
	public UIButton hintButton;
	public GameObject mainButton;
	
	protected InventoryItem inventoryItem;
	
	public Gui_InventoryBar parentbar;
	
	public InventoryItem InventoryItem
	{
		get{ return inventoryItem; }
	}

	public void Initialize(Gui_InventoryBar gib, InventoryItem item)
	{
		this.inventoryItem = item;
		parentbar = gib;
		
		Vector3 spriteSize = new Vector3(64, 64, 1);
		itemImage.spriteName = item.HiddenSprite;
		GCTools.ScaleSprite (itemImage, spriteSize, true);

		// The integer Random.Range excludes its max, so the suffix is 5 to 8; item slots use 0 to
		// 4.
		blueprintImage.spriteName = "invsq_" + (Random.Range(0, 4) + 5).ToString();
		spriteSize = blueprintImage.transform.localScale;
		GCTools.ScaleSprite (blueprintImage, spriteSize, true);
		
		// The B prefix goes in front of the numbered name already set by the bar.
		this.name = "B" + this.name;
	}

	Service_Hint m_hintService = Service.get<Service_Hint>();
	void button_onClick()
	{
		if (m_hintService.isHintFull)
		{
			// Set before UseQuestHint, so the call can read this item's objective.
			myProfileManager.currentProfile.objectives.nextHintForced = inventoryItem.objectiveName;
			m_hintService.UseQuestHint();
		}

		helpBox.onTargetClicked(this.gameObject);
	}
	
	Gui_HelpBox helpBox;
	void Update()
	{
		if (GuiManager.current == null)
		{
			return;
		}
		
		if (helpBox == null)
		{
			helpBox = GuiManager.current.getGui("help_box") as Gui_HelpBox;
		}
		
		// Changes the button only on a transition, rather than writing isEnabled every frame.
		if (hintButton.isEnabled)
		{
			if (!m_hintService.isHintFull)
			{
				hintButton.isEnabled = false;
			}
		}
		else
		{
			if (m_hintService.isHintFull)
			{
				hintButton.isEnabled = true;
			}
		}
	}
	
	bool m_highlighted = false;
	void Highlight()
	{
		if (!m_highlighted)
		{
			SetItemText();
			TweenPosition.Begin(this.mainButton, 0.2f, new Vector3(0, 35, 0));
			UIEventListener.Get(UICamera.genericEventHandler).onPress += this.DeselectListener;
			
			m_highlighted = true;
		}
		else
		{
			Deselect();
		}
	}

	void DeselectListener (GameObject objectPressedOn, bool pressed)
	{
		if (pressed)
		{
			// A press anywhere outside both this slot and its hint button deselects; a release
			// over the hint button also deselects.
			if (UICamera.lastHit.collider != mainButton.GetComponent<Collider>() && UICamera.lastHit.collider != hintButton.GetComponent<Collider>())
			{
				Deselect();
			}
		}
		else
		{
			if (UICamera.lastHit.collider == hintButton.GetComponent<Collider>())
			{
				Deselect();
			}
		}
	}
	
	void Deselect()
	{
		if (UICamera.lastHit.collider != null)
		{
			// The label is cleared only when the hit lies outside every inventory slot or on the
			// hint button, so text shown for another slot stays in place.
			if ((NGUITools.FindInParents<Gui_InventoryBarBlueprintTemplate>(UICamera.lastHit.collider.gameObject) == null
			    && NGUITools.FindInParents<Gui_InventoryBarItemTemplate>(UICamera.lastHit.collider.gameObject) == null)
			    || UICamera.lastHit.collider == hintButton.GetComponent<Collider>())
			{
				BlankItemText();
			}
		}
		else
		{
			BlankItemText();
		}
		
		TweenPosition.Begin(this.mainButton, 0.2f, Vector3.zero);
		m_highlighted = false;
		UIEventListener.Get(UICamera.genericEventHandler).onPress -= this.DeselectListener;
	}
	
	void SetItemText()
	{
		string text = Localization.Localize(inventoryItem.name);
		if (inventoryItem.Status != ItemStatus.IN_HAND)
		{
			// Any status other than IN_HAND gets the suffix.
			text += " (not yet found)";
		}
		parentbar.SetItemText(text);
	}
	
	void BlankItemText()
	{
		parentbar.BlankItemText();
	}
}
