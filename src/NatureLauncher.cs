/*
 * Plays a card's effect as a coroutine: two timed effects, then one homing ball for each non-null
 * block in the game controller's random block list, spawned 0.2 seconds apart, and finally removes
 * the card and this launcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NatureLauncher : CardLauncher {
	public GameObject homingNatureBall;
	
	public override IEnumerator  launchCard (CardControl cc, CardManager cm){
		yield return new WaitForSeconds(0.2f);
		Instantiate(starSparkles, new Vector3(0,0,10), starSparkles.transform.rotation);
		yield return new WaitForSeconds(1.2f);
		Instantiate(burstEffect, new Vector3(0,0,10), burstEffect.transform.rotation);
		
		GameController gm = GameController.getGameController();
		GameObject[,] boxLocs = gm.getBoxLocs();
		List<GameObject> boxesToDest = new List<GameObject>();
		List<GameObject> randomBlockList = gm.getRandomBlockList(1000, false);
		
		Debug.Log ("Card list count = " + randomBlockList.Count);
		// Null entries are dropped so every spawned ball gets a live target block.
		for(int i = 0; i < randomBlockList.Count; i++){ 
			if(randomBlockList[i] == null){
				continue;
			}
			boxesToDest.Add(randomBlockList[i]);
		}
		
		TweenAlpha.Begin(cc.gameObject, 0.1f ,0);
		foreach (GameObject go in boxesToDest){
			// Random.Range with ints excludes the upper bound, so x is one of -3 to 3, and balls
			// start two units above the screen top.
			GameObject natureBall = Instantiate(homingNatureBall, new Vector3(Random.Range(-3,4), gm.screenTop + 2, 10), homingNatureBall.transform.rotation);
			natureBall.GetComponent<HomingBlockDestroyer>().homeDestroy (go, 0.8f);
			// With 5 targets, this loop takes about 1 second before the card is removed.
			yield return new WaitForSeconds(0.2f);
		}
		Destroy (cc.gameObject);
		yield return null;
		// This object is destroyed last because the coroutine runs on it and would stop with it.
		Destroy(this.gameObject);
	}
}
