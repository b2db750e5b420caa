using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A matrix node ("#MN@value" cell): wired to the next node towards its core, it holds a bubble of
/// its value. When the bubble is popped the node lights, the charge runs along the wire and the
/// core loses a point; the core gives the node a new bubble at the end of the move.
/// </summary>
public class MatrixNode : MachineNode {
	/// <summary>
	/// The bubble a node holds; the level's blue block when unset.
	/// </summary>
	public GameObject bubblePrefab;

	public override void connectNodes() {
		if (rootNode == null || connectNode == null) {
			// No path to a core: an unpowered node with a plain bubble.
			spawnNewBubble(true);
			return;
		}
		if (wirePref != null) {
			Vector3 from = transform.position;
			Vector3 to = connectNode.transform.position;
			Vector3 d = to - from;
			float angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
			// The wire prefab is one unit long along x at scale one; it is stretched to the gap.
			wireInst = Instantiate(wirePref, (from + to) / 2f + new Vector3(0, 0, 0.1f), Quaternion.Euler(0, 0, angle));
			Vector3 s = wirePref.transform.localScale;
			wireInst.transform.localScale = new Vector3(s.x * new Vector2(d.x, d.y).magnitude, s.y, s.z);
			wireInst.transform.parent = transform;
		}
		if (connectedNodes == null) {
			connectedNodes = new List<MachineNode>();
		}
		MachineNode next = connectNode.GetComponent<MachineNode>();
		if (next != null) {
			if (next.connectedNodes == null) {
				next.connectedNodes = new List<MachineNode>();
			}
			next.addConnected(this);
		}
		rootNode.addNode(this);
		spawnNewBubble(true);
	}

	public override GameObject formBubble(bool start = false) {
		GameController gc = GameController.getGameController();
		GameObject pref = bubblePrefab != null ? bubblePrefab : gc.blueBlock;
		// Node bubbles are the machine's, not the level's: they neither count nor score.
		return gc.createBubble(pref, xPos, yPos, transform.position - new Vector3(0, 0, 0.2f), transform.parent, Mathf.Max(1, bubbleVal), true);
	}

	private bool hadBubble;

	void Update() {
		// A destroyed bubble compares equal to null, which is how a pop is seen.
		if (attachedBubble != null) {
			hadBubble = true;
		} else if (hadBubble) {
			hadBubble = false;
			if (!triggerSet) {
				trigger();
			}
		}
	}

	/// <summary>
	/// Lights the node and sends the charge to the core.
	/// </summary>
	protected void trigger() {
		triggerSet = true;
		if (setLight != null) {
			setLight.gameObject.SetActive(true);
		}
		if (rootNode == null || connectNode == null || wireInst == null) {
			return;
		}
		StartCoroutine(chargeConnection());
		StartCoroutine(deliverCharge());
	}

	IEnumerator deliverCharge() {
		// The pulse takes a moment per hop to reach the core.
		yield return new WaitForSeconds(0.15f * minDepth);
		if (rootNode != null) {
			rootNode.receiveCharge();
		}
	}
}
