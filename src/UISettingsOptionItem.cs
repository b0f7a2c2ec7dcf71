/*
 * Shows one row of the settings list and handles its button. UpdateContent fills the texts and
 * icon from an OptionData and shrinks the icon to 80% of its native size. Once removeAds is set,
 * the NOADS row is greyed, locked and labelled "Gained". Clicking NOADS starts purchase 7. Only a
 * result of 1 sets removeAds, turns ads off and dispatches SettingsCustonScrollCtrl.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class UISettingsOptionItem : UIOptionItem
{
	protected override void Awake()
	{
		base.Awake();
	}
	public override void UpdateContent(OptionData item)
	{
		this._CurrentItem = item;
		this._LebelBtnText.text = item._mButtonText;
		this._lebel.text = item._mlebel;
		this._LebelScend.text = item._mScnedLabel;
		this._icon.sprite = item._msprite;
		this._icon.SetNativeSize();
		this._icon.rectTransform.sizeDelta = new Vector2(this._icon.rectTransform.sizeDelta.x * 0.8f, this._icon.rectTransform.sizeDelta.y * 0.8f);
		if (item._mStrID.Equals("NOADS") && GameDataUtils.removeAds)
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
	}
	protected override void ItemAddEventTrigger()
	{
		base.ItemAddEventTrigger();
	}
	protected override void OnItemPointDown(BaseEventData data)
	{
		// A locked row keeps its normal sprite when pressed.
		if (!this._btn.interactable)
		{
			return;
		}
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
		if (this._CurrentItem._mStrID.Equals("NOADS"))
		{
			GameController._instance.m_Purchaser.DoIapPurchase(7, delegate(int state)
			{
				if (!state.Equals(1))
				{
					return;
				}
				GameDataUtils.removeAds = true;
				SDKSupervisorDemo._ins.RemoveADS();
				CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("SettingsCustonScrollCtrl", null);
			});
		}
	}
	protected override void UpgradesEvent()
	{
	}
}
