/*
 * Sorts the display, read from Screen.currentResolution, into ResolutionType buckets by
 * height-to-width ratio and height, and derives two layout flags from that bucket or from exact
 * resolution multiples.
 */
using UnityEngine;

public class DeviceUtil
{
    public static ResolutionType ScreenType()
    {
        ResolutionType type = ResolutionType.Screen_Notscale;
        float width = Screen.currentResolution.width;
        float height = Screen.currentResolution.height;
        float ratio = height / width;
        // A ratio below 1.34 covers 4:3 portrait and any landscape. For example, 1536x2048 gives
        // 1.333 with height 2048, so Screen_Large_Ipad; 720x1280 gives 1.78 with height 1280, so
        // Screen_Small.
        if (ratio < 1.34)
        {
            if (height > 1024f)
            {
                type = ResolutionType.Screen_Large_Ipad;
            }
            else
            {
                type = ResolutionType.Screen_Large_IphoneX;
            }
        }
        else if (height > 1334f)
        {
            type = ResolutionType.Screen_Large;
        }
        else
        {
            type = ResolutionType.Screen_Small;
        }
        return type;
    }

    public static bool UIResolutionType1136X640()
    {
        float width = Screen.currentResolution.width;
        float height = Screen.currentResolution.height;
        // Exact multiples decide first, width then height: 1136x640 or 2272x1280 give true,
        // 1024x768 gives false, and anything else falls back to the ratio buckets.
        if (width % 1136f == 0f && height % 640f == 0f)
        {
            return true;
        }
        if (width % 1024f == 0f && height % 768f == 0f)
        {
            return false;
        }
        ResolutionType type = ScreenType();
        return type == ResolutionType.Screen_Large || type == ResolutionType.Screen_Small;
    }

    public static bool UIResolutionType768()
    {
        float height = Screen.currentResolution.height;
        ResolutionType type = ScreenType();
        if (type == ResolutionType.Screen_Large_Ipad || type == ResolutionType.Screen_Small_Ipad)
        {
            return true;
        }
        return type == ResolutionType.Screen_Notscale && height >= 768f;
    }
}
