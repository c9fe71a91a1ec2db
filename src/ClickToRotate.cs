using System;
using UnityEngine;

public class ClickToRotate : GhostGameWidget
{
	private float RotationAmount = -60;		// rotation (in degrees)
	private float RotationRate = 0.5f;		// how long in seconds this rotation will take		
	private Vector3 Axis = new Vector3(0, 0 , 1);		// this axis of rotation	
	private int sides = 3;	// if this object is rotateable to N positions, what is N? Used to randomize to a start (non-winning) rotation
	
	private string targetName;
	public 	GameObject 	myTarget;
	private float timer;
	public 	Quaternion 	desiredRotation;
	public 	Vector3 	winningRotation = new Vector3();
	private Quaternion 	startRotation;
	private bool 		rotating;
	private bool		hasWon = false;
	public 	string 		winningScript = "";
	private bool		requiredToWin = true; 	// does this click to rotate object have a correct position required to move to next area?
	private bool doneWinAnim;
	private 	float 	winPhaseTimer = 1;
	
	private AudioClip arrowPressedSound, movingSound, winningSound;		// audio clips
	private Texture2D baseTexture, winningTexture, originalTexture, clickTexture;		// texture to use when highlight off and when highlight on
	
	 public ClickToRotate()
		:base()
	{
	}
	
	public override void initFromXmlNode (GCXmlNode node)
	{		
		isClickable = true;
		
		//base.initFromXmlNode() will set it based on the polygon_list, but we don't have one set, so we overwrite it here
		//and also we don't really need to base.initFromXmlNode, but it's the right way to go
		base.initFromXmlNode(node);


		targetName = node.getAttribute("target_name");
		
		RotationAmount = GCTools.stringToFloat(node.getAttribute("rotation_amount","-60"));
		RotationRate = GCTools.stringToFloat(node.getAttribute("rotation_rate","0.5"));
		Axis = GCTools.csvToVector3(node.getAttribute("rotation_axis","0,0,1"));

		sides = GCTools.stringToInt(node.getAttribute("sides","3"));
		
		winningScript = node.getAttribute("winning_script");
		requiredToWin = GCTools.stringToBool(node.getAttribute("req_to_win","true"));
		winPhaseTimer = GCTools.stringToFloat(node.getAttribute("win_phase_timer","1"));
		
		if (!string.IsNullOrEmpty(node.getAttribute("arrow_sound")))
		{
			arrowPressedSound = SoundsManager.requestAudioClip(node.getAttribute("arrow_sound"));
		}
		
		if (!string.IsNullOrEmpty(node.getAttribute("moving_sound")))
		{
			movingSound = SoundsManager.requestAudioClip(node.getAttribute("moving_sound"));
		}
		
		if (!string.IsNullOrEmpty(node.getAttribute("winning_sound")))
		{
			winningSound = SoundsManager.requestAudioClip(node.getAttribute("winning_sound"));
		}
		
		// load textures
		baseTexture = TextureManager.loadTexture("data/images/" + node.getAttribute("target_texture"));
		winningTexture = TextureManager.loadTexture("data/images/" + node.getAttribute("winning_target_texture"));
		clickTexture = TextureManager.loadTexture("data/images/" + node.getAttribute("click_texture"));
	
	}

	public override void postInit()
	{
		base.postInit();		
		myTarget = GameObject.Find(targetName);
		
		// if our target is valid, let's set it up how we want it...
		if (myTarget != null)
		{
			originalTexture = graphic.mainTexture as Texture2D;						
			winningRotation = new Vector3();
			// Random.Range with ints excludes the top value, so the start is one of 1 to sides-1
			// steps, e.g. 1 or 2 steps for 3 sides.
			myTarget.transform.Rotate(Axis, RotationAmount * UnityEngine.Random.Range(1,sides), Space.Self);				
			
			if(clickTexture != null)			
				GetComponent<Renderer> ().material = GetComponent<Renderer> ().material;
			
			if (baseTexture != null)
				myTarget.GetComponent<Renderer>().material.mainTexture = baseTexture;
		}
		else
		{
			Debug.Log("ClickToRotate>" + id + "'s Target cannot be found!");
		}
	}

