/*
 * Starts the game once, runs one simulated second, then checks the birthday pref, analytics and
 * Umeng start-up, loaded ball data, both ad flags and zero money and gems.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartSetsUpTheSdkLoadsDataAndShowsTheHud()
    {
        Harness.Start();
        UnityHost.Run(1f);

        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("birthDay")));
        // A fresh start is tagged newPlayer, whereas the restart in the day-event test is tagged
        // oldPlayer.
        Assert.Contains("SetCustomDimension01 newPlayer", GameAnalyticsSDK.GameAnalytics.Sent);
        Assert.Contains("Initialize", GameAnalyticsSDK.GameAnalytics.Sent);
        Assert.Contains(Umeng.Analytics.Sent, s => s.StartsWith("StartWithAppKeyAndChannelId"));
        Assert.NotEmpty(GameDataUtils._ballOptionData);
        Assert.True(SDKSupervisorDemo._ins.HasVideoADS && SDKSupervisorDemo._ins.HasScreenADS);
        Assert.Equal("0", Harness.Text("UIRoot/UIMain/Money/Text"));
        Assert.Equal("0", Harness.Text("UIRoot/UIMain/Gem/Text"));
    }
}
