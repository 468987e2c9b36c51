/*
 * Reads Unity keyboard and mouse-wheel input for the current frame and turns it into level editor
 * actions, and records and replays undo entries. parseInput chooses its handling from
 * current_editor_state: playing, typing in an input field, free scrolling, or editing. Most
 * editing keys act on whichever note, lyric, background event or improv zone is currently
 * selected. Note nudges, length edits and drag helpers push undoAction entries onto the end of
 * all_undo_actions. doUndo pops and reverses the newest entry, so undo runs strictly last-in,
 * first-out, and refreshNextUndoTooltip keeps the label in step with the top of that list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleFileBrowser;
using LeTai.Asset.TranslucentImage;
using UnityEngine.Video;

public partial class LevelEditorController : MonoBehaviour
{

	/// <summary>
	/// Decides the action for the current frame. The no-input state and an open settings panel stop
	/// all shortcuts, including Space and undo.
	/// </summary>
	private void parseInput()
	{
		if (current_editor_state == editorstates.no_input_allowed)
		{
			return;
		}
		if (editor_panels[2].activeSelf) //Settings
		{
			return;
		}
		
		if (current_editor_state == editorstates.playing)
		{

			//space = play and pause
			if (Input.GetKeyDown(KeyCode.Space))
			{
				jukebox_script.clickJukeboxControl(0);
			}
			//a = autotoot
			else if (Input.GetKeyDown(KeyCode.A))
			{
				toggleAutoToot();
			}
			//tab = tooltip
			else if (Input.GetKeyDown(KeyCode.Tab))
			{
				toggleToolTip();
			}
			//n = note by cursor
			else if (Input.GetKeyDown(KeyCode.N))
			{
				// Passes the same first four arguments as the editing-state N shortcut, but here
				// the last two flags are true.
				createNewNote(-1f,-1f,0,0,true,true,true);
			}
			//t = note on grid
			else if (Input.GetKeyDown(KeyCode.T))
			{
				// The second argument is the note length as an x position, as doUndo's undelete
				// branch also shows, so T creates a note one sixteenth of a beat long.
				createNewNote(-1f,convertBeatToXpos(0.0625f),0,0,true,false,false);
			}
			//l = lyrics
			else if (Input.GetKeyDown(KeyCode.L))
			{
				createNewLyric(-1f,"",true);
			}
			//b = BG event
			else if (Input.GetKeyDown(KeyCode.B))
			{
				createNewBGEvent(-1f,50f,true);
			}
			//i = improv zone
			else if (Input.GetKeyDown(KeyCode.I))
			{
				createNewImprovZone(-1f,-1f,true);
			}

			// P plays the trombone only while autotoot is off: key-down starts it with the tone
			// offset reset to zero, and key-up stops it and ends processing for the frame.
			if (!autotoot_active && Input.GetKeyDown(KeyCode.P))
			{
				trombaudio_additional_tone_offset = 0f;
				activateTromboneAudio(true);
			}
			if (!autotoot_active && Input.GetKeyUp(KeyCode.P))
			{
				activateTromboneAudio(false);
				return;
			}
		}
		else if (current_editor_state == editorstates.typing_in_inputfield)
		{
			//deselect in inputfield
			if (Input.GetKeyDown(KeyCode.Return) && popup_lyric.activeSelf)
			{
				deselectAllLyrics();
				hidePopup(popup_lyric);
				current_editor_state = editorstates.editing;
				return;
			}
			if (Input.GetKeyDown(KeyCode.Delete) && currently_selected_lyric_index > -1)
			{
				// The popup is hidden before the delete call, and the state returns to editing
				// only after the lyric is gone.
				hidePopup(popup_lyric);
				tryToDeleteSecondaryObject(LEHorizontalDragHandler.draggableType.lyric, -1, false);
				playSFX(0, 0.5f, 0.2f);
				current_editor_state = editorstates.editing;
				deselectAllLyrics();
				return;
			}
		}
		else if (current_editor_state == editorstates.free_scrolling)
		{
			// Scrolling moves 0.07 beats per call, or five times that with Shift held, so one call
			// with Shift and Right Arrow adds 0.35 beats.
			bool fast_forward = false;
			float scroll_speed = 0.07f;
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				fast_forward = true;
			}
			if (Input.GetKey(KeyCode.RightArrow))
			{
				freescroll_speed = scroll_speed;
			}
			else if (Input.GetKey(KeyCode.LeftArrow))
			{
				freescroll_speed = -scroll_speed;
			}
			else if (!Input.GetKey(KeyCode.RightArrow) && !Input.GetKey(KeyCode.LeftArrow))
			{
				// Releasing both arrows ends free scrolling: the beat is snapped to the half-beat
				// grid, the playhead is redrawn, the grid and beat lines come back, and the
				// background video is resynced.
				freescroll_speed = 0f;
				current_beat = snapToIncrementValue(current_beat, 0.5f);
				adjustPlayheadPos(0,true);
				current_editor_state = editorstates.editing;
				showGrid(true);
				setBeatLines();
				syncBGVid();
				return;
			}

			if (freescroll_speed != 0f)
			{
				float multiplier = 1f;
				if (fast_forward) {multiplier = 5f;}
				current_beat += (freescroll_speed)*multiplier;
				// Scrolling left can never place the playhead before beat zero.
				if (current_beat < 0f)
				{
					current_beat = 0f;
				}
				adjustPlayheadPos(0f,false);
			}
			return;
		}
		else if (current_editor_state == editorstates.editing)
		{
			// While something is being dragged with the mouse, every editing shortcut is ignored.
			if (dragging)
			{
				return;
			}

			if (Input.GetKeyDown(KeyCode.Space))
			{
				//only play or pause when no panels are open
				bool panel_open = false;
				// The loop covers every entry in editor_panels, so any open panel blocks Space.
				for (int i = 0; i < editor_panels.Length; i++)
				{
					if (editor_panels[i].activeSelf)
					{
						panel_open = true;
					}
				}

				if (!panel_open)
				{
					// Clearing the arrow-hold state before toggling playback keeps a held arrow
					// from carrying over into play mode.
					timer_smoothscroll = 0f;
					holding_arrowkey = false;
					jukebox_script.clickJukeboxControl(0);
				}
			}
			// Return closes the background event popup and clears that selection, then ends
			// processing for the frame.
			if (Input.GetKeyDown(KeyCode.Return) && popup_bgevent.activeSelf)
			{
				deselectAllBGObjects();
				hidePopup(popup_bgevent);
				return;
			}

			//w = gen waveform
			if (Input.GetKeyDown(KeyCode.W))
			{
				// A waveform can only be generated once the jukebox reports loaded audio;
				// otherwise the user sees an error popup.
				if (!jukebox_script.audio_loaded)
				{
					showErrorOrConfirmation(popup_messagetypes.no_audio_loaded);
				}
				else
				{
					genWaveForm(true);
				}
			}
			//tab = tooltip
			else if (Input.GetKeyDown(KeyCode.Tab))
			{
				toggleToolTip();
			}
			
			else if (Input.GetKeyDown(KeyCode.Comma))
			{
				// Comma and period step the selection to the previous or next note.
				selectNextNote(-1);
			}
			else if (Input.GetKeyDown(KeyCode.Period))
			{
				selectNextNote(1);
			}
			
			//p = trombone song
			else if (Input.GetKeyDown(KeyCode.P))
			{
				// P down starts the trombone sound. Because P up sits in the same else-if chain,
				// it is missed in any frame where an earlier branch already matched.
				trombaudio_additional_tone_offset = 0f;
				activateTromboneAudio(true);
			}
			else if (Input.GetKeyUp(KeyCode.P))
			{
				activateTromboneAudio(false);
			}

			//a = autotoot
			else if (Input.GetKeyDown(KeyCode.A))
			{
				toggleAutoToot();
			}
			else if (Input.GetKeyDown(KeyCode.G))
			{
				clickShowGridToggle();
			}

			//n = note by cursor
			else if (Input.GetKeyDown(KeyCode.N))
			{
				createNewNote(-1f,-1f,0,0,true,false,false);
			}
			//t = note on grid
			else if (Input.GetKeyDown(KeyCode.T))
			{
				createNewNote(-1f,convertBeatToXpos(0.0625f),0,0,true,false,false);
			}
			//l = lyrics
			else if (Input.GetKeyDown(KeyCode.L))
			{
				createNewLyric(-1f,"",true);
			}
			//b = BG event
			else if (Input.GetKeyDown(KeyCode.B))
			{
				deselectAllBGObjects();
				createNewBGEvent(-1f,50f,true);
			}
			//i = improv zone
			else if (Input.GetKeyDown(KeyCode.I))
			{
				createNewImprovZone(-1f,-1f,true);
			}

			//ctrl+up/down = pitch by a half step
			//ctrl+shift+up/down = pitch by an octave
			else if (pressedControl() && Input.GetKeyDown(KeyCode.UpArrow))
			{
				// Shift chooses an octave step of 12 half steps instead of 1. The Ctrl branches
				// come before the Shift-only and plain arrow branches below, so a Ctrl chord never
				// also moves the playhead.
				if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
				{
					changeNotePitch(1);
				}
				else
				{
					changeNotePitch(12);
				}
			}
			else if (pressedControl() && Input.GetKeyDown(KeyCode.DownArrow))
			{
				if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
				{
					changeNotePitch(-1);
				}
				else
				{
					changeNotePitch(-12);
				}
			}
			
			//ctrl+left/right = move note in time
			//ctrl+shift = four steps
			else if (pressedControl() && Input.GetKeyDown(KeyCode.LeftArrow))
			{
				if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
				{
					// Steps are counted in current_time_interval units; with Shift the note moves
					// four of them.
					changeNoteTime(-1);
				}
				else
				{
					changeNoteTime(-4);
				}
				
			}
			else if (pressedControl() && Input.GetKeyDown(KeyCode.RightArrow))
			{
				if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
				{
					changeNoteTime(1);
				}
				else
				{
					changeNoteTime(4);
				}
			}

			//shift+up/down = prev or next gridline
			else if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && Input.GetKeyDown(KeyCode.UpArrow))
			{
				// Shift+Up moves to the previous gridline and Shift+Down to the next.
				advanceTimeButtons(-1);
			}
			else if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && Input.GetKeyDown(KeyCode.DownArrow))
			{
				advanceTimeButtons(1);
			}

			//ctrl+Z = undo
			else if (pressedControl() && Input.GetKeyDown(KeyCode.Z))
			{
				doUndo();
			}
			//ctrl+C
			else if (pressedControl() && Input.GetKeyDown(KeyCode.C))
			{
				tryToCopyDirect();
			}
			//ctrl+plus = zoom in
			//ctrl+minus = zoom out
			else if (pressedControl() && Input.GetKeyDown(KeyCode.Plus) || (pressedControl() && Input.GetKeyDown(KeyCode.Equals) || (pressedControl() && Input.GetKeyDown(KeyCode.KeypadPlus))))
			{
				// && binds tighter than ||, so each of the three keys (plus, equals or keypad
				// plus) counts only together with Ctrl or Command.
				adjustZoom(1);
			}
			else if (pressedControl() && Input.GetKeyDown(KeyCode.Minus) || (pressedControl() && Input.GetKeyDown(KeyCode.KeypadMinus)))
			{
				adjustZoom(-1);
			}
			//left arrow = move pos left
			//right arrow = move pos right
			//shift = 4-beat steps 
			else if (Input.GetKeyDown(KeyCode.LeftArrow))
			{
				// During the jukebox load animation an arrow press ends all input handling for the
				// frame.
				if (jukebox_script.doing_load_animation)
				{
					return;
				}
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					adjustPlayheadPos(-4f);
				}
				else
				{
					adjustPlayheadPos(-1f);
				}
				// After the playhead moves, the background video is resynced. holding_arrowkey and
				// timer_smoothscroll are then set, and they are cleared again on key-up or when
				// Space is pressed.
				syncBGVid();
				timer_smoothscroll = 0f;
				holding_arrowkey = true;
			}
			else if (Input.GetKeyDown(KeyCode.RightArrow))
			{
				if (jukebox_script.doing_load_animation)
				{
					return;
				}
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					adjustPlayheadPos(4f);
				}
				else
				{
					adjustPlayheadPos(1f);
				}
				syncBGVid();
				timer_smoothscroll = 0f;
				holding_arrowkey = true;
			}
			else if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow))
			{
				// Releasing either arrow ends the hold, whichever arrow started it.
				timer_smoothscroll = 0f;
				holding_arrowkey = false;
			}
			//ctrl+scroll = zoom
			else if (pressedControl() && (Input.mouseScrollDelta.y > 0.35f || Input.mouseScrollDelta.x > 0.35f))
			{
				// A wheel delta must pass 0.35 on either axis to count. Ctrl+wheel is tested
				// before plain wheel, so zooming never also scrolls.
				adjustZoom(1);
			}
			else if (pressedControl() && (Input.mouseScrollDelta.y < -0.35f || Input.mouseScrollDelta.x < -0.35f))
			{
				adjustZoom(-1);
			}
			//scroll = move
			else if (Input.mouseScrollDelta.y > 0.35f || Input.mouseScrollDelta.x > 0.35f)
			{
				//stop if load animation is happening
				if (jukebox_script.doing_load_animation)
				{
					return;
				}
				// Wheel up or right moves the playhead earlier and wheel down or left moves it
				// later. The second argument is false here, unlike the arrow-key moves.
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					adjustPlayheadPos(-4f,false);
				}
				else
				{
					adjustPlayheadPos(-1f,false);
				}
				syncBGVid();
			}
			else if (Input.mouseScrollDelta.y < -0.35f || Input.mouseScrollDelta.x < -0.35f)
			{
				//stop if load animation is happening
				if (jukebox_script.doing_load_animation)
				{
					return;
				}
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					adjustPlayheadPos(4f,false);
				}
				else
				{
					adjustPlayheadPos(1f,false);
				}
				syncBGVid();
			}
			//delete = delete note, lyric, bgevent, improv; last option: delete between markers
			else if ((Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete)) && currently_selected_note_index > -1)
			{
				// The branch order sets the delete priority when several objects are selected:
				// note first, then lyric, improv zone and background event.
				tryToDeleteNote(-1);
				playSFX(0, 0.5f, 0.2f);
			}
			else if ((Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete)) && currently_selected_lyric_index > -1)
			{
				tryToDeleteSecondaryObject(LEHorizontalDragHandler.draggableType.lyric, -1, false);
				playSFX(0, 0.5f, 0.2f);
			}
			else if ((Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete)) && currently_selected_improvzone_index > -1)
			{
				tryToDeleteSecondaryObject(LEHorizontalDragHandler.draggableType.improv_zone, -1, false);
				playSFX(0, 0.5f, 0.2f);
			}
			else if ((Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete)) && currently_selected_bgevent_index > -1)
			{
				tryToDeleteSecondaryObject(LEHorizontalDragHandler.draggableType.background_event, -1, false);
				playSFX(0, 0.5f, 0.2f);
			}
			else if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete))
			{
				// Deleting between markers happens only with nothing selected and both selection
				// markers visible.
				if (currently_selected_note_index == -1 && currently_selected_bgevent_index == -1 && currently_selected_improvzone_index == -1 && currently_selected_lyric_index == -1 
				&& list_allselectionmarkers[0]._obj.activeSelf == true && list_allselectionmarkers[1]._obj.activeSelf == true)
				{
					clickDeleteBetweenMarkers();
				}
			}

			//ctrl+V = paste
			else if (Input.GetKeyDown(KeyCode.V) && pressedControl())
			{
				// The paste sound plays before tryToPaste runs.
				playSFX(2, 0.4f, 0.6f);
				tryToPaste(false, true);
			}

			//select selection markers
			else if (Input.GetKeyDown(KeyCode.LeftBracket))
			{
				// [ places marker 0, ] places marker 1, and \ clears both markers.
				setSelectionMarker(0);
			}
			else if (Input.GetKeyDown(KeyCode.RightBracket))
			{
				setSelectionMarker(1);
			}
			else if (Input.GetKeyDown(KeyCode.Backslash))
			{
				clickClearSelectionMarkers(false);
			}
			//change note length
			else if (Input.GetKeyDown(KeyCode.KeypadMultiply))
			{
				// Keypad * applies the typed length only when a note is selected and the tooltip
				// holding the length field is visible.
				if (currently_selected_note_index >= 0 && tooltip.visible)
				{
					changeNoteLength();
				}
			}
			//change bg event
			else if (popup_bgevent.activeSelf && Input.GetKeyDown(KeyCode.Keypad1))
			{
				// With the background event popup open, keypad 1 to 8 pass that same number to
				// changeBGEvent.
				changeBGEvent(1);
			}
			else if (popup_bgevent.activeSelf && Input.GetKeyDown(KeyCode.Keypad2))
			{
				changeBGEvent(2);
			}
			else if (popup_bgevent.activeSelf && Input.GetKeyDown(KeyCode.Keypad3))
			{
				changeBGEvent(3);
			}
			else if (popup_bgevent.activeSelf && Input.GetKeyDown(KeyCode.Keypad4))
			{
				changeBGEvent(4);
			}
			else if (popup_bgevent.activeSelf && Input.GetKeyDown(KeyCode.Keypad5))
			{
				changeBGEvent(5);
			}
			else if (popup_bgevent.activeSelf && Input.GetKeyDown(KeyCode.Keypad6))
			{
				changeBGEvent(6);
			}
			else if (popup_bgevent.activeSelf && Input.GetKeyDown(KeyCode.Keypad7))
			{
				changeBGEvent(7);
			}
			else if (popup_bgevent.activeSelf && Input.GetKeyDown(KeyCode.Keypad8))
			{
				changeBGEvent(8);
			}

		}
	}
	/// <summary>
	/// Command is counted alongside Control so the same shortcuts work on macOS keyboards.
	/// </summary>
	private bool pressedControl()
	{
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Records the position an object had before a drag so doUndo can hand the entry to
	/// moveSecondaryObject. Lyric, background event and improv zone each get their own undo type.
	/// </summary>
	public void createSecondaryDragUndo(LEHorizontalDragHandler.draggableType obj_type, int index, float prev_position)
	{
		undoAction new_undo = new undoAction();
		new_undo.val_index = index;
		new_undo.val_pos = prev_position;
		if (obj_type == LEHorizontalDragHandler.draggableType.lyric)
		{
			new_undo.type = undo_actions.move_lyric;
		}
		else if (obj_type == LEHorizontalDragHandler.draggableType.background_event)
		{
			new_undo.type = undo_actions.move_bgevent;
		}
		else if (obj_type == LEHorizontalDragHandler.draggableType.improv_zone)
		{
			new_undo.type = undo_actions.move_improvzone;
		}
		all_undo_actions.Add(new_undo);
		refreshNextUndoTooltip();
	}

	private void setSelectedGridlineTimestamp()
	{
		// Turns mouse x into a canvas x inside the level content, clamped to zero or more and
		// snapped to current_editor_length. For example, with canvas_x_scale 1920, a screen 960
		// wide and the mouse at 480, the canvas x is 960; a container at -200 then gives 1160.
		float new_pos = snapToIncrementValue(Mathf.Clamp(Input.mousePosition.x*canvas_x_scale/Screen.width - level_container.transform.localPosition.x, 0f, 99999999f), current_editor_length);
		selected_gridline.anchoredPosition = new Vector2(snapToIncrementValue(new_pos,current_editor_length),0f);
		// Both timestamp labels show the same beat value, formatted to two decimals.
		string converted_beat = convertXPosToBeat(new_pos).ToString("F2");
		selected_gridline_timestamps[0].text = converted_beat;
		selected_gridline_timestamps[1].text = converted_beat;
	}

	/// <summary>
	/// The value stored in val_length is the x position of the zone's second handle, not a beat
	/// count; doUndo writes it back to that handle and converts it to beats for _length.
	/// </summary>
	public void createImprovLengthChangeUndo(int index, float prev_position)
	{
		undoAction new_undo = new undoAction();
		new_undo.type = undo_actions.changelength_improvzone;
		new_undo.val_index = index;
		new_undo.val_length = prev_position;
		all_undo_actions.Add(new_undo);
		refreshNextUndoTooltip();
	}

	/// <summary>
	/// Stores a note's state before an edit. val_pitch holds the parent's y position, and moveNote
	/// later restores all four values for the note at val_index.
	/// </summary>
	public void createNoteDragUndo(float start_pos, float length, float start_pitch, float pitch_change, int index)
	{
		undoAction new_undo = new undoAction();
		new_undo.type = undo_actions.move_note;
		new_undo.val_index = index;
		new_undo.val_pos = start_pos;
		new_undo.val_length = length;
		new_undo.val_pitch = start_pitch;
		new_undo.val_change = pitch_change;
		all_undo_actions.Add(new_undo);
		refreshNextUndoTooltip();
	}

	/// <summary>
	/// Reads the typed length from the tooltip field. float.Parse throws on text that is not a
	/// number, and the result is clamped to between 1/128 of a beat and 99 beats, so "0.001"
	/// becomes 0.0078125 and "120" becomes 99.
	/// </summary>
	public void changeNoteLength()
	{
		if (currently_selected_note_index < 0)
		{
			return;
		}

		if (tooltip_length.text == "" || tooltip_length.text == string.Empty)
		{
			return;
		}

		playSFX(0, 0.35f, 2f);

		float new_length = float.Parse(tooltip_length.text);
		new_length = Mathf.Clamp(new_length, 0.0078125f, 99f);

		LevelEditorNote temp = list_allnotes[currently_selected_note_index];

		// The undo snapshot is taken before the second point moves, so undo restores the old
		// length.
		createNoteDragUndo(temp.note_controller.val_startpos, temp.note_controller.val_length, temp.note_controller.rectTransform_parent.anchoredPosition.y, temp.note_controller.val_change, temp.note_controller.my_index);
		
		// A note's length is stored as the x offset of its second point from the note's start.
		// After moving that point, calculatePositionValues and renderNoteLine bring the note data
		// and its drawn line up to date.
		temp.note_controller.rectTransform_dottwo.anchoredPosition3D = new Vector3(convertBeatToXpos(new_length),temp.note_controller.rectTransform_dottwo.anchoredPosition.y,0);
		
		temp.note_controller.calculatePositionValues();
		renderNoteLine(temp);
		list_allnotes[currently_selected_note_index] = temp;
		finishedDraggingNote();
	}

	/// <summary>
	/// Restores a note from a move_note entry: start and length are given in beats and converted to
	/// x, while start_pitch and pitch_change are used directly as y values.
	/// </summary>
	private void moveNote(float start_pos, float length, float start_pitch, float pitch_change, int index)
	{
		LevelEditorNote temp = list_allnotes[index];
		
		temp.note_controller.rectTransform_parent.anchoredPosition3D = new Vector3(convertBeatToXpos(start_pos), start_pitch,0);
		temp.note_controller.rectTransform_dottwo.anchoredPosition3D = new Vector3(convertBeatToXpos(length),pitch_change,0);

		temp.note_controller.calculatePositionValues();

		renderNoteLine(temp);
		list_allnotes[index] = temp;

		finishedDraggingNote();
	}

	private void changeNoteTime(int time_change = 0)
	{
		if (currently_selected_note_index < 0)
		{
			return;
		}
		//hotfix to stop note jumping around when holding down buttons
		if (!ready_to_click)
		{
			return;
		}

		LevelEditorNote temp = list_allnotes[currently_selected_note_index];

		// An undo entry is recorded even when clamping leaves the note where it was.
		createNoteDragUndo(temp.note_controller.val_startpos, temp.note_controller.val_length, temp.note_controller.rectTransform_parent.anchoredPosition.y, temp.note_controller.val_change, temp.note_controller.my_index);
		// For example, a start of 2.3 with a 0.25 interval and a change of -4 gives 1.3, which is
		// then snapped to the 0.25 grid; any negative result is set to zero.
		float new_startpos = temp.note_controller.val_startpos + (current_time_interval*time_change);
		new_startpos = snapToIncrementValue(new_startpos, current_time_interval);

		if (new_startpos < 0f)
		{
			new_startpos = 0f;
		}
		temp.note_controller.val_startpos = new_startpos;
		temp.note_controller.refreshPosition();
		renderNoteLine(temp);

		// Forward moves squash the note to 0.4 width and use a higher sound pitch. Backward moves
		// stretch it to 1.1 and use a lower one; both tween back to full width.
		if (time_change > 0)
		{
			playSFX(0, 0.25f, 2f);
			ready_to_click = false;
			temp.note_gameobject.transform.localScale = new Vector3(0.4f,1,1);
			LeanTween.scaleX(temp.note_gameobject, 1f, 0.1f).setEaseOutBack().setOnComplete(delegate(){ready_to_click = true;});
		}
		else
		{
			playSFX(0, 0.25f, 1.5f);
			ready_to_click = false;
			temp.note_gameobject.transform.localScale = new Vector3(1.1f,1,1);
			LeanTween.scaleX(temp.note_gameobject, 1f, 0.1f).setEaseOutBack().setOnComplete(delegate(){ready_to_click = true;});
		}
		finishedDraggingNote();
		// Once the note has moved, the slide connections are checked again for its index.
		checkForSlideConnections(temp.note_controller.my_index);
	}

	private void changeNotePitch(int pitch_change = 0)
	{
		if (currently_selected_note_index < 0)
		{
			return;
		}

		LevelEditorNote temp = list_allnotes[currently_selected_note_index];

		createNoteDragUndo(temp.note_controller.val_startpos, temp.note_controller.val_length, temp.note_controller.rectTransform_parent.anchoredPosition.y, temp.note_controller.val_change, temp.note_controller.my_index);
		// Moves the note's y by one_half_step per step, clamped to ±178.75, so an octave jump near
		// either edge stops at the edge.
		float new_pitch_pos = Mathf.Clamp(temp.note_controller.rectTransform_parent.anchoredPosition.y + (pitch_change*one_half_step),-178.75f,178.75f);
		temp.note_controller.rectTransform_parent.anchoredPosition = new Vector3(temp.note_controller.rectTransform_parent.anchoredPosition.x,new_pitch_pos);
		// checkPointTwoVals runs before calculatePositionValues so the second point is settled
		// first.
		temp.note_controller.checkPointTwoVals();

		temp.note_controller.calculatePositionValues();
		renderNoteLine(temp);

		list_allnotes[currently_selected_note_index] = temp;

		// The note tilts against the direction of the change, 15 degrees for a half step or 20 for
		// a change larger than 10 (an octave), and then eases back to zero.
		if (pitch_change < 0)
		{
			if (pitch_change < -10)
			{
				temp.note_controller.rectTransform_parent.localEulerAngles = new Vector3(0,0,20);
			}
			else
			{
				temp.note_controller.rectTransform_parent.localEulerAngles = new Vector3(0,0,15);
			}
			LeanTween.rotateZ(temp.note_gameobject, 0f, 0.08f).setEaseOutQuart();
		}
		else if (pitch_change > 0)
		{
			if (pitch_change > 10)
			{
				temp.note_controller.rectTransform_parent.localEulerAngles = new Vector3(0,0,-20);
			}
			else
			{
				temp.note_controller.rectTransform_parent.localEulerAngles = new Vector3(0,0,-15);
			}
			LeanTween.rotateZ(temp.note_gameobject, 0f, 0.08f).setEaseOutQuart();
		}

		// Points the trombone audio at this note and plays it, so each pitch change is heard right
		// away.
		trombaudio_recttransform_controller = temp.note_controller.rectTransform_parent;
		trombaudio_additional_tone_offset = 0f;
		activateTromboneAudio(true,true);
		timer_newnotetoot = 0.05f;
		finishedDraggingNote();
		checkForSlideConnections(temp.note_controller.my_index);
	}

	/// <summary>
	/// Reverses the newest entry in all_undo_actions. A delete entry removes an object that was
	/// created, and an undelete entry recreates one that was removed. show_animation is false only
	/// for the nested calls that make up a compound undo.
	/// </summary>
	public void doUndo(bool show_animation = true)
	{
		if (all_undo_actions.Count == 0)
		{
			showErrorOrConfirmation(popup_messagetypes.nothing_to_undo);
			return;
		}

		undoAction temp = all_undo_actions[all_undo_actions.Count-1];

		if (show_animation)
		{
			doUndoAnimation();
			showUndoConfirmation(temp);
		}

		try //just in case if things get fucky
		{
			if (temp.type == undo_actions.delete_note)
			{
				tryToDeleteNote(temp.val_index,false);
			}
			else if (temp.type == undo_actions.undelete_note)
			{
				// Positions and lengths for notes are kept in beats and converted back to x here.
				createNewNote(convertBeatToXpos(temp.val_pos),convertBeatToXpos(temp.val_length),temp.val_pitch, temp.val_change, false,false,false);
			}
			else if (temp.type == undo_actions.delete_lyric)
			{
				tryToDeleteSecondaryObject(LEHorizontalDragHandler.draggableType.lyric,temp.val_index,false);
			}
			else if (temp.type == undo_actions.undelete_lyric)
			{
				createNewLyric(temp.val_pos,temp.val_text,false);
			}
			else if (temp.type == undo_actions.delete_bgevent)
			{
				tryToDeleteSecondaryObject(LEHorizontalDragHandler.draggableType.background_event,temp.val_index,false);
			}
			else if (temp.type == undo_actions.undelete_bgevent)
			{
				createNewBGEvent(temp.val_pos,temp.val_change,false);
			}
			else if (temp.type == undo_actions.delete_improvzone)
			{
				tryToDeleteSecondaryObject(LEHorizontalDragHandler.draggableType.improv_zone,temp.val_index,false);
			}
			else if (temp.type == undo_actions.undelete_improvzone)
			{
				createNewImprovZone(temp.val_pos,temp.val_length,false);
			}
			else if (temp.type == undo_actions.changelength_improvzone)
			{
				// LevelEditorSecondaryObject is read, changed and stored back into the list by
				// index.
				LevelEditorSecondaryObject val_improv = list_allimprovzones[temp.val_index];
				val_improv._rect_handletwo.anchoredPosition3D = new Vector3(temp.val_length,0,0);
				val_improv._length = convertXPosToBeat(temp.val_length);
				list_allimprovzones[temp.val_index] = val_improv;
			}
			else if (temp.type == undo_actions.move_note)
			{
				moveNote(temp.val_pos, temp.val_length, temp.val_pitch, temp.val_change, temp.val_index);
			}
			else if (temp.type == undo_actions.move_lyric || temp.type == undo_actions.move_bgevent || temp.type == undo_actions.move_improvzone)
			{
				moveSecondaryObject(temp);
			}

			else if (temp.type == undo_actions.delete_allpastedobjects)
			{
				// A compound entry first removes itself and then undoes one entry per pasted or
				// deleted object below it. A paste of 3 notes and 1 lyric therefore runs 4 nested
				// undos and one final animation.
				int total_objects = (temp.val_notes_pasted + temp.val_bgevents_pasted + temp.val_improvzones_pasted + temp.val_lyrics_pasted);
				all_undo_actions.RemoveAt(all_undo_actions.Count - 1);
				for (int i = 0; i < total_objects; i++)
				{
					doUndo(false);
				}
				doUndoAnimation();
			}
			else if (temp.type == undo_actions.undelete_alldeletedobjects)
			{
				int total_objects = (temp.val_notes_pasted + temp.val_bgevents_pasted + temp.val_improvzones_pasted + temp.val_lyrics_pasted);
				all_undo_actions.RemoveAt(all_undo_actions.Count - 1);
				for (int i = 0; i < total_objects; i++)
				{
					doUndo(false);
				}
				doUndoAnimation();
			}
			// Single entries are removed only after their action succeeds; compound entries have
			// already removed themselves.
			if (temp.type != undo_actions.delete_allpastedobjects && temp.type != undo_actions.undelete_alldeletedobjects)
			{
				all_undo_actions.RemoveAt(all_undo_actions.Count - 1);
			}

		}
		catch
		{
			//clear the undo history
			all_undo_actions.Clear();
		}

		refreshNextUndoTooltip();
	}

	/// <summary>
	/// Shows the undo_descriptions text for the entry that will be undone next, or
	/// string_noundostates when the list is empty.
	/// </summary>
	private void refreshNextUndoTooltip()
	{
		if (all_undo_actions.Count == 0)
		{
			undo_tooltip_text.text = string_noundostates;
		}
		else
		{
			undoAction temp = all_undo_actions[all_undo_actions.Count-1];
			string undo_state = undo_descriptions[temp.type];
			undo_tooltip_text.text = undo_state;
		}
	}

	private void doUndoAnimation()
	{
        // Running tweens on the overlay and its two children are cancelled first, so quick
        // repeated undos restart the effect cleanly.
        LeanTween.cancel(undo_gfx.gameObject);
		LeanTween.cancel(undo_gfx.transform.GetChild(0).gameObject);
		LeanTween.cancel(undo_gfx.transform.GetChild(1).gameObject);
		undo_gfx.alpha = 0;
		// The fade in and the fade out take 0.12 s each, adding up to the 0.24 s slides of both
		// children.
		LeanTween.alphaCanvas(undo_gfx, 1f, 0.12f).setOnComplete(delegate()
		{
			LeanTween.alphaCanvas(undo_gfx, 0f, 0.12f);
		});
		undo_gfx.transform.GetChild(0).transform.localPosition = new Vector3(1200,0,0);
		LeanTween.moveLocalX(undo_gfx.transform.GetChild(0).gameObject, -1300f, 0.24f).setEaseLinear();
		undo_gfx.transform.GetChild(1).transform.localPosition = new Vector3(60,0,0);
		LeanTween.moveLocalX(undo_gfx.transform.GetChild(1).gameObject, -100f, 0.24f).setEaseLinear();
		playSFX(9, 0.55f, 3f);
	}
}
