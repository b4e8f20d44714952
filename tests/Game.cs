// A game started through the host, as a player starts it: its own data and cloud folders, a fixed random seed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    public readonly string Folder;
    Host host;

    public Game(string folder = null, string seed = "7")
    {
        Folder = folder ?? Directory.CreateTempSubdirectory("game").FullName;
        Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", Path.Combine(Folder, "save"));
        Environment.SetEnvironmentVariable("PGS_CLOUD_DIR", Path.Combine(Folder, "cloud"));
        Environment.SetEnvironmentVariable("RANDOM_SEED", seed);
        Start();
    }

    void Start()
    {
        host = new Host(true);
        host.Start();
    }

    /// Quits as the player does and starts again on the same folders.
    public void Restart()
    {
        host.Stop();
        Start();
    }

    public string Do(params string[] commands)
    {
        return string.Concat(commands.Select(c => host.Do(c)));
    }

    public string Screen => host.Screen();

    /// The text of one object on the screen, null when it is not shown.
    public string Text(string name)
    {
        string line = Screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "));
        return line?.Substring(name.Length + 2);
    }

    public bool Shows(string name) => Host.FindActive(name) != null;

    public static GameManager Manager => GameManager.Instance;

    /// Track 1 from the main menu, in the given lane; the race screen waits for the tap to continue.
    public void StartRace(string lane = "leftLaneBtn", string track = "track01Btn")
    {
        Do("wait 1", "press singlePlayerBtn", "press " + lane, "press " + track, "until tapToContinueBtn 5", "wait 0.5");
    }

    /// A burnout with the pedal, then the gas lifted until the tree turns green and pressed again.
    public void Race(bool holdThroughGreen = false)
    {
        Do("press tapToContinueBtn", "until gasPedal 5", "gas on", "wait 1.5");
        if (holdThroughGreen)
            Do("wait 12");
        else
            Do("gas off", "until " + Green + " 30", "gas on");
        Do("wait 15", "gas off");
    }

    /// The player's green lamp on the tree: lane 1 is the tree's second side.
    public string Green => Manager.player.laneId == 1 ? "_flareP2green0" : "_flareP1green0";

    public void Dispose()
    {
        host.Stop();
    }
}
