/*
 * Advances sprite frames at the set frame rate like its base class. When a non-looping run ends,
 * it calls onAnimationComplete with the name prefix.
 */
using UnityEngine;

public class UICursorAnimation : UISpriteAnimation
{
	/// Callback source that's executed after the animation is complete and the sprite is finished updating.
    public SpriteAnimationEvent onAnimationComplete;
	public delegate void SpriteAnimationEvent(string name);
	
	void Update ()
    {
		if (mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0f)
		{
			mDelta += Time.deltaTime;
			float rate = 1f / mFPS;

			if (rate < mDelta)
			{
				// Leftover time carries into the next frame.
				mDelta = (rate > 0f) ? mDelta - rate : 0f;

				if (++mIndex >= mSpriteNames.Count)
				{
					mIndex = 0;
					mActive = loop;
					if(!loop && onAnimationComplete != null)
					{
						onAnimationComplete(namePrefix);
					}
				}

				// On wrapping, a non-looping run stops before switching back to frame 0, so the
				// last frame stays shown.
				if (mActive)
				{
					mSprite.spriteName = mSpriteNames[mIndex];
					mSprite.MakePixelPerfect();
				}				
			}
		}
	}
}
