/*
 * These tests drive the game through Harness and UnityHost, then check what it records. They tap
 * UI paths, send JSON strings to the SDKSupervisor object's ReceiveMessage, and advance simulated
 * time. The recorded output is GameAnalytics events in GA.Sent, Umeng events, the calls in
 * AndroidActivity.Calls, and logged lines. Paid gives the game's own Purchaser a fake Store, so
 * buys made after it complete, while buys made before it grant nothing. Some tests restart with
 * the saved prefs to check behaviour that should happen only once a day.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommonWorkFlow.SDKManager;
using SimpleJson;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using GA = GameAnalyticsSDK.GameAnalytics;

public class SdkTests
{
    /// <summary>
    /// The fake store answers every extension request with itself. InitiatePurchase calls the
    /// Purchaser's ProcessPurchase at once, so a buy completes inside the tap. RestoreTransactions
    /// always reports success.
    /// </summary>
    class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
    {
        /// <summary>
        /// This must be set before any purchase, because InitiatePurchase routes back through it.
        /// </summary>
        public Purchaser P;
        public ProductCollection products { get; set; }
        public void InitiatePurchase(Product p) => P.ProcessPurchase(new PurchaseEventArgs(p));
        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
        public void RegisterPurchaseDeferredListener(Action<Product> c) { }
        public Dictionary<string, string> GetIntroductoryPriceDictionary() => new();
        public Dictionary<string, string> GetProductJSONDictionary() => new();
        public void RestoreTransactions(Action<bool> c) => c(true);
    }

    /// <summary>
    /// Builds a consumable priced "$1" in USD. desc becomes the metadata description and receipt
    /// the product receipt, which the subscription test relies on.
    /// </summary>
    static Product Prod(string id, string desc = "", string receipt = null) =>
        new Product(new ProductDefinition(id, ProductType.Consumable), new ProductMetadata("$1", "", desc, "USD", 1m), receipt);

    /// <summary>
    /// Re-initialises the game's Purchaser with the eight shop ids plus any extra products, with
    /// the same Store serving as controller and extension provider.
    /// </summary>
    static Purchaser Paid(params Product[] extra)
    {
        Purchaser p = GameController._instance.m_Purchaser;
        var ids = new[] { "once100g", "100g", "265g", "550g", "1150g", "3125g", "7500g", "noads" };
        var s = new Store { P = p, products = new ProductCollection(ids.Select(i => Prod(i)).Concat(extra)) };
        p.OnInitialized(s, s);
        return p;
    }

    /// <summary>
    /// Counts recorded Android calls by method name; a null arg matches any first argument,
    /// otherwise the first argument must equal it.
    /// </summary>
    static int Calls(string m, string arg = null) => AndroidActivity.Calls.Count(c => c.Method == m && (arg == null || (string)c.Args[0] == arg));
    /// <summary>
    /// Fails the test if the tap on the path does not succeed.
    /// </summary>
    static void Tap(string p) => Assert.True(UnityHost.Tap(p));
    /// <summary>
    /// Shop row prefix; a row index and "/Button_Buy" are appended.
    /// </summary>
    const string Shop = "UIRoot/UIMain/Pages/Shop/Content/Item";

    [Theory]
    [InlineData(2, "Day2Start_UnlockCar:4")]
    [InlineData(1, "Day1Start_UnlockCar:4")]
    [InlineData(7, "Day7Start_UnlockCar:4")]
    [InlineData(8, null)]
    public void DayNEventOnceADayWithinEightDays(int daysAgo, string ev)
    {
        // The returned prefs are kept so each restart sees the same saved state.
        string prefs = Harness.Start();
        for (int i = 0; i < 4; i++) GameDataUtils._currentBallDatas[i]._mLevel = 1;
        PlayerPrefs.SetString("birthDay", DateTime.Now.AddDays(-daysAgo).ToString("yyyyMMdd"));
        // Clearing CurrentDay lets the next start count as the first of the day; the final restart
        // keeps it, so it must not send the event again.
        PlayerPrefs.DeleteKey("CurrentDay");
        UnityHost.Quit();
        Harness.Start(prefs);
        // The "NewDesignEvent " prefix is stripped before comparing, and FirstOrDefault gives null
        // in the eight-day case.
        Assert.Equal(ev, GA.Sent.Select(s => s.Replace("NewDesignEvent ", "")).FirstOrDefault(s => s.Contains("Start_Unlock")));
        Assert.Equal(1, Calls("unlockOverLevel", "3"));
        Assert.Contains("SetCustomDimension01 oldPlayer", GA.Sent);
        UnityHost.Quit();
        Harness.Start(prefs);
        Assert.DoesNotContain(GA.Sent, s => s.Contains("Start_Unlock"));
    }

    [Fact]
    public void BridgeDispatchesByFunctionAndLogsBadCallbacks()
    {
        Harness.Start();
        GameObject sdk = GameObject.Find("SDKSupervisor");
        var h = sdk.GetComponent<AndroidSDKMsgHandler>();
        int dup = 0;
        // receivedAdMsg is already registered, so this handler is never used, as dup staying 0
        // confirms.
        h.DeployReceiveFunc("receivedAdMsg", j => dup++);
        Assert.True(Harness.Logged("receivedAdMsg  配置方法已存在"));
        h.DeployFunc("ping", null, "a");
        Assert.True(Harness.Logged("ping  配置方法的回调不能为空"));
        Assert.Contains(AndroidActivity.Calls, c => c.Method == "ping" && (string)c.Args[0] == "a");
        // hasAd 0 for adType 2 clears HasVideoADS through the existing handler.
        sdk.SendMessage("ReceiveMessage", "{\"function\":\"receivedAdMsg\",\"msgType\":0,\"adType\":2,\"hasAd\":0}");
        Assert.False(SDKSupervisorDemo._ins.HasVideoADS);
        Assert.Equal(0, dup);
        sdk.SendMessage("ReceiveMessage", "{\"function\":\"ping\"}");
        Assert.True(Harness.Logged("Funcname ping _funcCollection 1"));
    }

    [Fact]
    public void AdsRunCallbacksAndRemoveAdsBlocksAllButVideo()
    {
        Harness.Start();
        var s = SDKSupervisorDemo._ins;
        int n = 0;
        s.ShowADS(2, 1, () => n++);
        Assert.True(s.ADSPlaying && !s.HasVideoADS);
        UnityHost.Run(0.1f);
        Assert.True(n == 1 && s.HasVideoADS && !s.ADSPlaying);
        GameDataUtils.removeAds = true;
        s.ShowADS(0, 1, () => n++);
        s.ShowADS(1, 1, () => n++);
        s.ShowADS(2, 1, () => n++);
        UnityHost.Run(0.1f);
        Assert.Equal(2, n);
        Assert.Equal(2, Calls("showAds"));
        // RemoveADS sends closeAds with adType 0 exactly once.
        s.RemoveADS();
        Assert.Equal(1, Calls("closeAds", "{\"adType\":0}"));
    }

    [Theory]
    [InlineData(1, 2, "reward", 0, 0, true)]
    [InlineData(2, 2, "adPlayStatus", 0, 0, false)]
    [InlineData(2, 1, "adPlayStatus", 0, 1, false)]
    [InlineData(2, 1, "adPlayStatus", 1, 0, true)]
    public void AdAnswerRunsCallbackOnRewardOrInterstitialEnd(int msg, int type, string field, int v, int runs, bool playing)
    {
        Harness.Start();
        int n = 0;
        SDKSupervisorDemo._ins.ShowADS(2, 0, () => n++);
        GameObject.Find("SDKSupervisor").SendMessage("ReceiveMessage", "{\"function\":\"receivedAdMsg\",\"msgType\":" + msg + ",\"adType\":" + type + ",\"" + field + "\":" + v + "}");
        Assert.Equal((runs, playing), (n, SDKSupervisorDemo._ins.ADSPlaying));
    }

    [Fact]
    public void InterstitialNeedsFlagThreeCarsAndCooldown()
    {
        Harness.Start();
        var s = SDKSupervisorDemo._ins;
        int n = 0;
        s.ShowADS(1, 0, () => n++);
        for (int i = 1; i < 3; i++) GameDataUtils._ballOptionData[i].IsUpgrades = true;
        s.HasScreenADS = false;
        s.ShowADS(1, 0, () => n++);
        s.HasScreenADS = true;
        s.ShowADS(1, 0, () => n++);
        UnityHost.Run(0.1f);
        Assert.True(n == 1 && s.HasScreenADS);
        UnityHost.Run(28.5f, 0.5f);
        s.ShowADS(1, 0, () => n++);
        UnityHost.Run(1f);
        s.ShowADS(1, 0, () => n++);
        UnityHost.Run(0.1f);
        Assert.Equal(2, n);
        Assert.Equal(2, Calls("showAds"));
    }

    [Fact]
    public void AnalyticsSendKeyValueArgsAndDotPrices()
    {
        // A comma decimal culture checks that the price is still written as 1.99; finally restores
        // the old culture.
        CultureInfo old = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        try
        {
            Harness.Start();
            Tap("UIRoot/UIMain/Tabs/Shop");
            Tap(Shop + "0/Button_Buy");
            // Lets the free gem ad finish before the next tap.
            UnityHost.Run(0.1f);
            Tap(Shop + "2/Button_Buy");
            Assert.Contains("NewDesignEvent Shop:FreeGem:Ads:2", GA.Sent);
            Assert.Equal(1, Calls("logEvent", "{\"type\":\"purchase\",\"price\":1.99,\"status\":1}"));
            int k = GA.Sent.Count;
            // An unknown key sends nothing and only logs.
            SDKSupervisorDemo.GADesignEvent("NoSuchKey", "1");
            Assert.Equal(k, GA.Sent.Count);
            Assert.True(Harness.Logged("NoSuchKey   ----------错误不存在 key"));
        }
        finally { CultureInfo.CurrentCulture = old; }
    }

    [Fact]
    public void StoreStartsWithEightProductsAndUnpaidOrUninitGrantsNothing()
    {
        Harness.Start();
        Assert.True(Harness.Logged("[Store] initialized: once100g, 100g, 265g, 550g, 1150g, 3125g, 7500g, noads"));
        Purchaser p = GameController._instance.m_Purchaser;
        Assert.Equal(8, p.DayPrices.Count);
        int got = -1;
        p.DoIapPurchase(7, r => got = r);
        Assert.Equal(0, got);
        // Unity runs no lifecycle methods on an inactive object, so this Purchaser stays
        // uninitialised.
        var cold = new GameObject("Cold");
        cold.SetActive(false);
        got = -1;
        cold.AddComponent<Purchaser>().DoIapPurchase(1, r => got = r);
        Assert.Equal(0, got);
        bool restored = false;
        p.RestorePurchases(() => restored = true);
        Assert.False(restored);
        Assert.True(Harness.Logged("RestorePurchases FAIL. Not supported"));
    }

    [Fact]
    public void SubscriptionReceiptIsReadAtInit()
    {
        Harness.Start();
        var dev = new JsonObject { { "developerPayload", "key" }, { "is_free_trial", true }, { "has_introductory_price_trial", false }, { "is_updated", true } };
        var json = new JsonObject { { "orderId", "o1" }, { "packageName", "pk" }, { "productId", "sub" }, { "purchaseTime", 1234567890123L }, { "autoRenewing", true }, { "developerPayload", dev.ToString() } };
        string receipt = new JsonObject { { "Payload", new JsonObject { { "json", json.ToString() } }.ToString() } }.ToString();
        bool done = false;
        // Set before Paid so the callback from initialisation is observed.
        GameController._instance.m_Purchaser.autoRenewingFinish = () => done = true;
        ReceiptInfor r = Paid(Prod("sub", "monthly subscription", receipt)).receiptInfor;
        Assert.True(done);
        Assert.Equal(("o1", "pk", "sub", 1234567890123L, true), (r.orderId, r.packageName, r.productId, r.purchaseTime, r.autoRenewing));
        Assert.Equal(("key", true, false, true), (r.developerPayload.developerPayloadKey, r.developerPayload.is_free_trial, r.developerPayload.has_introductory_price_trial, r.developerPayload.is_updated));
    }

    [Fact]
    public void ShopUnpaidGrantsNothingAndFreeGemAddsGems()
    {
        Harness.Start();
        Tap("UIRoot/UIMain/Tabs/Shop");
        for (int i = 1; i <= 8; i++) Tap(Shop + i + "/Button_Buy");
        Assert.Equal(8, Umeng.Analytics.Sent.Count(s => s.StartsWith("Pay ")));
        Assert.False(GameDataUtils.SpecitalBuy || GameDataUtils.removeAds || GameDataUtils.isShowStop);
        Assert.Equal(0f, GameDataUtils._currentDiamond);
        Assert.False(UnityHost.Find("UIRoot/UIGather").activeSelf);
        Tap(Shop + "0/Button_Buy");
        UnityHost.Run(0.1f);
        Assert.Equal("10", Harness.Text("UIRoot/UIMain/Gem/Text"));
        Paid();
        Tap(Shop + "1/Button_Buy");
        Assert.Equal("110", Harness.Text("UIRoot/UIMain/Gem/Text"));
        Assert.Equal("Gained", Harness.Text(Shop + "1/Button_Buy/Text"));
    }

    [Fact]
    public void SettingsNoAdsStaysUnpaidAndShowsGainedOnceRemoved()
    {
        Harness.Start();
        const string row = "UIRoot/UIMain/Pages/Settings/Content/Item0/Button_Buy";
        Tap("UIRoot/UIMain/Tabs/Settings");
        Tap(row);
        Assert.False(GameDataUtils.removeAds);
        Assert.Equal("$5.99", Harness.Text(row + "/Text"));
        Paid();
        Tap(row);
        Assert.True(GameDataUtils.removeAds);
        Assert.Equal(1, Calls("closeAds"));
        Assert.Equal("Gained", Harness.Text(row + "/Text"));
        Tap(row);
        Assert.Equal(1, Calls("closeAds"));
    }
}
