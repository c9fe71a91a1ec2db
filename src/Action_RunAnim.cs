/*
 * Plays every loaded Animation component whose default clip has the name given in anim_name,
 * searching anew on each activation. An empty or absent name makes activation do nothing.
 */
using UnityEngine;

public class Action_RunAnim : GCAction 
{
	private string animName;

	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);

		animName = node.getAttribute("anim_name", string.Empty);
	}
	public override void activate() 
	{
		base.activate();
		if (animName != string.Empty)
		{
			Animation[] allAnims = UnityEngine.Object.FindObjectsOfType(typeof(Animation)) as Animation[];
			if (allAnims != null )
			{
				foreach (Animation anim in allAnims)
				{
					if (anim.clip != null && anim.clip.name == animName)
					{
						anim.Play();
					}
				}
			}
		}
	}
}
