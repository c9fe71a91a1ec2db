/*
 * Holds one global queue of GUI windows and shows them one at a time. Update opens the head of the
 * queue when no window is active and the queue is not paused. The window's close event then clears
 * the active slot so the next one can open. Enqueue adds a window at the back and Push adds it at
 * the front.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class WindowQueue {

    public static WindowQueue Instance = new WindowQueue();

	public List<GuiWindow> Queue = new List<GuiWindow>();
	public GuiWindow ActiveGui;

	private bool Paused = false;

	public void Enqueue( GuiWindow item ) {
		// Skips only a duplicate of the last entry or of the active window; the same window can
		// still appear earlier in the queue.
		if( Queue.Count > 0 ) {
			if( Queue[Queue.Count-1] == item ) {
				return;
			}
		}

		if( ActiveGui != null ) {
			if( ActiveGui == item ) {
				return;
			}
		}

		Queue.Add ( item );
	}

	public bool Contains( GuiWindow item ) {
		for (int i = 0; i < Queue.Count; i++) {
			if( Queue[i] == item ) {
				return true;
			}
		}
		if( ActiveGui != null ) {
			if( ActiveGui == item ) {
				return true;
			}
		}

		return false;
	}

    public void Push(GuiWindow item)
    {
        // Only the front entry and the active window are checked for duplicates.
        if (Queue.Count > 0)
        {
            if (Queue[0] == item)
            {

                return;
            }
        }
        if (ActiveGui != null)
        {
            if (ActiveGui == item)
            {
                return;
            }
        }
        // Rebuilds the list with the item first, which has the same effect as inserting at index
        // 0.
        List<GuiWindow> temp = new List<GuiWindow>(Queue);
        Queue.Clear();
        Queue.Add(item);
        Queue.AddRange(temp);
    }

    public GuiWindow Dequeue()
    {
        // An empty queue throws here; Update and ForceNextWindow check Count first.
        GuiWindow item = Queue[0];
        Queue.RemoveRange(0, 1);

        return item;
    }

	public void Remove(GuiWindow item) {
		if( Queue.Contains(item) ) {
			Queue.Remove(item);
		}
	}
	
	public void Update() {
        // Nothing opens while a scene transition's mode is RELOADING_GUI or earlier.
        if (Game.current.sceneTransition != null && Game.current.sceneTransition.CurrentMode <= SceneTransition.Mode.RELOADING_GUI)
		{
			return;
		}
		if( Queue.Count > 0 && !Paused ) {
			if( ActiveGui == null ) {
				ActiveGui = Dequeue();
				// Subscribing to OnClose lets WindowDismissed free the slot when this window
				// closes.
				ActiveGui.OnClose += WindowDismissed;
				ActiveGui.Open();
			}
		}
	}
	
	/// <summary>
	/// Same as Update but without the scene-transition check.
	/// </summary>
	public void ForceNextWindow() {
		if( Queue.Count > 0 && !Paused ) {
			if( ActiveGui == null) {
				ActiveGui = Dequeue();
				ActiveGui.OnClose += WindowDismissed;
				ActiveGui.Open();
			}
		}
	}
	
	public void WindowDismissed(Gui gui) {
		// Close events from windows other than the active one are ignored.
		if( ActiveGui == gui as GuiWindow) {
			ActiveGui.OnClose -= WindowDismissed;
			ActiveGui = null;
		}
	}
	
	public void Pause() {
		Paused = true;
	}
	
	public void UnPause() {
		Paused = false;
	}
}
