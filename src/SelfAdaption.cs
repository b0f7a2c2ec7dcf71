using UnityEngine;

/// <summary>
/// 自适应尺寸  设置boxcollider
/// </summary>
public class SelfAdaption : MonoBehaviour
{
    public RectTransform _TagetRect;
    public BoxCollider2D _BoxCollider;
    // Start is called before the first frame update
    void Start()
    {
        if (_TagetRect == null)
        {
            _TagetRect = transform.GetComponent<RectTransform>();
        }
        if (_BoxCollider == null)
        {
            _BoxCollider = transform.GetComponent<BoxCollider2D>();
        }

        if (_TagetRect == null || _BoxCollider == null)
        {
            return;
        }

        _BoxCollider.size = _TagetRect.rect.size;
    }
}
