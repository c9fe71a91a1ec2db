/*
 * Base type for GUI windows that can be opened, closed and given string parameters, with events
 * raised on open and close.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GuiWindow : Gui {
	
	public GuiEvent OnClose = null;
	public GuiEvent OnOpen = null;

	#region public methods
	public abstract void Open();
	public abstract void Close();

	public abstract void Enqueue( Dictionary<string, string> parameters );
	#endregion
}
