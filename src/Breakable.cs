using UnityEngine;

/// <summary>
/// A piece of a breakable (peppermint) board layer that sits over grid cell [x, y], under the
/// block of that cell.
/// </summary>
public class Breakable : MonoBehaviour {

	public int x;
	public int y;

	public void init(int x, int y) {
		this.x = x;
		this.y = y;
	}
}
