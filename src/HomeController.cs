/*
 * Runs the main menu scene. Start fills every settings control from GlobalVariables.localsettings,
 * sets up the LeanTween animations and picks which intro popup to show. Button clicks either slide
 * in a full panel (credits, settings, how-to-play, quit) or call fadeAndLoadScene, which chooses
 * the next scene by a numeric code. One waitforclick timer, counted down in Update, blocks clicks
 * while animations run, and scene changes raise it to 999 so input stays blocked. Edited settings
 * are copied back into localsettings when a sub-panel is saved or the settings panel closes, and
 * SaverLoader writes them to disk.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine.Audio;
using Rewired;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using System.Linq;
using SimpleFileBrowser;

/// <summary>
/// Unity calls Awake, Start and Update on this component; the public methods are targets for the
/// scene's UI events and take no argument or one int, bool or GameObject.
/// </summary>
public class HomeController : MonoBehaviour
{
	/// <summary>
	/// When set in the inspector, Awake loads the save, the settings and the level data, so the
	/// scene has that data when it is started on its own.
	/// </summary>
	public bool dev_mode = false;

	/// <summary>
	/// Set by fadeAndLoadScene and read by loadscene once the fade ends; it holds a scene code
	/// rather than always a build index, for example 999 means quit and 8 the language changer.
	/// </summary>
	int loadsceneindex;
	/// <summary>
	/// Counts clicks on the secret button; only the tenth click has an effect, because the test is
	/// for equality.
	/// </summary>
	int secretbuttoncounter;






	/// <summary>
	/// X position of the full-screen panels while hidden; changeScreenRatioElements sets it to 2650
	/// for 21:9 so the panels clear the wider screen.
	/// </summary>
	float panel_offscreen_pos = 1925f;





    // lockouts, for keeping menu busy
    float waitforclick;


    // main camera look at stuff
    [SerializeField] GameObject bgsphere;
    public GameObject champsticker;
    /// <summary>
    /// Stays null unless localsave has the trombone champ flag; Update tints the sticker only when
    /// this is set.
    /// </summary>
    UnityEngine.UI.Image champstickerimg;
    public GameObject playtest_stamp;


    // HEY, you got some SFX right here baby!
    public AudioSource sfxobj, musobj, mushowto, sfxhoverobj;
    /// <summary>
    /// playSfx indexes this array; callers pass 0 to 6, and index 2 goes to the hover source
    /// instead, so every other index in that range needs a clip.
    /// </summary>
    public AudioClip[] allsfx = new AudioClip[3];


    // changing scene fader
    public CanvasGroup screenfade, screenflash;


    // for big stuff
    public GameObject fullcanvas;
    /// <summary>
    /// Cached in Start; doFastScreenShake offsets it and then tweens fullcanvas back to the origin.
    /// </summary>
    RectTransform fullcanvasr;


    /// <summary>
    /// Indexed by main-menu button number 0 to 8; hoverbtn looks up the container, outline, label
    /// and dots by the same index.
    /// </summary>
    public GameObject[] btncontainers = new GameObject[9];
    public GameObject[] alltexcontainers = new GameObject[9];
    /// <summary>
    /// Filled in Start with child 0 of each button container; hoverbtn scales these between 0.5 and
    /// 1.01.
    /// </summary>
    GameObject[] allbtnoutlines = new GameObject[9];
    /// <summary>
    /// CanvasGroups of the texture containers, set to alpha 0 in Start; hoverbtn fades the hovered
    /// one to 1 and back to 0.
    /// </summary>
    CanvasGroup[] alldotc = new CanvasGroup[9];
    /// <summary>
    /// Picture faded in only while button 4 is hovered; img_tootmaker does the same for button 8.
    /// </summary>
    [SerializeField] CanvasGroup img_baboon;
    [SerializeField] CanvasGroup img_tootmaker;

    // "Are you sure?" window
    public GameObject canvasyesno;
    /// <summary>
    /// Seconds left to confirm a graphics change; startCountdown sets 8, Update counts it down and
    /// reverts at zero, and 0 means no countdown is running.
    /// </summary>
    float countdowntimer = 0f;
    public Text countdowntext;

    // first time pop-up (only shows the first time you're in the home screen)
    public GameObject firsttime_obj = null;
    /// <summary>
    /// Its children are the button labels in button-index order; children 1 and 4 each hold a
    /// greyed-out overlay at child 0 that the lock modes turn on.
    /// </summary>
    public GameObject allpaneltxt;
    /// <summary>
    /// Filled in Start from allpaneltxt's children, and only for indexes below its child count.
    /// </summary>
    GameObject[] paneltxts = new GameObject[9];
    public GameObject desctextobj;
    /// <summary>
    /// Update moves this leftward while descscrolling is true, which makes the description scroll.
    /// </summary>
    RectTransform desctextrect;
    /// <summary>
    /// X position where the scrolling description wraps back to 530; setDescText derives it from
    /// the text width.
    /// </summary>
    int desctxtlimit;
    bool descscrolling = false;
    Text desctext;
    public CanvasGroup desctextcanvas;
    /// <summary>
    /// Start replaces this with nine localized descriptions indexed by button number; classroom
    /// mode overwrites entry 4 and the card lock overwrites entry 1.
    /// </summary>
    string[] buttonstrings = new string[] {""};
    /// <summary>
    /// Start replaces this array with one width per description, at 50 units per character.
    /// </summary>
    int[] buttonstringlengths = new int[] {1860, 1000, 2060, 1900, 2200, 550, 760, 1650};

    /// <summary>
    /// Pulses in scale from Start and is turned toward the mouse every frame in Update.
    /// </summary>
    public GameObject trombonewheel;
    public GameObject text_tromb;
    public GameObject text_champ;


    // CREDITS PANEL
    public GameObject fullcreditspanel, allcredits, creditwave, creditdots, creditdots2;
    /// <summary>
    /// Update scrolls this vertically while scroll_credits is true.
    /// </summary>
    [SerializeField] RectTransform all_credits_rect;
    /// <summary>
    /// Update sways the first 13 entries sideways, so this array needs at least 13 rects.
    /// </summary>
    [SerializeField] RectTransform[] all_credits_group_rects;
    bool scroll_credits;
    /// <summary>
    /// Distance scrolled since the last reset; Update adds it to the start position and clears it
    /// once the end position is passed.
    /// </summary>
    float credits_scroll_amt;
    /// <summary>
    /// Units per second; clickScrollingCreditsArea sets 1200 while the area is held and 135 again
    /// on release.
    /// </summary>
    float credits_scroll_speed = 135f;
    /// <summary>
    /// changeScreenRatioElements replaces both values for each supported aspect ratio.
    /// </summary>
    float[] credits_scrollpositions = new float[] {-1150f, 4400f};	// for modifying the beginning and ending position of scrolling

    [SerializeField] RectTransform btn_open_ext_credits;


    // SETTINGS PANEL
    public AudioMixer mastervol;
    public GameObject fullsettingspanel;
    public GameObject settingswave;
    public GameObject settingsdots;
    public GameObject settingsdots2;

    public GameObject graphicspanel;
    /// <summary>
    /// Summary labels that setSettingsText rebuilds from the current control values.
    /// </summary>
    [SerializeField] Text cur_res;
    [SerializeField] Text cur_fs;
    [SerializeField] Text cur_vsync;
    [SerializeField] Text cur_latency;
    [SerializeField] Text cur_levelscrolling;
    [SerializeField] Text cur_acc_settings;

    [SerializeField] Toggle set_tog_disable_custom_cursor;
    /// <summary>
    /// changeboolcustomcursor turns the custom cursor on or off through this script as soon as the
    /// toggle changes.
    /// </summary>
    [SerializeField] CustomCursor customcursor_script;

    /// <summary>
    /// Copied from localsettings in Start and written back to localsettings by tryToSaveSettings.
    /// </summary>
    public int homescreen_latency;

    public GameObject secretpanel;


    [Header("Settings - Controls")]
    public GameObject controlspanel;				// full game object for control settings panel
    public GameObject controlspanel_keyboard;				// keyboard bindings for control settings panel
    [SerializeField] CanvasGroup controlspanel_shadow;					    // because you can't get the canvas group of the subpanel that's already turned off

    /// <summary>
    /// These are panel objects, not Toggle components: toggleOn marks one as on by activating its
    /// child 2, and other methods read that child's activeSelf as the state.
    /// </summary>
    public GameObject setting_tog_abs;
    public GameObject setting_tog_rel;
    public GameObject setting_tog_calibrate;

    [SerializeField] Toggle setting_tog_multkeysmute;               // whether or not to have multiple keys mute, or strict simon says

    public Text label_sens;
    public Text label_smooth;
    [SerializeField] Toggle set_tog_disable_mouse;
    public Text cur_controltext1;
    public Text cur_controltext2;
    public Text cur_controltext3;

    [Header("Settings - Buffer")]
    [SerializeField] Text txt_current_buffer;
    public Text label_buffer;
    public GameObject bufferpanel;

	[Header("Settings - Collections")]
    [SerializeField] GameObject customspanel;
	[SerializeField] GameObject btn_reloadcustoms;
    [SerializeField] Text txt_collections_list;						// list of all custom/workshop track collections
    [SerializeField] InputField txt_customs_path;					// path to custom track collections
    [SerializeField] InputField txt_tootmaker_path;					// path for custom track collections from toot maker
    [SerializeField] InputField txt_customsaddtl_path;				// path for custom track collections from the "additional" folder in main track collections folder
    [SerializeField] Toggle set_tog_collections_disable;			// disable custom / toot maker track collections
    [SerializeField] Toggle set_tog_collections_hidetootmaker;		// hide toot maker track collection
    [SerializeField] Toggle set_tog_collections_hidefavorites;		// hide favorites track collection
    [SerializeField] Toggle set_tog_collections_hideall;			// hide all song collection
    [SerializeField] GameObject popup_reloadcollections_full;		// pop-up box for confirming whether or not to reload collections
    [SerializeField] GameObject popup_reloadcollections_window;
    [SerializeField] GameObject popup_filereference_full;			// pop-up box for showing file locations
    [SerializeField] GameObject popup_filereference_window;
    [SerializeField] GameObject popup_steamworkshop_full;			// pop-up box for Steam Workshop help
    [SerializeField] GameObject popup_steamworkshop_window;
    [SerializeField] CanvasGroup btn_browse_workshop;
    [SerializeField] GameObject btn_additional_clear;
    [SerializeField] GameObject btn_additional_show;

    // custom tracks already loaded errors
    [SerializeField] GameObject prefab_trackloaderror;
    /// <summary>
    /// Parent of the error rows; showCustomTrackLoadingErrors destroys its children before it adds
    /// new ones.
    /// </summary>
    [SerializeField] Transform container_trackloaderrors;
    [SerializeField] GameObject panel_customerrors_full;
    [SerializeField] GameObject panel_customerrors_window;
    [SerializeField] CanvasGroup panel_customerrors_canvasgroup;
    [SerializeField] Text txt_customerrors_count;

    [SerializeField] GameObject ribbon_customerrors;
    /// <summary>
    /// Ribbon text carries the error count through the same "3" substitution used for the error
    /// panel.
    /// </summary>
    [SerializeField] Text txt_ribbon_customerrors;


    [Header("Testing Zone")]
    public GameObject controltest_camera;					// camera for the control test area
    public GameObject controltest_panel;					// game object for the control test controller panel
    public TestControlScript controltest_script;			// script that does the control test stuff
    public Text testing_zone_mouse_text;


    // current popup
    GameObject currentpopup;

    /// <summary>
    /// Child of an object that holds the LatencyController; the panel and that parent are turned on
    /// and off together.
    /// </summary>
    public GameObject latencypanel;
    public GameObject popup_accessibility;


    // HOWTOPLAY Pups
    int howto_currentpage;
    public GameObject howtoplaypanel;
    public GameObject howtowave;
    public GameObject howtodots1;
    public GameObject howtodots2;
    /// <summary>
    /// One tab per how-to page; a tab's index matches the child index in howtocontent, and the last
    /// tab awards the SCHOLAR achievement.
    /// </summary>
    public GameObject[] howtobuttons = new GameObject[0];
    public RectTransform arrowrect;
    public GameObject howtocontent;
    /// <summary>
    /// Fetched on the first activateHowToPage call and reused after that.
    /// </summary>
    RectTransform howtocontentr;
    /// <summary>
    /// Y position the incoming page starts from; activateHowToPage sets it and setPagePos applies
    /// it once the old page has left.
    /// </summary>
    float pageyval;


    // QUIT PANEL
    public GameObject fullquitpanel;

    public GameObject popup_numplayers;

    // confirmation settings thing
    public Text confirm_setting_headline;
    public Dropdown set_drp_fullscreenmode;
    public Dropdown set_drp_resolution;
    public Dropdown set_drp_framerate;
    public Dropdown set_drp_antialiasing;
    /// <summary>
    /// Revert point for the graphics controls, taken in Start and in confirmResChange;
    /// cancelResChange restores the controls from these when a change is rejected or the countdown
    /// runs out.
    /// </summary>
    int last_chosen_resolution;
    int last_chosen_screenmode;
    bool last_chosen_vsync;
    bool last_chosen_motionblur;
    int last_chosen_framerate;
    int last_chosen_antialiasing;
    public Toggle set_tog_vsync;
    public Toggle set_tog_motionblur;

    // VOLUMES SETTINGS
    public Slider set_sld_volume, set_sld_volume_tromb, set_sld_volume_airhorn, set_sld_volume_music;
    public Dropdown set_drp_baboon_qty, set_drp_baboon_pref;

    // CONTROL SETTINGS
    public Dropdown set_drp_mousecontrol;
    public Slider set_sld_mousespeed;
    public Slider set_sld_mousesmooth;

    public Text vol_label_master, vol_label_tromb, vol_label_airhorn, vol_label_music;
    public Slider set_sld_buffer;

    /// <summary>
    /// Maps a saved frame rate to its dropdown index, and getFramerateFromDropdown is the inverse.
    /// A saved rate that is not a key selects index 1, so a saved 75 shows as 60.
    /// </summary>
    Dictionary<int, int> targetFramerateValues = new Dictionary<int, int>()
    {
        { 30, 0 },
        { 60, 1 },
        { 120, 2 },
        { 144, 3 },
        { 240, 4 },
        { 360, 5 },
        { 480, 6 }
    };

    [Header("Accessibility Settings")]
    [SerializeField] Toggle set_tog_accessb_jumpscare;
    [SerializeField] Toggle set_tog_accessb_flashing;
    [SerializeField] Toggle set_tog_accessb_songbgs;
    [SerializeField] Toggle set_tog_accessb_chestclicks;
    [SerializeField] Toggle set_tog_accessb_hatches;
    [SerializeField] Toggle set_tog_accessb_nobloom;
    [SerializeField] Toggle set_tog_accessb_norainbow;
    [SerializeField] Toggle set_tog_accessb_autotoot;
    [SerializeField] Toggle set_tog_accessb_reversetootinput;

    [Header("Audio Settings")]
    [SerializeField] Toggle set_tog_mute_song_previews;
    [SerializeField] Toggle set_tog_mute_menu_music;
    [SerializeField] Toggle set_tog_mute_crowd_sounds;
    [SerializeField] Toggle set_tog_streamer_mode;
    [SerializeField] MuteBtn home_mute_button;


    public SaveIconAnimator saveanim;


    [SerializeField] UnityEngine.UI.CanvasScaler popup_playtesters_scaler;


    // EXTENDED CREDITS
    public GameObject[] credits_pages = new GameObject[0];
    /// <summary>
    /// Index into credits_pages; reset to 0 whenever the extended credits open, and moved by plus
    /// or minus 1 by the arrow buttons.
    /// </summary>
    int credits_page;
    public GameObject credits_prev_button;
    public GameObject credits_next_button;
    public CanvasGroup ext_credits_cg;
    public GameObject ext_credits_go;


    public CanvasScaler maincanscale;


    /// <summary>
    /// One selector per tooting key, in the same order as localsettings.keyboard_tooting_keys.
    /// </summary>
    public SettingsKeyboardButtonSelector[] keyboard_buttons;

    [SerializeField] GameObject keyboardPopupPanel;
    [SerializeField] CanvasGroup keyboardPopupPanelCanvas;


    public GameObject[] new_content_popup_objs = new GameObject[3];		// [0] main obj, [1] text bg scroller, [2] song notes

    [Header("Language Popup")]
    [SerializeField] GameObject language_popup_obj;							// for turning off the entire language popup window
    [SerializeField] GameObject language_popup_body_obj;					// for animating the language popup window
    [SerializeField] CanvasGroup language_popupCanvas;						// for fading the language popup window
    public GameObject[] language_buttons;									// all of the buttons

    int previous_language_index;											// previous language, so we check if it will be the same as the current one
    int new_language_index;													// new language chosen, for showing the confirmation popup!

    [Header("Language Confirmation Popup")]
    [SerializeField] GameObject language_popup_fullobj;							// for turning off the entire language popup window
    [SerializeField] GameObject language_popup_mainpanel;
    [SerializeField] Text language_popup_text_obj;
    [SerializeField] Text language_popup_ok_obj;
    [SerializeField] Text language_popup_cancel_obj;

	/// <summary>
	/// changeLanguage swaps the entry key of these three to the suffix of the language being chosen
	/// before the confirmation popup reads them.
	/// </summary>
	[SerializeField] LocalizedString language_popup_text;
	[SerializeField] LocalizedString language_popup_ok;
	[SerializeField] LocalizedString language_popup_cancel;

    /// <summary>
    /// Start fills this in a fixed order that getSettingsText and changebool index into: 0 on, 1
    /// off, 2 sensitivity, 3 smoothing, 4 to 7 mouse directions, 8 settings header, 9 to 12 screen
    /// modes, 13 vsync, 14 timing, 15 to 17 scroll mode, 18 audio buffer, 19 accessibility count.
    /// </summary>
    string[] localized_settings_strings;

	// string localization
    [SerializeField] StringLocalizer string_localizer;
    [SerializeField] StringLocalizer string_localizer_settings;




    /// <summary>
    /// Runs before Start, so in dev_mode the save and the settings are already in GlobalVariables
    /// when Start reads localsave and localsettings.
    /// </summary>
    private void Awake()
    {
    	if (dev_mode)
    	{
			SaverLoader.loadSavedGame();
			SaverLoader.tryToLoadSettings(false);
		    SaverLoader.loadLevelData();
		    GlobalVariables.show_keyboard_binding_message = true;
		}
    }



    // Use this for initialization
    void Start()
    {
    	// initialize screen ratio elements
    	changeScreenRatioElements();						

    	// Maps the active locale code to a language button index. Regional variants share an index
    	// (en-GB with en, es-419 with es, fr-CA with fr, pt with pt-BR), and any other code falls
    	// back to English at index 0.
    	string the_lang = LocalizationSettings.SelectedLocale.Identifier.Code;
    	if (the_lang == "en" || the_lang == "en-GB")
    	{
    		previous_language_index = 0;
    	}
    	else if (the_lang == "ja")
    	{
    		previous_language_index = 1;
    	}
    	else if (the_lang == "es" || the_lang == "es-419")
    	{
    		previous_language_index = 2;
    	}
    	else if (the_lang == "de")
    	{
    		previous_language_index = 3;
    	}
    	else if (the_lang == "fr" || the_lang == "fr-CA")
    	{
    		previous_language_index = 4;
    	}
    	else if (the_lang == "it")
    	{
    		previous_language_index = 5;
    	}
    	else if (the_lang == "zh-Hans")
    	{
    		previous_language_index = 6;
    	}
    	else if (the_lang == "pt-BR" || the_lang == "pt")
    	{
    		previous_language_index = 7;
    	}
    	else if (the_lang == "zh-Hant")
    	{
    		previous_language_index = 8;
    	}
    	else if (the_lang == "ko")
    	{
    		previous_language_index = 9;
    	}
    	else
    	{
    		the_lang = "en";
    		previous_language_index = 0;
    	}

    	// language highlighter
    	language_buttons[previous_language_index].transform.GetChild(2).gameObject.SetActive(true);

    	try
    	{
    		// Removes the EventTrigger from the current language's button so that button no longer
    		// fires its triggers; the empty catch discards any exception from this line.
    		Destroy(language_buttons[previous_language_index].transform.GetComponent<EventTrigger>());
    	}
    	catch
    	{

    	}


		// all button contents
    	buttonstrings = new string[] {
    			string_localizer.getLocalizedText("main_menu_play_description"),			// single player
    			string_localizer.getLocalizedText("main_menu_collect_description"),			// card menu
    			string_localizer.getLocalizedText("main_menu_quit_description"),			// quit
    			string_localizer.getLocalizedText("main_menu_free_description"),			// freeplay
    			string_localizer.getLocalizedText("main_menu_baboon_description"),			// baboons and bosses
    			string_localizer.getLocalizedText("main_menu_credits_description"),			// credits
    			string_localizer.getLocalizedText("main_menu_settings_description"),		// settings
    			string_localizer.getLocalizedText("main_menu_info_description"),			// how to play
    			string_localizer.getLocalizedText("main_menu_tootmaker_description")		// tootmaker
    		};

	    // Entries must stay in the order listed at the field; inserting one shifts every later
	    // index that getSettingsText and changebool use.
	    localized_settings_strings = new string[] {
	    		string_localizer_settings.getLocalizedText("settings_toggle_on"),
                string_localizer_settings.getLocalizedText("settings_toggle_off"),
                string_localizer_settings.getLocalizedText("settings_switch_sensitivity_subhead"),
                string_localizer_settings.getLocalizedText("settings_smoothing"),
                string_localizer_settings.getLocalizedText("settings_mousedir_00"),
                string_localizer_settings.getLocalizedText("settings_mousedir_01"),
                string_localizer_settings.getLocalizedText("settings_mousedir_02"),
                string_localizer_settings.getLocalizedText("settings_mousedir_03"),
                string_localizer_settings.getLocalizedText("settings_settings_header"),
                string_localizer_settings.getLocalizedText("settings_fullscreen_02"),
                string_localizer_settings.getLocalizedText("settings_fullscreen_03"),
                string_localizer_settings.getLocalizedText("settings_fullscreen_04"),
                string_localizer_settings.getLocalizedText("settings_fullscreen_05"),
                string_localizer_settings.getLocalizedText("settings_vsync"),
                string_localizer_settings.getLocalizedText("settings_switch_timing_01"),
                string_localizer_settings.getLocalizedText("settings_scroll_00"),
                string_localizer_settings.getLocalizedText("settings_scroll_01_min"),
                string_localizer_settings.getLocalizedText("settings_scroll_02_min"),
                string_localizer_settings.getLocalizedText("setttings_audbuffer"),
                string_localizer_settings.getLocalizedText("settings_accessibility_numactive"),
	    };

    	// Widths come from character count at 50 units each; a 30-character description gives
    	// 1500, which setDescText turns into a wrap limit of -1460.
    	buttonstringlengths = new int[buttonstrings.Length];

    	for (int i = 0; i < buttonstrings.Length; i++)
    	{
    		buttonstringlengths[i] = buttonstrings[i].Length * 50;
    	}

    	// These lines assume each dropdown already has at least as many options as are written
    	// here.
    	set_drp_baboon_pref.options[0].text = string_localizer_settings.getLocalizedText("settings_baboonpref_none");
    	set_drp_baboon_pref.options[1].text = string_localizer_settings.getLocalizedText("settings_baboonpref_02");
    	set_drp_baboon_pref.options[2].text = string_localizer_settings.getLocalizedText("settings_baboonpref_03");
    	set_drp_baboon_pref.options[3].text = string_localizer_settings.getLocalizedText("settings_baboonpref_04");

    	set_drp_baboon_qty.options[0].text = string_localizer_settings.getLocalizedText("settings_allegiance_03");
    	set_drp_baboon_qty.options[1].text = string_localizer_settings.getLocalizedText("settings_allegiance_04");
    	set_drp_baboon_qty.options[2].text = string_localizer_settings.getLocalizedText("settings_allegiance_05");

    	set_drp_mousecontrol.options[0].text = string_localizer_settings.getLocalizedText("settings_mousedir_00");
    	set_drp_mousecontrol.options[1].text = string_localizer_settings.getLocalizedText("settings_mousedir_01");
    	set_drp_mousecontrol.options[2].text = string_localizer_settings.getLocalizedText("settings_mousedir_02");
    	set_drp_mousecontrol.options[3].text = string_localizer_settings.getLocalizedText("settings_mousedir_03");

        set_drp_fullscreenmode.options[0].text = string_localizer_settings.getLocalizedText("settings_fullscreen_02");
        set_drp_fullscreenmode.options[1].text = string_localizer_settings.getLocalizedText("settings_fullscreen_03");
        set_drp_fullscreenmode.options[2].text = string_localizer_settings.getLocalizedText("settings_fullscreen_04");
        set_drp_fullscreenmode.options[3].text = string_localizer_settings.getLocalizedText("settings_fullscreen_05");
        
        // Only the off option is localized; the other anti-aliasing options keep the text set in
        // the scene.
        set_drp_antialiasing.options[0].text = string_localizer_settings.getLocalizedText("settings_toggle_off");
        
        
    	// numplayers_popup
    	popup_numplayers.SetActive(false);


    	graphicspanel.SetActive(false);
    	latencypanel.SetActive(false);


        champstickerimg = null;
    	if (!GlobalVariables.localsave.progression_trombone_champ)
        {
            champsticker.SetActive(false);
        }
        else
        {
            champsticker.SetActive(true);
            champstickerimg = champsticker.transform.GetComponent<UnityEngine.UI.Image>();
        }
        playtest_stamp.SetActive(false);




        // only so BABOON shows up when it's greyed out
        allpaneltxt.transform.GetChild(4).GetChild(0).gameObject.SetActive(false);
        allpaneltxt.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);

        // if it's -class room mode-, you can't access certain things
        if (GlobalVariables.classroom_mode)
        {
            // replace strings for the baboon and cards buttons
            buttonstrings[4] = "Sorry! This feature is locked in this mode!";
            // Clearing the button image and showing the overlay at child 0 gives the locked
            // feature its greyed-out look.
            allpaneltxt.transform.GetChild(4).GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);
            allpaneltxt.transform.GetChild(4).GetChild(0).gameObject.SetActive(true);

        }

        // same with playtest mode
        if (GlobalVariables.lockcardscreen)
        {
            // replace string for the cards button
            buttonstrings[1] = "Sorry! This feature is locked in this mode!";
            allpaneltxt.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);
            allpaneltxt.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
        }







    	// offscreen pos, for the panels
    	howtoplaypanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(panel_offscreen_pos, 0, 0);
        // Each panel is parked at the offscreen X and deactivated; the show methods reactivate it
        // and slide it to x 0.
        howtoplaypanel.SetActive(false);
        fullcreditspanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(panel_offscreen_pos, 0, 0);
        fullcreditspanel.SetActive(false);
        fullsettingspanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(panel_offscreen_pos, 0, 0);
        fullsettingspanel.SetActive(false);
        fullquitpanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(panel_offscreen_pos, 0, 0);
        fullquitpanel.SetActive(false);

        // also turn this crap off
        if (canvasyesno.activeInHierarchy == true)
        {
        	canvasyesno.SetActive(false);
        }


        logMessage("INITIALIZE SETTINGS MENU!!");

    	// initialize toggles
    	changebool(set_tog_vsync, false);
    	changebool(set_tog_motionblur, false);
    	set_tog_vsync.isOn = GlobalVariables.localsettings.vsync;
    	set_tog_motionblur.isOn = GlobalVariables.localsettings.motionblur;
    	set_tog_disable_custom_cursor.isOn = GlobalVariables.localsettings.disable_custom_cursor;

    	// volumes
    	set_sld_volume.value = GlobalVariables.localsettings.maxvolume;
    	set_sld_volume_tromb.value = GlobalVariables.localsettings.maxvolume_tromb;
    	set_sld_volume_airhorn.value = GlobalVariables.localsettings.maxvolume_airhorn;
    	set_sld_volume_music.value = GlobalVariables.localsettings.maxvolume_music;
    	set_tog_mute_song_previews.isOn = !GlobalVariables.localsettings.mute_previews;  // this is weird because I did it in opposite-land
    	set_tog_mute_crowd_sounds.isOn = GlobalVariables.localsettings.mute_crowdsounds;
    	set_tog_streamer_mode.isOn = GlobalVariables.localsettings.streamer_mode;

    	// Dropdown values are the saved integers used directly as option indexes.
    	set_drp_baboon_qty.value = GlobalVariables.localsettings.baboonqty;
    	set_drp_baboon_pref.value = GlobalVariables.localsettings.baboonpref;
    	set_drp_fullscreenmode.value = GlobalVariables.localsettings.fullscreenmode;
        set_drp_antialiasing.value = GlobalVariables.localsettings.antialiasing;
        setting_tog_multkeysmute.isOn = GlobalVariables.localsettings.multiple_keys_mutes;

        // Get the corresponding value for the provided target
        if (targetFramerateValues.ContainsKey(GlobalVariables.localsettings.targetframerate))
        {
            set_drp_framerate.value = targetFramerateValues[GlobalVariables.localsettings.targetframerate];
        }
        else
        {
            set_drp_framerate.value = 1; // Default value, which is 60 according to the dictionary
        }

        // These become the revert point used by cancelResChange until a graphics change is
        // confirmed.
        last_chosen_framerate = set_drp_framerate.value;
        last_chosen_screenmode = set_drp_fullscreenmode.value;
        last_chosen_antialiasing = set_drp_antialiasing.value;
        last_chosen_vsync = set_tog_vsync.isOn;
        last_chosen_motionblur = set_tog_motionblur.isOn;


    	// latency
    	homescreen_latency = GlobalVariables.localsettings.latencyadjust;

        // accessibility settings settings
        set_tog_accessb_jumpscare.isOn = !GlobalVariables.localsettings.jumpscare;
        // Unlike jumpscare, these accessibility toggles follow their setting directly.
        set_tog_accessb_flashing.isOn = GlobalVariables.localsettings.acc_reduceflashing;
        set_tog_accessb_songbgs.isOn = GlobalVariables.localsettings.acc_disablesongbgs;
        set_tog_accessb_chestclicks.isOn = GlobalVariables.localsettings.acc_reducechestclicks;
        set_tog_accessb_hatches.isOn = GlobalVariables.localsettings.acc_unlockhatches;
        set_tog_accessb_nobloom.isOn = GlobalVariables.localsettings.acc_nochampbloom;
        set_tog_accessb_norainbow.isOn = GlobalVariables.localsettings.acc_nochamprainbow;
        set_tog_accessb_autotoot.isOn = GlobalVariables.localsettings.acc_autotoot;
        set_tog_accessb_reversetootinput.isOn = GlobalVariables.localsettings.acc_reversetootinput;

    	// setBufferValues turns the saved byte count into a slider step, and
    	// setControlPanelSettings fills the mouse controls and their labels.
    	setBufferValues();
    	setControlPanelSettings();	// control settings

        // Called once so the mixer parameters and percentage labels match the slider values just
        // loaded.
        changeVol();
        changeTrombVol();
        changeAirhornVol();
        changeMusicVol();





        // When menu_music is false both menu tracks stay stopped; setMenuMusicToggle then shows
        // the mute toggle as on.
        if (GlobalVariables.menu_music)
        {
        	musobj.Play();
        	mushowto.Play();
        }

        setMenuMusicToggle();


    	set_drp_resolution.ClearOptions();

    	List<string> reslists = new List<string>();
    	reslists.Clear();

    	// One label per supported resolution, tagged by aspect ratio: below 1.61 is marked 16:10
    	// (1920x1200 is 1.6), 2.35 and above is marked 21:9 (2560x1080 is about 2.37), and 16:9 at
    	// about 1.78 gets no tag.
    	for (int i = 0; i < GlobalVariables.all_supported_resolutions.Length; i++)
    	{
    		string temptext = "";
    		float aspectfloat = 1.0f * GlobalVariables.all_supported_resolutions[i].x / GlobalVariables.all_supported_resolutions[i].y;
    		if (aspectfloat < 1.61f)
    		{
    			temptext = " <color=#F3385A>(16:10)</color>";
    		}
    		else if (aspectfloat >= 2.35f)
    		{
    			temptext = " <color=#37A3A2>(21:9)</color>";
    		}
    		reslists.Add(GlobalVariables.all_supported_resolutions[i].x.ToString() + " x " + GlobalVariables.all_supported_resolutions[i].y.ToString () + temptext);
    	}
    	set_drp_resolution.AddOptions(reslists);
    	reslists = null;

    	// auto set the default res
    	for (int j = 0; j < GlobalVariables.all_supported_resolutions.Length; j++)
    	{
    		// Dropdown index equals the index in all_supported_resolutions. If no entry matches
    		// the saved size, the dropdown keeps its current value and last_chosen_resolution
    		// stays 0.
    		if (GlobalVariables.all_supported_resolutions[j].x == GlobalVariables.localsettings.res_w && GlobalVariables.all_supported_resolutions[j].y == GlobalVariables.localsettings.res_h)
    		{
    			logMessage ("found a matching res! index: " + j);
    			set_drp_resolution.value = j;
    			last_chosen_resolution = j;
    			break;
    		}
    	}

    	// Runs after every control is filled, because most summary lines are read from the
    	// controls rather than from localsettings.
    	setSettingsText();


    	// desctext
    	fullcanvasr = fullcanvas.GetComponent<RectTransform>();
    	desctext = desctextobj.GetComponent<Text>();
    	desctextrect = desctextobj.GetComponent<RectTransform>();




    	// Nine buttons; a slot whose texture container or button container is unassigned is
    	// skipped for that part.
    	for (int i = 0; i < 9; i++)
    	{
    		if (alltexcontainers[i])
    		{
    			alldotc[i] = alltexcontainers[i].GetComponent<CanvasGroup>();
    			alldotc[i].alpha = 0f;
    		}
    		
    		if (btncontainers[i])
    		{
    			allbtnoutlines[i] = btncontainers[i].transform.GetChild(0).gameObject;

    			// modify scale so the zoom in/out looks right
    			allbtnoutlines[i].transform.localScale = new Vector3(0.5f, 0.5f, 1f);
    		}

    		if (allpaneltxt.transform.childCount > i)
    		{
    			paneltxts[i] = allpaneltxt.transform.GetChild(i).gameObject;

    			// initialize scale same as modifier of outlines so they can zoom together later
    			allpaneltxt.transform.GetChild(i).gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    		}
    	}


    	// init some animations
    	LeanTween.scale(trombonewheel, new Vector3(0.86f, 0.86f, 1f), 0.5f).setLoopPingPong().setEaseInOutQuad();
		// Each texture container moves linearly to an offset and snaps back every 2.5 s (1.25 s
		// for index 8), so it looks like a continuous scroll; index 2 is not moved.
		LeanTween.moveLocal(alltexcontainers[0], new Vector3(98f, -227f, 0f), 2.5f).setEaseLinear().setLoopClamp();
		LeanTween.moveLocal(alltexcontainers[1], new Vector3(53f, 122f, 0f), 2.5f).setEaseLinear().setLoopClamp();
		LeanTween.moveLocal(alltexcontainers[3], new Vector3(0f, 110f, 0f), 2.5f).setEaseLinear().setLoopClamp();
		LeanTween.moveLocal(alltexcontainers[4], new Vector3(0f, 110f, 0f), 2.5f).setEaseLinear().setLoopClamp();
		LeanTween.moveLocal(alltexcontainers[5], new Vector3(0f, 110f, 0f), 2.5f).setEaseLinear().setLoopClamp();
		LeanTween.moveLocal(alltexcontainers[6], new Vector3(0f, 110f, 0f), 2.5f).setEaseLinear().setLoopClamp();
		LeanTween.moveLocal(alltexcontainers[7], new Vector3(0f, 110f, 0f), 2.5f).setEaseLinear().setLoopClamp();
		LeanTween.moveLocalX(alltexcontainers[8], 361f, 1.25f).setEaseLinear().setLoopClamp();



    	// FADE INNNN
    	screenfade.alpha = 1f;
    	// Screen starts fully black and fades in over half a second.
    	LeanTween.alphaCanvas(screenfade, 0f, 0.5f).setEaseInOutQuart();

    	// title
    	doMainMenuLogoAnim();

    	// flash on turn-on
    	quickFlash(1);

    	// credits shiet
    	doCreditsAnim();






        // IF first time popup is showing, show it!
        if (GlobalVariables.localsave.first_time_in_homescreen == true)
        {
        	// A first visit shows the welcome popup instead of the new-content popup, and the
        	// content version is marked current so the new-content popup does not appear later for
        	// this same version.
        	firstTimePopUpShow();
        	new_content_popup_objs[0].SetActive(false);


        	// still set the content version just in case something weird happens
        	if (GlobalVariables.localsettings.content_version != GlobalVariables.current_content_version)
        	{
        		GlobalVariables.localsettings.content_version = GlobalVariables.current_content_version;
			    SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);
        	}
        }
        else
        {
        	// otherwise see if we should show new content notification
	        if (GlobalVariables.localsettings.content_version != GlobalVariables.current_content_version && SaverLoader.onOrAfterDate(12, 19, 2025))
	        {
	        	// Shown only when the saved content version differs from the current one and the
	        	// date check passes.
	        	new_content_popup_objs[0].SetActive(true);
	        	LeanTween.scale(new_content_popup_objs[5], new Vector3(0.97f, 0.95f, 1f), 0.5f).setEaseInOutQuad().setLoopPingPong();
	        	int obj_count = new_content_popup_objs[2].transform.childCount;

	        	// Each song note starts squashed flat and pops to full size in turn, 0.25 s apart
	        	// from 0.15 s; with 4 notes the last starts at 0.9 s, and the element scaled after
	        	// the loop waits 1 + 4 x 0.25 = 2 s.
	        	for (int i = 0; i < obj_count; i++)
	        	{
	        		GameObject onesong = new_content_popup_objs[2].transform.GetChild(i).gameObject;
	        		onesong.transform.localScale = new Vector3(1.5f, 0.0001f, 1f);
                    
                    LeanTween.rotateZ(onesong, -2f, 0.5f).setDelay(0.01f + (i * 0.1f)).setEaseInOutQuad().setLoopPingPong();
        			LeanTween.scale(onesong, Vector3.one, 0.25f).setDelay(0.15f + (i * 0.25f)).setEaseOutBack().setOnComplete(() => onesong = null);
	        	}

	        	new_content_popup_objs[4].transform.localScale = new Vector3(1.85f, 0.00001f, 1f);
	        	LeanTween.scale(new_content_popup_objs[4].gameObject, Vector3.one, 0.25f).setDelay(1f + (obj_count * 0.25f)).setEaseOutBack();

	        	// Background scroller drifts to x -250 over 30 s and back, without end.
	        	LeanTween.moveLocalX(new_content_popup_objs[1], -250f, 30f).setEaseLinear().setLoopPingPong();

	        	firsttime_obj.SetActive(false);
	        }
	        else
	        {
	        	new_content_popup_objs[0].SetActive(false);
	        	firsttime_obj.SetActive(false);
	        }
	    }






    	// HOWTOPLAY PAGE
    	activateHowToPage(0, false);
    	// Resets both multi-page views to their first page without animation or sound, then hides
    	// the extended credits and their parent.
    	activateExtendedCreditsPage(0, false);
    	ext_credits_go.SetActive(false);
    	ext_credits_go.transform.parent.gameObject.SetActive(false);

    }


    void logMessage(string msg)
    {
    }



    /* SETTINGS  FUNCTIONS */
    public void toggleAbs()
    {
    	// Choosing absolute also clears calibrate, and toggleCalibrate in turn switches to
    	// relative, so these buttons keep calibrate and absolute apart.
    	toggleOn(setting_tog_abs, true);
    	toggleOn(setting_tog_rel, false);
    	toggleOn(setting_tog_calibrate, false);

    	playSfx(4); // YEP
    	setSensLabel();
    }
    public void toggleRel()
    {
    	// Relative mode leaves calibrate as it is.
    	toggleOn(setting_tog_abs, false);
    	toggleOn(setting_tog_rel, true);

    	playSfx(4); // YEP
    	setSensLabel();
    }
    public void toggleCalibrate()
    {
    	// Flips calibrate by reading its own checkmark at child 2, and always selects relative
    	// mode whether calibrate ends on or off.
    	toggleOn(setting_tog_calibrate, !setting_tog_calibrate.transform.GetChild(2).gameObject.activeSelf);
    	toggleOn(setting_tog_abs, false);
    	toggleOn(setting_tog_rel, true);

    	playSfx(4); // YEP
    	setSensLabel();
    }














	/// <summary>
	/// Opens the confirmation popup for another language without switching yet; only
	/// confirmLangPopup applies new_language_index. The key suffixes are not the locale codes:
	/// index 6 uses cn, 7 ptbr and 8 cn_trad.
	/// </summary>
	public void changeLanguage(int language_index)
	{
		// Ignored during any lockout, including the 0.15 s one this method sets itself.
		if (waitforclick > 0f)
		{
			return;
		}

        if (language_index == previous_language_index)
        {
        	// don't do anything, same language you're currently using
        	return;
        }
		

		new_language_index = language_index;
		// This short lockout also makes confirmLangPopup and cancelLangPopUp ignore clicks for
		// 0.15 s after the popup opens.
		waitforclick = 0.15f;

		// change language text
		playSfx(1);
		// An index outside 0 to 9 keeps this en default.
		string the_language = "en";
		language_popup_fullobj.SetActive(true);

		if (language_index == 0)
		{
			the_language = "en";
		}
		if (language_index == 1)
		{
			the_language = "ja";
		}
		if (language_index == 2)
		{
			the_language = "es";
		}
		if (language_index == 3)
		{
			the_language = "de";
		}
		if (language_index == 4)
		{
			the_language = "fr";
		}
		if (language_index == 5)
		{
			the_language = "it";
		}
		if (language_index == 6)
		{
			the_language = "cn";
		}
		if (language_index == 7)
		{
			the_language = "ptbr";
		}
		if (language_index == 8)
		{
			the_language = "cn_trad";
		}
		if (language_index == 9)
		{
			the_language = "ko";
		}

		// SET LOCALIZED STRING REFERENCES
		language_popup_text.SetReference(language_popup_text.TableReference, "settings_language_change_conf_" + the_language);
		language_popup_ok.SetReference(language_popup_ok.TableReference, "settings_ok_" + the_language);
		language_popup_cancel.SetReference(language_popup_cancel.TableReference, "settings_cancel_" + the_language);

		language_popup_text_obj.text = language_popup_text.GetLocalizedString();
		language_popup_ok_obj.text = language_popup_ok.GetLocalizedString();
		language_popup_cancel_obj.text = language_popup_cancel.GetLocalizedString();

		// Popup starts stretched and eases back to normal size in 0.15 s.
		language_popup_mainpanel.transform.localScale = new Vector3(1.5f, 1.1f, 1f);
		LeanTween.scale(language_popup_mainpanel, new Vector3(1f, 1f, 1f), 0.15f).setEaseOutQuart();
	}



	/// <summary>
	/// Stores the chosen index globally and leaves for the language_changer scene through code 8;
	/// the 99 s lockout blocks clicks until fadeAndLoadScene raises it to 999.
	/// </summary>
	public void confirmLangPopup() 
	{
		if (waitforclick > 0f) {
			return;
		}

		GlobalVariables.localization_index = new_language_index;

		waitforclick = 99f;
		playSfx (3);
		musobj.Stop();
		quickFlash (2);
		fadeAndLoadScene (8);
	}



	/// <summary>
	/// Only closes the popup; the next changeLanguage call overwrites new_language_index.
	/// </summary>
	public void cancelLangPopUp() 
	{
		if (waitforclick > 0f) {
			return;
		}

		waitforclick = 0.15f;

		// change language text
		playSfx(0);
		language_popup_fullobj.SetActive(false);
	}




    /// <summary>
    /// Child 2 of a toggle panel is its checkmark and the only record of its state. Off dims the
    /// image to 35% alpha; on cancels running tweens and gives a small pop (scale 1.02, tilt 3
    /// degrees) that settles in 0.1 s.
    /// </summary>
    public void toggleOn(GameObject togpanel, bool onoff)
    {
    	if (!onoff)
    	{
    		togpanel.transform.GetChild(2).gameObject.SetActive(false);
    		togpanel.transform.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.35f);
    	}
    	if (onoff)
    	{
    		LeanTween.cancel(togpanel);
    		togpanel.transform.localScale = new Vector3(1.02f, 1.02f, 1f);
    		togpanel.transform.localEulerAngles = new Vector3(0f, 0f, 3f);
    		LeanTween.scale(togpanel, new Vector3(1f, 1f, 1f), 0.1f).setEaseOutQuart();
    		LeanTween.rotateLocal(togpanel, new Vector3(0f, 0f, 0f), 0.1f).setEaseOutQuart();

    		togpanel.transform.GetChild(2).gameObject.SetActive(true);
    		togpanel.transform.GetComponent<Image>().color = new Color(1f, 1f, 0.9f, 1f);
    	}
    }








    /// <summary>
    /// On exactly the tenth click, sets both currencies in localsave to 999999 and plays the save
    /// animation; this method does not call SaverLoader, and clicks after the tenth do nothing.
    /// </summary>
    public void clickSecretButton()
    {
    	secretbuttoncounter++;
    	if (secretbuttoncounter == 10)
    	{
    		saveanim.animateSave();
    		GlobalVariables.localsave.currency_toots = 999999;
    		GlobalVariables.localsave.currency_turds = 999999;
    	}
    }













    /// <summary>
    /// Copies the unsaved controls-panel values into the test script so they can be tried before
    /// saving, with absolute or relative read from the absolute panel's checkmark; how-to music
    /// fades in while the test runs.
    /// </summary>
    public void startControlTest()
    {
    	playSfx(1);
    	fadeHowToMus(true);

    	if (setting_tog_abs.transform.GetChild(2).gameObject.activeSelf)
    	{
    		controltest_script.mouse_movementmode = 0;	// ABS
    	}
    	else
    	{
    		controltest_script.mouse_movementmode = 1;	// REL
    	}
    	controltest_script.mousecontrolmode = set_drp_mousecontrol.value;
    	controltest_script.sensitivity = set_sld_mousespeed.value;
    	controltest_script.mouse_smoothing = set_sld_mousesmooth.value;
    	controltest_camera.SetActive(true);
    	// Test panel opens from a sliver (x scale 0.001) to full width in 0.3 s.
    	controltest_panel.transform.localScale = new Vector3(0.001f, 1f, 1f);
    	LeanTween.scaleX(controltest_panel, 1f, 0.3f).setEaseOutQuart();

    	controltest_script.startControlTest();

    	// testing zone mouse text
    	string txt0 = getSettingsText("mouse_direction", 0);
    	string txt1 = getSettingsText("mouse_sensitivity", 0);
    	string txt2 = getSettingsText("mouse_smoothing", 0);

    	testing_zone_mouse_text.text = txt0 + "  /  " + txt1 + "  /  " + txt2;
    }





    /// <summary>
    /// Builds one summary string per key. An unknown key, or a value outside the handled cases,
    /// returns an empty string; num_settings is used only by the accessibility key.
    /// </summary>
    string getSettingsText(string text_to_return, int num_settings = 0)
    {
    	string thetext = "";
    	if (text_to_return == "mouse_smoothing")
    	{
    		if (set_sld_mousesmooth.value > 0f)
    		{
    			// Smoothing shows a tenth of the slider value, so 5 on the slider shows 0.50; 0
    			// shows the localized off word instead.
    			thetext = localized_settings_strings[3] + ": " + (set_sld_mousesmooth.value * 0.1f).ToString ("0.00");
    		}
    		else
    		{
    			thetext = localized_settings_strings[3] + ": " + localized_settings_strings[1];
    		}
    	}
    	else if (text_to_return == "mouse_sensitivity")
    	{
    		thetext = localized_settings_strings[2] + ": " + set_sld_mousespeed.value.ToString ("0.00");
    	}
    	else if (text_to_return == "mouse_direction")
    	{
    		// Reads the saved mode, not the dropdown; a mode outside 0 to 3 gives an empty string.
    		if (GlobalVariables.localsettings.mousecontrolmode == 0)
    		{
    			thetext = localized_settings_strings[4];
    		}
    		else if (GlobalVariables.localsettings.mousecontrolmode == 1)
    		{
    			thetext = localized_settings_strings[5];
    		}
    		else if (GlobalVariables.localsettings.mousecontrolmode == 2)
    		{
    			thetext = localized_settings_strings[6];
    		}
    		else if (GlobalVariables.localsettings.mousecontrolmode == 3)
    		{
    			thetext = localized_settings_strings[7];
    		}
    	}
    	else if (text_to_return == "accessibility")
    	{
    		thetext = num_settings.ToString () + localized_settings_strings[19];
    	}
    	else if (text_to_return == "screen_mode")
    	{
    		if (set_drp_fullscreenmode.value == 0)
    		{
    			thetext = localized_settings_strings[9];
    		}
    		else if (set_drp_fullscreenmode.value == 1)
    		{
    			thetext = localized_settings_strings[10];
    		}
    		else if (set_drp_fullscreenmode.value == 2)
    		{
    			thetext = localized_settings_strings[11];
    		}
    		else if (set_drp_fullscreenmode.value == 3)
    		{
    			thetext = localized_settings_strings[12];
    		}
    	}
    	else if (text_to_return == "vsync")
    	{
    		if (set_tog_vsync.isOn)
    		{
    			thetext = localized_settings_strings[13] + ": " + localized_settings_strings[0];
    		}
    		else if (!set_tog_vsync.isOn)
    		{
    			thetext = localized_settings_strings[13] + ": " + localized_settings_strings[1];
    		}
    	}
    	else if (text_to_return == "antialiasing")
    	{
    		if (set_drp_antialiasing.value == 0)
    		{
    			// Only the off state is localized; the MSAA labels are fixed text.
    			thetext = "AA: " + localized_settings_strings[1];
    		}
    		else if (set_drp_antialiasing.value == 1)
    		{
    			thetext = "2x MSAA";
    		}
    		else if (set_drp_antialiasing.value == 2)
    		{
    			thetext = "4x MSAA";
    		}
    		else if (set_drp_antialiasing.value == 3)
    		{
    			thetext = "8x MSAA";
    		}
    	}
    	else if (text_to_return == "timing_adjust")
    	{
    		// latencyadjust is an int, so Floor leaves it unchanged and a saved -25 prints as
    		// -25ms.
    		thetext = localized_settings_strings[14] + ": " + Mathf.Floor((float)GlobalVariables.localsettings.latencyadjust).ToString () + "ms";
    	}
    	else if (text_to_return == "scroll_mode")
    	{
    		// Any scroll_mode other than 0 uses the second label.
    		if (GlobalVariables.localsettings.scroll_mode == 0)
    		{
    			thetext = localized_settings_strings[15] + ": " + localized_settings_strings[16];
    		}
    		else
    		{
    			thetext = localized_settings_strings[15] + ": " + localized_settings_strings[17];
    		}
    	}
    	return thetext;
    }






    /// <summary>
    /// Reverses startControlTest; Update also calls this on Escape or Return while the test camera
    /// is active.
    /// </summary>
    public void endControlTest()
    {
    	fadeHowToMus(false);
    	playSfx(0);
    	controltest_script.endControlTest();
    	controltest_camera.SetActive(false);
    }













    // EXTENDED CREDITS
    public void clickOpenExtendedCreditsPage()
    {
    	// Needs the lockout fully expired (exactly 0); Update clamps it at 0 so this can pass.
    	// Scrolling credits pause while the extended pages are open and resume when they close.
    	if (waitforclick == 0f)
    	{
	    	scroll_credits = false;
	    	waitforclick = 0.15f;
	    	fadeHowToMus(true);
	    	activateExtendedCreditsPage(0, false);
	    	playSfx(1);
	    	ext_credits_cg.alpha = 0f;
	    	ext_credits_go.SetActive(true);
	    	ext_credits_go.transform.parent.gameObject.SetActive(true);
	    	ext_credits_go.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
	    	LeanTween.scale(ext_credits_go, new Vector3(1f, 1f, 1f), 0.15f).setEaseOutQuart();
	    	LeanTween.alphaCanvas(ext_credits_cg, 1f, 0.15f).setEaseOutQuart();
    	}
    }



    // called from other stuff as well
    public void displayLanguagePopup(bool show) {

        // Showing and hiding share a 0.15 s lockout; hiding deactivates the window only when the
        // fade-out completes.
        if (waitforclick > 0f)
        {
        	return;
        }

    	waitforclick = 0.15f;
    	
    	if (show) {
            playSfx(1);

	    	language_popup_obj.SetActive(true);
	    	language_popupCanvas.alpha = 0f;
	    	language_popup_body_obj.transform.localScale = new Vector3(2f, 1.1f, 1f);
	    	LeanTween.alphaCanvas(language_popupCanvas, 1f, 0.15f).setEaseInOutQuart();
	    	LeanTween.scale(language_popup_body_obj, new Vector3(1f, 1f, 1f), 0.15f).setEaseInOutQuart();
	    }
	    else
	    {
            playSfx(0);
	    	language_popupCanvas.alpha = 1f;
	    	LeanTween.scale(language_popup_body_obj, new Vector3(2f, 1.1f, 1f), 0.15f).setEaseInOutQuart();
	    	LeanTween.alphaCanvas(language_popupCanvas, 0f, 0.15f).setEaseInOutQuart().setOnComplete(() => language_popup_obj.SetActive(false));
	    }
    }



    /// <summary>
    /// Stops the popup's looping tweens and records the current content version so the popup stays
    /// hidden later, then collapses the panel and hides it when that ends. A pending
    /// keyboard-binding message is shown at that point, once, and its flag is cleared.
    /// </summary>
    public void hideNewContentPopup() {

    	playSfx(1);
    	LeanTween.cancel(new_content_popup_objs[5]);

    	int obj_count = new_content_popup_objs[2].transform.childCount;
    	for (int i = 0; i < obj_count; i++)
    	{
    		LeanTween.cancel(new_content_popup_objs[2].transform.GetChild(i).gameObject);
    	}

    	// hide
    	GlobalVariables.localsettings.content_version = GlobalVariables.current_content_version;
		SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);

    	// disable this stuff
    	LeanTween.cancel(new_content_popup_objs[1]);
    	LeanTween.scale(new_content_popup_objs[3], new Vector3(2f, 0.0001f, 1f), 0.14f).setEaseInOutQuad().setOnComplete(() => { 

    		new_content_popup_objs[0].SetActive(false);

    		// if you need to show the keyboard binding message duuuuh
    		if (GlobalVariables.show_keyboard_binding_message)
    		{
    			GlobalVariables.show_keyboard_binding_message = false;
    			firsttime_obj.SetActive(false);
    			keyboardPopupPanel.SetActive(true);
    			keyboardPopupPanelCanvas.alpha = 1f;
    		}
    	});

    }




    /// <summary>
    /// Loads the saved mouse settings into the controls panel; a movement mode other than 0 or 1
    /// leaves both toggle panels as they were. Called from Start, when the panel opens (dropping
    /// unsaved edits) and from the first-time keyboard flow.
    /// </summary>
    void setControlPanelSettings()
    {
    	if (GlobalVariables.localsettings.mouse_movementmode == 0)
    	{
    		toggleOn(setting_tog_abs, true);
    		toggleOn(setting_tog_rel, false);
    	}
    	else if (GlobalVariables.localsettings.mouse_movementmode == 1)
    	{
    		toggleOn(setting_tog_abs, false);
    		toggleOn(setting_tog_rel, true);
    	}
    	toggleOn(setting_tog_calibrate, GlobalVariables.localsettings.calibrationscreen);

    	set_drp_mousecontrol.value = GlobalVariables.localsettings.mousecontrolmode;
    	set_sld_mousespeed.value = GlobalVariables.localsettings.sensitivity;
    	set_sld_mousesmooth.value = GlobalVariables.localsettings.mouse_smoothing;
    	set_tog_disable_mouse.isOn = GlobalVariables.localsettings.disable_mouse_tooting;

    	setting_tog_multkeysmute.isOn = GlobalVariables.localsettings.multiple_keys_mutes;

    	setSensLabel();
    	setSmoothLabel();
    }


    /// <summary>
    /// With anim false, shows page 0 and hides the rest. With anim true, steps by dir (+1 or -1),
    /// starts the new page 200 units to that side and slides it to x 0 in 0.2 s. The arrow buttons
    /// are hidden on the first and last page.
    /// </summary>
    void activateExtendedCreditsPage(int dir, bool anim)
    {
    	if (!anim)
    	{
	    	credits_page = 0; // always set to first page regardless
	    	for (int i = 0; i < credits_pages.Length; i++)
	        {
	            credits_pages[i].SetActive(false);
	        }
	        credits_pages[credits_page].SetActive(true);
	        credits_pages[credits_page].transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -75f, 0f);
	    }
	    else
	    {
	    	waitforclick = 0.15f;
	    	playSfx(4);

	    	credits_pages[credits_page].SetActive(false);
	    	credits_page += dir;
	    	credits_pages[credits_page].gameObject.SetActive(true);
	    	credits_pages[credits_page].transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(200f * dir, -75f, 0f);
        	LeanTween.moveLocalX(credits_pages[credits_page], 0f, 0.2f).setEaseOutQuart();
	    }

        if (credits_page == 0)
        {
            credits_prev_button.SetActive(false);
        }
        else
        {
            credits_prev_button.SetActive(true);
        }

        if (credits_page == credits_pages.Length - 1)
        {
            credits_next_button.SetActive(false);
        }
        else
        {
            credits_next_button.SetActive(true);
        }
    }



    /// <summary>
    /// Resumes the credits scroll and crossfades back to menu music; disableExtCanvas hides the
    /// pages and their parent once the 0.15 s fade ends.
    /// </summary>
    public void clickCloseExtendedCreditsPage()
    {
    	if (waitforclick == 0f)
    	{
    		scroll_credits = true;
  
	    	fadeHowToMus(false);
	    	playSfx(0);
	    	waitforclick = 0.2f;
	    	LeanTween.scale(ext_credits_go, new Vector3(0.9f, 0.9f, 1f), 0.15f).setEaseOutQuart();
	    	LeanTween.alphaCanvas(ext_credits_cg, 0f, 0.15f).setEaseOutQuart().setOnComplete(disableExtCanvas);
	    }
    }



    void disableExtCanvas()
    {
    	ext_credits_go.SetActive(false);
    	ext_credits_go.transform.parent.gameObject.SetActive(false);
    }


    /// <summary>
    /// Both arrow handlers need the lockout at 0, and each page step sets 0.15 s, so rapid clicks
    /// move one page at a time.
    /// </summary>
    public void clickCreditsNext()
    {
    	if (waitforclick == 0f)
    	{
    		activateExtendedCreditsPage(1, true);
    	}
    }
    public void clickCreditsPrev()
    {
        if (waitforclick == 0f)
        {
    		activateExtendedCreditsPage(-1, true);
    	}
    }




    /// <summary>
    /// Rebuilds every summary label on the settings panel from the current controls and a few saved
    /// values; call it after any change that should show there. The accessibility count adds up the
    /// nine toggles that are on.
    /// </summary>
    void setSettingsText()
    {
    	// Frame rate in this label comes from the dropdown, so index 3 shows 144FPS.
    	cur_res.text = GlobalVariables.all_supported_resolutions[set_drp_resolution.value].x + " x " + GlobalVariables.all_supported_resolutions[set_drp_resolution.value].y + " / " + getFramerateFromDropdown () + "FPS";

    	cur_fs.text = getSettingsText("screen_mode");

    	cur_vsync.text = getSettingsText("vsync") + " / " + getSettingsText ("antialiasing");
    	cur_latency.text = getSettingsText("timing_adjust");
    	cur_levelscrolling.text = getSettingsText("scroll_mode");

    	int num_settings = 0;
    	if (set_tog_accessb_jumpscare.isOn)
    	{
    		num_settings++;
    	}
    	if (set_tog_accessb_flashing.isOn)
    	{
    		num_settings++;
    	}
    	if (set_tog_accessb_chestclicks.isOn)
    	{
    		num_settings++;
    	}
    	if (set_tog_accessb_songbgs.isOn)
    	{
    		num_settings++;
    	}
    	if (set_tog_accessb_hatches.isOn)
    	{
    		num_settings++;
    	}
    	if (set_tog_accessb_nobloom.isOn)
    	{
    		num_settings++;
    	}
        if (set_tog_accessb_autotoot.isOn)
        {
            num_settings++;
        }
    	if (set_tog_accessb_norainbow.isOn)
    	{
    		num_settings++;
    	}
        if (set_tog_accessb_reversetootinput.isOn)
        {
            num_settings++;
        }
    	cur_acc_settings.text = getSettingsText("accessibility", num_settings);

        // Slider step to buffer size: step 1 shows (256) and step 3 shows (384).
        txt_current_buffer.text = "(" + (Mathf.RoundToInt(set_sld_buffer.value * 64f) + 192) + ")";
        cur_controltext1.text = getSettingsText ("mouse_direction");
        cur_controltext2.text = getSettingsText ("mouse_sensitivity");
        cur_controltext3.text = getSettingsText ("mouse_smoothing");

    	testing_zone_mouse_text.text = cur_controltext1.text + "  |  " + cur_controltext2.text + "  |  " + cur_controltext3.text;
    }



    /// <summary>
    /// Reloads the controls from saved settings after opening, so edits left over from a panel
    /// closed without saving are dropped.
    /// </summary>
    public void openControlsPanel()
    {
    	openPopupPanel(controlspanel);
    	setControlPanelSettings();
    }
    public void setSensLabel()
    {
    	label_sens.text = getSettingsText("mouse_sensitivity");
    }
    public void setSmoothLabel()
    {
    	label_smooth.text = getSettingsText("mouse_smoothing");
    }







    /// <summary>
    /// Slider callback form that also plays the hover sound.
    /// </summary>
    public void setBufferLabelWithSound()
    {
    	setBufferLabel (true);
    }




    /// <summary>
    /// Uses the raw slider value, so a whole-number slider shows 192 plus 64 per step.
    /// </summary>
    void setBufferLabel(bool dosfx)
    {
    	label_buffer.text = localized_settings_strings[18] + ": " + (set_sld_buffer.value * 64f + 192f).ToString();	// 64 here cuz the nearest audio buffer for Unity is 64

    	if (dosfx)
    	{
    		sfxhoverobj.Play();
    	}
    }

    /// <summary>
    /// Inverse of the label formula using integer division: 256 / 64 - 3 = 1, 512 gives 5, and a
    /// size off the 64 grid such as 300 rounds down to step 1 (256).
    /// </summary>
    void setBufferValues()
    {
    	set_sld_buffer.value = (GlobalVariables.localsettings.aud_buffersize / 64) - 3; 		// (192 is multiplier for index 0, also 64 is Unity's minimum audio buffer length minus one index position
    	setBufferLabel(false);
    }




    /// <summary>
    /// Stores and applies the new size, restarts both menu tracks (only when menu music is on),
    /// sends the mixer volumes again and closes the panel.
    /// </summary>
    public void applyBufferValues()
    {
    	logMessage ("SETTING BUFFER TO " + (set_sld_buffer.value * 64 + 192));
    	GlobalVariables.localsettings.aud_buffersize = (int)(set_sld_buffer.value * 64 + 192);		// 192 is the starting buffer, then moving in 64-increments from there
    	SaverLoader.setAudioBuffer(GlobalVariables.localsettings.aud_buffersize);

    	// stop old songs
    	musobj.Stop();
    	if (GlobalVariables.menu_music)
    	{
    		musobj.Play();
    	}

    	mushowto.Stop();
    	if (GlobalVariables.menu_music)
    	{
    		mushowto.Play();
    	}

    	// reapply all volumes because Unity apparently resets them when you change audio buffer
    	applyVolumeSettings();

    	closeBufferPanel();
    }


    /// <summary>
    /// Uses the same formulas as changeVol, changeTrombVol and changeAirhornVol, so change them
    /// together; music volume is not a mixer parameter here.
    /// </summary>
    void applyVolumeSettings()
    {
    	mastervol.SetFloat("mastervol", Mathf.Log10(set_sld_volume.value)*40); // reapply volumes
        mastervol.SetFloat("trombvol", Mathf.Log10(set_sld_volume_tromb.value) * 60f + 12f);
        mastervol.SetFloat("airhornvol", (set_sld_volume_airhorn.value - 1f) * 80f);
    }






    /* PANEL SUB COMPARTMENTS OPENING/CLOSING */
    // also sets all vars on panel open and close!!
    public void openCustomsPanel(bool opening)
    {
    	// Opening repaints the panel from localsettings; closing saves nothing, because
    	// saveCloseCustomsPanel copies the values before calling this.
    	if (opening)
    	{
    		openPopupPanel(customspanel);
    		setCustomsPanelText();    		
    	}
    	else
    	{
    		closePopupPanel(customspanel);
    	}
    }





    // this opens the file browser for choosing the custom collections folder
	public void setCustomsPath ()
	{
		// Set filters (optional)
		// It is sufficient to set the filters just once (instead of each time before showing the file browser dialog), 
		// if all the dialogs will be using the same filters
		GlobalVariables.setDefaultFilebrowserSettings();

		// Folder picker with single selection, starting at the current custom collections path; a
		// chosen folder goes to confirmSelectCustomPath and cancel plays the back sound.
		FileBrowser.ShowLoadDialog( confirmSelectCustomPath, cancelSelectCustomPath, FileBrowser.PickMode.Folders, false, GlobalVariables.localsettings.collections_path_custom, null,
			string_localizer_settings.getLocalizedText("sfb_choosefolder"), string_localizer_settings.getLocalizedText("sfb_ok"), string_localizer_settings.getLocalizedText("sfb_folders"));
	}


    public void setTootmakerPath()
    {
        // Set filters (optional)
		// It is sufficient to set the filters just once (instead of each time before showing the file browser dialog), 
		// if all the dialogs will be using the same filters
		GlobalVariables.setDefaultFilebrowserSettings();

		// Opens at collections_path_custom like the other pickers; the choice goes to
		// confirmSelectTootmakerPath.
		FileBrowser.ShowLoadDialog( confirmSelectTootmakerPath, cancelSelectCustomPath, FileBrowser.PickMode.Folders, false, GlobalVariables.localsettings.collections_path_custom, null,
			string_localizer_settings.getLocalizedText("sfb_choosefolder"), string_localizer_settings.getLocalizedText("sfb_ok"), string_localizer_settings.getLocalizedText("sfb_folders"));
    }


    // "additional" folder in main track collections folder - not saved in "Track Collections" folder
	public void setCustomsAddtlPath ()
	{
		// Set filters (optional)
		// It is sufficient to set the filters just once (instead of each time before showing the file browser dialog), 
		// if all the dialogs will be using the same filters
		GlobalVariables.setDefaultFilebrowserSettings();

		// The choice goes to confirmSelectAdditionalCustomPath.
		FileBrowser.ShowLoadDialog( confirmSelectAdditionalCustomPath, cancelSelectCustomPath, FileBrowser.PickMode.Folders, false, GlobalVariables.localsettings.collections_path_custom, null,
			string_localizer_settings.getLocalizedText("sfb_choosefolder"), string_localizer_settings.getLocalizedText("sfb_ok"), string_localizer_settings.getLocalizedText("sfb_folders"));
	}



	// NOT USING FOLDER SANITIZED BECAUSE WE GET IT FROM THE FILE BROWSER


    void confirmSelectCustomPath(string[] selected_folder)
    {
    	playSfx(4);
    	// Only the first selected folder is used. The loader formats the path, it is stored in
    	// localsettings at once, and the reload prompt appears; nothing is written to disk here.
    	GlobalVariables.localsettings.collections_path_custom = GlobalVariables.track_collection_loader.makeSureFolderIsFormattedCorrectly(selected_folder[0]);

    	setCustomsPanelText();

        showReloadPopup();
    }


    /// <summary>
    /// Does nothing, not even the click sound, when the sanitized current path already equals the
    /// default; otherwise stores the default and offers a reload.
    /// </summary>
    public void clickResetPathCustoms()
    {
        string defaultpath = SaverLoader.getDefaultCustomsPath(SaverLoader.customs_paths.collections);

        if (SaverLoader.sanitizeFilepath(GlobalVariables.localsettings.collections_path_custom) == SaverLoader.sanitizeFilepath(defaultpath))
        {
            return;
        }

        playSfx(4);
        GlobalVariables.localsettings.collections_path_custom = defaultpath;

        setCustomsPanelText();

        showReloadPopup();
    }


    void confirmSelectAdditionalCustomPath(string[] selected_folder)
    {
    	playSfx(4);
    	GlobalVariables.localsettings.collections_path_custom_additional = GlobalVariables.track_collection_loader.makeSureFolderIsFormattedCorrectly(selected_folder[0]);

    	setCustomsPanelText();

        showReloadPopup();
    }


    public void clickResetPathCustomsAddtl()
    {
        // The click sound plays even when there is no additional path to clear.
        playSfx(4);

        if (txt_customsaddtl_path.text == "" || txt_customsaddtl_path.text == string.Empty || txt_customsaddtl_path.text == null)
        {
            return;
        }

        // An empty additional path means no additional folder; setCustomsPanelText then hides its
        // clear and show buttons.
        GlobalVariables.localsettings.collections_path_custom_additional = string.Empty;
        setCustomsPanelText();

        showReloadPopup();
    }


    void confirmSelectTootmakerPath(string[] selected_folder)
    {
    	playSfx(4);
    	GlobalVariables.localsettings.collections_path_tootmaker = GlobalVariables.track_collection_loader.makeSureFolderIsFormattedCorrectly(selected_folder[0]);

    	setCustomsPanelText();

        showReloadPopup();
    }



    public void clickResetPathTootmaker()
    {
        string defaultpath = SaverLoader.getDefaultCustomsPath(SaverLoader.customs_paths.tootmaker);

        if (SaverLoader.sanitizeFilepath(GlobalVariables.localsettings.collections_path_tootmaker) == SaverLoader.sanitizeFilepath(defaultpath))
        {
            return;
        }

        playSfx(4);

        GlobalVariables.localsettings.collections_path_tootmaker = defaultpath;

        setCustomsPanelText();

        showReloadPopup();
    }


    /// <summary>
    /// Window grows from a flat line to full height in 0.12 s; clickReloadPopupYes and
    /// clickReloadPopupNo close it.
    /// </summary>
    void showReloadPopup()
    {
        popup_reloadcollections_full.SetActive(true);
        popup_reloadcollections_window.transform.localScale = new Vector3(1f, 0.00001f, 1f);
        LeanTween.scaleY(popup_reloadcollections_window, 1f, 0.12f).setEaseInOutQuart();
    }


    public void showFileReferencePopup()
    {
    	playSfx(4);
    	popup_filereference_full.SetActive(true);
    	popup_filereference_window.transform.localScale = new Vector3(1f, 0.00001f, 1f);
        LeanTween.scaleY(popup_filereference_window, 1f, 0.12f).setEaseInOutQuart();
    }


    public void closeFileReferencePopup()
    {
    	playSfx(4);
    	popup_filereference_full.SetActive(false);
    }



    /// <summary>
    /// Does nothing when Steam is not initialized; setCustomsPanelText also greys out the browse
    /// button in that case.
    /// </summary>
    public void openSteamWorkshopOverlay()
    {
    	if (SteamManager.Initialized)
    	{
    		playSfx(4);
            SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/app/1059990/workshop/", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    	}
    }


    /// <summary>
    /// 0 opens the custom folder, 1 the tootmaker folder and 2 the additional folder; any other
    /// value, or an empty path, opens nothing.
    /// </summary>
    public void showFolderInFinder(int whichfolder)
    {
        string string_to_use = string.Empty;

        if (whichfolder == 0)
        {
            // custom
            string_to_use = GlobalVariables.localsettings.collections_path_custom;
        }
        else if (whichfolder == 1)
        {
            // tootmaker
            string_to_use = GlobalVariables.localsettings.collections_path_tootmaker;
        }
        else if (whichfolder == 2)
        {
            // additional
            string_to_use = GlobalVariables.localsettings.collections_path_custom_additional;
        }

    	if (string_to_use != "" && string_to_use != string.Empty && string_to_use != null)
    	{
    		SaverLoader.openPathInFileBrowser(string_to_use);
    	}
    }



    public void showWorkshopHelpPopup()
    {
    	playSfx(4);
    	popup_steamworkshop_full.SetActive(true);
    	popup_steamworkshop_window.transform.localScale = new Vector3(1f, 0.00001f, 1f);
        LeanTween.scaleY(popup_steamworkshop_window, 1f, 0.12f).setEaseInOutQuart();
    }


    public void closeWorkshopHelpPopup()
    {
    	playSfx(4);
    	popup_steamworkshop_full.SetActive(false);
    }


    public void clickReloadPopupNo()
    {
        playSfx(4);
        popup_reloadcollections_full.SetActive(false);
    }


    public void clickReloadPopupYes()
    {
        popup_reloadcollections_full.SetActive(false);
        clickReloadCustoms();
    }


    /// <summary>
    /// Rebuilds all custom collections, shows the error panel if any track failed, restores the
    /// chosen collection and reloads high scores, in that order. The list collapses during the
    /// rebuild and expands again after 0.2 s, and the reload button stays hidden until that ends.
    /// </summary>
    public void clickReloadCustoms()
	{
		playSfx(4);
		btn_reloadcustoms.gameObject.SetActive(false);
		txt_collections_list.transform.localScale = new Vector3(1f, 0.0001f, 1f);

		GlobalVariables.track_collection_loader.rebuildCustomTrackCollections(true);

        // if there are any loading errors, show them!
        if (GlobalVariables.track_collection_loader.track_loading_errors.Count > 0)
        {
            showCustomTrackLoadingErrors(GlobalVariables.track_collection_loader.track_loading_errors);
        }

		// select collection back to currently chosen collection
		SaverLoader.preselectChosenCollection();



        // reload highscores
        SaverLoader.loadAllSaveHighScores(true);


		setCustomsPanelText();
		LeanTween.scaleY(txt_collections_list.gameObject, 1f, 0.15f).setDelay(0.2f).setEaseOutBack().setOnComplete(() => {

			btn_reloadcustoms.gameObject.SetActive(true);
			btn_reloadcustoms.transform.localScale = new Vector3(1f, 0.0001f, 1f);
			LeanTween.scaleY(btn_reloadcustoms, 1f, 0.1f).setEaseOutQuart();
		});
    }






    /// <summary>
    /// Shows the errors from the last rebuild again, without rebuilding.
    /// </summary>
    public void showCustomTrackErrorsPanel()
    {
        // show errors again!
        playSfx(4);
        showCustomTrackLoadingErrors(GlobalVariables.track_collection_loader.track_loading_errors);
    }


    /// <summary>
    /// Rows appear 0.2 s apart from 0.2 s, each with a click sound at the same moment, so three
    /// errors appear at 0.2, 0.4 and 0.6 s.
    /// </summary>
    void showCustomTrackLoadingErrors(List<TrackCollections.TrackLoadErrors> error_list)
    {
        // ugh now for the fun part, lmao

        // turn panel on
        panel_customerrors_full.gameObject.SetActive(true);

        // fade in panel
        panel_customerrors_canvasgroup.alpha = 0f;
        LeanTween.alphaCanvas(panel_customerrors_canvasgroup, 1f, 0.15f).setEaseInOutQuad();

        panel_customerrors_window.transform.localScale = new Vector3(0.85f, 0.0001f, 1f);
        LeanTween.scale(panel_customerrors_window, Vector3.one, 0.15f).setEaseOutBack();

        // update quantity label
        string newtext = string_localizer_settings.getLocalizedText("settings_customerror_count_subhead");
        // Every 3 in the localized text is replaced by the count.
        newtext = newtext.Replace("3", error_list.Count.ToString());
        txt_customerrors_count.text = newtext;

        // if any of these things exist, destroy them
        foreach (Transform child in container_trackloaderrors)
        {
            // Destroy takes effect at the end of the frame, so the old rows are gone before the
            // next frame renders.
            Destroy(child.gameObject);
        }


        // if multiple, stagger animations
        for (int i = 0; i < error_list.Count; i++)
        {
            GameObject newerror = Instantiate(prefab_trackloaderror, container_trackloaderrors);
            newerror.name = "customtrack_loaderror" + i;
            CustomTrackErrorDisplay cted = newerror.transform.GetComponent<CustomTrackErrorDisplay>();
            cted.showError(((float)i * 0.2f) + 0.2f);
            // Invoke uses the method name as a string, so playDelayedClick must keep this exact
            // name.
            Invoke("playDelayedClick", ((float)i * 0.2f) + 0.2f);
            cted.populateError(error_list[i].track_path, error_list[i].error_code);
        }
    }


    /// <summary>
    /// Fades and shrinks the window, then deactivates the panel when the shrink completes.
    /// </summary>
    public void hideCustomTrackLoadingErrors()
    {
        playSfx(0);

        LeanTween.alphaCanvas(panel_customerrors_canvasgroup, 0f, 0.1f).setEaseInOutQuad();

        panel_customerrors_window.transform.localScale = new Vector3(1f, 1f, 1f);
        LeanTween.scale(panel_customerrors_window, new Vector3(0.85f, 0.0001f, 1f), 0.12f).setEaseInOutQuad().setOnComplete(() =>
        {
            panel_customerrors_full.gameObject.SetActive(false);
        });
    }


    /// <summary>
    /// Index 2 plays on the hover source, so staggered clicks do not cut off other menu sounds.
    /// </summary>
    void playDelayedClick()
    {
        playSfx(2);
    }
	

	




	// if you cancel
	void cancelSelectCustomPath()
	{
		// Shared cancel callback for all three folder pickers.
		playSfx(0);
	}












    /// <summary>
    /// Resets the slider from saved settings before opening, so an earlier unapplied slider change
    /// is discarded.
    /// </summary>
    public void openBufferPanel()
    {
    	setBufferValues();
    	openPopupPanel(bufferpanel);
    }
    public void closeBufferPanel()
    {
    	setSettingsText();
    	closePopupPanel(bufferpanel);
    }






    /// <summary>
    /// Repaints the whole customs panel from localsettings and the loaded collections: the paths,
    /// the inverted toggles, the numbered collection list, the workshop button state and the error
    /// ribbon.
    /// </summary>
    void setCustomsPanelText()
    {
    	// setup "Custom Tracks" panel

    	txt_customs_path.text = SaverLoader.sanitizeFilepath(GlobalVariables.localsettings.collections_path_custom);
    	txt_tootmaker_path.text = SaverLoader.sanitizeFilepath(GlobalVariables.localsettings.collections_path_tootmaker);

        string additional_sanitized = SaverLoader.sanitizeFilepath(GlobalVariables.localsettings.collections_path_custom_additional);

        if (additional_sanitized == null || additional_sanitized == "" || additional_sanitized == string.Empty)
        {
            txt_customsaddtl_path.text = "";
            btn_additional_clear.SetActive(false);
            btn_additional_show.SetActive(false);
        }
        else
        {
            txt_customsaddtl_path.text = additional_sanitized;
            btn_additional_clear.SetActive(true);
            btn_additional_show.SetActive(true);
        }


    	// These toggles read as enabled or shown, the inverse of the stored disable and hide
    	// flags; saveCloseCustomsPanel inverts them back.
    	set_tog_collections_disable.isOn = !GlobalVariables.localsettings.collections_disable;
    	set_tog_collections_hidetootmaker.isOn = !GlobalVariables.localsettings.collections_hide_tootmakercollection;
    	set_tog_collections_hidefavorites.isOn = !GlobalVariables.localsettings.collections_hide_favoritescollection;
    	set_tog_collections_hideall.isOn = !GlobalVariables.localsettings.collections_hide_allcollections;

    	// setup list of song collections
    	string tissoist = string.Empty;
    	// Numbering starts at 1 and skips the all and favorites collections, so numbers stay
    	// consecutive; only collections other than default show a folder line.
    	int idx = 1;
    	// ignore all and favorites for now
    	foreach (TrackCollection onetrackcoll in GlobalVariables.all_track_collections)
    	{
    		if (onetrackcoll._unique_id != "all" && onetrackcoll._unique_id != "favorites")
    		{
                tissoist += "<size=19>" + idx + ". " + onetrackcoll._name + "</size>";

                if (onetrackcoll._unique_id != "default")
                {
                    tissoist += "\n     <color=#1AB7B7>/" + onetrackcoll._folder + "/</color>";
                }

    			// Each entry ends with its track count and runtime and a blank line before the
    			// next one.
    			tissoist += "\n     <color=#AAA>" + onetrackcoll._trackcount + " tracks <color=#555>/</color> " + GlobalVariables.getHoursMinutes(onetrackcoll._runtime) + "</color>\n\n";

    			idx++;
    		}
    	}
    	txt_collections_list.text = tissoist;

    	// STEAM WORKSHOP BROWSE BUTTON
    	if (SteamManager.Initialized)
    	{
    		btn_browse_workshop.alpha = 1f;
    		btn_browse_workshop.interactable = true;
    	}
    	else
    	{
    		btn_browse_workshop.alpha = 0.25f;
    		btn_browse_workshop.interactable = false;
    	}


        // see if any track loading errors occured
        if (GlobalVariables.track_collection_loader.track_loading_errors.Count > 0)
        {
            ribbon_customerrors.SetActive(true);

            string newerrortext = string_localizer_settings.getLocalizedText("settings_customerror_count");
            // Same "3" substitution as in showCustomTrackLoadingErrors.
            newerrortext = newerrortext.Replace("3", GlobalVariables.track_collection_loader.track_loading_errors.Count.ToString());
            txt_ribbon_customerrors.text = newerrortext;
        }
        else
        {
            ribbon_customerrors.SetActive(false);
        }


    }









    /// <summary>
    /// Writes the panel back to localsettings without calling SaverLoader; the paths come from the
    /// input fields, which setCustomsPanelText filled with sanitized paths. An additional path that
    /// is empty or reads NONE is stored as empty.
    /// </summary>
    public void saveCloseCustomsPanel ()
	{
		GlobalVariables.localsettings.collections_disable = !set_tog_collections_disable.isOn;
    	GlobalVariables.localsettings.collections_hide_tootmakercollection = !set_tog_collections_hidetootmaker.isOn;
    	GlobalVariables.localsettings.collections_hide_favoritescollection = !set_tog_collections_hidefavorites.isOn;
    	GlobalVariables.localsettings.collections_hide_allcollections = !set_tog_collections_hideall.isOn;

    	GlobalVariables.localsettings.collections_path_custom = txt_customs_path.text;
    	GlobalVariables.localsettings.collections_path_tootmaker = txt_tootmaker_path.text;

        if (txt_customsaddtl_path.text == "" || txt_customsaddtl_path.text == "NONE" || txt_customsaddtl_path.text == null || txt_customsaddtl_path.text == string.Empty)
        {
            GlobalVariables.localsettings.collections_path_custom_additional = string.Empty;
        }
        else
        {
		    GlobalVariables.localsettings.collections_path_custom_additional = txt_customsaddtl_path.text;
        }

		openCustomsPanel(false);
	}






    /// <summary>
    /// Copies the controls into localsettings (not to disk) and refreshes the summaries; movement
    /// mode comes from the absolute panel's checkmark, so anything but absolute saves as relative.
    /// </summary>
    public void saveCloseControlsPanel()
    {
    	if (setting_tog_abs.transform.GetChild(2).gameObject.activeSelf)
    	{
    		GlobalVariables.localsettings.mouse_movementmode = 0;
    	}
    	else
    	{
    		GlobalVariables.localsettings.mouse_movementmode = 1;
    	}
    	GlobalVariables.localsettings.mousecontrolmode = set_drp_mousecontrol.value;
    	GlobalVariables.localsettings.sensitivity = set_sld_mousespeed.value;
    	GlobalVariables.localsettings.mouse_smoothing = set_sld_mousesmooth.value;
    	GlobalVariables.localsettings.disable_mouse_tooting = set_tog_disable_mouse.isOn;
    	GlobalVariables.localsettings.calibrationscreen = setting_tog_calibrate.transform.GetChild(2).gameObject.activeSelf;
        GlobalVariables.localsettings.multiple_keys_mutes = setting_tog_multkeysmute.isOn;

    	setSettingsText();
    	closePopupPanel(controlspanel);
    }
    /// <summary>
    /// Closes without copying anything; the controls keep the edited values until
    /// setControlPanelSettings reloads them.
    /// </summary>
    public void closeControlsPanel()
    {
    	closePopupPanel(controlspanel);
    }





    /// <summary>
    /// Same popup handling as the other panels, with a crossfade to the how-to music while open.
    /// </summary>
    public void openSecretPanel()
    {
    	fadeHowToMus(true);
    	openPopupPanel(secretpanel);
    }
    public void closeSecretPanel()
    {
    	fadeHowToMus(false);
    	closePopupPanel(secretpanel);
    }



	public void openGraphicsPanel()
	{
		openPopupPanel(graphicspanel);
	}
	public void closeGraphicsPanel()
	{
		closePopupPanel(graphicspanel);
	}


    public void openAccessibilityPanel()
    {
    	openPopupPanel(popup_accessibility);
    }


	/// <summary>
	/// Copies the nine accessibility toggles into localsettings, with jumpscare inverted, before
	/// updating the summary count; nothing is written to disk here.
	/// </summary>
	public void closeAccessibilityPanel()
	{
		// settings
		GlobalVariables.localsettings.jumpscare = !set_tog_accessb_jumpscare.isOn;
		GlobalVariables.localsettings.acc_reduceflashing = set_tog_accessb_flashing.isOn;
		GlobalVariables.localsettings.acc_disablesongbgs = set_tog_accessb_songbgs.isOn;
		GlobalVariables.localsettings.acc_reducechestclicks = set_tog_accessb_chestclicks.isOn;
		GlobalVariables.localsettings.acc_unlockhatches = set_tog_accessb_hatches.isOn;
		GlobalVariables.localsettings.acc_nochampbloom = set_tog_accessb_nobloom.isOn;
        GlobalVariables.localsettings.acc_autotoot = set_tog_accessb_autotoot.isOn;
		GlobalVariables.localsettings.acc_nochamprainbow = set_tog_accessb_norainbow.isOn;
        GlobalVariables.localsettings.acc_reversetootinput = set_tog_accessb_reversetootinput.isOn;

		closePopupPanel(popup_accessibility);
		setSettingsText();
	}





	// for setting first time game objects for popups happily and with good scale
	void openPopupPanel(GameObject pan)
	{
		// The panel must have a CanvasGroup. currentpopup is overwritten on every open and read by
		// killOpenPopup when a close fade ends, so that callback deactivates whichever panel was
		// opened last.
		playSfx(1);
		currentpopup = pan;

		// fade in
		pan.transform.GetComponent<CanvasGroup>().alpha = 0f;

		// scale out, only want to fade in if flashing is reduced
		pan.SetActive(true);

        // With reduced flashing the panel starts at full size, so the scale tween changes nothing
        // and the panel only fades.
        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            pan.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
        }
        else
        {
            pan.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        LeanTween.scale(pan, new Vector3(1f, 1f, 1f), 0.2f).setEaseOutQuint();
		LeanTween.alphaCanvas(pan.transform.GetComponent<CanvasGroup>(), 1f, 0.1f);
	}

	void closePopupPanel(GameObject pan)
	{
		playSfx(0);

		// Cancels the panel's running tweens so the close does not fight an unfinished open.
		LeanTween.cancel(pan);
		pan.transform.GetComponent<CanvasGroup>().alpha = 1f;

        // Reduced flashing skips the shrink and only fades.
        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            LeanTween.scale(pan, new Vector3(0.9f, 0.9f, 1f), 0.08f).setEaseOutQuint();
        }

        LeanTween.alphaCanvas(pan.transform.GetComponent<CanvasGroup>(), 0f, 0.1f).setOnComplete(killOpenPopup);
	}
	void killOpenPopup()
	{
		currentpopup.SetActive(false);	
	}






    // for latency panel
    public void openLatencyPanel()
    {
    	// Seeds the window with the saved latency; menu music fades to silence over 0.2 s while it
    	// is open and returns in closeLatencyPanel.
    	latencypanel.transform.parent.GetComponent<LatencyController>().initializeLatencyWindow(GlobalVariables.localsettings.latencyadjust);

    	// music volume down while in latency window
    	LeanTween.value(1f, 0f, 0.2f).setEaseLinear().setOnUpdate((float val) => musobj.volume = val);
    	latencypanel.transform.parent.gameObject.SetActive(true);
		openPopupPanel(latencypanel);
    }
    /// <summary>
    /// Stores the value in localsettings and refreshes the timing summary before closing.
    /// </summary>
    public void applyLatency(int newlatency)
    {
    	playSfx(5);
    	GlobalVariables.localsettings.latencyadjust = newlatency;
    	setSettingsText();
    	closeLatencyPanel();
    }
    public void closeLatencyPanel()
    {
    	playSfx(4);
        // turnofflatencypanel runs once the music has faded back in and deactivates the panel and
        // its parent.
        LeanTween.value(0f, 1f, 0.2f).setEaseLinear().setOnComplete(turnofflatencypanel).setOnUpdate((float val) => musobj.volume = val);
    	closePopupPanel(latencypanel);
    }
    void turnofflatencypanel()
    {
    	latencypanel.SetActive(false);
		latencypanel.transform.parent.gameObject.SetActive(false);
    }









    void showNumPlayersPopup()
    {
    	// Child 0 holds the CanvasGroup; it fades in while shrinking from 1.3 to 1 over about 0.2
    	// s.
    	CanvasGroup npcg = popup_numplayers.transform.GetChild(0).GetComponent<CanvasGroup>();
    	npcg.alpha = 0f;
    	LeanTween.alphaCanvas(npcg, 1f, 0.2f).setEaseOutQuart();
    	popup_numplayers.transform.GetChild(0).transform.localScale = new Vector3(1.3f, 1.3f, 1f);
    	popup_numplayers.SetActive(true);
    	LeanTween.scale(popup_numplayers.transform.GetChild(0).gameObject, new Vector3(1f, 1f, 1f), 0.18f).setEaseOutQuint();
    }

    /// <summary>
    /// 1 player loads charselect through code 0; any other count loads the multiplayer select
    /// through code 1.
    /// </summary>
    public void clickNumPlayersButton (int numplayers_chosen)
    {
    	if (waitforclick == 0f)
    	{
            addWaitForClick();
    		playSfx (3);
    		musobj.Stop ();

    		quickFlash (2);
    		GlobalVariables.numplayers = numplayers_chosen;
    		LeanTween.alphaCanvas(popup_numplayers.transform.GetChild(0).GetComponent<CanvasGroup>(), 0f, 0.18f).setEaseOutQuart();
    		LeanTween.scale(popup_numplayers.transform.GetChild(0).gameObject, new Vector3(1.3f, 1.3f, 1f), 0.18f).setEaseOutQuint();


    		if (numplayers_chosen == 1)
    		{
                fadeAndLoadScene(0);
		    }
		    else
		    {
                fadeAndLoadScene(1);
		    }
    	}

    }








    // THIS IS FOR CONFIRMATION SETTINGS!!!!! WOOOOOO

    // first time pop-up
    void firstTimePopUpShow()
    {
    	// Container drops in from 1.6 scale with a bounce over 0.4 s; hideFirstTimePopUp closes
    	// it.
    	firsttime_obj.SetActive(true);
    	GameObject maincontainer = firsttime_obj.transform.GetChild(0).gameObject;

    	maincontainer.transform.localScale = new Vector3(1.6f, 1.6f, 1f);
    	
    	LeanTween.scale(maincontainer, new Vector3(1f, 1f, 1f), 0.4f).setEaseOutBounce();
    }







    /// <summary>
    /// Converts the slider to decibels as 40 x log10(v), so 1 gives 0 dB and 0.5 about -12 dB.
    /// </summary>
    public void changeVol()
	{
		mastervol.SetFloat("mastervol", Mathf.Log10(set_sld_volume.value)*40);
		setVolLabel(vol_label_master, set_sld_volume.value);
	}
	/// <summary>
	/// 60 x log10(v) + 12, so 1 gives +12 dB and 0.5 about -6 dB.
	/// </summary>
	public void changeTrombVol()
	{
        mastervol.SetFloat("trombvol", Mathf.Log10(set_sld_volume_tromb.value) * 60f + 12f);
        setVolLabel(vol_label_tromb, set_sld_volume_tromb.value);
	}
	/// <summary>
	/// Linear in decibels as (v - 1) x 80, so 1 gives 0 dB and 0 gives -80 dB.
	/// </summary>
	public void changeAirhornVol()
	{
        mastervol.SetFloat("airhornvol", (set_sld_volume_airhorn.value - 1f) * 80f);
        setVolLabel(vol_label_airhorn, set_sld_volume_airhorn.value);
	}
	/// <summary>
	/// Updates only the label; tryToSaveSettings stores this slider's value, but it is not sent to
	/// the mixer here.
	/// </summary>
	public void changeMusicVol()
	{
        setVolLabel(vol_label_music, set_sld_volume_music.value);
	}
	/// <summary>
	/// Shows the floored percentage, so 0.756 reads 75%; above 100%, which slider values over 1
	/// give, the label turns red.
	/// </summary>
	void setVolLabel(Text l, float v)
	{
		l.text = Mathf.Floor(v * 100f).ToString() + "%";
		if (Mathf.Floor (v * 100f) > 100f)
		{
			l.color = new Color(0.95f, 0.22f, 0.35f, 1f);
		}
		else
		{
			l.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
	}









    /// <summary>
    /// Runs only while the first-time flag is set, so repeat clicks during the collapse do nothing;
    /// the flag is cleared and saved before the animation starts.
    /// </summary>
    public void hideFirstTimePopUp()
    {
    	if (GlobalVariables.localsave.first_time_in_homescreen == true)
    	{
	    	GlobalVariables.localsave.first_time_in_homescreen = false;
    		playSfx(1);
    		SaverLoader.updateSavedGame();

    		LeanTween.scale(firsttime_obj.transform.GetChild(0).gameObject, new Vector3(1f, 0.0001f, 1f), 0.15f).setEaseInOutQuart().setOnComplete(() => {
    			firsttime_obj.SetActive(false);
    		});
    	}
    }










    /// <summary>
    /// Applies the graphics controls at once, but only while the settings panel is active, then
    /// opens the yes/no box with an 8 s countdown; confirmResChange or cancelResChange ends it, and
    /// Update calls cancelResChange when time runs out.
    /// </summary>
    public void changeGraphicSetting()
    {
    	if (fullsettingspanel.activeInHierarchy)
    	{
    		SaverLoader.applySettings((int)GlobalVariables.all_supported_resolutions[set_drp_resolution.value].x, (int)GlobalVariables.all_supported_resolutions[set_drp_resolution.value].y, set_drp_fullscreenmode.value, set_tog_vsync.isOn, getFramerateFromDropdown(), set_drp_antialiasing.value);
	    	canvasyesno.SetActive(true);
	    	startCountdown();    		
    	}
    }
    void startCountdown()
    {
    	playSfx(2);
    	countdowntimer = 8f;
    }


    /// <summary>
    /// Indexes 0 to 6 map to 30, 60, 120, 144, 240, 360 and 480; any other value returns 144.
    /// </summary>
    int getFramerateFromDropdown()
    {
        int returnframerate = 144;
        
        if (set_drp_framerate.value == 0)
    	{
    		returnframerate = 30;
    	}
    	else if (set_drp_framerate.value == 1)
    	{
    		returnframerate = 60;
    	}
    	else if (set_drp_framerate.value == 2)
    	{
    		returnframerate = 120;
    	}
    	else if (set_drp_framerate.value == 3)
    	{
    		returnframerate = 144;
    	}
    	else if (set_drp_framerate.value == 4)
    	{
    		returnframerate = 240;
    	}
    	else if (set_drp_framerate.value == 5)
    	{
    		returnframerate = 360;
    	}
    	else if (set_drp_framerate.value == 6)
    	{
    		returnframerate = 480;
    	}

        return returnframerate;
    }





    /// <summary>
    /// Puts the controls back to the last_chosen_ snapshot and applies them again, undoing the
    /// trial; motion blur goes back on its toggle but is not passed to applySettings.
    /// </summary>
    public void cancelResChange()
    {
    	playSfx(0);
    	set_drp_resolution.value = last_chosen_resolution;
    	set_drp_fullscreenmode.value = last_chosen_screenmode;
    	set_tog_vsync.isOn = last_chosen_vsync;
    	set_tog_motionblur.isOn = last_chosen_motionblur;
        set_drp_framerate.value = last_chosen_framerate;
        set_drp_antialiasing.value = last_chosen_antialiasing;

    	logMessage("reverting to last res: " + (int)GlobalVariables.all_supported_resolutions[last_chosen_resolution].x + " x " + (int)GlobalVariables.all_supported_resolutions[last_chosen_resolution].y);
    	SaverLoader.applySettings((int)GlobalVariables.all_supported_resolutions[set_drp_resolution.value].x, (int)GlobalVariables.all_supported_resolutions[set_drp_resolution.value].y, set_drp_fullscreenmode.value, set_tog_vsync.isOn, getFramerateFromDropdown(), set_drp_antialiasing.value);

    	logMessage ("resolution countdown CANCELED!");
    	countdowntimer = 0f;
    	canvasyesno.SetActive(false);
    }

    /// <summary>
    /// Makes the trial settings the new revert point and recomputes the layout that depends on
    /// aspect ratio; the values reach disk only through tryToSaveSettings.
    /// </summary>
    public void confirmResChange()
    {
    	changeScreenRatioElements();

    	playSfx(1);
    	last_chosen_resolution = set_drp_resolution.value;
    	last_chosen_screenmode = set_drp_fullscreenmode.value;
        last_chosen_framerate =  set_drp_framerate.value;
        last_chosen_antialiasing = set_drp_antialiasing.value;
    	last_chosen_vsync = set_tog_vsync.isOn;
    	last_chosen_motionblur = set_tog_motionblur.isOn;
    	logMessage ("resolution countdown CONFIRMED!");
    	countdowntimer = 0f;
    	canvasyesno.SetActive(false);
    	setSettingsText();
    }








    // related to screen ratio stuff
    void changeScreenRatioElements()
    {
    	// testScreenRatio gives 1610, 1609 or 2109; the ultrawide flag also selects the 21:9
    	// branch when the code is neither of the first two. An unknown code changes nothing and
    	// keeps the previous values. 16:10 scales the canvas by width, the others by height.
    	int widthmath = GlobalVariables.testScreenRatio();
    	if (widthmath == 1610)	// 16:10 screen ratio
    	{
    		panel_offscreen_pos = 1925f;
    		maincanscale.matchWidthOrHeight = 0f;
    		bgsphere.transform.localScale = new Vector3 (90f, 90f, 90f);
            popup_playtesters_scaler.matchWidthOrHeight = 0f;

            credits_scrollpositions = new float[] {-1215f, 4300f};
    	}
    	else if (widthmath == 1609)	// 16:9 screen ratio
    	{
    		panel_offscreen_pos = 1925f;
    		maincanscale.matchWidthOrHeight = 1f;
    		bgsphere.transform.localScale = new Vector3 (90f, 90f, 90f);
            popup_playtesters_scaler.matchWidthOrHeight = 1f;

            credits_scrollpositions = new float[] {-1150f, 4200f};
    	}
    	else if (GlobalVariables.ultrawidescreen || widthmath == 2109) // 21:9 (or ultrawide)
    	{
    		panel_offscreen_pos = 2650f;
    		maincanscale.matchWidthOrHeight = 1f;
    		bgsphere.transform.localScale = new Vector3 (108f, 108f, 108f);
            popup_playtesters_scaler.matchWidthOrHeight = 1f;

            credits_scrollpositions = new float[] {-1150f, 4200f};
    	}
    }







    /// <summary>
    /// The toggle is a mute switch, so it is on when menu music is off.
    /// </summary>
    public void setMenuMusicToggle()
    {
    	set_tog_mute_menu_music.isOn = !GlobalVariables.menu_music;
    }

    /// <summary>
    /// Keeps menu_music and localsave.mute_menu_music opposite, starts or stops both menu tracks,
    /// and reinitializes the home mute button so it shows the same state.
    /// </summary>
    public void clickMenuMusicToggle()
    {
    	if (!set_tog_mute_menu_music.isOn)
    	{
    		GlobalVariables.menu_music = true;
    		GlobalVariables.localsave.mute_menu_music = false;
    		musobj.Play();
    		mushowto.Play();
    	}
    	else
    	{
    		GlobalVariables.menu_music = false;
    		GlobalVariables.localsave.mute_menu_music = true;
    		musobj.Stop();
    		mushowto.Stop();
    	}

        home_mute_button.reInitializeMute();
    }




    /// <summary>
    /// Any screen mode other than dropdown index 1 clears the vsync toggle.
    /// </summary>
    public void checkfullscreenvsync()
    {
    	// vsync can ONLY work on exclusive fullscreen mode
        if (set_drp_fullscreenmode.value != 1)
        {
            if (set_tog_vsync.isOn)
            {
                set_tog_vsync.isOn = false;
            }
        }
    }


    /// <summary>
    /// The toggle means disable, so the cursor is forced on when the toggle is off; the change
    /// applies at once.
    /// </summary>
    public void changeboolcustomcursor()
    {
        customcursor_script.forceCursorOnOrOff(!set_tog_disable_custom_cursor.isOn);
        changebool(set_tog_disable_custom_cursor, true);
    }

    public void changeboolvsync()
    {
    	changebool(set_tog_vsync, true);
    }

    public void changeboolmotionblur()
    {
    	changebool(set_tog_motionblur, true);
    }

    /// <summary>
    /// No sound when the triggering object is inactive in the hierarchy, for example when a control
    /// changes while its panel is hidden.
    /// </summary>
    public void playConfirmationSoundIfActive(GameObject triggering_gameobject)
    {
    	if (triggering_gameobject.activeInHierarchy == false)
    	{
    		return;
    	}

    	playSfx(4);
    }

    /// <summary>
    /// Child 1 of the toggle holds its On/Off label, written from localized strings 0 and 1.
    /// </summary>
    public void changebool(Toggle toggle, bool playsound = false)
    {
    	if (playsound)
    	{
    		playSfx(2);
    	}

    	string newtext = "";
    	if (toggle.isOn)
    	{
    		newtext = localized_settings_strings[0];
    	}
    	else if (!toggle.isOn)
    	{
    		newtext = localized_settings_strings[1];
    	}

    	toggle.gameObject.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = newtext;
    }





    /* /SETTINGS */




    /* HOWTOPLAY FUNCTIONS */
    public void clickHowToButton (int btnindex)
    {
    	// Ignores clicks on the page already shown and locks input for 0.35 s, which covers the
    	// 0.12 s exit and the 0.13 s entry that starts at 0.16 s.
    	if (waitforclick == 0f && howto_currentpage != btnindex)
    	{
	    	waitforclick = 0.35f;
	    	activateHowToPage(btnindex, true);
	    	playSfx (4);
	    }
    }


    /// <summary>
    /// Highlights the chosen tab, moves the arrow beside it and swaps the content with a vertical
    /// slide whose direction follows page order.
    /// </summary>
    void activateHowToPage(int pagenum, bool makesound)
    {
    	// check scholar achievement! you know whaaaaat it means
    	if (pagenum >= howtobuttons.Length - 1)
    	{
    		// Called on every visit to the last page, including when Start resets to page 0 if
    		// there is only one tab.
    		AchievementSetter.setAchievement("SCHOLAR");
    	}

        int dir = 1;
    	if (pagenum < howto_currentpage)
        {
            dir = -1;
        }
    	howto_currentpage = pagenum;
    	
    	// Resets every tab to white text at 0.75 scale with its highlight hidden before the chosen
    	// one is highlighted.
    	for (int i = 0; i < howtobuttons.Length; i++)
		{
    		GameObject oneb = howtobuttons[i];
    		oneb.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().color = new Color(1f, 1f, 1f);
    		LeanTween.scale (oneb.transform.GetChild(1).gameObject, new Vector3(0.75f, 0.75f, 0.75f), 0.01f);
    		oneb.transform.GetChild(0).GetComponent<CanvasGroup>().alpha = 0f;
    	}
    	
    	GameObject chosen_button = howtobuttons[pagenum];

    	LeanTween.cancel(chosen_button);
    	LeanTween.cancel(arrowrect.gameObject);

    	// Arrow slides to x 6 and 7 units above the chosen tab's y in 0.16 s.
    	LeanTween.value(arrowrect.anchoredPosition3D.y, chosen_button.transform.GetComponent<RectTransform>().anchoredPosition3D.y + 7f, 0.16f).setEaseOutQuint().setOnUpdate((float val) => {arrowrect.anchoredPosition3D = new Vector3(6f, val, 0f);});
    	chosen_button.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().color = new Color(0f, 0f, 0f);
    	LeanTween.scale (chosen_button.transform.GetChild(1).gameObject, new Vector3(1f, 1f, 1f), 0.2f).setEaseOutBounce();
    	LeanTween.alphaCanvas(chosen_button.transform.GetChild(0).GetComponent<CanvasGroup>(), 1f, 0.2f).setEaseOutQuart();

    	
    	// change page number
    	if (howtocontentr == null)
    	{
    		howtocontentr = howtocontent.GetComponent<RectTransform>();
    	}


    	// Forward (dir 1) sends the old page to +1250 and brings the new one up from -1250;
    	// backward mirrors both.
    	float top = -1250;
    	float bot = 1250;
    	if (dir == 1)
    	{
    		top = top * -1f;
    		bot = bot * -1f;
    	}
    	pageyval = bot;


    	// setPagePos runs when the exit ends at 0.12 s and swaps the visible child before the
    	// entry tween starts at 0.16 s.
    	LeanTween.value(0f, top, 0.12f).setEaseInQuint().setOnUpdate((float val) => {howtocontentr.anchoredPosition = new Vector3(-150f, val, 0f);}).setOnComplete(setPagePos);
    	LeanTween.value(bot, 0f, 0.13f).setDelay(0.16f).setEaseOutQuart().setOnUpdate((float val) => {howtocontentr.anchoredPosition = new Vector3(-150f, val, 0f);});

    }
    /// <summary>
    /// Shows only the child at howto_currentpage, so howtocontent needs a child for every tab
    /// index, then jumps the content to pageyval for the entry slide.
    /// </summary>
    void setPagePos()
    {
    	for (int i = 0; i < howtocontent.transform.childCount; i++)
    	{
    		howtocontent.transform.GetChild(i).gameObject.SetActive(false);
    	}
    	howtocontent.transform.GetChild(howto_currentpage).gameObject.SetActive(true);

    	howtocontentr.anchoredPosition = new Vector3(-150f, pageyval, 0f);
    }


    


    /// <summary>
    /// Loops the wave and dot decorations on the credits, settings and how-to panels every 2 s.
    /// </summary>
    void doCreditsAnim()
    {
    	LeanTween.moveLocalY(creditwave, 39f, 2f).setEaseLinear().setLoopClamp();
    	LeanTween.moveLocalY(creditdots, -17f, 2f).setEaseLinear().setLoopClamp();
    	LeanTween.moveLocalY(creditdots2, 36f, 2f).setEaseLinear().setLoopClamp();

    	LeanTween.moveLocalY(settingswave, 39f, 2f).setEaseLinear().setLoopClamp();
    	LeanTween.moveLocalY(settingsdots, -17f, 2f).setEaseLinear().setLoopClamp();
    	LeanTween.moveLocalY(settingsdots2, 36f, 2f).setEaseLinear().setLoopClamp();

    	LeanTween.moveLocalY(howtowave, 39f, 2f).setEaseLinear().setLoopClamp();
    	LeanTween.moveLocalY(howtodots1, 17f, 2f).setEaseLinear().setLoopClamp();
    	LeanTween.moveLocalY(howtodots2, 36f, 2f).setEaseLinear().setLoopClamp();
    }
	/* /credit functions */



	// BABOON SCENE TRANSITIONS
	public void LoadBaboonSceneTwo()
	{
		// Same destination as single-player play: charselect, with level select as the next scene.
		fadeAndLoadScene(0);
	}







    /// <summary>
    /// Sets a 999 s lockout, shrinks the whole canvas over 0.5 s and fades to black over 0.45 s
    /// after a 0.25 s delay; loadscene runs when the fade ends, about 0.7 s in.
    /// </summary>
    void fadeAndLoadScene(int scenenum)
    {
        waitforclick = 999f;

        LeanTween.scale(fullcanvas, new Vector3(0.001f, 0.001f, 1f), 0.5f).setEaseInQuart();

        loadsceneindex = scenenum;
        screenfade.alpha = 0f;
        LeanTween.alphaCanvas(screenfade, 1f, 0.45f).setDelay(0.25f).setOnComplete(loadscene);
    }


    /// <summary>
    /// Cancels every LeanTween before leaving. Codes: 0 charselect then level select, 1 multiplayer
    /// charselect, 3 tootvessel, 4 charselect then freeplay, 6 cards, 8 language_changer, 9
    /// tootmaker, 999 quit after 0.5 s; any other code is loaded as a build index.
    /// </summary>
    void loadscene()
    {
        LeanTween.cancelAll();


        if (loadsceneindex == 0)
        {
            GlobalVariables.scene_destination = "levelselect"; // level select screen baby!!!
            SceneManager.LoadScene("charselect");
        }
        else if (loadsceneindex == 1)
        {
            GlobalVariables.scene_destination = "levelselect"; // level select screen baby!!!
            SceneManager.LoadScene("charselect_mp");
        }

        else if (loadsceneindex == 3)
        {
            GlobalVariables.tootscene = "treble";
            SceneManager.LoadScene("tootvessel");
        }
        else if (loadsceneindex == 4)
        {
            GlobalVariables.scene_destination = "freeplay"; // level select screen baby!!!
            GlobalVariables.chosen_track = "freeplay";
            GlobalVariables.playing_custom_track = false;
            SceneManager.LoadScene("charselect");
        }

        else if (loadsceneindex == 6)
        {
            SceneManager.LoadScene("cards");
        }
        else if (loadsceneindex == 8)
        {
        	SceneManager.LoadScene("language_changer");
        }
        else if (loadsceneindex == 9)
        {
        	SceneManager.LoadScene("tootmaker");
        }

        else if (loadsceneindex == 999)
        {
            Invoke("quitAfterDelay", 0.5f);
        }
        else
        {
            SceneManager.LoadScene(loadsceneindex);
        }
    }



    /// <summary>
    /// Shuts down the Steam API before the application quits; loadscene calls this by name through
    /// Invoke.
    /// </summary>
    void quitAfterDelay()
    {
        SteamAPI.Shutdown();
        Application.Quit();
    }








   	/// <summary>
   	/// Normally both words fly in from plus or minus 800 while stretched to 3 times their width;
   	/// with reduced flashing they unfold from flat height at their current positions. Breathing
   	/// loops then start at about 1.18 s and 1.47 s, each half cycle about 0.59 s (1 / 1.7).
   	/// </summary>
   	void doMainMenuLogoAnim()
   	{
   		if (!GlobalVariables.localsettings.acc_reduceflashing)
   		{
	   		text_tromb.transform.localScale = new Vector3(3f, 1f, 1f);
    		text_champ.transform.localScale = new Vector3(3f, 1f, 1f);

    		text_tromb.transform.localPosition = new Vector3(-17f, 800f, 0f);
    		text_champ.transform.localPosition = new Vector3(0f, -800f, 0f);
    		LeanTween.moveLocalY(text_tromb, 66f, 1f).setEaseInOutQuart();
    		LeanTween.moveLocalY(text_champ, -15f, 1f).setEaseInOutQuart();
    		LeanTween.scale(text_champ, new Vector3(1f, 1f, 1f), 1f).setEaseOutBounce();
    		LeanTween.scale(text_tromb, new Vector3(1f, 1f, 1f), 1f).setEaseOutBounce();
    	}
    	else if (GlobalVariables.localsettings.acc_reduceflashing)
    	{
    		text_tromb.transform.localScale = new Vector3(1f, 0.01f, 1f);
    		text_champ.transform.localScale = new Vector3(1f, 0.01f, 1f);

    		LeanTween.moveLocalY(text_tromb, 66f, 1f).setEaseInOutQuart();
    		LeanTween.moveLocalY(text_champ, -15f, 1f).setEaseInOutQuart();
    		LeanTween.scale(text_champ, new Vector3(1f, 1f, 1f), 1f).setEaseOutBounce();
    		LeanTween.scale(text_tromb, new Vector3(1f, 1f, 1f), 1f).setEaseOutBounce();
    	}

    	LeanTween.scale(text_tromb, new Vector3(1.07f, 1.07f, 1f), 1f * (1/1.7f)).setDelay(2f * (1/1.7f)).setLoopPingPong().setEaseInOutQuad();
    	LeanTween.scale(text_champ, new Vector3(1.05f, 1.05f, 1f), 1f * (1/1.7f)).setDelay(2.5f * (1/1.7f)).setLoopPingPong().setEaseInOutQuad();
    }











    // Update is called once per frame
    void Update()
    {
    	// Lockout countdown, clamped at 0 so handlers that test for exactly 0 can pass again.
    	if (waitforclick > 0f)
    	{
    		waitforclick -= Time.deltaTime;
    		if (waitforclick < 0f)
    		{
    			waitforclick = 0f;
    		}
    	}




        // countdown!!
        if (countdowntimer > 0f)
        {
        	countdowntimer -= Time.deltaTime;

            // Shows whole seconds remaining, so the first value shown is 7; at zero the change is
            // reverted through cancelResChange.
            countdowntext.text = Mathf.FloorToInt(countdowntimer).ToString();

        	if (countdowntimer <= 0f)
        	{
        		countdowntimer = 0f;
        		cancelResChange();
        	}
        }
		



		// background rotation lol
		bgsphere.transform.Rotate(new Vector3(0f, 0.5f * Time.deltaTime, 0f));


		// trombone wheel rotation, rotate to the current mouse position
		Vector3 screenPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Points the wheel's up axis at the mouse's world position as seen by the main camera.
		trombonewheel.transform.rotation = Quaternion.LookRotation(Vector3.forward, screenPoint - trombonewheel.transform.position);
		if (champstickerimg != null)
		{
			// Sticker hue follows the wheel: the quaternion's z component lies in -1 to 1, so the
			// hue input runs from 0 to 1.1.
			champstickerimg.color = Color.HSVToRGB((trombonewheel.transform.rotation.z + 1f) * 0.55f, 0.5f, 1f);
		}

		
		// text scroller
		if (descscrolling)
		{
			// Moves left at 400 units per second and jumps back to 530 once past desctxtlimit, so
			// text with a limit of -960 loops every (530 + 960) / 400, about 3.7 s.
			float t = desctextrect.anchoredPosition3D.x;
			t -= Time.deltaTime * 400f;
			if (t < desctxtlimit)
			{
				t = 530;
			}
			desctextrect.anchoredPosition3D = new Vector3(t, -4f, 0f);
		}



		// credits text
		if (scroll_credits)
		{
			// Position is the start value plus distance scrolled; past the end value the distance
			// resets and the credits restart from the bottom. At 135 units per second the 16:9
			// span of 5350 takes about 40 s.
			credits_scroll_amt += Time.deltaTime * credits_scroll_speed;
			all_credits_rect.anchoredPosition3D = new Vector3(450f, credits_scrollpositions[0] + credits_scroll_amt, 0f);
			if (all_credits_rect.anchoredPosition3D.y > credits_scrollpositions[1])
			{
				credits_scroll_amt = 0f;
			}


			// sine wave for all the groups
			for (int i = 0; i < 13; i++)
			{
				// Each group sways up to 10 units and 0.5 degrees on a sine shifted by 0.4 radians
				// per group and driven by scroll distance, so the sway speeds up while the area is
				// held.
				all_credits_group_rects[i].anchoredPosition3D = new Vector3(Mathf.Sin (credits_scroll_amt * 0.015f + (i * 0.4f)) * 10f, all_credits_group_rects[i].anchoredPosition3D.y, 0f);
				all_credits_group_rects[i].transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin (credits_scroll_amt * 0.015f + (i * 0.4f)) * 0.5f);
			}
		}

		// close testing control canvas with ESC and ENTER, cuz why not
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Return))
		{
			if (controltest_camera.activeSelf)
			{
				endControlTest();
			}
		}

    }







    /// <summary>
    /// Pressing speeds the scroll to 1200 with a brief horizontal stretch; releasing sets 135
    /// again.
    /// </summary>
    public void clickScrollingCreditsArea(bool mousedown)
    {
    	if (mousedown)
    	{
    		credits_scroll_speed = 1200f;

    		all_credits_rect.transform.localScale = new Vector3(1.2f, 1f, 1f);
    		LeanTween.scaleX(all_credits_rect.gameObject, 1f, 0.12f).setEaseOutQuart();
    	}
    	else
    	{
    		credits_scroll_speed = 135f;
    	}
    }







    /// <summary>
    /// Index 2 restarts the separate hover source; any other index swaps the clip on the shared
    /// source, which cuts off whatever it was playing.
    /// </summary>
    public void playSfx(int sfxindex)
    {
    	// hover sound for buttons, always plays when mouse is entering button, so it needs its own channel (The one on the camera)
    	if (sfxindex == 2)
    	{
    		sfxhoverobj.Play ();
    	}
    	// otherwise just overwrite regular sfx
    	else
    	{
    		sfxobj.clip = allsfx[sfxindex];
    		sfxobj.Play ();
    	}
    }





    /// <summary>
    /// Crossfades over 0.4 s between menu music at full volume and how-to music at 0.6.
    /// </summary>
    void fadeHowToMus(bool opening)
    {
    	if (opening)
    	{
        	LeanTween.value (0f, 0.6f, 0.4f).setEaseLinear().setOnUpdate((float val) => mushowto.volume = val);
        	LeanTween.value (1f, 0f, 0.4f).setEaseLinear().setOnUpdate((float val) => musobj.volume = val);	
    	}
    	else
    	{
    		LeanTween.value (0.6f, 0f, 0.4f).setEaseLinear().setOnUpdate((float val) => mushowto.volume = val);
			LeanTween.value (0f, 1f, 0.4f).setEaseLinear().setOnUpdate((float val) => musobj.volume = val);
    	}
    }







    // btn hover
    public void mainmenu_button_hover(int button_index)
    {
    	hoverbtn(button_index, true);
    }
    public void mainmenu_button_hoverout(int button_index)
    {
        hoverbtn(button_index, false);
    }








    /// <summary>
    /// Showing slides the keyboard subpanel down from y 1200 over a fading shadow and selects the
    /// saved keys a frame later; hiding reverses both and deactivates each part when its tween
    /// ends. Shares the 0.15 s lockout.
    /// </summary>
    public void openKeyboardBindingPanel(bool showpanel)
    {
        if (waitforclick > 0f)
        {
            return;
        }

        waitforclick = 0.15f;

        if (showpanel)
        {
            playSfx(1);
            controlspanel_keyboard.SetActive(true);

            controlspanel_shadow.alpha = 0f;
            controlspanel_shadow.gameObject.SetActive(true);
            LeanTween.alphaCanvas(controlspanel_shadow, 1f, 0.35f).setEaseInOutQuart();

            controlspanel_keyboard.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 1200f);
            LeanTween.moveLocalY(controlspanel_keyboard, 0f, 0.35f).setEaseInOutQuart();

            StartCoroutine(selectKeyButtons());
        }
        else
        {
            controlspanel.SetActive(true);
            LeanTween.alphaCanvas(controlspanel_shadow, 0f, 0.35f).setEaseInOutQuart().setOnComplete(() => controlspanel_shadow.gameObject.SetActive(false));
            LeanTween.moveLocalY(controlspanel_keyboard, 1200f, 0.35f).setEaseInOutQuart().setOnComplete(() => controlspanel_keyboard.SetActive(false));
        }
    }




    /// <summary>
    /// Copies each selector's state into localsettings by index without writing to disk;
    /// keyboard_tooting_keys must be at least as long as keyboard_buttons.
    /// </summary>
    public void saveKeyboardBindings()
    {
        for (int i = 0; i < keyboard_buttons.Length; i++)
        {
            GlobalVariables.localsettings.keyboard_tooting_keys[i] = keyboard_buttons[i].selected;
        }

        playSfx(1);
        openKeyboardBindingPanel(false);
    }
    /// <summary>
    /// Leaves localsettings unchanged; the selectors are reselected from it the next time the panel
    /// opens.
    /// </summary>
    public void cancelKeyboardBindings()
    {
        playSfx(0);
        openKeyboardBindingPanel(false);
    }





    // FOR INITIAL SETUP
    public void keyboardFirstTimeOK()
    {
       // Leads from the first-time keyboard message into settings: opens the settings panel,
       // activates the controls panel at x -2120 and shows the keyboard subpanel at the origin,
       // then selects the saved keys a frame later.
       playSfx(4);
        addWaitForClick();

       quickFlash(1);
       
       closeKeyboardWindow();


        settingPanel(true);
        currentpopup = controlspanel;
        controlspanel.SetActive(true);

       setControlPanelSettings();

        controlspanel.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-2120f, 0f, 0f);

        // PART OF TWO-PART SETTINGS SCREEN SETUP
        controlspanel_keyboard.SetActive(true);
        controlspanel_keyboard.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, 0f);

        StartCoroutine(selectKeyButtons());

    }

    /// <summary>
    /// Closes the message and saves the current settings as they are.
    /// </summary>
    public void keyboardFirstTimeCancel()
    {
        addWaitForClick();

       playSfx(0);

       quickFlash(1);
       
       closeKeyboardWindow();

       saveanim.animateSave();
       SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);
    }


    void closeKeyboardWindow()
    {
        LeanTween.alphaCanvas(keyboardPopupPanelCanvas, 0f, 0.1f).setOnComplete(() => keyboardPopupPanel.SetActive(false));
    }




    /// <summary>
    /// Waits one frame after being started, then selects every saved key and disables selector 17;
    /// keyboard_buttons needs an entry for each saved key and at least 18 in all.
    /// </summary>
    IEnumerator selectKeyButtons()
    {
        yield return null;
        for (int i = 0; i < GlobalVariables.localsettings.keyboard_tooting_keys.Length; i++)
        {
            keyboard_buttons[i].selectButton(GlobalVariables.localsettings.keyboard_tooting_keys[i]);
        }


        // always disable the key button at index 17
        keyboard_buttons[17].disableButton();

    }












    /// <summary>
    /// Play button. For the "switch" build target it asks for the player count first; otherwise it
    /// goes straight to charselect through code 0.
    /// </summary>
    public void btnclick1()
    {
        if (waitforclick == 0f)
        {
            addWaitForClick();

            // switch requires multiple player selection screen, since it counts single players and local co-op together
            if (GlobalVariables.build_target == "switch")
            {
                showNumPlayersPopup();
                playSfx(4);
            }
            else
            {
                playSfx(3);
                musobj.Stop();

                quickFlash(2);
                fadeAndLoadScene(0);
            }
            
        }
    }









    /// <summary>
    /// Cards button. When locked it only buzzes and flashes and skips the lockout check; otherwise
    /// it loads cards through code 6.
    /// </summary>
    public void btnclick2()
    {
        if (GlobalVariables.lockcardscreen)
        {
            playSfx(6);
            quickFlash(2);
        }
        else
        {
            if (waitforclick == 0f)
            {
                addWaitForClick();
                playSfx(3);
                musobj.Stop();

                quickFlash(2);
                fadeAndLoadScene(6);
            }
        }
    }







    /// <summary>
    /// Opens the quit panel; quitApp does the actual quitting.
    /// </summary>
    public void btnclick3()
    {
        if (waitforclick == 0f)
        {
            addWaitForClick();
            playSfx(0);
            quickFlash(1);

            quitPanel(true);
        }
    }








    /// <summary>
    /// Freeplay through code 4, which clears the custom-track flag before loading charselect.
    /// </summary>
    public void btnclick4()
    {
        if (waitforclick == 0f)
        {
            addWaitForClick();
            playSfx(3);
            musobj.Stop();

            quickFlash(1);
            fadeAndLoadScene(4);
        }
    }








    /// <summary>
    /// Blocked in playtest or classroom mode with the same buzz as the locked cards button;
    /// otherwise loads tootvessel through code 3.
    /// </summary>
    public void btnclick5()
    {
        if (GlobalVariables.playtest_mode == false && GlobalVariables.classroom_mode == false)
        {
            if (waitforclick == 0f)
            {
                addWaitForClick();
                playSfx(3);
                musobj.Stop();

                quickFlash(2);
                fadeAndLoadScene(3);
            }
        }
        else if (GlobalVariables.playtest_mode == true || GlobalVariables.classroom_mode == true)
        {
            playSfx(6);
            quickFlash(2);
        }
    }








    public void btnclick6()
    {
        if (waitforclick == 0f)
        {
            addWaitForClick();
            playSfx(1);
            quickFlash(1);

            creditPanel(true);
        }
    }








    public void btnclick7()
    {
        if (waitforclick == 0f)
        {
            addWaitForClick();
            playSfx(1);
            quickFlash(1);

            settingPanel(true);
        }
    }








    public void btnclick8()
    {
        if (waitforclick == 0f)
        {
            addWaitForClick();
            playSfx(1);
            quickFlash(1);

            howToPlayPanel(true);
        }
    }






    /// <summary>
    /// Tootmaker through code 9; also stops the how-to music.
    /// </summary>
    public void btnclick_leveleditor()
    {
    	if (waitforclick == 0f)
        {
            addWaitForClick();
            playSfx(3);
            musobj.Stop();
            mushowto.Stop();

            quickFlash(2);
            fadeAndLoadScene(9);
        }
    }

    // CLOSING BUTTONS
    public void hideCredits()
    {
        if (waitforclick == 0f)
        {
            addWaitForClick();
            playSfx(0);

            creditPanel(false);
        }
    }








    /// <summary>
    /// Saves everything on the settings panel through tryToSaveSettings before sliding it away.
    /// </summary>
    public void hideSettings()
    {
        if (waitforclick == 0f)
        {
            addWaitForClick();
            tryToSaveSettings();
            playSfx(0);

            settingPanel(false);
        }
    }






    public void hideHowToPlay()
    {
        if (waitforclick == 0f)
        {
            addWaitForClick();
            playSfx(0);

            howToPlayPanel(false);
        }
    }












    public void hideQuit()
    {
        if (waitforclick == 0f)
        {
            addWaitForClick();
            playSfx(1);

            quitPanel(false);
        }
    }






    /// <summary>
    /// Default 0.4 s lockout used by the main menu buttons.
    /// </summary>
    void addWaitForClick(float amount = 0.4f)
    {
        waitforclick = amount;
    }




    /// <summary>
    /// Collapses the quit panel and background and goes through fadeAndLoadScene with code 999,
    /// whose branch in loadscene shuts down Steam and quits 0.5 s later.
    /// </summary>
    public void quitApp()
    {
        if (waitforclick > 0f)
        {
            return;
        }

        waitforclick = 999f;

        playSfx(3);
        musobj.Stop();

        quickFlash(2);

        bgsphere.transform.localScale = new Vector3(1f, 0.000001f, 1f);
        LeanTween.scale(fullquitpanel, new Vector3(1f, 0.00001f, 1f), 0.5f).setEaseInQuart();
        fadeAndLoadScene(999);
    }





    // playtest
    void loadPlaytestWindow()
    {
    	// Loads the playtest scene by name at once, without the fade that fadeAndLoadScene adds.
    	SceneManager.LoadScene("playtest");
    }




































    // SETTINGS
	public void tryToSaveSettings()
	{
		// Copies every settings control into localsettings, writes it through SaverLoader, and
		// checks two achievements: master volume below 0.02, and baboon quantity 2 with preference
		// 3. Resolution is stored as the entry at the dropdown's index. With no localsettings,
		// nothing is saved.
		if (GlobalVariables.localsettings != null)
		{
            saveanim.animateSave();
			GlobalVariables.localsettings.res_w = (int)GlobalVariables.all_supported_resolutions[set_drp_resolution.value].x;
			GlobalVariables.localsettings.res_h = (int)GlobalVariables.all_supported_resolutions[set_drp_resolution.value].y;
			GlobalVariables.localsettings.fullscreenmode = set_drp_fullscreenmode.value;
			GlobalVariables.localsettings.vsync = set_tog_vsync.isOn;
			GlobalVariables.localsettings.motionblur = set_tog_motionblur.isOn;
			GlobalVariables.localsettings.disable_custom_cursor = set_tog_disable_custom_cursor.isOn;
			GlobalVariables.localsettings.targetframerate = getFramerateFromDropdown();
			GlobalVariables.localsettings.antialiasing = set_drp_antialiasing.value;
			GlobalVariables.localsettings.maxvolume = set_sld_volume.value;
            GlobalVariables.localsettings.maxvolume_tromb = set_sld_volume_tromb.value;
            GlobalVariables.localsettings.maxvolume_airhorn = set_sld_volume_airhorn.value;
    		GlobalVariables.localsettings.maxvolume_music = set_sld_volume_music.value;
    		GlobalVariables.localsettings.baboonpref = set_drp_baboon_pref.value;
    		GlobalVariables.localsettings.baboonqty = set_drp_baboon_qty.value;

    		GlobalVariables.localsettings.mute_previews = !set_tog_mute_song_previews.isOn; // this is weird because I did it in opposite-land
    		GlobalVariables.localsettings.mute_crowdsounds = set_tog_mute_crowd_sounds.isOn;
    		GlobalVariables.localsettings.streamer_mode = set_tog_streamer_mode.isOn;

    		GlobalVariables.localsettings.latencyadjust = homescreen_latency;

            // accessibility settings settings
            GlobalVariables.localsettings.jumpscare = !set_tog_accessb_jumpscare.isOn;
            GlobalVariables.localsettings.acc_reduceflashing = set_tog_accessb_flashing.isOn;
            GlobalVariables.localsettings.acc_disablesongbgs = set_tog_accessb_songbgs.isOn;
            GlobalVariables.localsettings.acc_reducechestclicks = set_tog_accessb_chestclicks.isOn;
            GlobalVariables.localsettings.acc_unlockhatches = set_tog_accessb_hatches.isOn;
            GlobalVariables.localsettings.acc_nochampbloom = set_tog_accessb_nobloom.isOn;
            GlobalVariables.localsettings.acc_autotoot = set_tog_accessb_autotoot.isOn;
            GlobalVariables.localsettings.acc_nochamprainbow = set_tog_accessb_norainbow.isOn;
            GlobalVariables.localsettings.acc_reversetootinput = set_tog_accessb_reversetootinput.isOn;


			SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);


            // ACHIEVEMENT - 0% VOLUME
            if (set_sld_volume.value < 0.02f)
            {
                AchievementSetter.setAchievement("VOLUME");
            }


            // ACHIEVEMENT - BABOON TWO GIANTS
            if (GlobalVariables.localsettings.baboonqty == 2 && GlobalVariables.localsettings.baboonpref == 3)
            {
                AchievementSetter.setAchievement("CHOOSE_BABOON");
            }
		}
		else
		{
			logMessage ("for some reason could not load settings, so couldn't save :-(");
		}
	}



    // CREDITS
    void creditPanel(bool show)
    {
        // Showing restarts the scroll from the bottom and slides the panel in over 0.4 s; hiding
        // stops the scroll and deactivates the panel 0.41 s later, just after the slide ends.
        if (show)
        {
            fullcreditspanel.SetActive(true);
            scroll_credits = true;
            initializeCreditsScroll();
            LeanTween.moveLocalX(fullcreditspanel, 0f, 0.4f).setEaseInOutQuint();
        }
        else
        {
        	quickFlash(1);
        	scroll_credits = false;
            LeanTween.moveLocalX(fullcreditspanel, panel_offscreen_pos, 0.4f).setEaseInOutQuint();
            Invoke("setCreditPanelActiveFalse", 0.41f);
        }
    }

    /// <summary>
    /// Clears the scroll distance so the credits restart at the start position for the current
    /// aspect ratio.
    /// </summary>
    void initializeCreditsScroll()
    {
    	credits_scroll_amt = 0f;
	    all_credits_rect.anchoredPosition3D = new Vector3(470f, credits_scrollpositions[0] + credits_scroll_amt, 0f);
    }



    // QUIT
    void quitPanel(bool show)
    {
        // Same slide-in and delayed deactivation as the credits panel.
        if (show)
        {
            fullquitpanel.SetActive(true);
            LeanTween.moveLocalX(fullquitpanel, 0f, 0.4f).setEaseInOutQuint();
        }
        else
        {
        	quickFlash(1);
            LeanTween.moveLocalX(fullquitpanel, panel_offscreen_pos, 0.4f).setEaseInOutQuint();
            Invoke("setQuitPanelActiveFalse", 0.41f);
        }
    }






    // SETTINGS

    void settingPanel(bool show)
    {
        // Same slide-in and delayed deactivation as the credits panel; saving happens in
        // hideSettings, not here.
        if (show)
        {
            fullsettingspanel.SetActive(true);
            LeanTween.moveLocalX(fullsettingspanel, 0f, 0.4f).setEaseInOutQuint();
        }
        else
        {
        	quickFlash(1);
            LeanTween.moveLocalX(fullsettingspanel, panel_offscreen_pos, 0.4f).setEaseInOutQuint();
            Invoke("setSettingPanelActiveFalse", 0.41f);
        }
    }



    // HOWTOPLAY
    void howToPlayPanel (bool show)
    {
    	// Music crossfades in both directions together with the panel.
    	fadeHowToMus(show);
        if (show)
        {
            howtoplaypanel.SetActive(true);
            LeanTween.moveLocalX(howtoplaypanel, 0f, 0.4f).setEaseInOutQuint();
        }
        else
        {
        	quickFlash(1);
            LeanTween.moveLocalX(howtoplaypanel, panel_offscreen_pos, 0.4f).setEaseInOutQuint();
            Invoke("setHowToPlayPanelActiveFalse", 0.41f);
        }
    }












    // STOP SHOWING PANELS
    void setHowToPlayPanelActiveFalse()
    {
        // These four are called by name through Invoke, so renaming one stops its panel from being
        // deactivated.
        howtoplaypanel.SetActive(false);
    }
    void setCreditPanelActiveFalse()
    {
        fullcreditspanel.SetActive(false);
    }
    void setSettingPanelActiveFalse()
    {
        fullsettingspanel.SetActive(false);
    }
    void setQuitPanelActiveFalse()
    {
        fullquitpanel.SetActive(false);
    }




    // SCREEN FLASHING
    void quickFlash(int count)
    {
        // Jumps the flash overlay to 50% and fades it out in 0.09 s, repeated count times; nothing
        // happens with reduced flashing.
        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            LeanTween.alphaCanvas(screenflash, 0.5f, 0f);
            LeanTween.alphaCanvas(screenflash, 0f, 0.09f).setEaseInQuint().setLoopClamp().setLoopCount(count);
        }
    }











    /// <summary>
    /// Starts the description scrolling from x 530 with a small vertical bounce; the wrap limit is
    /// -(width) + 40, so a width of 1000 gives -960.
    /// </summary>
    void setDescText(int btnindex)
    {
    	desctextcanvas.transform.localScale = new Vector3(1f, 1.05f, 1f);
    	LeanTween.scaleY(desctextcanvas.gameObject, 1f, 0.15f).setEaseOutQuad();
    	
    	descscrolling = true;
    	desctext.text = buttonstrings[btnindex];
    	desctextrect.anchoredPosition3D = new Vector3(530f, -4f, 0f);
    	desctxtlimit = (buttonstringlengths[btnindex] * -1) + 40;
    }

    /// <summary>
    /// Stops scrolling and parks the text at its start position.
    /// </summary>
    void clearDescText()
    {
    	descscrolling = false;
    	desctextrect.anchoredPosition3D = new Vector3(530f, -4f, 0f);
    }





    /// <summary>
    /// Hover in and out for main button btnindex (0 to 8). In: hover sound, screen shake, outline
    /// to 1.01, label to 1, dots faded in and description started. Out: outline to 0.5, label to
    /// 0.8, dots out. Ignored while the lockout is above 10 s, which only the 99 and 999 lockouts
    /// reach.
    /// </summary>
    void hoverbtn (int btnindex, bool zoom)
    {
    	if (waitforclick > 10f)
        {
            return;
        }

        Vector3 btnsmall = new Vector3(0.5f, 0.5f, 1f);
    	Vector3 txtsmall = new Vector3(0.8f, 0.8f, 0.8f);
    	Vector3 btnbig = new Vector3(1f, 1f, 1f);

        float tarrot = 0f;
        CanvasGroup tempcont = null;
        // Only buttons 4 and 8 also fade a picture.
        if (btnindex == 4)
    	{
    		tempcont = img_baboon;
    	}
    	else if (btnindex == 8)
    	{
    		tempcont = img_tootmaker;
    	}

    	if (zoom)	// HOVERING ON!
    	{
    		playSfx(2);
            doFastScreenShake();


            tarrot = 1f;
	    	btnbig = new Vector3(1.01f, 1.01f, 1.01f);
	    	txtsmall = new Vector3(1f, 1f, 1f);


    		LeanTween.cancel(allbtnoutlines[btnindex]);
    		LeanTween.scale(allbtnoutlines[btnindex], btnbig, 0.2f).setEaseOutBack();

    		setDescText(btnindex);

    		if (tempcont != null)
    		{
    			LeanTween.cancel(tempcont.gameObject);
    			LeanTween.alphaCanvas(tempcont, 1f, 0.15f);
    		}
    	}
    	else	// HoVeRiNg OfF
    	{
    		LeanTween.cancel(allbtnoutlines[btnindex]);
    		LeanTween.scale(allbtnoutlines[btnindex], btnsmall, 0.2f).setEaseInQuart();

    		clearDescText();

    		if (tempcont != null)
    		{
    			LeanTween.cancel(tempcont.gameObject);
    			LeanTween.alphaCanvas(tempcont, 0f, 0.15f);
    		}
    	}

    	GameObject btncont = btncontainers[btnindex];

    	LeanTween.cancel (btncont);
    	LeanTween.scale (btncont, btnbig, 0.15f).setEaseInOutQuart();
    	LeanTween.cancel (paneltxts[btnindex]);
    	LeanTween.scale (paneltxts[btnindex], txtsmall, 0.3f).setEaseOutBounce();
    	LeanTween.alphaCanvas (alldotc[btnindex], tarrot, 0.15f);
    }


	/* /CANVAS */




    void doFastScreenShake()
    {
        // Nudges the canvas by (2, 1) and eases it back to the origin in 0.05 s; skipped with
        // reduced flashing.
        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            fullcanvasr.anchoredPosition3D = new Vector3(2f, 1f, 0f);
            LeanTween.moveLocal(fullcanvas, new Vector3(0f, 0f, 0f), 0.05f).setEaseInOutQuart();
        }
    }


}
