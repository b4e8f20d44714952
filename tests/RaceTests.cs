/*
 * Plays single-player races through Game.StartRace and Game.Race and checks GameManager state and
 * the race info texts: finish positions, times, prizes, rounds and levels. Round and level are
 * read from index 0 of their arrays, and some tests set the round directly so that a race becomes
 * the final. The pause menu is checked for freezing time and for restarting or leaving the race.
 */
using Xunit;

public class RaceTests
{
    [Theory]
    [InlineData("leftLaneBtn")]
    [InlineData("rightLaneBtn")]
    public void ARaceEndsWithBothCarsPastTheLineTheResultsAndThePrize(string lane)
    {
        using var game = new Game();
        // The lane argument is the button pressed to choose the starting lane.
        game.StartRace(lane);
        GameManager m = Game.Manager;
        game.Race();

        Assert.True(m.player_finishedRace && m.NPC_finishedRace);
        Assert.True(m.player.go.transform.position.z > m.player.controller.finishLine);
        Assert.True(m.CPUgo.transform.position.z > m.NPCvehicle.finishLine);
        Assert.True(m.player.hasWon);
        Assert.Equal("RT", game.Text("raceInfoCENTRE1"));
        // The result columns depend on the lane: with laneId 1 the player's ET is shown under the
        // CPU2 column and the opponent's under PLAYER2. Times use the "0.000f" format, so 4.5
        // becomes "4.500f".
        Assert.Equal(m.player.ET.ToString("0.000f"), game.Text(m.player.laneId == 1 ? "raceInfoCPU2" : "raceInfoPLAYER2"));
        Assert.Equal(m.Opponent.ET.ToString("0.000f"), game.Text(m.player.laneId == 1 ? "raceInfoPLAYER2" : "raceInfoCPU2"));
        // A new game starts with 0 credits, and a won round pays 150.
        Assert.Equal(150, (int)m.credits);
        Assert.Equal(m.player.ET, m.player.bestET);
        // The round moves from 1 to 2 only when the player continues, not at the finish.
        Assert.Equal(1, m.round[0]);

        game.Do("press tapToContinueBtn", "wait 1");
        Assert.Equal(2, m.round[0]);
    }

    [Fact]
    public void GasHeldThroughGreenIsARedLight()
    {
        using var game = new Game();
        game.StartRace();
        // Keeping the gas down through green is a red light: the player is disqualified and no
        // prize is paid.
        game.Race(holdThroughGreen: true);
        GameManager m = Game.Manager;
        Assert.True(m.player.isDisqualified);
        Assert.Contains("REDLIGHT", game.Screen);
        Assert.Equal(0, (int)m.credits);
    }

    [Fact]
    public void AWonFinalRaisesTheLevelAndALossPutsTheRoundBack()
    {
        using var game = new Game();
        game.StartRace();
        GameManager m = Game.Manager;
        // Setting the round to 4 makes this race the final. Winning it raises the level from 0 to
        // 1 and pays 500, and continuing resets the round to 1.
        m.round[0] = 4;
        game.Race();
        Assert.True(m.player.wonFinal);
        Assert.Equal(1, m.level[0]);
        Assert.Contains("[LEVEL UP]", game.Screen);
        Assert.Equal(500, (int)m.credits);
        game.Do("press tapToContinueBtn", "wait 1");
        Assert.Equal(1, m.round[0]);

        m.round[0] = 3;
        // After the burnout the gas stays off for 12 s, so the player starts late and loses. The
        // 50-credit loss prize is added to the 500, and the round goes back to 1.
        game.Do("press tapToContinueBtn", "until gasPedal 5", "gas on", "wait 1.5", "gas off", "wait 12", "gas on", "wait 15");
        Assert.False(m.player.hasWon);
        Assert.Equal(500 + 50, (int)m.credits);
        game.Do("press tapToContinueBtn", "wait 1");
        Assert.Equal(1, m.round[0]);
    }

    [Fact]
    public void ThePauseMenuRestartsOrLeavesTheRace()
    {
        using var game = new Game();
        game.StartRace();
        GameManager m = Game.Manager;
        game.Do("press tapToContinueBtn", "wait 1", "press backBtn");
        Assert.True(game.Shows("resumeBtn"));
        // Pausing stops time completely, and resuming sets it back to normal speed.
        Assert.Equal(0f, UnityEngine.Time.timeScale);
        game.Do("press resumeBtn");
        Assert.Equal(1f, UnityEngine.Time.timeScale);

        // Restarting mid-run returns the game to tapToContinue, with the car back at its spawn
        // point along z.
        game.Do("gas on", "wait 1.5", "gas off", "wait 4", "press backBtn", "press restartBtn", "wait 1");
        Assert.Equal(GameMode.tapToContinue, m.gameState);
        Assert.Equal(m.spawnPoint[m.player.laneId].position.z, m.player.go.transform.position.z);
        Assert.True(game.Shows("tapToContinueBtn"));

        game.Do("press backBtn", "press leaveBtn", "wait 2");
        Assert.Equal(GameMode.mainmenu, m.gameState);
        Assert.True(game.Shows("singlePlayerBtn"));
        Assert.NotNull(m.track);
        // Leaving keeps the track loaded and puts the car back at its full spawn position.
        Assert.Equal(m.spawnPoint[m.player.laneId].position, m.player.go.transform.position);
    }
}
