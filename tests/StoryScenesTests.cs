/*
 * Plays the home scene's hidden story paths: the toot vessel and its chest, the bass vessel
 * reached through card 22, the latches tied to S-ranked tracks, and the lock opened from card 45
 * that leads on to the final track and the credits. Each test makes a save, skips the title and
 * edits the save. It then plays a long timed click script through PlayHome. Checks cover the slot
 * 1 save reloaded from disk, the scene order, controller fields or Steam achievements. Repeat
 * builds the many evenly spaced clicks that the hatch, the chest and the secret button take.
 */
using System.Linq;
using System.Text;
using Xunit;

/// <summary>The toot vessel, the lock, the final track and the closing credits.</summary>
public class StoryScenesTests
{
    /// <summary>
    /// Returns count script lines, the i-th at from + i * step seconds formatted by Run.F. For
    /// example, from 15 with step 0.3 and count 22 gives times 15, 15.3 and so on up to 21.3.
    /// </summary>
    static string Repeat(float from, float step, int count, string action)
    {
        StringBuilder lines = new StringBuilder();
        for (int i = 0; i < count; i++) lines.Append(Run.F(from + i * step) + " " + action + "\n");
        return lines.ToString();
    }

    [Fact]
    public void TheVesselFillsWithDonatedTootsAndItsChestAwakensTheBaboon()
    {
        using Run run = new Run();
        run.SaveThenSkipTitle();
        // The run starts with 3000 toots, so the asserted 500 left afterwards means 2500 were
        // spent during the visit.
        run.ChangeSave(save => { save.currency_toots = 3000; save.baboons_latch_unlocked = true; });
        // Knock until the baboon pops up, answer yes twice through his first talk, hold the
        // toot button until the vessel is full, then click the chest open and leave.
        string script = "13 click HomeController btnclick5\n" + Repeat(15f, 0.3f, 22, "click TootVesselSceneScript clickHatch") +
            "25 click TootVesselSceneScript click_btn_cont_diag\n26 click TootVesselSceneScript click_btn_cont_diag\n27 click TootVesselSceneScript clickPopUpYes\n" +
            "29 click TootVesselSceneScript click_btn_cont_diag\n30 click TootVesselSceneScript click_btn_cont_diag\n31 click TootVesselSceneScript clickPopUpYes\n" +
            Repeat(33f, 1f, 8, "click TootVesselSceneScript click_btn_cont_diag") + "41 pointer TootSceneButton down\n46 pointer TootSceneButton up\n" +
            "51 click TootVesselSceneScript click_btn_cont_diag\n" + Repeat(58f, 0.12f, 100, "click ChestOpening clickChest") +
            "80 click ChestOpening showOK\n90 click TootVesselSceneScript returnToHome\n";
        run.PlayHome(95f, script);
        // tempLoad(1) reads slot 1 back from its file, so the assertions check what was written
        // and not only what is in memory.
        SavedCardCollection save = SaverLoader.tempLoad(1);
        Assert.Equal(500, save.currency_toots);
        Assert.True(save.baboons_tootvessel_seen);
        Assert.Equal(1, save.progression_treble_awakenings);
        // Skip(2) drops the two scenes played before the first home.
        Assert.Equal(new[] { "home", "tootvessel", "home" }, run.Scenes.Skip(2));
    }

    [Fact]
    public void EachFullBassVesselAwakensTheBassBaboon()
    {
        using Run run = new Run();
        run.SaveThenSkipTitle();
        // The bass vessel's first visit is already marked seen and card 22 is owned, so the script
        // goes straight from the card's secret button to the hatch.
        run.ChangeSave(save => { save.currency_turds = 3000; save.cardcollectionstatus[22] = 1; save.first_time_in_cards = false; save.baboons_bass_tootvessel_seen = true; save.baboons_latch_unlocked = true; });
        // Ten knocks on card 22 open the bass vessel; knock the hatch, hold until 750 turds are in, then open the chest and go back.
        string script = "13 click HomeController btnclick2\n17 click CardSceneController clickCard 22\n" + Repeat(18f, 0.3f, 10, "click CardSceneController clickSecretButton") +
            Repeat(27f, 0.3f, 22, "click TootVesselSceneScript clickHatch") + "40 pointer TootSceneButton down\n55 pointer TootSceneButton up\n62 click TootVesselSceneScript click_btn_cont_diag\n" +
            Repeat(70f, 0.12f, 100, "click ChestOpening clickChest") + "90 click ChestOpening showOK\n100 click TootVesselSceneScript returnToHome\n";
        // The same script is played four times, each adding one bass awakening. With 3000 turds
        // and 750 per vessel, four fills leave 0, as asserted.
        for (int i = 0; i < 4; i++) run.PlayHome(106f, script);
        SavedCardCollection save = SaverLoader.tempLoad(1);
        Assert.Equal(4, save.progression_bass_awakenings);
        Assert.Equal(0, save.currency_turds);
        Assert.Equal(new[] { "cards", "tootvessel", "cards" }, run.Scenes.Skip(3));
    }

