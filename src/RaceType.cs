/// <summary>
/// Kind of race, held in GameManager.gameMode.
/// </summary>
public enum RaceType
{
    singleplayer = 0,
    multiplayer = 1
}
