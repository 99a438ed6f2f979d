using UnityEngine;
using UnityEngine.Purchasing;
using Jallara.Utilities;

/// <summary>
/// The store: the menus add their products in Awake, the store starts with them in Start, and only a
/// processed purchase unlocks its product. Controller is null until the store is initialised.
/// </summary>
public class IAPManager : SingletonBehaviour<IAPManager>, IStoreListener
{
    ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
    IStoreController controller;

    public static IStoreController Controller
    {
        get { return Instance.controller; }
    }

    public static void AddProduct(string _id, ProductType _type)
    {
        Instance.builder.AddProduct(_id, _type);
    }

    void Start()
    {
        UnityPurchasing.Initialize(this, builder);
    }

    public static void PurchaseClicked(string _id)
    {
        if (Instance.controller == null)
        {
            Debug.Log("IAPManager: store not initialised, cannot buy " + _id);
            return;
        }
        Instance.controller.InitiatePurchase(_id);
    }

    /// <summary>
    /// Unlocks every product the store holds a receipt for.
    /// </summary>
    public static void RestorePurchases()
    {
        if (Instance.controller == null)
        {
            return;
        }
        foreach (Product p in Instance.controller.products.all)
        {
            if (p.hasReceipt)
            {
                UnlockManager.Unlock(p.definition.id, true);
            }
        }
    }

    public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
    {
        controller = _controller;
        Debug.Log("IAPManager: store initialised");
    }

    public void OnInitializeFailed(InitializationFailureReason _error)
    {
        Debug.Log("IAPManager: store failed to initialise: " + _error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _e)
    {
        UnlockManager.Unlock(_e.purchasedProduct.definition.id, true);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product _product, PurchaseFailureReason _reason)
    {
        Debug.Log("IAPManager: purchase failed: " + (_product != null ? _product.definition.id : string.Empty) + " " + _reason);
    }
}
