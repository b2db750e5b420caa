/*
 * Plays the ice card. After timed sparkle and burst effects, it removes the card, shows snow and
 * slows blocks to 0.4 speed for up to 22 seconds. It then restores speed 1 and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class IceCardLauncher : CardLauncher
{
	public GameObject snowEffect;

	public override IEnumerator launchCard(CardControl cc, CardManager cm)
	{
		yield return new WaitForSeconds(0.2f);
		GameObject.Instantiate(starSparkles,new Vector3(0,0,10),starSparkles.transform.rotation);
		yield return new WaitForSeconds(0.8f);
		GameObject.Instantiate(burstEffect,new Vector3(0,0,10),burstEffect.transform.rotation);
		Destroy(cc.gameObject);
		GameObject snow = GameObject.Instantiate(snowEffect,new Vector3(0,9,9),snowEffect.transform.rotation);
	
		GameController.getGameController().setBlockSpeedMod(0.4f);
		float startTime = Time.time;
		GameController.getGameController().canMove = true;
		GameController.getGameController().setPauseActive(false);
		// The loop checks only every 0.4 s, so the slowdown can run past 22 s by up to one wait.
		// It ends early on game over.
		while(Time.time - startTime < 22)
		{
			if(GameController.getGameController().gameOver)
				break;
			yield return new WaitForSeconds(0.4f);
		}
		Destroy(snow);
		GameController.getGameController().setBlockSpeedMod(1f);
		yield return null;
		Destroy(this.gameObject);
	}
}