    [Fact]
    public void LatchesOpenOneForEachSRankedTrack()
    {
        using Run run = new Run();
        run.SaveThenSkipTitle();
        // One S grade on warmup is added to the local scores and loaded into the array before
        // saving, so the latch scene sees exactly one S-ranked track.
        GlobalVariables.localsave_scores.Add(new TrackScores { tracktag = "warmup", letter_grade = "S", scores = new[] { 9, 0, 0, 0, 0 } });
        SaverLoader.loadLocalScoresIntoArray();
        SaverLoader.updateSavedGame();
        run.PlayHome(22f, "13 click HomeController btnclick5\n15 click TootVesselSceneScript clickHatch\n17 click LatchController clickLatch0\n19 click LatchController clickLatch1\n");
        bool[] states = (bool[])Run.Field(Run.Live<LatchController>(), "latchstates");
        // Latch 1 is clicked too, but only latch 0 opens: one open latch for the one S rank.
        Assert.Equal(new[] { true, false, false, false, false }, states);
    }

    [Fact]
    public void BothKeysOpenTheLockToTheFinalTrackAndItsEndRollsTheCredits()
    {
        using Run run = new Run();
        run.BaseGameData();
        run.SaveThenSkipTitle();
        run.ChangeSave(save =>
        {
            // Both awakening counts are set to 4 here, while the locked-key test below sets only
            // the bass count and its key stays shut.
            save.progression_bass_awakenings = 4; save.progression_treble_awakenings = 4; save.progression_demon_sets = 7;
            save.cardcollectionstatus[45] = 1; save.cardcollectionstatus[36] = 10; save.first_time_in_cards = false; save.tracks_played = 5;
        });
        // The baboon settings are written through saveUpdatedSettings before the run, so the
        // scenes played after the lock read them.
        GlobalVariables.localsettings.baboonqty = 1;
        GlobalVariables.localsettings.baboonpref = 1;
        SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);
        // The 400-second limit leaves room for the whole final track after the character and
        // trombone clicks at 44 to 47 s.
        run.PlayHome(400f, "13 click HomeController btnclick2\n17 click CardSceneController clickCard 45\n" + Repeat(18f, 0.3f, 10, "click CardSceneController clickSecretButton") +
            "27 click LockController clickKeyLeft\n31 click LockController clickKeyRight\n44 click CharSelectController_new clickCharButton 9\n" +
            "45 click CharSelectController_new clickTrombButton 7\n47 click CharSelectController_new clickOk\n");
        // After cards the run goes through the lock, character select, gameplay, the final level's
        // fail scene and the credits, then returns home.
        Assert.Equal(new[] { "cards", "lock", "charselect", "gameplay", "finallevel_fail", "closing_credits", "home" }, run.Scenes.Skip(3));
        SavedCardCollection finished = SaverLoader.tempLoad(1);
        Assert.True(finished.progression_trombone_champ);
        Assert.True(finished.lore_dump_demon);
        Steamworks.SteamUserStats.GetAchievement("TROMBONE_CHAMP", out bool champ);
        Assert.True(champ);
    }

    [Fact]
    public void ALockedKeyStaysShutAndClosingReturnsToCards()
    {
        using Run run = new Run();
        run.SaveThenSkipTitle();
        // Only the bass count is raised and the treble count is left unchanged. The right key then
        // stays shut, and closePanel at 29 s returns to cards.
        run.ChangeSave(save => { save.progression_bass_awakenings = 4; save.cardcollectionstatus[45] = 1; save.first_time_in_cards = false; });
        run.PlayHome(40f, "13 click HomeController btnclick2\n17 click CardSceneController clickCard 45\n" + Repeat(18f, 0.3f, 10, "click CardSceneController clickSecretButton") +
            "27 click LockController clickKeyRight\n29 click LockController closePanel\n");
        Assert.Equal(new[] { "cards", "lock", "cards" }, run.Scenes.Skip(3));
    }
}
