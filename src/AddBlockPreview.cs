/*
 * Plays a looping demo for as long as the inherited active flag stays set. A centre block sits
 * between two green blocks placed one unit to either side, and their values change in timed steps,
 * with an effect spawned at each step. All three blocks are then removed and the cycle restarts
 * from the initial values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AddBlockPreview : Previewer {

	public GameObject prevBase;
	public GameObject addBlockPiece;
	public GameObject greenPiece;
	public GameObject addBlockEffect;
	int t1Val;
	int t2Val;
	int cVal;
	public override IEnumerator runPreview (GameController gm)
	{
		active = true;
		t1Val = 2;
		t2Val = 5;
			cVal = 10;
		// Each pass takes about 0.4 + 5×0.2 + 1.5 + 0.8 = 3.7 seconds, and active is checked both
		// inside the steps and at the end of each pass.
		while (active) {
			GameObject addBlockInst = Instantiate (addBlockPiece, pbp.center.transform.position, addBlockPiece.transform.rotation);
			addBlockInst.transform.parent = this.transform;
			GameObject t1Inst = Instantiate (greenPiece, pbp.center.transform.position-new Vector3(1,0,0), addBlockPiece.transform.rotation);
			t1Inst.transform.parent = this.transform;
			GameObject t2Inst = Instantiate (greenPiece, pbp.center.transform.position+new Vector3(1,0,0), addBlockPiece.transform.rotation);
			t2Inst.transform.parent = this.transform;
			t1Inst.GetComponent<PreviewBlock> ().setVal (t1Val);
			t2Inst.GetComponent<PreviewBlock> ().setVal (t2Val);
			yield return new WaitForSeconds (.4f);
			for (int i = 0; i < 5; i++) {
				yield return new WaitForSeconds (.2f);
				if (!active) {
					yield break;
				}
					// Over the five steps the sides go from 2 and 5 to 7 and 10, and the centre
					// goes from 10 down to 5.
					t1Val++;
					t2Val++;
					cVal--;
					t1Inst.GetComponent<PreviewBlock> ().setVal (t1Val);
					t2Inst.GetComponent<PreviewBlock> ().setVal (t2Val);
					addBlockInst.GetComponent<PreviewBlock> ().setVal (cVal);
					GameObject effect = Instantiate (addBlockEffect,addBlockInst.transform.position+new Vector3(0,0,-1), addBlockEffect.transform.rotation);

			}
			yield return new WaitForSeconds (1.5f);

			Destroy (t2Inst);
			Destroy (t1Inst);
			yield return new WaitForSeconds (.8f);
			Destroy (addBlockInst);
			t1Val = 2;
			t2Val = 5;
			cVal = 10;
			if (!active) {
				break;
			}
		}

	}
}
