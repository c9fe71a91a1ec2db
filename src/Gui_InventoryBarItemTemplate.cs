/*
 * Shows one slot for an item in hand, with a quantity label for InventoryCache items. A press
 * either uses the item in place, for PROCESS items, or starts a drag, for DRAG and UTILIZE items.
 * While dragging, the image is hidden and returnSpring's target follows this slot every frame.
 * SpringComplete shows the image again and destroys the spring. Highlight and Deselect work like
 * the blueprint slot's, also scaling the image.
 */
using UnityEngine;

public class Gui_InventoryBarItemTemplate : MonoBehaviour
{

	public UISprite itemImage;
	public UISprite blueprintImage;
	public UILabel quantityLabel;
	public GameObject mainButton;
	
	protected InventoryItem inventoryItem;
	private Vector3 m_originalScale = Vector3.zero;
	
	private Gui_InventoryBar parentbar;
	
	public InventoryItem InventoryItem
	{
		get{ return inventoryItem; }
	}
	
	public void Initialize(Gui_InventoryBar gib, InventoryItem item)
	{
		this.inventoryItem = item;
		parentbar = gib;
		
		Vector3 spriteSize = new Vector3(64, 64, 1);
		itemImage.spriteName = item.SpriteName;
		GCTools.ScaleSprite (itemImage, spriteSize, true);
		
		// The suffix is 0 to 4, since the integer Random.Range excludes its max.
		blueprintImage.spriteName = "invsq_" + Random.Range(0, 5).ToString();
		spriteSize = blueprintImage.transform.localScale;
		GCTools.ScaleSprite (blueprintImage, spriteSize, true);
		
		NGUITools.SetActive(quantityLabel.gameObject, item is InventoryCache);
		
		// Captured after ScaleSprite, so highlighting scales from the resized image.
		m_originalScale = itemImage.transform.localScale;
		
		this.name = "A" + this.name;
	}
	
	
	bool hidingObject = false;
	public SpringPosition returnSpring = null;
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
		
		if (inventoryItem is InventoryCache)
		{
			quantityLabel.text = (inventoryItem as InventoryCache).count + "/" + (inventoryItem as InventoryCache).max;
		}
		
		if (hidingObject && returnSpring != null)
		{
			// Converts the slot's world position into the spring's parent space every frame, so
			// the spring still lands on the slot if the panel scrolls meanwhile.
			returnSpring.target = returnSpring.gameObject.transform.parent.InverseTransformPoint(this.transform.position);
		}
	}
	
	void button_onClick()
	{
		if (Game.current == null)
		{
			return;
		}
		
		if (inventoryItem.usage == ItemUsage.PROCESS)
		{
			// A quantity of -1 passes this check like a positive one, and it never triggers the
			// drop below.
			if (inventoryItem.Quantity > 0 || inventoryItem.Quantity == -1)
			{
				Game.current.currentScene.inventoryItemClicked(inventoryItem.name);

				// Power-ups go through UsePowerup; other non-material items go through UseItem and
				// are logged; materials only notify the scene.
				if(inventoryItem.IsPowerUp) {
					inventoryItem.UsePowerup();
					helpBox.onTargetClicked(this.gameObject);
				}
				else if(!inventoryItem.IsMaterial) {
					inventoryItem.UseItem();
					helpBox.onTargetClicked(this.gameObject);
					Analytics.ItemUsedEvent(inventoryItem, string.Empty);
				}
			}
			
			// Dropping requires a quantity at or below 0 that is not -1 and a non-null ItemClass.
			if((inventoryItem.Quantity <= 0) && (inventoryItem.Quantity != -1) && (inventoryItem.ItemClass != null))
			{
				// ugly way of removing the widget
				myProfileManager.currentProfile.inventory.drop(inventoryItem);
			}
		}
		else if (inventoryItem.usage == ItemUsage.DRAG ||
		         inventoryItem.usage == ItemUsage.UTILIZE)
		{
			// Any return still in flight is finished first, so its spring object is destroyed
			// before the new drag starts.
			if (returnSpring != null)
			{
				SpringComplete(returnSpring);
			}
			Gui_Dragger.instance.pickup(inventoryItem);
			hidingObject = true;
			NGUITools.SetActive(itemImage.gameObject, false);
		}
	}

	private void OnPress(bool isPressed)
	{
		// Click logic runs on press down, not on release, while Main is told about both edges.
		if(isPressed) {
			button_onClick();
		}

		Main.instance.OnPressDelegate(this.gameObject, isPressed);
	}
	
	private bool m_highlighted = false;
	public void Highlight()
	{
		if (!m_highlighted)
		{
			SetItemText();
			TweenPosition.Begin(this.mainButton, 0.2f, new Vector3(0, 12, 0));
			TweenScale.Begin(this.itemImage.gameObject, 0.2f, m_originalScale * 1.05f);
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
			
			// A press whose hit collider differs from mainButton's deselects; a press that hits no
			// collider also deselects.
			if (UICamera.lastHit.collider != null && 
			    mainButton != null && 
			    mainButton.GetComponent<Collider>() != null)
			{
				if(UICamera.lastHit.collider != mainButton.GetComponent<Collider>())
				{
					Deselect();
				}
			}
			
			if (UICamera.lastHit.collider == null)
			{
				Deselect();
			}
		}
	}
	
	public void Deselect()
	{
		if (UICamera.lastHit.collider != null)
		{
			// The label is kept when the hit lands on any inventory slot, so that slot's text is
			// not erased.
			if ((NGUITools.FindInParents<Gui_InventoryBarBlueprintTemplate>(UICamera.lastHit.collider.gameObject) == null
			    && NGUITools.FindInParents<Gui_InventoryBarItemTemplate>(UICamera.lastHit.collider.gameObject) == null))
			{
				BlankItemText();
			}
		}
		else
		{
			BlankItemText();
		}
		
		if (mainButton != null)
		{
			TweenPosition.Begin(this.mainButton, 0.2f, Vector3.zero);
			TweenScale.Begin(this.itemImage.gameObject, 0.2f, m_originalScale);
		}
		
		m_highlighted = false;
		UIEventListener.Get(UICamera.genericEventHandler).onPress -= this.DeselectListener;
	}
	
	void SetItemText()
	{
		if (Game.current != null)
		{
			parentbar.SetItemText(Localization.Localize(inventoryItem.name));
		}
	}
	
	void BlankItemText()
	{
		if (Game.current != null)
		{
			parentbar.BlankItemText();
		}
	}

	public bool HidingObject
	{
		get { return hidingObject; }
		set
		{
			// The image is toggled only on an actual change, so setting the same value twice has
			// no side effect.
			if (hidingObject != value)
			{
				NGUITools.SetActive(itemImage.gameObject, !value);
			}
			hidingObject = value;
		}
	}

	public void SpringComplete(SpringPosition spring)
	{
		// Springs other than the current returnSpring are ignored.
		if (returnSpring != spring)
		{
			return;
		}

		// The image stays hidden while the dragger still holds this item.
		if (itemImage != null && Gui_Dragger.instance.Item != inventoryItem)
		{
			HidingObject = false;
		}
		NGUITools.Destroy(spring.gameObject);
		returnSpring = null;
	}
}
