/*
 * A clickable slot in the gem puzzle. It reads its group and link ids from XML, resolves the links
 * to sibling slots in postInit and finds the sibling GemManager that mouse clicks are sent to.
 * isCorrect compares the held gem's group with the slot's group and keeps a highlight effect
 * present only while they match.
 */
using System.Collections.Generic;
using UnityEngine;

public class GemSwap : GhostGameWidget
{

	public Gem CurrentGem;
	public GameObject highlightEffect;
	public string highlightEffectName;

	public GemManager Manager;

	public int GemGroup;

	public List<GemSwap> LinkedSlots = new List<GemSwap>();
	List<GCXmlNode> linkNodes = new List<GCXmlNode>();
	
	public override void initFromXmlNode (GCXmlNode node)
	{
		isClickable = true;

		// Link nodes are stored here and resolved in postInit, after the sibling widgets exist.
		foreach (GCXmlNode child in node.getChildren())
		{
			if (child.name == "link")
				linkNodes.Add(child);
 		}

		highlightEffectName = node.getAttribute("highlight_effect");
		GemGroup = GCTools.stringToInt(node.getAttribute("group", "0"));

		base.initFromXmlNode (node);
	}

	public override void postInit ()
	{
		base.postInit ();

		GemSwap link;
		foreach (GCXmlNode linkNode in linkNodes)
		{
			// Ids that match no child, or a child that is not a GemSwap, are ignored.
			link = parent.getChild(linkNode.getAttribute("id")) as GemSwap;
			if (link != null)
			{
				LinkedSlots.Add(link);
				link = null;
			}
		}

		foreach (Widget child in parent.getChildren())
		{
			if (child is GemManager)
			{
				Manager = child as GemManager;
				break;
			}
		}
	}

	/// <summary>
	/// With no selection, the click selects this slot; clicking the selected slot again deselects
	/// it. Otherwise a swap is tried, and if this slot is not linked the click selects it instead.
	/// </summary>
	public override bool mouseDown (Point2D mouseLoc)
	{
		if (Manager.Selected == null)
		{
			Manager.Select(this);
		}
		else if (Manager.Selected == this)
		{
			Manager.clearHighlights();
			Manager.ClearSelection();
		}
		else if (!Manager.AttemptSwapWith(this, false))
		{
			Manager.Select(this);
		}

		return base.mouseDown (mouseLoc);
	}
	
	public bool isCorrect()
	{
		if (CurrentGem.GemGroup == GemGroup)
		{
			// The effect is created only once, so repeated checks of a correct slot do not stack
			// effects.
			if (highlightEffect == null && !string.IsNullOrEmpty(highlightEffectName))
			{
				Object effect = myBundleManager.loadPrefabFromAssetBundle( highlightEffectName );
				if (effect != null)
				{
					highlightEffect = (GameObject)Object.Instantiate(effect);
					highlightEffect.transform.position = transform.position;
					highlightEffect.transform.parent = transform;
				}
			}

			return true;
		}

		clearHighlight();
		return false;
	}

	public void clearHighlight()
	{
		if (highlightEffect != null)
		{
			Destroy(highlightEffect);
			highlightEffect = null;
		}
	}

	public override void localUpdate (float deltaTime)
	{
		base.localUpdate (deltaTime);

		if (highlightEffect != null)
		{
			// While a highlight exists, the object's active state follows ActiveEnabled.
			this.gameObject.SetActive(ActiveEnabled);
		}
	}
}
