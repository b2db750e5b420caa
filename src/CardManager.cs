/*
 * Builds a row of card widgets in an NGUI grid from a dictionary of card values, rotates the front
 * card to the back, and on a press opens a larger paused grid from which one card is launched.
 * init must run first because it creates the two linked lists. cardList holds the values, and
 * cardPhysList holds the spawned objects in grid order. currentCard is kept equal to the first
 * object in cardPhysList. The flags movingCards, cardLaunched and bigGridShown stop a rotation, a
 * launch or the grid swap from starting again while one is already under way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardManager : MonoBehaviour {
	
	public GameObject heartCard;
	public GameObject fireCard;
	public GameObject lightningCard;
	public GameObject iceCard;
	public GameObject natureCard;
	
	public CardControl[] cardPositions;
	
	public GameObject currentCard;
	
	public CardControl centCard;
	public CardControl leftCard;
	
	public Vector3 left;
	public Vector3 cent;
	public Vector3 right;
	
	public Vector3 toScale;
	
	public Vector3 centPos;
	public Vector3 centScale;
	
	LinkedList<CardValue> cardList;
	/// <summary>
	/// Its first entry is the card treated as current, so every reorder or removal must keep it in
	/// step with the grid.
	/// </summary>
	LinkedList<GameObject> cardPhysList; 
	LinkedListNode<CardValue> headNode;
	
	public GameObject baseCard;
	
	public UIGrid grid;
	public UIGrid bigGrid;

	public GameObject fireLauncher;
	public GameObject iceLauncher;
	public GameObject heartLauncher;
	public GameObject lightningLauncher;
	public GameObject natureLauncher;
	
	/// <summary>
	/// cardException skips all press gating in cardPressed, exitBlocked makes hideBigGrid return
	/// without doing anything, and cardBlocked stops launchCurrentCard from starting.
	/// </summary>
	public bool cardException;
	public bool exitBlocked;
	public bool cardBlocked;
	
	bool movingCards;
	bool cardLaunched;
	
	bool bigGridShown;
	
	public TweenPosition centralTween;
	public TweenPosition hidebutton;
	
	public TweenAlpha backingTransp;

	public bool tutHold;

	public GameObject alphaBackingTween;

	public bool tutExcept;
	
	// Use this for initialization
	public void Start() {
	
	}
	
	//called when the game starts
	public void init(Dictionary<CardType, CardValue> cardVals) {
		// Old cards are destroyed so that calling init again does not duplicate them; Destroy only
		// takes effect at the end of the frame.
		foreach (Transform t in grid.GetChildList()) {
			Destroy(t.gameObject);
		}
	
		tutExcept = false;
		cardList = new LinkedList<CardValue>();
		cardPhysList = new LinkedList<GameObject>();
		int index = 0;

		// Below level 5 the lists are left empty and no cards are built, unless the open level is
		// 4; for example currentLevel 3 with open level 2 returns here, while open level 4 carries
		// on.
		if(GameData.getGameData().currentLevel < 5 && GameController.getGameController().currentLevelOpen != 4) {
			return;
		}

		foreach (KeyValuePair<CardType, CardValue> kvp in cardVals) {
			if(!GameController.getGameController().checkCardViable(kvp.Key)) {
				continue;
			}

			if (kvp.Value != null && kvp.Value.count>0) {
				CardValue cv = kvp.Value;
				cardList.AddLast(cv);

				GameObject holding = NGUITools.AddChild(grid.gameObject, baseCard);
				holding.gameObject.name = index + " card";

				foreach (UIWidget uiw in holding.GetComponentsInChildren<UIWidget>()) {
					// Each later card sinks 3 depth units, so card 0 draws on top; for example a
					// widget at depth 10 on the card with index 2 becomes 4.
					uiw.depth = uiw.depth - (index*3);
				}

				initCard(cv, holding.GetComponent<CardControl>());
				cardPhysList.AddLast(holding);
				index++;
			}	
		}
		
		// The layout is deferred one frame so the children destroyed above are gone before the
		// grid is repositioned.
		StartCoroutine(repos());
		
		// When nothing was added, headNode and currentCard keep their previous values.
		if (cardList.Count > 0) {
			headNode = cardList.First;
		}
		
		if (cardPhysList.Count > 0) {
			currentCard = cardPhysList.First.Value;
		}	
	}
	
	IEnumerator repos() {
		yield return null;
		grid.Reposition();
	}

	//moves to the other card is already up top
	public void moveCardsLeft() {
		// Steps the value pointer back one, wrapping from the first node to the last; the grid
		// objects are not moved.
		if (headNode == cardList.First) {
			headNode = cardList.Last;
		}
		else {
			headNode = headNode.Previous;
		}
	}
	//moves to the next card if already up top
	public void moveCardsRight() {
		StartCoroutine(moveCardsRightInternalNew());
	}
	
	IEnumerator moveCardsRightInternalNew() {
		// A call made while a rotation is running is dropped, not queued.
		if (movingCards)
			yield break;
		movingCards = true;

		//need to store the card bc reasons
		GameObject moveCard = cardPhysList.First.Value;
		int cards = grid.GetChildList().Count;


		grid.RemoveChild(moveCard.transform);

		Vector3 origScale = moveCard.transform.localScale;

		TweenAlpha.Begin(moveCard, 0.1f, 0.0f);

		// WaitForSeconds uses scaled time, so while the big grid holds Time.timeScale at 0 this
		// coroutine waits until time runs again.
		yield return new WaitForSeconds(0.1f);

		for(int i =0; i<cards; i++) {
			grid.GetChildList()[i].name = "" + i + " card";
		}

		// Every remaining card rises 3 depth units and the moved card drops 3 per card counted
		// before removal; with offsets 0, -3 and -6, the others become 0 and -3 and the moved card
		// -9, so it draws beneath them.
		foreach(Transform t in grid.GetChildList()) {

			foreach(UIWidget uiw in t.gameObject.GetComponentsInChildren<UIWidget>()) {
				uiw.depth = uiw.depth + 3;
			}
		}

		foreach (UIWidget uiw in moveCard.GetComponentsInChildren<UIWidget>()) {
			uiw.depth = uiw.depth - (3 * cards);
		}

		TweenAlpha.Begin(moveCard, 0.1f, 1.0f);

		grid.GetChildList().Add(moveCard.transform);
		moveCard.gameObject.name = "" + cards + " card";

		// The list is rotated to match the new grid order so that First stays the front card.
		cardPhysList.RemoveFirst();
		cardPhysList.AddLast(moveCard);

		grid.Reposition();
		
		
		if (cardPhysList.Count > 0) {
			currentCard = cardPhysList.First.Value;
		}

		movingCards = false;
	}
	
	/// <summary>
	/// Advances headNode with wraparound, slides the centre card right while shrinking it to zero,
	/// brings the left card to the centre, swaps the two references, and after 0.4 s parks the new
	/// left card at left with zero scale.
	/// </summary>
	IEnumerator moveCardsRightInternal() {

		if (headNode == cardList.Last) {
			headNode = cardList.First;
		}
		else {
			headNode = headNode.Next;
		}
	
		TweenPosition.Begin(centCard.gameObject, 0.3f, right);
		TweenScale.Begin(centCard.gameObject, 0.3f, new Vector3(0.0f,0.0f,0.0f));
		
		TweenPosition.Begin(leftCard.gameObject, 0.3f, cent);
		TweenScale.Begin(leftCard.gameObject, 0.3f, toScale);
		
		CardControl holding = leftCard;
		
		leftCard = centCard;
		centCard = holding;
		
		yield return new WaitForSeconds(0.4f);
		
		leftCard.transform.localPosition = left;
		leftCard.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
		
		currentCard = centCard.gameObject;
		
		movingCards = false;
	}
	
	//stores a cards value in the UI
	void initCard(CardValue cv, CardControl cardToInit) {
		if (cv.cardType == CardType.FIRE_CARD) {
			cardToInit.init(fireCard.GetComponent<CardControl>(), cv.cardType, cv.count);
		}
		
		if(cv.cardType == CardType.HEART_CARD) {
			cardToInit.init(heartCard.GetComponent<CardControl>(), cv.cardType, cv.count);
		}
		
		if(cv.cardType == CardType.ICE_CARD) {
			cardToInit.init(iceCard.GetComponent<CardControl>(), cv.cardType, cv.count);
		}
		
		if(cv.cardType == CardType.LIGHTNING_CARD) {
			cardToInit.init(lightningCard.GetComponent<CardControl>(), cv.cardType, cv.count);
		}
		
		if(cv.cardType == CardType.NATURE_CARD) {
			cardToInit.init(natureCard.GetComponent<CardControl>(), cv.cardType, cv.count);
		}
		
		cardToInit.cardManager = this;
	}
	
	public GameObject getCardLauncher(CardType ct) {
		switch(ct) {
		case CardType.FIRE_CARD:
			return fireLauncher;
		case CardType.ICE_CARD:
			return iceLauncher;
		case CardType.LIGHTNING_CARD:
			return lightningLauncher;
		case CardType.NATURE_CARD:
			return natureLauncher;
		case CardType.HEART_CARD:
			return heartLauncher;
		default:
			return null;
		}
	}

	//only called when in focused grid, keeps it simple!
	public void cardPressed(CardControl cc, bool down) {
		Debug.Log("Card pressed");
		if(!cardException) {
			// Unless cardException is set, release events, tutorial holds, an unstarted game and
			// closed touch input are all ignored; with it set, a release can also open or launch.
			if(!down || tutHold || !GameController.getGameController().gameStarted|| !GameController.getGameController().touchOpen) {
				return;
			}
		}

		// The first accepted press opens the big grid and pauses, and a press while the big grid
		// is shown launches that card.
		if (!bigGridShown && !GameController.getGameController().pauseActive) {
			GameController.getGameController().setPauseActive(true);

			centralTween.ResetToBeginning();
			centralTween.PlayForward();
			// Freezing scaled time stops gameplay while the player chooses a card.
			Time.timeScale = 0.0f;

			bigGrid.gameObject.SetActive(true);

			foreach(Transform t in grid.GetChildList()) {
				bigGrid.AddChild(t);
				// Cards in the big grid are drawn 10 percent larger than in the small grid;
				// hideBigGrid restores toScale.
				t.localScale = toScale * 1.1f;
			}

			List<Transform> lt = grid.GetChildList();
			lt.RemoveRange(0, lt.Count);

			bigGrid.Reposition();

			bigGridShown = true;

			backingTransp.gameObject.SetActive(true);
			backingTransp.ResetToBeginning();
			backingTransp.PlayForward();

			hidebutton.ResetToBeginning();
			hidebutton.PlayForward();

			GameController.getGameController().notifyCardsOpened();

		} else if(bigGridShown && GameController.getGameController().pauseActive) {

			currentCard = cc.gameObject;
			StartCoroutine(launchCurrentCard());
		}
	}

	public IEnumerator launchCurrentCard() {
		// A second launch, having no current card, or cardBlocked makes this return at once.
		if (cardLaunched || currentCard == null || cardBlocked)
			yield break;

		// The card is reparented to its grandparent so it leaves the big grid before hideBigGrid
		// moves the remaining cards back.
		currentCard.transform.parent = currentCard.transform.parent.parent;

		cardLaunched = true;

		GameController gm = GameController.getGameController();
		
		gm.notifyCardCast();

		// exitBlocked is cleared first so the following hideBigGrid call is not skipped.
		exitBlocked = false;
		hideBigGrid();

		// The cast card is kept because currentCard is reassigned once the launch ends.
		GameObject castCard = currentCard;
		GameObject cardLaunchObj = Instantiate(getCardLauncher(currentCard.GetComponent<CardControl>().cardType));
		Debug.Log(currentCard.GetComponent<CardControl>().cardType);
		//place the card on the board
		currentCard.GetComponent<CardControl>().moveCard(this);


		GameObject backing = Instantiate(alphaBackingTween);
		backing.GetComponent<TweenAlpha>().PlayForward();

		gm.canMove = false;
		
		//start launching the card
		GameData.getGameData().useCard(currentCard.GetComponent<CardControl>().cardType);
		// The card is removed from the list only after the launcher's coroutine has finished.
		yield return StartCoroutine(cardLaunchObj.GetComponent<CardLauncher>().launchCard(currentCard.GetComponent<CardControl>(), this));
		

		cardPhysList.Remove(castCard);

		// The new front card becomes current, or null once the last card is used, which makes any
		// later launch return at once.
		if (cardPhysList.Count > 0) {
			currentCard = cardPhysList.First.Value;
		}
		else {
			currentCard = null;
		}

		gm.cardCastFinished();
		
		gm.canMove = true;
		
		backing.GetComponent<TweenAlpha>().PlayReverse();
		// hideBigGrid has already set timeScale back to 1, so this wait for the backing fade can
		// complete before the backing is destroyed.
		yield return new WaitForSeconds(0.4f);
		Destroy(backing);

		gm.setPauseActive(false);
		
		cardLaunched = false;

		gm.gameLevelLabel.GetComponent<TweenScale>().PlayReverse();
	}

	/// <summary>
	/// Reverses the opening done in cardPressed: it restores time, moves the cards back to the
	/// small grid at normal scale, hides the overlay and unpauses.
	/// </summary>
	public void hideBigGrid() {
		if (exitBlocked) {
			return;
		}

		centralTween.PlayReverse();
		Time.timeScale = 1.0f;

		foreach (Transform t in bigGrid.GetChildList()) {
			grid.AddChild(t);
			t.localScale = toScale;
		}

		List<Transform> lt = bigGrid.GetChildList();
		lt.RemoveRange(0, lt.Count);

		grid.Reposition();

		hidebutton.PlayReverse();
		backingTransp.PlayReverse();
		bigGrid.gameObject.SetActive(false);
		backingTransp.gameObject.SetActive(false);

		bigGridShown = false;

		GameController.getGameController().setPauseActive(false);
		GameController.getGameController().touchPause();
	}
}
