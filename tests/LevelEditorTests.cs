/*
 * Drives the chart editor with scripted keys, pointer positions, clicks, text and file picks. It
 * checks the editor's note, lyric, event and zone lists, the saved .tmb JSON, packaging,
 * playtesting, jukebox playback and workshop upload. Edit puts ToEditor before every script, so
 * each play enters the editor with a fresh track. It writes the save only when slot 1's file is
 * missing, so several Edit calls on one Run share a save and its files. Chart turns the live notes
 * into rows of start beat, length and pitch for comparison.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class LevelEditorTests
{
    /// <summary>From home into the level editor, its welcome closed and a new track begun, so the script's lines from 18.5 on run there.</summary>
    const string ToEditor = "13 click HomeController btnclick_leveleditor\n16 click LevelEditorController clickHideModalIntro true\n" +
        "17 click LevelEditorController clickNewTrack\n17.5 click LevelEditorController clickModalConfirm\n";

    static Run Editor(float seconds, string script) => Edit(new Run(), seconds, script);
    static Run Edit(Run run, float seconds, string script)
    {
        // The file check stops a second Edit on the same run from setting the save up again.
        if (!File.Exists(run.SaveFile(1))) run.SaveThenSkipTitle();
        run.PlayHome(seconds, ToEditor + script);
        return run;
    }

    static LevelEditorController Controller => Run.Live<LevelEditorController>();
    /// <summary>
    /// list_allnotes is private; reading it after each play gets the notes of the current editor.
    /// </summary>
    static List<LevelEditorController.LevelEditorNote> Notes => (List<LevelEditorController.LevelEditorNote>)Run.Field(Controller, "list_allnotes");
    /// <summary>
    /// Each row is the start beat, the length in beats, and the pitch taken from the note parent's
    /// y position.
    /// </summary>
    static float[][] Chart => Notes.Select(n => new[] { n.note_controller.val_startpos, n.note_controller.val_length, n.note_controller.rectTransform_parent.anchoredPosition.y }).ToArray();
    /// <summary>
    /// Key down, then up 0.05 s later.
    /// </summary>
    static string Key(float at, string key) => $"{Run.F(at)} key {key} down\n{Run.F(at + 0.05f)} key {key} up\n";
    /// <summary>
    /// Control is held from at to at + 0.15, around the key press at + 0.05 to + 0.1.
    /// </summary>
    static string Ctrl(float at, string key) => $"{Run.F(at)} key LeftControl down\n" + Key(at + 0.05f, key) + $"{Run.F(at + 0.15f)} key LeftControl up\n";

    /// <summary>With the pointer on the playhead: two notes, a beat apart, the second a half-step up and then moved a step right.</summary>
    const string TwoNotes = "18.4 mouse 0 540\n18.5 key N down\n18.55 key N up\n18.7 key RightArrow down\n18.75 key RightArrow up\n" +
        "18.8 key RightArrow down\n18.85 key RightArrow up\n18.9 key RightArrow down\n18.95 key RightArrow up\n19 key RightArrow down\n19.05 key RightArrow up\n" +
        "19.2 click LevelEditorController clickNewNote\n19.4 key LeftControl down\n19.45 key UpArrow down\n19.5 key UpArrow up\n19.55 key RightArrow down\n19.6 key RightArrow up\n19.7 key LeftControl up\n";

    [Fact]
    public void NewTrackClearsTheChartToDefaults()
    {
        using Run run = Editor(21f, TwoNotes + "20 click LevelEditorController clickNewTrack\n20.5 click LevelEditorController clickModalConfirm\n");
        Assert.Empty(Notes);
        // Tempo 120, spacing 200 and endpoint 100 come back as the defaults.
        Assert.Equal((120f, 200f, 100f), (Controller.lvl_tempo, Controller.lvl_spacing, Controller.lvl_endpoint));
    }

    [Fact]
    public void NotesArePlacedMovedDeletedAndEachChangeUndone()
    {
        using Run run = Editor(20f, TwoNotes);
        // N places a note at beat 0; four RightArrow presses, a quarter beat each, move the
        // playhead to beat 1 for the second; Control+Up lifts that note to 13.75 and Control+Right
        // moves it to 1.25.
        Assert.Equal(new[] { new[] { 0f, 0.25f, 0f }, new[] { 1.25f, 0.25f, 13.75f } }, Chart);

        using Run deleted = Editor(20.5f, TwoNotes + Key(20f, "Delete"));
        // Delete removes one of the two notes.
        Assert.Single(Notes);

        // Undone: the delete, the move, the pitch change.
        using Run undone = Editor(22f, TwoNotes + Key(20f, "Delete") + Ctrl(20.5f, "Z") + Ctrl(21f, "Z") + Ctrl(21.5f, "Z"));
        // Undo goes backward: the delete comes back, 1.25 returns to 1, and 13.75 returns to 0.
        Assert.Equal(new[] { new[] { 0f, 0.25f, 0f }, new[] { 1f, 0.25f, 0f } }, Chart);
    }

    /// <summary>The chart's path in the run's folder, the warm-up's song beside it.</summary>
    static string ChartPath(Run run)
    {
        string folder = Path.Combine(run.Root, "mychart");
        Directory.CreateDirectory(folder);
        // Overwrite is on, so calling ChartPath twice on one run reuses the same folder.
        File.Copy(Warmup("song.ogg"), Path.Combine(folder, "song.ogg"), true);
        return Path.Combine(folder, "mine.tmb");
    }
    /// <summary>
    /// Warm-up assets are taken from the data folder beside the test binaries.
    /// </summary>
    static string Warmup(string file) => Path.Combine(System.AppContext.BaseDirectory, "data", "StreamingAssets", "trackassets", "warmup", file);
    static string SaveAs(string path, float at) => $"{Run.F(at)} pick {path}\n{Run.F(at)} click LevelEditorController clickSaveLevelAs\n";
    static string Load(string path, float at) => $"{Run.F(at)} pick {path}\n{Run.F(at)} click LevelEditorController clickLoad\n";

    [Fact]
    public void SavedChartLoadsBackEqual()
    {
        using Run run = new Run();
        string path = ChartPath(run);
        Edit(run, 21f, TwoNotes + SaveAs(path, 20f));
        float[][] saved = Chart;
        var json = JsonConvert.DeserializeObject<SongDataCustom>(File.ReadAllText(path));
        // Saved rows have five values: start, length, start pitch, a change of 0, and end pitch,
        // which is start pitch plus the change.
        Assert.Equal(new[] { new[] { 0f, 0.25f, 0f, 0f, 0f }, new[] { 1.25f, 0.25f, 13.75f, 0f, 13.75f } }, json.notes);

        // The same run loads the file into a fresh editor; the chart and the remembered save path
        // must match.
        Edit(run, 22f, Load(path, 18.5f));
        Assert.Equal(saved, Chart);
        Assert.Equal(path, Run.Field(Controller, "save_filepath"));
    }

    [Fact]
    public void PlaytestRunsTheChartAndComesBack()
    {
        using Run run = new Run();
        string path = ChartPath(run);
        Edit(run, 21f, TwoNotes + SaveAs(path, 20f));
        // Quit and play, then continue from points at 85, which returns to the editor with the
        // chart still loaded.
        Edit(run, 95f, Load(path, 18.5f) + "20 click LevelEditorController clickQuitAndPlay\n20.5 click LevelEditorController clickModalConfirm\n" +
            "85 click PointSceneController clickCont\n");
        Assert.Equal(new[] { "tootmaker", "loader", "gameplay", "points", "tootmaker" }, run.Scenes.Skip(3));
        Assert.Equal(path, Run.Field(Controller, "save_filepath"));
        // Both notes are still there after the playtest.
        Assert.Equal(2, Notes.Count);
        // The playtest's custom track paths are cleared on coming back.
        Assert.Null(GlobalVariables.customtrack_paths);

        // A new chart, saved with its song but not loaded, plays under its own name and its score is kept.
        string mine = Path.Combine(Path.GetDirectoryName(path), "new.tmb");
        // Metadata, the copied song loaded into the jukebox, then Save As new.tmb; the mouse held
        // from 27.5 to 29 toots during play.
        string made = TwoNotes + Meta(20f) + $"21 pick {Path.Combine(Path.GetDirectoryName(path), "song.ogg")}\n21 click LEJukeboxController clickLoadAudio\n" + SaveAs(mine, 22f) +
            "23 click LevelEditorController clickQuitAndPlay\n23.5 click LevelEditorController clickModalConfirm\n27 mouse 960 540\n27.5 mousebutton 0 down\n29 mousebutton 0 up\n";
        Edit(run, 87f, made);
        PointSceneController points = Run.Live<PointSceneController>();
        // The points screen shows the typed full name and some score text.
        Assert.Equal("My fullname", ((UnityEngine.UI.Text)Run.Field(points, "txt_trackname")).text);
        Assert.NotEqual("", ((UnityEngine.UI.Text)Run.Field(points, "giantscoretext")).text);
        Edit(run, 98f, made + "88 click PointSceneController clickCont\n");
        Assert.Equal("tootmaker", run.Scenes.Last());
        // The score kept in slot 1 is filed under the played track's trackref.
        Assert.Contains(SaverLoader.tempLoad(1).data_trackscores, s => s[0] == GlobalVariables.chosen_track_data.trackref);
    }

    [Fact]
    public void QuitReturnsHome()
    {
        using Run run = Editor(21f, "18.5 click LevelEditorController clickQuit\n19 click LevelEditorController clickModalConfirm\n");
        Assert.Equal("home", run.Scenes.Last());
    }

    /// <summary>
    /// Each field gets "My" and its name, 0.1 s apart, so the seven fields take 0.6 s; the tag is
    /// generated at at + 0.8.
    /// </summary>
    static string Meta(float at) => string.Concat(new[] { "fullname", "shortname", "artist", "genre", "year", "charter", "description" }
        .Select((field, i) => $"{Run.F(at + i * 0.1f)} text LevelEditorController settings_inp_meta_{field} My {field}\n")) +
        $"{Run.F(at + 0.8f)} click LevelEditorController clickGenerateTrackTag\n";
    /// <summary>
    /// Package, then confirm half a second later.
    /// </summary>
    static string Package(float at) => $"{Run.F(at)} click LevelEditorController clickPackageLevel\n{Run.F(at + 0.5f)} click LevelEditorController clickModalConfirm\n";
    static string Popup => ((UnityEngine.UI.Text)Run.Field(Controller, "txt_error_popup")).text;

    /// <summary>The two notes saved beside the song and its preview, loaded back, given metadata and packaged: the package's folder.</summary>
    static string Packaged(Run run)
    {
        string path = ChartPath(run);
        // The warm-up's sample.ogg goes beside the chart; the package holds it as preview.ogg.
        File.Copy(Warmup("sample.ogg"), Path.Combine(Path.GetDirectoryName(path), "sample.ogg"));
        Edit(run, 21f, TwoNotes + SaveAs(path, 20f));
        // Loading the saved chart first gives the editor a save path and a song, which packaging
        // needs, as PackagingRefusesAnIncompleteChart shows.
        Edit(run, 22f, Load(path, 18.5f) + Meta(19f) + Package(20.5f));
        // The package folder is looked up as my_shortname, matching the typed short name.
        return Path.Combine(GlobalVariables.localsettings.collections_path_tootmaker, "my_shortname");
    }

    [Fact]
    public void PackagedChartShowsInTheTootmakerCollection()
    {
        using Run run = new Run();
        string folder = Packaged(run);
        // The package holds just these three files, sorted for comparison.
        Assert.Equal(new[] { "preview.ogg", "song.ogg", "song.tmb" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
        var packaged = JsonConvert.DeserializeObject<SongDataCustom>(File.ReadAllText(Path.Combine(folder, "song.tmb")));
        Assert.Equal(("My fullname", "My charter", 2), (packaged.name, packaged.charter, packaged.notes.Length));

        TrackCollection tootmaker = GlobalVariables.all_track_collections.Single(c => c._unique_id == "tootmaker");
        // The tootmaker collection now holds that one track, under the packaged trackRef.
        Assert.Equal(packaged.trackRef, tootmaker.all_tracks.Single().trackref);
    }

    [Fact]
    public void PackagingRefusesAnIncompleteChart()
    {
        using Run run = new Run();
        // No notes yet.
        Edit(run, 19f, Package(18.5f));
        Assert.Equal("tootmaker_popup_no_notes", Popup);
        // Notes, but no save or load.
        Edit(run, 20f, TwoNotes + Package(19.8f));
        Assert.Equal("tootmaker_popup_before_playing_no_saveload", Popup);
        string path = ChartPath(run);
        // Saved, but the song beside the chart is removed first.
        File.Delete(Path.Combine(Path.GetDirectoryName(path), "song.ogg"));
        Edit(run, 22f, TwoNotes + SaveAs(path, 20f) + Package(21f));
        Assert.Equal("tootmaker_popup_no_audio_loaded", Popup);
    }

    /// <summary>
    /// The given number of presses of one key, 0.1 s apart.
    /// </summary>
    static string Keys(float at, string key, int times) => string.Concat(Enumerable.Range(0, times).Select(i => Key(at + i * 0.1f, key)));

    [Fact]
    public void MarkedNotesAreCopiedPastedAndDeleted()
    {
        // Markers at beats 0 and 1.5 around both notes; copied, pasted at beat 3.5 (under the pointer, on the playhead), the originals deleted.
        string script = TwoNotes + Keys(20f, "LeftArrow", 4) + "20.5 click LevelEditorController setSelectionMarker -2\n" + Keys(20.6f, "RightArrow", 6) +
            "21.3 click LevelEditorController setSelectionMarker -1\n21.5 click LevelEditorController tryToCopy all\n" + Keys(21.6f, "RightArrow", 8) +
            "22.6 click LevelEditorController clickPasteAtPlayhead\n23 click LevelEditorController clickDeleteBetweenMarkers\n";
        using Run run = Editor(23.5f, script);
        // From beat 1, four LeftArrow presses give 0 and six RightArrow presses 1.5; eight more
        // give 3.5, so both notes shift by 3.5: 0 to 3.5 and 1.25 to 4.75, with pitches unchanged.
        Assert.Equal(new[] { new[] { 3.5f, 0.25f, 0f }, new[] { 4.75f, 0.25f, 13.75f } }, Chart);
    }

    /// <summary>A lyric "Toot" at beat 0, background event 52 at beat 1, an improv zone from beat 2.</summary>
    static readonly string Secondaries = "18.4 mouse 0 540\n18.5 click LevelEditorController clickNewLyric\n18.7 text LevelEditorController lyric_inputfield Toot\n18.8 click LevelEditorController typeLyricText\n18.9 click LevelEditorController hideLyricPopup\n" +
            Keys(19f, "RightArrow", 4) + "19.6 click LevelEditorController clickNewBGEvent\n19.8 text LevelEditorController bgevent_inputfield 52\n19.9 click LevelEditorController changeBGEvent -9999\n19.95 click LevelEditorController hideBGEventPopup\n" +
            Keys(20f, "RightArrow", 4) + "20.6 click LevelEditorController clickNewImprovZone\n";
    /// <summary>
    /// Joins each item's private _position with commas; an empty list gives an empty string.
    /// </summary>
    static string Positions(string list) => string.Join(",", ((System.Collections.IList)Run.Field(Controller, list)).Cast<object>().Select(o => Run.Field(o, "_position")));

    [Fact]
    public void UndoTakesBackEachNewLyricEventAndZone()
    {
        using Run run = Editor(22.5f, Secondaries + Ctrl(21f, "Z"));
        Assert.Equal(("0", "1", ""), (Positions("list_alllyrics"), Positions("list_allbgevents"), Positions("list_allimprovzones")));
        using Run all = Editor(22.5f, Secondaries + Ctrl(21f, "Z") + Ctrl(21.5f, "Z") + Ctrl(22f, "Z"));
        Assert.Equal(("", "", ""), (Positions("list_alllyrics"), Positions("list_allbgevents"), Positions("list_allimprovzones")));
    }

    [Fact]
    public void LyricsBackgroundEventsAndImprovZonesAreSaved()
    {
        using Run run = new Run();
        string path = ChartPath(run);
        Edit(run, 22f, Secondaries + SaveAs(path, 21f));
        var json = JsonConvert.DeserializeObject<SongDataCustom>(File.ReadAllText(path));
        Assert.Equal(("Toot", 0f), (json.lyrics.Single().text, json.lyrics.Single().bar));
        // The event row is 0.5, 52, 1: beat 1 at tempo 120 is 0.5 s, then the event number, then
        // the beat.
        Assert.Equal(new[] { new[] { 0.5f, 52f, 1f } }, json.bgdata);
        Assert.Equal(new[] { new[] { 2f, 4f } }, json.improv_zones);

        Edit(run, 20f, Load(path, 18.5f));
        // Loaded back, the lists hold one item each, at beats 0, 1 and 2.
        Assert.Equal(("0", "1", "2"), (Positions("list_alllyrics"), Positions("list_allbgevents"), Positions("list_allimprovzones")));
    }

    [Fact]
    public void LoadedSongSetsTheEndpointAndPlaysTheChart()
    {
        using Run run = new Run();
        string song = Path.Combine(Path.GetDirectoryName(ChartPath(run)), "song.ogg");
        // The silent warm-up song is 15 s long: 30 beats at 120 BPM. Two seconds of play, after the load animation, is four beats; one more second from there, six.
        string play = $"18.5 pick {song}\n18.5 click LEJukeboxController clickLoadAudio\n21.5 click LEJukeboxController clickJukeboxControl 0\n23.5 click LEJukeboxController clickJukeboxControl 0\n";
        Edit(run, 24f, play);
        Assert.Equal((song, 30f, 4f), (Run.Live<LEJukeboxController>().audio_filepath, Controller.lvl_endpoint, Controller.current_beat));
        // Playing again from 24 to 25 adds two more beats, reaching 6.
        Edit(run, 25.5f, play + "24 click LEJukeboxController clickJukeboxControl 0\n25 click LEJukeboxController clickJukeboxControl 0\n");
        Assert.Equal(6f, Controller.current_beat);

        // An audio offset of -100 ms keeps the chart 0.1 s, 0.2 beats, ahead of the song.
        Edit(run, 24f, "18.6 text LevelEditorController settings_inp_audiooffset -100\n18.7 click LevelEditorController adjustAudioOffset\n" + play);
        // 4 beats plus the 0.2-beat lead gives 4.2; the range allows for step timing.
        Assert.InRange(Controller.current_beat, 4.15f, 4.3f);
    }

    [Fact]
    public void TempoZoomAndMaxScore()
    {
        using Run run = Editor(21f, TwoNotes + "20 text LevelEditorController settings_inp_tempo 150\n20.1 click LevelEditorController adjustTempo\n" +
            "20.2 click LevelEditorController clickToggleZoomBtn\n20.3 click LevelEditorController clickCalculateHighScore\n");
        // Tempo is set to 150; zoom doubles the spacing from 200 to 400.
        Assert.Equal((150f, 400f), (Controller.lvl_tempo, Controller.lvl_spacing));
        // The second note, at beat 1.25, sits at 1.25 × 400 = 500.
        Assert.Equal(500f, Notes[1].note_controller.rectTransform_parent.anchoredPosition.x);
        // Two lone quarter-beat notes: 15780 each toward the S rank; 12000, then 13200 with the syllable bonus, at most.
        string Info(string field) => ((UnityEngine.UI.Text)Run.Field(Controller, field)).text;
        Assert.Equal(("31560", "25200"), (Info("val_info_maxscore_srank"), Info("val_info_maxscore_absmax")));
    }

    [Fact]
    public void PackagedChartIsUploadedToTheWorkshop()
    {
        using Run run = new Run();
        string folder = Packaged(run);
        // A 1-byte bg.png is added to the package folder before upload.
        File.WriteAllBytes(Path.Combine(folder, "bg.png"), new byte[] { 1 });
        string thumb = Path.Combine(run.Root, "thumb.jpg");
        // Currency totals before the upload, to measure the grant.
        int toots_before = GlobalVariables.localsave.currency_toots, turds_before = GlobalVariables.localsave.currency_turds;
        File.WriteAllBytes(thumb, new byte[1000]);
        // Folder and thumbnail are each picked, then set with the matching call; the upload is
        // confirmed.
        Edit(run, 26f, $"18.5 click LevelEditorController openWorkshopUploader\n19.5 pick {folder}\n19.5 click SteamWorkshopUploader setContentPath\n" +
            $"20.5 pick {thumb}\n20.5 click SteamWorkshopUploader setThumbnailPath\n21.5 click SteamWorkshopUploader clickUpload\n22.5 click SteamWorkshopUploader clickConfirmConfirm\n");
        // The uploaded item shows up under the save folder as workshop/1001.
        string item = Path.Combine(run.Save, "workshop", "1001");
        Assert.True(File.Exists(Path.Combine(item, "song.tmb")));
        Assert.Contains("My fullname", File.ReadAllText(Path.Combine(item, "item.json")));
        // A new item grants 400 to 600 toots and turds, saved.
        SavedCardCollection save = SaverLoader.tempLoad(1);
        Assert.InRange(save.currency_toots - toots_before, 400, 600);
        Assert.InRange(save.currency_turds - turds_before, 400, 600);

        // The item is listed back as the user's; the update window sends the folder again, with credits now.
        File.WriteAllText(Path.Combine(folder, "credits.txt"), "me");
        Edit(run, 20f, "18.5 click LevelEditorController openWorkshopUploader\n");
        var uploader = Run.Live<SteamWorkshopUploader>();
        var items = (UnityEngine.UI.Dropdown)Run.Field(uploader, "field_itemid");
        Assert.Equal("My fullname (1001)", items.options[1].text);
        // The script's Dropdown#n is this dropdown's place among all dropdowns, inactive ones
        // included.
        int dropdown = Array.IndexOf(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Dropdown>(true), items);
        // Update: pick the folder again, choose entry 1, add a change note, then upload and
        // confirm.
        Edit(run, 24f, $"18.5 click LevelEditorController openWorkshopUploader\n19 click SteamWorkshopUploader openUpdateWindow\n19.5 pick {folder}\n19.5 click SteamWorkshopUploader setUpdateContentPath\n" +
            $"20 click Dropdown#{dropdown} set_value 1\n20.1 text SteamWorkshopUploader field_changenote With credits\n20.2 click SteamWorkshopUploader checkUpdateWindowProgress\n" +
            "20.5 click SteamWorkshopUploader clickBtnUpdateUpload\n21.5 click SteamWorkshopUploader clickConfirmConfirm\n");
        // The credits file added after the first upload reached the item.
        Assert.Equal("me", File.ReadAllText(Path.Combine(item, "credits.txt")));
    }

    [Fact]
    public void UploaderShowsAFolderErrorAndClosingItHandsKeysBackToTheEditor()
    {
        using Run run = new Run();
        string crowded = Path.Combine(run.Root, "crowded");
        Directory.CreateDirectory(crowded);
        // Eleven files in the folder chosen as content.
        for (int i = 0; i < 11; i++) File.WriteAllText(Path.Combine(crowded, i + ".txt"), "");
        Edit(run, 21.5f, $"18.5 click LevelEditorController openWorkshopUploader\n19 pick {crowded}\n19 click SteamWorkshopUploader setContentPath\n" +
            "19.5 click SteamWorkshopUploader hidePopupUserError\n20 click SteamWorkshopUploader openWorkshopUploader false\n20.8 mouse 0 540\n" + Key(21f, "N"));
        var messages = (GameObject[])Run.Field(Run.Live<SteamWorkshopUploader>(), "popup_usererror_messages");
        // Only the first of the three error messages is shown.
        Assert.Equal(new[] { true, false, false }, messages.Select(m => m.activeSelf));
        // After the uploader closes, N at the pointer places a note, so the editor has the keys
        // again.
        Assert.Single(Notes);
    }

    [Fact]
    public void DraggedNoteMovesAndTheDragIsUndone()
    {
        // The prefab's two handles are made first; the first note's start handle is the third. The
        // handle gets the pointer and drag events as the event system would send them.
        // At beat 1 the view has scrolled 200 units: x 358 is beat 2, y 606 a pitch of 27.5.
        string drag = TwoNotes + "20 pointer LEDragHandler#2 down\n20.1 click LEDragHandler#2 OnBeginDrag\n20.2 mouse 358.2 606\n" +
            "20.3 click LEDragHandler#2 OnDrag\n20.4 click LEDragHandler#2 OnEndDrag\n20.5 pointer LEDragHandler#2 up\n";
        using Run run = Editor(21f, drag);
        // Values are rounded to three places first; the dragged note now reads beat 2, pitch 27.5,
        // and is listed after the untouched note at 1.25.
        Assert.Equal(new[] { new[] { 1.25f, 0.25f, 13.75f }, new[] { 2f, 0.25f, 27.5f } }, Chart.Select(n => n.Select(v => MathF.Round(v, 3)).ToArray()));
        using Run undone = Editor(22f, drag + Ctrl(21f, "Z"));
        // One undo puts both notes back where TwoNotes left them.
        Assert.Equal(new[] { new[] { 0f, 0.25f, 0f }, new[] { 1.25f, 0.25f, 13.75f } }, Chart);
    }

    /// <summary>A 20-second mono wav held at a quarter of full scale, 8 kHz.</summary>
    static void QuarterVolumeWav(string path)
    {
        // The writer closes the file when the method returns.
        using var w = new BinaryWriter(File.Create(path));
        // 8000 samples a second for 20 s: 160000 samples, or 320000 data bytes.
        int samples = 8000 * 20;
        // RIFF size is 36 plus the data bytes; the fmt chunk is 16 bytes, format 1 (PCM), one
        // channel.
        w.Write("RIFF"u8); w.Write(36 + samples * 2); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
        // 8000 Hz, 16000 bytes a second (8000 × 2), 2-byte blocks, 16 bits per sample.
        w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16); w.Write("data"u8); w.Write(samples * 2);
        // 8192 is a quarter of 32768, the 16-bit full scale.
        for (int i = 0; i < samples; i++) w.Write((short)8192);
    }

    [Fact]
    public void BackgroundImageAndWaveform()
    {
        using Run run = new Run();
        string folder = Path.GetDirectoryName(ChartPath(run)), song = Path.Combine(folder, "song.wav"), bg = Path.Combine(folder, "bg.png");
        QuarterVolumeWav(song);
        // One red pixel.
        File.WriteAllBytes(bg, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
        Edit(run, 23f, $"18.5 pick {song}\n18.5 click LEJukeboxController clickLoadAudio\n21.5 click LevelEditorController clickShowWaveForm\n" +
            $"22 pick {bg}\n22 click LevelEditorController clickLoadBGImg\n");
        // A quarter of full scale reaches 256 pixels up and down from the 1024-pixel texture's middle.
        Texture2D wave = (Texture2D)((UnityEngine.UI.RawImage)Run.Field(Controller, "waveform_display")).texture;
        // Opaque at 250 above the middle and clear at 260, on either side of the 256 line.
        Assert.Equal((true, 0f), (wave.GetPixel(0, 512 + 250).a > 0f, wave.GetPixel(0, 512 + 260).a));
        // The editor keeps the picked image's path.
        Assert.Equal(bg, Run.Field(Controller, "loaded_bg_path"));
        Assert.Equal(Color.red, ((Texture2D)((UnityEngine.UI.RawImage)Run.Field(Controller, "bgimage_custom")).texture).GetPixel(0, 0));
    }
}
