/*
 * Shows a connecting-to-Facebook panel whose text animates dots while loading, then reports
 * success or failure. loadDone or loadFailed set the final text and reveal the done button once
 * textUpTween finishes. Update does the same reveal after 14 real seconds if neither call arrives.
 * close plays the exit tweens, runs the optional callback at once and destroys the panel when the
 * scale tween ends.
 */
using UnityEngine;
using TMPro;

public class FacebookLoadPanel : MonoBehaviour {

	public TextMeshPro text;
	public GameObject doneButton;

	public TweenScale scaleTween;
	public TweenPosition textUpTween;

	public TweenAlpha backPanelAlphaTween;

	private string doneText;
	private bool currentlyLoading;
	private float startTime;
	private bool failed;
	private bool finished;
	private bool homeBuilder;

	private System.Action onCloseCallback;

	private float lastTick;
	private int tickCount;
	private bool buttonUp;

	public FacebookLoadPanel(){}
	
	public void init(bool hbScene, System.Action onClose = null){
		homeBuilder = hbScene;
		startTime = Time.realtimeSinceStartup;
		currentlyLoading = true;
		lastTick = Time.time;
		text.text = "Connecting to facebook\n   ";
		onCloseCallback = onClose;
	}

	public void loadDone(){
		finished = true;
		currentlyLoading = false;
		doneText = "Loading done!";
		text.text = doneText;
		EventDelegate.Add (textUpTween.onFinished, ()=> {
			setDoneButton ();
		});
		textUpTween.PlayForward ();
	}

	public void loadFailed(){
		finished = true;
		currentlyLoading = false;
		doneText = "Problem connecting. Please check your connection!";
		text.text = doneText;
		EventDelegate.Add (textUpTween.onFinished, ()=> {
			setDoneButton ();
		});
		textUpTween.PlayForward ();
	}

	void setDoneButton(){
		doneButton.SetActive (true);
	}

	public void close(){
		EventDelegate.Add (scaleTween.onFinished, destroy);
		backPanelAlphaTween.PlayForward ();
		scaleTween.PlayReverse ();
		if (homeBuilder) {
			HouseBuilder.getHouseBuilder ().setPanelActive (false);
		}
		if (onCloseCallback != null) {
			onCloseCallback ();
		}
	}

	void destroy(){
		Destroy (this.gameObject);
	}

	// Update is called once per frame
	void Update () {
		if (finished) {
			return;
		}
		// Uses realtimeSinceStartup, which ignores Time.timeScale, while the dot ticks use
		// Time.time.
		if (Time.realtimeSinceStartup - startTime > 14) {
			EventDelegate.Add (textUpTween.onFinished, ()=> {
				setDoneButton ();
			});
			textUpTween.PlayForward();
			finished = true;
		}
		if (currentlyLoading && Time.time - lastTick > 1) {
			text.text = "Connecting to facebook\n   ";
			// tickCount cycles 0, 1, 2, 3, so the text shows no dots, then one, two and three,
			// changing about once a second.
			if (tickCount == 4) {
				tickCount = 0;
			}
			for (int i = 0; i < tickCount; i++) {
				text.text += ".";
			}
			tickCount += 1;
			lastTick = Time.time;
		}
		if (!currentlyLoading) {
			text.text = doneText;
		}
	}
}
