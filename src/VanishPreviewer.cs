/*
 * Loops a preview while active is set, waiting 1.2 seconds between tweening the block in with a
 * star effect and tweening it out and destroying the stars.
 */
using UnityEngine;
using System.Collections;

public class VanishPreviewer : Previewer {
	public GameObject prevBase;
	public GameObject vanishPiece;
	public GameObject stars;

	public override IEnumerator runPreview (GameController gm) {
		active = true;
		GameObject vanishInst = Instantiate (vanishPiece, pbp.center.transform.position, vanishPiece.transform.rotation);
		vanishInst.transform.parent = transform;
		while (active) {
			yield return new WaitForSeconds(1.2f);
			// Checking active after each wait lets clearing it end the loop without running the
			// next step.
			if (!active) break;
			(vanishInst.GetComponent<PreviewBlock> ()).tweenIn();
			GameObject starInst = Instantiate (stars, vanishInst.transform.position, stars.transform.rotation);
			starInst.transform.parent = transform;
			yield return new WaitForSeconds(1.2f);
			if (!active) break;
			(vanishInst.GetComponent<PreviewBlock> ()).tweenOut();
			Destroy (starInst);
		}
	}
}
