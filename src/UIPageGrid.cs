/*
 * Spreads added items over page grids of itemsPerPage children each, created from a template under
 * PageGrid. Paging springs a draggable panel to the chosen page. Items are looked up by the name
 * text after the first underscore. After removals, Sort gathers every item, orders them by name
 * with digit runs compared by value, refills the pages from the first, and drops empty trailing
 * pages.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPageGrid : MonoBehaviour {
	public UILabel pageLabel;
	
	public UIButton RightButton;
	public UIButton LeftButton;
	
	public UIDraggablePanel dragPanel;
	public UIGrid PageGrid;
	public GameObject PageTemplate;

	public int itemsPerPage = 6;
	
	/// <summary>
	/// One-based, as shown in the page label.
	/// </summary>
	private int m_currentPage = 1;
	private List<UIGrid> Pages = new List<UIGrid>();

	private bool bNeedsSorting = false;
	private int itemCount = 0;
	
	public int CurrentPage { get { return m_currentPage; } }
	
	// AddItem
	public virtual GameObject AddItem(GameObject prefab)
	{
		if (Pages.Count == 0) 
		{
			addPage();
		}

		int pageId = Pages.Count - 1;
		// Only the last page is filled. Once it holds itemsPerPage children, a new page is
		// appended and the item goes there.
		if (Pages[pageId].transform.childCount >= itemsPerPage) 
		{
			pageId++;
			addPage();						
		}
		
		GameObject item = NGUITools.AddChild(Pages[pageId].gameObject, prefab);

		if (item != null)
		{
			// The name is the counter plus an underscore, for example 4_ for the fifth item.
			// getItemByName matches only the text after the first underscore, which stays empty
			// until the name is extended.
			item.name = itemCount + "_";
			itemCount++;
			repositionPage(Pages[pageId]);	
			return item;
		}
		
		return null;
	}

	private void addPage()
	{
		GameObject page = NGUITools.AddChild(PageGrid.gameObject, PageTemplate);
		Pages.Add(page.GetComponent<UIGrid>());
		// Repositioning the outer grid lays out the pages themselves.
		repositionPage(PageGrid);
	}

	public void RepositionNow()
	{
		for (int i = 0; i < Pages.Count; i++) 
		{
			repositionPage(Pages[i]);	
		}
	}

	private void repositionPage(UIGrid page)
	{
		page.Reposition();
		UI_CenterChildren center = page.GetComponent<UI_CenterChildren>();
		if(center != null)
		{
			center.repositionNow = true;
		}
	}

	public void nextPage()
	{
		m_currentPage++;
		if (m_currentPage > Pages.Count) { m_currentPage = Pages.Count; }

		gotoPage(m_currentPage);
	}
		
	public void prevPage()
	{
		m_currentPage--;
		if (m_currentPage < 1) { m_currentPage = 1; }
		
		gotoPage(m_currentPage);
	}

	public void gotoPage(int pagenum)
	{
		if (pagenum <= Pages.Count && pagenum > 0) { // not zero-indexed !!
			m_currentPage = pagenum;
			
			Vector3 pos = Pages[m_currentPage - 1].transform.localPosition;
			// The panel is sprung to the page's mirrored x. Example: page 2 at x 800 moves the
			// panel to -800, with spring strength 10.
			pos.x *= -1;
			SpringPanel.Begin(dragPanel.gameObject, pos, 10f);
		}	
		
		UpdateArrows();
	}
	
	public void UpdateArrows()
	{
		// Each arrow is enabled only when a page exists in its direction. The label reads page N
		// of the total page count.
		if (RightButton != null) RightButton.isEnabled = (m_currentPage < Pages.Count && Pages.Count > 1);
		if (LeftButton != null) LeftButton.isEnabled = (m_currentPage > 1 && Pages.Count > 1);
		if (pageLabel != null) pageLabel.text = Localization.Localize("ui_generic_page") + " " + m_currentPage + " " + Localization.Localize("ui_generic_of") + " " + Pages.Count;
	}
		
	public void gotoPage(GameObject pageObject)
	{
		for (int i = 0; i < Pages.Count; i++) {
			if (Pages[i].gameObject == pageObject) {
				gotoPage(i+1);
				break;
			}
		}
	}
	
	public GameObject getItemByName(string itemName)
	{
		for (int i = 0; i < Pages.Count; i++) 
		{
			foreach (Transform child in Pages[i].transform) 
			{
				// With no underscore, IndexOf returns -1, so the whole name is compared.
				string childName = child.name.Substring(child.name.IndexOf("_")+1);
				
				if ( childName == itemName) 
				{
					return child.gameObject;	
				}
			}
		}
		
		return null;
	}
	
	public void RemoveItem(string itemName)
	{
		GameObject item = getItemByName(itemName);
		if (item != null) 
		{
			NGUITools.Destroy(item);
			bNeedsSorting = true;
		}
	}
	
	/// <summary>
	/// Orders names by alternating runs of digits and non-digits. Digit runs compare as integers
	/// and other runs as strings, so 2_ sorts before 10_. A null name compares as equal.
	/// </summary>
	public class AlphanumComparatorFast : IComparer<GameObject>
	{
		public int Compare(GameObject x, GameObject y)
		{
			string s1 = x.name;
			if (s1 == null)
			{
				return 0;
			}
	
			string s2 =  y.name;
			if (s2 == null)
			{
				return 0;
			}
	
			int len1 = s1.Length;
			int len2 = s2.Length;
			int marker1 = 0;
			int marker2 = 0;
	
			// Walk through two the strings with two markers.
			while (marker1 < len1 && marker2 < len2)
			{
				char ch1 = s1[marker1];
				char ch2 = s2[marker2];
	
				// Some buffers we can build up characters in for each chunk.
				char[] space1 = new char[len1];
				int loc1 = 0;
	
				char[] space2 = new char[len2];
				int loc2 = 0;
	
				// Walk through all following characters that are digits or
				// characters in BOTH strings starting at the appropriate marker.
				// Collect char arrays.
				do
				{
					space1[loc1++] = ch1;
					marker1++;
	
					if (marker1 < len1)
					{
						ch1 = s1[marker1];
					}
					else
					{
						break;
					}
				} while ((char.IsDigit(ch1) == char.IsDigit(space1[0])));
	
				do
				{
					space2[loc2++] = ch2;
					marker2++;
	
					if (marker2 < len2)
					{
						ch2 = s2[marker2];
					}
					else
					{
						break;
					}
				} while ((char.IsDigit(ch2) == char.IsDigit(space2[0])));
	
				// If we have collected numbers, compare them numerically.
				// Otherwise, if we have strings, compare them alphabetically.
				string str1 = new string(space1);
				string str2 = new string(space2);
	
				int result;
	
				if (char.IsDigit(space1[0]) && char.IsDigit(space2[0]))
				{
					int thisNumericChunk = int.Parse(str1);
					int thatNumericChunk = int.Parse(str2);
					result = thisNumericChunk.CompareTo(thatNumericChunk);
				}
				else
				{
					result = str1.CompareTo(str2);
				}
	
				if (result != 0)
				{
					return result;
				}
			}
			// When every compared chunk ties, the shorter name sorts first.
			return len1 - len2;
		}

	}
	
	public void Sort()
	{
		// Sorting runs only after RemoveItem has destroyed an item; otherwise the layout is left
		// as it is.
		if (!bNeedsSorting){ return;}

		List<GameObject> items = new List<GameObject>();
		foreach (UIGrid grid in Pages) {			
			foreach (Transform child in grid.transform) {
				items.Add(child.gameObject);
			}
		}
		// Moved out once all are listed: moving a child while its page is walked skips the next.
		foreach (GameObject child in items) {
			child.transform.parent = PageGrid.transform;
		}

		items.Sort(new AlphanumComparatorFast());
		int pageId = 0;
		foreach(GameObject child in items) {
			if (Pages[pageId] == null) {
				addPage();
			}

			child.transform.parent = Pages[pageId].transform;

			// Each page is laid out once it is full, and filling moves on to the next page. The
			// last partial page is laid out after the loop.
			if (Pages[pageId].transform.childCount >= itemsPerPage) {
				repositionPage(Pages[pageId]);
				pageId++;
			}
		}

		if (pageId < Pages.Count && Pages[pageId] != null) {
			repositionPage(Pages[pageId]);
		}

		// Empty trailing pages are destroyed from the end backwards, stopping at the first page
		// that still has items. Null entries are simply removed.
		for (int i = Pages.Count-1; i >= 0; i--) {
			if (Pages[i] != null) {
				if (Pages[i].transform.childCount == 0) {
					NGUITools.Destroy(Pages[i].gameObject);
					Pages.RemoveAt(i);
				} else {
					break;
				}
			} else {
				Pages.RemoveAt(i);
			}
		}
	}

	public void Show()
	{
		NGUITools.SetActive(dragPanel.gameObject, true);
	}
	
	public void Hide()
	{
		NGUITools.SetActive(dragPanel.gameObject, false);
	}

	public void Reset()
	{
		// Only resets the page counter and the arrows; the panel is not moved.
		m_currentPage = 1;
		UpdateArrows();	
	}
}
