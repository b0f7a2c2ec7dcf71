/*
 * The HUD on the UI root; its widgets live under the child "UIMain": cash and gem texts, the gather
 * button with the collected cash, the achievements and dashboard buttons, five tab buttons with
 * their list pages (one shown at a time), the four boost rows, and the coin flight toward the cash
 * or gem text.
 */
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake wires the buttons and event listeners and draws the starting values. Start picks up
/// objects that are built later and starts the ad check loop. Update redraws the collected cash and
/// the boost rows every frame.
/// </summary>
public class UIMain : MonoBehaviour
{
    /// <summary>
    /// Index order matters: the OpenShopPlane listener calls ShowPage(3) for Shop, and each name is
    /// used both as a tab button path and as a page path.
    /// </summary>
    private static readonly string[] PageNames = { "Cars", "Parts", "Boosts", "Shop", "Settings" };

    private Text _moneyText;
    private Text _gemText;
    private Text _collectText;
    private GameObject[] _pages = new GameObject[PageNames.Length];
    /// <summary>
    /// Slot i shows GameDataUtils._AllBuffsList[i] in Update and is found at Buffs/Buff0 to
    /// Buffs/Buff3.
    /// </summary>
    private UI_BuffView[] _buffViews = new UI_BuffView[4];
    private SingleParticleSysCtrl[] _moneyEffects;
    private SingleParticleSysCtrl[] _gemEffects;
    private GatherAnimationController _gatherAnimation;

    private void Awake()
    {
        // All paths below are relative to this child. A missing object makes Find return null, and
        // the GetComponent call after it then throws.
        Transform hud = transform.Find("UIMain");
        _moneyText = hud.Find("Money/Text").GetComponent<Text>();
        _gemText = hud.Find("Gem/Text").GetComponent<Text>();
        _collectText = hud.Find("Gather/Text").GetComponent<Text>();
        hud.Find("Gather").GetComponent<Button>().onClick.AddListener(OnGather);
        hud.Find("Achievements").GetComponent<Button>().onClick.AddListener(OnAchievements);
        hud.Find("Dashboard").GetComponent<Button>().onClick.AddListener(OnDashboard);
        for (int i = 0; i < _buffViews.Length; i++)
        {
            _buffViews[i] = hud.Find("Buffs/Buff" + i).GetComponent<UI_BuffView>();
        }
        for (int i = 0; i < PageNames.Length; i++)
        {
            // Copied once per pass so each listener keeps its own index. If the listeners captured
            // i, every tab would call ShowPage(5) and hide all pages.
            int page = i;
            hud.Find("Tabs/" + PageNames[i]).GetComponent<Button>().onClick.AddListener(() => ShowPage(page));
            _pages[i] = hud.Find("Pages/" + PageNames[i]).gameObject;
            // Pages start hidden, and ShowPage(0) at the end of Awake shows the first one.
            _pages[i].SetActive(false);
        }
        _pages[0].GetComponent<BallCustonScrollCtrl>();
        _pages[1].GetComponent<PartsCustonScrollCtrl>();
        _pages[2].GetComponent<BoostCustonScrollCtrl>();
        _pages[3].GetComponent<ShopCustonScrollCtrl>();
        _pages[4].GetComponent<SettingsCustonScrollCtrl>();

        // A money update and a gather both redraw the cash text. OpenShopPlane switches to index
        // 3, the Shop page.
        CommonFlowEventMonitor._ins.AddDBEventListener("UpGentext", obj => UpdateGems());
        CommonFlowEventMonitor._ins.AddDBEventListener("UpdateTextMoney", obj => UpdateMoney());
        CommonFlowEventMonitor._ins.AddDBEventListener("GatherMoney", obj => UpdateMoney());
        CommonFlowEventMonitor._ins.AddDBEventListener("OpenShopPlane", obj => ShowPage(3));
        CommonFlowEventMonitor._ins.AddDBEventListener("ShowCoinAnimation", OnShowCoinAnimation);
        // Draws the current values before any event arrives.
        UpdateMoney();
        UpdateGems();
        ShowPage(0);
    }

