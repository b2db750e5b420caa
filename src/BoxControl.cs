using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// The numbered block: each hit lowers val, and at zero the block explodes, scores and frees its
/// cell. Most block kinds are this class with different prefab settings.
/// </summary>
public class BoxControl : Box {
	/// <summary>
	/// An inert block takes no damage from hits.
	/// </summary>
	public bool inert;
	/// <summary>
	/// Set by the first explodeEffects so a block is only removed once.
	/// </summary>
	public bool destroyBox;
	/// <summary>
	/// Scale tween on the visible content, replayed on a hit.
	/// </summary>
	public TweenScale tweenScale;
	public GameObject tweenContent;
	public TextMeshPro textMesh;
	public SpriteRenderer sprite;
	public Sprite brightSprite;
	public GameObject explodeEffect;
	public PooledAsset explodeType;

	private int startVal = 1;
	private Sprite normalSprite;
	private Vector3 textStartScale;
	private bool textScaleKnown;
	private bool bouncingText;

	public override void init(int destVal, GameController gc) {
		val = destVal;
		startVal = Mathf.Max(1, destVal);
		showVal();
		changeAlpha();
	}

	public virtual void registerHit(int force) {
		if (inert || val <= 0) {
			return;
		}
		val -= force;
		if (val <= 0) {
			explode();
			return;
		}
		if (tweenScale != null) {
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
		}
		changeAlpha();
		decreaseValEffect();
	}

	public override void ballHit(int force) {
		registerHit(force);
	}

	/// <summary>
	/// A blast from a neighbour; a wrapper takes it before the block does.
	/// </summary>
	public override void areaEffect(int force) {
		if (attachedWrapper != null) {
			attachedWrapper.applyForce(force);
			return;
		}
		registerHit(force);
	}

	public override void explodeEffects() {
		if (destroyBox) {
			return;
		}
		destroyBox = true;
		// The end-of-level sweep pops everything with the cheap effect.
		PooledAsset effect = cheapExplode ? PooledAsset.CHEAP_EXPLODE : explodeType;
		GameObject fx = AssetPool.getPool().getAsset(effect);
		if (fx != null) {
			fx.transform.position = transform.position + new Vector3(0, 0, 10);
			fx.SetActive(true);
		} else if (explodeEffect != null) {
			Instantiate(explodeEffect, transform.position + new Vector3(0, 0, 10), explodeEffect.transform.rotation);
		}
		GameController.getGameController().registerBlockExplode(gameObject, false, false, true);
		if (tweenContent != null) {
			tweenContent.SetActive(false);
		}
		Destroy(gameObject);
	}

	public void addValue(int add) {
		setVal(val + add);
	}

	public void setVal(int newVal) {
		val = newVal;
		if (val > startVal) {
			startVal = val;
		}
		showVal();
		changeAlpha();
	}

	/// <summary>
	/// Scales the value text towards scale and back over time; curve, when given, is the
	/// there-and-back shape (0 at both ends).
	/// </summary>
	public void bounceText(float time, Vector3 scale, AnimationCurve curve) {
		if (textMesh == null || !gameObject.activeInHierarchy) {
			return;
		}
		StartCoroutine(runBounceText(time, scale, curve));
	}

	IEnumerator runBounceText(float time, Vector3 scale, AnimationCurve curve) {
		if (bouncingText) {
			yield break;
		}
		bouncingText = true;
		Transform t = textMesh.transform;
		if (!textScaleKnown) {
			textStartScale = t.localScale;
			textScaleKnown = true;
		}
		Vector3 target = Vector3.Scale(textStartScale, scale);
		float start = Time.time;
		while (Time.time - start < time && textMesh != null) {
			float f = (Time.time - start) / time;
			float k = curve != null ? curve.Evaluate(f) : (f < 0.5f ? f * 2 : 2 - f * 2);
			t.localScale = Vector3.LerpUnclamped(textStartScale, target, k);
			yield return null;
		}
		if (textMesh != null) {
			t.localScale = textStartScale;
		}
		bouncingText = false;
	}

	/// <summary>
	/// One bounce of the content, as when the whole board pulses or a wrapper breaks.
	/// </summary>
	public void singleBounce() {
		TweenScale ts = tweenContent != null ? tweenContent.GetComponent<TweenScale>() : null;
		if (ts == null) {
			ts = tweenScale;
		}
		if (ts == null) {
			return;
		}
		ts.ResetToBeginning();
		ts.PlayForward();
	}

	/// <summary>
	/// The sprite fades as the block weakens, from full at its starting value to half at zero.
	/// </summary>
	public void changeAlpha() {
		if (sprite == null) {
			return;
		}
		float left = Mathf.Clamp01((float)val / startVal);
		Color c = sprite.color;
		c.a = 0.5f + 0.5f * left;
		sprite.color = c;
	}

	public void decreaseValEffect() {
		showVal();
		bounceText(0.15f, new Vector3(0.8f, 0.8f, 0.8f), null);
	}

	public void setBrightSprite() {
		if (sprite == null || brightSprite == null) {
			return;
		}
		if (sprite.sprite != brightSprite) {
			normalSprite = sprite.sprite;
		}
		sprite.sprite = brightSprite;
	}

	public void setNormalSprite() {
		if (sprite == null || normalSprite == null) {
			return;
		}
		sprite.sprite = normalSprite;
	}

	void showVal() {
		if (textMesh != null) {
			textMesh.text = val > 0 ? "" + val : "";
		}
	}
}
