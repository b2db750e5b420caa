/*
 * When any object enters this trigger, the handler activates it. If the object has a FriendItem,
 * the handler also shows that item's selected-scale object and enables the component.
 */
using UnityEngine;

public class SideActivator : MonoBehaviour
{
	public void OnTriggerEnter(Collider col)
	{
		if (col.gameObject != null)
		{
			col.gameObject.SetActive(value: true);
			if (col.gameObject.GetComponent<FriendItem>() != null)
			{
				col.gameObject.GetComponent<FriendItem>().selectedScale.gameObject.SetActive(value: true);
				col.gameObject.GetComponent<FriendItem>().enabled = true;
			}
		}
	}
}
