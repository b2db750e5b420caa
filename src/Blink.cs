/*
 * Blinks eyelids in a loop: the fill amount steps by 0.5 each frame up to 1, holds for 0.1
 * seconds, then steps back down to 0. It then waits a random time between minWait and maxWait.
 */
using UnityEngine;
using System.Collections;

public class Blink : MonoBehaviour {

	public float minWait;				//Min wait
	public float maxWait;				//Max Wait
	public UITexture eyeLids;			//Eyelids texture

	// Use this for initialization
	void Start () {
		StartCoroutine(blink());
	}

	IEnumerator blink(){
		while(gameObject!=null){
			while(eyeLids.fillAmount<1){
				eyeLids.fillAmount+=0.5f;
				if(eyeLids.fillAmount>1){
					eyeLids.fillAmount=1f;
				}
				yield return null;
			}
			eyeLids.fillAmount=1;
			yield return new WaitForSeconds(0.1f);
			while(eyeLids.fillAmount>0){
				eyeLids.fillAmount-=0.5f;
				if(eyeLids.fillAmount<0){
					eyeLids.fillAmount=0f;
				}
				yield return null;
			}
			yield return new WaitForSeconds(Random.Range(minWait,maxWait));
		}
	}
}
