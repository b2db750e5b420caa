/*
 * Shows the announcement for a card unlocked at a given level. runUnlock matches the level against
 * the unlock constants in GameData, sets the label text, and starts addCard; for every card but
 * the heart it also spawns a burst effect and hands it to the controller as its looped effect.
 * addCard places a locked card in the grid and grows the grid in from zero scale, then plays the
 * label tween after 4.6 s. hideUnlock reverses the backing and label, then destroys the card most
 * recently stored in curCard.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class CardUnlock : MonoBehaviour {

	public CardManager cardManager;
	
	public GameObject fireBurstUnlock;
	public GameObject iceBurstUnlock;
	public GameObject natureBurstUnlock;
	public GameObject lightningBurstUnlock;
	public UIGrid grid;
	public TextMeshPro announceLabel;
	public UITweener labelAnnounceTween;
	public TweenAlpha alphaBacking;
	public GameObject baseLevelPanelCard;
	
	GameObject curCard;
	
	public void runUnlock(int level) {
		announceLabel.gameObject.SetActive(true);
		// Each unlock level shows its own card (and effect, but for the heart), and any other level
		// shows no card even though the label is already turned on.
		if(level==GameData.fireUnlock) {
			announceLabel.text = "FIRE CARD UNLOCKED!";
			GameObject go = fireBurstUnlock;
			StartCoroutine(addCard(cardManager.fireCard, CardType.FIRE_CARD));
			GameObject burst = Instantiate(go);
			
			GameController.getGameController().loopedEffect = burst;
			
		}else if(level==GameData.iceUnlock) {
			announceLabel.text = "ICE CARD UNLOCKED!";
			GameObject go = iceBurstUnlock;
			StartCoroutine(addCard(cardManager.iceCard, CardType.ICE_CARD));
			GameObject burst = Instantiate(go);
			
			GameController.getGameController().loopedEffect = burst;

		}else if(level==GameData.natureUnlock) {
			announceLabel.text = "NATURE CARD UNLOCKED!";
			GameObject go = natureBurstUnlock;
			StartCoroutine(addCard(cardManager.natureCard, CardType.NATURE_CARD));
			GameObject burst = Instantiate(go);
			
			GameController.getGameController().loopedEffect = burst;

		}else if(level==GameData.heartUnlock) {
			announceLabel.text = "HEART CARD UNLOCKED!";
			StartCoroutine(addCard(cardManager.heartCard, CardType.HEART_CARD));

		}else if(level==GameData.lightningUnlock){
			announceLabel.text = "LIGHTNING CARD UNLOCKED!";
			GameObject go = lightningBurstUnlock;
			StartCoroutine(addCard(cardManager.lightningCard, CardType.LIGHTNING_CARD));
			GameObject burst = Instantiate(go);
			
			GameController.getGameController().loopedEffect = burst;

		}else {
			return;
		}
	
	}

	public IEnumerator addCard(GameObject card, CardType ct) {
		alphaBacking.ResetToBeginning();
		alphaBacking.PlayForward();

		curCard = NGUITools.AddChild(grid.gameObject, baseLevelPanelCard);
		curCard.GetComponent<CardControl>().initLevelCard(card.GetComponent<CardControl>(), CardType.FIRE_CARD, 3, null);
		curCard.GetComponent<CardControl>().cardLabelHolder.SetActive(false);
		curCard.GetComponent<CardControl>().setLocked();
		// The last argument registers runCrack as a one-shot callback, so the crack runs once when
		// the grid's slide-in tween finishes.
		EventDelegate.Add(grid.GetComponent<TweenPosition>().onFinished, curCard.GetComponent<CardControl>().runCrack, true);

		grid.GetComponent<TweenPosition>().ResetToBeginning();
		grid.GetComponent<TweenPosition>().PlayForward();
		
		// The grid's current scale is saved as the target, set to zero, then tweened back over 0.6
		// s so the grid grows in from nothing.
		Vector3 vec = grid.transform.localScale;
		grid.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
		
		TweenScale.Begin(grid.gameObject, 0.6f, vec);
		
		// The label tween starts 4.6 s after the card appears and lasts 1.42 s.
		yield return new WaitForSeconds(4.6f);
		
		labelAnnounceTween.duration = 1.42f;
		labelAnnounceTween.ResetToBeginning();
		labelAnnounceTween.PlayForward();
	}
	
	public IEnumerator hideUnlock() {
		alphaBacking.PlayReverse();
		float currentWaitTime = labelAnnounceTween.duration;
		// A zero duration makes the label snap back; the saved duration is restored after the 0.3
		// s wait.
		labelAnnounceTween.duration = 0.0f;
		labelAnnounceTween.PlayReverse();
		yield return new WaitForSeconds(0.3f);
		// Only the card from the most recent addCard call is destroyed.
		NGUITools.Destroy(curCard);
		labelAnnounceTween.duration = currentWaitTime;
	}
}
