/*
 * Saves and restores game state through static helpers. It keeps one save file per slot and one
 * settings file under the persistent data path, both written and read with BinaryFormatter, and
 * reads track metadata from per-track folders under the streaming assets path. Loading routines
 * fill fields of GlobalVariables (localsave, localsettings, data_tracktitles, localsave_scores)
 * and patch missing or zero fields with defaults before other code reads them. The slot is shared
 * state: global_saveindex picks the file that saveLocation names, and tempLoad, doesFileExist and
 * deleteSavedGame overwrite it, so a later saveFile writes to whichever slot was touched last.
 * High scores move between the string rows kept in the save and TrackScores objects attached to
 * tracks in each collection.
 */
using UnityEngine;
using System.IO;
using UnityEngine.Audio;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Linq;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
public class SaverLoader : MonoBehaviour
{

    /// <summary>
    /// Slot number that saveLocation and saveLocationBackup append to the file name. Besides
    /// explicit assignment, tempLoad, doesFileExist and deleteSavedGame change it as a side effect.
    /// After tempLoad(2), every following save or load targets slot 2 until something changes it
    /// again.
    /// </summary>
    public static int global_saveindex = 0;

    static string save_filename = "tchamp_savev100_"; //savev100 included beginning sup94
    static string settings_filename = "tchamp_settingsv100"; //savev100 included beginning sup94

    /// <summary>
    /// Cache filled by checkResolutions and read by createNewSettings to find the highest refresh
    /// rate. It stays empty until checkResolutions has run at least once.
    /// </summary>
    static Resolution[] screen_resolutions = new Resolution[0];

    /// <summary>
    /// Relative to Application.streamingAssetsPath. The leading and trailing slashes let callers
    /// concatenate a folder name directly. loadAllTrackMetadata also uses its Length to cut this
    /// prefix off scanned directory paths.
    /// </summary>
    static string track_folder_path = "/trackassets/";

    /// <summary>
    /// The order must match the indices returned by getDefaultLanguageIndexForUser and the locale
    /// SortOrder values used in loadAllTrackMetadata. Entry 0 is the fallback whenever a SortOrder
    /// is out of range.
    /// </summary>
    public static string[] locale_suffixes = { "en", "ja", "es", "de", "fr", "it", "zh-Hans", "pt-BR", "zh-Hant", "ko" };
    /// <summary>
    /// Set at the start of loadAllTrackMetadata and read by tryToLoadLevelMetadata while it builds
    /// metadata file names. A direct call to tryToLoadLevelMetadata uses whatever suffix the last
    /// scan left here.
    /// </summary>
    static string loading_locale_suffix = "";

    /// <summary>
    /// The path is rebuilt from global_saveindex on every call, so it follows slot changes
    /// immediately without any cached state.
    /// </summary>
    static string saveLocation()
    {
        return Application.persistentDataPath + "/" + save_filename + global_saveindex + ".dat";
    }
    /// <summary>
    /// Same slot as saveLocation with a _BACKUP suffix. checkForAndCreateBackup rewrites it after
    /// each successful load.
    /// </summary>
    static string saveLocationBackup()
    {
        return Application.persistentDataPath + "/" + save_filename + global_saveindex + "_BACKUP.dat";
    }

    /// <summary>
    /// Deserializes the current slot into GlobalVariables.localsave and copies menu music and
    /// cosmetic choices into globals. It then upgrades older saves in memory by filling fields that
    /// deserialize as null or unset, and resolves which track collection is selected. Collection
    /// resolution reads GlobalVariables.all_track_collections and localsettings, so both must
    /// already be loaded. When no file exists, localsave is left as it was, but the favorites load
    /// and currency logging below still run, so localsave must already be non-null in that case.
    /// </summary>
    public static void loadSavedGame()
    {
        logMessage("--- Called 'loadSavedGame()' ---");
        if (File.Exists(saveLocation()))
        {
            logMessage(" --- FILE FOUND: "+ saveLocation());
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(saveLocation(), FileMode.Open);
            // Exceptions from Deserialize are not caught here and propagate to the caller.
            SavedCardCollection loadedgame = (SavedCardCollection)bf.Deserialize(file);
            file.Close();
            file = null;
            GlobalVariables.localsave = loadedgame;

            // menu_music is stored inverted relative to the saved mute flag.
            if (GlobalVariables.localsave.mute_menu_music)
            {
                GlobalVariables.menu_music = false;
            }
            else
            {
                GlobalVariables.menu_music = true;
            }

            // Copies the chosen items into globals so that gameplay code reads GlobalVariables
            // instead of the save object.
            GlobalVariables.chosen_character = GlobalVariables.localsave.chosen_character;
            GlobalVariables.chosen_trombone = GlobalVariables.localsave.chosen_trombone;
            GlobalVariables.chosen_soundset = GlobalVariables.localsave.chosen_soundset;
            GlobalVariables.chosen_vibe = GlobalVariables.localsave.chosen_vibe;


            // A save written before the gold card array existed deserializes with null here. It
            // gets 100 zero entries, the same count createNewSave fills for a new save.
            if (GlobalVariables.localsave.cardcollectionstatus_gold == null)
            {
                logMessage(" --- INITIALIZING GOLD CARD DATA");
                GlobalVariables.localsave.cardcollectionstatus_gold = new int[100];
                for(int v = 0; v < 100; v++)
                {
                    GlobalVariables.localsave.cardcollectionstatus_gold[v] = 0;
                }
            }

            // Acts as a one-time upgrade flag. A save without it deserializes as false, receives
            // the default custom trombone values and has the flag set true, so a save written back
            // after this load skips the block. The values exist only in memory until
            // updateSavedGame or saveFile writes them.
            if (GlobalVariables.localsave.player_has_custom_tromb == false)
            {
                logMessage(" --- INITIALIZING CUSTOM TROMB DATA");
                GlobalVariables.localsave.player_has_custom_tromb = true;
                GlobalVariables.localsave.custom_tromb_name = "custom";
                GlobalVariables.localsave.chosen_pattern = 0;

                GlobalVariables.localsave.chosen_pattern_color_r = 0;
                GlobalVariables.localsave.chosen_pattern_color_g = 0;
                GlobalVariables.localsave.chosen_pattern_color_b = 0;
                GlobalVariables.localsave.chosen_pattern_color_a = 100;
                GlobalVariables.localsave.chosen_pattern_color_met = 0;
                GlobalVariables.localsave.chosen_pattern_color_gloss = 0;
                GlobalVariables.localsave.chosen_pattern_color_scale = 5;

                GlobalVariables.localsave.chosen_custom_color_r = 100;
                GlobalVariables.localsave.chosen_custom_color_g = 0;
                GlobalVariables.localsave.chosen_custom_color_b = 100;
                GlobalVariables.localsave.chosen_custom_color_met = 0;
                GlobalVariables.localsave.chosen_custom_color_gloss = 0;

                GlobalVariables.localsave.chosen_custom_color2_r = 100;
                GlobalVariables.localsave.chosen_custom_color2_g = 0;
                GlobalVariables.localsave.chosen_custom_color2_b = 100;
                GlobalVariables.localsave.chosen_custom_color2_met = 0;
                GlobalVariables.localsave.chosen_custom_color2_gloss = 0;
            }

            // Kept separate from the upgrade block above so it also covers saves whose flag is
            // already true but whose name is empty or null. The == comparison on strings does not
            // throw for null.
            if(GlobalVariables.localsave.custom_tromb_name =="" || GlobalVariables.localsave.custom_tromb_name == null)
            {
                GlobalVariables.localsave.custom_tromb_name = "custom";
            }

            // A null array becomes an empty one so that updateSavedGame can read .Length without a
            // null check.
            if(GlobalVariables.localsave.favorited_trackrefs == null)
            {
                GlobalVariables.localsave.favorited_trackrefs = new string[0];
            }

            // With no stored collection, a default is picked and then mapped to an index. With one
            // stored, the default is recomputed only if the player never used the chooser;
            // figureOutDefaultCollection also returns early in that case.
            // preselectChosenCollection then maps the id to a position and falls back to a forced
            // re-pick if that collection is no longer loaded.
            if(GlobalVariables.localsave.chosen_collection == null)
            {
                figureOutDefaultCollection();
                preselectChosenCollection();
            }
            else
            {
                if(GlobalVariables.localsave.has_interacted_with_collection_chooser == false)
                {
                    figureOutDefaultCollection();
                }
                preselectChosenCollection();
            }

            // loadedgame and GlobalVariables.localsave are the same object, so the backup includes
            // the in-memory upgrades made above, not the raw file contents.
            checkForAndCreateBackup(loadedgame);

            loadedgame = null;
        }
        else
        {
            logMessage("--- Tried to load but no file exists at location: " + saveLocation());
        }

        // Runs whether or not a save file was found.
        GlobalVariables.track_collection_loader.initiallyLoadFavoritesCollection();

        logMessage("--- > toots: " + GlobalVariables.localsave.currency_toots);
        logMessage("--- > turds: " + GlobalVariables.localsave.currency_turds);
        
    }
    /// <summary>
    /// Sets chosen_collection to "all" when a collection with any id other than the built-in
    /// default, tootmaker, favorites and all is loaded and the settings do not hide the all
    /// collection. Otherwise it sets "default". Unless forced, it does nothing for a player who has
    /// used the chooser. It sets chosen_collection_index to 0 only when it picks "default". For
    /// example, loaded ids default, tootmaker, favorites, all and mypack give "all", or "default"
    /// if collections_hide_allcollections is true.
    /// </summary>
    static void figureOutDefaultCollection(bool force_new_choice = false)
    {
        if(force_new_choice == false && GlobalVariables.localsave.has_interacted_with_collection_chooser)
        {
            return;
        }
        bool found_any_user_collections = false;
        for(int i = 0; i < GlobalVariables.all_track_collections.Count; i++)
        {
            if(GlobalVariables.all_track_collections[i]._unique_id != "default" && GlobalVariables.all_track_collections[i]._unique_id != "tootmaker" && GlobalVariables.all_track_collections[i]._unique_id != "favorites" && GlobalVariables.all_track_collections[i]._unique_id != "all")
            {
                found_any_user_collections = true;
                break;
            }
        }

        // collections_hide_allcollections is a bool, so exactly one of the two inner branches runs
        // and returns.
        if (found_any_user_collections)
        {
            //the all collection should only be hideable if there's more than one custom collection installed.
            if (GlobalVariables.localsettings.collections_hide_allcollections == false)
            {
                GlobalVariables.localsave.chosen_collection = "all";
                return;
            }
            else if (GlobalVariables.localsettings.collections_hide_allcollections == true)
            {
                GlobalVariables.localsave.chosen_collection = "default";
                GlobalVariables.chosen_collection_index = 0;
                return;
            }
        }
        else
        {
            GlobalVariables.localsave.chosen_collection = "default";
            GlobalVariables.chosen_collection_index = 0;
        }
    }
    /// <summary>
    /// Turns the stored collection id into its position in all_track_collections. A null or empty
    /// id falls straight back to "default" at index 0. An id that matches no loaded collection, for
    /// example one whose folder was removed, triggers a forced figureOutDefaultCollection that
    /// ignores the chooser flag.
    /// </summary>
    public static void preselectChosenCollection()
    {
        // string.Empty and "" are the same value, so the last two checks are equivalent.
        if (GlobalVariables.localsave.chosen_collection == null || GlobalVariables.localsave.chosen_collection == string.Empty || GlobalVariables.localsave.chosen_collection == "")
        {
            GlobalVariables.localsave.chosen_collection = "default";
            GlobalVariables.chosen_collection_index = 0;
            return;
        }
        bool found_the_collection = false;
        //see if chosen collection exists loaded
        for(int i = 0; i < GlobalVariables.all_track_collections.Count; i++)
        {
            // The first match wins, so if two collections share an id, the earlier one in the list
            // is selected.
            if(GlobalVariables.all_track_collections[i]._unique_id == GlobalVariables.localsave.chosen_collection)
            {
                GlobalVariables.chosen_collection_index = i;
                found_the_collection = true;
                break;
            }
        }
        if (!found_the_collection)
        {
            //it's not there, so reselect a reasonable option.
            figureOutDefaultCollection(true);
        }
    }

