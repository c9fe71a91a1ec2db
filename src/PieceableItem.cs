/*
 * Runs jigsaw-style pieces that snap to linked neighbours and then move together as one cluster.
 * Links are built in postInit from each piece's link IDs and stored in one static list shared by
 * every piece. A link becomes active when attemptSnap finds the two pieces close to their solved
 * offset. Active links define the connection tree, which updateLinks moves together and which
 * determines depth, drag permission and victory. Depth bands are originalZDepth for anything
 * joined to an immovable piece, minus 100 at rest, minus 150 just after snapping, and minus 200
 * while dragging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PieceableItem : DraggableItem
{
	/// <summary>
	/// Position of the piece in the solved layout; the differences between targets give the offsets
	/// at which pieces join.
	/// </summary>
	public Point2D target;
	public float originalZDepth;
	
	public bool immovable;
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();

	private string script;
	private string placeEffect;
	Point2D effectOffset;

	private List<PieceableItem> otherItems = new List<PieceableItem>();
	private List<string> linkIDs = new List<string>();
	/// <summary>
	/// Static, so links from every piece in every scene share one list; each piece scans it for the
	/// links that include it.
	/// </summary>
	private static List<Link> links = new List<Link>();

	/// <summary>
	/// An undirected pair of pieces; active marks that they have snapped and now move together.
	/// </summary>
	public class Link
	{
		public PieceableItem piece1;
		public PieceableItem piece2;
		public Point2D relativeOffset;
		public bool active;

		public Link(PieceableItem piece1, PieceableItem piece2, Point2D relativeOffset)
		{
			this.piece1 = piece1;
			this.piece2 = piece2;
			this.relativeOffset = relativeOffset;
		}

		public PieceableItem otherThan(PieceableItem item)
		{
			if (this.piece1 == item)
				return this.piece2;
			if (this.piece2 == item)
				return this.piece1;
			// Returns null when the item is in neither slot.
			return null;
		}

		public bool contains(PieceableItem item)
		{
			if (this.piece1 == item || this.piece2 == item)
				return true;
			else return false;
		}
	}

	public override void initFromXmlNode(GCXmlNode node)
	{
		isClickable = true;
		base.initFromXmlNode(node);

		target = GCTools.csvToPoint(node.getAttribute("target"));
		immovable = GCTools.stringToBool(node.getAttribute("immovable"), false);
		// Immovable pieces are neither clickable nor draggable, and they serve as anchors for
		// anything joined to them.
		if (immovable)
			isClickable = false;
		dragEnable = !immovable;
		script = node.getAttribute("victory_script");
		placeEffect = node.getAttribute("placeEffect");
		effectOffset = GCTools.csvToPoint(node.getAttribute("effect_offset","0,0"));

		foreach (GCXmlNode link in node.getChildren("link"))
		{
			// Each link child's text names a sibling piece to join.
			this.linkIDs.Add(link.text);
		}
	}

	public override void postInit()
	{
		base.postInit();

		foreach (Widget widget in this.parent.getChildren())
		{
			if (widget != this && widget is PieceableItem)
			{
				this.otherItems.Add(widget as PieceableItem);

				if (this.linkIDs.Contains(widget.id))
				{
					// A link is added for every listed ID found among the siblings. The offset is
					// the other piece's target minus this piece's target, e.g. (60,50) - (100,50)
					// = (-40,0).
					links.Add(new Link(this, widget as PieceableItem, (widget as PieceableItem).target - target));
				}
			}
		}
		originalZDepth = depth;
		if (!immovable)
			depth = originalZDepth - 100;

		// Pieces already placed close to a neighbour's solved offset join at startup without
		// moving other depths.
		this.attemptSnap(false);
	}

	public override bool mouseDown(Point2D mouseLoc)
	{
		// A piece whose cluster contains an immovable piece is locked.
		if (!this.immovable && !this.isAttachedToImmovable())
		{
			return base.mouseDown(mouseLoc);
		}
		return false;
	}

	public override void mouseMove(Point2D mouseLoc)
	{
		if (this.isDragging && !this.isAttachedToImmovable())
		{
			base.mouseMove(mouseLoc);
			// Drags the whole connection tree along with the held piece.
			this.updateLinks();
		}
	}

	public override void startDrag(Point2D mouseLoc)
	{
		base.startDrag(mouseLoc);
		// The piece holds the exclusivity service for the length of the drag and drops it in
		// release.
		this.exclusivity.request(this);

		// The held piece and its cluster share the -200 band while dragged.
		this.depth = originalZDepth - 200;
		foreach(PieceableItem item in this.getConnectionTree())
		{
			item.depth = item.originalZDepth - 200;
		}
	}

	public override void release()
	{
		base.release();
		this.exclusivity.drop(this);

		this.depth = originalZDepth - 100;
		foreach (PieceableItem item in this.getConnectionTree())
		{
			item.depth = item.originalZDepth - 100;
		}
		
		// The place effect is spawned only when this piece made a new link on this release, offset
		// by effect_offset with z forced to 0.
		if (this.attemptSnap(true) && !string.IsNullOrEmpty(this.placeEffect))
		{
			UnityEngine.Vector3 effectPosition = this.transform.position;
			effectPosition.z = 0;
			effectPosition.x += effectOffset.x;
			effectPosition.y += effectOffset.y;
			GameObject effectInst = Object.Instantiate(myBundleManager.loadPrefabFromAssetBundle(this.placeEffect), effectPosition, new Quaternion());
			if (effectInst != null)
				effectInst.GetComponent<ParticleAnimator>().autodestruct = true;
		}
		
		foreach(PieceableItem item in this.getConnectionTree())
		{
			// Each connected piece also tries to snap, so dropping a cluster can join it to
			// further pieces through any member.
			item.attemptSnap(true);
		}
		// Re-aligns every member to its exact offset after the snaps.
		this.updateLinks();

		this.checkVictory();
	}

	// OVERRIDE - set drag cursor not shown
	public override string getMouseCursor( Point2D location )
	{
		// No drag cursor is shown over pieces that can't be dragged.
		if (dragEnable && !this.immovable && !this.isAttachedToImmovable())
			return base.getMouseCursor(location);
		else return string.Empty;
	}

	private void checkVictory()
	{
		// The tree includes the piece itself once it has any active link, so a count of otherItems
		// + 1 means every sibling piece is joined. For example, 4 pieces give 3 others and need a
		// tree of 4.
		if (this.getConnectionTree().Count == this.otherItems.Count + 1 && this.script != string.Empty)
		{
			Game.current.currentScene.playScript(this.script);
		}
	}
	private void reorderAll(bool selfToTop)
	{
		// When selfToTop is true this piece is left out of the reordering and keeps its depth.
		List<PieceableItem> reorder = new List<PieceableItem>(this.otherItems);
		if (!selfToTop)
			reorder.Add(this);

		reorder.Sort(new PieceableItemComparer());

		foreach (PieceableItem item in reorder)
		{
			if (item.isAttachedToImmovable() || item.immovable)
				item.depth = originalZDepth;
			else
				item.depth = originalZDepth - 100;
		}
	}

	public bool attemptSnap(bool moveStuff)
	{
		bool returnBool = false;
		foreach (Link link in links)
		{
			// Only inactive links can snap; an already active link just re-applies the snapped
			// depth.
			if (link.contains(this) && !link.active)
			{
				PieceableItem other = link.otherThan(this);

				// make sure they're rotated the same.
				if (other.getRotation() == this.getRotation())
				{
					// Goal position is the neighbour's location plus the target difference,
					// rotated by minus this piece's rotation. For example, targets (100,50) and
					// (60,50) with the neighbour at (200,300) give (240,300).
					Point2D pGoal = this.target - other.target;
					pGoal = rotatePoint(pGoal, new Point2D(), -this.getRotation());
					Point2D pGoalMove = other.location + pGoal;
					float dSqr = pGoalMove.getSquaredDistanceTo(this.location);
					// Snaps when the squared distance is under 1000, roughly 31.6 units. A piece
					// at (250,300) has dSqr 100 and snaps to (240,300).
					if (dSqr < 1000)
					{
						link.active = true;
						this.location.copyFrom(pGoalMove);
						this.location = this.location;
						returnBool = true;

						if (other.isAttachedToImmovable() || other.immovable)
						{
							this.depth = originalZDepth;
							foreach (PieceableItem connectedItem in this.getConnectionTree())
							{
								// Connected items go back to their own originalZDepth only when
								// moveStuff is true; the startup call leaves them alone.
								if (moveStuff)
									connectedItem.depth = connectedItem.originalZDepth;
							}
						}
						else
						{
							this.depth = originalZDepth - 150;
							foreach (PieceableItem connectedItem in this.getConnectionTree())
							{
								if (moveStuff)
									connectedItem.depth = connectedItem.originalZDepth;
							}
						}
					}
				}
			}
			else if (link.contains(this) && link.active)
			{
				this.depth = originalZDepth - 150;
				foreach (PieceableItem connectedItem in this.getConnectionTree())
				{
					if (moveStuff)
						connectedItem.depth = connectedItem.originalZDepth;
				}
			}
		}
		return returnBool;
	}
	private Link getLinkTo(PieceableItem item)
	{
		foreach (Link link in links)
		{
			// Returns the first shared link in list order, or null if the pieces aren't linked.
			if (link.piece1 == this || link.piece2 == this)
			{
				if (link.piece1 == item || link.piece2 == item)
				{
					return link;
				}
			}
		}
		return null;
	}
	private bool isAttachedToImmovable()
	{
		// Checks the connection tree only, so an unlinked piece reports false even if it is
		// immovable itself.
		List<PieceableItem> cs = this.getConnectionTree();
		foreach (PieceableItem item in cs)
		{
			if (item.immovable)
				return true;
		}
		return false;
	}
	public void updateLinks()
	{
		List<PieceableItem> cs = this.getConnectionTree();

		// A movable piece joined to an immovable one hands layout to that anchor, so the cluster
		// is placed around the fixed piece and not the dragged one.
		if (!immovable)
		{
			foreach (PieceableItem item in cs)
			{
				if (item.immovable)
				{
					item.updateLinks();
					return;
				}
			}
		}
		// Each joined piece is placed at its solved offset from this one, turned as attemptSnap turns it.
		foreach (PieceableItem item in cs)
		{
			// The tree contains this piece too, and for it the offset is zero, so it stays put.
			Point2D relative = rotatePoint(item.target - this.target, new Point2D(), -this.getRotation());
			item.location = relative + this.location;
		}
	}

	public List<PieceableItem> getConnectionTree()
	{
		// Built fresh on every call by a depth-first walk over active links.
		List<PieceableItem> connTree = new List<PieceableItem>();
		this.getConnectionTree(ref connTree);
		return connTree;
	}
	public void getConnectionTree(ref List<PieceableItem> connTree)
	{
		foreach (Link link in links)
		{
			if (link.contains(this) && link.active)
			{
				addLinkToTree(ref connTree, link.piece1);
				addLinkToTree(ref connTree, link.piece2);
			}
		}
	}
	private void addLinkToTree(ref List<PieceableItem> connTree, PieceableItem item)
	{
		// The check excludes the piece currently being expanded, not the root. So the root gets
		// added when a neighbour expands, and the Contains test stops cycles.
		if (item != this && !connTree.Contains(item))
		{
			connTree.Add(item);
			item.getConnectionTree(ref connTree);
		}
	}
}

public class PieceableItemComparer : IComparer<PieceableItem>
{
	/// <summary>
	/// Sorts by ascending depth.
	/// </summary>
	public int Compare(PieceableItem x, PieceableItem y)
	{
		if (x.depth > y.depth)
			return 1;
		if (x.depth < y.depth)
			return -1;
		else
			return 0;
	}
}
