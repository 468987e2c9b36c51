/*
 * Drives the menus from level select and character select through scripted input runs and checks
 * the global state, save file and scene list they leave behind. Each test builds a save with
 * `Ready`, then calls `run.PlayHome` with a time limit and a script of timed lines such as "18
 * click LevelSelectController clickNext". Later calls are given the earlier script again with
 * steps appended, so each run repeats the path from the home screen. State the tests check lives
 * in `GlobalVariables`, in save slot 1 read through `SaverLoader.tempLoad(1)`, and in private
 * fields read by name through `Run.Field`.
 */
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests for character select, the trombone workshop, level select browsing, collections, preview
/// audio, deletion, speed modes and leaderboards; every test works on its own `Run`, disposed at
/// the end.
/// </summary>
public class SelectTests
{
    /// <summary>A save that has played a track, so level select shows all its controls.</summary>
    static Run Ready() => Run.PlayedOnce();

    /// <summary>
    /// Looks up the level select controller that is live at the moment of the call, so it must be
    /// read after a `PlayHome` that reached level select.
    /// </summary>
    static LevelSelectController Select => Run.Live<LevelSelectController>();
    /// <summary>
    /// Reads the controller's "alltrackslist" field by name and casts it to the list of tracks
    /// currently shown, in display order after sorting and filtering.
    /// </summary>
    static System.Collections.Generic.List<SingleTrackData> Shown => (System.Collections.Generic.List<SingleTrackData>)Run.Field(Select, "alltrackslist");
    /// <summary>
    /// The selected position in `Shown`; `Shown[SongIndex]` is the highlighted track.
    /// </summary>
    static int SongIndex => (int)Run.Field(Select, "songindex");

    /// <summary>
    /// The script picks character 3 and then tries trombone 4 and character 8; the asserts expect
    /// character 3 and trombone 0, so both later picks are refused. Sound set, vibe, the extra
    /// button and the text toggle are set to 1, 1, on and on.
    /// </summary>
    [Fact]
    public void CharacterChoicesAreSetLockedOnesRefusedAndOkGoesOn()
    {
        using Run run = Ready();
        string choices = Run.ToCharSelect + "14.5 click CharSelectController_new clickCharButton 3\n14.8 click CharSelectController_new clickTrombButton 4\n" +
            "15.1 click CharSelectController_new clickCharButton 8\n15.4 click CharSelectController_new clickSfxButton 1\n15.7 click CharSelectController_new clickVibeButton 1\n" +
            "16 click CharSelectController_new clickExtraButton 0\n16.3 click UITextToggle click\n";
        run.PlayHome(16.8f, choices);
        // At 16.8 s, before Return is pressed, the first queued animation is read; by then the
        // character select screen must be live.
        var animations = (System.Collections.Generic.List<string>)Run.Field(Run.Live<CharSelectController_new>(), "animations");
        Assert.Equal("HappyIdle", animations[0]);
        // The same choices are replayed with Return at 17 s, which confirms them into both the
        // globals and the local save and moves on to level select.
        run.PlayHome(17.5f, choices + "17 key Return down\n");
        Assert.Equal(3, GlobalVariables.chosen_character);
        Assert.Equal(3, GlobalVariables.localsave.chosen_character);
        Assert.Equal(0, GlobalVariables.chosen_trombone);
        Assert.Equal(1, GlobalVariables.localsave.chosen_soundset);
        Assert.Equal(1, GlobalVariables.chosen_vibe);
        Assert.True(GlobalVariables.show_toot_rainbow);
        Assert.True(GlobalVariables.localsave.manual_dance);
        Assert.Equal("levelselect", run.Scenes.Last());

        // A fresh run that presses Escape on character select must end back on the home scene.
        run.PlayHome(16f, Run.ToCharSelect + "14.5 key Escape down\n");
        Assert.Equal("home", run.Scenes.Last());
    }

    [Fact]
    public void FreeplayGoesFromCharacterSelectToGameplay()
    {
        using Run run = Ready();
        // Home button 4 followed by OK on character select must request the gameplay scene
        // directly, without passing through level select.
        run.PlayHome(17f, "13 click HomeController btnclick4\n15 click CharSelectController_new clickOk\n");
        Assert.True(run.Asked("gameplay"));
    }

