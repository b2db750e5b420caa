using UnityEngine;

/// <summary>
/// The character of a level's interactive preview (InteractPreview): it flies in beside the text
/// box, or beside the power-up bar in a card tutorial, and once there the text box opens and taps
/// count. It flies off again when the preview hides.
/// </summary>
public class TutorialGuide : MonoBehaviour {

	/// <summary>
	/// On this object, disabled: from off-screen to the guide's place beside the text box.
	/// InteractPreview.revealCardTut flies back to its "to" with TweenPosition.Begin.
	/// </summary>
	public TweenPosition flyOutTween;
	// Local position beside the power-up bar, where a card tutorial points.
	public Vector3 cardSpot;
	public float flyTime = 0.5f;
	// Replayed at each line: the guide reacts as it speaks.
	public UITweener talkTween;

	private Vector3 awayPos;
	// The other flights; its own tween group, so that TweenPosition.Begin on this object takes
	// flyOutTween and not this.
	private TweenPosition moveTween;
	private InteractPreview ip;

	void Awake() {
		awayPos = flyOutTween.from;
		flyOutTween.enabled = false;
		transform.localPosition = awayPos;
		moveTween = gameObject.AddComponent<TweenPosition>();
		moveTween.tweenGroup = 1;
		moveTween.enabled = false;
	}

	/// <summary>
	/// Every guide type flies the same way; NORMAL is the only one.
	/// </summary>
	public void flyOut(InteractPreview preview, GuideType guideType) {
		ip = preview;
		moveTween.enabled = false;
		flyOutTween.from = awayPos;
		flyOutTween.tweenFactor = 0f;
		EventDelegate.Add(flyOutTween.onFinished, arrived, true);
		flyOutTween.PlayForward();
	}

	/// <summary>
	/// Also called when the ball comes back in a card tutorial, for the second set of lines.
	/// </summary>
	public void flyOutCard(InteractPreview preview) {
		ip = preview;
		flyOutTween.enabled = false;
		moveTo(cardSpot, arrived);
	}

	public void notify() {
		if (talkTween != null) {
			talkTween.ResetToBeginning();
			talkTween.PlayForward();
		}
	}

	public void finish() {
		flyOutTween.enabled = false;
		moveTo(awayPos, null);
	}

	private void arrived() {
		ip.showTextBox();
	}

	private void moveTo(Vector3 pos, EventDelegate.Callback done) {
		moveTween.from = transform.localPosition;
		moveTween.to = pos;
		moveTween.duration = flyTime;
		moveTween.onFinished.Clear();
		if (done != null) {
			EventDelegate.Add(moveTween.onFinished, done, true);
		}
		moveTween.tweenFactor = 0f;
		moveTween.PlayForward();
	}
}
