/*
 * Sweeps a cannon back and forth in a coroutine started from Start. Each pass rotates it on Z
 * between -62.5 and 62.5 degrees over 1.5 seconds and sends the game controller a matching
 * horizontal aim point. While the controller's startFiring flag is set, the sweep pauses and the
 * boom scale tween replays every 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class AutoCannon : MonoBehaviour {
	private GameController gm;

	public Vector3 currentAngle;

	public float yParams;
	public float xParams;

	public TweenScale boomScale;

	// Use this for initialization
	void Start () {
		gm=GameController.getGameController();
		StartCoroutine(rollingTarget());	
	}


	void Update(){

	}

	IEnumerator rollingTarget(){
		bool goingUp=true;
		bool goingDown=false;
		float currentX=0;
		float currentY=-yParams;
		float totalTime=1.5f;
		float startTime=0f;
		while(true){
			while(gm.startFiring){
				boomScale.ResetToBeginning();
				boomScale.PlayForward();
				yield return new WaitForSeconds(0.1f);
			}

			startTime+=Time.deltaTime;
			// percent grows with accumulated frame time; after 0.75 seconds it is 0.5, so curZ is
			// 0 and currentX is 0.
			float percent=startTime/totalTime;

			currentY+=Mathf.Lerp(-yParams,yParams,percent);
			float actY=Mathf.Abs(currentY);

			if(goingUp){
				currentX=Mathf.Lerp(xParams,-xParams,percent);
				gm.setCannonAutoTarget(new Vector2(currentX,1));

				float curZ=Mathf.Lerp(-62.5f,62.5f,percent);
				transform.rotation=Quaternion.Euler(new Vector3(0,0,curZ));
				// Mathf.Lerp clamps percent at 1, so once 1.5 seconds have built up curZ equals
				// 62.5 exactly, and the direction flips with the timer reset.
				if(curZ>=62.5f){
					goingUp=false;
					startTime=0;
					currentY=-yParams;
				}
			}else{
				currentX=Mathf.Lerp(-xParams,xParams,percent);
				gm.setCannonAutoTarget(new Vector2(currentX,1));

				float curZ=Mathf.Lerp(62.5f,-62.5f,percent);
				transform.rotation=Quaternion.Euler(new Vector3(0,0,curZ));
				if(curZ<=-62.5f){
					goingUp=true;
					startTime=0;
					currentY=-yParams;
				}
			}
			yield return null;
		}
	}
}
