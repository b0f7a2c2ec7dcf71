/*
 * Logs the same error-level message whenever a 2D trigger or collider touches this object, and
 * does nothing else.
 */
using UnityEngine;
/// <summary>
/// 球机关
/// </summary>
public class BallsCollector : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.LogError("Work   LLLLLLLLLLL ");
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        Debug.LogError("Work   LLLLLLLLLLL ");
    }
}
