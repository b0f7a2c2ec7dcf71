/*
 * Plays the reward fly-in for coins and diamonds. Awake parks the two AnimationManager copies at
 * (4000, 4000) and caches their RectTransforms; element 0 is each copy's own root, which is why
 * indexing starts at 1. PlayCoinAnimation starts the clip and binds the manager's delegates. For
 * coins, each of the five triggers flies a fixed group of copies at once; for diamonds, one
 * trigger starts a chain that flies one copy every 0.1 seconds through the logic scheduler. Each
 * flight ends by parking the copy and playing that type's collect effects.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 收集动画执行
/// </summary>
public class GatherAnimationController : MonoBehaviour
{
    /// <summary>
    /// 金币副本动画物体
    /// </summary>
    public AnimationManager coinCopy;
    private RectTransform[] coinCopyObj;
    /// <summary>
    /// 钻石副本动画物体
    /// </summary>
    private AnimationManager diamondCopy;
    private RectTransform[] diamondCopyObj;
    /// <summary>
    /// 钻石收集特效
    /// </summary>
    private ParticleSystem _flashParticle;
    [SerializeField]
    private SingleParticleSysCtrl[] DiamonEffects;
    [SerializeField]
    private SingleParticleSysCtrl[] coinCollectEffects;
    /// <summary>
    /// 钻石动画 第一个删除掉
    /// </summary>
    private int DiamondIndexInList = 1;   //先操作     在循环

    /// <summary>
    /// Stays at 1, so each coin call restarts the bankonte_ani clip at -250.
    /// </summary>
    private int coinIndexInList = 1;
    //金币结束统一动画执行完毕回调次数
    private int[] singleAnimationCount = new int[] { 2, 2, 3, 2, 3 };

    private CommonWorkFlow.LogicScheduler _mScheduler;
    private int _AnimationType;

    void Awake()
    {
        diamondCopy = transform.Find("diamond_ani").GetComponent<AnimationManager>();
        _flashParticle = diamondCopy.transform.Find("flash").GetComponent<ParticleSystem>();
        diamondCopy.transform.position = Vector2.one * 4000;
        diamondCopyObj = diamondCopy.GetComponentsInChildren<RectTransform>();
        coinCopy = transform.Find("banknote_ani").GetComponent<AnimationManager>();
        coinCopy.transform.position = Vector2.one * 4000;
        coinCopyObj = coinCopy.GetComponentsInChildren<RectTransform>();
    }

    void Start()
    {
        _mScheduler = GameController._instance.mLogicScheduler;
    }

    void PlayeEffectFlyEnd(SingleParticleSysCtrl[] effects)
    {
        // Skips effects whose main system is already playing, so several copies landing close
        // together do not restart a running effect.
        for (int i = 0; i < effects.Length; i++)
        {
            if (!effects[i].MainParticleSystem.isPlaying)
            {
                effects[i].PlayAllEffect();
            }
        }
    }

    /// <summary>
    /// Any AnimationType other than coin or diamond only records the type and plays nothing.
    /// </summary>
    public void PlayCoinAnimation(Vector2 EndPos, SingleParticleSysCtrl[] effects, int AnimationType = (int)GetAwardRewordsType.GTAT_Coin)
    {
        _AnimationType = AnimationType;
        if (AnimationType == (int)GetAwardRewordsType.GTAT_Coin)
        {
            coinCollectEffects = effects;
            if (coinIndexInList == 1)
            {
                coinCopy.transform.localPosition = Vector2.up * -250;   ///金币特效缺失参数导致4000
                coinCopy._animation.Play("bankonte_ani");
            }
            AnimationCallBack(EndPos, AnimationType);

        }
        else if (AnimationType == (int)GetAwardRewordsType.GTAT_Diamond)
        {
            DiamonEffects = effects;
            if (DiamondIndexInList == 1)
            {
                _flashParticle.Play();
                diamondCopy.transform.localPosition = Vector2.up * -250;
                diamondCopy._animation.Play("diamond_ani");
            }
            // Replaced on every diamond call, so the latest EndPos is used when the trigger fires.
            diamondCopy._callback = () =>
            {
                ShowAniamtion(EndPos, AnimationType);
            };
        }
    }
    private void ShowAniamtion(Vector2 EndPos, int AnimationType)
    {
        if (AnimationType == (int)GetAwardRewordsType.GTAT_Coin)
        {
        }
        else if (AnimationType == (int)GetAwardRewordsType.GTAT_Diamond)
        {
            // With six RectTransforms, copies 1 to 5 fly 0.1 seconds apart. Index 6 then resets
            // the counter to 1 and cancels the "ShowAniamtion" key.
            if (DiamondIndexInList >= diamondCopyObj.Length)
            {
                DiamondIndexInList = 1;
                _mScheduler.UnSchedule("ShowAniamtion");
                return;
            }

            FlyToEndPos(diamondCopyObj[DiamondIndexInList], EndPos);
            DiamondIndexInList++;
            _mScheduler.Schedule(() =>
            {
                ShowAniamtion(EndPos, AnimationType);
            }, 0.1F, "ShowAniamtion");
        }

    }
    /// <summary>
    /// 回调关键帧之后触发金币动画
    /// </summary>
    /// <param name="EndPos"></param>
    /// <param name="callBackType"></param>
    private void ShowCoinAnimation(Vector2 EndPos, int callBackType)
    {
        // Trigger n of the coin clip maps to case n - 1. The groups hold 2, 2, 3, 2 and 3 copies,
        // covering copies 1 to 12; other values fly nothing.
        switch (callBackType)
        {
            case 0:
                FlyToEndPos(coinCopyObj[1], EndPos);
                FlyToEndPos(coinCopyObj[2], EndPos);
                break;
            case 1:
                FlyToEndPos(coinCopyObj[3], EndPos);
                FlyToEndPos(coinCopyObj[4], EndPos);
                break;
            case 2:
                FlyToEndPos(coinCopyObj[5], EndPos);
                FlyToEndPos(coinCopyObj[6], EndPos);
                FlyToEndPos(coinCopyObj[7], EndPos);
                break;
            case 3:
                FlyToEndPos(coinCopyObj[8], EndPos);
                FlyToEndPos(coinCopyObj[9], EndPos);
                break;
            case 4:
                FlyToEndPos(coinCopyObj[10], EndPos);
                FlyToEndPos(coinCopyObj[11], EndPos);
                FlyToEndPos(coinCopyObj[12], EndPos);
                break;
            default:
                break;
        }
    }

    private void FlyToEndPos(RectTransform _copy, Vector2 EndPos)
    {
        // A half-second InCubic tween of anchoredPosition, so copies start slowly and speed up
        // into EndPos.
        DG.Tweening.DOTween.To(() =>
          {
              return _copy.anchoredPosition;
          },
           x =>
           {
               _copy.anchoredPosition = x;
           },
         EndPos, 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
         {
             // Returns the copy to the parking spot used in Awake, where it waits for its next
             // flight.
             _copy.anchoredPosition = Vector3.one * 4000;
             // Membership in the coin array picks the coin effects; any other copy is treated as a
             // diamond copy.
             if (System.Array.IndexOf(coinCopyObj, _copy) >= 0)
             {
                 PlayeEffectFlyEnd(coinCollectEffects);

             }
             else
             {
                 PlayeEffectFlyEnd(DiamonEffects);
             }

         });
    }

    private void AnimationCallBack(Vector2 EndPos, int AnimationType)
    {
        // All five coin slots are rebound on each call, capturing the current EndPos.
        coinCopy._callCoinback1 = () =>
        {
            ShowCoinAnimation(EndPos, 0);
        };
        coinCopy._callCoinback2 = () =>
        {
            ShowCoinAnimation(EndPos, 1);
        };
        coinCopy._callCoinback3 = () =>
        {
            ShowCoinAnimation(EndPos, 2);
        };
        coinCopy._callCoinback4 = () =>
        {
            ShowCoinAnimation(EndPos, 3);
        };
        coinCopy._callCoinback5 = () =>
        {
            ShowCoinAnimation(EndPos, 4);
        };
    }


}
