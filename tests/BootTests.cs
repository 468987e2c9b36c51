/*
 * Drives whole runs of the game through Run: each test plays a span of game time, sometimes with a
 * timed input script, then checks the scenes reached, the files written, the custom tracks loaded
 * and the objects moved. Play can be called again on the same Run, and the first test shows that
 * the second call reads settings the first one saved.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootSceneWritesSettingsAndReachesSaveSlots()
    {
        using Run run = new Run();
        run.Play(12f);
        Assert.Equal(new[] { "branding", "saveslot" }, run.Scenes);
        string settings = Path.Combine(run.Save, "tchamp_settingsv100.dat");
        Assert.True(File.Exists(settings));
        Assert.True(Directory.Exists(run.Customs));
        Assert.True(Directory.Exists(Path.Combine(run.Data, "StreamingAssets", "tootmaker_tracks")));

        // A later run reads the settings file back.
        GlobalVariables.localsettings.maxvolume = 0.5f;
        SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);
        // Nulling the settings makes the next play take maxvolume from the file, not from memory.
        GlobalVariables.localsettings = null;
        run.Play(12f);
        Assert.Equal(0.5f, GlobalVariables.localsettings.maxvolume);
        Assert.Equal("saveslot", run.Scenes.Last());
    }

    [Fact]
    public void CustomFoldersAreListedOrGiveTheirErrorCodes()
    {
        using Run run = new Run();
        string good = run.CustomTrack("good", Run.SongJson("goodsong", "Good Song"), "song.ogg");
        // "bad" holds broken JSON, "twin" reuses goodsong's trackref, and "silent" is made without
        // an audio file. The asserts below expect code 0 for "bad", code 2 for "silent" and code 1
        // on exactly one folder.
        string bad = run.CustomTrack("bad", "{ this is not json", "song.ogg");
        string twin = run.CustomTrack("twin", Run.SongJson("goodsong", "Good Song Again"), "song.mp3");
        string silent = run.CustomTrack("silent", Run.SongJson("silentsong", "Silent"));
        run.Play(3f);

        SingleTrackData track = GlobalVariables.all_track_collections.SelectMany(c => c.all_tracks).First(t => t.trackref == "goodsong");
        Assert.StartsWith("Good Song", track.trackname_long);
        Assert.Equal(120, track.length);
        Assert.True(track.json_format);

        // The errors are keyed by folder name, so ToDictionary would throw if any folder had two
        // errors.
        var errors = GlobalVariables.track_collection_loader.track_loading_errors.ToDictionary(e => Path.GetFileName(e.track_path), e => e.error_code);
        Assert.Equal(0, errors["bad"]);
        Assert.Equal(2, errors["silent"]);
        Assert.Single(errors, e => e.Value == 1);

        // The boot scene shows a row for each error, with its path and its code's message.
        var rows = Object.FindObjectsOfType<CustomTrackErrorDisplay>(true);
        Assert.Equal(errors.Count, rows.Length);
    }

    [Fact]
    public void TitleScreenAnimatesAndInputLinesAtOneTimeApplyInOrder()
    {
        using Run run = new Run();
        // All twenty mouse lines share time 13, and the final position (19, 19, 0) shows they
        // apply in the order written.
        string moves = string.Concat(Enumerable.Range(0, 20).Select(i => $"13 mouse {i} {i}\n"));
        run.Play(12f, "11 click SaveSlotController clickBtn 1\n11.5 click SaveSlotController clickConfirmInPopUp\n");
        run.Play(13.5f, moves + "11 click SaveSlotController clickBtn 1\n");
        Assert.Equal("titlescreen", run.Scenes.Last());
        Assert.Equal(new Vector3(19, 19, 0), Input.mousePosition);

        TitleAnimController anim = Run.Live<TitleAnimController>();
        GameObject[] parts = { anim.trombonetext, anim.champtext, anim.tromboneimg };
        Vector3[] before = parts.Select(p => p.transform.position).ToArray();
        // After thirty more engine steps, each of the three title parts must have moved.
        for (int i = 0; i < 30; i++) Engine.Step();
        Assert.All(parts.Zip(before), p => Assert.NotEqual(p.Second, p.First.transform.position));
    }
}
