/*
 * Shows a random-event reward popup whose texts, sprite, button layout and analytics id come from
 * the RandomContentText passed to ShowInit, which must run before any button is clicked. Each
 * button logs an analytics event named from aplaceID, may request a rewarded ad, and applies the
 * reward either at once or inside the ad callback. It then calls ReSetRandom, which disables all
 * buttons and closes the panel half a second later. While no video ad is available,
 * loopCheckAdsShowStateLuck polls every 0.1 seconds and enables the ad button once one appears.
 */
#region Using Directives

using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using System;

using UnityEngine;
using UnityEngine.UI;

#endregion

public class UILuck : BaseView
{
    private Text Title;

    private Text sendTitle;

    private Text buttonNoText;

    private Text buttonADSText;

    private Text MoneyText;

    private Image itemImage;

    private Image buttonADSImage;

    private Button buttonNo;

    private Button buttonADS;

    private Button closeBtn;

    private Animation buttonNoAnim;

    private Animation buttonADSAnim;

    private Animation closeBtnAnim;
    //随机出来的内容，通过这个判定给玩家什么东西
    private RandomContentText _currentTex;

    /// <summary>
    /// Created once in Awake and reused for every money and coin-animation dispatch, so each
    /// dispatch sees whatever fields were last written to it.
    /// </summary>
    private CEventObj cEvent;

    //额外的奖励数据
    private BigInteger _money;

    private void Awake()
    {
        Title = transform.Find("Panel_Luck/Title").GetComponent<Text>();
        sendTitle = transform.Find("Panel_Luck/Text").GetComponent<Text>();

        buttonNoText = transform.Find("Panel_Luck/ButtonNo/Text").GetComponent<Text>();
        buttonADSText = transform.Find("Panel_Luck/Button/com/Text").GetComponent<Text>();
        buttonADSImage = transform.Find("Panel_Luck/Button/com/Image").GetComponent<Image>();

        MoneyText= transform.Find("Panel_Luck/MoneyText").GetComponent<Text>();
        itemImage = transform.Find("Panel_Luck/Image").GetComponent<Image>();

        buttonNo = transform.Find("Panel_Luck/ButtonNo").GetComponent<Button>();
        buttonADS = transform.Find("Panel_Luck/Button").GetComponent<Button>();
        closeBtn = transform.Find("Panel_Luck/Button_Close").GetComponent<Button>();

        buttonNoAnim = buttonNo.GetComponent<Animation>();
        buttonADSAnim = buttonADS.GetComponent<Animation>();
        closeBtnAnim = closeBtn.GetComponent<Animation>();
        closeBtn.onClick.AddListener(OncloseBtn);
        buttonNo.onClick.AddListener(OnbuttonNo);
        buttonADS.onClick.AddListener(OnbuttonADS);


        cEvent = new CEventObj();


    }
    public override void OnEnter()
    {
        base.OnEnter();
      
    }

    /// <summary>
    /// When an ad is available, enables and un-greys the ad button and returns without
    /// rescheduling, which ends the poll. Otherwise it checks again 0.1 seconds later under the key
    /// "loopCheckAdsShowStateLuck".
    /// </summary>
    private void loopCheckAdsShowStateLuck()
    {
        if (SDKSupervisorDemo._ins.HasVideoADS)
        {
            buttonADS.interactable = true;
            buttonADS.image.material = null;
            buttonADSImage.material = null;
            buttonADSText.material = null;
            return;
        }
        GameController._instance.mLogicScheduler.Schedule(loopCheckAdsShowStateLuck, 0.1f, "loopCheckAdsShowStateLuck");
    }