    /// <summary>
    /// Writes a backup unconditionally; no existence check is done. File.Create truncates any
    /// previous backup, so the backup reflects the most recent successful load of this slot.
    /// </summary>
    static void checkForAndCreateBackup(SavedCardCollection thesave)
    {
        logMessage("Creating save backup at " + saveLocationBackup());
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(saveLocationBackup());
        bf.Serialize(file, thesave);
        file.Close();
    }

    /// <summary>
    /// Mirrors the favorites list into the save's array and then writes the current slot. The
    /// comparison is by count only: a list with the same number of entries as the array leaves the
    /// array as it is. It needs favorited_trackrefs to be non-null, which loadSavedGame guarantees.
    /// </summary>
    public static void updateSavedGame()
    {
        if (GlobalVariables.localsave.favorited_trackrefs.Length != GlobalVariables.localsave_favtracks.Count)
        {
            GlobalVariables.localsave.favorited_trackrefs = new string[GlobalVariables.localsave_favtracks.Count];
            for (int i = 0; i < GlobalVariables.localsave.favorited_trackrefs.Length; i++)
            {
                GlobalVariables.localsave.favorited_trackrefs[i] = GlobalVariables.localsave_favtracks[i];
            }
            
        }
        saveFile(GlobalVariables.localsave);
    }

    /// <summary>
    /// trackref is a folder path relative to the track folder. Because the scan in
    /// loadAllTrackMetadata is recursive, it may contain nested subfolder names.
    /// </summary>
    public static string getLevelDataFile(string trackref)
    {
        return Application.streamingAssetsPath + track_folder_path + trackref + "/trackdata.tmb";
    }
    public static string getLevelClipPath(string trackref)
    {
        return Application.streamingAssetsPath + track_folder_path + trackref + "/sample.ogg";
    }
    public static string getAssetBundlePath(string trackref)
    {
        return Application.streamingAssetsPath + track_folder_path + trackref + "/contentbundle";
    }