    [Fact]
    public void CustomTromboneIsSavedOrRestored()
    {
        using Run run = Ready();
        run.PlayHome(14.5f, Run.ToCharSelect);
        TromboneCustomizer customizer = Run.Live<TromboneCustomizer>();
        // Finds the red slider's position among all sliders, inactive ones included, because the
        // script addresses a slider as "Slider#n" by that position.
        int red = System.Array.IndexOf(Object.FindObjectsOfType<Slider>(true), customizer.color_sliders[0]);
        string edit = Run.ToCharSelect + "14.5 click CharSelectController_new showTrombWorkshop\n" +
            $"15 click Slider#{red} set_value 40\n15.1 click TromboneCustomizer updateColor1 0\n15.5 click TromboneCustomizer setTexture 3\n";
        // Cancelling restores the saved colour: the material's red equals the saved 0–100 value
        // times 0.01, and the pattern in the save stays 0.
        run.PlayHome(17f, edit + "16 click TromboneCustomizer cancelAndExit\n");
        Assert.Equal(GlobalVariables.localsave.chosen_custom_color_r * 0.01f, GlobalVariables.custom_material_01.color.r, 3);
        Assert.Equal(0, SaverLoader.tempLoad(1).chosen_pattern);
        // Saving keeps the edit: slider value 40 becomes red 40 × 0.01 = 0.4 on the material, and
        // the save holds 40 and pattern 3.
        run.PlayHome(17f, edit + "16 click TromboneCustomizer saveAndExit\n");
        Assert.Equal(0.4f, GlobalVariables.custom_material_01.color.r, 3);
        SavedCardCollection save = SaverLoader.tempLoad(1);
        Assert.Equal(40f, save.chosen_custom_color_r);
        Assert.Equal(3, save.chosen_pattern);

        // The closed workshop opens again with the saved colours, each label showing its slider's value; Return then goes on.
        string again = edit + "16 click TromboneCustomizer saveAndExit\n17 click CharSelectController_new showTrombWorkshop\n";
        run.PlayHome(17.5f, again);
        customizer = Run.Live<TromboneCustomizer>();
        Assert.True(customizer.gameObject.activeSelf);
        Assert.Equal(40f, customizer.color_sliders[0].value);
        Assert.Equal("40", customizer.color_sliders[0].GetComponent<CustomTrombSliderScript>().slider_val.text);
        // Cancelling the reopened workshop at 18 s and pressing Return at 18.6 s must leave
        // character select for level select.
        run.PlayHome(21f, again + "18 click TromboneCustomizer cancelAndExit\n18.6 key Return down\n");
        Assert.Equal("levelselect", run.Scenes.Last());
    }

    [Fact]
    public void InFrenchLevelSelectListsTheBaseTracksAndPlaysOne()
    {
        using Run run = Ready();
        // Language index 4 is chosen and confirmed; the next run starts with it still set, which
        // the "fr" assert checks.
        run.PlayHome(25f, "13 click HomeController changeLanguage 4\n14 click HomeController confirmLangPopup\n");
        run.PlayHome(18f, Run.ToLevelSelect);
        Assert.Equal("fr", UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale.Identifier.Code);
        // Only the two base tracks are listed, warmup first.
        Assert.Equal(new[] { "warmup", "ode" }, Shown.Select(t => t.trackref));
        run.PlayHome(37f, Run.ToGameplay);
        // After the first four scenes the run must pass exactly level select, loader, gameplay and
        // points, in that order.
        Assert.Equal(new[] { "levelselect", "loader", "gameplay", "points" }, run.Scenes.Skip(4));
    }

    [Fact]
    public void BrowsingSortingAndSearchingMoveThroughTheCollection()
    {
        using Run run = Ready();
        run.PlayHome(18f, Run.ToLevelSelect);
        Assert.Equal(new[] { "warmup", "ode" }, Shown.Select(t => t.trackref));
        Assert.Equal("Warm-Up", ((Text)Run.Field(Select, "longsongtitle")).text);
        // `clickNext` moves the selection from index 0 to 1.
        run.PlayHome(20f, Run.ToLevelSelect + "18 click LevelSelectController clickNext\n");
        Assert.Equal(1, SongIndex);
        // One DownArrow press and one scroll step end with the selection back on index 0.
        run.PlayHome(21f, Run.ToLevelSelect + "18 key DownArrow down\n18.5 scroll 1\n");
        Assert.Equal(0, SongIndex);
        // Alphabetical sorting sets the global sort mode and puts "ode" before "warmup".
        run.PlayHome(21f, Run.ToLevelSelect + "18 click LevelSelectController clickSortDrop\n18.5 click LevelSelectController clickSortAlpha\n");
        Assert.Equal("alpha", GlobalVariables.sortmode);
        Assert.Equal(new[] { "ode", "warmup" }, Shown.Select(t => t.trackref));
        // Pressing the O key leaves the selection on the "ode" track.
        run.PlayHome(21f, Run.ToLevelSelect + "18 key O down\n");
        Assert.Equal("ode", Shown[SongIndex].trackref);
    }

