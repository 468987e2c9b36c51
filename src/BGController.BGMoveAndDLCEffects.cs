/*
 * Animates the stage background in response to numbered cues during a track. bgMove takes a cue
 * number, returns early when either of two accessibility settings is on, and otherwise picks a
 * per-track handler by the exact value of songname. Each handler treats the number as an effect id
 * and drives the alpha, scale, rotation or position of the fg objects' children with LeanTween.
 * The handlers share the float array bg_vars: slot 0 counts through a rotating set of spotlight
 * children, and other slots act as 0/1 toggles that flip on each call, so effects that alternate
 * depend on how many times they have fired. setUpDLCBackground stores tempo, bpm and two note
 * colours in dlc_variables, and toggleFreeplayBG steps two foreground objects through three
 * visibility states.
 */
using UnityEngine;
using UnityEngine.Events;
using Steamworks;

public partial class BGController : MonoBehaviour
{
    /// <summary>
    /// Only the first three entries of each colour array are read, as red, green and blue, and
    /// alpha is always set to 1. An array with fewer than three entries throws
    /// IndexOutOfRangeException before anything after it is assigned. Extra entries are ignored.
    /// </summary>
    public void setUpDLCBackground(float passed_tempo, int passed_bpm, float[] passed_note_color_start, float[] passed_note_color_end)
    {
        dlc_variables.track_tempo = passed_tempo;
        dlc_variables.track_bpm = passed_bpm;
        dlc_variables.note_color_start = new Color(passed_note_color_start[0], passed_note_color_start[1], passed_note_color_start[2], 1f);
        dlc_variables.note_color_end = new Color(passed_note_color_end[0], passed_note_color_end[1], passed_note_color_end[2], 1f);
    }

    /// <summary>
    /// Steps through a three-state cycle on each call: nothing shown, then the object at child 9
    /// alone, then the object at child 10 alone, then nothing again. Both objects sit under child 1
    /// of fullbgobject. These are the same two children whose sprite alpha doDLCBGEffect reads for
    /// cues 6 and 7.
    /// </summary>
    private void toggleFreeplayBG()
    {
        GameObject ultrafg = fullbgobject.transform.GetChild(1).GetChild(9).gameObject;
        GameObject beatlessfg = fullbgobject.transform.GetChild(1).GetChild(10).gameObject;

        // If both objects start out active, the next branch runs, turning child 9 off and leaving
        // child 10 on, which puts the cycle back in step.
        if(!ultrafg.activeSelf && !beatlessfg.activeSelf)
        {
            ultrafg.SetActive(true);
        }
        else if(ultrafg.activeSelf)
        {
            ultrafg.SetActive(false);
            beatlessfg.SetActive(true);
        }
        else
        {
            ultrafg.SetActive(false);
            beatlessfg.SetActive(false);
        }
        
    }

