/*
 * Runs the track editor scene. Awake records the screen-width multiplier and, on ultrawide
 * screens, swaps the canvas reference resolution. Start then localizes the popup, undo and
 * confirmation strings, places the fifteen pitch lines, gathers the gridlines, creates the two
 * selection markers, sets up the Workshop button and picks one of three intro paths.
 * resetLevelEditor and initializeEditorValues bring the chart, selections, undo history and
 * settings widgets back to defaults, and initializeEditorValues refreshes the track-info panel
 * through updateAllTrackInfo. Background images and videos are picked through SimpleFileBrowser
 * dialogs, and each callback clears the file-browser state before it loads anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public partial class LevelEditorController : MonoBehaviour
{
    /// <summary>
    /// When true, Start skips the whole intro block: no curtain fade, no welcome modal and no
    /// auto-load of GlobalVariables.customtrack_paths. current_editor_state then stays at the
    /// no_input_allowed value Start gave it.
    /// </summary>
    public bool skip_intro;

    public bool enable_developer_features;

    public LESaverLoader saverloader_script;

    public LEJukeboxController jukebox_script;

    private string save_filepath = "";

    public bool lock_to_semitones;

    public List<float[]> improv_zones;

    private float[] this_improv_zone;

    private int improv_zone_index;

    /// <summary>
    /// Start sets this to no_input_allowed before choosing an intro path. Within Start, only the
    /// path with no welcome screen and no queued track moves it to editing.
    /// </summary>
    public editorstates current_editor_state;

    private bool ready_to_click = true;

    private float left_bounds_xpos;

    private float timer_smoothscroll;

    private bool holding_arrowkey;

    // The background cues a custom chart can call (BGController.doTootmakerEffect, 50 to 61), named
    // by their string-table keys.
    private Dictionary<int, string> bgEventCodes = Enumerable.Range(50, 12).ToDictionary(code => code, code => "tootmaker_bgevent_" + code);

    // The snap grid in beats, one per interval button (LEGUIIntervals: 15, the middle one is 7).
    private float[] time_intervals = { 4f, 3f, 2f, 1.5f, 1f, 0.75f, 0.5f, 0.25f, 1f / 6f, 0.125f, 1f / 12f, 0.0625f, 1f / 24f, 0.03125f, 0.015625f };

    /// <summary>
    /// Display labels kept index-aligned with time_intervals, so entry i labels the snap value at
    /// the same index. For example, index 7 pairs "1/4" with 0.25 beats, the button
    /// initializeEditorValues selects.
    /// </summary>
    private string[] time_interval_strings = { "4", "3", "2", "3/2", "1", "3/4", "1/2", "1/4", "1/6", "1/8", "1/12", "1/16", "1/24", "1/32", "1/64" };

    [SerializeField]
    private LEGUIIntervals interval_gui_script;

    /// <summary>
    /// Any index into time_intervals or time_interval_strings must stay within 0 to 14, the bounds
    /// of both 15-entry arrays.
    /// </summary>
    private int current_time_interval_index;

    public float current_time_interval;

    /// <summary>
    /// initializeEditorValues sets this to 0 just before moving the playhead to 0, so the beat and
    /// the playhead agree after a reset.
    /// </summary>
    public float current_beat;

    public float current_editor_length;

    public float audio_offset;

    private bool ready_to_animate = true;

    // -1 until something is selected, as the scene holds it.
    public int currently_selected_note_index = -1;

    public int currently_selected_lyric_index = -1;

    public int currently_selected_bgevent_index = -1;

    public int currently_selected_improvzone_index = -1;

    public bool using_vr_lanes;

    [Header("------ Scene References ------")]
    public StringLocalizer string_localizer;

    [SerializeField]
    private RectTransform topbuttons_container;

    [SerializeField]
    private GameObject topbuttons_container_expandicon;

    private bool topbuttons_hidden;

    /// <summary>
    /// Start fills this with the localized "tootmaker_undo_none" text and writes it straight into
    /// undo_tooltip_text, so the tooltip never shows a raw key.
    /// </summary>
    private string string_noundostates;

    /// <summary>
    /// Five localized prompts that Start builds in a fixed order: quit, load, new track, test,
    /// folder overwrite. Any code that indexes this array depends on that order.
    /// </summary>
    private string[] string_confirmationwindow;

    [SerializeField]
    private SteamWorkshopUploader workshop_uploader;

    public Canvas maincanvas;

    public GameObject level_container;

    public RectTransform full_level_container_rect;

    [SerializeField]
    private AudioSource obj_editorsfx;

    [SerializeField]
    private CanvasScaler primary_canvas_scaler;

    [SerializeField]
    private AudioSource themesfx;

    [SerializeField]
    private AudioClip[] allclips;

    [SerializeField]
    public GameObject[] gui_btns_time;

    [SerializeField]
    private Transform notes_container;

    [SerializeField]
    private Transform lyrics_container;

    [SerializeField]
    private Transform selectionmarkers_container;

    [SerializeField]
    private Transform vrlanes_container;

    [SerializeField]
    private RectTransform endpoint_rect;

    [SerializeField]
    private Text txt_endpoint;

    [SerializeField]
    private Text undo_tooltip_text;

    [SerializeField]
    private LEToolTipController tooltip;

    [SerializeField]
    private InputField tooltip_length;

    [SerializeField]
    private RectTransform[] all_noteline_rects;

    [SerializeField]
    private RectTransform[] all_beatline_rects;

    [SerializeField]
    private Transform all_gridlines_holder;

    /// <summary>
    /// Start fills this from all_gridlines_holder's children in hierarchy order, so its length is
    /// the child count at that moment. Children added later are not included.
    /// </summary>
    private RectTransform[] all_gridlines_rects;

    [SerializeField]
    private RectTransform selected_gridline;

    [SerializeField]
    private Text[] selected_gridline_timestamps;

    [SerializeField]
    private CanvasGroup undo_gfx;

    [SerializeField]
    private Text txt_current_time;

    [SerializeField]
    private Text txt_current_beat;

    [SerializeField]
    private Text txt_current_beat_top;

    [SerializeField]
    private Text txt_timeline_beat;

    [SerializeField]
    private Text txt_timeline_time;

    [SerializeField]
    private LETimelineControl script_timeline;

    [SerializeField]
    private GameObject timeline_timestamp;

    [SerializeField]
    private GameObject rainbow_effect;

    [SerializeField]
    private RawImage bgimage_custom;

    [SerializeField]
    private VideoPlayer bgvid_custom;

    [SerializeField]
    private GameObject bgimage_default;

    [SerializeField]
    private GameObject bgimage_default_container;

    private string loaded_bgvid_filepath = "";

    [SerializeField]
    private GameObject popup_lyric;

    [SerializeField]
    private InputField lyric_inputfield;

    [SerializeField]
    private GameObject popup_bgevent;

    [SerializeField]
    private GameObject popup_bgevent_videowarning;

    [SerializeField]
    private GameObject[] popup_bgevent_fields;

    [SerializeField]
    private InputField bgevent_inputfield;

    [SerializeField]
    private GameObject btn_clear_waveform;

    [SerializeField]
    private GameObject menu_copy;

    [SerializeField]
    private Text settings_txt_filename;

    [SerializeField]
    private GameObject obj_filename_holder;

    [SerializeField]
    private InputField settings_inp_tempo;

    [SerializeField]
    private InputField settings_inp_endpoint;

    [SerializeField]
    private Slider settings_sld_spacing;

    [SerializeField]
    private Slider settings_sld_zoom;

    [SerializeField]
    private Slider settings_sld_timesig;

    [SerializeField]
    private Slider settings_sld_audiooffset;

    [SerializeField]
    private InputField settings_inp_meta_fullname;

    [SerializeField]
    private InputField settings_inp_meta_shortname;

    [SerializeField]
    private InputField settings_inp_meta_genre;

    [SerializeField]
    private InputField settings_inp_meta_artist;

    [SerializeField]
    private Slider settings_sld_meta_difficulty;

    [SerializeField]
    private InputField settings_inp_meta_year;

    [SerializeField]
    private InputField settings_inp_meta_charter;

    [SerializeField]
    private InputField settings_inp_meta_description;

    [SerializeField]
    private InputField settings_inp_meta_tracktag;

    [SerializeField]
    private Slider settings_sld_color1_r;

    [SerializeField]
    private Slider settings_sld_color1_g;

    [SerializeField]
    private Slider settings_sld_color1_b;

    [SerializeField]
    private Slider settings_sld_color2_r;

    [SerializeField]
    private Slider settings_sld_color2_g;

    [SerializeField]
    private Slider settings_sld_color2_b;

    [SerializeField]
    private Image settings_color_preview1;

    [SerializeField]
    private Image settings_color_preview2;

    [SerializeField]
    private GameObject[] editor_panels;

    [SerializeField]
    private LEGUITab[] editor_tab_scripts;

    [SerializeField]
    private GameObject obj_dim_bgimg;

    [SerializeField]
    private GameObject obj_dim_bgvid;

    [SerializeField]
    private Text text_bgimg_path;

    [SerializeField]
    private GameObject btn_clear_bg;

    [SerializeField]
    private Text text_bgvid_path;

    [SerializeField]
    private GameObject btn_clear_vid;

    [SerializeField]
    private Slider sld_dim_bg;

    [SerializeField]
    private Slider sld_dim_vid;

    [SerializeField]
    private GameObject btn_save_binary;

    [SerializeField]
    private CanvasGroup btn_steamworkshop_canvas;

    [SerializeField]
    private Button btn_steamworkshop;

    [SerializeField]
    private ButtonToggle settings_tog_autotoot;

    [SerializeField]
    private ButtonToggle settings_tog_customcursor;

    [SerializeField]
    private ButtonToggle settings_tog_displaytones;

    [SerializeField]
    private ButtonToggle settings_tog_playsoundsonclick;

    public bool play_audio_on_click;

    [SerializeField]
    private GameObject[] tone_labels;

    [SerializeField]
    private CustomCursor cursor_script;

    [SerializeField]
    private ButtonToggle settings_tog_semitonelock;

    [SerializeField]
    private ButtonToggle settings_tog_showbg;

    [SerializeField]
    private ButtonToggle settings_tog_showgrid;

    [SerializeField]
    private Slider settings_sld_tromb_vol;

    [SerializeField]
    private InputField settings_inp_audiooffset;

    [Header("------ Fullscreen Modals ------")]
    [SerializeField]
    private GameObject modal_fullobj;

    [SerializeField]
    private GameObject[] modal_windows;

    [SerializeField]
    private Text modal_text;

    [SerializeField]
    private InputField txt_package_path;

    [SerializeField]
    private CanvasGroup modal_canvasgroup;

    [Header("------ Intro / Exit Anim ------")]
    [SerializeField]
    private GameObject curtain_cam;

    [SerializeField]
    private CanvasGroup curtain_blackfade;

    [SerializeField]
    private CanvasGroup curtain_spotfade;

    [Header("------ Waveform Display ------")]
    [SerializeField]
    private RawImage waveform_display;

    [Header("------ Popups ------")]
    [SerializeField]
    private GameObject error_popup;

    [SerializeField]
    private GameObject[] error_popup_styles;

    [SerializeField]
    private Text txt_error_popup;

    [SerializeField]
    private GameObject undo_popup;

    [SerializeField]
    private Text txt_undo_popup;

    // Each popup message's string-table key; Start swaps in the translations.
    private Dictionary<popup_messagetypes, string> error_text = Enum.GetValues(typeof(popup_messagetypes)).Cast<popup_messagetypes>().ToDictionary(m => m, m => "tootmaker_popup_" + m);

    [Header("------ Track Info ------")]
    [SerializeField]
    private Text val_info_notes;

    [SerializeField]
    private Text val_info_lyrics;

    [SerializeField]
    private Text val_info_bgevents;

    [SerializeField]
    private Text val_info_improvzones;

    [SerializeField]
    private Text val_info_length;

    [SerializeField]
    private Text val_info_maxscore_srank;

    [SerializeField]
    private Text val_info_maxscore_absmax;

    [SerializeField]
    private GameObject btn_highscore;

    [Header("------ Trombone Audio ------")]
    public RectTransform pointer_rect;

    [SerializeField]
    private CanvasGroup pointer_glow;

    [SerializeField]
    private AudioSource audsource_tromb;

    public RectTransform trombaudio_recttransform_controller;

    /// <summary>
    /// Start sets this to 0 every time the scene begins, so no tone offset carries over from an
    /// earlier session.
    /// </summary>
    [HideInInspector]
    public float trombaudio_additional_tone_offset;

    private float tromb_volume_current;

    private float tromb_volume_multiplier;

    [SerializeField]
    private Image icon_tromb;

    [SerializeField]
    private AudioClipsTromb clips_tromb;

    private float tromb_starting_ypos;

    private int note_index_to_track;

    private LevelEditorNote next_tracked_note;

    private bool trombone_audio_is_playing;

    private bool autotoot_active;

    private bool autotoot_currentlyplaying;

    /// <summary>
    /// Starts false and clickLoadBGVid sets it on the first click, so the video warning modal
    /// appears once per editor instance. resetLevelEditor does not clear it, so a reset does not
    /// bring the warning back.
    /// </summary>
    private bool videowarning_shown;

    [SerializeField]
    private GameObject autotoot_indicator;

    [Header("------ Prefabs ------")]
    [SerializeField]
    private GameObject prefab_note;

    [SerializeField]
    private GameObject prefab_lyric;

    [SerializeField]
    private GameObject prefab_bgevent;

    [SerializeField]
    private GameObject prefab_improvzone;

    [SerializeField]
    private GameObject prefab_selectionmarker;

    [SerializeField]
    private GameObject prefab_vr_left;

    [SerializeField]
    private GameObject prefab_vr_right;

    /// <summary>
    /// Reciprocal of the screen width, computed once in Awake. At 1920 pixels it is about 0.00052,
    /// and multiplying a pixel x by it gives a 0–1 fraction of that width. The value is not
    /// recomputed if the window is resized later.
    /// </summary>
    private float screenmult_x;

    /// <summary>
    /// Assigned only in Awake on ultrawide screens, where it copies the 1072 reference width. On
    /// other screens it keeps whatever value the scene serialized.
    /// </summary>
    public float canvas_x_scale;

    private float drag_start_mousepos;

    private float drag_start_levelpos;

    private bool dragging;

    // Twelve half-steps of 13.75 chart units above the centre line.
    private float one_octave_range = 165f;

    [HideInInspector]
    public float one_half_step = 13.75f;

    private float timer_beatlines;

    private float timer_newnotetoot;

    private string loaded_bg_path = "";

    public List<LevelEditorNote> list_allnotes;

    public List<LevelEditorSecondaryObject> list_alllyrics;

    public List<LevelEditorSecondaryObject> list_allbgevents;

    public List<LevelEditorSecondaryObject> list_allimprovzones;

    public List<LevelEditorSecondaryObject> list_allselectionmarkers;

    public List<LevelEditorSecondaryObject> list_allvrlanechanges;

    public List<CopiedNote> list_copiednotes;

    public List<CopiedSecondary> list_copiedsecondaries;

    private float leftselector_copypos;

    private List<LevelEditorNote> list_notes_to_delete = new List<LevelEditorNote>();

    private List<LevelEditorSecondaryObject> list_secondaries_to_delete = new List<LevelEditorSecondaryObject>();

    public modal_actions current_modal_action;

    private float freescroll_speed;

    /// <summary>
    /// resetLevelEditor clears this list, so undo can never step back across a reset or a freshly
    /// started track.
    /// </summary>
    private List<undoAction> all_undo_actions = new List<undoAction>();

    // Each undo action's string-table key, beside tootmaker_undo_none; Start swaps in the translations.
    private Dictionary<undo_actions, string> undo_descriptions = Enum.GetValues(typeof(undo_actions)).Cast<undo_actions>().ToDictionary(a => a, a => "tootmaker_undo_" + a);

    public double jukebox_time;

    public float lvl_tempo;

    public float lvl_spacing;

    private float lvl_timesig;

    public float lvl_endpoint;

    private Color lvl_color1;

    private Color lvl_color2;

    private void Awake()
    {
        screenmult_x = 1 / (float)Screen.width;
        // GlobalVariables.ultrawidescreen is read immediately afterwards, so the ratio test must
        // run before the check below.
        GlobalVariables.testScreenRatio();
        if (GlobalVariables.ultrawidescreen)
        {
            // The reference resolution is replaced here in Awake, before Start runs, and
            // canvas_x_scale copies the new width of 1072.
            primary_canvas_scaler.referenceResolution = new Vector2(1072f, 804f);
            canvas_x_scale = primary_canvas_scaler.referenceResolution.x;
        }
    }

    private void Start()
    {
        GlobalVariables.testScreenRatio();
        // The loop walks the enum's values rather than the dictionary itself, so overwriting
        // error_text entries never modifies a dictionary while it is being enumerated. The
        // ContainsKey guard skips any type without an entry instead of adding one.
        foreach (popup_messagetypes message_type in Enum.GetValues(typeof(popup_messagetypes)))
        {
            if (error_text.ContainsKey(message_type))
            {
                error_text[message_type] = string_localizer.getLocalizedText(error_text[message_type]);
            }
        }
        // This works the same way for undo descriptions: each string-table key is replaced by its
        // translation in place.
        foreach (undo_actions undo_action in Enum.GetValues(typeof(undo_actions)))
        {
            if (undo_descriptions.ContainsKey(undo_action))
            {
                undo_descriptions[undo_action] = string_localizer.getLocalizedText(undo_descriptions[undo_action]);
            }
        }
        string_noundostates = string_localizer.getLocalizedText("tootmaker_undo_none");
        string_confirmationwindow = new string[5]
        {
            string_localizer.getLocalizedText("tootmaker_popup_quitwarning"),
            string_localizer.getLocalizedText("tootmaker_popup_loadwarning"),
            string_localizer.getLocalizedText("tootmaker_popup_newtrackwarning"),
            string_localizer.getLocalizedText("tootmaker_popup_testwarning"),
            string_localizer.getLocalizedText("tootmaker_popup_folderoverwritewarning")
        };
        // The tooltip starts on the "no undo states" text because all_undo_actions is empty at
        // this point.
        undo_tooltip_text.text = string_noundostates;
        // Builds 25 y offsets falling in steps of one_half_step from +165 to -165, with index 12
        // at the 0 centre line. For example, index 1 is 165 - 13.75 = 151.25, index 11 is 165 -
        // 151.25 = 13.75, and index 24 is -165, so the spacing stays even across the centre.
        List<float> pitch_offsets = new List<float>
        {
            one_octave_range,
            one_octave_range - one_half_step,
            one_octave_range - one_half_step * 2f,
            one_octave_range - one_half_step * 3f,
            one_octave_range - one_half_step * 4f,
            one_octave_range - one_half_step * 5f,
            one_octave_range - one_half_step * 6f,
            one_octave_range - one_half_step * 7f,
            one_octave_range - one_half_step * 8f,
            one_octave_range - one_half_step * 9f,
            one_octave_range - one_half_step * 10f,
            one_octave_range - one_half_step * 11f,
            0f,
            one_half_step * -1f,
            one_half_step * -2f,
            one_half_step * -3f,
            one_half_step * -4f,
            one_half_step * -5f,
            one_half_step * -6f,
            one_half_step * -7f,
            one_half_step * -8f,
            one_half_step * -9f,
            one_half_step * -10f,
            one_half_step * -11f,
            0f - one_octave_range
        };
        all_noteline_rects[0].anchoredPosition3D = new Vector3(0f, pitch_offsets[0], 0f);
        all_noteline_rects[1].anchoredPosition3D = new Vector3(0f, pitch_offsets[1], 0f);
        all_noteline_rects[2].anchoredPosition3D = new Vector3(0f, pitch_offsets[3], 0f);
        all_noteline_rects[3].anchoredPosition3D = new Vector3(0f, pitch_offsets[5], 0f);
        all_noteline_rects[4].anchoredPosition3D = new Vector3(0f, pitch_offsets[7], 0f);
        all_noteline_rects[5].anchoredPosition3D = new Vector3(0f, pitch_offsets[8], 0f);
        all_noteline_rects[6].anchoredPosition3D = new Vector3(0f, pitch_offsets[10], 0f);
        all_noteline_rects[7].anchoredPosition3D = new Vector3(0f, pitch_offsets[12], 0f);
        all_noteline_rects[8].anchoredPosition3D = new Vector3(0f, pitch_offsets[13], 0f);
        all_noteline_rects[9].anchoredPosition3D = new Vector3(0f, pitch_offsets[15], 0f);
        all_noteline_rects[10].anchoredPosition3D = new Vector3(0f, pitch_offsets[17], 0f);
        all_noteline_rects[11].anchoredPosition3D = new Vector3(0f, pitch_offsets[19], 0f);
        all_noteline_rects[12].anchoredPosition3D = new Vector3(0f, pitch_offsets[20], 0f);
        all_noteline_rects[13].anchoredPosition3D = new Vector3(0f, pitch_offsets[22], 0f);
        all_noteline_rects[14].anchoredPosition3D = new Vector3(0f, pitch_offsets[24], 0f);
        // The array is sized from childCount first, then filled child by child, so index i matches
        // the holder's i-th child.
        all_gridlines_rects = new RectTransform[all_gridlines_holder.childCount];
        for (int i = 0; i < all_gridlines_holder.childCount; i++)
        {
            all_gridlines_rects[i] = all_gridlines_holder.GetChild(i).GetComponent<RectTransform>();
        }
        btn_save_binary.SetActive(value: false);
        // The non-endpoint marker is created before the endpoint marker. resetLevelEditor only
        // hides markers and never recreates them, so these two are made once per scene.
        createNewSelectionMarker(endpoint: false);
        createNewSelectionMarker(endpoint: true);
        // Without an initialized Steam connection, the Workshop button cannot be clicked and is
        // dimmed to a quarter of its opacity.
        if (!SteamManager.Initialized)
        {
            btn_steamworkshop.interactable = false;
            btn_steamworkshop_canvas.alpha = 0.25f;
        }
        else
        {
            btn_steamworkshop.interactable = true;
            btn_steamworkshop_canvas.alpha = 1f;
        }
        trombaudio_recttransform_controller = pointer_rect;
        trombaudio_additional_tone_offset = 0f;
        // Input stays locked from here until an intro path unlocks it. With skip_intro set, Start
        // leaves it locked.
        current_editor_state = editorstates.no_input_allowed;
        btn_clear_waveform.SetActive(value: false);
        error_popup.SetActive(value: false);
        undo_popup.SetActive(value: false);
        autotoot_indicator.SetActive(value: false);
        menu_copy.SetActive(value: false);
        obj_dim_bgimg.SetActive(value: false);
        obj_dim_bgvid.SetActive(value: false);
        sld_dim_bg.value = 0f;
        sld_dim_vid.value = 0f;
        btn_clear_bg.SetActive(value: false);
        btn_clear_vid.SetActive(value: false);
        rainbow_effect.transform.parent.gameObject.SetActive(value: false);
        // Defaults are applied before the intro branches, so clickedLevelLoad below starts from
        // default settings instead of having them applied after the load.
        initializeEditorValues();
        if (!skip_intro)
        {
            // First-visit path: the curtain fades out, the theme plays and the introduction modal
            // opens. The global flag is then cleared so later entries into the scene take the
            // other branch.
            if (GlobalVariables.show_tootmaker_welcome)
            {
                curtain_cam.SetActive(value: true);
                curtain_blackfade.alpha = 1f;
                curtain_spotfade.alpha = 1f;
                // Both fades wait 0.1 s. The black fade lasts 1 s and the spot fade 1.15 s, so the
                // curtain camera is switched off only when the longer tween ends, 1.25 s after
                // start.
                LeanTween.alphaCanvas(curtain_blackfade, 0f, 1f).setDelay(0.1f).setEaseInOutQuad();
                LeanTween.alphaCanvas(curtain_spotfade, 0f, 1.15f).setDelay(0.1f).setEaseInOutQuad()
                    .setOnComplete((Action)delegate
                    {
                        curtain_cam.SetActive(value: false);
                    });
                themesfx.Play();
                showModal(modal_actions.introduction);
                GlobalVariables.show_tootmaker_welcome = false;
            }
            else if (!GlobalVariables.show_tootmaker_welcome)
            {
                modal_fullobj.SetActive(value: false);
                // A queued track is loaded with the curtain cleared instantly. The paths are then
                // set to null so a later Start does not load the same track again.
                if (GlobalVariables.customtrack_paths != null)
                {
                    curtain_cam.SetActive(value: false);
                    curtain_blackfade.alpha = 0f;
                    curtain_spotfade.alpha = 0f;
                    clickedLevelLoad(GlobalVariables.customtrack_paths);
                    GlobalVariables.customtrack_paths = null;
                }
                else
                {
                    // Plain entry fades black to clear over 0.5 s. Editing is allowed at once
                    // rather than when the fade completes, so input works during the fade.
                    curtain_cam.SetActive(value: true);
                    curtain_blackfade.alpha = 1f;
                    curtain_spotfade.alpha = 0f;
                    LeanTween.alphaCanvas(curtain_blackfade, 0f, 0.5f).setEaseInOutQuad().setOnComplete((Action)delegate
                    {
                        curtain_cam.SetActive(value: false);
                    });
                    current_editor_state = editorstates.editing;
                }
            }
        }
        // This Steam timeline event fires on every path, including when skip_intro is set.
        GlobalVariables.doSteamTimelineEvent(GlobalVariables.timeline_event_types.tootmaker, string_localizer.getLocalizedText("tootmaker_tootmaker"));
    }

    /// <summary>
    /// Returns the chart to a blank default state. Passing false keeps the loaded music, background
    /// image or video, dim sliders and clear buttons, so only chart content and settings are reset.
    /// </summary>
    private void resetLevelEditor(bool force_unload_music_and_bg = true)
    {
        if (force_unload_music_and_bg)
        {
            jukebox_script.unloadMusic();
            clearBG();
            obj_dim_bgimg.SetActive(value: false);
            obj_dim_bgvid.SetActive(value: false);
            sld_dim_bg.value = 0f;
            sld_dim_vid.value = 0f;
            btn_clear_bg.SetActive(value: false);
            btn_clear_vid.SetActive(value: false);
        }
        // Unity's Destroy is deferred to the end of the frame, so these objects remain children
        // for the rest of this call. The lists below are cleared directly, so nothing reads the
        // doomed objects through them.
        foreach (Transform item in notes_container)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
        foreach (Transform item2 in lyrics_container)
        {
            UnityEngine.Object.Destroy(item2.gameObject);
        }
        list_allnotes.Clear();
        list_allbgevents.Clear();
        list_allimprovzones.Clear();
        list_alllyrics.Clear();
        hideSelectionMarkers();
        // All four selection indices go back to -1, the "nothing selected" value, so no index
        // points into the cleared lists.
        currently_selected_note_index = -1;
        currently_selected_bgevent_index = -1;
        currently_selected_lyric_index = -1;
        currently_selected_improvzone_index = -1;
        // The max-score fields show placeholders until a score is calculated again.
        val_info_maxscore_srank.text = "---";
        val_info_maxscore_absmax.text = "---";
        // The undo history is dropped with the chart, so undo cannot restore objects from before
        // the reset.
        all_undo_actions.Clear();
        clearWaveForm(show_animation: false);
        // Runs last, so the defaults land on the already-cleared chart and the track info counts
        // the empty lists.
        initializeEditorValues();
    }

    private void initializeEditorValues()
    {
        // The beat is zeroed before adjustPlayheadPos and updateTimeDisplay so the playhead and
        // the time readout both show the start.
        current_beat = 0f;
        adjustPlayheadPos(0f);
        updateTimeDisplay();
        // Index 7 is the middle of the fifteen interval buttons, a quarter-beat snap, and it is
        // selected without animation.
        selectTimeButton(7, animate: false);
        settings_inp_meta_fullname.text = string.Empty;
        settings_inp_meta_shortname.text = string.Empty;
        settings_inp_meta_artist.text = string.Empty;
        settings_inp_meta_description.text = string.Empty;
        settings_inp_meta_genre.text = string.Empty;
        settings_inp_meta_year.text = string.Empty;
        settings_inp_meta_tracktag.text = string.Empty;
        settings_sld_meta_difficulty.value = 5f;
        // Default chart settings are 120 tempo, 200 spacing and an endpoint at beat 100. These are
        // set before the widgets are refreshed.
        lvl_tempo = 120f;
        lvl_spacing = 200f;
        lvl_endpoint = 100f;
        lvl_color1 = new Color(0.95f, 0.22f, 0.35f, 1f);
        lvl_color2 = new Color(0.15f, 1f, 1f, 1f);
        // The sliders and inputs are refreshed only after all lvl_ fields hold their defaults, so
        // the widgets show the new values and not the previous track's.
        applyLoadedValuesToSlidersAndInputs();
        updateAllTrackInfo();
        refreshNextUndoTooltip();
        // setEndpointPos and setBeatLines run after the new endpoint and tempo are in place.
        setEndpointPos(false);
        setBeatLines(-1f);
    }

    public void updateAllTrackInfo()
    {
        // The four counts are refreshed first, then the length readout, which depends only on
        // lvl_endpoint.
        updateTrackInfo(object_types.note);
        updateTrackInfo(object_types.lyric);
        updateTrackInfo(object_types.bgevent);
        updateTrackInfo(object_types.improvzone);
        updateTrackInfoTimestamp();
    }

    private void updateTrackInfoTimestamp()
    {
        float seconds = convertBeatToTimestamp(lvl_endpoint);
        // Minutes come from flooring seconds × 1/60, and the remainder is seconds modulo 60 with
        // two decimals. For example, 125.5 s shows as "2m : 05.50s", with the unit letters shrunk
        // by the rich-text size tags.
        val_info_length.text = $"{Mathf.FloorToInt(seconds * 0.016666666f)}<size=6>m</size> : {seconds % 60f:00.00}<size=6>s</size>";
    }

    /// <summary>
    /// count_text starts as val_info_notes, so an object type not handled by the switch shows the count 0
    /// in the notes field.
    /// </summary>
    private void updateTrackInfo(object_types whichobject)
    {
        Text count_text = val_info_notes;
        int count = 0;
        switch (whichobject)
        {
            case object_types.note:
                count = list_allnotes.Count;
                count_text = val_info_notes;
                break;
            case object_types.lyric:
                count = list_alllyrics.Count;
                count_text = val_info_lyrics;
                break;
            case object_types.bgevent:
                count = list_allbgevents.Count;
                count_text = val_info_bgevents;
                break;
            case object_types.improvzone:
                count = list_allimprovzones.Count;
                count_text = val_info_improvzones;
                break;
        }
        // Always writes to some label. For an unhandled type, that is the notes label with 0.
        count_text.text = count.ToString();
    }

    public void clickLoadBGImg()
    {
        // The editor is marked as having a browser open before the dialog appears. Both callbacks
        // must clear that state again.
        setFileBrowserState(filebrowser_open: true);
        GlobalVariables.setDefaultFilebrowserSettings();
        // showAllFilesFilter is false, so only .png and .jpg files are offered.
        FileBrowser.SetFilters(showAllFilesFilter: false, new FileBrowser.Filter("Images", ".png", ".jpg"));
        FileBrowser.SetDefaultFilter("Images");
        // Single-file pick. The two nulls leave the initial folder and filename to the browser.
        // Success goes to clickedBGLoad and cancel to clickedBGCancel.
        FileBrowser.ShowLoadDialog(clickedBGLoad, clickedBGCancel, FileBrowser.PickMode.Files, allowMultiSelection: false, null, null, string_localizer.getLocalizedText("sfb_choosebgimg"), string_localizer.getLocalizedText("sfb_load"));
    }

    public void clickLoadBGVid()
    {
        // The first click opens the warning modal instead of a browser. Only later clicks play the
        // click sound at half volume and open the video picker.
        if (!videowarning_shown)
        {
            videowarning_shown = true;
            showModal(modal_actions.video_warning);
        }
        else
        {
            playSFX(audio_editorsounds.button_click, 0.5f);
            loadBGVid();
        }
    }

    /// <summary>
    /// Shares clickedBGCancel with the image picker, so cancelling either dialog runs the same
    /// handler.
    /// </summary>
    private void loadBGVid()
    {
        setFileBrowserState(filebrowser_open: true);
        GlobalVariables.setDefaultFilebrowserSettings();
        // Only .mp4 files are offered.
        FileBrowser.SetFilters(showAllFilesFilter: false, new FileBrowser.Filter("Videos", ".mp4"));
        FileBrowser.SetDefaultFilter("Videos");
        FileBrowser.ShowLoadDialog(clickedBGVidLoad, clickedBGCancel, FileBrowser.PickMode.Files, allowMultiSelection: false, null, null, string_localizer.getLocalizedText("sfb_choosebgvid"), string_localizer.getLocalizedText("sfb_load"));
    }

    private void clickedBGVidLoad(string[] filepath)
    {
        // The browser state is cleared before the file check, so a missing file still leaves the
        // editor out of browser mode.
        setFileBrowserState(filebrowser_open: false);
        // Multi-selection is off, so only the first returned path is used. The callback expects at
        // least one entry.
        string path = filepath[0];
        // If the chosen file no longer exists, nothing loads and no popup is shown.
        if (File.Exists(path))
        {
            tryLoadBGVid(path);
        }
    }
}
