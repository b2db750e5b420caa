/*
 * Rebuilds the card row of the level panel. init destroys the old cards, adds a lightning card and
 * a fire card cloned from baseLevelPanelCard, waits a frame, then repositions the grid. Each card
 * gets its count from GameData and is added to levelPanel.currentCards so count updates reach it.
 * Locked cards stay in that list but are inactive. doingInit makes an overlapping call return at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class LevelPowerupPanel : MonoBehaviour
{

	public UIGrid grid;
	public CardManager cardManager;


	public GameObject fireCard;
	public GameObject iceCard;
	public GameObject lightningCard;
	public GameObject natureCard;
	public GameObject heartCard;
	public LevelPanel levelPanel;
	GameData gameData;

	public IEnumerator init(LevelControl levelControl)
	{
		if (doingInit) {
			yield break;
		}
		doingInit = true;
		gameData = GameData.getGameData ();


		while (grid.transform.childCount > 0) {
			NGUITools.Destroy (grid.transform.GetChild (0).gameObject);
		}

		addCard (lightningCard, CardType.LIGHTNING_CARD);
		addCard (fireCard, CardType.FIRE_CARD);


		yield return null; //wait for nguitools destroy

		grid.Reposition ();
		doingInit = false;

	}

	public void addCard(GameObject go, CardType ct)
	{
		
		// getCardCounts must hold an entry for ct, or the dictionary lookup below throws.
		Dictionary<CardType,CardValue> cVal = gameData.getCardCounts ();


		GameObject newP =  (NGUITools.AddChild (grid.gameObject, baseLevelPanelCard));
		newP.GetComponent<CardControl>().initLevelCard (go.GetComponent<CardControl>(), ct,cVal[ct].count, levelPanel);
		levelPanel.currentCards.Add (newP.GetComponent<CardControl>());

		if (!GameData.getGameData ().checkUnlocked (ct)) {
			newP.SetActive (false);
		}
	}
	public GameObject baseLevelPanelCard;

	bool doingInit = false;
}
