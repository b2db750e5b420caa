/*
 * Shows a blackout backdrop with the panel and fades it out once the hide tween finishes.
 */
using UnityEngine;

public class GemConfirmPanel : Panel {

	public TweenScale tweenScale;
	public BlackoutPanel bp;

	public override void onHide () {
		this.tween.onFinished.Add(new EventDelegate(delegate(){ 
			bp.TweenOut();
		}));
	}

	public override void onShow () {
		bp.TweenIn();
	}
}
