/*
 * Defines the plain data types and enums nested in the level editor controller. CopiedNote and
 * CopiedSecondary hold bare values for copying. LevelEditorNote and LevelEditorSecondaryObject
 * bundle scene objects with the values shown on them. The enums name the editor's input states,
 * modal dialogs, popup messages, object kinds and undo kinds. undoAction pairs an undo_actions
 * kind with the values needed to reverse that step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using SimpleFileBrowser;
using System.Runtime.CompilerServices;

public partial class LevelEditorController : MonoBehaviour
{
    /// <summary>
    /// Holds a note's start position, length, start pitch and change as floats only, so a copy
    /// keeps no reference to the note's GameObject or controller.
    /// </summary>
    public struct CopiedNote
    {
        public float startpos;

        public float length;

        public float startpitch;

        public float change;
    }

    /// <summary>
    /// One struct serves lyrics, background events and improv zones; secondary_type tells which
    /// kind a copy is, and the other fields are stored side by side for every kind.
    /// </summary>
    public struct CopiedSecondary
    {
        public secondary_types secondary_type;

        public float position;

        public int event_type;

        public float length;

        public string lyric_text;
    }

    public struct LevelEditorNote
    {
        public GameObject note_gameobject;

        public SingleNoteController note_controller;
    }

    /// <summary>
    /// Ties a secondary object's scene pieces (objects, rects, texts, drag handler) to its stored
    /// index, position, text, event type and length in one value.
    /// </summary>
    public struct LevelEditorSecondaryObject
    {
        public GameObject _obj;

        public GameObject _selectedstate_obj;

        public RectTransform _rect;

        public Text _text1;

        public LEHorizontalDragHandler _script;

        public int _index;

        public float _position;

        public string _lyrictext;

        public Text _text2;

        public int _eventtype;

        public float _length;

        public RectTransform _rect_handletwo;

        public GameObject _selectedstate_objtwo;
    }

    public enum editorstates
    {
        editing,
        free_scrolling,
        playing,
        typing_in_inputfield,
        no_input_allowed
    }

    public enum modal_actions
    {
        introduction,
        first_time,
        building,
        quit_editor,
        new_track,
        new_level,
        load_track,
        display_help,
        play_level,
        saving,
        package_level,
        package_outside_folder,
        package_level_success,
        package_level_error,
        duplicate_trackref_error,
        folder_already_exists,
        video_warning
    }

    /// <summary>
    /// Lists the note kind plus the same three kinds that secondary_types names.
    /// </summary>
    private enum object_types
    {
        note,
        lyric,
        bgevent,
        improvzone
    }

    public enum popup_messagetypes
    {
        note_overlap,
        lyric_overlap,
        bgevent_overlap,
        improvzone_overlap,
        selection_overlap,
        selection_indicator_hidden,
        selection_indicator_hidden_left,
        unable_to_save_level,
        unable_to_load_level,
        unable_to_load_audio,
        unable_to_load_image,
        unable_to_load_video,
        nothing_to_copy,
        nothing_to_delete,
        no_note_selected,
        metadata_incomplete,
        nothing_to_paste,
        nothing_to_undo,
        cleared_selection_markers,
        conf_copy_notes,
        conf_copy_secondaries,
        conf_copy_note_single,
        conf_copy_all,
        conf_deleted_mult_notes,
        conf_deleted_all,
        conf_paste,
        conf_level_loaded,
        conf_audio_loaded,
        conf_level_saved,
        conf_background_loaded,
        no_notes,
        before_playing_no_saveload,
        no_audio_loaded,
        unknown_error,
        audio_too_short
    }

    public enum secondary_types
    {
        lyric,
        bgevent,
        improvzone
    }

    /// <summary>
    /// A flat record holding every value any undo kind may need; type decides which of the fields
    /// describe the step, and the *_pasted counts sit beside the single-object values.
    /// </summary>
    private struct undoAction
    {
        public undo_actions type;

        public int val_index;

        public float val_pos;

        public float val_length;

        public float val_pitch;

        public float val_change;

        public string val_text;

        public int val_notes_pasted;

        public int val_lyrics_pasted;

        public int val_bgevents_pasted;

        public int val_improvzones_pasted;
    }

    /// <summary>Editor sounds by name, as indexes of the editor's clips.</summary>
    public enum audio_editorsounds
    {
        button_click
    }

    /// <summary>
    /// Deletes come in delete/undelete pairs for each object kind, alongside bulk paste and delete
    /// entries and a move entry per kind.
    /// </summary>
    private enum undo_actions
    {
        delete_note,
        undelete_note,
        delete_lyric,
        undelete_lyric,
        delete_bgevent,
        undelete_bgevent,
        delete_improvzone,
        undelete_improvzone,
        changelength_improvzone,
        delete_allpastedobjects,
        undelete_alldeletedobjects,
        move_note,
        move_lyric,
        move_bgevent,
        move_improvzone
    }
}
