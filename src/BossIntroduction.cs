/*
 * Runs a staged introduction. init adds the intro window under the UI root, gives it a close
 * callback and a custom show object, adds a backing panel and turns touch off. When the tutorial
 * calls back, the intro is destroyed and either the animated panel appears or, with dontDoAnim,
 * the backing fades straight out. A button press reverses the animated panel's scale and fades the
 * backing, then either sets up a new TapInteractData previewer or clears the controller's
 * previewer before destroying this object.
 */
using UnityEngine;
using System.Collections;

//Powerup specific:
//The main management of the show powerup button
public class BossIntroduction : InteractData, CustomNotify {

	public GameObject basePowerupIntro;		//The introduction window for this powerup
	public GameObject animatedPowerup;		//The animated version
	public GameObject backingPanelTween;	//The final panel to tween out
	public GameObject hand;					//The hand
	public GameObject walrusPenguinShow;	//The walrusTexture
	public bool dontDoAnim;					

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

	void Awake () {
	
	}

	//Pre:	secondary is true if this is from a durian click
	//Post: Init stuff
	public override void init(bool secondary=false){
		lastNotified=Time.time;
		gm=GameController.getGameController();
		baseInstance=NGUITools.AddChild(gm.UIRoot,basePowerupIntro);

		baseInstance.GetComponent<HBTutorial>().setCustomNotify(new EventDelegate(delegate() {
			closeSetup();
		}));
		baseInstance.GetComponent<HBTutorial>().setCreateCustom(walrusPenguinShow);

		baseInstance.GetComponent<HBTutorial>().init(gm);
		backingInst=Utils.AddUIChildToParent(gm.UIRoot,backingPanelTween);
		gm.touchOpen=false;
	}

	//Post: Closes the front instance
	public void closeSetup(){
		StartCoroutine(closeBaseSetupPreview());
	}

	public override void notify(){}

	IEnumerator closeBaseSetupPreview(){
		Destroy(baseInstance);
		if(dontDoAnim){
			StartCoroutine(closePreview());
		}else{
			animatedInstance=NGUITools.AddChild(gm.UIRoot,animatedPowerup);
			animatedInstance.transform.localPosition=animatedPowerup.transform.localPosition;						
		}
		yield return null;
	}

	public override void notifyButtonPressed(){
		StartCoroutine(closeAnimatedInstance());
	}

	public override void notifyPowerupPressed (){}

	IEnumerator closeAnimatedInstance(){
		animatedInstance.GetComponent<TweenScale>().PlayReverse();
		backingInst.GetComponentInChildren<TweenAlpha>().Toggle();
		// Each 0.4 second wait lets the reverse scale and the alpha fade play before their objects
		// are destroyed.
		yield return new WaitForSeconds(0.4f);
		Destroy(animatedInstance);
		Destroy(backingInst);
		yield return new WaitForSeconds(0.4f);
		if(tid!=null){
			// The spawned TapInteractData is initialised and set as the controller's previewer
			// before this object is destroyed.
			GameObject go=Instantiate(tid);
			tidInstance=go.GetComponent<TapInteractData>();
			tidInstance.init();
			gm.previewer=tidInstance;
			Destroy(baseInstance);
			Destroy (gameObject);
		}else{
			gm.clearPreviewer();
			Destroy(gameObject);			
		}
	}

	IEnumerator closePreview(){
		backingInst.GetComponentInChildren<TweenAlpha>().Toggle();
		yield return new WaitForSeconds(0.4f);
		Destroy(backingInst);	
		yield return new WaitForSeconds(0.4f);
		gm.clearPreviewer();
		Destroy(gameObject);
	}
	
	public bool ready(){
		return true;
	}
}