    /// <summary>
    /// Both accessibility flags must be false for anything to happen. That includes confetti and
    /// the goBeatless call, which live inside the handlers. A songname that matches none of the
    /// cases does nothing. Each handler decides what the cue number means, and numbers it does not
    /// list are ignored.
    /// </summary>
    public void bgMove(int i)
    {

        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            if (!GlobalVariables.localsettings.acc_disablesongbgs)
            {
                // The switch compares strings exactly, so case and spelling must match the track
                // identifiers.
                string track = this.songname;
                


                switch (track)
                {
                    case "mare":
                        doMareMove(i);
                        break;

                    case "anthem":
                        doAnthemEffect(i);
                        break;

                    case "baboons":
                        doBaboonEffect(i);
                        break;

                    case "tundra":
                        doTundraEffect(i);
                        break;

                    case "ocanada":
                        doOCanadaEffect(i);
                        break;

                    case "alsosprach":
                        doSprachEffect(i);
                        break;

                    case "entertainer":
                        doEntertainerEffect(i);
                        break;

                    case "gladiators":
                        doGladiatorEffect(i);
                        break;

                    case "ballgame":
                        doBallGameEffect(i);
                        break;

                    case "eine":
                        doEineEffect(i);
                        break;

                    case "blowfly":
                        doBlowflyEffect(i);
                        break;

                    case "warmup":
                        doWarmupEffect(i);
                        break;

                    case "sugarplum":
                        doSugarPlumEffect(i);
                        break;

                    case "skiptomylou":
                        doSkipEffect(i);
                        break;

                    case "merengue":
                        doMerengueEffect(i);
                        break;

                    case "beethovensfifth":
                        doFifthEffect(i);
                        break;

                    case "havanagila":
                        doHavaNagilaEffect(i);
                        break;

                    case "marsholst":
                        doMarsHolstEffect(i);
                        break;

                    case "godsave":
                        doGodSaveEffect(i);
                        break;

                    case "williamtell":
                        doWilliamTellEffect(i);
                        break;

                    case "bluedanube":
                        doDanubeEffect(i);
                        break;

                    case "killbots":
                        doKillbotsEffect(i);
                        break;

                    case "chopsticks":
                        doChopstickEffect(i);
                        break;

                    case "skabone":
                        doSkabirdEffect(i);
                        break;

                    case "starsandstripes":
                        doStarsStripesEffect(i);
                        break;

                    case "einefinal":
                        doEineFinalEffect(i);
                        break;

                    case "auld":
                        doAuldEffect(i);
                        break;

                    case "rosamunde":
                        doRosamundeEffect(i);
                        break;

                    case "jarabe":
                        doJarabeEffect(i);
                        break;

                    case "ode":
                        doOdeEffect(i);
                        break;

                    case "hungdancenofive":
                        doHungDanceEffect(i);
                        break;

                    case "rhapsodyinblue":
                        doRhapsEffect(i);
                        break;

                    case "potritz":
                        doRitzEffect(i);
                        break;

                    case "ochanukah":
                        doChanukahEffect(i);
                        break;

                    case "birthday":
                        doBirthdayEffect(i);
                        break;

                    case "carolofthebells":
                        doCarolOfTheBellsEffect(i);
                        break;

                    case "hungrapnotwo":
                        doHungRapEffect(i);
                        break;

                    case "cancanoffenbach":
                        doCanCanEffect(i);
                        break;

                    case "tchampmedley":
                        doMedleyEffect(i);
                        break;

                    case "toccatafugue":
                        doToccataEffect(i);
                        break;

                    case "fourseasonssummer":
                        doFourSeasonsEffect(i);
                        break;

                    case "korobeiniki":
                        doKorobeinikiEffect(i);
                        break;

                    case "hellomababy":
                        doMaBabyEffect(i);
                        break;

                    case "skyzeremix":
                        doSkyzeRemixEffect(i);
                        break;

                    case "habanera":
                        doHabaneraEffect(i);
                        break;

                    case "otennenbaum":
                        doTennenbaumEffect(i);
                        break;

                    case "godrymg":
                        doGrymgEffect(i);
                        break;

                    case "arirang":
                        doArirangEffect(i);
                        break;

                    case "molihua":
                        doMoLiHuaEffect(i);
                        break;

                    case "nobmountain":
                        doNobmEffect(i);
                        break;

                    case "crtmountain":
                        doCrtmountainEffect(i);
                        break;

                    case "hotrsun":
                        doHotrsunEffect(i);
                        break;

                    case "dbtriverside":
                        doDBTRiversideEffect(i);
                        break;

                    case "hinonacional":
                        doHinoEffect(i);
                        break;

                    case "barberofseville":
                        doBarberofSevilleEffect(i);
                        break;

                    case "saintsgomarchingin":
                        doSGMarchingEffect(i);
                        break;

                    case "flightofthebumblebee":
                        doBumbleBeeEffect(i);
                        break;

                    case "hallomountainking":
                        doMountainKingEffect(i);
                        break;

                    case "odannyboy":
                        doDannyBoyEffect(i);
                        break;

                    case "stjamestrombonery":
                        doStJamesEffect(i);
                        break;

                    case "sailorshornpipe":
                        doHornpipeEffect(i);
                        break;

                    case "omacdonald":
                        doMacDonaldEffect(i);
                        break;

                    case "gymnopedie":
                        doGymnopedieEffect(i);
                        break;

                    case "lamars":
                        doLaMarsEffect(i);
                        break;

                    case "silentnight":
                        doSilentNightEffect(i);
                        break;

                    case "sakura":
                        doSakuraEffect(i);
                        break;

                    case "cmdrtokyo":
                        doCmdrTokyoEffect(i);
                        break;

                    case "jinglebells":
                        doJingleBellsEffect(i);
                        break;

                    case "areuready":
                        doAreUReadyEffect(i);
                        break;

                    case "wpmarch":
                        doWashingtonPostEffect(i);
                        break;

                    case "funiculi":
                        doFuniculiEffect(i);
                        break;

                    // Tracks tagged "paid_dlc" share one generic handler. Its spotlight order
                    // comes from dlc_bg_spotlight_indexes rather than fixed child positions.
                    case "paid_dlc":
                        doDLCBGEffect(i);
                        break;

                    case "tootmaker_custom":
                        doTootmakerEffect(i);
                        break;

                    case "skeletonrag":
                        doSkeletonRagEffect(i);
                        break;

                    case "dansemacabre":
                        doDanseMacabreEffect(i);
                        break;

                }
            }
        }

    }

    /// <summary>
    /// Cue 1 flashes one spotlight in rotation and cue 2 flashes all seven in a sweep. Cue 3 pulses
    /// the scale of fg1, and cue 4 toggles fg1's Animator speed. Cues 5–7 toggle the alpha of fg4,
    /// fg5 and fg6, cue 8 starts confetti, cue 9 fades fg8 in or out, cue 10 runs a flickering
    /// chase across the spotlights, and cue 11 asks the game controller to go beatless.
    /// </summary>
    private void doDLCBGEffect(int i)
    {

        if (i == 1)
        {
            // bg_vars[0] holds the next spotlight slot and is truncated to an int. Taking it
            // 0,1,2,3,4 and then back to 0 means dlc_bg_spotlight_indexes needs at least five
            // entries, each a valid child index of fg7.
            int s_index = (int)bg_vars[0];
            

            // Cancelling first keeps an earlier fade-out on the same spotlight from running
            // alongside the new flash when cues come close together.
            LeanTween.cancel(fg7.transform.GetChild(dlc_bg_spotlight_indexes[s_index]).gameObject);
            // Rises to 0.9 alpha in 0.05 s, then the completion callback fades it to 0 over 0.25
            // s. The lambda captures the local s_index, so it still targets this spotlight even
            // though bg_vars[0] is advanced straight after.
            LeanTween.alpha(fg7.transform.GetChild(dlc_bg_spotlight_indexes[s_index]).gameObject, 0.9f, 0.05f).setEaseOutQuart().setOnComplete(() =>
            {

                LeanTween.alpha(fg7.transform.GetChild(dlc_bg_spotlight_indexes[s_index]).gameObject, 0f, 0.25f).setEaseInQuad();
            });

            bg_vars[0]++;
            // When the counter moves from 4 to 5 it resets to 0, so exactly five slots are used in
            // turn.
            if (bg_vars[0] > 4f)
            {
                bg_vars[0] = 0f;
            }


        }
        else if (i == 2)
        {
            // Uses children 0–6 of fg7 directly, not the index table. Each child starts 0.025 s
            // after the previous one, so child 6 starts at 0.15 s.
            for (int j = 0; j < 7; j++)
            {
                // A for-loop variable is one shared variable, so the callbacks would all see j
                // after the loop ended (7). The per-iteration copy gives each callback its own
                // child index.
                int s_index = j;
                LeanTween.cancel(fg7.transform.GetChild(s_index).gameObject);
                LeanTween.alpha(fg7.transform.GetChild(s_index).gameObject, 0.9f, 0.06f).setDelay(s_index * 0.025f).setEaseOutQuart().setOnComplete(() =>
                {

                    LeanTween.alpha(fg7.transform.GetChild(s_index).gameObject, 0f, 0.4f).setEaseInQuad();
                });
            }
        }
        else if (i == 3)
        {
            LeanTween.cancel(fg1);
            // Swells to 105% in 0.07 s and eases back to full size over 0.6 s. Earlier scale
            // tweens on fg1 are cancelled first, so the pulse always starts from a clean state.
            LeanTween.scale(fg1, new Vector3(1.05f, 1.05f, 1f), 0.07f).setEaseOutQuad().setOnComplete(() =>
            {

                LeanTween.scale(fg1, new Vector3(1f, 1f, 1f), 0.6f).setEaseInOutQuad();
            });
        }
        else if (i == 4)
        {
            // Each call alternates between ramping the Animator speed from 1 to 5 and from 5 to 1,
            // over 0.5 s. The ramp always starts at the fixed value, not the Animator's current
            // speed.
            if (bg_vars[7] == 0f)
            {
                bg_vars[7] = 1f;

                Animator background_animator = fg1.GetComponent<Animator>();

                LeanTween.value(1f, 5f, 0.5f).setOnUpdate((float v) =>
                {
                    background_animator.speed = v;
                }).setOnComplete(() =>
                {
                    background_animator = null;
                });
            }
            else
            {
                bg_vars[7] = 0f;

                Animator background_animator = fg1.GetComponent<Animator>();

                LeanTween.value(5f, 1f, 0.5f).setOnUpdate((float v) =>
                {
                    background_animator.speed = v;
                }).setOnComplete(() =>
                {
                    background_animator = null;
                });
            }

        }
        else if (i == 5)
        {

            // Fading in uses the alpha that the sprite at child 8 of fullbgobject's child 1 has at
            // the moment of the call. Fading out always goes to 0. Both take 1 s.
            if (bg_vars[1] == 0f)
            {
                bg_vars[1] = 1f;
                float t = fullbgobject.transform.GetChild(1).GetChild(8).GetComponent<SpriteRenderer>().color.a;
                LeanTween.alpha(fg4, t, 1f).setEaseInOutQuad();
            }
            else
            {
                bg_vars[1] = 0f;
                LeanTween.alpha(fg4, 0f, 1f).setEaseInOutQuad();
            }

        }
        else if (i == 6)
        {

            if (bg_vars[2] == 0f)
            {
                bg_vars[2] = 1f;
                // The target alpha is read from child 9 under child 1, the object that
                // toggleFreeplayBG switches.
                float t = fullbgobject.transform.GetChild(1).GetChild(9).GetComponent<SpriteRenderer>().color.a;
                LeanTween.alpha(fg5, t, 1f).setEaseInOutQuad();
            }
            else
            {
                bg_vars[2] = 0f;
                LeanTween.alpha(fg5, 0f, 1f).setEaseInOutQuad();
            }

        }
        else if (i == 7)
        {

            if (bg_vars[3] == 0f)
            {
                bg_vars[3] = 1f;
                // The target alpha is read from child 10 under child 1, the other object that
                // toggleFreeplayBG switches.
                float t = fullbgobject.transform.GetChild(1).GetChild(10).GetComponent<SpriteRenderer>().color.a;
                LeanTween.alpha(fg6, t, 1f).setEaseInOutQuad();
            }
            else
            {
                bg_vars[3] = 0f;
                LeanTween.alpha(fg6, 0f, 1f).setEaseInOutQuad();
            }

        }
        else if (i == 8)
        {
            confettimaker.startConfetti();
        }
        else if (i == 9)
        {
            // The current alpha decides the direction. Under 0.2 fades in to 1, otherwise fades
            // out to 0, each over 2 s. A cue that arrives mid-fade at 0.5 alpha therefore reverses
            // it toward 0.
            if (fg8.transform.GetComponent<SpriteRenderer>().color.a < 0.2f)
            {
                LeanTween.alpha(fg8, 1f, 2f).setEaseInOutQuad();
            }
            else
            {
                LeanTween.alpha(fg8, 0f, 2f).setEaseInOutQuad();
            }
        }
        else if (i == 10)
        {
            for (int j = 0; j < 7; j++)
            {
                int s_index = j;
                LeanTween.cancel(fg7.transform.GetChild(s_index).gameObject);
                // The delay step of 0.08 s matches the 0.08 s rise, so each spotlight starts as
                // the previous one reaches its peak. The last of the seven starts at 0.48 s.
                LeanTween.alpha(fg7.transform.GetChild(s_index).gameObject, 0.95f, 0.08f).setDelay(s_index * 0.08f).setEaseInOutQuad().setOnComplete(() =>
                {

                    // Flickers between the peak and 0 with a ping-pong loop of count 5.
                    // setOnCompleteOnRepeat(false) makes the callback run only once, after the
                    // loop finishes, instead of on every repeat.
                    LeanTween.alpha(fg7.transform.GetChild(s_index).gameObject, 0f, 0.13f).setEaseInQuad().setLoopCount(5).setLoopPingPong().setOnCompleteOnRepeat(false).setOnComplete(() =>
                    {
                        // This final tween takes the spotlight to 0 whatever alpha the ping-pong
                        // ended on.
                        LeanTween.alpha(fg7.transform.GetChild(s_index).gameObject, 0f, 0.25f).setEaseInOutQuad();
                    });
                });
            }
        }
        else if (i == 11)
        {
            // A Unity object tests false when it is unassigned or destroyed, so the cue is skipped
            // when there is no game controller.
            if (gamecontroller)
            {
                gamecontroller.goBeatless();
            }
        }
    }

    /// <summary>
    /// Cue 1 flashes one of five fg6 children in rotation, cue 2 flashes all five together, and cue
    /// 3 sweeps a softer flash across them. Cue 4 toggles a sway of fg2 and fg3 together with a
    /// fade of fg5, and cue 8 starts confetti.
    /// </summary>
    private void doDanseMacabreEffect(int i)
    {

        if (i == 1)
        {
            // The counter wraps after 4, so children 0–4 of fg6 flash in order.
            int s_index = (int)bg_vars[0];
            

            LeanTween.cancel(fg6.transform.GetChild(s_index).gameObject);
            LeanTween.alpha(fg6.transform.GetChild(s_index).gameObject, 0.75f, 0.05f).setEaseOutQuart().setOnComplete(() =>
            {

                LeanTween.alpha(fg6.transform.GetChild(s_index).gameObject, 0f, 0.25f).setEaseInQuad();
            });

            bg_vars[0]++;
            if (bg_vars[0] > 4f)
            {
                bg_vars[0] = 0f;
            }


        }
        else if (i == 2)
        {
            for (int j = 0; j < 5; j++)
            {
                int s_index = j;
                LeanTween.cancel(fg6.transform.GetChild(s_index).gameObject);
                // The duration uses the cue number i, not j, so every child gets the same
                // duration: 0.08 + 2 × 0.02 = 0.12 s.
                LeanTween.alpha(fg6.transform.GetChild(s_index).gameObject, 0.75f, 0.08f + (i * 0.02f)).setEaseOutQuart().setOnComplete(() =>
                {

                    LeanTween.alpha(fg6.transform.GetChild(s_index).gameObject, 0f, 0.4f).setEaseInQuad();
                });
            }
        }
        else if (i == 3)
        {
            for (int j = 0; j < 5; j++)
            {
                int s_index = j;
                LeanTween.cancel(fg6.transform.GetChild(s_index).gameObject);
                // The softer 0.4 alpha flash starts 0.035 s later per child, so the fifth child
                // starts at 0.14 s.
                LeanTween.alpha(fg6.transform.GetChild(s_index).gameObject, 0.4f, 0.15f).setDelay(0.035f * j).setEaseOutQuart().setOnComplete(() =>
                {

                    LeanTween.alpha(fg6.transform.GetChild(s_index).gameObject, 0f, 0.45f).setEaseInQuad();
                });
            }

        }
        else if (i == 4)
        {

            if (bg_vars[1] == 0f)
            {
                // A ping-pong with no loop count keeps swinging between the current angle and −7°
                // until the else branch cancels it.
                LeanTween.rotateZ(fg2, -7f, 0.9f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.rotateZ(fg3, -7f, 0.9f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.alpha(fg5, 0.15f, 1f).setEaseInOutQuad();
                bg_vars[1] = 1f;
            }
            else
            {
                // The cancel is needed because the ping-pong tween never ends on its own. Without
                // it, the tween would keep fighting the move to −14°.
                LeanTween.cancel(fg2);
                LeanTween.cancel(fg3);
                LeanTween.rotateZ(fg2, -14f, 0.8f).setEaseInOutQuad();
                LeanTween.rotateZ(fg3, -14f, 0.8f).setEaseInOutQuad();
                LeanTween.alpha(fg5, 0f, 1f).setEaseInOutQuad();
                bg_vars[1] = 0f;
            }

        }
        else if (i == 8)
        {
            confettimaker.startConfetti();
        }
    }

    /// <summary>
    /// Cue 1 flashes one of four fg8 children in rotation, cue 2 flashes all four, and cue 3
    /// repeats a faint staggered flash. Cue 4 toggles glows on five fg7 grandchildren, cue 5
    /// toggles fg4 between two heights, cue 6 resets the rotation, and cue 8 starts confetti.
    /// </summary>
    private void doSkeletonRagEffect(int i)
    {

        if (i == 1)
        {
            int s_index = (int)bg_vars[0];

            LeanTween.cancel(fg8.transform.GetChild(s_index).gameObject);
            LeanTween.alpha(fg8.transform.GetChild(s_index).gameObject, 0.75f, 0.15f).setEaseOutQuart().setOnComplete(() =>
            {

                LeanTween.alpha(fg8.transform.GetChild(s_index).gameObject, 0f, 0.25f).setEaseInQuad();
            });

            bg_vars[0]++;
            // The counter wraps after 3, so only children 0–3 of fg8 are used here.
            if (bg_vars[0] > 3f)
            {
                bg_vars[0] = 0f;
            }

        }
        else if (i == 2)
        {
            for (int j = 0; j < 4; j++)
            {
                int s_index = j;
                LeanTween.cancel(fg8.transform.GetChild(s_index).gameObject);
                // As in the Danse Macabre handler, i is always 2 in this branch, so each rise
                // lasts 0.12 + 0.04 = 0.16 s.
                LeanTween.alpha(fg8.transform.GetChild(s_index).gameObject, 0.75f, 0.12f + (i * 0.02f)).setEaseOutQuart().setOnComplete(() =>
                {

                    LeanTween.alpha(fg8.transform.GetChild(s_index).gameObject, 0f, 0.4f).setEaseInQuad();
                });
            }
        }
        else if (i == 3)
        {

            for (int j = 0; j < 4; j++)
            {
                int s_index = j;
                LeanTween.cancel(fg8.transform.GetChild(s_index).gameObject);
                // Each child rises to 0.3 alpha over 0.11 s and loops with a count of 4. The
                // callback then fades it to 0 over 0.2 s, and the starts are staggered 0.03 s
                // apart.
                LeanTween.alpha(fg8.transform.GetChild(s_index).gameObject, 0.3f, 0.11f).setDelay(j * 0.03f).setLoopCount(4).setEaseInOutQuad().setOnComplete(() =>
                {

                    LeanTween.alpha(fg8.transform.GetChild(s_index).gameObject, 0f, 0.2f).setEaseInOutQuad();
                });
            }
        }
        else if (i == 4)
        {

            if (bg_vars[1] == 0f)
            {
                bg_vars[1] = 1f;
                for (int j = 0; j < 5; j++)
                {
                    int s_index = j;
                    // The tween targets the first child of each of fg7's first five children, not
                    // the children themselves.
                    LeanTween.alpha(fg7.transform.GetChild(s_index).GetChild(0).gameObject, 0.35f, 0.5f).setEaseInOutQuad();
                }
            }
            else
            {
                bg_vars[1] = 0f;
                for (int j = 0; j < 5; j++)
                {
                    int s_index = j;
                    LeanTween.alpha(fg7.transform.GetChild(s_index).GetChild(0).gameObject, 0f, 0.5f).setEaseInOutQuad();
                }
            }
        }
        else if(i == 5)
        {
            // bg_vars[3] records whether fg4 is raised. Raising goes to local Y −2 with an
            // overshooting ease, and lowering drops it to −11 with an accelerating ease.
            if (bg_vars[3] == 0f)
            {
                bg_vars[3] = 1f;
                LeanTween.moveLocalY(fg4, -2f, 0.35f).setEaseOutBack();
            }
            else
            {
                bg_vars[3] = 0f;
                LeanTween.moveLocalY(fg4, -11f, 0.25f).setEaseInQuart();
            }
        }
        else if (i == 6)
        {

            // Resetting the counter makes the next cue 1 flash child 0 again, whatever step the
            // rotation had reached.
            bg_vars[0] = 0f;
        }
        else if (i == 8)
        {
            confettimaker.startConfetti();
        }
    }
}
