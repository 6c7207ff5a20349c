using System;
using UnityEngine.Purchasing;

/// <summary>
/// The game's side of the store: init() declares the products of the recharge table (the product
/// ids that PlatformScript.purchase is given) and keeps the controller the store answers with;
/// Purchase starts a purchase; the store's answers are raised as the events PlatformScript
/// listens to.
/// </summary>
public class IAPPlatform : IStoreListener
{
    public IStoreController m_Controller;

    public event Action<IStoreController, IExtensionProvider> onInitializedEvent;
    public event Action<InitializationFailureReason> onInitializeFailedEvent;
    public event Action<PurchaseEventArgs> onProcessPurchaseEvent;
    public event Action<Product, PurchaseFailureReason> onPurchaseFailedEvent;
    // A restore of earlier transactions answers here; nothing in the game asks for one.
    public event Action<bool> onTransactionsRestoredEvent;

    public void init()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        CItemManager items = CGameWorld.GetItemManager();
        for (int i = 0; i < items.GetRechargeWelfareCount(); i++)
        {
            builder.AddProduct(items.GetRechargeWelfare(i).m_strProductId, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void Purchase(string productId, string payload)
    {
        m_Controller.InitiatePurchase(productId, payload);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        if (onInitializedEvent != null)
        {
            onInitializedEvent(controller, extensions);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        if (onInitializeFailedEvent != null)
        {
            onInitializeFailedEvent(error);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (onProcessPurchaseEvent != null)
        {
            onProcessPurchaseEvent(e);
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        if (onPurchaseFailedEvent != null)
        {
            onPurchaseFailedEvent(product, reason);
        }
    }
}
