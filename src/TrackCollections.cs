/*
 * Scans base-game, DLC, tootmaker, custom-folder and Workshop song folders, reads each song's
 * metadata into SingleTrackData, and groups the songs into an ordered list of TrackCollection
 * objects that is published to GlobalVariables. buildTrackCollections does the full load: it puts
 * the default collection at index 0, adds the DLC collections after it, and then calls
 * rebuildCustomTrackCollections. That method can also run alone, because it cuts the list back to
 * the default and DLC entries before it reloads the tootmaker, custom, workshop, favorites and
 * "all" collections. Every folder passes through getAllTracks and getTrackMetadata, which reject
 * folders with missing files, bad JSON or a repeated trackref and record each failure in
 * track_loading_errors. The trackref lists, collection_counter and number_of_purchased_collections
 * carry state between these calls. Collections are found again by _unique_id, and _index is
 * renumbered to match list positions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using System.Linq;
using UnityEngine.Localization.Settings;
using Newtonsoft.Json;
using UnityEngine.Events;


/// <summary>
/// One group of tracks. The loader finds a collection again by _unique_id ("default", "tootmaker",
/// "favorites", "all", "steamworkshop", "customN" or a DLC's own id), and _index is kept equal to
/// the collection's position in the loader's list.
/// </summary>
[System.Serializable]
public class TrackCollection
{
    public string _unique_id = string.Empty;
    public string _name = string.Empty;
    public string _description = string.Empty;
    public string _folder = string.Empty;

    /// <summary>
    /// The favorites and "all" collections hold references to the same SingleTrackData instances as
    /// their source collections, so a flag set on a track shows in every collection that contains
    /// it.
    /// </summary>
    public List<SingleTrackData> all_tracks;
    public int _index;
    public Sprite _art;
    /// <summary>
    /// Both _runtime and _trackcount are only updated when setCollectionTracksLength runs on this
    /// collection.
    /// </summary>
    public int _runtime;
    public int _trackcount;
    public int _num_s_scores;
}

public class TrackCollections : MonoBehaviour
{
    [HideInInspector]
    public struct ExternalCollectionMetadata
    {
        public string name;
        public string description;
    }

    /// <summary>
    /// getTrackMetadata and getDirectories append one entry for each folder they reject.
    /// </summary>
    public struct TrackLoadErrors
    {
        public string track_path;
        public int error_code; //0 = song.tmb file cannot be deserialized (probably corrupted), 1= trackref duplication, 2 = couldn't find audio file / metadata file, 3 = no read permissions for folder
    }

    /// <summary>
    /// Read from a DLC folder's metadata.json. dlc_name and dlc_desc are indexed by the selected
    /// locale's SortOrder, and steam_id must parse as an int or the folder is skipped while Steam
    /// is running.
    /// </summary>
    public struct DLCMetadata
    {
        public string[] dlc_name;
        public string[] dlc_desc;
        public string steam_id;
        public string unique_id;
    }

    [SerializeField] Sprite[] collection_art_defaults = new Sprite[3]; //0 = default, 1 = tootmaker, 2 = normal

    /// <summary>
    /// binary means a per-language metadata_&lt;suffix&gt;.tmb read with BinaryFormatter (default
    /// and DLC tracks); json means a song.tmb read with Newtonsoft (tootmaker, custom and workshop
    /// tracks).
    /// </summary>
    public enum track_formats
    {
        binary,
        json
    };
    
    /// <summary>
    /// Index 0 holds the default collection and the next number_of_purchased_collections entries
    /// hold DLC collections; everything after them is added by rebuildCustomTrackCollections.
    /// </summary>
    List<TrackCollection> all_track_collections = new List<TrackCollection>();
    /// <summary>
    /// These lists record accepted trackrefs, kept separately for binary and JSON tracks.
    /// isDuplicateTrackref adds to them, so a trackref only counts as a duplicate within its own
    /// format.
    /// </summary>
    List<string> all_trackrefs_basegame = new List<string>();
    List<string> all_trackrefs_custom = new List<string>();
    /// <summary>
    /// rebuildCustomTrackCollections clears this list. Because buildTrackCollections calls that
    /// method after loading the default and DLC tracks, only errors from later loads survive a full
    /// build.
    /// </summary>
    public List<TrackLoadErrors> track_loading_errors = new List<TrackLoadErrors>();

    private StringLocalizer string_localizer;
    private int collection_counter = 0;
    /// <summary>
    /// Indexed by LocalizationSettings.SelectedLocale.SortOrder to choose which
    /// metadata_&lt;suffix&gt;.tmb file binary tracks load, so the order of this table must follow
    /// the locale sort order.
    /// </summary>
    public string[] locale_suffixes = { "en","ja","es","de","fr","it","zh-Hans","pt-BR","zh-Hant","ko" };
    string loading_locale_suffix = "en";

    private string default_localized_customcollection_name = string.Empty;
    /// <summary>
    /// Counts the DLC collections added by the last buildDLCCollections;
    /// rebuildCustomTrackCollections keeps this many entries after the default collection.
    /// </summary>
    int number_of_purchased_collections = 0;

    /// <summary>
    /// Needs a StringLocalizer on this object or on a parent. The object persists across scene
    /// loads and registers itself in GlobalVariables.track_collection_loader.
    /// </summary>
    void Awake() {
        string_localizer = GetComponentInParent<StringLocalizer>();
        DontDestroyOnLoad(this.gameObject);
        GlobalVariables.track_collection_loader = this;
        // The name is cached once, so the fallback in tryToLoadCollectionJson keeps the language
        // that was active at Awake.
        default_localized_customcollection_name = string_localizer.getLocalizedText("collections_name_custom");
    }

    /// <summary>
    /// Directory creation failures are only logged. A folder that still doesn't exist later gives
    /// no tracks, because getDirectories returns an empty array for it.
    /// </summary>
    public void buildTrackCollections(bool build_favorites = true) {
        //Build Tootmaker's customs folder if it doesn't exist already (tootmaker, customs, collections)

        if (!Directory.Exists(SaverLoader.getDefaultCustomsPath(SaverLoader.customs_paths.tootmaker))) {
            try {
                Directory.CreateDirectory(SaverLoader.getDefaultCustomsPath(SaverLoader.customs_paths.tootmaker));
            } catch {
                Debug.LogError("Could not create directory for customs (tootmaker): " + SaverLoader.getDefaultCustomsPath(SaverLoader.customs_paths.tootmaker));
            }
        }

        //Build customs folder (customs, collections)

        if (!Directory.Exists(SaverLoader.getDefaultCustomsPath(SaverLoader.customs_paths.collections))) {
            try {
                Directory.CreateDirectory(SaverLoader.getDefaultCustomsPath(SaverLoader.customs_paths.collections));
            } catch {
                Debug.LogError("Could not create directory for customs: " + SaverLoader.getDefaultCustomsPath(SaverLoader.customs_paths.collections));
            }
        }

        // Build collections
        all_track_collections.Clear();
        all_trackrefs_basegame.Clear();
        all_trackrefs_custom.Clear();

        // A SortOrder beyond the table falls back to "en". For example, SortOrder 3 makes binary
        // tracks load metadata_de.tmb.
        if (LocalizationSettings.SelectedLocale.SortOrder < locale_suffixes.Length) {
            loading_locale_suffix = locale_suffixes[LocalizationSettings.SelectedLocale.SortOrder];
        } else {
            loading_locale_suffix = locale_suffixes[0];
        }

        // A binary format with a non-null folder makes createCollection load every subfolder of
        // trackassets at once. The collection is added first so it sits at index 0, which
        // removeBlankCollections and the RemoveRange in rebuildCustomTrackCollections depend on.
        TrackCollection default_tracks = createCollection(string_localizer.getLocalizedText("collections_name_default"), string_localizer.getLocalizedText("collections_desc_default"), Application.streamingAssetsPath + "/trackassets/", track_formats.binary, collection_art_defaults[0], "default");
        all_track_collections.Add(default_tracks);

        buildDLCCollections();
        rebuildCustomTrackCollections(build_favorites);
    }

    public void buildDLCCollections() {
        string dlc_path = Application.streamingAssetsPath + "/trackassets_dlc/";

        if (GlobalVariables.build_target == "mac") {
            // On mac builds the DLC folder is looked up two directory levels above
            // Application.dataPath.
            dlc_path = SaverLoader.sanitizeFilepath(Directory.GetParent(Path.GetDirectoryName(Application.dataPath)).FullName) + "/trackassets_dlc/";
        }

        if (!Directory.Exists(dlc_path)) {
            return;
        }

        // The counter is reset only after the folder check, then counted up once for each DLC
        // collection added.
        number_of_purchased_collections = 0;
        string[] dirs = getDirectories(dlc_path);

        if (dirs.Length == 0) {
            return;
        }

        // The same index is used for every DLC's dlc_name and dlc_desc arrays.
        int language_index = LocalizationSettings.SelectedLocale.SortOrder;

        foreach (string dlc_dir in dirs) {
            DLCMetadata dlc_metadata = new DLCMetadata();

            //attempt to load + parse metadata file
            string dlc_json_path = dlc_dir + "/metadata.json";
            if (File.Exists(dlc_json_path)) {
                string dlc_json_contents = File.ReadAllText(dlc_json_path);

                // Any exception in this block, such as malformed JSON or a steam_id that isn't an
                // integer, skips the folder without a log entry.
                try {
                    dlc_metadata = JsonConvert.DeserializeObject<DLCMetadata>(dlc_json_contents);

                    // Ownership is only checked while Steam is running; without Steam, every DLC
                    // folder with readable metadata is loaded.
                    if (SteamManager.Initialized) {
                        uint parsed_steam_id = (uint)int.Parse(dlc_metadata.steam_id);
                        AppId_t dlc_appid = new AppId_t(parsed_steam_id);
                        bool user_owns_dlc = false;

                        // A steam_id of 1059990 is treated as not owned without asking Steam, so
                        // that folder is skipped whenever Steam is initialized.
                        if (int.Parse(dlc_metadata.steam_id) == 1059990) {
                            user_owns_dlc = false;
                        } else {
                            user_owns_dlc = SteamApps.BIsDlcInstalled(dlc_appid);
                        }

                        if (!user_owns_dlc) {
                            Debug.LogError("User does not appear to have ownership of DLC with id: " + parsed_steam_id);
                            continue;
                        }
                    }
                } catch {
                    continue;
                }

                // The DLC's tracks load as binary tracks from the subfolders of its own folder.
                // Any cover.png or cover.jpg replaces the default art later, through a coroutine.
                TrackCollection dlc_collection = createCollection(dlc_metadata.dlc_name[language_index], dlc_metadata.dlc_desc[language_index], dlc_dir, track_formats.binary, collection_art_defaults[2], dlc_metadata.unique_id);
                checkForThumbnail(dlc_dir, dlc_collection);
                // The flag is set on shared track objects, so it also shows in the "all" and
                // favorites collections.
                foreach (SingleTrackData track in dlc_collection.all_tracks) {
                    track.is_paid_dlc = true;
                }

                number_of_purchased_collections++;
                all_track_collections.Add(dlc_collection);
            }

        }
    }

    /// <summary>
    /// Discards every collection after the default and DLC ones and rebuilds them in a fixed order:
    /// tootmaker, custom folder, additional custom folder, workshop, favorites, then "all". This
    /// order sets the list positions, and it decides which folder wins a trackref clash, because
    /// the first trackref registered in all_trackrefs_custom is kept.
    /// </summary>
    public void rebuildCustomTrackCollections(bool build_favorites = true) {
        // Custom trackrefs are cleared before reloading; otherwise every track already seen would
        // be rejected with error code 1.
        all_trackrefs_custom.Clear();
        track_loading_errors.Clear();
        GlobalVariables.chosen_collection_index = 0;
        // Example: with the default collection and 2 DLC collections, indices 0 to 2 are kept and
        // the rest are removed, so tootmaker, favorites and "all" are rebuilt from scratch.
        all_track_collections.RemoveRange(1 + number_of_purchased_collections, all_track_collections.Count - (1 + number_of_purchased_collections));
        buildTootmakerCollection(false); //false so that we don't trigger index resets (next functions will handle that)

        collection_counter = 0; //this acts as a collection id, need this for custom collections

        // Both paths share collection_counter, so ids continue from one to the next: if the first
        // path yields custom0 and custom1, the second starts at custom2.
        checkForOtherCollections(GlobalVariables.localsettings.collections_path_custom);
        checkForOtherCollections(GlobalVariables.localsettings.collections_path_custom_additional);
        buildAdditionalCollections();
        buildFavoritesCollection(build_favorites);
        buildAllCollectionsCollection();
        // The builders above append or insert without renumbering every entry, so _index is fixed
        // up last.
        setAllCollectionIndexes();

        GlobalVariables.all_track_collections = all_track_collections;
    }

    /// <summary>
    /// Builds a single "steamworkshop" collection. With Steam, the song folders are the subscribed
    /// Workshop items that contain song.tmb; without Steam, they are the subfolders of the saved
    /// collections_workshop_path.
    /// </summary>
    public void buildAdditionalCollections() {
        if (!SteamManager.Initialized && isBlankString(GlobalVariables.localsettings.collections_workshop_path)) {
            return;
        }

        List<string> song_folders = new List<string>();
        string workshop_song_locations_fp = string.Empty;

        if (SteamManager.Initialized) {
            uint num_workshop_songs = SteamUGC.GetNumSubscribedItems(false);
            if (num_workshop_songs < 1) {
                return;
            }

            PublishedFileId_t[] subscribed_items = new PublishedFileId_t[(int)num_workshop_songs];
            SteamUGC.GetSubscribedItems(subscribed_items, num_workshop_songs, false);

            foreach (PublishedFileId_t item in subscribed_items) {
                ulong punSizeOnDisk;
                string pchFolder;
                uint punTimeStamp;

                SteamUGC.GetItemInstallInfo(item, out punSizeOnDisk, out pchFolder, 1024, out punTimeStamp);

                string sanitized_query = SaverLoader.sanitizeFilepath(pchFolder);
                sanitized_query = removeFinalBackSlash(sanitized_query); //removes final backslash, which is not present for workshop folders (absent also from filepath acquired from getDirectories)

                // Subscribed items without a song.tmb are ignored.
                if (File.Exists(sanitized_query + "/song.tmb")) {
                    // The first valid item's parent folder is taken as the Workshop folder and
                    // written to settings, and a resave is flagged only when the stored path is
                    // blank or different. The offline branch below reads that stored path.
                    if (workshop_song_locations_fp == string.Empty) {
                        workshop_song_locations_fp = Directory.GetParent(pchFolder).FullName;
                        GlobalVariables.workshop_folder = workshop_song_locations_fp;
                        string sanitized_fp = SaverLoader.sanitizeFilepath(workshop_song_locations_fp) + "/";

                        if (isBlankString(GlobalVariables.localsettings.collections_workshop_path)) {
                            GlobalVariables.localsettings.collections_workshop_path = sanitized_fp;
                            GlobalVariables.need_to_resave_settings = true;
                        } else if (GlobalVariables.localsettings.collections_workshop_path != sanitized_fp) {
                            GlobalVariables.localsettings.collections_workshop_path = sanitized_fp;
                            GlobalVariables.need_to_resave_settings = true;
                        }
                    }

                    song_folders.Add(sanitized_query);
                }
            }
        }

        else if (!SteamManager.Initialized) {
            // A saved path that doesn't exist gives an empty array, so the method returns early.
            string[] dirs = getDirectories(GlobalVariables.localsettings.collections_workshop_path);

            if (dirs.Length == 0) {
                return;
            }

            foreach (string dir in dirs) {
                string sanitized_query = SaverLoader.sanitizeFilepath(dir);
                sanitized_query = removeFinalBackSlash(sanitized_query);

                if (File.Exists(sanitized_query + "/song.tmb")) {
                    song_folders.Add(sanitized_query);
                }
            }
        }

        if (song_folders.Count == 0) {
            return;
        }

        // Tracks load from the explicit folder list. createCollection gets a null folder so it
        // scans nothing itself, and the counts are computed after the list is assigned.
        List<SingleTrackData> workshop_tracks = getAllTracks(string.Empty, track_formats.json, song_folders);
        TrackCollection workshop_collection = createCollection(string_localizer.getLocalizedText("collections_name_workshop"), string_localizer.getLocalizedText("collections_desc_workshop"), null, track_formats.json, collection_art_defaults[5], "steamworkshop");
        collection_counter++;

        if (SteamManager.Initialized) {
            workshop_collection._folder = getFolderName(workshop_song_locations_fp);
        } else { //reached if steam is not initialized
            workshop_collection._folder = getFolderName(GlobalVariables.localsettings.collections_workshop_path);
        }

        workshop_collection.all_tracks = workshop_tracks;
        setCollectionTracksLength(workshop_collection);
        all_track_collections.Add(workshop_collection);
    }

    /// <summary>
    /// Makes each _index equal to its list position; this must run after any insert or removal.
    /// </summary>
    public void setAllCollectionIndexes() {
        for (int i = 0; i < all_track_collections.Count; i++) {
            all_track_collections[i]._index = i;
        }
    }

    /// <summary>
    /// Copies the saved favourite trackrefs into localsave_favtracks, flags the matching tracks,
    /// then builds the favorites collection. Only source collections are visited, because "all" and
    /// favorites hold the same objects.
    /// </summary>
    public void initiallyLoadFavoritesCollection() {
        foreach (string trackref in GlobalVariables.localsave.favorited_trackrefs) {
            GlobalVariables.localsave_favtracks.Add(trackref);
        }

        foreach (TrackCollection collection in all_track_collections) {
            if (collection._unique_id != "all" && collection._unique_id != "favorites") {
                foreach (SingleTrackData thistrack in collection.all_tracks) {
                    if (GlobalVariables.localsave_favtracks.Contains(thistrack.trackref)) {
                        thistrack.is_favorite = true;
                    }
                }
            }
        }

        buildFavoritesCollection();
    }

    /// <summary>
    /// Replaces the favorites collection at its old index, or appends it if none exists, and fills
    /// it with every track flagged is_favorite. Passing false gives an empty favorites collection,
    /// which is what rebuildCustomTrackCollections does when build_favorites is false.
    /// </summary>
    public void buildFavoritesCollection(bool iterate_through_tracks = true) {
        // This call also removes the old favorites entry; the Insert below puts the new entry back
        // at the same index.
        int overwrite_index = doesCollectionAlreadyExist("favorites");

        TrackCollection favorites_collection = new TrackCollection();
        favorites_collection._name = string_localizer.getLocalizedText("collections_name_favorites");
        favorites_collection._description = string_localizer.getLocalizedText("collections_desc_favorites");
        favorites_collection._unique_id = "favorites";
        favorites_collection._art = collection_art_defaults[3];

        favorites_collection.all_tracks = new List<SingleTrackData>();

        if (iterate_through_tracks) {
            foreach (TrackCollection collection in all_track_collections) {
                if (collection._unique_id != "all" && collection._unique_id != "favorites") {
                    foreach (SingleTrackData track in collection.all_tracks) {
                        if (track.is_favorite) {
                            favorites_collection.all_tracks.Add(track);
                        }
                    }
                }
            }
        }
        
        setCollectionTracksLength(favorites_collection);
        if (overwrite_index == -1) {
            all_track_collections.Add(favorites_collection);
        } else {
            all_track_collections.Insert(overwrite_index, favorites_collection);
        }
        setAllCollectionIndexes();

    }

    /// <summary>
    /// Builds the "all" collection from every track of every non-aggregate collection, default
    /// included. It is built only when some collection other than default, favorites and "all" has
    /// at least one track.
    /// </summary>
    public void buildAllCollectionsCollection() {
        //first, check that user actually has other collections
        bool user_has_other_collections = false;
        foreach (TrackCollection collection in all_track_collections) {
            // One track in tootmaker, a DLC, or a custom or workshop collection is enough; the
            // default tracks alone never produce an "all" collection.
            if (collection._unique_id != "default" && collection._unique_id != "favorites" && collection._unique_id != "all" && collection.all_tracks.Count > 0) {
                user_has_other_collections = true;
                break;
            }
        }

        if (!user_has_other_collections) {
            return;
        }

        int overwrite_index = doesCollectionAlreadyExist("all");

        TrackCollection collection_allcollections = new TrackCollection();
        collection_allcollections._name = string_localizer.getLocalizedText("collections_name_all");
        collection_allcollections._description = string_localizer.getLocalizedText("collections_desc_all");
        collection_allcollections._unique_id = "all";
        collection_allcollections._art = collection_art_defaults[4];
        collection_allcollections.all_tracks = new List<SingleTrackData>();

        foreach (TrackCollection collection in all_track_collections) {
            if (collection._unique_id != "all" && collection._unique_id != "favorites") {
                foreach (SingleTrackData track in collection.all_tracks) {
                    collection_allcollections.all_tracks.Add(track);
                }
            }
        }

        setCollectionTracksLength(collection_allcollections);

        // This method doesn't renumber _index, so callers must run setAllCollectionIndexes
        // afterwards, as rebuildCustomTrackCollections does.
        if (overwrite_index == -1) {
            all_track_collections.Add(collection_allcollections);
        } else {
            all_track_collections.Insert(overwrite_index, collection_allcollections);
        }   
    }

    /// <summary>
    /// Reloads the tootmaker collection from collections_path_tootmaker as JSON tracks and puts it
    /// back at its old index, or appends it. Pass true when calling it on its own so that _index
    /// and GlobalVariables are updated.
    /// </summary>
    public void buildTootmakerCollection(bool reset_indexes = false) {
        int overwrite_index = doesCollectionAlreadyExist("tootmaker");

        TrackCollection tootmaker_collection = createCollection(string_localizer.getLocalizedText("collections_name_tootmaker"), string_localizer.getLocalizedText("collections_desc_tootmaker"), GlobalVariables.localsettings.collections_path_tootmaker, track_formats.json, collection_art_defaults[1], "tootmaker");
        if (overwrite_index == -1) { //this gets triggered if tootmaker song folder didn't exist, but was just created
            all_track_collections.Add(tootmaker_collection);
        } else {
            all_track_collections.Insert(overwrite_index, tootmaker_collection);
        }
        if (reset_indexes) {
            setAllCollectionIndexes();
            GlobalVariables.all_track_collections = all_track_collections;
        }
    }

    /// <summary>
    /// Turns one customs root into collections. Immediate subfolders that hold song.tmb, song.ogg
    /// or bg.png are songs, and together they form one collection for the root. Any other subfolder
    /// that has subfolders becomes its own collection, built from its direct children. Subfolders
    /// that pass neither test are ignored.
    /// </summary>
    private void checkForOtherCollections(string customs_folder = "") {
        if (isBlankString(customs_folder)) {
            return;
        }

        string[] query = getDirectories(customs_folder);

        List<string> subfolders = new List<string>();
        List<string> songfolders = new List<string>();

        foreach (string instance in query) {
            // A folder with song.ogg or bg.png but no song.tmb still counts as a song here, and
            // getTrackMetadata later rejects it with error code 2.
            if (File.Exists(instance + "/song.tmb") || File.Exists(instance + "/song.ogg") || File.Exists(instance + "/bg.png")) {
                songfolders.Add(instance);
            } else if (getDirectories(instance).Length != 0) {
                subfolders.Add(instance);
            }
        }

        if (songfolders.Count > 0) {
            List<SingleTrackData> tracks = getAllTracks(string.Empty, track_formats.json, songfolders);

            // A folder whose songs all fail to load produces no collection and uses no id.
            if (tracks.Count > 0) {
                ExternalCollectionMetadata subfolder_info = tryToLoadCollectionJson(customs_folder, string_localizer.getLocalizedText("collections_name_custom"));

                if (isBlankString(subfolder_info.description)) {
                    // Example: a root named "MySongs" that has no description gets "/MySongs/".
                    subfolder_info.description = "/" + getFolderName(customs_folder) + "/";
                }

                // The source folder is null because the tracks were already loaded above; they are
                // assigned below.
                TrackCollection custom_collection = createCollection(subfolder_info.name, subfolder_info.description, null, track_formats.json, collection_art_defaults[2], "custom" + collection_counter);
                collection_counter++;
                custom_collection._folder = getFolderName(customs_folder);
                checkForThumbnail(customs_folder, custom_collection);
                custom_collection.all_tracks = tracks;
                setCollectionTracksLength(custom_collection);
                all_track_collections.Add(custom_collection);
            }
        }

        foreach (string subfolder in subfolders) {
            List<SingleTrackData> tracks = getAllTracks(subfolder, track_formats.json);

            if (tracks.Count != 0) {
                ExternalCollectionMetadata subfolder_info = tryToLoadCollectionJson(subfolder, string_localizer.getLocalizedText("collections_name_custom"));

                if (isBlankString(subfolder_info.description)) {
                    subfolder_info.description = "/" + getFolderName(subfolder) + "/";
                }

                TrackCollection custom_collection = createCollection(subfolder_info.name, subfolder_info.description, null, track_formats.json, collection_art_defaults[2], "custom" + collection_counter);
                collection_counter++;
                custom_collection._folder = getFolderName(subfolder);
                checkForThumbnail(subfolder, custom_collection);
                custom_collection.all_tracks = tracks;
                setCollectionTracksLength(custom_collection);
                all_track_collections.Add(custom_collection);
            }
        }
    }

    /// <summary>
    /// Unreadable JSON is ignored silently, leaving both fields null. A null name becomes
    /// default_name, or the name cached at Awake when default_name is empty. The description can
    /// still be returned as null.
    /// </summary>
    private ExternalCollectionMetadata tryToLoadCollectionJson(string filepath, string default_name = "") {
        filepath = removeFinalBackSlash(filepath);
        string potential_json_location = filepath + "/collection_metadata.json";
        ExternalCollectionMetadata collection_metadata = new ExternalCollectionMetadata();

        if (File.Exists(potential_json_location)) {
            string json_data = File.ReadAllText(potential_json_location);

            try {
                collection_metadata = JsonConvert.DeserializeObject<ExternalCollectionMetadata>(json_data);
            } catch { }
        }

        if (collection_metadata.name == null) { //no 'name' present
            if (default_name == "") {
                collection_metadata.name = default_localized_customcollection_name;
            } else {
                collection_metadata.name = default_name;
            }
        }
           
        return collection_metadata;
    }

    /// <summary>
    /// True for null or empty; a string of only whitespace counts as not blank.
    /// </summary>
    private bool isBlankString(string str) {
        if (str == null || str == "" || str == string.Empty) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Not a pure lookup: it removes the first collection with this id and returns that
    /// collection's former index, or -1. Every caller must insert the replacement at that index, or
    /// append it on -1, or the collection disappears.
    /// </summary>
    private int doesCollectionAlreadyExist(string collection_id) {
        int found_index = -1;

        for (int i = 0; i < all_track_collections.Count; i++) {
            if (all_track_collections[i]._unique_id == collection_id) {
                found_index = i;
                all_track_collections.RemoveAt(i);
                break;
            }
        }

        return found_index;
    }

    /// <summary>
    /// Removes the track, matched by trackref, from every collection except default, including
    /// favorites and "all". It then deletes the track's folder from disk recursively.
    /// </summary>
    public void deleteTrack(SingleTrackData track) {
        bool run_removeblanks = false;

        foreach (TrackCollection row in all_track_collections) {
            if (row._unique_id == "default") {
                continue;
            }

            for (int i = 0; i < row.all_tracks.Count; i++) {
                if (row.all_tracks[i].trackref == track.trackref) {
                    row.all_tracks.RemoveAt(i);

                    // A collection left empty keeps its old counts until removeBlankCollections
                    // drops it.
                    if (row.all_tracks.Count <= 0) {
                        run_removeblanks = true;
                    } else {
                        setCollectionTracksLength(row);
                    }
                }
            }
        }

        //delete directory
        try {
            // If the deletion throws, the method returns before pruning empty collections,
            // although the tracks have already been taken out of the lists.
            Directory.Delete(track.track_folder, true);
        } catch {
            return;
        }

        if (run_removeblanks) {
            removeBlankCollections();
        }
    }

    private void removeBlankCollections() {
        // The loop starts at 1 so index 0 is never removed; the default, "all" and favorites
        // collections stay even when empty.
        for (int i = 1; i < all_track_collections.Count; i++) {
            TrackCollection row = all_track_collections[i];

            if (row._unique_id != "default" && row._unique_id != "all" && row._unique_id != "favorites") {
                if (row.all_tracks.Count <= 0) {
                    all_track_collections.RemoveAt(i);
                    setAllCollectionIndexes();
                    // Steps back because RemoveAt shifts the next collection into slot i.
                    i--;
                }
            }
        }
    }

    private void checkForThumbnail(string filepath, TrackCollection collection) {
        filepath = removeFinalBackSlash(filepath);
        // cover.png is preferred over cover.jpg; with neither, the collection keeps the art it
        // already has.
        string[] potential_filepaths = { filepath + "/cover.png", filepath + "/cover.jpg"};

        string final_fp = string.Empty;

        foreach (string candidate in potential_filepaths) {
            if (File.Exists(candidate)) {
                final_fp = candidate;
                break;
            }
        }

        if (final_fp == string.Empty) {
            return;
        }

        // The art is swapped in only when the coroutine finishes, so the collection shows its
        // previous art until then. The coroutine runs on this MonoBehaviour and stops if the
        // object is disabled or destroyed.
        StartCoroutine(tryLoadThumbnail(final_fp, collection));   
    }

    private IEnumerator tryLoadThumbnail(string filepath, TrackCollection collection) {
        // UriBuilder turns the local path into a file URI that UnityWebRequest can read.
        Uri uri = new UriBuilder(Uri.UriSchemeFile, string.Empty) { Path = filepath }.Uri;

        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(uri, true)) {
            yield return www.SendWebRequest();

            // On any request error the art is left unchanged, with no log entry.
            if (www.error == null) {
                Texture2D newTexture = DownloadHandlerTexture.GetContent(www);
                // The sprite covers the whole texture, with its pivot at the bottom-left corner
                // and 72 pixels per unit.
                Sprite newSprite = Sprite.Create(newTexture, new Rect(0, 0, newTexture.width, newTexture.height), new Vector2(0f, 0f), 72);
                collection._art = newSprite;
            }
        }
    }

    //builds a collection for lazyloading tracks (used for default, tootmaker, customsfolder and other filepaths)
    private TrackCollection createCollection(string name, string description, string source_folder, track_formats format, Sprite collection_art = null, string uniqueid = null) {
        // With a non-null source_folder, tracks load at once from its immediate subfolders and the
        // counts and _folder are set. With a null folder the track list is empty, and the caller
        // must set all_tracks, the counts and _folder. A null art leaves _art unset.
        TrackCollection new_collection = new TrackCollection();
        new_collection._name = name;
        if (uniqueid != null) {
            new_collection._unique_id = uniqueid;
        } else {
            new_collection._unique_id = string.Empty;
        }
        new_collection._description = description;
        if (source_folder != null) {
            new_collection.all_tracks = getAllTracks(source_folder, format);
            setCollectionTracksLength(new_collection);
            new_collection._folder = getFolderName(source_folder);
        } else if (source_folder == null) {
            new_collection.all_tracks = new List<SingleTrackData>();
        }
        
        if (collection_art != null) {
            new_collection._art = collection_art;
        }
        return new_collection;
    }

    /// <summary>
    /// Example: tracks of length 120 and 95 give _trackcount 2 and _runtime 215.
    /// </summary>
    private void setCollectionTracksLength(TrackCollection collection) {
        int total_length = 0;
        foreach (SingleTrackData track in collection.all_tracks) {
            total_length += track.length;
        }

        collection._trackcount = collection.all_tracks.Count;
        collection._runtime = total_length;
    }

    private List<SingleTrackData> getAllTracks (string parent_directory, track_formats trackformat = track_formats.json, List<string> directory_list = null) {
        // Loads a track for each folder in directory_list, or otherwise for each immediate
        // subfolder of parent_directory. Rejected folders come back as null and are dropped below.
        List<SingleTrackData> collected_tracks = new List<SingleTrackData>();

        if (directory_list != null) {
            for (int i = 0; i < directory_list.Count; i ++) {
                // trackindex is the folder's position before nulls are removed, so indices can
                // have gaps: if the second of three folders fails, the indices are 0 and 2.
                collected_tracks.Add(getTrackMetadata(directory_list[i], trackformat, i));
            }
        } else {
            string[] query = getDirectories(parent_directory); 
            for (int i = 0; i < query.Length; i++) {
                collected_tracks.Add(getTrackMetadata(query[i], trackformat, i));
            }
        }

        //remove null tracks
        collected_tracks.RemoveAll(item => item == null);

        //sort alphabetically (only for custom, workshop and tootmaker tracks, standard default tracks are pre-sorted in unity)
        if (trackformat == track_formats.json) {
            // A null trackname_short sorts before any other name.
            collected_tracks.Sort(delegate (SingleTrackData t1, SingleTrackData t2) { return string.Compare(t1.trackname_short, t2.trackname_short); });
            // JSON tracks get sort_order renumbered 0..n-1 in culture-sensitive name order,
            // replacing the folder index set in getTrackMetadata. Binary tracks keep the
            // sort_order stored in their metadata file.
            for (int i = 0; i < collected_tracks.Count; i++) {
                collected_tracks[i].sort_order = i;
            }
        }

        return collected_tracks;
    }

    /// <summary>
    /// Returns five random graph values. base_val is the difficulty clamped to 0–10, times 10,
    /// rounded. Each point adds an offset from -25 to 4 (Random.Range's int upper bound is
    /// exclusive) and is clamped to 10–104. Example: difficulty 7 gives base 70 and points between
    /// 45 and 74; difficulty 0 gives all points 10. The results differ on each call.
    /// </summary>
    public int[] makeSongGraph(float difficulty, string trackref = "") {
        int spread = 25;
        int lower_spread = 5;
        int lowest_possible = 10;
        int highest_possible = 104;
        int base_val = Mathf.RoundToInt(Mathf.Clamp(difficulty, 0.0f, 10.0f) * 10.0f);

        int[] final_array = new int[5];
        // Two trackrefs get flat graphs: "warmup" at the minimum of 10 and "einefinal" at the
        // maximum of 104.
        if (trackref == "warmup") {
            final_array = new int[5] { lowest_possible, lowest_possible, lowest_possible, lowest_possible, lowest_possible }; //warmup
        } else if (trackref == "einefinal") {
            final_array = new int[5] { highest_possible, highest_possible, highest_possible, highest_possible, highest_possible }; //the final song, eine radiante
        } else {
            final_array = new int[5] { Mathf.Clamp((base_val + UnityEngine.Random.Range(-spread, lower_spread)), lowest_possible, highest_possible),
                                                   Mathf.Clamp((base_val + UnityEngine.Random.Range(-spread, lower_spread)), lowest_possible, highest_possible),
                                                   Mathf.Clamp((base_val + UnityEngine.Random.Range(-spread, lower_spread)), lowest_possible, highest_possible),
                                                   Mathf.Clamp((base_val + UnityEngine.Random.Range(-spread, lower_spread)), lowest_possible, highest_possible),
                                                   Mathf.Clamp((base_val + UnityEngine.Random.Range(-spread, lower_spread)), lowest_possible, highest_possible) };
        }
        
        return final_array;
    }

    /// <summary>
    /// Returns the sanitized path with a trailing "/"; a path that already ends in "/" gets no
    /// second one.
    /// </summary>
    public string makeSureFolderIsFormattedCorrectly(string filepath) {
        filepath = SaverLoader.sanitizeFilepath(filepath);
        if (filepath.EndsWith("/")) {
            return filepath;
        } else {
            return filepath + "/";
        }
    }

    /// <summary>
    /// Gives the last folder name whether or not the path has a trailing separator; "C:/a/songs/"
    /// and "C:/a/songs" both give "songs".
    /// </summary>
    private string getFolderName(string filepath) {
        string folder_name = string.Empty;
        if (filepath.EndsWith("\\") || filepath.EndsWith("/")) {
            folder_name = Path.GetFileName(Path.GetDirectoryName(filepath));
        } else {
            folder_name = Path.GetFileName(filepath);
        }
        return folder_name;
    }

    /// <summary>
    /// Strips only one trailing "\" or "/", so "a//" becomes "a/".
    /// </summary>
    private string removeFinalBackSlash(string filepath) {
        if (filepath.EndsWith("\\") || filepath.EndsWith("/")) {
            return filepath.Substring(0, filepath.Length - 1); ;
        } else {
            return filepath;
        }
    }

    //will return null if the track has errors
    private SingleTrackData getTrackMetadata(string dir, track_formats track_format, int track_index = 0) {
        // Builds one SingleTrackData from a track folder. Each rejection appends a TrackLoadErrors
        // with code 2 for a missing file, 0 for bad JSON or 1 for a duplicate trackref.
        SingleTrackData metadata = new SingleTrackData();

        if (track_format == track_formats.binary) {
            BinaryFormatter bf = new BinaryFormatter();
            string metadata_path = dir + "/metadata_" + loading_locale_suffix + ".tmb"; //Base game songs have their metadata stored in specific language files

            if (!File.Exists(metadata_path)) {
                TrackLoadErrors error_track = new TrackLoadErrors();
                error_track.track_path = dir;
                error_track.error_code = 2;
                track_loading_errors.Add(error_track);
                return null; //skip track
            }

            FileStream track_details = File.Open(metadata_path, FileMode.Open);
            SavedLevelMetadata loadedTrackdata = (SavedLevelMetadata)bf.Deserialize(track_details);
            track_details.Close();
            track_details = null;
            bf = null;

            //customs and base games align, but Tootmaker saves versions can be different (some early ones, which is what this is to fix)
            if (loadedTrackdata.difficulty == 0) {
                // A difficulty of 0 is mapped to 5, and the graph below uses the remapped value.
                loadedTrackdata.difficulty = 5;
            }

            metadata.trackname_long = loadedTrackdata.trackname_long;
            metadata.trackname_short = loadedTrackdata.trackname_short;
            metadata.year = loadedTrackdata.year;
            metadata.artist = loadedTrackdata.artist;
            metadata.desc = loadedTrackdata.description;
            metadata.genre = loadedTrackdata.genre;
            metadata.difficulty = loadedTrackdata.difficulty;
            metadata.tempo = loadedTrackdata.tempo;
            metadata.length = loadedTrackdata.length;
            metadata.sort_order = loadedTrackdata.sort_order;
            metadata.trackindex = track_index; //set default or folder reading order sort
            // The trackref is the folder name with any extension stripped, so a folder "abc.def"
            // gives "abc".
            metadata.trackref = Path.GetFileNameWithoutExtension(dir);
            metadata.graphpoints = makeSongGraph(loadedTrackdata.difficulty, metadata.trackref);
            metadata.json_format = false;
            metadata.track_folder = dir;
            metadata.user_scores = null;

            //check for trackref duplication, return null if found
            if (isDuplicateTrackref(metadata.trackref, track_formats.binary)) {
                TrackLoadErrors error_track = new TrackLoadErrors();
                error_track.track_path = dir;
                error_track.error_code = 1;
                track_loading_errors.Add(error_track);
                return null;
            }

        } else if (track_format == track_formats.json) {
            string metadata_path = dir + "/song.tmb";
            
            if (!File.Exists(metadata_path)) {
                TrackLoadErrors error_track = new TrackLoadErrors();
                error_track.track_path = dir;
                error_track.error_code = 2;
                track_loading_errors.Add(error_track);
                return null; //skip track
            }

            //check for an audiofile (ogg, mp3) or a contentbundle to determine if track is valid and playable
            string[] audio_extensions = { "song.ogg", "song.mp3", "song.wav", "song.aiff", "contentbundle" };
            bool user_has_audio = false;
            foreach (string extension in audio_extensions) {
                // Any one of these files is enough; the loop doesn't stop at the first match.
                if (File.Exists(dir + "/" + extension)) {
                    user_has_audio = true;
                }
            }
            if (user_has_audio == false) {
                TrackLoadErrors error_track = new TrackLoadErrors();
                error_track.track_path = dir;
                error_track.error_code = 2;
                track_loading_errors.Add(error_track);
                return null;
            }

            string json_raw_data = File.ReadAllText(metadata_path);
            SongDataCustom track_deserialized = new SongDataCustom();

            try {
                track_deserialized = JsonConvert.DeserializeObject<SongDataCustom>(json_raw_data);
            } catch {
                TrackLoadErrors error_track = new TrackLoadErrors();
                error_track.track_path = dir;
                error_track.error_code = 0;
                track_loading_errors.Add(error_track);
                return null; //skips over tracks that don't have proper song.tmb files, like streamassets tutorial
            }

            metadata.trackname_long = track_deserialized.name;
            metadata.trackname_short = track_deserialized.shortName;
            metadata.year = track_deserialized.year;
            metadata.artist = track_deserialized.author;
            metadata.desc = track_deserialized.description;
            metadata.genre = track_deserialized.genre;
            // Difficulty and tempo are rounded for display, while the graph below uses the
            // unrounded difficulty.
            metadata.difficulty = Mathf.RoundToInt(track_deserialized.difficulty);
            metadata.tempo = Mathf.RoundToInt(track_deserialized.tempo);
            // Computed as 60 / tempo times endpoint, then rounded; for example, tempo 120 and
            // endpoint 240 give 120.
            metadata.length = Mathf.RoundToInt((60f / track_deserialized.tempo) * track_deserialized.endpoint);
            metadata.sort_order = track_index; //default only for now, change later
            metadata.trackindex = track_index; //set default or folder reading order sort
            metadata.trackref = track_deserialized.trackRef;
            metadata.graphpoints = makeSongGraph(track_deserialized.difficulty, track_deserialized.trackRef);
            metadata.json_format = true;
            metadata.track_folder = dir;
            metadata.user_scores = null;

            //check for trackref duplication, return null if found
            if (isDuplicateTrackref(metadata.trackref, track_formats.json)) {
                TrackLoadErrors error_track = new TrackLoadErrors();
                error_track.track_path = dir;
                error_track.error_code = 1;
                track_loading_errors.Add(error_track);
                return null;
            }
        }

        return metadata;
    }

    /// <summary>
    /// Checks the loaded collections, skipping tootmaker, favorites and "all". It returns true only
    /// when a track has the same trackref and a different trackname_long, so a match with the same
    /// long name is not reported. With the default empty name, any track with that trackref counts
    /// unless its long name is "".
    /// </summary>
    public bool checkForDuplicateTrackref(string trackref_to_check, string fullname_to_check = "") {

        foreach (TrackCollection collection in all_track_collections) {
            if (collection._unique_id == "tootmaker" || collection._unique_id == "favorites" || collection._unique_id == "all") {
                continue;
            }

            foreach (SingleTrackData track in collection.all_tracks) {
                if (trackref_to_check == track.trackref && fullname_to_check != track.trackname_long) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Test and register in one step: it returns true if the trackref was already seen for this
    /// format; otherwise it records the trackref and returns false. A second call with the same
    /// trackref therefore returns true.
    /// </summary>
    public bool isDuplicateTrackref(string trackref, track_formats track_format) {
        if (track_format == track_formats.binary) {
            if (all_trackrefs_basegame.Contains(trackref)) {
                return true;
            }
            all_trackrefs_basegame.Add(trackref);
            return false;
        } else if (track_format == track_formats.json) {
            if (all_trackrefs_custom.Contains(trackref)) {
                return true;
            }
            all_trackrefs_custom.Add(trackref);
            return false;
        }
        return false;
    }

    /// <summary>
    /// Lists immediate subfolders. A missing folder returns an empty array without an error entry,
    /// while an exception such as denied read access is logged and recorded with code 3. A positive
    /// song_maximum keeps only the first that many entries (3 of 10, for example); the default -1
    /// keeps all of them.
    /// </summary>
    private string[] getDirectories(string folder_path, int song_maximum = -1) {
        if (!Directory.Exists(folder_path)) {
            return new string[0];
        }

        string[] querylist;

        try {
            querylist = Directory.GetDirectories(folder_path, "*", SearchOption.TopDirectoryOnly);
        } catch {
            Debug.LogError("Error: User doesn't have read permissions for folder: " + folder_path);
            TrackLoadErrors error_track = new TrackLoadErrors();
            error_track.track_path = folder_path;
            error_track.error_code = 3;
            track_loading_errors.Add(error_track);
            return new string[0];
        }

        if (song_maximum > 0) {
            int cleanQueryLength = Mathf.Clamp(querylist.Length, 0, song_maximum);
            string[] cleanquerylist = new string[cleanQueryLength];
            for (int i = 0; i < cleanQueryLength; i++) {
                cleanquerylist[i] = querylist[i];
            }

            return cleanquerylist;
        } else {
            return querylist;
        }
    }
}
