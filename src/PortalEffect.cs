/*
 * Drives a portal prefab whose grow animation is played forward to open and backward to close.
 * postInit instantiates the prefab, gives a material copy the override texture and starts the grow
 * clip in reverse from 0.1 so the portal begins closed. localUpdate records how far the grow clip
 * has got in lastTime. PlayGrowEffect and ResetPortal resume from that point in opposite
 * directions, and PlayBurstEffect switches to the burst clip. The public play and reset methods
 * use portalInstance without a null check, so they need postInit to have loaded the prefab.
 */
using System;
using UnityEngine;

internal class PortalEffect : GhostGameWidget
{
	// class fields
	private GameObject portalInstance;

	private string growAnim;
	private string burstAnim;
	/// <summary>
	/// Latest playback time of the grow clip; the open and close methods resume from it.
	/// </summary>
	private float lastTime;
	private string overrideMatName;
	private string overrideTexName;
	private string prefabName;
	
	// class methods
	public PortalEffect()
	{
		// constructor
	}
	
		
	public override void initFromXmlNode( GCXmlNode node )
	{
		base.initFromXmlNode(node);
	
		// init some fields
		overrideTexName = node.getAttribute("override_texture");
		overrideMatName = node.getAttribute("portal_material");
		prefabName = node.getAttribute("prefab");
		growAnim = node.getAttribute("grow_anim");
		burstAnim = node.getAttribute("burst_anim");
	} 
	
	public override void postInit()
	{
		base.postInit();

		// set up the extra animation
		Material portalMaterial;
		UnityEngine.Object prefab = myBundleManager.loadPrefabFromAssetBundle(this.prefabName);
		// The texture is loaded from data/images plus the override_texture attribute before the
		// prefab check.
		Texture2D eyeTexture = TextureManager.loadTexture("data/images/" + overrideTexName);
		if (prefab != null)
		{
			this.portalInstance = GameObject.Instantiate(prefab) as GameObject;
			this.portalInstance.name = this.id + "_prefab";
			this.portalInstance.transform.position = base.gameObject.transform.position;

			this.lastTime = 0f;
			// Poses the instance at 0.1 seconds into its default clip straight after creation.
			portalInstance.GetComponent<Animation>().clip.SampleAnimation(this.portalInstance, 0.1f);
			MeshRenderer meshRenderer = portalInstance.GetComponentInChildren<MeshRenderer>();
			GameObject target = meshRenderer != null ? meshRenderer.gameObject : null;
			if (target == null)
			{
				// When the prefab has no MeshRenderer child, the scene object named "polySurface1"
				// is used as the target instead.
				target = GameObject.Find("polySurface1");
			}
			if (string.IsNullOrEmpty(overrideMatName))
			{
				// The material is instantiated so the texture change below affects only this
				// portal, not the shared asset.
				portalMaterial = GameObject.Instantiate(Resources.Load("Materials/Portal_Distortion")) as Material;
			}
			else
			{
				portalMaterial = GameObject.Instantiate(Resources.Load(overrideMatName)) as Material;
			}
			portalMaterial.SetTexture("_OverrideTex", eyeTexture);
			target.GetComponent<Renderer>().material = portalMaterial;

			// Moves the whole hierarchy from the root only when the widget has a positive layer;
			// localUpdate keeps it matched after that.
			if (this.layer > 0)
			{
				GCTools.MoveToLayer(this.portalInstance.transform.root, this.layer);
			}
		}
		else
		{
			Debug.LogWarning("(PortalEffect) WARNING: The Prefab You wish to instantiate  \"" + this.prefabName +
				"\" doesn't exist!  Please check your spelling and Prefab name.");
		}


		if (this.portalInstance != null)
		{
			this.lastTime = 0f;
			portalInstance.GetComponent<Animation>().clip.SampleAnimation(this.portalInstance, 0.1f);
			// Speed -1 from time 0.1 runs the grow clip backwards toward its start, leaving the
			// portal closed.
			portalInstance.GetComponent<Animation>()[this.growAnim].speed = -1f;
			portalInstance.GetComponent<Animation>()[this.growAnim].time = 0.1f;
			portalInstance.GetComponent<Animation>().Play(this.growAnim);
		}
	}
	
	public override void localUpdate( float deltaTime )
	{		
		base.localUpdate(deltaTime);

		if (this.portalInstance == null)
		{
			return;
		}
		// Follows any later layer change of the widget.
		if (this.portalInstance.gameObject.layer != this.gameObject.layer)
		{
			GCTools.MoveToLayer(this.portalInstance.transform, gameObject.layer);
		}

		if (this.portalInstance.GetComponent<Animation>().isPlaying)
		{
			// Only the grow clip's time is recorded, while the Animation reports that it is
			// playing.
			this.lastTime = this.portalInstance.GetComponent<Animation>()[this.growAnim].time;
		}
	}

	public void PlayGrowEffect()
	{
		// grab and play the animation
		this.portalInstance.SetActive(true);
		// A lastTime of 0 is raised to 0.1, matching the starting pose used in postInit.
		if (this.lastTime == 0f)
		{
			this.lastTime = 0.1f;
		}

		portalInstance.GetComponent<Animation>().clip.SampleAnimation(this.portalInstance, this.lastTime);
		// Plays forward from wherever the last grow or close stopped, so an interrupted close
		// reopens from its current point.
		portalInstance.GetComponent<Animation>()[this.growAnim].speed = 1f;
		portalInstance.GetComponent<Animation>()[this.growAnim].time = this.lastTime;
		portalInstance.GetComponent<Animation>().Play(this.growAnim);
	}

	public void PlayBurstEffect()
	{
		// grab and play the animation
		portalInstance.GetComponent<Animation>()[this.growAnim].speed = 1f;
		portalInstance.GetComponent<Animation>().Play(this.burstAnim);
	}

	public void ResetPortal()
	{
		// grab and play the animation
		portalInstance.GetComponent<Animation>()[this.growAnim].time = this.lastTime;
		// Runs the grow clip backwards from lastTime, closing the portal from its current opening.
		portalInstance.GetComponent<Animation>()[this.growAnim].speed = -1f;
		portalInstance.GetComponent<Animation>().Play(this.growAnim);
	}

	public override void cleanup()
	{
		base.cleanup();

		if (this.portalInstance != null)
		{
			// The instance is created outside the widget's hierarchy, so cleanup destroys it
			// explicitly.
			UnityEngine.Object.Destroy(this.portalInstance);
		}	
	}	
}
