/*
 * Copies m_SortingOrder onto the assigned TrailRenderer once at Start, which sets where the trail
 * draws among sorted renderers.
 */
using UnityEngine;

/// <summary>
/// 优化trail层级问题
/// </summary>
public class TrailSortingOrder : MonoBehaviour
{
    public TrailRenderer m_TrailRanderer;
    public int m_SortingOrder = 0;
    void Start()
    {
        m_TrailRanderer.sortingOrder = m_SortingOrder;
    }
}
