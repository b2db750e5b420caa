using UnityEngine;
using System.Collections;

/// <summary>
/// A step tutorial over the map, the house builder or a level: the guide says each step's lines,
/// and the step waits for what ends it (a tap, or the player's action on the screen below). The
/// screen's input is locked from init until the last step ends; then the done key is written, the
/// screen given back, the custom notify run and the tutorial removed.
/// A full-screen collider on this object takes the taps for the lines; it is switched off while a
/// step waits for an action, so presses reach the screen below.
/// </summary>
public class HBTutorial : MonoBehaviour {

	public GameObject guide;
	public DialogueNode[] steps;
	/// <summary>
	/// PlayerPrefs key written when the last step ends, "HouseBuilderTutDone" for the house
	/// tutorial; empty when the caller writes its own.
	/// </summary>
	public string doneKey;
	public float startDelay = 0.5f;
	// A line stays at least this long, so the tap that brought it cannot skip it.
	public float tapDelay = 0.5f;
	public float endDelay = 0.5f;

	protected bool actionComplete;

	private HouseBuilder houseBuilder;
	private PlatformLevels platformLevels;
	private GameController gameController;
	private InputLockable screen;

	private HBGuide guideScript;
	private Collider tapCatcher;
	private EventDelegate customNotify;
	private GameObject customPrefab;
	private GameObject customInst;

	private DialogueNode current;
	private int stepIndex;
	private int lineIndex;
	private float lineShownAt;
	private int lastPressFrame = -1;
	private bool started;
	private bool finished;
	private bool peepCentered;

	public void init(HouseBuilder hb) {
		houseBuilder = hb;
		attachTo(hb.uiRoot);
		// HouseBuilder reports friend visits and returns home through this.
		hb.setTutorialNotifier(this);
		begin(hb);
	}

	public void init(PlatformLevels pl) {
		platformLevels = pl;
		attachTo(pl.uiRoot);
		begin(pl);
	}

	public void init(GameController gc) {
		gameController = gc;
		attachTo(gc.UIRoot);
		begin(gc);
	}

	/// <summary>
	/// Run when the tutorial has ended and the screen is given back.
	/// </summary>
	public void setCustomNotify(EventDelegate ed) {
		customNotify = ed;
	}

	/// <summary>
	/// An extra picture shown beside the guide while the tutorial runs.
	/// </summary>
	public void setCreateCustom(GameObject go) {
		customPrefab = go;
		if (started && customInst == null) {
			createCustom();
		}
	}

	/// <summary>
	/// The map and house-builder callers instantiate the prefab at the scene root; its guide is
	/// UI, so it goes under the screen's UI root with its prefab placement.
	/// </summary>
	private void attachTo(GameObject root) {
		if (transform.parent != null || root == null) return;
		transform.SetParent(root.transform, false);
		gameObject.layer = root.layer;
	}

	private void begin(InputLockable lockable) {
		screen = lockable;
		// In the house builder the exception lets spot presses through the lock to the tutorial.
		screen.setException(true);
		screen.setLockInput(true, true);
		guideScript = guide.GetComponent<HBGuide>();
		tapCatcher = GetComponent<Collider>();
		setTapCatcher(true);
		started = true;
		if (customPrefab != null) {
			createCustom();
		}
		guideScript.moveOut();
		StartCoroutine(startSteps());
	}

	private void createCustom() {
		customInst = Utils.AddUIChildToParent(gameObject, customPrefab);
	}

	private IEnumerator startSteps() {
		yield return new WaitForSeconds(startDelay);
		if (steps == null || steps.Length == 0) {
			finish();
		} else {
			beginStep(0);
		}
	}

	private void beginStep(int index) {
		stepIndex = index;
		current = steps[index];
		lineIndex = 0;
		actionComplete = false;
		peepCentered = false;
		showLine();
		applyInput();
		EventDelegate.Execute(current.onStart);
	}

	/// <summary>
	/// A step without text leaves the previous line up.
	/// </summary>
	private void showLine() {
		lineShownAt = Time.time;
		if (current.text != null && lineIndex < current.text.Length) {
			guideScript.setText(current.text[lineIndex]);
		}
	}

	private bool moreLines() {
		return current.text != null && lineIndex < current.text.Length - 1;
	}

	private void applyInput() {
		DialogueNode.EndsOn e = current.endsOn;
		setTapCatcher(moreLines() || e == DialogueNode.EndsOn.TAP);
		if (platformLevels != null && e == DialogueNode.EndsOn.GO_HOME) {
			platformLevels.setHomeOverride(true);
		}
	}

	private void setTapCatcher(bool val) {
		if (tapCatcher != null) {
			tapCatcher.enabled = val;
		}
	}

