/*
 * Sells coin and gem bundles through Unity IAP and credits them to the player. Enabling the
 * component clears the shared store controller and registers seven product IDs plus a subscription
 * with UnityPurchasing, which later calls OnInitialized to store the controller and fill the price
 * labels from store metadata. A UI button calls buyIAPs, which maps the clicked object's name to a
 * product ID and passes it to BuyProductID to start a purchase. The store then calls
 * ProcessPurchase, which routes the ID to addCoinGem to grant coins, gems and PlayerPrefs flags.
 * Until initialization completes, Start shows cached prices and currency from GameSetting, and
 * BuyProductID refuses purchases with a log.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Implements IStoreListener so UnityPurchasing can report initialization and purchase outcomes
/// back to this instance.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Static, so every IAPManager instance shares it; null means not initialized, and OnEnable
	/// resets it to force a fresh initialization.
	/// </summary>
	private static IStoreController m_StoreController;                                              // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider;

	// Product identifiers for all products capable of being purchased: 
	// general handles text - the text title and description associated the IAP Buttons.
	public Text[] arrayCurrencyText;
	/// <summary>
	/// Six price labels, filled by index in the same order in Start and in OnInitialized.
	/// </summary>
	public Text[] arrayPriceText;
	private string[] arrayCurrency;
	private string _Currency;
	public Text startPackPrice;
	/// <summary>
	/// Set in Awake; if several IAPManager objects exist, the last one to wake is the one returned.
	/// </summary>
	public static IAPManager instance{ set; get;} 

	public static string kProductIDConsumable =    "consumable";
	public static string kProductIDNonConsumable = "nonconsumable";
	public static string kProductIDSubscription = "subscription";

	// Apple App Store-specific product identifier for the subscription product.
	private static string kProductNameAppleSubscription =  "com.cook.cookinggamesjune";

	// Google Play Store-specific product identifier subscription product.
	private static string kProductNameGooglePlaySubscription =  "com.cook.cookinggamesjune";

	/// <summary>
	/// Filled in OnInitialized with each purchasable product's localized price as text, in the
	/// order the controller lists the products.
	/// </summary>
	private List<string> localPriceArray = new List<string>();
	void Awake()
	{
		instance = this;
	}
	void Start()
	{

		// Assumes arrayCurrencyText and arrayPriceText each hold at least six labels; fewer would
		// throw IndexOutOfRangeException.
		for(int i = 0; i < 6; i++) {

			arrayCurrencyText [i].text = GameSetting.IAP_Currency;

		}

		// Cached GameSetting entries 3 through 8 fill the labels before the store responds;
		// OnInitialized later overwrites them with live store prices.
		arrayPriceText[0].text  = GameSetting.localPriceArray [3];
		arrayPriceText[1].text  = GameSetting.localPriceArray [4];
		arrayPriceText[2].text  = GameSetting.localPriceArray [5];
		arrayPriceText[3].text  = GameSetting.localPriceArray [6];
		arrayPriceText[4].text  = GameSetting.localPriceArray [7];
		arrayPriceText[5].text  = GameSetting.localPriceArray [8];

	}
	void OnEnable()
	{
		// Clearing the controller makes IsInitialized false, so each enable rebuilds the
		// configuration and calls UnityPurchasing.Initialize again.
		m_StoreController = null;
		this.InitializePurchasing ();

	}
	public void InitializePurchasing() 
	{
		// OnEnable clears the controller before calling this, so the early return can only happen
		// for other callers.
		if (IsInitialized())
		{
			return;
		}
		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance (module);
		// Each ID registered here must match a case in ProcessPurchase and addCoinGem; an ID that
		// is not registered is not found by WithID in BuyProductID.
		builder.AddProduct("com.cook.cookinggamesjune.2500coins", ProductType.Consumable); 
		builder.AddProduct("com.cook.cookinggamesjune.4500coins", ProductType.Consumable); 
		builder.AddProduct("com.cook.cookinggamesjune.10000coins", ProductType.Consumable); 
		builder.AddProduct("com.cook.cookinggamesjune.kitchenpack", ProductType.Consumable); 
		builder.AddProduct("com.cook.cookinggamesjune.restaurantpack", ProductType.Consumable); 
		builder.AddProduct("com.cook.cookinggamesjune.megachefpack", ProductType.Consumable); 
		// The beginner pack is non-consumable, so the store records ownership and can return it
		// through restoration into ProcessPurchase.
		builder.AddProduct("com.cook.cookinggamesjune.beginnerpack", ProductType.NonConsumable); 

		// And finish adding the subscription product. Notice this uses store-specific IDs, illustrating
		// if the Product ID was configured differently between Apple and Google stores.
		builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){
			{ kProductNameAppleSubscription, AppleAppStore.Name },
			{ kProductNameGooglePlaySubscription, GooglePlay.Name },
		});

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);

	}
	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Works as a UI button handler: the product comes from the name of
	/// EventSystem.current.currentSelectedGameObject, so something must be selected, and a name
	/// with no case only plays the click sound.
	/// </summary>
	public void buyIAPs(string name){
		SoundManager.instance.SoundButtonClick ();
		GameObject bntClick = EventSystem.current.currentSelectedGameObject;

			switch (bntClick.name) {

			// Button names differ from the product amounts; for example the "500Coins" button buys
			// the 2500coins product, which addCoinGem credits as 2500 coins.
			case "500Coins":
				BuyProductID ("com.cook.cookinggamesjune.2500coins");
				break;
			case "3000Coins":
				BuyProductID ("com.cook.cookinggamesjune.4500coins");
				break;
			case "6000Coins":
				BuyProductID ("com.cook.cookinggamesjune.10000coins");
				break;
			case"juniorpack":
				BuyProductID("com.cook.cookinggamesjune.kitchenpack");
				break;
			case"masterpack":
				BuyProductID("com.cook.cookinggamesjune.restaurantpack");
				break;
			case"sounspack":
				BuyProductID("com.cook.cookinggamesjune.megachefpack");
				break;
			case "btnBuyStarterPack":
				BuyProductID ("com.cook.cookinggamesjune.beginnerpack");
				break;
			}
	}

	/// <summary>
	/// Grants rewards by product ID; for example the kitchenpack ID adds 50000 coins and 500 gems
	/// and plays the purchase sound. The starter pack is keyed by "btnBuyStarterPack", which
	/// ProcessPurchase passes for the beginnerpack product, and that case also sets
	/// is_buy_starter_pack to 1.
	/// </summary>
	public void addCoinGem(string name){
		switch (name) {

		case "com.cook.cookinggamesjune.2500coins":
			GameConstan.AddCoin (2500);
			SoundManager.instance.Sound_BuyIAP ();
			break;

		case "com.cook.cookinggamesjune.4500coins":
			GameConstan.AddCoin (4500);
			SoundManager.instance.Sound_BuyIAP ();
			break;

		case "com.cook.cookinggamesjune.10000coins":
			GameConstan.AddCoin (10000);
			SoundManager.instance.Sound_BuyIAP ();
			break;

		case"com.cook.cookinggamesjune.kitchenpack":
			GameConstan.AddCoin (50000);
			GameConstan.AddGem (500);
			SoundManager.instance.Sound_BuyIAP ();
			break;

		case"com.cook.cookinggamesjune.restaurantpack":
			GameConstan.AddCoin (100000);
			GameConstan.AddGem (1000);
			SoundManager.instance.Sound_BuyIAP ();
			break;

		case"com.cook.cookinggamesjune.megachefpack":
			GameConstan.AddCoin (200000);
			GameConstan.AddGem (1000);
			SoundManager.instance.Sound_BuyIAP ();
			break;
		

		case "btnBuyStarterPack":
			GameConstan.AddCoin (4000);
			GameConstan.AddGem (25);
			PlayerPrefs.SetInt ("is_buy_starter_pack", 1);
			SoundManager.instance.Sound_BuyIAP ();
			break;

		}
		// Runs after the switch for every name, matched or not, marking that the player has made a
		// purchase.
		PlayerPrefs.SetInt ("buyAnyThing", 1);
	}
	/// <summary>
	/// Public entry for callers that already know the product ID, bypassing the button-name mapping
	/// in buyIAPs.
	/// </summary>
	public void BuyProductWithID(string id)
	{
		this.BuyProductID (id);

	}

	/// <summary>
	/// Only starts the purchase; the outcome arrives later in ProcessPurchase or OnPurchaseFailed.
	/// When the store is not initialized, or the ID is unknown or unavailable, it logs and does
	/// nothing.
	/// </summary>
	void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP conforming to App Store Review Guidelines.
	public void RestorePurchases()
	{

		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}

	}

	//
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Storing both references is what makes IsInitialized true and lets BuyProductID and
		// RestorePurchases proceed.
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		// Only products available to purchase contribute; _Currency ends as the ISO code of the
		// last such product, and prices are appended in list order.
		foreach (var product in controller.products.all) {
			if (product.availableToPurchase) {
				
				_Currency = product.metadata.isoCurrencyCode;

				localPriceArray.Add(product.metadata.localizedPrice+"");
			}
		}

		for(int i = 0; i < 6; i++) {
			
			arrayCurrencyText [i].text = _Currency;

		}
		// Labels take prices by position, so label 0 shows the first available product's price; at
		// least six available products are needed or the list index throws
		// ArgumentOutOfRangeException.
		arrayPriceText[0].text  = localPriceArray [0];
		arrayPriceText[1].text  = localPriceArray [1];
		arrayPriceText[2].text  = localPriceArray [2];
		arrayPriceText[3].text  = localPriceArray [3];
		arrayPriceText[4].text  = localPriceArray [4];
		arrayPriceText[5].text  = localPriceArray [5];
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// The controller stays null after a failure, so purchases log "Not initialized" until
		// OnEnable retries.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Called by the store for each completed or restored purchase; the product ID selects the
	/// addCoinGem key, with beginnerpack translated to "btnBuyStarterPack".
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{

		if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.5gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggamesjune.5gems");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.45gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggamesjune.45gems");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.100gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggamesjune.100gems");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.2500coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggamesjune.2500coins");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.4500coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggamesjune.4500coins");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.10000coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggamesjune.10000coins");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.kitchenpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggamesjune.kitchenpack");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.restaurantpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggamesjune.restaurantpack");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.megachefpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggamesjune.megachefpack");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.beginnerpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("btnBuyStarterPack");
		}
		else {
			Debug.Log ("Error no product !");
		}
		// Returning Complete tells Unity IAP the transaction is finished, so it is not delivered
		// again, including IDs that matched no branch.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// Nothing is granted on failure; only the store-specific ID and the reason are logged.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}



}
