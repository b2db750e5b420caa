/*
 * Moves the eyes between a rest position and a randomly chosen glance position. It switches each
 * time the current wait runs out, and each tween uses moveCurve.
 */
using UnityEngine;

public class EyeGlancer : MonoBehaviour {
	public Vector3 startPosition;
	public Vector3[] glancePositions;
	public GameObject eyeParent;
	public float waitTime;
	public float waitTimeVariation;
	public float moveTime;
	public AnimationCurve moveCurve;
	public float initialWait;
	private float currentWait;
	private float startTime;
	private bool atStartPos;
	void Start () {
		eyeParent.transform.localPosition = startPosition;
		currentWait = initialWait;
		startPosition = eyeParent.transform.localPosition;
		atStartPos = true;
	}
	
	void FixedUpdate () {
		// startTime starts at 0, so the first glance comes once Time.time passes initialWait.
		if (Time.time - startTime > currentWait) {
			if (atStartPos) {
				int glanceSel = UnityEngine.Random.Range (0, glancePositions.Length);
				Vector3 targPos = glancePositions [glanceSel];
				TweenPosition tp = TweenPosition.Begin (eyeParent, moveTime, targPos);
				tp.animationCurve = moveCurve;
				// The next wait is waitTime plus or minus waitTimeVariation. A 2 s wait with 0.5
				// variation gives 1.5 to 2.5 s.
				currentWait = waitTime + UnityEngine.Random.Range (-waitTimeVariation, waitTimeVariation);
				atStartPos = false;
			} else {
				TweenPosition tp = TweenPosition.Begin (eyeParent, moveTime, startPosition);
				tp.animationCurve = moveCurve;
				currentWait = waitTime + UnityEngine.Random.Range (-waitTimeVariation, waitTimeVariation);
				atStartPos = true;
			}
			startTime = Time.time;
		}
	}
}
