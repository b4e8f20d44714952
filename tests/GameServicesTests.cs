/*
 * Drives the game through stage-2 engine and tire purchases and a won race, then opens the game
 * services menu and checks the leaderboard and achievement text it prints. The second test makes
 * the automatic sign-in fail, so the leaderboards button has to sign the player in before it lists
 * anything. Each environment variable is set before the Game is built and cleared in a finally
 * block, so later tests start without it even when an assertion throws.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

public class GameServicesTests
{
    [Fact]
    public void AfterAWonRaceTheLeaderboardsAndAchievementsShowWhatTheGameReported()
    {
        Environment.SetEnvironmentVariable("PGS_PLAYER_NAME", "Kim Lee");
        try
        {
            using var game = new Game();
            game.Do("wait 1");
            GameManager m = Game.Manager;
            // 5000 credits are enough for both stage-2 buys, which is where the FIRST UPGRADE
            // unlock and the MOTORHEAD step count of 2 come from.
            m.credits = 5000;
            game.Do("press garageBtn", "press engineBtn", "press nextBtn", "press buyButton", "press okButton",
                "press tireBtn", "press nextBtn", "press buyButton", "press okButton", "press backBtn");
            game.StartRace();
            game.Race();
            Assert.True(m.player.hasWon);
            game.Do("press tapToContinueBtn", "wait 1", "press backBtn", "press leaveBtn", "wait 2");
            // The player name from PGS_PLAYER_NAME is shown upper-cased on the main menu.
            Assert.Equal("KIM LEE", game.Text("playerNameText"));

            string boards = game.Do("press gameServicesButton", "press leaderboardsBtn");
            Assert.Contains("Leaderboards of Kim Lee", boards);
            // Times and speeds go to the boards in thousandths, rounded; for example a bestET of
            // 4.5123 is reported as 4512. The trailing "\n" in the expected line makes the match
            // exact, so a score of 1 cannot match a line that reads 10.
            foreach (var (board, score) in new (string, long)[] {
                ("ET_RECORD", (long)Math.Round(m.player.bestET * 1000)), ("CAREER_BEST_SPEED", (long)Math.Round(m.player.bestMPH * 1000)),
                ("CAREER_STARTS", 1), ("CAREER_WINS", 1), ("LEVEL_WORLDWIDE_NATIONALS", 1), ("LEVEL_XTREME_PRO_CHAMPIONSHIP", 1),
                ("CREDITS", (int)m.credits), ("MULTIPLAYER_WINS", 0) })
                Assert.Contains("YOUR_LEADERBOARD_ID_" + board + ": " + score + "\n", boards);

            string achievements = game.Do("press achievementsBtn");
            // Each achievement line ends with its state: "unlocked", "revealed" with a steps
            // count, or plain "revealed" followed directly by a newline.
            Assert.Contains("FIRST UPGRADE (ach.2): unlocked", achievements);
            Assert.Contains("MOTORHEAD (ach.7): revealed, steps 2/45", achievements);
            Assert.Contains("CAREER (ach.0): revealed, steps 1/4", achievements);
            Assert.Contains("ONLINE WINNER (ach.1): revealed\n", achievements);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PGS_PLAYER_NAME", null);
        }
    }

    [Fact]
    public void SignedOutTheLeaderboardsButtonSignsInFirst()
    {
        Environment.SetEnvironmentVariable("PGS_SIGNIN_FAILS", "1");
        try
        {
            using var game = new Game();
            game.Do("wait 1");
            Assert.False(Prime31.PlayGameServices.isSignedIn());
            // While signed out, the name falls back to PLAYER followed by exactly four digits.
            Assert.Matches(new Regex("^PLAYER[0-9]{4}$"), game.Text("playerNameText"));

            // The 0.1 s wait gives the sign-in started by the leaderboards button time to finish
            // before the signed-in state is checked.
            string said = game.Do("press gameServicesButton", "press leaderboardsBtn", "wait 0.1");
            Assert.True(Prime31.PlayGameServices.isSignedIn());
            Assert.Contains("[Play Games] Leaderboards of Player One", said);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PGS_SIGNIN_FAILS", null);
        }
    }
}
