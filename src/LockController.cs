/*
 * Runs a two-key lock screen. Start resets the visuals. If progression_trombone_champ is false, it
 * animates trazom and, after 0.5 s, scales in the lock. Otherwise it shows trass_clef and a
 * trimmed button panel. Key clicks go through clickKey, which opens a key only once its awakenings
 * count reaches 4 and then runs a timed insertion tween ending in animDone. Once both keys are
 * open, doLockOpenAnim breaks the lock apart and loads charselect with the einefinal track.
 * Closing the panel loads cards instead. readytoanimate blocks input during animations, and Update
 * reads shakemult each frame to jitter the lock.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LockController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        unlocked = new bool[2];
        // allsfx follows the component order on sfxobjs, and indices up to 9 are played across
        // this class, so at least ten AudioSources are required.
        allsfx = sfxobjs.transform.GetComponents<AudioSource>();
        allsfx[3].Play();
        bgblockerpanel.gameObject.SetActive(false);
        bgblockerpanel.alpha = 0;
        fadeoutcircle.SetActive(false);
        fadeoutcircle.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        buttonspanel.SetActive(false);
        lockobj.SetActive(false);
        keys[0].SetActive(false);
        keys[1].SetActive(false);
        glows[0].SetActive(false);
        glows[1].SetActive(false);
        // Key clicks are ignored until introDone sets this after the lock finishes scaling in.
        readytoanimate = false;
        if (!GlobalVariables.localsave.progression_trombone_champ)
        {
            trass_clef.SetActive(false);
            LeanTween.moveX(trazom, 1009, 4).setEaseInOutQuart().setLoopPingPong(); 
            LeanTween.moveY(trazom, -6, 5).setEaseInOutQuart().setLoopPingPong();
            LeanTween.rotateZ(trazom, 15, 6).setEaseInOutQuart().setLoopPingPong();
            LeanTween.alpha(trazom, 0.32f, 10).setEaseInOutQuart().setDelay(1.5f).setLoopPingPong();
            // Invoke resolves the method by its string name, so renaming showKeyCanvas breaks this
            // call silently.
            Invoke("showKeyCanvas", 0.5f);
        }
        else
        {
            hideKeyStuff();
        }
    }

    private void hideKeyStuff()
    {
        trass_clef.SetActive(true);
        LeanTween.alpha(trass_clef, 0.22f, 10).setEaseInOutQuad().setLoopPingPong();
        buttonspanel.SetActive(true);
        // Only children 0, 1 and 3 are hidden here, so child 2 stays visible.
        buttonspanel.transform.GetChild(0).gameObject.SetActive(false);
        buttonspanel.transform.GetChild(1).gameObject.SetActive(false);
        buttonspanel.transform.GetChild(3).gameObject.SetActive(false);
    }

    private void showButtonCanvas()
    {
        closebutton.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        LeanTween.scale(closebutton, new Vector3(1, 1, 1), 0.15f).setEaseOutQuart();
        buttonspanel.SetActive(true);
    }

    public void showKeyCanvas()
    {
        // Resetting opened each time the lock appears means both keys must be turned again.
        opened = new bool[2];
        lockobj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        lockobj.SetActive(true);
        // introDone enables input only after this 0.75 s scale completes.
        LeanTween.scale(lockobj, new Vector3(1, 1, 1), 0.75f).setEaseOutQuart().setOnComplete(introDone);
        bgblockerpanel.gameObject.SetActive(true);
        bgblockerpanel.alpha = 0;
        LeanTween.alphaCanvas(bgblockerpanel, 1, 1).setEaseInOutQuart();
    }

    public void closePanel()
    {
        allsfx[1].Play();
        buttonspanel.SetActive(false);
        keys[0].SetActive(false);
        keys[1].SetActive(false);
        // leaveDone waits for this 0.21 s shrink, and the 0.2 s blocker fade finishes just before
        // it.
        LeanTween.scale(lockobj, new Vector3(0.01f, 0.01f, 0.01f), 0.21f).setEaseInOutQuint().setOnComplete(leaveDone);
        LeanTween.alphaCanvas(bgblockerpanel, 0, 0.2f);
    }

    private void leaveDone()
    {
        unlocked = new bool[2];
        bgblockerpanel.alpha = 0;
        bgblockerpanel.gameObject.SetActive(false);
        lockobj.SetActive(false);
        glows[0].SetActive(false);
        glows[1].SetActive(false);
        readytoanimate = false;
        fadeOut();
        // The fade circle grows over 0.5 s, so the scene loads well after the screen is covered.
        Invoke("loadCardScene", 1.1f);
    }
    private void loadCardScene()
    {
        SceneManager.LoadScene("cards");
    }

    private void introDone()
    {
        showButtonCanvas();
        readytoanimate = true;
    }

    private void fadeOut()
    {
        fadeoutcircle.SetActive(true);
        fadeoutcircle.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.001f);
        LeanTween.rotateAroundLocal(fadeoutcircle, new Vector3(0, 0, 1), -1800, 1).setEaseLinear();
        LeanTween.scale(fadeoutcircle, new Vector3(47, 47, 1), 0.5f).setEaseLinear();
    }

    private void clickKey(int i)
    {
        // If readytoanimate is false, the click does nothing. If the key is already opened, it
        // plays a softer sound and shake. Otherwise it checks progress.
        if (readytoanimate && !opened[i])
        {
            // For example, progression_bass_awakenings of 3 on the left key only buzzes and
            // shakes, while 4 or more opens it.
            if ((i == 0 && GlobalVariables.localsave.progression_bass_awakenings < 4) || (i == 1 && GlobalVariables.localsave.progression_treble_awakenings < 4))
            {
                allsfx[0].Play();
                shakeVerySmall();
            }
            else
            {
                buttonspanel.SetActive(false);
                longShake();
                glow(i);
                opened[i] = true;
                // Blocks clicks on the other key until animDone re-enables input.
                readytoanimate = false;
                doKey(i);
            }
        }
        else if(readytoanimate && opened[i])
        {
            allsfx[2].Play();
            shakeSmallest();
        }
    }

    public void clickKeyLeft()
    {
        clickKey(0);
    }
    public void clickKeyRight()
    {
        clickKey(1);
    }

    private void doKey(int i)
    {
        // The left key mirrors the right: it starts at x -3, slides to -0.4 and has yaw 0. The
        // right key starts at 3, slides to 0.4 and has yaw -180.
        float x = 3;
        float x2 = 0.4f;
        float z = -180;
        if (i == 0)
        {
            x *= -1;
            x2 *= -1;
            z = 0;
            allsfx[5].Play();
            allsfx[7].PlayDelayed(1.71f);
        }
        else
        {
            allsfx[8].Play();
            allsfx[9].PlayDelayed(1.71f);
        }
        keys[i].SetActive(true);
        keys[i].gameObject.transform.localPosition = new Vector3(x, 0.06f, -0.8f);
        keys[i].gameObject.transform.localEulerAngles = new Vector3(90, z, 0);
        LeanTween.moveLocalX(keys[i].gameObject, x2, 0.75f).setEaseOutQuint();
        // Timeline from the click: slide 0–0.75 s, sound at 1.2 s, turn 1.25–1.75 s, push in from
        // 1.75 s with a shake, then a final turn from 2.2 s that calls animDone at about 2.7 s.
        allsfx[6].PlayDelayed(1.2f);
        LeanTween.rotateLocal(keys[i].gameObject, new Vector3(90, -90, 0), 0.5f).setDelay(1.25f).setEaseInOutQuint();
        LeanTween.moveLocalZ(keys[i].gameObject, 0.1f, 0.15f).setDelay(1.75f).setOnComplete(shakeVerySmall).setEaseOutQuint();
        if (i == 0)
        {
            LeanTween.rotateLocal(keys[i].gameObject, new Vector3(180, -90, 0), 0.5f).setOnStart(glowLeft).setOnComplete(animDone).setDelay(2.2f).setEaseOutQuint();
        }
        else if (i == 1)
        {
            LeanTween.rotateLocal(keys[i].gameObject, new Vector3(180, -90, 0), 0.5f).setOnStart(glowRight).setOnComplete(animDone).setDelay(2.2f).setEaseOutQuint();
        }
    }

    private void animDone()
    {
        // The unlock runs only when the second key finishes its animation.
        if (opened[0] && opened[1])
        {
            Invoke("doLockOpenAnim", 0.25f);
        }
        else
        {
            showButtonCanvas();
            readytoanimate = true;
        }
    }

    private void doLockOpenAnim()
    {
        allsfx[4].Play();
        buttonspanel.SetActive(false);
        shakeSmall();
        // Cancelling first stops the looping tweens from Start from driving trazom during its fade
        // to 0.
        LeanTween.cancel(trazom);
        LeanTween.alpha(trazom, 0, 0.2f);
        LeanTween.alphaCanvas(textalpha, 0.4f, 1.3f).setEaseInOutQuad().setDelay(1).setOnComplete(() =>
        {
            LeanTween.alphaCanvas(textalpha, 0f, 1.3f).setEaseInOutQuad();
        });
        textcanvas.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        LeanTween.scale(textcanvas, new Vector3(1.05f, 1.05f, 1), 2.6f).setDelay(1).setEaseInOutQuart();

        // Children 0 and 2 fly left, 1 and 3 fly right, and 4 drops, so the lock prefab's child
        // order must match these indices.
        GameObject lck = lockobj.transform.GetChild(0).gameObject;
        GameObject lk1 = lockobj.transform.GetChild(2).gameObject;
        GameObject rok = lockobj.transform.GetChild(1).gameObject;
        GameObject rk1 = lockobj.transform.GetChild(3).gameObject;
        GameObject slp = lockobj.transform.GetChild(4).gameObject;
        LeanTween.moveLocalX(lck, -4, 0.35f).setEaseOutQuart();
        LeanTween.rotateZ(lck, -180, 0.35f).setEaseOutQuart();
        LeanTween.moveLocalX(lk1, -4, 0.25f).setEaseOutQuart();
        LeanTween.rotateZ(lk1, -135, 0.35f).setEaseOutQuart();
        LeanTween.moveLocalX(rok, 4, 0.35f).setEaseOutQuart();
        LeanTween.rotateZ(rok, -180, 0.35f).setEaseOutQuart();
        LeanTween.moveLocalX(rk1, 4, 0.25f).setEaseOutQuart();
        LeanTween.rotateZ(rk1, -135, 0.35f).setEaseOutQuart();
        LeanTween.moveLocalY(keys[0], -3, 0.25f).setEaseInQuart();
        LeanTween.moveLocalY(keys[1], -3, 0.25f).setEaseInQuart();
        LeanTween.moveLocalY(slp, -3, 0.75f).setEaseInQuart();
        Invoke("fadeOut", 0.25f);
        // The fade starts at 0.25 s and the scene change at 4.1 s, leaving time for the text
        // scale-up (1 s delay plus 2.6 s).
        Invoke("loadCharSelect", 4.1f);
    }

    private void loadCharSelect()
    {
        // Stops all remaining tweens, including callbacks, before the scene is replaced.
        LeanTween.cancelAll();
        GlobalVariables.scene_destination = "einefinal";
        GlobalVariables.practicemode = 1;
        GlobalVariables.turbomode = false;
        GlobalVariables.chosen_track = "einefinal";
        GlobalVariables.playing_custom_track = false;
        // Takes the first entry in collection 0 with trackref "einefinal". If none matches,
        // chosen_track_data keeps its previous value.
        foreach (SingleTrackData std in GlobalVariables.all_track_collections[0].all_tracks)
        {
            if(std.trackref == "einefinal")
            {
                GlobalVariables.chosen_track_data = std;
                break;
            }
        }
        SceneManager.LoadScene("charselect");
    }

    private void glowLeft()
    {
        glow(0);
        shakeSmall();
    }
    private void glowRight()
    {
        glow(1);
        shakeSmall();
    }

    private void glow(int i)
    {
        // With reduced flashing on, the glow is skipped entirely.
        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            glows[i].SetActive(true);
            glows[i].gameObject.transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            LeanTween.alpha(glows[i].gameObject, 1, 0.08f).setEaseInOutQuint();
            LeanTween.alpha(glows[i].gameObject, 0, 0.2f).setDelay(0.09f).setEaseInOutQuint();
        }
    }
    private void shakeSmall()
    {
        shakemult = 1;
        // Each shake variant sets a starting amplitude and tweens it to 0, which Update turns into
        // motion. This one starts at 1 and lasts 0.2 s.
        LeanTween.value(shakemult, 0, 0.2f).setEaseInOutQuad().setOnComplete(shakedone).setOnUpdate((float val) =>
        {
            shakemult = val;
        });
    }
    private void shakeVerySmall()
    {
        shakemult = 0.5f;
        LeanTween.value(shakemult, 0, 0.15f).setEaseInOutQuad().setOnComplete(shakedone).setOnUpdate((float val) =>
        {
            shakemult = val;
        });
    }
    private void shakeSmallest()
    {
        shakemult = 0.15f;
        LeanTween.value(shakemult, 0, 0.15f).setEaseInOutQuad().setOnComplete(shakedone).setOnUpdate((float val) =>
        {
            shakemult = val;
        });
    }
    private void longShake()
    {
        shakemult = 0.2f;
        LeanTween.value(shakemult, 0, 0.75f).setEaseInOutQuad().setOnComplete(shakedone).setOnUpdate((float val) =>
        {
            shakemult = val;
        });
    }

    private void shakedone()
    {
        shakemult = 0;
        // Puts the lock back at rest with the same z of 2 that Update uses.
        lockobj.transform.localPosition = new Vector3(0, 0, 2);
    }

    // Update is called once per frame
    void Update()
    {
        if (shakemult > 0)
        {
            // The phase advances 100 radians per second. With shakemult 1, x swings about ±0.1 and
            // y ±0.02. Reduced flashing scales these to ±0.02 and ±0.005.
            float shk = Mathf.Sin(latchshake);
            latchshake += Time.deltaTime * 100;
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                lockobj.transform.localPosition = new Vector3((shk * 0.1f) * 1 * shakemult, (shk * 0.02f) * 1 * shakemult, 2);
            }
            else
            {
                lockobj.transform.localPosition = new Vector3((shk * 0.02f) * 1 * shakemult, (shk * 0.005f) * 1 * shakemult, 2);
            }
        }

        float lkmp;
        float lkmp2;
        Vector3 lkpos = Input.mousePosition;
        // The mouse position is normalised to 0..1, clamped, then shifted to -0.5..0.5. A mouse at
        // the top edge tilts the X angle to -1.5°, and one at the right edge turns the Y angle to
        // 2.5°.
        lkmp = lkpos.y / Screen.height;
        lkmp2 = lkpos.x / Screen.width;
        if (lkmp < 0)
        {
            lkmp = 0;
        }
        else if (lkmp > 1)
        {
            lkmp = 1;
        }
        if (lkmp2 < 0)
        {
            lkmp2 = 0;
        }
        else if (lkmp2 > 1)
        {
            lkmp2 = 1;
        }

        lkmp -= 0.5f;
        lkmp2 -= 0.5f;
        // Unity's bool check skips the tilt if lockobj is missing or destroyed.
        if (lockobj)
        {
            lockobj.transform.localEulerAngles = new Vector3(lkmp * -3, lkmp2 * 5, 0);
        }
    }

    public GameObject trazom;
    [SerializeField] private GameObject trass_clef;
    public GameObject textcanvas;
    public CanvasGroup textalpha;
    /// <summary>
    /// Sine phase for the shake. It keeps growing and is never reset.
    /// </summary>
    private float latchshake = 0;
    private float shakemult = 0;
    public GameObject lockobj;
    public GameObject buttonspanel;
    public CanvasGroup bgblockerpanel;
    public GameObject fadeoutcircle;
    public GameObject closebutton;
    /// <summary>
    /// Index 0 is the left key and 1 the right, matching clickKeyLeft, clickKeyRight and doKey.
    /// </summary>
    public GameObject[] keys = new GameObject[2];
    public GameObject[] glows = new GameObject[2];
    private bool readytoanimate = true;
    public bool[] haskeys = new bool[2];
    public bool[] opened = new bool[2];
    private bool[] unlocked = new bool[2];
    public GameObject sfxobjs;
    private AudioSource[] allsfx = new AudioSource[] { };
}
