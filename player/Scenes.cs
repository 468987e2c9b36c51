using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The scenes in build order. A scene is not written: it is its name, its root controllers, and the
/// sizes of the serialized arrays that the code indexes and what objects in serialized fields hold
/// (components, children) (both keyed "Type.field"), as the scene would hold them.
/// </summary>
public static class Scenes
{
    public class Scene
    {
        public string name;
        public Type[] roots;
        public Dictionary<string, int> arrays = new Dictionary<string, int>();
        public Dictionary<string, Action<UnityEngine.Object>> objects = new Dictionary<string, Action<UnityEngine.Object>>();
        public HashSet<string> empty = new HashSet<string>();
        public HashSet<string> inactive = new HashSet<string>();
        public Dictionary<string, object> values = new Dictionary<string, object>();
    }

    public static readonly List<Scene> All = new List<Scene>
    {
        new Scene
        {
            name = "branding", roots = new[] { typeof(BrandingController) },
            arrays = { ["BrandingController.hwlogo_cgs"] = 3, ["TrackCollections.collection_art_defaults"] = 6, ["CustomTrackErrorDisplay.txt_errorcodes"] = 5 },
        },
        new Scene
        {
            name = "saveslot", roots = new[] { typeof(SaveSlotController) },
            objects = { ["SaveSlotController.sfxobj"] = Holding<AudioSource>(7) },
        },
        new Scene
        {
            // The title intro (IntroController) and title animation (TitleAnimController) are the
            // title screen's, as their code and comments say.
            name = "titlescreen", roots = new[] { typeof(TitleScreenController), typeof(IntroController), typeof(TitleAnimController) },
            arrays = { ["TitleScreenController.buttons"] = 2 },
            objects = { ["TitleScreenController.sfxobj"] = Holding<AudioSource>(3), ["TitleScreenController.versiontxt"] = Parented },
        },
        new Scene
        {
            name = "first_time_story", roots = new[] { typeof(FirstTimeStoryAnims) },
            objects =
            {
                ["TextSlidesController.textslides_obj"] = SlidesBesideShadow(7),
                ["TextSlidesController.voiceovers_obj"] = Holding<AudioSource>(7),
            },
        },
        new Scene
        {
            name = "home",
            roots = new[]
            {
                typeof(HomeController), typeof(ControllerManager), typeof(SliderValueDisplayer), typeof(ButtonToggle), typeof(CheckboxFeedback),
                typeof(GenericButtonSelector), typeof(TooltipBtn), typeof(TooltipBtnLockable), typeof(BackButtonController), typeof(JapaneseFontSetter),
            },
            arrays =
            {
                ["HomeController.allsfx"] = 7, ["HomeController.language_buttons"] = 10, ["HomeController.new_content_popup_objs"] = 6, ["HomeController.howtobuttons"] = 6,
                ["HomeController.credits_pages"] = 3, ["HomeController.all_credits_group_rects"] = 13, ["LatencyController.sfx"] = 2, ["HomeController.keyboard_buttons"] = 51,
                ["CustomTrackErrorDisplay.txt_errorcodes"] = 5,
            },
            objects =
            {
                ["HomeController.howtocontent"] = Children(6), ["HomeController.ext_credits_go"] = Parented,
                ["HomeController.latencypanel"] = Under<LatencyController>,
                ["HomeController.set_drp_fullscreenmode"] = Options(4), ["HomeController.set_drp_framerate"] = Options(7),
                ["HomeController.set_drp_antialiasing"] = Options(4), ["HomeController.set_drp_baboon_qty"] = Options(3),
                ["HomeController.set_drp_baboon_pref"] = Options(4), ["HomeController.set_drp_mousecontrol"] = Options(4),
                ["HomeController.set_sld_mousespeed"] = Range(0.1f, 5f), ["HomeController.set_sld_mousesmooth"] = Range(0f, 100f),
                ["HomeController.set_sld_buffer"] = Range(1f, 29f, true),
                // Whole milliseconds, early (negative) or late, past what the calibration can reach (about ±167).
                ["LatencyController.slider_latency"] = Range(-200f, 200f, true),
            },
        },
        new Scene { name = "language_changer", roots = new[] { typeof(LanguageChanger) } },
        new Scene
        {
            name = "charselect", roots = new[] { typeof(CharSelectController_new), typeof(UITextToggle) },
            arrays =
            {
                ["TromboneCustomizer.color_sliders"] = 17, ["TromboneCustomizer.tromb_mats"] = 3, ["TromboneCustomizer.texture_buttons"] = 12,
                ["UITextToggle.all_labels"] = 2,
                ["CharSelectController_new.bgobjs"] = 8, ["CharSelectController_new.music_audsource"] = 2, ["CharSelectController_new.text_labels"] = 4,
                ["CharSelectController_new.text_label_gameobjects"] = 2, ["CharSelectController_new.ok_btn_elements"] = 4,
            },
            objects =
            {
                ["CharSelectController_new.sfx_objs"] = Holding<AudioSource>(6),
                // Each colour slider's label script sits on the slider and follows its value.
                ["TromboneCustomizer.color_sliders"] = o =>
                {
                    Range(0f, 100f)(o);
                    CustomTrombSliderScript label = GO(o).AddComponent<CustomTrombSliderScript>();
                    ((UnityEngine.UI.Slider)o).onValueChanged.AddListener(_ => label.updateSliderLabel());
                },
            },
            values =
            {
                // The workshop window is one object: the customizer sits on it and hides it.
                ["CharSelectController_new.tromb_workshop_script"] = (Func<object, object>)(c => ((CharSelectController_new)c).tromb_workshop.AddComponent<TromboneCustomizer>()),
                ["TromboneCustomizer.full_window_gameobject"] = (Func<object, object>)(c => ((Component)c).gameObject),
            },
        },
        new Scene
        {
            name = "levelselect", roots = new[] { typeof(LevelSelectController), typeof(MuteButtonTrackSelect) },
            arrays =
            {
                ["LevelSelectController.stream_flag_txt"] = 2, ["CollectionChooser.bg_images"] = 2, ["LevelSelectController.sfx_collection_scroll"] = 1,
                ["CollectionChooser.all_visualizer_albums"] = 7, ["CollectionChooser.all_visualizer_uiimages"] = 7,
                ["MuteButtonTrackSelect.checkboxes"] = 2, ["MuteButtonTrackSelect.icons_music_note"] = 2, ["LeaderboardManager.errors"] = 3,
            },
            objects =
            {
                ["LevelSelectController.parent_allaudiosources"] = Holding<AudioSource>(5), ["LevelSelectController.sfx_slotmachine_obj"] = Holding<AudioSource>(2),
                // Ten collection buttons, each knowing its slot, and the holder's last child.
                ["CollectionChooser.collection_btns_holder"] = o => { Children(11)(o); for (int i = 0; i < 10; i++) GO(o).transform.GetChild(i).gameObject.AddComponent<CollectionBtn>().btn_index = i; }, ["LevelSelectController.graphline"] = o => ((LineRenderer)o).positionCount = 5,
            },
        },
        new Scene { name = "loader", roots = new[] { typeof(LoaderController) } },
        new Scene
        {
            name = "gameplay",
            roots = new[]
            {
                typeof(GameController), typeof(CustomCursorGameplay), typeof(RainbowEffect), typeof(FailPopupController), typeof(PauseButtonScript),
            },
            arrays = { ["PauseCanvasController.unpause_audioclips"] = 5, ["TromboneTextureRefs.trombmaterials"] = 8 },
            objects =
            {
                ["CurtainController.curtainsfxobj"] = Holding<AudioSource>(3), ["GameController.pausecontroller"] = Parented,
                // The player's puppet, beside the trombone materials (its parent's first child), its body with costume and face.
                ["GameController.puppet_controller"] = o =>
                {
                    Transform stage = new GameObject("puppets").transform;
                    stage.GetChild(0).gameObject.AddComponent<TromboneTextureRefs>();
                    GO(o).transform.SetParent(stage);
                },
                ["HumanPuppetController.bodymesh"] = o => ((Renderer)o).materials = new Material[2],
                // The pause menu's audio box at its open height.
                ["PauseCanvasController.box_audio_settings_rect"] = o => ((RectTransform)o).sizeDelta = new Vector2(100f, 140f),
            },
        },
        new Scene
        {
            name = "tutorial", roots = new[] { typeof(TutorialController) },
            arrays = { ["TutorialController.button_canvases"] = 2, ["TutorialController.audioclips"] = 3 },
        },
        new Scene { name = "finallevel_fail", roots = new[] { typeof(FinalLevelController) }, objects = { ["FinalLevelController.sfx"] = Holding<AudioSource>(4) } },
        new Scene
        {
            name = "points", roots = new[] { typeof(PointSceneController) },
            arrays = { ["PointSceneController.txt_scores_mp"] = 4, ["PointSceneController.txt_scorelabels_mp"] = 4, ["LeaderboardManager.errors"] = 3 },
            objects =
            {
                ["PointSceneController.sfxholder"] = Holding<AudioSource>(14),
                // The score graph sits under the popup's camera and plots when it first shows.
                ["PointSceneController.scorepopupcamera"] = o => GO(o).transform.GetChild(0).gameObject.AddComponent<ScoreGraph>(),
            },
        },
        new Scene
        {
            name = "cards", roots = new[] { typeof(CardSceneController) },
            arrays =
            {
                ["CardSceneController.confirmationbuttons"] = 3, ["CardSceneController.turd_amount_obj"] = 3, ["CardSceneController.turd_amount_txt"] = 2,
                ["CardSceneController.large_card_art"] = 50, ["CardSceneController.large_card_flags"] = 50, ["CardContentSetter.card_objects"] = 6,
            },
            objects =
            {
                ["CardSceneController.sfxobj"] = ChildrenHolding<AudioSource>(9, 3, 8, 1, 2, 5, 2), ["CardSceneController.largecard_gold_overlay"] = Parented,
                // Each button label sits on its button object.
                ["CardSceneController.confirmationbuttons"] = Parented,
                ["CardSceneController.unlockwindowscript"] = o => ((ChestOpening)o).unlock_location = "cards",
            },
            empty = { "ChestOpening.tsc" },
        },
        new Scene
        {
            name = "tootvessel", roots = new[] { typeof(TootVesselSceneScript), typeof(TootSceneButton) },
            objects =
            {
                ["TootVesselSceneScript.sfxobj"] = Holding<AudioSource>(17), ["LatchController.latchsfx"] = Holding<AudioSource>(8),
                ["TootVesselSceneScript.fartsfxobj"] = Holding<AudioSource>(6),
                ["TootVesselSceneScript.chestscript"] = o => ((ChestOpening)o).unlock_location = "treblebaboon",
            },
            empty = { "ChestOpening.csc" },
        },
        new Scene
        {
            name = "lock", roots = new[] { typeof(LockController) },
            arrays = { ["LockController.keys"] = 2, ["LockController.glows"] = 2 },
            objects = { ["LockController.sfxobjs"] = Holding<AudioSource>(10) },
        },
        new Scene
        {
            name = "tootmaker", roots = new[] { typeof(LevelEditorController), typeof(UnityEngine.EventSystems.EventSystem) },
            // The side panels start closed.
            inactive = { "LevelEditorController.editor_panels" },
            values =
            {
                // The saver-loader sits on the controller's object (it looks the controller up there).
                ["LevelEditorController.saverloader_script"] = (Func<object, object>)(c => ((Component)c).gameObject.AddComponent<LESaverLoader>()),
                // The editor canvas is 1072 units wide (as Awake sets it on ultrawide screens too).
                ["LevelEditorController.canvas_x_scale"] = 1072f,
                // The scrolled level container is one object, moved as a GameObject and as a rect.
                ["LevelEditorController.full_level_container_rect"] = (Func<object, object>)(c => ((LevelEditorController)c).level_container.transform),
                // Closing the workshop uploader hands input back to the editor.
                ["SteamWorkshopUploader.OnClose"] = (Func<object, object>)(c =>
                {
                    var close = new UnityEngine.Events.UnityEvent();
                    close.AddListener(() => UnityEngine.Object.FindObjectOfType<LevelEditorController>().returnFromUploader());
                    return close;
                }),
            },
            arrays =
            {
                ["LevelEditorController.allclips"] = 15, ["LevelEditorController.all_noteline_rects"] = 15, ["LevelEditorController.selected_gridline_timestamps"] = 2,
                ["LevelEditorController.popup_bgevent_fields"] = 3, ["LevelEditorController.editor_panels"] = 5, ["LevelEditorController.editor_tab_scripts"] = 5,
                ["LevelEditorController.modal_windows"] = 10, ["LevelEditorController.error_popup_styles"] = 4, ["LEGUIIntervals.interval_buttons"] = 15,
                ["LEJukeboxController.playing_graphical_elements"] = 4, ["LEJukeboxController.audio_graphics"] = 2, ["SingleNoteController.dot_rects"] = 4,
                ["SingleNoteController.selected_states"] = 2, ["SteamWorkshopUploader.loading_icons"] = 7, ["SteamWorkshopUploader.list_filecheck_objs"] = 9,
                ["SteamWorkshopUploader.popup_usererror_messages"] = 3,
            },
            objects =
            {
                ["LevelEditorController.rainbow_effect"] = Parented,
                ["LevelEditorController.prefab_note"] = NotePrefab,
                ["LevelEditorController.prefab_lyric"] = HandleAt(LEHorizontalDragHandler.draggableType.lyric, 1),
                ["LevelEditorController.prefab_bgevent"] = HandleAt(LEHorizontalDragHandler.draggableType.background_event, 1),
                ["LevelEditorController.prefab_selectionmarker"] = HandleAt(LEHorizontalDragHandler.draggableType.selection_marker, 6),
                ["LevelEditorController.prefab_improvzone"] = o => { HandleAt(LEHorizontalDragHandler.draggableType.improv_zone, 0, 2)(o); HandleAt(LEHorizontalDragHandler.draggableType.improv_zone, 1, 2)(o); },
                // Zoom 4 shows the raw spacing (adjustSpacing); the colour sliders are colour channels.
                ["LevelEditorController.settings_sld_spacing"] = Wired<LevelEditorController>(Range(50f, 500f, true), c => c.adjustSpacing()),
                ["LevelEditorController.settings_sld_zoom"] = Wired<LevelEditorController>(Range(1f, 8f, true, 4f), c => c.adjustSpacing()),
                ["LevelEditorController.settings_sld_timesig"] = Wired<LevelEditorController>(Range(1f, 12f, true), c => c.adjustTimesig()),
                ["LevelEditorController.settings_sld_audiooffset"] = Wired<LevelEditorController>(Range(-500f, 500f, true), c => c.adjustTimeOffset()),
                ["LevelEditorController.sld_dim_bg"] = Wired<LevelEditorController>(Range(0f, 100f, true), c => c.adjustCustomBGDim()),
                ["LevelEditorController.sld_dim_vid"] = Wired<LevelEditorController>(Range(0f, 100f, true), c => c.adjustCustomBGVidDim()),
                ["LevelEditorController.settings_sld_tromb_vol"] = Wired<LevelEditorController>(Range(0f, 10f, true, 10f), c => c.changeTrombVol(false)),
                ["LevelEditorController.settings_sld_meta_difficulty"] = Range(1f, 10f, true),
                ["LevelEditorController.settings_sld_color1_r"] = NoteColor, ["LevelEditorController.settings_sld_color1_g"] = NoteColor,
                ["LevelEditorController.settings_sld_color1_b"] = NoteColor, ["LevelEditorController.settings_sld_color2_r"] = NoteColor,
                ["LevelEditorController.settings_sld_color2_g"] = NoteColor, ["LevelEditorController.settings_sld_color2_b"] = NoteColor,
            },
        },
        new Scene
        {
            name = "closing_credits", roots = new[] { typeof(ClosingCreditsController) },
            objects =
            {
                ["ClosingCreditsController.sfxobj"] = Holding<AudioSource>(8), ["ClosingCreditsController.music"] = Holding<AudioSource>(2),
                ["TextSlidesController.textslides_obj"] = SlidesBesideShadow(7),
                ["TextSlidesController.voiceovers_obj"] = Holding<AudioSource>(7),
            },
        },
    };

