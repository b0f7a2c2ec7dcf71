/*
 * Shows the income-boost dashboard for the buff at index 2 of GameDataUtils._AllBuffsList, whose
 * mlevel picks both the needle angle and the minutes on the ad button. InitNeedleState places the
 * needle, sets the time text and starts loopCheckDashboardADSButton. That loop runs every 0.5
 * seconds, enabling or greying the ad button according to HasVideoADS. Clicking the button greys
 * it and shows an ad; the ad callback adds the "CashX2" buff and rotates the needle. Closing
 * cancels the loop by its key.
 */
using CommonWorkFlow.UIBase;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIDashboard : BaseView
{
	private Transform needleImage;
	private Button ADSPlayButton;
	private Button closeButton;
	private Text profitTimeText;
	private Text adsButtonText;
	private Image adsImage;
	private Image adsButtonImage;
	/// <summary>
	/// Minutes per level. The button label reads the entry one past the current level, so level 0
	/// shows +30MIN.
	/// </summary>
	private int[] profitTimeArrays = new int[5]
	{
		0,
		30,
		60,
		90,
		120
	};
	private Animation _needleAnimation;
	/// <summary>
	/// Needle Z angles indexed by mlevel. Nothing in this class fills the array, and its length
	/// bounds which levels ChangeNeedle may rotate to.
	/// </summary>
	public float[] angleArrays;
	private int angleIndex;
	private void Awake()
	{
		needleImage = base.transform.Find("Panel/NeedleParent");
		profitTimeText = base.transform.Find("Panel/TimeText").GetComponent<Text>();
		ADSPlayButton = base.transform.Find("Panel/Button").GetComponent<Button>();
		closeButton = base.transform.Find("Panel/CloseButton").GetComponent<Button>();
		adsButtonText = ADSPlayButton.transform.Find("com/Text").GetComponent<Text>();
		adsImage = ADSPlayButton.transform.Find("com/Image").GetComponent<Image>();
		adsButtonImage = ADSPlayButton.GetComponent<Image>();
		_needleAnimation = needleImage.transform.Find("Needle").GetComponent<Animation>();
		ADSPlayButton.onClick.AddListener(OnAdsButtonClick);
		closeButton.onClick.AddListener(OnCloseButtonClick);
	}

	private void Update()
	{
		// While the buff has time left, the text copies the map root's countdown every frame. Once
		// the duration reaches zero, the text keeps its last value.
		if (GameDataUtils._AllBuffsList[2].duration > 0)
		{
			profitTimeText.text = GameController._instance._mapRoot.timeTextBuffADS;
		}
	}

	private void OnAdsButtonClick()
	{
		SDKSupervisorDemo.GADesignEvent("IncomePower_x" + (GameDataUtils._AllBuffsList[2].mlevel + 1) + "Click");
		// Disables and greys the button at once, so a second click cannot request another ad. The
		// 0.5-second loop re-enables the button once HasVideoADS is true.
		ADSPlayButton.interactable = false;
		ImageGrey.OnImageGrey(adsButtonImage);
		ImageGrey.OnImageGrey(adsImage);
		ImageGrey.OnTextGrey(adsButtonText);
		adsButtonText.text = "Loading";
		SDKSupervisorDemo._ins.ShowADS(2, 10, delegate
		{
			SDKSupervisorDemo.GADesignEvent("IncomePower_x" + (GameDataUtils._AllBuffsList[2].mlevel + 1) + "Ads", "2");
			GameController._instance._mapRoot.AddDefineBuff("CashX2");
			profitTimeText.text = GameController._instance._mapRoot.timeTextBuffADS;
			// Guards the angleArrays index used in ChangeNeedle. With five angles, levels 0 to 4
			// rotate the needle and higher levels leave it still.
			if (GameDataUtils._AllBuffsList[2].mlevel < angleArrays.Length)
			{
				ChangeNeedle();
			}
		});
	}

	private void OnCloseButtonClick()
	{
		// Uses the same key that loopCheckDashboardADSButton reschedules under, so polling stops
		// once the panel closes.
		GameController._instance.mLogicScheduler.UnSchedule("loopCheckDashboardADSButton");
		PanelManager.instance.CloseCurrentPanel();
		SDKSupervisorDemo.GADesignEvent("IncomePower_Close");
	}

	private void ChangeNeedle()
	{
		// Tweens to the current level's angle over 0.5 seconds, then plays the needle's own
		// animation.
		needleImage.transform.DOLocalRotate(new Vector3(0f, 0f, angleArrays[GameDataUtils._AllBuffsList[2].mlevel]), 0.5f).SetEase(Ease.InOutCubic).OnComplete(delegate
		{
			_needleAnimation.Play();
		});
	}

	public void InitNeedleState()
	{
		loopCheckDashboardADSButton();
		SDKSupervisorDemo.GADesignEvent("IncomePower_Appear");
		// Sets the rotation directly, without a tween, so the panel opens with the needle already
		// at the current level.
		needleImage.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angleArrays[GameDataUtils._AllBuffsList[2].mlevel]));
		_needleAnimation.Play();
		// At level 0 the text is fixed to zeros instead of being read from the map root.
		if (GameDataUtils._AllBuffsList[2].mlevel == 0)
		{
			profitTimeText.text = "00:00:00";
		}
		else
		{
			profitTimeText.text = GameController._instance._mapRoot.timeTextBuffADS;
		}
	}

	private void loopCheckDashboardADSButton()
	{
		if (SDKSupervisorDemo._ins.HasVideoADS)
		{
			// Materials are cleared only when leaving the disabled state, undoing the greying
			// applied on click or by the else branch.
			if (!ADSPlayButton.interactable)
			{
				ADSPlayButton.interactable = true;
				adsButtonImage.material = null;
				adsImage.material = null;
				adsButtonText.material = null;
			}
			// Below level 4 the label shows the next level's minutes, for example mlevel 2 → index
			// 3 → +90MIN. At level 4 it repeats the last entry, +120MIN, since index 5 is out of
			// range. Above 4 the text is left unchanged.
			if (GameDataUtils._AllBuffsList[2].mlevel < 4)
			{
				adsButtonText.text = "+" + profitTimeArrays[GameDataUtils._AllBuffsList[2].mlevel + 1] + "MIN";
			}
			else if (GameDataUtils._AllBuffsList[2].mlevel == 4)
			{
				adsButtonText.text = "+" + profitTimeArrays[GameDataUtils._AllBuffsList[2].mlevel] + "MIN";
			}
		}
		else if (ADSPlayButton.interactable)
		{
			ADSPlayButton.interactable = false;
			ImageGrey.OnImageGrey(adsButtonImage);
			ImageGrey.OnImageGrey(adsImage);
			ImageGrey.OnTextGrey(adsButtonText);
			adsButtonText.text = "Loading";
		}
		// Reschedules itself every time, whichever branch ran, so polling continues until
		// OnCloseButtonClick unschedules the key.
		GameController._instance.mLogicScheduler.Schedule(loopCheckDashboardADSButton, 0.5f, "loopCheckDashboardADSButton");
	}
}
