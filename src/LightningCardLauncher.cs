using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The lightning card spends one lightning power-up: beams run across the rows of a few random
/// blocks and clear them.
/// </summary>
public class LightningCardLauncher : CardLauncher {
	public int beamCount = 3;

	public override IEnumerator launchCard(CardControl cc, CardManager cm) {
		yield return new WaitForSeconds(0.2f);
		Instantiate(starSparkles, new Vector3(0, 0, 10), starSparkles.transform.rotation);
		yield return new WaitForSeconds(0.8f);
		Instantiate(burstEffect, new Vector3(0, 0, 10), burstEffect.transform.rotation);
		TweenAlpha.Begin(cc.gameObject, 0.1f, 0);
		GameData.getGameData().useLightningPenguin();

		GameController gm = GameController.getGameController();
		HashSet<int> rowsHit = new HashSet<int>();
		foreach (GameObject target in gm.getRandomBlockList(beamCount, false)) {
			if (target == null) {
				continue;
			}
			Box b = target.GetComponent<Box>();
			// One beam per row; a second block on a struck row is already being cleared.
			if (!rowsHit.Add(b.x)) {
				continue;
			}
			gm.soundStorage.playSound(SoundType.ELECTRIC_POWERUP);
			// rowColDestroy clears outward from the struck cell, so the cell itself goes here.
			gm.rowColDestroy(target.transform.position, b.x, b.y, 0, 1);
			b.explode();
			yield return new WaitForSeconds(0.4f);
		}
		Destroy(cc.gameObject);
		yield return null;
		Destroy(gameObject);
	}
}
