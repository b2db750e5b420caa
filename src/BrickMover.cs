using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on the board object (GameController.brickParent) and slides the whole board down: in
/// block-drop levels one row per wave, in fixed levels by the rows cleared, in rocket levels by the
/// rows the rocket penguin climbed. While locked or held the slide pauses where it is.
/// </summary>
public class BrickMover : MonoBehaviour, InputLockable {

	public float moveTime = 0.6f;
	public float dropTime = 0.3f;

	public bool doingMove;

	Vector3 fromPos;
	Vector3 toPos;
	Vector3 homePos;
	Vector3 target;
	TweenPosition tween;
	LevelControl level;
	int pendingRows;
	bool locked;
	bool exception;
	bool hold;

	void Awake() {
		homePos = transform.localPosition;
	}

	/// <summary>
	/// from is where reset puts the board and to is where move takes it.
	/// </summary>
	public void setPositions(Vector3 from, Vector3 to) {
		fromPos = from;
		toPos = to;
	}

	/// <summary>
	/// A new level starts with the board back where the scene placed it and nothing pending.
	/// </summary>
	public void init(LevelControl lc) {
		level = lc;
		stopTween();
		transform.localPosition = homePos;
		pendingRows = 0;
		hold = false;
		locked = false;
		exception = false;
	}

	public void reset() {
		stopTween();
		transform.localPosition = fromPos;
		pendingRows = 0;
	}

	public void move() {
		slideTo(toPos, moveTime);
	}

	/// <summary>
	/// One block-drop wave: the board moves down one row from where it is headed.
	/// </summary>
	public void runDropDown() {
		float rowHeight = GameController.getGameController().getModBrickHeight();
		slideTo(headedTo() - new Vector3(0f, rowHeight, 0f), dropTime);
	}

	/// <summary>
	/// Rocket levels: each row the penguin climbs near the top adds one row to the next follow.
	/// </summary>
	public void addTargetMove() {
		pendingRows++;
	}

	/// <summary>
	/// Moves the board by the rows added since the last follow. Levels with rocketLevelFollowAdjust
	/// also scroll far enough to bring the rocket penguin back down to rocketLevelFollowHeight.
	/// </summary>
	public void engageFollow() {
		GameController gc = GameController.getGameController();
		float rowHeight = gc.getModBrickHeight();
		int rows = pendingRows;
		if (level != null && level.rocketLevelFollowAdjust && gc.rocketPengInst != null && rowHeight > 0f) {
			float above = gc.rocketPengInst.transform.position.y - level.rocketLevelFollowHeight;
			rows = Mathf.Max(rows, Mathf.CeilToInt(above / rowHeight));
		}
		pendingRows = 0;
		if (rows <= 0) {
			return;
		}
		toPos = headedTo() - new Vector3(0f, rowHeight * rows, 0f);
		move();
	}

	public void setHold(bool val) {
		hold = val;
		applyPause();
	}

	public void setLockInput(bool val, bool overrideException) {
		if (exception && !overrideException) {
			return;
		}
		locked = val;
		applyPause();
	}

	public void setException(bool val) {
		exception = val;
	}

	/// <summary>
	/// The end of the slide under way, else where the board stands (GameController may have placed
	/// it directly).
	/// </summary>
	Vector3 headedTo() {
		return doingMove ? target : transform.localPosition;
	}

	void slideTo(Vector3 to, float time) {
		target = to;
		tween = TweenPosition.Begin(gameObject, time, to);
		if (!tween.enabled) {
			doingMove = false;
			return;
		}
		doingMove = true;
		// Board motion is game time, so it stops while the card view freezes time.
		tween.ignoreTimeScale = false;
		EventDelegate.Add(tween.onFinished, onSlideDone, true);
		applyPause();
	}

	void onSlideDone() {
		doingMove = false;
	}

	void stopTween() {
		if (tween != null) {
			tween.enabled = false;
		}
		doingMove = false;
	}

	void applyPause() {
		if (tween == null || !doingMove) {
			return;
		}
		tween.enabled = !(locked || hold);
	}
}
