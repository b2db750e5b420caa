/*
 * Covers a BoxControl with a numbered wrapper that soaks up hits. init links the two and disables
 * the box's collider, and applyForce lowers the value with hit feedback. At zero or below,
 * destroyWrapper restores the box, shows a pooled burst and removes the wrapper.
 */
using UnityEngine;
using TMPro;

public class AttachedWrapper : MonoBehaviour, Wrappable {

	public TextMeshPro valueText;
	public TextMeshPro spreadValText;
	public int spreadValue;
	public WrapperType wrapperType;
	int wrapperVal;
	public BoxControl parentBox;
	int initialVal;
	Sprite startSprite;
	bool initDone;
	public WrapMaker wrapMaker;
	public TweenAlpha overWrap;
	float lastOverWrapHit;
	public SpriteRenderer sprite;
	public Sprite brightSprite;
	public TweenScale tweenScale;
	float brightSpriteSetTime;
	public GameObject mainWrapper;
	public GameObject[] wrapperHalves;
	public virtual void init(BoxControl bc, int val)
	{
		bc.GetComponent<Collider2D> ().enabled = false;
		bc.attachedWrapper = this;
		this.parentBox = bc;
		this.initialVal = val;
		wrapperVal = val;
		valueText.text = "" + val;
		wrapMaker.initialVal = val;
		wrapMaker.parentBox = parentBox;
		if (sprite != null) {
			startSprite = sprite.sprite;
		}
		initDone = true;
	}

	public int getVal()
	{
		return wrapperVal;
	}

	public void setVal(int nVal)
	{
		wrapperVal = nVal;
		valueText.text = "" + nVal;
	}

	public void addValue(int val)
	{

		wrapperVal+=val;
		valueText.text = "" + wrapperVal;
	}
	
	public virtual void applyForce(int force)
	{


		// For example, with value 5, a force of 3 leaves 2 with a flash and pulse, and a further
		// force of 2 reaches 0 and breaks the wrapper.
		wrapperVal-=force;

		if (wrapperVal<=0) {
			GameController.getGameController ().soundStorage.playSound (SoundType.WRAPPER_BREAK);
			destroyWrapper ();
			// Destroy in destroyWrapper only takes effect at the end of the frame, so this line
			// still runs and clears the box's link.
			parentBox.attachedWrapper = null;
			return;
		}
		if (overWrap != null) {
			// The alpha tween restarts at most once per 0.2 seconds, however often hits arrive.
			if (Time.time - lastOverWrapHit > .2f) {

				overWrap.ResetToBeginning ();
				overWrap.PlayForward ();
				lastOverWrapHit = Time.time;
			}

		}
		valueText.text = "" + wrapperVal;
		if (sprite != null) {
			sprite.sprite = brightSprite;
			brightSpriteSetTime = Time.time;
		}
		tweenScale.ResetToBeginning ();
		tweenScale.PlayForward ();

	}

	public virtual void destroyWrapper()
	{
		parentBox.GetComponent<Collider2D> ().enabled = true;
		parentBox.tweenContent.transform.localScale = Vector3.one;
		parentBox.tweenContent.GetComponent<TweenScale> ().to = new Vector3 (.95f, .95f, .95f);

		GameObject burst = null;
		if (wrapperType == WrapperType.NORMAL) {
			// Pooled objects come back as they were left, so the burst is moved here and
			// activated.
			burst = AssetPool.getPool ().getAsset (PooledAsset.WRAPPER_BREAK);
		} else {
			burst = AssetPool.getPool ().getAsset (PooledAsset.RED_WRAPPER_BREAK);
		}
			
		burst.transform.position = transform.position;
		burst.SetActive (true);

		parentBox.singleBounce ();
		parentBox.textMesh.enabled = true;
		Destroy (gameObject);
	}

	public virtual bool checkAndPlaceWraps()
	{
		return wrapMaker.runCheckAndPlace ();
	}

	public void showCoreWrapper()
	{
		for (int i = 0; i < wrapperHalves.Length; i++) {
			Destroy (wrapperHalves [i]);
		}
		// The spread value text appears only when spreadValue is above 1.
		if (spreadValText != null && spreadValue>1) {
			spreadValText.gameObject.SetActive (true);
		}
		mainWrapper.SetActive (true);
		valueText.gameObject.SetActive (true);
	}
	void Update()
	{
		// A zero time means no restore is pending. It is set only where sprite is non-null, so the
		// restore after 0.1 seconds never touches a missing renderer.
		if (brightSpriteSetTime > 0) {
			if (Time.time - brightSpriteSetTime > .1f) {
				brightSpriteSetTime = 0;
				sprite.sprite = startSprite;
			}
		}
	}
}
