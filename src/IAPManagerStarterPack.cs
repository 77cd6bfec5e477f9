/*
 * Sells a single non-consumable starter pack through Unity IAP, using its own static store
 * controller separate from IAPManagerGem's. On enable it clears the controller and registers the
 * beginner pack and a subscription. Its price label starts with a cached price and is replaced by
 * the live price once OnInitialized runs. A successful purchase reaches ProcessPurchase, which
 * calls addCoinGem to grant the pack, set a PlayerPrefs flag and destroy this object.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManagerStarterPack : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";

    private static string kProductNameAppleSubscription = "com.cook.cookinggamesjune";
    private static string kProductNameGooglePlaySubscription = "com.cook.cookinggamesjune";
    /// <summary>
    /// The label is optional: Start and OnInitialized check it before writing, so the price step is
    /// skipped when it is not assigned.
    /// </summary>
    public UnityEngine.UI.Text startPackPrice;
    void Awake()
    {
        instance = this;
    }

    public static IAPManagerStarterPack instance { get; set; }

    void Start()
    {
        if (startPackPrice)
        {
            // Shows the cached currency and GameSetting.localPriceArray entry 9 until the store
            // returns live prices.
            startPackPrice.text = GameSetting.IAP_Currency + " " + GameSetting.localPriceArray[9]; 
        }
    }

    void OnEnable()
    {
        // Nulling the controller forces InitializePurchasing to call UnityPurchasing.Initialize
        // again on every enable.
        m_StoreController = null;
        InitializePurchasing();
    }


    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("com.cook.cookinggamesjune.beginnerpack", ProductType.NonConsumable);

        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs()
        {
            {kProductNameAppleSubscription, AppleAppStore.Name},
            {kProductNameGooglePlaySubscription, GooglePlay.Name},
        });
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void buyIAPs()
    {
        BuyProductID("com.cook.cookinggamesjune.beginnerpack");
    }


    /// <summary>
    /// Grants 4000 coins and 25 gems and sets is_buy_starter_pack to 1. Destroy only takes effect
    /// at the end of the frame, so the sound call after it still runs.
    /// </summary>
    public void addCoinGem()
    {
        GameConstan.AddCoin(4000);
        GameConstan.AddGem(25);
        PlayerPrefs.SetInt("is_buy_starter_pack", 1);
        Destroy(this.gameObject);
        SoundManager.instance.Sound_BuyIAP();
    }

    public void BuyProductWithID(string id)
    {
        BuyProductID(id);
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
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // --- IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        foreach (var product in controller.products.all)
        {
            if (product.availableToPurchase && startPackPrice)
            {
                // The label is overwritten for each available product, so it ends with the
                // currency and price of the last available product in the store's order.
                startPackPrice.text = product.metadata.isoCurrencyCode + " " + product.metadata.localizedPrice.ToString();
            }
        }


    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesjune.beginnerpack", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem();
        }
        else
        {
            Debug.Log("Error no product !");
        }

        // Returns Complete even for an unmatched ID, so the store treats every transaction as
        // finished.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

}
