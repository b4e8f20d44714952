// Starts the game as the phone does, then reads the player's typed commands, one a line (see README.md).
// "relay" instead starts the small relay that stands in for the Photon cloud.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Contains("relay"))
        {
            PhotonRelay.Run(CancellationToken.None);
            return 0;
        }
        bool fast = args.Contains("--fast");
        var host = new Host(fast);
        Console.Write(host.Start());
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!host.Quit)
        {
            // In real time the game goes on between commands; fast, it moves only when a command asks.
            if (lines.TryTake(out string command, fast ? Timeout.Infinite : 0))
                Console.Write(host.Do(command));
            else if (lines.IsCompleted)
                break;
            else
                host.Run(1);
        }
        host.Stop();
        return 0;
    }
}
