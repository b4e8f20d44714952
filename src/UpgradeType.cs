/// <summary>
/// Slots of vehicle.upgradeStages. Plain ints rather than an enum, so they index the array
/// without a cast.
/// </summary>
public static class UpgradeType
{
    public const int ENGINE = 0;
    public const int CHASSIS = 1;
    public const int TIRE = 2;
}
