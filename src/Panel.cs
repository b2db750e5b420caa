using UnityEngine;

/// <summary>
/// Base of the NGUI panels. show activates the panel, plays its tween forward and calls onShow;
/// hide plays the tween back and calls onHide, and once it has closed the panel is deactivated
/// and the hide's callback and then closeOverride run. A callback given to show runs once the
/// panel has opened.
/// </summary>
public abstract class Panel : MonoBehaviour {

	public UITweener tween;

	public bool open;

	/// <summary>
	/// Set by whoever opened the panel to get control back when it closes; runs once, on the
	/// next close.
	/// </summary>
	public EventDelegate closeOverride;

	// Counted so that a callback of a tween that was turned around before it finished is skipped.
	private int showCount;
	private int hideCount;

	public abstract void onShow();

	public abstract void onHide();

	public bool isOpen() {
		return open;
	}

	public void show(EventDelegate ed = null) {
		showCount++;
		int shown = showCount;
		int hidden = hideCount;
		gameObject.SetActive(true);
		open = true;
		if (tween != null) {
			tween.PlayForward();
		}
		onShow();
		whenTweenDone(delegate {
			if (showCount != shown || hideCount != hidden) {
				return;
			}
			if (ed != null) {
				ed.Execute();
			}
		});
	}

	public void hide(EventDelegate ed = null) {
		hideCount++;
		int shown = showCount;
		open = false;
		if (tween != null) {
			tween.PlayReverse();
		}
		onHide();
		whenTweenDone(delegate {
			if (showCount != shown) {
				return;
			}
			// Deactivated before the callbacks, so that one of them may show the panel again.
			gameObject.SetActive(false);
			if (ed != null) {
				ed.Execute();
			}
			EventDelegate over = closeOverride;
			closeOverride = null;
			if (over != null) {
				over.Execute();
			}
		});
	}

	/// <summary>
	/// Runs the callback once the tween finishes, or at once if there is no tween to wait for.
	/// </summary>
	private void whenTweenDone(EventDelegate.Callback done) {
		if (tween == null || !tween.gameObject.activeInHierarchy) {
			done();
			return;
		}
		EventDelegate.Add(tween.onFinished, new EventDelegate(done), true);
	}
}
