/*
 * Shared base for shop list cells that buy or upgrade through one button. Awake finds the child
 * widgets, loads sprites from the UIMain atlas and wires a click handler plus pointer-down,
 * pointer-up and pointer-exit triggers. A press fires UpgradesEvent once and starts TimeCounter.
 * After about half a second of holding, OnHoldPoint repeats UpgradesEvent every 0.1 s until the
 * pointer is released or leaves the button, or the item reaches MAX. Subclasses change what a
 * purchase does by overriding UpgradesEvent and OnBtnClick.
 */
using BreakInfinity;
using CommonWorkFlow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIOptionItem : BaseCell<OptionData>
{
    protected Text _lebel;
    protected Text _LebelScend;
    protected Text _LebelBtnText;
    protected Image _icon;
    protected Image _TipsImage;
    protected Image ImageBtn;
    public Image ButtonImage => _btn.image;//用于在高亮按钮
    protected Button _btn;
    protected PPTextureManage pPTextureManage;

    protected Sprite lvup;
    protected Sprite iconLock;
    protected Sprite iconUnlock;
    protected Sprite buttonNormal;
    protected Sprite buttonClick;
    protected Sprite ICON_Unlock;

    /// <summary>
    /// Copied from the item in UpdateContent and passed to BuyOrUpgrateItemBall on each purchase.
    /// </summary>
    protected int indexID;
    /// <summary>
    /// Set in Awake; subclasses load extra sprites from the same atlas path after calling
    /// base.Awake.
    /// </summary>
    protected string texStrPath;

    private Animation btnAnim;
    protected OptionData _CurrentItem;

    /// <summary>
    /// Hold time that TimeCounter accumulates in steps of 0.1.
    /// </summary>
    protected float Count = 0;
    /// <summary>
    /// Set on release or exit. Any TimeCounter or OnHoldPoint call that is already queued checks it
    /// and returns at once.
    /// </summary>
    private bool isup = false;
    protected Vector3 _scalevalue = new Vector3(1.2f, 1, 1);
    protected override void Awake()
    {
        base.Awake();
        _lebel = transform.Find("Lebel").GetComponent<Text>();
        _LebelScend = transform.Find("LebelScend").GetComponent<Text>();
        _LebelBtnText = transform.Find("Button_Buy/Text").GetComponent<Text>();
        _icon = transform.Find("ICON").GetComponent<Image>();
        _TipsImage = transform.Find("Button_Buy/Image").GetComponent<Image>();
        _btn = transform.Find("Button_Buy").GetComponent<Button>();
        ImageBtn = _btn.transform.Find("ImageBtn").GetComponent<Image>();

        pPTextureManage = PPTextureManage.getInstance();
        texStrPath = EnumUtils.GetTexturePackPath(TexturePackPath.UIMain);
        lvup = pPTextureManage.LoadAtlasSprite(texStrPath, "LvUp");
        iconLock = pPTextureManage.LoadAtlasSprite(texStrPath, "ICON_Lock");
        iconUnlock = pPTextureManage.LoadAtlasSprite(texStrPath, "ICON_Unlock");
        // Captured before any press, so release and exit can swap the pressed sprite back.
        buttonNormal = ImageBtn.sprite;
        buttonClick = pPTextureManage.LoadAtlasSprite(texStrPath, "Button_yellow");
        ICON_Unlock = pPTextureManage.LoadAtlasSprite(EnumUtils.GetTexturePackPath(TexturePackPath.WorldCarTexGroup), "ICON_Unlock");

        btnAnim = _btn.GetComponent<Animation>();

        _btn.onClick.AddListener(OnBtnClick);
        ItemAddEventTrigger();
    }

    protected virtual void ItemAddEventTrigger()
    {
        GameController._instance.AddEventTrigger(_btn.transform, EventTriggerType.PointerDown, OnItemPointDown);
        GameController._instance.AddEventTrigger(_btn.transform, EventTriggerType.PointerUp, OnItemPointUp);
        GameController._instance.AddEventTrigger(_btn.transform, EventTriggerType.PointerExit, OnItemPointExit);
    }

    /// <summary>
    /// A press on a disabled button does nothing; otherwise one purchase happens at once and the
    /// hold timer restarts from zero.
    /// </summary>
    protected virtual void OnItemPointDown(BaseEventData data)
    {
        if (!_btn.interactable)
            return;
        btnAnim.Play();
        ImageBtn.sprite = buttonClick;
        isup = false;


        UpgradesEvent();

        Count = 0;

        TimeCounter();
    }
    protected virtual void OnItemPointUp(BaseEventData data)
    {
        isup = true;
        Count = 0;
        ImageBtn.sprite = buttonNormal;
        // Cancels by the same names that TimeCounter and OnHoldPoint pass when they schedule
        // themselves.
        GameController._instance.mLogicScheduler.UnSchedule(nameof(TimeCounter));
        GameController._instance.mLogicScheduler.UnSchedule(nameof(OnHoldPoint));
    }
    protected virtual void OnItemPointExit(BaseEventData data)
    {
        isup = true;
        Count = 0;
        ImageBtn.sprite = buttonNormal;
        GameController._instance.mLogicScheduler.UnSchedule(nameof(TimeCounter));
        GameController._instance.mLogicScheduler.UnSchedule(nameof(OnHoldPoint));
    }

    /// <summary>
    /// The first call comes straight from the press, then one every 0.1 s. Count goes 0.1, 0.2,
    /// 0.3, 0.4, 0.5, so the repeat starts on the fifth call, about 0.4 s after the press.
    /// </summary>
    protected void TimeCounter()
    {
        if (isup)
            return;

        Count += 0.1f;
        if (Count >= 0.5)
        {
            OnHoldPoint();
            Count = 0;
            GameController._instance.mLogicScheduler.UnSchedule(nameof(TimeCounter));
        }
        else
        {
            GameController._instance.mLogicScheduler.Schedule(TimeCounter, 0.1f, nameof(TimeCounter));
        }
    }

    private void OnHoldPoint()
    {
        if (isup)
            return;
        // Stops the repeat once the item is maxed; nothing reschedules it until the next press.
        if (_CurrentItem.isMAX)
        {
            return;
        }
        UpgradesEvent();
        GameController._instance.mLogicScheduler.Schedule(OnHoldPoint, 0.1f, nameof(OnHoldPoint));
    }

    protected virtual void UpgradesEvent()
    {
        GameController._instance._mapRoot.BuyOrUpgrateItemBall(indexID);
    }

    /// <summary>
    /// The isNeedGery block runs last and sets interactable on its own, overriding the upgrade or
    /// lock branch. For example, an upgradable item with isNeedGery true ends up disabled and grey.
    /// </summary>
    public override void UpdateContent(OptionData item)
    {
        _CurrentItem = item;
        _LebelScend.text = GameDataUtils.getUnitOnePointString(item._mlebelPrice);
        _LebelBtnText.text = GameDataUtils.getUnitOnePointString(item._mlebelBtntext);
        _lebel.text = item._mlebel;
        indexID = item._indexID;

        if (item.isLock)
        {
            // Locked items show the ICON_Unlock sprite from the world-car atlas instead of their
            // own sprite.
            _icon.sprite = ICON_Unlock;
        }
        else
        {
            _icon.sprite = item._msprite;
        }
        _icon.SetNativeSize();
        _icon.rectTransform.sizeDelta = new Vector2(_icon.rectTransform.sizeDelta.x * 0.8f, _icon.rectTransform.sizeDelta.y * 0.8f);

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
            _LebelBtnText.material = null;
            ImageBtn.material = null;
            _TipsImage.material = null;
        }
    }

    /// <summary>
    /// Empty in the base; a plain click buys nothing here, because purchases come from the
    /// pointer-down path.
    /// </summary>
    public virtual void OnBtnClick()
    {

    }
}
