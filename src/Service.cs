/*
 * Keeps one lazily created instance per Service subclass in two static dictionaries, one keyed by
 * type and one by the type's name string, and passes scene-change, mouse-move and per-frame update
 * calls on to every registered instance. get<T> creates and registers a service on its first
 * request; activate and deactivate set isActive first and then raise the static event before the
 * instance one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Service
{
	public delegate void serviceEvent(Service service);
	public static event serviceEvent serviceActivated;
	public static event serviceEvent serviceDeactivated;
	
	public static Dictionary<Type, Service> serviceRegistry = new Dictionary<Type, Service>();
	public static Dictionary<string, Service> serviceIDLookup = new Dictionary<string, Service>();
	
	public VoidEvent activated;
	public VoidEvent deactivated;
	
	public bool isActive = false;
	
	/// <summary>
	/// Returns the cached instance for T, or creates and registers one; a creation failure is
	/// logged and the exception is thrown again to the caller.
	/// </summary>
	public static T get<T>() where T: Service
	{
		if(serviceRegistry.ContainsKey(typeof(T)) == true)
		{
			return (T)serviceRegistry[typeof(T)];
		}
		else
		{
			try
			{
				return createNewService<T>();
			}
			catch(Exception e)
			{
				Debug.LogError("Failed to create service '" + typeof(T).ToString() + "'");
				throw e;
			}
		}
	}
	
	public static Service get(string serviceID)
	{
		// The id gets the "Service_" prefix before lookup, but createNewService keys this
		// dictionary by the type's ToString, so a match needs a registered type whose name equals
		// the prefixed id; otherwise the result is null.
		serviceID = "Service_" + serviceID;
		if(serviceIDLookup.ContainsKey(serviceID) == true)
		{
			return serviceIDLookup[serviceID];
		}
		
		return null;
	}
	
	private static T createNewService<T>() where T: Service
	{
		// Activator needs a public parameterless constructor on T; both Add calls throw if the key
		// is already present.
		T newService = (T)System.Activator.CreateInstance(typeof(T));
		serviceRegistry.Add(typeof(T), newService);
		serviceIDLookup.Add(typeof(T).ToString(), newService);
		
		return newService;
	}
	
	public static void notifySceneChange()
	{
		foreach(KeyValuePair<string, Service> pair in serviceIDLookup)
		{
			pair.Value.sceneChange();
		}
	}
	
	public static void notifyMouseMove(Point2D location)
	{
		foreach(KeyValuePair<string, Service> pair in serviceIDLookup)
		{
			pair.Value.mouseMove(location);
		}
	}
	
	public static void updateAll(float deltaTime)
	{
		// Walks serviceRegistry while the notify methods walk serviceIDLookup; both hold the same
		// instances, since createNewService adds to both.
		foreach(KeyValuePair<Type, Service> pair in serviceRegistry)
		{
			pair.Value.update(deltaTime);
		}
	}
	
	public virtual void sceneChange(){}
	
	public virtual void activate()
	{
		// isActive is set before the events fire, so handlers already see the new state.
		isActive = true;
		if(serviceActivated != null)
		{
			serviceActivated(this);
		}
		if(activated != null)
		{
			activated();
		}
	}
	
	public virtual void deactivate()
	{
		isActive = false;
		if(serviceDeactivated != null)
		{
			serviceDeactivated(this);
		}
		if(deactivated != null)
		{
			deactivated();
		}
	}
	
	public virtual void mouseMove(Point2D location){}
	public virtual void update(float deltaTime){}
	public virtual void registerObject(object obj){}
}
