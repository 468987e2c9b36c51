/*
 * Shows a five-latch hatch panel and lets the player open latches up to an allowance set by how
 * many S grades they hold. Start computes that allowance, caches sounds and particle systems,
 * readies every latch and hides the panel. showHatchCanvas reveals and slides it in, and
 * hideLatchCanvas fades it out once it has been open a second. clickLatch checks order and
 * allowance and plays feedback; opening the fifth latch calls unlockHatch. Update jiggles the
 * panel by shakemult and tilts it toward the mouse.
 */
using UnityEngine;

public class LatchController : MonoBehaviour
{
    public TootVesselSceneScript scenecontroller;
    public CanvasGroup fullfade;

    /// <summary>
    /// Panel depth written by Update each frame; tweens move it 6 to 10 on show and 10 to 9 on
    /// hide.
    /// </summary>
    private float latchzpos = 5f;
    private bool[] latchstates = new bool[5];
    private bool readytoclose;

    public GameObject allbtns;

    public GameObject[] latches = new GameObject[5];
    private GameObject latchobj;
    /// <summary>
    /// latchshake is a sine phase and shakemult its amplitude, set by short decaying tweens.
    /// </summary>
    private float latchshake;
    private float shakemult;
    public GameObject latchsfx;
    public GameObject particleobj;
    /// <summary>
    /// Used as 0–4 for successive openings, 5 show, 6 hide and 7 bad click; Start replaces it with
    /// latchsfx's AudioSources.
    /// </summary>
    private AudioSource[] latch_sfx = new AudioSource[8];
    public GameObject[] latchglows = new GameObject[5];
    public GameObject[] latchbuttons = new GameObject[5];
    private ParticleSystem latchps, latchps2;
    /// <summary>
    /// Latches opened so far; also picks the opening sound.
    /// </summary>
    private int latchcount;
    private int num_s;

    // Start is called before the first frame update
    void Start()
    {
        getNumberOfSScores();

        latch_sfx = latchsfx.GetComponents<AudioSource>();
        fullfade.alpha = 1f;
        latchstates = new bool[5];

        // activate all valves and lights for boot process
        latches[0].SetActive(true);
        latches[1].SetActive(true);
        latches[2].SetActive(true);
        latches[3].SetActive(true);
        latches[4].SetActive(true);

        latchbuttons[0].SetActive(true);
        latchbuttons[1].SetActive(true);
        latchbuttons[2].SetActive(true);
        latchbuttons[3].SetActive(true);
        latchbuttons[4].SetActive(true);

        latchps = particleobj.transform.GetChild(0).GetComponent<ParticleSystem>();
        latchps2 = particleobj.transform.GetChild(1).GetComponent<ParticleSystem>();
        latchobj = transform.GetChild(0).gameObject;

        // Hides itself after setup; showHatchCanvas reactivates it.
        gameObject.SetActive(false);
    }

    public void hideLatchCanvas()
    {
        // Ignored during the first second after showing and while a hide is under way.
        if (readytoclose == true)
        {
            latch_sfx[6].Play();

            allbtns.SetActive(false);

            readytoclosefalse();
            LeanTween.value(10f, 9f, 0.5f).setEaseOutQuart().setOnUpdate((float val) =>
            {
                latchzpos = val;
            });
            LeanTween.alphaCanvas(fullfade, 1f, 0.5f);
            // Deactivates once the fade to black completes.
            Invoke("killcanvas", 0.5f);
        }
    }

    private void killcanvas()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts score entries whose second field is S, after 999999+ toots adds 10. With the
    /// unlock-hatches setting it instead grants one per four tracks played: 13 plays gives 3.
    /// </summary>
    private void getNumberOfSScores()
    {
        num_s = 0;
        if (GlobalVariables.localsave.currency_toots > 999999)
        {
            num_s = 10;
        }
        if (GlobalVariables.localsettings.acc_unlockhatches == false)
        {
            for (int i = 0; i < GlobalVariables.localsave.data_trackscores.Length; i++)
            {
                if (GlobalVariables.localsave.data_trackscores[i] != null)
                {
                    if (GlobalVariables.localsave.data_trackscores[i][1].ToUpper() == "S")
                    {
                        num_s++;
                    }
                }
            }
        }
        else if (GlobalVariables.localsettings.acc_unlockhatches == true)
        {
            num_s = Mathf.FloorToInt(GlobalVariables.localsave.tracks_played * 0.25f);
        }
    }

