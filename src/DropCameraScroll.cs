/*
 * Drives the main camera's height from the vertical scroll of a ScrollRect. Awake subscribes
 * OnScrolled to onValueChanged, and OnScrolled maps content y onto a camera y while keeping x at
 * 0.23 and z at -10. LerpPos tweens the content to a target y, and the resulting scroll changes
 * move the camera through the same path.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 地图滑动  控制摄像机位置
/// </summary>
public class DropCameraScroll : UIBehaviour
{
    private ScrollRect scrollRect;
    private float tempMax;
    private float tempMin;
    private float D_value;
    private float D_value_top;
    private float MaxTop = 64.5f;
    private float NormalTop = 0.7f;
    public Transform Content;
    private Vector3 _caneraVec = new Vector3(0.23f, 1.75f, -10);
    public ScrollRect _scrollRect
    {
        get
        {
            return scrollRect;
        }
    }
    protected override void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        scrollRect.onValueChanged.AddListener(OnScrolled);
        Content = scrollRect.content;
        tempMax = Screen.height;
        tempMin = 13876;
        D_value = tempMin;

        D_value_top = MaxTop - NormalTop;

    }

    private void OnScrolled(Vector2 pos)
    {
        float currNum = scrollRect.content.anchoredPosition.y / D_value;
        float distanceToOrgPos = (D_value_top) * currNum;
        // Height falls with the square of the scroll fraction: y 0 gives 64.5, y 6938 (fraction
        // 0.5) gives 63.8 - 15.95 + 0.7 = 48.55, and y 13876 gives 0.7.
        _caneraVec.y = D_value_top - (distanceToOrgPos * currNum) + NormalTop;
        Camera.main.transform.position = _caneraVec;
    }
    private bool openLerpPos = false;
    private Vector2 EndVec;
    private int _endPos = 12290;   //那一屏幕的高度   现在是一屏
    public void LerpPos(int posY)
    {
        _endPos = posY;
        openLerpPos = true;
        EndVec = new Vector2(scrollRect.content.anchoredPosition.x, _endPos);

        DOTween.To(() =>
            {
                return scrollRect.content.anchoredPosition;
            },
            x =>
            {
                scrollRect.content.anchoredPosition = x;
            },
              EndVec, 0.5f);
    }
}
