/*
 * Shows one profile name as a radio-style checkbox row. A checked row shows its background and
 * writes its name into the parent list's Selected.
 */
using UnityEngine;

public class ProfileListItem : MonoBehaviour
{
	public UILabel label;
	public UICheckbox check;
	public UISprite bg;
	
	private Gui_ProfileList Parent;
	
	public void Init(string name, string selected, Gui_ProfileList parent)
	{
		Parent = parent;
		
		label.text = name;
		if(selected == name)
		{
			check.startsChecked = true;
			// Called directly so that the preselected row is highlighted and sets Selected at
			// once.
			ValueChanged();
		}
		// Sharing the parent as radioButtonRoot makes all rows one group, so only one can be
		// checked.
		check.radioButtonRoot = parent.transform;
	}
	
	public void ValueChanged()
	{
		if(check.isChecked)
		{
			bg.alpha = 1f;
			Parent.Selected = label.text;
		}
		else
		{
			bg.alpha = 0f;
		}
	}
}
