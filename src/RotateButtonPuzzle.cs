using UnityEngine;

/// <summary>
/// Base class that lets a RotateButton report to any puzzle; by default CheckWinState does nothing.
/// </summary>
public class RotateButtonPuzzle : MonoBehaviour
{
    // Pure virtual placeholder
    public virtual void CheckWinState()
    {
    }
}