    /// <summary>
    /// ShowInit hides this button for FreeGem, 4Multi and 8Multi, so in those cases it is not
    /// visible. An ad is requested here, but its callback only logs; the base money is added
    /// straight away without waiting for it.
    /// </summary>
    private void OnbuttonNo()
    {
        SDKSupervisorDemo.GADesignEvent("RandomEvent"+ aplaceID + "_x1Click");
        buttonNoAnim.Play();
        SDKSupervisorDemo._ins.ShowADS(1, 4, () =>
        {
            SDKSupervisorDemo.GADesignEvent("RandomEvent" + aplaceID + "_x1Click_Ads", "1");
        });

        if (_currentTex.StrID.Equals("FreeMoney"))
        {
            // The same cEvent carries the amount to both events; GatherTypeAnim is written only
            // before the coin animation dispatch.
            GameDataUtils._currentMoney += _money;
            cEvent._Money= _money;
            CommonFlowEventMonitor._ins.DispatchDBEvent("UpdateTextMoney", cEvent);
            cEvent.GatherTypeAnim = (int)GetAwardRewordsType.GTAT_Coin;
            CommonFlowEventMonitor._ins.DispatchDBEvent("ShowCoinAnimation", cEvent);
        }
        ReSetRandom();
    }


    private void OnbuttonADS()
    {
        // FreeMoney (id 3) logs "_x2Click" and the others log "_Click", so FreeGem logs
        // "RandomEvent1_Click".
        if (aplaceID == 3)
        {
            SDKSupervisorDemo.GADesignEvent("RandomEvent" + aplaceID + "_x2Click");
        }
        else {
            SDKSupervisorDemo.GADesignEvent("RandomEvent" + aplaceID + "_Click");
        }
       
        buttonADSAnim.Play();

        // Each reward is applied only in its ad callback. A StrID outside these four requests no
        // ad and the panel just closes.
        switch (_currentTex.StrID) {
       
            case "FreeGem":
                SDKSupervisorDemo._ins.ShowADS(2, 8,
                    () =>
                    {
                        GameDataUtils._currentDiamond += (int)GameDataUtils._randomContent.GemCount;
                        CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);
                        SDKSupervisorDemo.GADesignEvent("RandomEvent" + aplaceID + "_Ads", "2");
                    });
                break;
            case "4Multi":
                SDKSupervisorDemo._ins.ShowADS(2, 8,
                 () =>
                 {
                     GameController._instance._mapRoot.AddDefineBuff("4Multi");
                     SDKSupervisorDemo.GADesignEvent("RandomEvent" + aplaceID + "_Ads", "2");
                 });
                break;
            case "8Multi":
                SDKSupervisorDemo._ins.ShowADS(2, 8,
                 () =>
                 {
                     GameController._instance._mapRoot.AddDefineBuff("8Multi");
                     SDKSupervisorDemo.GADesignEvent("RandomEvent" + aplaceID + "_Ads", "2");
                 });
                break;
            case "FreeMoney":
                SDKSupervisorDemo._ins.ShowADS(2, 8,
                 () =>
                 {                     
                     // _money is multiplied in place: with a base of 500 and a FreeMoneyMulti of
                     // 2, 1000 is added and _money stays 1000.
                     _money *= (int)GameDataUtils._randomContent.FreeMoneyMulti;
                     GameDataUtils._currentMoney += _money;
                     cEvent._Money = _money;
                     CommonFlowEventMonitor._ins.DispatchDBEvent("UpdateTextMoney", cEvent);
                    
                     SDKSupervisorDemo.GADesignEvent("RandomEvent" + aplaceID + "_x2Click_Ads", "2");

                     cEvent.GatherTypeAnim = (int)GetAwardRewordsType.GTAT_Coin;
                     CommonFlowEventMonitor._ins.DispatchDBEvent("ShowCoinAnimation", cEvent);
               
                 });
                break;
        }

       
        
