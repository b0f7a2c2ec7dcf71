/*
 * Sets up the game's SDKs when its object wakes. It becomes the static _ins, adds an
 * AndroidSDKMsgHandler with receivedAdMsg registered on it, records the install day, starts
 * GameAnalytics and Umeng and DBManager loading, and sends a once-per-day design event in the
 * first days after install. Ad requests go to Android through ShowADS, and Android replies through
 * receivedAdMsg, which refreshes the availability flags and runs the stored completion callback.
 * GameDataUtils.removeAds blocks every ad type except 2.
 */
using System;
using System.Globalization;
using CommonWorkFlow;
using CommonWorkFlow.SDKManager;
using SimpleJson;
using UnityEngine;

public class SDKSupervisorDemo : SDKSupervisor
{
    public static SDKSupervisorDemo _ins;

    private bool m_ADSPlaying;
    private bool m_HasBanner;
    private bool m_HasScreenADS;
    private bool m_HasVideoADS;
    private int m_AdPlace;
    private bool useFySDK;
    private Callback _isfinish;
    public DBManager _dBManager;
    private int ScreenADSShowCD = 30;
    private bool CanScreenADSShow = true;

    public bool ADSPlaying
    {
        get { return m_ADSPlaying; }
        set { m_ADSPlaying = value; }
    }

    public bool HasBanner
    {
        get { return m_HasBanner; }
        set { m_HasBanner = value; }
    }

    public bool HasScreenADS
    {
        get { return m_HasScreenADS; }
        set { m_HasScreenADS = value; }
    }

    public bool HasVideoADS
    {
        get { return m_HasVideoADS; }
        set { m_HasVideoADS = value; }
    }

    public int AdPlace
    {
        get { return m_AdPlace; }
        set { m_AdPlace = value; }
    }

    /// <summary>
    /// Order matters: init stores "birthDay" and sets _ins, and caculatePlayer7Day needs both to
    /// parse the date and to call UnlockForADS.
    /// </summary>
    private void Awake()
    {
        init();
        _dBManager = GetComponent<DBManager>();
        _dBManager.StartLoading();
        caculatePlayer7Day();
    }

    /// <summary>
    /// _ins is assigned after DeployPlatform, so nothing that runs during deployment can reach this
    /// instance through it.
    /// </summary>
    public override void init()
    {
        DontDestroyOnLoad(gameObject);
        DeployPlatform();
        _ins = this;
    }

    public override void DeployPlatform()
    {
        useFySDK = true;
        _androidSDKMsgHandler = gameObject.AddComponent<AndroidSDKMsgHandler>();
        DeployUsefullFunc();
        DeployStatistical();
    }

    public static string getCurDayString()
    {
        return DateTime.Now.ToString("yyyyMMdd");
    }

    /// <summary>
    /// True only on the same local calendar day as the stored install day, since both sides are
    /// yyyyMMdd strings.
    /// </summary>
    public static bool isNewPlayer()
    {
        return PlayerPrefs.GetString("birthDay") == getCurDayString();
    }

    public override void DeployStatistical()
    {
        UserbirthDayInfor();
        GameAnalyticsSDK.GameAnalytics.Initialize();
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");
    }

    private void UserbirthDayInfor()
    {
        // Writes the install day only when none is stored yet, so later launches keep the first
        // day.
        if (PlayerPrefs.GetString("birthDay").Equals(string.Empty) || PlayerPrefs.GetString("birthDay") == null)
        {
            PlayerPrefs.SetString("birthDay", getCurDayString());
        }
        if (isNewPlayer())
        {
            GameAnalyticsSDK.GameAnalytics.SetCustomDimension01("newPlayer");
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.SetCustomDimension01("oldPlayer");
        }
    }

