/*
 * Drives the economy through the UI, with taps, holds and elapsed time sent through UnityHost, and
 * checks the GameDataUtils statics and the texts UnityHost reports. Boot starts a game on a new
 * prefs file with guidance off. Cash sets money and raises the money event. Restart100sLater
 * rewrites the saved quit time so the next start sees 100 seconds offline. Most tests open a page,
 * tap a row built by Row, and compare money, gems, buff state or labels. At the rates asserted
 * here, idle income is 250 per second, and one crush or tap pays 1000 before multipliers.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using CommonWorkFlow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EconomyTests
{
    /// <summary>
    /// Path prefixes under UIRoot for the gather popup, the luck popup and the level upgrade popup.
    /// </summary>
    const string G = "UIRoot/UIGather/Panel_Gather/", L = "UIRoot/UILuck/Panel_Luck/", U = "UIRoot/UILevelUpgrade/Panel_Select/";
    static string Row(string page, int i) => "UIRoot/UIMain/Pages/" + page + "/Content/Item" + i + "/Button_Buy";
    static bool Active(string path) => UnityHost.Find(path).activeInHierarchy;
    static bool Enabled(string path) => UnityHost.Find(path).GetComponent<Button>().interactable;
    static T Get<T>(string path) => UnityHost.Find(path).GetComponent<T>();

    /// <summary>
    /// Trims the text and stays null when UnityHost lists no text at the path, which the gem boost
    /// test expects before a boost is bought.
    /// </summary>
    static string Txt(string path) => Harness.Text(path)?.Trim();

    static string Boot()
    {
        string prefs = Harness.Start();
        // Guidance is turned off so the tutorial does not take over the taps; tests about the
        // tutorial call Harness.Start directly.
        GameDataUtils.IsinGuidance = false;
        return prefs;
    }

    static void Cash(BigInteger money)
    {
        GameDataUtils._currentMoney = money;
        // Setting the field alone raises no event, so the dispatch lets listeners of
        // UpdateTextMoney react to the new amount before the next tap.
        CommonFlowEventMonitor._ins.DispatchDBEvent("UpdateTextMoney", new CEventObj());
    }

    static void Tap(string path, float run = 0.2f)
    {
        // Fails the test when UnityHost reports that the tap did not land, then runs frames so the
        // tap's effects play out.
        Assert.True(UnityHost.Tap(path));
        UnityHost.Run(run);
    }

    static BigInteger Tapped()
    {
        // Returns what a single tap on the map adds to _collectMoney in a 0.05 second run: 1000 at
        // base, multiplied by any cash buffs.
        BigInteger before = GameDataUtils._collectMoney;
        Tap("Map/TapArea", 0.05f);
        return GameDataUtils._collectMoney - before;
    }

    static void Restart100sLater(string prefs)
    {
        UnityHost.Quit();
        // The prefs file is JSON whose GameSave entry keeps the save as a JSON string at index 1.
        // The save is parsed, its quitTime is moved back by 100, and the save is stored back as a
        // string.
        JsonNode file = JsonNode.Parse(File.ReadAllText(prefs)), save = JsonNode.Parse((string)file["GameSave"][1]);
        save["quitTime"] = (long)save["quitTime"] - 100;
        file["GameSave"][1] = save.ToJsonString();
        File.WriteAllText(prefs, file.ToJsonString());
        Harness.Start(prefs);
        // Offline time must come out as 100 seconds, with one extra second allowed for the real
        // clock.
        Assert.InRange(GameDataUtils.timeD_value, 100, 101);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void OfflineCashIsOfferedOnRestart(bool x2)
    {
        Restart100sLater(Boot());
        // Offline income is 250 per second, doubled by the x2 button, so 100 seconds give 25000 or
        // 50000. The same amount is added to both money and experience.
        BigInteger money = 250 * GameDataUtils.timeD_value * (x2 ? 2 : 1);
        Assert.Equal("Gather your Idle cash!", Txt(G + "Text"));
        Tap(G + (x2 ? "Button_Double" : "Button_Gather"));
        Assert.Equal(money, GameDataUtils._currentMoney);
        Assert.Equal(money, GameDataUtils._currentExp);
        Assert.False(Active("UIRoot/UIGather"));
    }

    [Fact]
    public void FastCash2HPaysTwoHoursAndCoolsDown()
    {
        Boot();
        Tap("UIRoot/UIMain/Tabs/Boosts");
        // Row 0 of Boosts is the fast cash. Its 1800000 shows as "1.8K" and equals 7200 seconds at
        // 250 per second.
        Tap(Row("Boosts", 0));
        Assert.Equal("Done!", Txt(G + "Button_GatherFastOnly/com/Text"));
        Assert.Equal("1.8K", Txt(G + "Money"));
        Tap(G + "Button_GatherFastOnly");
        Assert.Equal(1800000, GameDataUtils._currentMoney);
        Assert.False(Active("UIRoot/UIGather"));
        // One second into the cooldown the row is disabled and counts down from two hours.
        // FastCashCD is then cut to 2 so the cooldown ends inside the test, after which the row is
        // enabled again and its text is empty.
        UnityHost.Run(1f);
        Assert.False(Enabled(Row("Boosts", 0)));
        Assert.Equal("01:59:59", Txt(Row("Boosts", 0) + "/Text"));
        GameDataUtils.FastCashCD = 2;
        UnityHost.Run(2.1f);
        Assert.True(Enabled(Row("Boosts", 0)));
        Assert.Equal("", Txt(Row("Boosts", 0) + "/Text"));
    }

    /// <summary>
    /// Rows 1 to 3 pay cash shown in the gather popup, 250 times 86400, 259200 and 604800 seconds.
    /// Rows 5 to 7 set the multiplier of the buff in slot 3.
    /// </summary>
    [Theory]
    [InlineData(1, 50, G + "Money", "21.6K")]
    [InlineData(2, 125, G + "Money", "64.8K")]
    [InlineData(3, 200, G + "Money", "151.2K")]
    [InlineData(5, 450, "UIRoot/UIMain/Buffs/Buff3/MultipleText", "x4")]
    [InlineData(6, 825, "UIRoot/UIMain/Buffs/Buff3/MultipleText", "x8")]
    [InlineData(7, 1450, "UIRoot/UIMain/Buffs/Buff3/MultipleText", "x16")]
    public void GemBoostsChargeTheirPriceOrOpenTheShop(int row, int price, string path, string text)
    {
        Boot();
        Tap("UIRoot/UIMain/Tabs/Boosts");
        // One gem short, the tap opens the shop page and spends nothing. With the exact price, the
        // gem count drops to 0 and the reward appears.
        GameDataUtils._currentDiamond = price - 1;
        Tap(Row("Boosts", row));
        Assert.True(Active("UIRoot/UIMain/Pages/Shop"));
        Assert.Equal(price - 1, GameDataUtils._currentDiamond);
        Assert.Null(Txt(path));
        Tap("UIRoot/UIMain/Tabs/Boosts");
        GameDataUtils._currentDiamond = price;
        Tap(Row("Boosts", row));
        Assert.Equal("0", Txt("UIRoot/UIMain/Gem/Text"));
        Assert.Equal(text, Txt(path));
    }

    [Fact]
    public void CashBuffsMultiplyIncomeUntilTheyEnd()
    {
        Boot();
        Tap("UIRoot/UIMain/Tabs/Boosts");
        // Row 4 gives the x2 cash buff for 30 minutes without spending gems. Row 5 then adds the
        // x4 buff, so one tap pays 1000 times 2 times 4, which is 8000.
        Tap(Row("Boosts", 4));
        Assert.Equal("x2", Txt("UIRoot/UIMain/Buffs/Buff2/MultipleText"));
        Assert.Equal("00:30:00", Txt("UIRoot/UIMain/Buffs/Buff2/Time"));
        Assert.Equal("00:30:00", Txt("UIRoot/UIMain/Pages/Boosts/Content/Item4/LebelScend"));
        GameDataUtils._currentDiamond = 450;
        Tap(Row("Boosts", 5));
        Assert.Equal(8000, Tapped());
        // One second left on each buff makes both end during the 1.1 second run. The buff icons
        // then hide, the row label returns to its offer text, and a tap pays the base 1000.
        GameDataUtils._AllBuffsList[2].duration = 1;
        GameDataUtils._AllBuffsList[3].duration = 1;
        UnityHost.Run(1.1f);
        Assert.False(Active("UIRoot/UIMain/Buffs/Buff2"));
        Assert.False(Active("UIRoot/UIMain/Buffs/Buff3"));
        Assert.Equal("+30 min per ad", Txt("UIRoot/UIMain/Pages/Boosts/Content/Item4/LebelScend"));
        Assert.Equal(1000, Tapped());
    }

    [Fact]
    public void CashX2StacksUpToFourAndCountsStacksLeft()
    {
        Boot();
        Tap("UIRoot/UIMain/Dashboard");
        // Five ads of 1800 seconds would make 9000, but the buff stops at four stacks and 7200
        // seconds.
        for (int i = 0; i < 5; i++) Tap("UIRoot/UIDashboard/Panel/Button", 0.6f);
        BaseBuff buff = GameDataUtils._AllBuffsList[2];
        Assert.InRange(buff.duration, 7190, 7200);
        Assert.Equal(4, buff.mlevel);
        // With 1801 seconds set and 1.5 seconds run, fewer than 1800 remain and the stack count
        // falls from 4 to 1, so mlevel follows the time left in steps of 1800.
        buff.duration = 1801;
        UnityHost.Run(1.5f);
        Assert.Equal(1, buff.mlevel);
    }

    static void Luck(string id)
    {
        Boot();
        // Only the chosen entry is left in the random content list, so the luck popup that appears
        // within 90 seconds must offer it.
        GameDataUtils._randomContentText.RemoveAll(t => t.StrID != id);
        UnityHost.Run(90f, 0.25f);
        Assert.True(Active("UIRoot/UILuck"));
    }

    [Fact]
    public void LuckFreeMoneyCollectsFiveMinutesOfIncome()
    {
        Luck("FreeMoney");
        Assert.Equal("Free Cash", Txt(L + "Title"));
        // The no-ad button collects 75000, shown as "75.0", which is 300 seconds at 250 per
        // second. The ad button in the next test pays 150000, shown as "150.0".
        Assert.Equal("75.0", Txt(L + "MoneyText"));
        Tap(L + "ButtonNo", 0.6f);
        Assert.Equal(75000, GameDataUtils._currentMoney);
        Assert.False(Active("UIRoot/UILuck"));
    }

    [Theory]
    [InlineData("FreeGem", "UIRoot/UIMain/Gem/Text", "10")]
    [InlineData("4Multi", "UIRoot/UIMain/Buffs/Buff0/Time", "00:02:00")]
    [InlineData("8Multi", "UIRoot/UIMain/Buffs/Buff1/MultipleText", "x8")]
    [InlineData("FreeMoney", "UIRoot/UIMain/Money/Text", "150.0")]
    public void LuckAdButtonGrantsItsReward(string id, string path, string text)
    {
        Luck(id);
        Tap(L + "Button", 0.6f);
        Assert.Equal(text, Txt(path));
        Assert.False(Active("UIRoot/UILuck"));
    }

    [Fact]
    public void LuckWaitsForOpenPanelsAndCloseGrantsNothing()
    {
        Boot();
        GameDataUtils._randomContentText.RemoveAll(t => t.StrID != "FreeGem");
        Tap("UIRoot/UIMain/Dashboard");
        // While the dashboard is open, the luck popup does not show for 90 seconds. After the
        // dashboard closes, the popup shows within the next 90, and its close button grants no
        // gems.
        UnityHost.Run(90f, 0.25f);
        Assert.False(Active("UIRoot/UILuck"));
        Tap("UIRoot/UIDashboard/Panel/CloseButton");
        UnityHost.Run(90f, 0.25f);
        Assert.True(Active("UIRoot/UILuck"));
        Tap(L + "Button_Close", 0.6f);
        Assert.False(Active("UIRoot/UILuck"));
        Assert.Equal(0, GameDataUtils._currentDiamond);
    }

    [Fact]
    public void CarListUnlocksGreysAndRepeatsWhileHeld()
    {
        Boot();
        Cash(50000);
        // Buying car 1 sets it to level 1, unlocks car 2 and logs an unlock event through
        // AndroidActivity. Car 0's button ends disabled with the money left over.
        Tap(Row("Cars", 1));
        Assert.Equal(1, GameDataUtils._currentBallDatas[1]._mLevel);
        Assert.True(GameDataUtils._currentBallDatas[2].isUnlock);
        Assert.Contains(UnityEngine.AndroidActivity.Calls, c => c.Method == "logEvent" && (string)c.Args[0] == "{\"type\":\"unlock\",\"line\":2}");
        Assert.Equal("Hatchback Lv.1", Txt("UIRoot/UIMain/Pages/Cars/Content/Item1/Lebel"));
        Assert.False(Enabled(Row("Cars", 0)));
        BigInteger cash = 999;
        // Money covers exactly levels 2 to 6, plus 999. Holding for 1.5 seconds repeats the buy up
        // to level 6, leaves the 999, and ends with the button disabled.
        for (int l = 2; l <= 6; l++) cash += GameDataUtils._worldBallDatas[0].PriceAt(l);
        Cash(cash);
        Assert.True(UnityHost.Hold(Row("Cars", 0), 1.5f));
        Assert.Equal(6, GameDataUtils._currentBallDatas[0]._mLevel);
        Assert.Equal(999, GameDataUtils._currentMoney);
        Assert.False(Enabled(Row("Cars", 0)));
    }

    [Theory]
    [InlineData("Cars", 0, 48, 50, "4.7K")]
    [InlineData("Parts", 3, 5, 7, "MAX")]
    public void HoldStopsAtMax(string page, int row, int from, int max, string text)
    {
        Boot();
        // Each case starts two levels below max, so the two second hold buys exactly the levels
        // max - 1 and max: 49 and 50 for car 0, or 6 and 7 for part 3. The button then disables
        // and shows the case's text.
        var world = page == "Cars" ? GameDataUtils._worldBallDatas[row] : GameDataUtils._worldPartsDatas[row];
        if (page == "Cars") GameDataUtils._currentBallDatas[row]._mLevel = from;
        else GameDataUtils._currentPartDatas[row]._mLevel = from;
        Tap("UIRoot/UIMain/Tabs/" + page);
        Cash(100000000);
        UnityHost.Hold(Row(page, row), 2f);
        UnityHost.Run(0.1f);
        Assert.Equal(100000000 - world.PriceAt(max - 1) - world.PriceAt(max), GameDataUtils._currentMoney);
        Assert.False(Enabled(Row(page, row)));
        Assert.Equal(text, Txt(Row(page, row) + "/Text"));
    }

    [Theory]
    [InlineData(0, "ADSButton", 20, 0)]
    [InlineData(10, "DiamondButton", 20, 0)]
    [InlineData(9, "DiamondButton", 10, 9)]
    [InlineData(0, "CloseButton", 10, 0)]
    public void TenthLevelOffersTenMoreLevels(int gems, string button, int level, int gemsAfter)
    {
        Boot();
        GameDataUtils._currentBallDatas[0]._mLevel = 9;
        GameDataUtils._currentDiamond = gems;
        // At level 9 with money for level 10 only, reaching 10 opens the upgrade popup. The ad
        // button lifts the car to 20 without gems, and 10 gems buy the same. With 9 gems the
        // purchase changes nothing, and closing keeps level 10.
        Cash(GameDataUtils._worldBallDatas[0].PriceAt(10));
        Tap(Row("Cars", 0));
        Assert.True(Active("UIRoot/UILevelUpgrade"));
        Tap(U + button, 1.6f);
        Assert.Equal(level, GameDataUtils._currentBallDatas[0]._mLevel);
        Assert.Equal(gemsAfter, GameDataUtils._currentDiamond);
        Assert.Equal("Mini Lv." + level, Txt("UIRoot/UIMain/Pages/Cars/Content/Item0/Lebel"));
        // The popup stays open only in the 9-gem case.
        Assert.Equal(level == 10 && button != "CloseButton", Active("UIRoot/UILevelUpgrade"));
    }

    [Fact]
    public void PartsChangeTheSawPlates()
    {
        Boot();
        Tap("UIRoot/UIMain/Tabs/Parts");
        Cash(10000000);
        // Ten million buys one level of each of the first four parts. Both saws then have
        // AddJourney 0.12 and radius 0.91, with seven active teeth on that radius at scale 0.21.
        for (int i = 0; i < 4; i++) Tap(Row("Parts", i));
        foreach (string side in new[] { "L", "R" })
        {
            SawPlate saw = Get<SawPlate>("Map/DPlateing/SawPlate" + side);
            Assert.Equal(0.12f, saw.AddJourney, 4);
            Assert.Equal(0.91f, saw.radio, 4);
            Transform[] teeth = saw.transform.Find("Teeth").Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            Assert.Equal(7, teeth.Length);
            Assert.All(teeth, t => Assert.Equal(0.91f, t.localPosition.magnitude, 4));
            Assert.All(teeth, t => Assert.Equal(0.21f, t.localScale.x, 4));
        }
        Assert.Equal("0.12 r/s", Txt("UIRoot/UIMain/Pages/Parts/Content/Item0/LebelScend"));
        Transform right = UnityHost.Find("Map/DPlateing/SawPlateR").transform;
        float z = right.localEulerAngles.z;
        UnityHost.Run(0.25f);
        // The angle change is brought into 0 to 360 before comparing, so wrapping past 360 does
        // not matter; 0.25 seconds must turn the right saw 108 degrees.
        Assert.Equal(108f, ((right.localEulerAngles.z - z) % 360f + 360f) % 360f, 1);
    }

    [Fact]
    public void NewPlayerIsGuidedThroughTheFirstGather()
    {
        // Harness.Start leaves guidance on. The first crush, 4 seconds in, opens the gather popup
        // with the guide and leaves _collectMoney at 0. The guided gather pays 1000 and ends
        // guidance, and later crushes add to _collectMoney without a popup.
        Harness.Start();
        UnityHost.Run(4f);
        Assert.True(Active("UIRoot/UIGather") && Active("UIRoot/GuidanceUIController"));
        Assert.Equal(0, GameDataUtils._collectMoney);
        Tap("UIRoot/GuidanceUIController/Button");
        Assert.Contains("NewDesignEvent Guide:Gather2", GameAnalyticsSDK.GameAnalytics.Sent);
        Assert.Contains(UnityEngine.AndroidActivity.Calls, c => c.Method == "logEvent" && (string)c.Args[0] == "{\"type\":\"trutorial\",\"success\":1}");
        Assert.False(Active("UIRoot/GuidanceUIController"));
        Tap(G + "Button_Gather");
        Assert.False(GameDataUtils.IsinGuidance);
        Assert.False(Active("UIRoot/UIGather"));
        Assert.Equal(1000, GameDataUtils._currentMoney);
        UnityHost.Run(4.2f);
        Assert.False(Active("UIRoot/UIGather"));
        Assert.Equal(1000, GameDataUtils._collectMoney);
    }

    [Fact]
    public void GuidanceWaitsForTheOfflineCash()
    {
        // Offline cash comes first: the gather popup shows the idle text without the guide, and
        // the guide appears only 4.2 seconds after gathering.
        Restart100sLater(Harness.Start());
        UnityHost.Run(4.5f);
        Assert.Equal("Gather your Idle cash!", Txt(G + "Text"));
        Assert.False(Active("UIRoot/GuidanceUIController"));
        Tap(G + "Button_Gather");
        Assert.Equal(250 * GameDataUtils.timeD_value, GameDataUtils._currentMoney);
        UnityHost.Run(4.2f);
        Assert.True(Active("UIRoot/GuidanceUIController"));
    }

    [Fact]
    public void CrusherLoopCrushesEveryFourSecondsAndOnTap()
    {
        Boot();
        // A crush every 4 seconds adds 1000, shown as "1.0". The split effect plays at the crush,
        // is parked at 500 on every axis by 2.5 seconds, and is the same object at the next crush.
        // The two clip planes mirror each other in x.
        UnityHost.Run(4f);
        Assert.Equal(1000, GameDataUtils._collectMoney);
        Assert.Equal("1.0", Txt("UIRoot/UIMain/Gather/Text"));
        DivisionEffect effect = Get<Transform>("Map").GetComponentsInChildren<DivisionEffect>().Single();
        Assert.True(effect.GetComponent<ParticleSystem>().isPlaying);
        Assert.NotEqual(Vector3.one * 500, effect.transform.position);
        Transform clip = UnityHost.Find("Map/MotionClip/ClipPlane").transform, clip1 = UnityHost.Find("Map/MotionClip/ClipPlane (1)").transform;
        float x = clip.position.x;
        UnityHost.Run(2.5f);
        Assert.Equal(Vector3.one * 500, effect.transform.position);
        Assert.NotEqual(x, clip.position.x);
        Assert.Equal(-clip.position.x, clip1.position.x);
        UnityHost.Run(1.5f);
        Assert.Equal(2000, GameDataUtils._collectMoney);
        Assert.Same(effect, Get<Transform>("Map").GetComponentsInChildren<DivisionEffect>().Single());
        // A tap also crushes, adding 1000 and counting one in _TapAndBreak.
        Assert.Equal(1000, Tapped());
        Assert.Equal(1, GameDataUtils._achievementBuriedPoint._TapAndBreak);
    }
}
