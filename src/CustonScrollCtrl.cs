/*
 * A list: one cell per row under the "Content" child, made from the placeholder prefab
 * "Prefabs/<cell type>" and named Item0, Item1, ... It draws when it wakes (its first activation)
 * and again on its event; an event that comes while the list is hidden redraws it on the next
 * frame it is shown, since a hidden cell has not woken yet.
 */
using System.Collections.Generic;
using CommonWorkFlow;
using UnityEngine;

/// <summary>
/// TCell must derive from BaseCell&lt;TData&gt; so that Redraw can give each cell its row through
/// UpdateContent.
/// </summary>
public abstract class CustonScrollCtrl<TData, TCell> : MonoBehaviour where TCell : BaseCell<TData>
{
    protected Transform _content;
    /// <summary>
    /// Cells are kept and reused across redraws; the list only grows, and any surplus cells are
    /// hidden.
    /// </summary>
    private readonly List<TCell> _cells = new List<TCell>();
    /// <summary>
    /// Set when the event arrives while the list is hidden, and cleared by Redraw.
    /// </summary>
    private bool _dirty;

    protected abstract List<TData> Rows { get; }
    protected abstract string EventName { get; }

    protected virtual void Awake()
    {
        _content = transform.Find("Content");
        // The listener is added only when the list wakes, so a list that has never been activated
        // gets no events.
        CommonFlowEventMonitor._ins.AddDBEventListener(EventName, OnRedrawEvent);
        Redraw();
    }

    private void Update()
    {
        // Unity calls Update only while the object is active, so a pending redraw waits until the
        // list is shown.
        if (_dirty)
        {
            Redraw();
        }
    }

    private void OnRedrawEvent(CEventObj obj)
    {
        if (gameObject.activeInHierarchy)
        {
            Redraw();
        }
        else
        {
            _dirty = true;
        }
    }

    public void Redraw()
    {
        _dirty = false;
        List<TData> rows = Rows;
        for (int i = 0; i < rows.Count; i++)
        {
            // Cells are made only when the rows outnumber them: with 3 cells and 5 rows, steps 3
            // and 4 create Item3 and Item4.
            if (i == _cells.Count)
            {
                GameObject item = Instantiate(Resources.Load<GameObject>("Prefabs/" + typeof(TCell).Name), _content);
                item.name = "Item" + i;
                _cells.Add(item.GetComponent<TCell>());
            }
            _cells[i].gameObject.SetActive(true);
            _cells[i].UpdateContent(rows[i]);
        }
        // Extra cells are hidden, not destroyed: with 5 cells and 2 rows, Item2 to Item4 are
        // deactivated and stay available for reuse.
        for (int i = rows.Count; i < _cells.Count; i++)
        {
            _cells[i].gameObject.SetActive(false);
        }
    }
}

public class AchivementsCustonScrollCtrl : CustonScrollCtrl<AchievementOptionData, UIAchievementsOptionItem>
{
    protected override List<AchievementOptionData> Rows => GameDataUtils._achievementsData;
    protected override string EventName => "UpdataAchievementsScrollItem";
}

public class BallCustonScrollCtrl : CustonScrollCtrl<OptionData, UIOptionItem>
{
    protected override List<OptionData> Rows => GameDataUtils._ballOptionData;
    protected override string EventName => "UpdataBallScrollItem";
}

public class PartsCustonScrollCtrl : CustonScrollCtrl<OptionData, UIPartsOptionItem>
{
    protected override List<OptionData> Rows => GameDataUtils._PartsOptionData;
    protected override string EventName => "UpdataPartsScrollItem";
}

public class BoostCustonScrollCtrl : CustonScrollCtrl<OptionData, UIBoostOptionItem>
{
    protected override List<OptionData> Rows => GameDataUtils._BoostOptionData;
    protected override string EventName => "UpdataBootScrollItem";
}

public class ShopCustonScrollCtrl : CustonScrollCtrl<OptionData, UIShopOptionItem>
{
    protected override List<OptionData> Rows => GameDataUtils._ShopOptionData;
    protected override string EventName => "ShopCustonScrollCtrl";
}

public class SettingsCustonScrollCtrl : CustonScrollCtrl<OptionData, UISettingsOptionItem>
{
    protected override List<OptionData> Rows => GameDataUtils._SettingsOptionData;
    protected override string EventName => "SettingsCustonScrollCtrl";
}
