using System.Collections.Generic;
using Steamworks;

/// <summary>
/// Unlocks achievements through Steam, and decides from the loaded save which of the named ones are
/// earned.
/// </summary>
public static class AchievementSetter
{
    /// <summary>
    /// Does nothing until Steam is up. It reads the current state first, so an achievement already
    /// unlocked is not set or stored again.
    /// </summary>
    public static void setAchievement(string cheevo_name)
    {
        if (!SteamManager.Initialized) { return; }
        bool achieved;
        SteamUserStats.GetAchievement(cheevo_name, out achieved);
        if (!achieved)
        {
            SteamUserStats.SetAchievement(cheevo_name);
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>Sets the achievement when the save shows it earned.</summary>
    public static void checkCheevo(string cheevo_name)
    {
        if (isEarned(cheevo_name)) { setAchievement(cheevo_name); }
    }

    /// <summary>S_RANK_3_TIMES: an S kept on three tracks.</summary>
    public static void checkSRankAchievement()
    {
        checkCheevo("S_RANK_3_TIMES");
    }

    /// <summary>After a save loads, sets every achievement that the save shows earned.</summary>
    public static void checkAllCheevos()
    {
        string[] all = { "PLAY_ALL_SONGS", "S_RANK_3_TIMES", "CARD_CHAMP", "CARD_GOLD_ONE", "CARD_GOLD_ALL", "COLOR_ONE", "COLOR_ALL",
                         "SOUND_ONE", "SOUND_ALL", "TOOTMASTER", "BASSMASTER", "TROMBONE_CHAMP" };
        foreach (string cheevo_name in all) { checkCheevo(cheevo_name); }
    }

    static bool isEarned(string cheevo_name)
    {
        SavedCardCollection save = GlobalVariables.localsave;
        switch (cheevo_name)
        {
            case "PLAY_ALL_SONGS": return playedAllBaseTracks();
            // Counts score entries graded S, so three such entries earn this whatever tracks they
            // belong to.
            case "S_RANK_3_TIMES": return GlobalVariables.localsave_scores.FindAll(s => s.letter_grade == "S").Count >= 3;
            case "CARD_CHAMP": return countNonZero(save.cardcollectionstatus) >= 50;
            case "CARD_GOLD_ONE": return countNonZero(save.cardcollectionstatus_gold) > 0;
            case "CARD_GOLD_ALL": return countNonZero(save.cardcollectionstatus_gold) >= 50;
            case "COLOR_ONE": return save.progression_demon_sets >= 1;
            case "COLOR_ALL": return save.progression_demon_sets >= 7;
            // The thresholds differ by instrument: treble needs two awakenings and bass one here.
            // SOUND_ALL needs three treble and two bass.
            case "SOUND_ONE": return save.progression_treble_awakenings > 1 || save.progression_bass_awakenings > 0;
            case "SOUND_ALL": return save.progression_treble_awakenings > 2 && save.progression_bass_awakenings > 1;
            case "TOOTMASTER": return save.baboons_tootvessel_seen;
            case "BASSMASTER": return save.baboons_bass_tootvessel_seen;
            case "TROMBONE_CHAMP": return save.progression_trombone_champ;
        }
        // A name this switch does not list is never earned, so it is never set.
        return false;
    }

    static int countNonZero(int[] statuses)
    {
        int count = 0;
        // Only the first 50 entries count, and a null array counts 0. A 60-entry array with all
        // entries set still gives 50.
        for (int i = 0; i < 50 && statuses != null && i < statuses.Length; i++)
        {
            if (statuses[i] != 0) { count++; }
        }
        return count;
    }

    /// <summary>Every track of the base game's collection has a kept score.</summary>
    static bool playedAllBaseTracks()
    {
        // With no collections, or an empty first one, this is false rather than trivially true.
        if (GlobalVariables.all_track_collections.Count == 0 || GlobalVariables.all_track_collections[0].all_tracks.Count == 0) { return false; }
        HashSet<string> played = new HashSet<string>();
        foreach (TrackScores s in GlobalVariables.localsave_scores)
        {
            // Only a score above zero at index 0 marks the track as played.
            if (s.scores[0] > 0) { played.Add(s.tracktag); }
        }
        foreach (SingleTrackData track in GlobalVariables.all_track_collections[0].all_tracks)
        {
            if (!played.Contains(track.trackref)) { return false; }
        }
        return true;
    }
}