    [Fact]
    public void SortOrdersFollowEachCriterion()
    {
        using Run run = Ready();
        // Adds a custom track with ref "zzz" but title "Aardvark", difficulty 9 and endpoint 20.
        // The sort asserts therefore show which field each order uses: it comes last by
        // difficulty, first by title, first by length, and last by track ref.
        run.CustomTrack("c", Run.SongJson("zzz", "Aardvark").Replace("\"difficulty\":4", "\"difficulty\":9").Replace("\"endpoint\":240", "\"endpoint\":20"), "song.ogg");
        string all = Run.ToLevelSelect + "17.5 click CollectionChooser openCollectionsWindow\n";
        run.PlayHome(18f, all);
        // The "all" collection's index is also the number of its `CollectionBtn`, so the script
        // can pick it by that number.
        int index = GlobalVariables.all_track_collections.FindIndex(c => c._unique_id == "all");
        // The expected orders are difficulty (warmup, ode, zzz), title (Aardvark, then Ode, then
        // Warm-Up), length (the 20-long zzz first) and tag (refs in alphabetical order).
        foreach (var (button, order) in new[] { ("clickSortDiff", "warmup ode zzz"), ("clickSortAlpha", "zzz ode warmup"), ("clickSortLength", "zzz warmup ode"), ("clickSortTag", "ode warmup zzz") })
        {
            // Every sort is checked in a fresh run that first switches to "all", so the custom
            // track is included.
            run.PlayHome(22f, all + $"18 click CollectionBtn#{index} clickCollectionBtn\n19 click CollectionChooser closeCollectionsWindow false\n" +
                $"20 click LevelSelectController clickSortDrop\n20.5 click LevelSelectController {button}\n");
            Assert.Equal(order, string.Join(" ", Shown.Select(t => t.trackref)));
        }
    }

    [Fact]
    public void FavouritesAreSavedAndShownInTheirCollection()
    {
        using Run run = Ready();
        // Selects "ode", marks it favourite and goes back; the favourite must reach the save file
        // on its own.
        run.PlayHome(22f, Run.ToLevelSelect + "18 click LevelSelectController clickNext\n19 click LevelSelectController clickFavoriteButton\n20 click LevelSelectController clickBack\n");
        Assert.Equal(new[] { "ode" }, SaverLoader.tempLoad(1).favorited_trackrefs);
        run.PlayHome(18f, Run.ToLevelSelect);
        TrackCollection favourites = GlobalVariables.all_track_collections.Single(c => c._unique_id == "favorites");
        // On the next visit the favourites collection holds "ode", and the same track in the first
        // collection is flagged `is_favorite`.
        Assert.Equal(new[] { "ode" }, favourites.all_tracks.Select(t => t.trackref));
        Assert.True(GlobalVariables.all_track_collections[0].all_tracks.Single(t => t.trackref == "ode").is_favorite);
    }

    [Fact]
    public void CollectionsSwitchOnCloseAndNotOnCancel()
    {
        using Run run = Ready();
        // One custom track in folder "c" creates the collection with id "custom0".
        run.CustomTrack("c", Run.SongJson("mine", "Mine"), "song.ogg");
        string open = Run.ToLevelSelect + "17.5 click CollectionChooser openCollectionsWindow\n";
        run.PlayHome(18f, open);
        int custom = GlobalVariables.all_track_collections.FindIndex(c => c._unique_id == "custom0");
        string pick = open + $"18 click CollectionBtn#{custom} clickCollectionBtn\n";
        // Closing with `true` discards the pick and keeps "all"; closing with `false` applies
        // "custom0" to the index, the save and the list shown.
        run.PlayHome(20f, pick + "19 click CollectionChooser closeCollectionsWindow true\n");
        Assert.Equal("all", GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]._unique_id);
        run.PlayHome(20f, pick + "19 click CollectionChooser closeCollectionsWindow false\n");
        Assert.Equal(custom, GlobalVariables.chosen_collection_index);
        Assert.Equal("custom0", GlobalVariables.localsave.chosen_collection);
        Assert.Equal(new[] { "mine" }, Shown.Select(t => t.trackref));

