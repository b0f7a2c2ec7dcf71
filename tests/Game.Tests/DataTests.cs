/*
 * Checks the number formatting and big-integer helpers of GameDataUtils, the save round trip
 * through UnityHost.Quit and Harness.Start, the defaults for a new player, and the ordering rules
 * of LogicScheduler. The game tests share static state in GameDataUtils, so each one boots through
 * Harness.Start first. The scheduler tests build their own LogicScheduler and boot nothing.
 */
using System.Collections.Generic;
using System.Linq;
using CommonWorkFlow;
using UnityEngine;
using Xunit;
using G = GameDataUtils;

public class DataTests
{
    [Fact]
    public void CashTextsUseTheLoadedUnits()
    {
        Harness.Start();
        // The HUD picks up _collectMoney after a frame. 1234567 shows as "1.2K" and 5000 as "5.0
        // ", so the shown figure is the stored value over 1000, with one decimal and a unit.
        G._collectMoney = 1234567;
        UnityHost.Run(0.1f);
        Assert.Equal("1.2K", Harness.Text("UIRoot/UIMain/Gather/Text"));
        G._collectMoney = 5000;
        UnityHost.Run(0.1f);
        Assert.Equal("5.0 ", Harness.Text("UIRoot/UIMain/Gather/Text"));
        // getUnitString keeps no decimal: 1234567 gives "1M", and 123 gives "123 " with a space in
        // place of a unit.
        Assert.Equal("1M", G.getUnitString(1234567));
        Assert.Equal("123 ", G.getUnitString(123));
        // Digits are grouped with a comma before the unit, so 1234567890123 comes out as "1,234M".
        Assert.Equal("1,234M", G.getUnitSpaceString(1234567890123, 2));
        // MultiplyBigInteger divides the product by 1000: 2500 times 3000 is 7500000, and over
        // 1000 that is 7500. getBigInteger(5, 2) is 5 times 1000 squared, and
        // getIntByUnit(1234567, 3) drops three digits to leave 1234.
        Assert.Equal(new BigInteger(7500), G.MultiplyBigInteger(2500, 3000));
        Assert.Equal(1, G.getBigIntegerIndex(123456789));
        Assert.Equal(1234L, G.getIntByUnit(1234567, 3));
        Assert.Equal(new BigInteger(5000000), G.getBigInteger(5, 2));
        Assert.Equal(new BigInteger(-987), G.GetBigIntegerInString("-987"));
    }

    /// <summary>
    /// Each case gives a decimal string, the places argument and the expected text. The figure is
    /// the value over 1000, cut rather than rounded: 123456 gives "123.4 ", and places 0 turns
    /// "123" into "0 ". Zero alone gives "0" with no trailing space, and "1034567" gives "1K" with
    /// no decimal.
    /// </summary>
    [Theory]
    [InlineData("0", 1, "0")]
    [InlineData("5", 1, "0.0 ")]
    [InlineData("123", 1, "0.1 ")]
    [InlineData("123", 0, "0 ")]
    [InlineData("1000", 1, "1.0 ")]
    [InlineData("123456", 1, "123.4 ")]
    [InlineData("1034567", 1, "1K")]
    [InlineData("12345678", 1, "12.3K")]
    [InlineData("123456789", 1, "123.4K")]
    [InlineData("123456789", 0, "123K")]
    public void OnePointStringKeepsOneDecimalUnderTheUnit(string num, int places, string text)
    {
        Harness.Start();
        Assert.Equal(text, G.getUnitOnePointString(new BigInteger(num), places));
    }

    [Fact]
    public void FormattersPastTheLastUnitGiveDigits()
    {
        Harness.Start();
        // A 1 followed by 62 zeros lies past the last unit, so both formatters must return the
        // plain digits, and a line containing "out range max unit" must be logged.
        string big = "1" + new string('0', 62);
        Assert.Equal(big, G.getUnitString(new BigInteger(big)));
        Assert.Equal(big, G.getUnitOnePointString(new BigInteger(big)));
        Assert.Equal("1,000", G.getUnitSpaceString(1000000, 2));
        Assert.True(Harness.Logged("out range max unit"));
    }

