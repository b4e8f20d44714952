/// <summary>
/// States of the race, held in GameManager.gameState. Code compares the states by their order
/// (e.g. before green the car is held still) and sends them over the network as numbers, so each
/// value is fixed; 1 and 10 are unused.
/// </summary>
public enum GameMode
{
    mainmenu = 0,
    matchmaking = 2,
    tapToContinue = 3,
    waitingForBurnout = 4,
    burnout = 5,
    prestaged = 6,
    staged = 7,
    green = 8,
    racing = 9,
    finished = 11
}
