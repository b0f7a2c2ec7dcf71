/*
 * Applies its inspector settings to two child SawPlate components found under "SawPlateL" and
 * "SawPlateR" in Awake, so every other method needs Awake to have run first. OnSetingDPlateing and
 * OnEditorBtnClick push radius, speed, position, scales, tooth count and tooth size to both
 * plates. Of those two, only OnSetingDPlateing also sets tooth alpha, and it skips that step when
 * the map root forbids buff updates. CallSpeedChangeOnly and CallSetTriangSizeOnly push a single
 * setting.
 */
using UnityEngine;

[SerializeField]
public class DPlateing : MonoBehaviour
{

    [Tooltip("滚动速度")]
    public float Speed = 0.1f;

    [Tooltip("粉碎机半径")]
    public float Radio = 0.9f;

    [Tooltip("锯齿大小")]
    public float teethSize = 0.2f;

    [Tooltip("锯齿数目")]
    public int teethNum = 6;
    [Tooltip("粉碎点")]
    public float _DPlateingDivisionPoint;
    private SawPlate sawPlate0;
    private SawPlate sawPlate1;

    void Awake()
    {
        sawPlate0 = transform.Find("SawPlateL").GetComponent<SawPlate>();
        sawPlate1 = transform.Find("SawPlateR").GetComponent<SawPlate>();
    }

    //  编辑器下面实时刷新    编辑器按钮 手动刷新    
    public void OnEditorBtnClick()
    {
        addsawPlate(sawPlate0);
        addsawPlate(sawPlate1);
    }

    //动态刷新变化    不是编辑器状态下   播放的时候进入关卡初始化调用
    public void OnSetingDPlateing()
    {
        addsawPlate(sawPlate0);
        addsawPlate(sawPlate1);
        // Returns after the shape is applied, so in the forbidden case the geometry still changes
        // but tooth alpha stays as it was.
        if (GameController._instance._mapRoot.ForbiddenUpdateBuffInfo())
        {
            return;
        }
        SetTeethAlpha(1f);
        SetTeethYellow();
    }
    //改变属性
    private void addsawPlate(SawPlate saw)
    {
        saw.radio = Radio;
        saw.OnSawPlateRadioChange();//设置初始化

        SpeedChange(saw);

        // Offsets scale with Radio / 0.9: the default 0.9 gives 0.95 and a radius of 1.8 gives
        // 1.9. Plates flagged isRight sit on the negative side.
        Vector3 tempVec = Vector3.right * (0.95f * Radio / 0.9f);
        saw.transform.localPosition = saw.isRight ? -tempVec : tempVec;

        saw._mBlackPlace.localScale = Vector3.one * (1.1f * Radio / 0.9f);
        saw.TrackObj.localScale = Vector3.one * (1.5f * Radio / 0.9f);
        saw.SetTriangNumb(teethNum);

        saw.SetTrianglocalScale(teethSize);
    }
    //设置锯可以滚动速度
    private void SpeedChange(SawPlate saw)
    {
        saw.AddJourney = Speed;
        saw.OnSpeedChange();
    }
    //这些操作只改变自身
    public void CallSpeedChangeOnly()
    {
        SpeedChange(sawPlate0);
        SpeedChange(sawPlate1);
    }
    //设置锯齿的大小   缩放
    private void SetTriangSize(SawPlate saw)
    {
        saw.SetTrianglocalScale(teethSize);
    }
    public void CallSetTriangSizeOnly()
    {
        SetTriangSize(sawPlate0);
        SetTriangSize(sawPlate1);
    }
    /// <summary>
    /// 锯齿颜色设置
    /// </summary>
    public void SetTeethYellow()
    {
    }
    public void SetTeethAlpha(float _alp)
    {
        sawPlate0.SetTrianglocalColorAlpha(_alp);
        sawPlate1.SetTrianglocalColorAlpha(_alp);
    }
    public void SetTeethNormal()
    {
        sawPlate0.SetTrianglocalColorNormal();
        sawPlate1.SetTrianglocalColorNormal();
    }

}
