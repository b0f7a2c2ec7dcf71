/*
 * Shows an upgrade choice for one car level: the current and upgraded earnings with the car's
 * sprite, plus an ad button and a diamond button that both upgrade it. ShowLevelUpgradePanel must
 * run first, because it fills the panel and stores the index and amounts that the click handlers
 * later pass to the map root's upgrade call. CheckVedioState keeps the ad button in step with ad
 * availability by rescheduling itself every second under the key "CheckVedioState".
 * HideLevelUpgradePanel cancels that key before closing the panel.
 */
#region Using Directives

using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using System;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class UILevelUpgrade : BaseView
{
    private Button ADSButton;

    private Button diamondButton;

    private Button closeButton;

    //物品等级文本
    private Text commonLevelText;

    private Text strongerLevelText;

    private Text strongthLevelText;

    //物品图片
    private Image commonLevelImage;

    private Image strongerLevelImage;

    private Image strongthLevelImage;

    private GameObject Panel_Select;

    //灰色图片
    private Image greyADSBtnImage;

    private Image greyVedioImage;

    private Image greyDiamondBtnImage;

    private Image greyDiamondImage;

    //灰色文本
    private Text greyFreeText;
    private Text greyDiamondText;

    //下一级的金额和升级价格
    private BigInteger _nextLevelMoney = 0;
    /// <summary>
    /// Holds the UpgradedMoney argument of ShowLevelUpgradePanel, the same amount shown on the
    /// stronger-level text.
    /// </summary>
    private BigInteger _nextLevelPrice = 0;
    private int _UpgradedIndex;

    /// <summary>
    /// Looks up each child once by its fixed path and wires the three buttons. The grey-state
    /// images and texts are each button's own Image plus its "com/Image" and "com/Text" children,
    /// so greying covers the whole button.
    /// </summary>
    private void Awake()
    {
     
        ADSButton = transform.Find("Panel_Select/ADSButton").GetComponent<Button>();
        diamondButton = transform.Find("Panel_Select/DiamondButton").GetComponent<Button>();
        closeButton = transform.Find("Panel_Select/CloseButton").GetComponent<Button>();
        commonLevelImage = transform.Find("Panel_Select/CommonImage").GetComponent<Image>();
        strongerLevelImage = transform.Find("Panel_Select/StrongerImage").GetComponent<Image>();
        commonLevelText = commonLevelImage.transform.Find("Text").GetComponent<Text>();
        strongerLevelText = strongerLevelImage.transform.Find("Text").GetComponent<Text>();
        // StrongerLevelUp sits outside Panel_Select, so it can stay visible while the selection
        // panel is hidden during the delayed close.
        strongthLevelImage= transform.Find("StrongerLevelUp").GetComponent<Image>();
        strongthLevelText = strongthLevelImage.transform.Find("Text").GetComponent<Text>();
        Panel_Select = transform.Find("Panel_Select").gameObject;

        greyADSBtnImage=ADSButton.GetComponent<Image>();
        greyVedioImage = greyADSBtnImage.transform.Find("com/Image").GetComponent<Image>();
        greyFreeText = greyADSBtnImage.transform.Find("com/Text").GetComponent<Text>();

        greyDiamondBtnImage = diamondButton.GetComponent<Image>();
        greyDiamondImage = greyDiamondBtnImage.transform.Find("com/Image").GetComponent<Image>(); 
        greyDiamondText = greyDiamondBtnImage.transform.Find("com/Text").GetComponent<Text>();

        ADSButton.onClick.AddListener(OnADSButtonClick);
        diamondButton.onClick.AddListener(OnDiamondButtonClick);
        closeButton.onClick.AddListener(OnCloseButtonClick);

    }
   /// <summary>
   /// Starts the ad-state poll and fills the visuals, then stores the index and the two amounts
   /// that both upgrade handlers read later.
   /// </summary>
   public void ShowLevelUpgradePanel(int Index,BigInteger currentMoney,BigInteger UpgradedMoney,BigInteger nextLevelMoney)
    {
   
        CheckVedioState();
        InitLevelUpSelectPanel(Index,currentMoney,UpgradedMoney);
        _nextLevelMoney = nextLevelMoney;
        _nextLevelPrice = UpgradedMoney;
        _UpgradedIndex = Index;

    }

    /// <summary>
    /// A nonzero timer shows the StrongerLevelUp result image alone for that many seconds. It then
    /// restores both objects before closing, so the panel next opens in its selection state, and
    /// the ad poll keeps running until the delay ends. A zero timer stops the poll and closes at
    /// once.
    /// </summary>
    private void HideLevelUpgradePanel(float timer)
    {
        if (timer != 0)
        {
            strongthLevelImage.gameObject.SetActive(true);
            Panel_Select.SetActive(false);
            GameController._instance.mLogicScheduler.Schedule(()=> {
            strongthLevelImage.gameObject.SetActive(false);
            Panel_Select.SetActive(true);
            GameController._instance.mLogicScheduler.UnSchedule("CheckVedioState");
            PanelManager.instance.CloseCurrentPanel(); }, timer, string.Empty); }
        else
        {
            GameController._instance.mLogicScheduler.UnSchedule("CheckVedioState");
            PanelManager.instance.CloseCurrentPanel();

        }
    }
    private void InitLevelUpSelectPanel(int Index, BigInteger currentMoney, BigInteger UpgradedMoney)
    {
        // The diamond button is usable only with at least 10 diamonds: 10 enables it and clears
        // the grey materials, while 9 disables and greys it.
        if (GameDataUtils._currentDiamond >= 10)
        {
            diamondButton.interactable = true;
            greyDiamondBtnImage.material = null;
            greyDiamondImage.material = null;
            greyDiamondText.material = null;
        }
        else
        {
            diamondButton.interactable = false;
            ImageGrey.OnImageGrey(greyDiamondBtnImage);
            ImageGrey.OnImageGrey(greyDiamondImage);
            ImageGrey.OnTextGrey(greyDiamondText);
        }

        string texturePackPath = EnumUtils.GetTexturePackPath(TexturePackPath.WorldCarTexGroup);

        // The sprite name is one-based, so Index 0 loads "Car1"; the same sprite goes on all three
        // images.
        Sprite carSprite = PPTextureManage.getInstance().LoadAtlasSprite(texturePackPath, "Car" + (Index + 1));

        commonLevelImage.sprite = carSprite;

        strongerLevelImage.sprite = carSprite;
        strongthLevelImage.sprite = carSprite;

        
        commonLevelText.text = "$"+ GameDataUtils.getUnitSpaceString(currentMoney,2);

        strongerLevelText.text = "$"+GameDataUtils.getUnitSpaceString(UpgradedMoney, 2);
        strongthLevelText.text= strongerLevelText.text;

    }

    #region 按钮事件
    private void OnADSButtonClick()
    {
        SDKSupervisorDemo._ins.ShowADS(2, 10, () =>
        {
            // The upgrade runs only inside the ad callback, with 0 as the last argument, and the
            // result image is then shown for 1.5 seconds.
            GameController._instance._mapRoot.FreetoUpgradeBall10Time(_UpgradedIndex, _nextLevelPrice, _nextLevelMoney,0);

            HideLevelUpgradePanel(1.5f);
        });
    }
    private void OnDiamondButtonClick()
    {
      
        // Unlike the ad path, the upgrade runs at once on click, with 1 as the last argument.
        GameController._instance._mapRoot.FreetoUpgradeBall10Time(_UpgradedIndex, _nextLevelPrice, _nextLevelMoney,1);
        HideLevelUpgradePanel(1.5f);

    }
    private void OnCloseButtonClick()
    {
        HideLevelUpgradePanel(0);
    }
    #endregion

    #region 视频广告按钮状态的更新

    /// <summary>
    /// Greys or un-greys the button only when availability changes, guarded by the interactable
    /// flag, but rewrites the label on every tick. It then schedules itself again one second later,
    /// so the loop runs until HideLevelUpgradePanel unschedules "CheckVedioState".
    /// </summary>
    private void CheckVedioState()
    {
        if (SDKSupervisorDemo._ins.HasVideoADS)
        {
            if (!ADSButton.interactable)
            {
                ADSButton.interactable = true;
                greyADSBtnImage.material = null;
                greyVedioImage.material = null;
                greyFreeText.material = null;

            }
            greyFreeText.text = "FREE";
        }
        else
        {
            if (ADSButton.interactable)
            {
                ADSButton.interactable = false;
                ImageGrey.OnImageGrey(greyADSBtnImage);
                ImageGrey.OnImageGrey(greyVedioImage);
                ImageGrey.OnTextGrey(greyFreeText);
            }

            greyFreeText.text = "Loading";
        }
        GameController._instance.mLogicScheduler.Schedule(CheckVedioState, 1.0f, "CheckVedioState");
    }

    #endregion
}