    private void caculatePlayer7Day()
    {
        string birthDay = PlayerPrefs.GetString("birthDay");
        int unlockedCount = CaculateUnluck();
        if (unlockedCount > 3)
        {
            _ins.UnlockForADS("3");
        }

        string currentDay = PlayerPrefs.GetString("CurrentDay");
        // CurrentDay is written only after the event is sent, so the event fires at most once per
        // local day.
        if (!string.IsNullOrEmpty(currentDay) && currentDay.Equals(getCurDayString()))
        {
            return;
        }

        // birthDay is stored as yyyyMMdd, and its midnight is the reference point for the elapsed
        // time.
        DateTime birthDate = new DateTime(int.Parse(birthDay.Substring(0, 4)), int.Parse(birthDay.Substring(4, 2)), int.Parse(birthDay.Substring(6, 2)));
        long birthTime = TimeHelper.ConvertDateTimeInt(birthDate);
        long nowTime = TimeHelper.ConvertDateTimeInt(DateTime.Now);
        long elapsed = nowTime - birthTime;
        // 691200 is 8 × 86400. A negative difference (clock set before the install day) or one
        // above that bound sends nothing and leaves CurrentDay unwritten.
        if (elapsed < 0L || elapsed > 691200L)
        {
            return;
        }

        // Subtracts one and rounds down to whole days: 86400 or less gives 0, 86401 and 172800
        // give 1, and 172801 gives 2. With 4 upgraded balls, the event reads
        // "Day1Start_UnlockCar:4".
        int day = elapsed <= 86400L ? 0 : (int)((elapsed - 1) / 86400L);
        NewDesignEvent("Day" + day + "Start_UnlockCar:" + unlockedCount);
        PlayerPrefs.SetString("CurrentDay", getCurDayString());
    }

    /// <summary>
    /// Maps a statisticsDatas key to its KeyValue and appends each arg after a colon, so a KeyValue
    /// of Ev with args 1 and 2 sends Ev:1:2. An unknown key logs an error and sends nothing.
    /// </summary>
    public static void GADesignEvent(string strArgs, params string[] args)
    {
        if (!GameDataUtils.statisticsDatas.ContainsKey(strArgs))
        {
            Debug.LogError(strArgs + "   ----------错误不存在 key -------------" + (args.Length > 0 ? args[0] : string.Empty));
            return;
        }
        string eventName = GameDataUtils.statisticsDatas[strArgs].KeyValue;
        for (int i = 0; i < args.Length; i++)
        {
            eventName = eventName + ":" + args[i];
        }
        NewDesignEvent(eventName);
    }

    private static void NewDesignEvent(string strEnd)
    {
        Debug.LogError(strEnd + "   ----------测试数据-------------");
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(strEnd);
    }

