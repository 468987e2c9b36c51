/*
 * Drives the save slot scene through scripted runs and checks where each choice leads: a new save
 * in slot 1, loading it, deleting it or cancelling, the title screen's play and quit buttons, and
 * the first-time story. Each test builds a Run and plays it to a time with a script of timed
 * clicks. It then asserts on save files, the list of visited scenes, live controller fields or
 * global save state. Several tests play one Run twice: NewSave first writes slot 1, then a shorter
 * script replays from the start and finds that save already on disk.
 */
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class SaveSlotTests
{
    /// <summary>
    /// Each script line holds a time in seconds, an action, the controller type, the method and an
    /// optional argument. On an empty slot, clicking slot 1 needs the popup confirm half a second
    /// later before the save is created.
    /// </summary>
    const string NewSave = "11 click SaveSlotController clickBtn 1\n11.5 click SaveSlotController clickConfirmInPopUp\n";

    [Fact]
    public void NewSaveIsWrittenThenTheStoryPlays()
    {
        using Run run = new Run();
        run.Play(17f, NewSave);
        Assert.True(File.Exists(run.SaveFile(1)));
        Assert.Equal(new[] { "branding", "saveslot", "first_time_story" }, run.Scenes);
    }

    [Fact]
    public void NewSaveInClassroomModeGoesHome()
    {
        using Run run = new Run();
        // The parameters are set before the first play, so the new-save path reads classroom_mode
        // and ends at home instead of the story.
        run.LaunchParameters("{\"classroom_mode\":true}");
        run.Play(17f, NewSave);
        Assert.Equal("home", run.Scenes.Last());
    }

    [Fact]
    public void LoadingASaveShowsItsSlotThenTheTitle()
    {
        using Run run = new Run();
        run.Play(12f, NewSave);
        // These change the loaded save in memory, and updateSavedGame writes them, so the next
        // play reads these values back from the slot file.
        GlobalVariables.localsave.tracks_played = 7;
        GlobalVariables.localsave.currency_toots = 12345;
        GlobalVariables.localsave.cardcollectionstatus[3] = 2;
        GlobalVariables.localsave.progression_demon_sets = 1;
        SaverLoader.updateSavedGame();

        // Stopping at 11.2 s, before any click, leaves the slot screen showing. Index 1 of
        // allTextData holds slot 1's texts: child 0 is tracks played, child 1 is toots with a
        // thousands separator, and child 3 is demon sets out of 50.
        run.Play(11.2f);
        GameObject data = (GameObject)((object[])Run.Field(Run.Live<SaveSlotController>(), "allTextData"))[1];
        Assert.Equal("7", data.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("12,345", data.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("1 / 50", data.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().text);

        // With the save present, one click on slot 1 loads it and needs no popup confirm.
        run.Play(13f, "11 click SaveSlotController clickBtn 1\n");
        Assert.Equal(1, SaverLoader.global_saveindex);
        Assert.Equal(12345, GlobalVariables.localsave.currency_toots);
        Assert.Equal("titlescreen", run.Scenes.Last());
        // Loading this save also sets the COLOR_ONE achievement, which is read back through the
        // Steamworks API.
        SteamUserStats.GetAchievement("COLOR_ONE", out bool color_one);
        Assert.True(color_one);
    }

    [Fact]
    public void SkipTitleScreenGoesHome()
    {
        using Run run = new Run();
        run.Play(12f, NewSave);
        // The parameter is set after the save exists but before the replay that loads it.
        run.LaunchParameters("{\"skiptitlescreen\":true}");
        run.Play(13f, "11 click SaveSlotController clickBtn 1\n");
        Assert.Equal("home", run.Scenes.Last());
    }

    [Fact]
    public void DeleteRemovesTheSaveAndCancelKeepsIt()
    {
        using Run run = new Run();
        run.Play(12f, NewSave);
        // Delete opens the yes/no popup. Cancelling must hide fullyesnoobj and keep the file.
        run.Play(13f, "11 click SaveSlotController clickDeleteSave 1\n11.5 click SaveSlotController clickCancelPopUp\n");
        Assert.True(File.Exists(run.SaveFile(1)));
        Assert.False(((GameObject)Run.Field(Run.Live<SaveSlotController>(), "fullyesnoobj")).activeSelf);
        // Confirming at 12 s removes slot 1's file, and the run stays on saveslot.
        run.Play(13f, "11 click SaveSlotController clickDeleteSave 1\n12 click SaveSlotController clickConfirmInPopUp\n");
        Assert.False(File.Exists(run.SaveFile(1)));
        Assert.Equal("saveslot", run.Scenes.Last());
    }

    const string ToTitle = "11 click SaveSlotController clickBtn 1\n";

    [Fact]
    public void TitlePlayGoesHome()
    {
        using Run run = new Run();
        run.Play(12f, NewSave);
        // One script is played twice. Stopping at 13.5 s catches the version popup opened at 13 s,
        // before the play click at 14 s; the replay to 17 s carries on through to home.
        string script = ToTitle + "13 click TitleScreenController showVersionInfo\n14 click TitleScreenController clickPlay\n";
        run.Play(13.5f, script);
        Assert.True(((GameObject)Run.Field(Run.Live<TitleScreenController>(), "version_popup")).activeSelf);
        run.Play(17f, script);
        Assert.Equal("home", run.Scenes.Last());
    }

    [Fact]
    public void TitleQuitShutsSteamAndEnds()
    {
        using Run run = new Run();
        run.Play(12f, NewSave);
        // The run may go far past the quit click; the Time.time check proves it ended early,
        // before 17 s.
        run.Play(60f, ToTitle + "13 click TitleScreenController clickQuit\n");
        Assert.True(Engine.QuitRequested);
        Assert.True(Time.time < 17f);
        Assert.Contains("steam: shut down", Engine.LogLines);
    }

    [Fact]
    public void StoryRunsItsSlidesThenGoesHome()
    {
        using Run run = new Run(), later = new Run();
        run.Play(40f, NewSave);
        GameObject slides = (GameObject)Run.Field(Run.Live<TextSlidesController>(), "textslides_obj");
        // At 40 s the index reads 3 while child 2 is the shown slide and child 1 has been hidden.
        Assert.Equal(3, (int)Run.Field(Run.Live<TextSlidesController>(), "textslide_index"));
        Assert.True(slides.transform.GetChild(2).gameObject.activeSelf);
        Assert.False(slides.transform.GetChild(1).gameObject.activeSelf);
        later.Play(90f, NewSave);
        Assert.Equal(new[] { "branding", "saveslot", "first_time_story", "home" }, later.Scenes);
    }

    [Fact]
    public void SkippingTheStoryGoesHome()
    {
        using Run run = new Run();
        // Appended to NewSave, the skip click lands at 19 s, while the story is playing.
        run.Play(21f, NewSave + "19 click FirstTimeStoryAnims skipIntro\n");
        Assert.Equal("home", run.Scenes.Last());
    }
}
