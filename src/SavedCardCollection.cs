/*
 * Holds every field of one save slot. Each field has a default, so a new instance already forms a
 * fresh save. It is marked Serializable so serializers that honour the attribute can write and
 * read it as a whole.
 */
using System;

[Serializable]
public class SavedCardCollection
{
    public int currency_toots = 0;
    public int currency_turds = 0;
    public int tracks_played = 0;
    public int progression_demon_sets = 0;
    public bool progression_demon_met = false;
    public int baboons_treble_tootsdonated = 0;
    public int baboons_bass_turdsdonated = 0;
    public bool baboons_latch_unlocked = false;
    public bool baboons_tootvessel_seen = false;
    public bool baboons_bass_tootvessel_seen = false;
    public int progression_bass_awakenings = 0;
    public int progression_treble_awakenings = 0;
    public bool progression_trombone_champ = false;
    public int loading_fact = 0;
    /// <summary>
    /// One status per card across 100 entries. The save-select screen counts an entry as acquired
    /// when it is positive or -1, and it checks only the first 50.
    /// </summary>
    public int[] cardcollectionstatus = new int[100];
    public int[] cardcollectionstatus_gold = new int[100];
    public int[] demonask = new int[3];
    public bool first_time_in_tracklist = true;
    public bool first_time_in_homescreen = true;
    public bool first_time_in_cards = true;

    /// <summary>
    /// Starts as an empty jagged array, so a fresh save has no score rows until rows are added.
    /// </summary>
    public string[][] data_trackscores = new string[0][];

    public bool lore_dump_demon = false;
    public bool lore_dump_baboon_treble = false;
    public bool lore_dump_baboon_bass = false;

    public bool mute_menu_music = false;

    /// <summary>
    /// Empty string by default, so a fresh save has no collection chosen.
    /// </summary>
    public string chosen_collection = "";
    public int chosen_character = 0;
    public int chosen_vibe = 0;
    public int chosen_trombone = 0;
    public int chosen_soundset = 0;
    public int chosen_pattern = 0;
    public float chosen_pattern_color_r;
    public float chosen_pattern_color_g;
    public float chosen_pattern_color_b;
    public float chosen_pattern_color_a;
    public float chosen_pattern_color_met = 0;
    public float chosen_pattern_color_gloss;
    public float chosen_pattern_color_scale;
    public float chosen_custom_color_r;
    public float chosen_custom_color_g;
    public float chosen_custom_color_b;
    public float chosen_custom_color_met = 0f;
    public float chosen_custom_color_gloss;
    public float chosen_custom_color2_r;
    public float chosen_custom_color2_g;
    public float chosen_custom_color2_b = 0f;
    public float chosen_custom_color2_met = 0f;
    public float chosen_custom_color2_gloss;
    public bool player_has_custom_tromb = false;
    /// <summary>
    /// Default display name, used until the player names a custom trombone.
    /// </summary>
    public string custom_tromb_name = "custom";
    public int chosen_hat_player;
    public int chosen_hat_trombone;
    public int progression_postgame_story_index = 0;

    public bool manual_dance = false;
    public bool has_interacted_with_collection_chooser = false;
    /// <summary>
    /// Empty by default, so a fresh save has no favorited tracks; callers can read its length
    /// without a null check.
    /// </summary>
    public string[] favorited_trackrefs = new string[0];
}
