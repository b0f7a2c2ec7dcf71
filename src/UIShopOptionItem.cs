/*
 * Shows one row of the shop list and runs its purchase or rewarded ad. UpdateContent locks the
 * Once100G row once SpecitalBuy is set and the NOADS row once removeAds is set. It gives FreeGem a
 * tip image and a button that follows whether a video ad is ready. OnBtnClick sets isShowStop and
 * starts the store call for the row's id. Each purchase callback clears isShowStop and credits the
 * reward only for result 1. Credited gems update the gem text through UpGentext and fly from the
 * row's icon through ShowCoinAnimation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class UIShopOptionItem : UIOptionItem
{
	/// <summary>
	/// One event object is reused for every animation request, so each ShowDiamondAnimation call
	/// overwrites its fields.
	/// </summary>
	private CommonWorkFlow.CEventObj cEvent = new CommonWorkFlow.CEventObj();
	protected override void Awake()
	{
		base.Awake();
	}
	public override void UpdateContent(OptionData item)
	{
		this._CurrentItem = item;
		this._lebel.text = item._mlebel;
		this._LebelScend.text = item._mScnedLabel;
		this._icon.sprite = item._msprite;
		this._icon.SetNativeSize();
		// Native size first, then 80%: a 100x60 sprite ends at 80x48.
		this._icon.rectTransform.sizeDelta = new Vector2(this._icon.rectTransform.sizeDelta.x * 0.8f, this._icon.rectTransform.sizeDelta.y * 0.8f);
		if (item._mStrID.Equals("Once100G") && GameDataUtils.SpecitalBuy)
		{
			this._btn.interactable = false;
			this._LebelBtnText.text = "Gained";
			ImageGrey.OnImageGrey(this.ImageBtn);
		}
		else if (item._mStrID.Equals("NOADS") && GameDataUtils.removeAds)
		{
			this._btn.interactable = false;
			this._LebelBtnText.text = "Gained";
			ImageGrey.OnImageGrey(this.ImageBtn);
		}
		else
		{
			this._btn.interactable = true;
			this._LebelBtnText.text = item._mButtonText;
			this.ImageBtn.material = null;
		}
		// Checked after the branches above and overrides their interactable and material choices.
		// It then returns so the button text stays hidden behind the tip image.
		if (item._mStrID.Equals("FreeGem"))
		{
			if (SDKSupervisorDemo._ins.HasVideoADS)
			{
				this._btn.interactable = true;
				this.ImageBtn.material = null;
			}
			else
			{
				this._btn.interactable = false;
				ImageGrey.OnImageGrey(this.ImageBtn);
			}
			this._TipsImage.gameObject.SetActive(true);
			this._LebelBtnText.gameObject.SetActive(false);
			return;
		}
		this._TipsImage.gameObject.SetActive(false);
		this._LebelBtnText.gameObject.SetActive(true);
	}
	protected override void ItemAddEventTrigger()
	{
		base.ItemAddEventTrigger();
	}
	protected override void OnItemPointDown(BaseEventData data)
	{
		if (!this._btn.interactable)
		{
			return;
		}
		// The pressed sprite is shown only while the button is interactable.
		this.ImageBtn.sprite = this.buttonClick;
	}
	protected override void OnItemPointUp(BaseEventData data)
	{
		base.OnItemPointUp(data);
	}
	protected override void OnItemPointExit(BaseEventData data)
	{
		this.ImageBtn.sprite = this.buttonNormal;
	}
	public override void OnBtnClick()
	{
		base.OnBtnClick();
		// Set before the switch. Every purchase callback clears it before it checks the result, so
		// a failed purchase clears it too.
		GameDataUtils.isShowStop = true;
		string strID = this._CurrentItem._mStrID;
		switch (strID)
		{
		case "NOADS":
			GameController._instance.m_Purchaser.DoIapPurchase(7, delegate(int state)
			{
				GameDataUtils.isShowStop = false;
				if (!state.Equals(1))
				{
					return;
				}
				GameDataUtils.removeAds = true;
				SDKSupervisorDemo._ins.RemoveADS();
				CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("SettingsCustonScrollCtrl", null);
			});
			break;
		case "FreeGem":
			SDKSupervisorDemo.GADesignEvent("Shop_FreeGem_Click");
			SDKSupervisorDemo._ins.ShowADS(2, 8, delegate
			{
				// The reward is GemCount as it stands when the ad finishes, truncated to int.
				GameDataUtils._currentDiamond += (int)GameDataUtils._randomContent.GemCount;
				CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);
				SDKSupervisorDemo.GADesignEvent("Shop_FreeGem_Ads", "2");
			});
			break;
		case "Once100G":
			GameController._instance.m_Purchaser.DoIapPurchase(0, delegate(int state)
			{
				GameDataUtils.isShowStop = false;
				if (!state.Equals(1))
				{
					return;
				}
				GameDataUtils._currentDiamond += 100f;
				CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);
				// Besides 100 gems, Once100G opens the gather panel with 7200 times this value, so
				// 5 gives 36000. It then marks the offer bought and redraws the shop rows, so this
				// row shows "Gained".
				BigInteger a = GameController._instance.caculateUnLuckType();
				a *= 7200;
				GameController._instance.OpenUIGather(a);
				GameDataUtils.SpecitalBuy = true;
				this.ShowDiamondAnimation();
				CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("ShopCustonScrollCtrl", null);
			});
			break;
		case "100G":
			GameController._instance.m_Purchaser.DoIapPurchase(1, delegate(int state)
			{
				GameDataUtils.isShowStop = false;
				if (!state.Equals(1))
				{
					return;
				}
				GameDataUtils._currentDiamond += 100f;
				CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);
				this.ShowDiamondAnimation();
			});
			break;
		case "265G":
			GameController._instance.m_Purchaser.DoIapPurchase(2, delegate(int state)
			{
				GameDataUtils.isShowStop = false;
				if (!state.Equals(1))
				{
					return;
				}
				GameDataUtils._currentDiamond += 265f;
				CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);
				this.ShowDiamondAnimation();
			});
			break;
		case "550G":
			GameController._instance.m_Purchaser.DoIapPurchase(3, delegate(int state)
			{
				GameDataUtils.isShowStop = false;
				if (!state.Equals(1))
				{
					return;
				}
				GameDataUtils._currentDiamond += 550f;
				CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);
				this.ShowDiamondAnimation();
			});
			break;
		case "1150G":
			GameController._instance.m_Purchaser.DoIapPurchase(4, delegate(int state)
			{
				GameDataUtils.isShowStop = false;
				if (!state.Equals(1))
				{
					return;
				}
				GameDataUtils._currentDiamond += 1150f;
				CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);
				this.ShowDiamondAnimation();
			});
			break;
		case "3125G":
			GameController._instance.m_Purchaser.DoIapPurchase(5, delegate(int state)
			{
				GameDataUtils.isShowStop = false;
				if (!state.Equals(1))
				{
					return;
				}
				GameDataUtils._currentDiamond += 3125f;
				CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);
				this.ShowDiamondAnimation();
			});
			break;
		case "7500G":
			GameController._instance.m_Purchaser.DoIapPurchase(6, delegate(int state)
			{
				GameDataUtils.isShowStop = false;
				if (!state.Equals(1))
				{
					return;
				}
				GameDataUtils._currentDiamond += 7500f;
				CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("UpGentext", null);
				this.ShowDiamondAnimation();
			});
			break;
		}
	}
	protected override void UpgradesEvent()
	{
	}
	private void ShowDiamondAnimation()
	{
		this.cEvent.StartPos = this._icon.transform.position;
		this.cEvent.GatherTypeAnim = (int)GetAwardRewordsType.GTAT_Diamond;
		// UIMain's ShowCoinAnimation listener reads GatherTypeAnim and plays the gem flight for
		// this type.
		CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("ShowCoinAnimation", this.cEvent);
	}
}