	public override bool mouseDown( Point2D mouseLoc )
	{		
		// if we have a target and aren't already rotating...
		if (myTarget != null && !rotating && !hasWon)
		{			
			// now check to make sure that none of the other arrows are rotating on-screen
			UnityEngine.Object[] arrayOfClickToRotateArrows = UnityEngine.Object.FindObjectsOfType(typeof(ClickToRotate));
			foreach (ClickToRotate temp in arrayOfClickToRotateArrows)
			{
				// if another is rotating, we need to punt...
				if (temp.rotating)
				{
				// Another arrow is mid-rotation, so this click only passes to the base.
				return base.mouseDown( mouseLoc );
				}
			}

			// if we're here, no CtR arrows are rotating, so lets start rotation
			Transform t = myTarget.transform;
			timer = 0;
			startRotation = myTarget.transform.localRotation;
			// Rotates to read the end rotation, then the update slerps from startRotation back
			// through to it.
			t.Rotate(Axis, RotationAmount, Space.Self);
			desiredRotation = t.localRotation;		
			rotating = true;
			
			if (arrowPressedSound != null)
				Service_Sound.play(arrowPressedSound, SoundType.EFFECT);
			
			if(clickTexture != null)
			{
				GetComponent<Renderer> ().material.mainTexture = clickTexture;
			}			
		}

		return base.mouseDown( mouseLoc );
	}

	public override void localUpdate( float deltaTime	)
	{		
		if (myTarget != null && !hasWon)
		{
			if (rotating)
			{
				if (timer < 1)
				{
					// Timer reaches 1 after RotationRate seconds; example: 0.5 gives a rate of 2
					// per second.
					timer += Time.deltaTime * (1/RotationRate);
					myTarget.transform.localRotation = Quaternion.Slerp(startRotation, desiredRotation, timer);
				}
				else
				{					
					// The click texture is shown only while rotating and swapped back once the
					// rotation ends.
					if (clickTexture != null)
						GetComponent<Renderer> ().sharedMaterial.mainTexture = originalTexture;
					
					myTarget.transform.localRotation = desiredRotation;
					rotating = false;
					
					// Checked only when a rotation finishes, across every ClickToRotate in the
					// scene.
					if (haveWeWon())
					{
						UnityEngine.Object[] arrayOfClickToRotateArrows = UnityEngine.Object.FindObjectsOfType(typeof(ClickToRotate));
						foreach (ClickToRotate temp in arrayOfClickToRotateArrows)
						{
							temp.hasWon = true;		// set all of our objects to have won..
						}																	
						if (winningScript != string.Empty)
							Service.get<Service_Scripting>().runScript(winningScript);
						if (winningSound != null)
							Service_Sound.play(winningSound, SoundType.EFFECT);
					}					
				}
				
				if (movingSound != null && !Service_Sound.isPlaying(movingSound))
					Service_Sound.play(movingSound, SoundType.EFFECT);
			}
			else
			{
				MeshRenderer targetRenderer = myTarget.GetComponent<MeshRenderer>();
				// When idle, the target's renderer follows this widget's visibility.
				targetRenderer.enabled = visible;				// if the target object is hidden, then it's visibility is controled by the parent object.
			}				
		}
		else if (myTarget != null && hasWon && !doneWinAnim)
		{
			// The win texture appears winPhaseTimer seconds after the win.
			if(GCTools.approachValue(ref winPhaseTimer, 0, deltaTime))
			{
				changeToWinTexture();
				doneWinAnim = true;
			}
		}
		base.localUpdate( deltaTime );
	}

	private void changeToWinTexture()
	{
		if (winningTexture != null)
			myTarget.GetComponent<Renderer> ().sharedMaterial.mainTexture = winningTexture;		
	}
	
	private bool haveWeWon()
	{
		UnityEngine.Object[] arrayOfClickToRotateArrows = UnityEngine.Object.FindObjectsOfType(typeof(ClickToRotate));
		int totalBuddies = 0;
		int correctCount = 0;
		foreach (ClickToRotate temp in arrayOfClickToRotateArrows)
		{
			// Every ClickToRotate in the scene counts, so all of them must be correct at once.
			totalBuddies++;
			if (temp.amICorrect())
			correctCount++;
		}	
		return totalBuddies == correctCount;
	}
	public bool amICorrect()
	{
		if (!requiredToWin)
			return true;
		
		return Quaternion.Angle(myTarget.transform.localRotation, Quaternion.Euler(winningRotation)) < 1f;
	}
	public void skipPuzzle()
	{
		if(!haveWeWon())
		{
			Transform t = myTarget.transform;
			timer = 0;
			startRotation = myTarget.transform.localRotation;
			// Sets the winning angles then rotates toward them at double speed.
			t.localEulerAngles = winningRotation;
			desiredRotation = t.localRotation;			
			rotating = true;
			
			RotationRate *= 2;
		}
	}
}