    /// <summary>An object holding that many components of T.</summary>
    static Action<UnityEngine.Object> Holding<T>(int count) where T : Component =>
        o => { for (int i = 0; i < count; i++) GO(o).AddComponent<T>(); };

    /// <summary>An object whose children hold these many components of T, child by child.</summary>
    static Action<UnityEngine.Object> ChildrenHolding<T>(params int[] counts) where T : Component =>
        o => { for (int i = 0; i < counts.Length; i++) Holding<T>(counts[i])(GO(o).transform.GetChild(i).gameObject); };

    /// <summary>The scene object that a serialized field's blank object is, or is on.</summary>
    static GameObject GO(UnityEngine.Object o) => (o as Component)?.gameObject ?? (GameObject)o;

    /// <summary>An object with that many children.</summary>
    static Action<UnityEngine.Object> Children(int count) => o => GO(o).transform.GetChild(count - 1);

    /// <summary>Text slides: that many children, beside their drop shadow (their parent's first child).</summary>
    static Action<UnityEngine.Object> SlidesBesideShadow(int count) =>
        o => { Transform box = new GameObject("textslides_box").transform; box.GetChild(0); GO(o).transform.SetParent(box); Children(count)(o); };

    /// <summary>An object under a parent of its own.</summary>
    static void Parented(UnityEngine.Object o) => GO(o).transform.SetParent(new GameObject(o.name + "_parent").transform);

