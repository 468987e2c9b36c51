/*
 * Tests the achievement checks against a hand-built save. Fresh points the run's paths at its
 * folders and gives it an empty card collection, no scores and one collection holding the base
 * tracks "a" and "b". Each test fills in scores or save fields, calls an AchievementSetter check
 * and reads the result back from SteamUserStats through Has.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using Xunit;

public class AchievementTests
{
    static bool Has(string name) { SteamUserStats.GetAchievement(name, out bool got); return got; }

    static Run Fresh()
    {
        Run run = new Run();
        Application.SetPaths(run.Data, run.Save);
        GlobalVariables.localsave = new SavedCardCollection();
        GlobalVariables.localsave_scores = new List<TrackScores>();
        GlobalVariables.all_track_collections = new List<TrackCollection>
        {
            new TrackCollection { _unique_id = "default", all_tracks = new List<SingleTrackData> { new SingleTrackData { trackref = "a" }, new SingleTrackData { trackref = "b" } } },
        };
        return run;
    }

    /// <summary>
    /// The best score goes in the first of five slots and the rest stay zero. The S-rank test gives
    /// every entry a best of 9, so only the letters differ between its cases.
    /// </summary>
    static TrackScores Score(string trackref, string letter, int best) => new TrackScores { tracktag = trackref, letter_grade = letter, scores = new[] { best, 0, 0, 0, 0 } };

    [Fact]
    public void PlayAllSongsNeedsAScoreOnEveryBaseTrack()
    {
        using Run run = Fresh();
        GlobalVariables.localsave_scores.Add(Score("a", "B", 1000));
        AchievementSetter.checkCheevo("PLAY_ALL_SONGS");
        Assert.False(Has("PLAY_ALL_SONGS"));
        GlobalVariables.localsave_scores.Add(Score("b", "F", 10));
        AchievementSetter.checkCheevo("PLAY_ALL_SONGS");
        Assert.True(Has("PLAY_ALL_SONGS"));
    }

    [Fact]
    public void SRankNeedsThreeTracksWithAnS()
    {
        using Run run = Fresh();
        // Two S grades and an A are not enough. The added S on "d" then earns the achievement,
        // even though "c" and "d" are not in the base collection.
        GlobalVariables.localsave_scores.AddRange(new[] { Score("a", "S", 9), Score("b", "S", 9), Score("c", "A", 9) });
        AchievementSetter.checkSRankAchievement();
        Assert.False(Has("S_RANK_3_TIMES"));
        GlobalVariables.localsave_scores.Add(Score("d", "S", 9));
        AchievementSetter.checkSRankAchievement();
        Assert.True(Has("S_RANK_3_TIMES"));
    }

    [Fact]
    public void CheckAllSetsWhatTheSaveShowsAndNothingElse()
    {
        using Run run = Fresh();
        // Cards 0 to 48 are collected and card 49 is left at its default, so CARD_CHAMP stays
        // unset until card 49 is set to -1 below. The test expects that value to count as well.
        for (int i = 0; i < 49; i++) GlobalVariables.localsave.cardcollectionstatus[i] = 1;
        GlobalVariables.localsave.cardcollectionstatus_gold[0] = 1;
        GlobalVariables.localsave.progression_bass_awakenings = 1;
        AchievementSetter.checkAllCheevos();
        Assert.True(Has("CARD_GOLD_ONE"));
        Assert.True(Has("SOUND_ONE"));
        Assert.False(Has("CARD_CHAMP"));
        Assert.False(Has("SOUND_ALL"));
        Assert.False(Has("COLOR_ONE"));
        Assert.False(Has("TROMBONE_CHAMP"));
        GlobalVariables.localsave.cardcollectionstatus[49] = -1;
        AchievementSetter.checkAllCheevos();
        Assert.True(Has("CARD_CHAMP"));
    }
}
