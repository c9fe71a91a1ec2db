using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A hidden item that plays a flourish, sweeps off screen and goes into the inventory when clicked.
/// </summary>
public class HiddenItem : FlourishableItem
{
	
	protected virtual bool canBeGrabbed()
	{
		// A grab that has started cannot start again, and the inventory must agree to accept the
		// id.
		return !grabStarted && myProfileManager.currentProfile.inventory.verifyItemWillBeGrabbed( id );
	}

	public InventoryItem invBinding;
	
	public bool grabStarted;
	public bool grabComplete;
	
	public string objectiveName;
	
	protected string script;
	protected string globalScript;
	
	public List<GCAction> actions = new List<GCAction>();
	
	protected Service_Scripting scriptService = Service.get<Service_Scripting>();
	protected Service_GlobalScripting globalScriptService = Service.get<Service_GlobalScripting>();
	protected Service_Finalization finalization = Service.get<Service_Finalization>();
	
	public override void initFromXmlNode( GCXmlNode node ) 
	{
		//Add it to the game world
		isClickable = true;
		base.initFromXmlNode(node);
		
		foreach(GCXmlNode child in node.getChildren("action"))
			actions.Add(GCAction.instantiate( scene, child ));

		script = node.getAttribute("script", string.Empty);
		globalScript = node.getAttribute("globalScript", string.Empty);
		objectiveName = node.getAttribute("objective", string.Empty);
		
		// If they specified no objective name, use the ID
		if (string.IsNullOrEmpty(objectiveName))
		{
			// An item with no objective completes the objective named after its id.
			objectiveName = id;
		}

		// Inventory Binding
		invBinding = myProfileManager.currentProfile.getItem( id );

		// Registered with finalization so that an interrupted grab is still completed.
		finalization.onFinalize += new VoidEvent( finalize );
	}
	
	void finalize()
	{
		// if we're aborting out of the puzzle 
		if( grabStarted && !grabComplete )
		{
			// STOP RIGHT THERE MR ITEM
			cancelMovement();
			
			// INVENTORY US BABY
			sweepComplete( null );
		}
	}
	
	public override void delTree()
	{
		base.delTree();
	}

	public override void postInit()
	{
		base.postInit();

		// don't show out of sessions quest items
		if(invBinding != null)
		{
			// Items the inventory says should not be in this scene are hidden but remain in the
			// tree.
			if( !invBinding.shouldBeInScene() )
			{
				visible = false;
			}
		}
	}
	
	public override void cleanup()
	{
		base.cleanup();
	}
	
	public override void flourishComplete( UITweener tween )
	{
		// Sweeps toward a point 512 units below the origin of the parent space, keeping the
		// current z, over 0.5 seconds.
		sweep( base.transform.parent.InverseTransformPoint( new Vector3( 0, -512, base.transform.position.z ) ), 0.5f ); 
	}

	public override void sweepComplete( UITweener tween ) 
	{
		grabComplete = true;
		visible = false;

		// Award Item
		if( !myProfileManager.currentProfile.inventory.itemGrabbed( id, true, false ) )
			Debug.LogWarning( "Item '" + id + "' picked up but inventory refused");

		Service_Loot.LootResult loot = new Service_Loot.LootResult();
		loot.Items.Add(myProfileManager.currentProfile.getItem( id ), 1);
		Analytics.ItemCollectEvent( loot, id + "_found", string.Empty );
	}
	
	// Input
	public override bool mouseDown( Point2D mouseLoc )
	{
		// Give this item control of the mouse
		if( canBeGrabbed() && base.mouseDown( mouseLoc ) )
		{
			// WE WANT THIS!!!
			startGrab();
			return true;
		}

		// nothing was all we got!
		return false;
	}

	public void startGrab()
	{
		playFoundSound();

		// Draws the item in front while the flourish runs.
		depth = 1;
		flourish( 1 );
		
		foreach( GCAction action in actions )
			action.activate();
		
		// Grab Complete
		grabStarted = true;
		
		// Trigger Flags
		if( script != string.Empty )
			scriptService.runScript( script );
		
		// Trigger Flags
		if( globalScript != string.Empty )
			globalScriptService.runScript( globalScript );
		
		// Trigger Objective Complete
		if( objectiveName != string.Empty )
			myProfileManager.currentProfile.objectives.complete( objectiveName );
	}

	public override void localUpdate(float deltaTime)
	{
		base.localUpdate (deltaTime);

		// Debug Mode
		debugClickbox = !grabStarted && ActiveEnabled && visible;
	}
}

/// <summary>
/// Ignores the inventory check; only enabled, visible and not yet grabbed matter.
/// </summary>
public class HiddenItemNonPuzzle : HiddenItem 
{
	protected override bool canBeGrabbed()
	{
		return !grabStarted && ActiveEnabled && visible;
	}
}

public class HiddenItemNotPocketable : HiddenItem 
{	
	/// <summary>
	/// The third argument to itemGrabbed is true here, unlike the base class; grabComplete is not
	/// set and no analytics event is sent.
	/// </summary>
	public override void sweepComplete( UITweener tween ) 
	{
		//Remove it from the game world
		visible = false;

		// Award Item		
		if(!myProfileManager.currentProfile.inventory.itemGrabbed( id, true, true ))
			Debug.LogWarning( "Item picked up but inventory refused");
	}
}
