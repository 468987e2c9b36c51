/*
 * Shows the score screen after a track. Start reads the run's results from GlobalVariables, spawns
 * one puppet per player, computes a letter grade and lays out the UI, then schedules the rest with
 * Invoke. One second later startCountUp tweens the scores, note counts and grade bar over three
 * seconds, lighting one grade dot each time the bar crosses a fifth. updateSave runs four seconds
 * after Start, screenFlash and doneWithCountUp run when the count-up ends, doCoins one second
 * after that, and showContinue 0.75 seconds after doCoins. The leave handlers share clickedleave,
 * so only the first request fades out and loads a scene 0.65 seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Holds the score screen's state between its Invoke-scheduled steps and LeanTween callbacks. The
/// fields below mostly point at scene objects assigned in the Inspector or looked up in Start.
/// </summary>
public class PointSceneController : MonoBehaviour {

    // SFX - 10 = click, 11 = thokweak, 12 = error, 13 = star
    private int numplayers = 1;
    /// <summary>
    /// Scene name that loadNewScene passes to SceneManager.LoadScene. Every leave handler writes it
    /// before scheduling the load, so this starting value is only a default.
    /// </summary>
    private string scenetarget = "levelselect";
    /// <summary>
    /// Start replaces this array with every AudioSource on sfxholder, in component order. The
    /// indices used in this class, which go up to 13, depend on that component list and not on this
    /// initial length of 10.
    /// </summary>
    private AudioSource[] sfx = new AudioSource[10];
    /// <summary>
    /// Both labels of the continue button; Start gives both the same localized string.
    /// </summary>
    [ SerializeField ] private Text[] btn_cont_text = new Text[2];

    /// <summary>
    /// When ticked in the Inspector, Awake fills the gameplay globals with fixed values and loads
    /// save, settings and track data, so the scene can be opened directly.
    /// </summary>
    [HeaderAttribute("FOR TESTING")] public bool test_score_screen;
	[HeaderAttribute("------")]
    public SaveIconAnimator saveanimation;
    /// <summary>
    /// Start overwrites both values with the run's results. A percentage of 1.0 is the S threshold,
    /// and values above 1 are possible; the count-up reacts to 1.35.
    /// </summary>
    private float scorepercentage = 0.82f;
    private int totalscore = 200000;
    /// <summary>
    /// Letter grade computed in Start from scorepercentage and passed to checkForUpdatedScore in
    /// updateSave.
    /// </summary>
    private string letterscore = "";

    /// <summary>
    /// Set by the first leave handler that runs. It blocks every later leave request, including the
    /// Enter key, so only one fade and scene load happens.
    /// </summary>
    private bool clickedleave = false;
    /// <summary>
    /// Turned on 1.25 seconds after showContinue starts its button animations. Update clears it
    /// before it calls clickCont.
    /// </summary>
    private bool allow_navigatewithkeys = false;

    /// <summary>
    /// Index of the last grade dot lit by the count-up. It is -1 before the first one and rises by
    /// one per threshold crossed: 0 for F up to 5 for S, and 6 once the value passes 1.35.
    /// doneWithCountUp starts confetti when it is above 3.
    /// </summary>
    private int scoreindex = -1;
    /// <summary>
    /// Seconds left before the graph popup accepts another open or close. Update counts it down and
    /// clamps it at exactly 0, which is the only value the popup methods act on.
    /// </summary>
    private float clicktimer = 0f;

    public ConfettiMaker confettic;

    // Overall Canvas
    public GameObject sfxholder;
    /// <summary>
    /// Overlay whose alpha is spiked and then tweened back to 0 to make each flash.
    /// </summary>
    public CanvasGroup screenflashc;
    public GameObject screenfade;
    public ParticleSystem screenflashp;
    public GameObject fullpanel;
    /// <summary>
    /// Start sets matchWidthOrHeight on this scaler for one screen ratio.
    /// </summary>
    public CanvasScaler main_canvas_scaler;

    public CanvasGroup btn_cont_flash;
    public CanvasGroup btn_cont_hover;
    public CanvasGroup btn_cont_canvas;
    public GameObject btn_cont_obj;
    public RectTransform btn_cont_rect;
    public CanvasGroup btn_graph_canvasgroup;
    public GameObject btn_graph_obj;
    public GameObject btn_retry_obj;
    public CanvasGroup btn_retry_canvas;

    public GameObject btn_nav_cards;
    public GameObject btn_nav_baboon;

    public GameObject bigscoreobj;
    public GameObject bigscoreshd;

    public GameObject yellowwave;
    public GameObject orangewave;

    public GameObject tootsobj;
    public CanvasGroup tootscanvas;
    public Text tootstext;
    private string toot_string_beginning = "";
    private string toot_string_end = "";
    public Text totaltootstext;

    public Text txt_score;

	// Multiplayer
	public Text[] txt_scores_mp;
	public Text[] txt_scorelabels_mp;

    public GameObject giantscorediamond;
    public RectTransform giantscoretextr;
    public Text giantscoretext;
    public Text giantscoretextshad;

    /// <summary>
    /// trackarrowyoffset stays 0 in this class. setTrackPositions sets trackfullwidth to five dot
    /// spacings (5 × 89.5 = 447.5), which is the bar length that stands for a score fraction of
    /// 1.0.
    /// </summary>
    private float trackarrowyoffset = 0f;
    private float trackfullwidth = 0f;

    public GameObject trackobj;
    public GameObject arrowobj;
	public GameObject[] track_arrows_objs = new GameObject[4];
	/// <summary>
	/// Filled in Start from track_arrows_objs; holds one arrow per multiplayer player.
	/// </summary>
	private RectTransform[] track_arrows_rects = new RectTransform[4];

    /// <summary>
    /// Start looks these up by child index under trackobj: 0 is the empty bar, 1 the fill bar, 2
    /// the single-player arrow, and 3 to 8 are the six dots. Each dot has a Text as child 0 and a
    /// ParticleSystem as child 1, so the hierarchy order must match.
    /// </summary>
    private RectTransform track_barempty;
    private RectTransform track_barfill;
    private RectTransform track_dot0;
    private RectTransform track_dot1;
    private RectTransform track_dot2;
    private RectTransform track_dot3;
    private RectTransform track_dot4;
    private RectTransform track_dot5;
    private RectTransform track_arrow;

    private Image track_dot0img;
    private Image track_dot1img;
    private Image track_dot2img;
    private Image track_dot3img;
    private Image track_dot4img;
    private Image track_dot5img;

    private Text track_dot0txt;
    private Text track_dot1txt;
    private Text track_dot2txt;
    private Text track_dot3txt;
    private Text track_dot4txt;
    private Text track_dot5txt;

    private ParticleSystem track_p0;
    private ParticleSystem track_p1;
    private ParticleSystem track_p2;
    private ParticleSystem track_p3;
    private ParticleSystem track_p4;
    private ParticleSystem track_p5;

    /// <summary>
    /// Layout constants in canvas units. Dot k is centred at trackxpos + k × trackdotspacing, and
    /// the bars sit trackypos below the anchor.
    /// </summary>
    private float trackdotspacing = 89.5f;
    private float trackypos = 99f;
    private float trackxpos = 179f;

    private float trackdotsize = 20f;
    private float trackbarheight = 6f;
    private float arrowxshift = 1f;

    /// <summary>
    /// Indexed by scoreindex 0 to 5 in popScoreAnim; Start fills them from the dot children.
    /// </summary>
    private Image[] track_dotimages = new Image[6];
    private Text[] track_dottxts = new Text[6];
    private ParticleSystem[] track_ps = new ParticleSystem[6];

    public Text txt_trackname;

    public Text txt_prevhigh;
    /// <summary>
    /// The best saved score for this track, read once in Start. Saving later in the scene does not
    /// change it, so doneWithCountUp compares the new total against the best from before this run.
    /// </summary>
    public int prevhigh;

    public Text txt_nasties;
    public Text txt_mehs;
    public Text txt_okays;
    public Text txt_nices;
    public Text txt_perfectos;

    public GameObject txt_highscore;

    public GameObject wallbreak;

    public GameObject scorepopup;
    public GameObject scorepopupcamera;
    public LeaderboardManager leaderboardmanager;
    public GameObject btn_leaderboard;
    public GameObject puppetcamera;

    /// <summary>
    /// Character prefabs, indexed by the values in chosen_characters_mp.
    /// </summary>
    public GameObject[] playermodels = new GameObject[10];
    /// <summary>
    /// One puppet controller per player, up to four, filled by the spawning loop in Start.
    /// </summary>
    private PointScenePuppetController[] puppetcontrollers = new PointScenePuppetController[4];

    [SerializeField]
    private PerfectController perfect_controller;
    public StringLocalizer string_localizer;

    #region TOOT_MULT_FLAG
    [SerializeField]
    private Text txt_toot_mult_flag_mode;
    [SerializeField]
    private Text txt_toot_mult_flag_mult;
    [SerializeField]
    private GameObject toot_mult_flag_obj;
    #endregion TOOT_MULT_FLAG
    /// <summary>
    /// Runs before Start. In test mode it puts fixed results and loaded data into the globals that
    /// Start reads.
    /// </summary>
    void Awake() {
        if (test_score_screen) {
            GlobalVariables.gameplay_scoretotal = 999;
            GlobalVariables.gameplay_scoreperc = 1.1f;
            GlobalVariables.gameplay_perfect = true;

            SaverLoader.loadLevelData();
            SaverLoader.loadSavedGame();
            SaverLoader.tryToLoadSettings(false);
            SaverLoader.loadTrackData("chopsticks");
        }
    }

    void Start() {
        // Player count, copied once. It controls the puppet layout, the multiplayer labels, the
        // arrows and the count-up.
        numplayers = GlobalVariables.numplayers;

        // TEST SCREEN RATIOS
        if (GlobalVariables.testScreenRatio() == 1610) {
            // For the ratio that testScreenRatio reports as 1610, the canvas scales by width only;
            // a value of 0 means match width.
            main_canvas_scaler.matchWidthOrHeight = 0f;
        }

        // The perfect-run animation is prepared here; doneWithCountUp plays it half a second after
        // the count-up ends.
        if (GlobalVariables.gameplay_perfect) {
            perfect_controller.gameObject.SetActive(true);
            perfect_controller.initializeAnim();
        } else {
            perfect_controller.gameObject.SetActive(false);
        }

        // DETERMINE CONTINUE BUTTON TEXT
        if (!GlobalVariables.playing_custom_track) {
            // Custom tracks get the continue label and other tracks get the track-select label.
            // clickCont picks the destination to match.
            btn_cont_text[0].text = string_localizer.getLocalizedText("scorescreen_button_trackselect");
            btn_cont_text[1].text = string_localizer.getLocalizedText("scorescreen_button_trackselect");
        } else if (GlobalVariables.playing_custom_track) {
            btn_cont_text[0].text = string_localizer.getLocalizedText("scorescreen_continue");
            btn_cont_text[1].text = string_localizer.getLocalizedText("scorescreen_continue");
        }

        // A localized value of "XXX" counts as no text and becomes empty. Otherwise a space is
        // added, so doCoins builds prefix + " " + "1,234" + " " + suffix.
        toot_string_beginning = string_localizer.getLocalizedText("scorescreen_toots_earned");
        if (toot_string_beginning == "XXX") {
            toot_string_beginning = "";
        } else {
            toot_string_beginning += " ";
        }
        toot_string_end = string_localizer.getLocalizedText("scorescreen_toots_toots");
        if (toot_string_end == "XXX") {
            toot_string_end = "";
        } else {
            toot_string_end = " " + toot_string_end;
        }


        // DETERMINE PRACTICE MODE / TURBO MODE FLAG TEXT
        if (GlobalVariables.practicemode < 1f) {
            // A practicemode value below 1 is the toot multiplier, and the flag shows the cut.
            // Only the exact values 0.9 to 0.5 set a percentage, and any other value leaves the
            // mult text as it was. Turbo mode is shown only when practice mode is off.
            txt_toot_mult_flag_mode.text = string_localizer.getLocalizedText("scorescreen_practicemode");
            if (GlobalVariables.practicemode == 0.9f) {
                txt_toot_mult_flag_mult.text = "-10<size=12>%</size>";
            }else if (GlobalVariables.practicemode == 0.8f) {
                txt_toot_mult_flag_mult.text = "-20<size=12>%</size>";
            }else if (GlobalVariables.practicemode == 0.7f) {
                txt_toot_mult_flag_mult.text = "-30<size=12>%</size>";
            }else if (GlobalVariables.practicemode == 0.6f) {
                txt_toot_mult_flag_mult.text = "-40<size=12>%</size>";
            }else if (GlobalVariables.practicemode == 0.5f) {
                txt_toot_mult_flag_mult.text = "-50<size=12>%</size>";
            }
        }else if (GlobalVariables.turbomode) {
            txt_toot_mult_flag_mode.text = string_localizer.getLocalizedText("scorescreen_turbomode");
            txt_toot_mult_flag_mult.text = "+50<size=12>%</size>";
        }
        // The flag stays hidden until doCoins pops it up.
        toot_mult_flag_obj.SetActive(false);

        txt_highscore.SetActive(false);


        // One puppet per player, parented to puppetcamera. Positions are set by hand for each
        // player count from 1 to 4, with alternate players set deeper in z.
        for (int i = 0; i < numplayers; i++) {
            // Instantiate the player characters
            GameObject thismodel = Instantiate(playermodels[GlobalVariables.chosen_characters_mp[i]],new Vector3(0f, 0f, 0f), Quaternion.identity, puppetcamera.transform) as GameObject;

            // Positions
            if (numplayers == 1) {
                thismodel.transform.localPosition = new Vector3(-0.1f, -1.3f, 1.4f);
            }else if (numplayers == 2) {
                if (i == 0) {
                    thismodel.transform.localPosition = new Vector3(-0.3f, -1.25f, 1.4f);
                }else if (i == 1) {
                    thismodel.transform.localPosition = new Vector3(0.2f, -1.35f, 1.8f);
                }
            }else if (numplayers == 3) {
                if (i == 0) {
                    thismodel.transform.localPosition = new Vector3(-0.4f, -1.25f, 1.4f);
                }else if (i == 1) {
                    thismodel.transform.localPosition = new Vector3(0f, -1.35f, 1.8f);
                }else if (i == 2) {
                    thismodel.transform.localPosition = new Vector3(0.3f, -1.25f, 1.4f);
                }
            }else if (numplayers == 4) {
                if (i == 0) {
                    thismodel.transform.localPosition = new Vector3(-0.46f, -1.25f, 1.4f);
                }else if (i == 1) {
                    thismodel.transform.localPosition = new Vector3(-0.1f, -1.35f, 1.72f);
                }else if (i == 2) {
                    thismodel.transform.localPosition = new Vector3(0.2f, -1.25f, 1.4f);
                }else if (i == 3) {
                    thismodel.transform.localPosition = new Vector3(0.7f, -1.35f, 1.72f);
                }
            }


            // Each puppet gets its own player's percentage in multiplayer, or the single-player
            // percentage otherwise.
            puppetcontrollers[i] = thismodel.GetComponent<PointScenePuppetController>();
            if (numplayers > 1) {
                puppetcontrollers[i].score_percentage = GlobalVariables.gameplay_scoreperc_multiplayer[i];
            }else if (numplayers == 1) {
                puppetcontrollers[0].score_percentage = GlobalVariables.gameplay_scoreperc;
            }
            thismodel = null;


        }

        // Stays hidden until the count-up passes 1.35.
        wallbreak.SetActive(false);

        for (int i = 0; i < GlobalVariables.gameplay_allnotescores.Count; i++) {
            logMessage(GlobalVariables.gameplay_allnotescores[i][0] + " / " + GlobalVariables.gameplay_allnotescores[i][1]);
        }

        totalscore = GlobalVariables.gameplay_scoretotal;
        scorepercentage = GlobalVariables.gameplay_scoreperc;


        // Counts this play in the save before showContinue checks it, so the navigation buttons
        // first appear on the second track ever played (tracks_played == 2). updateSave writes the
        // new count to disk.
        GlobalVariables.localsave.tracks_played++;

        // Each fifth of the score fraction is one grade, checked from the top down. For example,
        // 0.82 gives A, exactly 1.0 gives S, 0.19 gives F, and anything over 1 is still S.
        if (scorepercentage >= 1f) {letterscore = "S";} else if (scorepercentage >= 0.8f) {letterscore = "A";} else if (scorepercentage >= 0.6f) {letterscore = "B";} else if (scorepercentage >= 0.4f) {letterscore = "C";} else if (scorepercentage >= 0.2f) {letterscore = "D";} else {letterscore = "F";}

        if (totalscore == 0) {
            totalscore = 0;
        }

        // Raised to 0.01 after the grade is chosen, so F stays. This lets the count-up value rise
        // above 0, which fires the F dot. The same value then reaches getTootsNum: 0.01 × 325 =
        // 3.25, before the multipliers.
        if (scorepercentage == 0f) {
            scorepercentage = 0.01f;
        }

        // The panel starts 1.75 times its size and bounces down to normal over 0.4 seconds.
        fullpanel.transform.localScale = new Vector3(1.75f,1.75f,1f);
        LeanTween.scale(fullpanel,new Vector3(1f,1f,1f),0.4f).setEaseOutBounce();

        // Every sfx index used below refers to this component order on sfxholder.
        sfx = sfxholder.GetComponents<AudioSource>();

        sfx[6].Play(); // THOK

        // Entry flash, skipped when the reduce-flashing setting is on.
        if (!GlobalVariables.localsettings.acc_reduceflashing) {
            screenflashc.alpha = 0.75f;
            LeanTween.alphaCanvas(screenflashc,0f,0.35f).setEaseInOutQuart();
        }

        // All buttons stay hidden until showContinue.
        btn_cont_obj.SetActive(false);
        btn_retry_obj.SetActive(false);
        btn_graph_obj.SetActive(false);
        btn_nav_cards.SetActive(false);
        btn_nav_baboon.SetActive(false);
        btn_leaderboard.SetActive(false);

        // Shrunk to almost nothing; doCoins scales it back to 1.
        totaltootstext.transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);

        // Hides all four multiplayer labels, then shows only the first numplayers. Both arrays
        // need at least four entries.
        for (int i = 0; i < 4; i++) {
            txt_scores_mp[i].gameObject.SetActive(false);
            txt_scorelabels_mp[i].gameObject.SetActive(false);
        }


        if (numplayers > 1) {
            txt_score.gameObject.SetActive(false);
            for (int i = 0; i < numplayers; i++) {
                txt_scores_mp[i].gameObject.SetActive(true);
                txt_scorelabels_mp[i].gameObject.SetActive(true);
            }
            // With only two players the score labels get bigger fonts (20 and 12), with their rect
            // heights matched to the font size.
            if (numplayers == 2) {
                txt_scores_mp[0].fontSize = 20;
                txt_scores_mp[0].transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,20);

                txt_scores_mp[1].fontSize = 20;
                txt_scores_mp[1].transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,20);

                txt_scorelabels_mp[0].fontSize = 12;
                txt_scorelabels_mp[0].transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,12);
                txt_scorelabels_mp[1].fontSize = 12;
                txt_scorelabels_mp[1].transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,12);
            }
        }

        // With flashing allowed the fade cover is hidden at once. With reduce flashing it shrinks
        // across one second instead, and deacfade deactivates it.
        if (!GlobalVariables.localsettings.acc_reduceflashing) {
            screenfade.SetActive(false);
        } else {
            screenfade.transform.localScale = new Vector3(1.4f,2.5f,1f);
            LeanTween.scaleX(screenfade,0.0001f,1f).setEaseInOutQuart().setOnComplete(deacfade);
        }
        tootscanvas.alpha = 0f;

        txt_trackname.text = GlobalVariables.chosen_track_data.trackname_long;
        // Read before updateSave can store this run, so it is the best score from before this run.
        prevhigh = SaverLoader.grabHighestScore(GlobalVariables.chosen_track_data);

        // "n0" formats with group separators and no decimals, for example 12345 → "12,345".
        txt_prevhigh.text = prevhigh.ToString("n0");

        giantscoretext.text = "";
        giantscoretextshad.text = "";

        // Starts the looping decoration tweens and the repeating continue-button flash.
        startAnims();

        // Cached once so that setTrackPositions and the count-up can place the player arrows.
        for (int i = 0; i < 4; i++) {
            track_arrows_rects[i] = track_arrows_objs[i].transform.GetComponent<RectTransform>();
        }

        // Depends on the child order of trackobj described at the track fields.
        track_barempty = trackobj.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
        track_barfill = trackobj.transform.GetChild(1).gameObject.GetComponent<RectTransform>();
        track_arrow = trackobj.transform.GetChild(2).gameObject.GetComponent<RectTransform>();

        track_dot0 = trackobj.transform.GetChild(3).gameObject.GetComponent<RectTransform>();
        track_dot1 = trackobj.transform.GetChild(4).gameObject.GetComponent<RectTransform>();
        track_dot2 = trackobj.transform.GetChild(5).gameObject.GetComponent<RectTransform>();
        track_dot3 = trackobj.transform.GetChild(6).gameObject.GetComponent<RectTransform>();
        track_dot4 = trackobj.transform.GetChild(7).gameObject.GetComponent<RectTransform>();
        track_dot5 = trackobj.transform.GetChild(8).gameObject.GetComponent<RectTransform>();

        track_dot0img = trackobj.transform.GetChild(3).gameObject.GetComponent<Image>();
        track_dot1img = trackobj.transform.GetChild(4).gameObject.GetComponent<Image>();
        track_dot2img = trackobj.transform.GetChild(5).gameObject.GetComponent<Image>();
        track_dot3img = trackobj.transform.GetChild(6).gameObject.GetComponent<Image>();
        track_dot4img = trackobj.transform.GetChild(7).gameObject.GetComponent<Image>();
        track_dot5img = trackobj.transform.GetChild(8).gameObject.GetComponent<Image>();

        track_dotimages[0] = track_dot0img;
        track_dotimages[1] = track_dot1img;
        track_dotimages[2] = track_dot2img;
        track_dotimages[3] = track_dot3img;
        track_dotimages[4] = track_dot4img;
        track_dotimages[5] = track_dot5img;

        track_dot0txt = track_dot0.transform.GetChild(0).gameObject.GetComponent<Text>();
        track_dot1txt = track_dot1.transform.GetChild(0).gameObject.GetComponent<Text>();
        track_dot2txt = track_dot2.transform.GetChild(0).gameObject.GetComponent<Text>();
        track_dot3txt = track_dot3.transform.GetChild(0).gameObject.GetComponent<Text>();
        track_dot4txt = track_dot4.transform.GetChild(0).gameObject.GetComponent<Text>();
        track_dot5txt = track_dot5.transform.GetChild(0).gameObject.GetComponent<Text>();

        track_dottxts[0] = track_dot0txt;
        track_dottxts[1] = track_dot1txt;
        track_dottxts[2] = track_dot2txt;
        track_dottxts[3] = track_dot3txt;
        track_dottxts[4] = track_dot4txt;
        track_dottxts[5] = track_dot5txt;

        track_p0 = track_dot0.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>();
        track_p1 = track_dot1.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>();
        track_p2 = track_dot2.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>();
        track_p3 = track_dot3.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>();
        track_p4 = track_dot4.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>();
        track_p5 = track_dot5.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>();

        track_ps[0] = track_p0;
        track_ps[1] = track_p1;
        track_ps[2] = track_p2;
        track_ps[3] = track_p3;
        track_ps[4] = track_p4;
        track_ps[5] = track_p5;

        // Single player uses the shared track_arrow, so the per-player arrows are hidden.
        if (numplayers == 1) {
            foreach (GameObject go in track_arrows_objs) {
                go.SetActive(false);
            }
        }

        giantscoretext.text = "";

        // Must come after the lookups above, because it positions those references.
        setTrackPositions();

        for (int i = 0; i < numplayers; i++) {
            puppetcontrollers[i].popUp();
        }

        // Timeline relative to Start: the count-up at 1 s, the save at 4 s. The count-up itself
        // schedules the flash and end step at 4 s and coins at 5 s.
        Invoke("startCountUp",1f);
        Invoke("updateSave",4f);

        // Parks the graph popup off screen at y 1480, tilted 5 degrees; openGraphPopup slides it
        // to 0.
        scorepopup.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f,1480f,1100f);
        scorepopup.transform.localEulerAngles = new Vector3(0f,0f,5f);
        scorepopupcamera.SetActive(false);

        // Four confetti colours, set before setUpConfetti so it can use them; the confetti is
        // started in doneWithCountUp.
        confettic.confcolors = new Color[4];
        confettic.confcolors[0] = new Color(1f,1f,1f,1f);
        confettic.confcolors[1] = new Color(0.95f,0.22f,0.35f,1f);
        confettic.confcolors[2] = new Color(1f,1f,0f,1f);
        confettic.confcolors[3] = new Color(0.15f,1f,1f,1f);
        confettic.setUpConfetti();
    }

    /// <summary>
    /// setOnComplete target of the reduce-flashing fade-in.
    /// </summary>
    private void deacfade() {
        screenfade.SetActive(false);
    }
    /// <summary>
    /// Reverses openGraphPopup: it tilts back to 5 degrees and slides up to 1480. The popup camera
    /// is turned off only after the slide finishes, so the popup stays visible while it moves. It
    /// does nothing during the 0.5 second lockout.
    /// </summary>
    public void closeGraphPopup() {
        if (clicktimer == 0f) {
            sfx[6].Play(); // THOK
            clicktimer = 0.5f;

            LeanTween.rotateZ(scorepopup,5f,0.25f).setEaseInQuart();
            LeanTween.moveLocalY(scorepopup,1480f,0.4f).setEaseInQuart().setOnComplete(turnoffscorecam);

        }
    }

    private void turnoffscorecam() {
        scorepopupcamera.SetActive(false);
    }

    /// <summary>
    /// Turns the popup camera on before sliding the popup to 0 and untilting it. The 0.1 second
    /// delay on the rotation lets the slide lead.
    /// </summary>
    public void openGraphPopup() {
        if (clicktimer == 0f) {
            sfx[6].Play(); // THOK
            scorepopupcamera.SetActive(true);

            clicktimer = 0.5f;

            LeanTween.rotateZ(scorepopup,0f,0.45f).setEaseOutQuart().setDelay(0.1f);
            LeanTween.moveLocalY(scorepopup,0f,0.45f).setEaseOutQuart();

        }
    }

    /// <summary>
    /// Counts the popup lockout down each frame and handles Enter as a shortcut for continue.
    /// </summary>
    void Update() {

        if (clicktimer > 0f) {
            clicktimer -= Time.deltaTime;

            if (clicktimer < 0f) {
                clicktimer = 0f;
            }
        }

        // Enter works only after showContinue has enabled keys, before any leave request, and
        // while the leaderboard window is closed. The flag is cleared first, so holding or
        // repeating the key cannot call clickCont twice.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
            if (!clickedleave && allow_navigatewithkeys && !leaderboardmanager.window_open) {
                allow_navigatewithkeys = false;
                clickCont();
            }
        }
        }

        /// <summary>
        /// Only runs with practicemode exactly 1 can record a new best score. Toots are added for
        /// every run. The save is written after both changes, and achievements are checked last.
        /// </summary>
        private void updateSave() {
        if (GlobalVariables.practicemode == 1f) {
            SaverLoader.checkForUpdatedScore(GlobalVariables.chosen_track_data, totalscore, letterscore);
        }
        // Must run before doCoins, which shows the updated total one second later.
        GlobalVariables.localsave.currency_toots += getTootsNum();
        logMessage("new toots: "+GlobalVariables.localsave.currency_toots);
        SaverLoader.updateSavedGame();
        saveanimation.animateSave();
        checkScoreCheevos();
        
    }

    /// <summary>
    /// Opens the leaderboard for this track with the best score read again at click time, which can
    /// include this run's result after updateSave.
    /// </summary>
    public void clickLeaderboard() {
        if (!leaderboardmanager.window_open) {

            int highest_hiscore = SaverLoader.grabHighestScore(GlobalVariables.chosen_track_data);

            leaderboardmanager.openWindow(GlobalVariables.chosen_track_data.trackref, GlobalVariables.chosen_track_data.trackname_long, highest_hiscore);
        }

    }

    /// <summary>
    /// Achievement checks run after the save has been updated; a total score of exactly 0 earns
    /// LOW_SCORE.
    /// </summary>
    private void checkScoreCheevos() {
        // CHECK FOR PLAY_ALL_SONGS
        AchievementSetter.checkCheevo("PLAY_ALL_SONGS");

        // CHECK FOR S_RANK_3_TIMES
        AchievementSetter.checkSRankAchievement();

        // CHECK FOR LOW_SCORE
        if (totalscore == 0) {
            AchievementSetter.setAchievement("LOW_SCORE");
        }
    }

    /// <summary>
    /// A custom track goes to tootmaker only when customtrack_paths is set, and the custom flag is
    /// cleared on the way out. Every other case goes to levelselect.
    /// </summary>
    public void clickCont() {
        if (!clickedleave) {
            scenetarget = "levelselect";
            if (GlobalVariables.playing_custom_track && GlobalVariables.customtrack_paths != null) {
                scenetarget = "tootmaker";
                GlobalVariables.playing_custom_track = false;
            }

            logMessage("CLICKED CONTINUE");
            doFadeOut();
            clickedleave = true;
            Invoke("loadNewScene",0.65f);
        }
    }

    /// <summary>
    /// Leaves for the cards scene. The button is stretched to 2 by 4 and eased back as feedback,
    /// while the fade covers the screen.
    /// </summary>
    public void clickedCards() {
        if (!clickedleave) {
            logMessage("CLICKED CONTINUE");
            doFadeOut();
            clickedleave = true;

            btn_nav_cards.transform.localScale = new Vector3(2f,4f,1f);
            LeanTween.scale(btn_nav_cards,new Vector3(1f,1f,1f),0.2f).setEaseOutQuart();

            scenetarget = "cards";
            Invoke("loadNewScene",0.65f);
        }
    }

    /// <summary>
    /// Grows the fade cover from almost zero width to 1.5 in 0.4 seconds, so the screen is covered
    /// before loadNewScene runs at 0.65 seconds.
    /// </summary>
    private void doFadeOut() {
        screenfade.transform.localScale = new Vector3(0.0001f, 3f, 1f);

        screenfade.gameObject.SetActive(true);
        LeanTween.scaleX(screenfade,1.5f,0.4f).setEaseInQuad(); 
        sfx[9].Play(); // RECHARGE
    }

    /// <summary>
    /// Same pattern as clickedCards, with the tootvessel scene as the destination.
    /// </summary>
    public void clickedBaboon() {
        if (!clickedleave) {
            logMessage("CLICKED CONTINUE");
            doFadeOut();
            clickedleave = true;

            btn_nav_baboon.transform.localScale = new Vector3(2f,4f,1f);
            LeanTween.scale(btn_nav_baboon,new Vector3(1f,1f,1f),0.2f).setEaseOutQuart();

            scenetarget = "tootvessel";
            Invoke("loadNewScene",0.65f);
        }
    }

    /// <summary>
    /// Ignored while the retry button is still bouncing in from scale 2 in showContinue, until it
    /// has shrunk to 1.1 or less.
    /// </summary>
    public void clickRetry() {
        if (btn_retry_obj.transform.localScale.x > 1.1f) {
            return;
        }

        if (!clickedleave) {
            logMessage("CLICKED RETRY");
            doFadeOut();
            clickedleave = true;
            scenetarget = "gameplay";
            Invoke("loadNewScene",0.65f);
        }
    }

    /// <summary>
    /// Cancels every LeanTween, including the endless loops from startAnims, before switching
    /// scenes.
    /// </summary>
    private void loadNewScene() {
        LeanTween.cancelAll();
        SceneManager.LoadScene(scenetarget);
    }

    /// <summary>
    /// flashContButton repeats every 1.5 seconds, starting after 1 second. The other tweens loop
    /// without end until loadNewScene cancels them.
    /// </summary>
    private void startAnims() {
        InvokeRepeating("flashContButton",1f,1.5f);
        LeanTween.moveLocal(bigscoreshd,new Vector3(68f,-138f,0f),0.5f).setEaseLinear().setLoopClamp();
        LeanTween.moveLocalX(bigscoreobj,-1235f,15f).setEaseLinear().setLoopPingPong();
        LeanTween.moveLocal(yellowwave,new Vector3(-133f,-28f,0f),0.5f).setEaseLinear().setLoopClamp();
        LeanTween.moveLocal(orangewave,new Vector3(-73f,-28f,0f),0.35f).setEaseLinear().setLoopClamp();
    }

    /// <summary>
    /// Fades the flash overlay to 0.65 in 0.2 seconds and back in 0.4 seconds, which fits inside
    /// the 1.5 second repeat.
    /// </summary>
    private void flashContButton() {
        LeanTween.alphaCanvas(btn_cont_flash,0.65f,0.2f).setEaseInQuad().setOnComplete(
            ()=>{
                LeanTween.alphaCanvas(btn_cont_flash,0f,0.4f).setEaseOutQuad();
            });
        }

        /// <summary>
        /// Worked numbers: trackfullwidth = 447.5 and the half dot size is 10, so dot k sits at x =
        /// 169 + 89.5k (dot 5 at 616.5) and y = -89. Both bars sit at x 179, y -96. The fill starts
        /// at width 0.
        /// </summary>
        private void setTrackPositions() {
            trackfullwidth = trackdotspacing*5;
            float halftrackdotsize = trackdotsize*0.5f;
            
        track_barempty.anchoredPosition3D = new Vector3(trackxpos ,-trackypos+(trackbarheight*0.5f),0f);
        track_barfill.anchoredPosition3D = new Vector3(trackxpos ,-trackypos+(trackbarheight*0.5f),0f);
        track_barempty.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,trackfullwidth);
        track_barfill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,0f);

        track_dot0.anchoredPosition3D = new Vector3(trackxpos-halftrackdotsize ,-trackypos+halftrackdotsize,0f);
        track_dot1.anchoredPosition3D = new Vector3(trackxpos-halftrackdotsize+(trackdotspacing*1),-trackypos+halftrackdotsize,0f);
        track_dot2.anchoredPosition3D = new Vector3(trackxpos-halftrackdotsize+(trackdotspacing*2),-trackypos+halftrackdotsize,0f);
        track_dot3.anchoredPosition3D = new Vector3(trackxpos-halftrackdotsize+(trackdotspacing*3),-trackypos+halftrackdotsize,0f);
        track_dot4.anchoredPosition3D = new Vector3(trackxpos-halftrackdotsize+(trackdotspacing*4),-trackypos+halftrackdotsize,0f);
        track_dot5.anchoredPosition3D = new Vector3(trackxpos-halftrackdotsize+(trackdotspacing*5),-trackypos+halftrackdotsize,0f);

        if (numplayers == 1) {
            // The arrow starts one unit left of the bar start; the count-up moves it right by
            // trackfullwidth × value.
            track_arrow.anchoredPosition3D = new Vector3(trackxpos-arrowxshift ,-trackypos+trackarrowyoffset,0f);
        }else if (numplayers > 1) {
            // Multiplayer hides the shared arrow and parks all four player arrows at the start,
            // hidden. startCountUp shows only the first numplayers of them.
            track_arrow.gameObject.SetActive(false);
            for (int i = 0; i < 4; i++) { // LOOP THROUGH PLAYERS
                track_arrows_rects[i].anchoredPosition3D = new Vector3(trackxpos-arrowxshift ,-trackypos+trackarrowyoffset,0f);
                track_arrows_objs[i].SetActive(false);
            }
        }
        
        }

        /// <summary>
        /// Reveals the toots earned, one second after the count-up ends. It shakes the panel, pops
        /// the earned-toots text and, after 1.25 seconds, the wallet total.
        /// </summary>
        private void doCoins() {
        sfx[6].Play(); // THOK
        sfx[8].Play(); // TOOTCLICK

        LeanTween.rotateZ(fullpanel,3f,0.04f).setDelay(0.2f);
        LeanTween.rotateZ(fullpanel,0f,0.04f).setDelay(0.25f);

        // Calls getTootsNum again with the same inputs updateSave used, so the shown amount
        // matches what was added.
        tootstext.text = toot_string_beginning+getTootsNum().ToString("n0")+toot_string_end;
        tootsobj.transform.localScale = new Vector3(2f,2f,2f);
        LeanTween.scale(tootsobj,new Vector3(1f,1f,1f),0.5f).setEaseOutBounce();
        LeanTween.alphaCanvas(tootscanvas,1f,0.25f);

        // The wallet total already includes this run, because updateSave ran a second earlier.
        totaltootstext.text = GlobalVariables.localsave.currency_toots.ToString("n0");
        LeanTween.scale(totaltootstext.gameObject,new Vector3(1f,1f,1f),0.35f).setEaseOutBounce().setDelay(1.25f);

        // The multiplier flag grows in after 0.5 seconds and shrinks away at 2.5 seconds, then the
        // completion callback deactivates it.
        if (GlobalVariables.practicemode < 1f || GlobalVariables.turbomode) {
            toot_mult_flag_obj.transform.localScale = new Vector3(1f,0.00001f,1f);
            toot_mult_flag_obj.SetActive(true);
            LeanTween.scaleY(toot_mult_flag_obj,1f,0.35f).setEaseOutBounce().setDelay(0.5f);
            LeanTween.scale(toot_mult_flag_obj,new Vector3(0.00001f,0.00001f,1f),0.25f).setEaseInQuint()
            .setDelay(2.5f)
            .setOnComplete(()=>{
                toot_mult_flag_obj.SetActive(false);
            });
        }


        Invoke("showContinue",0.75f);
    }
    /// <summary>
    /// Worked example: percentage 0.82, difficulty 6, length 120. Base 0.82 × 325 = 266.5. diffmult
    /// = 1 + 6 × 0.04 = 1.24 and lengthmult = 1 + 30 × 0.007 = 1.21, so 266.5 × 1.24 × 1.21 =
    /// 399.86, floored to 399 toots at full speed with no bonuses.
    /// </summary>
    private int getTootsNum() {
        float toots_val = scorepercentage * 325f;

        // The rounded difficulty adds a bonus only above 4, so at 5 the multiplier jumps from 1 to
        // 1.2.
        int diffval = Mathf.RoundToInt(((float)GlobalVariables.chosen_track_data.difficulty));
        int txtlength = GlobalVariables.chosen_track_data.length;
        float diffmult = 1f;
        float lengthmult = 1f;

        if (diffval > 4) {
            diffmult += (diffval * 0.04f);
        }
        
        if (txtlength > 90) {
            lengthmult += (((float)txtlength-90f)*0.007f);
        }
        logMessage("Would have returned "+toots_val+" toots. Length mult = "+lengthmult +" and diff mult = "+diffmult);
        toots_val = toots_val * diffmult;
        toots_val = toots_val * lengthmult;

        // The practice multiplier (0.5 to 0.9) scales the reward. The ×3 perfect bonus needs
        // practicemode above 0.99, so practice runs never get it. Turbo adds a further ×1.5.
        toots_val = toots_val * GlobalVariables.practicemode;
        if (GlobalVariables.gameplay_perfect && GlobalVariables.practicemode > 0.99f) {
            toots_val *= 3f;
        }

        if (GlobalVariables.turbomode) {
            toots_val *= 1.5f;
        }
        logMessage("Getting "+Mathf.FloorToInt(toots_val)+" toots.");

        return Mathf.FloorToInt(toots_val);
    }

    /// <summary>
    /// Brings in the buttons one after another. Continue appears at once, retry at 0.4 seconds and
    /// graph at 0.6 seconds, then the navigation buttons at 0.8 and 1.0 seconds and the leaderboard
    /// at 1.2 seconds, scaled to 1.1. Key presses are allowed at 1.25 seconds.
    /// </summary>
    private void showContinue() {
        btn_cont_canvas.alpha = 0f;
        btn_retry_canvas.alpha = 0f;
        btn_graph_canvasgroup.alpha = 0f;

        btn_cont_obj.SetActive(true);
        btn_retry_obj.SetActive(true);
        btn_graph_obj.SetActive(true);

        sfx[7].Play(); // BING

        LeanTween.rotateZ(fullpanel,3f,0.04f).setDelay(0.2f);
        LeanTween.rotateZ(fullpanel,0f,0.04f).setDelay(0.25f);

        btn_cont_obj.transform.localScale = new Vector3(2f,2f,2f);
        LeanTween.scale(btn_cont_obj,new Vector3(1f,1f,1f),0.5f).setEaseOutBounce();
        LeanTween.alphaCanvas(btn_cont_canvas,1f,0.25f);

        LeanTween.alphaCanvas(btn_retry_canvas,1f,0.25f).setDelay(0.4f);
        btn_retry_obj.transform.localScale = new Vector3(2f,2f,2f);
        LeanTween.scale(btn_retry_obj,new Vector3(1f,1f,1f),0.5f).setEaseOutBounce().setDelay(0.4f);

        LeanTween.alphaCanvas(btn_graph_canvasgroup,1f,0.25f).setDelay(0.6f);
        btn_graph_obj.transform.localScale = new Vector3(2f,2f,2f);
        LeanTween.scale(btn_graph_obj,new Vector3(1f,1f,1f),0.5f).setDelay(0.6f).setEaseOutBounce();

        btn_nav_cards.transform.localScale = new Vector3(0.0001f,0.0001f,1f);
        btn_nav_baboon.transform.localScale = new Vector3(0.0001f,0.0001f,1f);
        btn_leaderboard.transform.localScale = new Vector3(0.0001f,0.0001f,1f);
        // Navigation buttons appear outside classroom mode, from the second track played onward;
        // otherwise they stay inactive at almost zero scale.
        if (!GlobalVariables.classroom_mode && GlobalVariables.localsave.tracks_played > 1) {
            btn_nav_cards.SetActive(true);
            btn_nav_baboon.SetActive(true);
            LeanTween.scale(btn_nav_cards,new Vector3(1f,1f,1f),0.25f).setEaseOutBounce().setDelay(0.8f);
            LeanTween.scale(btn_nav_baboon,new Vector3(1f,1f,1f),0.25f).setEaseOutBounce().setDelay(1f);
        }

        // The leaderboard button also needs an official track, not a custom one.
        if (!GlobalVariables.playing_custom_track && !GlobalVariables.classroom_mode && GlobalVariables.localsave.tracks_played > 1) {
            btn_leaderboard.SetActive(true);
            LeanTween.scale(btn_leaderboard,new Vector3(1.1f,1.1f,1f),0.25f).setEaseOutBounce().setDelay(1.2f);
        }

        Invoke("allowKeyPresses", 1.25f);
    }

    private void allowKeyPresses() {
        allow_navigatewithkeys = true;
    }

    /// <summary>
    /// Scheduled for the end of the count-up. It tilts the panel 2.5 degrees, plays the particle
    /// burst and flashes the overlay, unless reduce flashing is on.
    /// </summary>
    private void screenFlash() {
        if (!GlobalVariables.localsettings.acc_reduceflashing) {

            fullpanel.transform.localEulerAngles = new Vector3(0f,0f,2.5f);
            LeanTween.rotateZ(fullpanel,0f,0.25f);

            screenflashp.Play();
            screenflashc.alpha = 1f;
            LeanTween.alphaCanvas(screenflashc,0f,0.25f).setEaseInQuart();
        }        
    }

    /// <summary>
    /// Runs at the same moment as screenFlash. It replaces that flash with a longer 1 second fade,
    /// shows the high-score and practice labels, starts confetti and plays the end sounds.
    /// </summary>
    private void doneWithCountUp() {
        if (!GlobalVariables.localsettings.acc_reduceflashing) {
            // Stops the 0.25 second fade that screenFlash just started, so this slower fade
            // controls the overlay alpha.
            LeanTween.cancel(screenflashc.gameObject);
            screenflashc.alpha = 1f;
            LeanTween.alphaCanvas(screenflashc,0f,1f).setEaseInQuint();
        }

        if (GlobalVariables.gameplay_perfect) {
            perfect_controller.doAnimationDelayed(0.5f);
        }

        // A new best moves the single-player score to make room for the label. In multiplayer the
        // label itself is moved, and it pulses without end.
        if (GlobalVariables.gameplay_scoretotal > prevhigh) {
            if (numplayers == 1) {
                txt_score.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(191f,-20f,0f);
            } else {
                txt_highscore.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(374f,-25f);
            }
            txt_highscore.SetActive(true);
            LeanTween.scale(txt_highscore,new Vector3(1.03f,1.03f,1f),0.75f).setEaseInOutQuart().setLoopPingPong();
            
        }

        // In practice runs the label is always shown. Its text says practice mode, plus high score
        // when the total beats the old best, even though updateSave does not record practice
        // scores.
        if (GlobalVariables.practicemode != 1f) {
            txt_score.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(191f,-20f,0f);
            txt_highscore.SetActive(true);

            if (GlobalVariables.gameplay_scoretotal > prevhigh) {
                txt_highscore.transform.GetComponent<Text>().text = string_localizer.getLocalizedText("scorescreen_practicemode") + " / " + string_localizer.getLocalizedText("scorescreen_highscore");
            } else {
                txt_highscore.transform.GetComponent<Text>().text = string_localizer.getLocalizedText("scorescreen_practicemode");
            }
        }

        // Confetti plays when the count-up has lit the A dot or beyond, that is a value of 0.8 or
        // more; in multiplayer that is the leading player's value.
        if (scoreindex > 3) {
            confettic.startConfetti();
        }

        // The reward sound plays from C grade (0.4) upward, with the star sound added for perfect
        // runs; lower grades get the weak sound.
        if (scorepercentage >= 0.4f) {
            sfx[5].Play(); // POWERUP
            if (GlobalVariables.gameplay_perfect) {
                sfx[13].PlayDelayed(0.5f); // STAR
            }
        } else {
            sfx[11].Play(); // THOKWEAK
        }
        sfx[10].Play(); // CLICK
        sfx[6].Play(); // THOK
        }

        private void logMessage(string msg) {
        }

        /// <summary>
        /// All count-ups last `duration` (3 seconds). The flash, end step and coins are timed from
        /// the same value, so they line up with the moment the counters stop.
        /// </summary>
        private void startCountUp() {
        float duration = 3f;
        Invoke("screenFlash",duration);
        Invoke("doneWithCountUp",duration);
        Invoke("doCoins",duration+1f);

        for (int i = 0; i < numplayers; i++) {
            puppetcontrollers[i].doLookAnimation(duration);
        }

        if (numplayers == 1) {
            // Counts from 0 to the total; each frame shows the floored value, so the final frame
            // shows the exact total.
            LeanTween.value(0f,(float)totalscore,duration).setEaseLinear().setOnUpdate((float val) => {
                txt_score.text = Mathf.FloorToInt(val).ToString("n0");
            });
        }else if (numplayers > 1) {
        for (int i = 0; i < numplayers; i++) {
            doMultiplayerScoreCountUp(i);
        }
        }

        // Entries 0 to 4 of gameplay_notescores feed the five judgement counters, from the worst
        // judgement to the best.
        LeanTween.value(0f,(float)GlobalVariables.gameplay_notescores[0],duration).setEaseLinear().setOnUpdate((float val) => {
            txt_nasties.text = Mathf.FloorToInt(val).ToString("n0");
        });
        LeanTween.value(0f,(float)GlobalVariables.gameplay_notescores[1],duration).setEaseLinear().setOnUpdate((float val) => {
            txt_mehs.text = Mathf.FloorToInt(val).ToString("n0");
        });
        LeanTween.value(0f,(float)GlobalVariables.gameplay_notescores[2],duration).setEaseLinear().setOnUpdate((float val) => {
            txt_okays.text = Mathf.FloorToInt(val).ToString("n0");
        });
        LeanTween.value(0f,(float)GlobalVariables.gameplay_notescores[3],duration).setEaseLinear().setOnUpdate((float val) => {
            txt_nices.text = Mathf.FloorToInt(val).ToString("n0");
        });
        LeanTween.value(0f,(float)GlobalVariables.gameplay_notescores[4],duration).setEaseLinear().setOnUpdate((float val) => {
            txt_perfectos.text = Mathf.FloorToInt(val).ToString("n0");
        });

        // POINTS ON TRACK
        RectTransform leading_track_arrow = track_arrow;
        // The bar follows the leading player in multiplayer. Only a strictly greater percentage
        // takes the lead, so a tie keeps the lower player index, and index 0 leads if no one is
        // above 0.
        float final_track_arrow_scoreperc = scorepercentage;

        // Multiplayer
        if (numplayers > 1) {
            int leading_player_index = 0;
            float leading_player_scoreperc = 0f;
            for (int i = 0; i < numplayers; i++) {
                if (GlobalVariables.gameplay_scoreperc_multiplayer[i] > leading_player_scoreperc) {
                    leading_player_index = i;
                    leading_player_scoreperc = GlobalVariables.gameplay_scoreperc_multiplayer[i];
                }
            }
            leading_track_arrow = track_arrows_rects[leading_player_index];
            final_track_arrow_scoreperc = GlobalVariables.gameplay_scoreperc_multiplayer[leading_player_index];

            for (int i = 0; i < numplayers; i++) {
                track_arrows_objs[i].SetActive(true);
            }
        }
        // Each update advances at most one grade, through the else-if chain, so each dot lights in
        // order from F (any value above 0) to S (1.0).
        LeanTween.value(0f,final_track_arrow_scoreperc,duration).setEaseLinear().setOnUpdate((float val) => {

            if (val > 0d && scoreindex == -1) {
                sfx[10].Play(); // CLICK
                logMessage("F");
                scoreindex += 1;
                popScoreAnim(scoreindex);
            }else if (val >= 0.2d && scoreindex == 0) {
                sfx[0].Play(); // THOCK
                logMessage("D");
                scoreindex += 1;
                popScoreAnim(scoreindex);
            }else if (val >= 0.4d && scoreindex == 1) {
                sfx[1].Play(); // THOTINK
                logMessage("C");
                scoreindex += 1;
                popScoreAnim(scoreindex);
            }else if (val >= 0.6d && scoreindex == 2) {
                sfx[2].Play(); // TINK
                logMessage("B");
                scoreindex += 1;
                popScoreAnim(scoreindex);
            }else if (val >= 0.8d && scoreindex == 3) {
                sfx[3].Play(); // TINKLONG
                logMessage("A");
                scoreindex += 1;
                popScoreAnim(scoreindex);
            }else if (val >= 1d && scoreindex == 4) {
                sfx[4].Play(); // TINKLONGER
                logMessage("S");
                scoreindex += 1;
                popScoreAnim(scoreindex);
            }else if (val >= 1.35d && scoreindex == 5) {
                scoreindex += 1;
                sfx[12].Play(); // ERROR
                if (!GlobalVariables.localsettings.acc_reduceflashing) {
                    fullpanel.transform.localEulerAngles = new Vector3(0f,0f,-5.5f);
                    LeanTween.rotateZ(fullpanel,0f,.1f);
                }
                arrowobj.transform.localScale = new Vector3(1.5f,1.5f,1f);
                LeanTween.scale(arrowobj,new Vector3(1f,1f,1f),0.2f).setEaseOutQuart();

                wallbreak.transform.localScale = new Vector3(0.21f,0.001f,1f);
                wallbreak.SetActive(true);
                LeanTween.scaleY(wallbreak,0.22f,0.17f).setEaseOutBounce();
                }

                // Example: a value of 0.5 makes the fill 223.75 wide and puts the leading arrow at
                // x = 178 + 223.75 = 401.75.
                track_barfill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,trackfullwidth*val);
                leading_track_arrow.anchoredPosition3D = new Vector3(trackxpos-arrowxshift+(trackfullwidth*val),-trackypos+trackarrowyoffset,0f);
            });

        // The other players' arrows are moved by their own tweens of the same length and light no
        // dots; only the leader drives the grade dots and sounds.
        if (numplayers > 1) {
            for(int i = 0; i < numplayers; i++) {
                if (leading_track_arrow != track_arrows_rects[i]) {
                    runFurtherTrackAnimations(track_arrows_rects[i],GlobalVariables.gameplay_scoreperc_multiplayer[i]);
            }
            }
    }
        }

        /// <summary>
        /// Moves one player's arrow across the track over 3 seconds, the same length as the
        /// count-up, using the same x formula as the leading arrow.
        /// </summary>
        private void runFurtherTrackAnimations(RectTransform thisplayerdot, float thisplayerscoreperc) {
            LeanTween.value(0f,thisplayerscoreperc,3f).setEaseLinear().setOnUpdate((float val) => {
            thisplayerdot.anchoredPosition3D = new Vector3(trackxpos-arrowxshift+(trackfullwidth*val),-trackypos+trackarrowyoffset,0f);
        });
        }

        /// <summary>
        /// Counts one player's total up over 3 seconds into that player's label.
        /// </summary>
        private void doMultiplayerScoreCountUp(int player_index) {
            LeanTween.value(0f,(float)GlobalVariables.gameplay_scoretotals_multiplayer[player_index],3f).setEaseLinear().setOnUpdate((float val) => {
            txt_scores_mp[player_index].text = Mathf.FloorToInt(val).ToString("n0");
        });
        }

        /// <summary>
        /// The parameter hides the field of the same name. It sets the giant letter for the dot
        /// just reached, with per-letter offsets so each glyph is centred, shakes the panel, and
        /// lights the dot at that index.
        /// </summary>
        private void popScoreAnim(int scoreindex) {
            if (!GlobalVariables.localsettings.acc_reduceflashing) {
                fullpanel.transform.localEulerAngles = new Vector3(0f,0f,1.5f);
                LeanTween.rotateZ(fullpanel,0f,0.1f);
            }

            // Only single player pulses the shared arrow object here.
            if (numplayers == 1) {
                arrowobj.transform.localScale = new Vector3(1.5f,1.5f,1f);
                LeanTween.scale(arrowobj,new Vector3(1f,1f,1f),0.2f).setEaseOutQuart();
            }
            giantscorediamond.transform.localScale = new Vector3(1.5f,1.5f,1f);
            LeanTween.scale(giantscorediamond,new Vector3(1f,1f,1f),0.1f).setEaseInOutQuart();

            if (scoreindex == 0) {
                giantscoretextr.anchoredPosition3D = new Vector3(-170f,136f,0f);
                giantscoretext.text = "F";
                giantscoretextshad.text = "F";

            }else if (scoreindex == 1) {
                giantscoretextr.anchoredPosition3D = new Vector3(-170f,136f,0f);
                giantscoretext.text = "D";
                giantscoretextshad.text = "D";

            }else if (scoreindex == 2) {
                giantscoretextr.anchoredPosition3D = new Vector3(-174f,136f,0f);
                giantscoretext.text = "C";
                giantscoretextshad.text = "C";

            }else if (scoreindex == 3) {
                giantscoretextr.anchoredPosition3D = new Vector3(-170f,138f,0f);
                giantscoretext.text = "B";
                giantscoretextshad.text = "B";

            }else if (scoreindex == 4) {
                giantscoretextr.anchoredPosition3D = new Vector3(-170f,141f,0f);
                giantscoretext.text = "A";
                giantscoretextshad.text = "A";

            }else if (scoreindex == 5 || scoreindex == 6) {
                giantscoretextr.anchoredPosition3D = new Vector3(-170f,137f,0f);
                giantscoretext.text = "S";
                giantscoretextshad.text = "S";

            }

            // A short half-strength flash for each grade step, skipped when reduce flashing is on.
            if (!GlobalVariables.localsettings.acc_reduceflashing) {
                screenflashc.alpha = 0.5f;
                LeanTween.alphaCanvas(screenflashc,0f,0.15f).setEaseOutQuart();
            }

            // The index must be 0 to 5 for these six-entry arrays. It turns the dot yellow and its
            // label white, and plays its particles.
            track_dotimages[scoreindex].color = new Color32(255,255,0,255);
            track_dottxts[scoreindex].color = new Color32(255,255,255,255);
            track_ps[scoreindex].Play();
        }
    }
