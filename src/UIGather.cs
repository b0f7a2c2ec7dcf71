/*
 * Shows the cash-collection panel in one of two layouts and credits the shown amount when a button
 * is pressed. OnShow shows the single and double buttons and animates the amount. While no video
 * ad is ready, OnShow greys the double button and polls every 0.1 until one is. OnShowFastCash
 * shows only the fast button. Each click handler adds the pending _money to
 * GameDataUtils._currentMoney, copies it into the shared cEvent, zeroes it and dispatches events,
 * and then ResetUI stops the polling and closes the panel. _isCollect, set by OnShow, picks the
 * analytics names, the ad arguments and which event is dispatched.
 */
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using DG.Tweening;
using System.Numerics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIGather : BaseView
{
    private Button _mGather;
    private Button _mGatherDouble;
    private Button _mGatherFastOnly;
    private Animation _mGatherAnim;
    private Animation _mGatherDoubleAnim;
    private Animation _mGatherFastOnlyAnim;
    private Text _mtopLabel;
    private Text _mGlodLabel;
    private Text _mGatherText;
    private Text _mGatherDoubleText;
    private Text _mGatherFastOnlyText;

    /// <summary>
    /// Amount waiting to be credited. It becomes zero once credited, which turns every later click
    /// into a no-op until the next OnShow or OnShowFastCash.
    /// </summary>
    private BigInteger _money;

    private Image adsImage;
    /// <summary>
    /// Set by OnShow: true for the regular gather, false for idle cash. OnShowFastCash leaves it
    /// unchanged.
    /// </summary>
    bool _isCollect = false;
    /// <summary>
    /// One event object is reused for every dispatch. After _money is cleared, its _Money holds the
    /// last credited amount.
    /// </summary>
    CEventObj cEvent;
    // Use this for initialization
    private void Awake()
    {
        _mGather = transform.Find("Panel_Gather/Button_Gather").GetComponent<Button>();
        _mGatherDouble = transform.Find("Panel_Gather/Button_Double").GetComponent<Button>();

        _mGatherFastOnly = transform.Find("Panel_Gather/Button_GatherFastOnly").GetComponent<Button>();
        adsImage = _mGatherDouble.transform.Find("com/Image").GetComponent<Image>();
        _mGatherAnim = _mGather.GetComponent<Animation>();
        _mGatherDoubleAnim = _mGatherDouble.GetComponent<Animation>();
        _mGatherFastOnlyAnim = _mGatherFastOnly.GetComponent<Animation>();

        _mGatherText = _mGather.transform.Find("com/Text").GetComponent<Text>();
        _mGatherDoubleText = _mGatherDouble.transform.Find("com/Text").GetComponent<Text>();
        _mGatherFastOnlyText = _mGatherFastOnly.transform.Find("com/Text").GetComponent<Text>();
        _mtopLabel = transform.Find("Panel_Gather/Text").GetComponent<Text>();
        _mGlodLabel = transform.Find("Panel_Gather/Money").GetComponent<Text>();


        _mGather.onClick.AddListener(OnGather);
        _mGatherDouble.onClick.AddListener(OnDoubleGather);
        _mGatherFastOnly.onClick.AddListener(OnGatherFastOnly);
        // The double button starts greyed. OnShow or the polling loop removes the grey materials
        // once an ad is ready.
        ImageGrey.OnImageGrey(_mGatherDouble.image);
        cEvent = new CEventObj();

    }
    /// <summary>
    /// Counts ball options marked IsUpgrades. A count of 3 or more sends the extra notNewPlayer
    /// analytics events in OnGather.
    /// </summary>
    private int CaculateUnluck()
    {
        int unlockedCount = 0;
        for (int i = 0; i < GameDataUtils._ballOptionData.Count; i++)
        {
            if (GameDataUtils._ballOptionData[i].IsUpgrades)
            {
                unlockedCount++;
            }
        }
        return unlockedCount;
    }
    /// <summary>
    /// Re-schedules itself under its own name every 0.1 until a video ad is available, then clears
    /// the grey materials and enables the double button. It stops only at that point or when
    /// ResetUI unschedules it.
    /// </summary>
    private void loopCheckAdsShowState()
    {
        if (SDKSupervisorDemo._ins.HasVideoADS)
        {
            _mGatherDouble.interactable = true;
            _mGatherDouble.image.material = null;
            adsImage.material = null;
            _mGatherDoubleText.material = null;
            _mGatherDoubleText.text = "Gather X2";
        }
        else
        {
            GameController._instance.mLogicScheduler.Schedule(loopCheckAdsShowState, 0.1f, "loopCheckAdsShowState");
        }
    }
    /// <summary>
    /// Fast-cash layout: hides both regular buttons and writes the amount at once, without the
    /// tween. It does not touch _isCollect or the ad state.
    /// </summary>
    public void OnShowFastCash(BigInteger money) 
    {
        _mGather.gameObject.SetActive(false);
        _mGatherDouble.gameObject.SetActive(false);
        _mGatherFastOnly.gameObject.SetActive(true);
        _money = money;
        _mtopLabel.text = "Gather your cash!";
        _mGlodLabel.text = GameDataUtils.getUnitOnePointString(money);
        _mGatherFastOnlyText.text = "Done!";
    }
    public void OnShow(BigInteger money, bool isCollect)
    {
        _mGather.gameObject.SetActive(true);
        _mGatherDouble.gameObject.SetActive(true);
        _mGatherFastOnly.gameObject.SetActive(false);
        _isCollect = isCollect;
        if (isCollect)
        {
            if (!GameDataUtils.IsinGuidance)
                SDKSupervisorDemo.GADesignEvent("Gather_Appear");
            _mtopLabel.text = "Gather your cash!";
        }
        else
        {
            SDKSupervisorDemo.GADesignEvent("OffLine_Appear");
            _mtopLabel.text = "Gather your Idle cash!";
        }
        // The tween only changes the label; the amount to credit is stored separately on the next
        // line.
        GatherNumAnimation(money);
        _money = money;
        if (SDKSupervisorDemo._ins.HasVideoADS)
        {
            _mGatherDouble.interactable = true;
            _mGatherDouble.image.material = null;
            adsImage.material = null;
            _mGatherDoubleText.material = null;
            _mGatherDoubleText.text = "Gather X2";
        }
        else
        {
            _mGatherDouble.interactable = false;
            _mGatherDoubleText.text = "Loading....";
            ImageGrey.OnTextGrey(_mGatherDoubleText);
            ImageGrey.OnImageGrey(adsImage);
            ImageGrey.OnImageGrey(_mGatherDouble.image);
            // Removing any loop left from an earlier showing before starting a new one keeps a
            // single poll running.
            GameController._instance.mLogicScheduler.UnSchedule("loopCheckAdsShowState");
            loopCheckAdsShowState();
        }
        // During the guidance step, the guidance overlay highlights the single Gather button. Its
        // click callback sends tutorial events and closes the current panel.
        if (GameController._instance._mapRoot.guidancethreePoint && GameDataUtils.IsinGuidance)
        {
            GuidanceUIController guidance =  GameController._instance.OpenGuidanceUICtrl(_mGather.image);
            guidance.hasClick = () => {
                //点击Gather按钮后触发引导数据
                SDKSupervisorDemo.GADesignEvent("Guide_Gather2");
                SDKSupervisorDemo._ins.FBDataTrutorial(1);
                PanelManager.instance.CloseCurrentPanel();
            };
        }
    }

    //显示数字键值TWEEN 动画
    private float startNum = 0f;
    private string moneyNum;
    private string endNum;
    private string endUnit;
    /// <summary>
    /// Splits the formatted amount into its number and its last character. It tweens the number
    /// from 0 over 1.5 and writes it with one decimal followed by that character, so for "12.5K"
    /// the label runs from "0.0K" to "12.5K". float.Parse throws if the text before the last
    /// character is not a number.
    /// </summary>
    void GatherNumAnimation(BigInteger money)
    {
        startNum = 0f;
        moneyNum = GameDataUtils.getUnitOnePointString(money);
        endNum = moneyNum.Substring(0, moneyNum.Length - 1);
        endUnit = moneyNum.Substring(moneyNum.Length - 1, 1);
        DOTween.To(() => startNum, x => startNum = x, float.Parse(endNum), 1.5f).OnUpdate(()=> {
            _mGlodLabel.text = startNum.ToString("0.0") + endUnit;
        });
    }
    /// <summary>
    /// 普通领取
    /// </summary>
    private void OnGather()
    {
        if (_isCollect)
        {
            if (!GameDataUtils.IsinGuidance)
                SDKSupervisorDemo.GADesignEvent("Gather_x1Click");
            if (CaculateUnluck() >= 3)
                SDKSupervisorDemo.GADesignEvent("Gather_notNewPlayer_x1Click");
            
        }
        else
        {
            SDKSupervisorDemo.GADesignEvent("OffLine_x1Click");
            // Idle cash is also passed to AddCurrentExpUnit, at the single amount; the regular
            // gather branch only logs events.
            GameController._instance.AddCurrentExpUnit(_money);
            if (CaculateUnluck() >= 3)
                SDKSupervisorDemo.GADesignEvent("OffLine_notNewPlayer_x1Click");
        }
        _mGatherAnim.Play();
        // Called without isHasShowADS, so Gather requests an ad after crediting.
        Gather();
    }
    /// <summary>
    /// 普通领取的本地方法
    /// </summary>
    private void Gather(bool isHasShowADS = false)
    {
        // Zero means the amount was already credited, so repeated clicks credit nothing.
        if (_money == 0)
        {
            return;
        }
        GameDataUtils._currentMoney += _money;
        cEvent._Money = _money;
        // _money is cleared before any dispatch, so listeners must read the amount from cEvent.
        _money = 0;
        if (_isCollect)
        {
            CommonFlowEventMonitor._ins.DispatchDBEvent("GatherMoney", cEvent);
            // When called from the double-reward callback, the video ad was already shown, so no
            // further ad is requested.
            if (!isHasShowADS)
            {
                SDKSupervisorDemo._ins.ShowADS(1, 2, () => {
                    SDKSupervisorDemo.GADesignEvent("Gather_x1Click_Ads", "1");
                });
            }
        }
        else
        {
            if (!isHasShowADS)
            {
                SDKSupervisorDemo._ins.ShowADS(1, 3, () => {
                    SDKSupervisorDemo.GADesignEvent("OffLine_x1Click_Ads", "1");
                });
            }
            // Idle cash dispatches UpdateTextMoney instead of GatherMoney, after the ad request.
            CommonFlowEventMonitor._ins.DispatchDBEvent("UpdateTextMoney", cEvent);
        }
        ResetUI();
    }
    /// <summary>
    /// 双倍领取
    /// </summary>
    private void OnDoubleGather()
    {
        // Crediting happens only inside the callback passed to ShowADS, not in this click itself.
        if (_money == 0)
        {
            return;
        }
        _mGatherDoubleAnim.Play();
        int adType = 0;
        if (_isCollect)
        {
            adType = 6;
            SDKSupervisorDemo.GADesignEvent("Gather_x2Click");
        }else
        {
            adType = 7;
            SDKSupervisorDemo.GADesignEvent("OffLine_x2Click");
        }
        SDKSupervisorDemo._ins.ShowADS(2, adType, () => {
            // Doubles before Gather, so a shown 500 becomes 1000 and is credited at once. Gather
            // then zeroes _money, which is why the experience call below reads the doubled amount
            // from cEvent._Money.
            _money *= 2;
            Gather(true);
            if (_isCollect)
            {
                SDKSupervisorDemo.GADesignEvent("Gather_x2Click_Ads","2");
            }else 
            {
                SDKSupervisorDemo.GADesignEvent("OffLine_x2Click_Ads", "2");
                GameController._instance.AddCurrentExpUnit(cEvent._Money);
            }
        });
       
    }
    /// <summary>
    /// 快速领取
    /// </summary>
    private void OnGatherFastOnly()
    {
        // Fast-cash path: credits the shown amount as it is, shows no ad and dispatches
        // UpdateTextMoney.
        if (_money == 0)
        {
            return;
        }
        _mGatherFastOnlyAnim.Play();
        GameDataUtils._currentMoney += _money;
        cEvent._Money = _money;
        _money = 0;
        CommonFlowEventMonitor._ins.DispatchDBEvent("UpdateTextMoney", cEvent);
        ResetUI();
    }

    /// <summary>
    /// Shared ending of every credit path.
    /// </summary>
    private void ResetUI()
    {
        CommonFlowEventMonitor._ins.DispatchDBEvent("ShowCoinAnimation", cEvent);
        // Stops the ad poll so it does not keep running after the panel closes.
        GameController._instance.mLogicScheduler.UnSchedule("loopCheckAdsShowState");
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            // In the guidance step, the guidance is ended and the current panel is closed here in
            // addition to the close below, so two closes happen.
            if (GameController._instance._mapRoot.guidancethreePoint && GameDataUtils.IsinGuidance)
            {
                GameController._instance._mapRoot.EndOftheGuidance();
                PanelManager.instance.CloseCurrentPanel();
            }
            PanelManager.instance.CloseCurrentPanel();
        },0.1f);
    }
}