    /// <summary>An object under an inactive parent that holds a T.</summary>
    static void Under<T>(UnityEngine.Object o) where T : Component
    {
        GameObject parent = new GameObject(typeof(T).Name);
        parent.SetActive(false);
        parent.AddComponent<T>();
        GO(o).transform.SetParent(parent.transform);
    }

    /// <summary>A dropdown with that many options.</summary>
    static Action<UnityEngine.Object> Options(int count) =>
        o => ((UnityEngine.UI.Dropdown)o).AddOptions(System.Linq.Enumerable.Range(0, count).Select(i => "option" + i).ToList());

    /// <summary>A widget set up so, whose value changes call the handler the scene wires to it on the live T.</summary>
    static Action<UnityEngine.Object> Wired<T>(Action<UnityEngine.Object> setup, Action<T> handler) where T : UnityEngine.Object =>
        o => { setup(o); ((UnityEngine.UI.Slider)o).onValueChanged.AddListener(_ => handler(UnityEngine.Object.FindObjectOfType<T>())); };

    /// <summary>A level editor note-colour channel, recolouring the notes and the preview.</summary>
    static readonly Action<UnityEngine.Object> NoteColor = Wired<LevelEditorController>(Range(0f, 1f), c => { c.refreshAllNoteColors(); c.updateColorPreview(); });

