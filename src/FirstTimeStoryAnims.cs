/*
 * Runs the first-time story intro as a timed list of named events, then loads the home scene.
 * Start hides and positions the sprites, starts the background loops, and fills two parallel
 * arrays through addCinEvent with each event's start time. Update advances a clock and fires due
 * events by name with Invoke. Each event method starts its own LeanTween animations or sounds, and
 * textslide passes the step to the TextSlidesController. The sequence ends in doFadeOut, or
 * earlier through skipIntro, which halts the schedule, the tweens and the captured audio before
 * the same scene load.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FirstTimeStoryAnims : MonoBehaviour
{
    /// <summary>
    /// Guards skipIntro so repeated presses run it only once.
    /// </summary>
    private bool clicked_skip = false;

    public GameObject firsttrombone;
    public GameObject bgswirl;
    public GameObject tromb;
    public AudioSource[] tings = new AudioSource[2];
    public GameObject[] lightnings = new GameObject[2];
    public GameObject bgswirl2;
    public ParticleSystem bgparts_obj;
    public GameObject star_bass;
    public GameObject star_treb;

    public TextSlidesController tsc;

    public GameObject bab1;
    public GameObject bab2;
    public GameObject trazom;
    public AudioSource baboonsound;
    public GameObject bgimg;

    public GameObject trass;
    public AudioSource flamesfx;
    ParticleSystem trassparts;

    public CanvasGroup fadepanel;

    public ParticleSystem noteparticles;

    //----- sequence animator -----
    string[] cin_events = new string[100];
    /// <summary>
    /// Start time of each event in seconds, parallel to cin_events; slots left at 999 mark the end
    /// of the list, so Update stops there. Both arrays hold 100 entries.
    /// </summary>
    float[] cin_times = new float[100];
    /// <summary>
    /// While Start builds the list this is the running end time of the schedule; Start then resets
    /// it to 0 and Update uses it as the playback clock.
    /// </summary>
    float cin_currenttime = 0f;
    int cin_index = 0;

    public CanvasGroup skipbtn;
    public AudioSource sfx_btn_no;
    [SerializeField]
    private GameObject btn_skip;

    private AudioSource[] allAudioSources = new AudioSource[0];

    void Awake()
    {
        // Captured once, so only AudioSources present at Awake are stopped on skip.
        allAudioSources = GameObject.FindObjectsOfType<AudioSource>();
    }

    private void StopAllAudio()
    {
        foreach (AudioSource audioS in allAudioSources)
        {
            audioS.Stop();
        }
    }

    void Start()
    {
        GlobalVariables.testScreenRatio();
        // On ultra-wide screens the swirls and background image are enlarged.
        if(GlobalVariables.ultrawidescreen)
        {
            bgswirl.transform.localScale = new Vector3(6f,6f,1f);
            bgswirl2.transform.localScale = new Vector3(6f,6f,1f);
            bgimg.transform.localScale = new Vector3(1.35f,1.35f,1f);
        }

        // Every slot starts at the 999 end marker; addCinEvent overwrites only the slots it fills.
        for(int i=0; i<100; i++)
        {
            cin_times[i] = 999f;
        }

        // Zero-duration tweens make the stars fully transparent at once.
        LeanTween.alpha(star_bass, 0f, 0f);
        LeanTween.alpha(star_treb, 0f, 0f);

        var em = bgparts_obj.emission;
        em.rateOverTime = 0f;

        skipbtn.alpha = 0f;
        LeanTween.alphaCanvas(skipbtn, 0.65f, 2.0f).setEaseInOutQuad().setDelay(5.0f);

        SpriteRenderer srb = bgswirl.GetComponent<SpriteRenderer>();
        SpriteRenderer srb2 = bgswirl2.GetComponent<SpriteRenderer>();
        srb.color = new Color(srb.color.r, srb.color.g, srb.color.b, 0f);
        srb2.color = new Color(srb2.color.r, srb2.color.g, srb2.color.b, 0f);
        srb = null;
        srb2 = null;

        // Shrunk to nearly zero here; doSoulAnim grows it to 0.15 and flashStar(0) shrinks it
        // again, while the spin and tilt loops run throughout.
        firsttrombone.transform.localScale = new Vector3(0.0000001f,0.0000001f,0.0000001f);
        LeanTween.rotateAroundLocal(firsttrombone, new Vector3(0f,0f,1f), 360f, 6.0f).setLoopClamp();
        LeanTween.rotateX(firsttrombone, 10f, 6.0f).setEaseInOutQuad().setLoopPingPong();

        // Both baboon sprites start fully transparent until their events fade them in.
        bab1.transform.GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,0f);
        bab2.transform.GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,0f);

        bgimg.SetActive(false);
        LeanTween.alpha(bgimg, 0f, 0.01f);
        bgimg.transform.localPosition = new Vector3(-0.2f,-0.1f,10f);
        LeanTween.moveLocalX(bgimg, 0.2f, 1f).setEaseInOutQuad().setLoopPingPong();
        LeanTween.moveLocalY(bgimg, 0.1f, 1f).setDelay(0.4f).setEaseInOutQuad().setLoopPingPong();

        trazom.SetActive(false);
        LeanTween.alpha(trazom, 0f, 0.1f);

        trass.SetActive(false);
        LeanTween.alpha(trass, 0f, 0.1f);
        // doSoulAnim reads trassparts, so it must be set here before the schedule reaches that
        // event.
        trassparts = trass.transform.GetComponent<ParticleSystem>();
        var em2 = trassparts.emission;
        em2.rateOverTime = 0f;

        var em3 = noteparticles.emission;
        em3.rateOverTime = 0f;

        // Starting point of the path that doTromboneAnim follows to (-4.75, 5.65) over 20 s.
        tromb.transform.localPosition = new Vector3(4.75f, -6.5f, 5f);
     
        // Background particles ramp from 0 to 50 per second over 25 s.
        LeanTween.value(0f, 50f, 25f).setDelay(0.25f).setOnUpdate((float val)=> {
            var em = bgparts_obj.emission;
            em.rateOverTime = val;
        });

        // Each WAIT only moves the schedule clock forward by its duration and does nothing when
        // reached; the other entries name methods of this class. Traced: the first WAIT starts at
        // 0, the first textslide at 5, the next WAIT at 5.2 and the second textslide at 8.7.
        addCinEvent("WAIT", 5f);
        addCinEvent("textslide", 0.2f);

        addCinEvent("WAIT", 3.5f);
        addCinEvent("textslide", 0.2f);

        addCinEvent("WAIT", 4f);
        addCinEvent("doBGSwirl", 0.2f);
        addCinEvent("doSoulAnim", 0.2f);

        addCinEvent("WAIT", 3.5f);
        addCinEvent("textslide", 0.2f);

        addCinEvent("WAIT", 5f);
        addCinEvent("bab1anim", 1f);
        addCinEvent("bab2anim", 1f);

        addCinEvent("WAIT", 1.5f);
        addCinEvent("textslide", 0.2f);
        
        addCinEvent("WAIT", 6f);
        addCinEvent("flashStar1", 1f);
        addCinEvent("flashStar2", 1f);

        addCinEvent("WAIT", 1f);
        addCinEvent("textslide", 0.1f);
        addCinEvent("doNotes", 0.1f);

        addCinEvent("WAIT", 3.5f);
        addCinEvent("doTromboneAnim", 2.2f);
        addCinEvent("textslide", 0.2f);

        addCinEvent("WAIT", 2f);
        addCinEvent("doBGAnim", 8.85f);

        addCinEvent("WAIT", 1f);
        addCinEvent("doTrazomAnim", 0.5f);
        addCinEvent("textslide", 0.2f);

        addCinEvent("WAIT", 1f);
        addCinEvent("doFadeOut", 0.2f);

        // Reset after building, so the recorded times count from the first Update.
        cin_index = 0;
        cin_currenttime = 0f;
    }

    public void skipIntro()
    {
        if(!clicked_skip)
        {
            clicked_skip = true;
            // A clock far below every recorded time keeps Update from firing more events before
            // the scene loads.
            cin_currenttime = -999f;

            // Audio is stopped before sfx_btn_no plays, so the button sound isn't silenced with
            // the rest.
            LeanTween.cancelAll();
            StopAllAudio();
            sfx_btn_no.Play();

            LeanTween.alphaCanvas(fadepanel, 1f, 1f).setEaseInOutQuad();
            LeanTween.scale(btn_skip, new Vector3(1.5f,1.5f,1f), 0.15f).setEaseOutQuart().setOnComplete(()=>{
                LeanTween.scale(btn_skip, new Vector3(1.5f,0.00001f,1f), 0.13f).setEaseInOutQuart();
            });

            // The load waits 1.15 s, just past the 1 s fade-panel tween.
            Invoke("loadNextScene", 1.15f);
        }
    }

    /// <summary>
    /// Appends at cin_index, taking the current end time as its start and pushing the end time
    /// forward by duration. Durations therefore set the gap to the next entry, not how long the
    /// event runs.
    /// </summary>
    void addCinEvent(string eventname, float duration)
    {
        cin_events[cin_index] = eventname;
        cin_times[cin_index] = cin_currenttime;
        cin_currenttime += duration;
        cin_index++;
    }

    void doNotes()
    {
        LeanTween.value(0f, 100f, 10f).setDelay(0.1f).setOnUpdate((float val)=> {
            var em = noteparticles.emission;
            em.rateOverTime = val;
        });
    }

    void doFadeOut()
    {
        LeanTween.alphaCanvas(fadepanel, 1f, 2f).setEaseInOutQuad();
        // The scene loads 2 s after the 2 s fade finishes.
        Invoke("loadNextScene", 4.0f);
    }

    void loadNextScene()
    {
        SceneManager.LoadScene("home");
    }

    void doSoulAnim()
    {
        LeanTween.scale(firsttrombone, new Vector3(0.15f,0.15f,0.15f), 1.0f).setEaseOutQuint();
        trass.SetActive(true);
        flamesfx.Play();
        var em = trassparts.emission;
        em.rateOverTime = 100f;
        LeanTween.alpha(trass, 1f, 0.6f).setEaseInOutQuart();
        LeanTween.alpha(trass, 0f, 6.0f).setDelay(2f).setEaseInOutQuart();

        // Emission stays at 100 for 4 s, then falls to zero over 3 s.
        LeanTween.value(100f, 0f, 3f).setDelay(4f).setOnUpdate((float val)=> {
            var em2 = trassparts.emission;
            em2.rateOverTime = val;
        });
    }

    void doBGAnim()
    {
        LeanTween.alpha(bgswirl, 0.05f, 5f);
        LeanTween.alpha(bgswirl2, 0.05f, 5f);
        bgimg.SetActive(true);
        LeanTween.alpha(bgimg, 1f, 8f);
    }

    void textslide()
    {
        tsc.advanceStoryFrame();
    }

    void doTrazomAnim()
    {
        trazom.SetActive(true);
        trazom.transform.localScale = new Vector3(5f,5f,1f);
        LeanTween.scale(trazom, new Vector3(10f,7f,1f), 3f).setEaseInOutQuad();
        // The fade-out is chained on completion, so it starts only after the 2 s fade-in.
        LeanTween.alpha(trazom, 0.75f, 2f).setEaseInOutQuart().setOnComplete(()=>{
            LeanTween.alpha(trazom, 0f, 4f).setEaseInOutQuart();
        });
    }

    void bab1anim()
    {
        baboonsound.Play();
        LeanTween.scale(bab1, new Vector3(0.3f,0.3f,1f), 4f);
        LeanTween.alpha(bab1, 1f, 1f);
        // The fade-out begins 0.05 s after the 1 s fade-in ends.
        LeanTween.alpha(bab1, 0f, 3f).setDelay(1.05f);
    }

    void bab2anim()
    {
        LeanTween.scale(bab2, new Vector3(0.3f,0.3f,1f), 4f);
        LeanTween.alpha(bab2, 1f, 1f);
        LeanTween.alpha(bab2, 0f, 3f).setDelay(1.05f);
    }

    void doBGSwirl()
    {
        LeanTween.alpha(bgswirl, 0.5f, 5f).setDelay(1f);
        LeanTween.alpha(bgswirl2, 0.5f, 5f).setDelay(1f);
        LeanTween.rotateAroundLocal(bgswirl, new Vector3(0f,0f,1f), -360f, 3.0f).setLoopClamp();
        LeanTween.rotateAroundLocal(bgswirl2, new Vector3(0f,0f,1f), -360f, 4.0f).setLoopClamp();
    }

    void doTromboneAnim()
    {
        LeanTween.moveLocal(tromb, new Vector3(-4.75f, 5.65f, 5f), 20.0f);
        LeanTween.rotateAroundLocal(tromb, new Vector3(0f,0f,1f), 360f, 4.0f).setLoopClamp();
    }

    void flashStar1()
    {
        flashStar(0);
    }
    void flashStar2()
    {
        flashStar(1);
    }

    void flashStar(int i)
    {
        LeanTween.alpha(lightnings[i], 1f, 0.1f).setEaseInOutQuart();
        LeanTween.alpha(lightnings[i], 0f, 2f).setDelay(0.11f).setEaseInOutQuart();
        if(i==0)
        {
            // Only the first flash sends the spinning trombone back to near zero over 5 s.
            LeanTween.scale(firsttrombone, new Vector3(0.000001f,0.000001f,0.000001f), 5f).setEaseInQuart();
        }

        tings[i].Play();

        GameObject g = star_bass;
        if(i==1)
        {
            g = star_treb;
        }
        LeanTween.alpha(g, 1f, 0.25f).setEaseInOutQuart();
        LeanTween.scale(g, new Vector3(1.2f,1.2f,1f), 6f).setEaseLinear();
        // Tilts the stars apart: i = 0 gives -40 × -0.5 = 20 degrees, and i = 1 gives -20.
        LeanTween.rotateZ(g, -40f*(i-0.5f), 6.0f).setEaseLinear();
        LeanTween.alpha(g, 0f, 6.0f).setDelay(0.3f).setEaseInQuart();
        g = null;
    }

    // Update is called once per frame
    void Update()
    {
        cin_currenttime += Time.deltaTime;
        // Fires at most one event per frame, so events due at the same time run on consecutive
        // frames. Events go through Invoke by name, so each string must exactly match a method
        // here.
        if(cin_times[cin_index]!=999f && cin_currenttime>cin_times[cin_index])
        {
            if(cin_events[cin_index]!="WAIT")
            {
                Invoke(cin_events[cin_index], 0f);
            }
            cin_index++;
        }
    }
}
