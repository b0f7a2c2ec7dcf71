/*
 * Connects the game to Unity IAP for eight products. Awake registers every id in payIDs and starts
 * asynchronous initialization with this object as listener. OnInitialized stores the controller
 * and extensions, fills DayPrices with localized price strings in payIDs order, parses any
 * subscription receipt into receiptInfor and then fires autoRenewingFinish. DoIapPurchase keeps
 * one result callback in payAtion: ProcessPurchase calls it with 1, while a failed purchase, an
 * unavailable product or an uninitialized store calls it with 0. RestorePurchases runs only on
 * Apple platforms after initialization has succeeded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;//谷歌支付

/// <summary>
/// Purchase fields read from the JSON nested inside a store receipt; the parsing steps are in
/// OnInitialized.
/// </summary>
public class ReceiptInfor
{
    public string orderId;
    public string packageName;
    public string productId;
    public long purchaseTime;
    public int purchaseState;
    public bool autoRenewing;
    public DeveloperPayload developerPayload;
}
/// <summary>
/// Fields parsed from the developerPayload string inside that purchase JSON.
/// </summary>
public class DeveloperPayload
{
    public string developerPayloadKey;
    public bool is_free_trial;
    public bool has_introductory_price_trial;
    public bool is_updated;
}
public class Purchaser : MonoBehaviour, IStoreListener
{
    private IStoreController m_Controller;
    private IExtensionProvider m_StoreExtensionProvider;
    private IAppleExtensions m_AppleExtensions;
    private IGooglePlayStoreExtensions m_GooglePlayStoreExtensions;
    /// <summary>
    /// Paired with payCashs by index: id 2 buys "265g" and reports 4.99. An id outside 0 to 7
    /// throws IndexOutOfRangeException in DoIapPurchase.
    /// </summary>
    private string[] payIDs = new string[] { "once100g", "100g", "265g", "550g", "1150g", "3125g", "7500g", "noads" };
    private float[] payCashs = new float[] { 0.99f, 1.99f, 4.99f, 8.99f, 18.99f, 46.99f, 89.99f, 5.99f };
    /// <summary>
    /// Holds only the latest DoIapPurchase callback, so any later result, success or failure, goes
    /// to whichever callback was stored last.
    /// </summary>
    private Action<int> payAtion;
    private UnityEngine.Purchasing.Security.CrossPlatformValidator validator;
    [HideInInspector]
    public ReceiptInfor receiptInfor;
    public CommonWorkFlow.Callback autoRenewingFinish;
    public List<string> DayPrices;
    // Use this for initialization
    void Awake()
    {
        DayPrices = new List<string>();
        var module = StandardPurchasingModule.Instance();
        //模拟用的
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        var builder = ConfigurationBuilder.Instance(module);

        for (int i = 0; i < payIDs.Length; i++)
        {
            // The array holds eight ids, so i runs from 0 to 7 and each product is added as
            // Consumable.
            if (i != 10)
            {
                builder.AddProduct(payIDs[i], ProductType.Consumable);
            }
            else
            {
                builder.AddProduct(payIDs[i], ProductType.Subscription);
            }

        }

        // Initialization finishes later through OnInitialized or OnInitializeFailed. Until then
        // m_Controller is null and purchases report 0.
        UnityPurchasing.Initialize(this, builder);
    }
    private void Update()
    {

    }
    //初始化以后回调
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_StoreExtensionProvider = extensions;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_GooglePlayStoreExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();
        // Deferred purchases only reach OnDeferred, which logs them, so payAtion waits for a later
        // ProcessPurchase or OnPurchaseFailed.
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        for (int i = 0; i < payIDs.Length; i++)
        {
            Product product = m_Controller.products.WithID(payIDs[i]);
            string loc = product.metadata.localizedPriceString;

            decimal d = product.metadata.localizedPrice;

            // DayPrices[i] is the display price for payIDs[i], so callers can index both lists the
            // same way.
            DayPrices.Add(loc);

        }

        Dictionary<string, string> dict = m_AppleExtensions.GetIntroductoryPriceDictionary();
        dict = m_GooglePlayStoreExtensions.GetProductJSONDictionary();
        // Cleared before the scan; if several products match, the last one parsed is kept.
        receiptInfor = null;
        // Only products that are available to purchase, hold a receipt, and have "subscription" in
        // their description are parsed. The Contains check is case-sensitive, so "Subscription"
        // alone does not match.
        foreach (var item in controller.products.all)
        {
            //  有效的 购买的 非消耗品    
            if ((item.availableToPurchase) && item.receipt != null && item.metadata.localizedDescription.Contains("subscription"))
            {
                Debug.LogError("------------Check receipt ------- " + item.receipt + "---- Check receipt---------");
                // The receipt is unwrapped in layers: the receipt JSON, then its Payload string,
                // then the "json" string inside that, which holds orderId, productId, purchaseTime
                // and autoRenewing.
                var Jobj = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(item.receipt);
                string Payload = Jobj.GetString("Payload");
                var jobj2 = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(Payload);

                jobj2 = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(jobj2.GetString("json"));
                receiptInfor = new ReceiptInfor();
                receiptInfor.orderId = jobj2.GetString("orderId");
                receiptInfor.packageName = jobj2.GetString("packageName");
                receiptInfor.productId = jobj2.GetString("productId");
                receiptInfor.purchaseTime = jobj2.GetLong("purchaseTime");
                receiptInfor.autoRenewing = jobj2.GetBoolean("autoRenewing");
                DeveloperPayload developerPayload = new DeveloperPayload();
                var k = jobj2.GetString("developerPayload");
                // developerPayload is itself a JSON string and needs one more parse.
                var jobj3 = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(k);
                Debug.LogError(jobj3 + " jobj receiptInfor.autoRenewing " + receiptInfor.autoRenewing + "  receiptInfor.purchaseTime " + receiptInfor.purchaseTime);
                developerPayload.developerPayloadKey = jobj3.GetString("developerPayload");
                developerPayload.is_free_trial = jobj3.GetBoolean("is_free_trial");
                developerPayload.has_introductory_price_trial = jobj3.GetBoolean("has_introductory_price_trial");
                developerPayload.is_updated = jobj3.GetBoolean("is_updated");
                receiptInfor.developerPayload = developerPayload;
            }
        }

        if (receiptInfor != null)
        {
            Debug.Log("-----------------------------------------存在订阅数据-------------------------------------");
        }
        else
        {
            Debug.Log("----------------------------------------- 没有订阅 或者取消订阅-------------------------------------");
        }

        // Fires whether or not a subscription was found, but only after a successful
        // initialization.
        if (autoRenewingFinish != null)
        {
            autoRenewingFinish();
        }
    }

    //初始化失败回调
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only logs. m_Controller stays null, so DoIapPurchase reports 0 and RestorePurchases
        // returns early.
        Debug.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }
    }
    //购买方法
    public void DoIapPurchase(int id, Action<int> ation)
    {
        payAtion = ation;

        if (m_Controller != null)
        {
            // The id selects both the product and, below, the reported price from the paired
            // arrays.
            Product product = m_Controller.products.WithID(payIDs[id]);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(">>>>>>>>>>start pay");
                m_Controller.InitiatePurchase(product);
                // Analytics get the price when the purchase starts, before the store reports
                // success or failure.
                Umeng.GA.Pay(payCashs[id], Umeng.GA.PaySource.Source10, 1);
                SDKSupervisorDemo._ins.FBDataPurchase(payCashs[id],1);
            }
            else
            {
                Debug.Log(">>>>>>>>>>fail 1");
                payAtion(0);
            }
        }
        else
        {
            Debug.Log(">>>>>>>>>>fail 2  m_Controller = null");
            payAtion(0);
        }
    }

    //购买回调
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);

        // Reports 1 for any product, restored ones included, so the callback must already know
        // which purchase it asked for. Returning Complete tells the store the purchase has been
        // delivered.
        payAtion(1);
        return PurchaseProcessingResult.Complete;//自动完成交易
    }
    //购买失败回调
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("purchase failed of reason : " + p.ToString());

        payAtion(0);
    }
    private void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    // Restore purchases previously made by this customer. Some platforms automatically
    // restore purchases, like Google. Apple currently requires explicit purchase restoration
    // for IAP, conditionally displaying a password prompt.
    public void RestorePurchases(Action cb)
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either
            // waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");



            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                // cb runs only when the restore call succeeded; a false result calls nothing.
                if (result)
                {
                    if (cb != null)
                    {
                        cb();
                    }
                }
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }



    /// <summary>
    /// Both references are set together in OnInitialized.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_Controller != null && m_StoreExtensionProvider != null;
    }

}
