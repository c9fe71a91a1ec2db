/*
 * Animates one rank star. Initialize shows the empty, full or in-progress state at once. SetFill
 * shows the progress star, scales it up over 0.25 seconds, and once that finishes lets Update move
 * the fill toward the target. If the fill reaches 1, playFlourish plays a sound, the full-star
 * tween and a starburst, and launches a particle from the star toward the tally screen's flourish
 * destination. Otherwise onFinished is called. delayComplete raises onStarFilled 1.5 seconds after
 * flourishComplete.
 */
using UnityEngine;

public class HOBRankStar : MonoBehaviour 
{
	public delegate void OnFinished(HOBRankStar star);
	public GameObject emptyStar;
	public GameObject fullStar;
	public GameObject progressStar;
	public UISprite fillStar;
	public OnFinished onFinished;
	public OnFinished onStarFilled;
	public ParticleSystem starburstEffect;
	public AudioClip FillSound;
	public AudioClip FlourishSound;
	public Gui_HOBTallyScreen tallyScreen;
	
	private float targetFill;
	private bool isFilling;
	private float delta;

	void Awake()
	{
		// All child star states start hidden until Initialize or SetFill picks one.
		NGUITools.SetActiveChildren(gameObject, false);
	}
	
	public void Initialize(float fill)
	{
		gameObject.transform.localScale = Vector3.one;
		NGUITools.SetActiveChildren(gameObject, false);
		// A fill of 0 or less shows the empty star and a fill of 1 or more the full star. Anything
		// between shows the progress star with that fill.
		if(fill <= 0.0f)
		{
			fillStar.fillAmount = 0.0f;
			NGUITools.SetActive(emptyStar, true);
		}
		else if(fill >= 1)
		{
			fillStar.fillAmount = 1.0f;
			NGUITools.SetActive(fullStar, true);
		}
		else //we're filling
		{
			NGUITools.SetActive(progressStar, true);
			fillStar.fillAmount = fill;
		}
	}
	
	public void SetFill(float fill)
	{
		NGUITools.SetActiveChildren(gameObject, false);
		NGUITools.SetActive(progressStar, true);

		targetFill = fill;
		transform.localScale = Vector3.one;
		
		TweenScale ts = TweenScale.Begin(gameObject, 0.25f, new Vector3(1.2f,1.2f,1f));
		ts.onFinished += growComplete;

		// The gap is used as a per-second rate, so each fill takes about a second. From 0.25 to
		// 0.75 the gap is 0.5, and each frame moves 0.5 * deltaTime.
		delta = fill - fillStar.fillAmount;
	}
	
	void growComplete(UITweener tween)
	{
		// Filling starts only after the grow tween ends, so Update does nothing until then.
		isFilling = true;
	}
	
	private void Update()
	{
		if(isFilling)
		{
			if(targetFill != fillStar.fillAmount)
			{
				if(FillSound != null && !Service_Sound.isPlaying(FillSound))
				{
					Service_Sound.play(FillSound, SoundType.EFFECT);
				}
				fillStar.fillAmount = GCTools.approachValue(fillStar.fillAmount, targetFill, Time.deltaTime * delta);
				// Reaching 1 plays the flourish instead of calling onFinished.
				if(fillStar.fillAmount >= 1)
				{
					isFilling = false;
					playFlourish();
				}
				else if(targetFill == fillStar.fillAmount)
				{
					isFilling = false;
					if(onFinished != null)
					{
						onFinished(this);
					}
				}
			}
			else
			{
				if(fillStar.fillAmount >= 1)
				{
					playFlourish();
				}
				else if(onFinished != null)
				{
					onFinished(this);
				}
				isFilling = false;
			}
		}
	}

	void playFlourish()
	{
		if(FlourishSound != null)
		{
			Service_Sound.play(FlourishSound, SoundType.EFFECT);
		}
		NGUITools.SetActive(fullStar, true);
		TweenScale.Begin(progressStar, 0.3f, Vector3.zero);
		
		TweenScale ft = fullStar.GetComponent<TweenScale>();
		ft.Reset();
		ft.Play(true);
		
		NGUITools.SetActive(starburstEffect.gameObject, true);
		starburstEffect.Play();
		
		Vector3 flourishTarget = tallyScreen.flourishDestinationObject.transform.position;

		GameObject go = (GameObject)GameObject.Instantiate(tallyScreen.rankUpFlourishParticle, transform.position, Quaternion.identity);
		go.transform.parent = tallyScreen.transform;
		// The destination's world position is turned into the tally screen's local space to match
		// the particle's local start position.
		flourishTarget = go.transform.parent.InverseTransformPoint(flourishTarget);
		go.GetComponentInChildren<RankStarFlourishParticle>().Initialize(go.transform.localPosition, flourishTarget);


	}
	
	void flourishComplete(UITweener tween)
	{
		progressStar.transform.localScale = Vector3.one;
		NGUITools.SetActive(progressStar, false);
		// onStarFilled is raised 1.5 seconds after the progress star is hidden.
		Invoke("delayComplete",1.5f);
	}

	void delayComplete()
	{
		if(onStarFilled != null)
		{
			onStarFilled(this);
		}
	}
}