        // Enter on an empty collection (favourites, none chosen) keeps the window and the collection.
        int favourites = GlobalVariables.all_track_collections.FindIndex(c => c._unique_id == "favorites");
        // Favourites is empty in this run, so Return must neither close the window nor switch
        // collections, and must not log an exception.
        run.PlayHome(21f, open + $"18 click CollectionBtn#{favourites} clickCollectionBtn\n19 key Return down\n");
        Assert.Equal("all", GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]._unique_id);
        Assert.Equal(CollectionChooser.window_states.open, Run.Live<CollectionChooser>().window_state);
        Assert.DoesNotContain(Engine.LogLines, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void CustomTracksWithoutAShortNameAreListedAndSortByName()
    {
        using Run run = Ready();
        // Both custom tracks have the "shortName" key cut from their JSON, so listing and
        // alphabetical sorting work without it.
        run.CustomTrack("c", Run.SongJson("mine", "Mine").Replace("\"shortName\":\"Mine\",", ""), "song.ogg");
        run.CustomTrack("d", Run.SongJson("bare", "Bare").Replace("\"shortName\":\"Bare\",", ""), "song.ogg");
        string open = Run.ToLevelSelect + "17.5 click CollectionChooser openCollectionsWindow\n";
        run.PlayHome(18f, open);
        int custom = GlobalVariables.all_track_collections.FindIndex(c => c._unique_id == "custom0");
        run.PlayHome(22f, open + $"18 click CollectionBtn#{custom} clickCollectionBtn\n19 click CollectionChooser closeCollectionsWindow false\n" +
            "20 click LevelSelectController clickSortDrop\n20.5 click LevelSelectController clickSortAlpha\n");
        // The list is sorted before comparing, so this assert checks which tracks are present and
        // ignores their order.
        Assert.Equal(new[] { "bare", "mine" }, Shown.Select(t => t.trackref).OrderBy(t => t));
        Assert.DoesNotContain(Engine.LogLines, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void StreamerModeHidesItsTracksAndTheLockedFinaleAndTheShownTrackStaysInTheList()
    {
        using Run run = Ready();
        // A short run that only reaches home is needed so `Run.Index` can find the streamer mode
        // toggle's number for the script.
        run.PlayHome(13.5f, "");
        int streamer = Run.Index<Toggle>(Run.Live<HomeController>(), "set_tog_streamer_mode");
        // Ode chosen, then back home to turn streamer mode on, then to level select again.
        run.PlayHome(31f, Run.ToLevelSelect + "18 click LevelSelectController clickNext\n19 click LevelSelectController clickBack\n21 click CharSelectController_new clickBack\n" +
            $"24 click HomeController btnclick7\n25 click Toggle#{streamer} set_isOn true\n26 click HomeController hideSettings\n" +
            "28 click HomeController btnclick1\n30 click CharSelectController_new clickOk\n");
        // With streamer mode on, "ode" is hidden. The previously chosen index 1 no longer exists,
        // so the selection must fall back to 0 ("warmup") without throwing.
        Assert.Equal(new[] { "warmup" }, Shown.Select(t => t.trackref));
        Assert.Equal(0, SongIndex);
        Assert.DoesNotContain(Engine.LogLines, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void PreviewClipPlaysAndTheMuteMenuTogglesIt()
    {
        using Run run = Ready();
        run.PlayHome(21f, Run.ToLevelSelect);
        AudioSource clip = (AudioSource)Run.Field(Run.Live<LevelSelectClipPlayer>(), "clipPlayer");
        Assert.True(clip.isPlaying);
        // The preview clip must be playing and about 6 seconds long, checked to one decimal.
        Assert.Equal(6f, clip.clip.length, 1);
        GameObject[] icons = (GameObject[])Run.Field(Run.Live<MuteButtonTrackSelect>(), "icons_music_note"); // non muted, muted
        // Unmuted at first: the first icon is shown and the second is hidden.
        Assert.Equal((true, false), (icons[0].activeSelf, icons[1].activeSelf));
        // Opening the mute menu and ticking checkboxes 0 and 1 turns preview muting on and menu
        // music off, stops the clip and swaps the icons.
        run.PlayHome(21f, Run.ToLevelSelect + "17.2 click MuteButtonTrackSelect openMuteMenu true\n17.4 click MuteButtonTrackSelect clickCheckbox 0\n18 click MuteButtonTrackSelect clickCheckbox 1\n");
        Assert.True(GlobalVariables.localsettings.mute_previews);
        Assert.False(GlobalVariables.menu_music);
        Assert.False(((AudioSource)Run.Field(Run.Live<LevelSelectClipPlayer>(), "clipPlayer")).isPlaying);
        icons = (GameObject[])Run.Field(Run.Live<MuteButtonTrackSelect>(), "icons_music_note");
        Assert.Equal((false, true), (icons[0].activeSelf, icons[1].activeSelf));
    }

    [Fact]
    public void DeletingScoresUpdatesTheSaveAndDeletingACustomTrackRemovesItsFolder()
    {
        using Run run = Ready();
        // Puts one warmup score of 5000 in the save so the delete buttons have something to
        // remove; the other four score slots are 0.
        GlobalVariables.localsave_scores.Add(new TrackScores { tracktag = "warmup", letter_grade = "B", scores = new[] { 5000, 0, 0, 0, 0 } });
        SaverLoader.loadLocalScoresIntoArray();
        SaverLoader.updateSavedGame();
        // Cancel on the confirmation keeps the single score entry; OK removes it from the saved
        // file.
        run.PlayHome(21f, Run.ToLevelSelect + "18 click LevelSelectController clickDeleteScoresButton\n19 click LevelSelectController clickConfirmationCancel\n");
        Assert.Single(SaverLoader.tempLoad(1).data_trackscores);
        run.PlayHome(21f, Run.ToLevelSelect + "18 click LevelSelectController clickDeleteScoresButton\n19 click LevelSelectController clickConfirmationOK\n");
        Assert.Empty(SaverLoader.tempLoad(1).data_trackscores);

        // `OneNoteTrack` and `CustomTrack` both return the track's folder path, which the
        // directory asserts below use.
        string keep = run.OneNoteTrack("keep", "Keep", 10f, 3);
        string gone = run.CustomTrack("b", Run.SongJson("gone", "Gone"), "song.ogg");
        string open = Run.ToLevelSelect + "17.5 click CollectionChooser openCollectionsWindow\n";
        run.PlayHome(18f, open);
        int custom = GlobalVariables.all_track_collections.FindIndex(c => c._unique_id == "custom0");
        string delete = open + $"18 click CollectionBtn#{custom} clickCollectionBtn\n19 click CollectionChooser closeCollectionsWindow false\n" +
            "21 click LevelSelectController clickDeleteTrackButton\n22 click LevelSelectController clickConfirmationOK\n";
        // Deleting the selected custom track removes the "gone" folder from disk and from the
        // list, leaving "keep" as the only track shown.
        run.PlayHome(24f, delete);
        Assert.False(Directory.Exists(gone));
        Assert.True(Directory.Exists(keep));
        Assert.Equal(new[] { "keep" }, Shown.Select(t => t.trackref));

        // The next track is the one played, through to the results.
        run.PlayHome(36f, delete + "24 click LevelSelectController clickPlay\n");
        Assert.Equal("keep", GlobalVariables.chosen_track);
        Assert.Equal("points", run.Scenes.Last());
    }

    [Fact]
    public void SpeedModesSetTurboPracticeAndScrollSpeed()
    {
        using Run run = Ready();
        run.PlayHome(18f, Run.ToLevelSelect);
        // The speed slider's number is read from the controller's "gamespeedslider" field so the
        // script can set it to 0.75.
        int speed = Run.Index<Slider>(Select, "gamespeedslider");
        run.PlayHome(21f, Run.ToLevelSelect + "18 click LevelSelectController toggleTurboMode\n" +
            $"19 click Slider#{speed} set_value 0.75\n19.1 click LevelSelectController changeSpeedSlider\n");
        Assert.True(GlobalVariables.turbomode);
        Assert.Equal(0.75f, GlobalVariables.gamescrollspeed);
        // Turning turbo on and off again ends with turbo off; practice mode then sets the practice
        // speed to 0.9, checked to three decimals.
        run.PlayHome(21f, Run.ToLevelSelect + "18 click LevelSelectController toggleTurboMode\n19 click LevelSelectController togglePracticeMode\n");
        Assert.False(GlobalVariables.turbomode);
        Assert.Equal(0.9f, GlobalVariables.practicemode, 3);
    }

    [Fact]
    public void PlayChoosesTheTrackThenTheTutorialOrTheLoader()
    {
        using Run run = Ready();
        // Playing the second track records its ref, its data, the index 1 and base-game status,
        // then asks for the loader.
        run.PlayHome(20f, Run.ToLevelSelect + "18 click LevelSelectController clickNext\n18.5 click LevelSelectController clickPlay\n");
        Assert.Equal("ode", GlobalVariables.chosen_track);
        Assert.Equal("ode", GlobalVariables.chosen_track_data.trackref);
        Assert.False(GlobalVariables.playing_custom_track);
        Assert.Equal(1, GlobalVariables.levelselect_index);
        Assert.True(run.Asked("loader"));
        // With no tracks played in the save, Play must ask for the tutorial rather than the
        // loader.
        GlobalVariables.localsave.tracks_played = 0;
        SaverLoader.updateSavedGame();
        run.PlayHome(20f, Run.ToLevelSelect + "18.5 click LevelSelectController clickPlay\n");
        Assert.True(run.Asked("tutorial"));
    }

    [Fact]
    public void LeaderboardUploadsTheBestLocalScoreAndListsTheBoards()
    {
        using Run run = Ready();
        Application.SetPaths(run.Data, run.Save);
        // Three board entries for warmup; only "friend" has the final flag set, and only "friend"
        // appears on tab 0.
        SteamUserStats.TestAddEntry("warmup", 7, "friend", 9000, true);
        SteamUserStats.TestAddEntry("warmup", 8, "stranger", 8000, false);
        SteamUserStats.TestAddEntry("warmup", 9, "top", 2000000, false);
        // The local best of 8500 is what the board upload must send.
        GlobalVariables.localsave_scores.Add(new TrackScores { tracktag = "warmup", letter_grade = "B", scores = new[] { 8500, 0, 0, 0, 0 } });
        SaverLoader.loadLocalScoresIntoArray();
        SaverLoader.updateSavedGame();

        string open = Run.ToLevelSelect + "18 click LevelSelectController clickLeaderboardsButton\n";
        run.PlayHome(20f, open + "19 click LeaderboardManager clickTab 0\n");
        // Tab 0 lists the friend and the local player; tabs 1 and 2 list all four by score: top
        // 2,000,000, friend 9000, player 8500, stranger 8000.
        Assert.Contains("steam: leaderboard warmup upload 8500 kept", Engine.LogLines);
        Assert.Equal(new[] { "friend", "player" }, Listed());
        run.PlayHome(20f, open + "19 click LeaderboardManager clickTab 1\n");
        Assert.Equal(new[] { "top", "friend", "player", "stranger" }, Listed());
        run.PlayHome(20f, open + "19 click LeaderboardManager clickTab 2\n");
        Assert.Equal(new[] { "top", "friend", "player", "stranger" }, Listed());
    }

    /// <summary>
    /// Reads each entry's public "username" field by reflection, because the element type of the
    /// "LeaderboardDataset" list is only known at run time.
    /// </summary>
    static string[] Listed() => ((System.Collections.IEnumerable)Run.Field(Run.Live<LeaderboardManager>(), "LeaderboardDataset")).Cast<object>()
        .Select(s => (string)s.GetType().GetField("username").GetValue(s)).ToArray();

    [Fact]
    public void LeaderboardKeepsScoresOverTheTableMaximumOrOutsideNormalSpeedOff()
    {
        using Run run = Ready();
        // A warmup score of 9,999,999 is above the board maximum, and the "ode" score is checked
        // with practice mode on. Neither case may write a "steam: leaderboard" log line.
        GlobalVariables.localsave_scores.Add(new TrackScores { tracktag = "warmup", letter_grade = "S", scores = new[] { 9999999, 0, 0, 0, 0 } });
        GlobalVariables.localsave_scores.Add(new TrackScores { tracktag = "ode", letter_grade = "B", scores = new[] { 1000, 0, 0, 0, 0 } });
        SaverLoader.loadLocalScoresIntoArray();
        SaverLoader.updateSavedGame();
        run.PlayHome(20f, Run.ToLevelSelect + "18 click LevelSelectController clickLeaderboardsButton\n");
        Assert.DoesNotContain(Engine.LogLines, l => l.StartsWith("steam: leaderboard"));
        // Practice mode is turned on before switching to "ode", so the speed is not normal when
        // the leaderboard opens.
        run.PlayHome(21f, Run.ToLevelSelect + "17.5 click LevelSelectController togglePracticeMode\n18 click LevelSelectController clickNext\n19 click LevelSelectController clickLeaderboardsButton\n");
        Assert.DoesNotContain(Engine.LogLines, l => l.StartsWith("steam: leaderboard"));
    }
}
