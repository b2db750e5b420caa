using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The fire card spends one fire power-up: the blast a fire penguin makes where it lands, the hit
/// block and its eight neighbours, drops on a few random blocks without a shot.
/// </summary>
public class FireCardLauncher : CardLauncher {
	public int blastCount = 3;

	public override IEnumerator launchCard(CardControl cc, CardManager cm) {
		yield return new WaitForSeconds(0.2f);
		Instantiate(starSparkles, new Vector3(0, 0, 10), starSparkles.transform.rotation);
		yield return new WaitForSeconds(0.8f);
		Instantiate(burstEffect, new Vector3(0, 0, 10), burstEffect.transform.rotation);
		TweenAlpha.Begin(cc.gameObject, 0.1f, 0);
		GameData.getGameData().useFirePenguin();

		GameController gm = GameController.getGameController();
		foreach (GameObject target in gm.getRandomBlockList(blastCount, false)) {
			// An earlier blast may already have taken this block.
			if (target == null) {
				continue;
			}
			blast(gm, target.GetComponent<Box>());
			yield return new WaitForSeconds(0.3f);
		}
		Destroy(cc.gameObject);
		yield return null;
		Destroy(gameObject);
	}

	void blast(GameController gm, Box center) {
		GameObject blastEffect = AssetPool.getPool().firepowerupBlast;
		Instantiate(blastEffect, center.transform.position, blastEffect.transform.rotation);
		gm.soundStorage.playSound(SoundType.FIRE_EXPLODE);
		GameObject[,] boxLocs = gm.getBoxLocs();
		List<Box> hit = new List<Box>();
		for (int i = -1; i < 2; i++) {
			for (int j = -1; j < 2; j++) {
				int x = center.x + i;
				int y = center.y + j;
				if (x < 0 || y < 0 || x >= boxLocs.GetLength(0) || y >= boxLocs.GetLength(1) || boxLocs[x, y] == null) {
					continue;
				}
				Box b = boxLocs[x, y].GetComponent<Box>();
				if (b != null && b.trueBox) {
					hit.Add(b);
				}
			}
		}
		foreach (Box b in hit) {
			b.explode();
		}
	}
}
