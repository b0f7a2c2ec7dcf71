/*
 * Drives the achievements panel. Awake finds the close button by child path and wires its click.
 * OnShow logs an appearance event and starts LoopCheckAds, which reschedules itself every two
 * seconds under the "LoopCheckAds" key and dispatches a scroll-item refresh while a video ad is
 * available. Closing cancels that loop by its key and closes the panel after 0.25 seconds.
 */
using CommonWorkFlow.UIBase;
using UnityEngine;
using UnityEngine.UI;
public class UIAchievements : BaseView
{
	private Button closeBtn;
	private Animation closeBtnAnim;
	private AchivementsCustonScrollCtrl achivementsCustonScrollCtrl;
	private bool isclose;
	private void Awake()
	{
		this.achivementsCustonScrollCtrl = base.transform.Find("Scroll View").GetComponent<AchivementsCustonScrollCtrl>();
		this.closeBtn = base.transform.Find("Panel/Button_Close/Image").GetComponent<Button>();
		this.closeBtnAnim = this.closeBtn.GetComponent<Animation>();
		this.closeBtn.onClick.AddListener(this.OnCloseBtn);
	}
	private void OnCloseBtn()
	{
		// isclose ignores repeat clicks during the 0.25-second delay; only the scheduled callback
		// resets it.
		if (this.isclose)
		{
			return;
		}
		this.closeBtnAnim.Play();
		this.isclose = true;
		SDKSupervisorDemo.GADesignEvent("Achieve_Click_Close");
		GameController._instance.mLogicScheduler.Schedule(delegate
		{
			PanelManager.instance.CloseCurrentPanel();
			this.isclose = false;
		}, 0.25f, string.Empty);
		GameController._instance.mLogicScheduler.UnSchedule("LoopCheckAds");
	}
	public void OnShow()
	{
		SDKSupervisorDemo.GADesignEvent("Achieve_Appear");
		this.LoopCheckAds();
	}
	private void LoopCheckAds()
	{
		if (SDKSupervisorDemo._ins.HasVideoADS)
		{
			CommonWorkFlow.CommonFlowEventMonitor._ins.DispatchDBEvent("UpdataAchievementsScrollItem", null);
		}
		GameController._instance.mLogicScheduler.Schedule(this.LoopCheckAds, 2f, "LoopCheckAds");
	}
}
