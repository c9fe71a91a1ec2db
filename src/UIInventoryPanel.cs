/*
 * Scrolls a horizontal UIGrid. Every scroll goes through ScrollItemsToLocation, which clamps x
 * between maxScrollDistance and 0, starts a SpringPanel toward that target and updates the arrow
 * buttons. The arrow handlers shift the panel by one cell or by itemsPerPage cells.
 */
using UnityEngine;

public class UIInventoryPanel : MonoBehaviour
{
	public UIGrid inventoryGrid;
	public UIButton buttonLeftScroll;
	public UIButton buttonRightScroll;
	public UIButton buttonLeftPage;
	public UIButton buttonRightPage;
	public int itemsPerPage = 5;
	
	public float maxScrollDistance
	{
		// Limit is zero when everything fits; e.g. 8 children, 5 per page, cell width 80 gives
		// -240.
		get { return Mathf.Clamp((inventoryGrid.transform.childCount-itemsPerPage) * -inventoryGrid.cellWidth, float.MinValue, 0.0f); }
	}
	
	void pagerightbutton_onMouseClick()
	{
		ScrollItems(-inventoryGrid.cellWidth * itemsPerPage);
	}
	
	void pageleftbutton_onMouseClick()
	{
		ScrollItems(inventoryGrid.cellWidth * itemsPerPage);
	}
	
	void scrollrightbutton_onMouseClick()
	{
		ScrollItems(-inventoryGrid.cellWidth);
	}
	
	void scrollleftbutton_onMouseClick()
	{
		ScrollItems(inventoryGrid.cellWidth);
	}
	
	public void ScrollItems(float offset)
	{
		Vector3 target;
		
		SpringPanel springPanel = GetComponent<SpringPanel>();
		if (springPanel != null)
		{
			// Starts from the spring's target, so clicks made during an animation add up. For
			// example, two page-right clicks with cellWidth 80 and 5 per page aim for -800 before
			// clamping.
			target = springPanel.target;
		}
		else
		{
			target = transform.localPosition;
		}
		
		target.x += offset;
		ScrollItemsToLocation(target);
	}
	
	public void ScrollItemsToLocation(Vector3 target)
	{
		target.x = Mathf.Clamp(target.x, maxScrollDistance, 0f);
		
		// When the panel is already at the target, no spring starts and the arrows are left
		// unchanged.
		if (target != transform.localPosition)
		{
			SpringPanel.Begin(this.gameObject, target, 10f);
			UpdateScrollArrows(target.x);
		}
	}
	
	void UpdateScrollArrows(float restPosition)
	{
		buttonLeftPage.isEnabled = restPosition < 0;
		buttonLeftScroll.isEnabled = restPosition < 0;
		
		buttonRightPage.isEnabled = restPosition > maxScrollDistance;
		buttonRightScroll.isEnabled = restPosition > maxScrollDistance;		
	}
	
	public GameObject AddItem(GameObject itemTemplate)
	{
		if(itemTemplate == null)
		{ return null; }
		
		return NGUITools.AddChild (inventoryGrid.gameObject, itemTemplate);
	}

	public void Reposition()
	{
		inventoryGrid.Reposition();
		
		// Once the grid has shrunk, the panel may sit beyond the new limit; a zero offset clamps
		// it back.
		if (transform.localPosition.x <  maxScrollDistance)
		{
			ScrollItems(0.0f);
		}
		else
		{
			UpdateScrollArrows(transform.localPosition.x);
		}
	}
}
