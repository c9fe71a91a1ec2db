using System.Collections.Generic;

/// <summary>
/// Shows help boxes one at a time in the help_box Gui, in the order they were queued. The Gui takes
/// and drops the input for the box it shows, and calls dismissHelpBox when the box is done.
/// </summary>
public class Service_HelpBox : Service
{
	private Queue<QueuedBox> queue = new Queue<QueuedBox>();
	private QueuedBox current;

	/// <summary>
	/// Dropped when the player has turned the help box tutorials off.
	/// </summary>
	public void queueHelpBox(QueuedBox box)
	{
		if (myProfileManager.currentProfile.getVar(Constants.HELP_BOX_HIDE_VAR) > 0) return;

		queue.Enqueue(box);
		if (current == null) showNext();
	}

	/// <summary>
	/// Closes the box on show, runs its script and shows the next one.
	/// </summary>
	public void dismissHelpBox()
	{
		if (current == null) return;

		string script = current.script;
		close();
		if (!string.IsNullOrEmpty(script)) Service.get<Service_Scripting>().runScript(script);
		if (current == null) showNext();
	}

	public void clearHelpBoxQueue()
	{
		queue.Clear();
		close();
	}

	private void showNext()
	{
		if (queue.Count == 0) return;

		current = queue.Dequeue();
		GuiManager.current.helpBox.show(current);
	}

	private void close()
	{
		if (current == null) return;

		current = null;
		GuiManager.current.helpBox.hide();
	}
}
