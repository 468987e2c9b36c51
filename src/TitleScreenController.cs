/*
 * Runs the title screen. Start sizes the background for ultrawide or normal screens and picks a
 * title string. It then staggers the background, title and menu intro animations with timed Invoke
 * calls, and LeanTween drives the fades, moves and scales. Play and Quit both go through
 * doExitAnim, which blocks further clicks, plays an outro, and after 2.51 s either loads the home
 * scene or quits. The version label toggles a popup, and a serialized flag can jump straight to
 * the home scene from Awake.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine.Localization.Settings;
using UnityEngine.Localization;

public class TitleScreenController : MonoBehaviour
{

    /// <summary>
    /// When set, Awake loads the home scene right away, so none of the title intro plays.
    /// </summary>
    [SerializeField] private bool dev_mode = false;

    /// <summary>
    /// Picked at random in Start once the progression flag is set; index 0 is the default title.
    /// </summary>
    string[] titles = { "TROMBONE CHAMP", "BOOM PARCHMENT", "BENT MACHO ROMP", "BOOTH CRAMP MEN", "BRANCH MOM POET", "TEMP HAM BRONCO", "THROB CAMP OMEN", "PROBE CHANT MOM", "BARHOP COMMENT", "PHANTOM COMBER", "TROMBONE CHAMP", "BABOON CHAMP", "PMAHC ENOBMORT", "TENOR MOB HAM PC" };
    string[] nouns = { "Tower", "Scholar", "Giant", "Ember", "Ash", "Flame", "King", "Crown", "Queen", "Toot", "Dragon", "Vessel", "Soul", "Baboon" };
    string[] adjectives = { "Ancient", "First", "Skeletal", "Primordial", "Ashen", "Dragon's", "Demon's", "Cursed", "Fiery", "Embered" };

    [HeaderAttribute("------")]
    public GameObject sfxobj;
    AudioSource[] allsfx;
    public PostProcessingProfile titlepp;
    public GameObject titletext;
    TextMesh titletextmesh;
    public Text versiontxt;
    public GameObject subtitletext;
    TextMesh subtitletextmesh;
    public GameObject bgfog;
    public GameObject bgimg;
    public GameObject bgrainbow;
    public GameObject guiobj;
    CanvasGroup guicanvasgroup;
    public GameObject version_popup;
    [SerializeField] GameObject[] buttons;
    [SerializeField] ParticleSystem particles;
    [SerializeField] CanvasGroup loc_title_cg;
    /// <summary>
    /// Set by doExitAnim so clickPlay and clickQuit ignore every click after the first.
    /// </summary>
    bool clickedbtn = false;

    void Awake()
    {
        if (dev_mode)
        {
            loadHomeScene();
        }
    }

    void Start()
    {
        GlobalVariables.testScreenRatio();


        version_popup.SetActive(false);
        if (GlobalVariables.classroom_mode)
        {
            versiontxt.text = "C Mode";
        }
        else
        {
            versiontxt.text = "<size=14>v </size>" + Application.version;
        }

        loc_title_cg.alpha = 0;

        // Indices 1 and 2 are played below, so sfxobj needs at least three AudioSource components.
        allsfx = sfxobj.GetComponents<AudioSource>();

        // The background starts fully transparent and doBGAnim fades it in over 3 s.
        bgimg.transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);


        if (GlobalVariables.ultrawidescreen)
        {
            bgfog.transform.localPosition = new Vector3(3.1f, -6, 9);
            bgfog.transform.localScale = new Vector3(3.15f, 3f, 1);


            bgimg.transform.localScale = new Vector3(1.83f, 1.83f, 1);
            bgimg.transform.localPosition = new Vector3(0, -2f, 10);

            bgrainbow.transform.localScale = new Vector3(30f, 18f, 1);
        }
        else if (!GlobalVariables.ultrawidescreen)
        {
            bgfog.transform.localPosition = new Vector3(5f, -6, 9);
            bgimg.transform.localScale = new Vector3(1.4f, 1.4f, 1);
            bgimg.transform.localPosition = new Vector3(1.25f, -0.2f, 10);

        }
        // Intro timeline in seconds: background at 0.01, title at 0.25 and GUI at 2.2.
        Invoke("doBGAnim", 0.01f);
        // The rainbow starts low at y -12, rises to -9 in doTitleAnim, and rises to -5 on exit
        // unless flashing is reduced.
        bgrainbow.transform.localPosition = new Vector3(0, -12f, 8);

        titletextmesh = titletext.GetComponent<TextMesh>();
        if (GlobalVariables.localsave.progression_trombone_champ)
        {
            // Integer Random.Range excludes its upper bound, so the index falls in 0 to
            // titles.Length - 1.
            titletextmesh.text = titles[Mathf.FloorToInt(Random.Range(0, titles.Length))];
        }
        else
        {
            titletextmesh.text = titles[0];
        }
        // The title text starts invisible and doTitleAnim fades its alpha from 0 to 1 over 0.5 s.
        titletextmesh.color = new Color(1, 1, 1, 0);
        Invoke("doTitleAnim", 0.25f);



        // The menu stays inactive and transparent until doGUIAnim turns it on at 2.2 s.
        guiobj.SetActive(false);
        guicanvasgroup = guiobj.transform.GetComponent<CanvasGroup>();
        guicanvasgroup.alpha = 0;
        Invoke("doGUIAnim", 2.2f);
    }

    public void showVersionInfo()
    {
        // The label's parent is stretched and tilted by up to 75 degrees, then tweened back over
        // 0.14 s as a wobble on every click.
        versiontxt.transform.parent.localScale = new Vector3(1, 3, 1);
        versiontxt.transform.parent.localEulerAngles = new Vector3(0, 0, Random.Range(-75, 75));
        LeanTween.scaleY(versiontxt.transform.parent.gameObject, 1, 0.14f).setEaseOutQuart();
        LeanTween.rotateZ(versiontxt.transform.parent.gameObject, 0, 0.14f).setEaseOutQuart();

        if (!version_popup.activeSelf)
        {
            allsfx[2].Play();
            version_popup.transform.localScale = new Vector3(1, 0.0001f, 1);
            version_popup.SetActive(true);
            LeanTween.scaleY(version_popup, 1, 0.15f).setEaseOutQuart();
        }
        else if (version_popup.activeSelf && version_popup.transform.localScale.y > 0.99f)
        {
            allsfx[2].Play();
            // The popup is deactivated only after the shrink finishes, so the open branch above
            // can't fire while it is still closing.
            LeanTween.scaleY(version_popup, 0.0001f, 0.1f).setEaseInOutQuart().setOnComplete(() =>
            {
                version_popup.SetActive(false);
            });
        }
    }

    void doBGAnim()
    {
        LeanTween.alpha(bgimg, 1, 3);
        // Ping-pongs over 14 s toward the negated x read from the image's world position.
        LeanTween.moveLocalX(bgimg, bgimg.transform.position.x * -1f, 14).setEaseInOutQuad().setLoopPingPong();

        if (GlobalVariables.ultrawidescreen)
        {
            LeanTween.moveLocalY(bgimg, 0, 11).setEaseInOutQuad().setLoopPingPong();
        }
        else if (!GlobalVariables.ultrawidescreen)
        {
            LeanTween.moveLocalY(bgimg, 3.25f, 11).setEaseInOutQuad().setLoopPingPong();
        }

        LeanTween.moveLocalX(bgfog, bgfog.transform.position.x * -1f, 10).setEaseInOutQuad().setLoopPingPong();
        LeanTween.moveLocalY(bgfog, -3f, 2.5f).setEaseOutQuad();
    }

    void doTitleAnim()
    {
        // For non-English locales the title mesh moves to another position and the loc_title_cg
        // group fades in over 2 s after a 0.65 s delay.
        if (LocalizationSettings.SelectedLocale.Identifier.Code != "en")
        {
            titletext.transform.localPosition = new Vector3(0, 5.1f, 25);
            loc_title_cg.alpha = 0;
            LeanTween.alphaCanvas(loc_title_cg, 1, 2f).setDelay(0.65f);
        }
        titletext.transform.localScale = new Vector3(1.2f, 1.8f, 1);
        // Only a 1610 result gets the smaller target scale (0.9, 1.37); every other result, 1609
        // included, tweens to (1, 1.6).
        if (GlobalVariables.testScreenRatio() == 1609)
        {
            LeanTween.scale(titletext, new Vector3(1, 1.6f, 1), 3).setEaseOutQuart();
        }
        else if (GlobalVariables.testScreenRatio() == 1610)
        {
            LeanTween.scale(titletext, new Vector3(0.9f, 1.37f, 1), 3).setEaseOutQuart();
        }
        else
        {
            LeanTween.scale(titletext, new Vector3(1, 1.6f, 1), 3).setEaseOutQuart();
        }

        LeanTween.value(0, 1, 0.5f).setEaseInOutQuad().setOnUpdate((float val) =>
        {
            titletextmesh.color = new Color(1, 1, 1, val);
        });

        LeanTween.moveLocalY(bgrainbow, -9, 3).setEaseOutQuart();

        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            // Bloom starts at 80 and settles to 2 over 4 s; with reduced flashing it starts at 10
            // instead.
            LeanTween.value(80, 2, 4).setEaseInOutQuad().setOnUpdate((float val) =>
            {
                // The settings are copied out, changed and assigned back, so the profile receives
                // the new intensity each frame.
                var tempbloom = titlepp.bloom.settings;
                tempbloom.bloom.intensity = val;
                titlepp.bloom.settings = tempbloom;
            });
        }
        else
        {
            LeanTween.value(10, 2, 4).setEaseInOutQuad().setOnUpdate((float val) =>
            {
                var tempbloom = titlepp.bloom.settings;
                tempbloom.bloom.intensity = val;
                titlepp.bloom.settings = tempbloom;
            });
        }

    }

    public void clickPlay()
    {
        if (!clickedbtn)
        {
            allsfx[1].Play();
            doExitAnim("home");
        }
    }

    public void clickQuit()
    {
        if (!clickedbtn)
        {
            allsfx[1].Play();
            doExitAnim("quit");
        }
    }

    /// <summary>
    /// Public and unguarded, so calling it directly runs the outro even if it has already run.
    /// </summary>
    public void doExitAnim(string scene_dest)
    {
        clickedbtn = true;

        if (LocalizationSettings.SelectedLocale.Identifier.Code != "en")
        {
            LeanTween.alphaCanvas(loc_title_cg, 0, 0.5f);
        }

        var partemission = particles.emission;
        // A zero emission rate stops new particles, while the ones already emitted live out their
        // lifetimes.
        partemission.rateOverTime = 0;

        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            LeanTween.moveLocalY(bgrainbow, -5, 1.5f).setEaseInQuad();
        }

        LeanTween.alpha(bgimg, 0, 2.5f);
        LeanTween.alpha(bgfog, 1, 1.5f);
        LeanTween.moveLocalY(bgfog, 10, 2.5f).setEaseInQuad();

        LeanTween.alphaCanvas(guicanvasgroup, 0, 0.75f);

        LeanTween.value(1, 0, 0.75f).setEaseInOutQuad().setOnUpdate((float val) =>
        {
            titletextmesh.color = new Color(1, 1, 1, val);
        });

        // Removing the EventTrigger entries stops both buttons from reacting during the outro;
        // buttons[0] is Play and buttons[1] is Quit.
        buttons[0].transform.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Clear();
        buttons[1].transform.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Clear();
        if (scene_dest == "home")
        {
            // The chosen button pops to 1.25, then squashes to (3, near 0), while the other
            // collapses after a 0.1 s delay.
            LeanTween.scale(buttons[0], new Vector3(1.25f, 1.25f, 1), 0.2f).setEaseOutQuad().setOnComplete(() =>
            {
                LeanTween.scale(buttons[0], new Vector3(3, 0.00001f, 1), 0.15f).setEaseInQuad();
            });
            LeanTween.scale(buttons[1], new Vector3(1, 0.00001f, 1), 0.12f).setDelay(0.1f).setEaseInOutQuad();
            // The 2.51 s delay outlasts the 2.5 s background fade and fog rise, so the scene
            // changes after they finish.
            Invoke("loadHomeScene", 2.51f);
        }
        else
        {
            LeanTween.scale(buttons[1], new Vector3(1.25f, 1.25f, 1), 0.2f).setEaseOutQuad().setOnComplete(() =>
            {
                LeanTween.scale(buttons[1], new Vector3(3, 0.00001f, 1), 0.15f).setEaseInQuad();
            });
            LeanTween.scale(buttons[0], new Vector3(1, 0.00001f, 1), 0.12f).setDelay(0.1f).setEaseInOutQuad();
            Invoke("quitGame", 2.51f);
        }
    }

    void loadHomeScene()
    {
        SceneManager.LoadScene("home");
    }

    void quitGame()
    {
        // When playtest_origin is "end", quitting returns to the playtest scene instead of closing
        // the application.
        if (GlobalVariables.playtest_origin == "end")
        {
            SceneManager.LoadScene("playtest");
            return;
        }
        // The Steam API is shut down before Application.Quit.
        Steamworks.SteamAPI.Shutdown();
        Application.Quit();
    }

    void doGUIAnim()
    {

        guiobj.SetActive(true);
        LeanTween.alphaCanvas(guicanvasgroup, 1, 0.5f);
    }
}
