using UnityEngine;

public class Gui : MonoBehaviour
{
	/// <summary>
	/// GUI Events are sort of a global class.
	/// They are used to signify completion of any Gui chain action.
	/// </summary>
	public delegate void
		GuiEvent (Gui sender);
	
	public bool startVisible = false;
	protected bool registered = false;
	
	public string id;
	protected GuiManager manager;
	
	public void Awake()
	{
		localAwake();
	}
	
	protected virtual void localAwake()
	{
	}
	
	/// <summary>
	/// Registers this Gui with the current GuiManager once per id, falling back to the object name
	/// when id is empty, then hides the object unless startVisible is set or a GUIController is
	/// attached.
	/// </summary>
	public void Start()
	{
		if (GuiManager.current == null)
		{
			return;
		}
		
		if (string.IsNullOrEmpty(id))
		{
			id = this.name;
		}
		
		if (!GuiManager.current.hasGui( id))
		{
			GuiManager.current.RegisterGui( this);
		}
		registered = true;
		
		LocalStart();
		
		if (!startVisible && this.GetComponent<GUIController>() == null)
		{
			NGUITools.SetActive(this.gameObject, false);
		}
	}
	
	public virtual void LocalStart()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Game.current == null)
		{
			return;
		}
		
		// If GuiManager was missing at Start, Start is retried every frame.
		if (!registered)
		{
			Start();
		}
		
		localUpdate();
	}
	
	protected virtual void localUpdate()
	{
		
	}
	
	void LateUpdate()
	{
		if (Game.current == null)
		{
			return;
		}
		localLateUpdate();
	}
	
	protected virtual void localLateUpdate()
	{
		
	}
}