	/// <summary>
	/// NGUI press on the tap catcher; PlatformLevels also forwards the map's presses here.
	/// </summary>
	public void OnPress(bool isDown) {
		if (!isDown || current == null) return;
		if (Time.time - lineShownAt < tapDelay) return;
		if (moreLines()) {
			lineIndex++;
			showLine();
			applyInput();
		} else if (current.endsOn == DialogueNode.EndsOn.TAP) {
			endStep();
		}
	}

	/// <summary>
	/// HouseBuilder calls this for a spot or star under both the press and the release; only the
	/// press counts.
	/// </summary>
	public void onPressed() {
		if (Time.frameCount == lastPressFrame) return;
		if (!Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0)) return;
		lastPressFrame = Time.frameCount;
		reached(DialogueNode.EndsOn.PRESS);
	}

	public void purchaseBuilding() {
		reached(DialogueNode.EndsOn.BUILT);
	}

	public void catchStar() {
		reached(DialogueNode.EndsOn.STAR);
	}

	public void closeChest() {
		reached(DialogueNode.EndsOn.CHEST);
	}

	public void notifyFriendPressed() {
		reached(DialogueNode.EndsOn.FRIEND);
	}

	/// <summary>
	/// HouseBuilder calls this after every house switch made while input is locked, the visit to
	/// the friend too; only arriving at your own house counts.
	/// </summary>
	public void notifyBackToHome() {
		FriendItem at = HouseBuilder.currentFriend;
		if (at == null || at.you) {
			reached(DialogueNode.EndsOn.BACK_HOME);
		}
	}

	/// <summary>
	/// Ends the step at once, so an action that follows in the same frame (the ready spot's press
	/// and the structure it builds) reaches the next step.
	/// </summary>
	private void reached(DialogueNode.EndsOn e) {
		if (current != null && current.endsOn == e) {
			endStep();
		}
	}

	void Update() {
		if (houseBuilder != null && !finished) {
			// Stars are spots too; they are caught only when a step asks for it. Set here rather
			// than as a step starts: HouseBuilder tells the tutorial of a press before passing it
			// on, and the press that ends a step must still reach the star under it.
			DialogueNode.EndsOn e = current != null ? current.endsOn : DialogueNode.EndsOn.TAP;
			houseBuilder.setIgnoreStarPress(e != DialogueNode.EndsOn.STAR && e != DialogueNode.EndsOn.PRESS);
		}
		if (current == null || moreLines()) return;
		float shown = Time.time - lineShownAt;
		switch (current.endsOn) {
			case DialogueNode.EndsOn.ACTION:
				if (actionComplete && shown >= current.seconds) endStep();
				break;
			case DialogueNode.EndsOn.TIME:
				if (shown >= current.seconds) endStep();
				break;
			case DialogueNode.EndsOn.FRIEND:
				centerOnPeep();
				break;
		}
	}

	/// <summary>
	/// The friend strip is built when the friend data arrives, so the tutorial's friend tile may
	/// come after the step starts.
	/// </summary>
	private void centerOnPeep() {
		if (peepCentered || houseBuilder == null || houseBuilder.facebookPanel == null) return;
		if (houseBuilder.facebookPanel.peepFriend == null) return;
		peepCentered = true;
		houseBuilder.getPeepMarker();
		houseBuilder.centerOnPeep();
	}

	private void endStep() {
		if (stepIndex + 1 < steps.Length) {
			beginStep(stepIndex + 1);
		} else {
			finish();
		}
	}

	private void finish() {
		if (finished) return;
		finished = true;
		current = null;
		setTapCatcher(false);
		if (!string.IsNullOrEmpty(doneKey)) {
			PlayerPrefs.SetString(doneKey, "true");
		}
		if (houseBuilder != null) {
			// The house tutorial's writes were held back until it was done.
			houseBuilder.addAllTutVals();
		}
		PlayerPrefs.Save();
		guideScript.hideText();
		guideScript.moveOut();
		StartCoroutine(leave());
	}

	private IEnumerator leave() {
		yield return new WaitForSeconds(endDelay);
		if (houseBuilder != null) {
			houseBuilder.setIgnoreStarPress(false);
			// The tutorial allowed one purchase and held friend visits back; normal play allows both.
			houseBuilder.tutDoneOnce = false;
			houseBuilder.firstTutDone = true;
			houseBuilder.allowFriendClicks = true;
		}
		screen.setException(false);
		screen.setLockInput(false, true);
		// With no caller to take over, the level is handed back: the cannon phase's tutorial.
		if (gameController != null && customNotify == null) {
			gameController.openTouch();
			gameController.activateCannons();
		}
		if (customNotify != null) {
			customNotify.Execute();
		}
		Destroy(gameObject);
	}
}
