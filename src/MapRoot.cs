/*
 * The map: the crusher loop (every LoopCreateBallTime seconds each bought car is crushed into the
 * collected cash), the boosts and the fast-cash cooldown, car and part purchases, the achievement
 * counters, the luck events, the first-time guidance and the offline cash at start.
 */
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using UnityEngine;
using UnityEngine.UI;

public class MapRoot : MonoBehaviour
{
    /// <summary>
    /// Every crush sets this to CrushBlock, and only ReStartGameLoop sets it back to Normal.
    /// </summary>
    public FactoryFlowState MfactoryFlowState = FactoryFlowState.Normal;
    /// <summary>Set while the guidance shows the first gather.</summary>
    public bool guidancethreePoint;

    private DPlateing _dPlateing;
    private MotionClip _motionClip;
    /// <summary>
    /// One event object is reused for every UpdateTextMoney dispatch; its _Money is overwritten
    /// before each send.
    /// </summary>
    private CEventObj cEvent = new CEventObj();
    /// <summary>
    /// Static, so every MapRoot shares it when picking luck texts.
    /// </summary>
    private static readonly System.Random _random = new System.Random();

    public string timeText
    {
        // The remaining fast-cash cooldown, truncated to whole seconds.
        get { return FormatTime((int)GameDataUtils.FastCashCD); }
    }

    public string timeTextBuffADS
    {
        // Slot 2 holds the CashX2 boost, so this shows the time that boost has left.
        get { return FormatTime(GameDataUtils._AllBuffsList[2].duration); }
    }

    public static string FormatTime(int seconds)
    {
        // Hours are not wrapped: 3725 gives 01:02:05, and 90000 gives 25:00:00.
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }

    private void Awake()
    {
        // Both lookups run before Start, which needs the plate for ApplyParts.
        _dPlateing = transform.Find("DPlateing").GetComponent<DPlateing>();
        _motionClip = transform.Find("MotionClip").GetComponent<MotionClip>();
        // The map prefab holds the effect pool; asking for it wakes it.
        GetComponent<PoolManager>();
        transform.Find("TapArea").GetComponent<Button>().onClick.AddListener(OnTapArea);
        // Money changes from any source, purchases here included, go through OnMoneyChange; a
        // gather also counts toward GatherIncome.
        CommonFlowEventMonitor._ins.AddDBEventListener("GatherMoney", OnGatherMoney);
        CommonFlowEventMonitor._ins.AddDBEventListener("UpdateTextMoney", OnMoneyChange);
    }

    private void Start()
    {
        // Part values are put on the plate before OnSetingDPlateing, so its first run already uses
        // the saved part levels.
        ApplyParts();
        _dPlateing.OnSetingDPlateing();
        // Checked once at start, so achievements already earned show as gatherable before the
        // first tick.
        CheckAchievementState();
        // The first crush is queued LoopCreateBallTime seconds out. Later crushes are queued by
        // ReStartGameLoop, and SecondTick queues itself again.
        GameController._instance.mLogicScheduler.Schedule(() => CrushBlock(false), GameDataUtils.LoopCreateBallTime, "CrushLoop");
        GameController._instance.mLogicScheduler.Schedule(SecondTick, 1f, "MapSecondTick");
        RandomComeAgain();
        // The cooldown tick is started only when some saved cooldown remains.
        if (GameDataUtils.FastCashCD > 0)
        {
            LoopFastCashCD();
        }
        // Offline cash is caculateUnLuckType() scaled by timeD_value. A positive amount opens the
        // gather panel with false as its second argument, where the guidance gather passes true.
        BigInteger offline = GameController._instance.caculateUnLuckType() * GameDataUtils.timeD_value;
        if (offline > 0)
        {
            PanelManager.instance.OpenPanel<UIGather>().OnShow(offline, false);
        }
    }

    #region crusher loop
    private void OnTapArea()
    {
        // Each tap counts toward TapAndBreak and then crushes at once, apart from the timer.
        GameDataUtils._achievementBuriedPoint._TapAndBreak += 1;
        CrushBlock(true);
    }

