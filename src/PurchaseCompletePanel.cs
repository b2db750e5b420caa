using UnityEngine;

/// <summary>
/// Confirms a purchase (gems from the shop, or lives) with the picture of what was bought, and
/// removes itself when closed.
/// </summary>
public class PurchaseCompletePanel : MonoBehaviour
{
	public UITexture purchaseTexture;
	// One picture per PackSize, in the enum's order.
	public Texture[] packTextures;
	public TweenScale ts;

	private bool closing;

	void Start ()
	{
		ts.ResetToBeginning ();
		ts.PlayForward ();
	}

	public void setPurchaseTexture (PackSize packSize)
	{
		int index = (int)packSize;
		if (index >= 0 && index < packTextures.Length) {
			purchaseTexture.mainTexture = packTextures [index];
		}
	}

	public void close ()
	{
		if (closing)
			return;
		closing = true;

		EventDelegate.Add (ts.onFinished, () => {
			Destroy (gameObject);
		}, true);
		ts.PlayReverse ();
	}
}
