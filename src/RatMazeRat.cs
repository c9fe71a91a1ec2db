/*
 * Player-controlled rat that moves between maze control points. An arrow click asks the current
 * control point for its neighbour in that direction; if there is one, MoveToNextPoint hides the
 * arrows, starts the walk animation and tweens the rat there, and OnMoveComplete stops the sound
 * and animation and shows the arrows again. TargetControlPoint is the point the rat is at or
 * heading to, so it must be set before StartPuzzle or any click. Once PuzzleComplete sets
 * m_puzzleComplete, the arrows stay hidden after moves.
 */
using UnityEngine;

public class RatMazeRat : MonoBehaviour
{
	public RatMazeControlPoint TargetControlPoint;
	public float MoveSpeed = 20.0f;
	public UIButton UpArrowButton;
	public UIButton DownArrowButton;
	public UIButton LeftArrowButton;
	public UIButton RightArrowButton;
	public AudioClip MoveSound;
	public AudioClip RatSound;
	
	public bool m_puzzleComplete;
	UISpriteAnimation m_animation;
	
	void Start()
	{
		m_animation = GetComponentInChildren<UISpriteAnimation>();
		// All child objects stay inactive until StartPuzzle reactivates them.
		NGUITools.SetActiveChildren(gameObject, false);
	}

	void StartPuzzle()
	{
		// Restricts game camera events to the Default layer; PuzzleComplete sets the mask back to
		// 0.
		Game.current.gameCamera.eventReceiverMask = 1 << LayerMask.NameToLayer("Default");
		NGUITools.SetActiveChildren(gameObject, true);
		ShowArrows();
		if(RatSound != null)
		{
			NGUITools.PlaySound(RatSound);
		}
	}

	void PuzzleComplete()
	{
		Game.current.gameCamera.eventReceiverMask = 0;
		m_puzzleComplete = true;
		HideArrows();
	}

