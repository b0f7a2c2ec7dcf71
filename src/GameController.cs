/*
 * The game's hub: ticks the scheduler every frame and holds the map and the store. Panels reach the
 * map, the scheduler and the shared helpers below through _instance.
 */
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently woken controller is the one used.
    /// </summary>
    public static GameController _instance;
    public LogicScheduler mLogicScheduler;
    public MapRoot _mapRoot;
    public Purchaser m_Purchaser;

    private void Awake()
    {
        _instance = this;
        mLogicScheduler = new LogicScheduler();
        m_Purchaser = gameObject.AddComponent<Purchaser>();
    }

    private void Update()
    {
        // Scheduler time advances only by frame time while this component updates, so disabling it
        // stops all scheduled actions.
        mLogicScheduler.Update(Time.deltaTime);
    }

    public void AddEventTrigger(Component target, EventTriggerType type, UnityAction<BaseEventData> action)
    {
        // An existing EventTrigger is reused, but each call adds another entry, so calling twice
        // for the same type runs the action twice.
        EventTrigger trigger = target.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = target.gameObject.AddComponent<EventTrigger>();
        }
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(action);
        trigger.triggers.Add(entry);
    }

    public void OpenUIGather(BigInteger money)
    {
        PanelManager.instance.OpenPanel<UIGather>().OnShowFastCash(money);
    }

    /// <summary>
    /// Cash per second of the bought cars, without boosts.
    /// </summary>
    public BigInteger caculateUnLuckType()
    {
        BigInteger sum = 0;
        for (int i = 0; i < GameDataUtils._ballOptionData.Count; i++)
        {
            // IsUpgrades is true when the car's level is above 0, so only owned cars count toward
            // the sum.
            if (GameDataUtils._ballOptionData[i].IsUpgrades)
            {
                sum += GameDataUtils._ballOptionData[i]._mlebelPrice;
            }
        }
        // The sum is scaled by 1000 so a fractional loop time works in integer math: a sum of 300
        // with a time of 1.5 gives 300000 / 1500 = 200.
        return sum * 1000 / (long)(GameDataUtils.LoopCreateBallTime * 1000);
    }

    /// <summary>
    /// LevelArray holds the experience that each next level needs, counted from the start.
    /// </summary>
    public void AddCurrentExpUnit(BigInteger money)
    {
        GameDataUtils._currentExp += money;
        bool levelUp = false;
        // A single gain can pass several levels. At level 2 with entries 100, 250 and 400 at
        // indices 2, 3 and 4, an experience of 300 ends at level 4. The loop stops at the end of
        // the table.
        while (GameDataUtils.LevelArray != null && GameDataUtils._currentLevel < GameDataUtils.LevelArray.Count
            && GameDataUtils._currentExp >= new BigInteger(GameDataUtils.LevelArray[GameDataUtils._currentLevel].ToString()))
        {
            GameDataUtils._currentLevel++;
            levelUp = true;
            // Each level passed is reported on its own.
            SDKSupervisorDemo._ins.FBDataLevel(GameDataUtils._currentLevel);
        }
        if (GameDataUtils.LevelArray != null && GameDataUtils.LevelArray.Count > 0)
        {
            int next = Mathf.Min(GameDataUtils._currentLevel, GameDataUtils.LevelArray.Count - 1);
            GameDataUtils._currentLevelMaxExp = new BigInteger(GameDataUtils.LevelArray[next].ToString());
        }
        if (levelUp)
        {
            // Offered after the panel that paid the experience has closed.
            mLogicScheduler.Schedule(OfferGuidedScore, 0.5f, "OfferGuidedScore");
        }
    }

    private void OfferGuidedScore()
    {
        // The rating panel is offered only if the player has not rated yet, has closed the panel
        // fewer than 3 times, and it is not already showing.
        if (!GameDataUtils.isHasGuidedScore && GameDataUtils.isGuidedScoreClose < 3 && !GameDataUtils.isShowGuidedScore)
        {
            PanelManager.instance.OpenPanel<UIGuidedScore>().OnShow();
        }
    }

    public GuidanceUIController OpenGuidanceUICtrl(Image target)
    {
        GuidanceUIController guidance = PanelManager.instance.OpenPanel<GuidanceUIController>();
        guidance.Point(target);
        return guidance;
    }
}
