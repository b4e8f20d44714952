/// <summary>
/// Category of an item. The value is its slot in GameManager.inventory.
/// </summary>
public enum itemCategory
{
    engine = 0,
    chassis = 1,
    tire = 2,
    track = 3,
    livery = 4,
    helmet = 5
}
