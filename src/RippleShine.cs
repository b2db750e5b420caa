/*
 * Sweeps a shine across sprites by animating their fill amount. Once enabled, and after an initial
 * wait, it keeps starting fills on two sprites, with the second lagging by width seconds.
 */
using UnityEngine;
using System.Collections;

public class RippleShine : MonoBehaviour {
	public UIBasicSprite runnerOne;
	public UIBasicSprite runnerTwo;
	public UIBasicSprite runnerThree;
	public UIBasicSprite toOverlay;
	
	public float waitTime;
	
	[Range(0f,1f)]
	public float width;
	
	public float initialWait;
	
	public float speed;

	public bool ignoreEnable;

	// Use this for initialization
	void OnEnable () {
		if(!ignoreEnable)
			run(0f);	
	}

	public void run(float delay){
		StartCoroutine(runShiner(delay));
	}

	public IEnumerator runShiner(float delay){
		yield return new WaitForSeconds(initialWait);
		while(gameObject.activeInHierarchy){
			StartCoroutine(runShine(runnerOne,1,0.01f,delay));
			StartCoroutine(runShine(runnerTwo,1,0.01f,delay + width));
			
			yield return new WaitForSeconds(waitTime);		
		}
	}

	public IEnumerator runShine(UIBasicSprite toFill, int dir, float fillStart, float initialDelay){
		// The start of 0.01 rather than 0 matters because the loop below only runs while the fill
		// is strictly between 0 and 1. A start of 0 would never animate.
		toFill.fillAmount = fillStart;

		yield return new WaitForSeconds(initialDelay);
		while(toFill.fillAmount < 1 && toFill.fillAmount > 0){
			
			toFill.fillAmount += Time.deltaTime * speed * dir;
			yield return null;
		}
	}
}
