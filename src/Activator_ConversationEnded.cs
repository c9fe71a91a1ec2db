/*
 * Fires when a conversation ends. The conversation attribute is read at init, postInit subscribes
 * onConversationEnded to the conversation service's end event, and OnDestroy unsubscribes it.
 */
using System;
using UnityEngine;

//------------------------------------------------------------------------------
public class Activator_ConversationEnded : Activator
//------------------------------------------------------------------------------
{
	private string conIDToWaitFor;
	private Service_Conversation convSvc = Service.get<Service_Conversation>();

    //------------------------------------------------------------------------------
    public override void initFromXmlNode(GCXmlNode node)
    //------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);
		conIDToWaitFor = node.getAttribute("conversation");
	}

	//------------------------------------------------------------------------------
	public override void postInit()
	//------------------------------------------------------------------------------
	{
		base.postInit();
		// Subscription waits for postInit, after the base action list has been post-initialized.
		convSvc.onConversationEnded += new StringEvent(onConversationEnded);
	}

	//------------------------------------------------------------------------------
	private void OnDestroy()
	//------------------------------------------------------------------------------
	{
		// A new delegate built from the same instance method equals the one added in postInit, so
		// this removal detaches it.
		convSvc.onConversationEnded -= new StringEvent(onConversationEnded);
	}
	
	//------------------------------------------------------------------------------
	private void onConversationEnded(string conID)
	//------------------------------------------------------------------------------
	{
		// act as long as this conversation id matches the stored one.
		if(conIDToWaitFor == string.Empty || conID == conIDToWaitFor) 
		{
			// An empty conversation attribute acts as a wildcard, so any conversation ending
			// activates; otherwise the IDs must match exactly.
			activate();
		}
	}
}
