using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Controls every function for the penguin emotes.
public class BasePenguinEmoter : MonoBehaviour {

	public TweenScale bouncer;				
	public UITexture face;					
	public Texture fireFace;
	public Texture neutralFace;
	public Texture happyFace;
	public Texture tongueFace;
	public Texture determinedFace;
	public Texture determinedTongue;
	public Texture excitedFace;
	public Sprite fireSprite;
	public Texture lightningFace;

	private Queue<Texture> faceQueue;		//The queued Faces

	private GameController gm;				

	private float waitTime;					//Idle wait time
	private float lastFaceShow;				//The last time a face was seen
	public bool showingFace;				//Are we currently showing a face?
	private float lockTime;					//The time of the last lock

	public bool faceLocked;					//Are we face locked?
	public bool powerupFaceLocked;			//Are we powerup locked?

	void Awake () {				//Do Init Stuff
		faceQueue=new Queue<Texture>();
		setWait();
		lastFaceShow=Time.time;

		gm=GameController.getGameController();
	}

	//Pre:	fce is the face we wish to show
	//Post:	Will begin the coroutine cycle for showing the face
	private void showFace(Texture fce){
		lastFaceShow=Time.time;

		setWait();

		if(powerupFaceLocked){
			return;
		}

		if(gameObject.activeInHierarchy){
			StartCoroutine(showFaceInternal(fce));
		}
	}

	//Pre:	Pushed fce onto the queue
	//Post: Face queue engine
	IEnumerator showFaceInternal(Texture fce){
		// At most one face waits in the queue; further requests while one is pending are dropped.
		if(faceQueue.Count>0){
			yield break;
		}
		// If a face is already showing, the new one is queued and a neutral bounce plays while the
		// running loop picks it up.
		if(showingFace&&faceQueue.Count==0){
			faceQueue.Enqueue(fce);
			face.mainTexture=neutralFace;
			bouncer.ResetToBeginning();
			bouncer.PlayForward();
			yield break;
		}else{
			faceQueue.Enqueue(fce);
		}
		showingFace=true;
		while(faceQueue.Count>0){

			face.mainTexture=faceQueue.Dequeue();
			// When touch is closed the face is set but the loop ends without bouncing or reverting
			// to neutral.
			if(!gm.touchOpen){
				showingFace=false;
				yield break;
			}

			bouncer.ResetToBeginning();
			bouncer.PlayForward();

			yield return new WaitForSeconds(1.5f);
			
			// A powerup lock during the 1.5 second hold leaves the face as is and ends the loop, so
			// reset's neutral face starts a new one.
			if(powerupFaceLocked){
				showingFace=false;
				yield break;
			}

			face.mainTexture=neutralFace;
			bouncer.ResetToBeginning();
			bouncer.PlayForward();
		}
		showingFace=false;
	}

	private void FixedUpdate(){
		if(powerupFaceLocked){
			return;
		}
		// Clears faceLocked six seconds after lockTime; only lockHype sets lockTime, and it also
		// sets powerupFaceLocked, which stops this method before that check.
		if(faceLocked&&Time.time-lockTime>6){
			faceLocked=false;
		}

		if(gm!=null&&gm.touchOpen){
			if(Time.time-lastFaceShow>waitTime){
				// After 12 to 18 idle seconds, picks randomly between neutral and
				// determined-tongue, skipping whichever is already shown.
				System.Action [] actionArr=new System.Action[2];
				int actionCount=0;
				if(face.mainTexture!=neutralFace){
					actionArr[actionCount++]=showNeutral;
				}
				if(face.mainTexture!=determinedTongue){
					actionArr[actionCount++]=showDeterminedTounge;
				}
				int randNum=Random.Range(0,actionCount);
				actionArr[randNum].Invoke();
			}
		}
	}

	public void showHappy(){
		showFace(happyFace);
	}

	public void showDetermined(){
		showFace(determinedFace);
	}

	public void showDeterminedTounge(){
		showFace(determinedTongue);
	}

	public void showNeutral(){
		showFace(neutralFace);
	}

	public void showNeutralTongue(){
		showFace(tongueFace);
	}

	public void showExcited(){
		showFace(excitedFace);
	}

	private void setWait(){
		waitTime=Random.Range(12f,18f);
	}

	/// <summary>
	/// Shows excited and locks out every other face until reset.
	/// </summary>
	public void lockHype(){
		face.mainTexture=excitedFace;
		bouncer.ResetToBeginning();
		bouncer.PlayForward();
		lockTime=Time.time;
		powerupFaceLocked=true;
	}

	public void faceReset(){
		face.mainTexture=neutralFace;
	}

	public void reset(){
		powerupFaceLocked=false;
		setWait();
		faceLocked=false;
		// A new queue drops any face left waiting.
		faceQueue=new Queue<Texture>();
		showNeutral();
		lastFaceShow=Time.time;
	}

	public void showFireFace(){
		face.mainTexture=fireFace;
		doPowerupBounce();
	}

	public void showElectricFace(){
		face.mainTexture=lightningFace;
		doPowerupBounce();
	}

	private void doPowerupBounce(){
		bouncer.ResetToBeginning();
		bouncer.PlayForward();
		powerupFaceLocked=true;
	}
}
