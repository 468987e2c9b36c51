/*
 * Plays the card collection scene through timed click scripts that start at home, then checks what
 * each action leaves in save slot 1 and in Steam achievements. Each script line holds a time in
 * seconds, an action, a target type and a method with an optional argument. ToCards is put in
 * front of each script so the later lines land in the cards scene. Most tests start from WithSave,
 * which edits the save before play so each case begins in a known state. ChangeSave between plays
 * edits that same save for a second pass.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class CardsTests
{
    /// <summary>From HomeAt: the card collection, where the script's lines from CardsAt on run.</summary>
    const string ToCards = "13 click HomeController btnclick2\n";
    /// <summary>
    /// Script times of 15 s and later fall after the home click at 13 in ToCards; FirstVisit plays
    /// to CardsAt + 0.5 = 15.5 s, when the welcome is already showing.
    /// </summary>
    const float CardsAt = 15f;
    /// <summary>
    /// Five sack clicks 0.3 s apart, from 19 to 20.2; the pack tests play to 23 s so all of them
    /// land.
    /// </summary>
    const string Sack = "19 click CardSceneController clickTheSack\n19.3 click CardSceneController clickTheSack\n19.6 click CardSceneController clickTheSack\n" +
                        "19.9 click CardSceneController clickTheSack\n20.2 click CardSceneController clickTheSack\n";

    /// <summary>
    /// Builds a run whose save skips the first-visit welcome; change runs after that flag is
    /// cleared, so a test's own edit wins if it touches the same field.
    /// </summary>
    static Run WithSave(System.Action<SavedCardCollection> change)
    {
        Run run = new Run();
        run.SaveThenSkipTitle();
        run.ChangeSave(save => { save.first_time_in_cards = false; change(save); });
        return run;
    }

    [Fact]
    public void FirstVisitWelcomesOnceThenMarksTheTimeline()
    {
        using Run run = new Run();
        run.SaveThenSkipTitle();
        run.PlayHome(CardsAt + 0.5f, ToCards);
        Assert.DoesNotContain(Engine.LogLines, l => l.StartsWith("Exception"));
        // Nothing has cleared first_time_in_cards here, so the confirm canvas is the welcome shown
        // on entering.
        Assert.True(Run.Live<CardSceneController>().confirmcanvasobj.activeSelf);
        // Entering the collection marks the Steam timeline, which shows up in the engine log.
        Assert.Contains(Engine.LogLines, l => l.StartsWith("steam timeline: cardcollection_cardcollection"));
        // The flag is written back to slot 1, so a later visit is not welcomed again.
        Assert.False(SaverLoader.tempLoad(1).first_time_in_cards);
    }

    [Fact]
    public void APackCosts499TootsAndGivesFourDifferentCards()
    {
        using Run run = WithSave(save => save.currency_toots = 600);
        // Buy, confirm, then open the sack: 600 - 499 leaves 101 toots.
        run.PlayHome(23f, ToCards + "15 click CardSceneController buyPack\n16 click CardSceneController clickConfirmationOK\n" + Sack);
        SavedCardCollection save = SaverLoader.tempLoad(1);
        Assert.Equal(101, save.currency_toots);
        // Four of the first 50 slots hold exactly 1 and the whole array sums to 4, so the four
        // cards differ and nothing else was added.
        Assert.Equal(4, save.cardcollectionstatus.Take(50).Count(c => c == 1));
        Assert.Equal(4, save.cardcollectionstatus.Sum());
        // Opening the sack also unlocks CARD_SACK.
        Steamworks.SteamUserStats.GetAchievement("CARD_SACK", out bool sack);
        Assert.True(sack);

        // With 400 toots, under the 499 price, the same script buys nothing: toots stay at 400 and
        // the collection still sums to the 4 from the first pack.
        run.ChangeSave(s => s.currency_toots = 400);
        run.PlayHome(23f, ToCards + "15 click CardSceneController buyPack\n16 click CardSceneController clickConfirmationOK\n" + Sack);
        Assert.Equal(400, SaverLoader.tempLoad(1).currency_toots);
        Assert.Equal(4, SaverLoader.tempLoad(1).cardcollectionstatus.Sum());
    }

    [Fact]
    public void AZoomedCardShowsBlankOwnedOrOnceOwned()
    {
        using Run run = WithSave(save => { save.cardcollectionstatus[1] = 2; save.cardcollectionstatus[2] = -1; });
        // Each pair is a card index and the alpha its zoomed view's canvas group must show; 0.02
        // leaves the once-owned card faint.
        foreach (var (card, alpha) in new[] { (0, 0f), (1, 1f), (2, 0.02f) })
        {
            run.PlayHome(18f, ToCards + $"17 click CardSceneController clickCard {card}\n");
            CardContentSetter large = (CardContentSetter)Run.Field(Run.Live<CardSceneController>(), "large_card_script");
            Assert.Equal(alpha, ((CanvasGroup)Run.Field(large, "my_canvasgroup")).alpha);
        }
    }

    [Fact]
    public void DuplicatesBecomeTurdsAndTurdsBuildCards()
    {
        using Run run = WithSave(save => save.cardcollectionstatus[1] = 3);
        // Card 1 is held three times: select it, turn its duplicates into turds, confirm.
        run.PlayHome(20f, ToCards + "15.5 click CardSceneController clickCard 1\n16.5 click CardSceneController clickTurdButton\n17 click CardSceneController clickConfirmationOkSecond\n");
        SavedCardCollection save = SaverLoader.tempLoad(1);
        // The two extra copies go and one is kept, so 3 becomes 1; the turd total is only bounded
        // to 200..398.
        Assert.Equal(1, save.cardcollectionstatus[1]);
        Assert.InRange(save.currency_turds, 200, 398);

        run.ChangeSave(s => s.currency_turds = 500);
        // Building card 5 from 500 turds leaves 101, a cost of 399.
        run.PlayHome(25f, ToCards + "15.5 click CardSceneController clickCard 5\n16.5 click CardSceneController clickBuyCard\n17 click CardSceneController clickConfirmationOK\n");
        save = SaverLoader.tempLoad(1);
        Assert.Equal(1, save.cardcollectionstatus[5]);
        Assert.Equal(101, save.currency_turds);
    }

    [Fact]
    public void TenCopiesAfterTheFinalTrackMakeAGoldCard()
    {
        using Run run = WithSave(save => { save.cardcollectionstatus[7] = 10; save.progression_trombone_champ = true; });
        run.PlayHome(24f, ToCards + "15.5 click CardSceneController clickCard 7\n16.5 click CardSceneController clickGoldCard\n17 click CardSceneController clickConfirmationOK\n");
        SavedCardCollection save = SaverLoader.tempLoad(1);
        Assert.Equal(1, save.cardcollectionstatus_gold[7]);
        // The gold copy is added and the plain count drops from 10 to 1.
        Assert.Equal(1, save.cardcollectionstatus[7]);
        Steamworks.SteamUserStats.GetAchievement("CARD_GOLD_ONE", out bool gold);
        Assert.True(gold);
    }

    /// <summary>Lights the candle quickly enough to summon him, agrees to the trade, then clicks the chest so many times.</summary>
    static string Trade(int chest_clicks)
    {
        StringBuilder script = new StringBuilder(ToCards);
        // Twelve summon clicks 0.05 s apart, from 16 to 16.55.
        for (int i = 0; i < 12; i++) script.Append(Run.F(16f + i * 0.05f) + " click CardSceneController clickSummonDemon\n");
        // Dialogue answers 1.5 s apart from 20 to 24.5, choosing buttons 2, 1, 1, 2.
        script.Append("20 click DemonDialogue clickbtn2\n21.5 click DemonDialogue clickbtn1\n23 click DemonDialogue clickbtn1\n24.5 click DemonDialogue clickbtn2\n");
        // Chest clicks 0.12 s apart from 45; 100 of them end at 56.88 and 10 end at 46.08.
        for (int i = 0; i < chest_clicks; i++) script.Append(Run.F(45f + i * 0.12f) + " click ChestOpening clickChest\n");
        return script.ToString();
    }
    /// <summary>
    /// Sets a save where the demon has been met, lore_dump_demon is cleared and cards 3, 4 and 5
    /// are asked for; 3 and 4 are held once and 5 twice, so the trade can be paid.
    /// </summary>
    static void Asked345(SavedCardCollection save, int sets)
    {
        save.progression_demon_sets = sets; save.progression_demon_met = true; save.lore_dump_demon = false; save.demonask = new[] { 3, 4, 5 };
        save.cardcollectionstatus[3] = 1; save.cardcollectionstatus[4] = 1; save.cardcollectionstatus[5] = 2;
    }

    [Fact]
    public void WithFewerChestClicksTheChestOpensAfterTen()
    {
        using Run run = WithSave(save => Asked345(save, 1));
        // The reduced-chest-clicks setting is saved before play so the run reads it; ten clicks
        // then open the chest, where the next test uses 100.
        GlobalVariables.localsettings.acc_reducechestclicks = true;
        SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);
        run.PlayHome(60f, Trade(10));
        Assert.Equal(2, SaverLoader.tempLoad(1).progression_demon_sets);
    }

    [Fact]
    public void TheDemonTakesTheAskedCardsAndItsChestRaisesTheColourProgress()
    {
        using Run run = WithSave(save => Asked345(save, 1));
        run.PlayHome(75f, Trade(100));
        SavedCardCollection save = SaverLoader.tempLoad(1);
        // Each asked card loses one copy: the single copies of 3 and 4 become -1, once owned, and
        // card 5 goes from 2 to 1.
        Assert.Equal(new[] { -1, -1, 1 }, new[] { save.cardcollectionstatus[3], save.cardcollectionstatus[4], save.cardcollectionstatus[5] });
        Assert.Empty(save.demonask.Intersect(new[] { 3, 4, 5 }));
        Assert.Equal(2, save.progression_demon_sets);
    }

    [Fact]
    public void DuplicatesNeverLiftTurdsPastTheCap()
    {
        using Run run = WithSave(save => { save.cardcollectionstatus[1] = 3; save.currency_turds = 999999900; });
        // 999999900 plus the turds for two duplicates would pass 999999999, so the total stops at
        // that cap.
        run.PlayHome(20f, ToCards + "15.5 click CardSceneController clickCard 1\n16.5 click CardSceneController clickTurdButton\n17 click CardSceneController clickConfirmationOkSecond\n");
        Assert.Equal(999999999, SaverLoader.tempLoad(1).currency_turds);
    }

    [Fact]
    public void TheDemonReRollsHisAskForAHundredTurdsOnly()
    {
        // Lacking the asked cards: "um", then the offer to ask for others, which costs 100 turds.
        static string ReRoll()
        {
            StringBuilder script = new StringBuilder(ToCards);
            for (int i = 0; i < 12; i++) script.Append(Run.F(16f + i * 0.05f) + " click CardSceneController clickSummonDemon\n");
            // Answers 2, 1, 2, 1, 2, 1, 1 at 1.5 s steps from 20 to 29; the runs play to 31 s so
            // the last one lands.
            script.Append("20 click DemonDialogue clickbtn2\n21.5 click DemonDialogue clickbtn1\n23 click DemonDialogue clickbtn2\n24.5 click DemonDialogue clickbtn1\n" +
                          "26 click DemonDialogue clickbtn2\n27.5 click DemonDialogue clickbtn1\n29 click DemonDialogue clickbtn1\n");
            return script.ToString();
        }
        // Returns a save edit that meets the demon with 3, 4 and 5 asked and the given turds, but
        // with none of those cards held.
        static System.Action<SavedCardCollection> Met(int turds) => save =>
        {
            save.progression_demon_sets = 1; save.progression_demon_met = true; save.lore_dump_demon = false; save.demonask = new[] { 3, 4, 5 }; save.currency_turds = turds;
        };
        using Run run = WithSave(Met(150));
        run.PlayHome(31f, ReRoll());
        SavedCardCollection save = SaverLoader.tempLoad(1);
        // 150 - 100 = 50, and the new ask leaves out 3, 4 and 5.
        Assert.Equal(50, save.currency_turds);
        Assert.Empty(save.demonask.Intersect(new[] { 3, 4, 5 }));

        using Run poor = WithSave(Met(99));
        // With 99 turds, one short of the price, the same answers change neither the turds nor the
        // ask.
        poor.PlayHome(31f, ReRoll());
        save = SaverLoader.tempLoad(1);
        Assert.Equal(99, save.currency_turds);
        Assert.Equal(new[] { 3, 4, 5 }, save.demonask);
    }
}
