/*
 * Keeps the target object active while any collection in Collection.collections is full, and
 * inactive otherwise. It is toggled only when its state actually differs.
 */
using UnityEngine;

public class UICheckCollectionFullStatus : MonoBehaviour {
	
	public GameObject objectToSetActive;
	
	void Update()
	{
		foreach(Collection collection in Collection.collections) 
		{
			if (collection.IsFull) 
			{
				setActive(true);			
				return;
			}
		}
		
		setActive(false);
	}
	
	// setActive
	private void setActive(bool status)
	{
		if (NGUITools.GetActive(objectToSetActive) != status)
		{
			NGUITools.SetActive(objectToSetActive, status);
		}
	}
}