    /// <summary>
    /// This overload skips the statisticsDatas lookup and uses strArgs directly as the event id.
    /// </summary>
    public static void GADesignEvent(string strArgs, float eventValue)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(strArgs, eventValue);
    }

    public override void DeployUsefullFunc()
    {
        _androidSDKMsgHandler.DeployReceiveFunc("receivedAdMsg", receivedAdMsg);
    }

    public void FBDataPurchase(float price, int state)
    {
        // Writes the price with the invariant culture, so the JSON gets a dot as decimal separator
        // whatever the device locale.
        _androidSDKMsgHandler.DeployFunc("logEvent", "{\"type\":\"purchase\",\"price\":" + price.ToString(CultureInfo.InvariantCulture) + ",\"status\":" + state + "}");
    }

    public void FBDataLevel(int level)
    {
        _androidSDKMsgHandler.DeployFunc("logEvent", "{\"type\":\"level\",\"level\":\"" + level + "\"}");
    }

    public void FBDataTrutorial(int success)
    {
        _androidSDKMsgHandler.DeployFunc("logEvent", "{\"type\":\"trutorial\",\"success\":" + success + "}");
    }

    public void FBDataUnlock(int line)
    {
        _androidSDKMsgHandler.DeployFunc("logEvent", "{\"type\":\"unlock\",\"line\":" + line + "}");
    }

    public void UnlockForADS(string level)
    {
        _androidSDKMsgHandler.DeployFunc("unlockOverLevel", level);
    }

    /// <summary>
    /// Counts down once per call and reschedules itself 1f later until it reaches zero, then resets
    /// to 30 and reopens type 1 ads. Because the first call comes straight from ShowADS, the gate
    /// reopens after 29 scheduled delays.
    /// </summary>
    private void loopAdsShowCD()
    {
        ScreenADSShowCD--;
        if (ScreenADSShowCD <= 0)
        {
            ScreenADSShowCD = 30;
            CanScreenADSShow = true;
            return;
        }
        GameController._instance.mLogicScheduler.Schedule(loopAdsShowCD, 1f, "loopAdsShowCD");
    }

    /// <summary>
    /// Counts the _ballOptionData entries whose IsUpgrades is set.
    /// </summary>
    private int CaculateUnluck()
    {
        int count = 0;
        for (int i = 0; i < GameDataUtils._ballOptionData.Count; i++)
        {
            if (GameDataUtils._ballOptionData[i].IsUpgrades)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Only asks Android to close type 0; neither m_HasBanner nor GameDataUtils.removeAds changes
    /// here.
    /// </summary>
    public void RemoveADS()
    {
        JsonObject data = new JsonObject();
        data.Add("adType", 0);
        _androidSDKMsgHandler.DeployFunc("closeAds", data.ToString());
    }

    public void ShowADS(int adType, int adPlace)
    {
        ShowADS(adType, adPlace, null);
    }

    /// <summary>
    /// A dropped request never invokes isfinish. Only type 1 checks its availability flag, the
    /// cooldown and at least three upgraded balls; types 0 and 2 are sent regardless of their
    /// flags.
    /// </summary>
    public void ShowADS(int adType, int adPlace, Callback isfinish)
    {
        if (adType != 2 && GameDataUtils.removeAds)
        {
            return;
        }
        if (adType == 1)
        {
            if (!m_HasScreenADS)
            {
                return;
            }
            if (!CanScreenADSShow)
            {
                return;
            }
            if (CaculateUnluck() < 3)
            {
                return;
            }
            CanScreenADSShow = false;
            loopAdsShowCD();
        }
        m_AdPlace = adPlace;
        // Replaces any callback still pending from an earlier ad.
        _isfinish = isfinish;
        // Each type's flag is cleared on request and turns true again only when Android reports
        // hasAd through receivedAdMsg.
        if (adType == 0)
        {
            m_HasBanner = false;
        }
        else if (adType == 1)
        {
            m_HasScreenADS = false;
            m_ADSPlaying = true;
        }
        else if (adType == 2)
        {
            m_HasVideoADS = false;
            m_ADSPlaying = true;
        }
        _androidSDKMsgHandler.DeployFunc("showAds", "{\"adType\":" + adType + ",\"adPlace\":" + adPlace + "}");
    }

    /// <summary>
    /// msgType 0 updates availability from hasAd. msgType 1 runs the callback and ends playback
    /// when reward is non-zero. msgType 2 with adPlayStatus 0 ends playback and runs the callback
    /// only for type 1.
    /// </summary>
    public void receivedAdMsg(JsonObject jobj)
    {
        int msgType = jobj.GetInt("msgType");
        int adType = jobj.GetInt("adType");
        switch (msgType)
        {
            case 0:
                SetADSState(adType, jobj.GetInt("hasAd") != 0);
                break;
            case 1:
                if (jobj.GetInt("reward") != 0)
                {
                    if (_isfinish != null)
                    {
                        _isfinish.Invoke();
                    }
                    m_ADSPlaying = false;
                }
                break;
            case 2:
                if (jobj.GetInt("adPlayStatus") == 0)
                {
                    m_ADSPlaying = false;
                    if (adType == 1 && _isfinish != null)
                    {
                        _isfinish.Invoke();
                    }
                }
                break;
        }
    }

    private void SetADSState(int adType, bool state)
    {
        switch (adType)
        {
            case 0:
                m_HasBanner = state;
                break;
            case 1:
                m_HasScreenADS = state;
                break;
            case 2:
                m_HasVideoADS = state;
                break;
        }
    }
}
