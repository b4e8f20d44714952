/// <summary>
/// Kind of race, held in GameManager.gameMode. Single player must stay 0, since some code tests
/// the number.
/// </summary>
public enum RaceType
{
    singleplayer = 0,
    multiplayer = 1
}
