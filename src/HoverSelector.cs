/*
 * Marks the linked selector as selected when a drag passes over this object, and forwards clicks
 * to the linked button's object.
 */
using UnityEngine;

public class HoverSelector : MonoBehaviour {

	public LGenSelector selector;
	public UIButton button;

	void OnDragOver()
	{
		selector.setSelected();


	}
	void OnClick()
	{
		button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
	void OnSelect()
	{
		

	}
	void OnDragOver(GameObject go)
	{

	}

}
