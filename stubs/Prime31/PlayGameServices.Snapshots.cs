// Stand-in for Prime31's PlayGameServices saved games: snapshot files in the cloud folder; the native list prints and the host picks.
using System;
using System.Collections.Generic;
using System.IO;

namespace Prime31
{
    public static partial class PlayGameServices
    {
        // Host hooks: whether the saved-games list is showing, and its entries in the printed order (1 = first).
        public static bool snapshotListOpen;
        public static List<GPGSnapshotMetadata> snapshotList = new List<GPGSnapshotMetadata>();
        static bool snapshotListAllowsAdd;

        // Relative to the cloud folder; the name is escaped so that any name makes a valid file name.
        static string SnapshotFile(string name, string extension)
        {
            return Path.Combine("snapshots", Uri.EscapeDataString(name) + extension);
        }

        /// <summary>
        /// conflictPolicy is ignored in this stub, whereas Play Games uses it to settle conflicting
        /// versions of a saved game.
        /// </summary>
        public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
        {
            string error = null;
            if (!signedIn)
                error = "Not signed in";
            else if (!createIfMissing && !File.Exists(Cloud.PathOf(SnapshotFile(snapshotName, ".bin"))))
                error = "No snapshot named " + snapshotName;
            else
            {
                try
                {
                    var metadata = new GPGSnapshotMetadata
                    {
                        name = snapshotName, description = description,
                        lastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
                    };
                    Cloud.Write(SnapshotFile(snapshotName, ".json"), metadata);
                    File.WriteAllBytes(Cloud.PathOf(SnapshotFile(snapshotName, ".bin")), data);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    error = e.Message;
                }
            }
            ServiceRunner.Later(() =>
            {
                if (error == null)
                    GPGManager.OnSaveSnapshotSucceeded();
                else
                    GPGManager.OnSaveSnapshotFailed(error);
            });
        }

        public static void loadSnapshot(string snapshotName)
        {
            GPGSnapshot snapshot = null;
            string error = null;
            if (!signedIn)
                error = "Not signed in";
            else if (!File.Exists(Cloud.PathOf(SnapshotFile(snapshotName, ".bin"))))
                error = "No snapshot named " + snapshotName;
            else
                snapshot = new GPGSnapshot
                {
                    metadata = Cloud.Read<GPGSnapshotMetadata>(SnapshotFile(snapshotName, ".json")),
                    snapshotData = File.ReadAllBytes(Cloud.PathOf(SnapshotFile(snapshotName, ".bin")))
                };
            ServiceRunner.Later(() =>
            {
                if (snapshot != null)
                    GPGManager.OnLoadSnapshotSucceeded(snapshot);
                else
                    GPGManager.OnLoadSnapshotFailed(error);
            });
        }

        /// <summary>
        /// In this stub, allowDelete is ignored and the list is printed to the console, whereas the
        /// real call opens Play Games' own saved-games screen. The player's choice comes back only
        /// through the host hooks ChooseSnapshot and RequestNewSnapshot, which the real plug-in
        /// does not have.
        /// </summary>
        public static void showSnapshotList(int maxSavedGamesToShow, string title, bool allowAddButton, bool allowDelete)
        {
            if (!signedIn)
                return;
            var all = new List<GPGSnapshotMetadata>();
            string folder = Cloud.PathOf("snapshots");
            if (Directory.Exists(folder))
                foreach (var file in Directory.GetFiles(folder, "*.json"))
                    all.Add(Cloud.Read<GPGSnapshotMetadata>(Path.Combine("snapshots", Path.GetFileName(file))));
            all.Sort((a, b) => b.lastModifiedTimestamp.CompareTo(a.lastModifiedTimestamp));
            snapshotList = all.GetRange(0, Math.Min(Math.Max(maxSavedGamesToShow, 0), all.Count));
            snapshotListAllowsAdd = allowAddButton;
            snapshotListOpen = true;

            Console.WriteLine("[Play Games] " + title);
            for (int i = 0; i < snapshotList.Count; i++)
            {
                var m = snapshotList[i];
                var time = DateTimeOffset.FromUnixTimeMilliseconds(m.lastModifiedTimestamp).LocalDateTime;
                Console.WriteLine("  " + (i + 1) + ". " + m.name + " - " + m.description + " - " + time.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (snapshotList.Count == 0)
                Console.WriteLine("  (no saved games)");
            if (allowAddButton)
                Console.WriteLine("  +. new saved game");
        }

        // Host hook: the player picks a listed snapshot; false if the list is not showing or does not list it.
        public static bool ChooseSnapshot(string name)
        {
            var metadata = snapshotListOpen ? snapshotList.Find(m => m.name == name) : null;
            if (metadata == null)
                return false;
            snapshotListOpen = false;
            ServiceRunner.Later(() => GPGManager.OnSnapshotSelected(metadata));
            return true;
        }

        // Host hook: the player presses the list's new-saved-game button; false if the list is not showing or has none.
        public static bool RequestNewSnapshot()
        {
            if (!snapshotListOpen || !snapshotListAllowsAdd)
                return false;
            snapshotListOpen = false;
            ServiceRunner.Later(GPGManager.OnNewSnapshotRequested);
            return true;
        }
    }
}
