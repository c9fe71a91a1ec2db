/*
 * Base class for widgets that fire an action list when a trigger occurs. initFromXmlNode reads
 * single_use, script, global_script, the conditional and switch-case sets and the action list from
 * one XML node, and getActivatorByType builds the matching subclass from a type name. Subclasses
 * notice their trigger through the empty virtual hooks, messages or per-frame updates, then call
 * activate, which gates on validateActivation before running scripts and the action list.
 * hasBeenActivated is saved by property name and replayed quietly in postApplyState after a load.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
public class Activator : GhostGameWidget
//
// You use activators to fire actionLists (a collection of actions, which are classes that evaluate to a single boolean)
// Activators have the ability to be single use only, as well as to be checked for activation
// OnEnable and/or OnDisable
//------------------------------------------------------------------------------
{	
	
	////////////////////////////////////
	/// PUBLIC DATA MEMBERS
	////////////////////////////////////
	public ConditionalSet conditionals = new ConditionalSet();
	/// <summary>
	/// check is called in every validation that gets past the enabled and single-use tests, but its
	/// result does not decide activation.
	/// </summary>
	public SwitchCaseSet switchCase = new SwitchCaseSet();
	/// <summary>
	/// Once an activation has passed, a single-use activator fails every later validation and is
	/// disabled by activate.
	/// </summary>
	public bool singleUse;
	public ActionList	actionList;					// reference to action list
	/// <summary>
	/// Handed to Service_Scripting on each activation when it differs from string.Empty;
	/// Activator_MouseApproach rewrites it before each activation.
	/// </summary>
	public string scriptID;
	public string globalScriptID;
	/// <summary>
	/// A static initializer, so the service is looked up once for the type and shared across
	/// instances.
	/// </summary>
	protected static Service_Variables variables = Service.get<Service_Variables>();

	/// <summary>
	/// Public wrapper so the save system can reach the flag by the name listed in
	/// getSaveDataProperties.
	/// </summary>
	public bool HasBeenActivated
	{
		get
		{
			return hasBeenActivated;
		}
		set
		{
			hasBeenActivated = value;
		}
	}

	// Event fired on subscene closing
	public virtual void subSceneClosed(SubSceneBase subScene){}
	// Event fired on subscene opening
	public virtual void subSceneOpened(SubSceneBase subScene){}
	// Event fired on scene transition, after PostFadeOut
	public virtual void sceneTransition(string newSceneID){}
	// Event fired on an inventory item click
	public virtual void inventoryItemClicked(string id) {}

	/// <summary>
	/// Does nothing by default; subclasses override it to react to particular messages, as
	/// Activator_Pan does for SCENE_PANNED.
	/// </summary>
	public virtual void sendMessage(ActivatorMessage message)
	{
	}

    //------------------------------------------------------------------------------
    public override void initFromXmlNode(GCXmlNode node)
    //------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);
	
		singleUse 			= GCTools.stringToBool(node.getAttribute("single_use"), false);
		scriptID = node.getAttribute("script");
		globalScriptID = node.getAttribute("global_script");

		//Add Conditionals
		conditionals.init(node);
		switchCase.init(node);
		// actionList is assigned only here, so postInit, cleanup, activate and activateQuiet all
		// depend on this method having run first.
		actionList			= new ActionList(node, scene);
	}
	
	//------------------------------------------------------------------------------
	public static Activator getActivatorByType(string type)
	//------------------------------------------------------------------------------
	{
		// Matches the exact, case-sensitive class name; an unknown name logs an error and yields
		// null, which callers must handle.
		switch (type)
		{
			case "Activator":
				return new Activator();
			
			case "Activator_ConditionalCheck":
				return new Activator_ConditionalCheck();
			
			case "Activator_ConversationEnded":
				return new Activator_ConversationEnded();

			case "Activator_GuiEntry":
				return new Activator_GuiEntry();
			
			case "Activator_HiddenItemFound":
				return new Activator_HiddenItemFound();

			case "Activator_HintUsed":
				return new Activator_HintUsed();
			
			case "Activator_InventoryItemClicked":
				return new Activator_InventoryItemClicked();
			
			case "Activator_MouseApproach":
				return new Activator_MouseApproach();
			
			case "Activator_MouseApproachWhenToolActive":
				return new Activator_MouseApproachWhenToolActive();
			
			case "Activator_MouseDown":
				return new Activator_MouseDown();
			
			case "Activator_Pan":
				return new Activator_Pan();
			
			case "Activator_PuzzleCompleted":
				return new Activator_PuzzleCompleted();
		
			case "Activator_RandomTimer":
				return new Activator_RandomTimer();

			case "Activator_SceneEntry":
				return new Activator_SceneEntry();
			
			case "Activator_SceneTransition":
				return new Activator_SceneTransition();

			case "Activator_ServiceActivated":
				return new Activator_ServiceActivated();
			
			case "Activator_SimpleTimer":
				return new Activator_SimpleTimer();

			case "Activator_SubSceneClosed":
				return new Activator_SubSceneClosed();

			case "Activator_SubSceneOpened":
				return new Activator_SubSceneOpened();

			default:
				Debug.LogError("Failed to create instance of activator '" + type + "'");
				return null;
		}
	}

    //------------------------------------------------------------------------------
    public override void cleanup()
    //------------------------------------------------------------------------------
	{
		base.cleanup();
		actionList.Clear();
		conditionals.Clear();
		switchCase.Clear();
    }

	//------------------------------------------------------------------------------
	public override void postInit()
	//------------------------------------------------------------------------------
	{
		base.postInit();
		
		actionList.postInit();
	}

	////////////////////////////////////
	/// PROTECTED DATA MEMBERS
	////////////////////////////////////
	protected bool hasBeenActivated;

	//------------------------------------------------------------------------------
	protected void activateQuiet()
	//------------------------------------------------------------------------------
	{
		// Restores the activated state without validation and without running scripts, using the
		// action list's quiet path instead of activate.
		hasBeenActivated = true;
		actionList.activateQuiet();
	}

	//------------------------------------------------------------------------------
	protected bool validateActivation()
	// Use for checking whether we can run this (IS disabled etc);
	//------------------------------------------------------------------------------
	{
		// A disabled activator or a spent single-use one returns false before the switch cases and
		// conditionals are evaluated.
		if (!ActiveEnabled)
			return false;

		if (hasBeenActivated && singleUse)
			return false;

		switchCase.check();
		if (!conditionals.check())
			return false;

		return true;
	}
	
	//------------------------------------------------------------------------------
	protected virtual bool activate()
	// do the dirty deeds
	//------------------------------------------------------------------------------
	{
		// Returns true only when validation passes. Example: a single_use activator's first call
		// passes, sets hasBeenActivated and clears ActiveEnabled, so a second call fails at the
		// first check.
		if (validateActivation())
		{
			hasBeenActivated = true;

			if (singleUse)
				ActiveEnabled = false;
			
			// The scene script runs before the global script, and both run before the action list.
			if (scriptID != string.Empty)
				Service.get<Service_Scripting>().runScript(scriptID);

			if (globalScriptID != string.Empty)
				Service.get<Service_GlobalScripting>().runScript(globalScriptID);

			actionList.activate();
				
			// success
			return true;
		}
		// fail
		return false;
	}

	//------------------------------------------------------------------------------
	protected override List<string> getSaveDataProperties()
	//------------------------------------------------------------------------------
	{	
		List<string> properties = base.getSaveDataProperties();
		properties.Add("HasBeenActivated");
		return properties;
	}

	//------------------------------------------------------------------------------
	public override void postApplyState()
	//------------------------------------------------------------------------------
	{
		base.postApplyState();
		
		// After saved state is applied, an activator that had fired replays its action list
		// quietly, and a single-use one is disabled again so it cannot fire twice across a save
		// and load.
		if (HasBeenActivated)
		{
			activateQuiet();
			// Activators that are single_use & have been activated must disable themselves.
			if(singleUse)
			{
				ActiveEnabled = false;
			}
		}
	}
};
