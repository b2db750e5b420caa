/*
 * Scales an item down as it nears either edge widget, using its x position plus its parent's.
 * Within 40 units of the left or right widget, the scale becomes that distance over 40, never
 * below 0.75; anywhere else it is 1.
 */
using UnityEngine;

public class FriendItemShrinker : MonoBehaviour {

	public bool shrinkDown;
	public UIWidget leftWidget;
	public UIWidget rightWidget;

	public void init(UIWidget left, UIWidget right){
		leftWidget = left;
		rightWidget = right;
	}
	
	// Update is called once per frame
	void Update () {
		// A tile taken off the strip (NGUITools.Destroy unparents it) lives on to the end of the frame.
		if(leftWidget == null || transform.parent == null){
			return;
		}
		if(transform.localPosition.x + transform.parent.localPosition.x - leftWidget.transform.localPosition.x < 40){
			doScale(transform.localPosition.x + transform.parent.localPosition.x - leftWidget.transform.localPosition.x);
		} else if(rightWidget.transform.localPosition.x - (transform.localPosition.x + transform.parent.localPosition.x) < 40){
			doScale(rightWidget.transform.localPosition.x - (transform.localPosition.x + transform.parent.localPosition.x));
		} else {
			transform.localScale = new Vector3(1,1,1);
		}
		if(transform.localPosition.x + transform.parent.localPosition.x < (leftWidget.transform.position.x - 400)){
		}
		if(transform.localPosition.x + transform.parent.localPosition.x > (rightWidget.transform.position.x + 400)){
		}
	}

	/// <summary>
	/// At 35 units from an edge the scale is 0.875; at 10 units the distance is clamped to 30,
	/// giving 0.75.
	/// </summary>
	void doScale(float distFromEdge){
		if(distFromEdge <= 30){
			distFromEdge = 30;
		}
		transform.localScale = Vector3.one * (distFromEdge / 40);
	}
}
