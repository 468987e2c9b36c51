/*
 * Plays the end-of-game cutscene as a timed script. Start queues named steps in two parallel
 * arrays, and each step's start time is the running sum of the durations before it. Update
 * advances a clock and fires the next due step by calling the method of that name through Invoke.
 * The steps start LeanTween tweens, particle emission ramps and sounds on the assigned scene
 * objects, and often chain later stages in completion callbacks. Unless testing, the script sets
 * the achievement and save flags, then scrolls the credits, fades to black and loads the "home"
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ClosingCreditsController : MonoBehaviour
{
    /// <summary>
    /// When ticked, the "youdidit" step plays only the save icon animation and leaves the
    /// achievement and save data untouched.
    /// </summary>
    [Header("FOR TESTING ONLY")]
    public bool test_closing_credits;

    [Header("---")]
    public SaveIconAnimator saveanim;
    public GameObject sfxobj;
    public GameObject music;
    [SerializeField] private GameObject initial_trazom;
    [SerializeField] private ParticleSystem initial_trazom_parts;
    [SerializeField] private GameObject initial_trazom_flash;
    [SerializeField] GameObject initial_trazom_camera;
    public TextSlidesController tsc;
    public GameObject trombone_obj;
    public GameObject trombone_obj_init;
    public GameObject credits_obj;
    public GameObject credits_dropshadow_obj;
    public GameObject babs_obj;
    /// <summary>
    /// Filled in Start from sfxobj in component order. The steps use indices 0 to 7, so that object
    /// needs at least eight AudioSource components in the expected order.
    /// </summary>
    private AudioSource[] sfx = new AudioSource[0];
    /// <summary>
    /// Children 0 and 1 of babs_obj, cached in Start.
    /// </summary>
    private GameObject[] bothbabs = new GameObject[2];
    public GameObject eine_bg;
    public GameObject moz1_obj;
    public GameObject moz2_obj;
    public ParticleSystem moz_parts;
    public CanvasGroup fadeout;

    /// <summary>
    /// Children 0 and 1 of toots_obj. The tootlights below are children 2 and 3, and tootAnim
    /// reaches children 4 and 5 directly.
    /// </summary>
    private GameObject[] bothtoots = new GameObject[2];
    private GameObject[] tootlights = new GameObject[2];
    public GameObject toot_rainbow;

    public CanvasGroup youdidit_whiteburst;
    public CanvasGroup youdidit_fullfade;
    public GameObject youdidit_sky;
    public GameObject youdidit_text;

    public ParticleSystem youdiditparts;

    private WavySprite bab1spr;
    private WavySprite bab2spr;
    public ParticleSystem bgparts_obj;
    public ParticleSystem bgparts_init_obj;

    /// <summary>
    /// Step names, kept parallel with cin_times. A name must match a method on this class for
    /// Invoke to find it, except "WAIT", which only takes up time.
    /// </summary>
    private string[] cin_events = new string[100];
    /// <summary>
    /// Start time in seconds of each step. The value 999 marks an empty slot and stops the script,
    /// so the schedule must stay under 100 entries to leave one.
    /// </summary>
    private float[] cin_times = new float[100];

    private RectTransform credits_rect;

    public GameObject toots_obj;

    public ParticleSystem traff_particles;

    public GameObject subtitle_shadow;

    public GameObject redblue_parts;


    // Use this for initialization
    void Start()
    {
        // redblue_parts turns once every 15 seconds, looping for the life of the scene.
        LeanTween.rotateAroundLocal(redblue_parts, new Vector3(0, 0, 1.0f), 360, 15.0f).setLoopClamp();

        sfx = sfxobj.GetComponents<AudioSource>();

        // Marks every slot empty before scheduling, so Update stops at the first slot that
        // addCinEvent never filled.
        for (int i = 0; i < 100; i++)
        {
            cin_times[i] = 999;
        }

        // Each guard caches children and hides an object so the matching step can reveal it later;
        // the child order in the scene decides which object is which.
        if (babs_obj)
        {
            bothbabs[0] = babs_obj.transform.GetChild(0).gameObject;
            bothbabs[1] = babs_obj.transform.GetChild(1).gameObject;
            bab1spr = bothbabs[0].transform.GetComponent<WavySprite>();
            bab2spr = bothbabs[1].transform.GetComponent<WavySprite>();
            babs_obj.SetActive(false);
        }
        if (toots_obj)
        {
            bothtoots[0] = toots_obj.transform.GetChild(0).gameObject;
            bothtoots[1] = toots_obj.transform.GetChild(1).gameObject;
            tootlights[0] = toots_obj.transform.GetChild(2).gameObject;
            tootlights[1] = toots_obj.transform.GetChild(3).gameObject;
            toots_obj.SetActive(false);
        }
        if (moz1_obj && moz2_obj)
        {
            moz1_obj.SetActive(false);
            moz2_obj.SetActive(false);
        }
        if (trombone_obj)
        {
            trombone_obj.SetActive(false);
        }
        if (credits_obj)
        {
            credits_obj.SetActive(false);
        }
        if (credits_dropshadow_obj)
        {
            credits_dropshadow_obj.SetActive(false);
        }
        if (bgparts_obj)
        {
            // Background particles start silent here and are ramped up later by startBGParts.
            var main = bgparts_obj.emission;
            main.rateOverTime = 0;
        }
        // Starts the looping wobble on the two toots while they are still hidden; it needs
        // bothtoots cached above.
        tootAnim("startwobble");
        // Each call's duration is the gap before the next step starts, not the length of its own
        // animation. Tracing the first steps: trazomhit at 0, youdidit at 4.5, musicIntro at 16.5,
        // doTextSlide at 16.6, babs1 at 16.7, WAIT at 16.9, babs2 at 22.9, WAIT at 23.1,
        // doTextSlide at 24.1.
        addCinEvent("trazomhit", 4.5f);
        addCinEvent("youdidit", 12.0f);
        addCinEvent("musicIntro", 0.1f);
        addCinEvent("doTextSlide", 0.1f);

        addCinEvent("babs1", 0.2f);
        addCinEvent("WAIT", 6.0f);
        addCinEvent("babs2", 0.2f);
        addCinEvent("WAIT", 1.0f);
        addCinEvent("doTextSlide", 2.0f);

        addCinEvent("doMozAnim1", 10.5f);
        addCinEvent("doMozAnim2", 2.0f);
        addCinEvent("doMozAnim3", 2.0f);
        addCinEvent("doTextSlide", 0.2f);

        addCinEvent("toot1", 12.5f);
        addCinEvent("doTextSlide", 0.2f);

        addCinEvent("toot2", 3f);
        addCinEvent("toot3", 2.5f);
        addCinEvent("toot4", 8f);
        addCinEvent("doTextSlide", 0.2f);

        addCinEvent("WAIT", 16f);
        addCinEvent("doTextSlide", 0.2f);

        addCinEvent("WAIT", 5f);
        addCinEvent("doTextSlide", 0.1f);
        addCinEvent("killTextShadow", 0.1f);

        addCinEvent("WAIT", 3f);

        addCinEvent("startBGParts", 1f);

        addCinEvent("WAIT", 5f);
        addCinEvent("showCreditsBG", 0.2f);
        addCinEvent("doCreditsAnim", 0.2f);

        addCinEvent("WAIT", 12.0f);
        addCinEvent("doTromboneAnim", 0.2f);

        // addCinEvent used these as its write position and running total. Resetting them lets
        // Update reuse them as the read position and a playback clock starting from zero.
        cin_index = 0;
        cin_currenttime = 0;
    }

    /// <summary>
    /// i is a position in the sfx array gathered in Start; an index past its length throws.
    /// </summary>
    void playSfx(int i)
    {
        sfx[i].Play();
    }
    /// <summary>
    /// Opening emblem sequence, fired at time 0. The emblem spins seven full turns (-2520 degrees)
    /// over 4.5 seconds while shrinking and fading, and particles ramp from 0 to 100 per second
    /// between 2.25 and 2.75 seconds. When the spin ends, a white flash grows to 450 by 220 over
    /// 0.75 seconds, and then the emblem, its particles, the flash and the intro camera are all
    /// switched off.
    /// </summary>
    void trazomhit()
    {
        LeanTween.alpha(initial_trazom, 0.65f, 0.5f).setOnComplete(() =>
        {
            LeanTween.alpha(initial_trazom, 0.35f, 2.5f).setEaseInOutQuad();
        });
        LeanTween.scale(initial_trazom, new Vector3(0.05f, 0.05f, 1), 3.00f).setEaseOutQuint();
        // EmissionModule is a struct that writes through to its particle system, so the lambdas
        // below can change the rate through this copy.
        var main = initial_trazom_parts.emission;
        LeanTween.value(0, 100, 0.5f).setDelay(2.25f).setOnUpdate((float val) =>
        {
            main.rateOverTime = val;
        });
        LeanTween.rotateAroundLocal(initial_trazom, new Vector3(0.0f, 0.0f, 1.0f), -2520.0f, 4.5f).setEaseOutQuart().setOnComplete(() =>
        {
            LeanTween.alpha(initial_trazom, 0, 0.5f);
            initial_trazom.transform.localScale = new Vector3(0.0001f, 0.0001f, 1);
            initial_trazom_flash.transform.GetComponent<SpriteRenderer>().color = Color.white;
            initial_trazom_flash.SetActive(true);
            main.rateOverTime = 0;
            LeanTween.scale(initial_trazom_flash, new Vector3(450, 220, 1), 0.75f).setEaseInOutQuad().setOnComplete(() =>
             {//make big
                        //final
                        initial_trazom_parts.Stop();
                 initial_trazom_parts.Clear();
                 initial_trazom_parts.gameObject.SetActive(false);
                 initial_trazom.SetActive(false);
                 initial_trazom_flash.SetActive(false);
                 initial_trazom_camera.SetActive(false);
             });
        });


    }
    /// <summary>
    /// Each call shows the next text slide; the order of the doTextSlide steps in Start decides
    /// which slide goes with which animation.
    /// </summary>
    void doTextSlide()
    {
        tsc.advanceStoryFrame();
    }
    /// <summary>
    /// Fires at 4.5 seconds and fills the next 12. The burst fades over 5 seconds after a 1 second
    /// delay, and text and sky scale for 12 seconds. The full-screen fade and the particle ramp
    /// from 50 to 0 both run from 10 to 12 seconds, ending just as musicIntro fires at 16.5.
    /// </summary>
    void youdidit()
    {
        if (!test_closing_credits)//if not testing, enable trombone champ and save the game:
        {
            AchievementSetter.setAchievement("TROMBONE_CHAMP");
            GlobalVariables.localsave.progression_trombone_champ = true;
            GlobalVariables.localsave.lore_dump_demon = true;
            GlobalVariables.localsave.lore_dump_baboon_treble = true;
            GlobalVariables.localsave.lore_dump_baboon_bass = true;
            saveanim.animateSave();
            SaverLoader.updateSavedGame();
        }else if (test_closing_credits)//if testing, just make save animation play, no other changes
        {
            saveanim.animateSave();
        }

        sfx[6].Play();
        LeanTween.alphaCanvas(youdidit_whiteburst, 0, 5.0f).setDelay(1).setEaseInOutQuart();
        LeanTween.scale(youdidit_text, new Vector3(0.9f, 0.9f, 1), 12).setDelay(1).setEaseLinear();
        LeanTween.scale(youdidit_sky, new Vector3(1.1f, 1.1f, 1), 12).setDelay(1).setEaseLinear();
        LeanTween.alphaCanvas(youdidit_fullfade, 0, 2.0f).setDelay(10).setEaseInOutQuart();
        var main = youdiditparts.emission;
        LeanTween.value(50, 0, 2.0f).setDelay(10).setOnUpdate((float val) =>
        {
            main.rateOverTime = val;
        });
    }

    private int cin_index;
    private float cin_currenttime;
    /// <summary>
    /// Appends a step at the running time, then advances that time by duration, so a step's
    /// duration decides when the next one fires.
    /// </summary>
    void addCinEvent(string eventname, float duration)
    {
        cin_events[cin_index] = eventname;
        cin_times[cin_index] = cin_currenttime;
        cin_currenttime += duration;
        cin_index++;
    }

    /// <summary>
    /// Alpha is set to 0 before the object is switched on, so it fades in over 2 seconds instead of
    /// appearing at full strength; calling it again restarts the fade from 0.
    /// </summary>
    void showCreditsBG()
    {
        CanvasGroup credits_cg = credits_dropshadow_obj.GetComponent<CanvasGroup>();
        credits_cg.alpha = 0;
        credits_dropshadow_obj.SetActive(true);
        LeanTween.alphaCanvas(credits_cg, 1, 2.0f).setEaseInOutQuad();
    }
    /// <summary>
    /// Fades the credits backdrop out over 3 seconds but leaves the object active.
    /// </summary>
    void hideCreditsBG()
    {
        CanvasGroup credits_cg = credits_dropshadow_obj.GetComponent<CanvasGroup>();
        credits_dropshadow_obj.SetActive(true);
        LeanTween.alphaCanvas(credits_cg, 0, 3.0f).setEaseInOutQuad();
    }
    /// <summary>
    /// The emblem starts at near-zero scale and zero alpha, then over 11.5 seconds grows to full
    /// size, fades in to 0.9 and makes three full turns. The backdrop fades to half alpha and tilts
    /// to -10 degrees over 8 seconds. Since doMozAnim2 follows 10.5 seconds later, these tweens are
    /// still running when it cancels them.
    /// </summary>
    void doMozAnim1()
    {//doing it this way (<rotating the sprites> instead of <rotating the whole thing>) made things smoother, make sure the sprites "read" correctly
        moz1_obj.transform.localScale = new Vector3(0.0001f, 0.0001f, 1);
        moz1_obj.SetActive(true);

        LeanTween.alpha(eine_bg, 0.5f, 4.0f);
        LeanTween.rotateZ(eine_bg, -10.0f, 8.0f).setEaseLinear();

        // A zero-length alpha tween sets the starting transparency right away.
        LeanTween.alpha(moz1_obj, 0, 0);
        LeanTween.alpha(moz1_obj, 0.9f, 11.5f).setEaseInOutQuart();
        LeanTween.rotateAroundLocal(moz1_obj, new Vector3(0.0f, 0.0f, 1.0f), 1080.0f, 11.5f).setEaseOutQuart();
        LeanTween.scale(moz1_obj, new Vector3(1, 1, 1), 11.5f).setEaseOutQuart();

    }
    /// <summary>
    /// Fires 10.5 seconds after doMozAnim1 and swaps the first emblem for the second. It flashes
    /// child 3 of moz2_obj as a stretched burst that fades within 1 second. It also sends the
    /// backdrop into an accelerating spin and vertical stretch over 6.5 seconds, fading during the
    /// second half.
    /// </summary>
    void doMozAnim2()
    {
        playSfx(1);
        playSfx(7);
        // Cancelling first keeps the new alpha and rotation tweens from fighting the ones
        // doMozAnim1 left running.
        LeanTween.cancel(eine_bg);
        LeanTween.alpha(eine_bg, 0, 3.25f).setDelay(3.25f).setEaseInOutQuart();
        LeanTween.rotateAround(eine_bg, new Vector3(0.0f, 0.0f, 1.0f), 1500.0f, 6.5f).setEaseInQuint();
        LeanTween.scaleY(eine_bg, 90, 6.5f).setEaseInQuint();

        GameObject purp = moz2_obj.transform.GetChild(3).gameObject;
        purp.SetActive(true);
        LeanTween.scale(purp, new Vector3(1.75f, 1, 1), 1.0f).setEaseOutQuart();
        LeanTween.alpha(purp, 0, 1.0f).setEaseOutQuart();

        // moz1's unfinished tweens are cancelled before it is hidden, so none keep running on the
        // inactive object.
        LeanTween.cancel(moz1_obj);
        moz1_obj.SetActive(false);
        moz2_obj.SetActive(true);

        moz_parts.Play();
        // A near-instant widen to 1.3, then a 0.25 second settle back to 1, gives a quick pop; the
        // 0.02 delay starts the settle after the 0.01 second widen has ended.
        LeanTween.scale(moz2_obj, new Vector3(1.3f, 1, 1), 0.01f);
        LeanTween.scale(moz2_obj, new Vector3(1, 1, 1), 0.25f).setEaseOutQuart().setDelay(0.02f);

    }
    void musicIntro()
    {
        music.GetComponents<AudioSource>()[0].Play();
    }
    /// <summary>
    /// Splits the two halves of the second emblem (children 0 and 1) by 0.5 each way, tilting them
    /// 10 degrees in opposite directions and fading them out over 6 seconds.
    /// </summary>
    void doMozAnim3()
    {

        GameObject moz1 = moz2_obj.transform.GetChild(0).gameObject;
        GameObject moz2 = moz2_obj.transform.GetChild(1).gameObject;

        LeanTween.moveLocalX(moz1, -0.5f, 6.0f).setEaseInQuart();
        LeanTween.moveLocalX(moz2, 0.5f, 6.0f).setEaseInQuart();
        LeanTween.rotateZ(moz1, 10, 6.0f).setEaseInQuart();
        LeanTween.rotateZ(moz2, -10, 6.0f).setEaseInQuart();

        LeanTween.alpha(moz1, 0, 6.0f).setEaseInQuart();
        LeanTween.alpha(moz2, 0, 6.0f).setEaseInQuart();
    }

    /// <summary>
    /// The credit roll: plays the second music track, shows the backdrop, and scrolls credits_obj
    /// up for 56 seconds after a 1 second delay, then calls donewithcredits.
    /// </summary>
    void doCreditsAnim()
    {
        music.GetComponents<AudioSource>()[1].Play();
        showCreditsBG();
        credits_rect = credits_obj.GetComponent<RectTransform>();
        // The height is read before the rect moves, and the end point is that height plus 50. With
        // a height of 3000, y goes from -1080 to 3050, 4130 units in 56 seconds, about 73.75 per
        // second.
        float credits_orig_height = credits_rect.rect.height;
        credits_rect.anchoredPosition3D = new Vector3(0, -1080, 0);
        credits_obj.SetActive(true);
        LeanTween.value(-1080, credits_orig_height + 50, 56).setDelay(1).setOnComplete(donewithcredits).setOnUpdate((float val) =>
        {
            credits_rect.anchoredPosition3D = new Vector3(0, val, 0);
        });
    }

    /// <summary>
    /// Fades the fadeout canvas to full over 4 seconds after a 2 second pause, then loadHome
    /// changes scene. The home scene therefore loads about 63 seconds after doCreditsAnim fires (1
    /// + 56 + 2 + 4).
    /// </summary>
    void donewithcredits()
    {

        LeanTween.alphaCanvas(fadeout, 1, 4.0f).setDelay(2).setEaseInOutQuad().setOnComplete(loadHome);
    }



    void loadHome()
    {
        SceneManager.LoadScene("home");
    }

    void toot1()
    {
        tootAnim("appear");
    }
    void toot2()
    {
        tootAnim("toot1");
    }
    void toot3()
    {
        tootAnim("toot2");
    }
    void toot4()
    {
        tootAnim("merge");
    }

    /// <summary>
    /// Runs one named toot stage; an unknown name does nothing. "appear" and "merge" schedule their
    /// later parts with delays inside one call rather than through the script.
    /// </summary>
    void tootAnim(string whichanim)
    {
        if (whichanim == "appear")
        {
            var main = bgparts_init_obj.emission;
            LeanTween.value(100, 0, 5).setOnUpdate((float val) =>
            {
                main.rateOverTime = val;
            });
            // The tiny-duration alpha tweens hide both toots before toots_obj is switched on, so
            // they fade in from clear instead of flashing.
            LeanTween.alpha(bothtoots[0], 0, 0.001f);
            LeanTween.alpha(bothtoots[1], 0, 0.001f);
            toots_obj.SetActive(true);
            LeanTween.alpha(toot_rainbow, 0.35f, 10.0f);
            LeanTween.rotateAroundLocal(toot_rainbow, new Vector3(0.0f, 0.0f, 1.0f), 360.0f, 10.0f).setEaseLinear().setLoopClamp();
            // Delays of 0.5 and 1.5 seconds make the two toots fade in one after the other over 13
            // seconds.
            LeanTween.alpha(bothtoots[0], 0.6f, 13.0f).setDelay(0.5f).setEaseInOutQuart();
            LeanTween.alpha(bothtoots[1], 0.6f, 13.0f).setDelay(1.5f).setEaseInOutQuart();
        }
        else if (whichanim == "startwobble")
        {
            // Four endless ping-pong loops with periods of 0.1, 0.13, 0.16 and 0.19 seconds keep
            // the two toots from wobbling in step.
            LeanTween.rotateX(bothtoots[0], -0.2f, 0.1f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateX(bothtoots[1], -0.2f, 0.13f).setEaseInOutQuad().setLoopPingPong();

            LeanTween.rotateY(bothtoots[0], -0.2f, 0.16f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateY(bothtoots[1], -0.2f, 0.19f).setEaseInOutQuad().setLoopPingPong();
        }
        else if (whichanim == "merge")
        {
            // Everything here is keyed to the 7 second mark. Over 7 seconds the toots straighten
            // and slide to x of -0.05 and 0.05 while jittering. At 7 seconds, traffsfx fires,
            // child 5 flashes to 0.9 and then fades over 3 seconds, and child 4 fades in and grows
            // to 8 times its size. The toots fade out from 7.1 seconds, and child 4 fades away
            // from 24.1 seconds over 8.
            playSfx(4);
            LeanTween.scale(toot_rainbow, new Vector3(5, 5, 1), 9.0f).setEaseInOutQuad();
            LeanTween.alpha(toot_rainbow, 0, 9.0f).setEaseInOutQuad();
            LeanTween.rotateZ(bothtoots[0], 0, 7.0f).setEaseInOutQuad();
            LeanTween.rotateZ(bothtoots[1], 0, 7.0f).setEaseInOutQuad();
            LeanTween.moveLocalX(bothtoots[0], -0.05f, 7.0f).setEaseInOutQuart();
            LeanTween.moveLocalX(bothtoots[1], 0.05f, 7.0f).setEaseInOutQuart();
            // The jitter target is read once at call time, so each toot bounces between its
            // current height and 0.015 above it.
            LeanTween.moveLocalY(bothtoots[0], bothtoots[0].transform.localPosition.y + 0.015f, 0.05f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.moveLocalY(bothtoots[1], bothtoots[1].transform.localPosition.y + 0.015f, 0.04f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.alpha(bothtoots[0], 0, 1.0f).setDelay(7.1f).setEaseInOutQuart();
            LeanTween.alpha(bothtoots[1], 0, 1.0f).setDelay(7.1f).setEaseInOutQuart();

            Invoke("traffsfx", 7.0f);

            LeanTween.alpha(toots_obj.transform.GetChild(5).gameObject, 0.9f, 0.08f).setDelay(7.0f);
            LeanTween.alpha(toots_obj.transform.GetChild(5).gameObject, 0, 3.0f).setEaseInOutQuad().setDelay(7.12f);

            LeanTween.alpha(toots_obj.transform.GetChild(4).gameObject, 1, 3.0f).setEaseInOutQuad().setDelay(7.0f);
            LeanTween.scale(toots_obj.transform.GetChild(4).gameObject, new Vector3(8, 8, 1), 3.0f).setEaseInOutQuad().setDelay(7.0f);
            LeanTween.alpha(toots_obj.transform.GetChild(4).gameObject, 0, 8.0f).setEaseInOutQuad().setDelay(24.1f);
        }
        else if (whichanim == "toot1" || whichanim == "toot2")
        {
            // toot1 uses the first toot, sound 2 and light 0; toot2 uses the second toot, sound 3
            // and light 1.
            int which = 0;
            if (whichanim == "toot1")
            {
                playSfx(2);
            }
            else if (whichanim == "toot2")
            {
                playSfx(3);
                which = 1;
            }

            // Squash and stretch: 0.1 seconds to 0.92 by 1.2, then 0.1 seconds to 0.9 by 0.9,
            // starting just after the first ends. The light flashes on in 0.2 seconds and fades
            // over 2.
            LeanTween.scale(bothtoots[which], new Vector3(0.92f, 1.2f, 1), 0.1f).setEaseOutQuad();
            LeanTween.scale(bothtoots[which], new Vector3(0.9f, 0.9f, 1), 0.1f).setDelay(0.11f).setEaseInQuad();
            LeanTween.alpha(tootlights[which], 1.0f, 0.2f).setEaseOutQuad();
            LeanTween.alpha(tootlights[which], 0, 2.0f).setDelay(0.21f).setEaseInQuad();
        }
    }

    /// <summary>
    /// Invoked by "merge" at 7 seconds: plays sound 5, jumps the particle rate to 100, holds it for
    /// 12 seconds, then ramps it to 0 over 10.
    /// </summary>
    void traffsfx()
    {
        playSfx(5);
        var traff_emission = traff_particles.emission;
        traff_emission.rateOverTime = 100;
        LeanTween.value(100, 0, 10.0f).setDelay(12.0f).setOnUpdate((float val) =>
        {
            traff_emission.rateOverTime = val;
        });
    }
    void babs1()
    {
        doBabsMove("movein");
    }

    void babs2()
    {
        doBabsMove("fadeout");
    }

    /// <summary>
    /// Both moves switch babs_obj on. In the script, "fadeout" fires 6.2 seconds after "movein",
    /// just after the 6 second fade-in completes, so the fade-out tint starts from the 0.35 it
    /// reached.
    /// </summary>
    void doBabsMove(string whichmove)
    {
        babs_obj.SetActive(true);
        if (whichmove == "movein")
        {
            // The first trombone grows from near zero to full size in 1 second, and over 11
            // seconds it drifts to local z of -2 and makes three full turns.
            trombone_obj_init.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
            LeanTween.scale(trombone_obj_init, new Vector3(1, 1, 1), 1.0f);
            LeanTween.moveLocalZ(trombone_obj_init, -2, 11.0f).setEaseLinear();
            LeanTween.rotateAroundLocal(trombone_obj_init, new Vector3(0.0f, 0.0f, 1.0f), 1080.0f, 11.0f).setEaseLinear();

            playSfx(0);
            babs_obj.transform.localScale = new Vector3(1.65f, 1.65f, 1);
            LeanTween.scale(babs_obj, new Vector3(1, 1, 1), 6.0f).setEaseInOutQuart();
            LeanTween.value(0, 0.35f, 6.0f).setOnUpdate((float val) =>
            {
                // The tint stays white and only its alpha changes; both sprites get the same value
                // on each update.
                Color col = new Vector4(1, 1, 1, val);
                bab1spr.tint = col;
                bab2spr.tint = col;
            });
        }
        else if (whichmove == "fadeout")
        {
            LeanTween.moveLocalY(babs_obj, -3, 8.0f).setEaseInQuad();
            LeanTween.scale(babs_obj, new Vector3(1.2f, 1.2f, 1), 8.0f).setEaseInQuad();
            LeanTween.value(0.35f, 0, 8.0f).setDelay(0.1f).setOnUpdate((float val) =>
            {
                Color col = new Vector4(1, 1, 1, val);
                bab1spr.tint = col;
                bab2spr.tint = col;
            });
        }
    }



    /// <summary>
    /// Ramps the background particle rate from 0, where Start left it, to 200 per second over 15
    /// seconds.
    /// </summary>
    void startBGParts()
    {
        var main = bgparts_obj.emission;
        LeanTween.value(0, 200.0f, 15.0f).setDelay(0.1f).setOnUpdate((float val) =>
        {
            main.rateOverTime = val;
        });
    }


    /// <summary>
    /// Fires 12.2 seconds after doCreditsAnim. The trombone rises from y -3.75 to 3.75 over 20
    /// seconds while spinning once every 40 seconds until the scene changes.
    /// </summary>
    void doTromboneAnim()
    {
        trombone_obj.transform.localPosition = new Vector3(0, -3.75f, 1);
        trombone_obj.SetActive(true);
        LeanTween.moveLocalY(trombone_obj, 3.75f, 20.0f);
        LeanTween.rotateAroundLocal(trombone_obj, new Vector3(0.0f, 0.0f, 1.0f), 360.0f, 40.0f).setLoopClamp();
    }
    /// <summary>
    /// Slides the subtitle shadow down to local y -1200 over 4 seconds.
    /// </summary>
    void killTextShadow()
    {
        LeanTween.moveLocalY(subtitle_shadow, -1200, 4);
    }


    // Update is called once per frame
    void Update()
    {
        // The clock advances before the check, and the comparison is strict, so a step scheduled
        // at 0 fires on the first frame with a nonzero deltaTime.
        cin_currenttime += Time.deltaTime;

        // At most one step fires per frame, so after a long frame any overdue steps fire on
        // consecutive frames rather than together.
        if (cin_times[cin_index] != 999 && cin_currenttime > cin_times[cin_index])
        {


            if (cin_events[cin_index] != "WAIT")
            {
                Invoke(cin_events[cin_index], 0f);
            }
            // The index moves on even for "WAIT", which therefore only adds time.
            cin_index++;
        }
    }


}