    [Fact]
    public void QuitAndStartBringTheSaveBack()
    {
        // The prefs path is kept so that the second Start reads the same save file.
        string prefs = Harness.Start();
        G._currentMoney = 123456789; G._currentDiamond = 42; G._currentLevel = 3; G._currentExp = 700000;
        G._currentBallDatas[2]._mLevel = 7; G._currentBallDatas[2].isUnlock = true;
        G._currentPartDatas[1]._mLevel = 4; G._currentAchievementsDatas[0]._mLevel = 2;
        G._achievementBuriedPoint._TapAndBreak = 77; G._achievementBuriedPoint._BoostTime = 9;
        // Slot 3 gets a running buff and slot 0 a buff with no time left. After the restart, slot
        // 0 holds the default "4Multi" entry again, so a buff at duration 0 is not restored from
        // the save.
        G._AllBuffsList[3] = new BaseBuff { _StrID = "CashX8", duration = 500, mlevel = 1, multiple = 8 };
        G._AllBuffsList[0] = new BaseBuff { _StrID = "CashX16", duration = 0, multiple = 16 };
        G.removeAds = G.SpecitalBuy = G.isHasGuidedScore = true; G.IsinGuidance = false;
        G.isGuidedScoreClose = 2; G.FastCashCD = 900;
        UnityHost.Quit();
        // The statics are cleared after quitting so that the values asserted below can only come
        // from the save file.
        G._currentMoney = 0; G._currentDiamond = 0; G.removeAds = G.SpecitalBuy = G.isHasGuidedScore = false;
        Harness.Start(prefs);
        Assert.Equal("123.4K", Harness.Text("UIRoot/UIMain/Money/Text"));
        Assert.Equal("42", Harness.Text("UIRoot/UIMain/Gem/Text"));
        Assert.Equal((3, "700000"), (G._currentLevel, G._currentExp.ToString()));
        Assert.Equal((7, true, 4, 2), (G._currentBallDatas[2]._mLevel, G._currentBallDatas[2].isUnlock, G._currentPartDatas[1]._mLevel, G._currentAchievementsDatas[0]._mLevel));
        Assert.Equal(("77", "9"), (G._achievementBuriedPoint._TapAndBreak.ToString(), G._achievementBuriedPoint._BoostTime.ToString()));
        BaseBuff b = G._AllBuffsList[3], e = G._AllBuffsList[0];
        // Durations and FastCashCD may lose up to a second to the time between quit and start,
        // which timeD_value reports as 0 to 2.
        Assert.True(b._StrID == "CashX8" && b.multiple == 8 && b.mlevel == 1 && b.duration >= 499);
        Assert.True(e._StrID == "4Multi" && e.multiple == 4 && e.duration == 0);
        Assert.True(G.removeAds && G.SpecitalBuy && G.isHasGuidedScore && !G.IsinGuidance && G.isGuidedScoreClose == 2 && G.FastCashCD >= 899);
        Assert.InRange(G.timeD_value, 0, 2);
    }

    [Fact]
    public void NewPlayerGetsTheDefaults()
    {
        // Non-default values are set before Start, so every assertion below shows that Start puts
        // them back for a new prefs file.
        G._currentMoney = 9; G._currentDiamond = 9; G._currentLevel = 9; G.removeAds = true; G.IsinGuidance = false; G.FastCashCD = 9;
        G._achievementBuriedPoint._CurshedNum = 9;
        Harness.Start();
        Assert.True(G._currentMoney == 0 && G._currentDiamond == 0 && G._currentLevel == 0 && G.FastCashCD == 0 && G.timeD_value == 0);
        Assert.Equal("100000", G._currentLevelMaxExp.ToString());
        // A new player has the first car at level 1, the second unlocked at level 0 and the third
        // locked.
        Assert.Equal(new[] { (1, true), (0, true), (0, false) }, G._currentBallDatas.Take(3).Select(c => (c._mLevel, c.isUnlock)));
        Assert.All(G._currentPartDatas, p => Assert.Equal(1, p._mLevel));
        Assert.All(G._currentAchievementsDatas, a => Assert.Equal(0, a._mLevel));
        Assert.Equal("100", G._currentAchievementsDatas[0]._targetNum.ToString());
        Assert.Equal(new BigInteger(0), G._achievementBuriedPoint._CurshedNum);
        Assert.Equal(new[] { "4Multi", "8Multi", "CashX2", "CashX4" }, G._AllBuffsList.Select(b => b._StrID));
        Assert.All(G._AllBuffsList, b => Assert.Equal(0, b.duration));
        Assert.True(!G.removeAds && G.IsinGuidance && !G.SpecitalBuy);
    }

    [Fact]
    public void UnScheduleDropsEveryEntryOfTheKeyEvenWhenDue()
    {
        // The unkeyed entry, scheduled first, runs first and removes every entry under "k". That
        // includes k1, which is already due in the same Update, while the entry under "j" still
        // runs.
        var s = new LogicScheduler();
        var log = new List<string>();
        s.Schedule(() => { log.Add("a"); s.UnSchedule("k"); }, 1f);
        s.Schedule(() => log.Add("k1"), 1f, "k");
        s.Schedule(() => log.Add("k2"), 5f, "k");
        s.Schedule(() => log.Add("b"), 1f, "j");
        s.Update(10f);
        Assert.Equal(new[] { "a", "b" }, log);
    }

    [Fact]
    public void DueEntriesRunByDueTimeThenScheduleOrder()
    {
        var s = new LogicScheduler();
        var log = new List<int>();
        // Odd n are due at 1 and even n at 2. A single Update of 3 runs all 40: the 20 odd ones
        // first, in the order they were scheduled, then the even ones.
        for (int i = 0; i < 40; i++)
        {
            int n = i;
            s.Schedule(() => log.Add(n), n % 2 == 0 ? 2f : 1f);
        }
        s.Update(3f);
        Assert.Equal(Enumerable.Range(0, 40).Where(i => i % 2 == 1).Concat(Enumerable.Range(0, 40).Where(i => i % 2 == 0)), log);
    }

    [Fact]
    public void EntryScheduledWhileRunningWaitsForTheNextUpdate()
    {
        var s = new LogicScheduler();
        int ran = 0;
        // The inner entry has a delay of 0, but it is added during Update, so it waits for the
        // next Update, even one that advances 0 seconds.
        s.Schedule(() => s.Schedule(() => ran++, 0f), 1f);
        s.Update(1f);
        Assert.Equal(0, ran);
        s.Update(0f);
        Assert.Equal(1, ran);
    }
}
