/*
 * Swings two clipping planes in and out as a mirrored pair. LoopMotionClip steps a phase from 0 to
 * 1 and back, then shapes it with _curves into an x between mMinWidthClipSize and
 * mMaxWidthClipSize. It puts "ClipPlane (1)" at that x and "ClipPlane" at its negative, then
 * reschedules itself every 0.01 seconds on the logic scheduler. SetTranObj, reached from the
 * editor button or SetingMotionClip, rescales both planes by Size and recomputes the width range
 * and height the loop uses.
 */
using UnityEngine;

/// <summary>
/// 运动裁切面 
/// </summary>
[SerializeField]
public class MotionClip : MonoBehaviour
{
    public float Size = 1.0f;

    public float Speed = 2;

    public AnimationCurve _curves;

    public float mMaxWidthClipSize = 4.6f;

    public float mMinWidthClipSize = 2.6f;

    public float Kvalue = 2.33f;

    //滑动特效的父物体  改名  Container
    [HideInInspector]
    public Transform ClipPoint;
    private Transform ClipPlaneTran;
    private Transform ClipPlaneTran1;
    private SpriteRenderer GlowSprite0;
    private SpriteRenderer GlowSprite1;
    //声母变量定义
    private float indexFrame = 0.0f;
    private Vector3 tempVec = Vector3.zero;

    private bool isClose = false;
    // Use this for initialization
    void Awake()
    {
        ClipPlaneTran = transform.Find("ClipPlane");
        ClipPlaneTran1 = transform.Find("ClipPlane (1)");
        GlowSprite0 = ClipPlaneTran.transform.Find("Sprite/GlowSprite").GetComponent<SpriteRenderer>();
        GlowSprite1 = ClipPlaneTran1.transform.Find("Sprite/GlowSprite").GetComponent<SpriteRenderer>();
        //第一排裁剪面    mMaxWidthClipSize / mMinWidthClipSize 裁剪面  由远及近
        tempVec.y = ClipPlaneTran.position.y;
        tempVec.z = ClipPlaneTran.position.z;
        ClipPoint = transform.Find("ClipPlane/ClipPoint");
    }

    public void SetColorAlpha(float _apl)
    {
        GlowSprite0.color = new Color(1, 1, 1, _apl);
        GlowSprite1.color = new Color(1, 1, 1, _apl);
    }
    public void SetColorNormal()
    {
        GlowSprite0.color = Color.white;
        GlowSprite1.color = Color.white;
    }

    public void SetColorYellow()
    {
    }


    // Use this for initialization
    void Start()
    {
        LoopMotionClip();

    }

    public void OnEditorBtnClick()
    {
        SetTranObj(ClipPlaneTran, false);
        SetTranObj(ClipPlaneTran1, true);
    }
    public void SetingMotionClip()
    {
        SetTranObj(ClipPlaneTran, false);
        SetTranObj(ClipPlaneTran1, true);
    }

    /// <summary>
    /// 初始化裁切面
    /// </summary>
    /// <param name="tran"></param>
    private void SetTranObj(Transform tran, bool isRight)
    {
        //设置裁切面的宽度
        Vector3 tempPosVec = Vector3.right * (4.6f * Size / 1);
        // The isRight plane gets a negative offset here and a negative scale below, mirroring the
        // other plane.
        tran.localPosition = isRight ? -tempPosVec : tempPosVec;

        //设置裁切面的大小比例
        Vector3 tempScaleVec = Vector3.one * Size;
        tran.localScale = isRight ? -tempScaleVec : tempScaleVec;

        // Size 1 gives a range of 2.6 to 4.6. Size 1.5 with Kvalue 2.33 gives 3.765 to 5.765; the
        // range is always 2 wide.
        mMaxWidthClipSize = 4.6f + (Size - 1) * Kvalue;
        mMinWidthClipSize = mMaxWidthClipSize - 2;

        // Raises the loop's y by half the size growth, for example 0.25 for Size 1.5.
        tempVec.y = ClipPlaneTran.position.y + (Size - 1) * 0.5f;
    }

    public void LoopMotionClip()
    {

        // Returns without rescheduling, so the loop stays stopped until LoopMotionClip is called
        // again.
        if (GameController._instance._mapRoot.MfactoryFlowState == FactoryFlowState.CrushBlock)
        {
            GameController._instance._mapRoot.ReStartGameLoop();
            return;
        }
        if (!isClose)
        {
            // The bound check runs before the step, so the phase goes one step past 1 (or below 0)
            // before it turns. At Speed 2 each step is 0.02.
            if (indexFrame >= 1.0f)
            {
                isClose = true;
            }
            indexFrame += 0.01f * Speed;
        }
        else
        {
            if (indexFrame <= 0.0f)
            {
                isClose = false;
            }
            indexFrame -= 0.01f * Speed;
        }
        float D_value = mMaxWidthClipSize - mMinWidthClipSize;
        tempVec.x = _curves.Evaluate(indexFrame) * D_value + mMinWidthClipSize;
        ClipPlaneTran1.position = tempVec;

        tempVec.x = -tempVec.x;
        ClipPlaneTran.position = tempVec;

        GameController._instance.mLogicScheduler.Schedule(LoopMotionClip, 0.01f, "LoopMotionClip");
    }
}