	public void UpArrowClicked()
	{
		RatMazeControlPoint ratControlPoint = TargetControlPoint.GetControlPointForDirection(RatMazeDirection.UP);
		if(ratControlPoint != null)
		{
			MoveToNextPoint(ratControlPoint);
			
			if(m_animation != null)
			{
				// A positive X scale means the sprite is unmirrored, so facing up is +90 degrees;
				// a mirrored sprite needs -90 to point the same way.
				if(m_animation.transform.localScale.x > 0.0f)
				{
					m_animation.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 90.0f));
				}
				else
				{
					m_animation.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -90.0f));
				}
			}
		}
	}
	
	public void DownArrowClicked()
	{
		RatMazeControlPoint ratControlPoint = TargetControlPoint.GetControlPointForDirection(RatMazeDirection.DOWN);
		if(ratControlPoint != null)
		{
			MoveToNextPoint(ratControlPoint);
			
			if(m_animation != null)
			{
				// Down uses the opposite signs to up for the same reason.
				if(m_animation.transform.localScale.x > 0.0f)
				{
					m_animation.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -90.0f));
				}
				else
				{
					m_animation.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 90.0f));
				}
			}
		}
	}
	
	public void LeftArrowClicked()
	{
		RatMazeControlPoint ratControlPoint = TargetControlPoint.GetControlPointForDirection(RatMazeDirection.LEFT);
		if(ratControlPoint != null)
		{
			MoveToNextPoint(ratControlPoint);
			
			if(m_animation != null)
			{
				if(m_animation.transform.localScale.x > 0.0f)
				{
					// Moving left mirrors the sprite by making X scale negative if it isn't
					// already, and clears any up or down rotation.
					Vector3 newScale = m_animation.transform.localScale;
					newScale.x *= -1.0f;
					m_animation.transform.localScale = newScale;
				}
				
				m_animation.transform.localRotation = Quaternion.identity;
			}
		}
	}
	
	public void RightArrowClicked()
	{
		RatMazeControlPoint ratControlPoint = TargetControlPoint.GetControlPointForDirection(RatMazeDirection.RIGHT);
		if(ratControlPoint != null)
		{
			MoveToNextPoint(ratControlPoint);
			
			if(m_animation != null)
			{
				// Moving right makes X scale positive again.
				if(m_animation.transform.localScale.x < 0.0f)
				{
					Vector3 newScale = m_animation.transform.localScale;
					newScale.x *= -1.0f;
					m_animation.transform.localScale = newScale;
				}
				
				m_animation.transform.localRotation = Quaternion.identity;
			}
		}
	}
	
	void MoveToNextPoint(RatMazeControlPoint newControlPoint)
	{
		HideArrows();
		
		if(m_animation != null)
		{
			m_animation.enabled = true;
			m_animation.Reset();
		}

		if(MoveSound != null)
		{
			Service_Sound.play(MoveSound, SoundType.EFFECT, true);
		}

		TargetControlPoint = newControlPoint;
		// Tween time is distance over speed: 40 units at MoveSpeed 20 takes 2 seconds, so the rat
		// moves at the same speed whatever the leg length.
		float distance = (TargetControlPoint.transform.position - this.transform.position).magnitude;
		TweenPosition twee = TweenPosition.Begin(gameObject, distance / MoveSpeed, newControlPoint.transform.position);
		// OnMoveComplete is only attached when the tween has no handler yet, so a tween component
		// reused for later moves doesn't gain duplicate handlers.
		if(twee.onFinished == null)
			twee.onFinished += OnMoveComplete;
	}
	
	void OnMoveComplete(UITweener tween)
	{

		if(MoveSound != null)
		{
			Service_Sound.stop(MoveSound);
		}

		if(m_animation != null)
		{
			m_animation.Reset();
			m_animation.enabled = false;
		}

		// Keeps the arrows hidden once the puzzle is complete.
		if(!m_puzzleComplete)
		{
			ShowArrows();
		}
	}

	public void HideArrows()
	{
		NGUITools.SetActive(UpArrowButton.gameObject, false);
		NGUITools.SetActive(DownArrowButton.gameObject, false);
		NGUITools.SetActive(LeftArrowButton.gameObject, false);
		NGUITools.SetActive(RightArrowButton.gameObject, false);
	}

	public void ShowArrows()
	{
		// Starts from all hidden so arrows from the previous point don't linger.
		HideArrows();

		// An arrow is shown only when the neighbour in that direction exists and itself has some
		// target in the opposite direction under its current gate state; that return target need
		// not be this point.
		var testControlPoint = TargetControlPoint.GetControlPointForDirection(RatMazeDirection.RIGHT);
		if( testControlPoint != null)
		{
			 var controlPointTest = testControlPoint.GetControlPointForDirection(RatMazeDirection.LEFT);
			if( controlPointTest != null)
			{
				NGUITools.SetActive(RightArrowButton.gameObject, true);
			}
		}

		testControlPoint = TargetControlPoint.GetControlPointForDirection(RatMazeDirection.LEFT);
		if( testControlPoint != null)
		{
			var controlPointTest = testControlPoint.GetControlPointForDirection(RatMazeDirection.RIGHT);
			if( controlPointTest != null)
			{
				NGUITools.SetActive(LeftArrowButton.gameObject, true);
			}
		}

		testControlPoint = TargetControlPoint.GetControlPointForDirection(RatMazeDirection.UP);
		if( testControlPoint != null)
		{
			var controlPointTest = testControlPoint.GetControlPointForDirection(RatMazeDirection.DOWN);
			if( controlPointTest != null)
			{
				NGUITools.SetActive(UpArrowButton.gameObject, true);
			}
		}

		testControlPoint = TargetControlPoint.GetControlPointForDirection(RatMazeDirection.DOWN);
		if( testControlPoint != null)
		{
			var controlPointTest = testControlPoint.GetControlPointForDirection(RatMazeDirection.UP);
			if( controlPointTest != null)
			{
				NGUITools.SetActive(DownArrowButton.gameObject, true);
			}
		}
	}
}
