/*
 * Checks the home screen's buttons and settings panels through scripted clicks, keys and file
 * picks, then reads the results back from the scene list, saved settings and live components.
 * AtHome writes a save and skips the title, passing extra parameters to that setup. Several tests
 * set GlobalVariables.localsettings to null and play home again, so the values checked must come
 * from disk. Private fields are read with Run.Field. Scripts address sliders, toggles and
 * dropdowns as Type#index, taking the index from Run.Index.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// parameters goes straight to the save setup; the classroom test gives JSON members that start
    /// with a comma.
    /// </summary>
    static Run AtHome(string parameters = "")
    {
        Run run = new Run();
        run.SaveThenSkipTitle(parameters);
        return run;
    }

    [Theory]
    [InlineData("btnclick1", "charselect")]
    [InlineData("btnclick2", "cards")]
    [InlineData("btnclick5", "tootvessel")]
    [InlineData("btnclick_leveleditor", "tootmaker")]
    public void MenuButtonsLoadTheirScenes(string button, string scene)
    {
        using Run run = AtHome();
        run.PlayHome(16f, "13 click HomeController " + button + "\n");
        // The last scene other than the target is home, and the target is among the scenes asked
        // for.
        Assert.Equal("home", run.Scenes.Last(s => s != scene));
        Assert.True(run.Asked(scene));
    }

    [Fact]
    public void FreeplayGoesThroughCharacterSelectAndQuitEnds()
    {
        using Run run = AtHome();
        run.PlayHome(16f, "13 click HomeController btnclick4\n");
        Assert.True(run.Asked("charselect"));
        // Freeplay records both where to go after character select and the track name.
        Assert.Equal("freeplay", GlobalVariables.scene_destination);
        Assert.Equal("freeplay", GlobalVariables.chosen_track);
        // Quit is clicked at 14; Time.time stays under 20 although 60 s were asked for, so the run
        // ends once quitting is requested.
        run.PlayHome(60f, "13 click HomeController btnclick3\n14 click HomeController quitApp\n");
        Assert.True(Engine.QuitRequested);
        Assert.True(Time.time < 20f);
    }

    [Fact]
    public void ClassroomAndCardLocksKeepThoseButtonsShut()
    {
        using Run run = AtHome(",\"classroom_mode\":true,\"classroom_mode_lockcardscreen\":true");
        run.Play(12f, "");
        // The slot is picked by the click at 11; the cards and vessel buttons follow.
        run.Play(18f, "11 click SaveSlotController clickBtn 1\n13 click HomeController btnclick2\n14 click HomeController btnclick5\n");
        Assert.Equal("home", run.Scenes.Last());
        // Both buttons were clicked, but neither scene was asked for and home stays.
        Assert.False(run.Asked("cards") || run.Asked("tootvessel"));
    }

    [Fact]
    public void SettingsAreSavedAndReadBackByALaterRun()
    {
        using Run run = AtHome();
        run.PlayHome(13.5f, "");
        HomeController home = Run.Live<HomeController>();
        // These indices let the script reach the controls as Slider#n and Toggle#n.
        int volume = Run.Index<Slider>(home, "set_sld_volume"), blur = Run.Index<Toggle>(home, "set_tog_motionblur");
        run.PlayHome(20f, "13 click HomeController btnclick7\n" +
            $"14 click Slider#{volume} set_value 0.3\n14.1 click HomeController changeVol\n" +
            $"15 click Toggle#{blur} set_isOn true\n15.1 click HomeController changeboolmotionblur\n" +
            "16 click HomeController hideSettings\n");
        // The mixer gets 40 times log10 of the slider value: 0.3 gives about -20.9.
        Assert.Equal(Mathf.Log10(0.3f) * 40f, GetMixer("mastervol"), 3);

        // With the in-memory settings cleared, the next play has to load them from disk.
        GlobalVariables.localsettings = null;
        run.PlayHome(13.5f, "");
        Assert.Equal(0.3f, GlobalVariables.localsettings.maxvolume);
        Assert.True(GlobalVariables.localsettings.motionblur);
        Assert.Equal(0.3f, ((Slider)Run.Field(Run.Live<HomeController>(), "set_sld_volume")).value);
    }

    static float GetMixer(string name)
    {
        ((UnityEngine.Audio.AudioMixer)Run.Field(Run.Live<HomeController>(), "mastervol")).GetFloat(name, out float value);
        return value;
    }

    [Fact]
    public void ResolutionChangeRevertsUnlessConfirmedInTime()
    {
        using Run run = AtHome();
        run.PlayHome(13.5f, "");
        int res = Run.Index<Dropdown>(Run.Live<HomeController>(), "set_drp_resolution");
        string change = $"13 click HomeController btnclick7\n14 click Dropdown#{res} set_value 0\n14.1 click HomeController changeGraphicSetting\n";
        // Resolution entry 0 gives a width of 1280 at once.
        run.PlayHome(15f, change);
        Assert.Equal(1280, Screen.width);
        // The saved vsync comes back too.
        GlobalVariables.localsettings.vsync = true;
        SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);
        // Played to 23 with no confirm, the change is undone: width back to 1920, dropdown entry
        // 6, and vsync from the saved settings.
        run.PlayHome(23f, change);
        Assert.Equal(1920, Screen.width);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(6, ((Dropdown)Run.Field(Run.Live<HomeController>(), "set_drp_resolution")).value);
        // Confirming at 20 keeps 1280.
        run.PlayHome(23f, change + "20 click HomeController confirmResChange\n");
        Assert.Equal(1280, Screen.width);
    }

    [Fact]
    public void KeyboardBindingsAreKeptOnSaveAndNotOnCancel()
    {
        using Run run = AtHome();
        string open = "13 click HomeController btnclick7\n13.5 click HomeController openControlsPanel\n14 click HomeController openKeyboardBindingPanel true\n" +
                      "15 click SettingsKeyboardButtonSelector#5 toggleButton\n";
        // Binding 5 starts off; cancelling drops the toggle.
        run.PlayHome(17f, open + "16 click HomeController cancelKeyboardBindings\n");
        Assert.False(GlobalVariables.localsettings.keyboard_tooting_keys[5]);
        // Saving and closing keeps it, and a reload from disk still has it.
        run.PlayHome(18f, open + "16 click HomeController saveKeyboardBindings\n17 click HomeController hideSettings\n");
        Assert.True(GlobalVariables.localsettings.keyboard_tooting_keys[5]);
        GlobalVariables.localsettings = null;
        run.PlayHome(13.5f, "");
        Assert.True(GlobalVariables.localsettings.keyboard_tooting_keys[5]);
    }

    [Fact]
    public void PickedCustomsFolderRebuildsTheCollectionsAndResetRestoresIt()
    {
        using Run run = AtHome();
        // Two track folders: t1 holds a valid chart for othersong, t2 a chart that is not JSON,
        // each beside a 4-byte song file.
        string other = Path.Combine(run.Root, "othercustoms");
        Directory.CreateDirectory(Path.Combine(other, "t1"));
        File.WriteAllText(Path.Combine(other, "t1", "song.tmb"), Run.SongJson("othersong", "Other"));
        File.WriteAllBytes(Path.Combine(other, "t1", "song.ogg"), new byte[4]);
        Directory.CreateDirectory(Path.Combine(other, "t2"));
        File.WriteAllText(Path.Combine(other, "t2", "song.tmb"), "not json");
        File.WriteAllBytes(Path.Combine(other, "t2", "song.ogg"), new byte[4]);

        // Pick the folder, set it, accept the reload, then open the errors panel.
        run.PlayHome(19f, "13 click HomeController btnclick7\n13.5 click HomeController openCustomsPanel true\n14 pick " + other + "\n" +
            "14.5 click HomeController setCustomsPath\n15.5 click HomeController clickReloadPopupYes\n16 click HomeController showCustomTrackErrorsPanel\n" +
            "17 click HomeController hideSettings\n");
        // The path is stored with forward slashes and a trailing slash.
        Assert.Equal(other.Replace('\\', '/') + "/", GlobalVariables.localsettings.collections_path_custom);
        Assert.Contains(GlobalVariables.all_track_collections.SelectMany(c => c.all_tracks), t => t.trackref == "othersong");
        // The bad t2 chart yields an error row named customtrack_loaderror0; inactive objects are
        // searched too.
        Assert.Contains(Object.FindObjectsOfType<CustomTrackErrorDisplay>(true), r => r.name == "customtrack_loaderror0");

        // Reset and reload bring back the default collections path, and othersong is gone.
        run.PlayHome(17f, "13 click HomeController btnclick7\n14 click HomeController clickResetPathCustoms\n15 click HomeController clickReloadPopupYes\n16 click HomeController hideSettings\n");
        Assert.Equal(SaverLoader.getDefaultCustomsPath(SaverLoader.customs_paths.collections), GlobalVariables.localsettings.collections_path_custom);
        Assert.DoesNotContain(GlobalVariables.all_track_collections.SelectMany(c => c.all_tracks), t => t.trackref == "othersong");
    }

    [Fact]
    public void LanguageChangeIsSavedAndComesBackHome()
    {
        using Run run = AtHome();
        // Language entry 1, confirmed, passes through language_changer back home and selects ja.
        run.PlayHome(25f, "13 click HomeController changeLanguage 1\n14 click HomeController confirmLangPopup\n");
        Assert.Equal(new[] { "home", "language_changer", "home" }, run.Scenes.Skip(2));
        Assert.Equal("ja", UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale.Identifier.Code);
        GlobalVariables.localsettings = null;
        // Reloading the settings from disk shows index 1 was saved.
        run.PlayHome(13.5f, "");
        Assert.Equal(1, GlobalVariables.localsettings.language_index);
    }

    [Fact]
    public void LatencyMovesTowardThePressesAndOnlyConfirmAppliesIt()
    {
        using Run run = AtHome();
        // The beat falls half a second into each one-second loop; presses 0.2 s late.
        string presses = "13 click HomeController openLatencyPanel\n14.7 key A down\n14.75 key A up\n15.7 key A down\n15.75 key A up\n";
        // Cancel leaves the 15 the setting started at.
        run.PlayHome(16.5f, presses + "16 click LatencyController clickCancel\n");
        Assert.Equal(15, GlobalVariables.localsettings.latencyadjust);
        // Each press moves the value a quarter of the way to its error, so two take 15 past 80.
        int avg = Run.Live<LatencyController>().avg_latency;
        // From 15 with two 200 ms errors: 15 + 185/4 is about 61, then 61 + 139/4 is about 96.
        Assert.InRange(avg, 80, 200);
        run.PlayHome(16.5f, presses + "16 click LatencyController clickConfirm\n");
        // Confirm stores the measured average.
        Assert.Equal(avg, GlobalVariables.localsettings.latencyadjust);

        // The slider dragged to 40 ms.
        int slider = Run.Index<UnityEngine.UI.Slider>(Run.Live<LatencyController>(), "slider_latency");
        // Dragging the slider to 40 and confirming stores 40 directly.
        run.PlayHome(15f, $"13 click HomeController openLatencyPanel\n14 click Slider#{slider} set_value 40\n14.1 click LatencyController adjustSlider\n14.5 click LatencyController clickConfirm\n");
        Assert.Equal(40, GlobalVariables.localsettings.latencyadjust);
    }

    [Fact]
    public void MusicToggleHowToPlayCreditsAndFirstTimePopup()
    {
        using Run run = AtHome();
        HomeController home;
        run.PlayHome(13.5f, "");
        int mute = Run.Index<Toggle>(Run.Live<HomeController>(), "set_tog_mute_menu_music");
        // Close the first-time popup, mute menu music, open how-to page 4, then the credits and
        // their next page.
        run.PlayHome(20f, "13 click HomeController hideFirstTimePopUp\n" +
            $"14 click Toggle#{mute} set_isOn true\n14.1 click HomeController clickMenuMusicToggle\n" +
            "15 click HomeController btnclick8\n16 click HomeController clickHowToButton 4\n" +
            "17 click HomeController hideHowToPlay\n17.5 click HomeController btnclick6\n18 click HomeController clickOpenExtendedCreditsPage\n18.5 click HomeController clickCreditsNext\n");
        home = Run.Live<HomeController>();
        Assert.False(GlobalVariables.menu_music);
        Assert.False(((AudioSource)Run.Field(home, "musobj")).isPlaying);
        // credits_pages[1] being active shows clickCreditsNext moved to the second page.
        Assert.True(((GameObject[])Run.Field(home, "credits_pages"))[1].activeSelf);
        Steamworks.SteamUserStats.GetAchievement("SCHOLAR", out bool scholar);
        // How-to page 4 does not grant SCHOLAR.
        Assert.False(scholar);

        run.PlayHome(17f, "15 click HomeController btnclick8\n16 click HomeController clickHowToButton 5\n");
        // Page 5 does.
        Steamworks.SteamUserStats.GetAchievement("SCHOLAR", out scholar);
        Assert.True(scholar);
        SavedCardCollection save = SaverLoader.tempLoad(1);
        // Closing the first-time popup in the first play was saved to slot 1.
        Assert.False(save.first_time_in_homescreen);
    }
}
