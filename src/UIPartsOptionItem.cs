/*
 * Upgrade list entry for parts. It reuses the base press-and-hold purchase loop but routes each
 * purchase to BuyOrUpgrateItemParts, and it labels the item with its data and unit, switching the
 * button text to MAX once the part is maxed.
 */
using BreakInfinity;
using CommonWorkFlow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPartsOptionItem : UIOptionItem
{
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Replaces the base version; unlike the base, the icon keeps its native size without the 0.8
    /// scaling.
    /// </summary>
    public override void UpdateContent(OptionData item)
    {
        _CurrentItem = item;
        _LebelScend.text = item._mlebelData + item._munitStr;
        // A maxed part shows MAX on the button, and the inherited hold loop stops repeating once
        // isMAX is set.
        if (item.isMAX)
        {
            _LebelBtnText.text = "MAX";
        }
        else
        {
            _LebelBtnText.text = GameDataUtils.getUnitOnePointString(item._mlebelBtntext);
        }
        _lebel.text = item._mlebel;
        indexID = item._indexID;
        _icon.sprite = item._msprite;
        _icon.SetNativeSize();

        if (item.IsUpgrades)
        {
            _btn.interactable = true;
            _TipsImage.sprite = lvup;
        }
        else if (item.isLock)
        {
            _btn.interactable = false;
            _TipsImage.sprite = iconLock;
        }
        else
        {
            _btn.interactable = true;
            _TipsImage.sprite = iconUnlock;
        }

        if (item.isNeedGery)
        {
            _btn.interactable = false;
            ImageGrey.OnTextGrey(_LebelBtnText);
            ImageBtn.sprite = buttonNormal;
            ImageGrey.OnImageGrey(ImageBtn);
            ImageGrey.OnImageGrey(_TipsImage);
        }
        else
        {
            _btn.interactable = true;

            // Each current material is handed to ImageGrey.SetMaterial before the reference on the
            // widget is cleared.
            ImageGrey.SetMaterial(_LebelBtnText.material);
            ImageGrey.SetMaterial(ImageBtn.material);
            ImageGrey.SetMaterial(_TipsImage.material);
            _LebelBtnText.material = null;
            ImageBtn.material = null;
            _TipsImage.material = null;
        }
    }

    protected override void ItemAddEventTrigger()
    {
        base.ItemAddEventTrigger();
    }
    public override void OnBtnClick()
    {
        base.OnBtnClick();
    }

    protected override void UpgradesEvent()
    {
        GameController._instance._mapRoot.BuyOrUpgrateItemParts(indexID);
    }
}
