/*
 * Writes per-locale track metadata files and reads them back. Start sets the output folder. Then,
 * for each listed track ref, it switches the selected locale through the first ten available
 * locales, builds a SavedLevelMetadata from the localizer's strings for that track, and hands it
 * to a coroutine. The coroutine serializes it with BinaryFormatter under StreamingAssets as
 * save_destination/trackref/metadata_<suffix>.tmb. The loading methods walk song_folder_path, read
 * the file matching the current locale into GlobalVariables.data_tracktitles, and
 * loadGiantDataFile reads one combined song data file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.Localization.Settings;

public class TESTcreatelocalizedtrackfiles : MonoBehaviour
{
    /// <summary>
    /// Track refs processed by the next makeFilesForLocale calls; makeFilesForOneTrack and
    /// makeAllFiles clear and refill it before each batch.
    /// </summary>
    List<string> trackrefs = new List<string>();
    string[][] all_track_data;
    /// <summary>
    /// Relative to StreamingAssets, with slashes at both ends; its length is what gets cut after
    /// the StreamingAssets prefix to leave a bare directory name.
    /// </summary>
    string song_folder_path = "/test_data/";
    /// <summary>
    /// Output folder under StreamingAssets; Start replaces this default before any file is written.
    /// </summary>
    string save_destination = "/trackassets_dlc/pizzatower/";
    private string[] tracks_to_make_metadata_files_for = new string[0];
    /// <summary>
    /// Indexed by locale position: loadAllTrackMetadata uses the selected locale's SortOrder and
    /// saveFile uses the same index passed to Locales[], so this order must match the project's
    /// available locales or files get the wrong suffix.
    /// </summary>
    private string[] locale_suffixes = new string[] { "en", "ja", "es", "de", "fr", "it", "zh-Hans", "pt-BR", "zh-Hant", "ko" };
    /// <summary>
    /// Suffix of the files loadLevelMetadata opens; set once at the start of each
    /// loadAllTrackMetadata call.
    /// </summary>
    private string loading_locale_suffix = "";
    public StringLocalizer localizer;

    LTDescr tween;

    private void Awake()
    {
        // set locale to default by code as language menu is getting left in weird state (?)
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[0];
    }

    // Start is called before the first frame update
    void Start()
    {
        save_destination = "/trackassets_dlc/undertale_deltarune/";

        // FOR UNDERTALE / DELTARUNE
        tracks_to_make_metadata_files_for = new string[] { "utdrtvworld", //now
            "utdritstvtime", //night of knives
            "utdrblackknife",
            "utdrsword",
            "utdrdsancnnight", //now2
            "utdrthirdsanc",
            "utdrguardian" }; //shadow against king

        // The track's position is passed as a delay seed; each call finishes its locale loop
        // synchronously before the next call clears trackrefs, so tracks never mix within one
        // batch.
        for (int i = 0; i < tracks_to_make_metadata_files_for.Length; i++)
        {
            makeFilesForOneTrack(tracks_to_make_metadata_files_for[i], i);
        }
    }

    void stopTween()
    {
        LeanTween.cancel(tween.id);
    }

    void loadAllTrackMetadata()
    {
        GlobalVariables.data_tracktitles = null;
        loading_locale_suffix = locale_suffixes[LocalizationSettings.SelectedLocale.SortOrder];
        int remove_amt = song_folder_path.Length;

        // AllDirectories also returns nested folders, which then load under names such as
        // parent/child.
        string[] directories = System.IO.Directory.GetDirectories(Application.streamingAssetsPath + song_folder_path, "*", System.IO.SearchOption.AllDirectories);
        // One slot per directory, filled by index in loadLevelMetadata; a directory whose file is
        // missing leaves its slot null.
        GlobalVariables.data_tracktitles = new string[directories.Length][];

        for (int i = 0; i < directories.Length; i++)
        {
            string new_dir = directories[i];

            if (new_dir.StartsWith(Application.streamingAssetsPath))
            {
                // Example: with StreamingAssets at /SA, /SA/test_data/foo loses 3 + 11 characters
                // and becomes foo.
                string cut_ref_name = new_dir.Substring(Application.streamingAssetsPath.Length + remove_amt);
                directories[i] = cut_ref_name;
                new_dir = cut_ref_name;
            }

            Debug.Log(new_dir);
            loadLevelMetadata(new_dir, i);
        }

        Debug.Log("DONE!");

        // Prints the 13 fields of the first loaded row as a check.
        for (int i = 0; i < 13; i++)
        {
            Debug.Log(GlobalVariables.data_tracktitles[0][i]);
        }
    }

    void loadLevelMetadata(string directory_name, int array_index)
    {
        string full_load_path = Application.streamingAssetsPath + song_folder_path + directory_name + "/metadata_" + loading_locale_suffix + ".tmb";
        Debug.Log(full_load_path);

        if (File.Exists(full_load_path))
        {
            // Load the file
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(full_load_path, FileMode.Open);
            SavedLevelMetadata data = (SavedLevelMetadata)bf.Deserialize(file);
            file.Close();
            file = null;

            // Readers of data_tracktitles index by position: the long name sits at both 0 and 3,
            // the directory name at 2, and every number is stored as a string.
            string[] track_titles = new string[] { data.trackname_long, //long display name
                                                   data.trackname_short, //short display name
                                                   directory_name,
                                                   data.trackname_long, //long display name
                                                   data.year,    //year
                                                   data.artist,  //artist name
                                                   data.genre,   //genre
                                                   data.description, //description
                                                   data.difficulty.ToString(), //difficulty
                                                   data.length.ToString(), //song duration (s)
                                                   data.tempo.ToString(), //bpm
                                                   int.MaxValue.ToString(),

                                                   data.sort_order.ToString() //sort index
            };

            GlobalVariables.data_tracktitles[array_index] = track_titles;
            data = null;
        }
        else
        {
            Debug.LogError("File not found!: " + full_load_path);
        }
    }

    void makeFilesForOneTrack(string trackref, float delay)
    {
        trackrefs.Clear();
        trackrefs.Add(trackref);
        // The stagger value for locale i is delay * 1.5 + i * 0.08; for track 2, locale 3 that is
        // 3.24.
        float interv = delay * 1.5f;

        for (int i = 0; i < 10; i++)
        {
            makeFilesForLocale(i, interv + i*0.08f);
        }
    }

    void makeAllFiles()
    {
        trackrefs.Clear();
        int remove_amt = song_folder_path.Length;

        string[] directories = System.IO.Directory.GetDirectories(Application.streamingAssetsPath + song_folder_path, "*", System.IO.SearchOption.AllDirectories);
        GlobalVariables.data_tracktitles = new string[directories.Length][];

        for (int i = 0; i < directories.Length; i++)
        {
            string new_dir = directories[i];

            if (new_dir.StartsWith(Application.streamingAssetsPath))
            {
                string cut_ref_name = new_dir.Substring(Application.streamingAssetsPath.Length + remove_amt);
                directories[i] = cut_ref_name;
                new_dir = cut_ref_name;
            }

            trackrefs.Add(new_dir);
        }


        // Locale k gets t_delay * k, so the values run 13 seconds apart and locale 9 is given 117.
        float t_delay = 13f;
        makeFilesForLocale(0, 0f);
        makeFilesForLocale(1, t_delay*1f);
        makeFilesForLocale(2, t_delay * 2f);
        makeFilesForLocale(3, t_delay*3f);
        makeFilesForLocale(4, t_delay*4f);
        makeFilesForLocale(5, t_delay*5f);
        makeFilesForLocale(6, t_delay*6f);
        makeFilesForLocale(7, t_delay * 7f);
        makeFilesForLocale(8, t_delay * 8f);
        makeFilesForLocale(9, t_delay * 9f);
    }

    void makeFilesForLocale(int whichlocale, float additional_delay)
    {
        // Switching the locale here is what makes the getLocalizedText calls below return that
        // language; the last locale processed stays selected afterwards.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[whichlocale];

        foreach (string trackref in trackrefs)
        {
            SavedLevelMetadata track_metadata = new SavedLevelMetadata();
            track_metadata.trackname_long = localizer.getLocalizedText(trackref + "_fullname");
            track_metadata.trackname_short = localizer.getLocalizedText(trackref + "_shortname");
            track_metadata.year = localizer.getLocalizedText(trackref + "_year");
            track_metadata.artist = localizer.getLocalizedText(trackref + "_artist");
            track_metadata.genre = localizer.getLocalizedText(trackref + "_genre");
            track_metadata.description = localizer.getLocalizedText(trackref + "_desc");
            // The numeric keys go through int.Parse, which throws FormatException if a table holds
            // non-digit text, ending this locale's loop for the remaining tracks.
            track_metadata.difficulty = int.Parse(localizer.getLocalizedText(trackref + "_difficulty"));
            track_metadata.length = int.Parse(localizer.getLocalizedText(trackref + "_length"));
            track_metadata.tempo = int.Parse(localizer.getLocalizedText(trackref + "_tempo"));
            track_metadata.sort_order = int.Parse(localizer.getLocalizedText(trackref + "_sortorder"));
            track_metadata.sort_group = "base";

            Debug.Log("Saving: " + track_metadata.trackname_long + " / " + whichlocale + " ("+LocalizationSettings.AvailableLocales.Locales[whichlocale].Identifier+")");

            // The coroutine holds its own reference to track_metadata, so clearing the local below
            // doesn't affect the save. The text is already resolved, so later locale switches
            // don't change what is written.
            StartCoroutine(saveFile(track_metadata, trackref, whichlocale, 0.01f));
            track_metadata = null;
        }
    }

    void makeFilesForLocaleWithoutLocalization(int whichlocale, float additional_delay)
    {
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[whichlocale];
        // Saves are spaced 0.10 seconds apart, starting at 0.10 plus additional_delay; with 0 that
        // is 0.10, 0.20 and 0.30 for three tracks.
        float add_delay_autoincrement = 0.10f + additional_delay;

        foreach (string trackref in trackrefs)
        {
            SavedLevelMetadata track_metadata = new SavedLevelMetadata();
            // Fixed placeholder values; the track ref serves as both names.
            track_metadata.trackname_long = trackref;
            track_metadata.trackname_short = trackref;
            track_metadata.year = "2017";
            track_metadata.artist = "test";
            track_metadata.genre = "testing";
            track_metadata.description = "testing";
            track_metadata.difficulty = 6;
            track_metadata.length = 120;
            track_metadata.tempo = 120;
            track_metadata.sort_order = 0;
            track_metadata.sort_group = "base";

            Debug.Log("Saving: " + whichlocale + " (" + LocalizationSettings.AvailableLocales.Locales[whichlocale].Identifier + "): " + track_metadata.trackname_long);

            StartCoroutine(saveFile(track_metadata, trackref, whichlocale, add_delay_autoincrement));
            track_metadata = null;

            add_delay_autoincrement += 0.10f;
        }
    }

    IEnumerator saveFile(SavedLevelMetadata track_metadata, string trackref, int locale_index, float delay)
    {
        yield return new WaitForSeconds(delay);

        string path = Application.streamingAssetsPath;

        // Create and save to file
        BinaryFormatter bf = new BinaryFormatter();
        // CreateDirectory does nothing if the folder exists, and File.Create replaces any earlier
        // file, so rerunning overwrites. For example, utdrsword with locale 1 goes to
        // trackassets_dlc/undertale_deltarune/utdrsword/metadata_ja.tmb.
        Directory.CreateDirectory(path + save_destination + trackref);
        FileStream file = File.Create(path + save_destination + trackref + "/metadata_" + locale_suffixes[locale_index] + ".tmb");
        bf.Serialize(file, track_metadata);
        file.Close();
        Debug.Log("Level Saved at: " + path + save_destination + trackref + "/metadata_" + locale_suffixes[locale_index] + ".tmb");
    }

    void loadGiantDataFile()
    {
        // If the file is missing, nothing happens and all_track_data keeps its previous value.
        string full_load_path = Application.streamingAssetsPath + "/leveldata/songdata.tchamp";

        if (File.Exists(full_load_path))
        {
            Debug.Log("Found global song data file");

            // Load the file
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(full_load_path, FileMode.Open);
            SongData data = (SongData)bf.Deserialize(file);
            file.Close();

            all_track_data = data.data_tracktitles;

            data = null;
            file = null;
        }
    }
}