    /// <summary>
    /// Crushes every bought car at once; the clip loop sees CrushBlock and restarts the game loop.
    /// </summary>
    private void CrushBlock(bool byTap)
    {
        MfactoryFlowState = FactoryFlowState.CrushBlock;
        // One multiple, built from every running boost, applies to all cars in this crush.
        BigInteger multiple = BuffMultiple();
        BigInteger cash = 0;
        int crushed = 0;
        // Only bought rows (IsUpgrades) pay. Cars paying 1000 and 2500 under a multiple of 2 add
        // 7000, which is $7, and count 2 crushed.
        foreach (OptionData row in GameDataUtils._ballOptionData)
        {
            if (row.IsUpgrades)
            {
                cash += row._mlebelPrice * multiple;
                crushed++;
            }
        }
        // Cash goes to _collectMoney, not to _currentMoney, and also raises the lifetime-cash and
        // crushed counters.
        GameDataUtils._collectMoney += cash;
        GameDataUtils._achievementBuriedPoint._LifeTimeCash += cash;
        GameDataUtils._achievementBuriedPoint._CurshedNum += crushed;
        // The effect spawns above the plate, raised by _DPlateingDivisionPoint along world up;
        // effect type 0 comes from the pool or is newly made.
        Vector3 point = _dPlateing.transform.position + Vector3.up * _dPlateing._DPlateingDivisionPoint;
        PoolManager._ins.DequeueEffect(0).initRig(point);
        // During guidance, the first crush with no panel open hands the whole collected pile to
        // the gather panel and empties it. guidancethreePoint blocks a repeat until
        // EndOftheGuidance clears it.
        if (GameDataUtils.IsinGuidance && !guidancethreePoint && !PanelManager.instance.HasOpenPanel)
        {
            guidancethreePoint = true;
            BigInteger collected = GameDataUtils._collectMoney;
            GameDataUtils._collectMoney = 0;
            PanelManager.instance.OpenPanel<UIGather>().OnShow(collected, true);
        }
    }

    public void ReStartGameLoop()
    {
        MfactoryFlowState = FactoryFlowState.Normal;
        // Clears the pending CrushLoop key before queuing the next crush, so the timer restarts at
        // the full LoopCreateBallTime; the clip motion then restarts too.
        GameController._instance.mLogicScheduler.UnSchedule("CrushLoop");
        GameController._instance.mLogicScheduler.Schedule(() => CrushBlock(false), GameDataUtils.LoopCreateBallTime, "CrushLoop");
        _motionClip.LoopMotionClip();
    }

    public bool ForbiddenUpdateBuffInfo()
    {
        return GameDataUtils.IsinGuidance;
    }
    #endregion

    #region boosts
    private BigInteger BuffMultiple()
    {
        // Starts at 1, so no running boost leaves cash unchanged. Running boosts multiply
        // together, so multiples 2 and 4 give 8.
        BigInteger multiple = 1;
        foreach (BaseBuff buff in GameDataUtils._AllBuffsList)
        {
            if (buff.duration > 0)
            {
                multiple *= buff.multiple;
            }
        }
        return multiple;
    }

    /// <summary>
    /// 4Multi and 8Multi take slots 0 and 1, CashX2 slot 2 (30 minutes an ad, at most 4 stacks,
    /// mlevel = stacks left), CashX4/8/16 share slot 3 (a new multiple replaces the running one).
    /// </summary>
    public void AddDefineBuff(string name)
    {
        BaseBuff template = SDKSupervisorDemo._ins._dBManager.buffDatas[name];
        // Any name other than the first three goes to slot 3, so a new CashX4 replaces a running
        // CashX8's multiple instead of adding to it.
        int slot = name == "4Multi" ? 0 : name == "8Multi" ? 1 : name == "CashX2" ? 2 : 3;
        BaseBuff buff = GameDataUtils._AllBuffsList[slot];
        if (slot == 2)
        {
            // With an 1800-second template, 2500 seconds left becomes 4300 with 3 stacks, and 6000
            // left is capped at 7200 with 4 stacks.
            buff.duration = Mathf.Min(buff.duration + template.duration, template.duration * 4);
            buff.mlevel = Mathf.CeilToInt((float)buff.duration / template.duration);
        }
        else if (buff.duration > 0 && buff.multiple == template.multiple)
        {
            // The same multiple is still running, so its time adds up.
            buff.duration += template.duration;
        }
        else
        {
            // Expired, or a different multiple: the time restarts at the template duration and
            // what remained is dropped.
            buff.duration = template.duration;
        }
        buff._StrID = name;
        // Set after the duration logic, because the comparison above needs the old multiple.
        buff.multiple = template.multiple;
        // Each call counts one boost toward BoostTime, whatever its slot.
        GameDataUtils._achievementBuriedPoint._BoostTime += 1;
    }

