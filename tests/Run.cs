using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of the program from its start, in a fresh data and save folder.</summary>
public sealed class Run : IDisposable
{
    public readonly string Root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public string Data => Path.Combine(Root, "data");
    public string Save => Path.Combine(Root, "save");
    public string Customs => Path.Combine(Data, "StreamingAssets", "custom_track_collections");

    public Run() { Directory.CreateDirectory(Data); Directory.CreateDirectory(Save); Engine.Echo = null; }

    /// <summary>Runs the player for the given game seconds with an input script, if any.</summary>
    public void Play(float seconds, string script = null, string scene = null)
    {
        string input = Path.Combine(Root, "input.txt");
        File.WriteAllText(input, script ?? "");
        var args = new[] { "--seconds", seconds.ToString(System.Globalization.CultureInfo.InvariantCulture), "--data", Data, "--save", Save, "--input", input };
        FreshStatics();
        Program.Run(scene == null ? args : args.Concat(new[] { "--scene", scene }).ToArray());
    }

    /// <summary>
    /// Each run of the program is a new process, so the game's static fields go back to what they
    /// held before any run (collections and records anew, not the ones a run changed).
    /// </summary>
    static readonly List<(System.Reflection.FieldInfo field, object value)> initial;
    static Run() => initial =
        typeof(GlobalVariables).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();

    static void FreshStatics()
    {
        foreach (var (field, value) in initial)
        {
            object fresh = value switch
            {
                null or string or ValueType => value,
                Array a => a.Clone(),
                System.Collections.IList l when l.GetType().IsGenericType => Activator.CreateInstance(l.GetType(), l),
                _ when value.GetType().GetConstructor(Type.EmptyTypes) != null && !(value is UnityEngine.Object) => Activator.CreateInstance(value.GetType()),
                _ => value,
            };
            field.SetValue(null, fresh);
        }
    }

    /// <summary>Game time by which the boot scene has handed over to the save slots.</summary>
    public const float AtSaveSlots = 11f;

    public string SaveFile(int slot) => Path.Combine(Save, "tchamp_savev100_" + slot + ".dat");

    /// <summary>Writes the launch-parameters file that ExternalParameterFinder reads.</summary>
    public void LaunchParameters(string json) => File.WriteAllText(Path.Combine(Save, "tchamp_launchparameters.json"), json);

