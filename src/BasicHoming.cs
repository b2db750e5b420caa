using UnityEngine;
using System.Collections;

public class BasicHoming : MonoBehaviour {

	public TweenPosition tp;			//The public tweener
	public TweenPosition curveTween;	//Optional!
	public GameObject targ;				//Target
	public GameObject trailCore;		//The action of the trails

	//Pre:	from is the starting position
	//		to is the target position
	//		curveTo is and optional curve tweener (for curved trails)
	//		duration is the time the homing should last
	//		del is called on completion of trail
	//		targ is the target game object
	//		curveAmount is optional
	//Post:	Will tween towards the target and call del when done
	public IEnumerator runHoming(Vector3 from,Vector3 to,Vector3 curveTo,float duration,HomingDelegate del,GameObject targ,float curveAmount=2.6f){	
		tp.from=from;
		tp.to=to;
		tp.duration=duration;
		tp.PlayForward();
		this.targ=targ;
		if(curveTween!=null){
			curveTween.from=new Vector3(Random.Range(-curveAmount,curveAmount),0,0);
			curveTween.to=curveTo;
			curveTween.duration=duration;
			curveTween.PlayForward();
		}
		yield return new WaitForSeconds(duration);

		// One extra frame lets the tweens finish their final step before del runs.
		yield return null;
		del(gameObject,targ);
	}

	public void trailDestroy(){
		StartCoroutine(destroyInternal());
	}

	/// <summary>
	/// Waits 0.9 seconds so the trail can fade, then deactivates it and rewinds the tween for
	/// reuse.
	/// </summary>
	IEnumerator destroyInternal(){
		yield return new WaitForSeconds(0.9f);
		gameObject.SetActive(false);
		tp.ResetToBeginning();
	}

	public delegate void HomingDelegate(GameObject go,GameObject target);
}
