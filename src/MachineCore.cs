using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The power core of a matrix or light machine ("#MC", "#LC" cells): a numbered block wired to
/// the nodes that found it. Each charge that reaches it from a node costs it one point; each move
/// it re-arms its triggered nodes; when it breaks, its nodes go with it.
/// </summary>
public class MachineCore : Machine, MoveEndUpdate {
	private List<MachineNode> nodes = new List<MachineNode>();

	public void addNode(MachineNode node) {
		if (!nodes.Contains(node)) {
			nodes.Add(node);
		}
	}

	/// <summary>
	/// A charge pulse from one of its nodes arrived.
	/// </summary>
	public void receiveCharge() {
		registerHit(1);
	}

	public new bool moveEnd() {
		if (destroyBox) {
			return false;
		}
		bool spawned = false;
		foreach (MachineNode node in nodes) {
			if (node != null && node.triggerSet) {
				node.spawnNewBubble();
				spawned = true;
			}
		}
		return spawned;
	}

	public override void explodeEffects() {
		if (destroyBox) {
			return;
		}
		foreach (MachineNode node in nodes) {
			if (node != null) {
				node.runDestroy();
			}
		}
		nodes.Clear();
		base.explodeEffects();
	}
}