    public void LoopFastCashCD()
    {
        // Clearing the key first means a call made while the countdown runs restarts the tick
        // instead of adding a second one.
        GameController._instance.mLogicScheduler.UnSchedule("LoopFastCashCD");
        GameController._instance.mLogicScheduler.Schedule(FastCashTick, 1f, "LoopFastCashCD");
    }

    private void FastCashTick()
    {
        GameDataUtils.FastCashCD--;
        // At zero it clamps, tells the boost list to redraw and stops queuing itself.
        if (GameDataUtils.FastCashCD <= 0)
        {
            GameDataUtils.FastCashCD = 0;
            CommonFlowEventMonitor._ins.DispatchDBEvent("UpdataBootScrollItem", null);
            return;
        }
        // Otherwise it queues itself again one second later.
        GameController._instance.mLogicScheduler.Schedule(FastCashTick, 1f, "LoopFastCashCD");
    }

    /// <summary>
    /// Each second: time in the app, the boosts' durations (CashX2's stacks follow its time), the
    /// achievement check.
    /// </summary>
    private void SecondTick()
    {
        GameDataUtils._achievementBuriedPoint._TimeInApp += 1;
        for (int i = 0; i < GameDataUtils._AllBuffsList.Length; i++)
        {
            BaseBuff buff = GameDataUtils._AllBuffsList[i];
            // Expired boosts are left untouched.
            if (buff.duration <= 0)
            {
                continue;
            }
            buff.duration--;
            if (i == 2)
            {
                int stack = SDKSupervisorDemo._ins._dBManager.buffDatas["CashX2"].duration;
                // Stacks follow the time left: with an 1800-second CashX2, 1801 seconds becomes
                // 1800 and 1 stack.
                buff.mlevel = Mathf.CeilToInt((float)buff.duration / stack);
            }
            if (buff.duration == 0)
            {
                // Only the tick that reaches zero redraws the boost list.
                CommonFlowEventMonitor._ins.DispatchDBEvent("UpdataBootScrollItem", null);
            }
        }
        CheckAchievementState();
        // Queued again at the end, which keeps the one-second tick running.
        GameController._instance.mLogicScheduler.Schedule(SecondTick, 1f, "MapSecondTick");
    }
    #endregion

    #region purchases
    public void BuyOrUpgrateItemBall(int index)
    {
        OptionData row = GameDataUtils._ballOptionData[index];
        // Locked, maxed or unaffordable rows do nothing. The price is the row's _mlebelBtntext,
        // not recomputed here.
        if (row.isLock || row.isMAX || GameDataUtils._currentMoney < row._mlebelBtntext)
        {
            return;
        }
        CurrentBallData current = GameDataUtils._currentBallDatas[index];
        WorldBallData world = GameDataUtils._worldBallDatas[index];
        GameDataUtils._currentMoney -= row._mlebelBtntext;
        current._mLevel++;
        // The first buy of a car unlocks the next car, if there is one, and notifies
        // SDKSupervisorDemo with index + 1.
        if (current._mLevel == 1)
        {
            if (index + 1 < GameDataUtils._currentBallDatas.Count)
            {
                GameDataUtils._currentBallDatas[index + 1].isUnlock = true;
            }
            SDKSupervisorDemo._ins.FBDataUnlock(index + 1);
        }
        // Fires UpdateTextMoney, whose handler in this class refreshes the rows and redraws both
        // lists.
        RefreshMoneyAndLists();
        // Every tenth level with ten more levels left opens the offer. Level 20 of 50 shows the
        // money at levels 20 and 30 and the price of level 31; level 50 of 50 opens nothing.
        if (current._mLevel % 10 == 0 && current._mLevel + 10 <= world._maxLevel)
        {
            PanelManager.instance.OpenPanel<UILevelUpgrade>().ShowLevelUpgradePanel(index, world.MoneyAt(current._mLevel),
                world.MoneyAt(current._mLevel + 10), world.PriceAt(current._mLevel + 11));
        }
    }