    /// <summary>
    /// Scratch list filled by loadLevelMetadata and assembleDefaultMetadata during one scan. It is
    /// copied into data_tracktitles and cleared at the end of loadAllTrackMetadata.
    /// </summary>
    static List<string[]> all_track_metadata = new List<string[]>();
    /// <summary>
    /// Rebuilds GlobalVariables.data_tracktitles from every folder under the track folder, one
    /// 12-column row per folder. It first fixes the locale suffix that tryToLoadLevelMetadata uses
    /// for file names. Rows appear in directory enumeration order, not by their sort_order column.
    /// </summary>
    public static void loadAllTrackMetadata()
    {
        

        // data_tracktitles stays null while the scan runs, so a failure partway through leaves it
        // null rather than half rebuilt.
        GlobalVariables.data_tracktitles = null;
        all_track_metadata.Clear();

        // The selected locale's SortOrder indexes locale_suffixes directly. For example, SortOrder
        // 3 gives "de", and any value of 10 or more falls back to entry 0.
        if (LocalizationSettings.SelectedLocale.SortOrder < locale_suffixes.Length)
        {
            loading_locale_suffix = locale_suffixes[LocalizationSettings.SelectedLocale.SortOrder];
        }
        else
        {
            loading_locale_suffix = locale_suffixes[0];
        }

        int track_path_len = track_folder_path.Length;
        // AllDirectories recurses into subfolders, so every nested folder is also treated as a
        // track. A nested folder without metadata files produces a placeholder row.
        string[] allfolders = Directory.GetDirectories(Application.streamingAssetsPath + track_folder_path, "*", SearchOption.AllDirectories);
        for (int i = 0; i < allfolders.Length; i++)
        {
            string track_folder = allfolders[i];
            // Cuts off the streaming assets path plus the track folder prefix, so a folder inside
            // the track folder named song1 becomes just song1. That relative name is what the path
            // helpers and loadTrackData use as the trackref.
            if (track_folder.StartsWith(Application.streamingAssetsPath))
            {
                string substr = track_folder.Substring(Application.streamingAssetsPath.Length + track_path_len);
                allfolders[i] = substr;
                track_folder = substr;
            }
            // Only a folder named exactly freeplay at this relative path is skipped; nested
            // folders of that name are not.
            if (track_folder != "freeplay")
            {
                tryToLoadLevelMetadata(track_folder);
            }
        }


        // Copies the rows into a fresh jagged array. The row arrays themselves are shared with the
        // list, which is then cleared.
        GlobalVariables.data_tracktitles = new string[all_track_metadata.Count][];
        for (int i = 0; i < all_track_metadata.Count; i++)
        {
            GlobalVariables.data_tracktitles[i] = all_track_metadata[i];
        }
        all_track_metadata.Clear();
    }
    /// <summary>
    /// Tries files in a fixed order and stops at the first that exists: the current locale's
    /// metadata file, then the English one, then one without a locale suffix. If none exist, it
    /// adds a placeholder row. With suffix ja, it checks metadata_ja.tmb, then metadata_en.tmb,
    /// then metadata.tmb.
    /// </summary>
    public static void tryToLoadLevelMetadata(string directory_name)
    {
        string filepath_localized = Application.streamingAssetsPath + track_folder_path + directory_name + "/metadata_"+ loading_locale_suffix + ".tmb";
        if (File.Exists(filepath_localized))
        {
            loadLevelMetadata(filepath_localized, directory_name);
            return;
        }
        else
        {
            string filepath_localized_en = Application.streamingAssetsPath + track_folder_path + directory_name + "/metadata_en.tmb";
            string filepath_nolocale = Application.streamingAssetsPath + track_folder_path + directory_name + "/metadata.tmb";
            if (File.Exists(filepath_localized_en))
            {
                loadLevelMetadata(filepath_localized_en, directory_name);
                return;
            }
            else if (File.Exists(filepath_nolocale))
            {
                loadLevelMetadata(filepath_nolocale, directory_name);
                return;
            }
            else
            {
                //To be safe, at least show a block where the track should appear
                Debug.LogError("Could not find any track metadata in folder: "+directory_name);
                assembleDefaultMetadata(directory_name);
            }
        }
    }
    /// <summary>
    /// Deserializes one metadata file and appends a row laid out as long name, short name, folder
    /// name, year, artist, genre, description, difficulty, length, tempo, a fixed "0", then sort
    /// order. loadTrackData reads column 2 as the trackref and int.Parses columns 7, 8, 9 and 11,
    /// so those columns must stay numeric.
    /// </summary>
    public static void loadLevelMetadata(string filepath, string directory_name)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(filepath, FileMode.Open);
        SavedLevelMetadata loadedtrackmeta = (SavedLevelMetadata)bf.Deserialize(file);
        file.Close();
        file = null;

        //determine difficulty
        if(loadedtrackmeta.difficulty == 0)
        {
            // A difficulty of 0 is treated as unset and shown as 5, the same value the placeholder
            // row uses.
            loadedtrackmeta.difficulty = 5;
        }

        //add it to the list
        string[] trackdat = { loadedtrackmeta.trackname_long, loadedtrackmeta.trackname_short, directory_name, loadedtrackmeta.year, loadedtrackmeta.artist, loadedtrackmeta.genre, loadedtrackmeta.description, loadedtrackmeta.difficulty.ToString(), loadedtrackmeta.length.ToString(), loadedtrackmeta.tempo.ToString(), "0", loadedtrackmeta.sort_order.ToString() };
        all_track_metadata.Add(trackdat);

