// Stand-in for Steamworks.NET and its SteamManager helper. Steam is a platform that is not rebuilt:
// a signed-in user whose name is the STEAM_PERSONA_NAME environment setting (default "player"),
// workshop items as folders under the save path, DLC answered as not owned.
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    /// <summary>
    /// Always true in this stub, unlike SteamManager, which stays false until SteamAPI.Init has
    /// succeeded.
    /// </summary>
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
        /// <summary>
        /// Always succeeds here, unlike Steamworks.NET, which gives false when the Steam client is
        /// not running.
        /// </summary>
        public static bool Init() => true;
        public static void Shutdown() => Debug.Log("steam: shut down");
        /// <summary>
        /// Does nothing in this stub, unlike Steamworks.NET, which dispatches pending callbacks
        /// here; CallResult handlers fire from the engine's after-update hook instead.
        /// </summary>
        public static void RunCallbacks() { }
    }

    public enum EActivateGameOverlayToWebPageMode { k_EActivateGameOverlayToWebPageMode_Default, k_EActivateGameOverlayToWebPageMode_Modal }

    public static class SteamFriends
    {
        public static string GetPersonaName() => Environment.GetEnvironmentVariable("STEAM_PERSONA_NAME") ?? "player";
        /// <summary>The overlay is not drawn: the page it would show is logged.</summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend) => SteamUserStats.NameOf(steamIDFriend.m_SteamID);
        public static void ActivateGameOverlayToWebPage(string pchURL, EActivateGameOverlayToWebPageMode eMode) => Debug.Log("steam overlay: " + pchURL);
    }

    public static class SteamApps
    {
        static readonly HashSet<uint> owned = new HashSet<uint>();
        /// <summary>For tests only: marks a DLC as owned.</summary>
        public static void TestSetDlcOwned(AppId_t app, bool is_owned) { if (is_owned) owned.Add(app.m_AppId); else owned.Remove(app.m_AppId); }
        /// <summary>
        /// In this stub a DLC is owned only after TestSetDlcOwned; Steamworks.NET asks the Steam
        /// client about the user's licences.
        /// </summary>
        public static bool BIsDlcInstalled(AppId_t app) => owned.Contains(app.m_AppId);
    }

    /// <summary>Workshop items are the folders under [save path]/workshop/, named by their id.</summary>
    public static partial class SteamUGC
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
        /// <summary>
        /// cchFolderSize is ignored here, unlike Steamworks.NET, which limits the returned folder
        /// path to that many characters.
        /// </summary>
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
        public static readonly List<string> Events = new List<string>();
        /// <summary>
        /// Priority and clip priority are ignored here; only the log and the Events list record the
        /// event, unlike Steam, which marks the game recording's timeline.
        /// </summary>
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
        static HashSet<string> Unlocked() =>
            new HashSet<string>(File.Exists(AchievementsFile) ? File.ReadAllLines(AchievementsFile) : new string[0]);

        /// <summary>
        /// Returns true even for a name that no achievement has, unlike Steamworks.NET, which gives
        /// false for an unknown name.
        /// </summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved) { pbAchieved = Unlocked().Contains(pchName); return true; }
        public static bool SetAchievement(string pchName)
        {
            var all = Unlocked();
            if (all.Add(pchName)) { File.WriteAllLines(AchievementsFile, all.OrderBy(a => a)); Debug.Log("steam: achievement " + pchName); }
            return true;
        }
        /// <summary>
        /// Does nothing here because SetAchievement has already written the file; Steamworks.NET
        /// sends the changed stats to Steam here.
        /// </summary>
        public static bool StoreStats() => true;
    }
}

