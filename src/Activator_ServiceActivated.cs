/*
 * Activates when one particular service reports activation. The service attribute is resolved to
 * an instance at init, a handler joins the static Service.serviceActivated event, and OnDestroy
 * removes it.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class Activator_ServiceActivated : Activator
//------------------------------------------------------------------------------
{
	private Service service;

	//------------------------------------------------------------------------------
	public override void initFromXmlNode(GCXmlNode node)
	//------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);
		service = Service.get(node.getAttribute("service"));
		// The static event holds a reference to this activator until OnDestroy removes the
		// handler.
		Service.serviceActivated += Service_serviceActivated;
	}

	//------------------------------------------------------------------------------
	private void OnDestroy()
	//------------------------------------------------------------------------------
	{
		Service.serviceActivated -= Service_serviceActivated;
	}

	//------------------------------------------------------------------------------
	void Service_serviceActivated(Service service)
	//------------------------------------------------------------------------------
	{
		// The parameter shadows the field, hence this.service when comparing against the instance
		// resolved at init.
		if (service == this.service)
		{
			activate();
		}
	}
}
