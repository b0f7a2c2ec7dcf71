/*
 * Renders one achievement row and pays out its gem reward. UpdateContent reads the row's target
 * and the matching live counter from GameDataUtils._achievementBuriedPoint, formats the progress
 * and sets the state of both buttons. A tap on either button passes a shared 0.5 s debounce and
 * reaches OnclickUnit, which pays at once or, for the ad button, only inside the ad callback, with
 * the reward tripled. AddDiamond then advances the achievement's tier in the shared GameDataUtils
 * lists and checks whether the next tier can already be gathered. It then adds the gems and
 * dispatches the events that redraw the gem text and the achievement list.
 */
using BreakInfinity;
using CommonWorkFlow;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementsOptionItem : BaseCell<AchievementOptionData>
{
    /// <summary>
    /// Reused payload for the coin animation; AddDiamond overwrites its start position and type
    /// before each dispatch.
    /// </summary>
    private CEventObj cEvent = new CEventObj();
    protected Text _mainTitle;
    protected Text _textAchieve;
    protected Text _rewardText;
    private Button _normalBtn;
    private Button _doubleBtn;
    private Animation _normalBtnAnim;
    private Animation _doubleBtnAnim;
    private Text _normalBtnText;
    private Text _doubleBtnText;
    private Image _normalBtnImgae;
    private Image _doubleBtnImage;
    private Image _doubleBtnImage2;
    private Image PanelDiamondImage;

    /// <summary>
    /// Set per row in UpdateContent from the achievement ID and used only to build analytics event
    /// names; an ID outside the switch keeps the previous value.
    /// </summary>
    private int aplaceID;
    protected AchievementOptionData _CurrentItem;
    /// <summary>
    /// Shared by both buttons, so a tap on either one blocks both for 0.5 s.
    /// </summary>
    private bool isClick = false;
    protected override void Awake()
    {
        base.Awake();
        _mainTitle = transform.Find("Panel/Text_Title").GetComponent<Text>();
        _textAchieve = transform.Find("Panel/Text_Achieve").GetComponent<Text>();
        _rewardText = transform.Find("Panel/Reward/Text").GetComponent<Text>();
        _normalBtn = transform.Find("Button_Gather").GetComponent<Button>();
        _doubleBtn = transform.Find("Button_Double").GetComponent<Button>();
        _normalBtnImgae = transform.Find("Button_Gather/Image").GetComponent<Image>();
        _doubleBtnImage = transform.Find("Button_Double/Image").GetComponent<Image>();
        _doubleBtnImage2 = transform.Find("Button_Double/Image (1)").GetComponent<Image>();

        PanelDiamondImage = transform.Find("Panel/Reward/Image").GetComponent<Image>();
        _normalBtnAnim = _normalBtn.GetComponent<Animation>();
        _doubleBtnAnim = _doubleBtn.GetComponent<Animation>();
        _normalBtnText = transform.Find("Button_Gather/Text").GetComponent<Text>();
        _doubleBtnText = transform.Find("Button_Double/Text").GetComponent<Text>();
        _normalBtn.onClick.AddListener(onNormalClick);
        _doubleBtn.onClick.AddListener(onDoubleClick);

        // Initial label only; UpdateContent sets either this text or a loading text, depending on
        // whether an ad is ready.
        _doubleBtnText.text = "Gather X3";
    }

    public override void UpdateContent(AchievementOptionData item)
    {

        _CurrentItem = item;
        _mainTitle.text = GameDataUtils._languageInfor.Achievements[item._StrID];
        BigInteger finalNum = new BigInteger(item._targetNum);
        // Stays 0 when _StrID matches none of the switch cases.
        BigInteger currentNum = 0;

        switch (item._StrID)
        {
            case "Curshed":
                aplaceID = 1;
                currentNum = GameDataUtils._achievementBuriedPoint._CurshedNum;
                break;
            case "TapAndBreak":
                aplaceID = 2;
                currentNum = GameDataUtils._achievementBuriedPoint._TapAndBreak;
                break;
            case "GatherIncome":
                aplaceID = 3;
                currentNum = GameDataUtils._achievementBuriedPoint._GatherIncome;
                break;
            case "LifeTimeCash":
                aplaceID = 4;
                currentNum = GameDataUtils._achievementBuriedPoint._LifeTimeCash;
                break;
            case "TimeInApp":
                aplaceID = 5;
                currentNum = GameDataUtils._achievementBuriedPoint._TimeInApp;
                break;
            case "BoostTime":
                aplaceID = 6;
                currentNum = GameDataUtils._achievementBuriedPoint._BoostTime;
                break;

        }
        // Both sides are scaled by 1000 before formatting, except the LifeTimeCash counter, which
        // is shown as stored. For example, TapAndBreak with target "5" and counter 3 formats 3000
        // against 5000. AddDiamond's LifeTimeCash check compares the counter against target *
        // 1000, the same scaling.
        finalNum *= 1000;
        if (!item._StrID.Equals("LifeTimeCash"))
        {
            currentNum *= 1000;
        }

        if (item._StrID.Equals("LifeTimeCash"))
        {
            // Cash progress gets a dollar sign and is formatted with argument 1; the other
            // achievements pass 0.
            _textAchieve.text = "$" + GameDataUtils.getUnitOnePointString(currentNum, 1) + "/$" + GameDataUtils.getUnitOnePointString(finalNum, 1);
        }
        else
        {
            _textAchieve.text = GameDataUtils.getUnitOnePointString(currentNum, 0) + "/" + GameDataUtils.getUnitOnePointString(finalNum, 0);
        }
        _textAchieve.text += " " + item._unitStr;


        // Replaces the progress text and clears canGather on the shared data object, so the else
        // branch below always greys both buttons for a maxed row.
        if (item.isMAX)
        {
            _textAchieve.text = "MAX";
            item.canGather = false;
            //hear set the full level
        }

        _rewardText.text = item._reworldNum.ToString();

        // Materials are reset to null here because an earlier UpdateContent call on this cell may
        // have left them grey.
        if (item.canGather)
        {
            _normalBtnImgae.material = null;
            _doubleBtnImage.material = null;

            _normalBtn.interactable = true;
            _doubleBtn.interactable = true;

            // The x3 button stays enabled only while an ad is ready; otherwise it is disabled and
            // shows a loading text, while the plain gather button stays usable.
            if (SDKSupervisorDemo._ins.HasVideoADS)
            {
                //use videos
                _doubleBtn.interactable = true;
                _doubleBtnImage.material = null;
                _doubleBtnText.text = "Gather X3";
                _doubleBtnText.material = null;
                _doubleBtnImage2.material = null;
            }
            else
            {
                _doubleBtn.interactable = false;
                _doubleBtnText.text = "Loading....";
                ImageGrey.OnImageGrey(_doubleBtnImage2);
                ImageGrey.OnTextGrey(_doubleBtnText);
                ImageGrey.OnImageGrey(_doubleBtnImage);
            }
        }
        else
        {
            _normalBtn.interactable = false;
            _doubleBtn.interactable = false;
            ImageGrey.OnImageGrey(_doubleBtnImage2);
            ImageGrey.OnTextGrey(_doubleBtnText);
            ImageGrey.OnImageGrey(_normalBtnImgae);
            ImageGrey.OnImageGrey(_doubleBtnImage);
        }

    }

    private void onNormalClick()
    {

        if (isClick)
            return;
        isClick = true;
        SDKSupervisorDemo.GADesignEvent("Achieve" + aplaceID + "_x1Click");
        _normalBtnAnim.Play();
        // Re-enables clicks after 0.5 s; any tap in that window returns at the isClick check.
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            isClick = false;
        }, 0.5f);

        OnclickUnit(1);

    }

    private void onDoubleClick()
    {
        if (isClick)
            return;
        isClick = true;
        SDKSupervisorDemo.GADesignEvent("Achieve" + aplaceID + "_x2Click");
        _doubleBtnAnim.Play();

        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            isClick = false;
        }, 0.5f);
        OnclickUnit(2);
    }


    /// <summary>
    /// mutil 1 pays _reworldNum at once; mutil 2 shows an ad and pays nothing unless the ad's
    /// completion callback runs. A maxed row pays nothing.
    /// </summary>
    private void OnclickUnit(int mutil)
    {
        if (_CurrentItem.isMAX)
        {
            return;
        }
        int rewordMoney = _CurrentItem._reworldNum;
        if (mutil == 2)
        {
            SDKSupervisorDemo._ins.ShowADS(2, 11, () =>
            {
                // The ad payout is three times the base reward, matching the Gather X3 label: a
                // reward of 20 pays 60.
                rewordMoney *= 3;
                AddDiamond(rewordMoney);
                SDKSupervisorDemo.GADesignEvent("Achieve" + aplaceID + "_x2Click_Ads", "2");
            });
        }
        else
        {
            AddDiamond(rewordMoney);
        }
    }

    /// <summary>
    /// Scans GameDataUtils._currentAchievementsDatas for the entry whose _StrID matches this row
    /// and reads _achievementsData at the same index, so both lists must keep the same order. The
    /// gems are added after the loop whether or not a match was found.
    /// </summary>
    private void AddDiamond(int Money)
    {
        for (int i = 0; i < GameDataUtils._currentAchievementsDatas.Count; i++)
        {
            CurrentAchievementData tempcurrentAchievement = GameDataUtils._currentAchievementsDatas[i];

            AchievementOptionData tempAchievementOptionData = GameDataUtils._achievementsData[i];

            if (tempcurrentAchievement._StrID.Equals(_CurrentItem._StrID))
            {

                // Moves to the next tier; the reward and target for that tier come from the world
                // table below.
                tempcurrentAchievement._mLevel++;

                WorldAchievementsData tempWorldAchievementsData = GameDataUtils._worldAchievementsDatas[_CurrentItem._StrID];
                // If ReworldNum has length 5, reaching level 4 marks the row MAX and pins the
                // reward and target to their arrays' last entries. Level 2 instead reads index 2
                // of both arrays.
                if (tempcurrentAchievement._mLevel >= tempWorldAchievementsData.ReworldNum.Length - 1)
                {
                    tempAchievementOptionData.isMAX = true;
                    tempcurrentAchievement._reworldNum = tempWorldAchievementsData.ReworldNum[tempWorldAchievementsData.ReworldNum.Length - 1];
                    tempcurrentAchievement._targetNum = new BigInteger(tempWorldAchievementsData.TargetNum[tempWorldAchievementsData.TargetNum.Length - 1]);
                }
                else
                {
                    tempcurrentAchievement._reworldNum = tempWorldAchievementsData.ReworldNum[tempcurrentAchievement._mLevel];
                    tempcurrentAchievement._targetNum = new BigInteger(tempWorldAchievementsData.TargetNum[tempcurrentAchievement._mLevel]);
                }
                tempAchievementOptionData._reworldNum = tempcurrentAchievement._reworldNum;
                tempAchievementOptionData._targetNum = tempcurrentAchievement._targetNum.ToString();
                // Reset before the checks below, so the new tier counts as gatherable only if its
                // counter already meets the new target.
                tempAchievementOptionData.canGather = false;

                switch (tempcurrentAchievement._StrID)
                {
                    case "Curshed":
                        if (GameDataUtils._achievementBuriedPoint._CurshedNum >= tempcurrentAchievement._targetNum)
                        {
                            tempAchievementOptionData.canGather = true;
                        }
                        break;
                    case "TapAndBreak":
                        if (GameDataUtils._achievementBuriedPoint._TapAndBreak >= tempcurrentAchievement._targetNum)
                        {
                            tempAchievementOptionData.canGather = true;
                        }
                        break;
                    case "GatherIncome":
                        if (GameDataUtils._achievementBuriedPoint._GatherIncome >= tempcurrentAchievement._targetNum)
                        {
                            tempAchievementOptionData.canGather = true;
                        }
                        break;
                    case "LifeTimeCash":
                        // Uses target * 1000, the same scaling UpdateContent applies when it shows
                        // this achievement.
                        if (GameDataUtils._achievementBuriedPoint._LifeTimeCash >= tempcurrentAchievement._targetNum * 1000)
                        {
                            tempAchievementOptionData.canGather = true;
                        }
                        break;
                    case "TimeInApp":
                        if (GameDataUtils._achievementBuriedPoint._TimeInApp >= tempcurrentAchievement._targetNum)
                        {
                            tempAchievementOptionData.canGather = true;
                        }
                        break;
                    case "BoostTime":
                        if (GameDataUtils._achievementBuriedPoint._BoostTime >= tempcurrentAchievement._targetNum)
                        {
                            tempAchievementOptionData.canGather = true;
                        }
                        break;
                }

                // Stores the edited entries back at index i, so later reads of the shared lists
                // see the new tier.
                GameDataUtils._currentAchievementsDatas[i] = tempcurrentAchievement;
                GameDataUtils._achievementsData[i] = tempAchievementOptionData;
            }
        }
        GameDataUtils._currentDiamond += Money;
        // The coin animation starts from this row's gem icon.
        cEvent.StartPos = PanelDiamondImage.transform.position;
        cEvent.GatherTypeAnim = (int)GetAwardRewordsType.GTAT_Diamond;
        CommonFlowEventMonitor._ins.DispatchDBEvent("ShowCoinAnimation", cEvent);
        // Runs after the data and the gem total are updated, so the map's achievement check and
        // the redraws from the two events below see the new values.
        GameController._instance._mapRoot.CheckAchievementState();
        CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);
        CommonFlowEventMonitor._ins.DispatchDBEvent("UpdataAchievementsScrollItem", null);
    }
}
