using UnityEngine;

/// <summary>
/// Drops a newly spawned block into its cell along a curve. It is added at run time; while input
/// is locked (a continue offer is open) the drop pauses, and it removes itself when done.
/// </summary>
public class CurveMover : MonoBehaviour, InputLockable {

	public AnimationCurve curve;

	private Vector3 from;
	private Vector3 to;
	private float duration;
	private float progress;
	private bool moving = false;
	private bool locked = false;
	private bool exception = false;

	/// <summary>
	/// target is a world position: the board may move during the drop, and the block must still
	/// land in the row it was spawned for.
	/// </summary>
	public void runDropDown(Vector3 target, float time) {
		if (curve == null || curve.length == 0) {
			GameController gc = GameController.getGameController();
			curve = (gc != null && gc.blockDropCurve != null && gc.blockDropCurve.length > 0)
				? gc.blockDropCurve
				: AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		}
		from = transform.position;
		to = target;
		duration = time;
		progress = 0f;
		moving = true;
	}

	void Update() {
		if (!moving || locked) {
			return;
		}
		progress += duration > 0f ? Time.deltaTime / duration : 1f;
		if (progress >= 1f) {
			transform.position = to;
			moving = false;
			Destroy(this);
			return;
		}
		transform.position = Vector3.LerpUnclamped(from, to, curve.Evaluate(progress));
	}

	public void setLockInput(bool val, bool overrideException) {
		if (exception && !overrideException) {
			return;
		}
		locked = val;
	}

	public void setException(bool val) {
		exception = val;
	}
}
