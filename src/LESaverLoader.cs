/*
 * Loads and saves level-editor charts. Loading first parses the file as JSON into a SongDataCustom
 * and copies its contents into a SavedLevel. If that fails and developer features are on, it falls
 * back to a binary read limited by SavedLevelBinder. The results are left in loaded_level_data,
 * loaded_customtrack and file_loaded for the caller to read. Saving writes either the binary
 * SavedLevel or the JSON SongDataCustom form. The JSON save takes its color events from
 * loaded_level_data, so a level must already be loaded before it is called.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;

public class LESaverLoader : MonoBehaviour
{
    /// <summary>
    /// Filled in Start from the same GameObject; loadLevel reads its developer flag on the binary
    /// fallback, so that path needs Start to have run.
    /// </summary>
    private LevelEditorController editor_script;

    /// <summary>
    /// Holds the last successful load and is set to null whenever a load fails.
    /// </summary>
    public SavedLevel loaded_level_data;
    /// <summary>
    /// Only the JSON path sets this, so a binary load leaves the previous value in place.
    /// </summary>
    public SongDataCustom loaded_customtrack;
    public bool file_loaded;

    public enum save_formats
    {
        json,
        binary
    }

    public save_formats current_save_format;

    // A level file may come from anywhere, so only the types a saved level holds may be read from it.
    private class SavedLevelBinder : SerializationBinder
    {
        /// <summary>
        /// The generic list types are listed because the serialized SavedLevel graph contains them;
        /// any other type in the stream is refused.
        /// </summary>
        private static readonly System.Type[] level_types = { typeof(SavedLevel), typeof(ColorEventData), typeof(List<float[]>), typeof(List<string>), typeof(List<ColorEventData>) };

        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // A name that cannot be resolved returns null, which IndexOf does not find, so it is
            // rejected by the same throw.
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (System.Array.IndexOf(level_types, type) < 0)
            {
                throw new SerializationException(typeName);
            }
            return type;
        }
    }

    void Start()
    {
        editor_script = GetComponent<LevelEditorController>();
    }


    public bool doesFileExist(string filepath)
    {
        return File.Exists(filepath);
    }

    //JSON TIME!!
    public void loadLevel(string filename)
    {
        string filepath = filename;
        if (File.Exists(filepath))
        {
            // Any exception from loadLevelJson means the file is not treated as JSON, whatever its
            // cause. The state fields are only assigned at the end of loadLevelJson, so a failure
            // part-way leaves them unchanged.
            bool loaded_json = true;
            try
            {
                loadLevelJson(filepath);
            }
            catch
            {
                loaded_json = false;
            }

            if (!loaded_json)
            {
                // Without developer features, a file that is not JSON is simply reported as not
                // loaded.
                if (!editor_script.enable_developer_features)
                {
                    loaded_level_data = null;
                    file_loaded = false;
                    return;
                }

                //legacy binary format
                BinaryFormatter bf = new BinaryFormatter();
                // The binder has to be attached before Deserialize so that every type in the
                // stream is checked.
                bf.Binder = new SavedLevelBinder();
                FileStream file = File.Open(filepath, FileMode.Open);
                try
                {
                    // If the root object is not a SavedLevel, the cast throws and the catch below
                    // handles it like a corrupt file.
                    SavedLevel temp = (SavedLevel)bf.Deserialize(file);
                    file.Close();
                    file = null;
                    bf = null;

                    loaded_level_data = temp;
                    temp = null;
                    file_loaded = true;
                }
                catch
                {
                    loaded_level_data = null;
                    file_loaded = false;
                    // The stream is closed on both branches so the file is not left open after a
                    // failed read.
                    file.Close();
                    file = null;
                }
            }
        }
        else
        {
            loaded_level_data = null;
            file_loaded = false;
        }
    }


    public void loadLevelJson(string filepath)
    {
        // If the text deserializes to null, or notes is missing, the loop throws and loadLevel
        // treats the file as unreadable. Unlike the arrays below, notes is not null-checked.
        SongDataCustom loaded_data = JsonConvert.DeserializeObject <SongDataCustom>(File.ReadAllText(filepath));
        SavedLevel level_data = new SavedLevel();
        level_data.savedleveldata.Clear();
        foreach (float[] note in loaded_data.notes)
        {
            level_data.savedleveldata.Add(note);
        }

        //bg data
        level_data.bgdata.Clear();
        if (loaded_data.bgdata != null)
        {
            foreach (float[] bgnote in loaded_data.bgdata)
            {
                level_data.bgdata.Add(bgnote);
            }
        }

        //lyric data
        level_data.lyricspos.Clear();
        level_data.lyricstxt.Clear();
        if (loaded_data.lyrics != null)
        {
            for (int i = 0; i < loaded_data.lyrics.Length; i++)
            {
                // JSON stores only the bar of each lyric, so every position is rebuilt as [bar,
                // -165].
                float[] new_pos_val = { loaded_data.lyrics[i].bar, -165 };
                level_data.lyricspos.Add(new_pos_val);
                level_data.lyricstxt.Add(loaded_data.lyrics[i].text);
            }
        }

        //improve zone data
        if (loaded_data.improv_zones != null)
        {
            // Zones are appended without clearing first, so they go onto whatever the new
            // SavedLevel already holds.
            for (int i = 0; i < loaded_data.improv_zones.Length; i++)
            {
                level_data.improv_zones.Add(loaded_data.improv_zones[i]);
            }
        }

        //gradient color data
        if (loaded_data.note_color_start == null)
        {
            //old data - non subdivided
            level_data.note_color_start = new float[3] { 0.95f, 0.22f, 0.35f };
            level_data.note_color_end = new float[3] { 0.15f, 1f, 1f };
        }
        else
        {
            //recent data
            level_data.note_color_start = loaded_data.note_color_start;
            level_data.note_color_end = loaded_data.note_color_end;
        }

        //event color data
        if (loaded_data.color_events == null)
        {
            level_data.color_events.Clear();
            //no data to add
        }
        else
        {
            for (int i = 0; i < loaded_data.color_events.Count; i++)
            {
                level_data.color_events.Add(loaded_data.color_events[i]);
            }
        }


        //misc data
        level_data.endpoint = loaded_data.endpoint;
        level_data.tempo = loaded_data.tempo;
        level_data.savednotespacing = loaded_data.savednotespacing;
        level_data.timesig = loaded_data.timesig;
        // The cast drops any fractional part, for example 12.7 becomes 12.
        level_data.audio_offset = (int)loaded_data.audio_offset;

        // The raw deserialized object is kept as well, so its metadata fields stay available after
        // the conversion.
        loaded_customtrack = loaded_data;
        loaded_data = null;

        loaded_level_data = level_data;
        level_data = null;

        file_loaded = true;
    }

    //USING BINARY FORMATTER - DEPRECATED 4/18/2024
    public void saveLevel(float endpoint,
                          int spacing,
                          float tempo,
                          int timesig,
                          int audiooffset,
                          Color color_one,
                          Color color_two,
                          List<float[]> data_notes,
                          List<float[]> data_bgevents,
                          List<float[]> data_lyricpos,
                          List<string> data_lyrictxt,
                          List<float[]> data_improvzones,
                          string filepath = "")
    {
        // An empty path returns without writing anything.
        if (filepath == "")
        {
            return;
        }

        SavedLevel level_data = new SavedLevel();
        level_data.endpoint = endpoint;
        level_data.savednotespacing = spacing;
        level_data.tempo = tempo;
        level_data.timesig = timesig;
        level_data.audio_offset = audiooffset;
        level_data.note_color_start = new float[3] { color_one.r, color_one.g, color_one.b };
        level_data.note_color_end = new float[3] { color_two.r, color_two.g, color_two.b };
        // The caller's lists are stored by reference, not copied. Color events are not set on this
        // path.
        level_data.savedleveldata = data_notes;
        level_data.bgdata = data_bgevents;
        level_data.lyricspos = data_lyricpos;
        level_data.lyricstxt = data_lyrictxt;
        level_data.improv_zones = data_improvzones;

        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any existing file at this path.
        FileStream file = File.Create(filepath);
        bf.Serialize(file, level_data);
        file.Close();

        file = null;
        level_data = null;
    }

    //using JSON - introduced 4/18/2024
    public void saveLevelJson(float endpoint,
                              int spacing,
                              float tempo,
                              int timesig,
                              int audiooffset,
                              Color color_one,
                              Color color_two,
                              List<float[]> data_notes,
                              List<float[]> data_bgevents,
                              List<float[]> data_lyricpos,
                              List<string> data_lyrictxt,
                              List<float[]> data_improvzones,
                              SongDataCustom metadata_holder = null,
                              string filepath = "")
    {

        if (filepath == "")
        {
            return;
        }

        SongDataCustom loaded_data = new SongDataCustom();

        //misc data
        loaded_data.endpoint = endpoint;
        loaded_data.savednotespacing = spacing;
        loaded_data.tempo = tempo;
        loaded_data.timesig = timesig;
        loaded_data.audio_offset = audiooffset;

        //metadata
        loaded_data.name = metadata_holder.name;
        loaded_data.shortName = metadata_holder.shortName;
        loaded_data.author = metadata_holder.author;
        loaded_data.charter = metadata_holder.charter;
        loaded_data.genre = metadata_holder.genre;
        loaded_data.year = metadata_holder.year;
        loaded_data.difficulty = metadata_holder.difficulty;
        loaded_data.description = metadata_holder.description;
        loaded_data.trackRef = metadata_holder.trackRef;

        //gradient data
        loaded_data.note_color_start = new float[3] { color_one.r, color_one.g, color_one.b };
        loaded_data.note_color_end = new float[3] { color_two.r, color_two.g, color_two.b };

        //event data

        if (loaded_level_data.color_events.Count > 0)
        {
            for (int i = 0; i < loaded_level_data.color_events.Count; i++)
            {
                loaded_data.color_events.Add(loaded_level_data.color_events[i]);
            }
        }

        //list data
        float[][] new_notes_list = new float[(int)data_notes.Count][];
        for (int i = 0; i < new_notes_list.Length; i++)
        {
            new_notes_list[i] = data_notes[i];
        }
        loaded_data.notes = new_notes_list;

        float[][] new_bgnotes_list = new float[(int)data_bgevents.Count][];
        for (int i = 0; i < data_bgevents.Count; i++)
        {
            new_bgnotes_list[i] = data_bgevents[i];
        }
        loaded_data.bgdata = new_bgnotes_list;

        // The count comes from the text list, so data_lyricpos needs at least as many entries.
        // Only element [0] (the bar) is kept, which matches loadLevelJson rebuilding the second
        // value as -165.
        LESaveableLyric[] new_lyrics_list = new LESaveableLyric[data_lyrictxt.Count];
        for(int i = 0; i < data_lyrictxt.Count; i++)
        {
            LESaveableLyric new_lyric = new LESaveableLyric();
            new_lyric.bar = data_lyricpos[i][0];
            new_lyric.text = data_lyrictxt[i];
            new_lyrics_list[i] = new_lyric;
        }
        loaded_data.lyrics = new_lyrics_list;

        float[][] new_improvzones_list = new float[(int)data_improvzones.Count][];
        for (int i = 0; i < data_improvzones.Count; i++)
        {
            new_improvzones_list[i] = data_improvzones[i];
        }
        loaded_data.improv_zones = new_improvzones_list;

        //create json file
        string json_data = JsonConvert.SerializeObject(loaded_data);
        // WriteAllText overwrites the target, so a failed serialize leaves the old file untouched
        // only because serializing happens first.
        File.WriteAllText(filepath, json_data);

        loaded_data = null;
    }
}
