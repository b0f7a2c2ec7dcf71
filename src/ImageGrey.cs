/*
 * Greys UI widgets by giving them one shared grey material; callers undo it with material = null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageGrey
{
    private const string GreyName = "UIGrey";
    private static Material _greyMaterial;

    public static void OnImageGrey(Image image)
    {
        image.material = GetGreyMaterial();
    }

    public static void OnTextGrey(Text text)
    {
        text.material = GetGreyMaterial();
    }

    /// <summary>
    /// Takes back a material a widget is about to drop; a grey one is kept as the shared one.
    /// </summary>
    public static void SetMaterial(Material material)
    {
        if (material != null && material.name == GreyName)
        {
            _greyMaterial = material;
        }
    }

    private static Material GetGreyMaterial()
    {
        if (_greyMaterial == null)
        {
            _greyMaterial = new Material(GreyName);
        }
        return _greyMaterial;
    }
}
