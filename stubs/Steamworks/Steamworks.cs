// Stand-in for Steamworks.NET and its SteamManager helper. Steam is a platform that is not rebuilt:
// a signed-in user whose name is the STEAM_PERSONA_NAME environment setting (default "player"),
// workshop items as folders under the save path, DLC answered as not owned.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => true;
}

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public override string ToString() => m_AppId.ToString();
    }

    public struct PublishedFileId_t
    {
        public ulong m_PublishedFileId;
        public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }
        public override string ToString() => m_PublishedFileId.ToString();
    }

    public static class SteamAPI
    {
        public static bool Init() => true;
        public static void Shutdown() => Debug.Log("steam: shut down");
        public static void RunCallbacks() { }
    }

    public enum EActivateGameOverlayToWebPageMode { k_EActivateGameOverlayToWebPageMode_Default, k_EActivateGameOverlayToWebPageMode_Modal }

    public static class SteamFriends
    {
        public static string GetPersonaName() => Environment.GetEnvironmentVariable("STEAM_PERSONA_NAME") ?? "player";
        /// <summary>The overlay is not drawn: the page it would show is logged.</summary>
        public static void ActivateGameOverlayToWebPage(string pchURL, EActivateGameOverlayToWebPageMode eMode) => Debug.Log("steam overlay: " + pchURL);
    }

    public static class SteamApps
    {
        static readonly System.Collections.Generic.HashSet<uint> owned = new System.Collections.Generic.HashSet<uint>();
        /// <summary>For tests only: marks a DLC as owned.</summary>
        public static void TestSetDlcOwned(AppId_t app, bool is_owned) { if (is_owned) owned.Add(app.m_AppId); else owned.Remove(app.m_AppId); }
        public static bool BIsDlcInstalled(AppId_t app) => owned.Contains(app.m_AppId);
    }

    /// <summary>Workshop items are the folders under [save path]/workshop/, named by their id.</summary>
    public static class SteamUGC
    {
        internal static string Root => Application.persistentDataPath + "/workshop";
        static PublishedFileId_t[] Items() => !Directory.Exists(Root) ? new PublishedFileId_t[0] :
            Directory.GetDirectories(Root).Select(Path.GetFileName).Where(n => ulong.TryParse(n, out _)).Select(n => new PublishedFileId_t(ulong.Parse(n))).OrderBy(i => i.m_PublishedFileId).ToArray();

        public static uint GetNumSubscribedItems(bool bIncludeLocallyDisabled = false) => (uint)Items().Length;
        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries, bool bIncludeLocallyDisabled = false)
        {
            PublishedFileId_t[] items = Items();
            uint n = Math.Min(cMaxEntries, (uint)Math.Min(items.Length, pvecPublishedFileID.Length));
            Array.Copy(items, pvecPublishedFileID, n);
            return n;
        }
        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            string dir = Root + "/" + nPublishedFileID.m_PublishedFileId;
            bool found = Directory.Exists(dir);
            pchFolder = found ? dir : "";
            punSizeOnDisk = found ? (ulong)new DirectoryInfo(dir).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) : 0;
            punTimeStamp = found ? (uint)new DateTimeOffset(Directory.GetLastWriteTimeUtc(dir)).ToUnixTimeSeconds() : 0;
            return found;
        }
    }
}

namespace Steamworks
{
    public enum ETimelineEventClipPriority { k_ETimelineEventClipPriority_Invalid, k_ETimelineEventClipPriority_None, k_ETimelineEventClipPriority_Standard, k_ETimelineEventClipPriority_Featured }

    /// <summary>Keeps the timeline events added, and logs each.</summary>
    public static class SteamTimeline
    {
        public static readonly System.Collections.Generic.List<string> Events = new System.Collections.Generic.List<string>();
        public static void AddInstantaneousTimelineEvent(string title, string description, string icon, uint priority, float startOffsetSeconds, ETimelineEventClipPriority clipPriority)
        {
            Events.Add(title + "|" + description + "|" + icon);
            Debug.Log("steam timeline: " + title + " (" + icon + ")");
        }
        public static void AddRangeTimelineEvent(string title, string description, string icon, uint priority, float startOffsetSeconds, float duration, ETimelineEventClipPriority clipPriority)
        {
            Events.Add(title + "|" + description + "|" + icon + "|" + startOffsetSeconds + "+" + duration);
            Debug.Log("steam timeline range: " + title + " (" + icon + ") " + startOffsetSeconds + "s for " + duration + "s");
        }
    }
}

namespace Steamworks
{
    /// <summary>Achievements are kept for the signed-in user, in a file under the save path.</summary>
    public static partial class SteamUserStats
    {
        static string AchievementsFile => Application.persistentDataPath + "/steam_achievements.txt";
        static System.Collections.Generic.HashSet<string> Unlocked() =>
            new System.Collections.Generic.HashSet<string>(File.Exists(AchievementsFile) ? File.ReadAllLines(AchievementsFile) : new string[0]);

        public static bool GetAchievement(string pchName, out bool pbAchieved) { pbAchieved = Unlocked().Contains(pchName); return true; }
        public static bool SetAchievement(string pchName)
        {
            var all = Unlocked();
            if (all.Add(pchName)) { File.WriteAllLines(AchievementsFile, all.OrderBy(a => a)); Debug.Log("steam: achievement " + pchName); }
            return true;
        }
        public static bool StoreStats() => true;
    }
}
