/*
 * Sets up Unity IAP for a single non-consumable premium product. Start configures the stores and
 * begins asynchronous initialization. On success, the purchasable products are indexed by id and
 * Recheck turns any premium receipt into the premium pref; ProcessPurchase does the same for a new
 * purchase and also updates the interface. m_PurchaseInProgress is set by TryPurchase and cleared
 * by the success, failure and deferred callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class Purchases : MonoBehaviour, IStoreListener
{
    /// SKU of the product
    public const string premiumSKU = "symmetria.spremium";

    static public Purchases instance;

    /// Products available for purchase, by id
    static public Dictionary<string, Product> products;

    /// <summary>
    /// Assigned only in Initialize, which has to run before Recheck or ProcessPurchase touch it.
    /// </summary>
    static public PrefBool premium;

    #region Overwrite properties
    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;

    [HideInInspector]
    public bool m_PurchaseInProgress = false;
    private Selectable m_InteractableSelectable;
    #endregion

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        // Deferred purchases come back through OnDeferred, which ends the in-progress state.
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        products = new Dictionary<string, Product>();

        Debug.Log("Available items:");
        foreach (var item in controller.products.all)
        {
            // Products the store does not offer are left out, so TryPurchase and Recheck ignore
            // them.
            if (item.availableToPurchase)
            {
                products.Add(item.definition.id, item);

                Debug.Log(string.Join(" - ",
                    new[]
                    {
                        item.metadata.localizedTitle,
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString
                    }));
            }
        }

        Recheck();
    }

    public void Recheck()
    {
        // Returns quietly until both the store and SaveCentral are ready, so it can be called
        // again from whichever becomes ready last.
        if (products == null)
            return;

        if (!SaveCentral.initialized)
            return;

        foreach(var p in products)
        {
            // A receipt on the premium product means it was bought earlier, so premium is granted
            // without a new purchase.
            if(p.Value.hasReceipt)
            {
                if (p.Value.definition.id == premiumSKU)
                {
                    premium.SetValue(true);
                    Interface.instance.currentPremiumLabel = false;
                    IfcZone.RefreshAll();
                    Analytics.PurcheasedPremium();
                }
            }
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt received: " + !string.IsNullOrEmpty(e.purchasedProduct.receipt));

        m_PurchaseInProgress = false;

        if(e.purchasedProduct.definition.id == premiumSKU)
        {
            premium.SetValue(true);
            Interface.instance.currentPremiumLabel = false;
            IfcZone.RefreshAll();
            Analytics.PurcheasedPremium();

            if(Interface.instance.premium.gameObject.activeSelf)
            {
                Interface.instance.premium.HidePurchase();
            }
        }

        // Complete tells Unity IAP that the purchase is fully handled, so it is not delivered
        // again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);

        m_PurchaseInProgress = false;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");

        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    public void TryPurchase(string _s)
    {
        if (products == null)
            return;

        // Unknown ids and calls made before initialization do nothing. The result arrives later
        // through ProcessPurchase, OnPurchaseFailed or OnDeferred.
        if (products.ContainsKey(_s))
        {
            m_PurchaseInProgress = true;
            m_Controller.InitiatePurchase(products[_s]);
        }
    }

    public void RestorePurchases()
    {
    }

    public void Start()
    {
        instance = this;

        // Create a builder, first passing in a suite of Unity provided stores.
        var module = StandardPurchasingModule.Instance();

        // This mode only affects Unity's fake store, used when no real store is present.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(string.Empty);


        // Non-consumable means it is bought once and kept, which is what lets hasReceipt in
        // Recheck detect ownership.
        builder.AddProduct(premiumSKU, ProductType.NonConsumable);


        // Results come back through this object's IStoreListener methods.
        UnityPurchasing.Initialize(this, builder);
    }

    public static void Initialize()
    {
        premium = SaveCentral.GetPref("premium") as PrefBool;
    }

    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

	void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
        m_PurchaseInProgress = false;
    }
}
