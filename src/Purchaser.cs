using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's listener for the billing service: registers one consumable product per PackSize when
/// the game starts, and credits a pack's gems only when the store reports the purchase completed.
/// One instance survives scene loads, like GameData.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	public static Purchaser purchaser;

	public static IStoreController m_StoreController;
	static IExtensionProvider m_StoreExtensionProvider;

	// Shown on the no-connection panel in place of its own text; empty while nothing has failed.
	public static string initFailed = "";

	// Codes passed to onPurchaseResponse. 0 is not used: GemPurchaseButton reads it as "no answer yet".
	const int PURCHASE_SUCCESS = 1;
	const int PURCHASE_FAILED = 2;
	const int PURCHASE_UNAVAILABLE = 3;

	/// <summary>
	/// Callbacks for the purchase in progress; each runs once with the result code, then the list
	/// is emptied so a later purchase does not answer an earlier button.
	/// </summary>
	public List<Action<int>> onPurchaseResponse = new List<Action<int>> ();

	void Awake ()
	{
		// A copy from a reloaded scene removes itself so the store keeps one listener.
		if (purchaser != null && purchaser != this) {
			Destroy (gameObject);
			return;
		}
		purchaser = this;
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
		if (purchaser == this && !IsInitialized ())
			InitializePurchasing ();
	}

	void InitializePurchasing ()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		foreach (PackSize pack in Enum.GetValues (typeof(PackSize))) {
			builder.AddProduct (GetProductId (pack), ProductType.Consumable);
		}
		UnityPurchasing.Initialize (this, builder);
	}

	public static bool IsInitialized ()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public static string GetProductId (PackSize pack)
	{
		switch (pack) {
		case PackSize.GEMS_20:
			return "gems_20";
		case PackSize.GEMS_110:
			return "gems_110";
		case PackSize.GEMS_240:
			return "gems_240";
		case PackSize.GEMS_500:
			return "gems_500";
		case PackSize.GEMS_1300:
			return "gems_1300";
		case PackSize.GEMS_2800:
			return "gems_2800";
		}
		return string.Empty;
	}

	static int GetGemAmount (PackSize pack)
	{
		switch (pack) {
		case PackSize.GEMS_20:
			return 20;
		case PackSize.GEMS_110:
			return 110;
		case PackSize.GEMS_240:
			return 240;
		case PackSize.GEMS_500:
			return 500;
		case PackSize.GEMS_1300:
			return 1300;
		case PackSize.GEMS_2800:
			return 2800;
		}
		return 0;
	}

	/// <summary>
	/// Asks the store to buy the pack; the answer comes back through ProcessPurchase or
	/// OnPurchaseFailed, which post the result to onPurchaseResponse.
	/// </summary>
	public static void BuyConsumable (PackSize pack)
	{
		if (!IsInitialized ()) {
			Debug.Log ("BuyConsumable: store not initialised");
			respond (PURCHASE_UNAVAILABLE);
			return;
		}
		Product product = m_StoreController.products.WithID (GetProductId (pack));
		if (product == null || !product.availableToPurchase) {
			Debug.Log ("BuyConsumable: product not available for " + pack);
			respond (PURCHASE_UNAVAILABLE);
			return;
		}
		Debug.Log ("Purchasing product: " + product.definition.id);
		m_StoreController.InitiatePurchase (product);
	}

	static void respond (int code)
	{
		if (purchaser == null)
			return;
		List<Action<int>> callbacks = new List<Action<int>> (purchaser.onPurchaseResponse);
		purchaser.onPurchaseResponse.Clear ();
		foreach (Action<int> callback in callbacks) {
			callback (code);
		}
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log ("Purchaser initialised");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		initFailed = "";
	}

	public void OnInitializeFailed (InitializationFailureReason error)
	{
		Debug.Log ("Purchaser initialisation failed: " + error);
		if (error == InitializationFailureReason.PurchasingUnavailable)
			initFailed = "Purchases are turned off on this device";
		else
			initFailed = "The store is unavailable.\nPlease try again later";
	}

	/// <summary>
	/// The only place gems are bought: the store calls this for a completed (paid) purchase.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
	{
		string id = args.purchasedProduct.definition.id;
		foreach (PackSize pack in Enum.GetValues (typeof(PackSize))) {
			if (string.Equals (id, GetProductId (pack), StringComparison.Ordinal)) {
				Debug.Log ("ProcessPurchase: " + id + " gives " + GetGemAmount (pack) + " gems");
				GameData.getGameData ().addGems (GetGemAmount (pack));
				respond (PURCHASE_SUCCESS);
				return PurchaseProcessingResult.Complete;
			}
		}
		Debug.Log ("ProcessPurchase: unrecognised product " + id);
		respond (PURCHASE_FAILED);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log ("Purchase failed: " + (product != null ? product.definition.id : "") + ", " + failureReason);
		respond (PURCHASE_FAILED);
	}
}
