/*
 * Base widget for the game's scene objects. It adds an enabled flag read from XML and routes
 * dropped inventory items down through child widgets using the same hit tests as clicks. It also
 * builds widgets by type name at runtime and reads the widget's texture or texture name.
 */
using System;
using UnityEngine;

public class GhostGameWidget : Widget
{
	public override void initFromXmlNode(GCXmlNode node)
	{
		base.initFromXmlNode(node);

		// Configure the widget
		ActiveEnabled = GCTools.stringToBool( node.getAttribute("enabled"), true );
	}

	public virtual bool dropItem( Point2D location, InventoryItem item )
	{
		if(item is InventoryCache)
		{
			InventoryCache cache = item as InventoryCache;
			// A cache item that is not full yet is refused: the drag ends, a failure script runs
			// and nothing below sees the drop.
			if (cache.count < cache.max)
			{
				GuiManager.current.Dragger.drop();
				Service.get<Service_GlobalScripting>().runScript("cache_item_fail");
				return false;
			}
		}

		// A child that passes the bounds, click-map and click-radius tests receives the drop in
		// its local coordinates. The first child that accepts it ends the search.
		foreach( GhostGameWidget child in children )
		{
			bool active = child.ActiveEnabled;

			if( active && child.isPointWithinBounds( location ) && child.isClickable )
			{
				if( child.visible || !child.ignoreMouseWhenInvisible )
				{
					Point2D localMouseLoc = child.getLocalMouseLocation( location );

					// check image's click map
					if( child.Clickmap != null && (child.hasSprite || child.hasTexture) && !child.isPointWithinMap( localMouseLoc ) )
						continue;

					// check image's click radius
					if( child.clickRadius != 0 && !child.isClickWithinRadius(localMouseLoc) )
						continue;

					// here we go ...
					// cascade the mouseDown event
					if(child.dropItem( localMouseLoc, item ))
						return true;
				}
			}
		}

		// return false if no widget received the click event
		return false;
	}

	/// <summary>
	/// An empty name, or "widget" in any letter case, falls back to GhostGameWidget. Any exception
	/// is logged and makes the method return null.
	/// </summary>
	public static GhostGameWidget createDynamicWidget( string typeName )
	{
		try
		{
			// failover
			if( typeName == string.Empty )
				typeName = "GhostGameWidget";

			if( typeName.ToLower() == "widget" )
				typeName = "GhostGameWidget";

			GameObject go = new GameObject();
			if( go == null )
				Debug.Log( "GameObject for GhostGameWidget failed to create!" );

			// Type.GetType resolves the name, so it must be a type name that Type.GetType can
			// find, and the cast requires a GhostGameWidget subclass.
			GhostGameWidget widget = (GhostGameWidget) go.AddComponent( Type.GetType( typeName ) );
			if( widget == null )
				Debug.Log( "Component type '" + Type.GetType( typeName ) +"' for GhostGameWidget failed to create!" );

			return widget;
		}
		catch( System.InvalidCastException )
		{
			Debug.LogError("Failed to create instance of widget '" + typeName + "' due to a failed cast");
		}
		catch
		{
			Debug.LogError("Failed to create instance of widget '" + typeName + "'");
		}

		return null;
	}

	public string getTextureName()
	{
		// Gives an empty string when there is no material or main texture.
		if( material != null && material.mainTexture != null )
			return material.mainTexture.name;
		else
			return string.Empty;
	}

	public Texture2D getTexture()
	{
		if( graphic != null && graphic is UITexture )	
			return ((UITexture)graphic).mainTexture as Texture2D;
		else
			return null;
	}
}
