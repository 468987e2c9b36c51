/*
 * Implements part of the level editor: deleting notes and secondary objects (lyrics, background
 * events, improv zones) with matching undo records, the per-frame Update loop, playback start and
 * stop with an optional autoplay ("autotoot") that steers the pointer along notes, previewing the
 * trombone tone with live pitch bend, note-to-note navigation, animated popups, a waveform texture
 * and the settings toggles. Much of the behaviour hangs on shared state: current_editor_state
 * picks which input path Update runs, the currently_selected_* indices must stay in step with list
 * positions, and trombaudio_recttransform_controller plus trombaudio_additional_tone_offset decide
 * which rect the trombone pitch follows. Trombone audio follows a fixed order:
 * activateTromboneAudio(true) picks and starts a clip, Update then calls setPitchBend every frame
 * while the flag is set, and activateTromboneAudio(false) only clears the flag so that Update
 * fades the volume out rather than stopping the source.
 */
using Rewired;
using SimpleFileBrowser;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class LevelEditorController : MonoBehaviour
{
    /// <summary>
    /// Clears selection on all three secondary object kinds; notes are handled separately.
    /// </summary>
    public void deselectAllSecondaries()
    {
        deselectAllLyrics();
        deselectAllBGObjects();
        deselectAllImprovZones();
    }

    /// <summary>
    /// Only tells the note's controller to drop its selected look; currently_selected_note_index
    /// keeps its value, so callers that need the selection gone must reset the index themselves.
    /// </summary>
    public void deselectCurrentlySelectedNote()
    {
        if (currently_selected_note_index < 0) { return; }
        list_allnotes[currently_selected_note_index].note_controller.selectNote(false, false);
    }

    /// <summary>
    /// Steps the time-interval selection by change and wraps at both ends, so with five intervals
    /// moving +1 from index 4 gives 0 and moving -1 from index 0 gives 4.
    /// </summary>
    private void advanceTimeButtons(int change)
    {
        int final_loc = current_time_interval_index + change;
        if (final_loc >= time_intervals.Length)
        {
            final_loc = 0;
        }
        else if (final_loc < 0)
        {
            final_loc = time_intervals.Length - 1;
        }

        selectTimeButton(final_loc, true);
    }
    
    /// <summary>
    /// Deletes the note at index, or the selected note when index is -1, optionally recording an
    /// undo step first; returns early when neither names a note.
    /// </summary>
    private void tryToDeleteNote(int index = -1, bool create_undo_state = true)
    {
        // Stops any preview tone and hands pitch tracking back to the mouse pointer before
        // anything else, so setPitchBend no longer follows a rect that may belong to the note
        // about to be destroyed; this happens even when nothing ends up deleted.
        activateTromboneAudio(false);
        trombaudio_recttransform_controller = pointer_rect;
        trombaudio_additional_tone_offset = 0f;

        if (index < 0 && currently_selected_note_index < 0) { return; }
        int final_index = 0;
        if (index == -1)
        {
            final_index = currently_selected_note_index;
        }
        else
        {
            final_index = index;
        }

        LevelEditorNote note_to_delete = list_allnotes[final_index];

        // The undo record stores everything needed to rebuild the note: start beat, length, the
        // start height from the parent rect and the end height from the second dot.
        if (create_undo_state)
        {
            undoAction new_undo_action = new undoAction();
            new_undo_action.type = undo_actions.undelete_note;
            new_undo_action.val_pos = note_to_delete.note_controller.val_startpos;
            new_undo_action.val_length = note_to_delete.note_controller.val_length;
            new_undo_action.val_pitch = note_to_delete.note_controller.rectTransform_parent.localPosition.y;
            new_undo_action.val_change = note_to_delete.note_controller.rectTransform_dottwo.localPosition.y;
            all_undo_actions.Add(new_undo_action);
            refreshNextUndoTooltip();
        }
        
        // The neighbours on either side get their end dots resized, since the deleted note may
        // have been joined to them.
        if (final_index > 0)
        {
            list_allnotes[final_index - 1].note_controller.setDotSize(2, false);
        }

        if (final_index < list_allnotes.Count - 1)
        {
            list_allnotes[final_index + 1].note_controller.setDotSize(1, false);
        }

        // Destroys the scene object first and then removes the list entry, after which
        // resetAllNoteIndexes renumbers every remaining note so that my_index matches list
        // position again.
        Destroy(list_allnotes[final_index].note_gameobject);
        list_allnotes.RemoveAt(final_index);
        resetAllNoteIndexes();
        // Selection is cleared outright after renumbering because the selected note is usually the
        // one just removed.
        currently_selected_note_index = -1;
        tooltip.clearTooltipData();
        updateTrackInfo(object_types.note);
    }

    public void deleteImprovZone()
    {
        tryToDeleteSecondaryObject(LEHorizontalDragHandler.draggableType.improv_zone);
    }

    /// <summary>
    /// Plays the delete sound and removes the selected background event.
    /// </summary>
    public void deleteBGEvent()
    {
        playSFX(0, 0.5f, 0.2f);
        tryToDeleteSecondaryObject(LEHorizontalDragHandler.draggableType.background_event);
    }

    /// <summary>
    /// Removes the selected lyric and returns the editor to the editing state, leaving whatever
    /// state the lyric popup had set.
    /// </summary>
    public void deleteLyric()
    {
        playSFX(0, 0.5f, 0.2f);
        tryToDeleteSecondaryObject(LEHorizontalDragHandler.draggableType.lyric);
        current_editor_state = editorstates.editing;
    }

    /// <summary>
    /// Shared delete for lyrics, background events and improv zones: object_type picks the list and
    /// popup, index -1 means the current selection, and an undo step is recorded only for selection
    /// deletes or when force_undo_state is set, so deletes by explicit index are otherwise not
    /// undoable.
    /// </summary>
    private void tryToDeleteSecondaryObject(LEHorizontalDragHandler.draggableType object_type, int index = -1, bool force_undo_state = false)
    {
        // Set only for background events of type -100 or -101; those deletions end with
        // drawVRLanes being called to redraw the lanes.
        bool major_change = false;

        int final_index = 0;
        List<LevelEditorSecondaryObject> working_list = null;
        GameObject popup_ref = null;
        bool create_undo_state = false;

        if (force_undo_state) { create_undo_state = true; }

        if (object_type == LEHorizontalDragHandler.draggableType.lyric)
        {
            // Without an explicit index and with no lyric selected there is nothing to delete.
            if (index == -1 && currently_selected_lyric_index < 0) { return; }
            working_list = list_alllyrics;
            popup_ref = popup_lyric;
            if (index == -1)
            {
                create_undo_state = true;
                final_index = currently_selected_lyric_index;
            }
            else
            {
                final_index = index;
            }
        }
        else if (object_type == LEHorizontalDragHandler.draggableType.background_event)
        {
            if (index == -1 && currently_selected_bgevent_index < 0) { return; }
            working_list = list_allbgevents;
            popup_ref = popup_bgevent;
            if (index == -1)
            {
                create_undo_state = true;
                final_index = currently_selected_bgevent_index;
            }
            else
            {
                final_index = index;
            }

            // Checked before the object is removed, because the event type cannot be read once the
            // entry is gone.
            if (list_allbgevents[final_index]._eventtype == -100 || list_allbgevents[final_index]._eventtype == -101)
            {
                major_change = true;
            }
        }
        else if (object_type == LEHorizontalDragHandler.draggableType.improv_zone)
        {
            if (index == -1 && currently_selected_improvzone_index < 0) { return; }
            working_list = list_allimprovzones;
            popup_ref = null; // No popup for improv zones.
            if (index == -1)
            {
                create_undo_state = true;
                final_index = currently_selected_improvzone_index;
            }
            else
            {
                final_index = index;
            }
        }
        
        // Each undo record keeps the position plus the one field that kind needs for rebuilding:
        // the lyric text, the event type stored in val_change, or the zone length.
        if (create_undo_state)
        {
            undoAction new_undo_action = new undoAction();
            new_undo_action.val_pos = working_list[final_index]._position;

            if (object_type == LEHorizontalDragHandler.draggableType.lyric)
            {
                new_undo_action.type = undo_actions.undelete_lyric;
                new_undo_action.val_text = working_list[final_index]._lyrictext;
            }
            else if (object_type == LEHorizontalDragHandler.draggableType.background_event)
            {
                new_undo_action.type = undo_actions.undelete_bgevent;
                new_undo_action.val_change = working_list[final_index]._eventtype;
            }
            else if (object_type == LEHorizontalDragHandler.draggableType.improv_zone)
            {
                new_undo_action.type = undo_actions.undelete_improvzone;
                new_undo_action.val_length = working_list[final_index]._length;
            }

            all_undo_actions.Add(new_undo_action);
            refreshNextUndoTooltip();
        }

        // After removal every selection index, including the note index, is set to -1, and the
        // remaining objects in this list are renumbered so their indexes match list positions.
        LevelEditorSecondaryObject object_handle = working_list[final_index];
        Destroy(object_handle._obj);
        working_list.RemoveAt(final_index);
        currently_selected_note_index = -1;
        tooltip.clearTooltipData();
        currently_selected_lyric_index = -1;
        currently_selected_bgevent_index = -1;
        currently_selected_improvzone_index = -1;
        resetSecondaryObjectIndexes(working_list);

        // Improv zones have no popup, so popup_ref stays null and nothing is hidden for them.
        if (popup_ref != null)
        {
            hidePopup(popup_ref);
        }

        // The track info refresh uses the object_types value that matches the deleted kind.
        if (object_type == LEHorizontalDragHandler.draggableType.lyric)
        {
            updateTrackInfo(object_types.lyric);
        }
        else if (object_type == LEHorizontalDragHandler.draggableType.background_event)
        {
            updateTrackInfo(object_types.bgevent);
        }
        else if (object_type == LEHorizontalDragHandler.draggableType.improv_zone)
        {
            updateTrackInfo(object_types.improvzone);
        }

        if (major_change)
        {
            drawVRLanes();
        }
        return;
    }

    /// <summary>
    /// Renumbers every note to its list position and, in the same pass, moves the selection along
    /// with its note. Example: with old indexes 0, 1, 3 after note 2 was removed and note 3
    /// selected, the selection becomes 2; the comparison must come before the overwrite or the old
    /// index would be lost.
    /// </summary>
    private void resetAllNoteIndexes()
    {
        for (int i = 0; i < list_allnotes.Count; i++)
        {
            if (currently_selected_note_index == list_allnotes[i].note_controller.my_index)
            {
                currently_selected_note_index = i;
            }

            list_allnotes[i].note_controller.my_index = i;
        }
    }

    /// <summary>
    /// Writes the new position into both the object's script and the list entry.
    /// </summary>
    private void resetSecondaryObjectIndexes(List<LevelEditorSecondaryObject> working_list)
    {
        for (int i = 0; i < working_list.Count; i++)
        {
            LevelEditorSecondaryObject object_handle = working_list[i];
            object_handle._script.index = i;
            object_handle._index = i;
            // The modified handle is stored back into the list, so the _index change is kept even
            // if the element type is a struct.
            working_list[i] = object_handle;
        }
    }

    /// <summary>
    /// Switches the editor to typing while an input field has focus; leaving always restores
    /// editing, whatever state was active before.
    /// </summary>
    public void enterInputField(bool entering)
    {
        if (entering)
        {
            current_editor_state = editorstates.typing_in_inputfield;
        }
        else
        {
            current_editor_state = editorstates.editing;
        }
    }

    //------==Main loop==------
    private void Update()
    {
        // Keyboard input is read first so that state changes made there apply to the rest of this
        // frame.
        parseInput();

        // Stop smooth scrolling if they aren't holding down a single arrow key
        if (holding_arrowkey)
        {
            // An arrow key held past 0.3 seconds ends the stepped movement and switches to free
            // scrolling with the grid hidden.
            timer_smoothscroll += Time.deltaTime;
            if (timer_smoothscroll > 0.3f)
            {
                timer_smoothscroll = 0f;
                holding_arrowkey = false;
                current_editor_state = editorstates.free_scrolling;
                showGrid(false);
            }
        }

        // Stops audio for the trombone if it's not actively playing
        if (!trombone_audio_is_playing &&  tromb_volume_current > 0f)
        {
            // Fades at 18 volume units per second, so a tone at full volume 1.0 reaches silence in
            // about 0.056 seconds; the AudioSource itself keeps running and is silenced only
            // through its volume.
            tromb_volume_current -= (Time.deltaTime * 18.0f);
            if (tromb_volume_current < 0f) { tromb_volume_current = 0f; }
            audsource_tromb.volume = tromb_volume_current * tromb_volume_multiplier;
        }

        // Countdown for a short preview tone; when it runs out the tone stops and pitch control
        // goes back to the pointer.
        if (timer_newnotetoot > 0f)
        {
            timer_newnotetoot -= Time.deltaTime;
            if (timer_newnotetoot <= 0f)
            {
                timer_newnotetoot = 0f;
                activateTromboneAudio(false);
                trombaudio_recttransform_controller = pointer_rect;
            }
        }

        //------Autotoot control-----
        if (current_editor_state == editorstates.playing)
        {
            // During playback with autoplay on, the pointer is steered by the notes, so mouse
            // input is skipped.
            if (autotoot_active)
            {
                doAutoPlayControl();
            }
            else if (!autotoot_active)
            {
                parseMouseInput();
            }

            // Beat lines are redrawn about once per second while playing, not every frame.
            timer_beatlines += Time.deltaTime;
            if (timer_beatlines > 1f)
            {
                timer_beatlines = 0f;
                setBeatLines(-1, false);
            }
        }
        else
        {
            parseMouseInput();

            // Checks for a change to a note position.
            if (currently_selected_note_index >= 0)
            {
                // Only the selected note is polled for position changes while editing.
                list_allnotes[currently_selected_note_index].note_controller.checkForPositionUpdate();
            }
        }

        // Update tone bend each frame.
        if (trombone_audio_is_playing)
        {
            setPitchBend();
        }
    }

    /// <summary>
    /// Maps the mouse height to the pointer's vertical position, and slides the top button bar in
    /// or out depending on where the mouse is.
    /// </summary>
    private void parseMouseInput()
    {
        setSelectedGridlineTimestamp();

        float final_ypos = 0f;

        Vector3 mouse_pos = Input.mousePosition;
        // Mouse height as a fraction of the screen, clamped to 0–1 for positions outside the
        // window.
        final_ypos = mouse_pos.y / Screen.height;
        if (final_ypos < 0) { final_ypos = 0f; }
        else if (final_ypos > 1f) { final_ypos = 1f; }

        //------Check if we're hovering over the top-bar buttons, if so hide/show accordingly
        if (menu_copy.activeSelf)
        {
            // While the copy menu is open the top bar is held in its shown position.
            topbuttons_container.anchoredPosition = new Vector2(0f, -20f);
        }
        else if (topbuttons_container.gameObject.activeSelf)
        {
            // Horizontal distance from the screen centre as a fraction of the width, so 0.22 means
            // within 22% of the middle.
            float mouse_x = Mathf.Abs(((mouse_pos.x / Screen.width) - 0.5f));
            // Shows the bar only when it is hidden and settled at its resting height (above 17.9,
            // tweened toward 18), and the mouse is near the horizontal centre within the top 3% of
            // the screen; this keeps a tween that is still moving from being restarted.
            if (topbuttons_hidden && mouse_x < 0.22f && final_ypos > 0.97f && topbuttons_container.anchoredPosition.y > 17.9f)
            {
                LeanTween.moveLocalY(topbuttons_container.gameObject, -20, 0.3f).setEaseInOutQuart();
                topbuttons_container_expandicon.transform.localScale = new Vector3(1f, 1f, 1f);
                LeanTween.scaleY(topbuttons_container_expandicon, 0.0001f, 0.15f).setEaseInOutQuart();
                topbuttons_hidden = false;
            }
            else if (!topbuttons_hidden)
            {
                // Hides it again once the mouse moves sideways or below 90% of the height; the gap
                // between 0.90 and 0.97 keeps the bar from flickering at one edge, and it only
                // hides after the show tween has reached -20.
                if (mouse_x > 0.22f || final_ypos < 0.90f)
                {
                    if (topbuttons_container.anchoredPosition.y < -19.9f)
                    {
                        LeanTween.moveLocalY(topbuttons_container.gameObject, 18, 0.6f).setEaseOutBounce();
                        topbuttons_container_expandicon.transform.localScale = new Vector3(1f, 0.0001f, 1f);
                        LeanTween.scaleY(topbuttons_container_expandicon, 1f, 0.15f).setEaseInOutQuart();
                        topbuttons_hidden = true;
                    }
                }
            }
        }

        // Recentres the fraction around zero and scales it, so the full screen spans -225 to 225;
        // the clamp then limits the pointer, e.g. a mouse at 90% height gives 0.4 × 450 = 180,
        // clamped to 178.75.
        final_ypos -= 0.5f;
        final_ypos *= 450f;

        final_ypos = Mathf.Clamp(final_ypos, -178.75f, 178.75f);

        // Locks the pointer to semitones when the user is hovering in the editing state, but has the setting enabled.
        if (lock_to_semitones && current_editor_state == editorstates.editing)
        {
            // With semitone lock on while editing, the height is snapped to one_half_step
            // increments and the unsnapped assignment below is skipped.
            pointer_rect.anchoredPosition = new Vector3(left_bounds_xpos, snapToIncrementValue(final_ypos, one_half_step));
            return;
        }
        else if (!lock_to_semitones || current_editor_state == editorstates.playing)
        {
            pointer_rect.anchoredPosition = new Vector3(left_bounds_xpos, final_ypos);
        }
    }

    /// <summary>
    /// Starts playback: syncs and plays any custom background video, clears the grid and selection,
    /// picks the first note at or after the current beat for autoplay, and then enters the playing
    /// state.
    /// </summary>
    public void beginPlayingTrack()
    {
        if (loaded_bgvid_filepath != string.Empty && bgvid_custom.enabled)
        {
            // The video time is set before Play so it starts at the same point as the current
            // beat.
            syncBGVid();
            bgvid_custom.Play();
        }

        trombaudio_additional_tone_offset = 0f;
        showGrid(false);
        deselectEverything();
        findNextNoteToTrack();

        if (autotoot_active)
        {
            autotoot_indicator.SetActive(true);
        }
        else
        {
            autotoot_indicator.SetActive(false);
        }
        
        current_editor_state = editorstates.playing;
    }

    /// <summary>
    /// Moves the custom video to the timestamp of current_beat; does nothing when no video is
    /// loaded or the player is disabled.
    /// </summary>
    private void syncBGVid()
    {
        if (loaded_bgvid_filepath != string.Empty && bgvid_custom.enabled)
        {
            bgvid_custom.time = convertBeatToTimestamp(current_beat);
        }
    }

    /// <summary>
    /// Pauses rather than stops the video so it can be re-synced on the next start, silences the
    /// trombone and returns to editing with the grid shown.
    /// </summary>
    public void stopPlayingTrack()
    {
        if (loaded_bgvid_filepath != string.Empty && bgvid_custom.enabled)
        {
            bgvid_custom.Pause();
        }

        autotoot_currentlyplaying = false;
        autotoot_indicator.SetActive(false);
        activateTromboneAudio(false);
        autotoot_currentlyplaying = false;
        current_editor_state = editorstates.editing;
        showGrid(true);
    }

    /// <summary>
    /// Finds the first note, in list order, whose start is at or after current_beat; leaves -1 when
    /// none qualify, which makes doAutoPlayControl do nothing.
    /// </summary>
    private void findNextNoteToTrack()
    {
        note_index_to_track = -1;

        for (int i = 0; i < list_allnotes.Count; i++)
        {
            if (list_allnotes[i].note_controller.val_startpos >= current_beat)
            {
                note_index_to_track = i;
                next_tracked_note = list_allnotes[i];
                return;
            }
        }
    }

    /// <summary>
    /// Drives autoplay once per frame: starts the tone at a note's start, moves to the next note at
    /// its end and in between moves the pointer along the note's slope.
    /// </summary>
    private void doAutoPlayControl()
    {
        if (note_index_to_track < 0) { return; }
        // The current beat is derived from how far the level container has scrolled, measured at
        // the pointer's x position.
        float position_current = convertXPosToBeat((-full_level_container_rect.anchoredPosition.x + left_bounds_xpos));
        const float audio_start_offset = 0f; // In beats; useful if the audio samples are late.

        // Start audio if we're touching the start of a note, and it hasn't already started.
        if (position_current >= next_tracked_note.note_controller.val_startpos - audio_start_offset && !autotoot_currentlyplaying)
        {
            // Snaps the pointer to the note's start height before starting the tone, so
            // beginNewTromboneNote picks the clip for that height.
            pointer_rect.anchoredPosition = new Vector3(left_bounds_xpos, next_tracked_note.note_controller.rectTransform_parent.anchoredPosition.y);
            activateTromboneAudio(true);
            autotoot_currentlyplaying = true;
        }
        // Moves to the next note (or ends playback if there aren't any more notes) if we're at the end of the current note.
        else if (autotoot_currentlyplaying && position_current >= (next_tracked_note.note_controller.val_startpos + next_tracked_note.note_controller.val_length))
        {
            // Past the last note autoplay stops and note_index_to_track becomes -1, so later
            // frames return at once.
            if (note_index_to_track + 1 >= list_allnotes.Count)
            {
                activateTromboneAudio(false);
                note_index_to_track = -1;
                autotoot_currentlyplaying = false;
            }
            else
            {
                bool currently_slurring = false;

                // Notes that touch within a small tolerance are treated as a slur.
                if (Mathf.Abs(list_allnotes[note_index_to_track + 1].note_controller.val_startpos - (list_allnotes[note_index_to_track].note_controller.val_startpos + list_allnotes[note_index_to_track].note_controller.val_length)) <= 0.0001f)
                {
                    currently_slurring = true;
                }

                if (!currently_slurring)
                {
                    activateTromboneAudio(false);
                }

                // Progress to the next note.
                note_index_to_track++;

                next_tracked_note = list_allnotes[note_index_to_track];
                autotoot_currentlyplaying = false;
            }

            autotoot_currentlyplaying = false;
        }

        if (autotoot_currentlyplaying)
        {
            // Fraction of the way through the note. Example: a note starting at beat 8 with length
            // 2 at position 9 gives 0.5, halfway along the eased path between its start and end
            // heights.
            float position_in_note = (position_current - next_tracked_note.note_controller.val_startpos) / next_tracked_note.note_controller.val_length;
            float point_y = easeInOutVal(position_in_note, next_tracked_note.note_controller.rectTransform_parent.anchoredPosition.y,
                next_tracked_note.note_controller.rectTransform_dottwo.anchoredPosition.y, 1f);
            pointer_rect.anchoredPosition = new Vector3(left_bounds_xpos, point_y);
        }
    }

    /// <summary>
    /// Moves the selection by increment notes. With nothing selected it first picks a note near the
    /// current beat (forward scan for 1, backward scan for -1) with a pop-in scale effect and stops
    /// there; otherwise it moves from the selected note and scrolls the playhead by the beat gap.
    /// </summary>
    public void selectNextNote(int increment = 1)
    {
        bool first_select = false;
        if (currently_selected_note_index == -1 && list_allnotes.Count == 0) { return; }
        else if (currently_selected_note_index == -1 && list_allnotes.Count > 0)
        {
            first_select = true;

            if (increment == 1)
            {
                for (int i = 0; i < list_allnotes.Count; i++)
                {
                    if (list_allnotes[i].note_controller.val_startpos >= current_beat)
                    {
                        // my_index is used directly as a list position, which relies on
                        // resetAllNoteIndexes having kept the two in step.
                        currently_selected_note_index = list_allnotes[i].note_controller.my_index;
                        list_allnotes[currently_selected_note_index].note_gameobject.transform.localScale = new Vector3(1f, 4f, 1f);
                        LeanTween.scaleY(list_allnotes[currently_selected_note_index].note_gameobject, 1f, 0.14f).setEaseOutBack();
                        break;
                    }
                }

                // No note at or after the current beat means nothing is selected.
                if (currently_selected_note_index < 0) { return; }
            }
            else if (increment == -1)
            {
                for (int i = list_allnotes.Count - 1; i >= 0; i--)
                {
                    if (list_allnotes[i].note_controller.val_startpos <= current_beat)
                    {
                        currently_selected_note_index = list_allnotes[i].note_controller.my_index;
                        list_allnotes[currently_selected_note_index].note_gameobject.transform.localScale = new Vector3(1f, 4f, 1f);
                        LeanTween.scaleY(list_allnotes[currently_selected_note_index].note_gameobject, 1f, 0.14f).setEaseOutBack();
                        break;
                    }
                }

                if (currently_selected_note_index < 0) { return; }
            }
        }

        // Runs before the step, so the note being left is brought on screen first.
        centerNoteIfOffscreen();

        // Go forward/backward a note.
        if (!first_select)
        {
            int new_index = currently_selected_note_index + increment;
            if (new_index >= list_allnotes.Count || new_index < 0)
            {
                //Bounds check
                return;
            }
            // Beat gap between the two notes; dividing by current_time_interval turns it into the
            // amount passed to adjustPlayheadPos. Example: moving from beat 4 to beat 6 with an
            // interval of 0.5 passes 4.
            float final_beat_offset = (list_allnotes[new_index].note_controller.val_startpos
                - list_allnotes[currently_selected_note_index].note_controller.val_startpos);

            // Every note is deselected before the new one is selected, so only one note shows as
            // selected.
            deselectAllNotes();
            list_allnotes[new_index].note_controller.selectNote(true, false);
            list_allnotes[new_index].note_gameobject.transform.localScale = new Vector3(1f, 2.5f, 1f);
            LeanTween.scaleY(list_allnotes[new_index].note_gameobject, 1f, 0.14f).setEaseOutBack();
            if (!first_select)
            {
                adjustPlayheadPos(final_beat_offset / current_time_interval, true);
            }
        }
        else
        {
            list_allnotes[currently_selected_note_index].note_controller.selectNote(true, false);
        }
    }

    /// <summary>
    /// Works out the selected note's x on screen from the container offset plus the note's local x;
    /// outside 0–650 it moves the playhead so the note lands 160 units in from the left edge.
    /// </summary>
    public void centerNoteIfOffscreen()
    {
        float currently_selected_note_xpos = level_container.transform.localPosition.x + list_allnotes[currently_selected_note_index].note_gameobject.transform.localPosition.x;

        if (currently_selected_note_xpos < 0 || currently_selected_note_xpos > 650)
        {
            adjustPlayheadPos((convertXPosToBeat(currently_selected_note_xpos - 60 - 100) / current_time_interval), false);
        }
    }

    /// <summary>
    /// Toggles the trombone volume slider between 0 and 10, with a higher-pitched sound when
    /// turning it back on.
    /// </summary>
    public void clickTrombMuteButton()
    {
        if (settings_sld_tromb_vol.value > 0)
        {
            playSFX(0, 0.21f, 0.5f);
            settings_sld_tromb_vol.value = 0f;
            changeTrombVol(false);
        }
        else
        {
            playSFX(0, 0.21f, 1.0f);
            settings_sld_tromb_vol.value = 10f;
            changeTrombVol(false);
        }
    }

    /// <summary>
    /// Slider value 0–10 maps to a multiplier of 0–1. The icon's alpha is clamped to at least 0.25
    /// so it stays visible when muted, and the feedback sound's pitch rises with the value.
    /// </summary>
    public void changeTrombVol(bool play_sound = true)
    {
        if (play_sound) { playSFX(0, 0.05f, 1.1f + (settings_sld_tromb_vol.value * 0.11f)); }
        icon_tromb.color = new Color(0.95f, 0.22f, 0.35f, Mathf.Clamp(settings_sld_tromb_vol.value, 0.25f, 1.0f));
        tromb_volume_multiplier = settings_sld_tromb_vol.value * 0.1f;
    }

    /// <summary>
    /// Starting only works from silence: it resets volume to full, picks and starts a clip, and
    /// flashes the pointer glow unless hide_glow is set. Stopping clears the flag and the glow; the
    /// fade happens later in Update.
    /// </summary>
    public void activateTromboneAudio(bool start, bool hide_glow = false)
    {
        if (start && !trombone_audio_is_playing)
        {
            trombone_audio_is_playing = true;
            tromb_volume_current = 1f;
            audsource_tromb.volume = tromb_volume_current * tromb_volume_multiplier;

            beginNewTromboneNote();
            
            if (!hide_glow)
            {
                // Cancels any running glow tween first so the flash always begins at 0.65.
                LeanTween.cancel(pointer_glow.gameObject);
                pointer_glow.alpha = 0.65f;
                LeanTween.alphaCanvas(pointer_glow, 0.25f, 0.1f).setEaseOutQuart();
            }
        }
        // Fade audio when turning off trombone playback
        else if (!start && trombone_audio_is_playing)
        {
            trombone_audio_is_playing = false;
            LeanTween.cancel(pointer_glow.gameObject);
            pointer_glow.alpha = 0f;
        }
    }

    private void beginNewTromboneNote()
    {
        // The clip is picked from whichever of the 15 note lines is closest to the controlling
        // rect's height, and that line's height becomes the reference that setPitchBend bends away
        // from.
        int final_clip = findIndexOfClosestNoteLine();

        //half floats are annoying, just do absolute comparison of closest point
        tromb_starting_ypos = all_noteline_rects[final_clip].anchoredPosition.y;

        audsource_tromb.clip = clips_tromb.tclips[Mathf.Abs(final_clip - 14)];
        audsource_tromb.time = 0f;
        audsource_tromb.Play();
    }

    /// <summary>
    /// Linear search over the 15 note lines for the smallest vertical distance to the controlling
    /// rect's height minus trombaudio_additional_tone_offset, the same adjusted height setPitchBend
    /// uses. Ties keep the lower index.
    /// </summary>
    private int findIndexOfClosestNoteLine()
    {
        float smallest_difference = 9999f;
        int index_of_smallest = 0;
        for (int i = 0; i < 15; i++)
        {
            float val = Mathf.Abs(all_noteline_rects[i].anchoredPosition.y - trombaudio_recttransform_controller.anchoredPosition.y + trombaudio_additional_tone_offset);
            if (val < smallest_difference)
            {
                smallest_difference = val;
                index_of_smallest = i;
            }
        }

        return index_of_smallest;
    }

    /// <summary>
    /// Sets playback pitch to 2 raised to the vertical distance from the starting line times 1/165,
    /// clamped to 0.01–4. Example: 165 units above the start line gives exponent 1 and doubles the
    /// pitch, while 165 units below halves it.
    /// </summary>
    private void setPitchBend()
    {
        // A missing controller falls back to the mouse pointer with no tone offset.
        if (trombaudio_recttransform_controller == null)
        {
            trombaudio_recttransform_controller = pointer_rect;
            trombaudio_additional_tone_offset = 0f;
        }

        float tone_difference = (tromb_starting_ypos - (trombaudio_recttransform_controller.anchoredPosition.y - trombaudio_additional_tone_offset)) * -0.00606060606f;

        float final_pitch = Mathf.Clamp(Mathf.Pow(2f, tone_difference), 0.01f, 4f);

        // Once playback is within the last second of the clip, it jumps back to the 1 second mark
        // so a held tone keeps sounding.
        if (audsource_tromb.time > audsource_tromb.clip.length - 1f) { audsource_tromb.time = 1f; }
        audsource_tromb.pitch = final_pitch;
    }

    /// <summary>
    /// Shows the popup text for message in either error style (style objects 0 and 1) or
    /// confirmation style (2 and 3), and for copy, paste and multi-delete messages fills the
    /// &lt;X&gt; placeholder with the matching count.
    /// </summary>
    public void showErrorOrConfirmation(popup_messagetypes message, bool confirmation_style = false)
    {
        string final_message = "";

        if (confirmation_style)
        {
            error_popup_styles[0].SetActive(false);
            error_popup_styles[1].SetActive(false);
            error_popup_styles[2].SetActive(true);
            error_popup_styles[3].SetActive(true);
        }
        else
        {
            error_popup_styles[0].SetActive(true);
            error_popup_styles[1].SetActive(true);
            error_popup_styles[2].SetActive(false);
            error_popup_styles[3].SetActive(false);
        }


        final_message = error_text[message];
        int multi_note_replace = -1;

        // Copy-all and paste both report notes plus secondaries; message types not listed here
        // leave the text unchanged.
        if (message == popup_messagetypes.conf_copy_all)
        {
            multi_note_replace = list_copiednotes.Count + list_copiedsecondaries.Count;
        }
        else if (message == popup_messagetypes.conf_copy_notes)
        {
            multi_note_replace = list_copiednotes.Count;
        }
        else if (message == popup_messagetypes.conf_deleted_mult_notes)
        {
            multi_note_replace = list_notes_to_delete.Count;
        }
        else if (message == popup_messagetypes.conf_copy_secondaries)
        {
            multi_note_replace = list_copiedsecondaries.Count;
        }
        else if (message == popup_messagetypes.conf_paste)
        {
            multi_note_replace = list_copiednotes.Count + list_copiedsecondaries.Count;
        }

        if (!confirmation_style)
        {
            // Only the error style plays a sound.
            playSFX(10, 0.5f, 1.1f);
        }

        error_popup.SetActive(true);
        txt_error_popup.text = final_message;
        if (multi_note_replace > -1)
        {
            txt_error_popup.text = final_message.Replace("<X>", multi_note_replace.ToString());
        }
        // Cancelling first lets a new message interrupt the previous one's pending hide chain. The
        // popup starts squashed, wobbles on Z, grows over 0.12 seconds, holds for 2 seconds, then
        // collapses and deactivates.
        LeanTween.cancel(error_popup);
        error_popup.transform.localScale = new Vector3(0.0001f, 2f, 1f);
        error_popup.transform.localEulerAngles = new Vector3(0, 0, -3f);
        LeanTween.rotateZ(error_popup, 0, 0.05f).setEaseLinear().setLoopPingPong().setRepeat(5);
        LeanTween.scale(error_popup, new Vector3(1f, 1f, 1f), 0.12f).setEaseOutQuart().setOnComplete(() => {
            LeanTween.scaleY(error_popup, 0.001f, 0.12f).setEaseInQuart().setDelay(2f).setOnComplete(() => {
                error_popup.SetActive(false);
            });
            });
    }

    /// <summary>
    /// Briefly shows the undo description for the action's type, using the same wobble and grow
    /// animation as the error popup but held for 1.25 seconds.
    /// </summary>
    private void showUndoConfirmation(undoAction undo_action)
    {
        string final_message = undo_descriptions[undo_action.type];

        undo_popup.SetActive(true);
        txt_undo_popup.text = final_message;
        LeanTween.cancel(undo_popup);
        undo_popup.transform.localScale = new Vector3(0.0001f, 2f, 1f);
        undo_popup.transform.localEulerAngles = new Vector3(0, 0, -3f);
        LeanTween.rotateZ(undo_popup, 0, 0.05f).setEaseLinear().setLoopPingPong().setRepeat(5);
        LeanTween.scale(undo_popup, new Vector3(1f, 1f, 1f), 0.12f).setEaseOutQuart().setOnComplete(() => {
            LeanTween.scaleY(undo_popup, 0.001f, 0.12f).setEaseInQuart().setDelay(1.25f).setOnComplete(() => {
                undo_popup.SetActive(false);
            });
        });
    }

    /// <summary>
    /// Showing the tone labels pops them in one after another, each delayed by 8 ms more than the
    /// previous; hiding them deactivates all labels at once.
    /// </summary>
    public void clickToggleToneDisplay()
    {
        settings_tog_displaytones.toggleCheck();
        if (settings_tog_displaytones.is_checked)
        {
            for (int i = 0; i < tone_labels.Length; i++)
            {
                LeanTween.cancel(tone_labels[i]);
                tone_labels[i].SetActive(true);
                tone_labels[i].transform.localScale = new Vector3(4f, 0.0001f, 1f);
                LeanTween.scale(tone_labels[i], new Vector3(1f, 1f, 1f), 0.1f).setDelay((float)i * 0.008f).setEaseOutQuart();
            }

            playSFX(0, 0.25f, 1f);
        }
        else
        {
            foreach (GameObject scoregameobject in tone_labels)
            {
                scoregameobject.SetActive(false);
            }

            playSFX(0, 0.25f, 0.7f);
        }
    }

    /// <summary>
    /// Refuses with an error popup when no song audio is loaded, since the waveform is read from
    /// that clip.
    /// </summary>
    public void clickShowWaveForm()
    {
        if (!jukebox_script.audio_loaded)
        {
            showErrorOrConfirmation(popup_messagetypes.no_audio_loaded);
            return;
        }

        playSFX(9, 0.35f, 0.35f);
        doSuccessEffect();
        genWaveForm();
    }

    /// <summary>
    /// Turning the grid on also redraws the beat lines.
    /// </summary>
    public void clickShowGridToggle()
    {
        settings_tog_showgrid.toggleCheck();
        if (settings_tog_showgrid.is_checked)
        {
            showGrid(true);
            setBeatLines(-1, true);
            playSFX(0, 0.25f, 2f);
        }
        else
        {
            showGrid(false);
            playSFX(0, 0.25f, 1.7f);
        }
    }

    /// <summary>
    /// The feedback pitch reflects the state after toggling.
    /// </summary>
    public void clickAutoTootToggle()
    {
        toggleAutoToot();
        if (autotoot_active)
        {
            playSFX(0, 0.25f, 1f);
        }
        else
        {
            playSFX(0, 0.25f, 0.7f);
        }
    }

    /// <summary>
    /// Builds a new waveform texture starting at the current beat. Calls made while the display is
    /// squashed below 0.99 of its height, such as during its grow animation, are ignored.
    /// </summary>
    public void genWaveForm(bool show_animation = true)
    {
        if (waveform_display.transform.localScale.y < 0.99f)
        {
            return;
        }

        waveform_display.gameObject.SetActive(true);
        waveform_display.enabled = true;
        waveform_display.color = new Color(1f, 1f, 1f, 0.5f);

        waveform_display.texture = GetWaveform(waveform_display);

        if (show_animation)
        {
            LeanTween.cancel(waveform_display.gameObject);
            // Starts flat and grows over 0.3 seconds after a 0.15-second delay.
            waveform_display.transform.localScale = new Vector3(1f, 0.00001f, 1f);
            LeanTween.scale(waveform_display.gameObject, new Vector3(1f, 1f, 1f), 0.3f).setDelay(0.15f).setEaseOutBounce();
            playSFX(7, 0.25f, 1.25f);
            doSuccessEffect();
        }
        btn_clear_waveform.SetActive(true);
    }

    /// <summary>
    /// Drops the texture reference and hides both the display and its clear button.
    /// </summary>
    public void clearWaveForm(bool show_animation = true)
    {
        waveform_display.texture = null;
        waveform_display.gameObject.SetActive(false);
        if (show_animation)
        {
            playSFX(0, 0.5f, 0.2f);
        }
        btn_clear_waveform.SetActive(false);
    }

    /// <summary>
    /// Renders about 6400 x-units' worth of song audio from the current beat into a 2048×1024
    /// texture: one sample every packSize samples, drawn as a vertical bar mirrored around the
    /// middle row.
    /// </summary>
    private Texture2D GetWaveform(RawImage waveform_img)
    {
        waveform_img.GetComponent<RectTransform>().anchoredPosition = new Vector2(convertBeatToXpos(current_beat) - 1f, 0); // offset 1px to cover gridlines

        // Covered span in beats, turned into seconds and then into a sample count with the clip's
        // frequency.
        float width = convertXPosToBeat(1600 * 4);

        float time = convertBeatToTimestamp(width);
        AudioClip audioClip = jukebox_script.music_audiosource.clip;
        int TEX_HEIGHT = 1024;
        int TEX_WIDTH = 2048;
        Color backCol = new Color(0, 0, 0, 0);
        Color waveCol = new Color(0.95f, 0.22f, 0.35f, 0.5f);
        int mid = Mathf.RoundToInt(TEX_HEIGHT * 0.5f);
        float scale = TEX_HEIGHT;
        Texture2D tex = new Texture2D(TEX_WIDTH, TEX_HEIGHT, TextureFormat.RGBA32, false);
        float[] waveData = new float[TEX_WIDTH];
        int samplesCount = Mathf.RoundToInt(time * audioClip.frequency);
        float[] samples = new float[samplesCount];
        // The read starts at the current beat's timestamp plus the jukebox's extra offset, so the
        // picture lines up with what is heard.
        int samplesPosition = Mathf.RoundToInt(((convertBeatToTimestamp(current_beat) + jukebox_script.additional_offset)) * audioClip.frequency);
        audioClip.GetData(samples, samplesPosition);
        // Stride between plotted samples. Example: 96,000 samples over 2048 columns reads every
        // 46th sample.
        int packSize = (samplesCount / TEX_WIDTH);
        for (int w = 0; w < TEX_WIDTH; w++)
        {
            waveData[w] = Mathf.Abs(samples[w * packSize]);
        }
        // Every pixel is cleared to transparent first, since a new texture's contents are not set.
        for (int x = 0; x < TEX_WIDTH; x++)
        {
            for (int y = 0; y < TEX_HEIGHT; y++)
            {
                tex.SetPixel(x, y, backCol);
            }
        }
        for (int x = 0; x < TEX_WIDTH; x++)
        {
            // Bar half-height is the absolute sample value times 1024, so an amplitude of 0.25
            // reaches 256 pixels above and below row 512.
            for (int y = 0; y < waveData[x] * scale; y++)
            {
                tex.SetPixel(x, mid + y, waveCol);
                tex.SetPixel(x, mid - y, waveCol);
            }
        }
        // Apply uploads the SetPixel changes; without it the texture would not show them.
        tex.Apply();

        return tex;
    }

    /// <summary>
    /// Keeps play_audio_on_click in step with the toggle's new state.
    /// </summary>
    public void clickPlayTromboneOnClick()
    {
        settings_tog_playsoundsonclick.toggleCheck();
        if (settings_tog_playsoundsonclick.is_checked)
        {
            play_audio_on_click = true;
            playSFX(0, 0.25f, 1f);
        }
        else
        {
            play_audio_on_click = false;
            playSFX(0, 0.25f, 0.7f);
        }
    }

    /// <summary>
    /// Forces the custom cursor on or off to match the toggle.
    /// </summary>
    public void clickCustomCursor()
    {
        settings_tog_customcursor.toggleCheck();
        if (settings_tog_customcursor.is_checked)
        {
            cursor_script.forceCursorOnOrOff(true);
            playSFX(0, 0.25f, 1f);
        }
        else
        {
            cursor_script.forceCursorOnOrOff(false);
            playSFX(0, 0.25f, 0.7f);
        }
    }

    /// <summary>
    /// lock_to_semitones is read by parseMouseInput, which snaps the pointer only in the editing
    /// state.
    /// </summary>
    public void clickToggleSemitoneLock()
    {
        settings_tog_semitonelock.toggleCheck();
        if (settings_tog_semitonelock.is_checked)
        {
            playSFX(0, 0.25f, 1f);
            lock_to_semitones = true;
        }
        else
        {
            playSFX(0, 0.25f, 0.7f);
            lock_to_semitones = false;
        }
    }

    /// <summary>
    /// Shows or hides the default background image container.
    /// </summary>
    public void clickToggleBG()
    {
        settings_tog_showbg.toggleCheck();
        if (settings_tog_showbg.is_checked)
        {
            playSFX(0, 0.25f, 1f);
            bgimage_default_container.SetActive(true);
        }
        else
        {
            playSFX(0, 0.25f, 0.7f);
            bgimage_default_container.SetActive(false);
        }
    }

    /// <summary>
    /// Turning autoplay off silences the tone and clears its playing flag. Turning it on picks the
    /// next note from the current beat and shows the indicator only when already playing; otherwise
    /// beginPlayingTrack shows it later.
    /// </summary>
    public void toggleAutoToot()
    {
        if (autotoot_active)
        {
            settings_tog_autotoot.forceOnOrOff(false);
            autotoot_indicator.SetActive(false);
            activateTromboneAudio(false, false);
            autotoot_active = false;
            autotoot_currentlyplaying = false;
        }
        else if (!autotoot_active)
        {
            findNextNoteToTrack();
            settings_tog_autotoot.forceOnOrOff(true);
            if (current_editor_state == editorstates.playing)
            {
                autotoot_indicator.SetActive(true);
            }
            else if  (current_editor_state == editorstates.editing)
            {
                autotoot_currentlyplaying = false;
            }
            autotoot_active = true;
        }
    }

    /// <summary>
    /// Switches to panel 4 and blocks editor input until returnFromUploader restores the editing
    /// state.
    /// </summary>
    public void openWorkshopUploader()
    {
        clickPanelButton(4);
        current_editor_state = editorstates.no_input_allowed;
        workshop_uploader.openWorkshopUploader(true);
    }

    public void returnFromUploader()
    {
        current_editor_state = editorstates.editing;
    }
}
