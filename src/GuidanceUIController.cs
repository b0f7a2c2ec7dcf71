/*
 * The first-time guide: a full-screen button ("Button") over the HUD and a hand ("Hand") that
 * points at the widget to tap; a tap runs hasClick.
 */
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using UnityEngine;
using UnityEngine.UI;

public class GuidanceUIController : BaseView
{
    public Callback hasClick;
    private Transform _hand;

    private void Awake()
    {
        _hand = transform.Find("Hand");
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (hasClick != null)
        {
            hasClick();
        }
    }

    public void Point(Image target)
    {
        _hand.position = target.transform.position;
    }
}