    /// <summary>
    /// The gather animation and the text effects are built after this component, so they are
    /// looked up here.
    /// </summary>
    private void Start()
    {
        _gatherAnimation = transform.Find("GatherAnimation").GetComponent<GatherAnimationController>();
        // All SingleParticleSysCtrl components under the Money and Gem objects are handed to
        // PlayCoinAnimation for their flights.
        _moneyEffects = _moneyText.transform.parent.GetComponentsInChildren<SingleParticleSysCtrl>();
        _gemEffects = _gemText.transform.parent.GetComponentsInChildren<SingleParticleSysCtrl>();
        // The first check runs now, and each check schedules the next one.
        LoopCheckAds();
    }

    /// <summary>
    /// The boost and shop rows read whether an ad is ready when they are drawn, so they are
    /// redrawn while one is.
    /// </summary>
    private void LoopCheckAds()
    {
        if (SDKSupervisorDemo._ins.HasVideoADS)
        {
            CommonFlowEventMonitor._ins.DispatchDBEvent("UpdataBootScrollItem", null);
            CommonFlowEventMonitor._ins.DispatchDBEvent("ShopCustonScrollCtrl", null);
        }
        // Reschedules itself 2 seconds ahead on every call, whether or not an ad was ready, so the
        // check repeats for as long as the scheduler runs it.
        GameController._instance.mLogicScheduler.Schedule(LoopCheckAds, 2f, "LoopCheckAdsMain");
    }

    private void Update()
    {
        // Rewritten every frame, so collected cash needs no event to appear.
        _collectText.text = GameDataUtils.getUnitOnePointString(GameDataUtils._collectMoney);
        for (int i = 0; i < _buffViews.Length; i++)
        {
            BaseBuff buff = GameDataUtils._AllBuffsList[i];
            // A missing boost or a duration of 0 or below hides its row. A multiple of 2 shows as
            // "x2".
            bool active = buff != null && buff.duration > 0;
            _buffViews[i].gameObject.SetActive(active);
            if (active)
            {
                _buffViews[i]._buffItemMainText.text = "x" + buff.multiple;
                _buffViews[i]._buffItemTimeText.text = MapRoot.FormatTime(buff.duration);
            }
        }
    }

    private void UpdateMoney()
    {
        _moneyText.text = GameDataUtils.getUnitOnePointString(GameDataUtils._currentMoney);
    }

    private void UpdateGems()
    {
        // The cast drops the fraction, so 12.7 gems shows as "12".
        _gemText.text = ((int)GameDataUtils._currentDiamond).ToString();
    }

    private void ShowPage(int page)
    {
        for (int i = 0; i < _pages.Length; i++)
        {
            // A page index from 0 to 4 leaves exactly one page active. Any other value hides every
            // page.
            _pages[i].SetActive(i == page);
        }
    }

    private void OnGather()
    {
        // With nothing collected, the button does nothing.
        if (GameDataUtils._collectMoney <= 0)
        {
            return;
        }
        PanelManager.instance.OpenPanel<UIGather>().OnShow(GameDataUtils._collectMoney, true);
        // Cleared after the panel has been given the amount, so a second click finds 0 and returns
        // early.
        GameDataUtils._collectMoney = 0;
    }

    private void OnAchievements()
    {
        PanelManager.instance.OpenPanel<UIAchievements>().OnShow();
    }

    private void OnDashboard()
    {
        PanelManager.instance.OpenPanel<UIDashboard>().InitNeedleState();
    }

    private void OnShowCoinAnimation(CEventObj obj)
    {
        // Any type other than coin, not only diamond, flies to the gem text as a diamond.
        if (obj.GatherTypeAnim == (int)GetAwardRewordsType.GTAT_Coin)
        {
            _gatherAnimation.PlayCoinAnimation(_moneyText.transform.position, _moneyEffects, (int)GetAwardRewordsType.GTAT_Coin);
        }
        else
        {
            _gatherAnimation.PlayCoinAnimation(_gemText.transform.position, _gemEffects, (int)GetAwardRewordsType.GTAT_Diamond);
        }
    }
}
