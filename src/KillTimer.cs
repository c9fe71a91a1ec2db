/*
 * Destroys its GameObject once killDelay seconds of frame time have passed since Start.
 */
using UnityEngine;

//------------------------------------------------------------------------------
[AddComponentMenu ("Utility/Kill Timer")]
public class KillTimer : MonoBehaviour 
//------------------------------------------------------------------------------
{		
	private float killTimer;
	public float killDelay = 10.0f;
	
    //------------------------------------------------------------------------------
    private void Start()
    //------------------------------------------------------------------------------
	{
		// killDelay is copied at Start, so editing it afterwards does not change the running
		// countdown.
		killTimer = killDelay;
	}

	//------------------------------------------------------------------------------
	private void Update()
	//------------------------------------------------------------------------------
	{		
		killTimer -= Time.deltaTime;
		
		// With killDelay 0, the object is destroyed on its first Update.
		if(killTimer <= 0.0f)
			Destroy(gameObject);
	}
}
