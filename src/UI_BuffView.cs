/*
 * Caches a buff item's own transform together with its multiplier text, time text, icon image and
 * fill image. Awake finds them by child name and exposes them as public fields hidden from the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_BuffView : MonoBehaviour
{
    [HideInInspector]
    public Transform _buffItem;
    [HideInInspector]
    public Text _buffItemMainText;
    [HideInInspector]
    public Text _buffItemTimeText;
    [HideInInspector]
    public Image _itemImage;
    [HideInInspector]
    public Image _itemImagefill;
    private void Awake()
    {
        this._buffItem = base.transform;
        this._buffItemMainText = this._buffItem.Find("MultipleText").GetComponent<Text>();
        this._buffItemTimeText = this._buffItem.Find("Time").GetComponent<Text>();
        this._itemImage = this._buffItem.Find("Item").GetComponent<Image>();
        this._itemImagefill = this._buffItem.Find("ImageFill").GetComponent<Image>();
    }
}
