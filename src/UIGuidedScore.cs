/*
 * Runs a rating prompt: the player taps one of five stars, and the rating chooses which follow-up
 * panel appears. Awake finds the five star triggers and their fill images and wires the buttons,
 * and Start attaches a PointerUp handler to each star. OnShow resets the stars, the panels and the
 * "shouzhi" marker each time the prompt opens. A five-star tap locks the stars and offers a store
 * link with a diamond reward, while fewer stars offer a suggestion form. Every exit goes through
 * RestSetOnly, which closes the panel and clears GameDataUtils.isShowGuidedScore after 0.5.
 */
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIGuidedScore : BaseView
{
    private Button _btnClose;
    private Button _btn4lessNext;
    private Button _btn4lessSuggest;
    private Button _btn4moreNext;
    private Button _btn4moreGoogle;
    private Button _btnSend;

    private Animation _btnCloseAnim;
    private Animation _btn4lessNextAnim;
    private Animation _btn4lessSuggestAnim;
    private Animation _btn4moreNextAnim;
    private Animation _btn4moreGoogleAnim;
    private Animation _btnSendAnim;

    private Transform _star4less;
    private Transform _star4More;
    private Transform _panelSend;
    private RectTransform shouzhi;
    private RectTransform sendtext;
    /// <summary>
    /// Star touch targets, with index 0 to 4 for one to five stars. Their Image raycastTarget is
    /// turned off to lock a five-star rating.
    /// </summary>
    private List<EventTrigger> _trigglers = new List<EventTrigger>();
    /// <summary>
    /// Filled star images, shown up to and including the tapped index.
    /// </summary>
    private List<Image> starsImages = new List<Image>();

    private void Awake()
    {
        _star4less = transform.Find("Panel_Scores/Star4lest");
        _star4More = transform.Find("Panel_Scores/Star4More");
        _panelSend = transform.Find("Panel_Send");
        shouzhi = transform.Find("shouzhi").GetComponent<RectTransform>();
        sendtext = transform.Find("Panel_Scores/Text").GetComponent<RectTransform>();
        // Requires children named "stars (0)" to "stars (4)", each with a starB trigger and a
        // starF image.
        for (int i = 0; i < 5; i++)
        {
            _trigglers.Add(transform.Find("Panel_Scores/StarsList/stars (" + i + ")/starB").GetComponent<EventTrigger>());
            starsImages.Add(transform.Find("Panel_Scores/StarsList/stars (" + i + ")/starF").GetComponent<Image>());
        }
        _btnClose   = transform.Find("BG/Button_Close").GetComponent<Button>();
        _btn4lessNext = _star4less.transform.Find("Button_nexttime").GetComponent<Button>();
        _btn4lessSuggest = _star4less.transform.Find("Button_Suggest").GetComponent<Button>();
        _btn4moreNext   = _star4More.transform.Find("Button_nexttime").GetComponent<Button>();
        _btn4moreGoogle = _star4More.transform.Find("Button_Suggest").GetComponent<Button>();
        _btnSend = _panelSend.transform.Find("Button_Send").GetComponent<Button>();

        _btnCloseAnim = _btnClose.GetComponent<Animation>();
        _btn4lessNextAnim = _btn4lessNext.GetComponent<Animation>();
        _btn4lessSuggestAnim = _btn4lessSuggest.GetComponent<Animation>();
        _btn4moreNextAnim = _btn4moreNext.GetComponent<Animation>();
        _btn4moreGoogleAnim = _btn4moreGoogle.GetComponent<Animation>();
        _btnSendAnim = _btnSend.GetComponent<Animation>();

        _btnClose.onClick.AddListener(closePlane);
        _btn4moreGoogle.onClick.AddListener(moreGoogle);
        _btn4lessSuggest.onClick.AddListener(lessSuggest);
        _btn4moreNext.onClick.AddListener(closeNextPlane);
        // Both "next time" buttons share one handler, which picks the animation from the visible
        // panel.
        _btn4lessNext.onClick.AddListener(closeNextPlane);
        _btnSend.onClick.AddListener(OnSend);
    }

    /// <summary>
    /// Sending the suggestion marks the prompt as done, with no reward and no analytics event.
    /// </summary>
    private void OnSend()
    {
        _btnSendAnim.Play();
        GameDataUtils.isHasGuidedScore = true;
        RestSetOnly();
    }
    /// <summary>
    /// Swaps the low-rating panel for the send panel and hides the marker. Nothing is recorded
    /// until Send is pressed.
    /// </summary>
    private void lessSuggest()
    {
        _btn4lessSuggestAnim.Play();
        _star4less.gameObject.SetActive(false);
        _star4More.gameObject.SetActive(false);
        _panelSend.gameObject.SetActive(true);
        shouzhi.gameObject.SetActive(false);
    }
    /// <summary>
    /// Opens the store listing, adds 20 diamonds and asks listeners to refresh through "UpGentext".
    /// The flag set here marks the prompt as done.
    /// </summary>
    void moreGoogle()
    {
        _btn4moreGoogleAnim.Play();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.carsmasher");
        GameDataUtils._currentDiamond += 20;
        CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext",null);
        GameDataUtils.isHasGuidedScore = true;
        RestSetOnly();
        SDKSupervisorDemo.GADesignEvent("Judge_Click","2");
    }
    /// <summary>
    /// Closing counts a dismissal in isGuidedScoreClose but leaves isHasGuidedScore unset.
    /// </summary>
    void closePlane()
    {
        _btnCloseAnim.Play();
        RestSetOnly();
        GameDataUtils.isGuidedScoreClose++;
        SDKSupervisorDemo.GADesignEvent("Judge_Click", "0");
    }
    /// <summary>
    /// Same outcome as closePlane, with a different analytics value.
    /// </summary>
    void closeNextPlane()
    {
        (_star4less.gameObject.activeSelf ? _btn4lessNextAnim : _btn4moreNextAnim).Play();
        RestSetOnly();
        GameDataUtils.isGuidedScoreClose++;
        SDKSupervisorDemo.GADesignEvent("Judge_Click", "1");
    }
    /// <summary>
    /// isShowGuidedScore stays true for 0.5 after the panel closes before it is cleared.
    /// </summary>
    private void RestSetOnly()
    {
        PanelManager.instance.CloseCurrentPanel();
        GameController._instance.mLogicScheduler.Schedule(()=> {
            GameDataUtils.isShowGuidedScore = false;
        }, 0.5f);
    }
    /// <summary>
    /// Resets the state left by an earlier showing, including triggers locked by a five-star tap.
    /// isShowGuidedScore stays set for as long as the prompt is up.
    /// </summary>
    public void OnShow()
    {
        SDKSupervisorDemo.GADesignEvent("Judge_Appear");
        GameDataUtils.isShowGuidedScore = true;
        foreach (var item in starsImages)
        {
            item.gameObject.SetActive(false);
        }
        foreach (var item in _trigglers)
        {
            item.GetComponent<Image>().raycastTarget = true;
        }
        _star4less.gameObject.SetActive(false);
        _star4More.gameObject.SetActive(false);
        _panelSend.gameObject.SetActive(false);
        sendtext.gameObject.SetActive(true);
        // The marker returns to a fixed start position; showStars moves it to a second fixed
        // position.
        shouzhi.anchoredPosition = new Vector2(252,34);
        shouzhi.gameObject.SetActive(true);
    }
    /// <summary>
    /// Handlers are added one by one with constant indexes, so each star reports its own position.
    /// </summary>
    private void Start()
    {
        GameController._instance.AddEventTrigger(_trigglers[0], EventTriggerType.PointerUp, (data) =>
        {
            showStars(0);
        });
        GameController._instance.AddEventTrigger(_trigglers[1], EventTriggerType.PointerUp, (data) =>
        {
            showStars(1);
        });
        GameController._instance.AddEventTrigger(_trigglers[2], EventTriggerType.PointerUp, (data) =>
        {
            showStars(2);
        });
        GameController._instance.AddEventTrigger(_trigglers[3], EventTriggerType.PointerUp, (data) =>
        {
            showStars(3);
        });
        GameController._instance.AddEventTrigger(_trigglers[4], EventTriggerType.PointerUp, (data) =>
        {
            showStars(4);
        });

    }
    /// <summary>
    /// Fills stars 0 through index and hides the rest. Index 2 shows three filled stars and the
    /// low-rating panel, while index 4 shows all five and the high-rating panel.
    /// </summary>
    void showStars(int index)
    {
        for (int i = 0; i < starsImages.Count; i++)
        {
            if (i <= index)
            {
                starsImages[i].gameObject.SetActive(true);
            }
            else
            {
                starsImages[i].gameObject.SetActive(false);
            }
        }
        sendtext.gameObject.SetActive(false);
        shouzhi.anchoredPosition = new Vector2(174, -171);
        // Only a five-star rating locks the stars. Below that the player can keep tapping, and the
        // panels update each time.
        if (index.Equals(4))
        {
            foreach (var item in _trigglers)
            {
                item.GetComponent<Image>().raycastTarget = false;
            }
            _star4More.gameObject.SetActive(true);
            _star4less.gameObject.SetActive(false);
        }
        else
        {
            _star4More.gameObject.SetActive(false);
            _star4less.gameObject.SetActive(true);
        }
    }
}
