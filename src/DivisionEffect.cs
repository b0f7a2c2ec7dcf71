/*
 * Pooled particle effect: initRig moves it to a point, plays it and, 2.5 seconds later on the
 * logic scheduler, hands it back to PoolManager under its _type. ReinitRig parks it at (500, 500,
 * 500).
 */
using CommonWorkFlow;
using UnityEngine;

/// <summary>
/// 专门用来管理破碎的时候特效管理
/// </summary>
public class DivisionEffect : MonoBehaviour
{
    public int _type;
    private ParticleSystem _particle;
    // Start is called before the first frame update
    void Awake()
    {
        _particle = transform.GetComponent<ParticleSystem>();
    }

    public void ReinitRig()
    {
        transform.position = Vector3.one * 500;
    }
    public void initRig(Vector3 pos)
    {
        transform.position = pos;
        _particle.Play();
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            PoolManager._ins.EnqueueEffectInPool(_type, this);
        }, 2.5f);
    }
}
