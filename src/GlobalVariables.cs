/*
 * Holds static state that outlives scene changes, so scenes hand data to each other by writing and
 * reading these fields rather than passing references. GameController reads the chosen track,
 * custom-track paths, play modes and localsettings when gameplay starts. At Start it resets the
 * gameplay_ results, and it fills them in when the track finishes, so anything reading them must
 * run after that. The helpers work out the screen ratio, format run times, reset file-browser
 * filters and send Steam timeline events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleFileBrowser;
using Steamworks;

/// <summary>
/// State shared across scenes: the loaded settings and save, the track collections, what the player
/// chose, and the last run's results. This program is the "windows" build.
/// </summary>
public static class GlobalVariables
{
    public static string build_target = "windows";
    public static bool playtest_mode = false;
    public static string playtest_origin = "";
    public static int current_content_version = 9;

    /// <summary>
    /// Has no initializer and stays null until something assigns it; GameController.readInput reads
    /// it every frame, so settings must be loaded before gameplay.
    /// </summary>
    public static SavedSettings localsettings;
    public static SavedCardCollection localsave = new SavedCardCollection();
    public static List<TrackScores> localsave_scores = new List<TrackScores>();
    public static List<string> localsave_favtracks = new List<string>();

    // Launch parameters (ExternalParameterFinder).
    public static bool classroom_mode;
    public static bool lockcardscreen;
    public static bool skiptitlescreen;
    public static bool skipbrandingscreen;

    // Settings mirrored for quick reads.
    public static bool jumpscares = true;
    public static int bab_pref_loaded;
    public static int bab_qty_loaded;
    public static int mousecontrolmode;
    public static int localization_index;
    public static bool need_to_resave_settings;
    public static bool menu_music = true;
    public static bool ultrawidescreen;

    public static Vector2[] all_supported_resolutions =
    {
        new Vector2(1280, 720), new Vector2(1280, 800), new Vector2(1366, 768), new Vector2(1440, 900),
        new Vector2(1600, 900), new Vector2(1680, 1050), new Vector2(1920, 1080), new Vector2(1920, 1200),
        new Vector2(2560, 1080), new Vector2(2560, 1440), new Vector2(2560, 1600), new Vector2(3440, 1440),
        new Vector2(3840, 2160)
    };
    public static List<int> available_res_w = new List<int>();
    public static List<int> available_res_h = new List<int>();

    // Tracks and collections.
    public static TrackCollections track_collection_loader;
    public static List<TrackCollection> all_track_collections = new List<TrackCollection>();
    public static int chosen_collection_index;
    public static string[][] data_tracktitles;
    /// <summary>
    /// GameController treats "freeplay" as a run with no chart to load; for a base track the value
    /// also names its background.
    /// </summary>
    public static string chosen_track = "";
    public static SingleTrackData chosen_track_data;
    public static bool playing_custom_track;
    /// <summary>
    /// GameController reads index 0 as the chart and index 2 as the audio, but only when
    /// playing_custom_track is set and the array isn't null.
    /// </summary>
    public static string[] customtrack_paths;
    public static string workshop_folder = string.Empty;
    public static int levelselect_index;
    public static string sortmode = "default";
    public static bool show_trackselect_collection_anim = true;
    public static bool show_tootmaker_welcome = true;
    public static bool show_keyboard_binding_message = true;

    // What the player chose.
    public static string scene_destination = "";
    public static string tootscene = "";
    public static int numplayers = 1;
    public static int chosen_character;
    public static int chosen_trombone;
    public static int chosen_soundset;
    public static int chosen_vibe;
    public static int[] chosen_characters_mp = new int[4];
    public static int[] chosen_trombone_mp = new int[4];
    public static int[] chosen_soundset_mp = new int[4];
    public static int[] chosen_vibe_mp = new int[4];
    public static bool show_toot_rainbow;
    public static bool show_long_trombone;
    public static Material custom_material_01;
    public static Material custom_material_02;
    public static Material custom_material_03;

    // Play modes.
    public static float practicemode = 1f;
    public static bool turbomode;
    public static float gamescrollspeed = 1f;

    // The last run's results, read by the points scene.
    public static int gameplay_scoretotal;
    public static float gameplay_scoreperc;
    public static bool gameplay_perfect;
    /// <summary>
    /// Counts notes by grade 0 to 4, where 4 means accuracy of at least 0.95; GameController
    /// replaces the array at the start of each run.
    /// </summary>
    public static int[] gameplay_notescores = new int[5];
    /// <summary>
    /// Each entry is {accuracy as a percent, combo multiplier, note end in seconds}.
    /// </summary>
    public static List<float[]> gameplay_allnotescores = new List<float[]>();
    public static float[] gameplay_scoreperc_multiplayer = new float[4];
    public static int[] gameplay_scoretotals_multiplayer = new int[4];

    /// <summary>
    /// The members' order must match the icons array in doSteamTimelineEvent, which is indexed by
    /// each member's position.
    /// </summary>
    public enum timeline_event_types { restart_song, song_end, tootvessel_scene, card_scene, tootmaker }

    /// <summary>1609, 1610 or 2109 from the screen's shape; 21:9 also sets ultrawidescreen.</summary>
    public static int testScreenRatio()
    {
        float aspect = (float)Screen.width / Screen.height;
        // The float cast avoids integer division: 1920x1080 gives 1.78, so 1609; 1280x800 gives
        // 1.6, so 1610; 2560x1080 gives 2.37, so 2109.
        int ratio = aspect >= 2.0f ? 2109 : aspect < 1.7f ? 1610 : 1609;
        ultrawidescreen = ratio == 2109;
        return ratio;
    }

    /// <summary>A run time as hours and minutes, e.g. 3725 seconds gives "1h 2m".</summary>
    public static string getHoursMinutes(int seconds)
    {
        int hours = seconds / 3600;
        int minutes = seconds % 3600 / 60;
        // Leftover seconds are dropped, so anything under a minute, such as 59, gives "0m".
        return hours > 0 ? hours + "h " + minutes + "m" : minutes + "m";
    }

    /// <summary>Clears what an earlier dialog set before a caller sets its own filters.</summary>
    public static void setDefaultFilebrowserSettings()
    {
        FileBrowser.SetFilters(true);
        FileBrowser.SetDefaultFilter(null);
    }

    public static void doSteamTimelineEvent(timeline_event_types event_type, string title)
    {
        // Returns without doing anything when Steam isn't initialized, so callers need no check of
        // their own.
        if (!SteamManager.Initialized) { return; }
        string[] icons = { "steam_transfer", "steam_completed", "steam_chest", "steam_gem", "steam_edit" };
        SteamTimeline.AddInstantaneousTimelineEvent(title, "", icons[(int)event_type], 0, 0f, ETimelineEventClipPriority.k_ETimelineEventClipPriority_Standard);
    }
}