    /// <summary>Sets a serialized field, private too, as the scene's inspector does.</summary>
    static void Wire(object target, string field, object value) => InputScript.Field(target.GetType(), field).SetValue(target, value);

    /// <summary>
    /// The level editor's note: its start point and point two (children 0 and 1, each a drag handle,
    /// point two placed relative to the start), the two line renderers of its line (2 and 3).
    /// </summary>
    static void NotePrefab(UnityEngine.Object o)
    {
        GameObject note = GO(o);
        SingleNoteController script = note.AddComponent<SingleNoteController>();
        RectTransform root = (RectTransform)note.transform, two = (RectTransform)note.transform.GetChild(1);
        script.rectTransform_parent = root;
        script.rectTransform_dottwo = two;
        script.note_designer = note.AddComponent<NoteDesigner>();
        var handlers = new LEDragHandler[2];
        for (int i = 0; i < 2; i++)
        {
            handlers[i] = note.transform.GetChild(i).gameObject.AddComponent<LEDragHandler>();
            handlers[i].is_point_two = i == 1;
            Wire(handlers[i], "parent_script", script);
            Wire(handlers[i], "rectTransform_parent", root);
            Wire(handlers[i], "rectTransform_dottwo", two);
        }
        Wire(script, "drag_handlers", handlers);
        note.transform.GetChild(2).gameObject.AddComponent<LineRenderer>();
        note.transform.GetChild(3).gameObject.AddComponent<LineRenderer>();
    }

