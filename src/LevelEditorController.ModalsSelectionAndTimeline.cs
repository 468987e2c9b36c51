/*
 * Runs the level editor's modal windows, side panels, popups, object selection and timeline
 * display as one part of a larger controller class. showModal blocks input, shows one window and,
 * for most types, stores current_modal_action; clickModalConfirm later branches on that stored
 * action, and hideFullscreenModal returns the editor to the editing state. A level load starts at
 * showModal(building), which invokes beginLevelBuild after a delay; buildLoadedLevel then copies
 * SavedLevel values into the lvl_* fields, pushes them to the settings controls and recreates
 * notes, background events, lyrics and improv zones. Dragging the background scrolls the level
 * container and turns its x position into current_beat, which is snapped to the selected time
 * interval when the drag ends. Beat lines, gridlines and time text are computed from lvl_spacing,
 * lvl_timesig and lvl_tempo as they stand when they are refreshed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public partial class LevelEditorController : MonoBehaviour
{
    /// <summary>
    /// Blocks input, fades the modal canvas in and shows only the window for modaltype. The
    /// building, saving and new_level branches return before current_modal_action is assigned, so a
    /// later confirm sees whatever action was stored before them.
    /// </summary>
    void showModal(modal_actions modaltype){
        current_editor_state = editorstates.no_input_allowed;

        modal_fullobj.SetActive(true);
        

        // Starting from alpha 0 matters because clickModalCancel and clickHideModalIntro ignore
        // clicks until alpha reaches 1, that is, until this 0.3 s fade has finished.
        modal_canvasgroup.alpha = 0f;

        LeanTween.alphaCanvas(modal_canvasgroup, 1f, 0.3f).setEaseInOutQuart();

        // All windows are hidden first so that only the one chosen below is visible.
        foreach(GameObject g in modal_windows){
            g.SetActive(false);
        }
        if(modaltype == modal_actions.building){
            modal_windows[1].SetActive(true);
            // Invoke looks the method up by its string name, so renaming beginLevelBuild breaks
            // this call without a compile error; the 0.35 s delay starts the build after the 0.3 s
            // fade has completed.
            Invoke("beginLevelBuild", 0.35f);
            return;
        } else if(modaltype == modal_actions.saving){
            modal_windows[4].SetActive(true);
            Invoke("saveLevelAfterDelay", 0.85f);
            return;
        } else if(modaltype == modal_actions.new_level){
            modal_windows[0].SetActive(true);
            // The window grows from near-zero scale, and its 0.65 s delay makes it appear only
            // after the canvas fade has finished.
            modal_windows[0].transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);
            LeanTween.scale(modal_windows[0], new Vector3(1f, 1f, 1f), 0.35f).setDelay(0.65f).setEaseOutQuart();
            return;
        } else if(modaltype == modal_actions.video_warning){
            // Storing the action makes clickModalConfirm call loadBGVid when this warning is
            // confirmed.
            current_modal_action = modaltype;
            playSFX(3, 0.4f, 1f);
            modal_windows[9].SetActive(true);
            modal_windows[9].transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);
            LeanTween.scale(modal_windows[9], new Vector3(1f, 1f, 1f), 0.35f).setEaseOutQuart();
            return;
        } else if(modaltype == modal_actions.quit_editor
        || modaltype == modal_actions.new_track
        || modaltype == modal_actions.load_track
        || modaltype == modal_actions.play_level
        || modaltype == modal_actions.folder_already_exists){
            // These five types share window 2 and modal_text, with the message taken from
            // string_confirmationwindow: quit 0, load 1, new track 2, play 3, folder exists 4.
            current_modal_action = modaltype;
            if(modaltype == modal_actions.quit_editor){
                modal_text.text = string_confirmationwindow[0];
            } else if(modaltype == modal_actions.load_track){
                modal_text.text = string_confirmationwindow[1];
            } else if(modaltype == modal_actions.new_track){
                modal_text.text = string_confirmationwindow[2];
            } else if(modaltype == modal_actions.play_level){
                modal_text.text = string_confirmationwindow[3];
            } else if(modaltype == modal_actions.folder_already_exists){
                modal_text.text = string_confirmationwindow[4];
            }
            // clickPanelButton toggles the tab it is given, so it is only called when tab 4 is
            // open; calling it while tab 4 is closed would open it.
            if(editor_tab_scripts[4].tab_activated){
                clickPanelButton(4);
            }
            modal_windows[2].SetActive(true);
            modal_windows[2].transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);
            LeanTween.scale(modal_windows[2], new Vector3(1f, 1f, 1f), 0.35f).setEaseOutQuart();
        } else if(modaltype == modal_actions.display_help){
            current_modal_action = modal_actions.display_help;
            playSFX(11, 1f, 1f);
            modal_windows[3].SetActive(true);
            modal_windows[3].transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);
            LeanTween.scale(modal_windows[3], new Vector3(1f, 1f, 1f), 0.25f).setEaseOutQuart();
            
        } else if(modaltype == modal_actions.package_level){
            current_modal_action = modal_actions.package_level;
            playSFX(11, 1f, 1f);
            // Unlike the confirmation branch above, this toggle is unconditional, so it closes
            // panel 4 if it is open and opens it if it is closed.
            clickPanelButton(4);
            modal_windows[5].SetActive(true);
            modal_windows[5].transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);
            LeanTween.scale(modal_windows[5], new Vector3(1f, 1f, 1f), 0.25f).setEaseOutQuart();
        } else if(modaltype == modal_actions.package_level_success){
            playSFX(13, 0.5f, 1f);
            current_modal_action = modaltype;
            modal_windows[7].SetActive(true);
            modal_windows[7].transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);

            // The spinning record and the album cover are found by child index, so reordering
            // children in this window's hierarchy changes which objects animate; cancelling first
            // stops tweens from an earlier showing from stacking.
            GameObject record1 = modal_windows[7].transform.GetChild(0).GetChild(0).GetChild(3).gameObject;
            LeanTween.cancel(record1);
            LeanTween.rotateAroundLocal(record1, new Vector3(0f, 0f, 1f), -360f, 20f).setEaseLinear().setLoopClamp();


            Transform albumcover = modal_windows[7].transform.GetChild(0).GetChild(0).GetChild(5);

            LeanTween.cancel(albumcover.gameObject);
            // The cover is reset to a fixed pose on every showing, then tilts on X to -20,
            // ping-pongs on Y, and after a quick 0.1 s move to -10 on Z starts a 6 s ping-pong
            // toward 10.
            albumcover.transform.localEulerAngles = new Vector3(-90f, 30f);
            LeanTween.rotateX(albumcover.gameObject, -20f, 0.5f).setEaseOutBack();
            LeanTween.rotateY(albumcover.gameObject, -30f, 3f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateZ(albumcover.gameObject, -10f, 0.1f).setOnComplete(()=>{
                LeanTween.rotateZ(albumcover.gameObject, 10f, 6f).setEaseInOutQuad().setLoopPingPong();
            });
            

            LeanTween.scale(modal_windows[7], new Vector3(1f,1f, 1f), 0.25f).setEaseOutQuart();

        } else if(modaltype == modal_actions.package_level_error
        || modaltype == modal_actions.duplicate_trackref_error){

            // Window 8 is the packaging error and window 10 the duplicate trackref error; both
            // unfold vertically from a flat Y scale instead of growing uniformly.
            int index = 8;
            if(modaltype == modal_actions.duplicate_trackref_error){
                index = 10;
            }
            playSFX(10, 0.5f, 1.1f);
            current_modal_action = modaltype;
            modal_windows[index].SetActive(true);
            modal_windows[index].transform.localScale = new Vector3(1f, 0.0001f, 1f);
            LeanTween.scaleY(modal_windows[index], 1f, 0.15f).setEaseOutBack();
        }
    }

    /// <summary>
    /// When the editor already holds notes, lyrics or improv zones, loading asks for confirmation
    /// first; otherwise it toggles panel 4 and opens the load dialogue straight away.
    /// </summary>
    public void clickLoad(){
        if(list_allnotes.Count > 0
        || list_alllyrics.Count > 0
        || list_allimprovzones.Count > 0
        || list_allimprovzones.Count > 0){
            showModal(modal_actions.load_track);
        } else {
            clickPanelButton(4);
            openLoadDialogue();
        }
    }
    public void clickQuit(){
        showModal(modal_actions.quit_editor);
    }
    public void clickQuitAndPlay(){
        showModal(modal_actions.play_level);
    }
    public void clickNewTrack(){
        showModal(modal_actions.new_track);
    }
    /// <summary>
    /// Runs from the delayed Invoke in showModal(building). Audio and background lookup happen only
    /// when the saver-loader still reports a loaded file with data, and both use save_filepath.
    /// </summary>
    void beginLevelBuild(){
        tryToBuildLoadedLevel();
        if(saverloader_script.file_loaded
        && saverloader_script.loaded_level_data != null){
            jukebox_script.checkForAudio(save_filepath);
            checkForCustomBG(save_filepath);
        }
    }
    /// <summary>
    /// Looks for bg.png and then bg.jpg in the folder that holds filepath; when both exist the PNG
    /// wins, and when neither exists no coroutine is started.
    /// </summary>
    public void checkForCustomBG(string filepath){
        string directoryname = Path.GetDirectoryName(filepath);
        bool bg_png_exists = File.Exists(directoryname + "/bg.png");
        bool bg_jpg_exists = File.Exists(directoryname + "/bg.jpg");
        if(bg_png_exists){
            string bgpath_to_use = directoryname + "/bg.png";
            StartCoroutine(tryLoadBGImage(bgpath_to_use, false, true));
        } else if(bg_jpg_exists){
            string bgpath_to_use = directoryname + "/bg.jpg";
            StartCoroutine(tryLoadBGImage(bgpath_to_use, false, true));
        }
    }

    /// <summary>
    /// Closes the new_level intro window by squashing its Y scale over 0.1 s and then fades out the
    /// whole modal; editing is re-enabled immediately, before the animation ends.
    /// </summary>
    public void clickHideModalIntro(bool activate_editor_mode){
        if(modal_canvasgroup.alpha < 1f){
            return; //only if modal is fully visible, we can exit out of it by clicking itself
        }
        current_editor_state = editorstates.editing;
        playSFX(4, 0.25f, 1f);
        LeanTween.scaleY(modal_windows[0], 0.0001f, 0.1f).setEaseInQuad().setOnComplete(()=>{
            modal_windows[0].SetActive(false);
            hideFullscreenModal();
        });
    }
    /// <summary>
    /// Acts on the action stored by showModal. The package_level and folder_already_exists branches
    /// return before hideFullscreenModal, so the modal canvas stays visible after those calls.
    /// </summary>
    public void clickModalConfirm(){
        if(current_modal_action == modal_actions.new_track){
            playSFX(14, 0.5f, 1.5f);
            resetLevelEditor(true);
            doSuccessEffect();
        } else if(current_modal_action == modal_actions.load_track){
            openLoadDialogue();
            playSFX(0, 0.25f, 1.5f);
        } else if(current_modal_action == modal_actions.quit_editor){
            playSFX(11, 0.75f, 1f);
            // Curtain alphas are reset to 0 so the black fade starts from transparent;
            // loadHomeScreen runs only when the 1 s fade completes.
            current_editor_state = editorstates.no_input_allowed;
            curtain_blackfade.alpha = 0f;
            curtain_spotfade.alpha = 0f;
            curtain_cam.SetActive(true);
            LeanTween.alphaCanvas(curtain_blackfade, 1f, 1f).setEaseInOutQuad().setOnComplete(loadHomeScreen);
        } else if(current_modal_action == modal_actions.display_help){
            playSFX(12, 0.75f, 1f);
            current_editor_state = editorstates.editing;
            
        } else if(current_modal_action == modal_actions.video_warning){
            loadBGVid();
        } else if(current_modal_action == modal_actions.play_level){
            // Any error popup from checkForPlayLevel appears while the modal is still hidden
            // below, because hideFullscreenModal runs after this branch.
            checkForPlayLevel();   
        } else if(current_modal_action == modal_actions.package_level){
            checkPackageFolder();
            return;
        } else if(current_modal_action == modal_actions.folder_already_exists){
            tryPackageLevel();
            return;
        } else if(current_modal_action == modal_actions.package_level_success){
            current_editor_state = editorstates.editing;
            playSFX(2, 0.3f, 1f);
        } else if(current_modal_action == modal_actions.new_level){
            current_editor_state = editorstates.editing;
            playSFX(0, 0.35f, 1f);
        }
        hideFullscreenModal();
    }

    /// <summary>
    /// Checks in order for notes, a save path and an audio path, and shows the popup for the first
    /// one missing. On success it stores the paths for the next scene, unloads music, fades both
    /// curtains and loads the "loader" scene when the slower 1.95 s black fade completes.
    /// </summary>
    void checkForPlayLevel(){
        if(list_allnotes.Count == 0){ //show error, no levels in editor
            showErrorOrConfirmation(popup_messagetypes.no_notes);
        } else if(save_filepath == "" || save_filepath == string.Empty){ //show error, no saveload file
            showErrorOrConfirmation(popup_messagetypes.before_playing_no_saveload);
        } else if(jukebox_script.audio_filepath == "" || jukebox_script.audio_filepath == string.Empty){ //show error, no music/audio loaded
            showErrorOrConfirmation(popup_messagetypes.no_audio_loaded);
        } else {
            GlobalVariables.playing_custom_track = true;
            // Index 3 holds loaded_bgvid_filepath, the background video path, in addition to the
            // three listed in the trailing comment.
            GlobalVariables.customtrack_paths = new string[4]{save_filepath, loaded_bg_path, jukebox_script.audio_filepath, loaded_bgvid_filepath}; //[0] filepath, [1] bgpath, [2] audiopath;
            jukebox_script.unloadMusic();
            playSFX(13, 0.65f, 1f);
            current_editor_state = editorstates.no_input_allowed;
            curtain_blackfade.alpha = 0f;
            curtain_spotfade.alpha = 0f;
            curtain_cam.SetActive(true);
            LeanTween.alphaCanvas(curtain_spotfade, 1f, 1.85f).setEaseInOutQuad();
            LeanTween.alphaCanvas(curtain_blackfade, 1f, 1.95f).setEaseInOutQuad().setOnComplete(()=>{
                SceneManager.LoadScene("loader");
            });
        }

        
    }

    /// <summary>
    /// Completion callback of the quit fade; music is unloaded before the scene switch.
    /// </summary>
    void loadHomeScreen(){
        jukebox_script.unloadMusic();
        SceneManager.LoadScene("home");
    }

    /// <summary>
    /// Setting alpha to 0.99 right away means a second click during the fade-out fails the alpha
    /// check above and is ignored; current_modal_action is left as it was.
    /// </summary>
    public void clickModalCancel(){
        if(modal_canvasgroup.alpha < 1f){
            return; //only if modal is fully visible, we can exit out of it by clicking itself
        }
        modal_canvasgroup.alpha = 0.99f;
        playSFX(12, 0.5f, 1f);
        hideFullscreenModal();
    }
    /// <summary>
    /// Editing resumes at once while the canvas fades out over 0.1 s, and the modal object is
    /// deactivated only when the fade completes.
    /// </summary>
    void hideFullscreenModal(){
        current_editor_state = editorstates.editing;
        LeanTween.alphaCanvas(modal_canvasgroup, 0f, 0.1f).setEaseInOutQuad().setOnComplete(()=>{
            modal_fullobj.SetActive(false);
        });
    }

    /// <summary>
    /// Toggles the tab and panel at panel_index and closes all others. Tabs and panels are matched
    /// by array index, so editor_tab_scripts and editor_panels must list the same panels in the
    /// same order.
    /// </summary>
    public void clickPanelButton(int panel_index){
        for(int i = 0; i < editor_tab_scripts.Length; i++){
            if(i == panel_index){
                if(editor_tab_scripts[i].tab_activated == false){
                    editor_tab_scripts[i].activateTab(true);
                } else {
                    editor_tab_scripts[i].activateTab(false);
                }
            } else {
                editor_tab_scripts[i].activateTab(false);
            }
        }
        for(int i = 0; i < editor_panels.Length; i++){
            if(panel_index == i){
                if(editor_panels[i].activeSelf){
                    playSFX(3, 1f, 1.5f);
                    // A copy of i is needed because a for-loop variable is shared across
                    // iterations; a callback capturing i would read its final value,
                    // editor_panels.Length, and index out of range.
                    int selection_index = i;
                    // Cancelling any running slide stops an earlier open or close tween from
                    // fighting this one during quick repeated clicks.
                    LeanTween.cancel(editor_panels[i]);
                    LeanTween.moveLocalX(editor_panels[i], (275f), 0.05f).setEaseOutQuart().setOnComplete(()=>{
                        editor_panels[selection_index].SetActive(false);
                    });
                } else {
                    playSFX(3, 1f, 1f);
                    editor_panels[i].SetActive(true);
                    LeanTween.cancel(editor_panels[i]);
                    // An opening panel is placed 275 units to the right and slides to 0 in 0.05 s;
                    // closing panels slide back to 275 before they are deactivated.
                    editor_panels[i].transform.GetComponent<RectTransform>().anchoredPosition = new Vector3((275f), 0f, 0f);
                    LeanTween.moveLocalX(editor_panels[i], (0f), 0.05f).setEaseOutQuart();
                    // Opening panel 0 or 4 while the jukebox is playing sends it control 0.
                    if(jukebox_script.playing && (i == 0 || i == 4)){
                        jukebox_script.clickJukeboxControl(0);
                    }
                }
            } else {
                if(editor_panels[i].activeSelf){
                    int selection_index = i;
                    LeanTween.cancel(editor_panels[selection_index]);
                    LeanTween.moveLocalX(editor_panels[selection_index], (275f), 0.05f).setEaseOutQuart().setOnComplete(()=>{
                        editor_panels[selection_index].SetActive(false);
                    });
                }
            }
        }
    }
    /// <summary>
    /// Pushes the lvl_* values into the settings controls; tempo is shown with two decimals, for
    /// example 120 becomes "120.00". Setting Slider.value raises onValueChanged, so any handlers on
    /// these sliders run here.
    /// </summary>
    void applyLoadedValuesToSlidersAndInputs(){ //ex, after opening save file or reloading a file
        settings_sld_spacing.value = lvl_spacing;
        settings_sld_timesig.value = lvl_timesig;
        settings_inp_tempo.text = lvl_tempo.ToString("F2");

        settings_sld_color1_r.value = lvl_color1.r;
        settings_sld_color1_g.value = lvl_color1.g;
        settings_sld_color1_b.value = lvl_color1.b;
        settings_sld_color2_r.value = lvl_color2.r;
        settings_sld_color2_g.value = lvl_color2.g;
        settings_sld_color2_b.value = lvl_color2.b;

        // Runs after the sliders are set because the preview reads the slider values.
        updateColorPreview();
    }

    /// <summary>
    /// Builds both preview colors from the current RGB slider values, not from lvl_color1 and
    /// lvl_color2, with alpha left at 1.
    /// </summary>
    public void updateColorPreview(){
        settings_color_preview1.color = new Color(settings_sld_color1_r.value, settings_sld_color1_g.value, settings_sld_color1_b.value);
        settings_color_preview2.color = new Color(settings_sld_color2_r.value, settings_sld_color2_g.value, settings_sld_color2_b.value);
    }

    public void toggleToolTip(){
        tooltip.toggleTooltip();
    }

    /// <summary>
    /// On failure the modal is hidden as well as the popup being shown, so input is not left
    /// blocked by the building window.
    /// </summary>
    void tryToBuildLoadedLevel(){
        if(saverloader_script.file_loaded == false
        || saverloader_script.loaded_level_data == null){
            showErrorOrConfirmation(popup_messagetypes.unable_to_load_level); //unable to load
            hideFullscreenModal();
            return;
        }
        buildLoadedLevel();
    }
    /// <summary>
    /// Applies tempo, spacing, time signature, colors and endpoint first, then spacing and endpoint
    /// position, and only then creates objects. Ends by hiding the modal and re-enabling editing.
    /// </summary>
    void buildLoadedLevel(){
        if(saverloader_script.loaded_level_data == null){
            showErrorOrConfirmation(popup_messagetypes.unable_to_load_level);
            return;
        }
        SavedLevel level_data = saverloader_script.loaded_level_data;
        lvl_tempo = level_data.tempo;
        lvl_spacing = level_data.savednotespacing;
        lvl_timesig = level_data.timesig;
        // Colors use the first three entries of each saved array as RGB, and alpha defaults to 1.
        lvl_color1 = new Color(level_data.note_color_start[0], level_data.note_color_start[1], level_data.note_color_start[2]);
        lvl_color2 = new Color(level_data.note_color_end[0], level_data.note_color_end[1], level_data.note_color_end[2]);
        lvl_endpoint = level_data.endpoint;

        applyLoadedValuesToSlidersAndInputs();

        adjustSpacing();
        setEndpointPos(false); //set endpoint pos without reseting spacing
        // Both the start beat and the length in beats go through convertBeatToXpos, while pitch
        // and change are passed through unchanged.
        int how_many_notes_to_create = level_data.savedleveldata.Count;
        for(int i = 0; i < how_many_notes_to_create; i++){ //savedleveldata = [position (beat), length (beats), type, direction]
            createNewNote(
                start_pos: convertBeatToXpos(level_data.savedleveldata[i][0]),
                length: convertBeatToXpos(level_data.savedleveldata[i][1]),
                starting_pitch: level_data.savedleveldata[i][2],
                change: level_data.savedleveldata[i][3],
                create_undo_state: false
            );
        }

        // Background event entries are read with index 2 as the beat position and index 1 as the
        // event type; index 0 is not read here.
        for(int i = 0; i < level_data.bgdata.Count; i++){
            createNewBGEvent(
                position_in_beats: level_data.bgdata[i][2],
                event_type: level_data.bgdata[i][1],
                create_undo_state: false
            );
        }

        // lyricspos and lyricstxt are parallel lists read with the same index, so lyricstxt needs
        // at least as many entries as lyricspos or the indexer throws ArgumentOutOfRangeException.
        for(int i = 0; i < level_data.lyricspos.Count; i++){
            createNewLyric(
                position_in_beats: level_data.lyricspos[i][0],
                lyric_text: level_data.lyricstxt[i],
                create_undo_state: false
            ); //load lyrics
        }

        int improvzones_count = 0;
        //null check to avoid an error if improv zone data doesn't exist (ex, a savefile that doesnt have iz's saved)
        if(level_data.improv_zones != null){
            improvzones_count = level_data.improv_zones.Count;
        }
        // Each zone is stored as [start, end] and recreated with length end minus start; for
        // example [8, 12] gives a zone at beat 8 with length 4.
        for(int i = 0; i < improvzones_count; i++){
            createNewImprovZone(
                position_in_beats: level_data.improv_zones[i][0],
                length: level_data.improv_zones[i][1] - level_data.improv_zones[i][0],
                create_undo_state: false
            ); //load improv zones
        }

        showErrorOrConfirmation(popup_messagetypes.conf_level_loaded, true);

        hideFullscreenModal();
        doSuccessEffect();
        playSFX(13, 0.85f, 1f);
        current_editor_state = editorstates.editing;
        level_data = null;
        
    }

    //updating draggable objects
    public void clickedDraggableObject(LEHorizontalDragHandler.draggableType object_type, int object_index){ //clicked without dragging (started clicking, didnt drag it)
        if(object_type == LEHorizontalDragHandler.draggableType.lyric){
            showPopup(popup_lyric, convertBeatToXpos(list_alllyrics[object_index]._position));
        } else if(object_type == LEHorizontalDragHandler.draggableType.background_event){
            showPopup(popup_bgevent, convertBeatToXpos(list_allbgevents[object_index]._position));
        }
    }

    /// <summary>
    /// Records the index in the field for the object's type and pops its selection graphic from
    /// scale 2 down to 1 over 0.12 s. The pop runs only if the graphic is not already active, so
    /// re-selecting does not replay it; types without a list here only play the sound.
    /// </summary>
    public void selectDraggableObject(LEHorizontalDragHandler.draggableType object_type, int object_index){
        playSFX(3, 1f, 3f);
        List<LevelEditorSecondaryObject> working_list = null;
        if(object_type == LEHorizontalDragHandler.draggableType.lyric){
            working_list = list_alllyrics;
            currently_selected_lyric_index = object_index;
        } else if(object_type == LEHorizontalDragHandler.draggableType.background_event){
            working_list = list_allbgevents;
            currently_selected_bgevent_index = object_index;
        } else if(object_type == LEHorizontalDragHandler.draggableType.improv_zone){
            working_list = list_allimprovzones;
            currently_selected_improvzone_index = object_index;
        }
        if(working_list != null){
            if(working_list[object_index]._selectedstate_obj.activeSelf == false){
                working_list[object_index]._selectedstate_obj.transform.localScale = new Vector3(2f, 2f, 2f);
                working_list[object_index]._selectedstate_obj.SetActive(true);
                LeanTween.scale(working_list[object_index]._selectedstate_obj, new Vector3(1f, 1f, 1f), 0.12f).setEaseOutQuart();
                if(object_type == LEHorizontalDragHandler.draggableType.improv_zone){
                    working_list[object_index]._selectedstate_objtwo.transform.localScale = new Vector3(2f, 2f, 2f);
                    working_list[object_index]._selectedstate_objtwo.SetActive(true);
                    LeanTween.scale(working_list[object_index]._selectedstate_objtwo, new Vector3(1f, 1f, 1f), 0.12f).setEaseOutQuart();
                }
            }
        }
    }

    /// <summary>
    /// Reads each dropped object's new beat back from its rect's x position, then re-sorts its list
    /// and renumbers indexes so list order matches on-screen order. Endpoint drops go to
    /// draggedEndpoint instead.
    /// </summary>
    public void finishedDraggingObject(LEHorizontalDragHandler.draggableType object_type, int object_index){ //dragged and dropped object, sorting and saving new positions, etc
        if(object_type == LEHorizontalDragHandler.draggableType.endpoint){
            draggedEndpoint();
            return;
        }
        List<LevelEditorSecondaryObject> working_list = null;
        if(object_type == LEHorizontalDragHandler.draggableType.lyric){
            working_list = list_alllyrics;
        } else if(object_type == LEHorizontalDragHandler.draggableType.background_event){
            working_list = list_allbgevents;
            if(using_vr_lanes){
                drawVRLanes();
            }
        } else if(object_type == LEHorizontalDragHandler.draggableType.improv_zone){
            working_list = list_allimprovzones;
        } else if(object_type == LEHorizontalDragHandler.draggableType.selection_marker){
            working_list = list_allselectionmarkers;
        }
        LevelEditorSecondaryObject object_to_update = new LevelEditorSecondaryObject();
        if(working_list != null){
            object_to_update = working_list[object_index];
        }
        object_to_update._position = convertXPosToBeat(object_to_update._rect.anchoredPosition.x);
        
        if(object_type == LEHorizontalDragHandler.draggableType.improv_zone){ //moving improv zone handle
            // For improv zones, _length receives the converted beat of the second handle's x
            // position.
            object_to_update._length = convertXPosToBeat(object_to_update._rect_handletwo.anchoredPosition.x);
        }

        working_list[object_index] = object_to_update;
        // After sorting, an object's index can change, so object_index is only valid for the list
        // order from before this call.
        sortSecondaryListByXPosition(working_list);
        resetSecondaryObjectIndexes(working_list);
        
        // Marker 1 is mirrored with x scale -1. Positions go to the timeline as fractions of
        // lvl_endpoint, for example beat 32 with endpoint 128 gives 0.25.
        if(object_type == LEHorizontalDragHandler.draggableType.selection_marker){ //moving audio selection marker
            list_allselectionmarkers[0]._obj.transform.localScale = new Vector3(1f, 1f, 1f);
            list_allselectionmarkers[1]._obj.transform.localScale = new Vector3((-1f), 1f, 1f);
            script_timeline.setSelectionMarkerPositions(list_allselectionmarkers[0]._position / lvl_endpoint, list_allselectionmarkers[0]._obj.activeSelf, list_allselectionmarkers[1]._position / lvl_endpoint, list_allselectionmarkers[1]._obj.activeSelf);
        }
    }
    /// <summary>
    /// Copies the input field text into the stored lyric and both of its text labels, then writes
    /// the updated entry back into the list.
    /// </summary>
    public void typeLyricText(){
        LevelEditorSecondaryObject lyric_to_update = list_alllyrics[currently_selected_lyric_index];
        lyric_to_update._lyrictext = lyric_inputfield.text;
        lyric_to_update._text1.text = lyric_inputfield.text;
        lyric_to_update._text2.text = lyric_inputfield.text;
        list_alllyrics[currently_selected_lyric_index] = lyric_to_update;
    }

    /// <summary>
    /// Unfolds the popup vertically over 0.1 s and places it at xpos plus the container's local x
    /// minus 70; for example xpos 500 with the container at -300 gives 130.
    /// </summary>
    void showPopup(GameObject popup_obj, float xpos = 0f, bool playsfx = true){
        if(playsfx){
            playSFX(3, 1f, 0.8f);
        }
        popup_obj.SetActive(true);
        popup_obj.transform.localScale = new Vector3(1f, 0.001f, 1f);
        LeanTween.scaleY(popup_obj, 1f, 0.1f).setEaseOutQuart();
        // The lyric popup needs currently_selected_lyric_index to point at a valid lyric, and it
        // switches the editor to typing mode so keystrokes go to the field.
        if(popup_obj == popup_lyric){ //applying inputfield to current lyric when showing lyric popup
            current_editor_state = editorstates.typing_in_inputfield;
            
            string txt = list_alllyrics[currently_selected_lyric_index]._lyrictext;
            lyric_inputfield.text = txt;
            lyric_inputfield.ActivateInputField();
            lyric_inputfield.Select();
            
        }
        RectTransform this_rect = popup_obj.GetComponent<RectTransform>();
        this_rect.anchoredPosition = new Vector2(xpos + level_container.transform.localPosition.x - 70f, this_rect.anchoredPosition.y);
    }
    public void hideBGEventPopup(){
        playSFX(0, 0.25f, 2f);
        deselectEverything();
        hidePopup(popup_bgevent);
    }
    /// <summary>
    /// Returns to editing because showPopup switched the state to typing for the lyric popup.
    /// </summary>
    public void hideLyricPopup(){
        playSFX(0, 0.25f, 2f);
        deselectAllLyrics();
        hidePopup(popup_lyric);
        current_editor_state = editorstates.editing;
    }
    void hidePopup(GameObject popup_obj){
        popup_obj.SetActive(false);
    }
    //handling beat marker things
    void setBeatLines(float beat_to_use = -1f, bool force_gridlines = false){
        if(beat_to_use < 0){ //if not specified, use current beat
            beat_to_use = current_beat;
        }
        int beat_interval_rounded = Mathf.FloorToInt(getLevelPosition(beat_to_use) / (lvl_spacing * lvl_timesig)); //will result either in positive or negative values
        
        for(int i = 0; i < all_beatline_rects.Length; i++){
            float centerpos_with_interval = ((i + beat_interval_rounded) * (lvl_spacing * lvl_timesig));
            all_beatline_rects[i].anchoredPosition = new Vector3(centerpos_with_interval, 0f);
            all_beatline_rects[i].transform.GetChild(2).GetComponent<Text>().text = Mathf.Floor(convertXPosToBeat(centerpos_with_interval)).ToString();
        }

        if(all_gridlines_holder.gameObject.activeSelf){
            // Only the gridline update is skipped outside editing mode; the beat lines above have
            // already moved.
            if(force_gridlines == false && current_editor_state != editorstates.editing){
                return;
            }
            int gridline_interval_differential = 1;
            if(current_time_interval > 0.25){
                gridline_interval_differential = 1;
            } else if(current_time_interval > 0.125){
                gridline_interval_differential = -1;
            } else if(current_time_interval >= 0.125){
                gridline_interval_differential = -2;
            } else if(current_time_interval >= 0.08333){
                gridline_interval_differential = -3;
            } else if(current_time_interval >= 0.0625){
                gridline_interval_differential = -4;
            } else if(current_time_interval <= 0.03125){
                gridline_interval_differential = -9;
            }
            
            // Gridline i sits at beat_to_use plus interval times (i plus the offset); for an
            // interval of 0.5 the offset is 1, so gridline 0 lands half a beat ahead. The clamp
            // keeps the interval at 0.03125 or more.
            float final_interval = Mathf.Clamp(current_time_interval, 0.03125f, 999f); //so we don't send stuff off to infinity
            for(int i = 0; i < all_gridlines_rects.Length; i++){
                float centerpos_with_gridline_interval = convertBeatToXpos(beat_to_use + (final_interval * (i + gridline_interval_differential)));
                all_gridlines_rects[i].anchoredPosition = new Vector3(centerpos_with_gridline_interval, 0f);
            }
        }
        
    }
    /// <summary>
    /// The selected gridline follows show directly, but the full grid is shown only when the grid
    /// setting is checked; hiding always hides both.
    /// </summary>
    public void showGrid(bool show = true){
        selected_gridline.gameObject.SetActive(show);
        if(show && settings_tog_showgrid.is_checked == false){
            return;
        }
        all_gridlines_holder.gameObject.SetActive(show);
    }

    /// <summary>
    /// Seconds per beat is 60 divided by tempo, so at 120 BPM beat 8 is 4 s; the next method is the
    /// inverse.
    /// </summary>
    public float convertBeatToTimestamp(float beat){
        return (beat * (60f / lvl_tempo));
    }
    public float convertTimestampToBeat(float timestamp){
        return (timestamp * (lvl_tempo / 60f));
    }

	/// <summary>
	/// -1 means "use the current value", so beat -1 or timestamp -1 cannot be displayed as given.
	/// </summary>
	public void updateTimeDisplay(float beat = -1f, float timestamp = -1f){
        if(beat == -1){
            beat = current_beat;
        }
		txt_current_beat.text = beat.ToString("F5");
		txt_current_beat_top.text = beat.ToString("F3");

		if(timestamp == -1){
			timestamp = beat * (60f / lvl_tempo);
		}
		string timer;
		//turning the value into a timer
		timer = string.Format("{0}:{1:00.0000}", (int)timestamp / 60, timestamp % 60);
		string timer_timeline;
		timer_timeline = string.Format("{0}:{1:00.00}", (int)timestamp / 60, timestamp % 60); //truncating decimals for the mouseover time display over the timeline
		txt_current_time.text = timer;
		txt_timeline_time.text = timer_timeline;
        txt_timeline_beat.text = beat.ToString("F2");
	}

    /// <summary>
    /// The grid is hidden while the timeline is hovered. Cancelling first stops a previous hide
    /// tween's completion callback from deactivating the label after it has been shown again.
    /// </summary>
    public void hoverTimeline(bool hover){
        showGrid(!hover);
        if(hover){
            timeline_timestamp.SetActive(true);
            LeanTween.cancel(timeline_timestamp);
            timeline_timestamp.transform.localScale = new Vector3(1f, 0.001f, 1f);
            LeanTween.scaleY(timeline_timestamp, 1f, 0.12f).setEaseOutBack();
        } else {
            LeanTween.cancel(timeline_timestamp);
            LeanTween.scaleY(timeline_timestamp, 0.001f, 0.1f).setEaseInQuart().setOnComplete(()=>{
                timeline_timestamp.SetActive(false);
            });
        }
    }

    /// <summary>
    /// The timeline takes the playhead as a fraction of lvl_endpoint.
    /// </summary>
    public void updatePlayheadDisplay(float current_scrolling_beat){ //used in timeline script
        script_timeline.setPlayheadPos(current_scrolling_beat / lvl_endpoint);

    }
    public void clickTimeBtn(int btn_index){
        selectTimeButton(btn_index, true);
    }
    /// <summary>
    /// Clicking the interval that is already active returns early, so no re-snap happens. Otherwise
    /// the note length becomes interval times spacing and current_beat snaps to the new interval;
    /// the click sound's pitch rises with the index, for example index 3 gives 1.17.
    /// </summary>
    public void selectTimeButton(int btn_index, bool animate = true){ //also used in keyboard timing buttons (1-9)
        if(btn_index == current_time_interval_index){ //clicking same btn
            return;
        }
        current_time_interval_index = btn_index;
        current_time_interval = time_intervals[btn_index];
        if(animate){
        	interval_gui_script.activateIntervalGraphics(current_time_interval_index, true);
        	playSFX(0, 0.15f, 0.75f + (btn_index * 0.14f));
        }
        current_editor_length = current_time_interval * lvl_spacing;
        current_beat = snapToIncrementValue(current_beat, current_time_interval);

        updateTimeDisplay();
        adjustPlayheadPos(0f, true);
    }

    /// <summary>
    /// The endpoint is stretched to double width and bounces back to normal over 0.25 s.
    /// </summary>
    public void reachedEndpointDuringPlayback(){
        endpoint_rect.transform.localScale = new Vector3(2f, 1f, 1f);
        LeanTween.scaleX(endpoint_rect.gameObject, 1f, 0.25f).setEaseOutBounce();
        playSFX(5, 0.6f, 1.1f);

    }

    public void stopSFX(){
        obj_editorsfx.Stop();
    }
    public void playSFX(audio_editorsounds sound, float volume = 1f, float pitch = 1f){
        playSFX((int)sound, volume, pitch);
    }
    /// <summary>
    /// A single AudioSource plays every editor sound, so starting a new clip cuts off one still
    /// playing; volume and pitch are set on every call.
    /// </summary>
    public void playSFX(int clip_index, float volume = 1f, float pitch = 1f){ //use this func instead of straight playing the sfx, that way it sets volume/pitch all the time
        obj_editorsfx.clip = allclips[clip_index];
        obj_editorsfx.volume = volume;
        obj_editorsfx.pitch = pitch;
        obj_editorsfx.Play();
    }
    /// <summary>
    /// Ends any drag flag and clears selection when something is selected, but only while in
    /// editing mode.
    /// </summary>
    public void clickBackground(){ //scroll left or right
        if(current_editor_state != editorstates.editing){
            return;
        }
        dragging = false;
        current_editor_state = editorstates.editing;
        if(currently_selected_note_index > (-1)
        || currently_selected_bgevent_index > (-1)
        || currently_selected_lyric_index > (-1)
        || currently_selected_improvzone_index > (-1)){ //deselect when click background
            deselectEverything();
        }
    }

    /// <summary>
    /// Converts the mouse x into canvas units with the screen and canvas scale factors and stores
    /// it with the container's starting x.
    /// </summary>
    public void onBeginDrag(){
        if(current_editor_state != editorstates.editing){
            return;
        }
        drag_start_mousepos = Input.mousePosition.x * screenmult_x * canvas_x_scale; //grabs mouse position at drag start
        drag_start_levelpos = full_level_container_rect.anchoredPosition3D.x;
    }
    public void onDrag(){
        if(current_editor_state != editorstates.editing){
            return;
        }
        float temp_mousepos = Input.mousePosition.x * screenmult_x * canvas_x_scale;
        float temp_mousepos_dif = temp_mousepos - drag_start_mousepos;
        // The 10-unit threshold stops small movements during a click from scrolling the level.
        if(dragging == false && Mathf.Abs(temp_mousepos_dif) > 10){
            dragging = true;
        }
        if(dragging){
            // The container x is capped at left_bounds_xpos so the view cannot scroll before the
            // level start; the beat comes from the negated container x plus left_bounds_xpos.
            full_level_container_rect.anchoredPosition3D = new Vector3(Mathf.Clamp((drag_start_levelpos + temp_mousepos_dif), -99999999f, left_bounds_xpos), 0f, 0f);
            current_beat = convertXPosToBeat(-full_level_container_rect.anchoredPosition3D.x + left_bounds_xpos);
            updateTimeDisplay(current_beat);
            updatePlayheadDisplay(current_beat);
        }
    }
    public void onEndDrag(){
        if(current_editor_state != editorstates.editing){
            return;
        }
        // A press that never passed the drag threshold leaves the beat and playhead unchanged;
        // otherwise the beat snaps to the interval before the beat lines and background video are
        // updated.
        if(dragging){
            current_beat = convertXPosToBeat(-full_level_container_rect.anchoredPosition3D.x + left_bounds_xpos);
            current_beat = snapToIncrementValue(current_beat, current_time_interval);
            adjustPlayheadPos(0f, true);
            setBeatLines();
            syncBGVid();
            dragging = false;
        }
    }

    //selecting and deselecting things
    void deselectEverything(){
        deselectAllNotes();
        deselectAllSecondaries();
    }
    /// <summary>
    /// Deselecting notes also clears the tooltip data.
    /// </summary>
    public void deselectAllNotes(){
        foreach(LevelEditorNote note in list_allnotes){
            note.note_controller.selectNote(false);
        }
        currently_selected_note_index = -1;
        tooltip.clearTooltipData();
    }
    /// <summary>
    /// Hides the background event popup too, if it is open.
    /// </summary>
    void deselectAllBGObjects(){
        foreach(LevelEditorSecondaryObject secondary in list_allbgevents){
            secondary._selectedstate_obj.SetActive(false);
        }
        currently_selected_bgevent_index = -1;
        if(popup_bgevent.activeSelf){
            hidePopup(popup_bgevent);
        }
    }
    void deselectAllLyrics(){
        foreach(LevelEditorSecondaryObject lyric in list_alllyrics){
            lyric._selectedstate_obj.SetActive(false);
        }
        currently_selected_lyric_index = -1;
        if(popup_lyric.activeSelf){
            hidePopup(popup_lyric);
        }
    }
    /// <summary>
    /// Improv zones have two selection graphics, one per handle, and both are hidden.
    /// </summary>
    void deselectAllImprovZones(){
        foreach(LevelEditorSecondaryObject improvzone in list_allimprovzones){
            improvzone._selectedstate_obj.SetActive(false);
            improvzone._selectedstate_objtwo.SetActive(false);
        }
        currently_selected_improvzone_index = -1;
    }

    
}
