/*
 * Drives a fresh Game by text commands and checks the main menu, the two cars on their spawn lanes
 * and the exit prompt. A restart then shows that the save persists: the install is no longer new
 * and the name reads PLAYER ONE.
 */
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartsOnTheMainMenuWithTheCarsOnTrackOneAndQuitsFromTheExitPrompt()
    {
        using var game = new Game();
        game.Do("wait 1");
        Assert.True(game.Shows("singlePlayerBtn"));
        Assert.Equal("<sprite=\"credits icon\" index=0>0", game.Text("creditsText"));
        string name = game.Text("playerNameText");
        // A first run may show PLAYER with four digits, while the later run pins the name to
        // PLAYER ONE.
        Assert.Matches(new Regex("^PLAYER[0-9]{4}$|^PLAYER ONE$"), name);
        GameManager m = Game.Manager;
        Assert.Equal(m.spawnPoint[m.player.laneId].position, m.player.go.transform.position);
        Assert.Equal(m.spawnPoint[m.getOpponentLane()].position, m.CPUgo.transform.position);
        Assert.NotEqual(m.player.go.transform.position.x, m.CPUgo.transform.position.x);

        game.Do("escape");
        Assert.True(game.Shows("exitBtn"));
        game.Do("press cancelExitBtn");
        Assert.False(game.Shows("exitBtn"));
        game.Do("escape", "press exitBtn");
        Assert.True(UnityEngine.Engine.QuitRequested);

        game.Restart();
        game.Do("wait 1");
        Assert.False(Welmenia.SaveSystem.isNewInstall);
        Assert.Equal("PLAYER ONE", game.Text("playerNameText"));
    }
}