namespace Steamworks
{
    public struct SteamAPICall_t { public ulong m_SteamAPICall; }
    public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }
    public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }
    public struct CSteamID { public ulong m_SteamID; public CSteamID(ulong id) { m_SteamID = id; } }
    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal, k_ELeaderboardDataRequestGlobalAroundUser, k_ELeaderboardDataRequestFriends, k_ELeaderboardDataRequestUsers }
    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodNone, k_ELeaderboardUploadScoreMethodKeepBest, k_ELeaderboardUploadScoreMethodForceUpdate }

    public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess; public SteamLeaderboard_t m_hSteamLeaderboard; public int m_nScore;
        public byte m_bScoreChanged; public int m_nGlobalRankNew; public int m_nGlobalRankPrevious;
    }
    public struct LeaderboardScoresDownloaded_t { public SteamLeaderboard_t m_hSteamLeaderboard; public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
    public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nGlobalRank; public int m_nScore; public int m_cDetails; }

    /// <summary>Hands a call's result to its handler on a later frame, as Steam's callbacks arrive.</summary>
    public class CallResult<T>
    {
        static readonly List<(CallResult<T> owner, SteamAPICall_t call, APIDispatchDelegate handler)> pending = new List<(CallResult<T>, SteamAPICall_t, APIDispatchDelegate)>();
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        static CallResult()
        {
            Engine.AfterUpdate += () =>
            {
                foreach (var p in pending.Where(p => SteamUserStats.ReadyAt(p.call) < Time.frameCount).ToList())
                {
                    pending.Remove(p);
                    // bIOFailure is always false here, and the handler fires on the first update
                    // after the frame the call was made, not when Steam answers.
                    p.handler((T)SteamUserStats.Result(p.call), false);
                }
            };
            Engine.ResetHooks += () => pending.Clear();
        }
        APIDispatchDelegate created;
        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T> { created = func };
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            pending.RemoveAll(p => p.owner == this);
            if ((func ?? created) != null) pending.Add((this, hAPICall, func ?? created));
        }
    }

    /// <summary>
    /// Leaderboards keep what is uploaded, by board, in a file under the save path; any board name is
    /// found. The signed-in user is id 1; other players come from tests (TestAddEntry).
    /// </summary>
    public static partial class SteamUserStats
    {
        public class Entry { public ulong id; public string name; public int score; public bool friend; }
        static readonly Dictionary<ulong, (object result, int frame)> calls = new Dictionary<ulong, (object, int)>();
        static readonly List<string> board_names = new List<string>();
        static readonly List<Entry[]> downloads = new List<Entry[]>();
        static ulong next_call = 1;
        const ulong Me = 1;

        static string BoardsFile => Application.persistentDataPath + "/steam_leaderboards.json";
        static Dictionary<string, List<Entry>> Boards() => File.Exists(BoardsFile)
            ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, List<Entry>>>(File.ReadAllText(BoardsFile)) : new Dictionary<string, List<Entry>>();
        static List<Entry> Ranked(string board) => (Boards().TryGetValue(board, out var list) ? list : new List<Entry>()).OrderByDescending(e => e.score).ToList();

        /// <summary>For tests only: another player's score on a board.</summary>
        public static void TestAddEntry(string board, ulong id, string name, int score, bool friend)
        {
            var boards = Boards();
            if (!boards.ContainsKey(board)) boards[board] = new List<Entry>();
            boards[board].RemoveAll(e => e.id == id);
            boards[board].Add(new Entry { id = id, name = name, score = score, friend = friend });
            File.WriteAllText(BoardsFile, Newtonsoft.Json.JsonConvert.SerializeObject(boards));
        }
        internal static string NameOf(ulong id) => id == Me ? SteamFriends.GetPersonaName() : Boards().Values.SelectMany(b => b).FirstOrDefault(e => e.id == id)?.name ?? "";

        internal static SteamAPICall_t Call(object result)
        {
            ulong id = next_call++;
            calls[id] = (result, Time.frameCount);
            return new SteamAPICall_t { m_SteamAPICall = id };
        }
        internal static int ReadyAt(SteamAPICall_t call) => calls.TryGetValue(call.m_SteamAPICall, out var c) ? c.frame : int.MaxValue;
        internal static object Result(SteamAPICall_t call) => calls[call.m_SteamAPICall].result;

        static ulong BoardHandle(string name)
        {
            int i = board_names.IndexOf(name);
            if (i < 0) { board_names.Add(name); i = board_names.Count - 1; }
            return (ulong)i + 1;
        }
        static string BoardName(SteamLeaderboard_t board) => board_names[(int)board.m_SteamLeaderboard - 1];

        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName) =>
            Call(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t { m_SteamLeaderboard = BoardHandle(pchLeaderboardName) }, m_bLeaderboardFound = 1 });

        /// <summary>
        /// pScoreDetails is not stored in this stub, so entries read back carry no details, unlike
        /// Steam, which keeps the details with the score.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            string board = BoardName(hSteamLeaderboard);
            var boards = Boards();
            if (!boards.ContainsKey(board)) boards[board] = new List<Entry>();
            Entry mine = boards[board].FirstOrDefault(e => e.id == Me);
            int previous = mine == null ? 0 : Ranked(board).FindIndex(e => e.id == Me) + 1;
            bool changed = mine == null || eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate || nScore > mine.score;
            if (changed)
            {
                boards[board].RemoveAll(e => e.id == Me);
                boards[board].Add(new Entry { id = Me, name = SteamFriends.GetPersonaName(), score = nScore, friend = true });
                File.WriteAllText(BoardsFile, Newtonsoft.Json.JsonConvert.SerializeObject(boards));
            }
            Debug.Log("steam: leaderboard " + board + " upload " + nScore + (changed ? " kept" : " below best"));
            return Call(new LeaderboardScoreUploaded_t
            {
                m_bSuccess = 1, m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore, m_bScoreChanged = (byte)(changed ? 1 : 0),
                m_nGlobalRankNew = Ranked(board).FindIndex(e => e.id == Me) + 1, m_nGlobalRankPrevious = previous,
            });
        }

        /// <summary>Global: ranks start..end. Around the user: the user's rank plus start..end. Friends: every friend's entry.</summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            List<Entry> ranked = Ranked(BoardName(hSteamLeaderboard));
            IEnumerable<(Entry e, int rank)> rows = ranked.Select((e, i) => (e, i + 1));
            int mine = ranked.FindIndex(e => e.id == Me) + 1;
            switch (eLeaderboardDataRequest)
            {
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal: rows = rows.Where(r => r.rank >= nRangeStart && r.rank <= nRangeEnd); break;
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser: rows = mine == 0 ? rows.Take(0) : rows.Where(r => r.rank >= mine + nRangeStart && r.rank <= mine + nRangeEnd); break;
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends: rows = rows.Where(r => r.e.friend || r.e.id == Me); break;
            }
            var list = rows.ToList();
            downloads.Add(list.Select(r => r.e).ToArray());
            ranks.Add(list.Select(r => r.rank).ToArray());
            return Call(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = hSteamLeaderboard, m_cEntryCount = list.Count,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = (ulong)downloads.Count },
            });
        }
        static readonly List<int[]> ranks = new List<int[]>();

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            int d = (int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1;
            Entry e = downloads[d][index];
            // m_cDetails stays 0 and pDetails is left untouched here, unlike Steamworks.NET, which
            // copies up to cDetailsMax stored details.
            pLeaderboardEntry = new LeaderboardEntry_t { m_steamIDUser = new CSteamID(e.id), m_nGlobalRank = ranks[d][index], m_nScore = e.score };
            return true;
        }
    }
}