    /// <summary>The live component of T, active or not.</summary>
    public static T Live<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);

    /// <summary>A private or public field's value.</summary>
    public static object Field(object target, string name) =>
        target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target);

    /// <summary>A save in slot 1 and the title screen skipped, so the script's lines from HomeAt on run at home.</summary>
    public const float HomeAt = 13f;
    public void SaveThenSkipTitle(string extra_parameters = "")
    {
        Play(12f, "11 click SaveSlotController clickBtn 1\n11.5 click SaveSlotController clickConfirmInPopUp\n");
        LaunchParameters("{\"skiptitlescreen\":true" + extra_parameters + "}");
    }
    /// <summary>The base-game data, and a save (slot 1, title skipped) that has played a track, so level select shows all its controls.</summary>
    public static Run PlayedOnce()
    {
        Run run = new Run();
        run.BaseGameData();
        run.SaveThenSkipTitle();
        GlobalVariables.localsave.tracks_played = 1;
        SaverLoader.updateSavedGame();
        return run;
    }

    public void PlayHome(float seconds, string script) => Play(seconds, "11 click SaveSlotController clickBtn 1\n" + script);

    /// <summary>From HomeAt: to character select, then level select, where the script's lines from SelectAt on run.</summary>
    public const string ToCharSelect = "13 click HomeController btnclick1\n";
    public const string ToLevelSelect = ToCharSelect + "15 click CharSelectController_new clickOk\n";
    public const float SelectAt = 17f;

    /// <summary>The repository's base-game data, copied in so a test may change it.</summary>
    public void BaseGameData()
    {
        string from = Path.Combine(AppContext.BaseDirectory, "data");
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(Data, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to, true);
        }
    }

    /// <summary>From SelectAt: play the shown track; gameplay then loads at GameplayAt.</summary>
    public const string ToGameplay = ToLevelSelect + "17.5 click LevelSelectController clickPlay\n";

    /// <summary>Game time at which a base track's song starts, after ToGameplay's click and the curtains.</summary>
    public const float SongStart = 20.70f;

    public static string F(float f) => f.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>Toots from..to seconds into the song (held that margin before and after) with the slide held at a pitch (chart units).</summary>
    public static string Toot(float from, float to, float pitch, float margin = 0.1f) =>
        $"{F(SongStart + from - margin - 0.05f)} mouse 960 {F((-pitch / 455f + 0.5f) * 1080f)}\n{F(SongStart + from - margin)} mousebutton 0 down\n{F(SongStart + to + margin)} mousebutton 0 up\n";

    /// <summary>Toots along a slide from one pitch to another, following it each frame.</summary>
    public static string Slide(float from, float to, float pitch_from, float pitch_to)
    {
        var lines = new System.Text.StringBuilder(Toot(from, to, pitch_from));
        for (float t = from; t < to; t += 1f / 60f)
            lines.Append($"{F(SongStart + t)} mouse 960 {F((-(pitch_from + (pitch_to - pitch_from) * (t - from) / (to - from)) / 455f + 0.5f) * 1080f)}\n");
        return lines.ToString();
    }

    /// <summary>
    /// Plays a custom track of one note (beat 2, two beats long unless given, at the centre) with the base game's
    /// silent song, chosen from level select's custom collection and tooted all through.
    /// </summary>
    public void PlayOneNoteCustom(float endpoint, int difficulty, float seconds, string extra = "", float beats = 2f)
    {
        OneNoteTrack("one", "One", endpoint, difficulty, beats);
        string open = ToLevelSelect + "17.5 click CollectionChooser openCollectionsWindow\n";
        PlayHome(18f, open);
        int custom = GlobalVariables.all_track_collections.FindIndex(c => c._unique_id == "custom0");
        PlayHome(seconds, open + $"18 click CollectionBtn#{custom} clickCollectionBtn\n19 click CollectionChooser closeCollectionsWindow false\n" + extra +
            "20 click LevelSelectController clickPlay\n21.5 mouse 960 540\n22 mousebutton 0 down\n29 mousebutton 0 up\n");
    }

    /// <summary>A custom track folder holding a chart of one note (beat 2, that many beats long, at the centre) and the base game's silent song.</summary>
    public string OneNoteTrack(string trackref, string name, float endpoint, int difficulty, float beats = 2f)
    {
        string chart = "{\"name\":\"" + name + "\",\"shortName\":\"" + name + "\",\"trackRef\":\"" + trackref + "\",\"tempo\":120,\"endpoint\":" + F(endpoint) +
            ",\"difficulty\":" + difficulty + ",\"savednotespacing\":100,\"notes\":[[2," + F(beats) + ",0,0,0]]}";
        string dir = CustomTrack(trackref, chart);
        File.Copy(Path.Combine(Data, "StreamingAssets", "trackassets", "warmup", "song.ogg"), Path.Combine(dir, "song.ogg"));
        return dir;
    }

    /// <summary>Changes the save in slot 1 (as a run left it) before the next run.</summary>
    public void ChangeSave(Action<SavedCardCollection> change)
    {
        change(GlobalVariables.localsave);
        SaverLoader.updateSavedGame();
    }

    /// <summary>The scene was loaded, or asked for while it is not yet in the scene list.</summary>
    public bool Asked(string scene) => Scenes.Contains(scene) || Engine.LogLines.Contains("Error: Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");

    /// <summary>Index N of a live UI object for the script's TYPE#N, found by the field that holds it.</summary>
    public static int Index<T>(object owner, string field) where T : UnityEngine.Object =>
        Array.IndexOf(UnityEngine.Object.FindObjectsOfType<T>(true), Field(owner, field));

    public string[] Scenes => Engine.LogLines.Where(l => l.StartsWith("scene: ")).Select(l => l.Substring(7)).ToArray();

    /// <summary>A custom track folder under the customs path: its song.tmb text and the files beside it.</summary>
    public string CustomTrack(string folder, string tmb, params string[] files)
    {
        string dir = Path.Combine(Customs, folder);
        Directory.CreateDirectory(dir);
        if (tmb != null) File.WriteAllText(Path.Combine(dir, "song.tmb"), tmb);
        foreach (string f in files) File.WriteAllBytes(Path.Combine(dir, f), new byte[16]);
        return dir;
    }

    public static string SongJson(string trackref, string name) =>
        "{\"name\":\"" + name + "\",\"shortName\":\"" + name + "\",\"trackRef\":\"" + trackref + "\",\"year\":\"2024\",\"author\":\"Someone\"," +
        "\"genre\":\"Test\",\"description\":\"A test track\",\"difficulty\":4,\"tempo\":120,\"endpoint\":240,\"timesig\":4,\"savednotespacing\":120," +
        "\"notes\":[[0,2,0,0,0],[4,1,10,-10,0]]}";

    public void Dispose() { try { Directory.Delete(Root, true); } catch (IOException) { } }
}
