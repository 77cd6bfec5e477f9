/*
 * Sells gems and coin packs through Unity IAP and grants the rewards in game. OnEnable registers
 * seven product IDs plus a subscription and starts initialization. OnInitialized stores the
 * controller and writes the store's local prices into the price labels. A button calls buyIAPs,
 * which maps the selected button's name to a product ID and starts the purchase through
 * BuyProductID. The store then calls back ProcessPurchase, which passes the ID to addCoinGem to
 * add gems or coins and set PlayerPrefs flags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPManagerGem : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// The controller and extension provider are static, so every instance of this class shares
    /// them. IsInitialized treats the store as ready only when both are set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    /// <summary>
    /// Only the subscription constant is read here: it is the product ID the subscription is
    /// registered under.
    /// </summary>
    public static string kProductIDSubscription = "subscription";

    /// <summary>
    /// Both store-specific names hold the same value, so the subscription uses one identifier on
    /// both the Apple and Google stores.
    /// </summary>
    private static string kProductNameAppleSubscription = "com.cook.cookinggamesjune";
    private static string kProductNameGooglePlaySubscription = "com.cook.cookinggamesjune";

    /// <summary>
    /// Start and OnInitialized write to indices 0 to 5 of both label arrays, so each array needs at
    /// least six elements or those methods throw.
    /// </summary>
    public Text[] arrayCurrencyText;
    public Text[] arrayPriceText;
    private string[] arrayCurrency;
    void Awake()
    {
        // The static instance points to whichever IAPManagerGem ran Awake last.
        instance = this;
    }

    public static IAPManagerGem instance { get; set; }

    private string _Currency;
    /// <summary>
    /// This list is filled by OnInitialized from live store data and is separate from
    /// GameSetting.localPriceArray, which Start reads.
    /// </summary>
    List<string> localPriceArray = new List<string>();

    void Start()
    {
        // Start shows the cached currency and prices from GameSetting so the labels have text
        // before the store answers.
        for (int i = 0; i < 6; i++)
        {
            arrayCurrencyText[i].text = GameSetting.IAP_Currency;
        }

        arrayPriceText[0].text = GameSetting.localPriceArray[0];
        arrayPriceText[1].text = GameSetting.localPriceArray[1];
        arrayPriceText[2].text = GameSetting.localPriceArray[2];
        // Labels 3 to 5 take GameSetting entries 6, 7 and 8 rather than 3 to 5, so the cached
        // list's layout differs from the label order.
        arrayPriceText[3].text = GameSetting.localPriceArray[6];
        arrayPriceText[4].text = GameSetting.localPriceArray[7];
        arrayPriceText[5].text = GameSetting.localPriceArray[8];
    }

    void OnEnable()
    {
        // Clearing the shared controller makes IsInitialized return false, so each enable runs a
        // full store initialization again.
        m_StoreController = null;
        InitializePurchasing();
    }


    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        // Each ID below must match a product configured in the stores. Only the beginner pack is
        // non-consumable, so the store can restore it.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("com.cook.cookinggamesjune.5gems", ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesjune.45gems", ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesjune.100gems", ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesjune.kitchenpack", ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesjune.restaurantpack", ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesjune.megachefpack", ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesjune.beginnerpack", ProductType.NonConsumable);

        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs()
        {
            {kProductNameAppleSubscription, AppleAppStore.Name},
            {kProductNameGooglePlaySubscription, GooglePlay.Name},
        });
        // Initialization is asynchronous. The result comes back through OnInitialized or
        // OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void buyIAPs(string name)
    {
        SoundManager.instance.SoundButtonClick();
        // The product is picked from the name of the GameObject the EventSystem has selected, so
        // the button names must match these cases. For example, a button named "30Gems" buys the
        // 45gems product. A name with no case starts no purchase.
        switch (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name)
        {

            case "5Gems":
                BuyProductID("com.cook.cookinggamesjune.5gems");
                break;
            case "30Gems":
                BuyProductID("com.cook.cookinggamesjune.45gems");
                break;
            case "60Gems":
                BuyProductID("com.cook.cookinggamesjune.100gems");
                break;
            case "juniorpack":
                BuyProductID("com.cook.cookinggamesjune.kitchenpack");
                break;
            case "masterpack":
                BuyProductID("com.cook.cookinggamesjune.restaurantpack");
                break;
            case "sounspack":
                BuyProductID("com.cook.cookinggamesjune.megachefpack");
                break;
            case "btnBuyStarterPack":
                BuyProductID("com.cook.cookinggamesjune.beginnerpack");
                break;
        }
    }

    /// <summary>
    /// Maps a store product ID to its reward. For example, restaurantpack adds 100000 coins and
    /// 1000 gems, and beginnerpack adds 4000 coins and 25 gems and sets is_buy_starter_pack to 1.
    /// </summary>
    public void addCoinGem(string name)
    {
        switch (name)
        {
            case "com.cook.cookinggamesjune.5gems":
                GameConstan.AddGem(5);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesjune.45gems":
                GameConstan.AddGem(45);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesjune.100gems":
                GameConstan.AddGem(100);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesjune.kitchenpack":
                GameConstan.AddCoin(50000);
                GameConstan.AddGem(500);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesjune.restaurantpack":
                GameConstan.AddCoin(100000);
                GameConstan.AddGem(1000);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesjune.megachefpack":
                GameConstan.AddCoin(200000);
                GameConstan.AddGem(1000);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesjune.beginnerpack":
                GameConstan.AddCoin(4000);
                GameConstan.AddGem(25);
                PlayerPrefs.SetInt("is_buy_starter_pack", 1);
                SoundManager.instance.Sound_BuyIAP();
                break;
        }
        // buyAnyThing is set after the switch, so it is written for any ID passed in, even one
        // that matches no case.
        PlayerPrefs.SetInt("buyAnyThing", 1);
    }
    public void BuyProductWithID(string id)
    {
        BuyProductID(id);
    }

    /// <summary>
    /// Buying needs a finished initialization and a product the store reports as available. Any
    /// other case only logs a message.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));
                // The purchase runs asynchronously. The store reports the outcome through
                // ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("Product failed");
            }
        }
        else
        {
            Debug.Log("Product init failed.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases failed.");
            return;
        }

        // Restoring is only started on iPhone and macOS players, through the Apple extension.
        // Other platforms only log a message.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases starting");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                // The callback reports only whether the restore request succeeded. Restored items
                // arrive separately through ProcessPurchase.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases failed. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Prices are collected in the order of controller.products.all, and only for products
        // available to purchase. Labels 0 to 5 take the first six collected prices, whatever
        // products those are.
        foreach (var product in controller.products.all)
        {
            if (product.availableToPurchase)
            {
                // _Currency is overwritten on each available product, so it ends as the currency
                // code of the last one.
                _Currency = product.metadata.isoCurrencyCode;
                // The list is never cleared, so a second initialization appends after the old
                // entries, and the labels keep showing the first six.
                localPriceArray.Add(product.metadata.localizedPrice.ToString());
            }
        }

        for (int i = 0; i < 6; i++)
        {
            arrayCurrencyText[i].text = _Currency;
        }


        // These reads need at least six available products. With fewer, the index throws and the
        // remaining labels are left unchanged.
        arrayPriceText[0].text = localPriceArray[0];
        arrayPriceText[1].text = localPriceArray[1];
        arrayPriceText[2].text = localPriceArray[2];
        arrayPriceText[3].text = localPriceArray[3];
        arrayPriceText[4].text = localPriceArray[4];
        arrayPriceText[5].text = localPriceArray[5];
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Compares the purchased ID ordinally, so the case must match exactly, then grants the reward
    /// through addCoinGem.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.5gems", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesjune.5gems");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.45gems", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesjune.45gems");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.100gems", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesjune.100gems");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.2500coins", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesjune.2500coins");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.4500coins", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesjune.4500coins");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.10000coins", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesjune.10000coins");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.kitchenpack", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesjune.kitchenpack");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.restaurantpack", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesjune.restaurantpack");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.megachefpack", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesjune.megachefpack");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.beginnerpack", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesjune.beginnerpack");
        }
        else
        {
            Debug.Log("Error no product !");
        }

        // Complete tells Unity IAP the purchase is finished, so the store does not deliver this
        // transaction again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // The log shows the store-specific ID rather than the product ID used in this class.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
