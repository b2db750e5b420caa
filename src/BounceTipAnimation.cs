/*
 * Loops a tutorial demo. Start records the penguin's position and launches the coroutine. Each
 * pass shows both bubbles and runs the aim assist from the penguin toward the first target for 1.2
 * seconds. The penguin is then tweened through two locations, and the bubbles are replaced with
 * pop and clear effects. The loop repeats from the recorded position until OnDisable sets ended,
 * which is only checked at the top of each pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class BounceTipAnimation : TutAnimation {


	private VectorLine[] vecLines = new VectorLine[1];
	public GameObject penguin;
	public GameObject lineTrail;
	
	public GameObject[] bubbles;

	public GameObject bubbleOne;
	public GameObject bubbleTwo;

	public GameObject bubblePop;

	public GameObject watermelonPop;

	public GameObject yellowBubblePop;

	public GameObject yellowPeng;
	public GameObject yellowPengBurst;

	private VectorLine v1; 

	public TMPro.TextMeshPro counterText;

	public Material lineMaterial;
	
	public GameObject highlightObj;

	public GameObject leftSpin;
	public GameObject rightSpin;

	public GameObject spinningHighlight;

	public GameObject[] moveToLocs;

	public Vector3 startPos;

	public GameObject fireExplode;

	public GameObject panel;

	public GameObject addPenguin;

	public GameObject rowClearEffect;

	public TMPro.TextMeshPro bubbleTwoText;

	private Vector3 yellowOrigPos;
	public Vector3 yellowOrigScale; 

	private Vector3 addPenguinOrigPos;

	public float texOffset = 0;

	public bool ended = false;

	public AimAssist aimAssist;

	private Vector3[] origScale;
	private Vector3[] origPosition;

	private Vector3 origPenguinPos;

	private Vector3 origPengScale;
	// Use this for initialization
	void Start () {
		
		origPenguinPos = this.penguin.transform.localPosition;

		StartCoroutine(runAnimation());
	}
	
	IEnumerator runAnimation() {

		// Effects are spawned under the aim assist's parent so that the bubbles' local positions
		// place them correctly.
		GameObject effectParent = aimAssist.transform.parent.gameObject;



		while (!this.ended) {

			this.bubbleOne.SetActive(true);
			this.bubbleTwo.SetActive(true);

			this.penguin.transform.localPosition = origPenguinPos;

			aimAssist.init(penguin.transform.localPosition, moveToLocs[0].transform.localPosition);

			// The aim guide stays visible for this wait before being reset and replaced by the
			// actual move.
			yield return new WaitForSeconds(1.2f);

			aimAssist.reset();
			TweenPosition.Begin(penguin, 0.5f, moveToLocs[0].transform.localPosition);

			yield return new WaitForSeconds(0.5f);

			// Started only after the first 0.5 second tween has had time to finish, so the two
			// legs play one after the other.
			TweenPosition.Begin(penguin, 0.5f, moveToLocs[1].transform.localPosition);



			yield return new WaitForSeconds(0.5f);


			this.bubbleOne.SetActive(false);

			GameObject bPop = NGUITools.AddChild(effectParent, this.watermelonPop);
			bPop.transform.localPosition = this.bubbleOne.transform.localPosition;
			// Two streaks leave the watermelon bubble in opposite vertical directions, one up and
			// one down.
			this.createClearEffect(effectParent, new Vector3(0, 1, 0), this.bubbleOne.transform.localPosition);
			this.createClearEffect(effectParent, new Vector3(0, -1, 0), this.bubbleOne.transform.localPosition);

			yield return new WaitForSeconds(0.1f);

			this.bubbleTwo.SetActive(false);

			bPop = NGUITools.AddChild(effectParent, this.bubblePop);
			bPop.transform.localPosition = this.bubbleTwo.transform.localPosition;

			yield return new WaitForSeconds(1.2f);



			yield return null;
		}
	}

	public void createClearEffect(GameObject parent, Vector3 direction, Vector3 origin) {
		GameObject go = NGUITools.AddChild(parent, this.rowClearEffect);

		go.transform.localPosition = origin;

		// The effect travels 300 local units along direction in 0.3 seconds, e.g. (0,1,0) from
		// origin ends 300 units above it.
		TweenPosition.Begin(go, 0.3f, origin + 300 * direction);
	}
	
	void OnDisable() {
		this.ended = true;
	}

	public void FixedUpdate() {
		// Scrolls the offset downward by 0.04 per fixed step and wraps to 1 once it goes negative,
		// giving a cycle of about 26 steps.
		this.texOffset -= 0.04f;
		if (this.texOffset < 0) {
			this.texOffset = 1.0f;
		}
	}

	public void notifyButtonPressed() {

		GameController.getGameController().notifyPreviewButtonPressed();
	}

}
