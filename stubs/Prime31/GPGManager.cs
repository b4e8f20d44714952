// Stand-in for Prime31's GPGManager (Play Game Services events) and the GPG data classes it hands out.
using System;

namespace Prime31
{
    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
        public static event Action<string> loadSnapshotFailedEvent;
        public static event Action saveSnapshotSucceededEvent;
        public static event Action<string> saveSnapshotFailedEvent;
        public static event Action<GPGSnapshotMetadata> snapshotListUserSelectedSnapshotEvent;
        public static event Action snapshotListUserRequestedNewSnapshotEvent;

        internal static void OnAuthenticationSucceeded(string playerId) { authenticationSucceededEvent?.Invoke(playerId); }
        internal static void OnLoadSnapshotSucceeded(GPGSnapshot snapshot) { loadSnapshotSucceededEvent?.Invoke(snapshot); }
        internal static void OnLoadSnapshotFailed(string error) { loadSnapshotFailedEvent?.Invoke(error); }
        internal static void OnSaveSnapshotSucceeded() { saveSnapshotSucceededEvent?.Invoke(); }
        internal static void OnSaveSnapshotFailed(string error) { saveSnapshotFailedEvent?.Invoke(error); }
        internal static void OnSnapshotSelected(GPGSnapshotMetadata metadata) { snapshotListUserSelectedSnapshotEvent?.Invoke(metadata); }
        internal static void OnNewSnapshotRequested() { snapshotListUserRequestedNewSnapshotEvent?.Invoke(); }
    }

    public class GPGPlayerInfo
    {
        public string name = "";
        public string playerId = "";
    }

    public class GPGAchievementMetadata
    {
        public const int STATE_UNLOCKED = 0, STATE_REVEALED = 1, STATE_HIDDEN = 2;
        public string achievementId;
        public string name;
        public int state;
        public int completedSteps;
        public int totalSteps;
    }

    public class GPGSnapshotMetadata
    {
        public string name;
        public string description;
        public long lastModifiedTimestamp; // milliseconds since 1970 (UTC)
    }

    public class GPGSnapshot
    {
        public GPGSnapshotMetadata metadata;
        public byte[] snapshotData;
    }

    /// <summary>
    /// Only MostRecentlyModified is defined here, while Play Games Services also offers other
    /// conflict policies, such as manual resolution.
    /// </summary>
    public enum GPGSnapshotConflictPolicy
    {
        MostRecentlyModified
    }
}
