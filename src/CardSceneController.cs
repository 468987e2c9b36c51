/*
 * Runs a card-collection screen of 50 cards. It loads per-card counts and two currencies from the
 * shared save and lays the cards out as a 10-by-5 grid. From there the player can zoom a card,
 * turn duplicates into turds, build copies with turds, buy sacks of four random cards with toots,
 * make a card gold, or raise the demon panel, which asks for specific cards. The integer
 * screenstate gates every input handler and Update, and each flow passes through the lock values
 * 99 or 999 before it returns to 1 or 2. Most steps are chained with LeanTween callbacks and
 * Invoke by method name, so renaming an invoked method breaks the chain without a compile error.
 * Every change to cardstatus is followed by setGridSprites and a save.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Video;

using Rewired;

public class CardSceneController : MonoBehaviour
{
    /// <summary>
    /// When set in the Inspector, Awake loads save slot index 1 and the settings before Start reads
    /// GlobalVariables.localsave.
    /// </summary>
    public bool dev_mode = false;
    /// <summary>
    /// Set on the first accepted back request, so further clicks or Escape presses during the 0.8 s
    /// fade cannot queue a second scene load.
    /// </summary>
    private bool clicked_back=false;
    [SerializeField] private EventSystem event_system;
    [SerializeField] private CanvasScaler scaler_primary_bg;
    public MuteBtn mutescript;
    public ChestOpening unlockwindowscript;
    public GameObject fadeoutpanel;
    public SaveIconAnimator saveanim;
    public GameObject sfxobj;
    /// <summary>
    /// The three music sources come from sfxobj child 1. bgmus1 and bgmus2 start together, and
    /// bgmus2 stays at volume 0 until fadeMus raises it to 0.3. bgmus3 plays only while the demon
    /// panel is open.
    /// </summary>
    private AudioSource bgmus1;
    private AudioSource bgmus2;
    private AudioSource bgmus3;

    /// <summary>
    /// Start replaces these preset sizes with whatever GetComponents returns. For bagsfx, indices
    /// 0–4 are the five sack clicks, 5 a card flip, 6 cards leaving, 7 the sack drop and 8 the sack
    /// opening.
    /// </summary>
    private AudioSource[] bagsfx = new AudioSource[9];
    private AudioSource[] candlesfx = new AudioSource[2];
    public AudioSource[] sfx_buttons = new AudioSource[7];
    private AudioSource[] sfx_shakecard = new AudioSource[2];
    private AudioSource sfx_summoning;

    /// <summary>
    /// Price of one sack of four cards in toots. Integer division by it gives the number of
    /// affordable sacks, e.g. 1500 / 499 = 3.
    /// </summary>
    private int pack_cost = 499;
    /// <summary>
    /// Price in turds of building one copy of the zoomed card. 800 / 399 = 2, which is enough to
    /// open the multi-build picker instead of the single confirm.
    /// </summary>
    private int card_cost = 399;

    /// <summary>
    /// Working copies of the saved currencies, loaded in tryToLoadCollection and written back by
    /// tryToSaveCollection. The tweens in showSackCanvas and buildCard lower them frame by frame.
    /// </summary>
    public int currency_toots=0;
    public int currency_turds=0;

    public GameObject cardflash;
    public SpriteRenderer cardflashsprite;

    public ParticleSystem turdparts1;
    public ParticleSystem turdparts2;
    public ParticleSystem turdparts3;
    public ParticleSystem turdbuildparts1;
    public ParticleSystem turdbuildparts2;
    public SpriteRenderer turdbrownglow;

    /// <summary>
    /// turdCard captures this before the count changes, because it clears the gold flag when the
    /// last copy goes and addTurds still needs the old value to choose the gold payout.
    /// </summary>
    private bool turded_card_was_gold;
    /// <summary>
    /// Number of copies removed by the pending turd action: 1 for a single turd, or the count minus
    /// one when all duplicates go.
    /// </summary>
    private int numcards_turded = 1;

    /// <summary>
    /// In the object array, index 0 is the popup container, 1 the spinning amount, and 2 a marker
    /// shown only when a gold payout rolled the bonus. Both texts receive the same "+amount"
    /// string.
    /// </summary>
    [SerializeField] private Text[] turd_amount_txt;
    [SerializeField] private GameObject[] turd_amount_obj;

    /// <summary>
    /// Per-card state indexed by card number minus one. Above 0 is the number of copies owned, 0
    /// means never owned and -1 means owned before but none now. tryToLoadCollection assigns the
    /// save's own array object here, not a copy.
    /// </summary>
    private int[] cardstatus = new int[50];
    /// <summary>
    /// Indices of the three cards the demon currently asks for. switchDemonAsk replaces them with
    /// three different indices and mirrors them into the save.
    /// </summary>
    public int[] demonask = new int[3];

    /// <summary>
    /// Input mode read by the handlers and Update. 1 is browsing the grid, 2 a zoomed card, 4
    /// opened cards can be flipped and 5 the sack can be clicked. 99 means an animation or scene
    /// exit is running, and 999 is a transition inside the sack flow; clicks outside the expected
    /// state are ignored.
    /// </summary>
    public int screenstate = 1;
    public GameObject scenetitle;

    public CanvasGroup currencycanvasgroup;
    public RectTransform currency_panel_rect;
    public Text tootcounter;
    public Text turdcounter;
    public Text num_sacks_afford;

    public GameObject secretbutton;
    /// <summary>
    /// Counts clicks on the zoomed card for the hidden shortcut. clickCard resets it to 0, and it
    /// is pushed to 11 after the tenth click so the shortcut cannot fire twice.
    /// </summary>
    private int secretknocks=0;
    /// <summary>
    /// True while the confirmation or multi-purchase popup is up. Hover and card clicks check it so
    /// the grid underneath ignores input.
    /// </summary>
    private bool confirmcanvasopen=false;
    public Text confirmwarningtext;
    public GameObject confirmcanvasobj;
    public CanvasGroup confirmcanvasgrp;
    public GameObject confirmpanel;
    public RectTransform confirmok;
    public RectTransform confirmcancel;

    private AudioSource[] secretsfx = new AudioSource[5];

    /// <summary>
    /// Keyword stored by showConfirmationCanvas that decides what OK does: "turdfinal",
    /// "multiturd", "buildcard", "buypack", "engoldenate", or empty for a popup that only informs.
    /// </summary>
    private string confirmationaction="";
    public Text[] confirmationbuttons = new Text[2];

    /// <summary>
    /// Limit on the horizontal mouse offset from screen centre that tilts the zoomed card. 0.5 is
    /// half a screen width, which gives at most 45 degrees of Y rotation.
    /// </summary>
    private float maxmousepos=0.5f;

    /// <summary>
    /// Index of the card shown large. clickCard sets it, and every turd, build, gold and secret
    /// action reads it afterwards.
    /// </summary>
    public int zoomedcard=1;

    //Multi-purchase stuff
    [SerializeField] private CanvasGroup multipurchase_btn_plus;
    [SerializeField] private CanvasGroup multipurchase_btn_minus;


    [SerializeField] private GenericButtonSelector[] multipurchase_btnselectors;
    public Text multipurchase_hero_text;
    private string[] multipurchase_exclamations = {"yow!","wow!","amazing!","congrats!","WHOA!","ahh!","holy crap!","incredible!","Huh!"};
    /// <summary>
    /// Upper bound of the number picker. showMultiPurchaseCanvas caps it at 20 even when more can
    /// be afforded.
    /// </summary>
    private int multipurchase_maxpacks = 2;
    private int multipurchase_chosenpacks = 1;
    public GameObject purchasemultiplecanvasobj;
    public CanvasGroup purchasemultiplecanvasgrp;
    public GameObject purchasemultiplepanel;
    /// <summary>
    /// Sacks finished in the current purchase. moveAwayOpenedCards compares it with
    /// multipurchase_chosenpacks to decide whether another sack follows.
    /// </summary>
    private int multipurchase_opened_sacks = 0;
    public Text multipurchase_text;
    private Text multipurchase_textshadow;
    /// <summary>
    /// Set by the fast OK button. Cards then flip on timers instead of clicks, the fan-out uses
    /// shorter fixed timings, and the flip background stays up between sacks.
    /// </summary>
    private bool fast_multipurchase = false;

    public GameObject btn_fast_multipurchase;
    /// <summary>
    /// tryToLoadCollection sets this once twelve or more cards have a nonzero status.
    /// showMultiPurchaseCanvas offers the fast buy button only then, and never for builds.
    /// </summary>
    public bool should_show_fastbuy_button=false;

    [SerializeField] private Text txt_build_cost;
    [SerializeField] private Text txt_turd_cost;
    [SerializeField] private Text txt_sack_cost;

    /// <summary>
    /// True when the multi-purchase panel is choosing a number of builds rather than sacks. OK and
    /// Cancel branch on it.
    /// </summary>
    private bool multi_turd_building = false;

    public ParticleSystem demonappearpuff;
    public GameObject demonbutton;

    //Stuff for demon summon
    public GameObject demoncanvas;
    public CanvasGroup demoncanvasgroup;
    public RectTransform demongui_container;
    public GameObject demonbody;
    public GameObject demonsummonbody;
    public PentagramEffect demonsummonscript;
    public DemonDialogue ddiag;
    public GameObject demonbg;
    public GameObject candlespark;

    public GameObject[] demoncardobjects = new GameObject[3];

    /// <summary>
    /// Charge built by clicking the candle. Each click adds 1 or 2 and Update drains 1 per second,
    /// so only quick clicking can pass num_demon_summon.
    /// </summary>
    public float demonsummon=0;
    /// <summary>
    /// Threshold from 5 to 9: 4 plus Random.Range(1,6), whose integer upper bound is exclusive. It
    /// is rerolled each time the demon appears.
    /// </summary>
    private int num_demon_summon = 0;

    public bool talkedalready=false;

    public GameObject gridparent;
    public GameObject smallgridcard;
    public Material[] card_materials = new Material[2];

    /// <summary>
    /// Parallel arrays filled by makeCardGrid, holding the grid card object, its renderer and its
    /// GridCardScript at each card index.
    /// </summary>
    private GameObject[] allgridcards = new GameObject[50];
    private SpriteRenderer[] allgridsprites= new SpriteRenderer[50];
    private GridCardScript[] allgridcardscripts = new GridCardScript[50];

    public Sprite[] allgridspriterefs = new Sprite[50];
    public Sprite[] alllargespriterefs = new Sprite[50];

    /// <summary>
    /// Ten cards per row gives five rows for 50 cards. Spacings are in world units, and
    /// makeCardGrid tightens them when testScreenRatio returns 1610.
    /// </summary>
    private int cardsperrow = 10;
    private float cardxspacing = 1.2f;
    private float cardyspacing = 1.68f;
    /// <summary>
    /// Seconds until the next idle shake of card 22 or 45 on the grid, counted down in Update.
    /// </summary>
    private float shakecount=0;
    /// <summary>
    /// Phase in radians of the wobble applied to card 36 in Update. It wraps back to 0 just under
    /// 2π.
    /// </summary>
    private float cardshake=0;

    public ParticleSystem cardparticles;
    public ParticleSystem cardparticles2;
    public ParticleSystem hotdog_rainbow_particles;
    public ParticleSystem goldcard_particles;

    public GameObject largecard;
    public GameObject largecardshine;
    public SpriteRenderer largecardimg;
    public StringLocalizer cardStringLocalizer;

    [SerializeField] private CardContentSetter large_card_script;
    [SerializeField] private Sprite[] large_card_art;
    [SerializeField] private Sprite[] large_card_flags;

    public GameObject cardbg1;
    public GameObject cardbg2;
    public GameObject blackbg;
    private TextMesh largecardnum;
    public GameObject largecard_gold_overlay;
    public GameObject card_gold_fgeffect;
    public GameObject btn_engoldenate;

    public GameObject largecardcanvasobj;
    public Canvas largecardcanvas;
    public Text popupbtncounter;

    /// <summary>
    /// Running index and grid position used by makeCardGrid. These fields are never reset, so the
    /// grid is built correctly only once per scene load.
    /// </summary>
    private int cardcounter=0;

    public Sprite blankgridsprite;
    public Sprite blanklargecardsprite;
    /// <summary>
    /// Flips counted by clickOpeningCard for the sack on screen. At 4 the Continue button appears
    /// and the count resets.
    /// </summary>
    private int numflippedcards=0;

    private int cardxcounter=0;
    private int cardycounter=0;

    public GameObject openingcardsparent;
    private float opencardsrotatetimer=0;

    public GameObject flippybg;
    public GameObject flippybgdots;
    public GameObject opencard1;
    public GameObject opencard2;
    public GameObject opencard3;
    public GameObject opencard4;

    private CardOpeningScript ocs1;
    private CardOpeningScript ocs2;
    private CardOpeningScript ocs3;
    private CardOpeningScript ocs4;

    public GameObject opencardscontinue;
    private CanvasGroup opencardscontinuecg;

    /// <summary>
    /// The four card indices drawn for the sack being opened. The matching
    /// flippy_card_content_scripts entry displays each one.
    /// </summary>
    public int[] boughtcards = new int[4];
    public CardContentSetter[] flippy_card_content_scripts = new CardContentSetter[4];
    public TextMesh[] opcnums = new TextMesh[4];
    private CardOpeningScript[] oscs_all = new CardOpeningScript[4];

    public GameObject bgdots;
    public GameObject bgwave;
    public GameObject bgredwave;

    public ParticleSystem sackp;
    public GameObject sackcanvas;
    public CanvasGroup sackcg;
    public GameObject thesack;
    public ParticleSystem coinp;
    public ParticleSystem cointp;
    /// <summary>
    /// Clicks on the dropped sack. It also indexes bagsfx for the click sound, so it stays between
    /// 0 and 4 while clicks are accepted.
    /// </summary>
    private int sackclickcount=0;
    public Text clicksacktext;
    /// <summary>
    /// Localized names of the two currencies. Start fills them in, and they are appended to the
    /// counters.
    /// </summary>
    private string[] currency_strings = {"",""};

    public GameObject[] educator_mode_hidden_tems;
    public ConfettiMaker confetti;
    [SerializeField] private StringLocalizer stringLocalizer;

    /// <summary>
    /// Awake runs before Start, so in dev mode the save is already in GlobalVariables.localsave
    /// when Start calls tryToLoadCollection.
    /// </summary>
    private void Awake()
    {
        if (dev_mode)
        {
            SaverLoader.global_saveindex = 1;
            SaverLoader.loadSavedGame();
            SaverLoader.tryToLoadSettings(false);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Order matters here: scene layout and sound references are set up first, then
        // tryToLoadCollection builds the grid from the save, and only then can the first-visit
        // popup open on the prepared confirmation canvas.
        GlobalVariables.testScreenRatio();
        confetti.setUpConfetti();

        txt_build_cost.text = "-" + card_cost.ToString() + " " + stringLocalizer.getLocalizedText("cardcollection_turds");
        txt_turd_cost.text = "+100-200 " + stringLocalizer.getLocalizedText("cardcollection_turds");

        currency_strings[0] = stringLocalizer.getLocalizedText("cardcollection_toots");
        currency_strings[1] = stringLocalizer.getLocalizedText("cardcollection_turds");
        
        // Random.Range with integer arguments excludes the upper bound, so the first idle shake
        // comes after 4 to 9 seconds.
        shakecount = Random.Range(4,10);

        // The fade panel starts tilted and stretched to 22 on Y, covering the screen. It shrinks
        // to nothing over 0.5 s and is then disabled; clickBack and goToSecretScene run it in
        // reverse.
        fadeoutpanel.SetActive(true);
        fadeoutpanel.transform.localEulerAngles = new Vector3(0,0,-45);
        fadeoutpanel.transform.localScale = new Vector3(1,22,1);
        LeanTween.scaleY(fadeoutpanel,0.0001f,0.5f).setEaseInQuart().setOnComplete(()=>{
            fadeoutpanel.SetActive(false);
        });

        // Endless linear loops that scroll background layers. LeanTween.cancelAll ends them before
        // any scene load.
        LeanTween.moveLocalY(bgdots,-352,0.5f).setEaseLinear().setLoopClamp();
        LeanTween.moveLocalY(bgwave,6,2f).setEaseLinear().setLoopClamp();
        LeanTween.moveLocalY(bgredwave,-43.75f,3).setEaseLinear().setLoopClamp();

        flippybgdots.SetActive(false);

        opencardscontinue.SetActive(false);
        LeanTween.scale(scenetitle,new Vector3(1.03f,1.03f,1f),1f).setEaseInBounce().setLoopPingPong();

        // Same formula as in clickSummonDemon, giving a first threshold from 5 to 9.
        num_demon_summon = 4+Mathf.FloorToInt(Random.Range(1,6));

        openingcardsparent.SetActive(true);

        // Classroom mode hides every object in educator_mode_hidden_tems. tryToLoadCollection and
        // setGridSprites also hide the demon button and the pentagrams in this mode.
        if (GlobalVariables.classroom_mode)
        {
            foreach (GameObject thetem in educator_mode_hidden_tems)
            {
                thetem.SetActive(false);
            }
        }

        turd_amount_obj[0].SetActive(false);

        // Sound groups are read from sfxobj children by position: 0 sack, 1 music, 2 buttons, 3
        // summoning, 4 candle, 5 secret, 6 card shake. Reordering those children changes which
        // sound plays.
        bagsfx = sfxobj.transform.GetChild(0).gameObject.transform.GetComponents<AudioSource>();
        sfx_buttons = sfxobj.transform.GetChild(2).gameObject.transform.GetComponents<AudioSource>();

        AudioSource[] musicsources = new AudioSource[3];
        // Child 1 needs at least three sources. The mute button is handed only the first two, so
        // the demon track is not in its list.
        musicsources = sfxobj.transform.GetChild(1).gameObject.transform.GetComponents<AudioSource>();
        bgmus1 = musicsources[0];
        bgmus2 = musicsources[1];
        bgmus3 = musicsources[2];
        mutescript.musicsources = new AudioSource[2]{bgmus1,bgmus2};
        musicsources = null;

        // Both grid tracks start together so they stay in step. bgmus2 is silenced and later
        // crossfaded in by fadeMus(1, true) when a card is zoomed.
        if (GlobalVariables.menu_music)
        {
            bgmus1.Play();
            bgmus2.Play();
        }
        bgmus2.volume=0;

        sfx_shakecard = sfxobj.transform.GetChild(6).gameObject.transform.GetComponents<AudioSource>();

        sfx_summoning = sfxobj.transform.GetChild(3).GetComponent<AudioSource>();
        candlesfx = sfxobj.transform.GetChild(4).GetComponents<AudioSource>();

        secretsfx = sfxobj.transform.GetChild(5).GetComponents<AudioSource>();
        
        ocs1 = opencard1.GetComponent<CardOpeningScript>();
        ocs2 = opencard2.GetComponent<CardOpeningScript>();
        ocs3 = opencard3.GetComponent<CardOpeningScript>();
        ocs4 = opencard4.GetComponent<CardOpeningScript>();

        oscs_all = new CardOpeningScript[4] {ocs1,ocs2,ocs3,ocs4};

        largecardnum = largecard.transform.GetChild(3).GetComponent<TextMesh>();

        multipurchase_textshadow = multipurchase_text.gameObject.transform.GetChild(0).GetComponent<Text>();
        opencardscontinuecg = opencardscontinue.transform.GetComponent<CanvasGroup>();

        sackcanvas.SetActive(false);
        // The flip background is parked far below the view and faded out. showFlippyCards brings
        // it back to the origin at z 6.
        flippybg.transform.localPosition = new Vector3(0,-999,6);
        LeanTween.alpha(flippybg,0,0.1f).setDelay(0.1f);
        // The four opening cards wait above the view, turned 180 degrees on Y. showFlippyCards
        // repositions them for each sack.
        opencard1.transform.localPosition = new Vector3(-8.5f,15,0);
        opencard2.transform.localPosition = new Vector3(-4.25f,15,0);
        opencard3.transform.localPosition = new Vector3(0,15,0);
        opencard4.transform.localPosition = new Vector3(4.25f,15,0);
        opencard1.transform.eulerAngles = new Vector3(-8,180,0);
        opencard2.transform.eulerAngles = new Vector3(-8,180,0);
        opencard3.transform.eulerAngles = new Vector3(-8,180,0);
        opencard4.transform.eulerAngles = new Vector3(-8,180,0);

        largecardshine.SetActive(false);
        largecardcanvasobj.SetActive(false);
        
        confirmcanvasobj.SetActive(false);
        purchasemultiplecanvasobj.SetActive(false);

        // The large card stays active but scaled almost to zero until clickCard grows it.
        largecard.transform.localScale = new Vector3(0.0001f,0.0001f,0.0001f);
        // The demon starts off-screen at x 15. openDemonCanvas slides it in, while hideDemonCanvas
        // and doSummonAnim slide it back out.
        demonbody.transform.localPosition=new Vector3(15,-4.35f,10f);
        // Layout adjustments when testScreenRatio returns 1610, with a separate set for
        // ultrawidescreen. makeCardGrid, showFlippyCards, openDemonCanvas and popDemonBody branch
        // on the same checks.
        if (GlobalVariables.testScreenRatio() == 1610)
        {
            scaler_primary_bg.matchWidthOrHeight = 0;
            scenetitle.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-303f,209);
            demonbody.transform.localScale=new Vector3(0.615f,0.615f,1f);
            bgredwave.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(25,225);
            currency_panel_rect.anchoredPosition3D = new Vector3(27,40,0);
            demoncardobjects[0].transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-200,-125,0);
            demoncardobjects[1].transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-60,-102,0);
            demoncardobjects[2].transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(80,-79,0);
        }
        else if (GlobalVariables.ultrawidescreen)
        {
            scenetitle.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-325f,188);
            cardbg1.transform.localScale = new Vector3(9,9,1);
            cardbg2.transform.localScale = new Vector3(9,9,1);
            demongui_container.anchoredPosition3D = new Vector3(-545f,225,0);
        }

        demoncanvasgroup.alpha=0;
        demoncanvas.SetActive(false);

        // Loading comes after the setup above because it builds the grid and toggles demonbutton.
        tryToLoadCollection();
        // On the first visit the flag is cleared and saved at once, so the welcome shows only one
        // time. The popup has one button and an empty action, so OK only plays a sound and closes
        // it.
        if (GlobalVariables.localsave.first_time_in_cards)
        {
            GlobalVariables.localsave.first_time_in_cards = false;
            SaverLoader.updateSavedGame();
            saveanim.animateSave();
            showConfirmationCanvas(stringLocalizer.getLocalizedText("cardcollection_welcome"),"",1);
        }

        GlobalVariables.doSteamTimelineEvent(GlobalVariables.timeline_event_types.card_scene, stringLocalizer.getLocalizedText("cardcollection_cardcollection"));
    }

    public void clickBack()
    {
        // Accepted only while browsing the grid, and only once. Escape in Update also routes here.
        if(screenstate==1 && !clicked_back)
        {
            clicked_back=true;
            LeanTween.moveLocalX(scenetitle,-810,0.25f).setEaseInQuart();
            bgmus1.Stop();
            bgmus2.Stop();
            bgmus3.Stop();
            sfx_buttons[1].Play();
            sfx_buttons[5].Play();
            fadeoutpanel.SetActive(true);
            fadeoutpanel.transform.localEulerAngles = new Vector3(0,0,45);
            fadeoutpanel.transform.localScale = new Vector3(1,0.0001f,1);
            // The panel grows from flat to a height of 22 over 0.35 s, covering the screen before
            // the load invoked 0.8 s later.
            LeanTween.scaleY(fadeoutpanel,22,0.35f).setEaseInQuart();
            Invoke("loadHomeScene",0.8f);
        }
    }

    /// <summary>
    /// Saves and stops all music, covers the screen, then loads one of the two hidden scenes 4.5 s
    /// later.
    /// </summary>
    private void goToSecretScene(string scenename)
    {
        saveanim.animateSave();
        SaverLoader.updateSavedGame();
        bgmus1.Stop();
        bgmus2.Stop();
        bgmus3.Stop();
        fadeoutpanel.SetActive(true);
        fadeoutpanel.transform.localEulerAngles = new Vector3(0,0,45);
        fadeoutpanel.transform.localScale = new Vector3(1,0.0001f,1);
        LeanTween.scaleY(fadeoutpanel,22,0.35f).setEaseInQuart();
        
        if(scenename=="tootvessel")
        {
            Invoke("loadTurdvessel",4.5f);
        }
        else if (scenename=="lock")
        {
            Invoke("loadLockScene",4.5f);
        }
    }

    /// <summary>
    /// tootscene is a static field, so the "bass" value set here is still there after the scene
    /// change.
    /// </summary>
    private void loadTurdvessel()
    {
        GlobalVariables.tootscene="bass";
        LeanTween.cancelAll();
        SceneManager.LoadScene("tootvessel");
    }

    private void loadLockScene()
    {
        LeanTween.cancelAll();
        SceneManager.LoadScene("lock");
    }

    /// <summary>
    /// cancelAll stops every running tween, including the endless background loops, before the
    /// scene is replaced.
    /// </summary>
    private void loadHomeScene()
    {
        LeanTween.cancelAll();
        SceneManager.LoadScene("home");
    }

    private void testChest()
    {
        unlockwindowscript.startUnlockAnim();
    }

    /// <summary>
    /// Copies the save's state into the controller, decides whether the candle button and fast buy
    /// are available, then builds and colours the grid and refreshes the counters.
    /// </summary>
    private void tryToLoadCollection()
    {
        // The save's arrays are assigned directly, so writes to cardstatus and demonask land in
        // those same array objects until something replaces them.
        cardstatus = GlobalVariables.localsave.cardcollectionstatus;
        currency_toots = GlobalVariables.localsave.currency_toots;
        currency_turds = GlobalVariables.localsave.currency_turds;
        demonask = GlobalVariables.localsave.demonask;

        // Any nonzero status counts, so previously owned cards (-1) count toward the twelve
        // needed.
        int num_owned=0;
        for(int a=0;a<50;a++)
        {
            if(cardstatus[a]!=0)
            {
                num_owned++;
            }
        }
        if(num_owned>=12)
        {
            logMessage("Player has " + num_owned + " cards (>=12). SHOWING candle button.");
            demonbutton.SetActive(true);
            should_show_fastbuy_button = true;
        }
        else
        {
            logMessage("Player has " + num_owned + " cards (<12). Hiding candle button.");
            demonbutton.SetActive(false);
            should_show_fastbuy_button = false;
        }

        if (GlobalVariables.classroom_mode)
        {
            demonbutton.SetActive(false);
        }

        // The grid must exist before setGridSprites colours it.
        makeCardGrid();
        setGridSprites();

        setTootsAndTurds();
    }

    private void genDemonAsk()
    {
        int[] demonshuffle = new int[50];
        for (int a=0; a<50; a++)
        {
            demonshuffle[a] = a;
        }
        demonshuffle = ShuffleArray(demonshuffle);
        for (int a=0;a<3;a++)
        {
            demonask[a] = demonshuffle[a];
            logMessage("demon ask " + (a+1) + ": " + demonask[a]);
        }
    }

    /// <summary>
    /// True only when each of the three asked cards has at least one copy. A status of 0 or -1
    /// fails.
    /// </summary>
    public bool checkDemonAsk()
    {
        bool isdoable=false;
        int v1 = cardstatus[demonask[0]];
        int v2 = cardstatus[demonask[1]];
        int v3 = cardstatus[demonask[2]];
        if(v1 > 0 && v2 > 0 && v3 > 0)
        {
            isdoable=true;
        }
        logMessage("DOES PLAYER HAVE THE 3 DEMON CARDS?: " + isdoable.ToString());
        return isdoable;
    }

    /// <summary>
    /// True only when all 50 counts are at least 1. The loop stops at the first card below that.
    /// </summary>
    public bool checkDemonAskFinal()
    {
        bool does_have_all=true;
        for (int a=0;a<50;a++)
        {
            if(cardstatus[a]<1)
            {
                does_have_all=false;
                break;
            }
        }
        logMessage("DOES PLAYER HAVE ALLLLL 50 CARDS?: " + does_have_all.ToString());
        return does_have_all;
    }

    /// <summary>
    /// Takes the asked cards from the player. Below six completed demon sets it removes one copy of
    /// each of the three; from six on it removes one copy of every card. A count that reaches 0
    /// becomes -1 and loses its gold flag, e.g. 1 → 0 → -1. Nothing is saved here.
    /// </summary>
    public void giveDemonCards()
    {
        //give player demon's cards
        if(GlobalVariables.localsave.progression_demon_sets<6)
        {
            cardstatus[demonask[0]]-=1;
            cardstatus[demonask[1]]-=1;
            cardstatus[demonask[2]]-=1;

            if(cardstatus[demonask[0]]==0)
            {
                cardstatus[demonask[0]]=-1;
                GlobalVariables.localsave.cardcollectionstatus_gold[demonask[0]]=0;
            }
            if(cardstatus[demonask[1]]==0)
            {
                cardstatus[demonask[1]]=-1;
                GlobalVariables.localsave.cardcollectionstatus_gold[demonask[1]]=0;
            }
            if(cardstatus[demonask[2]]==0)
            {
                cardstatus[demonask[2]]=-1;
                GlobalVariables.localsave.cardcollectionstatus_gold[demonask[2]]=0;
            }
        }
        else
        {
            for (int a =0;a<50;a++)
            {
                cardstatus[a]-=1;
                if(cardstatus[a]==0)
                {
                    cardstatus[a]=-1;
                    GlobalVariables.localsave.cardcollectionstatus_gold[a]=0;
                }
            }
        }

        setGridSprites();
    }

    /// <summary>
    /// Draws three new asks from the 47 indices not currently asked, so none of the old three can
    /// repeat. It then refreshes the demon card visuals, saves, and refreshes the grid 2 s later.
    /// </summary>
    public void switchDemonAsk()
    {
        //generate new demon cards asks
        int[] demonshuffle = new int[47];
        // thecounter fills demonshuffle in ascending card order, skipping the three current asks.
        int thecounter = 0;
        for (int f=0; f < 50; f++)
        {
            if (f != demonask[0] && f != demonask[1] && f != demonask[2])
            {
                demonshuffle[thecounter] = f;
                thecounter++;
            }
        }
        demonshuffle = ShuffleArray(demonshuffle);
        for (int a=0;a<3;a++)
        {
            demonask[a] = demonshuffle[a];
            GlobalVariables.localsave.demonask[a] = demonshuffle[a];
            logMessage("*NEW* demon ask " + (a+1) + ": " + demonask[a]);
        }

        setDemonCardImages();
        tryToSaveCollection();
        Invoke("setGridSprites",2f);
    }

    /// <summary>
    /// currency_toots / pack_cost is already integer division, so FloorToInt does not change it.
    /// For example, 498 toots shows the no-sack text, and 998 shows 2. ToString("n0") adds group
    /// separators for the current culture.
    /// </summary>
    public void setTootsAndTurds()
    {
        if (Mathf.FloorToInt(currency_toots / pack_cost) == 0)
        {
            num_sacks_afford.text = stringLocalizer.getLocalizedText("cardcollection_sack_02");
        }
        else
        {
            num_sacks_afford.text = stringLocalizer.getLocalizedText("cardcollection_sackafford_prefix") + Mathf.FloorToInt(currency_toots / pack_cost).ToString("n0") + stringLocalizer.getLocalizedText("cardcollection_sackafford_suffix");
        }

        tootcounter.text = currency_toots.ToString("n0") + " " + currency_strings[0];
        turdcounter.text = currency_turds.ToString("n0") + " " + currency_strings[1];

        txt_sack_cost.text = "-" + pack_cost.ToString() + " " + stringLocalizer.getLocalizedText("cardcollection_toots");
    }

    /// <summary>
    /// Button use by num_buttons: 1 shows only button 0, 2 shows buttons 0 and 2, and 3 shows all
    /// three, with the panel raised or lowered to fit. "multiturd" relabels the buttons as just
    /// one, all duplicates and cancel; any other action labels button 0 OK and button 2 Cancel.
    /// </summary>
    private void showConfirmationCanvas(string warningtext, string clickaction, int num_buttons)
    {
        if (clickaction == "multiturd")
        {
            confirmationbuttons[0].text = stringLocalizer.getLocalizedText("cardcollection_btn_justone");
            confirmationbuttons[1].text = stringLocalizer.getLocalizedText("cardcollection_btn_alldupes");
            confirmationbuttons[2].text = stringLocalizer.getLocalizedText("cardcollection_btn_cancel"); 
        }
        else
        {
            confirmationbuttons[0].text = stringLocalizer.getLocalizedText("cardcollection_btn_ok");
            confirmationbuttons[2].text = stringLocalizer.getLocalizedText("cardcollection_btn_cancel");
        }

        sfx_buttons[0].Play();
        // confirmcanvasopen is set before the canvas appears, so grid hover and clicks stop at
        // once.
        confirmcanvasopen=true;
        confirmationaction=clickaction;
        confirmwarningtext.text=warningtext;
        confirmcanvasobj.SetActive(true);
        // The popup fades in from alpha 0 while shrinking from 1.2 to 1.
        confirmcanvasgrp.alpha=0;
        if(num_buttons==1)
        {
            confirmpanel.transform.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(0,-40,0);
            confirmationbuttons[0].transform.parent.gameObject.SetActive(true);
            confirmationbuttons[1].transform.parent.gameObject.SetActive(false);
            confirmationbuttons[2].transform.parent.gameObject.SetActive(false);
        }
        else if(num_buttons==2)
        {
            confirmpanel.transform.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(0,-10,0);
            confirmationbuttons[0].transform.parent.gameObject.SetActive(true);
            confirmationbuttons[1].transform.parent.gameObject.SetActive(false);
            confirmationbuttons[2].transform.parent.gameObject.SetActive(true);
        }
        else if(num_buttons==3)
        {
            confirmpanel.transform.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(0,0,0);
            confirmationbuttons[0].transform.parent.gameObject.SetActive(true);
            confirmationbuttons[1].transform.parent.gameObject.SetActive(true);
            confirmationbuttons[2].transform.parent.gameObject.SetActive(true);
        }

        // Clears the selected look on all three buttons so none carries over from an earlier
        // opening.
        confirmationbuttons[0].transform.parent.GetComponent<GenericButtonSelector>().selectButton(false);
        confirmationbuttons[1].transform.parent.GetComponent<GenericButtonSelector>().selectButton(false);
        confirmationbuttons[2].transform.parent.GetComponent<GenericButtonSelector>().selectButton(false);
        
        confirmpanel.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
        LeanTween.alphaCanvas(confirmcanvasgrp,1,0.15f).setEaseOutQuint();
        LeanTween.scale(confirmpanel,new Vector3(1,1,1),0.2f).setEaseOutQuint();
    }

    /// <summary>
    /// The hero text is built before the cap, so it shows the full affordable number while the
    /// picker stops at 20. The fast button appears only for sacks, and only if
    /// should_show_fastbuy_button is set.
    /// </summary>
    private void showMultiPurchaseCanvas(int maxpacks, bool turd_version=false)
    {
        
        if (!turd_version)
        {
            btn_fast_multipurchase.SetActive(should_show_fastbuy_button);
            multi_turd_building=false;
            multipurchase_hero_text.text = stringLocalizer.getLocalizedText("cardcollection_buypacks_howmany_prefix") + maxpacks.ToString("n0") + stringLocalizer.getLocalizedText("cardcollection_buypacks_howmany_suffix");
        }
        else
        {
            btn_fast_multipurchase.SetActive(false);
            multi_turd_building=true;
            multipurchase_hero_text.text = stringLocalizer.getLocalizedText("cardcollection_buildmult_howmany_prefix") + maxpacks.ToString("n0") + stringLocalizer.getLocalizedText("cardcollection_buildmult_howmany_suffix");
        }

        if(maxpacks>20)
        {
            maxpacks=20;
        }

        // The picker restarts at 1 every time it opens.
        setMultiPurchaseCounter(1);
        multipurchase_maxpacks = maxpacks;
        multipurchase_chosenpacks=1;

        sfx_buttons[0].Play();
        confirmcanvasopen=true;
        purchasemultiplecanvasobj.SetActive(true);

        foreach(GenericButtonSelector m in multipurchase_btnselectors)
        {
            m.selectButton(false);
        }
        
        purchasemultiplecanvasgrp.alpha=0;
        purchasemultiplepanel.transform.localScale = new Vector3(1.2f,1.2f,1f);
        LeanTween.alphaCanvas(purchasemultiplecanvasgrp,1,0.15f).setEaseOutQuint();
        LeanTween.scale(purchasemultiplepanel,new Vector3(1,1,1),0.2f).setEaseOutQuint();
    }

    public void clickMultiPurchaseMinus()
    {
        clickMultiPurchase(-1);
    }
    public void clickMultiPurchasePlus()
    {
        clickMultiPurchase(1);
    }

    /// <summary>
    /// Wraps around at both ends: minus from 1 jumps to the maximum, and plus past the maximum
    /// returns to 1. With a maximum of 3, plus from 3 gives 1.
    /// </summary>
    private void clickMultiPurchase(int dir)
    {
        multipurchase_chosenpacks += dir;
        if(multipurchase_chosenpacks<1)
        {
            multipurchase_chosenpacks = multipurchase_maxpacks;
        }
        else if(multipurchase_chosenpacks>multipurchase_maxpacks)
        {
            multipurchase_chosenpacks=1;
        }
        sfx_buttons[0].Play();
        setMultiPurchaseCounter(multipurchase_chosenpacks);
        // Cancels any running bump before restarting it, so rapid clicks do not stack scale
        // tweens.
        LeanTween.cancel(purchasemultiplepanel);
        purchasemultiplepanel.transform.localScale = new Vector3(1.01f,1.05f,1f);
        LeanTween.scale(purchasemultiplepanel,new Vector3(1,1,1),0.2f).setEaseOutQuint();
    }

    /// <summary>
    /// The number pops from a stretched 2×3 scale back to 1 over 0.12 s. multipurchase_textshadow,
    /// found in Start, gets the same number.
    /// </summary>
    private void setMultiPurchaseCounter(int num)
    {
        LeanTween.cancel(multipurchase_text.gameObject);
        multipurchase_text.gameObject.transform.localScale=new Vector3(2,3,1);
        LeanTween.scale(multipurchase_text.gameObject,new Vector3(1,1,1),0.12f).setEaseOutQuint();
        multipurchase_text.text = (num).ToString();
        multipurchase_textshadow.text = (num).ToString();
    }

    /// <summary>
    /// Cancelling a sack purchase undoes the music crossfade that buyPack started. Builds never
    /// changed the music, so there is nothing to undo.
    /// </summary>
    public void clickMultiPurchaseCancel()
    {
        sfx_buttons[0].Play();
        if (!multi_turd_building)
        {
            fadeMus(1,false);
            fadeMus(0,true);
        }
        hideMultiPurchasePanel();
    }

    /// <summary>
    /// fast_mode comes from whichever OK button was pressed. Sacks continue to showSackCanvas,
    /// while builds go straight to buildCard with the chosen count.
    /// </summary>
    public void clickMultiPurchaseOK(bool fast_mode)
    {
        fast_multipurchase = fast_mode;
        sfx_buttons[2].Play();
        hideMultiPurchasePanel();
        if (!multi_turd_building)
        {
            showSackCanvas();
        }
        else
        {
            buildCard(multipurchase_chosenpacks);
        }
    }

    private void hideMultiPurchasePanel()
    {
        confirmcanvasopen=false;
        purchasemultiplecanvasobj.SetActive(false);
        purchasemultiplecanvasgrp.alpha=0;
    }

    /// <summary>
    /// Writes the asks, the counts and both currencies through SaverLoader and plays the save icon.
    /// The collection achievement is checked 1 s later by Invoke name.
    /// </summary>
    public void tryToSaveCollection()
    {
        logMessage("---Called tryToSaveCollection---");
        SaverLoader.updateCardCollection(demonask,cardstatus,currency_toots,currency_turds);
        saveanim.animateSave();
        Invoke("checkCheevos",1);
    }

    /// <summary>
    /// Counts from the save's array. Any nonzero status, including -1, counts, so 50 means every
    /// card has been owned at some point.
    /// </summary>
    private void checkCheevos()
    {
        int numowned = 0;
        for(int a = 0; a < 50; a++)
        {
            if(GlobalVariables.localsave.cardcollectionstatus[a] != 0)
            {
                numowned++;
            }
        }
        if(numowned>=50)
        {
            AchievementSetter.setAchievement("CARD_CHAMP");
        }
    }

    /// <summary>
    /// Counts gold flags: all 50 unlocks one achievement, and at least one unlocks the other.
    /// </summary>
    private void checkCheevosGold()
    {
        int num_golds = 0;
        for(int a = 0; a < 50; a++)
        {
            if(GlobalVariables.localsave.cardcollectionstatus_gold[a] != 0)
            {
                num_golds++;
            }
        }
        if(num_golds>=50)
        {
            AchievementSetter.setAchievement("CARD_GOLD_ALL");
        }
        else if(num_golds>0)
        {
            AchievementSetter.setAchievement("CARD_GOLD_ONE");
        }
    }

    /// <summary>
    /// Builds the 50 grid cards row by row. For example, card 23 lands in column 3, row 2 at (3.6,
    /// -3.36) with the default spacing, or at (3.27, -3.2) after the 1610 adjustment.
    /// </summary>
    private void makeCardGrid()
    {
        if (GlobalVariables.testScreenRatio() == 1610)
        {
            cardxspacing = 1.09f;
            cardyspacing = 1.6f;
        }
        for (int a=0;a<50;a++)
        {
            // Positions are given in world coordinates. The finished grid is then shifted as a
            // whole by moving gridparent after the loop.
            GameObject newgridcard = Instantiate(smallgridcard,new Vector3(cardxspacing*cardxcounter,cardyspacing*(-cardycounter),0),Quaternion.identity,gridparent.transform);
            allgridcards[cardcounter] = newgridcard;
            newgridcard.name="card" + a;
            
            // Each card starts 9 units below its slot, squashed to zero width, and tweens into
            // place after 0.2 s over a random 0.25–0.75 s, so the cards arrive staggered.
            float start_y = newgridcard.transform.localPosition.y;
            float lt_time = Random.Range(0.25f,0.75f);
            newgridcard.transform.localScale=new Vector3(0.0001f,0.75f,1f);
            newgridcard.transform.localPosition=new Vector3(newgridcard.transform.localPosition.x,start_y-9,newgridcard.transform.localPosition.z);
            
            LeanTween.scale(newgridcard,Vector3.one,lt_time).setEaseInOutQuart().setDelay(0.2f);
            LeanTween.moveLocalY(newgridcard,start_y,lt_time).setEaseOutQuart().setDelay(0.2f);

            SpriteRenderer thesprite = newgridcard.GetComponent<SpriteRenderer>();
            GridCardScript newcardscript = newgridcard.GetComponent<GridCardScript>();
            // Each card gets its index and a back reference to this controller, which its own
            // script can use to report hovers and clicks by index.
            newcardscript.myindex = a;
            newcardscript.csc = this;

            allgridcardscripts[cardcounter] = newcardscript;
            allgridsprites[cardcounter] = thesprite;

            newgridcard=null;
            thesprite=null;
            cardcounter++;
            cardxcounter++;
            // After column 9 the column resets and the row advances.
            if(cardxcounter>cardsperrow-1)
            {
                cardxcounter=0;
                cardycounter+=1;
            }
        }
        if (GlobalVariables.testScreenRatio() == 1610)
        {
            gridparent.transform.position=new Vector3(-7f,2.85f,0);
        }
        else
        {
            gridparent.transform.position=new Vector3(-7.79f,2.85f,0);
        }
    }

    public void mouseOverGridCard(int cardindex, bool over)
    {
        // Hover growth and tilt apply only while browsing with no popup and no unlock window open.
        if(screenstate==1 && !confirmcanvasopen && !unlockwindowscript.screenopen)
        {
            GameObject thecard = allgridcards[cardindex];
            if(over)
            {
                LeanTween.scale(thecard,new Vector3(1.1f,1.1f,1.1f),0.06f).setEaseOutQuad();
                LeanTween.rotateZ(thecard,5,0.06f).setEaseOutQuad();
            }
            else if(!over)
            {
                LeanTween.scale(thecard,new Vector3(1,1,1),0.06f).setEaseOutQuad();
                LeanTween.rotateZ(thecard,0,0.06f).setEaseOutQuad();
            }
            thecard=null;
        }
    }

    public void clickSecretButton()
    {
        // Only cards 22 and 45 respond, only when owned, and never in classroom mode. On the 5th
        // knock the card jumps to scale 1.25 (1.08 with reduced flashing), and the sound plays at
        // volume 0.32 and pitch 1.25. Any other card just bounces with a click.
        if( ( zoomedcard == 22 && cardstatus[22] > 0 ) || ( zoomedcard == 45 && cardstatus[45] > 0 ))
        {
            if (!GlobalVariables.classroom_mode)
            {
                if(secretknocks<10)
                {
                    secretknocks++;
                    LeanTween.cancel(largecard);
                    if (!GlobalVariables.localsettings.acc_reduceflashing)
                    {
                        largecard.transform.localScale = new Vector3(1.1f+(secretknocks*0.03f),1.1f+(secretknocks*0.03f),0.01f);
                    }
                    else
                    {
                        largecard.transform.localScale = new Vector3(1.03f+(secretknocks*0.01f),1.03f+(secretknocks*0.01f),0.01f);
                    }
                    LeanTween.scale(largecard,new Vector3(1,1,1),0.25f).setEaseOutBounce();
                    secretsfx[0].volume=(secretknocks+3)*0.04f;
                    float thee = (float)secretknocks;
                    secretsfx[0].pitch = 1+(thee/20);
                    secretsfx[0].Play();
                }
                // This check runs right after the increment, so the tenth click itself triggers
                // the scene change. Raising the counter to 11 keeps later clicks out of both
                // branches.
                if(secretknocks==10)
                {
                    screenstate=99;
                    secretknocks=11;
                    if (zoomedcard == 22)
                    {
                        goToSecretScene("tootvessel");
                    }
                    else if (zoomedcard == 45)
                    {
                        goToSecretScene("lock");
                    }
                }
            }
        }
        else
        {
            sfx_buttons[0].Play();
            LeanTween.cancel(largecard);
            largecard.transform.localScale = new Vector3(1.05f,1.05f,1);
            LeanTween.scale(largecard,new Vector3(1,1,1),0.25f).setEaseOutBounce();
        }
    }

    /// <summary>
    /// Zooms a grid card. It is accepted only while browsing with no popup, demon panel or unlock
    /// window open, and it sets screenstate 2.
    /// </summary>
    public void clickCard(int cardindex)
    {
        if(screenstate==1 && !confirmcanvasopen && !demoncanvas.activeSelf && !unlockwindowscript.screenopen)
        {
            sfx_buttons[2].Play();
            // Crossfade: grid track 0 goes down while track 1 comes up to 0.3.
            fadeMus(0,false);
            fadeMus(1,true);
            screenstate=2;
            largecard.SetActive(true);

            GameObject griddo = allgridcards[cardindex];
            LeanTween.scale(griddo,new Vector3(1,1,1),0.06f).setEaseOutQuad();
            LeanTween.rotateZ(griddo,0,0.06f).setEaseOutQuad();

            zoomedcard = cardindex;
            // The status read here picks the blank, owned or prev_owned layout below and the
            // counter text at the end.
            int th_statuz = cardstatus[cardindex];

            mouseOverGridCard(cardindex,false);
            largecardshine.SetActive(true);

            //set content
            setCardTexture(GlobalVariables.localsave.cardcollectionstatus_gold[cardindex]);

            largecardcanvasobj.SetActive(true);

            checkEngoldenateButtonDisplay(cardindex);

            if(th_statuz==0)
            {
                large_card_script.setState("blank");
            }
            else if(th_statuz>0)
            {
                large_card_script.setState("owned");

                grabAndSetCardContent(large_card_script, cardindex);
                large_card_script.setCardContent(cardindex + 1,
                            cardStringLocalizer.getLocalizedText("name_" + (cardindex + 1).ToString()),
                            cardStringLocalizer.getLocalizedText("description_" + (cardindex + 1).ToString()),
                            cardStringLocalizer.getLocalizedText("date_" + (cardindex + 1).ToString()),
                            large_card_art[cardindex],
                            large_card_flags[cardindex]);
            }
            else if(th_statuz<0)
            {
                large_card_script.setState("prev_owned");
                grabAndSetCardContent(large_card_script, cardindex);
            }

            // The hidden knock counter restarts with every zoom.
            secretknocks=0;
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                cardparticles.Play();
            }

            checkCardParticles(zoomedcard);

            // cardparticles2 restarts at 60 per second. The close button later sets its rate to 0
            // instead of stopping it, so existing particles fade out naturally.
            cardparticles2.Clear();
            ParticleSystem.EmissionModule em = cardparticles2.emission;
            em.rateOverTime = 60;
            cardparticles2.Play();

            // With reduced flashing the card grows from 0.9 instead of almost nothing, which gives
            // a gentler pop.
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                largecard.transform.localScale = new Vector3(0.001f,0.001f,0.001f);
            }
            else
            {
                largecard.transform.localScale = new Vector3(0.9f,0.9f,0.9f);
            }

            LeanTween.scale(largecard,new Vector3(1,1,1),0.5f).setEaseOutQuint();
            LeanTween.alpha(cardbg1,0.5f,0.5f).setEaseOutQuint();
            LeanTween.alpha(cardbg2,0.5f,0.5f).setEaseOutQuint();
            LeanTween.alpha(blackbg,1,0.5f).setEaseOutQuint();

            setLargeCardText(th_statuz);
        }
    }

    /// <summary>
    /// The displayed number and the string keys use the index plus one, so index 0 reads "name_1",
    /// "description_1" and "date_1". The art and flag arrays use the raw index.
    /// </summary>
    private void grabAndSetCardContent(CardContentSetter card_script, int content_index)
    {
        string the_num_str = ((content_index + 1).ToString());
        card_script.setCardContent((content_index + 1),
                            cardStringLocalizer.getLocalizedText("name_" + the_num_str),
                            cardStringLocalizer.getLocalizedText("description_" + the_num_str),
                            cardStringLocalizer.getLocalizedText("date_" + the_num_str),
                            large_card_art[content_index],
                            large_card_flags[content_index]);
    }

    /// <summary>
    /// Switching on sets emission to maxParticles per second and plays. Switching off zeroes
    /// emission, stops and clears, so no particles linger.
    /// </summary>
    private void activateCardParticles(ParticleSystem the_particles, bool on)
    {   
        ParticleSystem.EmissionModule em = the_particles.emission;
        if (on)
        {
            em.rateOverTime = (float)the_particles.main.maxParticles;
            the_particles.Play();
        }
        else
        {
            em.rateOverTime = 0;
            the_particles.Stop();
            the_particles.Clear();
        }
    }

    /// <summary>
    /// A positive count shows the prefix, count and suffix. 0 shows the never-owned text and a
    /// negative value the previously-owned text.
    /// </summary>
    private void setLargeCardText(int owned)
    {
        if(owned>0)
        {
            popupbtncounter.text = stringLocalizer.getLocalizedText("cardcollection_own_prefix")+owned.ToString()+stringLocalizer.getLocalizedText("cardcollection_own_suffix");
        }
        else if(owned==0)
        {
            popupbtncounter.text = stringLocalizer.getLocalizedText("cardcollection_never_owned");
        }
        else if (owned<0)
        {
            popupbtncounter.text = stringLocalizer.getLocalizedText("cardcollection_previously_owned");
        }
    }

    /// <summary>
    /// The gold flag is passed in as the material index, so it must be 0 or 1 to fit
    /// card_materials. Gold hides the base sprite behind the gold overlay.
    /// </summary>
    private void setCardTexture(int material_index)
    {
        largecardshine.transform.GetComponent<SpriteRenderer>().material = card_materials[material_index];
        if (material_index == 0)
        {
            largecard_gold_overlay.SetActive(false);
            largecard_gold_overlay.transform.parent.GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            largecard_gold_overlay.SetActive(true);
            largecard_gold_overlay.transform.parent.GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    /// <summary>
    /// Rebuilds every grid card's look from cardstatus. The count circle is reset first; then 0
    /// gives black at half alpha, a positive count full colour plus a circle when above 1, and -1
    /// white at 0.2 alpha.
    /// </summary>
    public void setGridSprites()
    {
        for(int a=0;a<50;a++)
        {
            GridCardScript thegriddo = allgridcardscripts[a];
            thegriddo.mysprite.sprite = allgridspriterefs[a];

            thegriddo.setCircle(0);

            if (GlobalVariables.classroom_mode)
            {
                thegriddo.penta.SetActive(false);
            }
            else
            {
                thegriddo.setPenta(); /// Setting the pentagram should be done before cardstatus is checked
            }

            if(cardstatus[a]==0)
            {
                thegriddo.mysprite.color = new Color(0,0,0,0.5f);
            }
            else if(cardstatus[a]>0)
            {
                thegriddo.mysprite.color = new Color(1,1,1,1f);
                if(cardstatus[a]>1)
                {
                    thegriddo.setCircle(cardstatus[a]);
                }
            }
            else if(cardstatus[a]==-1)
            {
                thegriddo.mysprite.color = new Color(1,1,1,0.2f);
            }
            thegriddo=null;
        }
    }

    public void clickGoldCard()
    {
        // Two buttons with the "engoldenate" action; clickConfirmationOK calls engoldenateCard.
        showConfirmationCanvas(stringLocalizer.getLocalizedText("popup_engoldenate_warning_PC"),"engoldenate",2);
    }

    /// <summary>
    /// Writes straight to the save's arrays and saves before any animation, so leaving
    /// mid-animation keeps the result. Nine copies are used up and at least one stays, e.g. 12
    /// copies become 3 and 10 become 1.
    /// </summary>
    private void engoldenateCard()
    {
        fadeMus(1,false);
        sfx_buttons[7].PlayDelayed(0.9f);
        GlobalVariables.localsave.cardcollectionstatus_gold[zoomedcard]=1; //set card counter status to gold
        GlobalVariables.localsave.cardcollectionstatus[zoomedcard]-=9; //remove 9 cards from counter to revert back to owned
        if (GlobalVariables.localsave.cardcollectionstatus[zoomedcard]<1)
        {
            GlobalVariables.localsave.cardcollectionstatus[zoomedcard] = 1;
        }
        SaverLoader.updateSavedGame();
        saveanim.animateSave();
        screenstate=99; //pause game
        largecardcanvasobj.SetActive(false);
        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            // Sparkle overlay spins 15 turns over 4 s, fading in over 2 s and out from about 2 s;
            // skipped with reduced flashing.
            LeanTween.rotateAroundLocal(card_gold_fgeffect,new Vector3(0,0,1),-5400,4f).setEaseInOutQuad(); //overlay sparkles
            LeanTween.alpha(card_gold_fgeffect,0.35f,2f);
            LeanTween.alpha(card_gold_fgeffect,0,2f).setDelay(2.05f).setEaseInOutQuad();
        }
        //card rotate out
        LeanTween.rotate(largecard,new Vector3(0,0,0),0.95f).setEaseInOutQuart();
        LeanTween.scale(largecard,new Vector3(0.7f,0.7f,1),0.95f).setEaseInOutQuart();

        //cool spin
        LeanTween.rotateAroundLocal(largecard,new Vector3(0,0,1),3240,2f).setDelay(1f).setEaseInOutQuint();

        //card becomes gold
        Invoke("applygoldtex",2);

        // Timeline: rotate back and shrink over 0.95 s, spin from 1 s, gold texture at 2 s, then
        // grow back from 3.1 s. onGoldAnimationDone follows, and 1.5 s after it
        // finishGoldAnimation.
        LeanTween.scale(largecard,new Vector3(1,1,1),1).setDelay(3.1f).setEaseInOutQuart().setOnComplete(onGoldAnimationDone);
    }

    /// <summary>
    /// Swaps to the gold material halfway through the spin and fires a 30-particle burst unless
    /// flashing is reduced.
    /// </summary>
    private void applygoldtex()
    {
        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            sackp.emission.SetBursts(new ParticleSystem.Burst[]{ new ParticleSystem.Burst(0f,30)});
            sackp.Play();
        }
        setCardTexture(1);
    }

    private void onGoldAnimationDone()
    {
        confetti.doConfettiBurst();
        sfx_buttons[6].Play();
        checkCheevosGold();
        Invoke("finishGoldAnimation",1.5f);
    }

    /// <summary>
    /// Ends the gold sequence. It restores zoom music and gold particles, reopens the text panel
    /// faded in from alpha 0, hides the gold button and refreshes the grid. screenstate 2 restores
    /// zoom input.
    /// </summary>
    private void finishGoldAnimation()
    {
        fadeMus(1,true);

        activateCardParticles(goldcard_particles,true);

        //card rotate in
        largecard.transform.localScale = new Vector3(0.7f,0.7f,1);
        LeanTween.scale(largecard,new Vector3(1,1,1),0.2f).setEaseOutBounce();

        //speech bubble zoom in
        largecardcanvasobj.transform.GetComponent<CanvasGroup>().alpha = 0;
        largecardcanvasobj.SetActive(true);
        btn_engoldenate.SetActive(false);
        setGridSprites();
        setLargeCardText(GlobalVariables.localsave.cardcollectionstatus[zoomedcard]);
        LeanTween.alphaCanvas(largecardcanvasobj.transform.GetComponent<CanvasGroup>(),1,0.1f);  
        screenstate=2;
    }

    public void clickOpeningCard(int whichcard)
    {
        // Flips are counted only in state 4. The fourth sets 999, so later clicks are ignored, and
        // shows Continue 0.25 s later.
        if(screenstate==4)
        {
            bagsfx[5].Play();
            numflippedcards++;
            logMessage(numflippedcards + " flipped");
            if(numflippedcards>=4)
            {
                screenstate=999;
                numflippedcards=0;
                Invoke("showContinueButton",0.25f);
            }
        }
    }

    /// <summary>
    /// In playtest mode, buying is refused with a fixed message once 8 cards have a nonzero status.
    /// Otherwise the affordable count picks the path: one sack gives a two-button confirm with the
    /// count forced to 1, and more opens the picker.
    /// </summary>
    public void buyPack()
    {
        int num_owned=0;
        if (GlobalVariables.playtest_mode)
        {
            for(int a=0;a<50;a++)
            {
                if(cardstatus[a]!=0)
                {
                    num_owned++;
                }
            }
        }
        if(GlobalVariables.playtest_mode && screenstate==1 && num_owned>=8)
        {
            showConfirmationCanvas("Sorry, you can't purchase more cards in the free demo!\nPlay the full game to experience more story content!","",1);
        }
        else if(screenstate==1 && currency_toots>=pack_cost)
        {
            int packs_to_buy = Mathf.FloorToInt(currency_toots/pack_cost);
            logMessage("Player can afford " + packs_to_buy + " packs");
            // Music switches before the popup opens; both cancel handlers switch it back.
            fadeMus(0,false);
            fadeMus(1,true);
            if (packs_to_buy == 1)
            {
                multipurchase_chosenpacks = 1;
                showConfirmationCanvas(stringLocalizer.getLocalizedText("cardcollection_sack_confirm_purchase"),"buypack",2);
            }
            else if (packs_to_buy > 1)
            {
                showMultiPurchaseCanvas(packs_to_buy);
            }
        }
        else if(screenstate==1 && currency_toots<pack_cost)
        {
            showConfirmationCanvas(stringLocalizer.getLocalizedText("cardcollection_sack_cant_afford"),"",1);
        }
    }

    /// <summary>
    /// Random.Range(1,3) is an integer, 1 or 2. With a threshold of 6, four quick clicks of 2 reach
    /// 8 and open the demon panel, and the threshold is rerolled. Slow clicks lose 1 per second in
    /// Update.
    /// </summary>
    public void clickSummonDemon()
    {
        if(screenstate==1)
        {
            demonsummon+=Random.Range(1,3);
            LeanTween.cancel(candlespark);
            if(demonsummon>num_demon_summon)
            {
                candlesfx[1].Play();
                LeanTween.scale(candlespark,new Vector3(2,2,1),0.02f);
                LeanTween.scale(candlespark,new Vector3(0.01f,0.01f,1),0.4f).setEaseInQuart().setDelay(0.02f);
                num_demon_summon = 4+Mathf.FloorToInt(Random.Range(1,6));
                demonsummon=0;
                openDemonCanvas();
            }
            else
            {
                candlesfx[0].Play();
                LeanTween.scale(candlespark,new Vector3(0.03f,0.03f,1),0.02f);
                LeanTween.scale(candlespark,new Vector3(0.01f,0.01f,1),0.2f).setDelay(0.02f);
            }
        }
    }

    /// <summary>
    /// Pops the three demon cards in 0.1 s apart. When the last arrives, each starts an endless
    /// breathing loop offset by a third of the 2 s period.
    /// </summary>
    public void showDemonCards()
    {
        setGridSprites();
        LeanTween.cancel(demoncardobjects[0]);
        LeanTween.cancel(demoncardobjects[1]);
        LeanTween.cancel(demoncardobjects[2]);
        
        demoncardobjects[0].SetActive(true);
        demoncardobjects[1].SetActive(true);
        demoncardobjects[2].SetActive(true);

        demoncardobjects[0].transform.localScale = new Vector3(0.1f,0.00001f,1);
        demoncardobjects[1].transform.localScale = new Vector3(0.1f,0.00001f,1);
        demoncardobjects[2].transform.localScale = new Vector3(0.1f,0.00001f,1);

        LeanTween.scale(demoncardobjects[0],new Vector3(1,1,1),0.2f).setEaseOutBack();
        LeanTween.scale(demoncardobjects[1],new Vector3(1,1,1),0.2f).setDelay(0.1f).setEaseOutBack();
        LeanTween.scale(demoncardobjects[2],new Vector3(1,1,1),0.2f).setDelay(0.2f).setEaseOutBack().setOnComplete(()=>{
            LeanTween.scale(demoncardobjects[0],new Vector3(0.96f,0.96f,1),2).setLoopPingPong().setEaseInOutQuad();
            LeanTween.scale(demoncardobjects[1],new Vector3(0.96f,0.96f,1),2).setLoopPingPong().setEaseInOutQuad().setDelay(2f/3f);
            LeanTween.scale(demoncardobjects[2],new Vector3(0.96f,0.96f,1),2).setLoopPingPong().setEaseInOutQuad().setDelay((2f/3f)*2);
        });
    }

    /// <summary>
    /// Shrinks the cards in the same stagger. killDemonCards deactivates them when the last one
    /// finishes.
    /// </summary>
    public void hideDemonCards()
    {
        LeanTween.cancel(demoncardobjects[0]);
        LeanTween.cancel(demoncardobjects[1]);
        LeanTween.cancel(demoncardobjects[2]);

        LeanTween.scale(demoncardobjects[0],new Vector3(0.1f,0.0001f,1),0.15f).setEaseInQuad();
        LeanTween.scale(demoncardobjects[1],new Vector3(0.1f,0.0001f,1),0.15f).setDelay(0.1f).setEaseInQuad();
        LeanTween.scale(demoncardobjects[2],new Vector3(0.1f,0.0001f,1),0.15f).setDelay(0.2f).setEaseInQuad().setOnComplete(killDemonCards);
    }

    private void killDemonCards()
    {
        demoncardobjects[0].SetActive(false);
        demoncardobjects[1].SetActive(false);
        demoncardobjects[2].SetActive(false);
    }

    /// <summary>
    /// Fills all three demon cards from the current asks and counts, then hides them until
    /// showDemonCards.
    /// </summary>
    private void setDemonCardImages()
    {
        setDemonCard(demonask[0],cardstatus[demonask[0]],demoncardobjects[0]);
        setDemonCard(demonask[1],cardstatus[demonask[1]],demoncardobjects[1]);
        setDemonCard(demonask[2],cardstatus[demonask[2]],demoncardobjects[2]);

        demoncardobjects[0].SetActive(false);
        demoncardobjects[1].SetActive(false);
        demoncardobjects[2].SetActive(false);
    }

    /// <summary>
    /// Children are read by position: 1 art, 2 cover, 3 background, 4 title, 5 counter. A status of
    /// 0 or -1 shows 0 and "???" on a red tint, while an owned card shows its localized name and
    /// count in white.
    /// </summary>
    private void setDemonCard(int card_index, int num_owned, GameObject card_object)
    {
        Text card_title = card_object.transform.GetChild(4).GetComponent<Text>();
        Text card_counter = card_object.transform.GetChild(5).GetComponent<Text>();
        Image card_art = card_object.transform.GetChild(1).GetComponent<Image>();
        Image card_cover = card_object.transform.GetChild(2).GetComponent<Image>();
        Image card_bg = card_object.transform.GetChild(3).GetComponent<Image>();

        card_art.sprite = large_card_art[card_index];
        string numcol = "";
        string titlecolstr = "???";
        if(num_owned<=0)
        {
            num_owned = 0;
            card_counter.text = "<color=#F3385A>0</color>";
            titlecolstr = "???";
            numcol = "<color=#F3385A>";
            card_bg.color = new Color(1/2f,0f,0f,1);
            card_art.color = new Color(1/2f,0f,0f,0.15f);
            card_cover.color = new Color(1f,0f,0f,1f);
        }
        else
        {
            titlecolstr = cardStringLocalizer.getLocalizedText("name_" + (card_index + 1));
            card_counter.text = "<color=#FFFFFF>"+num_owned.ToString("n0")+"</color>";
            numcol = "<color=#FFFFFF>";
            card_bg.color = new Color(1,1,1,1);
            card_art.color = new Color(1,1,1,1);
            card_cover.color = new Color(1,1,1,0.4f);
        }
        card_title.text = numcol + titlecolstr + "</color>";

        card_counter=null;
        card_art=null;
        card_cover=null;
        card_bg=null;
    }

    /// <summary>
    /// Switches music to track 2, plays the puff, fills the demon cards and fades the panel in. The
    /// demon slides to x 5 (1610) or 5.75, and its background snaps almost instantly to the start
    /// pose; dialogue begins 2 s later.
    /// </summary>
    private void openDemonCanvas()
    {
        fadeMus(0,false);
        fadeMus(2,true);
        demoncanvas.SetActive(true);
        demonappearpuff.Clear();
        demonappearpuff.Play();

        setDemonCardImages();
        LeanTween.alphaCanvas(demoncanvasgroup,1,0.25f);
        if (GlobalVariables.testScreenRatio() == 1610)
        {
            LeanTween.moveLocalX(demonbody,5,0.65f).setEaseOutQuint();
        }
        else
        {
            LeanTween.moveLocalX(demonbody,5.75f,0.65f).setEaseOutQuint();
        }

        LeanTween.moveLocal(demonbg,new Vector3(-100,-22,0),0.01f).setEaseInOutQuart();
        LeanTween.rotateZ(demonbg,7,0.01f).setEaseInOutQuart();

        ddiag.initiateDemonDialogue();
        Invoke("startDemonDiag",2f);
    }

    /// <summary>
    /// Picks a dialogue id from progression_demon_sets. 0 is the first meeting, which sets the met
    /// flag, grants an achievement and saves, or a later visit. 1–5 play a one-time extra at 2 or 4
    /// while lore_dump_demon is set, otherwise the usual id. 6 has one id, and 7 four combinations
    /// with progression_trombone_champ. Values outside 0–7 start nothing.
    /// </summary>
    private void startDemonDiag()
    {
        if(GlobalVariables.localsave.progression_demon_sets==0)
        {
            if(!GlobalVariables.localsave.progression_demon_met)
            {
                GlobalVariables.localsave.progression_demon_met=true;
                AchievementSetter.setAchievement("CARD_FRIEND");
                SaverLoader.updateSavedGame();
                saveanim.animateSave();
                ddiag.startDiag(1);
            }
            else
            {
                ddiag.startDiag(2);
            }
            
        }
        else if(GlobalVariables.localsave.progression_demon_sets>0 && GlobalVariables.localsave.progression_demon_sets<6)
        {
            if(GlobalVariables.localsave.lore_dump_demon && GlobalVariables.localsave.progression_demon_sets==2)
            {
                GlobalVariables.localsave.lore_dump_demon=false;
                SaverLoader.updateSavedGame();
                saveanim.animateSave();
                ddiag.startDiag(4561230);
            }
            else if(GlobalVariables.localsave.lore_dump_demon && GlobalVariables.localsave.progression_demon_sets==4)
            {
                GlobalVariables.localsave.lore_dump_demon=false;
                SaverLoader.updateSavedGame();
                saveanim.animateSave();
                ddiag.startDiag(65432650);
            }
            else
            {
                ddiag.startDiag(200);
            }
            
        }
        else if(GlobalVariables.localsave.progression_demon_sets==6)
        {
            ddiag.startDiag(300);
        }
        else if(GlobalVariables.localsave.progression_demon_sets==7)
        {
            if(GlobalVariables.localsave.lore_dump_demon && GlobalVariables.localsave.progression_trombone_champ)
            {
                GlobalVariables.localsave.lore_dump_demon=false;
                SaverLoader.updateSavedGame();
                saveanim.animateSave();
                ddiag.startDiag(7341852);
            }
            else if(!GlobalVariables.localsave.lore_dump_demon && GlobalVariables.localsave.progression_trombone_champ)
            {
                ddiag.startDiag(11215);
            }
            else if(GlobalVariables.localsave.lore_dump_demon && !GlobalVariables.localsave.progression_trombone_champ)
            {
                GlobalVariables.localsave.lore_dump_demon=false;
                SaverLoader.updateSavedGame();
                saveanim.animateSave();
                ddiag.startDiag(98745661);
            }
            else
            {
                ddiag.startDiag(400);
            }
        }
    }

    /// <summary>
    /// The demon pops from 0.25 to 0.65. When testScreenRatio returns 1610 a second tween targets
    /// 0.615, the scale Start uses there.
    /// </summary>
    public void popDemonBody()
    {
        demonbody.transform.localScale=new Vector3(0.25f,0.25f,1);
        LeanTween.scale(demonbody,new Vector3(0.65f,0.65f,1),0.2f).setEaseOutBack();

        if (GlobalVariables.testScreenRatio() == 1610)
        {
            LeanTween.scale(demonbody,new Vector3(0.615f,0.615f,1),0.2f).setEaseOutBack();
        }
    }

    /// <summary>
    /// Music returns to track 0, and the demon slides back to x 15.
    /// </summary>
    public void hideDemonCanvas()
    {
        fadeMus(0,true);
        fadeMus(2,false);
        LeanTween.alphaCanvas(demoncanvasgroup,0,0.25f);
        LeanTween.moveLocalX(demonbody,15,0.15f).setEaseInQuint();
        demoncanvas.SetActive(false);
    }

    public void showUnlockable()
    {
        unlockwindowscript.startUnlockAnim();
    }

    /// <summary>
    /// Stops the demon music, plays the summoning sound and swings the background. The summon body
    /// rises from y -10 to -3.92 with an overshoot while the demon slides away, then the pentagram
    /// effect runs.
    /// </summary>
    public void doSummonAnim()
    {
        fadeMus(2,false);
        sfx_summoning.Play();

        LeanTween.moveLocal(demonbg,new Vector3(-350,80,0),0.5f).setEaseInOutQuart();
        LeanTween.rotateZ(demonbg,0,0.5f).setEaseInOutQuart();
        demonsummonbody.transform.localPosition=new Vector3(0,-10,10f);
        LeanTween.moveLocalY(demonsummonbody,-3.92f,0.75f).setDelay(0.25f).setEaseOutBack();
        LeanTween.moveLocalX(demonbody,15,0.5f).setEaseInQuint();
        demonsummonscript.doAnim();
    }

    private void fadeCurrencyCanvas(float fadeval)
    {
        // The currency panel fades over 0.2 s: to 0 during a card reveal, back to 1 after.
        LeanTween.alphaCanvas(currencycanvasgroup,fadeval,0.2f).setEaseInOutQuart();
    }

    /// <summary>
    /// Draws four different cards from a shuffle of 0–49, so one sack never repeats a card. Each
    /// count rises by one; a -1 would become 0, which is not an owned state, so it is set to 1.
    /// Each drawn card's content goes onto its flip card.
    /// </summary>
    private void pickRandomCards()
    {
        int[] pickaphat = new int[50];
        for(int a=0;a<50;a++)
        {
            pickaphat[a]=a;
        }
        pickaphat=ShuffleArray(pickaphat);
        for(int b=0;b<4;b++)
        {
            boughtcards[b]=pickaphat[b];
            logMessage("Player got card #" + (boughtcards[b]+1) + " from sack!");
            grabAndSetCardContent(flippy_card_content_scripts[b], boughtcards[b]);
            
            cardstatus[boughtcards[b]]+=1;
            if(cardstatus[boughtcards[b]]==0)
            {
                cardstatus[boughtcards[b]]=1;
            }
        }
    }

    /// <summary>
    /// Shuffles in place, Fisher–Yates style. Each position swaps with a random position from
    /// itself to the end, and integer Random.Range excludes the maximum, so randi stays inside the
    /// array. Returns the same array object.
    /// </summary>
    private int[] ShuffleArray(int[] intarray)
    {
        for(int a=0;a<intarray.Length;a++)
        {
            int hold = intarray[a];
            int randi = Random.Range(a,intarray.Length);
            intarray[a]=intarray[randi];
            intarray[randi]=hold;
        }
        return intarray;
    }

    private void showFlippyCards()
    {
        // State 999 holds until enableflippedclicks sets 4 after 0.5 s, or at the end of this
        // method in fast mode.
        screenstate=999;
        if(!fast_multipurchase)
        {
            Invoke("enableflippedclicks",0.5f);
        }

        ocs1.resetFlippyCard();
        ocs2.resetFlippyCard();
        ocs3.resetFlippyCard();
        ocs4.resetFlippyCard();

        flippybg.transform.localPosition = new Vector3(0,-999,6);
        opencard1.transform.localPosition = new Vector3(0,0,0);
        opencard2.transform.localPosition = new Vector3(0,0,0);
        opencard3.transform.localPosition = new Vector3(0,0,0);
        opencard4.transform.localPosition = new Vector3(0,0,0);

        // The cards start stacked at the centre at quarter size with a random Z roll. Growth times
        // of 0.5–0.8 s stagger their arrival.
        opencard1.transform.localScale = new Vector3(0.25f,0.25f,1);
        opencard2.transform.localScale = new Vector3(0.25f,0.25f,1);
        opencard3.transform.localScale = new Vector3(0.25f,0.25f,1);
        opencard4.transform.localScale = new Vector3(0.25f,0.25f,1);

        opencard1.transform.eulerAngles = new Vector3(0,180,(float)Random.Range(-179,179));
        opencard2.transform.eulerAngles = new Vector3(0,180,(float)Random.Range(-179,179));
        opencard3.transform.eulerAngles = new Vector3(0,180,(float)Random.Range(-179,179));
        opencard4.transform.eulerAngles = new Vector3(0,180,(float)Random.Range(-179,179));

        LeanTween.scale(opencard1,new Vector3(1,1,1),0.5f).setEaseOutQuint();
        LeanTween.scale(opencard2,new Vector3(1,1,1),0.6f).setEaseOutQuint();
        LeanTween.scale(opencard3,new Vector3(1,1,1),0.7f).setEaseOutQuint();
        LeanTween.scale(opencard4,new Vector3(1,1,1),0.8f).setEaseOutQuint();

        if (!fast_multipurchase)
        {
        LeanTween.rotateLocal(opencard1,new Vector3(0,180,-4),Random.Range(0.25f,0.8f)).setEaseOutQuint();
        LeanTween.rotateLocal(opencard2,new Vector3(0,180,-4),Random.Range(0.25f,0.8f)).setEaseOutQuint();
        LeanTween.rotateLocal(opencard3,new Vector3(0,180,-4),Random.Range(0.25f,0.8f)).setEaseOutQuint();
        LeanTween.rotateLocal(opencard4,new Vector3(0,180,-4),Random.Range(0.25f,0.8f)).setEaseOutQuint();
        }
        else
        {
            LeanTween.rotateLocal(opencard1,new Vector3(0,180,-4),0.45f).setEaseOutQuint();
            LeanTween.rotateLocal(opencard2,new Vector3(0,180,-4),0.45f).setEaseOutQuint();
            LeanTween.rotateLocal(opencard3,new Vector3(0,180,-4),0.45f).setEaseOutQuint();
            LeanTween.rotateLocal(opencard4,new Vector3(0,180,-4),0.45f).setEaseOutQuint();
        }

        

        // Fan-out durations per card; fast mode roughly halves them.
        float[] delays = new float[4] {0.5f,0.6f,0.7f,0.8f};
        if (fast_multipurchase)
        {
            delays = new float[4] {0.25f,0.3f,0.35f,0.4f};
        }

        // Fan positions rise by a third of a unit per card. The last card's move ends by calling
        // enableFlippyClicks.
        if (GlobalVariables.testScreenRatio() == 1609 || GlobalVariables.ultrawidescreen)
        {
            LeanTween.moveLocal(opencard1,new Vector3(-6.6f,0,0),delays[0]).setEaseOutQuint();
            LeanTween.moveLocal(opencard2,new Vector3(-2.2f,0.333f,0),delays[1]).setEaseOutQuint();
            LeanTween.moveLocal(opencard3,new Vector3(2.2f,0.666f,0),delays[2]).setEaseOutQuint();
            LeanTween.moveLocal(opencard4,new Vector3(6.6f,1,0),delays[3]).setEaseOutQuint().setOnComplete(enableFlippyClicks);
        }
        else if (GlobalVariables.testScreenRatio() == 1610)
        {
            LeanTween.moveLocal(opencard1,new Vector3(-6f,0,0),delays[0]).setEaseOutQuint();
            LeanTween.moveLocal(opencard2,new Vector3(-2f,0.333f,0),delays[1]).setEaseOutQuint();
            LeanTween.moveLocal(opencard3,new Vector3(2f,0.666f,0),delays[2]).setEaseOutQuint();
            LeanTween.moveLocal(opencard4,new Vector3(6f,1,0),delays[3]).setEaseOutQuint().setOnComplete(enableFlippyClicks);
        }

        if (!fast_multipurchase)
        {
            // Idle bob: after arriving, each card ping-pongs 0.1 above its resting height, in a
            // slightly staggered rhythm.
            LeanTween.moveLocalY(opencard1,0.1f,0.9f).setEaseInOutQuad().setDelay(delays[0]+0.1f).setLoopPingPong();
            LeanTween.moveLocalY(opencard2,0.4333f,0.9f).setEaseInOutQuad().setDelay(delays[1]+0.12f).setLoopPingPong();
            LeanTween.moveLocalY(opencard3,0.766f,0.9f).setEaseInOutQuad().setDelay(delays[2]+0.14f).setLoopPingPong();
            LeanTween.moveLocalY(opencard4,1.1f,0.9f).setEaseInOutQuad().setDelay(delays[3]+0.16f).setLoopPingPong();
        }

        // Brings the flip background back into view and restarts the scrolling dots loop.
        flippybg.transform.localPosition = new Vector3(0, 0 ,6);
        LeanTween.alpha(flippybg,1,0.01f).setEaseInOutQuart();
        LeanTween.cancel(flippybgdots);
        flippybgdots.SetActive(true);
        flippybgdots.transform.localPosition = new Vector3(9,0,4);
        LeanTween.moveLocal(flippybgdots,new Vector3(5.03f,0.08f,4),6).setEaseLinear().setLoopClamp();

        // Fast mode sets state 4 now, makes the cards non-interactive, and flips them by timer at
        // 0.5–0.8 s.
        if (fast_multipurchase)
        {
            screenstate=4;
            ocs1.ready_for_interaction = false;
            ocs2.ready_for_interaction = false;
            ocs3.ready_for_interaction = false;
            ocs4.ready_for_interaction = false;
            Invoke("autoflip1",0.5f);
            Invoke("autoflip2",0.6f);
            Invoke("autoflip3",0.7f);
            Invoke("autoflip4",0.8f);
        }
    }

    private void autoflip1()
    {
        ocs1.flipCard();
    }
    private void autoflip2()
    {
        ocs2.flipCard();
    }
    private void autoflip3()
    {
        ocs3.flipCard();
    }
    private void autoflip4()
    {
        ocs4.flipCard();
    }

    /// <summary>
    /// Runs when the last card reaches its place. In fast mode the cards stay non-interactive.
    /// </summary>
    private void enableFlippyClicks()
    {
        if (!fast_multipurchase)
        {
            ocs1.ready_for_interaction=true;
            ocs2.ready_for_interaction=true;
            ocs3.ready_for_interaction=true;
            ocs4.ready_for_interaction=true;
        }
    }

    private void enableflippedclicks()
    {
        screenstate=4;
    }

    private void showContinueButton()
    {
        opencardscontinuecg.alpha=0;
        opencardscontinue.SetActive(true);
        LeanTween.alphaCanvas(opencardscontinuecg,1,0.1f);
    }

    /// <summary>
    /// Guarded by the button's active state, so one Continue press is handled once.
    /// </summary>
    public void clickedContinue()
    {
        if(opencardscontinue.activeSelf)
        {
            opencardscontinue.SetActive(false);
            moveAwayOpenedCards();
        }
    }

    /// <summary>
    /// Cards fly up 13 units with a 0.35–0.65 s stagger. With 3 sacks chosen, the first and second
    /// Continue lead to another sack; the third ends the purchase 0.65 s later and refreshes the
    /// grid.
    /// </summary>
    private void moveAwayOpenedCards()
    {
        bagsfx[6].Play();
        LeanTween.cancel(opencard1);
        LeanTween.cancel(opencard2);
        LeanTween.cancel(opencard3);
        LeanTween.cancel(opencard4);
        LeanTween.moveLocalY(opencard1,13,0.35f).setEaseInQuint();
        LeanTween.moveLocalY(opencard2,13,0.45f).setEaseInQuint();
        LeanTween.moveLocalY(opencard3,13,0.55f).setEaseInQuint();
        LeanTween.moveLocalY(opencard4,13,0.65f).setEaseInQuint();
        LeanTween.rotateY(opencard1,120,0.35f).setEaseInQuint();
        LeanTween.rotateY(opencard2,120,0.45f).setEaseInQuint();
        LeanTween.rotateY(opencard3,120,0.55f).setEaseInQuint();
        LeanTween.rotateY(opencard4,120,0.65f).setEaseInQuint();
        // In normal mode the background leaves after every sack. In fast mode it stays between
        // sacks and leaves after the last one.
        if(!fast_multipurchase)
        {
            LeanTween.alpha(flippybg,0,0.4f).setDelay(0.65f).setEaseInOutQuart();
            LeanTween.cancel(flippybgdots);
            LeanTween.moveLocalY(flippybgdots,-12,0.65f).setEaseInQuart();
        }

        multipurchase_opened_sacks++;
        if (multipurchase_opened_sacks < multipurchase_chosenpacks)
        {
            if(!fast_multipurchase)
            {
                Invoke("openNextSack",0.6f);
            }
            else if (fast_multipurchase)
            {
                Invoke("fastflippies",0.7f);
            }
        }
        else
        {
            Invoke("enablebrowseclicks",0.65f);
            setGridSprites();
            if (fast_multipurchase)
            {
                LeanTween.alpha(flippybg,0,0.4f).setDelay(0.65f).setEaseInOutQuart();
                LeanTween.cancel(flippybgdots);
                LeanTween.moveLocalY(flippybgdots,-12,0.65f).setEaseInQuart();
            }
        }
    }

    /// <summary>
    /// Fast mode skips the sack and goes straight to the next draw, reveal and save.
    /// </summary>
    private void fastflippies()
    {
        pickRandomCards();
        showFlippyCards();
        tryToSaveCollection();
    }

    /// <summary>
    /// Stops the bobbing, shows the currency panel and drops the next sack after 0.25 s. The toots
    /// for every chosen sack were already taken in showSackCanvas.
    /// </summary>
    private void openNextSack()
    {
        LeanTween.cancel(opencard1);
        LeanTween.cancel(opencard2);
        LeanTween.cancel(opencard3);
        LeanTween.cancel(opencard4);
        fadeCurrencyCanvas(1);
        beginSackPhase(true);
    }

    /// <summary>
    /// Ends the purchase: it stops the remaining tweens, returns music to track 0, shows the
    /// currency panel and sets screenstate 1.
    /// </summary>
    private void enablebrowseclicks()
    {
        LeanTween.cancel(opencard1);
        LeanTween.cancel(opencard2);
        LeanTween.cancel(opencard3);
        LeanTween.cancel(opencard4);
        fadeMus(0,true);
        fadeCurrencyCanvas(1);
        screenstate=1;
    }

    public void clickCloseButton()
    {
        clickGenericBtn(0);
    }

    public void clickTurdButton()
    {
        clickGenericBtn(1);
    }

    public void clickBuyCard()
    {
        clickGenericBtn(2);
    }

    /// <summary>
    /// Shared handler for the zoomed card's buttons: 0 closes, 1 turds, 2 builds, each only in
    /// screenstate 2.
    /// </summary>
    public void clickGenericBtn(int whichbtn)
    {
        if(whichbtn==0)
        {
            if(screenstate==2)
            {
                sfx_buttons[1].Play();
                fadeMus(0,true);
                fadeMus(1,false);
                popupbtncounter.text = "";
                // Emission drops to 0 rather than stopping, so current particles finish.
                ParticleSystem.EmissionModule em = cardparticles2.emission;
                em.rateOverTime = 0;
                screenstate=1;
                largecardcanvasobj.SetActive(false);

                LeanTween.cancel(largecard);
                LeanTween.scale(largecard,new Vector3(0.0001f,0.0001f,0.0001f),0.15f).setEaseInQuint();
                LeanTween.alpha(cardbg1,0,0.5f).setEaseOutQuint();
                LeanTween.alpha(cardbg2,0,0.5f).setEaseOutQuint();
                LeanTween.alpha(blackbg,0,0.5f).setEaseOutQuint();

                activateCardParticles(hotdog_rainbow_particles,false);
                activateCardParticles(goldcard_particles,false);
            }
        }
        else if(whichbtn==1)
        {
            if(screenstate==2)
            {
                // Picks the turd prompt by count. More than 2 gives the three-button choice,
                // exactly 2 a plain confirm, and 1 a last-copy warning, with a different text for
                // a gold card. 0 or -1 is refused.
                if (cardstatus[zoomedcard]>2)
                {
                    showConfirmationCanvas(stringLocalizer.getLocalizedText("card_turdmulti_popup"),"multiturd",3);
                    
                }
                else if (cardstatus[zoomedcard]>1)
                {
                    showConfirmationCanvas(stringLocalizer.getLocalizedText("cardcollection_turd_conf"),"turdfinal",2);
                }
                else if (cardstatus[zoomedcard]==1 && GlobalVariables.localsave.cardcollectionstatus_gold[zoomedcard]==0)
                {
                    showConfirmationCanvas(stringLocalizer.getLocalizedText("cardcollection_turd_last_card_conf"),"turdfinal",2);
                }
                else if (cardstatus[zoomedcard]==1 && GlobalVariables.localsave.cardcollectionstatus_gold[zoomedcard]>0)
                {
                    showConfirmationCanvas(stringLocalizer.getLocalizedText("popup_turd_engoldenate_warning"),"turdfinal",2);
                }
                else if (cardstatus[zoomedcard]<=0)
                {
                    showConfirmationCanvas(stringLocalizer.getLocalizedText("cardcollection_turd_cant_turd"),"",1);
                }
            }
        }
        else if(whichbtn==2)
        {
            if(screenstate==2)
            {
                logMessage("attempting to buy " + zoomedcard);
                // For builds, 399–797 turds gives a one-build confirm, 798 and up the picker with
                // turds / 399 (e.g. 1000 → 2), and below 399 a refusal.
                if(currency_turds>=card_cost && currency_turds<card_cost*2)
                {
                    showConfirmationCanvas(stringLocalizer.getLocalizedText("cardcollection_build_conf"),"buildcard",2);
                }
                else if (currency_turds>=card_cost*2)
                {
                    int max_build = Mathf.FloorToInt(currency_turds / card_cost);
                    showMultiPurchaseCanvas(max_build,true);
                }
                else if (currency_turds<card_cost)
                {
                    showConfirmationCanvas(stringLocalizer.getLocalizedText("cardcollection_build_not_enough"),"",1);
                }
            }
        }
    }

    /// <summary>
    /// Single mode removes one copy. Multi mode keeps one and removes the rest, e.g. 5 copies →
    /// numcards_turded 4 and a count of 1. Input locks at 99 and doTurdAnim runs 1 s later.
    /// </summary>
    private void turdCard(bool multiturd)
    {
        numcards_turded = 1;
        if(GlobalVariables.localsave.cardcollectionstatus_gold[zoomedcard]>0)
        {
            turded_card_was_gold=true;
        }
        else
        {
            turded_card_was_gold=false;
        }
        screenstate=99;
        largecardcanvasobj.SetActive(false);
        LeanTween.rotate(largecard,new Vector3(0,0,0),1f).setEaseInOutQuart();
        LeanTween.scale(largecard,new Vector3(0.9f,0.9f,0.9f),0.9f).setEaseInOutQuart();
        if(!multiturd)
        {
            cardstatus[zoomedcard]-=1;
        }
        else
        {
            numcards_turded = cardstatus[zoomedcard] - 1;
            cardstatus[zoomedcard] = 1;
        }

        //Achievements
        if(zoomedcard == 46 && cardstatus[zoomedcard] < 1) //did the player turd Mozart's card?
        {
            // Checked after the count change, so this fires only when no copy of card index 46 is
            // left.
            AchievementSetter.setAchievement("TURD_MOZART");
        }

        sfx_buttons[4].Play();

        // A count of 0 is stored as -1, which marks the card as previously owned for the grid and
        // the counter text.
        if(cardstatus[zoomedcard]==0)
        {
            GlobalVariables.localsave.cardcollectionstatus_gold[zoomedcard]=0; //revert back to normal card if it was made gold
            cardstatus[zoomedcard]=-1;
        }

        activateCardParticles(hotdog_rainbow_particles,false);
        activateCardParticles(goldcard_particles,false);

        Invoke("doTurdAnim",1f);
    }

    /// <summary>
    /// Flashes unless flashing is reduced, plays the turd particles and sets the card layout from
    /// the new status.
    /// </summary>
    private void doTurdAnim()
    {
        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            cardflashsprite.color = new Color(1,1,1,1);
            LeanTween.alpha(cardflash,0,0.75f).setEaseInQuart();
        }

        // The card is placed 15 units above (-80,0,8.5) and drops back after 1.5 s.
        largecard.transform.position = new Vector3(-80,15,8.5f);
        largecard.transform.localScale=new Vector3(1,1,1);

        turdparts1.Play();
        turdparts2.Play();
        turdparts3.Play();

        if (cardstatus[zoomedcard] == -1)
        {
            large_card_script.setState("prev_owned");
        }
        else
        {
            large_card_script.setState("owned");
        }
        LeanTween.move(largecard,new Vector3(-80,0,8.5f),0.75f).setDelay(1.5f).setEaseOutQuint();

        // Currency is added now, then the grid, text and save follow. endTurdAnimation restores
        // input 2.2 s later.
        addTurds(numcards_turded);

        setGridSprites();
        setLargeCardText(cardstatus[zoomedcard]);
        tryToSaveCollection();
        Invoke("endTurdAnimation",2.2f);
    }

    /// <summary>
    /// Restores particles and the gold button for the new count, fades the text panel in and
    /// returns to screenstate 2.
    /// </summary>
    private void endTurdAnimation()
    {
        checkCardParticles(zoomedcard);
        checkEngoldenateButtonDisplay(zoomedcard);
        largecardcanvasobj.transform.GetComponent<CanvasGroup>().alpha = 0;
        LeanTween.alphaCanvas(largecardcanvasobj.transform.GetComponent<CanvasGroup>(),1,0.12f);  
        largecardcanvasobj.SetActive(true);
        screenstate=2;
    }

    /// <summary>
    /// The gold button shows only with more than 9 copies, no gold flag and
    /// progression_trombone_champ set. The counts are read from the save's arrays.
    /// </summary>
    private void checkEngoldenateButtonDisplay(int cardindex)
    {
        if(GlobalVariables.localsave.cardcollectionstatus[cardindex]>9 && GlobalVariables.localsave.cardcollectionstatus_gold[cardindex]==0 && GlobalVariables.localsave.progression_trombone_champ)
        {
            btn_engoldenate.SetActive(true);
        }
        else
        {
            btn_engoldenate.SetActive(false);
        }
    }

    /// <summary>
    /// Card 36 with 10 or more copies, or gold, gets the rainbow particles, which take precedence
    /// over gold. Other gold cards with at least one copy get gold particles; otherwise both are
    /// switched off.
    /// </summary>
    private void checkCardParticles(int cardindex)
    {
        if( ( cardindex == 36 && cardstatus[36] >= 10 ) || ( cardindex == 36 && GlobalVariables.localsave.cardcollectionstatus_gold[36]>0 ))
        {
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                activateCardParticles(hotdog_rainbow_particles, true);
            }
        }
        else if (GlobalVariables.localsave.cardcollectionstatus_gold[cardindex]>0 && GlobalVariables.localsave.cardcollectionstatus[cardindex]>0)
        {
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                activateCardParticles(goldcard_particles, true);
            }
        }
        else
        {
            activateCardParticles(hotdog_rainbow_particles, false);
            activateCardParticles(goldcard_particles, false);
        }
    }

    /// <summary>
    /// A -1 status is reset to 0 before adding, so rebuilding a previously owned card gives exactly
    /// number_to_build copies, e.g. -1 with 2 builds → 2. Input stays locked at 99 until
    /// reactivateGUI.
    /// </summary>
    private void buildCard(int number_to_build=1)
    {
        sfx_buttons[3].Play();
        LeanTween.moveY(largecard, -15, 0.5f).setEaseInOutQuart();

        screenstate=99;
        largecardcanvasobj.SetActive(false);
        if(cardstatus[zoomedcard]==-1)
        {
            cardstatus[zoomedcard]=0;
        }
        cardstatus[zoomedcard] += number_to_build;
        if(cardstatus[zoomedcard]==0)
        {
            logMessage("skipped 0 state");
            cardstatus[zoomedcard]=1; //0 is not a card status
        }
        setGridSprites();

        // Turds count down over 5 s and the labels refresh each frame. The save happens only when
        // this tween completes.
        LeanTween.value((float)currency_turds,(float)currency_turds-(card_cost*number_to_build),5f).setOnUpdate(
            (float val) =>
            {   
                currency_turds = Mathf.FloorToInt(val);
                setTootsAndTurds();
                
            }
        ).setOnComplete(()=>
        {
            tryToSaveCollection();
        }
        );
        
        ParticleSystem.EmissionModule turdbuildem1 = turdbuildparts1.emission;
        ParticleSystem.EmissionModule turdbuildem2 = turdbuildparts2.emission;

        ParticleSystem.EmissionModule coinem = cointp.emission;
        coinem.rateOverTime = 10;

        // Build particles and the brown glow ramp from 0 to full over the same 5 s; stopturdparts
        // zeroes them at 5.1 s.
        LeanTween.value(0,1,5f).setOnUpdate(
            (float val) =>
            {
                turdbuildem1.rateOverTime = val*20;
                turdbuildem2.rateOverTime = val*60;
                turdbrownglow.color = new Color(1/2f,1/4f,0,val*0.75f);
            }
        );

        activateCardParticles(hotdog_rainbow_particles,false);
        activateCardParticles(goldcard_particles,false);

        Invoke("stopturdparts",5.1f);
    }

    /// <summary>
    /// Reveal: the card snaps tiny to (-80,0,8.5), flashes unless flashing is reduced, shows owned
    /// content and the new count, and grows over 0.75 s. reactivateGUI runs 1 s later.
    /// </summary>
    public void stopturdparts()
    {
        ParticleSystem.EmissionModule coinem = cointp.emission;
        coinem.rateOverTime = 0;

        largecard.transform.localScale=new Vector3(0.01f,0.01f,0.01f);
        largecard.transform.position = new Vector3(-80,0,8.5f);

        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            cardflashsprite.color = new Color(1,1,1,1);
            LeanTween.alpha(cardflash,0,0.75f).setEaseInQuart();
        }

        turdparts1.Play();

        large_card_script.setState("owned");
        grabAndSetCardContent(large_card_script, zoomedcard);

        setLargeCardText(cardstatus[zoomedcard]);
        
        largecardshine.SetActive(true);
        LeanTween.scale(largecard,new Vector3(1,1,1),0.75f).setEaseOutQuart();

        ParticleSystem.EmissionModule turdbuildem1 = turdbuildparts1.emission;
        ParticleSystem.EmissionModule turdbuildem2 = turdbuildparts2.emission;

        turdbuildem1.rateOverTime = 0;
        turdbuildem2.rateOverTime = 0;

        turdbrownglow.color = new Color(1/2f,1/4f,0,0);

        Invoke("reactivateGUI",1f);
    }

    /// <summary>
    /// Restores particles and the gold button for the built card, fades the text panel in and
    /// returns to screenstate 2.
    /// </summary>
    private void reactivateGUI()
    {
        checkCardParticles(zoomedcard);
        checkEngoldenateButtonDisplay(zoomedcard);
        largecardcanvasobj.transform.GetComponent<CanvasGroup>().alpha = 0;
        LeanTween.alphaCanvas(largecardcanvasobj.transform.GetComponent<CanvasGroup>(),1,0.2f);  
        largecardcanvasobj.SetActive(true);
        screenstate=2;
    }

    /// <summary>
    /// Hides the popup first, then runs the stored action. Here "multiturd" is the just-one choice,
    /// so only one copy goes; an empty action only plays the close sound.
    /// </summary>
    public void clickConfirmationOK()
    {
        hideConfirmationCanvas();
        if(confirmationaction=="turdfinal" || confirmationaction == "multiturd")
        {
            sfx_buttons[2].Play();
            turdCard(false);
        }
        else if(confirmationaction=="buildcard")
        {
            sfx_buttons[2].Play();
            buildCard(1);
        }
        else if(confirmationaction=="buypack")
        {
            sfx_buttons[2].Play();
            showSackCanvas();
        }
        else if(confirmationaction=="engoldenate")
        {
            sfx_buttons[2].Play();
            bagsfx[5].Play();
            engoldenateCard();
        }
        else
        {
            sfx_buttons[1].Play();
        }
    }

    /// <summary>
    /// Acts only for "multiturd", removing every duplicate and keeping one copy.
    /// </summary>
    public void clickConfirmationOkSecond()
    {
        if(confirmationaction=="multiturd")
        {
            sfx_buttons[2].Play();
            turdCard(true);
        }
        hideConfirmationCanvas();
    }

    /// <summary>
    /// Cancelling a sack purchase reverses the music change made in buyPack.
    /// </summary>
    public void clickConfirmationCancel()
    {
        sfx_buttons[0].Play();
        if (confirmationaction == "buypack")
        {
            fadeMus(1,false);
            fadeMus(0,true);
        }
        hideConfirmationCanvas();
    }

    /// <summary>
    /// Takes the price of every chosen sack in one 1.5 s tween, e.g. 3 sacks from 1500 toots leaves
    /// 3. It also resets the opened counter so moveAwayOpenedCards counts this purchase from zero.
    /// </summary>
    private void showSackCanvas()
    {
        AchievementSetter.setAchievement("CARD_SACK");

        multipurchase_opened_sacks = 0;
        bagsfx[8].Play();

        ParticleSystem.EmissionModule coinem = coinp.emission;
        coinem.rateOverTime = 10;
        
        
        LeanTween.value((float)currency_toots,(float)currency_toots-(pack_cost*multipurchase_chosenpacks),1.5f).setOnUpdate(
            (float val) =>
            {
                currency_toots = Mathf.FloorToInt(val);
                setTootsAndTurds();
                
            }
        );

        Invoke("stopcoinparts",1.5f);

        fadeMus(1,false);
        beginSackPhase(false);
    }

    /// <summary>
    /// State 999 holds while the sack appears. startSackDrop makes it clickable after 1.5 s for the
    /// first sack, or 0.25 s for later ones.
    /// </summary>
    private void beginSackPhase(bool fastdrop)
    {
        sackclickcount=0;
        screenstate=999;
        sackcanvas.SetActive(true);
        clicksacktext.GetComponent<Text>().color=new Color(1,1,1,0);
        sackcg.alpha = 0;        

        // The sack starts above and in front, then drops to y -140 with a bounce.
        thesack.transform.localPosition = new Vector3(-40,245,-75);
        LeanTween.alphaCanvas(sackcg,1,0.25f).setEaseInOutQuart();
        if(!fastdrop)
        {
            Invoke("startSackDrop",1.5f);
        }
        else
        {
            Invoke("startSackDrop",0.25f);
        }
        
    }

    private void startSackDrop()
    {
        screenstate=5;
        LeanTween.alphaText(clicksacktext.rectTransform,0.5f,1f).setEaseInOutQuart();
        LeanTween.moveLocalY(thesack,-140f,0.75f).setEaseOutBounce();
        bagsfx[7].Play();
    }

    private void stopcoinparts()
    {
        ParticleSystem.EmissionModule coinem = coinp.emission;
        coinem.rateOverTime = 0;
    }

    /// <summary>
    /// Works only in state 5. Each of the five clicks plays bagsfx 0–4 and jolts the sack with a
    /// random rotation and width, smaller with reduced flashing, before it eases back to 9×9×9
    /// facing Y 180.
    /// </summary>
    public void clickTheSack()
    {
        if(screenstate==5)
        {
            bagsfx[sackclickcount].Play();
            sackclickcount++;
            float rand1 = Random.Range(0,40);
            float rand2 = Random.Range(0,40);
            float rand3 = Random.Range(-40,40);
            
            if (GlobalVariables.localsettings.acc_reduceflashing)
            {
                rand1 *= 0.1f;
                rand2 *= 0.1f;
                rand3 *= 0.1f;
                thesack.transform.localScale=new Vector3(9.25f,9.25f,9.25f);
            }
            else
            {
                thesack.transform.localScale=new Vector3(Random.Range(10f,24f),9,9);
            }
            thesack.transform.localEulerAngles=new Vector3(rand1,160+rand2,rand3);
            LeanTween.rotateLocal(thesack,new Vector3(0,180,0),0.25f).setEaseOutQuart();
            LeanTween.scale(thesack,new Vector3(9,9,9),0.1f).setEaseOutQuart();
        }

        // On the fifth click it sets state 4, hides the sack and currency, draws the cards, shows
        // them and saves.
        if(sackclickcount>4)
        {
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                sackp.emission.SetBursts(new ParticleSystem.Burst[]{ new ParticleSystem.Burst(0f,30)});
                sackp.Play();
            }
            screenstate=4;
            sackclickcount=0;
            sackcg.alpha=0;
            sackcanvas.SetActive(false);
            fadeCurrencyCanvas(0);
            pickRandomCards();
            showFlippyCards();
            tryToSaveCollection();
        }
    }

    private void hideConfirmationCanvas()
    {
        confirmcanvasopen=false;
        confirmcanvasobj.SetActive(false);
        confirmcanvasgrp.alpha=0;
    }

    /// <summary>
    /// Normal cards pay 100 + Random.Range(0,100), 100–199 each. Gold cards pay 375 each, with a
    /// 1-in-7 chance of 5×, 1875, which also sets DEDEDE to show the bonus marker. For example, two
    /// gold copies with one bonus give 2250; the sum and the total are both capped at 999,999,999.
    /// </summary>
    private void addTurds(int numcards)
    {
        int maxcurrency = 999999999;
        int curbef = currency_turds;
        int num_turds_to_add=0;
        bool DEDEDE = false;
        if(!turded_card_was_gold)
        {
            for(int a=0;a<numcards;a++)
            {
                int random_turd = 100+Random.Range(0,100);
                num_turds_to_add+=random_turd;
                if(num_turds_to_add>maxcurrency)
                {
                    num_turds_to_add=maxcurrency;
                }
            }
        }
        else if(turded_card_was_gold)
        {
            for(int a=0;a<numcards;a++)
            {
                int gold_turd_amount = 375;
                if(Random.Range(0,7)==0)
                {
                    gold_turd_amount*=5;
                    DEDEDE=true;
                }
                num_turds_to_add+=gold_turd_amount;
                if(num_turds_to_add>maxcurrency)
                {
                    num_turds_to_add=maxcurrency;
                }
            }
        }
        
        if( ( currency_turds + (num_turds_to_add) ) <= maxcurrency)
        {
            currency_turds += (num_turds_to_add);
        }
        else
        {
            currency_turds = maxcurrency;
        }

        // The popup scales in and spins three turns, squashes flat after 1 s, and then hides its
        // container.
        turd_amount_obj[0].SetActive(true);
        turd_amount_obj[2].SetActive(DEDEDE);
        turd_amount_obj[1].transform.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(0,0,0);
        turd_amount_obj[1].transform.localScale=new Vector3(0.0001f,0.0001f,1f);
        LeanTween.scale(turd_amount_obj[1],new Vector3(1,1,1),0.5f).setEaseOutBack();
        LeanTween.rotateAroundLocal(turd_amount_obj[1],new Vector3(0,0,1),1080,0.75f).setEaseOutQuart();
        LeanTween.scale(turd_amount_obj[1],new Vector3(2,0.000001f,1),0.25f).setDelay(1f).setEaseInQuart().setOnComplete(()=>
        {
            turd_amount_obj[0].SetActive(false);
        });

        turd_amount_txt[0].text="+" + num_turds_to_add.ToString("n0");
        turd_amount_txt[1].text="+" + num_turds_to_add.ToString("n0");

        // Only the counter text counts up from the old total; currency_turds already holds the new
        // value.
        tweenTurdVal(curbef, currency_turds);
    }

    // Update is called once per frame
    void Update()
    {
        // Candle charge drains 1 per second and is clamped at 0.
        if(demonsummon>0)
        {
            demonsummon-=Time.deltaTime;
        }
        else if(demonsummon<0)
        {
            demonsummon=0;
        }
        // Grid mode with no demon panel or picker: Escape leaves the scene, and idle shakes run.
        if(screenstate==1 && !demoncanvas.activeSelf && !purchasemultiplecanvasobj.activeSelf)
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                clickBack();
            }

            shakecount -= Time.deltaTime;
            if(shakecount<=0)
            {
                // The next shake comes 7–12 s later. Only cards 22 and 45 shake, only when owned,
                // and one of them is picked at random.
                shakecount = Random.Range(7,13);
                if (cardstatus[22] > 0 || cardstatus[45] > 0)
                {
                    List<int> thedos = new List<int>();
                    if (cardstatus[22] > 0)
                    {
                        thedos.Add(22);
                    }
                    if (cardstatus[45] > 0)
                    {
                        thedos.Add(45);
                    }
                    int randidex = Random.Range(0,thedos.Count);
                    GameObject griddo = allgridcards[thedos[randidex]];
                    
                    // Three short ping-pong tweens nudge and tilt the card, and one of two shake
                    // sounds plays with pitch varied by up to 0.2.
                    LeanTween.moveLocalY(griddo,griddo.transform.localPosition.y + 0.05f, 0.04f).setEaseOutQuart().setLoopCount(4).setLoopPingPong();
                    LeanTween.rotateX(griddo,Random.Range(-20,20),0.05f).setEaseOutQuart().setLoopCount(4).setLoopPingPong();
                    LeanTween.rotateY(griddo,Random.Range(-20,20),0.05f).setEaseOutQuart().setLoopCount(4).setDelay(0.1f).setLoopPingPong();

                    AudioSource shakeaud = sfx_shakecard[0];
                    if(Random.Range(0,100)>50)
                    {
                        shakeaud=sfx_shakecard[1];
                    }
                    shakeaud.pitch=1+Random.Range(-0.2f,0.2f);
                    shakeaud.Play();
                    shakeaud =null;

                    thedos = null;
                }
            }
        }
        else if(screenstate==2)
        {
            // Zoom mode: Escape closes the card unless the confirmation popup is open, and the
            // backgrounds rotate 20 degrees per second.
            if(Input.GetKeyDown(KeyCode.Escape) && !confirmcanvasobj.activeSelf)
            {
                clickCloseButton();
            }

            cardbg1.transform.Rotate(new Vector3(0,0,-20*Time.deltaTime));
            cardbg2.transform.Rotate(new Vector3(0,0,-20*Time.deltaTime));

            // The horizontal offset is clamped to ±0.5, giving a Y rotation of ±45°, e.g. the
            // mouse at three quarters of the width gives 0.25 → -22.5°. The vertical offset is not
            // clamped and is multiplied by 25 on X.
            float xthing = (Input.mousePosition.x/Screen.width)-0.5f;
            if (xthing < -maxmousepos)
            {
                xthing = -maxmousepos;
            }
            else if (xthing > maxmousepos)
            {
                xthing = maxmousepos;
            }
            float ything = (Input.mousePosition.y/Screen.height)-0.5f;

            // Card 36 with 10 or more copies, or gold, adds a 0.1° wobble whose phase advances 50
            // radians per second.
            if(zoomedcard == 36 && cardstatus[zoomedcard] >= 10 || zoomedcard == 36 && GlobalVariables.localsave.cardcollectionstatus_gold[36]>0)
            {
                largecard.transform.eulerAngles=new Vector3(ything*25f+Mathf.Sin(cardshake+0.3f)*0.1f,Mathf.Sin(cardshake+0.6f)*0.1f + xthing*-90f,Mathf.Sin(cardshake)*0.1f);
                cardshake+=Time.deltaTime*50;
                if(cardshake>6.282f)
                {
                    cardshake=0;
                }
            }
            else
            {
                largecard.transform.eulerAngles=new Vector3(ything*25f,xthing*-90f,0);
            }
        }
        else
        {
            // State 99 keeps the backgrounds rotating during locked animations.
            if(screenstate==99)
            {
                cardbg1.transform.Rotate(new Vector3(0,0,-20*Time.deltaTime));
                cardbg2.transform.Rotate(new Vector3(0,0,-20*Time.deltaTime));
            }
        }
    }

    private void logMessage(string msg)
    {
    }

    /// <summary>
    /// Track 0 is bgmus1 at full volume and track 1 is bgmus2 at 0.3, each fading over 0.25 s.
    /// Track 2 only restarts bgmus3 from the beginning, when menu music is on, or stops it, without
    /// a fade.
    /// </summary>
    private void fadeMus(int track, bool fadein)
    {
        if(track==2 && fadein == true)
        {
            if(GlobalVariables.menu_music)
            {
                bgmus3.time=0;
                bgmus3.Play();
            }
        }
        else if(track==2 && fadein == false)
        {
            bgmus3.Stop();
        }

        float vol = 1;
        AudioSource thetrack = new AudioSource();
        if(track==0)
        {
            thetrack=bgmus1;
        }
        else if(track==1)
        {
            vol=0.3f;
            thetrack=bgmus2;
        }

        float fromvol=vol;
        float tovol=0;

        if(fadein==true)
        {
            fromvol=0;
            tovol=vol;
        }
        if (track != 2)
        {
            LeanTween.value(fromvol,tovol,0.25f).setOnUpdate(
                (float val) =>
                {   
                    thetrack.volume=val;
                }
            );
        }
    }

    /// <summary>
    /// Changes only the text, flooring the tweened value each frame over 0.75 s.
    /// </summary>
    private void tweenTurdVal(int startval, int endval)
    {
        LeanTween.value((float)startval,(float)endval,0.75f).setEaseInOutQuad().setOnUpdate(
            (float val) =>
            {
                turdcounter.text = Mathf.Floor(val).ToString("n0") + " " + currency_strings[1];
            }
        );
    }
}
