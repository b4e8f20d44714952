// Online races over the relay that stands in for the Photon cloud; the test plays the other player's game on the wire.
using System;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

public class MultiplayerTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the system pick a free port, which is read from relay.Port after Start. xUnit
    /// builds a new instance for each test, so every test gets its own relay.
    /// </summary>
    readonly PhotonRelay relay = new PhotonRelay("127.0.0.1:0");

    public MultiplayerTests()
    {
        relay.Start();
        // The game picks up PHOTON_RELAY when it starts, so it is set here, before any Game is
        // built.
        Environment.SetEnvironmentVariable("PHOTON_RELAY", "127.0.0.1:" + relay.Port);
    }

    public void Dispose()
    {
        relay.Stop();
        Environment.SetEnvironmentVariable("PHOTON_RELAY", null);
    }

    /// Lets the game run until done() holds (network messages take real time to come).
    static void Until(Game game, Func<bool> done, string what)
    {
        // 60 s of wall-clock time is the limit. Each pass advances the game by 0.02 s and sleeps 2
        // ms, so messages coming over the network have real time to arrive.
        DateTime end = DateTime.UtcNow.AddSeconds(60);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what);
            game.Do("wait 0.02");
            Thread.Sleep(2);
        }
    }

    /// The other player's game in a room with the game: once the game has loaded the race and sent its data,
    /// the other's data, its car, and its accept. Returns the game's data as the other player got it.
    static JsonObject Opponent(Game game, PhotonRelayClient peer)
    {
        Assert.True(peer.Connect());
        peer.SetName("Rival");
        Assert.True(peer.JoinOrCreate());
        JsonObject init = null;
        // WaitFor with a timeout of 0 only polls. The assignment inside the lambda keeps the
        // message that ended the wait, and that message is what this method returns.
        Until(game, () => (init = peer.WaitFor(o => (string)o["method"] == "init_local_MP_race", 0)) != null, "the game's data");
        // The rival's race data: its name and the 5.5 and 3 that the race info screen is later
        // expected to show.
        peer.Rpc(1, "init_local_MP_race", PhotonTargets.OthersBuffered, 1, 1, "Rival", 5.5f, 180f, 3, 60f);
        // The car's id is the peer's actor number times 1000 plus 1; actor 2, for example, gets
        // 2001. setupAsNetworkVehicle is sent to that same id.
        int car = peer.Actor * 1000 + 1;
        peer.Instantiate("Vehicles/Bases/mp player", car, Vector3.zero, Quaternion.identity);
        peer.Rpc(car, "setupAsNetworkVehicle", PhotonTargets.OthersBuffered, 2, 3, 1, 5, 7);
        // The accept screen appears only once the rival's data and car have both arrived. The
        // rival's accept then lights the game's accept light.
        Until(game, () => game.Shows("acceptBtn"), "the accept screen");
        peer.Rpc(1, "opponentAcceptedRace", PhotonTargets.Others);
        Until(game, () => game.Screen.Contains("[acceptLightOn]"), "the opponent's accept");
        return init;
    }

    /// Accept, burnout, both staged, launch on green (or stay off the gas).
    static void Launch(Game game, PhotonRelayClient peer, bool gas = true)
    {
        // The game accepts, waits up to 10 s for the pedal, and does a 1.5 s burnout. Meanwhile
        // the peer reports prestaged and then staged, and the game waits up to 30 s for the green
        // flare.
        game.Do("press acceptBtn", "until gasPedal 10", "gas on", "wait 1.5", "gas off");
        peer.Rpc(1, "updateNetworkPlayerState", PhotonTargets.OthersBuffered, (int)GameMode.prestaged);
        peer.Rpc(1, "updateNetworkPlayerState", PhotonTargets.OthersBuffered, (int)GameMode.staged);
        Until(game, () => Game.Manager.networkPlayerState == GameMode.staged, "the opponent staged");
        game.Do("until _flareP1green0 30");
        if (!gas)
            return;
        game.Do("gas on");
        // Pressing the gas right after green puts the game into racing. With gas false the method
        // returns before this, so the player never launches.
        Assert.Equal(GameMode.racing, Game.Manager.gameState);
    }

    [Fact]
    public void AnOnlineRaceShowsTheOpponentGivesBothTheSameResultAndThePrizeAndLeavingDisconnects()
    {
        using var game = new Game();
        GameManager m = Game.Manager;
        var peer = new PhotonRelayClient();
        game.Do("wait 1", "press multiplayerBtn");
        JsonObject init = Opponent(game, peer);

        Assert.Equal("RIVAL", game.Text("raceInfoCPU0"));
        Assert.Equal("5.500f", game.Text("raceInfoCPU1"));
        Assert.Equal("3", game.Text("raceInfoCPU3"));
        Assert.Equal("RIVERSIDE RACEWAY", game.Text("raceInfoUPPER1"));
        // Argument 2 of the game's own init_local_MP_race carries its player name, the same slot
        // in which the peer sent "Rival".
        Assert.Equal(m.player.playername, (string)init["args"][2]);
        Assert.NotNull(m.networkPlayer.controller);

        Launch(game, peer);
        // The rival finishes with 4.0 and 0.1. The game's own finish values must add up to more
        // than 4.1, so the game loses and shows 4.000f for the rival.
        peer.Rpc(1, "networkPlayerFinishRace", PhotonTargets.OthersBuffered, 4.0f, 0.1f, 200f, false);
        Until(game, () => m.networkPlayerState == GameMode.finished, "the opponent's finish");
        game.Do("until joinRaceButton 15", "press joinRaceButton");
        Assert.StartsWith("READY IN", game.Text("joinRaceCountdown"));
        Assert.Equal(2, PhotonNetwork.room.playerCount);

        JsonObject finish = peer.WaitForRpc("networkPlayerFinishRace");
        Assert.True((float)finish["args"][0] + (float)finish["args"][1] > 4.1f);
        Assert.False(m.player.hasWon);
        Assert.Equal("4.000f", game.Text("raceInfoCPU2"));
        // A new game starts with no credits, so after the loss the credits equal the multiplayer
        // loss prize for the best unlocked track.
        Assert.Equal(m.prizeLoss_MP[m.getBestTrackUnlocked()], (int)m.credits);
        float best = m.player.ET;

        // After 3.5 s the join-race countdown has run out and the button offers a new race.
        game.Do("wait 3.5");
        Assert.Equal("TAP FOR NEW RACE", game.Text("tapForNewRace"));
        game.Do("press joinRaceButton");
        // The peer sees a "leave" message when the game goes back to matchmaking.
        Until(game, () => peer.WaitFor("leave", 0) != null, "the game back to matchmaking");
        game.Do("wait 1");
        Assert.Contains("SEARCHING FOR OPPONENT", game.Text("feedbackLabel"));
        game.Do("press backBtn", "press leaveBtn", "wait 2");
        Assert.True(game.Shows("singlePlayerBtn"));
        // Leaving through the pause menu also disconnects the game.
        Assert.False(PhotonNetwork.connected);
        game.Restart();
        // The multiplayer records are saved: the best ET is this race's ET, there are no wins, and
        // one race has been counted.
        Assert.Equal(best, Game.Manager.player.bestET_MP);
        Assert.Equal(0, Game.Manager.player.wins_MP);
        Assert.Equal(1, Game.Manager.raceCount_MP);
    }

    [Fact]
    public void AnOpponentWhoLeavesBeforeTheRaceSendsThePlayerBackToMatchmakingDuringItIsDisqualified()
    {
        using var game = new Game();
        GameManager m = Game.Manager;
        game.Do("wait 1", "press multiplayerBtn");
        var first = new PhotonRelayClient();
        Opponent(game, first);
        // A rival that leaves before the race makes the game open a room of its own again, hide
        // the accept button and go back to searching.
        first.Close();
        Until(game, () => PhotonNetwork.room != null && PhotonNetwork.room.open, "a room of its own");
        Assert.False(game.Shows("acceptBtn"));
        Assert.Contains("SEARCHING FOR OPPONENT", game.Text("feedbackLabel"));

        var second = new PhotonRelayClient();
        Opponent(game, second);
        Launch(game, second);
        // A rival that leaves after the launch is disqualified once 10 s have passed, and the
        // player gets the win prize and one multiplayer win.
        second.Close();
        Until(game, () => PhotonNetwork.otherPlayers.Length == 0, "the opponent gone");
        game.Do("wait 10");
        Assert.True(m.networkPlayer.isDisqualified);
        Assert.True(m.player.hasWon);
        Assert.Equal(m.prizeWin_MP[m.getBestTrackUnlocked()], (int)m.credits);
        Assert.Equal(1, m.player.wins_MP);
    }

    [Fact]
    public void APlayerWhoStaysOffTheGasAfterTheOpponentFinishedIsOutInEveryRace()
    {
        using var game = new Game();
        GameManager m = Game.Manager;
        game.Do("wait 1", "press multiplayerBtn");
        // Each of the two races uses a new peer, so the test also checks that the player is
        // disqualified after going back into multiplayer. Because the player never presses the
        // gas, 6 s after the rival's finish is enough for the disqualification.
        for (int race = 0; race < 2; race++)
        {
            var peer = new PhotonRelayClient();
            Opponent(game, peer);
            Launch(game, peer, gas: false);
            peer.Rpc(1, "networkPlayerFinishRace", PhotonTargets.OthersBuffered, 4.0f, 0.1f, 200f, false);
            Until(game, () => m.networkPlayerState == GameMode.finished, "the opponent's finish");
            game.Do("wait 6");
            Assert.True(m.player.isDisqualified, "race " + race);
            game.Do("press backBtn", "press leaveBtn", "wait 2", "press multiplayerBtn");
            peer.Close();
        }
    }

    [Fact]
    public void WithoutTheRelayMatchmakingEndsWithNoConnection()
    {
        // The relay is stopped before the game starts. 35 s is long enough for matchmaking to give
        // up and report that there is no connection.
        relay.Stop();
        using var game = new Game();
        game.Do("wait 1", "press multiplayerBtn", "wait 35");
        Assert.Contains("NO CONNECTION TRY AGAIN", game.Text("feedbackLabel"));
        Assert.False(PhotonNetwork.connected);
        Assert.False(Game.Manager.Matchmaker.matchmaking);
    }
}
