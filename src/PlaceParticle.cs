/*
 * Hosts a particle prefab under the widget and keeps its output in step with the widget's state.
 * The prefab is loaded and parented in initFromXmlNode, then moved to the subscene or main
 * particle layer. Each localUpdate ties rendering to visibility and emission to ActiveEnabled.
 * Both legacy emitter components and a ParticleSystem are handled when present.
 */
using System;
using UnityEngine;


	public class PlaceParticle : GhostGameWidget
	{
		// class fields
		GameObject particleObject; 	// any GameObject with a ParticleEmitter attached (or child of a GameObject with Particle emitter attached)
		ParticleRenderer particleRenderer; // turned off when the widget is not visible
		/// <summary>
		/// Legacy emitter; together with particleRenderer it is driven only when both components
		/// exist.
		/// </summary>
		ParticleEmitter myParticleEmitter;
		/// <summary>
		/// Newer particle system component, handled separately from the legacy pair and null when
		/// the prefab has none.
		/// </summary>
		ParticleSystem myParticleSystem;

		// class methods
		public PlaceParticle()
		{
			// constructor
		}	
		
		public override void initFromXmlNode( GCXmlNode node )
		{
			base.initFromXmlNode(node);
		
			// Without a prefab attribute the widget spawns nothing, and localUpdate does nothing
			// extra.
			if (!string.IsNullOrEmpty(node.getAttribute("prefab")) )
			{
				UnityEngine.Object prefab = myBundleManager.loadPrefabFromAssetBundle(node.getAttribute("prefab"));
				if (prefab != null)
				{
					if (prefab is GameObject)
						particleObject = GameObject.Instantiate(prefab) as GameObject;
					else
						Debug.Log("The prefab you wish to instantiate '" + node.getAttribute("prefab") + "', is not a GameObject. Please check for duplicate names.");
				}
				else
				{
					Debug.LogWarning("(PlaceParticle) WARNING: The Prefab You wish to instantiate  \"" + node.getAttribute("prefab") +
						"\" doesn't exist!  Please check your spelling and Prefab name.");
				}

				if (particleObject != null)
				{
					particleObject.transform.parent = this.transform;
					particleObject.transform.position = this.transform.position;

					particleRenderer = particleObject.GetComponent<ParticleRenderer>();
					myParticleEmitter = particleObject.GetComponent<ParticleEmitter>();
					myParticleSystem = particleObject.GetComponent<ParticleSystem>();

					// Particles under a SubScene go on "SubsceneParticles", all others on
					// "Particles".
					SubScene parentSS = this.gameObject.FindInParents<SubScene>();
					if (parentSS != null)
					{
						GCTools.MoveToLayer(particleObject.transform, LayerMask.NameToLayer("SubsceneParticles"));
					}
					else
					{
						GCTools.MoveToLayer(particleObject.transform, LayerMask.NameToLayer("Particles"));
					}
				}
			}
		}

		public override void localUpdate( float deltaTime )
		{
			base.localUpdate(deltaTime);
			if (particleObject != null)
			{
				if ( particleRenderer != null && myParticleEmitter != null)
				{
					particleRenderer.enabled = this.visible;
					// Visibility controls drawing and ActiveEnabled controls emission, so a hidden
					// but active widget still emits.
					myParticleEmitter.emit = this.ActiveEnabled;
				}

				if (myParticleSystem != null)
				{
					// Play and Stop are called only on a change of state, so a running system
					// isn't restarted every frame.
					if (!myParticleSystem.isPlaying && this.ActiveEnabled)
						myParticleSystem.Play();
					if (myParticleSystem.isPlaying && !this.ActiveEnabled)
						myParticleSystem.Stop();
					myParticleSystem.enableEmission = this.visible;
				}
			}
		}
	}
