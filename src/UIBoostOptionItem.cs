/*
 * Boost list entry built on UIOptionItem. UpdateContent splits entries into ad-paid ones
 * (FastCash2H, CashX2), which show an ad icon, and gem-paid ones, which show a gem icon; Update
 * refreshes the countdown texts every frame. OnBtnClick computes a base amount with
 * GameController.caculateUnLuckType. It then either shows an ad and grants the reward in the ad's
 * callback, or checks and deducts gems and grants the reward at once, opening the shop when gems
 * are short. The inherited press-and-hold repeat is switched off by an empty UpgradesEvent and a
 * press handler that only swaps the sprite.
 */
using BreakInfinity;
using CommonWorkFlow;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBoostOptionItem : UIOptionItem
{
    private Sprite tipads;
    private Sprite tipgen;
    private static Dictionary<string, int> mDefineDurationTime;

    private static Callback CashX2CallBack;

    /// <summary>
    /// base.Awake must run first: it sets pPTextureManage and texStrPath, which the two loads below
    /// use.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        tipads = pPTextureManage.LoadAtlasSprite(texStrPath, "ICON_ADS");
        tipgen = pPTextureManage.LoadAtlasSprite(texStrPath, "gem");
    }

    /// <summary>
    /// Replaces the base version entirely, so its lock, upgrade and isNeedGery handling does not
    /// apply to boost entries.
    /// </summary>
    public override void UpdateContent(OptionData item)
    {
        _CurrentItem = item;
        _lebel.text = item._mlebel;
        _LebelBtnText.text = item._mButtonText;
        _LebelScend.text = item._mScnedLabel;
        _icon.sprite = item._msprite;
        _icon.SetNativeSize();
        // Icons are drawn at 80% of their native size.
        _icon.rectTransform.sizeDelta = new Vector2(_icon.rectTransform.sizeDelta.x * 0.8f, _icon.rectTransform.sizeDelta.y * 0.8f);

        if (item._mStrID.Equals("FastCash2H") || item._mStrID.Equals("CashX2"))
        {
            _TipsImage.rectTransform.anchoredPosition = Vector2.zero;
            _TipsImage.sprite = tipads;
            _TipsImage.gameObject.SetActive(true);
            ImageBtn.material = null;
            _btn.interactable = true;
            // Ad entries show only the centred ad icon, with no button text.
            _LebelBtnText.text = string.Empty;
            // While the cooldown is above zero, FastCash2H is disabled and its label shows the
            // map's countdown text, which Update keeps current. CashX2 is never held back by this
            // cooldown, only by whether an ad is ready.
            if (GameDataUtils.FastCashCD > 0 && item._mStrID.Equals("FastCash2H"))
            {
                _btn.interactable = false;
                ImageGrey.OnImageGrey(ImageBtn);
                ImageGrey.OnTextGrey(_LebelBtnText);
                _TipsImage.gameObject.SetActive(false);
                _LebelBtnText.text = GameController._instance._mapRoot.timeText;
            }
            else
            {
                if (SDKSupervisorDemo._ins.HasVideoADS)
                {
                    ImageBtn.material = null;
                    _LebelBtnText.material = null;
                    _btn.interactable = true;
                }
                else
                {
                    ImageGrey.OnImageGrey(ImageBtn);
                    _btn.interactable = false;
                }
            }

        }
        else
        {
            // Gem entries shift the gem icon 55 units left of the position that ad entries use.
            _TipsImage.rectTransform.anchoredPosition = Vector2.left * 55f;
            _TipsImage.sprite = tipgen;
            _LebelBtnText.material = null;
            _TipsImage.gameObject.SetActive(true);
            ImageBtn.material = null;
            _btn.interactable = true;
        }
    }

    /// <summary>
    /// Runs every frame and reads _CurrentItem, so it relies on UpdateContent having been called
    /// first.
    /// </summary>
    private void Update()
    {
        if (GameDataUtils.FastCashCD > 0 && _CurrentItem._mStrID.Equals("FastCash2H"))
        {
            _LebelBtnText.text = GameController._instance._mapRoot.timeText;
        }

        // The buff at index 2 of _AllBuffsList drives the CashX2 countdown in the second label
        // while its duration is above zero.
        if (GameDataUtils._AllBuffsList[2].duration > 0 && _CurrentItem._mStrID.Equals("CashX2"))
        {
            _LebelScend.text = GameController._instance._mapRoot.timeTextBuffADS;
        }
    }

    protected override void ItemAddEventTrigger()
    {
        base.ItemAddEventTrigger();
    }

    /// <summary>
    /// Does not call the base, so a press only shows the pressed sprite: no animation, no immediate
    /// UpgradesEvent and no hold timer.
    /// </summary>
    protected override void OnItemPointDown(BaseEventData data)
    {
        if (!_btn.interactable)
            return;
        ImageBtn.sprite = buttonClick;
    }

    /// <summary>
    /// The base restores the normal sprite and cancels any scheduled TimeCounter and OnHoldPoint
    /// callbacks.
    /// </summary>
    protected override void OnItemPointUp(BaseEventData data)
    {
        base.OnItemPointUp(data);
    }

    /// <summary>
    /// Only restores the sprite; this class's press handler schedules nothing, so there is nothing
    /// to cancel.
    /// </summary>
    protected override void OnItemPointExit(BaseEventData data)
    {
        ImageBtn.sprite = buttonNormal;
    }

    public override void OnBtnClick()
    {
        base.OnBtnClick();
        // Computed once per click and captured by the ad callbacks, so it is scaled only if the ad
        // completes. Each case multiplies it by its own factor before passing it to OpenUIGather.
        BigInteger bigMoney = GameController._instance.caculateUnLuckType();
        switch (_CurrentItem._mStrID)
        {
            case "FastCash2H":
                SDKSupervisorDemo.GADesignEvent("FashCash2h_Click");
                SDKSupervisorDemo._ins.ShowADS(2, 9, () =>
                {
                    // The same 7200 becomes FastCashCD, which keeps this entry disabled and
                    // counting down until it reaches zero; the list refresh below applies that
                    // state at once.
                    bigMoney *= 7200;
                    GameController._instance.OpenUIGather(bigMoney);
                    GameDataUtils.FastCashCD = 7200;
                    GameController._instance._mapRoot.LoopFastCashCD();
                    CommonFlowEventMonitor._ins.DispatchDBEvent("UpdataBootScrollItem", null);
                    SDKSupervisorDemo.GADesignEvent("FashCash2h_Ads", "2");
                });
                break;
            case "FastCash24H"://需要扣 50钻
                SDKSupervisorDemo.GADesignEvent("FastCash_24h_Click");
                // A balance of 40 gives -10, so the shop opens and nothing is charged; exactly 50
                // is enough and leaves 0. The early return also skips the UpGentext dispatch at
                // the end.
                if ((GameDataUtils._currentDiamond - 50) < 0)
                {
                    //钻石不足 提示购买钻石 跳转商城界面
                    CommonFlowEventMonitor._ins.DispatchDBEvent("OpenShopPlane", null);
                    return;
                }
                SDKSupervisorDemo.GADesignEvent("FastCash_24h_Success");
                GameDataUtils._currentDiamond -= 50;
                bigMoney *= 86400;
                GameController._instance.OpenUIGather(bigMoney);
                break;
            case "FastCash3D"://需要扣 125钻
                SDKSupervisorDemo.GADesignEvent("FastCash_3day_Click");
                if ((GameDataUtils._currentDiamond - 125) < 0)
                {
                    //钻石不足 提示购买钻石 跳转商城界面
                    CommonFlowEventMonitor._ins.DispatchDBEvent("OpenShopPlane", null);
                    return;
                }
                SDKSupervisorDemo.GADesignEvent("FastCash_3day_Success");
                GameDataUtils._currentDiamond -= 125;
                bigMoney *= 259200;
                GameController._instance.OpenUIGather(bigMoney);
                break;
            case "FastCash7D"://需要扣 200钻
                SDKSupervisorDemo.GADesignEvent("FastCash_7day_Click");
                if ((GameDataUtils._currentDiamond - 200) < 0)
                {
                    //钻石不足 提示购买钻石 跳转商城界面
                    CommonFlowEventMonitor._ins.DispatchDBEvent("OpenShopPlane", null);
                    return;
                }
                SDKSupervisorDemo.GADesignEvent("FastCash_7day_Success");
                GameDataUtils._currentDiamond -= 200;
                bigMoney *= 604800;
                GameController._instance.OpenUIGather(bigMoney);
                break;

            case "CashX2":
                SDKSupervisorDemo.GADesignEvent("x2Cash_Click");
                SDKSupervisorDemo._ins.ShowADS(2, 10, () =>
                {
                    // The buff is granted only in the ad callback; the click itself changes
                    // nothing if the ad does not complete.
                    GameController._instance._mapRoot.AddDefineBuff("CashX2");
                    CommonFlowEventMonitor._ins.DispatchDBEvent("UpdataBootScrollItem", null);
                    SDKSupervisorDemo.GADesignEvent("x2Cash_Ads", "2");
                });
                break;

            case "CashX4"://需要扣 450钻
                SDKSupervisorDemo.GADesignEvent("x4Cash_Click");
                if ((GameDataUtils._currentDiamond - 450) < 0)
                {
                    //钻石不足 提示购买钻石 跳转商城界面
                    CommonFlowEventMonitor._ins.DispatchDBEvent("OpenShopPlane", null);
                    return;
                }
                SDKSupervisorDemo.GADesignEvent("x4Cash_Success");
                GameDataUtils._currentDiamond -= 450;
                // Gems are deducted before the buff is added; CashX8 and CashX16 follow the same
                // check-then-deduct pattern with their own prices.
                GameController._instance._mapRoot.AddDefineBuff("CashX4");
                break;
            case "CashX8"://需要扣 825钻
                SDKSupervisorDemo.GADesignEvent("x8Cash_Click");
                if ((GameDataUtils._currentDiamond - 825) < 0)
                {
                    //钻石不足 提示购买钻石 跳转商城界面
                    CommonFlowEventMonitor._ins.DispatchDBEvent("OpenShopPlane", null);
                    return;
                }
                SDKSupervisorDemo.GADesignEvent("x8Cash_Success");
                GameDataUtils._currentDiamond -= 825;
                GameController._instance._mapRoot.AddDefineBuff("CashX8");
                break;
            case "CashX16"://需要扣 1450钻
                SDKSupervisorDemo.GADesignEvent("x16Cash_Click");
                if ((GameDataUtils._currentDiamond - 1450) < 0)
                {
                    //钻石不足 提示购买钻石 跳转商城界面
                    CommonFlowEventMonitor._ins.DispatchDBEvent("OpenShopPlane", null);
                    return;
                }
                SDKSupervisorDemo.GADesignEvent("x16Cash_Success");
                GameDataUtils._currentDiamond -= 1450;
                GameController._instance._mapRoot.AddDefineBuff("CashX16");
                break;
        }
        // Refreshes the gem display after every case that did not return early, including the ad
        // cases, whose rewards arrive through their callbacks.
        CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);


    }

    /// <summary>
    /// Left empty so the inherited hold-repeat path never calls BuyOrUpgrateItemBall for a boost.
    /// </summary>
    protected override void UpgradesEvent()
    {

    }
}
