/*
 * Spawns a prefab for the widget and ties its lifetime and active state to the widget. The
 * instance is created in initFromXmlNode, optionally placed at and parented to the widget, and put
 * on a chosen or default layer. localUpdate keeps it active only while the widget is both
 * ActiveEnabled and visible, and cleanup destroys it.
 */
using System;
using UnityEngine;

public class PlacePrefab : GhostGameWidget
{
	private GameObject prefabObject;
	/// <summary>
	/// Explicit layer name; when empty, the default choice below applies.
	/// </summary>
	private string prefabLayer = string.Empty;
	/// <summary>
	/// When false, the prefab keeps its own layers.
	/// </summary>
	private bool setLayers = true;

	public PlacePrefab()
	{
	
	}
	
		
	public override void initFromXmlNode( GCXmlNode node )
	{
		base.initFromXmlNode(node);

		UnityEngine.Object prefab = myBundleManager.loadPrefabFromAssetBundle(node.getAttribute("prefab"));
		this.prefabLayer = node.getAttribute("layer", string.Empty);
		this.setLayers = GCTools.stringToBool(node.getAttribute("setLayers"), true);
		if (prefab != null)
		{
			this.prefabObject = GameObject.Instantiate(prefab) as GameObject;
			this.prefabObject.name = this.id + "_prefab";
			// By default the instance keeps the prefab's own position and stays unparented; these
			// two flags opt into following the widget.
			if (GCTools.stringToBool(node.getAttribute("override_transform","false")))
				this.prefabObject.transform.position = base.gameObject.transform.position;
			if (GCTools.stringToBool(node.getAttribute("override_parent", "false")))
				this.prefabObject.transform.parent = base.gameObject.transform;

			// Set once at creation so a hidden or inactive widget doesn't show the prefab before
			// its first update.
			this.prefabObject.SetActive(ActiveEnabled && visible);

			if (this.setLayers)
			{
				// An explicit layer wins. Otherwise the prefab goes on "SubsceneParticles" inside
				// a SubScene and on "Particles" elsewhere.
				if (!string.IsNullOrEmpty(this.prefabLayer))
				{
					GCTools.MoveToLayer(this.prefabObject.transform, LayerMask.NameToLayer(this.prefabLayer));
				}
				else
				{
					SubScene parentSS = this.gameObject.FindInParents<SubScene>();
					if (parentSS != null)
					{
						GCTools.MoveToLayer(this.prefabObject.transform, LayerMask.NameToLayer("SubsceneParticles"));
					}
					else
					{
						GCTools.MoveToLayer(this.prefabObject.transform, LayerMask.NameToLayer("Particles"));
					}
				}
			}
		}
		else
		{
			Debug.LogWarning("(PlacePrefab) WARNING: The Prefab You wish to instantiate  \"" + node.getAttribute("prefab") +
				"\" doesn't exist!  Please check your spelling and Prefab name.");
		}
	} 
	
	public override void localUpdate( float deltaTime )
	{
		base.localUpdate(deltaTime);

		if (this.prefabObject != null)
		{
			// Re-applied every frame, so showing or enabling the widget brings the prefab back.
			this.prefabObject.SetActive(ActiveEnabled && visible);
		}
	}

	public override void cleanup()
	{
		base.cleanup();

		if (this.prefabObject != null)
		{
			UnityEngine.Object.Destroy(this.prefabObject);
		}
	}
}
