/*
 * Editor logic for placing lyrics and background events on the level timeline, setting the two
 * selection markers that bound a beat range, and copying, pasting and deleting objects within that
 * range. Lyrics, background events, improv zones and selection markers are
 * LevelEditorSecondaryObject entries kept in per-type lists. Each list is re-sorted by position
 * and re-indexed after an insert, and the new object's index is then read back from its drag
 * handler for selection and undo. Copies go into list_copiednotes and list_copiedsecondaries with
 * positions in beats, and leftselector_copypos records the left marker at copy time. Pasting
 * shifts each item by that anchor and rebuilds it through the normal create methods, recording one
 * undo entry that counts what was pasted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;
using SimpleFileBrowser;
using Rewired;
using Steamworks;

public partial class LevelEditorController : MonoBehaviour
{

    /// <summary>
    /// Applies a move undo entry: val_pos is an x position, so it sets the horizontal anchor
    /// directly and converts the same value back to beats for _position, keeping the vertical
    /// anchor unchanged.
    /// </summary>
    private void moveSecondaryObject(undoAction undo)
    {
        LevelEditorSecondaryObject o = new LevelEditorSecondaryObject();
        // The undo type selects which of the three secondary lists val_index refers to.
        if (undo.type == undo_actions.move_lyric) { o = list_alllyrics[undo.val_index]; }
        else if (undo.type == undo_actions.move_bgevent) { o = list_allbgevents[undo.val_index]; }
        else if (undo.type == undo_actions.move_improvzone) { o = list_allimprovzones[undo.val_index]; }
        o._rect.anchoredPosition = new Vector2(undo.val_pos, o._rect.anchoredPosition.y);
        o._position = convertXPosToBeat(undo.val_pos);
        // The modified entry is stored back at the same index so the list holds the new position
        // and beat.
        if (undo.type == undo_actions.move_lyric) { list_alllyrics[undo.val_index] = o; }
        else if (undo.type == undo_actions.move_bgevent) { list_allbgevents[undo.val_index] = o; }
        else if (undo.type == undo_actions.move_improvzone) { list_allimprovzones[undo.val_index] = o; }
    }

    public void clickNewLyric()
    {
        // A position of -1 tells createNewLyric to place the lyric under the mouse and open it for
        // typing.
        createNewLyric(-1f, "", true);
    }

    public void createNewLyric(float position_in_beats = -1f, string lyric_text = "", bool create_undo_state = true)
    {
        bool first_functioncall = false;
        // -1 is the sentinel for a mouse placement: the mouse x is scaled from screen pixels to
        // canvas units, the level container's scroll offset is subtracted, and the result is
        // snapped and converted to beats so the overlap test can compare it with stored beats.
        if (position_in_beats == -1f) { position_in_beats = convertXPosToBeat(snapToIncrementValue((Input.mousePosition.x) / Screen.width * canvas_x_scale - level_container.transform.localPosition.x, current_editor_length)); first_functioncall = true; }
        bool overlapdetected = false;
        // Overlap means an exact float match with an existing lyric's beat, so two lyrics may not
        // share a beat but may sit arbitrarily close.
        foreach (LevelEditorSecondaryObject x in list_alllyrics) { if (position_in_beats == x._position) { overlapdetected = true; break; } }
        if (overlapdetected == true) { showErrorOrConfirmation(popup_messagetypes.lyric_overlap, false); return; }

        LevelEditorSecondaryObject created_lyric = new LevelEditorSecondaryObject();
        created_lyric._lyrictext = "";
        GameObject new_lyric = Instantiate(prefab_lyric, lyrics_container);
        created_lyric._obj = new_lyric;
        created_lyric._script = new_lyric.transform.GetChild(1).GetComponent<LEHorizontalDragHandler>();
        created_lyric._selectedstate_obj = created_lyric._obj.transform.GetChild(2).gameObject;
        created_lyric._rect = created_lyric._obj.GetComponent<RectTransform>();
        // For a mouse placement the x position is recomputed with the same formula as the sentinel
        // branch, and the beat is then read back from the RectTransform rather than reused.
        if (first_functioncall == true)
        {
            new_lyric.transform.localPosition = new Vector3(snapToIncrementValue((Input.mousePosition.x) / Screen.width * canvas_x_scale - level_container.transform.localPosition.x, current_editor_length), 0f, 0f);
            created_lyric._position = convertXPosToBeat(created_lyric._rect.anchoredPosition.x); //get starting beat based on X pos
            // Starts the lyric stretched eight times wide and tweens it to normal size over 0.16
            // seconds as a placement pop.
            new_lyric.transform.localScale = new Vector3(8f, 1.1f, 1f);
            LeanTween.scale(new_lyric, new Vector3(1f, 1f, 1f), 0.16f).setEaseOutQuart();
            created_lyric._selectedstate_obj.SetActive(true);
        }
        else
        {
            // Pasted or loaded lyrics use the given beat directly and start unselected.
            new_lyric.transform.localPosition = new Vector3(convertBeatToXpos(position_in_beats), 0f, 0f);
            created_lyric._position = position_in_beats;
            created_lyric._selectedstate_obj.SetActive(false);
        }
        // Child 3 and its first child each hold a Text component, and both are always given the
        // same string.
        created_lyric._text1 = created_lyric._obj.transform.GetChild(3).GetComponent<Text>();
        created_lyric._text2 = created_lyric._obj.transform.GetChild(3).GetChild(0).GetComponent<Text>();
        if (first_functioncall == true)
        {
            created_lyric._lyrictext = "";
            created_lyric._text1.text = "";
            created_lyric._text2.text = "";
            created_lyric._selectedstate_obj.SetActive(true);

            // A new lyric starts empty and switches the editor into typing mode so keystrokes go
            // to the lyric's input.
            current_editor_state = editorstates.typing_in_inputfield;
            playSFX(4, 0.3f, 1f);
        }
        else
        {
            created_lyric._lyrictext = lyric_text;
            created_lyric._text1.text = lyric_text;
            created_lyric._text2.text = lyric_text;
        }
        list_alllyrics.Add(created_lyric);
        // The list is sorted and re-indexed before the index is read back below, because the new
        // lyric's index depends on where it lands among the others.
        sortSecondaryListByXPosition(list_alllyrics);
        resetSecondaryObjectIndexes(list_alllyrics);
        // Only a mouse-created lyric becomes the current selection and opens the lyric popup at
        // its x position, with all notes deselected.
        if (first_functioncall == true) { currently_selected_lyric_index = created_lyric._script.index; showPopup(popup_lyric, convertBeatToXpos(created_lyric._position), false); deselectAllNotes(); }
        new_lyric = null;
        updateTrackInfo(object_types.lyric);
        // The undo entry for a creation is a delete of the lyric at its freshly assigned index.
        if (create_undo_state == true) { undoAction created_undo_state = new undoAction { type = undo_actions.delete_lyric, val_index = created_lyric._script.index }; all_undo_actions.Add(created_undo_state); refreshNextUndoTooltip(); }
    }

    /// <summary>
    /// Builds one selection marker, inactive and parked off the timeline; endpoint markers are
    /// mirrored horizontally with a negative x scale so they face the other way.
    /// </summary>
    public void createNewSelectionMarker(bool endpoint = false)
    {
        LevelEditorSecondaryObject created_marker = new LevelEditorSecondaryObject();
        GameObject marker_obj = Instantiate(prefab_selectionmarker, selectionmarkers_container) as GameObject;
        created_marker._obj = marker_obj;
        created_marker._script = marker_obj.transform.GetChild(6).GetComponent<LEHorizontalDragHandler>();
        created_marker._selectedstate_obj = null;
        created_marker._rect = created_marker._obj.GetComponent<RectTransform>();
        // Beat -10 is before the level start, so the marker cannot be seen or matched until it is
        // placed.
        float hiddenpos = -10f; //start it underground
        if (endpoint == true) { hiddenpos = 999999f; created_marker._rect.localScale = new Vector3(-1f, 1f, 1f); } //start it in the sky
        created_marker._rect.localPosition = new Vector3(convertBeatToXpos(hiddenpos), 0f, 0f);
        created_marker._position = hiddenpos;
        list_allselectionmarkers.Add(created_marker);
        marker_obj.SetActive(false);
        marker_obj = null;
    }

    /// <summary>
    /// Hides both markers and parks the left one at beat -10 and the right one at beat 9999,
    /// assuming the marker list has at least two entries.
    /// </summary>
    public void hideSelectionMarkers()
    {
        LevelEditorSecondaryObject marker_0 = list_allselectionmarkers[0];
        marker_0._obj.SetActive(false);
        marker_0._position = -10f;
        marker_0._rect.anchoredPosition = new Vector2(convertBeatToXpos(marker_0._position), 0f); //start it underground
        LevelEditorSecondaryObject marker_1 = list_allselectionmarkers[1];
        marker_1._obj.SetActive(false);
        marker_1._position = 9999f;
        marker_1._rect.anchoredPosition = new Vector2(convertBeatToXpos(marker_1._position), 0f);
        // The modified copies are written back so the list keeps the parked positions.
        list_allselectionmarkers[0] = marker_0;
        list_allselectionmarkers[1] = marker_1;
        script_timeline.hideSelectionMarkers(); //tell the timeline controller to hide selection markers on the timeline
    }

    public void clickClearSelectionMarkers(bool close_menu = true)
    {
        // Sound and confirmation only happen when at least one marker was visible; the menu can
        // still be closed either way.
        if (list_allselectionmarkers[0]._obj.activeSelf == true || list_allselectionmarkers[1]._obj.activeSelf == true)
        {
            playSFX(1, 1f, 0.6f);
            hideSelectionMarkers();
            showErrorOrConfirmation(popup_messagetypes.cleared_selection_markers, true);
        }
        if (close_menu == true)
        {
            if (menu_copy.activeSelf == true)
            {
                // The copy menu is collapsed to near-zero height over 0.08 seconds and only
                // deactivated when the tween completes.
                LeanTween.scaleY(menu_copy, 0.0001f, 0.08f).setEaseOutQuart().setOnComplete(() => { this.menu_copy.SetActive(false); });
            }
        }
    }

    public void clickCloseCopyMenu()
    {
        playSFX(0, 0.25f, 3.0f);
        if (menu_copy.activeSelf == true)
        {
            LeanTween.scaleY(menu_copy, 0.0001f, 0.08f).setEaseOutQuart().setOnComplete(() => { this.menu_copy.SetActive(false); });
        }
    }

    /// <summary>
    /// Places a selection marker. which_point -2 puts the left marker and -1 the right marker at
    /// the playhead beat; any index 0 or above puts that marker at the mouse, converted to beats
    /// and snapped to current_time_interval.
    /// </summary>
    public void setSelectionMarker(int which_point)
    {
        float valpos = 0f;
        if (which_point == -2) { which_point = 0; valpos = current_beat; }
        else if (which_point == -1) { which_point = 1; valpos = current_beat; }
        else if (which_point >= 0) { valpos = snapToIncrementValue(convertXPosToBeat((Input.mousePosition.x) / Screen.width * canvas_x_scale - level_container.transform.localPosition.x), current_time_interval); }
        int opposite_marker_index = 0; if (which_point == 0) { opposite_marker_index = 1; }
        LevelEditorSecondaryObject selmarker = list_allselectionmarkers[which_point];
        LevelEditorSecondaryObject oppositemarker = list_allselectionmarkers[opposite_marker_index];
        // A marker may not land on the same beat as the other marker, but only while that other
        // marker is visible.
        if (oppositemarker._position == valpos && oppositemarker._obj.activeSelf == true) { showErrorOrConfirmation(popup_messagetypes.selection_overlap, false); return; }
        // Clicking the marker's current beat just bounces it vertically with a sound instead of
        // moving it.
        if (selmarker._position == valpos)
        {
            selmarker._obj.transform.localScale = new Vector3(selmarker._obj.transform.localScale.x, 1.02f, 1f);
            LeanTween.scaleY(selmarker._obj, 1f, 0.1f).setEaseInOutQuart();
            playSFX(1, 0.5f, 1.4f);
        }
        else
        {
            selmarker._position = valpos;
            selmarker._obj.SetActive(true);
            selmarker._obj.transform.localPosition = new Vector3(convertBeatToXpos(valpos), 0f, 0f);
            list_allselectionmarkers[which_point] = selmarker;
            // Sorting keeps index 0 as the leftmost marker, so placing the left marker past the
            // right one swaps their roles; the scales are then reset so index 0 faces normally and
            // index 1 is mirrored.
            sortSecondaryListByXPosition(list_allselectionmarkers);
            resetSecondaryObjectIndexes(list_allselectionmarkers);
            list_allselectionmarkers[0]._obj.transform.localScale = new Vector3(1f, 1f, 1f);
            list_allselectionmarkers[1]._obj.transform.localScale = new Vector3(-1f, 1f, 1f);
            // The moved marker is squashed to near-zero height and tweened back to full height
            // over 0.15 seconds.
            selmarker._obj.transform.localScale = new Vector3(selmarker._obj.transform.localScale.x, 0.0001f, 1f);
            LeanTween.scaleY(selmarker._obj, 1f, 0.15f).setEaseInOutQuart();
            // The timeline receives each marker as a fraction of the level end, e.g. a marker at
            // beat 16 with lvl_endpoint 64 is sent as 0.25, together with its visibility.
            script_timeline.setSelectionMarkerPositions(list_allselectionmarkers[0]._position / lvl_endpoint, list_allselectionmarkers[0]._obj.activeSelf, list_allselectionmarkers[1]._position / lvl_endpoint, list_allselectionmarkers[1]._obj.activeSelf);
            // The sound pitch reflects the which_point that was asked for, even if sorting swapped
            // the markers.
            if (which_point == 0) { playSFX(1, 1f, 0.8f); } else { playSFX(1, 1f, 1.2f); }
        }
    }

    public void clickCopyButton()
    {
        // ready_to_click blocks further toggles until the open or close tween finishes and its
        // completion callback sets it back to true.
        if (menu_copy.activeSelf == false && ready_to_click == true)
        {
            playSFX(3, 1f, 1f);
            ready_to_click = false;
            menu_copy.SetActive(true);
            menu_copy.transform.localScale = new Vector3(1f, 0.0001f, 1f);
            LeanTween.scaleY(menu_copy, 1f, 0.1f).setEaseOutQuart().setOnComplete(() => { ready_to_click = true; });
        }
        else if (menu_copy.activeSelf == true && ready_to_click == true)
        {
            playSFX(3, 1f, 1.5f);
            ready_to_click = false;
            LeanTween.scaleY(menu_copy, 0.0001f, 0.1f).setEaseInQuart().setOnComplete(() => { ready_to_click = true; menu_copy.SetActive(false); });
        }
    }

    /// <summary>
    /// The clipboard is emptied first, then filled with a single item chosen by priority: a
    /// selected note, else a lyric, else a background event, else an improv zone.
    /// </summary>
    void tryToCopyDirect()
    {
        //this will copy one note/secondary to the level clipboard
        bool nothing_selected = true;
        list_copiednotes.Clear();
        list_copiedsecondaries.Clear();
        if (currently_selected_note_index > -1)
        {
            list_copiednotes.Add((copyNoteData(list_allnotes[currently_selected_note_index])));
            nothing_selected = false;
        }
        else if (currently_selected_lyric_index > -1)
        {
            CopiedSecondary copied_lyric = new CopiedSecondary();
            copied_lyric.secondary_type = secondary_types.lyric;
            copied_lyric.position = list_alllyrics[currently_selected_lyric_index]._position;
            copied_lyric.lyric_text = list_alllyrics[currently_selected_lyric_index]._lyrictext;
            list_copiedsecondaries.Add(copied_lyric);
            nothing_selected = false;
        }
        else if (currently_selected_bgevent_index > -1)
        {
            CopiedSecondary copied_bgevent = new CopiedSecondary();
            copied_bgevent.secondary_type = secondary_types.bgevent;
            copied_bgevent.position = list_allbgevents[currently_selected_bgevent_index]._position;
            copied_bgevent.event_type = list_allbgevents[currently_selected_bgevent_index]._eventtype;
            list_copiedsecondaries.Add(copied_bgevent);
            nothing_selected = false; 
        }
        else if (currently_selected_improvzone_index > -1)
        {
            CopiedSecondary copied_improvzone = new CopiedSecondary();
            copied_improvzone.secondary_type = secondary_types.improvzone;
            copied_improvzone.position = list_allimprovzones[currently_selected_improvzone_index]._position;
            copied_improvzone.length = list_allimprovzones[currently_selected_improvzone_index]._length;
            list_copiedsecondaries.Add(copied_improvzone);
            nothing_selected = false; 
        }
        // With nothing selected, the clipboard stays empty unless both markers are visible, in
        // which case it falls back to copying the whole marked range.
        if (nothing_selected == true) { if (list_allselectionmarkers[0]._obj.activeSelf == true && list_allselectionmarkers[1]._obj.activeSelf == true) { tryToCopy("all"); } else { showErrorOrConfirmation(popup_messagetypes.no_note_selected, false); } return; }
        playSFX(0, 0.15f, 4f);
        showErrorOrConfirmation(popup_messagetypes.conf_copy_note_single, true);
    }

    /// <summary>
    /// Captures a note as plain values: start and length from its controller, pitch from the parent
    /// rect's vertical position and the change from the second dot's vertical position.
    /// </summary>
    CopiedNote copyNoteData(LevelEditorNote note)
    {
        return new CopiedNote
        {
            startpos = note.note_controller.val_startpos,
            length = note.note_controller.val_length,
            startpitch = note.note_controller.rectTransform_parent.anchoredPosition.y,
            change = note.note_controller.rectTransform_dottwo.anchoredPosition.y
        };
    }

    /// <summary>
    /// Copies objects whose start beat lies inside the marked range, inclusive at both ends.
    /// "notes" also takes improv zones, "lyrics" and "bgevents" take one type each, and any other
    /// string copies nothing.
    /// </summary>
    public void tryToCopy(string copy_type = "all")
    {
        // Both markers must be visible, because the range is read from their positions.
        if (list_allselectionmarkers[0]._obj.activeSelf == false || list_allselectionmarkers[1]._obj.activeSelf == false) { showErrorOrConfirmation(popup_messagetypes.selection_indicator_hidden, false); return; }
        float l_pos = list_allselectionmarkers[0]._position; float r_pos = list_allselectionmarkers[1]._position;
        // The clipboard is cleared before the type checks, so a failed copy still leaves it empty.
        list_copiednotes.Clear();
        list_copiedsecondaries.Clear();
        if (copy_type == "all")
        {
            foreach (LevelEditorNote note in list_allnotes) { if (note.note_controller.val_startpos >= l_pos && note.note_controller.val_startpos <= r_pos) { list_copiednotes.Add(copyNoteData(note)); } }
            foreach (LevelEditorSecondaryObject lyric in list_alllyrics) { if (lyric._position >= l_pos && lyric._position <= r_pos) { CopiedSecondary copied_lyric = new CopiedSecondary(); copied_lyric.secondary_type = secondary_types.lyric; copied_lyric.position = lyric._position; copied_lyric.lyric_text = lyric._lyrictext; list_copiedsecondaries.Add(copied_lyric); } }
            foreach (LevelEditorSecondaryObject bgevent in list_allbgevents) { if (bgevent._position >= l_pos && bgevent._position <= r_pos) { CopiedSecondary copied_bgevent = new CopiedSecondary(); copied_bgevent.secondary_type = secondary_types.bgevent; copied_bgevent.position = bgevent._position; copied_bgevent.event_type = bgevent._eventtype; list_copiedsecondaries.Add(copied_bgevent); } }
            foreach (LevelEditorSecondaryObject improvzone in list_allimprovzones) { if (improvzone._position >= l_pos && improvzone._position <= r_pos) { CopiedSecondary copied_improvzone = new CopiedSecondary(); copied_improvzone.secondary_type = secondary_types.improvzone; copied_improvzone.position = improvzone._position; copied_improvzone.length = improvzone._length; list_copiedsecondaries.Add(copied_improvzone); } }
        }
        else if (copy_type == "notes")
        {
            foreach (LevelEditorNote note in list_allnotes) { if (note.note_controller.val_startpos >= l_pos && note.note_controller.val_startpos <= r_pos) { list_copiednotes.Add(copyNoteData(note)); } }
            foreach (LevelEditorSecondaryObject improvzone in list_allimprovzones) { if (improvzone._position >= l_pos && improvzone._position <= r_pos) { CopiedSecondary copied_improvzone = new CopiedSecondary(); copied_improvzone.secondary_type = secondary_types.improvzone; copied_improvzone.position = improvzone._position; copied_improvzone.length = improvzone._length; list_copiedsecondaries.Add(copied_improvzone); } }
        }
        else if (copy_type == "lyrics")
        {
            foreach (LevelEditorSecondaryObject lyric in list_alllyrics) { if (lyric._position >= l_pos && lyric._position <= r_pos) { CopiedSecondary copied_lyric = new CopiedSecondary(); copied_lyric.secondary_type = secondary_types.lyric; copied_lyric.position = lyric._position; copied_lyric.lyric_text = lyric._lyrictext; list_copiedsecondaries.Add(copied_lyric); } }
        }
        else if (copy_type == "bgevents")
        {
            foreach (LevelEditorSecondaryObject bgevent in list_allbgevents) { if (bgevent._position >= l_pos && bgevent._position <= r_pos) { CopiedSecondary copied_bgevent = new CopiedSecondary(); copied_bgevent.secondary_type = secondary_types.bgevent; copied_bgevent.position = bgevent._position; copied_bgevent.event_type = bgevent._eventtype; list_copiedsecondaries.Add(copied_bgevent); } }
        }
        // An empty result reports nothing to copy and leaves leftselector_copypos at its previous
        // value.
        if (list_copiednotes.Count == 0 && list_copiedsecondaries.Count == 0) { showErrorOrConfirmation(popup_messagetypes.nothing_to_copy, false); return; }
        playSFX(0, 0.15f, 4f);
        if (copy_type == "notes") { showErrorOrConfirmation(popup_messagetypes.conf_copy_notes, true); }
        else if (copy_type == "all") { showErrorOrConfirmation(popup_messagetypes.conf_copy_all, true); }
        else { showErrorOrConfirmation(popup_messagetypes.conf_copy_secondaries, true); }
        if (menu_copy.activeSelf == true)
        {
            LeanTween.scaleY(menu_copy, 0.0001f, 0.08f).setEaseOutQuart().setOnComplete(() => { this.menu_copy.SetActive(false); });
        }
        // The left marker's beat becomes the paste anchor: each item is later placed at its offset
        // from this beat.
        leftselector_copypos = list_allselectionmarkers[0]._position;
    }

    /// <summary>
    /// Deletes every object in the marked range: notes and secondaries are collected first and
    /// deleted afterwards so the lists being scanned do not change during the loops.
    /// </summary>
    public void clickDeleteBetweenMarkers()
    {
        if (list_allselectionmarkers[0]._obj.activeSelf == false || list_allselectionmarkers[1]._obj.activeSelf == false) { showErrorOrConfirmation(popup_messagetypes.selection_indicator_hidden, false); return; }
        float l_pos = list_allselectionmarkers[0]._position; float r_pos = list_allselectionmarkers[1]._position;
        foreach (LevelEditorNote note in list_allnotes) { if (note.note_controller.val_startpos >= l_pos && note.note_controller.val_startpos <= r_pos) { list_notes_to_delete.Add(note); } }
        foreach (LevelEditorSecondaryObject lyric in list_alllyrics) { if (lyric._position >= l_pos && lyric._position <= r_pos) { list_secondaries_to_delete.Add(lyric); } }
        foreach (LevelEditorSecondaryObject bgevent in list_allbgevents) { if (bgevent._position >= l_pos && bgevent._position <= r_pos) { list_secondaries_to_delete.Add(bgevent); } }
        // Improv zones are only deleted when they fit entirely inside the range, using start plus
        // length, unlike the other types which only test their start.
        foreach (LevelEditorSecondaryObject improvzone in list_allimprovzones) { if (improvzone._position >= l_pos && improvzone._position + improvzone._length <= r_pos) { list_secondaries_to_delete.Add(improvzone); } }
        int count_num_deleted = list_notes_to_delete.Count + list_secondaries_to_delete.Count;
        if (count_num_deleted <= 0) { showErrorOrConfirmation(popup_messagetypes.nothing_to_delete, false); }
        else
        {
            // Each deletion passes true as its second or third argument, and a single undo entry
            // below covers the total count.
            foreach (LevelEditorNote note_del in list_notes_to_delete) { tryToDeleteNote(note_del.note_controller.my_index, true); }
            foreach (LevelEditorSecondaryObject secondary_del in list_secondaries_to_delete) { tryToDeleteSecondaryObject(secondary_del._script.object_type, secondary_del._script.index, true); }
            showErrorOrConfirmation(popup_messagetypes.conf_deleted_mult_notes, false);
        }
        if (menu_copy.activeSelf == true)
        {
            LeanTween.scaleY(menu_copy, 0.0001f, 0.08f).setEaseOutQuart().setOnComplete(() => { this.menu_copy.SetActive(false); });
        }
        playSFX(0, 0.5f, 0.2f);
        // The undo entry stores the total number of deleted notes and secondaries in
        // val_notes_pasted.
        undoAction created_undo_state = new undoAction { type = undo_actions.undelete_alldeletedobjects, val_notes_pasted = count_num_deleted };
        all_undo_actions.Add(created_undo_state);
        refreshNextUndoTooltip();
        updateAllTrackInfo();
        // The shared to-delete lists are cleared afterwards so the next range delete starts empty,
        // and the markers are hidden.
        list_notes_to_delete.Clear();
        list_secondaries_to_delete.Clear();
        hideSelectionMarkers();
    }

    public void clickPasteAtPlayhead()
    {
        tryToPaste(false, false);
    }

    public void clickPasteAtSelection()
    {
        tryToPaste(true, false);
    }

    /// <summary>
    /// Pastes the clipboard at the left marker or at the snapped mouse beat. Each item normally
    /// keeps its offset from the copy anchor: a note at beat 10 copied with the left marker at 8
    /// and pasted at 20 lands at 22.
    /// </summary>
    public void tryToPaste(bool at_selection_marker = false, bool force_paste_at_playhead = false)
    {
        if (list_copiednotes.Count == 0 && list_copiedsecondaries.Count == 0) { showErrorOrConfirmation(popup_messagetypes.nothing_to_paste, false); return; }
        // Pasting at the selection needs only the left marker visible.
        if (at_selection_marker == true && list_allselectionmarkers[0]._obj.activeSelf == false) { showErrorOrConfirmation(popup_messagetypes.selection_indicator_hidden_left, false); return; }
        showErrorOrConfirmation(popup_messagetypes.conf_paste, true);
        if (menu_copy.activeSelf == true)
        {
            LeanTween.scaleY(menu_copy, 0.0001f, 0.08f).setEaseOutQuart().setOnComplete(() => { this.menu_copy.SetActive(false); });
        }
        // The mouse branch uses the same screen-to-canvas scaling and scroll offset as placement,
        // then converts to beats and snaps to current_time_interval.
        float paste_base_pos = 0f; if (at_selection_marker == true) { paste_base_pos = list_allselectionmarkers[0]._position; }
        else { float x_pos = Input.mousePosition.x * canvas_x_scale / Screen.width - level_container.transform.localPosition.x; paste_base_pos = snapToIncrementValue(convertXPosToBeat(x_pos), current_time_interval); }
        float leftmost_notes_posx = 0f;
        // When forced and more than one item was copied, the first clipboard item's offset from
        // the anchor is subtracted so that item lands exactly on the base: first note at 10,
        // anchor 8, base 20 gives an offset of 2, so it lands at 20 and a note at 12 lands at 22.
        // When more than one note was copied, this note-based offset is also applied to the
        // secondaries.
        if (list_copiednotes.Count > 1 & force_paste_at_playhead == true) { leftmost_notes_posx = list_copiednotes[0].startpos - leftselector_copypos; }
        else if (list_copiedsecondaries.Count > 1 & force_paste_at_playhead == true) { leftmost_notes_posx = list_copiedsecondaries[0].position - leftselector_copypos; }
        // One undo entry counts each pasted type so undo can remove the whole paste at once.
        undoAction created_undo_state = new undoAction { type = undo_actions.delete_allpastedobjects, val_notes_pasted = 0, val_lyrics_pasted = 0, val_bgevents_pasted = 0, val_improvzones_pasted = 0 };
        bool suppress_sfx = false;
        // A single pasted note suppresses its own sound; the paste sound below plays once for the
        // whole batch.
        if (list_copiednotes.Count == 1) { suppress_sfx = true; }
        playSFX(2, 0.3f, 0.55f);
        foreach (CopiedNote note in list_copiednotes)
        {
            float new_startpos = 0f;
            // A forced paste of exactly one note places it on the base itself; otherwise the
            // offset rule above applies.
            if (force_paste_at_playhead == true && list_copiednotes.Count > 1) { new_startpos = note.startpos - leftselector_copypos + paste_base_pos - leftmost_notes_posx; }
            else if (force_paste_at_playhead == true && list_copiednotes.Count == 1) { new_startpos = paste_base_pos; }
            else { new_startpos = note.startpos - leftselector_copypos + paste_base_pos; }
            // createNewNote takes x coordinates, so both the start beat and the length in beats
            // are converted before the call.
            createNewNote(convertBeatToXpos(new_startpos), convertBeatToXpos(note.length), note.startpitch, note.change, true, suppress_sfx, false);
            created_undo_state.val_notes_pasted++;
        }
        foreach (CopiedSecondary secondary in list_copiedsecondaries)
        {
            // Secondaries use the same offset rule as notes, computed from their own clipboard
            // count.
            float new_pos = secondary.position - leftselector_copypos + paste_base_pos;
            if (force_paste_at_playhead == true && list_copiedsecondaries.Count > 1) { new_pos = secondary.position - leftselector_copypos + paste_base_pos - leftmost_notes_posx; }
            else if (force_paste_at_playhead == true && list_copiedsecondaries.Count == 1) { new_pos = paste_base_pos; }
            if (secondary.secondary_type == LevelEditorController.secondary_types.lyric)
            {
                string copied_lyric = secondary.lyric_text;
                // Each secondary is rebuilt through its own create method with the copied text,
                // event type or length.
                createNewLyric(new_pos, copied_lyric);
                created_undo_state.val_lyrics_pasted++;
            }
            else if (secondary.secondary_type == LevelEditorController.secondary_types.bgevent)
            {
                int copied_bgevent = secondary.event_type;
                createNewBGEvent(new_pos, copied_bgevent);
                created_undo_state.val_bgevents_pasted++;
            }
            else if (secondary.secondary_type == LevelEditorController.secondary_types.improvzone)
            {
                float copied_length = secondary.length;
                createNewImprovZone(new_pos, copied_length, true);
                created_undo_state.val_improvzones_pasted++;
            }
        }
        all_undo_actions.Add(created_undo_state);
        refreshNextUndoTooltip();
        updateAllTrackInfo();
    }

    public void clickNewBGEvent()
    {
        createNewBGEvent();
    }

    /// <summary>
    /// Creates a background event. Both branches turn position_in_beats into an x coordinate: -1
    /// means the snapped mouse position, any other value is a beat converted to x.
    /// </summary>
    void createNewBGEvent(float position_in_beats = -1f, float event_type = 50f, bool create_undo_state = true)
    {
        bool first_creation = false;
        if (position_in_beats == -1f) { first_creation = true; position_in_beats = snapToIncrementValue((Input.mousePosition.x) / Screen.width * canvas_x_scale - level_container.transform.localPosition.x, current_editor_length); }
        else { position_in_beats = convertBeatToXpos(position_in_beats); }
        bool overlapdetected = false;
        // The x coordinate is converted back to beats for the comparison, so overlap is an exact
        // beat match with an existing event.
        foreach (LevelEditorSecondaryObject x in list_allbgevents) { if (convertXPosToBeat(position_in_beats) == x._position) { overlapdetected = true; break; } }
        if (overlapdetected == true) { showErrorOrConfirmation(popup_messagetypes.bgevent_overlap, false); return; }
        LevelEditorSecondaryObject created_bgevent = new LevelEditorSecondaryObject();
        // Background events are instantiated under the same container as lyrics.
        GameObject new_bgevent = Instantiate(prefab_bgevent, lyrics_container) as GameObject;
        new_bgevent.transform.localPosition = new Vector3(position_in_beats, 0f, 0f);
        if (first_creation == true)
        {
            // A mouse-created event pops from eight times wide down to normal size over 0.16
            // seconds.
            new_bgevent.transform.localScale = new Vector3(8f, 1.1f, 1f);
            LeanTween.scale(new_bgevent, new Vector3(1f, 1f, 1f), 0.16f).setEaseOutQuart();
        }
        created_bgevent._obj = new_bgevent;
        created_bgevent._text1 = created_bgevent._obj.transform.GetChild(2).GetComponent<Text>();
        created_bgevent._rect = created_bgevent._obj.GetComponent<RectTransform>();
        created_bgevent._script = created_bgevent._obj.transform.GetChild(1).GetComponent<LEHorizontalDragHandler>();
        // The stored beat is read back from the rect's anchored x rather than reused from the
        // argument.
        created_bgevent._position = convertXPosToBeat(created_bgevent._rect.anchoredPosition.x);
        created_bgevent._selectedstate_obj = created_bgevent._obj.transform.GetChild(3).gameObject;
        if (first_creation == true) { created_bgevent._selectedstate_obj.SetActive(true); } else { created_bgevent._selectedstate_obj.SetActive(false); }
        //determine which submenu we clicked into
        if (event_type == 50f && popup_bgevent_fields[1].activeSelf == true) { event_type = -100f; } //here we're trying to place a vr left lane toggle
        else if (event_type == 50f && popup_bgevent_fields[2].activeSelf == true) { int custom_event_type; if (!int.TryParse(bgevent_inputfield.text, out custom_event_type)) { Destroy(new_bgevent); return; } event_type = custom_event_type; } //here we're trying to place a custom bgevent
        created_bgevent._eventtype = (int)event_type;
        // Known codes show their bgEventCodes label; unknown codes show the raw number.
        if (bgEventCodes.ContainsKey((int)event_type)) { created_bgevent._text1.text = bgEventCodes[created_bgevent._eventtype]; } else { created_bgevent._text1.text = created_bgevent._eventtype.ToString(); }
        list_allbgevents.Add(created_bgevent);
        // The list is sorted and re-indexed before the new index is read for selection and undo.
        sortSecondaryListByXPosition(list_allbgevents);
        resetSecondaryObjectIndexes(list_allbgevents);
        if (first_creation == true) { currently_selected_bgevent_index = created_bgevent._script.index; showPopup(popup_bgevent, convertBeatToXpos(created_bgevent._position), false); playSFX(4, 0.3f, 0.75f); deselectAllNotes(); }
        // Types -100 and -101 are VR lane changes, so lanes are redrawn whenever one is created.
        if (created_bgevent._eventtype == -100 || created_bgevent._eventtype == -101) { using_vr_lanes = true; drawVRLanes(); }
        new_bgevent = null;
        updateTrackInfo(object_types.bgevent);
        if (create_undo_state == true) { undoAction created_undo_state = new undoAction { type = undo_actions.delete_bgevent, val_index = created_bgevent._script.index }; all_undo_actions.Add(created_undo_state); refreshNextUndoTooltip(); }
    }

    /// <summary>
    /// Rebuilds the VR lane strips from scratch out of the -100 and -101 events in
    /// list_allbgevents, which is kept sorted by position.
    /// </summary>
    void drawVRLanes()
    {
        // Destroy runs at the end of the frame, so childCount does not shrink while this loop
        // runs.
        for (int i = 0; i < vrlanes_container.childCount; i++) { Destroy(vrlanes_container.GetChild(i).gameObject); }
        list_allvrlanechanges.Clear();
        for (int i = 0; i < list_allbgevents.Count; i++) { if (list_allbgevents[i]._eventtype == -100 || list_allbgevents[i]._eventtype == -101) { list_allvrlanechanges.Add(list_allbgevents[i]); } }
        // With no lane-change events left, VR lanes are turned off and nothing is drawn.
        if (list_allvrlanechanges.Count == 0) { using_vr_lanes = false; return; }
        for (int i = 0; i < list_allvrlanechanges.Count; i++)
        {
            // -100 gives down_or_up -1, placing a left-lane strip at y 82.5; -101 gives 1, placing
            // a right-lane strip at y -82.5.
            int down_or_up = -1;
            if (list_allvrlanechanges[i]._eventtype == -101) { down_or_up = 1; }
            GameObject item;
            if (down_or_up == -1) { item = Instantiate(prefab_vr_left, vrlanes_container); } else { item = Instantiate(prefab_vr_right, vrlanes_container); }
            RectTransform lane_rect = item.transform.GetComponent<RectTransform>();
            lane_rect.anchoredPosition = new Vector3(list_allvrlanechanges[i]._rect.anchoredPosition.x, 82.5f * -down_or_up, 0f);
            // Each strip spans from its event to the next lane change, and the last one to the
            // level end: changes at x 100 and 300 with the end at 900 give widths 200 and 600.
            if (i < list_allvrlanechanges.Count - 1) //if not last lane
            {
                float widthdiff = list_allvrlanechanges[i + 1]._rect.anchoredPosition.x - lane_rect.anchoredPosition.x;
                lane_rect.sizeDelta = new Vector2(widthdiff, lane_rect.sizeDelta.y);
            }
            else
            {
                float widthdiff = endpoint_rect.anchoredPosition.x - lane_rect.anchoredPosition.x;
                lane_rect.sizeDelta = new Vector2(widthdiff, lane_rect.sizeDelta.y);
            }
            item = null;
            lane_rect = null;
        }
    }

    /// <summary>
    /// Shows one of the three background-event field groups and hides the rest; the chosen group
    /// only pops open with a sound when it was hidden, and its sound pitch rises by 0.2 per index.
    /// </summary>
    public void clickBGEventCategory(int bgevent_category = 0)
    {
        for (int i = 0; i < 3; i++)
        {
            if (i == bgevent_category)
            {
                if (popup_bgevent_fields[i].activeSelf == false)
                {
                    playSFX(0, 0.25f, (1.25f + (i * 0.2f)));
                    popup_bgevent_fields[i].SetActive(true);
                    popup_bgevent_fields[i].transform.localScale = new Vector3(1f, 0.001f, 1f);
                    LeanTween.scaleY(popup_bgevent_fields[i], 1f, 0.15f).setEaseOutBack();
                }
            }
            else { popup_bgevent_fields[i].SetActive(false); }
        }
    }

    /// <summary>
    /// Changes the type of the currently selected background event, updates its label and plays a
    /// horizontal stretch from eight times wide back to normal.
    /// </summary>
    public void changeBGEvent(int event_type)
    {
        // -9999 means "use the custom input field", and an empty or non-numeric field does nothing.
        if (event_type == -9999)
        {
            if (bgevent_inputfield.text == "" || bgevent_inputfield.text == string.Empty || bgevent_inputfield.text == null) { return; }
            if (!int.TryParse(bgevent_inputfield.text, out event_type)) { return; }
        }
        playSFX(3, 1.0f, 1.0f);
        // The edit applies to currently_selected_bgevent_index, and the modified entry is written
        // back to the list below.
        LevelEditorSecondaryObject changed_bgevent = list_allbgevents[currently_selected_bgevent_index];
        changed_bgevent._eventtype = event_type;
        if (bgEventCodes.ContainsKey(event_type)) { changed_bgevent._text1.text = bgEventCodes[changed_bgevent._eventtype]; }
        else { changed_bgevent._text1.text = changed_bgevent._eventtype.ToString(); }
        changed_bgevent._obj.transform.localScale = new Vector3(8f, 1f, 1f);
        LeanTween.scaleX(changed_bgevent._obj, 1f, 0.11f).setEaseOutQuart();
        list_allbgevents[currently_selected_bgevent_index] = changed_bgevent;
        // The popup closes and all background objects are deselected once the change is applied.
        popup_bgevent.SetActive(false);
        deselectAllBGObjects();
        // Setting a VR lane type redraws the lanes so the new change appears.
        if (event_type == -100 || event_type == -101) { using_vr_lanes = true; drawVRLanes(); }
    }

    public void clickNewImprovZone()
    {
        // The -1 arguments are the sentinels for a mouse-placed zone with no preset length.
        createNewImprovZone(-1f, -1f, true);
    }
}
