/*
 * Checks what survives Game.Restart, what a new install gets back from the cloud snapshot, how the
 * older save keys are taken over, and how snapshots are picked from the saved-games list. Kept
 * flattens the saved state into one string, so a single comparison before and after a restart
 * covers every kept value. Game(folder) reuses an earlier game's folder, and deleting only its
 * save subfolder is what makes the next start a new install.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// What the save keeps, as one line: credits, records, stages, paint, helmet, lane, options.
    static string Kept()
    {
        GameManager m = Game.Manager;
        vehicle p = m.player;
        // The stages are joined with commas, such as "1,0,0", and the booleans print as True or
        // False, so the order of the fields here is the order of the expected strings.
        return string.Join(" ", (int)m.credits, p.bestRT, p.bestET, p.bestMPH, p.wins, m.raceCount, m.round[0], m.level[0],
            m.inventory[(int)itemCategory.track].items[0].opponents[0].wins, string.Join(",", p.upgradeStages), p.liveryId, p.helmetId, p.laneId,
            m.soundOption, m.tiltSteering, m.SteeringSensitivity, UIManager.Instance.optionsMenu.touchPressurePercent);
    }

    /// A won race on track 1, then back to the main menu through the pause menu (a hard save).
    static void WinAndLeave(Game game)
    {
        game.StartRace();
        game.Race();
        Assert.True(Game.Manager.player.hasWon);
        game.Do("press tapToContinueBtn", "wait 1", "press backBtn", "press leaveBtn", "wait 2");
    }

    [Fact]
    public void ARestartKeepsCreditsRecordsStagesPaintHelmetLaneAndOptions()
    {
        using var game = new Game();
        game.Do("wait 1");
        Game.Manager.credits = 5000;
        game.Do("press garageBtn", "press engineBtn", "press nextBtn", "press buyButton", "press okButton",
            "press paintBtn", "press nextBtn", "press buyButton", "press helmetsBtn", "press nextBtn", "press buyButton",
            "press backBtn", "press optionsBtn", "press soundCheckbox", "press tiltSteeringCheckbox", "press sensitivityPlusBtn",
            "press optionsBackBtn");
        game.StartRace();
        game.Race();
        Assert.True(Game.Manager.player.hasWon);
        string kept = Kept();
        // The tail of the string reads: engine stage 2 stored as 1, paint 1, helmet 1, lane 1,
        // sound off, tilt off, sensitivity 1.01 after one plus press, and touch pressure 50.
        Assert.EndsWith(" 1,0,0 1 1 1 False False 1.01 50", kept);
        string credits = game.Text("creditsText");

        game.Do("quit");
        game.Restart();
        game.Do("wait 1");
        // The save folder is still there, so the restarted game is not a new install.
        Assert.False(Welmenia.SaveSystem.isNewInstall);
        Assert.Equal(kept, Kept());
        Assert.Equal(credits, game.Text("creditsText"));
        game.Do("press optionsBtn");
        Assert.Equal("101%", game.Text("sensitivityLabel"));
    }

    [Fact]
    public void ANewInstallSignsInAndRestoresTheCloudSnapshot()
    {
        string folder;
        string kept;
        using (var game = new Game())
        {
            folder = game.Folder;
            WinAndLeave(game);
            kept = Kept();
        }
        // Only the save subfolder is deleted; the rest of the folder is reused, so the next start
        // is a new install that restores the snapshot. That snapshot holds the won race's 150
        // credits.
        Directory.Delete(Path.Combine(folder, "save"), true);

        using var again = new Game(folder);
        Assert.True(Welmenia.SaveSystem.isNewInstall);
        again.Do("wait 1");
        Assert.Equal(kept, Kept());
        Assert.Equal("<sprite=\"credits icon\" index=0>150", again.Text("creditsText"));
    }

    [Fact]
    public void TheOlderVersionsKeysAreLoadedOnce()
    {
        // A fresh folder gets its save directory from PLAYER_DATA_DIR. The prefs are cleared and
        // then filled with the older keys, and "first run" keeps the start from counting as a new
        // install.
        string folder = Directory.CreateTempSubdirectory("game").FullName;
        Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", Path.Combine(folder, "save"));
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("first run", 1);
        ObscuredPrefs.SetInt("credits", 12345);
        ObscuredPrefs.SetInt("player engine_stage", 2);
        PlayerPrefs.SetInt("inventory_engine01", 1);
        PlayerPrefs.SetInt("inventory_engine02", 1);
        ObscuredPrefs.SetInt("player livery", 2);
        PlayerPrefs.SetInt("livery02", 1);
        ObscuredPrefs.SetInt("player helmet", 3);
        PlayerPrefs.SetInt("player lane", 1);
        PlayerPrefs.SetFloat("car00 best Lap Time", 5.5f);
        PlayerPrefs.SetInt("car00 wins", 7);
        PlayerPrefs.SetInt("track00 round", 3);
        PlayerPrefs.SetInt("soundOption", 1);
        PlayerPrefs.SetFloat("WJDKL7Q", 1.2f);
        PlayerPrefs.SetString("fallbackPlayername", "PLAYER0042");
        PlayerPrefs.Save();

        using var game = new Game(folder);
        game.Do("wait 1");
        GameManager m = Game.Manager;
        Assert.False(Welmenia.SaveSystem.isNewInstall);
        // The older keys come through as 12345 credits, a best ET of 5.5, 7 wins, round 3, stages
        // 2,0,0, paint 2, helmet 3, lane 1 and sensitivity 1.2. The older soundOption of 1 reads
        // as False here, and the credits are shown with digit grouping.
        Assert.Equal("12345 0 5.5 0 7 0 3 0 0 2,0,0 2 3 1 False True 1.2 50", Kept());
        Assert.Equal("<sprite=\"credits icon\" index=0>12,345", game.Text("creditsText"));

        // Sound is flipped and the game restarted. If the older keys were read again at start they
        // would bring back the earlier sound value, and the two strings would differ.
        game.Do("press optionsBtn", "press soundCheckbox", "press optionsBackBtn");
        Assert.True(m.soundOption);
        string kept = Kept();
        game.Restart();
        game.Do("wait 1");
        Assert.Equal(kept, Kept());
    }

    /// The saved-games list as the game services menu opens it; returns the names it lists.
    static string[] SavedGames(Game game)
    {
        string list = game.Do("press gameServicesButton", "press savedGamesBtn");
        Assert.Contains("+. new saved game", list);
        // Snapshot lines are those longer than five characters that start with a digit once
        // trimmed, and the name is their second word: "1. default_saved_game" gives
        // "default_saved_game". The "+. new saved game" line starts with '+', so it is left out.
        return list.Split('\n').Where(l => l.Length > 5 && char.IsDigit(l.Trim()[0]))
            .Select(l => l.Trim().Split(' ')[1]).ToArray();
    }

    [Fact]
    public void ThePickedSnapshotLoadsAndANewOneSavesUnderANewName()
    {
        using var game = new Game();
        WinAndLeave(game);
        Assert.Equal(new[] { "default_saved_game" }, SavedGames(game));
        // newsave creates a second snapshot, and the 1000-credit engine purchase made afterwards,
        // which takes 5000 down to 4000, is saved into it.
        game.Do("newsave", "wait 0.2", "press closeGameServicesBtn", "wait 1");
        Game.Manager.credits = 5000;
        game.Do("press garageBtn", "press engineBtn", "press nextBtn", "press buyButton", "press okButton", "press backBtn", "wait 1");
        Assert.Equal(4000, (int)Game.Manager.credits);

        string[] names = SavedGames(game);
        Assert.Equal(2, names.Length);
        // The new snapshot is listed first and the default one second.
        Assert.Equal("default_saved_game", names[1]);
        // Picking the default snapshot loads its state: the won race's 150 credits and one win,
        // with the credits text updated to match.
        game.Do("pick default_saved_game", "wait 0.2");
        Assert.Equal(150, (int)Game.Manager.credits);
        Assert.Equal(1, Game.Manager.player.wins);
        Assert.Equal("<sprite=\"credits icon\" index=0>150", game.Text("creditsText"));

        game.Do("press savedGamesBtn", "pick " + names[0], "wait 0.2");
        Assert.Equal(4000, (int)Game.Manager.credits);
    }

    [Fact]
    public void ASnapshotHoldingAnotherTypeIsRefused()
    {
        using var game = new Game();
        WinAndLeave(game);
        var stream = new MemoryStream();
#pragma warning disable SYSLIB0011
        // A snapshot whose dictionary holds the credits as a string is written straight through
        // the game services API, bypassing the game's own save.
        new BinaryFormatter().Serialize(stream, new System.Collections.Generic.Dictionary<string, object> { ["credits"] = "99999" });
#pragma warning restore SYSLIB0011
        Prime31.PlayGameServices.saveSnapshot("other", true, stream.ToArray(), "", Prime31.GPGSnapshotConflictPolicy.MostRecentlyModified);
        game.Do("wait 0.2");
        Assert.Contains("other", SavedGames(game));

        var errors = new StringWriter();
        TextWriter console = Console.Error;
        // Console.Error is redirected only while the snapshot is picked, so that the load error
        // can be read. The refused load leaves the credits at 150.
        Console.SetError(errors);
        game.Do("pick other", "wait 0.2");
        Console.SetError(console);
        Assert.Contains("Unexpected type in saved game data", errors.ToString());
        Assert.Equal(150, (int)Game.Manager.credits);
    }

    [Fact]
    public void ANewSavedGameAskedForBeforeAnyRaceHoldsTheGameAndTakesTheLaterSaves()
    {
        using var game = new Game();
        game.Do("wait 1");
        Game.Manager.credits = 5000;
        Assert.Empty(SavedGames(game));
        game.Do("newsave", "wait 0.2", "press closeGameServicesBtn", "wait 1",
            "press garageBtn", "press engineBtn", "press nextBtn", "press buyButton", "press okButton", "press backBtn", "wait 1");
        // The credits are zeroed only in memory, so the 4000 and the engine stage that come back
        // show that the early snapshot kept the later saves.
        Game.Manager.credits = 0;

        string name = Assert.Single(SavedGames(game));
        game.Do("pick " + name, "wait 0.2");
        Assert.Equal(4000, (int)Game.Manager.credits);
        Assert.Equal(1, Game.Manager.player.upgradeStages[UpgradeType.ENGINE]);
    }
}
