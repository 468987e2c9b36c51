/*
 * Loads each test-script and scenery scene on its own and checks that it did its one job. The
 * checks are written track data, a logged maximum score for a chart file, a leaderboard upload, a
 * Steam timeline range, an input hash and objects that moved. Where a script reads or writes
 * files, the test prepares folders or files under run.Data first. It then plays briefly with the
 * scene argument and inspects Engine.LogLines, live component fields or transforms. Reads of the
 * log are locked wherever a script writes to it from another thread.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>The project's test scripts and scenery helpers, each the root of a blank scene.</summary>
public class TestScriptsTests
{
    [Fact]
    public void BuildTrackDataWritesTheSongDataThatSaverLoaderReads()
    {
        using Run run = new Run();
        // The leveldata folder is created first because the scene writes its song data there.
        Directory.CreateDirectory(Path.Combine(run.Data, "StreamingAssets", "leveldata"));
        run.Play(0.5f, scene: "TESTbuildtrackdata");
        Assert.Contains("Data Saved at:", Engine.LogLines);
        // Clearing the titles first means the NotNull can only pass if loadLevelData read back the
        // newly written file.
        GlobalVariables.data_tracktitles = null;
        SaverLoader.loadLevelData();
        Assert.NotNull(GlobalVariables.data_tracktitles);
    }

    [Fact]
    public void FindMaxScoresLogsEachChartsMaximumFromItsTimerThread()
    {
        using Run run = new Run();
        string dir = Path.Combine(run.Data, "StreamingAssets", "trackassets_dlc", "undertale_deltarune", "utdrworldrev");
        Directory.CreateDirectory(dir);
        // The chart is three notes at tempo 120, starting at beats 0, 1 and 4 and each one beat
        // long. It is serialized with BinaryFormatter to the path the scene reads.
        SavedLevel chart = new SavedLevel { tempo = 120, endpoint = 8 };
        chart.savedleveldata.Add(new[] { 0f, 1f, 0f, 0f, 0f });
        chart.savedleveldata.Add(new[] { 1f, 1f, 0f, 0f, 0f });
        chart.savedleveldata.Add(new[] { 4f, 1f, 0f, 0f, 0f });
        using (FileStream file = File.Create(Path.Combine(dir, "trackdata.tmb"))) new BinaryFormatter().Serialize(file, chart);
        run.Play(0.5f, scene: "TESTfindmaxscores");
        // The maximum is logged from a timer thread rather than during Play, so the test polls up
        // to 40 times at 100 ms, about four seconds.
        for (int i = 0; i < 40 && !Logged("utdrworldrev / "); i++) System.Threading.Thread.Sleep(100);
        // Joined slide of 2 beats: 26 x 100 = 2600 -> 26000; then 18 x 100 x 1.1 = 1980 -> 19800.
        Assert.True(Logged("utdrworldrev / " + 45800.ToString("F")));
    }

    /// <summary>
    /// Takes the lock on the log list because the timer thread may append to it while the test
    /// reads.
    /// </summary>
    static bool Logged(string line) { lock (Engine.LogLines) return Engine.LogLines.Any(l => l.StartsWith(line)); }

    [Fact]
    public void LeaderboardScriptUploadsAndTheBoardListsIt()
    {
        using Run run = new Run();
        run.Play(0.5f, scene: "TESTLeaderboards");
        TESTLeaderboards script = Run.Live<TESTLeaderboards>();
        // setScore is started as a coroutine directly, and the ten Engine.Step calls advance it
        // along with its Steam call results.
        script.StartCoroutine(script.setScore("testboard", 1234));
        for (int i = 0; i < 10; i++) Engine.Step();
        Assert.Contains("Uploading score to testboard leaderboard.", Engine.LogLines);
        Assert.Contains("New high score! Global rank #{0}.1", Engine.LogLines);
        Steamworks.CallResult<Steamworks.LeaderboardScoresDownloaded_t> download = new Steamworks.CallResult<Steamworks.LeaderboardScoresDownloaded_t>();
        int listed = -1;
        Steamworks.SteamAPICall_t find = Steamworks.SteamUserStats.FindLeaderboard("testboard");
        // The board is found first, then its global entries 1 to 10 are downloaded in a nested
        // callback. listed stays -1 unless that download completes.
        new Steamworks.CallResult<Steamworks.LeaderboardFindResult_t>().Set(find, (found, failure) =>
            download.Set(Steamworks.SteamUserStats.DownloadLeaderboardEntries(found.m_hSteamLeaderboard, Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 10), (rows, f) => listed = rows.m_cEntryCount));
        for (int i = 0; i < 5; i++) Engine.Step();
        Assert.Equal(1, listed);
    }

    [Fact]
    public void TimelineScriptAddsARangeFromItsFields()
    {
        using Run run = new Run();
        // The third argument names the scene. All six fields are filled at 0.1 s, before the
        // button click at 0.5 s reads them.
        run.Play(1f, "0.1 text TESTINGSteamTimeline txtfield_name Boss\n0.1 text TESTINGSteamTimeline txtfield_desc Big fight\n0.1 text TESTINGSteamTimeline txtfield_icon steam_combat\n" +
            "0.1 text TESTINGSteamTimeline txtfield_priority 2\n0.1 text TESTINGSteamTimeline txtfield_offset 1.5\n0.1 text TESTINGSteamTimeline txtfield_duration 30\n" +
            "0.5 click TESTINGSteamTimeline testTimelineRange\n", "TESTINGSteamTimeline");
        Assert.Contains("steam timeline range: Boss (steam_combat) 1.5s for 30s", Engine.LogLines);
    }

    [Fact]
    public void InputFixesTrackOneTootKeyAndDropCombinedOnes()
    {
        using Run run = new Run();
        run.Play(0.5f, "0.2 key C down\n", "TESTinputfixes");
        // A single key down leaves that KeyCode's hash in last_input_hash.
        Assert.Equal(KeyCode.C.GetHashCode(), (int)Run.Field(Run.Live<TESTinputfixes>(), "last_input_hash"));
        run.Play(0.5f, "0.2 key C down\n0.3 key X down\n", "TESTinputfixes");
        // With C and X both pressed, the field holds 9999 instead of either key's hash.
        Assert.Equal(9999, (int)Run.Field(Run.Live<TESTinputfixes>(), "last_input_hash"));
    }

    [Fact]
    public void SceneryHelpersMoveTheirObjects()
    {
        using Run run = new Run();
        run.Play(1f, scene: "DELETEME_cinematic_tromb");
        Assert.NotEqual(0f, ((GameObject)Run.Field(Run.Live<DELETEME_cinematic_tromb>(), "tromb")).transform.localEulerAngles.z);
        run.Play(1f, scene: "AutoRotate");
        Assert.NotEqual(Quaternion.identity, Run.Live<CaltaTo.UnityTools.AutoRotate>().transform.rotation);
        run.Play(0.5f, scene: "IconBouncer");
        // Within half a second of play, the bouncer's x position has to lie between -33 and -1.
        Assert.InRange(Run.Live<IconBouncer>().transform.localPosition.x, -33f, -1f);
    }
}
