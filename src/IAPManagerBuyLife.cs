using UnityEngine;
using UnityEngine.Purchasing;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Sells the life upgrade and the beginner pack. Its static store references are separate from
/// IAPManager's.
/// </summary>
public class IAPManagerBuyLife : MonoBehaviour, IStoreListener
{

	private static IStoreController m_StoreController;                                              // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider;                                     // The store-specific Purchasing subsystems.

	private string _Currency;

	public Text lifePrice;
	public Text lifeCurrency;
	public Text numberLife;
	public GameObject buttonBuy;

	public Text startPackPrice;

	public static IAPManagerBuyLife instance{ set; get;} 
	// Product identifiers for all products capable of being purchased: 
	// general handles text - the text title and description associated the IAP Buttons.

	public static string kProductIDConsumable =    "consumable";
	public static string kProductIDNonConsumable = "nonconsumable";
	public static string kProductIDSubscription = "subscription";

	// Apple App Store-specific product identifier for the subscription product.
	private static string kProductNameAppleSubscription =  "com.cook.cookinggamesjune";

	// Google Play Store-specific product identifier subscription product.
	private static string kProductNameGooglePlaySubscription =  "com.cook.cookinggamesjune";

	private List<string> localPriceArray = new List<string>();


	void Awake()
	{
		instance = this;
	}
	/// <summary>
	/// Shows cached values before the store responds. The life price comes from entry 10 of
	/// GameSetting.localPriceArray, and only when there is an internet connection. The starter pack
	/// price always comes from entry 9, with the currency code and a space in front.
	/// </summary>
	void Start()
	{

		if (SkeletonIRVExample.HasInternet ()) {
			if (lifeCurrency) {
				lifeCurrency.text = GameSetting.IAP_Currency;
			}
			if (lifePrice) {
				lifePrice.text = GameSetting.localPriceArray [10];
			}
		}
		if (startPackPrice) {
			startPackPrice.text = GameSetting.IAP_Currency + " " + GameSetting.localPriceArray [9];
		}

	}
	void OnEnable()
	{
		// Clearing the controller forces a full store initialization on every enable.
		m_StoreController = null;
		this.InitializePurchasing ();

	}
	public void InitializePurchasing() 
	{
		if (IsInitialized())
		{
			return;
		}
		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance (module);
		builder.AddProduct("com.cook.cookinggamesjune.upgradelifes", ProductType.NonConsumable); 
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

	public void buyIAPs(string name){
		SoundManager.instance.SoundButtonClick ();
		// The connection is checked before the selected button is read, so an offline click only
		// shows the popup.
		if (!SkeletonIRVExample.HasInternet ()) {
			GameSetting.showNoInternetPopup ();
			return;
		}
		GameObject bntClick = EventSystem.current.currentSelectedGameObject;
		// The product is chosen by the selected GameObject's name, and the name argument is
		// unused.
		switch (bntClick.name) {
		case "ButtonBuy":
			BuyProductID ("com.cook.cookinggamesjune.upgradelifes");
			break;
		case "btnBuyStarterPack":
			BuyProductID ("com.cook.cookinggamesjune.beginnerpack");
			break;
		}
	}
	/// <summary>
	/// Here both cases are keyed by product id, unlike IAPManager, where the starter pack is keyed
	/// by its button name.
	/// </summary>
	public void addCoinGem(string name){
		switch (name) {
		case "com.cook.cookinggamesjune.upgradelifes":
			if (numberLife) {
				numberLife.text = "5";
			}
			// buttonBuy is used with no null check, so it must be assigned for a life purchase to
			// finish.
			buttonBuy.SetActive (false);
			PlayerPrefs.SetInt ("is_buy_life", 1);
			SoundManager.instance.Sound_BuyIAP ();
			PlayerPrefs.SetInt ("BoostShopHeart", 1);
			GameConstan.AddHeart (5);
			if (TopBarMap.instance) {
				TopBarMap.instance.updateHeart ();
			}
			break;
		// Grants the same coins, gems and flag as IAPManager's starter pack case.
		case"com.cook.cookinggamesjune.beginnerpack":
			GameConstan.AddCoin (4000);
			GameConstan.AddGem (25);
			PlayerPrefs.SetInt ("is_buy_starter_pack", 1);
			SoundManager.instance.Sound_BuyIAP ();
			if (startPackPrice) {
				// Only the copy that shows the starter pack price removes itself. Destroy takes
				// effect after this frame, so the win or lose handling below still runs.
				Destroy (this.gameObject);
			}
			// The win panel is checked before the lose panel, so only one of the two flows
			// resumes. Both panel references must be set whenever GameManage.instance exists.
			if (GameManage.instance && GameManage.instance._gameWin.activeInHierarchy) {
				GameManage.instance.GameWin ();
			}else if(GameManage.instance && GameManage.instance._gameLose.activeInHierarchy){
				GameLost.intance.BackMap ();
			}

			break;
		}
	}
	public void BuyProductWithID(string id)
	{
		this.BuyProductID (id);

	}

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
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		// Entry 0 is taken as the life price and entry 1 as the starter pack price. This depends
		// on the order of products.all and on both products being available to buy.
		foreach (var product in controller.products.all) {
			if (product.availableToPurchase) {

				_Currency = product.metadata.isoCurrencyCode;

				localPriceArray.Add(product.metadata.localizedPrice+"");
			}
		}

		if (lifeCurrency) {
			lifeCurrency.text = _Currency;
		}

		if (lifePrice) {
			lifePrice.text = localPriceArray [0];
		}

		if(startPackPrice){
			// The currency code goes before the price with a space between, the same format Start
			// uses.
			startPackPrice.text = _Currency+" " + localPriceArray [1];
		}
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
		if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.upgradelifes", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggamesjune.upgradelifes");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.beginnerpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.cook.cookinggamesjune.beginnerpack");
		}
		else {
			Debug.Log (args.purchasedProduct.definition.id);
			Debug.Log ("Error no product !");
		}
		// Complete marks every transaction as finished, including ids that match no case, so the
		// store will not redeliver any of them.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}


}
