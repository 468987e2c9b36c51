/*
 * Tests of the points scene that follows a base track. Each test except the last builds a Run
 * whose slot-1 save has already played a track. It scripts input from home into gameplay, toots
 * some charted notes, then lets the game run into the points scene. The test then checks the
 * logged scenes, the save in slot 1, log lines or live components' fields. The last test calls
 * SaverLoader.checkForUpdatedScore directly on freshly set globals.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class PointsTests
{
    /// <summary>The warm-up ends 14.4 s into its song; the points scene follows the curtain.</summary>
    const float PointsAt = Run.SongStart + 14.4f + 1.3f;
    static string F(float f) => Run.F(f);
    static string Toot(float from, float to, float pitch) => Run.Toot(from, to, pitch);
    static string Slide() => Run.Slide(8.4f, 10.2f, 55f, 0f);
    /// <summary>
    /// Times are song seconds. The fourth entry is a slide held from pitch 55 down to 0 between 8.4
    /// and 10.2 s.
    /// </summary>
    static readonly string[] Notes = { Toot(1.2f, 2.4f, 0f), Toot(3.6f, 4.8f, 27.5f), Toot(6f, 7.2f, 55f), Slide(), Toot(11.4f, 12.6f, 0f) };
    static readonly string FirstThree = Notes[0] + Notes[1] + Notes[2];

    [Fact]
    public void ResultIsGradedSavedAndShownInLevelSelect()
    {
        using Run run = Run.PlayedOnce();
        // Runs to 40.9 s, giving the points scene time to grade and save.
        run.PlayHome(PointsAt + 4.5f, Run.ToGameplay + FirstThree);
        Assert.Equal("points", run.Scenes.Last());
        SavedCardCollection save = SaverLoader.tempLoad(1);
        // The saved row holds the trackref, the letter, then five score slots, best first and
        // unused ones zero.
        Assert.Equal(new[] { "warmup", "B", "85800", "0", "0", "0", "0" }, save.data_trackscores.Single());
        Assert.Equal(2, save.tracks_played);
        Assert.Equal(226, save.currency_toots);
        Steamworks.SteamUserStats.GetAchievement("LOW_SCORE", out bool low);
        Assert.False(low);

        // A fresh run still reads the save folder the first run wrote, so level select shows that
        // score with a thousands separator.
        run.PlayHome(18f, Run.ToLevelSelect);
        Assert.Equal("85,800", ((UnityEngine.UI.Text[])Run.Field(Run.Live<LevelSelectController>(), "topscores"))[0].text);
    }

    [Fact]
    public void GraphPlotsEachNoteAndCloses()
    {
        using Run run = Run.PlayedOnce();
        // The graph opens at 42.4 s. The same script is replayed below with the close click
        // appended, because each PlayHome starts a new run.
        string open = Run.ToGameplay + FirstThree + $"{F(PointsAt + 6f)} click PointSceneController openGraphPopup\n";
        run.PlayHome(PointsAt + 6.5f, open);
        ScoreGraph graph = Run.Live<ScoreGraph>();
        Assert.Equal(5, ((GameObject)Run.Field(graph, "graphpanel")).transform.childCount);
        Assert.Equal("0:12", ((GameObject)Run.Field(graph, "alltimestamps")).transform.GetChild(14).GetComponent<UnityEngine.UI.Text>().text);
        run.PlayHome(PointsAt + 8f, open + $"{F(PointsAt + 7f)} click PointSceneController closeGraphPopup\n");
        Assert.False(((GameObject)Run.Field(Run.Live<PointSceneController>(), "scorepopupcamera")).activeSelf);
    }

    [Fact]
    public void LeaderboardOpensForTheTrackWithItsBestScore()
    {
        using Run run = Run.PlayedOnce();
        run.PlayHome(PointsAt + 7f, Run.ToGameplay + FirstThree + $"{F(PointsAt + 6f)} click PointSceneController clickLeaderboard\n");
        Assert.Contains("steam: leaderboard warmup upload 85800 kept", Engine.LogLines);
    }

    [Theory]
    [InlineData("clickCont", "levelselect")]
    [InlineData("clickedCards", "cards")]
    [InlineData("clickedBaboon", "tootvessel")]
    [InlineData("clickRetry", "gameplay")]
    public void EachWayOutLoadsItsScene(string button, string scene)
    {
        using Run run = Run.PlayedOnce();
        // No notes are tooted; the button is clicked at 42.9 s.
        run.PlayHome(PointsAt + 8f, Run.ToGameplay + $"{F(PointsAt + 6.5f)} click PointSceneController {button}\n");
        Assert.True(run.Asked(scene));
        // The last scene other than the target must be points, so the way out was taken from the
        // points scene.
        Assert.Equal("points", run.Scenes.Last(s => s != scene));
    }

    [Fact]
    public void EnterContinuesOnceTheButtonsAreShown()
    {
        using Run run = Run.PlayedOnce();
        // Return at 43.9 s.
        run.PlayHome(PointsAt + 9f, Run.ToGameplay + $"{F(PointsAt + 7.5f)} key Return down\n");
        Assert.Equal("levelselect", run.Scenes.Last());
    }

    [Fact]
    public void LetterFollowsTheScoreRatio()
    {
        using Run run = Run.PlayedOnce();
        // Each row pairs a toot script with the expected letter. More notes hit give a higher
        // letter; the slide lifts the last row above the one with the final note.
        var plays = new (string toots, string letter)[]
        {
            ("", "F"), (Notes[0], "D"), (Notes[0] + Notes[1], "C"), (FirstThree, "B"), (FirstThree + Notes[4], "A"), (FirstThree + Notes[3], "S"),
        };
        foreach (var (toots, letter) in plays)
        {
            // Each pass is a separate run with statics reset, stopped 1 s into the points scene.
            run.PlayHome(PointsAt + 1f, Run.ToGameplay + toots);
            Assert.Equal(letter, (string)Run.Field(Run.Live<PointSceneController>(), "letterscore"));
        }
    }

    [Fact]
    public void TootsFollowDifficultyLengthPerfectAndTurbo()
    {
        using Run run = Run.PlayedOnce();
        // Endpoint 240, difficulty 6, 90 s of play; turbo is toggled at 19.5 s, before play is
        // clicked at 20 s.
        run.PlayOneNoteCustom(240f, 6, 90f, "19.5 click LevelSelectController toggleTurboMode\n");
        // 1.35 x 325 x (1 + 6 x 0.04) x (1 + 30 x 0.007) x 3 for a perfect run x 1.5 in turbo.
        Assert.Equal(Mathf.FloorToInt(1.35f * 325f * 1.24f * 1.21f * 3f * 1.5f), SaverLoader.tempLoad(1).currency_toots);
    }

    [Fact]
    public void CheckForUpdatedScoreKeepsTheFiveBestInOrderAndTheBestLetter()
    {
        // Fresh globals let the method run with no program run first.
        GlobalVariables.localsave = new SavedCardCollection();
        GlobalVariables.localsave_scores = new List<TrackScores>();
        SingleTrackData track = new SingleTrackData { trackref = "t" };
        // Seven scores go in; only the five highest are expected to remain. Best letter stays A
        // even though S came later with a score outside the top five.
        foreach (var (score, letter) in new[] { (500, "C"), (900, "A"), (100, "F"), (700, "B"), (300, "D"), (800, "C"), (50, "S") })
            SaverLoader.checkForUpdatedScore(track, score, letter);
        Assert.Equal(new[] { 900, 800, 700, 500, 300 }, track.user_scores.scores);
        Assert.Equal("A", track.user_scores.letter_grade);
        Assert.Equal(new[] { "t", "A", "900", "800", "700", "500", "300" }, GlobalVariables.localsave.data_trackscores.Single());
    }
}