        loadedtrackmeta = null;
        trackdat = null;
    }
    /// <summary>
    /// Uses the same 12-column layout as loadLevelMetadata, so loadTrackData can parse it. Sort
    /// order 9999 and the folder name in column 2 still let the track be listed and selected.
    /// </summary>
    public static void assembleDefaultMetadata(string directory_name)
    {
        string[] trackdat = { "<Title Missing>", "<Title Missing>", directory_name, "-", "-", "-", "Track is missing metadata file", "5", "60", "60", "0", "9999"};
        all_track_metadata.Add(trackdat);
        trackdat = null;
    }
    /// <summary>
    /// Replaces data_tracktitles from a single global file instead of per-folder metadata. In
    /// playtest mode the file is read as SongDataPlaytest, otherwise as SongData; both provide the
    /// same data_tracktitles field. If the file is missing, data_tracktitles is left untouched.
    /// </summary>
    public static void loadLevelData()
    {
        string datapath = Application.streamingAssetsPath + "/leveldata/songdata.tchamp";
        if (File.Exists(datapath))
        {
            logMessage("Found global song data file, loading...");
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(datapath, FileMode.Open);
            if (GlobalVariables.playtest_mode)
            {
                SongDataPlaytest loadeddata = (SongDataPlaytest)bf.Deserialize(file);
                file.Close();
                file = null;
                bf = null;
                GlobalVariables.data_tracktitles = loadeddata.data_tracktitles;
            }
            else
            {
                SongData loadeddata = (SongData)bf.Deserialize(file);
                file.Close();
                file = null;
                bf = null;
                GlobalVariables.data_tracktitles = loadeddata.data_tracktitles;
            }

        }
        else
        {
            logMessage("could not find global data file");
        }
    }

    /// <summary>
    /// Also switches global_saveindex to the deleted slot, so a following save recreates that slot.
    /// File.Delete does not throw when the file is absent. The backup file is not removed.
    /// </summary>
    public static void deleteSavedGame(int whichindex)
    {
        global_saveindex = whichindex;
        File.Delete(saveLocation());
    }




    static void logMessage(string themsg)
    {
    }


    /// <summary>
    /// Reads a slot for display without touching GlobalVariables.localsave and without running the
    /// upgrade steps of loadSavedGame. It still sets global_saveindex to i, so later saves go to
    /// slot i. It returns null when that slot has no file.
    /// </summary>
    public static SavedCardCollection tempLoad(int i)
    {
        logMessage("--- Called 'tempLoad (for save slot screen only): slot " + i);
        global_saveindex = i;
        if (File.Exists(saveLocation()))
        {
            logMessage("FILE FOUND: " + saveLocation());
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(saveLocation(), FileMode.Open);
            SavedCardCollection loadedgame = (SavedCardCollection)bf.Deserialize(file);
            file.Close();
            file = null;
            return loadedgame;
        }
        else
        {
            logMessage("No file exists at location: " + saveLocation());
            return null;
        }

    }


    public static bool doSettingsExist()
    {
        if (File.Exists(Application.persistentDataPath + "/" + settings_filename + ".dat"))
        {
            logMessage("Called doSettingsExist: true");
            return true;
        }
        else
        {
            logMessage("Called doSettingsExist: false");
            return false;
        }
    }
    /// <summary>
    /// Loads the settings file, fills unset fields with defaults, publishes the result to
    /// GlobalVariables and, when apply is true, applies display, audio and language settings. Any
    /// exception inside the try block replaces the file with fresh settings in
    /// GlobalVariables.localsettings. The return value is still savesettings, which is null if
    /// deserialization failed, so callers needing the active settings should read
    /// GlobalVariables.localsettings. With no file, it returns the newly created settings.
    /// </summary>
    public static SavedSettings tryToLoadSettings(bool apply)
    {
        if (File.Exists(Application.persistentDataPath + "/" + settings_filename + ".dat"))
        {
            SavedSettings savesettings = null;
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/" + settings_filename + ".dat", FileMode.Open);

            try
            {
                logMessage("Settings FOUND, LOADING: " + Application.persistentDataPath + "/" + settings_filename + ".dat");
                savesettings = (SavedSettings)bf.Deserialize(file);
                logMessage("Settings loaded successfully.");

                // Refreshes the available resolution lists before settings are applied, since
                // applySettings uses the saved size and the menus read those lists.
                checkResolutions();

                logMessage("res_w: " + savesettings.res_w);
                logMessage("res_h: " + savesettings.res_h);
                logMessage("fulls: " + savesettings.fullscreenmode);
                logMessage("hide_cust_cursor: " + savesettings.disable_custom_cursor);
                logMessage("vsync: " + savesettings.vsync);
                logMessage("motionblur: " + savesettings.motionblur);
                logMessage("targetframerate: " + savesettings.targetframerate);
                logMessage("antialiasing: " + savesettings.antialiasing);
                logMessage("vol: " + savesettings.maxvolume);
                logMessage("vol_tromb: " + savesettings.maxvolume_tromb);
                logMessage("vol_airhorn: " + savesettings.maxvolume_airhorn);
                logMessage("vol_music: " + savesettings.maxvolume_music);
                logMessage("streamer_mode: " + savesettings.streamer_mode);
                logMessage("crowd sounds: " + savesettings.mute_crowdsounds);
                logMessage("bab_qty: " + savesettings.baboonqty);
                logMessage("bab_pref: " + savesettings.baboonpref);
                logMessage("latency: " + savesettings.latencyadjust);
                logMessage("ACC jumpscares: " + savesettings.jumpscare);
                logMessage("ACC reduceflashing: " + savesettings.acc_reduceflashing);
                logMessage("ACC reducechestclicks: " + savesettings.acc_reducechestclicks);
                logMessage("ACC disablesongbgs: " + savesettings.acc_disablesongbgs);
                logMessage("ACC unlockhatches: " + savesettings.acc_unlockhatches);
                logMessage("ACC nochampbloom: " + savesettings.acc_nochampbloom);
                logMessage("ACC nochamprainbow: " + savesettings.acc_nochamprainbow);
                logMessage("ACC autotoot: " + savesettings.acc_autotoot);
                logMessage("ACC reverseinput: " + savesettings.acc_reversetootinput);
                logMessage("MOUSE_controldir: " + savesettings.mousecontrolmode);
                logMessage("MOUSE_sensitivity: " + savesettings.sensitivity);
                logMessage("MOUSE_movement_mode: " + savesettings.mouse_movementmode);
                logMessage("MOUSE_smooth: " + savesettings.mouse_smoothing);
                logMessage("MOUSE_calibrationscreen: " + savesettings.calibrationscreen);
                logMessage("AUD_buffersize: " + savesettings.aud_buffersize);
                logMessage("language_selected: " + savesettings.language_selected);
                logMessage("language_index: " + savesettings.language_index);
                logMessage("content_version: " + savesettings.content_version);
                logMessage("collections_disable: " + savesettings.collections_disable);
                logMessage("collections_hide_tootmakercollection: " + savesettings.collections_hide_tootmakercollection);
                logMessage("collections_hide_allcollections: " + savesettings.collections_hide_allcollections);
                logMessage("collections_hide_favoritescollection: " + savesettings.collections_hide_favoritescollection);
                logMessage("collections_path_tootmaker: " + savesettings.collections_path_tootmaker);
                logMessage("collections_path_custom: " + savesettings.collections_path_custom);
                logMessage("collections_path_custom_addtl: " + savesettings.collections_path_custom_additional);
                logMessage("collections_workshop_path: " + savesettings.collections_workshop_path);

                // An empty custom path gets the platform default, and the folder is created if
                // missing. On builds other than windows and mac the default is an empty string, so
                // CreateDirectory throws. That error is caught and logged here instead of reaching
                // the outer catch, which would discard the settings.
                if(savesettings.collections_path_custom == null || savesettings.collections_path_custom == string.Empty || savesettings.collections_path_custom == "")
                {
                    savesettings.collections_path_custom = getDefaultCustomsPath(customs_paths.collections);
                    if (!Directory.Exists(savesettings.collections_path_custom))
                    {
                        try
                        {
                            Directory.CreateDirectory(savesettings.collections_path_custom);
                        }
                        catch
                        {
                            Debug.LogError("Could not create directory for customs: "+savesettings.collections_path_custom);
                        }
                    }
                }
                if(savesettings.collections_path_tootmaker == null || savesettings.collections_path_tootmaker == string.Empty || savesettings.collections_path_tootmaker == "")
                {
                    savesettings.collections_path_tootmaker = getDefaultCustomsPath(customs_paths.tootmaker);
                    if (!Directory.Exists(savesettings.collections_path_tootmaker))
                    {
                        try
                        {
                            Directory.CreateDirectory(savesettings.collections_path_tootmaker);
                        }
                        catch
                        {
                            Debug.LogError("Could not create directory for customs (tootmaker): " + savesettings.collections_path_tootmaker);
                        }
                    }
                }
                // The additional kind maps to an empty string in getDefaultCustomsPath, so this
                // assignment leaves the field empty and no directory is created.
                if(savesettings.collections_path_custom_additional == null || savesettings.collections_path_custom_additional == string.Empty || savesettings.collections_path_custom_additional == "")
                {
                    savesettings.collections_path_custom_additional = getDefaultCustomsPath(customs_paths.additional);
                }



                // 0 means the field was never saved, so the platform default is used. Any other
                // value below 256 is raised to 256; for example, 128 becomes 256.
                if (savesettings.aud_buffersize == 0)
                {
                    //windows default is 512, mac default is 320
                    if(GlobalVariables.build_target == "mac")
                    {
                        savesettings.aud_buffersize = 320;
                    }
                    else
                    {
                        savesettings.aud_buffersize = 512;
                    }
                    
                }
                else if(savesettings.aud_buffersize < 256)
                {
                    savesettings.aud_buffersize = 256;
                }
                // Zero is treated as unset, so a volume actually saved as 0 comes back as 1 on the
                // next load. The same holds for airhorn and music volume.
                if(savesettings.maxvolume_tromb == 0)
                {
                    savesettings.maxvolume_tromb = 1;
                }
                if (savesettings.maxvolume_airhorn == 0)
                {
                    savesettings.maxvolume_airhorn = 1;
                }
                if (savesettings.maxvolume_music == 0)
                {
                    savesettings.maxvolume_music = 1;
                }
                // An unset frame rate defaults to 60 on mac and 120 on every other target.
                if (savesettings.targetframerate == 0)
                {
                    if(GlobalVariables.build_target == "mac")
                    {
                        savesettings.targetframerate = 60;
                    }
                    else
                    {
                        savesettings.targetframerate = 120;
                    }
                    
                }
                // true selects the binding set for an existing save, which includes extra keys and
                // sets show_keyboard_binding_message so the player can be told about the change.
                if (savesettings.keyboard_tooting_keys == null)
                {
                    savesettings.keyboard_tooting_keys = createDefaultKeyboardBindings(true);
                }

                // A file without a language choice gets one derived from the system language and
                // is marked as chosen, so later loads keep it.
                if(savesettings.language_selected == false)
                {
                    savesettings.language_selected = true;
                    savesettings.language_index = getDefaultLanguageIndexForUser();
                }
                

                // Published before the optional apply step and the sensitivity save below, so both
                // see the patched object.
                GlobalVariables.localsettings = savesettings;

                GlobalVariables.jumpscares = savesettings.jumpscare;
                GlobalVariables.bab_pref_loaded = savesettings.baboonpref;
                GlobalVariables.bab_qty_loaded = savesettings.baboonqty;
                GlobalVariables.mousecontrolmode = savesettings.mousecontrolmode;



                // The stream is closed before saveUpdatedSettings can recreate the same file.
                // File.Open with only a mode opens the file without sharing, so File.Create would
                // fail while this handle is open.
                file.Close();
                if (apply)
                {
                    applySavedSettings(savesettings);
                    setAudioBuffer(savesettings.aud_buffersize);
                    // language_index indexes AvailableLocales.Locales directly and must be within
                    // that list. A stored index past its end throws here, and the outer catch then
                    // recreates the settings.
                    LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[savesettings.language_index];
                }
                // Unlike the other defaults, which stay in memory until something saves, a missing
                // sensitivity is written back to the file immediately.
                if (savesettings.sensitivity == 0)
                {
                    logMessage("Player didn't have sensitivity setting... adding!");
                    savesettings.sensitivity = 1f;
                    saveUpdatedSettings(savesettings);
                }
            }
            catch
            {
                // The stream is disposed first so that createNewSettings can overwrite the file.
                // The new settings are also applied inside createNewSettings, regardless of apply.
                logMessage("<!> Tried to load settings but encountered an error. Making new settings file.");
                file.Dispose();
                GlobalVariables.localsettings = createNewSettings();
            }
            file = null;
            bf = null;
            return savesettings;
        }
        else
        {
            logMessage("Tried to load settings but no file exists at:" + Application.persistentDataPath + "/" + settings_filename + ".dat");
            // The assignment expression both stores the new settings globally and returns them.
            return GlobalVariables.localsettings = createNewSettings();
        }
    }

    /// <summary>
    /// Turns backslashes into forward slashes, so C:\games\tracks becomes C:/games/tracks. Null or
    /// empty input returns an empty string rather than throwing.
    /// </summary>
    public static string sanitizeFilepath(string path)
    {
        if(path == string.Empty || path == "" || path == null)
        {
            return "";
        }
        return path.Replace('\\', '/');
    }

    /// <summary>
    /// Removes one trailing slash or backslash; a/ becomes a, and a// becomes a/. Null input is not
    /// handled here.
    /// </summary>
    public static string removeFinalBackSlash(string filepath)
    {
        if(filepath.EndsWith("\\") || filepath.EndsWith("/"))
        {
            return filepath.Substring(0,filepath.Length-1);
        }
        return filepath;
    }

    /// <summary>
    /// Opens the OS file browser on a path. On windows it runs explorer with /root for a folder or
    /// /select to highlight a file. On mac it runs open on a folder, or open -R to reveal a file.
    /// Other targets do nothing. Win32Exception from starting the process is caught and dropped;
    /// other exceptions propagate.
    /// </summary>
    public static void openPathInFileBrowser(string path)
    {
        bool isFolder = false;
        string folderPath = path;
        if (GlobalVariables.build_target == "windows")
        {
            folderPath = path.Replace("/", "\\");
            if (System.IO.Directory.Exists(folderPath))
            {
                isFolder = true;
            }

            try
            {
                System.Diagnostics.Process.Start("explorer.exe", (isFolder ? "/root," : "/select,") + folderPath);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                e.HelpLink = "";
            }
        }
        else if (GlobalVariables.build_target == "mac")
        {
            // Existing quotes are stripped and then one pair is added, so a path containing spaces
            // reaches open as a single quoted argument. Directory.Exists is checked before
            // quoting, on the unquoted path.
            folderPath = path.Replace("\\", "/").Replace("\"", "");
            if (System.IO.Directory.Exists(folderPath))
            {
                isFolder = true;
            }

            if (folderPath.StartsWith("\"") == false)
            {
				folderPath = "\"" + folderPath;
			}

            if (folderPath.EndsWith("\"") == false)
            {
				folderPath = folderPath + "\"";
			}

            string argument = (isFolder ? "" : "-R ") + folderPath;
            try
            {
                System.Diagnostics.Process.Start("open", argument);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                e.HelpLink = "";
            }
        }
    }
 

    /// <summary>
    /// Rebuilds GlobalVariables.localsave_scores from the save's rows, laid out as trackref, letter
    /// grade and five scores. Each row's TrackScores object is attached to every matching track in
    /// the considered collections, so those tracks share one object. Rows that are null or have an
    /// empty trackref are skipped. Tracks without a row keep any user_scores they already had. S
    /// counts are recomputed at the end.
    /// </summary>
    public static void loadAllSaveHighScores(bool skip_default_collection = false, bool tootmaker_only=false)
    {
        GlobalVariables.localsave_scores = new List<TrackScores>();
        GlobalVariables.localsave_scores.Clear();

        for (int i = 0; i < GlobalVariables.localsave.data_trackscores.Length; i++)
        {
            if (GlobalVariables.localsave.data_trackscores[i] != null)
            {
                string tt = GlobalVariables.localsave.data_trackscores[i][0];
                if (tt != null && tt != string.Empty && tt != "" )
                {
                    TrackScores tscores = new TrackScores();
                    tscores.tracktag = tt;
                    tscores.letter_grade = GlobalVariables.localsave.data_trackscores[i][1];
                    tscores.scores = new int[5];

                    // Scores that don't parse as integers become 0 instead of throwing.
                    tscores.scores[0] = parseScore(GlobalVariables.localsave.data_trackscores[i][2]);
                    tscores.scores[1] = parseScore(GlobalVariables.localsave.data_trackscores[i][3]);
                    tscores.scores[2] = parseScore(GlobalVariables.localsave.data_trackscores[i][4]);
                    tscores.scores[3] = parseScore(GlobalVariables.localsave.data_trackscores[i][5]);
                    tscores.scores[4] = parseScore(GlobalVariables.localsave.data_trackscores[i][6]);

                    GlobalVariables.localsave_scores.Add(tscores);

                    // For each score row, every track of every collection is scanned, so the cost
                    // grows with rows times tracks.
                    foreach(TrackCollection thiscol in GlobalVariables.all_track_collections)
                    {
                        // skip_default_collection leaves default tracks without scores.
                        // tootmaker_only restricts matching to the tootmaker collection. The
                        // aggregate ids all and favorites are always skipped below.
                        if (skip_default_collection && thiscol._unique_id == "default")
                        {
                            continue;
                        }
                        if(tootmaker_only && thiscol._unique_id != "tootmaker")
                        {
                            continue;
                        }
                        if (thiscol._unique_id != "all" && thiscol._unique_id != "favorites")
                        {
                            foreach(SingleTrackData thistrack in thiscol.all_tracks)
                            {
                                if(thistrack.trackref == tscores.tracktag)
                                {
                                    thistrack.user_scores = tscores;
                                }
                            }
                        }
                    }

                    tscores = null;
                }
            }
        }

        //distribute to trackreel loader
        refreshCollectionSCount();
    }
    /// <summary>
    /// Returns 0 for null, empty or non-numeric text, since Int32.TryParse fails without throwing.
    /// </summary>
    static int parseScore(string score_as_string)
    {
        int i;
        if (Int32.TryParse(score_as_string, out i))
        {
            return i;
        }
        return 0;
    }

    /// <summary>
    /// Resets and recounts, per collection, the tracks whose letter grade is S, ignoring case. The
    /// favorites collection is reset to 0 but never counted.
    /// </summary>
    public static void refreshCollectionSCount()
    {
        foreach(TrackCollection thiscol in GlobalVariables.all_track_collections)
        {
            thiscol._num_s_scores = 0;
            if (thiscol._unique_id != "favorites")
            {
                foreach (SingleTrackData thistrack in thiscol.all_tracks)
                {
                    if (thistrack.user_scores != null)
                    {
                        if (thistrack.user_scores.letter_grade.ToUpper() == "S")
                        {
                            thiscol._num_s_scores++;
                        }
                    }
                }
            }
            
        }
    }



    /// <summary>
    /// Compares today's local date with the given date, year first, then month, then day, and
    /// counts the given day itself as reached. For month 3, day 15: the 15th and later return true,
    /// the 14th returns false, and any later year returns true whatever the month.
    /// </summary>
    public static bool onOrAfterDate(int month_check_against, int day_check_against, int year_check_against)
    {
        int curr_year = DateTime.Now.Year;
        int curr_month = DateTime.Now.Month;
        int curr_day = DateTime.Now.Day;

        //if past year, return true
        if (curr_year > year_check_against)
        {
            return true;
        }
        //if same year, but past month, return true
        if (curr_year == year_check_against && curr_month > month_check_against)
        {
            return true;
        }
        //if same year+month, but same or past day, return true
        if (curr_year == year_check_against && curr_month == month_check_against && curr_day >= day_check_against)
        {
            return true;
        }

        //if we've gotten this far, the date should be BEFORE the requested date
        return false;
    }

    /// <summary>
    /// Returns 51 flags for tooting keys. Both branches enable the same ten base keys. For a save
    /// that already existed, eleven more keys are enabled as well and show_keyboard_binding_message
    /// is set true; a new file sets it false.
    /// </summary>
    public static bool[] createDefaultKeyboardBindings(bool save_file_already_exists)
    {
        bool[] bindings = new bool[51];
        for(int i = 0; i < 51; i++)
        {
            bindings[i] = false;
        }
        //if file DOESN'T exist, set the default setting for being a new file
        if (save_file_already_exists == false)
        {
            bindings[22] = true; //w
            bindings[18] = true; //c
            bindings[0] = true;  //z
            bindings[3] = true;  //shift
            bindings[25] = true; //space

            //alt tooting keys
            bindings[23] = true; //w
            bindings[2] = true;  //d
            bindings[28] = true; //up
            bindings[36] = true; //right
            bindings[37] = true; //down

            GlobalVariables.show_keyboard_binding_message = false;
        }
        else if(save_file_already_exists == true)
        {
            //set default settings for when we switched from arrow keys to WAD
            bindings[22] = true; //w
            bindings[18] = true; //c
            bindings[0] = true;  //z
            bindings[3] = true;  //shift
            bindings[25] = true; //space

            //alt tooting keys
            bindings[23] = true; //w
            bindings[2] = true;  //d
            bindings[28] = true; //up
            bindings[36] = true; //right
            bindings[37] = true; //down

            //use to, if already favorited keys,
            //give back old favorite keys
            bindings[21] = true; //v
            bindings[1] = true;  //a
            bindings[13] = true; //l
            bindings[12] = true; //k
            bindings[24] = true; //Umlaut ("Ö", complies with both Swedish "Ö" and German "Ü")
            bindings[20] = true; //s
            bindings[8] = true;  //e
            bindings[11] = true; //g
            bindings[5] = true; //b
            bindings[6] = true; //n
            bindings[7] = true; //q
            GlobalVariables.show_keyboard_binding_message = true;
        }
        return bindings;
    }

    public static void applySavedSettings(SavedSettings savesets)
    {
        applySettings(savesets.res_w, savesets.res_h, savesets.fullscreenmode, savesets.vsync, savesets.targetframerate, savesets.antialiasing);
    }
    /// <summary>
    /// fsm 0 to 3 choose exclusive fullscreen, windowed, fullscreen window or maximized window; any
    /// other value leaves the screen mode unchanged. antialiasing 1, 2 and 3 map to 2, 4 and 8
    /// samples, and anything else to 0; for example, 2 gives 4x. Unity ignores targetFrameRate
    /// while vSyncCount is non-zero on desktop, so the frame rate only takes effect with vsync off.
    /// </summary>
    public static void applySettings(int resw, int resh, int fsm, bool vsyncsetting, int framerate, int antialiasing)
    {
        logMessage("applying settings: " + resw + "x" + resh + " / "+fsm+" / vsync "+ vsyncsetting + " / framerate " +framerate + " / antialiasing " + antialiasing);
        if(fsm == 0) //exclusive
        {
            Screen.SetResolution(resw, resh, FullScreenMode.ExclusiveFullScreen);
        } //windowed
        else if (fsm == 1)
        {
            Screen.SetResolution(resw, resh, FullScreenMode.Windowed);
        } //borderless
        else if (fsm == 2)
        {
            Screen.SetResolution(resw, resh, FullScreenMode.FullScreenWindow);
        } //borderless
        else if (fsm == 3)
        {
            Screen.SetResolution(resw, resh, FullScreenMode.MaximizedWindow);
        }

        //vsync setting
        if (vsyncsetting)
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }

        //Antialiasing
        int actualvalue = 0;
        if (antialiasing == 1)
        {
            actualvalue = 2;
        }
        else if (antialiasing == 2)
        {
            actualvalue = 4;
        }
        else if (antialiasing == 3)
        {
            actualvalue = 8;
        }
        QualitySettings.antiAliasing = actualvalue;

        //framerate
        Application.targetFrameRate = framerate;
    }

    /// <summary>
    /// Matches the argument exactly and case-sensitively against every command-line entry,
    /// including the executable path at index 0.
    /// </summary>
    public static bool GetArg(string name)
    {
        var args = System.Environment.GetCommandLineArgs();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Publishes the settings and the copied fields to GlobalVariables before writing, so the rest
    /// of the game sees the change even if the write then fails. File.Create truncates the old
    /// file.
    /// </summary>
    public static void saveUpdatedSettings(SavedSettings updatedsettings)
    {
        logMessage("Updating settings file.");
        
        GlobalVariables.localsettings = updatedsettings; //21 nov - added this so it works.

        GlobalVariables.bab_pref_loaded = updatedsettings.baboonpref;
        GlobalVariables.bab_qty_loaded = updatedsettings.baboonqty;
        GlobalVariables.mousecontrolmode = updatedsettings.mousecontrolmode;
        GlobalVariables.jumpscares = updatedsettings.jumpscare;
        //overwrite file
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/" + settings_filename + ".dat");
        bf.Serialize(file, updatedsettings);
        file.Close();

        logMessage("Updated settings file saved at: " + Application.persistentDataPath + "/" + settings_filename + ".dat");
    }
    /// <summary>
    /// Also switches global_saveindex to the checked slot as a side effect.
    /// </summary>
    public static bool doesFileExist(int saveindex)
    {
        global_saveindex = saveindex;
        if (File.Exists(saveLocation()))
        {
            return true;
        }
        return false;
    }








    /// <summary>
    /// Stores the given arrays by reference in the save and then writes the current slot through
    /// updateSavedGame.
    /// </summary>
    public static void updateCardCollection(int[] newdemon, int[] newcards, int newtoots, int newturds)
    {
        GlobalVariables.localsave.cardcollectionstatus = newcards;
        GlobalVariables.localsave.demonask = newdemon;
        GlobalVariables.localsave.currency_toots = newtoots;
        GlobalVariables.localsave.currency_turds = newturds;
        updateSavedGame();
    }



    /// <summary>
    /// Writes whatever object it is given to the current slot, not necessarily
    /// GlobalVariables.localsave. File.Create truncates any existing file.
    /// </summary>
    public static void saveFile(SavedCardCollection newsave)
    {
        logMessage("Saving in slot #" + global_saveindex);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(saveLocation());
        bf.Serialize(file, newsave);
        file.Close();
        logMessage("Save completed.");
    }

    /// <summary>
    /// Builds a fresh save with three distinct random values in demonask and no score rows, writes
    /// it to the current slot, and then reads it back through loadSavedGame. The reload runs the
    /// upgrades, creates the backup and fills the globals through the same path an existing save
    /// uses. The zeroing loops write indices 0 to 99, so SavedCardCollection must allocate both
    /// card arrays with at least 100 entries.
    /// </summary>
    public static void createNewSave()
    {
        logMessage("Creating blank new save.");
        SavedCardCollection thesave = new SavedCardCollection();
        int[] newdemon = new int[3];
        newdemon = genDemonAsk();
        thesave.demonask = newdemon;

        logMessage("Saved demon ask: " + thesave.demonask[0] + "," + thesave.demonask[1] + "," + thesave.demonask[2]);

        thesave.data_trackscores = new string[0][];
        // Clears the in-memory score list so that scores from a previously loaded slot do not
        // carry over into the new save.
        GlobalVariables.localsave_scores = new List<TrackScores>();
        GlobalVariables.localsave_scores.Clear();
        for (int dli = 0; dli < 100; dli++)
        {
            thesave.cardcollectionstatus[dli] = 0;
        }
        for (int dli = 0; dli < 100; dli++)
        {
            thesave.cardcollectionstatus_gold[dli] = 0;
        }
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(saveLocation());
        bf.Serialize(file, thesave);
        file.Close();
        newdemon = null;
        logMessage("New Collection Saved at: " + saveLocation());

        loadSavedGame();
    }
    
    /// <summary>
    /// AudioSettings.Reset restarts audio output with the changed DSP buffer size. The rest of the
    /// current configuration is kept because it starts from GetConfiguration.
    /// </summary>
    public static void setAudioBuffer(int buffsize)
    {
        logMessage("Setting audio buffer to " + buffsize);
        AudioConfiguration newconfig = AudioSettings.GetConfiguration();
        newconfig.dspBufferSize = buffsize;
        AudioSettings.Reset(newconfig);
    }

    /// <summary>
    /// scores[0] holds the best result because checkForUpdatedScore keeps the five scores in
    /// descending order.
    /// </summary>
    public static int grabHighestScore(SingleTrackData track)
    {
        if (track.user_scores != null)
        {
            return track.user_scores.scores[0];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Merges a finished run into the track's top-five list and keeps the better of the old and new
    /// letter grades. It then updates localsave_scores and the save's score rows in memory; it does
    /// not write the file. A run that beats none of the five stored scores returns early and leaves
    /// the letter grade unchanged too. With stored scores 900, 700, 500, 0, 0, a new 600 gives 900,
    /// 700, 600, 500, 0.
    /// </summary>
    public static void checkForUpdatedScore(SingleTrackData played_track, int newscore, string newletterscore)
    {
        logMessage("Called checkForUpdatedScore(" + played_track.trackref + "," + newscore + "," + newletterscore + ")");
        TrackScores thetrackscore = null;
        
        //if there is no localsave_score entry for this track, create it
        if (played_track.user_scores == null)
        {
            thetrackscore = new TrackScores();
            thetrackscore.tracktag = played_track.trackref;
            thetrackscore.letter_grade = "-";
            thetrackscore.scores = new int[5];
        }
        else
        {
            thetrackscore = played_track.user_scores;
        }

        //figure out where it is in the order
        List<int> tempintlist = new List<int>();
        for (int i = 0; i < 5; i++)
        {
            tempintlist.Add(thetrackscore.scores[i]);
        }
        // Sorted descending, so the first position holding a smaller value is where the new score
        // belongs.
        tempintlist.Sort((a, b) => b.CompareTo(a));

        bool placed_score = false;
        for (int i = 0; i < 5; i++)
        {
            // The comparison is strict, so a score equal to a stored one goes after it, and a
            // score of 0 is never placed on an empty list.
            if(newscore > tempintlist[i])
            {
                placed_score = true;
                tempintlist.Insert(i, newscore);
                // Inserting and then dropping the last entry keeps the list at exactly five.
                tempintlist.RemoveAt(tempintlist.Count - 1);
                break;
            }
        }

        if(placed_score == false)
        {
            //if the new score is not higher than any of the previous scores, don't do anything.
            return;
        }

        thetrackscore.scores[0] = tempintlist[0];
        thetrackscore.scores[1] = tempintlist[1];
        thetrackscore.scores[2] = tempintlist[2];
        thetrackscore.scores[3] = tempintlist[3];
        thetrackscore.scores[4] = tempintlist[4];

        //change the letter score to match
        string prevletter = thetrackscore.letter_grade.ToString();
        // Grades are ranked by position. A grade not in this list counts as index 0, the same as
        // "-". For example, B (4) followed by A (5) gives A, and S (6) followed by C (3) keeps S.
        string[] lettergrades = { "-", "F", "D", "C", "B", "A", "S" };

        int previndex = 0;
        int newindex = 0;
        for (int i = 0; i < 7; i++)
        {
            if (lettergrades[i] == prevletter)
            {
                previndex = i;
            }
            if (lettergrades[i] == newletterscore)
            {
                newindex = i;
            }
        }

        string highestletter = string.Empty;
        // On a tie, the previous grade is kept.
        if (newindex > previndex)
        {
            highestletter = lettergrades[newindex];
        }
        else
        {
            highestletter = lettergrades[previndex];
        }
        thetrackscore.letter_grade = highestletter;

        //assign it back to the main pool
        played_track.user_scores = thetrackscore;

        //then update the "localsave_scores" with the new item.
        bool does_this_track_have_uniq_tally = true;
        // An existing entry is replaced in place rather than appended, so its position in
        // localsave_scores, and therefore in the saved rows, does not change.
        for (int i = 0; i < GlobalVariables.localsave_scores.Count; i++)
        {
            if (GlobalVariables.localsave_scores[i].tracktag == thetrackscore.tracktag)
            {
                //turns out the track already exists in the local save
                does_this_track_have_uniq_tally = false;
                GlobalVariables.localsave_scores.RemoveAt(i);
                GlobalVariables.localsave_scores.Insert(i, thetrackscore);
                break;
            }
        }
        if (does_this_track_have_uniq_tally)
        {
            GlobalVariables.localsave_scores.Add(thetrackscore);
        }

        //refresh the s-tally if we got a new S
        if(newletterscore == "S" && prevletter != "S"){
            refreshCollectionSCount();
        }
        thetrackscore = null;
        // Rewrites localsave.data_trackscores from localsave_scores. A later updateSavedGame or
        // saveFile is needed to put it on disk.
        loadLocalScoresIntoArray();
    }

    /// <summary>
    /// Fills the available width and height lists with the Screen.resolutions entries whose size
    /// appears in all_supported_resolutions. The two lists are index-aligned. Reversing flips the
    /// enumeration order, so index 0, which createNewSettings uses, is the last match found.
    /// </summary>
    public static void checkResolutions()
    {
        GlobalVariables.available_res_w.Clear();
        GlobalVariables.available_res_h.Clear();

        screen_resolutions = new Resolution[0];
        screen_resolutions = Screen.resolutions;

        //go through each screen resolution, find the ones I said I care about, present it
        foreach (Resolution r in screen_resolutions)
        {
            foreach (Vector2 v in GlobalVariables.all_supported_resolutions)
            {
                if (r.width == (int)v.x && r.height == (int)v.y)
                {
                    GlobalVariables.available_res_w.Add((int)v.x);
                    GlobalVariables.available_res_h.Add((int)v.y);
                }
            }
        }
        GlobalVariables.available_res_w.Reverse();
        GlobalVariables.available_res_h.Reverse();
    }


    /// <summary>
    /// Finds the first row whose column 2 equals trackref and builds chosen_track_data from it,
    /// with trackindex set to that row's position. int.Parse throws if column 7, 8, 9 or 11 is not
    /// numeric. If no row matches, chosen_track is still set but chosen_track_data keeps its old
    /// value.
    /// </summary>
    public static void loadTrackData(string trackref)
    {
        GlobalVariables.chosen_track = trackref;
        for (int i = 0; i < GlobalVariables.data_tracktitles.Length; i++)
        {
            if (GlobalVariables.data_tracktitles[i][2] == trackref)
            {
                string[] nvs = GlobalVariables.data_tracktitles[i];

                GlobalVariables.chosen_track_data = new SingleTrackData()
                {
                    trackname_long = nvs[0],
                    trackname_short = nvs[1],
                    trackref = nvs[2],
                    year = nvs[3],
                    artist = nvs[4],
                    genre = nvs[5],
                    desc = nvs[6],
                    difficulty = int.Parse(nvs[7]),
                    length = int.Parse(nvs[8]),
                    tempo = int.Parse(nvs[9]),
                    sort_order = int.Parse(nvs[11]),
                    trackindex = i
                };
                nvs = null;
                break;
            }
            
        }
        
    }


    /// <summary>
    /// Builds default settings, writes them to the settings file and applies them. The frame rate
    /// is 120 if any reported display mode runs at 120 Hz or more, otherwise 60; modes at 60 and
    /// 144 Hz give 120. windows and switch take the first available resolution, mac uses 1280x800
    /// maximized with a 320 buffer, and other targets keep SavedSettings' own defaults.
    /// </summary>
    private static SavedSettings createNewSettings()
    {

        logMessage("Creating blank new settings file.");
        SavedSettings newsettings = new SavedSettings();

        checkResolutions();

        int refrate = 0;
        foreach(Resolution r in screen_resolutions)
        {
            if (r.refreshRate > refrate)
            {
                refrate = r.refreshRate;
            }
        }
        int framerate = 60;
        if (refrate >= 120)
        {
            framerate = 120;
        }

        newsettings.targetframerate = framerate;

        // If no supported resolution was found, 1920x1080 is added so that index 0 below always
        // exists.
        if(GlobalVariables.available_res_w.Count == 0)
        {
            logMessage("Somehow, no resolutions were listed as available. Defaulting to 1920x1080.");
            GlobalVariables.available_res_w.Add(1920);
            GlobalVariables.available_res_h.Add(1080);
        }
        else
        {
            logMessage("resolutions available. Choosing " + GlobalVariables.available_res_w[0] + "x" + GlobalVariables.available_res_h[0]);
        }

        if (GlobalVariables.build_target == "windows" || GlobalVariables.build_target == "switch")
        {
            newsettings.res_w = GlobalVariables.available_res_w[0];
            newsettings.res_h = GlobalVariables.available_res_h[0];
        }
        else if(GlobalVariables.build_target=="mac")
        {
            newsettings.res_w = 1280;
            newsettings.res_h = 800;
            newsettings.fullscreenmode = 3;
            newsettings.aud_buffersize = 320;
        }

        newsettings.language_index = getDefaultLanguageIndexForUser();
        newsettings.language_selected = true;
        newsettings.keyboard_tooting_keys = createDefaultKeyboardBindings(false);

        newsettings.collections_path_custom = getDefaultCustomsPath(customs_paths.collections);
        newsettings.collections_path_tootmaker = getDefaultCustomsPath(customs_paths.tootmaker);
        newsettings.collections_path_custom_additional = getDefaultCustomsPath(customs_paths.additional);

        newsettings.content_version = GlobalVariables.current_content_version;

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/" + settings_filename + ".dat");
        bf.Serialize(file, newsettings);
        file.Close();
        logMessage("New settings file saved at: " + Application.persistentDataPath + "/" + settings_filename + ".dat");
        applySavedSettings(newsettings);
        return newsettings;
    }

    /// <summary>
    /// Selects which default customs folder getDefaultCustomsPath returns.
    /// </summary>
    public enum customs_paths
    {
        collections, tootmaker, additional
    }
    /// <summary>
    /// windows paths are under the streaming assets path and mac paths under the persistent data
    /// path, each ending in a slash. Every other target, and the additional kind on any target,
    /// gets an empty string, which the callers store as the path.
    /// </summary>
    public static string getDefaultCustomsPath(customs_paths path)
    {
        if(path == customs_paths.collections)
        {
            if (GlobalVariables.build_target == "windows")
            {
                return Application.streamingAssetsPath + "/" +"custom_track_collections/";
            }
            else if (GlobalVariables.build_target == "mac")
            {
                return Application.persistentDataPath + "/" + "custom_track_collections/";
            }
        }
        else if (path == customs_paths.tootmaker)
        {
            if (GlobalVariables.build_target == "windows")
            {
                return Application.streamingAssetsPath + "/" + "tootmaker_tracks/";
            }
            else if (GlobalVariables.build_target == "mac")
            {
                return Application.persistentDataPath + "/" + "tootmaker_tracks/";
            }
        }
        else
        {
            return "";
        }
        return "";
    }


    /// <summary>
    /// Maps the system language to an index that matches locale_suffixes; Portuguese gives 7, which
    /// is pt-BR. Generic Chinese is treated as Simplified. Any unlisted language falls back to 0,
    /// and the 999 sentinel is never returned.
    /// </summary>
    static int getDefaultLanguageIndexForUser()
    {
        int foundlanguage = 999;
        if (Application.systemLanguage == SystemLanguage.English)
        {
            foundlanguage = 0;
        }
        else if(Application.systemLanguage == SystemLanguage.Japanese)
        {
            foundlanguage = 1;
        }
        else if(Application.systemLanguage == SystemLanguage.Spanish)
        {
            foundlanguage = 2;
        }
        else if(Application.systemLanguage == SystemLanguage.German)
        {
            foundlanguage = 3;
        }
        else if(Application.systemLanguage == SystemLanguage.French)
        {
            foundlanguage = 4;
        }
        else if(Application.systemLanguage == SystemLanguage.Italian)
        {
            foundlanguage = 5;
        }
        else if(Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese)
        {
            foundlanguage = 6;
        }
        else if(Application.systemLanguage == SystemLanguage.Portuguese)
        {
            foundlanguage = 7;
        }
        else if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            foundlanguage = 8;
        }
        else if(Application.systemLanguage == SystemLanguage.Korean)
        {
            foundlanguage = 9;
        }

        if(foundlanguage == 999)
        {
            foundlanguage = 0;
        }
        return foundlanguage;
    }


    /// <summary>
    /// Takes the first three entries of a shuffled 0 to 49 pool, giving three distinct values in
    /// that range.
    /// </summary>
    static int[] genDemonAsk()
    {
        int[] newasked = new int[3];
        int[] newpool = new int[50];
        for (int i = 0; i < 50; i++)
        {
            newpool[i] = i;
        }
        newpool = ShuffleArray(newpool);
        for (int i = 0; i < 3; i++)
        {
            newasked[i] = newpool[i];
            logMessage("demon ask " + (1 + i) + ": " + newasked[i]);
        }
        return newasked;
    }

    /// <summary>
    /// The reverse of the parsing in loadAllSaveHighScores: one seven-column row per entry in
    /// localsave_scores, in list order. It replaces the save's whole score array.
    /// </summary>
    public static void loadLocalScoresIntoArray()
    {
        string[][] newscores = new string[GlobalVariables.localsave_scores.Count][];
        for (int i = 0; i < GlobalVariables.localsave_scores.Count; i++)
        {
            newscores[i] = new string[]{
                GlobalVariables.localsave_scores[i].tracktag,
                GlobalVariables.localsave_scores[i].letter_grade,
                GlobalVariables.localsave_scores[i].scores[0].ToString(),
                GlobalVariables.localsave_scores[i].scores[1].ToString(),
                GlobalVariables.localsave_scores[i].scores[2].ToString(),
                GlobalVariables.localsave_scores[i].scores[3].ToString(),
                GlobalVariables.localsave_scores[i].scores[4].ToString()
            };
        }
        GlobalVariables.localsave.data_trackscores = newscores;
        newscores = null;
    }

    /// <summary>
    /// Builds 100 blank rows, taking the trackref from column 2 of data_tracktitles while rows
    /// exist and using an empty string beyond them. data_tracktitles must be non-null.
    /// </summary>
    static string[][] genBlankScores()
    {
        string[][] temp = new string[100][];
        for (int i = 0; i < 100; i++)
        {
            string trackref = "";
            if(i < GlobalVariables.data_tracktitles.Length)
            {
                trackref = GlobalVariables.data_tracktitles[i][2];
            }
            temp[i] = new string[] { trackref, "-", "0", "0","0","0","0" };
            logMessage(temp[i][0]);
        }
        return temp;
    }

    /// <summary>
    /// Fisher–Yates shuffle done in place. UnityEngine.Random.Range with int arguments excludes the
    /// maximum, so rand1 falls between i and Length minus 1, and every position can receive any
    /// remaining element. The same array instance is returned.
    /// </summary>
    static int[] ShuffleArray(int[] intarray)
    {
        int rand1;
        for (int i = 0; i < intarray.Length; i++)
        {
            int temp = intarray[i];
            rand1 = UnityEngine.Random.Range(i, intarray.Length);
            intarray[i] = intarray[rand1];
            intarray[rand1] = temp;
        }
        return intarray;
    }



  

}
