using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sits on a candy wrapper or an attached wrapper and, when GameController picks it at the end of
/// a move, wraps one neighbouring block (left, right, above or below) in a new wrapper of
/// initialVal. New wrappers are registered to spread in turn.
/// </summary>
public class WrapMaker : MonoBehaviour {
	public int initialVal;
	public BoxControl parentBox;
	/// <summary>
	/// Kind of wrapper placed: RED_WRAPPER places AssetPool's red wrapper, anything else the normal one.
	/// </summary>
	public WrapperType placeType;

	public bool runCheckAndPlace() {
		GameController gc = GameController.getGameController();
		if (parentBox == null || gc == null) {
			return false;
		}
		List<BoxControl> targets = findTargets(gc.getBoxLocs());
		if (targets.Count == 0) {
			return false;
		}
		BoxControl target = targets[Random.Range(0, targets.Count)];
		GameObject pref = placeType == WrapperType.RED_WRAPPER ? AssetPool.getPool().redWrapper : AssetPool.getPool().attachedWrapper;
		GameObject wrapper = Instantiate(pref, target.transform.position - new Vector3(0, 0, 0.1f), pref.transform.rotation);
		wrapper.transform.localScale *= gc.sizeMod;
		wrapper.transform.parent = target.transform;
		AttachedWrapper aw = wrapper.GetComponent<AttachedWrapper>();
		aw.init(target, Mathf.Max(1, initialVal));
		// The wrapper shows the value now; the block's own number comes back when it breaks.
		if (target.textMesh != null) {
			target.textMesh.enabled = false;
		}
		gc.addWrapper(wrapper, WrapperType.BLUE_WRAPPER);
		gc.soundStorage.playSound(SoundType.WRAPPER_FORM);
		aw.StartCoroutine(closeWrapper(aw));
		return true;
	}

	/// <summary>
	/// The two halves play their closing animation, then the whole wrapper shows.
	/// </summary>
	IEnumerator closeWrapper(AttachedWrapper aw) {
		yield return new WaitForSeconds(0.3f);
		if (aw != null) {
			aw.showCoreWrapper();
		}
	}

	List<BoxControl> findTargets(GameObject[,] grid) {
		List<BoxControl> found = new List<BoxControl>();
		int x = parentBox.x;
		int y = parentBox.y;
		int[,] steps = { { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 } };
		for (int i = 0; i < 4; i++) {
			int a = x + steps[i, 0];
			int b = y + steps[i, 1];
			if (a < 0 || b < 0 || a >= grid.GetLength(0) || b >= grid.GetLength(1) || grid[a, b] == null) {
				continue;
			}
			BoxControl bc = grid[a, b].GetComponent<BoxControl>();
			if (bc == null || !bc.trueBox || bc.destroyBox || bc.val <= 0) {
				continue;
			}
			if (bc.attachedWrapper != null || bc.cannotBeWrapped || bc.ignoreWrapper) {
				continue;
			}
			found.Add(bc);
		}
		return found;
	}
}
