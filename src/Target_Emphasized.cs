using UnityEngine;

/// <summary>
/// Target_Emphasized.  A target that shows a particle effect on something to bring attention to it.
/// </summary>
public class Target_Emphasized : Target {

    /// <summary>
    /// ParticleEmitter is the legacy particle component.
    /// </summary>
    private ParticleEmitter emitter;
    private GameObject particleObject;

	public override void init (Widget parent)
	{	
		base.init (parent);
	}
	
	public override void initFromXmlNode (GCXmlNode node)
	{
		base.initFromXmlNode (node);
		
		
		GameObject prefab = null;
		
		// Load Emphasized Prefab
		if ( !string.IsNullOrEmpty(node.getAttribute("prefab")) ) 
		{ 
			// Uses the "prefab" attribute when present, otherwise the default emphasis particles.
			prefab = myBundleManager.loadPrefabFromAssetBundle( node.getAttribute("prefab") ); 
		}
		else
		{
			prefab = myBundleManager.loadPrefabFromAssetBundle("particles/Emphasised_Particle"); 
		}
		
		// make sure the prefab actually exists
		if ( prefab != null )
		// turn it into a GameObject
		particleObject = NGUITools.AddChild(gameObject, prefab);
		else
		{
			Debug.LogWarning("(Target_Emphasized) WARNING: The Prefab You wish to instantiate  \""+node.getAttribute("prefab")+"\" doesn't exist!  Please check your spelling and Prefab name.");
		}

    	// The base initFromXmlNode has already run init on this node, so it runs a second time
    	// here.
    	conditionals.init( node );
	}
	
	public override void postInit ()
	{
		base.postInit ();
		
		if ( particleObject != null )
		{
			particleObject.transform.localPosition = new Vector3(0, 0, -10);
			// Scaled to the target size with y flipped, and pushed to z -10.
			particleObject.transform.localScale = new Vector3( size.x, -size.y, 1 );  
			
			
			// check if we are a subscene
			SubScene aSubscene = NGUITools.FindInParents<SubScene>( gameObject );
			
			// we are within a subscene
			if (aSubscene != null)
			{	
				// Particles inside a subscene use their own layer, apart from the main scene
				// particles.
				NGUITools.SetLayer( particleObject, LayerMask.NameToLayer("SubsceneParticles") );
				
			}
			else // we aren't a subscene
			{
				
				NGUITools.SetLayer( particleObject, LayerMask.NameToLayer("Particles") );
				
			}	
			
			emitter = particleObject.GetComponent<ParticleEmitter>();
		}
	}

    public override void localUpdate(float deltaTime)
    {
        base.localUpdate(deltaTime);
        // Emits only while the target is enabled and its conditions pass.
        if ( emitter != null ) emitter.emit = ActiveEnabled && valid;
    }
}
