/*
 * Serializable player settings for display, audio, input, accessibility and collection folders.
 * Fields that have initializers give a fresh settings object its defaults; uninitialized fields
 * start at zero, false or null.
 */
using System;
using UnityEngine;

[Serializable]
public class SavedSettings
{
    public int pref_player;
    public int pref_trombone;
    public int pref_sfx;
    /// <summary>
    /// A fresh settings object defaults to a 1920 by 1080 resolution.
    /// </summary>
    public int res_w = 1920;
    public int res_h = 1080;
    public int fullscreenmode;
    public bool vsync;
    public int baboonqty;
    public int baboonpref;
    public int mousecontrolmode;
    public bool acc_reduceflashing;
    public bool acc_reducechestclicks;
    public bool acc_disablesongbgs;
    public bool acc_unlockhatches;
    public int mouse_movementmode;
    public bool calibrationscreen;

    public float maxvolume = 1.0f;
    public float maxvolume_tromb = 1.0f;
    public float maxvolume_airhorn = 1.0f;
    public float sensitivity = 1.0f;
    public int latencyadjust = 15;
    public bool jumpscare = true;
    public float mouse_smoothing = 40f;
    public int aud_buffersize = 512;

    public int targetframerate = 120;
    public bool acc_nochampbloom = false;
    public int antialiasing;
    public bool acc_autotoot = false;
    public int scroll_mode = 0;
    public bool mute_previews = false;
    public bool disable_mouse_tooting = false;
    public bool motionblur = false;
    public bool acc_nochamprainbow = false;
    public bool multiple_keys_mutes = false;
    public bool language_selected = false;
    public int language_index = 0;
    public bool streamer_mode = false;
    public bool acc_reversetootinput = false;
    public bool disable_custom_cursor = false;
    public bool mute_crowdsounds = false;
    public bool collections_disable = false;
    public bool collections_hide_allcollections = false;
    public bool collections_hide_tootmakercollection = false;
    public bool collections_hide_favoritescollection = false;
    public bool collections_hide_workshopcollection = false;
    /// <summary>
    /// One flag per keyboard key that can be enabled for tooting, 51 entries, all false on a new
    /// object.
    /// </summary>
    public bool[] keyboard_tooting_keys = new bool[51];
    public float maxvolume_music = 1.0f;
    /// <summary>
    /// Defaults to 8 on a fresh settings object.
    /// </summary>
    public int content_version = 8;

    /// <summary>
    /// The folder path strings default to empty rather than null, so they can be compared or
    /// concatenated without a null check.
    /// </summary>
    public string collections_path_tootmaker = string.Empty;
    public string collections_path_custom = string.Empty;
    public string collections_path_custom_additional = string.Empty;
    public string collections_workshop_path = string.Empty;
}
