/*
 * Keeps the crush effects for reuse, one queue per effect type; a missing effect is made from the
 * effect prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last PoolManager woken; CrushBlock reaches the pool through it.
    /// </summary>
    public static PoolManager _ins;

    private readonly Dictionary<int, Queue<DivisionEffect>> _pools = new Dictionary<int, Queue<DivisionEffect>>();

    private void Awake()
    {
        _ins = this;
    }

    public void EnqueueEffectInPool(int type, DivisionEffect effect)
    {
        // Each effect is reset before it goes back in, so a dequeued one needs no reset.
        effect.ReinitRig();
        GetPool(type).Enqueue(effect);
    }

    public DivisionEffect DequeueEffect(int type)
    {
        Queue<DivisionEffect> pool = GetPool(type);
        // Queued effects are reused first, oldest first.
        if (pool.Count > 0)
        {
            return pool.Dequeue();
        }
        // An empty pool makes a new effect under this object and tags it with its type; it joins
        // the pool only when it is handed back.
        GameObject effectObj = Instantiate(Resources.Load<GameObject>("Prefabs/DivisionEffect"), transform);
        DivisionEffect effect = effectObj.GetComponent<DivisionEffect>();
        effect._type = type;
        return effect;
    }

    private Queue<DivisionEffect> GetPool(int type)
    {
        // A queue is created the first time a type is used.
        if (!_pools.TryGetValue(type, out Queue<DivisionEffect> pool))
        {
            pool = new Queue<DivisionEffect>();
            _pools.Add(type, pool);
        }
        return pool;
    }
}
