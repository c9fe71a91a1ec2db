/*
 * Shows the profile's normal currency. When a coin source has been set, a gain is animated as coin
 * sprites flying from that source to a destination, and each coin adds its share to a rolling
 * counter when it arrives. SetCoinSource has to be called before the change event for the fly-in
 * to happen, and one animation uses up the source. Without a rolling counter the label text is set
 * directly.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Gui_CurrencyBar : Gui {

    //vars
    public UILabel coinsText;
	public GameObject coinParticle;
	public GameObject coinDestination;
	private UIRollingCounter counter;
	private GameObject coinSource;
	
    public AudioClip CoinCollectSound;
    private AudioSource soundSource;

	//override methods
	public override void LocalStart () {
        base.LocalStart(); 
		
		if(coinsText != null) {
			counter = coinsText.GetComponent<UIRollingCounter>();
            myProfileManager.currentProfile.onNCurrencyChanged += valueChanged;
			if(counter != null) {
                counter.Init(myProfileManager.currentProfile.NCurrency, "#,###,##0", string.Empty, string.Empty, true);
			}
			else {
                coinsText.text = myProfileManager.currentProfile.NCurrency.ToString("#,###,##0");
			}
		}
	}

	void OnDestroy() {
		myProfileManager.currentProfile.onNCurrencyChanged -= valueChanged;
	}

    private void valueChanged(ulong newValue, ulong oldValue) {
		if(counter != null) {
            float value = newValue - oldValue;
            // A gain with a coin source set is animated coin by coin; otherwise the counter rolls
            // straight to the new value.
            if( coinSource != null && value > 0) {
                StartCoroutine( this.SpawnCoins( Mathf.RoundToInt( value ) ) );
            }
            else {
			    counter.SetLabel(newValue, "#,###,##0", string.Empty, string.Empty, 0.5f, true);
            }
		}
		else {
			coinsText.text = newValue.ToString("#,###,##0");
		}
	}

	private IEnumerator SpawnCoins( int amount ) {
        // The source is copied and cleared, so only this change uses it. Later changes roll the
        // counter directly until SetCoinSource is called again.
        GameObject source = coinSource;
        coinSource = null;

        int maxAmount = 20;
        int valuePerCoin = 50;

        // One coin per 50 units, rounded up, with at most 20 coins. For example, 120 gives
        // ceil(2.4) = 3 coins.
        int numberToSpawn = System.Math.Min( Mathf.CeilToInt((float)amount/(float)valuePerCoin), maxAmount );

        if( numberToSpawn == maxAmount)
        {
            // At the 20-coin cap, each coin carries an equal floored share: 1,050 gives 20 coins
            // of 52.
            valuePerCoin = Mathf.FloorToInt( (float)amount / (float)numberToSpawn );
        }

        // The last coin carries whatever the others do not: 120 gives 120 - 2*50 = 20, and 1,050
        // gives 1,050 - 19*52 = 62.
        int remainder = amount - (numberToSpawn - 1) * valuePerCoin;

        while (numberToSpawn > 0) {
            GameObject newCoin = (GameObject) Instantiate( coinParticle, source.transform.position, Quaternion.identity );
			Vector3 tempScale = newCoin.transform.localScale;
			// The coin is parented beside the destination so the destination's local position
			// works as the tween target. Its scale is saved and restored around the reparenting.
			newCoin.transform.parent = coinDestination.transform.parent;
			newCoin.transform.localScale = tempScale;
			TweenPosition tween = TweenPosition.Begin( newCoin, 0.4f, coinDestination.transform.localPosition );
			
			tween.method = UITweener.Method.EaseInOut;
			tween.onFinished += CountCoin;
            // Only the last coin spawned, when numberToSpawn is 1, carries the remainder.
            if (remainder > 0 && numberToSpawn == 1)
            {
                newCoin.GetComponent<UICoinStream>().value = remainder;
            }
            else
            {
                newCoin.GetComponent<UICoinStream>().value = valuePerCoin;
            }
			// Spawns are staggered 0.02 seconds apart.
			yield return new WaitForSeconds(0.02f);
			--numberToSpawn;
		}
	}
	
	private void CountCoin(UITweener tween) {
		// Adds this coin's value to the counter's target rather than its shown value, so coins
		// that land while it is still rolling keep adding up.
		counter.SetLabel(counter.TargetValue + tween.GetComponent<UICoinStream>().value, "#,###,##0", string.Empty, string.Empty, 0.5f, true);
		NGUITools.Destroy(tween.gameObject);
		
		if (CoinCollectSound != null)
        {
            // One audio source is reused and only played again when it is silent, so coins landing
            // together do not stack sounds.
            if (soundSource == null)
            {
                soundSource = NGUITools.PlaySound(CoinCollectSound);
            }
            else if(!soundSource.isPlaying)
            {
	            soundSource.PlayOneShot(CoinCollectSound, NGUITools.soundVolume); 
            }
		}
	}
	
	public void SetCoinSource(GameObject sourceObject) {
		coinSource = sourceObject;
	}
}
