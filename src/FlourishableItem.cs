/*
 * Plays the found-item flourish for an item. flourish swaps in the found sprite or texture,
 * reports the item to the current scene and shrinks it to nothing with a scale tween, calling the
 * virtual flourishComplete at the end. Items inside a SubScene are first moved into the main scene
 * at the same screen spot, so the animation is not confined to the sub scene. sweep, showWhereIAm
 * and cancelMovement start and stop the other tweens.
 */
using UnityEngine;

public class FlourishableItem : GhostGameWidget
{
	public string foundSpriteID = string.Empty;
	public Texture2D foundTexture;

	private TweenScale scaleTween;
	private TweenPosition posTween;
	private TweenAlpha alphaTween;
	
	public FlourishableItem()
	{
	}
	
	public virtual void flourishComplete(UITweener tween)
	{	
	}
	
	public virtual void sweepComplete(UITweener tween)
	{
	}
	
	public override void initFromXmlNode(GCXmlNode node)
	{
		base.initFromXmlNode(node);
		if (!string.IsNullOrEmpty(node.getAttribute("texture_found")))
		{
			this.setupFoundTexture(node.getAttribute("texture_found"));
		}
		else if (!string.IsNullOrEmpty(this.TextureID))
		{
			// Without texture_found, the found graphic is the texture name with _full appended.
			setupFoundTexture(this.TextureID + "_full");		
		}
	}
	
	public void setupFoundTexture(string file)
	{
		this.foundSpriteID = GCTools.getSpriteNameFromTextureName(file);
		
		// A sprite in the atlas is preferred. A separate texture is loaded only for texture-based
		// widgets; otherwise there is no found graphic.
		if (this.spriteAtlas != null && ! string.IsNullOrEmpty(this.foundSpriteID) && this.spriteAtlas.GetSprite(foundSpriteID) != null)
		{
			this.foundTexture = null;
		}
		else if (this.hasTexture)
		{
			this.foundTexture = TextureManager.loadTexture("data/images/" + file);
			this.foundSpriteID = string.Empty;
		}
		else
		{
			this.foundTexture = null;
			this.foundSpriteID = string.Empty;
		}
	}
	
	protected void cancelMovement()
	{
		if (this.posTween != null)
		{
			this.posTween.enabled = false;
		}
		if (this.alphaTween != null)
		{
			this.alphaTween.enabled = false;
		}
		if (this.scaleTween != null)
		{
			this.scaleTween.enabled = false;
		}
	}
	
	public virtual void flourish(float time)
	{
		//If in a sub scene, move widget to main scene
		if (this.parent is SubScene)
		{
			//Find current Panel
			UIPanel panel = NGUITools.FindInParents<UIPanel>(this.gameObject);
			
			//Create new panel and set it up properly
			UIPanel newPanel = this.gameObject.AddComponent<UIPanel>();
			// The new panel copies the old panel's sort setting, and the item moves to the
			// LayeringCam layer.
			newPanel.sortByDepth = panel.sortByDepth;
			GCTools.MoveToLayer(this.transform, LayerMask.NameToLayer("LayeringCam"));
			NGUITools.MarkParentAsChanged(this.gameObject);
			
			SubScene sub = this.parent as SubScene;
			this.parent.removeChild(this);
			Game.current.currentScene.addChild(this);
			
			// The position goes from sub-scene local to screen, then to world, then to
			// scene-local. y is negated because location's y runs opposite to the transform's y.
			Vector3 pos = sub.LocalToScreen(this.transform.localPosition);
			pos = Game.current.gameCamera.cachedCamera.ScreenToWorldPoint(pos);
			pos = this.scene.transform.InverseTransformPoint(pos);
			this.location.x = pos.x;
			this.location.y = -pos.y;
			this.depth = -10;
		}
		
		if (this.foundTexture != null && this.hasTexture)
		{
			this.setTexture(this.foundTexture);
		}
		else if (!string.IsNullOrEmpty(this.foundSpriteID) && this.hasSprite)
		{
			this.setSprite(this.foundSpriteID);
		}
		Game.current.currentScene.itemFound(this);
		this.scaleTween = TweenScale.Begin(this.gameObject, time, Vector3.zero);
		this.scaleTween.onFinished += flourishComplete;
	}
	
	public void sweep(Vector3 target, float time)
	{
		this.posTween = TweenPosition.Begin(this.gameObject, time, target);
		this.posTween.onFinished += sweepComplete;
	}
	
	internal void showWhereIAm()
	{
		this.setAlpha(1);
		// Fades from full alpha to 0.25 and back repeatedly, in half-second legs, until
		// cancelMovement disables it.
		this.alphaTween = TweenAlpha.Begin(this.graphic.gameObject, 0.5f, 0.25f);
		this.alphaTween.style = UITweener.Style.PingPong;
	}
	
	protected void playFoundSound()
	{
		AudioClip sfx = SoundsManager.requestAudioClip("ui_item_found");
		Service_Sound.play(sfx, SoundType.EFFECT);
	}
}
