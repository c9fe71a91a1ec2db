using UnityEngine;

/// <summary>
/// Flies the star from start to end with a generated clip, adds one rank star at 1.3 s, then
/// removes itself at 2.3 s.
/// </summary>
public class RankStarFlourishParticle : MonoBehaviour {

    public AudioClip collectSound;

    // Function to setup the keyframes for the animation
    // and handles the events callback for the flourish
    public void Initialize(Vector3 start, Vector3 end) {

		AnimationCurve localPosXCurve, localPosYCurve, localRotZCurve, localScaleCurve;
        AnimationClip clip = new AnimationClip();
        // The clip is played through the legacy Animation component, which only plays legacy
        // clips.
        clip.legacy = true;
       
        // Create delegate functions to be called at specified times of the animation
        // has to be declared before we declare the rest of the animation key frames otherwise
        // it will not know about the these events and call them
        // callbacks for the flourish
        AnimationEvent addStarEvent = new AnimationEvent();
        addStarEvent.functionName = "addStar";
        // This comes just before X reaches end at 1.4 s and Y at 1.5 s.
        addStarEvent.time = 1.3f;
        clip.AddEvent(addStarEvent);

        AnimationEvent destroyEvent = new AnimationEvent();
        destroyEvent.functionName = "destroy";
        destroyEvent.time = 2.3f;
        clip.AddEvent(destroyEvent);

        // Setup up the key frames for the position of the rank star as it flourishes
        localPosXCurve = new AnimationCurve();
        localPosXCurve.AddKey(new Keyframe(0, start.x, 0, 0));
        // X holds at start for 0.3 s while Y begins moving at once.
        localPosXCurve.AddKey(new Keyframe(0.3f, start.x, 0, 0));
        localPosXCurve.AddKey(new Keyframe(1.4f, end.x, 0, 0));      
        clip.SetCurve("", typeof(Transform), "localPosition.x", localPosXCurve);

        localPosYCurve = new AnimationCurve();
        localPosYCurve.AddKey(new Keyframe(0f, start.y, 0, 0));
        localPosYCurve.AddKey(new Keyframe(1.5f, end.y, 0.5f, 0));
        clip.SetCurve("", typeof(Transform), "localPosition.y", localPosYCurve);

        localRotZCurve = new AnimationCurve();
        localRotZCurve.AddKey(new Keyframe(0f, 0, 0, 0));
        localRotZCurve.AddKey(new Keyframe(1.5f, 540, 0.5f, 0));
        // Rotation curves hold quaternion components, so the spin in degrees is sampled into z and w.
        AnimationCurve localRotQuatZCurve = new AnimationCurve(), localRotQuatWCurve = new AnimationCurve();
        for (int i = 0; i <= 15; i++)
        {
            Quaternion q = Quaternion.Euler(0, 0, localRotZCurve.Evaluate(i * 0.1f));
            localRotQuatZCurve.AddKey(i * 0.1f, q.z);
            localRotQuatWCurve.AddKey(i * 0.1f, q.w);
        }
        clip.SetCurve("", typeof(Transform), "localRotation.z", localRotQuatZCurve);
        clip.SetCurve("", typeof(Transform), "localRotation.w", localRotQuatWCurve);

        localScaleCurve = new AnimationCurve();
        localScaleCurve.AddKey(new Keyframe(0f, 72.0f, 0, 0));
        // Scale shrinks from 72 to 30 over the first second. Z scale is not animated.
        localScaleCurve.AddKey(new Keyframe(1, 30.0f, 0, 0));		
		clip.SetCurve("", typeof(Transform), "localScale.x", localScaleCurve);
		clip.SetCurve("", typeof(Transform), "localScale.y", localScaleCurve);
       
        // Add the clip to the animation and play it
        GetComponent<Animation>().AddClip(clip, "flourish");
        GetComponent<Animation>().Play("flourish");
    }

    /// <summary>
    /// Callback when the flourish animation reaches its point to collect the star
    /// </summary>
    public void addStar() {
        // If the object is destroyed before 1.3 s, no star is added.
        myProfileManager.currentProfile.addRankStars(1);
        NGUITools.PlaySound(collectSound);
    }

    /// <summary>
    /// Callback when the flourish animation is complete to destroy the game object
    /// </summary>
    public void destroy() {
        NGUITools.Destroy(gameObject);
    }
}
