/*
 * Creates notes and improv zones, either at the mouse, at the playhead or from given values, and
 * keeps the note list sorted by x with indexes and slide connections to match. Positions are
 * stored in beats and drawn in canvas x, converted through lvl_spacing. A zoom or spacing change
 * therefore has to redraw beat lines, every object, the endpoint and the playhead, in that order.
 * Playhead moves scroll the level container, move the timeline marker and seek the jukebox audio.
 * The ready_to_animate flag blocks further moves while a scroll tween is running. Settings
 * handlers for tempo, endpoint, colours, time signature and zoom, plus a max-score estimate, share
 * the same level fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class LevelEditorController : MonoBehaviour
{
    public void clickNewNote()
    {
        // The -1 sentinels make createNewNote treat this as an interactive placement: the note
        // goes at the playhead, takes its pitch from the pointer, plays a tone and is selected.
        createNewNote(-1f, -1f, 0f, 0f, true, true, true);
    }

    public void doSuccessEffect()
    {
        rainbow_effect.transform.parent.gameObject.SetActive(true);
        // The effect starts at -flyOffPoint and slides to +flyOffPoint, so it crosses the whole
        // canvas; ultrawide screens need the longer travel to leave the view.
        float flyOffPoint = 1550;
        if (GlobalVariables.ultrawidescreen)
        {
            flyOffPoint = 2000f;
        }
        rainbow_effect.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(-flyOffPoint, 0, 0);
        // The parent is hidden again only in the completion callback, after the 0.5 s slide that
        // starts after a 0.1 s delay.
        LeanTween.moveLocalX(rainbow_effect, flyOffPoint, 0.5f).setDelay(0.1f).setEaseLinear().setOnComplete(() =>
        {
            rainbow_effect.transform.parent.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// A start_pos of -1 means interactive creation, taking position and pitch from the playhead or
    /// mouse. A length of -1 means the default of one grid step. Both start_pos and length are in
    /// canvas x units, not beats.
    /// </summary>
    public void createNewNote(float start_pos = -1, float length = -1, float starting_pitch = 0f, float change = 0f, bool create_undo_state = true, bool force_animate_in = false, bool make_at_playhead = false)
    {
        LevelEditorNote newnote = new LevelEditorNote();
        bool isAct = false;

        if (start_pos == -1)
        {
            isAct = true;
            if (make_at_playhead)
            {
                // Negating the container's scroll, offset by left_bounds_xpos, gives the content x
                // under the playhead. For example, a container at -500 with left bounds 100 gives
                // start_pos 600.
                start_pos = -1 * (level_container.transform.localPosition.x - left_bounds_xpos);
            }
            else
            {
                // Converts the mouse to canvas x as a fraction of screen width times
                // canvas_x_scale, removes the scroll, then snaps to current_editor_length, the
                // grid step in x.
                start_pos = snapToIncrementValue(Input.mousePosition.x / Screen.width * canvas_x_scale - level_container.transform.localPosition.x, current_editor_length);
            }
            starting_pitch = pointer_rect.anchoredPosition.y;
            if (lock_to_semitones)
            {
                starting_pitch = snapToIncrementValue(starting_pitch, one_half_step);
            }
        }
        if (length == -1)
        {
            // Default length is one grid step, but at least an eighth of a beat. With lvl_spacing
            // 100 and a step of 6.25, it is clamped up to 12.5.
            length = Mathf.Clamp(current_editor_length, 1f / 8 * lvl_spacing, 999);
        }

        bool overlap = false;
        // A note counts as overlapping only if it has the same start beat and exactly the same
        // pitch; any small float difference lets both exist.
        foreach (LevelEditorNote n in list_allnotes)
        {
            if (convertXPosToBeat(start_pos) == n.note_controller.val_startpos && starting_pitch == n.note_controller.rectTransform_parent.anchoredPosition.y)
            {
                overlap = true;
                break;
            }
        }
        if (overlap)
        {
            showErrorOrConfirmation(popup_messagetypes.note_overlap, false);
            // Rejected notes leave no object and no undo entry behind.
            return;
        }

        if (isAct)
        {
            trombaudio_additional_tone_offset = 0f;
            activateTromboneAudio(true, false);
            // Interactive creation plays a preview tone on the trombone audio and sets
            // timer_newnotetoot to 0.08.
            timer_newnotetoot = 0.08f;
        }

        GameObject obj = Instantiate(prefab_note, notes_container);

        obj.transform.localPosition = new Vector3(start_pos, starting_pitch, 0);

        if (isAct || force_animate_in)
        {
            // Starts stretched to four times its height and bounces down to normal size.
            obj.transform.localScale = new Vector3(1, 4, 1);
            LeanTween.scaleY(obj, 1, 0.2f).setEaseOutBounce();
        }

        newnote.note_gameobject = obj;
        newnote.note_controller = obj.GetComponent<SingleNoteController>();
        newnote.note_controller.note_designer.setColorScheme(lvl_color1.r, lvl_color1.g, lvl_color1.b, lvl_color2.r, lvl_color2.g, lvl_color2.b);
        // This index is only the append position; the sort and reindex below replace it with the
        // sorted position.
        newnote.note_controller.my_index = list_allnotes.Count;
        // The second point sits length to the right and change above the start. renderNoteLine
        // reads this child's position, so it must be set before the line is drawn.
        newnote.note_controller.rectTransform_dottwo.anchoredPosition3D = new Vector3(length, change, 0);
        newnote.note_controller.calculatePositionValues();

        renderNoteLine(newnote);
        list_allnotes.Add(newnote);

        deselectAllNotes();

        // Sorting then reindexing makes list order and my_index follow start x. The slide check
        // and the undo entry below rely on this sorted index.
        sortListByXPosition(list_allnotes);
        resetAllNoteIndexes();
        updateTrackInfo(object_types.note);

        if (isAct)
        {
            newnote.note_controller.selectNote(true, false);
        }

        // A length of 1/16 beat or less becomes a tap note. With lvl_spacing 100, a length of 6.25
        // gives exactly 0.0625.
        if (convertXPosToBeat(length) <= 0.0625f)
        {
            newnote.note_controller.setToTapNote(true);
        }

        checkForSlideConnections(newnote.note_controller.my_index);

        if (create_undo_state)
        {
            // The undo for a creation is deleting the note at its sorted index.
            undoAction ua = new undoAction { type = undo_actions.delete_note, val_index = newnote.note_controller.my_index };
            all_undo_actions.Add(ua);
            refreshNextUndoTooltip();
        }
    }

    /// <summary>
    /// Despite its name, position_in_beats holds an x position once the branch below has run, on
    /// either path.
    /// </summary>
    private void createNewImprovZone(float position_in_beats = -1f, float length = -1f, bool create_undo_state = true)
    {
        bool isAct = false;
        if (position_in_beats == -1f)
        {
            isAct = true;
            position_in_beats = snapToIncrementValue(Input.mousePosition.x / Screen.width * canvas_x_scale - level_container.transform.localPosition.x, current_editor_length);
        }
        else
        {
            position_in_beats = convertBeatToXpos(position_in_beats);
        }


        bool overlap = false;
        foreach (LevelEditorSecondaryObject sec in list_allimprovzones)
        {
            // Overlap is judged by start beat alone. Calls that are not interactive return without
            // a popup.
            if (convertXPosToBeat(position_in_beats) == sec._position)
            {
                overlap = true;
                break;
            }
        }
        if (overlap)
        {
            if (isAct)
            {
                showErrorOrConfirmation(popup_messagetypes.improvzone_overlap, false);
            }
            return;
        }

        LevelEditorSecondaryObject newsec = new LevelEditorSecondaryObject();
        GameObject obj = Instantiate(prefab_improvzone, lyrics_container);

        obj.transform.localPosition = new Vector3(position_in_beats, 0, 0);

        if (isAct)
        {
            // Grows from near-zero height so a new interactive zone visibly pops open.
            obj.transform.localScale = new Vector3(1, 0.0001f, 1);
            LeanTween.scaleY(obj, 1, 0.16f).setEaseOutBounce();
        }

        newsec._obj = obj;
        // These lookups rely on the prefab's child layout. Child 0 holds the text and drag handler
        // (its child 2) and the selected-state object (its child 3). Child 1 is the second handle,
        // which also has a selected-state child 3.
        newsec._text1 = newsec._obj.transform.GetChild(0).GetChild(2).GetComponent<Text>();
        newsec._rect = newsec._obj.GetComponent<RectTransform>();
        newsec._rect_handletwo = newsec._obj.transform.GetChild(1).GetComponent<RectTransform>();
        newsec._script = newsec._obj.transform.GetChild(0).GetChild(2).GetComponent<LEHorizontalDragHandler>();
        newsec._position = convertXPosToBeat(newsec._rect.anchoredPosition.x);
        newsec._selectedstate_obj = newsec._obj.transform.GetChild(0).GetChild(3).gameObject;
        newsec._selectedstate_objtwo = newsec._obj.transform.GetChild(1).GetChild(3).gameObject;

        if (isAct)
        {
            // Interactive zones default to 2 beats long, with the second handle placed that far to
            // the right, and start out shown as selected.
            newsec._rect_handletwo.anchoredPosition3D = new Vector3(convertBeatToXpos(2f), 0, 0);
            newsec._length = 2f;

            newsec._selectedstate_obj.SetActive(true);
            newsec._selectedstate_objtwo.SetActive(true);

            playSFX(4, 0.5f, 0.8f);
        }
        else
        {
            newsec._length = length;
            newsec._rect_handletwo.anchoredPosition3D = new Vector3(convertBeatToXpos(length), 0, 0);
        }

        list_allimprovzones.Add(newsec);

        sortSecondaryListByXPosition(list_allimprovzones);
        resetSecondaryObjectIndexes(list_allimprovzones);
        // The index is read after resetSecondaryObjectIndexes, so it is the zone's sorted
        // position; the undo entry below depends on that.
        currently_selected_improvzone_index = newsec._script.index;

        if (isAct)
        {
            deselectAllNotes();
        }
        updateTrackInfo(object_types.improvzone);

        if (create_undo_state)
        {
            undoAction ua = new undoAction { type = undo_actions.delete_improvzone, val_index = newsec._script.index };
            all_undo_actions.Add(ua);
            refreshNextUndoTooltip();
        }
    }

    private void draggedEndpoint()
    {
        // Runs after the endpoint handle is dropped: the rect's x is taken as the new endpoint and
        // every display is refreshed from it.
        playSFX(0, 0.15f, 1f);

        endpoint_rect.gameObject.transform.localScale = new Vector3(1, 1.05f, 1);
        LeanTween.scaleY(endpoint_rect.gameObject, 1, 0.11f).setEaseOutQuart();

        lvl_endpoint = convertXPosToBeat(endpoint_rect.anchoredPosition.x);
        // The label shows two decimals while the settings field gets full precision.
        txt_endpoint.text = lvl_endpoint.ToString("F2");
        settings_inp_endpoint.text = lvl_endpoint.ToString();

        // The timeline takes fractions of the endpoint; beat 16 with endpoint 64 puts the marker
        // at 0.25. Both selection markers are read, so the list needs at least two entries.
        script_timeline.setPlayheadPos(current_beat / lvl_endpoint);
        script_timeline.setSelectionMarkerPositions(list_allselectionmarkers[0]._position / lvl_endpoint, list_allselectionmarkers[0]._obj.activeSelf, list_allselectionmarkers[1]._position / lvl_endpoint, list_allselectionmarkers[1]._obj.activeSelf);

        updateTrackInfoTimestamp();
    }

    public void adjustEndpointValManually()
    {
        playSFX(3, 0.5f, 1f);
        settings_inp_endpoint.transform.localScale = new Vector3(1, 3, 1);
        LeanTween.scaleY(settings_inp_endpoint.gameObject, 1, 0.1f).setEaseOutQuart();

        // Reads the typed endpoint without clamping and applies it directly.
        float new_endpoint = float.Parse(settings_inp_endpoint.text);
        lvl_endpoint = new_endpoint;

        // Pulls the playhead back to the new endpoint and applies the move without animation, so
        // it never sits past the end.
        if (current_beat > lvl_endpoint)
        {
            current_beat = lvl_endpoint;
            adjustPlayheadPos(0f, false);
        }

        setEndpointPos(false);
    }

    private void setEndpointPos(bool animate_endpoint_move)
    {
        if (animate_endpoint_move)
        {
            playSFX(8, 0.25f, 0.5f);
            // Cancels any running endpoint tween first, so quick repeated changes do not stack
            // moves.
            LeanTween.cancel(endpoint_rect.gameObject);
            LeanTween.moveLocalX(endpoint_rect.gameObject, convertBeatToXpos(lvl_endpoint), 0.11f).setEaseInOutQuad();
        }
        else if (!animate_endpoint_move)
        {
            endpoint_rect.anchoredPosition3D = new Vector3(convertBeatToXpos(lvl_endpoint), 0, 0);
        }

        txt_endpoint.text = lvl_endpoint.ToString("F2");
        settings_inp_endpoint.text = lvl_endpoint.ToString();

        script_timeline.setPlayheadPos(current_beat / lvl_endpoint);
        script_timeline.setSelectionMarkerPositions(list_allselectionmarkers[0]._position / lvl_endpoint, list_allselectionmarkers[0]._obj.activeSelf, list_allselectionmarkers[1]._position / lvl_endpoint, list_allselectionmarkers[1]._obj.activeSelf);

        updateTrackInfoTimestamp();
    }

    public void checkForEndpointAfterLoadingAudio(float clip_time)
    {
        // Takes the clip length minus one second, converts it to beats and snaps it to the nearest
        // quarter beat.
        float the_time = snapToIncrementValue(convertTimestampToBeat(clip_time - 1), 0.25f);

        // An endpoint of exactly 100 is treated as not yet set, so a loaded clip only replaces
        // that value.
        if (lvl_endpoint == 100)
        {
            lvl_endpoint = the_time;
            setEndpointPos(false);
        }
    }

    public void refreshAllNoteColors()
    {
        // Both colours come from six RGB sliders and are pushed to every existing note.
        lvl_color1 = new Color(settings_sld_color1_r.value, settings_sld_color1_g.value, settings_sld_color1_b.value);
        lvl_color2 = new Color(settings_sld_color2_r.value, settings_sld_color2_g.value, settings_sld_color2_b.value);
        foreach (LevelEditorNote n in list_allnotes)
        {
            n.note_controller.note_designer.setColorScheme(lvl_color1.r, lvl_color1.g, lvl_color1.b, lvl_color2.r, lvl_color2.g, lvl_color2.b);
        }
    }

    /// <summary>
    /// Scrolls the view to a fraction of the endpoint without changing current_beat. For example,
    /// 0.5 of endpoint 64 at spacing 100 shifts the container to -3200 plus left_bounds_xpos.
    /// </summary>
    public void jumpToPlayheadPos(float percentage)
    {
        float pos = percentage * lvl_endpoint;
        full_level_container_rect.anchoredPosition3D = new Vector3(-1 * getLevelPosition(pos) + left_bounds_xpos, 0, 0);
    }

    public void finishedPlayheadDrag(float percentage)
    {
        float float_pos = percentage * lvl_endpoint;
        // On release the position is snapped to the current time interval and committed.
        // adjustPlayheadPos with a zero amount then clamps it, scrolls and seeks the audio.
        float_pos = snapToIncrementValue(float_pos, current_time_interval);
        current_beat = float_pos;
        adjustPlayheadPos(0f, true);

        syncBGVid();
    }

    /// <summary>
    /// While dragging, only the time readout and beat lines follow the marker; current_beat is left
    /// unchanged.
    /// </summary>
    public void onDragPlayhead(float percentage)
    {
        float float_pos = snapToIncrementValue(percentage * lvl_endpoint, 0.01f);
        // Converts beats to seconds with 60 / tempo, so 32 beats at 120 BPM give 16 s.
        float float_to_seconds = float_pos * (60 / lvl_tempo);
        updateTimeDisplay(float_pos, float_to_seconds);

        float change = percentage * lvl_endpoint;
        setBeatLines(change);
    }

    /// <summary>
    /// The amount is in grid steps, scaled by current_time_interval. The whole call is ignored
    /// while an earlier animated scroll is still running.
    /// </summary>
    public void adjustPlayheadPos(float amount = 0f, bool animate = true)
    {
        if (ready_to_animate)
        {
            current_beat += amount * current_time_interval;

            // Clamps the playhead to the range from 0 to the endpoint.
            if (current_beat < 0f)
                current_beat = 0f;
            else if (current_beat >= lvl_endpoint)
                current_beat = lvl_endpoint;

            setBeatLines();

            if (animate)
            {
                ready_to_animate = false;
                // The animated path tweens level_container's local x and sets ready_to_animate
                // again when the tween completes. The other path sets full_level_container_rect's
                // anchored position at once.
                LeanTween.moveLocalX(level_container, -1 * getLevelPosition(current_beat) + left_bounds_xpos, 0.07f).setEaseInOutQuad().setOnComplete(() => ready_to_animate = true);
            }
            else
            {
                full_level_container_rect.anchoredPosition3D = new Vector3(-1 * getLevelPosition(current_beat) + left_bounds_xpos, 0, 0);
            }

            updateTimeDisplay();
            script_timeline.setPlayheadPos(current_beat / lvl_endpoint);

            // Seeks the audio to the new beat.
            jukebox_script.setAudioSourceTime(current_beat);
        }
    }

    private float getLevelPosition(float beat)
    {
        // Same beat-to-x mapping as convertBeatToXpos.
        return beat * lvl_spacing;
    }

    public void finishedDraggingNote(bool dragging_point_two = false)
    {
        // Dragging can change a note's x, so the list is re-sorted and reindexed before the
        // tooltip is refreshed.
        sortListByXPosition(list_allnotes);
        resetAllNoteIndexes();
        if (currently_selected_note_index >= 0)
        {
            tooltip.setMetadata(list_allnotes[currently_selected_note_index].note_controller, dragging_point_two);
        }
    }

    /// <summary>
    /// Needs a sorted list. The note's end dot is sized against the next note and its start dot
    /// against the previous one. The last note gets a plain end dot (size 2) and the first a plain
    /// start dot (size 1).
    /// </summary>
    public void checkForSlideConnections(int note_index)
    {
        LevelEditorNote note = list_allnotes[note_index];
        if (note_index < list_allnotes.Count - 1)
        {
            LevelEditorNote next = list_allnotes[note_index + 1];

            if (doNotesConnect(note, next))
            {
                setDotSizes(note, next, true);
            }
            else
            {
                setDotSizes(note, next);
            }

        }
        else
        {
            note.note_controller.setDotSize(2);
        }

        if (note_index > 0)
        {
            LevelEditorNote prev = list_allnotes[note_index - 1];

            if (doNotesConnect(prev, note))
            {
                setDotSizes(prev, note, true);
            }
            else
            {
                setDotSizes(prev, note);
            }
        }
        else
        {
            note.note_controller.setDotSize(1);
        }
    }

    private void setDotSizes(LevelEditorNote note_one, LevelEditorNote note_two, bool are_touching = false)
    {
        // The earlier note's end dot (2) and the later note's start dot (1) get the same touching
        // flag.
        note_one.note_controller.setDotSize(2, are_touching);
        note_two.note_controller.setDotSize(1, are_touching);
    }

    private bool doNotesConnect(LevelEditorNote note_one, LevelEditorNote note_two)
    {
        // check if the notes are super tiny (less than one step in length)

        if (note_one.note_controller.val_length <= 0.0625f || note_two.note_controller.val_length <= 0.0625f)
        {
            return false;
        }

        // check if the two notes are connecting (only on y axis)

        Vector2 note_one_ends = new Vector2(note_one.note_controller.val_startpos + note_one.note_controller.val_length, note_one.note_controller.val_change + note_one.note_controller.rectTransform_parent.anchoredPosition.y);
        // Note one's end is its start plus length on the beat axis and its pitch plus change on
        // the y axis. This is compared with note two's start beat and pitch.
        Vector2 note_two_starts = new Vector2(note_two.note_controller.val_startpos, note_two.note_controller.rectTransform_parent.anchoredPosition.y);

        // Connects only if the two points are within 0.025. For example, a note starting at beat
        // 4, 1 beat long, at y 100 with change 20 ends at (5, 120) and joins a note starting at
        // beat 5 at y 120.
        if ((note_two_starts - note_one_ends).magnitude < 0.025f)
        {
            // connecting, return true
            return true;
        }

        // not connecting, return false
        return false;
    }

    public float snapToIncrementValue(float value, float increment)
    {
        // Rounds to the nearest multiple: 13.7 with an increment of 0.25 gives Round(54.8) × 0.25
        // = 13.75.
        return Mathf.Round(value / increment) * increment;
    }

    public void adjustTempo()
    {
        playSFX(3, 0.5f, 1f);
        settings_inp_tempo.transform.localScale = new Vector3(1, 3, 1);
        LeanTween.scaleY(settings_inp_tempo.gameObject, 1, 0.1f).setEaseOutQuart();

        // Only the time readout is refreshed, since positions are kept in beats and do not move
        // when the tempo changes.
        lvl_tempo = float.Parse(settings_inp_tempo.text);
        updateTrackInfoTimestamp();
    }

    public void clickToggleZoomBtn()
    {
        // Any zoom below the maximum jumps straight to the maximum; only a zoom already at the
        // maximum drops to the minimum.
        if (settings_sld_zoom.value < settings_sld_zoom.maxValue)
        {
            settings_sld_zoom.value = settings_sld_zoom.maxValue;
        }
        else if (settings_sld_zoom.value == settings_sld_zoom.maxValue)
        {
            settings_sld_zoom.value = settings_sld_zoom.minValue;
        }
        adjustZoom();
    }

    public void adjustZoom(int change = 0)
    {
        // A step that would pass either end of the slider is ignored. The click sound's pitch then
        // rises with the zoom level.
        if ((change < 0 && settings_sld_zoom.value == settings_sld_zoom.minValue) || (change > 0 && settings_sld_zoom.value == settings_sld_zoom.maxValue))
        {
            return;
        }

        settings_sld_zoom.value += change;

        playSFX(0, 0.05f, 0.1f + settings_sld_zoom.value * 0.15f);

        adjustSpacing();
    }

    public void adjustSpacing()
    {
        // Spacing is the spacing slider times a quarter of the zoom; spacing 100 at zoom 4 gives
        // 100 x units per beat. current_editor_length is one grid interval in x.
        lvl_spacing = settings_sld_spacing.value * (settings_sld_zoom.value * 0.25f);
        current_editor_length = current_time_interval * lvl_spacing;
        setBeatLines();
        refreshAllObjectPositions();
        setEndpointPos(false);
        adjustPlayheadPos(0f, false);
    }

    public void clickCalculateHighScore()
    {
        // A scale below 1 means the previous press's regrow tween is still running, so the press
        // is ignored.
        if (btn_highscore.transform.localScale.y < 1)
            return;

        playSFX(3, 0.85f, 4f);
        btn_highscore.transform.localScale = new Vector3(1, 0.00001f, 1);
        LeanTween.scaleY(btn_highscore, 1, 0.15f).setEaseOutQuart().setDelay(1f);
        try
        {
            // Any exception from the score calculation is swallowed, and the labels keep their
            // previous values.
            calcMaxScore();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Walks the sorted notes and merges runs whose gap to the next note is under 0.025 beats into
    /// one syllable. Each syllable's length is clamped to 0.2–5 and mapped to 8·len + 10. For
    /// example, one syllable of length 1 gives 18, which adds 23670 to the S-rank total and 18000
    /// to the absolute total.
    /// </summary>
    private void calcMaxScore()
    {
        float threshold = 0.025f;
        float s_rank_max_value = 0f;
        int absolute_max_score = 0;

        float last_syllable_len = 0f;
        float curr_syllable_len = 0f;
        int which = 0;
        // loop through notes
        for (int i = 0; i < list_allnotes.Count; i++)
        {
            LevelEditorNote note = list_allnotes[i];
            bool connects = false;
            if (i + 1 < list_allnotes.Count)
            {
                if (list_allnotes[i + 1].note_controller.val_startpos - (note.note_controller.val_startpos + note.note_controller.val_length) < threshold)
                {
                    connects = true;
                }
            }
            if (connects)
            {
                curr_syllable_len += note.note_controller.val_length;
            }
            else
            {
                curr_syllable_len += note.note_controller.val_length;
                float limited_len = Mathf.Clamp(curr_syllable_len, 0.2f, 5f);
                limited_len = (limited_len * 8f) + 10;
                float rough_rank_val = Mathf.Floor(limited_len * 100 * 1.315f) * 10;
                s_rank_max_value += Mathf.FloorToInt(rough_rank_val);
                // From the 25th syllable on, the absolute multiplier is fixed at 1 + 1.15. Before
                // that it starts at 1 and grows by 0.1 per syllable up to 2.
                if (which >= 24)
                {
                    last_syllable_len = 11.5f;
                }
                absolute_max_score += (Mathf.FloorToInt(limited_len * 100 * ((last_syllable_len * 0.1f) + 1f))) * 10;
                if (last_syllable_len < 10)
                {
                    last_syllable_len += 1f;
                }
                curr_syllable_len = 0f;
                which += 1;
            }
        }
        val_info_maxscore_srank.text = s_rank_max_value.ToString("F0");
        val_info_maxscore_absmax.text = absolute_max_score.ToString("F0");
    }

    public void adjustTimeOffset()
    {
        jukebox_script.additional_offset = settings_sld_audiooffset.value;
    }

    public void adjustTimesig()
    {
        lvl_timesig = settings_sld_timesig.value;
        setBeatLines();
    }

    public void selectedNote(int note_index, bool selected = true, bool is_point_two = false)
    {
        // Stores the selection index and plays a click, then shows that note's data in the
        // tooltip.
        currently_selected_note_index = note_index;
        playSFX(3, 1f, 1f);
        tooltip.setMetadata(list_allnotes[currently_selected_note_index].note_controller, is_point_two);
    }

    public void updateTooltip(SingleNoteController note_script, bool is_point_two)
    {
        tooltip.setMetadata(note_script, is_point_two);
    }

    private void refreshAllObjectPositions()
    {
        // Recomputes every object's x from its stored beats using the current lvl_spacing. An
        // improv zone's second handle is placed from its length, relative to the zone.
        foreach (LevelEditorNote note in list_allnotes)
        {
            note.note_controller.refreshPosition();
            renderNoteLine(note);
        }
        foreach (LevelEditorSecondaryObject s in list_alllyrics)
        {
            s._rect.anchoredPosition = new Vector2(convertBeatToXpos(s._position), 0);
        }
        foreach (LevelEditorSecondaryObject s in list_allbgevents)
        {
            s._rect.anchoredPosition = new Vector2(convertBeatToXpos(s._position), 0);
        }
        foreach (LevelEditorSecondaryObject sec in list_allimprovzones)
        {
            sec._rect.anchoredPosition = new Vector2(convertBeatToXpos(sec._position), 0);
            sec._rect_handletwo.anchoredPosition = new Vector2(convertBeatToXpos(sec._length), 0);
        }
        foreach (LevelEditorSecondaryObject sec in list_allselectionmarkers)
        {
            sec._rect.anchoredPosition = new Vector2(convertBeatToXpos(sec._position), 0);
        }

        // VR lanes are redrawn only when they are enabled.
        if (using_vr_lanes)
        {
            drawVRLanes();
        }
    }

    public void renderNoteLine(LevelEditorNote note, GameObject noteobject = null)
    {
        GameObject obj = null;
        if (noteobject != null)
        {
            obj = noteobject;
        }
        else
        {
            obj = note.note_gameobject;
        }

        // Children 2 and 3 hold the two line renderers. Children 0 and 1 are the start and end
        // dots whose offset shapes the curve.
        LineRenderer[] t = new LineRenderer[2] { obj.transform.GetChild(2).GetComponent<LineRenderer>(), obj.transform.GetChild(3).GetComponent<LineRenderer>() };

        bool display_straight_line = false;
        float dist_y = obj.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition.y - obj.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y;
        float dist_x = obj.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition.x - obj.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x;

        foreach (LineRenderer l in t)
        {
            if (!display_straight_line)
            {
                // A flat note gets a two-point line. Otherwise it gets 16 points, evenly spaced in
                // x with eased y. Both start at x = -3, which overlaps the start dot slightly.
                if (dist_y == 0)
                {
                    l.positionCount = 2;
                    l.SetPosition(0, new Vector3(-3, 0, 0));
                    l.SetPosition(1, new Vector3(dist_x, 0, 0));
                }
                else
                {
                    int points = 16;
                    l.positionCount = points;
                    l.SetPosition(0, new Vector3(-3, 0, 0));
                    for (int i = 1; i < points; i++)
                    {
                        // The last point, i = 15, lands exactly on (dist_x, dist_y), because the
                        // easing returns the full change at t = d.
                        l.SetPosition(i, new Vector3((dist_x / (points - 1)) * i, easeInOutVal(i, 0, dist_y, points-1),0));
                    }
                }
            }
            else if (display_straight_line)
            {
                l.enabled = false;
                l.gameObject.SetActive(false);
            }
        }
        obj = null;
    }

    public float convertXPosToBeat(float xpos)
    {
        return xpos / lvl_spacing;
    }

    public float convertBeatToXpos(float beat)
    {
        return beat * lvl_spacing;
    }

    /// <summary>
    /// Quadratic ease-in-out, where b is the start, c the change and d the duration. At t = d/2 it
    /// returns b + c/2, and at t = d it returns b + c.
    /// </summary>
    private float easeInOutVal(float t, float b, float c, float d)
    {
        t /= d / 2;
        if (t < 1) return c / 2 * t * t + b;
        t--;
        return -c / 2 * (t * (t - 2) - 1) + b;
    }

    public void sortListByXPosition(List<LevelEditorNote> list)
    {
        // Orders notes by their RectTransform's anchored x; notes without one compare as equal.
        // List.Sort is not stable, so notes with equal x may swap places.
        list.Sort((go1, go2) =>
        {
            RectTransform xf1 = go1.note_gameobject.GetComponent<RectTransform>();
            RectTransform xf2 = go2.note_gameobject.GetComponent<RectTransform>();
            if (xf1 != null && xf2 != null)
            {
                return xf1.anchoredPosition.x.CompareTo(xf2.anchoredPosition.x);
            }
            else
            {
                return 0;
            }
        });
    }

    public void sortSecondaryListByXPosition(List<LevelEditorSecondaryObject> list)
    {
        // Uses the cached _rect of each object instead of looking the component up again.
        list.Sort((go1, go2) =>
        {
            RectTransform xf1 = go1._rect;
            RectTransform xf2 = go2._rect;
            if (xf1 != null && xf2 != null)
            {
                return xf1.anchoredPosition.x.CompareTo(xf2.anchoredPosition.x);
            }
            else
            {
                return 0;
            }
        });
    }
}
