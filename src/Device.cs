/*
 * Sorts the screen into three ScreenType buckets by aspect ratio and caches the result; the device
 * name is a fixed string.
 */
using UnityEngine;

public static class Device
{
    static ScreenType cachedScreenType = default(ScreenType);

    static ScreenType estimatedScreenType
    {
        get
        {
            float width = Screen.width;
            float height = Screen.height;
            // Width over height: 2048x1536 gives 1.33 (ipad), 1920x1080 gives 1.78 (iphoneWide),
            // and 1440x960 gives 1.5 (iphone).
            float aspect = width / height;
            if (aspect < 1.4f)
            {
                return ScreenType.ipad;
            }
            if (aspect > 1.6f)
            {
                return ScreenType.iphoneWide;
            }
            return ScreenType.iphone;
        }
    }

    public static ScreenType screenType
    {
        get
        {
            // An estimate equal to the enum's default value is never cached, so in that case the
            // aspect check runs again on every read.
            if (cachedScreenType != default(ScreenType))
            {
                return cachedScreenType;
            }
            cachedScreenType = estimatedScreenType;
            return cachedScreenType;
        }
    }

    public static string name
    {
        get
        {
            return "Android Device";
        }
    }
}
