/*
 * A card in the card UI that works either in the card view or on a level-select panel.
 * initLevelCard maps the card type to a power-up and shows the count, and with zero cards it swaps
 * the count label for a buy button. Level-select cards ignore presses, while other cards forward
 * press and release to their CardManager. runCrack plays a timed unlock sequence: a light flash,
 * the lock rotating, a one-second unfill of the lock image, the card halves sliding apart, and
 * then the game's preview button popping in.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class CardControl : MonoBehaviour {
	public UITexture face;
	public UITexture main;
	public UITexture background;
	public UITexture miniIcon;
	public UITexture miniIcon2;
	public UITexture visuals;
	public TweenPosition activateTween;
	public TweenScale activateScale;
	public TweenRotation activateRotation;
	public CardType cardType;
	public PowerupType pType;
	public TextMeshPro cardCount;
	public GameObject cardLabelHolder;
	public UILabel cardCountLabel;
	public int cardCountVal;
	public PowerupBuyButton buyCardButton;
	public TweenColor darkColor;
	private bool levelSelect;
	public CardManager cardManager;

	public UITexture lockedCard;
	public UITexture crackedCardLeft;
	public UITexture crackedCardRight;
	public TweenRotation lockMechanism;
	public GameObject brightLight;
	public GameObject centerExplode;


	public void init(CardControl cc, CardType cType, int cardCount) {
		main.mainTexture = cc.main.mainTexture;
		this.cardType = cType;
		this.cardCountVal = cardCount;
	}

	public void initLevelCard(CardControl cc,CardType cType, int cardCount, LevelPanel levelp) {
		main.mainTexture = cc.main.mainTexture;
		this.cardType = cType;
		// Any type other than FIRE_CARD maps to LIGHTNING_BEAM.
		this.pType = cType == CardType.FIRE_CARD ? PowerupType.FIRE_FORCE : PowerupType.LIGHTNING_BEAM;
		cardCountLabel.text = "" + cardCount;
		this.levelSelect = true;
		// With a nonzero count, the buy button and label keep whatever state they already had.
		// resetCardCol restores the label as shown and the button as hidden.
		if(cardCount == 0) {
			buyCardButton.gameObject.SetActive(true);
			if(cType == CardType.FIRE_CARD) {
				buyCardButton.powerupType = PowerupType.FIRE_FORCE;
			} else {
				buyCardButton.powerupType = PowerupType.LIGHTNING_BEAM;
			}
			cardLabelHolder.SetActive(false);
			buyCardButton.levelPan = levelp;
		}

	}

	public void resetCardCol() {
		main.alpha = 1f;
		buyCardButton.gameObject.SetActive(false);
		cardLabelHolder.SetActive(true);
	}

	public void setCardDark() {
		// An alpha of 0.4 dims the card, and resetCardCol restores it to 1.
		main.alpha = 0.4f;

		cardLabelHolder.SetActive(false);
	}

	public void moveCard(CardManager cm) {
		// Position and scale tween to the manager's center values over 0.6 s, while the rotation
		// tween replays from its start.
		TweenPosition.Begin(gameObject, 0.6f, cm.centPos);
		TweenScale.Begin(gameObject, 0.6f, cm.centScale);
		GetComponent<TweenRotation>().ResetToBeginning();
		GetComponent<TweenRotation>().PlayForward();
	}

	public void hideAllButCard() {
		visuals.gameObject.SetActive(false);
	}


	/// <summary>
	/// NGUI sends OnPress(true) on press and OnPress(false) on release, and both reach the manager.
	/// </summary>
	void OnPress (bool isDown) {
		if(this.levelSelect) {
			return;
		}
		this.cardManager.cardPressed(this, isDown);
	}

	public void setLocked() {
		lockedCard.gameObject.SetActive(true);
	}

	public void setCrackedCard(Texture tex) {
	}

	public void runCrack() {
		StartCoroutine(runCrackInternal());
	}

	public IEnumerator runCrackInternal() {
		yield return new WaitForSeconds(1f);
		GameObject go = Instantiate(brightLight, this.transform.position, brightLight.transform.rotation);
		lockMechanism.PlayForward();
		yield return new WaitForSeconds(1f);
		// After t seconds fillAmount is 1 - t, for example 0.25 at 0.75 s. Lerp clamps its factor,
		// so the final frame's overshoot still ends at 0.
		float time = 1f;
		float curTime = 0f;
		while(curTime < time) {
			curTime += Time.deltaTime;
			lockedCard.fillAmount = Mathf.Lerp(1f, 0f, curTime / time);
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		crackedCardLeft.GetComponent<TweenPosition>().ResetToBeginning();
		crackedCardLeft.GetComponent<TweenPosition>().PlayForward();
		crackedCardRight.GetComponent<TweenPosition>().ResetToBeginning();
		crackedCardRight.GetComponent<TweenPosition>().PlayForward();
		Instantiate(centerExplode, this.transform.position, centerExplode.transform.rotation);
		// The lock mechanism fades out over 0.2 s while the halves slide apart.
		TweenAlpha.Begin(lockMechanism.gameObject, 0.2f, 0f);
		GameController gm = GameController.getGameController();
		// The preview button appears only after the whole crack sequence ends.
		gm.previewButton.SetActive(true);
		gm.previewButton.GetComponent<TweenScale>().ResetToBeginning();
		gm.previewButton.GetComponent<TweenScale>().PlayForward();
	}
}
