/*
 * Runs the drop-down powerup introduction as a chain of UI steps. init shows an HBTutorial panel
 * and a backing panel and turns off gm.touchOpen, and the panel's custom notify calls closeSetup,
 * which swaps it for the animated powerup. A later button press closes that, creates the
 * TapInteractData preview from tid, makes it gm.previewer and destroys this object.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
public class DropDownIntroduction : InteractData , CustomNotify{
	public GameObject basePowerupIntro;
	public GameObject animatedPowerup;	
	public GameObject backingPanelTween;	
	public GameObject hand;
	public GameObject walrusPenguinShow;
	private GameObject baseInstance;
	private GameObject animatedInstance;
	private GameObject backingInst;
	private GameObject handInst;
	private float startTime;
	private GameController gm;

	public string initialPanelText;
	private bool animatedShown;
	private float lastNotified;

	public GameObject tid;
	public TapInteractData tidInstance;

	void Awake(){
		
	}

	public override void init(bool secondary = false){
		lastNotified = Time.time;
		gm = GameController.getGameController ();
		baseInstance = NGUITools.AddChild (gm.UIRoot, basePowerupIntro);
		// closeSetup is wired as the tutorial's notify callback before the HBTutorial's init call,
		// so the panel can end this step.
		baseInstance.GetComponent<HBTutorial> ().setCustomNotify (new EventDelegate (() => {
			closeSetup();
		}));

		baseInstance.GetComponent<HBTutorial> ().setCreateCustom (walrusPenguinShow);
		baseInstance.GetComponent<HBTutorial> ().init (gm);
		backingInst = Utils.AddUIChildToParent (gm.UIRoot, backingPanelTween);
		gm.touchOpen = false;
	}

	public void closeSetup(){

		StartCoroutine (closeBaseSetupPreview ());
	}

	public override void notify ()
	{
	}


	IEnumerator closeBaseSetupPreview(){
		Destroy (baseInstance);
		animatedInstance = NGUITools.AddChild (gm.UIRoot, animatedPowerup);			
		// Copies the prefab's local position onto the new child, so it keeps the placement set on
		// the prefab.
		animatedInstance.transform.localPosition = animatedPowerup.transform.localPosition;
		yield return null;
	}

	public override void notifyButtonPressed()
	{

		StartCoroutine (closeAnimatedInstance ());
	}

	public override void notifyPowerupPressed()
	{
	}

	IEnumerator closeAnimatedInstance()
	{
		animatedInstance.GetComponent<TweenScale> ().PlayReverse ();
		backingInst.GetComponentInChildren<TweenAlpha> ().Toggle();
		// The 0.4 s wait lets the reverse scale and the alpha toggle play before both objects are
		// destroyed.
		yield return new WaitForSeconds (0.4f);
		Destroy (animatedInstance);
		Destroy (backingInst);
		yield return new WaitForSeconds (0.4f);
		GameObject go = Instantiate (tid);
		tidInstance = go.GetComponent<TapInteractData>();
		tidInstance.init ();
		gm.previewer = tidInstance;
		Destroy (baseInstance);
		Destroy (this.gameObject);
	}

	public bool ready(){
		return true;
	}
}
