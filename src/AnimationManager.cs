/*
 * Holds an Animation and six delegate slots: _callback for the diamond clip and _callCoinback1 to
 * _callCoinback5 for the coin clip. GatherAnimationController fills these slots, and each private
 * trigger method here runs only its own slot.
 */
using UnityEngine;

/// <summary>
/// 动画管理类
/// </summary>
public class AnimationManager : MonoBehaviour
{
    /// <summary>
    /// 动画
    /// </summary>
    public Animation _animation;
    /// <summary>
    /// 动画回调 钻石
    /// </summary>
    public CommonWorkFlow.Callback _callback;
    /// <summary>
    /// 动画回调 金币
    /// </summary>
    public CommonWorkFlow.Callback _callCoinback1;
    public CommonWorkFlow.Callback _callCoinback2;
    public CommonWorkFlow.Callback _callCoinback3;
    public CommonWorkFlow.Callback _callCoinback4;
    public CommonWorkFlow.Callback _callCoinback5;


    /// <summary>
    /// 钻石动画触发回调
    /// </summary>
    private void AnimationCallBack()
    {
        // An unset slot is skipped, so a trigger that fires before a controller assigns its
        // delegate does nothing.
        if (_callback != null)
        {
            _callback();
        }
    }
    /// <summary>
    /// 金币结束动画触发1
    /// </summary>
    private void AnimationCoinCallBack1()
    {
        if (_callCoinback1 != null)
        {
            _callCoinback1();
        }
    }
    /// <summary>
    /// Triggers two to five follow the same pattern, each bound to its numbered coin slot.
    /// </summary>
    private void AnimationCoinCallBack2()
    {
        if (_callCoinback2 != null)
        {
            _callCoinback2();
        }
    }
    private void AnimationCoinCallBack3()
    {
        if (_callCoinback3 != null)
        {
            _callCoinback3();
        }
    }
    private void AnimationCoinCallBack4()
    {
        if (_callCoinback4 != null)
        {
            _callCoinback4();
        }
    }
    private void AnimationCoinCallBack5()
    {
        if (_callCoinback5 != null)
        {
            _callCoinback5();
        }
    }
}
