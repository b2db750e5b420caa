using UnityEngine;

/// <summary>
/// The big stuck penguin ("F" cells). It takes hitsToRescue hits to free, and until it is rescued
/// the board does not scroll past its row.
/// </summary>
public class FatterPenguin : FatPenguin {

	public int hitsToRescue = 3;
	public TweenScale hitBounce;

	public override void fatPenguinHit() {
		if (rescued) {
			return;
		}
		hitsToRescue--;
		if (hitsToRescue > 0) {
			if (hitBounce != null) {
				hitBounce.ResetToBeginning();
				hitBounce.PlayForward();
			}
			return;
		}
		base.fatPenguinHit();
	}
}