    /// <summary>A lyric, background event, marker or improv-zone edge: a horizontal drag handle on the child at that path, moving the object (an improv zone's second edge moves itself).</summary>
    static Action<UnityEngine.Object> HandleAt(LEHorizontalDragHandler.draggableType type, params int[] path) => o =>
    {
        Transform at = GO(o).transform;
        foreach (int i in path) at = at.GetChild(i);
        LEHorizontalDragHandler handle = at.gameObject.AddComponent<LEHorizontalDragHandler>();
        handle.object_type = type;
        bool second = type == LEHorizontalDragHandler.draggableType.improv_zone && path[0] == 1;
        Wire(handle, "rectTransform_parent", second ? at.parent : GO(o).transform);
        Wire(handle, "is_second_improvzone_element", second);
        Wire(handle, "rectTransform_fullObj", GO(o).transform);
    };

    /// <summary>A slider over that range.</summary>
    static Action<UnityEngine.Object> Range(float min, float max, bool whole = false, float start = float.NaN) =>
        o => { var slider = (UnityEngine.UI.Slider)o; slider.minValue = min; slider.maxValue = max; slider.wholeNumbers = whole; if (!float.IsNaN(start)) slider.value = start; };

    /// <summary>Creates the scene's objects blank, its root controllers on them.</summary>
    public static void Build(Scene scene)
    {
        foreach (var size in scene.arrays) Engine.SceneArraySizes[size.Key] = size.Value;
        foreach (var held in scene.objects) Engine.SceneObjects[held.Key] = held.Value;
        Engine.SceneEmpty.UnionWith(scene.empty);
        Engine.SceneInactive.UnionWith(scene.inactive);
        foreach (var value in scene.values) Engine.SceneValues[value.Key] = value.Value;
        foreach (Type root in scene.roots) new GameObject(root.Name).AddComponent(root);
    }
}