    /// <summary>
    /// The level-upgrade offer: ten levels at once, after an ad (payType 0) or for 10 gems (1).
    /// </summary>
    public void FreetoUpgradeBall10Time(int index, BigInteger price, BigInteger money, int payType)
    {
        if (payType == 1)
        {
            // Paying with gems needs 10 of them and stops otherwise; payType 0 passes with no
            // check here.
            if (GameDataUtils._currentDiamond < 10)
            {
                return;
            }
            GameDataUtils._currentDiamond -= 10;
            CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);
        }
        CurrentBallData current = GameDataUtils._currentBallDatas[index];
        // Clamped at the max, so level 45 of 50 becomes 50.
        current._mLevel = Mathf.Min(current._mLevel + 10, GameDataUtils._worldBallDatas[index]._maxLevel);
        RefreshMoneyAndLists();
    }

    public void BuyOrUpgrateItemParts(int index)
    {
        OptionData row = GameDataUtils._PartsOptionData[index];
        // Parts have no lock check, only the max and cash checks.
        if (row.isMAX || GameDataUtils._currentMoney < row._mlebelBtntext)
        {
            return;
        }
        GameDataUtils._currentMoney -= row._mlebelBtntext;
        GameDataUtils._currentPartDatas[index]._mLevel++;
        // Applies only this part's value, with its narrower plate refresh.
        ApplyPart(index);
        RefreshMoneyAndLists();
    }

    private void ApplyParts()
    {
        for (int i = 0; i < GameDataUtils._worldPartsDatas.Count; i++)
        {
            // A part at level 0 gets its level-1 value, since ValueAt counts from level 1.
            float value = GameDataUtils._worldPartsDatas[i].ValueAt(GameDataUtils._currentPartDatas[i]._mLevel);
            SetPartValue(GameDataUtils._worldPartsDatas[i]._StrID, value);
        }
    }

    private void ApplyPart(int index)
    {
        string id = GameDataUtils._worldPartsDatas[index]._StrID;
        SetPartValue(id, GameDataUtils._worldPartsDatas[index].ValueAt(GameDataUtils._currentPartDatas[index]._mLevel));
        // Speed and teethSize have their own plate calls; every other part reruns the full
        // OnSetingDPlateing.
        switch (id)
        {
            case "Speed":
                _dPlateing.CallSpeedChangeOnly();
                break;
            case "teethSize":
                _dPlateing.CallSetTriangSizeOnly();
                break;
            default:
                _dPlateing.OnSetingDPlateing();
                break;
        }
    }

    private void SetPartValue(string id, float value)
    {
        // Unknown ids are ignored, and teethNum is rounded, so 6.6 gives 7 teeth.
        switch (id)
        {
            case "Speed":
                _dPlateing.Speed = value;
                break;
            case "Radio":
                _dPlateing.Radio = value;
                break;
            case "teethSize":
                _dPlateing.teethSize = value;
                break;
            case "teethNum":
                _dPlateing.teethNum = Mathf.RoundToInt(value);
                break;
        }
    }

    private void RefreshMoneyAndLists()
    {
        cEvent._Money = GameDataUtils._currentMoney;
        CommonFlowEventMonitor._ins.DispatchDBEvent("UpdateTextMoney", cEvent);
    }

    /// <summary>
    /// Cash changed: the rows' prices and grey states follow, and both lists redraw.
    /// </summary>
    private void OnMoneyChange(CEventObj obj)
    {
        // The rows are refreshed before the redraw events, so the lists draw the new prices and
        // grey states.
        DBManager.RefreshBallRows();
        DBManager.RefreshPartRows();
        CommonFlowEventMonitor._ins.DispatchDBEvent("UpdataBallScrollItem", null);
        CommonFlowEventMonitor._ins.DispatchDBEvent("UpdataPartsScrollItem", null);
    }

    private void OnGatherMoney(CEventObj obj)
    {
        // Counts one gather, then does the same refresh as any cash change.
        GameDataUtils._achievementBuriedPoint._GatherIncome += 1;
        OnMoneyChange(obj);
    }
    #endregion

    #region achievements, luck, guidance
    /// <summary>
    /// A row can be gathered once its counter reaches its target (LifeTimeCash against target ×
    /// 1000); a MAX row never. A change redraws the achievement list.
    /// </summary>
    public void CheckAchievementState()
    {
        bool changed = false;
        // Current data and option rows are paired by index, so both lists must be in the same
        // order and _achievementsData must be at least as long.
        for (int i = 0; i < GameDataUtils._currentAchievementsDatas.Count; i++)
        {
            CurrentAchievementData current = GameDataUtils._currentAchievementsDatas[i];
            AchievementOptionData row = GameDataUtils._achievementsData[i];
            BigInteger target = current._targetNum;
            BigInteger counter = 0;
            switch (current._StrID)
            {
                case "Curshed":
                    counter = GameDataUtils._achievementBuriedPoint._CurshedNum;
                    break;
                case "TapAndBreak":
                    counter = GameDataUtils._achievementBuriedPoint._TapAndBreak;
                    break;
                case "GatherIncome":
                    counter = GameDataUtils._achievementBuriedPoint._GatherIncome;
                    break;
                case "LifeTimeCash":
                    counter = GameDataUtils._achievementBuriedPoint._LifeTimeCash;
                    // Cash carries three implied decimals, so a target of 50 becomes 50000, which
                    // is $50.
                    target *= 1000;
                    break;
                case "TimeInApp":
                    counter = GameDataUtils._achievementBuriedPoint._TimeInApp;
                    break;
                case "BoostTime":
                    counter = GameDataUtils._achievementBuriedPoint._BoostTime;
                    break;
            }
            // An unknown id keeps a counter of 0. A MAX row is never gatherable, while a row with
            // target 100 and counter 100 is.
            bool canGather = !row.isMAX && counter >= target;
            // Only a change of state marks the list for redraw, and one dispatch covers all rows.
            if (canGather != row.canGather)
            {
                row.canGather = canGather;
                changed = true;
            }
        }
        if (changed)
        {
            CommonFlowEventMonitor._ins.DispatchDBEvent("UpdataAchievementsScrollItem", null);
        }
    }

    /// <summary>
    /// The next luck event comes randomFreetime seconds later; while a panel is open it waits
    /// another round.
    /// </summary>
    public void RandomComeAgain()
    {
        // Clearing the key first keeps a single luck event pending.
        GameController._instance.mLogicScheduler.UnSchedule("RandomComeAgain");
        GameController._instance.mLogicScheduler.Schedule(ShowLuck, GameDataUtils.randomFreetime, "RandomComeAgain");
    }

    private void ShowLuck()
    {
        // An open panel, or no texts at all, puts the event off by another full randomFreetime
        // instead of dropping it.
        if (PanelManager.instance.HasOpenPanel || GameDataUtils._randomContentText.Count == 0)
        {
            RandomComeAgain();
            return;
        }
        // Picks one text uniformly; Next's upper bound is exclusive, so the index stays in range.
        RandomContentText text = GameDataUtils._randomContentText[_random.Next(GameDataUtils._randomContentText.Count)];
        PanelManager.instance.OpenPanel<UILuck>().ShowInit(text);
    }

    public void EndOftheGuidance()
    {
        // Ends the guidance: ForbiddenUpdateBuffInfo turns false, the guidance gather in
        // CrushBlock stops, and the plate is rebuilt.
        GameDataUtils.IsinGuidance = false;
        guidancethreePoint = false;
        _dPlateing.OnSetingDPlateing();
    }
    #endregion
}
