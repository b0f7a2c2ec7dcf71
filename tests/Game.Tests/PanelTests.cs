/*
 * Checks screens and panels through UnityHost. It covers camera size and DeviceUtil answers per
 * resolution, texture folder names, the gather, dashboard, achievement and rating popups, the coin
 * and gem flights, map scrolling, and components added to new objects. Helper paths are relative
 * to UIRoot, and Go boots with guidance off. Ads are counted from showAds calls on AndroidActivity
 * by adType: 1 for the interstitial after a gather and 2 for rewarded ads. Analytics events are
 * matched by their recorded text. SDKSupervisorDemo._ins.HasVideoADS controls whether a rewarded
 * ad is ready.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GA = GameAnalyticsSDK.GameAnalytics;

public class PanelTests
{
    /// <summary>
    /// G, Ach and D are prefixes for the gather popup, the first achievement row and the dashboard
    /// panel; S is the rating popup and M the map scroll.
    /// </summary>
    const string G = "UIGather/Panel_Gather/", Ach = "UIAchievements/Scroll View/Content/Item1/", D = "UIDashboard/Panel/", S = "UIGuidedScore/", M = "UIRoot/MapScroll";

    static void Go() { Harness.Start(); GameDataUtils.IsinGuidance = false; }
    static void Tap(string p) => Assert.True(UnityHost.Tap("UIRoot/" + p));
    static GameObject F(string p) => UnityHost.Find("UIRoot/" + p);
    static bool On(string p) => F(p).activeInHierarchy;
    static string Tx(string p) => Harness.Text("UIRoot/" + p);
    static bool Btn(string p) => F(p).GetComponent<Button>().interactable;
    /// <summary>
    /// The adType field is matched together with its trailing comma, so type 1 does not also count
    /// a longer number starting with 1.
    /// </summary>
    static int Ads(int type) => AndroidActivity.Calls.Count(c => c.Method == "showAds" && ((string)c.Args[0]).Contains("\"adType\":" + type + ","));
    static bool Sent(string e) => GA.Sent.Contains("NewDesignEvent " + e);
    /// <summary>
    /// Adding 360 before the modulo keeps angles in 0 to 360, the form the needle assertions use.
    /// </summary>
    static float Z(string p) => (F(p).transform.localRotation.eulerAngles.z + 360f) % 360f;
    static Vector2 Pos(string p) => ((RectTransform)F(p).transform).anchoredPosition;
    static long Cash => GameDataUtils._currentMoney.LongValue();
    static BaseBuff X2 => GameDataUtils._AllBuffsList[2];

    static void Cars(int n)
    {
        // Sets the first n cars to level 1 and redraws the car rows. The interstitial after a
        // gather needs three such cars.
        for (int i = 0; i < n; i++) GameDataUtils._currentBallDatas[i]._mLevel = 1;
        DBManager.RefreshBallRows();
    }

    /// <summary>
    /// Sets the pending cash, then taps the HUD gather button, which opens the gather popup when
    /// there is cash.
    /// </summary>
    static void Collect(long money) { GameDataUtils._collectMoney = money; Tap("UIMain/Gather"); }

    [Fact]
    public void StartOnATallPhoneSetsCameraSizeAndDeviceAnswers()
    {
        // The screen is set in the beforeBoot callback so the resolution is in place when the game
        // boots and sets the camera size.
        Harness.Start(null, () => UnityHost.SetScreen(1080, 2160));
        Assert.Equal(6f, Camera.main.orthographicSize);
        Assert.Equal(ResolutionType.Screen_Large, DeviceUtil.ScreenType());
        Assert.True(DeviceUtil.UIResolutionType1136X640());
        Assert.False(DeviceUtil.UIResolutionType768());
    }

    /// <summary>
    /// Each case is width, height and the expected orthographic size. The 16:9 screens and the
    /// landscape 2160 by 1080 expect 5.
    /// </summary>
    [Theory]
    [InlineData(720, 1344, 6f), InlineData(720, 1384, 6f), InlineData(720, 1396, 6f), InlineData(720, 1520, 6.3f)]
    [InlineData(1080, 2160, 6f), InlineData(1080, 2248, 6.3f), InlineData(1080, 2316, 6.3f), InlineData(1080, 2280, 6f)]
    [InlineData(1125, 2436, 6.3f), InlineData(1440, 2560, 5.2f), InlineData(1440, 2880, 6f)]
    [InlineData(720, 1280, 5f), InlineData(1080, 1920, 5f), InlineData(2160, 1080, 5f)]
    public void CameraSizeFollowsTheListedScreens(int w, int h, float size)
    {
        Harness.Start(null, () => UnityHost.SetScreen(w, h));
        Assert.Equal(size, Camera.main.orthographicSize);
    }

    /// <summary>
    /// Only Reset and SetScreen run here: ScreenType and the two checks read
    /// Screen.currentResolution, which the first assertion confirms.
    /// </summary>
    [Theory]
    [InlineData(720, 1280, ResolutionType.Screen_Small, true, false)]
    [InlineData(750, 1334, ResolutionType.Screen_Small, true, false)]
    [InlineData(1125, 2436, ResolutionType.Screen_Large, true, false)]
    [InlineData(1536, 2048, ResolutionType.Screen_Large_Ipad, false, true)]
    [InlineData(768, 1024, ResolutionType.Screen_Large_IphoneX, false, false)]
    [InlineData(1136, 640, ResolutionType.Screen_Large_IphoneX, true, false)]
    [InlineData(2272, 1280, ResolutionType.Screen_Large_Ipad, true, true)]
    [InlineData(1024, 768, ResolutionType.Screen_Large_IphoneX, false, false)]
    [InlineData(2048, 1536, ResolutionType.Screen_Large_Ipad, false, true)]
    public void DeviceUtilSortsTheCurrentResolution(int w, int h, ResolutionType type, bool is1136, bool is768)
    {
        UnityHost.Reset();
        UnityHost.SetScreen(w, h);
        Assert.Equal((w, h), (Screen.currentResolution.width, Screen.currentResolution.height));
        Assert.Equal(type, DeviceUtil.ScreenType());
        Assert.Equal(is1136, DeviceUtil.UIResolutionType1136X640());
        Assert.Equal(is768, DeviceUtil.UIResolutionType768());
    }

    /// <summary>
    /// Each enum value names a folder under TexturesOnLoad, and the undefined value 9 gives an
    /// empty string. Where a case lists a sprite, it must load from that folder.
    /// </summary>
    [Theory]
    [InlineData(TexturePackPath.UIMain, "TexturesOnLoad/UIMianTexture", "ICON_100G")]
    [InlineData(TexturePackPath.WorldCarTexGroup, "TexturesOnLoad/WorldCarTexGroup", "Car12")]
    [InlineData(TexturePackPath.BallGroup, "TexturesOnLoad/BallImageGroup", null)]
    [InlineData((TexturePackPath)9, "", null)]
    public void TexturePackPathsNameTheSpriteFolders(TexturePackPath value, string path, string sprite)
    {
        Assert.Equal(path, EnumUtils.GetTexturePackPath(value));
        if (sprite != null) Assert.NotNull(PPTextureManage.getInstance().LoadAtlasSprite(path, sprite));
    }

    [Fact]
    public void GatherFromHudAddsCashAsksInterstitialThenDoublesAfterAnAd()
    {
        Go();
        Cars(3);
        // 2500000 pending shows as "2.5K". Gathering moves it to money, clears the pending amount
        // and counts one in _GatherIncome. With three cars upgraded, it also shows one
        // interstitial.
        Collect(2500000);
        Assert.Equal("Gather your cash!", Tx(G + "Text"));
        Assert.True(GameDataUtils._collectMoney == 0);
        Tap(G + "Button_Gather");
        UnityHost.Run(0.3f);
        Assert.Equal(2500000, Cash);
        Assert.True(GameDataUtils._achievementBuriedPoint._GatherIncome == 1);
        Assert.Equal(1, Ads(1));
        Assert.True(Sent("Gather:x1Click:Ads:1"));
        Assert.False(On("UIGather"));
        Assert.Equal("2.5K", Tx("UIMain/Money/Text"));
        Collect(2500000);
        // The double button adds 2 times 2500000, taking money from 2500000 to 7500000. It shows
        // one rewarded ad and no further interstitial.
        UnityHost.Run(1.6f);
        Assert.Equal("2.5K", Tx(G + "Money"));
        Tap(G + "Button_Double");
        UnityHost.Run(0.3f);
        Assert.Equal(7500000, Cash);
        Assert.Equal((1, 1), (Ads(1), Ads(2)));
        Assert.Equal("7.5K", Tx("UIMain/Money/Text"));
        Assert.False(On("UIGather"));
    }

    [Fact]
    public void GatherWithNothingCollectedOpensNothing()
    {
        Go();
        // With nothing pending, the HUD button opens no popup and sends no appear event.
        Collect(0);
        Assert.False(On("UIGather"));
        Assert.False(Sent("Gather:Appear"));
    }

    [Fact]
    public void GatherAsksNoInterstitialBeforeThreeUpgradedCars()
    {
        Go();
        // With only two cars upgraded, gathering pays without an interstitial.
        Cars(2);
        Collect(5000);
        Tap(G + "Button_Gather");
        UnityHost.Run(0.3f);
        Assert.Equal(5000, Cash);
        Assert.Equal(0, Ads(1));
    }

    [Fact]
    public void GatherX2WaitsForAnAd()
    {
        Go();
        // With no rewarded ad ready, the double button reads "Loading...." and a tap shows
        // nothing. Once an ad is ready, the label reads "Gather X2" within 0.2 seconds and
        // doubling pays 10000.
        SDKSupervisorDemo._ins.HasVideoADS = false;
        Collect(5000);
        Assert.Equal("Loading....", Tx(G + "Button_Double/com/Text"));
        Tap(G + "Button_Double");
        Assert.Equal(0, Ads(2));
        SDKSupervisorDemo._ins.HasVideoADS = true;
        UnityHost.Run(0.2f);
        Assert.Equal("Gather X2", Tx(G + "Button_Double/com/Text"));
        Tap(G + "Button_Double");
        UnityHost.Run(0.3f);
        Assert.Equal(10000, Cash);
    }

    [Fact]
    public void DashboardAdAddsHalfAnHourOfCashX2AndTurnsTheNeedle()
    {
        Go();
        Tap("UIMain/Dashboard");
        // The needle starts at 90 degrees, and each stack of the x2 buff turns it back 45: one
        // stack gives 45, three give 90 - 135 = 315, and four give 270.
        Assert.Equal(90f, Z(D + "NeedleParent"), 2);
        Assert.Equal("00:00:00", Tx(D + "TimeText"));
        Assert.Equal("+30MIN", Tx(D + "Button/com/Text"));
        Tap(D + "Button");
        UnityHost.Run(0.6f);
        // One ad adds 1800 seconds as one stack of the x2 buff in slot 2, after which the button
        // offers +60MIN.
        Assert.Equal((1800, 1, 2), (X2.duration, X2.mlevel, X2.multiple));
        Assert.Equal(45f, Z(D + "NeedleParent"), 2);
        Assert.Equal("00:30:00", Tx(D + "TimeText"));
        Assert.Equal("+60MIN", Tx(D + "Button/com/Text"));
        Assert.Equal(("x2", "00:30:00"), (Tx("UIMain/Buffs/Buff2/MultipleText"), Tx("UIMain/Buffs/Buff2/Time")));
        Tap(D + "CloseButton");
        Assert.False(On("UIDashboard"));
        Assert.True(Sent("IncomePower:Close"));
    }

    [Fact]
    public void DashboardStopsAtFourStacks()
    {
        Go();
        // The buff starts at three stacks and 5400 seconds. The first ad makes four stacks and
        // 7200, the second adds nothing, and the button stays at +120MIN.
        X2.duration = 5400; X2.mlevel = 3;
        Tap("UIMain/Dashboard");
        Assert.Equal(315f, Z(D + "NeedleParent"), 2);
        Assert.Equal("+120MIN", Tx(D + "Button/com/Text"));
        for (int i = 0; i < 2; i++) { Tap(D + "Button"); UnityHost.Run(0.6f); }
        Assert.True(X2.duration > 7190 && X2.duration <= 7200 && X2.mlevel == 4);
        Assert.Equal(270f, Z(D + "NeedleParent"), 2);
        Assert.Equal("+120MIN", Tx(D + "Button/com/Text"));
    }

    [Fact]
    public void DashboardAdButtonWaitsForAnAd()
    {
        Go();
        SDKSupervisorDemo._ins.HasVideoADS = false;
        Tap("UIMain/Dashboard");
        Assert.Equal("Loading", Tx(D + "Button/com/Text"));
        Tap(D + "Button");
        Assert.Equal(0, Ads(2));
        SDKSupervisorDemo._ins.HasVideoADS = true;
        UnityHost.Run(0.6f);
        Assert.Equal("+30MIN", Tx(D + "Button/com/Text"));
        Assert.True(Btn(D + "Button"));
    }

    [Fact]
    public void AchievementPaysItsTierThenTripleAfterAnAdAndMovesOn()
    {
        Go();
        // A tap-and-break count of 500 is checked against a first tier of 50. Gathering pays 5
        // gems and moves the row to a target of 500 with a 10 gem reward. The double button,
        // tapped at once, shows no ad.
        GameDataUtils._achievementBuriedPoint._TapAndBreak = 500;
        Tap("UIMain/Achievements");
        Assert.StartsWith("500 /50 ", Tx(Ach + "Panel/Text_Achieve"));
        UnityHost.Run(1.1f);
        Tap(Ach + "Button_Gather");
        Tap(Ach + "Button_Double");
        Assert.Equal(0, Ads(2));
        Assert.Equal(("5", "10"), (Tx("UIMain/Gem/Text"), Tx(Ach + "Panel/Reward/Text")));
        Assert.StartsWith("500 /500 ", Tx(Ach + "Panel/Text_Achieve"));
        UnityHost.Run(0.6f);
        // After 0.6 seconds, the triple pays 3 times 10, making 35 gems, and moves the row to a 5K
        // target with a reward of 20. Since 500 is below that target, both buttons disable.
        Tap(Ach + "Button_Double");
        UnityHost.Run(0.1f);
        Assert.Equal(("35", "20"), (Tx("UIMain/Gem/Text"), Tx(Ach + "Panel/Reward/Text")));
        Assert.StartsWith("500 /5K", Tx(Ach + "Panel/Text_Achieve"));
        Assert.False(Btn(Ach + "Button_Gather") || Btn(Ach + "Button_Double"));
        Tap("UIAchievements/Panel/Button_Close/Image");
        UnityHost.Run(0.3f);
        Assert.False(On("UIAchievements"));
    }

    [Fact]
    public void AchievementEndsAtMax()
    {
        Go();
        GameDataUtils._achievementBuriedPoint._TapAndBreak = 500000;
        Tap("UIMain/Achievements");
        UnityHost.Run(1.1f);
        // UnityHost.Tap is called directly because the Tap helper asserts that the tap lands, and
        // the gather button stops taking taps at MAX. Five gathers at 500000 end at MAX with 75
        // gems in all.
        for (int i = 0; i < 5; i++) { UnityHost.Tap("UIRoot/" + Ach + "Button_Gather"); UnityHost.Run(0.6f); }
        Assert.Equal("MAX", Tx(Ach + "Panel/Text_Achieve"));
        Assert.Equal(75f, GameDataUtils._currentDiamond);
        Assert.False(Btn(Ach + "Button_Gather"));
    }

    [Fact]
    public void AchievementX3ShowsLoadingWithoutAnAd()
    {
        Go();
        // Without a rewarded ad, the triple button reads "Loading...." and is disabled while
        // gather stays enabled. The label changes once an ad is ready.
        SDKSupervisorDemo._ins.HasVideoADS = false;
        GameDataUtils._achievementBuriedPoint._TapAndBreak = 50;
        Tap("UIMain/Achievements");
        UnityHost.Run(1.1f);
        Assert.Equal("Loading....", Tx(Ach + "Button_Double/Text"));
        Assert.True(Btn(Ach + "Button_Gather") && !Btn(Ach + "Button_Double"));
        SDKSupervisorDemo._ins.HasVideoADS = true;
        UnityHost.Run(2.1f);
        Assert.Equal("Gather X3", Tx(Ach + "Button_Double/Text"));
    }

    /// <summary>
    /// Adds exactly the experience still missing for the current level, so each call levels up
    /// once.
    /// </summary>
    static void LevelUp() => GameController._instance.AddCurrentExpUnit(GameDataUtils._currentLevelMaxExp - GameDataUtils._currentExp);

    [Fact]
    public void RatingOnLevelUpLowStarsSuggestAndSend()
    {
        Go();
        // A level-up opens the rating popup. Choosing star index 2 lights the stars up to it and
        // shows the low-star branch. Its send button closes the popup, later level-ups do not
        // reopen it, and no URL is opened.
        LevelUp();
        UnityHost.Run(0.6f);
        Assert.True(On("UIGuidedScore"));
        Tap(S + "Panel_Scores/StarsList/stars (2)/starB");
        Assert.True(On(S + "Panel_Scores/StarsList/stars (2)/starF") && !On(S + "Panel_Scores/StarsList/stars (3)/starF"));
        LevelUp();
        Assert.True(On(S + "Panel_Scores/Star4lest") && !On(S + "Panel_Scores/Star4More"));
        Tap(S + "Panel_Scores/Star4lest/Button_Suggest");
        Assert.True(On(S + "Panel_Send"));
        Tap(S + "Panel_Send/Button_Send");
        Assert.False(On("UIGuidedScore"));
        UnityHost.Run(0.6f);
        LevelUp();
        UnityHost.Run(0.6f);
        Assert.False(On("UIGuidedScore"));
        Assert.Empty(UnityHost.OpenedUrls);
    }

    [Fact]
    public void FiveStarsOpenTheStorePageAndPayTwentyGems()
    {
        Go();
        LevelUp();
        UnityHost.Run(0.6f);
        // Star index 4 shows the high branch. Its button opens a store URL, pays 20 gems, closes
        // the popup and sends Judge:Click:2.
        Tap(S + "Panel_Scores/StarsList/stars (4)/starB");
        Assert.True(On(S + "Panel_Scores/Star4More") && !On(S + "Panel_Scores/Star4lest"));
        Tap(S + "Panel_Scores/Star4More/Button_Suggest");
        Assert.Contains("play.google.com/store/apps/details?id=", UnityHost.OpenedUrls.Single());
        Assert.Equal("20", Tx("UIMain/Gem/Text"));
        Assert.False(On("UIGuidedScore"));
        Assert.True(Sent("Judge:Click:2"));
    }

    [Fact]
    public void RatingIsNoLongerOfferedAfterThreeCloses()
    {
        Go();
        // Three level-ups are each closed, the second through the low-star next-time button. Each
        // close counts in isGuidedScoreClose, and at 3 the fourth level-up shows no popup.
        for (int i = 0; i < 3; i++)
        {
            LevelUp();
            UnityHost.Run(0.6f);
            if (i == 1) { Tap(S + "Panel_Scores/StarsList/stars (0)/starB"); Tap(S + "Panel_Scores/Star4lest/Button_nexttime"); }
            else Tap(S + "BG/Button_Close");
            Assert.False(On("UIGuidedScore"));
            UnityHost.Run(0.6f);
        }
        LevelUp();
        UnityHost.Run(0.6f);
        Assert.False(On("UIGuidedScore"));
        Assert.Equal((3, 3), (GameDataUtils.isGuidedScoreClose, GA.Sent.Count(s => s == "NewDesignEvent Judge:Appear")));
    }

    [Fact]
    public void CoinsFlyToTheCashTextAndPlayItsEffect()
    {
        Go();
        // The money text is moved to (300, 900) to give the coins a known target. Coins start with
        // the banknote group at y -250 and leave one after another. Mid-flight, coin 1 lies
        // between the start and the target while coin 12 has not moved. All coins end parked at
        // (4000, 4000). Only then does the money effect play, and the gem effect does not play.
        F("UIMain/Money/Text").transform.position = new Vector3(300, 900, 0);
        Collect(2500000);
        Tap(G + "Button_Gather");
        UnityHost.Run(0.1f);
        GameObject notes = F("GatherAnimation/banknote_ani");
        Assert.Equal(-250f, notes.transform.localPosition.y);
        UnityHost.Run(0.35f);
        Vector2 mid = Pos("GatherAnimation/banknote_ani/coin (1)");
        Assert.True(mid.x > 0 && mid.x < 300 && mid.y > 0 && mid.y < 900);
        Assert.True(Vector2.zero == Pos("GatherAnimation/banknote_ani/coin (12)"));
        Assert.False(F("UIMain/Money/Effect/Particle").GetComponent<ParticleSystem>().isPlaying);
        UnityHost.Run(1.2f);
        for (int i = 1; i <= 12; i++) Assert.True(new Vector2(4000, 4000) == Pos("GatherAnimation/banknote_ani/coin (" + i + ")"));
        Assert.True(F("UIMain/Money/Effect/Particle").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(F("UIMain/Gem/Effect/Particle").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void GemsFlyOneAfterAnotherToTheGemText()
    {
        Go();
        F("UIMain/Gem/Text").transform.position = new Vector3(300, 900, 0);
        // A tap-and-break count of 50 makes the first achievement ready. Gathering it plays the
        // flash and sends the gems one after another to the gem text, whose effect plays at the
        // end.
        GameDataUtils._achievementBuriedPoint._TapAndBreak = 50;
        Tap("UIMain/Achievements");
        UnityHost.Run(1.1f);
        Tap(Ach + "Button_Gather");
        GameObject gems = F("GatherAnimation/diamond_ani");
        Assert.True(gems.transform.Find("flash").GetComponent<ParticleSystem>().isPlaying);
        UnityHost.Run(0.4f);
        Assert.True(Vector2.zero != Pos("GatherAnimation/diamond_ani/coin (1)"));
        Assert.True(Vector2.zero == Pos("GatherAnimation/diamond_ani/coin (12)"));
        UnityHost.Run(2f);
        Assert.True(new Vector2(4000, 4000) == Pos("GatherAnimation/diamond_ani/coin (12)"));
        Assert.True(F("UIMain/Gem/Effect/Particle").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void MapScrollMovesTheCameraAndLerpPosTweensTheContent()
    {
        Go();
        // Moving the content 100 lower in y puts the camera between 1.75 and 3 in y. A content y
        // of 6938 puts it at (0.23, 48.55, -10).
        UnityHost.Scroll(M, Pos("MapScroll/Content") - new Vector2(0, 100));
        Assert.InRange(Camera.main.transform.position.y, 1.75f, 3f);
        UnityHost.Scroll(M, new Vector2(0, 6938));
        Assert.True(new Vector3(0.23f, 48.55f, -10f) == Camera.main.transform.position);
        // LerpPos tweens the content: after 0.25 seconds it lies between the old and new y, and
        // after 0.6 seconds it is at 13876 with the camera y at 0.7.
        UnityHost.Find(M).GetComponent<DropCameraScroll>().LerpPos(13876);
        UnityHost.Run(0.25f);
        float y = Pos("MapScroll/Content").y;
        Assert.True(y > 6938 && y < 13876);
        UnityHost.Run(0.35f);
        Assert.Equal(13876f, Pos("MapScroll/Content").y);
        Assert.Equal(0.7f, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void SceneComponentsWorkOnNewObjects()
    {
        Go();
        // After one frame, SelfAdaption has sized the collider to the 300 by 80 rect, and
        // TrailSortingOrder has set the trail's order to 7. SingleParticleSysCtrl plays every
        // child system and takes the first as main, and BallsCollector logs "Work" on a trigger
        // entry.
        var box = new GameObject("Box");
        ((RectTransform)box.transform).sizeDelta = new Vector2(300, 80);
        var collider = box.AddComponent<BoxCollider2D>();
        box.AddComponent<SelfAdaption>();
        var trail = new GameObject("Trail").AddComponent<TrailRenderer>();
        var order = trail.gameObject.AddComponent<TrailSortingOrder>();
        order.m_TrailRanderer = trail; order.m_SortingOrder = 7;
        var fx = new GameObject("Fx");
        var parts = new[] { "A", "B" }.Select(n => { var c = new GameObject(n); c.transform.SetParent(fx.transform); return c.AddComponent<ParticleSystem>(); }).ToArray();
        var ctrl = fx.AddComponent<SingleParticleSysCtrl>();
        new GameObject("Balls").AddComponent<BallsCollector>().SendMessage("OnTriggerEnter2D", collider);
        UnityHost.Run(0.1f);
        Assert.True(new Vector2(300, 80) == collider.size);
        Assert.Equal(7, trail.sortingOrder);
        ctrl.PlayAllEffect();
        Assert.True(parts.All(p => p.isPlaying) && ctrl.MainParticleSystem == parts[0]);
        Assert.True(Harness.Logged("Work"));
    }
}