    public void showHatchCanvas()
    {
        gameObject.SetActive(true);
        latch_sfx[5].Play();

        allbtns.SetActive(true);

        readytoclosefalse();
        LeanTween.alphaCanvas(fullfade, 0f, 1f);

        // Snaps the panel to depth 6 so the slide-in starts there.
        latchobj.transform.localPosition = new Vector3(0f, 0f, 6f);
        LeanTween.value(6f, 10f, 1f).setEaseOutQuart().setOnUpdate((float val) =>
            {
                latchzpos = val;
            });
        Invoke("readytoclosetrue", 1f);
    }

    void readytoclosetrue()
    {
        readytoclose = true;
    }

    void readytoclosefalse()
    {
        readytoclose = false;
    }

    public void clickLatch0()
    {
        clickLatch(0);
    }

    public void clickLatch1()
    {
        clickLatch(1);
    }

    public void clickLatch2()
    {
        clickLatch(2);
    }

    public void clickLatch3()
    {
        clickLatch(3);
    }

    public void clickLatch4()
    {
        clickLatch(4);
    }

    /// <summary>
    /// Latch 4 needs latches 0–3 open. Each opening uses allowance: with num_s 2 the third opening
    /// gets badClick, while num_s of 4 or more opens all five.
    /// </summary>
    public void clickLatch(int latchindex)
    {

        // if it hasnt been clicked here
        if (latchstates[latchindex] == false)
        {
            // if you  havent clicked this yet
            if (latchindex < 4 || (latchindex == 4 && latchstates[0] == true && latchstates[1] == true && latchstates[2] == true && latchstates[3] == true))
            {
                if (latchcount < num_s || num_s >= 4)
                {
                    latch_sfx[latchcount].Play();
                    latchcount++;

                    float shakeamt = 1.5f;
                    if (GlobalVariables.localsettings.acc_reduceflashing == true)
                    {
                        shakeamt = 0.25f;
                    }

                    LeanTween.value(shakeamt, 0f, 0.4f).setOnUpdate((float val) =>
                    {
                        shakemult = val;
                    });

                    latchstates[latchindex] = true;
                    if (GlobalVariables.localsettings.acc_reduceflashing == false)
                    {
                        LeanTween.alpha(latchglows[latchindex], 1f, 0.1f).setLoopCount(2).setLoopPingPong();
                    } 
                    else
                    {
                        LeanTween.alpha(latchglows[latchindex], 0.2f, 0.2f).setLoopCount(2).setLoopPingPong();
                    }                    
                    // Moves the burst to the opened latch; Clear drops leftovers from the last
                    // burst.
                    particleobj.transform.localPosition = latches[latchindex].transform.localPosition;

                    latchps.Clear();
                    latchps2.Clear();
                    if (GlobalVariables.localsettings.acc_reduceflashing == false)
                    {
                        latchps.Play();
                        latchps2.Play();
                    }

                    latchbuttons[latchindex].SetActive(false);
                    latches[latchindex].SetActive(false);

                    // The last latch unlocks the hatch and sets readytoclose so the delayed
                    // hideLatchCanvas call goes through.
                    if (latchindex == 4)
                    {
                        scenecontroller.unlockHatch();
                        allbtns.SetActive(false);
                        readytoclosetrue();
                        Invoke("hideLatchCanvas", 1.25f);
                    }
                }
                else
                {
                    badClick();
                }
            }
            else
            {
                badClick();
            }
        }
        else
        {
            // Clicking an open latch counts as a bad click only while some latch is still shut.
            if (latchstates[0] == false || latchstates[1] == false || latchstates[2] == false || latchstates[3] == false || latchstates[4] == false)
            {
                badClick();
            }
        }
    }

    void badClick()
    {
        // show bad click effect
        // play bad sfx
        latch_sfx[7].Play();
        LeanTween.value(0.5f, 0f, 0.15f).setOnUpdate((float val) =>
        {
            shakemult = val;
        });
    }

    private void Update()
    {
        // 70 rad/s is about 11 shakes per second, with 0.1*shakemult amplitude.
        float sinn = Mathf.Sin(latchshake);
        latchshake += Time.deltaTime * 70f;

        latchobj.transform.localPosition = new Vector3(sinn * 0.1f * shakemult, 0f, latchzpos);

        Vector3 mpos = Input.mousePosition;

        // Mouse position is normalised, clamped to 0..1 and centred, so the panel tilts up to ±6
        // degrees each way.
        float yy = mpos.y / Screen.height;
        float xx = mpos.x / Screen.width;

        if (yy < 0f)
        {
            yy = 0f;
        }
        else if (yy > 1f)
        {
            yy = 1f;
        }

        if (xx < 0f)
        {
            xx = 0f;
        }
        else if (xx > 1f)
        {
            xx = 1f;
        }

        yy -= 0.5f;
        xx -= 0.5f;

        if (latchobj)
        {
            latchobj.transform.localEulerAngles = new Vector3(yy * -12f, xx * 12f, 0f);
        }
    }
}
