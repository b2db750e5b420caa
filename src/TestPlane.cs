using UnityEngine;

/// <summary>
/// A tappable square over one grid cell while the live level builder is in edit mode. It sits on
/// a block (box) or on an empty cell (x, y); a tap paints that cell with the builder's brush.
/// </summary>
public class TestPlane : MonoBehaviour {

	public Box box;
	public int x;
	public int y;
	public TMPro.TextMeshPro codeText;

	public void attach(Box b) {
		box = b;
		b.testPlane = this;
	}

	public void setCell(int x, int y) {
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Blocks take their cell late (after they are listed), so the cell is read at tap time.
	/// </summary>
	public Vector2 getCell() {
		if (box != null) {
			return new Vector2(box.x, box.y);
		}
		return new Vector2(x, y);
	}

	public void showCode(string code) {
		if (codeText != null) {
			codeText.text = code.Trim();
		}
	}

	void OnPress(bool isDown) {
		RTLevelBuilder builder = RTLevelBuilder.getBuilder();
		if (builder != null) {
			// Holds back aiming while the pointer is down on the plane.
			builder.selecting = isDown;
		}
	}

	void OnClick() {
		RTLevelBuilder builder = RTLevelBuilder.getBuilder();
		if (builder != null && builder.RTEditMode) {
			builder.paint(this);
		}
	}
}
