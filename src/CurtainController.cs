/*
 * Drives the stage curtain and spotlight intro and outro with LeanTween tweens, then hands off to
 * the next scene. Start sets the closed state: full black fade, curtains and spotlight active,
 * spotlight off-centre. One of two intros then runs: the controller tutorial (doTutAnimation, then
 * openCurtains) or the timed spotlight sweep (doSpotLightAnim). Both end in hideEverything.
 * closeCurtain reverses the opening and can fade out, unload bundles and choose the next scene
 * from the game controller's flags and global settings.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Scripting;
using UnityEngine.UI;

public class CurtainController : MonoBehaviour
{

    public GameObject spotobj;
    public GameObject curtainl;
    public GameObject curtainr;
    public CanvasGroup fullfadeblack;
    public CanvasGroup fullfadewhite;
    public CanvasGroup fullspotfadeout;
    public GameController gamec;
    public GameControllerSwitch gamec_switch;
    public GameObject controllerpanel;
    public GameObject tromb_body;
    public GameObject tromb_slide;
    public GameObject tromb_burst;
    /// <summary>
    /// Cached in Start; littleBurst rewrites its colour on every step of its fade.
    /// </summary>
    Image tromb_burst_img;
    public GameObject tromb_arrows;

    public GameObject curtainsfxobj;
    public AudioSource[] curtainsounds; // 0 spotopenrattle   1 spotwhoosh    2 curtainsswish

    /// <summary>
    /// Set only by hideEverything, once the opening tweens are over and the curtains are hidden.
    /// </summary>
    public bool doneanimating;

    public bool doing_controller_anim;
    /// <summary>
    /// Goes from 0 to 1 in littleBurst, 1.45 s into the tutorial animation, and to 2 when
    /// openCurtains runs.
    /// </summary>
    public int controller_ready_state = 0; // 0 waiting    1 pop up  2 ready to go


    void Start()
    {
        // Replaces any inspector array with the AudioSources found on curtainsfxobj, so the index
        // meanings listed above depend on their component order.
        curtainsounds = curtainsfxobj.transform.GetComponents<AudioSource>();
        tromb_burst_img = tromb_burst.transform.GetComponent<Image>();

        doneanimating = false;

        fullfadeblack.alpha = 1f;
        fullfadewhite.alpha = 0f;
        spotobj.SetActive(true);
        curtainl.SetActive(true);
        curtainr.SetActive(true);

        wavyspritescripts[0] = curtainl.transform.GetComponent<WavySprite>();
        wavyspritescripts[1] = curtainr.transform.GetComponent<WavySprite>();

        // The spotlight starts at (-20, -20), so the ping-pong tweens towards 20 sweep it back and
        // forth across the centre.
        spotobj.transform.localPosition = new Vector3(-20f, -20, 0f);

        fullspotfadeout.alpha = 0.75f;
    }

    public void doTutAnimation()
    {
        StartCoroutine(startTutAnim());
    }

    IEnumerator startTutAnim()
    {
        // Starts the tween work on the frame after the call rather than during it.
        yield return 0;
        doing_controller_anim = true;
        controllerpanel.SetActive(true);
        curtainsounds[0].PlayDelayed(0.1f);

        LeanTween.alphaCanvas(fullfadeblack, 0f, 1.5f).setEaseInOutQuint();
        fullspotfadeout.alpha = 1f;
        LeanTween.alphaCanvas(fullspotfadeout, 0.85f, 1f).setEaseInOutQuint();

        LeanTween.moveLocal(tromb_slide, new Vector3(130f, -4f, 0f), 0.75f).setDelay(0.95f).setEaseOutBounce();
        LeanTween.moveLocal(tromb_arrows, new Vector3(55f, -81f, 0f), 0.65f).setDelay(0.95f).setEaseInOutBack();


        // The burst appears 1.45 s in, while the slide and arrows, which start moving at 0.95 s,
        // are still in motion.
        Invoke("littleBurst", 1.45f);
    }

    public void openCurtains()
    {
        controller_ready_state = 2;
        Invoke("opencurtainsfx", 0.1f);
        // On ultrawide screens the curtains slide to ±19 instead of ±16, so they travel further
        // aside.
        if (GlobalVariables.ultrawidescreen)
        {
            LeanTween.moveLocalX(curtainl, -19f, 0.9f).setEaseInQuad();
            LeanTween.moveLocalX(curtainr, 19f, 0.9f).setEaseInQuad();
        } else
        {
            LeanTween.moveLocalX(curtainl, -16f, 0.9f).setEaseInQuad();
            LeanTween.moveLocalX(curtainr, 16f, 0.9f).setEaseInQuad();
        }

        LeanTween.moveLocalY(controllerpanel, -900, 1f).setEaseInQuart();
        


        LeanTween.rotateZ(curtainl, -6f, 1f).setEaseInQuad();
        LeanTween.rotateZ(curtainr, 6f, 1f).setEaseInQuad();
        LeanTween.scale(spotobj, new Vector3(4.5f, 4.5f, 1f), 0.75f).setEaseInQuint();
        LeanTween.alphaCanvas(fullspotfadeout, 0f, 1f).setEaseInQuint();
        // Runs 0.01 s after the longest 1 s tweens here end, so hiding the objects does not cut a
        // tween short.
        Invoke("hideEverything", 1.01f);
    }

    void littleBurst()
    {
        controller_ready_state = 1;
        tromb_burst.transform.localScale = new Vector3(1f, 1f, 1f);
        tromb_burst_img.color = new Color(1f, 1f, 1f, 1f);
        LeanTween.rotateZ(tromb_burst, 10f, 1f).setEaseOutQuart();
        LeanTween.scale(tromb_burst, new Vector3(1.5f, 1.5f, 1f), 1f).setEaseOutQuint();
        LeanTween.value(1f, 0f, 1f).setOnUpdate((float val) => {
            tromb_burst_img.color = new Color(1f, 1f, 1f, val);
        });
    }

    public void doLoopingSpotlightAnim()
    {
        // These ping-pong loops never stop by themselves. The Y sweep lags X by half a second, so
        // the spotlight wanders instead of moving in a line. closeCurtain or loadNextScene cancels
        // them.
        LeanTween.moveLocalX(spotobj, 20f, 1f).setEaseInOutQuad().setLoopPingPong();
        LeanTween.moveLocalY(spotobj, 20f, 1f).setDelay(0.5f).setEaseInOutQuad().setLoopPingPong();
    }

    public void doSpotLightAnim()
    {
        StartCoroutine(startAnim());
    }

    IEnumerator startAnim()
    {

        yield return 0;
        curtainsounds[0].PlayDelayed(0.1f);

        LeanTween.alphaCanvas(fullfadeblack, 0f, 1.5f).setEaseInOutQuint();
        controllerpanel.SetActive(false);
        fullspotfadeout.alpha = 1f;

        LeanTween.alphaCanvas(fullspotfadeout, 0.85f, 1f).setEaseInOutQuint();
        // Unlike doLoopingSpotlightAnim, the sweep is limited by a loop count. All the reveal
        // tweens below wait 1.5 s.
        LeanTween.moveLocalX(spotobj, 20f, 1f).setLoopCount(2).setEaseInOutQuad().setLoopPingPong();
        LeanTween.moveLocalY(spotobj, 20f, 1f).setDelay(0.5f).setLoopCount(2).setEaseInOutQuad().setLoopPingPong();


        LeanTween.scale(spotobj, new Vector3(4.5f, 4.5f, 1f), 0.75f).setDelay(1.5f).setEaseInQuint();
        LeanTween.alphaCanvas(fullspotfadeout, 0f, 1f).setDelay(1.5f).setEaseInQuint();

        Invoke("opencurtainsfx", 1.5f);
        if (GlobalVariables.ultrawidescreen)
        {
            LeanTween.moveLocalX(curtainl, -19f, 1f).setDelay(1.5f).setEaseInQuint();
            LeanTween.moveLocalX(curtainr, 19f, 1f).setDelay(1.5f).setEaseInQuint();
        }
        else
        {
            LeanTween.moveLocalX(curtainl, -16f, 1f).setDelay(1.5f).setEaseInQuint();
            LeanTween.moveLocalX(curtainr, 16f, 1f).setDelay(1.5f).setEaseInQuint();

        }

        LeanTween.rotateZ(curtainl, -6f, 1f).setDelay(1.5f).setEaseInOutQuint();
        LeanTween.rotateZ(curtainr, 6f, 1f).setDelay(1.5f).setEaseInOutQuint();

        // A 1.5 s delay, plus 1 s of reveal tweens, plus 0.01 s: the same margin openCurtains
        // keeps.
        Invoke("hideEverything", 1.5f + 1.01f);
    }


    void opencurtainsfx()
    {
        curtainsounds[1].Play();
    }

    public void closeCurtain(bool loadscene)
    {
        curtainsounds[2].Play();
        
        // Cancelling first stops any opening or looping tweens still running on these objects from
        // fighting the closing tweens.
        LeanTween.cancel(fullspotfadeout.gameObject);
        LeanTween.cancel(spotobj);
        LeanTween.cancel(curtainl);
        LeanTween.cancel(curtainr);

        // Turns back on what hideEverything switched off, including the curtain WavySprite
        // scripts.
        curtainl.SetActive(true);
        curtainr.SetActive(true);
        wavyspritescripts[0].enabled = true;
        wavyspritescripts[1].enabled = true;

        spotobj.SetActive(true);
        LeanTween.scale(spotobj, new Vector3(1, 1, 1), 1f).setEaseInOutQuint();
        LeanTween.alphaCanvas(fullspotfadeout, 0.85f, 1f).setEaseInOutQuint();
        LeanTween.moveLocalX(curtainl, -5.5f, 1f).setEaseInOutQuint();
        LeanTween.moveLocalX(curtainr, 5.5f, 1f).setEaseInOutQuint();


        LeanTween.rotateZ(curtainl, 0, 1f).setEaseInOutQuint();
        LeanTween.rotateZ(curtainr, 0, 1f).setEaseInOutQuint();
        LeanTween.moveLocal(spotobj, new Vector3(0, 0, 0), 1f).setEaseInOutQuad();

        if (loadscene)
        {
            // With reduced flashing, the scene is covered by the black fade instead of the white
            // one. Either fade ends at 1.1 s (0.6 s delay plus 0.5 s).
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                LeanTween.alphaCanvas(fullfadewhite, 1f, 0.5f).setDelay(0.6f).setEaseInOutQuint();
            }
            else
            {
                LeanTween.alphaCanvas(fullfadeblack, 1f, 0.5f).setDelay(0.6f).setEaseInOutQuint();
            }
            

            // Bundles are unloaded just as the fade completes, and the scene loads 0.1 s later.
            Invoke("unloadAssets", 1.1f);
            Invoke("loadNextScene", 1.2f);
        }
    }

    public void transitionOut()
    {
        LeanTween.alphaCanvas(fullfadeblack, 1f, 0.5f).setDelay(0.6f).setEaseInOutQuint();

        Invoke("unloadAssets", 1.1f);
        Invoke("loadNextScene", 1.2f);
    }

    void unloadAssets()
    {
        // Uses gamec when it is set and otherwise gamec_switch, the same rule loadNextScene
        // follows for its flags.
        if (gamec != null)
        {
            gamec.unloadBundles();
        }
        else
        {
            gamec_switch.unloadBundles();
        }
    }

    void loadNextScene()
    {
        // Cancels every running tween, including the endless spotlight loops, and unlocks the
        // cursor before the scene changes.
        LeanTween.cancelAll();
        Cursor.lockState = CursorLockMode.None;
        bool wasplaying = false;
        bool retrying = false;
        if (gamec != null)
        {
            wasplaying = gamec.quitting;
            retrying = gamec.retrying;
        }
        else
        {
            wasplaying = gamec_switch.quitting;
            retrying = gamec_switch.retrying;
        }
        if (gamec != null && retrying)
        {
            // Reads gamec, so the event is skipped when only gamec_switch was set.
            GlobalVariables.doSteamTimelineEvent(GlobalVariables.timeline_event_types.restart_song, gamec.string_localizer.getLocalizedText("gameplay_restart"));
        } else if(gamec != null && !retrying)
        {
            GlobalVariables.doSteamTimelineEvent(GlobalVariables.timeline_event_types.song_end, gamec.string_localizer.getLocalizedText("gameplay_finish"));
        }
        
        GarbageCollector.GCMode = GarbageCollector.Mode.Enabled;
        // Quitting without retrying, outside freeplay, leads back to the level select.
        if (wasplaying && retrying == false && GlobalVariables.scene_destination != "freeplay")
        {

            GlobalVariables.playing_custom_track = false;
            if(GlobalVariables.playing_custom_track && GlobalVariables.customtrack_paths != null)
            {
                SceneManager.LoadScene("tootmaker");
            } else
            {
                SceneManager.LoadScene("levelselect");
            }
            
        }
        else if (wasplaying && retrying == true)
        {

            // A retry reloads gameplay only when gamec is set; with only gamec_switch, no scene is
            // loaded here.
            if(gamec != null)
            {
                SceneManager.LoadScene("gameplay");
            }
            
        }
        else
        {
            // Otherwise, freeplay returns home, the final track without the champion progression
            // flag goes to the fail scene, and everything else goes to the points screen.
            if (GlobalVariables.scene_destination == "freeplay")
            {
                SceneManager.LoadScene("home");
            }
            else if (GlobalVariables.chosen_track == "einefinal" && GlobalVariables.localsave.progression_trombone_champ == false && GlobalVariables.scene_destination == "einefinal")
            {
                SceneManager.LoadScene("finallevel_fail");
            }
            else
            {
                SceneManager.LoadScene("points");
            }
            
        }
    }



    /// <summary>
    /// Index 0 holds the left curtain's WavySprite and 1 the right's, both filled in Start; the
    /// initializer creates the array before Start runs.
    /// </summary>
    WavySprite[] wavyspritescripts = new WavySprite[2];

    void hideEverything()
    {
        // Turns off the spotlight, the curtain sprites and their WavySprite scripts; closeCurtain
        // turns them back on.
        doneanimating = true;
        spotobj.SetActive(false);
        wavyspritescripts[0].enabled = false;
        wavyspritescripts[1].enabled = false;
        curtainl.SetActive(false);
        curtainr.SetActive(false);
    }
}
