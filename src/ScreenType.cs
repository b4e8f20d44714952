/// <summary>
/// Screen shape worked out by Device from the aspect ratio.
/// </summary>
public enum ScreenType
{
    ipad,
    iphone,
    iphoneWide
}