        // Called right after ShowADS returns rather than from its callback, so the close is
        // scheduled regardless of when the reward callback runs.
        ReSetRandom();
    }


    private void OncloseBtn()
    {
        closeBtnAnim.Play();
        ReSetRandom();
        SDKSupervisorDemo.GADesignEvent("RandomEvent" + aplaceID + "_Close");

    }
    /// <summary>
    /// Disables all three buttons first so no second click can land during the 0.5-second wait, and
    /// stops any pending ad poll so it cannot re-enable the ad button before the close.
    /// </summary>
    private void ReSetRandom()
    {
        buttonNo.interactable = false;
        buttonADS.interactable = false;
        closeBtn.interactable = false;
        GameController._instance.mLogicScheduler.UnSchedule("loopCheckAdsShowStateLuck");

        GameController._instance.mLogicScheduler.Schedule(()=> {
        
            PanelManager.instance.CloseCurrentPanel();
        
        }, 0.5f, string.Empty);
    }

    /// <summary>
    /// Set by ShowInit to 1 for FreeGem, 2 for 4Multi, 4 for 8Multi and 3 for FreeMoney. For any
    /// other StrID it keeps its previous value, which is 0 before the first call, and it is built
    /// into every analytics event name.
    /// </summary>
    int aplaceID;

    /// <summary>
    /// First calls RandomComeAgain on the map root. It then overwrites all texts, resets itemImage
    /// to white, and re-enables the No and close buttons that ReSetRandom disabled on the previous
    /// showing.
    /// </summary>
    public void ShowInit(RandomContentText tex)
    {
        GameController._instance._mapRoot.RandomComeAgain();

        _currentTex = tex;

        Title.text = tex.Lebel;
        sendTitle.text = tex.LebelText;
        buttonNoText.text = tex.Button1;
        buttonADSText.text = tex.Button2;
        MoneyText.text = string.Empty;

        itemImage.color = UnityEngine.Color.white;
        buttonNo.interactable = true;
        closeBtn.interactable = true;
        ImageGrey.OnImageGrey(buttonNo.image);

        if (SDKSupervisorDemo._ins.HasVideoADS)
        {

            buttonADS.interactable = true;
            buttonADS.image.material = null;
            buttonADSImage.material = null;
            buttonADSText.material = null;

        }
        else
        {

            // Without an ad the button is greyed and disabled, any poll still pending under the
            // key is cancelled, and a fresh poll starts; the direct call checks immediately and
            // reschedules itself.
            ImageGrey.OnImageGrey(buttonADS.image);
            ImageGrey.OnImageGrey(buttonADSImage);
            ImageGrey.OnTextGrey(buttonADSText);
            
            buttonADS.interactable = false;

            GameController._instance.mLogicScheduler.UnSchedule("loopCheckAdsShowStateLuck");
            loopCheckAdsShowStateLuck();
        }
        string texturePackPath = EnumUtils.GetTexturePackPath(TexturePackPath.UIMain);
        switch (tex.StrID)
        {
            case "FreeGem":
                aplaceID = 1;
                HideNoButton();
                itemImage.sprite = PPTextureManage.getInstance().LoadAtlasSprite(texturePackPath, "gem");
                break;
            case "4Multi":
                aplaceID = 2;
                HideNoButton();
                itemImage.sprite = PPTextureManage.getInstance().LoadAtlasSprite(texturePackPath, "ICON_Multi_2");
                break;
            case "8Multi":
                aplaceID = 4;
                HideNoButton();
                itemImage.sprite = PPTextureManage.getInstance().LoadAtlasSprite(texturePackPath, "ICON_Multi_4");
                break;
            case "FreeMoney":
                aplaceID = 3;
                showNoButton();
                itemImage.sprite = null;
                itemImage.color = UnityEngine.Color.clear;
                // The base reward is caculateUnLuckType() times FreeMoneyTime. For example, 100
                // times 5 gives 500, which is shown here and added as-is by the No button, or
                // multiplied by FreeMoneyMulti on the ad path.
                _money = GameController._instance.caculateUnLuckType() * (int)GameDataUtils._randomContent.FreeMoneyTime;
                MoneyText.text = GameDataUtils.getUnitOnePointString(_money, 1);
                break;

        }

        SDKSupervisorDemo.GADesignEvent("RandomEvent" + aplaceID + "_WindowsAppear");
    }

    private void HideNoButton()
    {
        
        buttonNo.gameObject.SetActive(false);
        buttonADS.gameObject.SetActive(true);
        // With only the ad button visible it sits at y 300; showNoButton moves it to y 210 when
        // the No button is shown as well.
        buttonADS.GetComponent<RectTransform>().anchoredPosition = Vector2.up * 300;
    }
    private void showNoButton()
    {

        buttonNo.gameObject.SetActive(true);
        buttonADS.gameObject.SetActive(true);
        buttonADS.GetComponent<RectTransform>().anchoredPosition =Vector2.up * 210;
    }
}
