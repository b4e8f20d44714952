/*
 * Scales this object uniformly by a factor that depends on the screen type, chosen once at
 * startup.
 */
using UnityEngine;

public class UIResizePerDevice : MonoBehaviour
{
    public float iPhoneWideScale = 1.0f;
    public float iPhoneScale = 0.9f;
    public float iPadScale = 0.8f;

    ScreenType screenType = ScreenType.ipad;

    void Awake()
    {
        screenType = Device.screenType;
    }

    void Start()
    {
        Vector3 scale;
        // Types other than iphoneWide or iphone fall back to iPadScale; iphone gets 0.9 per axis
        // by default.
        if (screenType == ScreenType.iphoneWide)
            scale = Vector3.one * iPhoneWideScale;
        else if (screenType == ScreenType.iphone)
            scale = Vector3.one * iPhoneScale;
        else
            scale = Vector3.one * iPadScale;

        transform.localScale = scale;
    }

}
