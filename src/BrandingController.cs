/*
 * Runs the startup branding screen. Start loads settings, applies the locale, cursor and mixer
 * volumes, builds track collections and lists any track load errors. It then either opens a
 * first-run Mac resolution popup or schedules the logo sequence. The popup's option clicks write
 * resolution fields into GlobalVariables.localsettings and apply them, and confirming saves them
 * and starts the same logo sequence. The logo sequence chains the save-icon animation and the
 * warning card through timed Invoke calls and ends in killandload. A shared click timer, counted
 * down in Update, paces the popup buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Newtonsoft.Json;

public class BrandingController : MonoBehaviour
{
    [Header("DEV MODE")]
    public bool devmode;

    [Header("---")]

    [Header("LOCALIZATION")]

    public bool force_locale_change;
    /// <summary>
    /// Index into LocalizationSettings.AvailableLocales.Locales, used only when force_locale_change
    /// is set, so it must be within that list's range.
    /// </summary>
    public int locale_index = new int();

    [Header("---")]


    public AudioMixer mastervol;

    [SerializeField] GameObject hwlogo;
    [SerializeField] CanvasGroup[] hwlogo_cgs;
    CanvasGroup hwlogocg;

    public CanvasGroup epwarningcg;
    public GameObject epwarningtxt1, epwarningtxt2;

    public GameObject hwtext;
    CanvasGroup hwtextcg;

    public SaveIconAnimator saveanim;

    [SerializeField] GameObject sfx_gameobject;

    /// <summary>
    /// Replaced in initMacSettingsPopup by the AudioSources on sfx_gameobject; index 0 is the
    /// option click sound and index 1 the confirm sound.
    /// </summary>
    AudioSource[] allsfx = new AudioSource[2];

    public GameObject first_time_mac_popup;
    public GameObject[] first_time_setup_objects = new GameObject[4];
    /// <summary>
    /// Slot 0 holds the aspect choice (option 0 or 1) and slot 1 the size choice (option 2 or 3);
    /// each reads 0 or 1 and together they pick the resolution.
    /// </summary>
    int[] mac_selections = new int[2];

    public GameObject failed_to_load_error;
    public GameObject prefab_trackloaderror;
    public Transform container_trackloaderrors;

    /// <summary>
    /// Debounce for the popup buttons: clicks are accepted only while it is exactly 0, which Update
    /// guarantees by clamping it.
    /// </summary>
    float first_time_clicktimer;

    public TrackCollections track_collections_builder;
    public ExternalParameterFinder paramfinder;
    public CustomCursor cursor_script;

    void Start()
    {
        if (SteamManager.Initialized)
        {
            string steam_persona_name = Steamworks.SteamFriends.GetPersonaName();

        }

        Application.runInBackground = true;

        hwlogocg = hwlogo.transform.GetComponent<CanvasGroup>();
        hwtextcg = hwtext.transform.GetComponent<CanvasGroup>();
        hwlogocg.alpha = 0f;
        hwtextcg.alpha = 0f;

        first_time_mac_popup.SetActive(false);

        // Taken before tryToLoadSettings, because the Mac popup must only appear when no settings
        // existed before this run.
        bool settingsexist = SaverLoader.doSettingsExist();

        SavedSettings ls = SaverLoader.tryToLoadSettings(true);
        if (ls == null)
        {
            Debug.Log("For some reason, could not create new settings at first run...");
        }

        if (force_locale_change)
        {
            // The reads of GlobalVariables.localsettings from here on come after the load attempt
            // above.
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[locale_index];
        }

        cursor_script.forceCursorOnOrOff(!GlobalVariables.localsettings.disable_custom_cursor);

        // Volumes are turned into mixer values on a log scale: a maxvolume of 0.5 gives log10(0.5)
        // × 40 ≈ -12.04, and 1.0 gives 0.
        mastervol.SetFloat("mastervol", Mathf.Log10(GlobalVariables.localsettings.maxvolume) * 40f);
        //other volume stuff
        mastervol.SetFloat("trombvol", Mathf.Log10(GlobalVariables.localsettings.maxvolume_tromb) * 60f + 12);
        // The tromb curve is steeper and offset, so 1.0 gives 12 and 0.5 gives about -6.06. The
        // airhorn curve is linear: 1.0 gives 0 and 0.5 gives -40.
        mastervol.SetFloat("airhornvol", (GlobalVariables.localsettings.maxvolume_airhorn - 1f) * 80f);

        track_collections_builder.buildTrackCollections(false);

        if (track_collections_builder.track_loading_errors.Count > 0)
        {
            displayLoadingErrors(track_collections_builder.track_loading_errors);
        }

        paramfinder.searchForParams("tchamp_launchparameters.json");

        failed_to_load_error.SetActive(false);

        if (GlobalVariables.build_target == "mac" && !settingsexist)
        {
            initMacSettingsPopup();
        }
        else
        {
            if (devmode || GlobalVariables.skipbrandingscreen)
            {
                // Dev mode and the skip flag go straight to the next scene after one second and
                // bypass the whole logo sequence.
                Invoke("killandload", 1f);
            }
            else
            {
                Invoke("doSollaNoAnim", 0.75f);
            }
        }
    }

    /// <summary>
    /// Destroys any previous error entries, then creates one prefab per error with a staggered
    /// reveal; for example, the fourth entry (i = 3) shows after 0.6 s.
    /// </summary>
    void displayLoadingErrors(List<TrackCollections.TrackLoadErrors> error_list)
    {

        foreach (Transform t in container_trackloaderrors)
        {
            Destroy(t.gameObject);
        }

        for (int i = 0; i < error_list.Count; i++)
        {
            GameObject g = Instantiate(prefab_trackloaderror, container_trackloaderrors);
            g.name = "customtrack_loaderror" + i;
            CustomTrackErrorDisplay td = g.transform.GetComponent<CustomTrackErrorDisplay>();
            td.showError(i * 0.2f);
            td.populateError(error_list[i].track_path, error_list[i].error_code);
        }
    }

    public void clickQuit()
    {
        // The Steam API is shut down before the application quits.
        Steamworks.SteamAPI.Shutdown();
        Application.Quit();
    }

    /// <summary>
    /// Plays the logo sequence on a fixed timeline measured from the moment it is called. The sound
    /// on child 0 plays at 0.05 s and the logo settles from 0.47 to 0.45 scale. At 0.9 s the logo
    /// rises and the text appears, and at 2 s both fade and slide off while the save icon animates.
    /// The warning card starts at 5.05 s, and its exit, 4.25 s later plus 0.35 s, ends near 9.65 s.
    /// That is just before killandload runs at 9.8 s.
    /// </summary>
    void doSollaNoAnim()
    {
        transform.GetChild(0).GetComponent<AudioSource>().PlayDelayed(0.05f);

        hwlogocg.alpha = 1f;
        hwlogo.transform.localScale = new Vector3(0.47f, 0.47f, 1f);
        LeanTween.scale(hwlogo, new Vector3(0.45f, 0.45f, 1f), 0.75f).setEaseOutQuart();
        // hwlogo_cgs[1] flashes from 0.1 up to 0.35 alpha and decays to 0.05; at 1 s it stretches
        // to 4×2 and fades to 0.
        hwlogo_cgs[1].alpha = 0.1f;
        LeanTween.alphaCanvas(hwlogo_cgs[1], 0.35f, 0.15f).setEaseOutQuad().setOnComplete(delegate () {
            LeanTween.alphaCanvas(hwlogo_cgs[1], 0.05f, 0.8f).setEaseInQuad();
        });
        LeanTween.scale(hwlogo_cgs[1].gameObject, new Vector3(4f, 2f, 1f), 0.4f).setDelay(1f).setEaseInOutQuad();
        LeanTween.alphaCanvas(hwlogo_cgs[1], 0f, 0.6f).setDelay(1f).setEaseInOutQuad();

        // hwlogo_cgs[2] is shown only between the start and about 1.3 s, while hwlogo_cgs[0] fades
        // in from 0.9 s, so the two cross over.
        LeanTween.alphaCanvas(hwlogo_cgs[2], 1f, 0.5f).setEaseInOutQuad();
        LeanTween.alphaCanvas(hwlogo_cgs[2], 0f, 0.4f).setEaseInOutQuad().setDelay(0.9f);

        LeanTween.alphaCanvas(hwlogo_cgs[0], 1f, 0.4f).setEaseInOutQuad().setDelay(0.9f);

        LeanTween.moveLocalY(hwlogo, 50f, 0.6f).setEaseInOutQuint().setDelay(0.9f);
        LeanTween.moveLocalY(hwtext, -230f, 0.6f).setEaseInOutQuint().setDelay(0.9f);
        LeanTween.alphaCanvas(hwtextcg, 1f, 0.6f).setEaseInOutQuart().setDelay(0.9f);

        LeanTween.alphaCanvas(hwlogocg, 0f, 0.5f).setEaseInOutQuart().setDelay(2f);
        LeanTween.alphaCanvas(hwtextcg, 0f, 0.5f).setEaseInOutQuart().setDelay(2f);

        LeanTween.moveLocalY(hwtext, -570f, 0.5f).setEaseInQuint().setDelay(2f);
        LeanTween.moveLocalY(hwlogo, 810f, 0.5f).setEaseInQuint().setDelay(2f);

        Invoke("savewarning", 2f);
        Invoke("epwarning", 5.05f);

        Invoke("killandload", 9.8f);
    }

    /// <summary>
    /// Opens the popup by scaling it up from almost flat. It preselects options 0 and 2 to match
    /// the zeroed mac_selections, which is the first slot of each pair.
    /// </summary>
    void initMacSettingsPopup()
    {
        allsfx = sfx_gameobject.transform.GetComponents<AudioSource>();
        first_time_mac_popup.transform.localScale = new Vector3(1f, 0.001f, 1f);
        first_time_mac_popup.SetActive(true);
        LeanTween.scaleY(first_time_mac_popup, 1f, 0.15f).setEaseOutQuart();

        checkItem(0);
        checkItem(2);
        mac_selections = new int[2];
    }

    /// <summary>
    /// Each option updates one slot of mac_selections and derives the resolution from both slots.
    /// For example, choosing option 1 and then option 3 gives 1920×1080 with fullscreenmode 1.
    /// Options 0 and 1 change only the width and height, while options 2 and 3 also set
    /// fullscreenmode. The settings are applied right away but are saved only in applyMacSettings.
    /// </summary>
    public void clickFirstTimeSetupOption(int whichoption)
    {

        if (first_time_clicktimer == 0f)
        {
            // Blocks further clicks for a quarter second.
            first_time_clicktimer = 0.25f;
            allsfx[0].Play();

            checkItem(whichoption);

            if (whichoption == 0)
            {
                mac_selections[0] = 0;
                if (mac_selections[1] == 0)
                {
                    GlobalVariables.localsettings.res_w = 1280;
                    GlobalVariables.localsettings.res_h = 800;
                }
                else if (mac_selections[1] == 1)
                {
                    GlobalVariables.localsettings.res_w = 1920;
                    GlobalVariables.localsettings.res_h = 1200;
                }
            }
            else if (whichoption == 1)
            {
                mac_selections[0] = 1;
                if (mac_selections[1] == 0)
                {
                    GlobalVariables.localsettings.res_w = 1280;
                    GlobalVariables.localsettings.res_h = 720;
                }
                else if (mac_selections[1] == 1)
                {
                    GlobalVariables.localsettings.res_w = 1920;
                    GlobalVariables.localsettings.res_h = 1080;
                }
            }
            else if (whichoption == 2)
            {
                mac_selections[1] = 0;

                if (mac_selections[0] == 0)
                {
                    GlobalVariables.localsettings.res_w = 1280;
                    GlobalVariables.localsettings.res_h = 800;
                    GlobalVariables.localsettings.fullscreenmode = 3;
                }
                else if (mac_selections[0] == 1)
                {
                    GlobalVariables.localsettings.res_w = 1280;
                    GlobalVariables.localsettings.res_h = 720;
                    GlobalVariables.localsettings.fullscreenmode = 3;
                }

            }
            else if (whichoption == 3)
            {
                mac_selections[1] = 1;

                if (mac_selections[0] == 0)
                {
                    GlobalVariables.localsettings.res_w = 1920;
                    GlobalVariables.localsettings.res_h = 1200;
                    GlobalVariables.localsettings.fullscreenmode = 1;
                }
                else if (mac_selections[0] == 1)
                {
                    GlobalVariables.localsettings.res_w = 1920;
                    GlobalVariables.localsettings.res_h = 1080;
                    GlobalVariables.localsettings.fullscreenmode = 1;
                }
            }

            SaverLoader.applySavedSettings(GlobalVariables.localsettings);

        }

        
    }

    void Update()
    {
        // Counts the debounce down and clamps it at 0, so the exact equality checks in the click
        // handlers can succeed again.
        if (first_time_clicktimer > 0f)
        {
            first_time_clicktimer -= Time.deltaTime;
            if (first_time_clicktimer < 0f)
            {
                first_time_clicktimer = 0f;
            }
        }
    }

    public void applyMacSettings ()
    {

        if (first_time_clicktimer == 0f)
        {
            // A large value so that no popup button responds for the rest of the popup's closing
            // animation.
            first_time_clicktimer = 999f;
            allsfx[1].Play();
            SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);
            LeanTween.scaleY(first_time_mac_popup, 0.001f, 0.15f).setEaseInQuart().setOnComplete(applyAndKillMacPopup);
        }
        

    }

    void applyAndKillMacPopup()
    {
        first_time_mac_popup.SetActive(false);
        // The logo sequence starts 1.5 s after the popup has closed.
        Invoke("doSollaNoAnim", 1.5f);

    }

    /// <summary>
    /// Highlights one option with a pop-in scale, full-white icon (child 0) and label (child 1),
    /// and shows its check mark (child 2). It then unchecks the other option in its pair, since 0
    /// pairs with 1 and 2 pairs with 3.
    /// </summary>
    void checkItem(int whichitem)
    {
        GameObject g = first_time_setup_objects[whichitem];
        g.transform.localScale = new Vector3(1.25f, 1.25f, 2f);
        LeanTween.scale(g, new Vector3(1f, 1f, 1f), 0.1f).setEaseOutQuint();
        g.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f);
        g.transform.GetChild(1).GetComponent<Text>().color = new Color(1f, 1f, 1f);
        g.transform.GetChild(2).gameObject.SetActive(true);
        g.transform.GetChild(2).localScale = new Vector3(2f, 3f, 2f);
        LeanTween.scale(g.transform.GetChild(2).gameObject, new Vector3(1f, 1f, 1f), 0.15f).setEaseOutQuint();
        int toother = new int();

        if (whichitem == 0)
        {
            toother = 1;
        }
        else if (whichitem == 1)
        {
            toother = 0;
        }
        else if (whichitem == 2)
        {
            toother = 3;
        }
        else if (whichitem == 3)
        {
            toother = 2;
        }

        unCheckItem(toother);
    }

    /// <summary>
    /// Greys out the icon and label at 0.65 alpha and hides the check mark.
    /// </summary>
    void unCheckItem(int whichitem)
    {
        GameObject g = first_time_setup_objects[whichitem];
        g.transform.GetChild(0).GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.65f);
        g.transform.GetChild(1).GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 0.65f);
        g.transform.GetChild(2).gameObject.SetActive(false);
    }

    void savewarning()
    {
        saveanim.animateSave();
    }

    void epwarning()
    {

        track_collections_builder.checkForDuplicateTrackref("", "");

        // The warning card fades in while its two texts grow from 0.9 to full scale, the second
        // starting 0.25 s after the first.
        LeanTween.alphaCanvas(epwarningcg, 1f, 1.25f).setEaseInOutQuart();
        epwarningtxt1.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
        epwarningtxt2.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
        LeanTween.scale(epwarningtxt1, new Vector3(1f, 1f, 1f), 0.75f).setEaseOutQuint();
        LeanTween.scale(epwarningtxt2, new Vector3(1f, 1f, 1f), 0.75f).setDelay(0.25f).setEaseOutQuint();

        // After 4.25 s both texts tip over, slide off in opposite directions and the group fades
        // out.
        LeanTween.rotateZ(epwarningtxt1, 65f, 0.35f).setDelay(4.25f).setEaseInQuart();
        LeanTween.rotateZ(epwarningtxt2, 65f, 0.35f).setDelay(4.25f).setEaseInQuart();
        LeanTween.alphaCanvas(epwarningcg, 0f, 0.35f).setDelay(4.25f).setEaseInOutQuart();
        LeanTween.moveLocalX(epwarningtxt1, -1600f, 0.35f).setDelay(4.25f).setEaseInQuart();
        LeanTween.moveLocalX(epwarningtxt2, 1600f, 0.35f).setDelay(4.25f).setEaseInQuart();
    }

    void killandload()
    {
        // Stops all running tweens, including delayed ones from the logo and warning sequences,
        // before the scene is replaced.
        LeanTween.cancelAll();

        // The playtest flag decides between the playtest scene and the save slot scene.
        if (GlobalVariables.playtest_mode) {
            SceneManager.LoadScene("playtest");
        } else {
            SceneManager.LoadScene("saveslot");
        }

        
    }
}
