/*
 * Buys a gem pack when pressed and reports success or failure to its GemShop. A coroutine polls
 * the response code that the Purchaser callback sets. Code 1 then waits for GameData's currency
 * callback, so the shop hears of completion only after a currency update arrives. Any other
 * nonzero code reports failure.
 */
using UnityEngine;
using System.Collections;

public class GemPurchaseButton : MonoBehaviour
{
	public UILabel priceLabel;
	public PackSize packSize;
	GemShop gemShop;

	bool currencyUpdate = false;
	int responseCode;
	

	public void Init(GemShop gemShop)
	{
		this.gemShop=gemShop;
		GameData.getGameData().onCurrencyUpdate.Add (CurrencyUpdate);
	}

	public void ButtonPressed()
	{
		Debug.Log ("button pressed");
		currencyUpdate = false;
		responseCode = 0;
		StartCoroutine(waitForResponse());
		Purchaser.purchaser.onPurchaseResponse.Add (purchaserResponseCallback);
		Purchaser.BuyConsumable (packSize);
	}

	public void purchaserResponseCallback(int code)
	{
		responseCode = code;
	}
	IEnumerator waitForResponse()
	{
		GameData gd = GameData.getGameData();
		while (responseCode == 0)
		{
			yield return null;
		}
		if (responseCode == 1)
		{
			while (!currencyUpdate)
			{
				yield return null;
			}
			gemShop.PurchaseComplete(this);
		}
		else
		{
			gemShop.PurchaseFailed(this);
		}
		currencyUpdate = false;
		yield return null;
	}

	void CurrencyUpdate (int x, int y)
	{
		currencyUpdate = true;
	}

}
