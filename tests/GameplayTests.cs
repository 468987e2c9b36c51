/*
 * Plays tracks with scripted toots and input, then checks the scores, scene order and state the
 * game leaves in GlobalVariables. Most tests start from Run.PlayedOnce through Ready, then build a
 * script from Run helpers: ToGameplay and ToLevelSelect lead into a track, and Toot and Slide add
 * input over a span of song time. FindMaxScore loads the project's max-score scene, gives it a
 * chart through reflection and has it log the maximum. The tests compare that logged maximum with
 * what a played run scored.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    static Run Ready() => Run.PlayedOnce();
    const float SongStart = Run.SongStart;
    static string F(float f) => Run.F(f);
    static string Toot(float from, float to, float pitch, float margin = 0.1f) => Run.Toot(from, to, pitch, margin);

    // The warm-up's notes in seconds (tempo 100): 1.2-2.4 at 0, 3.6-4.8 at 27.5, 6.0-7.2 at 55,
    // a slide 8.4-10.2 from 55 to 0, and 11.4-12.6 at 0; the chart ends at 14.4 s.
    static readonly string FirstThree = Toot(1.2f, 2.4f, 0f) + Toot(3.6f, 4.8f, 27.5f) + Toot(6f, 7.2f, 55f);

    [Fact]
    public void BaseTrackPlaysToPointsScoringWhatWasTooted()
    {
        using Run run = Ready();
        run.PlayHome(37f, Run.ToGameplay + FirstThree);
        // The first four scenes are the way home; after that the track runs through level select,
        // loader and gameplay to points.
        Assert.Equal(new[] { "levelselect", "loader", "gameplay", "points" }, run.Scenes.Skip(4));
        // The two missed notes count in slot 0 and the three hits in slot 4.
        Assert.Equal(new[] { 2, 0, 0, 0, 3 }, GlobalVariables.gameplay_notescores);
        // Each hit scores 2600 more than the one before it: 26000, 28600, 31200.
        Assert.Equal(26000 + 28600 + 31200, GlobalVariables.gameplay_scoretotal);
        // The percentage is the 85800 scored against the 166400 maximum, scaled by 1.35: about
        // 0.696.
        Assert.Equal(1.35f * 85800 / 166400, GlobalVariables.gameplay_scoreperc, 3);
        Assert.Equal(5, GlobalVariables.gameplay_allnotescores.Count);
        Assert.Equal(new[] { 100f, 1f, 4.8f }, GlobalVariables.gameplay_allnotescores[1]);
        Assert.False(GlobalVariables.gameplay_perfect);

        // No toots at all: all five notes fall in slot 0 and nothing is scored.
        run.PlayHome(37f, Run.ToGameplay);
        Assert.Equal("points", run.Scenes.Last());
        Assert.Equal(0, GlobalVariables.gameplay_scoretotal);
        Assert.Equal(new[] { 5, 0, 0, 0, 0 }, GlobalVariables.gameplay_notescores);
    }

    [Fact]
    public void APerfectPlayReachesTheMaximumThatFindMaxScoreGivesAndNoMore()
    {
        using Run run = Ready();
        // Every note is tooted, the slide from 55 to 0 included, so the total should equal the
        // computed maximum.
        run.PlayHome(37f, Run.ToGameplay + FirstThree + Run.Slide(8.4f, 10.2f, 55f, 0f) + Toot(11.4f, 12.6f, 0f));
        int played = GlobalVariables.gameplay_scoretotal;

        // Warm-up rows in beats at tempo 100, 0.6 s a beat: {2, 2, ...} is 1.2 to 2.4 s, and the
        // slide {14, 3, 55, -55, 0} is 8.4 to 10.2 s, its last value being 55 + -55.
        FindMaxScore(run, "warmup", new System.Collections.Generic.List<float[]> { new[] { 2f, 2f, 0f, 0f, 0f }, new[] { 6f, 2f, 27.5f, 0f, 27.5f }, new[] { 10f, 2f, 55f, 0f, 55f }, new[] { 14f, 3f, 55f, -55f, 0f }, new[] { 19f, 2f, 0f, 0f, 0f } });
        // The finder logs the name, a slash and the maximum formatted with "F"; that maximum
        // matches the 166400 played.
        Assert.Contains("warmup / " + 166400.ToString("F"), Engine.LogLines);
        Assert.Equal(166400, played);

        // Ode (tempo 120): fifteen flat notes of 1.5 beats every 2 beats from beat 4, each tooted
        // whole and let go in the gap, then a half-beat note joined to a slide down to 0.
        float[] pitches = { 55f, 55f, 68.75f, 96.25f, 96.25f, 68.75f, 55f, 27.5f, 0f, 0f, 27.5f, 55f, 55f, 27.5f, 27.5f };
        // From level select, Next and then Play picks the second track, which the missed-note test
        // shows is ode.
        StringBuilder ode = new StringBuilder(Run.ToLevelSelect + "17.2 click LevelSelectController clickNext\n17.5 click LevelSelectController clickPlay\n");
        // At 0.5 s a beat, beat 4 + 2i falls at 2 + i seconds and 1.5 beats lasts 0.75 s.
        for (int i = 0; i < pitches.Length; i++) ode.Append(Toot(2f + i, 2.75f + i, pitches[i], 0.05f));
        run.PlayHome(42f, ode + Toot(17f, 17.75f, 55f, 0.05f) + Run.Slide(17.25f, 17.75f, 55f, 0f));
        played = GlobalVariables.gameplay_scoretotal;
        using (var file = System.IO.File.OpenRead(System.IO.Path.Combine(run.Data, "StreamingAssets", "trackassets", "ode", "trackdata.tmb")))
            FindMaxScore(run, "ode", ((SavedLevel)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(file)).savedleveldata);
        // A played score equal to the logged maximum shows the script reached the top score.
        Assert.Contains("ode / " + played.ToString("F"), Engine.LogLines);
    }

    /// <summary>Has the project's TESTfindmaxscores log the chart's maximum score under the name.</summary>
    static void FindMaxScore(Run run, string name, System.Collections.Generic.List<float[]> chart)
    {
        // The finder scene is loaded on its own for one second before its chart is swapped in.
        run.Play(1f, scene: "TESTfindmaxscores");
        TESTfindmaxscores finder = Run.Live<TESTfindmaxscores>();
        // leveldata is a non-public instance field, so reflection sets it to the chart passed in.
        typeof(TESTfindmaxscores).GetField("leveldata", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(finder, chart);
        Engine.Call(finder, "findMaxScore", name);
    }

    [Fact]
    public void ATootHeldPastTheBreathRunsOutAndEarnsNothingUntilBreathIsBack()
    {
        using Run run = Ready();
        // A note of 16 beats (1 s to 9 s into the song), tooted from before the song starts (about 23.2) to 29: the breath runs out 4 s into the song
        // and, since running out stops the toot, comes back in half a second.
        run.PlayOneNoteCustom(24f, 3, 27.3f, beats: 16f);
        GameController game = Run.Live<GameController>();
        // The private credit of the first note group, read now, is the baseline for the checks
        // below.
        object note = ((System.Collections.IList)Run.Field(game, "groups"))[0];
        float credit = (float)Run.Field(note, "credit");
        Assert.True(game.puppet_controller.outofbreath);
        Assert.True(game.toot_sound.mute);
        // Twenty steps stay inside the half-second recovery, so breath stays out and the credit
        // does not grow.
        for (int i = 0; i < 20; i++) Engine.Step();
        Assert.True(game.puppet_controller.outofbreath);
        Assert.Equal(credit, (float)Run.Field(note, "credit"));
        // Thirty more steps pass it: breath returns and the toot, still held, earns credit again.
        for (int i = 0; i < 30; i++) Engine.Step();
        Assert.False(game.puppet_controller.outofbreath);
        Assert.True((float)Run.Field(note, "credit") > credit);
    }

    [Fact]
    public void AMissedNoteBreaksTheComboAndASlideCountsOnce()
    {
        using Run run = Ready();
        run.PlayHome(37f, Run.ToGameplay + Toot(1.2f, 2.4f, 0f) + Toot(6f, 7.2f, 55f));
        Assert.Equal(26000 + 26000, GlobalVariables.gameplay_scoretotal);
        Assert.Equal(0f, GlobalVariables.gameplay_allnotescores[2][1]);

        run.PlayHome(42f, Run.ToLevelSelect + "17.2 click LevelSelectController clickNext\n17.5 click LevelSelectController clickPlay\n");
        Assert.Equal("ode", GlobalVariables.chosen_track);
        Assert.Equal("points", run.Scenes.Last());
        Assert.Equal(16, GlobalVariables.gameplay_allnotescores.Count);
    }

    [Fact]
    public void CustomTrackPlaysFromItsFolder()
    {
        using Run run = Ready();
        run.PlayOneNoteCustom(10f, 3, 31f);
        Assert.True(GlobalVariables.playing_custom_track);
        Assert.Equal("points", run.Scenes.Last());
        // The single note scored in the top slot, which counts as perfect; a perfect play's
        // percentage is 1.35, the factor seen in the first test.
        Assert.Equal(new[] { 0, 0, 0, 0, 1 }, GlobalVariables.gameplay_notescores);
        Assert.True(GlobalVariables.gameplay_perfect);
        Assert.Equal(1.35f, GlobalVariables.gameplay_scoreperc, 3);
    }

    [Fact]
    public void PauseResumesAfterItsCountdownAndRetryAndQuitLeave()
    {
        using Run run = Ready();
        // Escape is pressed and released three seconds into the song.
        string pause = Run.ToGameplay + $"{F(SongStart + 3f)} key Escape down\n{F(SongStart + 3.1f)} key Escape up\n";
        run.PlayHome(SongStart + 4f, pause);
        GameController game = Run.Live<GameController>();
        Assert.True(game.paused);
        Assert.True(Run.Live<PauseCanvasController>().gameObject.activeInHierarchy);
        // Song time at the pause, to compare with after the resume.
        float held = (float)Run.Field(game, "songtime");
        // The script's Slider#n uses this index to reach the master volume slider.
        int master = Run.Index<UnityEngine.UI.Slider>(Run.Live<PauseCanvasController>(), "slider_vol_master");

        // A volume set in the pause menu's audio box is saved as the box closes.
        run.PlayHome(SongStart + 6f, pause + $"{F(SongStart + 4f)} click PauseCanvasController clickAudioSettingsBtn\n{F(SongStart + 4.5f)} click Slider#{master} set_value 0.3\n" +
            $"{F(SongStart + 5f)} click PauseCanvasController closeAudioSettings\n");
        Assert.Equal(0.3f, SaverLoader.tryToLoadSettings(false).maxvolume, 3);
        // Resume at +4 and run to +8: four seconds pass, but song time moves only 1 to 2 s, since
        // the countdown takes the rest.
        run.PlayHome(SongStart + 8f, pause + $"{F(SongStart + 4f)} click PauseCanvasController clickResume\n");
        game = Run.Live<GameController>();
        Assert.False(game.paused);
        Assert.InRange((float)Run.Field(game, "songtime"), held + 1f, held + 2f);

        // Button 1 restarts the track, so gameplay follows gameplay; button 2 leaves for level
        // select.
        run.PlayHome(SongStart + 8f, pause + $"{F(SongStart + 4f)} click PauseCanvasController clickButton1\n");
        Assert.Equal(new[] { "gameplay", "gameplay" }, run.Scenes.Skip(6));
        run.PlayHome(SongStart + 8f, pause + $"{F(SongStart + 4f)} click PauseCanvasController clickButton2\n");
        Assert.Equal(new[] { "gameplay", "levelselect" }, run.Scenes.Skip(6));
    }

    [Fact]
    public void FreeplayPlaysUntilQuitAndGoesHome()
    {
        using Run run = Ready();
        // A mouse press held from 20 to 21 is the toot; then Escape and the pause menu's quit.
        run.PlayHome(30f, "13 click HomeController btnclick4\n15 click CharSelectController_new clickOk\n20 mousebutton 0 down\n21 mousebutton 0 up\n" +
            "22 key Escape down\n22.1 key Escape up\n23 click PauseCanvasController clickButton2\n");
        Assert.Equal(new[] { "charselect", "gameplay", "home" }, run.Scenes.Skip(3));
    }

    [Fact]
    public void TutorialSlidesLeadToGameplay()
    {
        using Run run = Ready();
        // With no tracks played, level select leads into the tutorial; the change is saved so the
        // run reads it.
        GlobalVariables.localsave.tracks_played = 0;
        SaverLoader.updateSavedGame();
        string tutorial = Run.ToGameplay + "19 click TutorialController nextSlide\n19.5 click TutorialController nextSlide\n20 click TutorialController prevSlide\n";
        run.PlayHome(20.5f, tutorial);
        // Next, next, back leaves page 2 of 5.
        Assert.Equal("2 / 5", ((UnityEngine.UI.Text)Run.Field(Run.Live<TutorialController>(), "tutorial_pagecounter")).text);
        // Three more nexts and endTutorial go on to gameplay and then points.
        run.PlayHome(45f, tutorial + "21 click TutorialController nextSlide\n21.5 click TutorialController nextSlide\n22 click TutorialController nextSlide\n22.5 click TutorialController endTutorial\n");
        Assert.Equal(new[] { "levelselect", "tutorial", "gameplay", "points" }, run.Scenes.Skip(4));
    }
}