namespace Steamworks
{
    public enum EResult { k_EResultOK = 1, k_EResultFail = 2, k_EResultFileNotFound = 9 }
    public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0 }
    public enum ERemoteStoragePublishedFileVisibility { k_ERemoteStoragePublishedFileVisibilityPublic, k_ERemoteStoragePublishedFileVisibilityFriendsOnly, k_ERemoteStoragePublishedFileVisibilityPrivate, k_ERemoteStoragePublishedFileVisibilityUnlisted }
    public enum EUGCContentDescriptorID { k_EUGCContentDescriptor_AnyMatureContent = 5 }
    public enum EUserUGCList { k_EUserUGCList_Published }
    public enum EUGCMatchingUGCType { k_EUGCMatchingUGCType_Items }
    public enum EUserUGCListSortOrder { k_EUserUGCListSortOrder_LastUpdatedDesc }
    public enum EItemUpdateStatus { k_EItemUpdateStatusInvalid, k_EItemUpdateStatusCommittingChanges = 5 }
    public struct UGCUpdateHandle_t { public ulong m_UGCUpdateHandle; }
    public struct UGCQueryHandle_t { public ulong m_UGCQueryHandle; }
    public struct AccountID_t { public uint m_AccountID; }
    public struct CreateItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; public bool m_bUserNeedsToAcceptWorkshopLegalAgreement; }
    public struct SubmitItemUpdateResult_t { public EResult m_eResult; public bool m_bUserNeedsToAcceptWorkshopLegalAgreement; public PublishedFileId_t m_nPublishedFileId; }
    public struct SteamUGCQueryCompleted_t { public UGCQueryHandle_t m_handle; public EResult m_eResult; public uint m_unNumResultsReturned; public uint m_unTotalMatchingResults; }
    public struct SteamUGCDetails_t { public PublishedFileId_t m_nPublishedFileId; public EResult m_eResult; public string m_rgchTitle; public string m_rgchDescription; public string m_rgchTags; }

    public static class SteamUser
    {
        /// <summary>
        /// Always 1 here, the same id the leaderboards give the signed-in user; Steamworks.NET
        /// returns the user's own 64-bit Steam id.
        /// </summary>
        public static CSteamID GetSteamID() => new CSteamID(1);
    }
    public static class SteamUtils
    {
        /// <summary>
        /// Always 0 here, unlike Steamworks.NET, which returns the running game's app id.
        /// </summary>
        public static AppId_t GetAppID() => new AppId_t(0);
    }

    /// <summary>The signed-in user's id.</summary>
    public static class CSteamIDExtensions
    {
        public static AccountID_t GetAccountID(this CSteamID id) => new AccountID_t { m_AccountID = (uint)id.m_SteamID };
    }

    /// <summary>
    /// Workshop items are folders under [save]/workshop/[id]: the uploaded content, with the item's
    /// title, description, tags, preview and visibility in item.json beside it.
    /// </summary>
    public static partial class SteamUGC
    {
        public class Item { public string title = "", description = "", preview = "", video = "", visibility = "", tags = ""; public bool mature; }
        static readonly Dictionary<ulong, (ulong id, Item item, string content)> updates = new Dictionary<ulong, (ulong, Item, string)>();
        static readonly Dictionary<ulong, PublishedFileId_t[]> queries = new Dictionary<ulong, PublishedFileId_t[]>();
        static ulong next_handle = 1;

        static string ItemFile(ulong id) => Root + "/" + id + "/item.json";
        static Item Read(ulong id) => File.Exists(ItemFile(id)) ? Newtonsoft.Json.JsonConvert.DeserializeObject<Item>(File.ReadAllText(ItemFile(id))) : new Item();

        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
        {
            // In this stub a new id is one above the highest numbered item folder, or 1001 when
            // there is none; Steam assigns its ids itself.
            ulong id = Items().Select(i => i.m_PublishedFileId).DefaultIfEmpty(1000UL).Max() + 1;
            Directory.CreateDirectory(Root + "/" + id);
            File.WriteAllText(ItemFile(id), Newtonsoft.Json.JsonConvert.SerializeObject(new Item()));
            Debug.Log("steam: workshop item " + id + " created");
            return SteamUserStats.Call(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = new PublishedFileId_t(id) });
        }
        public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
        {
            ulong handle = next_handle++;
            updates[handle] = (nPublishedFileID.m_PublishedFileId, Read(nPublishedFileID.m_PublishedFileId), null);
            return new UGCUpdateHandle_t { m_UGCUpdateHandle = handle };
        }
        static bool Change(UGCUpdateHandle_t handle, Action<Item> change, string content = null)
        {
            if (!updates.TryGetValue(handle.m_UGCUpdateHandle, out var u)) return false;
            change(u.item);
            updates[handle.m_UGCUpdateHandle] = (u.id, u.item, content ?? u.content);
            return true;
        }
        public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) => Change(handle, i => { }, pszContentFolder);
        public static bool SetItemTags(UGCUpdateHandle_t handle, IList<string> pTags) => Change(handle, i => i.tags = string.Join(",", pTags));
        public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) => Change(handle, i => i.title = pchTitle);
        public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) => Change(handle, i => i.description = pchDescription);
        public static bool AddContentDescriptor(UGCUpdateHandle_t handle, EUGCContentDescriptorID descid) => Change(handle, i => i.mature = true);
        public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) => Change(handle, i => i.preview = pszPreviewFile);
        public static bool AddItemPreviewVideo(UGCUpdateHandle_t handle, string pszVideoID) => Change(handle, i => i.video = pszVideoID);
        public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) => Change(handle, i => i.visibility = eVisibility.ToString());

        /// <summary>Copies the content folder into the item's folder and keeps its details.</summary>
        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
        {
            var (id, item, content) = updates[handle.m_UGCUpdateHandle];
            updates.Remove(handle.m_UGCUpdateHandle);
            EResult result = EResult.k_EResultOK;
            if (content != null)
            {
                // Only the folder's top-level files are copied here, unlike Steam, which uploads
                // subfolders too; the preview path is kept as text and its file is not uploaded.
                if (!Directory.Exists(content)) result = EResult.k_EResultFileNotFound;
                else foreach (string file in Directory.GetFiles(content)) File.Copy(file, Root + "/" + id + "/" + Path.GetFileName(file), true);
            }
            if (result == EResult.k_EResultOK) File.WriteAllText(ItemFile(id), Newtonsoft.Json.JsonConvert.SerializeObject(item));
            Debug.Log("steam: workshop item " + id + " submitted (" + pchChangeNote + "): " + result);
            return SteamUserStats.Call(new SubmitItemUpdateResult_t { m_eResult = result, m_nPublishedFileId = new PublishedFileId_t(id) });
        }
        public static EItemUpdateStatus GetItemUpdateProgress(UGCUpdateHandle_t handle, out ulong punBytesProcessed, out ulong punBytesTotal)
        {
            // Byte counts are always 0 here, and the status stays committing from StartItemUpdate
            // until SubmitItemUpdate, with none of Steam's other upload stages.
            punBytesProcessed = punBytesTotal = 0;
            return updates.ContainsKey(handle.m_UGCUpdateHandle) ? EItemUpdateStatus.k_EItemUpdateStatusCommittingChanges : EItemUpdateStatus.k_EItemUpdateStatusInvalid;
        }
        public static SteamAPICall_t DeleteItem(PublishedFileId_t nPublishedFileID)
        {
            string dir = Root + "/" + nPublishedFileID.m_PublishedFileId;
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            return SteamUserStats.Call(new SubmitItemUpdateResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = nPublishedFileID });
        }

        /// <summary>The user's items are every item folder, the newest first.</summary>
        public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
        {
            ulong handle = next_handle++;
            // The account, list type, sort order and page are ignored here, so every page gives
            // the whole list, unlike Steam, which returns 50 results a page.
            queries[handle] = Items().OrderByDescending(i => Directory.GetLastWriteTimeUtc(Root + "/" + i.m_PublishedFileId)).ToArray();
            return new UGCQueryHandle_t { m_UGCQueryHandle = handle };
        }
        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle) =>
            SteamUserStats.Call(new SteamUGCQueryCompleted_t { m_handle = handle, m_eResult = EResult.k_EResultOK, m_unNumResultsReturned = (uint)queries[handle.m_UGCQueryHandle].Length, m_unTotalMatchingResults = (uint)queries[handle.m_UGCQueryHandle].Length });
        public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
        {
            PublishedFileId_t id = queries[handle.m_UGCQueryHandle][index];
            Item item = Read(id.m_PublishedFileId);
            pDetails = new SteamUGCDetails_t { m_nPublishedFileId = id, m_eResult = EResult.k_EResultOK, m_rgchTitle = item.title, m_rgchDescription = item.description, m_rgchTags = item.tags };
            return true;
        }
        public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle) => queries.Remove(handle.m_UGCQueryHandle);
    }
}
