using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Rewired;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;

public partial class LevelEditorController : MonoBehaviour {
    /// <summary>
    /// Points the VideoPlayer at a local file, muted and paused at 0. Prepare runs asynchronously,
    /// so the catch only covers errors thrown while these properties are set, not a file that later
    /// fails to decode.
    /// </summary>
    private void tryLoadBGVid(string filepath, bool show_confirmation_effects = true) {
        try {
	        bgvid_custom.enabled = true;
	        bgvid_custom.gameObject.SetActive(true);

	        bgvid_custom.source = VideoSource.Url;

	        // The video's own soundtrack is never output; only the editor's audio plays.
	        bgvid_custom.audioOutputMode = VideoAudioOutputMode.None;
	        bgvid_custom.url = filepath;
			bgvid_custom.Prepare();
	        bgvid_custom.time = 0;
			bgvid_custom.Pause();
        } catch { 
            bgvid_custom.enabled = false;
            bgvid_custom.gameObject.SetActive(false);

            showErrorOrConfirmation(popup_messagetypes.unable_to_load_video, false);
            return; 
        }
        loaded_bgvid_filepath = filepath;
        bgimage_default_container.SetActive(false);
        //file name text only
        text_bgvid_path.text = Path.GetFileName(filepath);
        text_bgvid_path.color = new Color(0, 0, 0, 1);

        btn_clear_vid.SetActive(true);
        bgvid_custom.targetCameraAlpha = 1f;

        btn_clear_vid.SetActive(true);

        //pop-in effect for dim slider
        obj_dim_bgvid.SetActive(true);
        // Starts almost flat on Y so the tween can grow the dim slider into view.
        obj_dim_bgvid.transform.localScale = new Vector3(1, 0.0001f, 1);
        LeanTween.scaleY(obj_dim_bgvid, 1f, 0.15f).setEaseOutQuart();

        syncBGVid();
		bgvid_custom.Pause();

        //initial dims for video and stuff
        sld_dim_vid.value = 100;
        sld_dim_bg.value = 0;

        //show the modal telling the user to stop the other background video
        popup_bgevent_videowarning.SetActive(true);
        if (show_confirmation_effects) {
            showErrorOrConfirmation(popup_messagetypes.conf_background_loaded,true);
            playSFX(13,0.5f,1f);
            doSuccessEffect();
        }
    }
    public void checkVideoBGForSpeedChange(float speed_val){
        // Speed is only forwarded while a video is loaded and shown; otherwise the value is
        // dropped.
        if (loaded_bgvid_filepath != string.Empty && bgvid_custom.gameObject.activeSelf){
            bgvid_custom.playbackSpeed = speed_val;
        }
    }
    // Called when the user clicks to load a file for the BG image
    void clickedBGLoad(string[] filepaths) {
        setFileBrowserState(false);
        // Only the first selected path is used.
        string filepath = filepaths[0];

        //if no file exists, don't try to load the bg
        if (!File.Exists(filepath)){
            return;
        }
        StartCoroutine(tryLoadBGImage(filepath, true));
    }
    /// <summary>
    /// try to load the bg_image and attach it to the appropriate UI object.
    /// </summary>
    /// <remarks>Needs to be a IEnumerator since we don't know how long it'll take to load 
    /// the image, and we're using UnityWebRequest, which needs to be a Coroutine for some reason.</remarks>
    IEnumerator tryLoadBGImage(string filepath, bool show_confirmation_effects = false, bool check_for_video_when_complete = false){
        // Builds a file URI from the local path with an empty host, so UnityWebRequest reads the
        // file from disk instead of treating it as a network address.
        System.UriBuilder builder = new System.UriBuilder();

        builder.Host = string.Empty;
        builder.Path = filepath;
        builder.Scheme = Uri.UriSchemeFile;

        // The request is disposed when the block ends; the texture is read out of it before that.
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(builder.Uri, true))
        {
            yield return www.SendWebRequest();

            // On any request error nothing else changes, so the previous background and
            // loaded_bg_path stay as they were.
            if (www.error != null)
            {
                showErrorOrConfirmation(popup_messagetypes.unable_to_load_image, false);
            }
            else
            {
                loaded_bg_path = filepath;
                var texture = DownloadHandlerTexture.GetContent(www);
                bgimage_default_container.SetActive(false);

                //set bgimage_custom, which is a RawImage, to the loaded texture
                //enable the object if it's disabled
                
                bgimage_custom.gameObject.SetActive(true);
                bgimage_custom.color = new Color(1f, 1f, 1f, 1f);
                bgimage_custom.texture = texture;
                bgimage_custom.SetNativeSize();

                //resize the image to 1080p based on the original's height
                float scale_ratio = 1080f / bgimage_custom.mainTexture.height;

                bgimage_custom.transform.localScale = new Vector3(scale_ratio,scale_ratio, 1);
                RectTransform bgimage_rect = bgimage_custom.transform.GetComponent<RectTransform>();
                // Y starts stretched to 2.75 so the tween below can ease it back to scale_ratio as
                // a pop-in; X already holds the final scale.
                bgimage_custom.transform.localScale = new Vector3(scale_ratio, 2.75f, 1);
                
                //pop-in animation
                LeanTween.scaleY(bgimage_custom.gameObject, scale_ratio, 0.25f).setEaseOutBack();
                texture = null; //free up the memory

                //file name text only
                text_bgimg_path.text = Path.GetFileName(filepath);
                text_bgimg_path.color = new Color(0, 0, 0, 1);
                
                btn_clear_bg.SetActive(true);

                //the image should already be at 100%
                sld_dim_bg.value = 100;

                btn_clear_bg.SetActive(true);

                //pop-in effect for dim slider
                obj_dim_bgimg.SetActive(true);
                obj_dim_bgimg.transform.localScale = new Vector3(1, 0.0001f, 1);
                LeanTween.scaleY(obj_dim_bgimg, 1f, 0.15f).setEaseOutQuart();

                if (show_confirmation_effects) {
                    showErrorOrConfirmation(popup_messagetypes.conf_background_loaded,true);
                    playSFX(13,0.5f,1f);
                    doSuccessEffect();
                }
                if (check_for_video_when_complete){
                    //check for a bg.mp4 and automatically load it
                    string vidpath = Path.GetDirectoryName(filepath)+"/bg.mp4";
                    if (File.Exists(vidpath)){
                        //try to load it, and don't do anything else
                        tryLoadBGVid(vidpath,false);
                    }
                }
            }
        }
    }
    public void showFileName(){
		obj_filename_holder.SetActive(true);
        settings_txt_filename.text = Path.GetFileName(save_filepath);
    }

    public void adjustCustomBGDim(){
		// The slider runs 0 to 100 and maps to alpha; a value of 40 gives 0.4, anything outside
		// the range is clamped.
		bgimage_custom.color = new Color(1f, 1f, 1f, Mathf.Clamp(sld_dim_bg.value * 0.01f, 0f, 1f));
    }
    public void adjustCustomBGVidDim(){
		// Same 0 to 100 mapping as the image dim, applied to the video's camera alpha.
		bgvid_custom.targetCameraAlpha = Mathf.Clamp(sld_dim_vid.value * 0.01f, 0f, 1f);
    }
    public void adjustAudioOffset(){
        //audio offset is in milliseconds, so multiply by 0.001f to convert
        float offset_ms;
        // Text that does not parse leaves the current offset unchanged; 25 ms becomes 0.025
        // seconds.
        if (float.TryParse(settings_inp_audiooffset.text, out offset_ms)){
            jukebox_script.additional_offset = offset_ms * 0.001f;
        }
    }
    public void clickClearBG(){
        playSFX(0,0.5f,0.2f);
        clearBG();
    }
    public void clickClearBGVid(){
        playSFX(0,0.5f,0.2f);
        clearBGVid();
    }
    public void clickGenerateTrackTag(){
        // A non-zero rotation means the wobble tween is still running, so clicks are ignored until
        // it settles back to 0.
        if (settings_inp_meta_tracktag.transform.localEulerAngles.z != 0){
            return; //cancel if we're fluffing the thing
        }
        playSFX(0,0.4f,1f);
        settings_inp_meta_tracktag.transform.localEulerAngles = new Vector3(0,0,5);
        LeanTween.rotateZ(settings_inp_meta_tracktag.gameObject,0,0.14f).setEaseOutBack();
        settings_inp_meta_tracktag.text = generateRandomStamp();
    }

    void clearBGVid(){
        loaded_bgvid_filepath = string.Empty;

        obj_dim_bgvid.SetActive(false);
        btn_clear_vid.SetActive(false);

		bgvid_custom.Stop();
		bgvid_custom.clip = null;
        bgvid_custom.time = 0;
        bgvid_custom.enabled = false;
        bgvid_custom.gameObject.SetActive(false);
        if (settings_tog_showbg.is_checked){
            bgimage_default_container.SetActive(true);
        }
        //no file name text needed, it's been removed
        text_bgvid_path.text = "-";
        text_bgvid_path.color = new Color(0.5f, 0.5f, 0.5f, 1);
    }
    void clearBG() {
        loaded_bg_path = string.Empty;
        
        obj_dim_bgimg.SetActive(false);
        btn_clear_bg.SetActive(false);

        bgimage_custom.texture = null;
        bgimage_custom.gameObject.SetActive(false);
        
        if (settings_tog_showbg.is_checked){
            bgimage_default_container.SetActive(true);
        }

        //no file name text needed, it's been removed
        text_bgimg_path.text = "-";
        text_bgimg_path.color = new Color(0.5f, 0.5f, 0.5f, 1);
  
    }
    void clickedBGCancel() {
        setFileBrowserState(false);
        playSFX(12,1f,1f);

    }
    public void clickPackageLevel(){
        //modify the package path again to update it
        if (list_allnotes.Count == 0){
            showErrorOrConfirmation(popup_messagetypes.no_notes,false);
            return;
        }

        if (save_filepath == "" || save_filepath == string.Empty){
            showErrorOrConfirmation(popup_messagetypes.before_playing_no_saveload,false);
            return;
        }

        if (jukebox_script.audio_filepath == "" || jukebox_script.audio_filepath == string.Empty){
            showErrorOrConfirmation(popup_messagetypes.no_audio_loaded,false);
            return;
        }

        if (anyMetadataIsEmpty()){
            showErrorOrConfirmation(popup_messagetypes.metadata_incomplete,false);
            return;
        }

        txt_package_path.text = GlobalVariables.localsettings.collections_path_tootmaker + cleanShortName(settings_inp_meta_shortname.text,false) + "/";

        showModal(modal_actions.package_level); 
    }

    void checkPackageFolder(){
        bool custom_folder_path_chosen = false;
        //if txt_package_path is custom by checking for difference from the actual path, set the boolean
        if (txt_package_path.text != GlobalVariables.localsettings.collections_path_tootmaker + cleanShortName(settings_inp_meta_shortname.text,false) + "/"){
            custom_folder_path_chosen = true;
        }
        //check if the folder exists first
        if (Directory.Exists(txt_package_path.text) && !custom_folder_path_chosen){
            playSFX(1,1,1);
            showModal(modal_actions.folder_already_exists);
            return;
        }
        //proceed with level packaging if it doesn't
        tryPackageLevel();
    }
    /// <summary>
    /// Try to package the level: save a .tmb, and move any custom audio and BG images to the same folder,
    /// then set loop points for audio, authors and such, and start the level
    /// </summary>
    void tryPackageLevel(){
        // The duplicate check runs before anything is saved or copied, so a clash leaves the disk
        // untouched.
        if (GlobalVariables.track_collection_loader.checkForDuplicateTrackref(settings_inp_meta_tracktag.text,settings_inp_meta_fullname.text)){
            showModal(modal_actions.duplicate_trackref_error);
            return;
        }

        // Saves to the current save path first; the copy below writes the same data into the
        // package folder.
        saveLevel(false);
        string folder = txt_package_path.text;
        bool exists = System.IO.Directory.Exists(folder);

        try{
            if (!exists){
                System.IO.Directory.CreateDirectory(folder);
            }

            //save the .tmb to the package folder
            if (save_filepath != string.Empty && save_filepath != ""){
                // The chart is always named song.tmb inside the package.
                saveLevel(false,folder + "/song.tmb");
            }

            //get the parent folder of the mp3/ogg file
            string full_path_of_audio_folder = Directory.GetParent(jukebox_script.audio_filepath).ToString();
            //make the path Unity-friendly
            full_path_of_audio_folder = SaverLoader.sanitizeFilepath(full_path_of_audio_folder);
            //Remove the last directory separator ("/" or "\")
            full_path_of_audio_folder = SaverLoader.removeFinalBackSlash(full_path_of_audio_folder);
	        string filepath_of_sample_clip = string.Empty;
            // preview.ogg is preferred over sample.ogg; either one is copied as preview.ogg.
            if (File.Exists(full_path_of_audio_folder+"/preview.ogg")){
                filepath_of_sample_clip = full_path_of_audio_folder +"/preview.ogg";
            }
            else if (File.Exists(full_path_of_audio_folder+"/sample.ogg")){
                filepath_of_sample_clip = full_path_of_audio_folder +"/sample.ogg";
            }
            if (filepath_of_sample_clip != string.Empty){
                //copy the preview sample clip from the original directory to the new one
                FileInfo fi_preview = new FileInfo(filepath_of_sample_clip);
                fi_preview.CopyTo(folder+"/preview.ogg", true);
            }

            //copy audio to the new folder if a file is loaded
            if (jukebox_script.audio_filepath != string.Empty && jukebox_script.audio_filepath != ""){
                FileInfo fi_audio = new FileInfo(jukebox_script.audio_filepath);
                // Audio keeps its extension but is renamed, so track.ogg becomes song.ogg.
                fi_audio.CopyTo(folder+"/song"+fi_audio.Extension, true);
            }
            //same thing for the custom background image, if it exists.
            if (loaded_bg_path != string.Empty && loaded_bg_path != ""){
                FileInfo fi_bg = new FileInfo(loaded_bg_path);
                // Image and video both take the name bg with their own extension, such as bg.png
                // and bg.mp4.
                fi_bg.CopyTo(folder+"/bg"+fi_bg.Extension, true);
            }
            if (loaded_bgvid_filepath != string.Empty && loaded_bgvid_filepath != ""){
                FileInfo fi_vid = new FileInfo(loaded_bgvid_filepath);
                fi_vid.CopyTo(folder+"/bg"+fi_vid.Extension, true);
            }
            //rebuild the track list so we can play from it
            GlobalVariables.track_collection_loader.rebuildCustomTrackCollections(true);
            SaverLoader.loadAllSaveHighScores(true, true);
            
            showModal(modal_actions.package_level_success);
        }
        catch{
            // Any failure in creating the folder or copying lands here; files copied before the
            // failure stay in the folder.
            showModal(modal_actions.package_level_error);
        }
    }

    /// <summary>
    /// All eight metadata fields must be non-empty before packaging; the first empty one ends the
    /// check.
    /// </summary>
    private bool anyMetadataIsEmpty(){
        InputField[] list_to_check = {settings_inp_meta_fullname,settings_inp_meta_shortname,settings_inp_meta_artist,
        settings_inp_meta_genre,settings_inp_meta_year,settings_inp_meta_charter,settings_inp_meta_description,settings_inp_meta_tracktag};
        foreach (InputField field in list_to_check){
            if (field.text == "" || field.text == string.Empty){
                return true; //return early here since we just need to see that any are empty
            }
        }
        return false;
    }
    public void clickRevertPackagePath(){
        //check if we're already at the default path, don't do anything
        if (txt_package_path.text == GlobalVariables.localsettings.collections_path_tootmaker + cleanShortName(settings_inp_meta_shortname.text,false) + "/"){
            return;
        }

        //do FX
        playSFX(4,0.5f,1f);
        txt_package_path.transform.localEulerAngles = new Vector3(0,0,-2);
        LeanTween.rotateZ(txt_package_path.gameObject,0,0.25f).setEaseOutBounce();

        //set text of the path to the default one
        txt_package_path.text = GlobalVariables.localsettings.collections_path_tootmaker + cleanShortName(settings_inp_meta_shortname.text,false) + "/";
    }
    // Strips punctuation from a name, replaces or removes spaces, and lowercases it
    public string cleanShortName(string original_shortname, bool remove_spaces_entirely = false){
        //stick a whole bunch of dangerous characters in this string
        string common_dangerous_characters = "!?.,-+=&^$#@!()[]<>{}:;<>’'\\/'-_*";
        string pretty_safe_shortname = original_shortname;
        //get current string and replace each dangerous character with empty space...
        foreach (char danger in common_dangerous_characters){
            pretty_safe_shortname = pretty_safe_shortname.Replace(danger.ToString(),string.Empty);
        }
        //replace or remove spaces
        if (!remove_spaces_entirely){
            pretty_safe_shortname = pretty_safe_shortname.Replace(" ","_");
        }
        else if (remove_spaces_entirely){
            pretty_safe_shortname = pretty_safe_shortname.Replace(" ","");
        }
        //lowercase the text
        pretty_safe_shortname = pretty_safe_shortname.ToLower();
        return pretty_safe_shortname;
    }
    public void clickChangePackagePath(){
        setFileBrowserState(true);
        GlobalVariables.setDefaultFilebrowserSettings();
        //, default path, default folder name, name of load button, title
        SimpleFileBrowser.FileBrowser.ShowLoadDialog(confirmSetNewPackagePath,cancelSetNewPackagePath,SimpleFileBrowser.FileBrowser.PickMode.Folders,false,GlobalVariables.localsettings.collections_path_tootmaker,null,string_localizer.getLocalizedText("sfb_choosefolder"),string_localizer.getLocalizedText("sfb_ok"),string_localizer.getLocalizedText("sfb_folders"));
    }
    private void confirmSetNewPackagePath(string[] filepaths){
        setFileBrowserState(false);
        playSFX(3,1,1);
        // The chosen folder is normalised first; any folder other than the collections root opens
        // modal 6 for confirmation.
        string new_path = GlobalVariables.track_collection_loader.makeSureFolderIsFormattedCorrectly(filepaths[0]);
        txt_package_path.text = new_path; //set text to the path proper

        //check again if we're using a custom path; if we are, show the "Are you sure?" modal
        if (new_path != GlobalVariables.localsettings.collections_path_tootmaker){
            playSFX(3,1,1);
            modal_windows[6].SetActive(true);
            //do silly modal animation
            modal_windows[6].transform.localEulerAngles = new Vector3(0,0,-1);
            LeanTween.rotateZ(modal_windows[6],0,0.15f).setEaseOutQuart();
        }
    }
    public void clickConfirmOutsideParent(){
        playSFX(3,1,1);
        modal_windows[6].SetActive(false);
    }
    private void cancelSetNewPackagePath(){
        setFileBrowserState(false);
        playSFX(3,1,1);
    }
    //called from the save panel and... the save popup
    //opens up a filebrowser where it will call clickedSavePopupSave() or clickedSavePopupCancel()
    public void clickSaveLevelAs(int save_format = 1) {

        clickPanelButton(4);

        setFileBrowserState(true);
        saverloader_script.current_save_format = LESaverLoader.save_formats.json;
        // Binary output is only possible with developer features enabled and format 0; every other
        // case saves JSON.
        if (enable_developer_features && save_format == 0){
            saverloader_script.current_save_format = LESaverLoader.save_formats.binary;
        }
        string buttonlabel = string_localizer.getLocalizedText("sfb_save");
        GlobalVariables.setDefaultFilebrowserSettings();

        SimpleFileBrowser.FileBrowser.SetFilters(false, new SimpleFileBrowser.FileBrowser.Filter[] { new SimpleFileBrowser.FileBrowser.Filter(".tmb", ".tmb") });
        SimpleFileBrowser.FileBrowser.SetDefaultFilter(".tmb");

        SimpleFileBrowser.FileBrowser.ShowSaveDialog(clickedSavePopupSave, clickedSavePopupCancel, SimpleFileBrowser.FileBrowser.PickMode.Files, false, null, null, buttonlabel, buttonlabel);
    }

    public void clickSaveLevel(int save_format) {
        if (save_filepath == string.Empty || save_filepath == ""){
            clickSaveLevelAs();
            return;
        }
        clickPanelButton(4);
        // A quick save always uses JSON, whatever save_format is passed.
        saverloader_script.current_save_format = LESaverLoader.save_formats.json;
        clickedSavePopupSave(new string[] { save_filepath });
    }

    /// <summary>
    /// Sets whether an SFB window is open, in order to prevent one from opening
    /// while others are already showing
    /// </summary>
    public void setFileBrowserState(bool filebrowser_open){
        if (filebrowser_open) {
            playSFX(11,1f,1f);
            // Editor input is blocked while a file browser is open, and restored when it closes.
            current_editor_state = editorstates.no_input_allowed;
        }
        else if (filebrowser_open == false) {
            //Start listening for input again
            current_editor_state = editorstates.editing;
        }
    }

    void clickedSavePopupSave(string[] filepaths) {
        //save level to this location
        save_filepath = filepaths[0];
        showFileName();
        setFileBrowserState(false);
        // The write itself happens after the saving modal is shown, not in this callback.
        showModal(modal_actions.saving);
    }
    void clickedSavePopupCancel() {
        playSFX(12,1f,1f);
        setFileBrowserState(false);
    }

    void saveLevelAfterDelay(){
        saveLevel();
        // Input is re-enabled only after the save has run.
        current_editor_state = editorstates.editing;
    }

    /// <summary>
    /// gathers all the note data (notes, BG events, lyrics, etc) as arrays and lists,
    /// then passes it all onto the <see cref="LESaverLoader.saveLevel"/> function.
    /// <para/>Optional string save_filepath_override is there for if we want to package the level,
    /// so that we can write the .tmb in a separate location from the file browser.
    /// </summary>
    public void saveLevel(bool display_success_effect = true, string save_filepath_override = ""){
        string filepath_to_save = save_filepath;
        if (save_filepath_override != ""){
            filepath_to_save = save_filepath_override;
        }
        //note data stuff here: list_allnotes has two floats per entry, startpos and length of the note (in seconds)
        List<float[]> notedata = new List<float[]>();
        foreach (LevelEditorNote note in list_allnotes){
            // Five floats per note: start, length, start Y, the Y of rectTransform_dottwo, and the
            // end Y as the sum of the two Y values.
            float[] notespecificdata ={note.note_controller.val_startpos,note.note_controller.val_length,note.note_controller.rectTransform_parent.anchoredPosition.y,
            note.note_controller.rectTransform_dottwo.anchoredPosition.y, (note.note_controller.rectTransform_parent.anchoredPosition.y+note.note_controller.rectTransform_dottwo.anchoredPosition.y)
            };
            notedata.Add(notespecificdata);
        }
        //bgevents exports the same way as notes; has a float for the timestamp, and a float for the event type
        List<float[]> allbgeffectdata = new List<float[]>();
        foreach (LevelEditorSecondaryObject bgevent in list_allbgevents){
            // Each event stores its time in seconds converted from the beat, its type rounded to a
            // whole number, and the raw beat position.
            float[] singlebgeffectdata = {convertBeatToTimestamp(bgevent._position),Mathf.Round(bgevent._eventtype),
            bgevent._position};
            allbgeffectdata.Add(singlebgeffectdata);
        }
        //lyric data is stored as position in seconds, and offset from center of screen
        //use list_alllyrics ->> LevelEditorSecondaryObject._position and LevelEditorSecondaryObject._lyrictext
        //the Y position for each lyric will be a constant value, -165.
        //and here we just have to make two different lists, and pass through <float[]> lyricposition and <string> lyrictext
        List<float[]> alllyricpositions = new List<float[]>();
        List<string> alllyrictxt = new List<string>();
        foreach (LevelEditorSecondaryObject lyric in list_alllyrics){
            // Every lyric gets the same Y of -165; only its position varies.
            float[] lyricsingleposition = { lyric._position, -165f };
            alllyricpositions.Add(lyricsingleposition);
            alllyrictxt.Add(lyric._lyrictext);
        }

        //use list_allimprovzones: start position and end position of each zone
        List<float[]> allimprovzones = new List<float[]>();
        foreach (LevelEditorSecondaryObject zone in list_allimprovzones){
            // Stored as start and end, so a zone at 8 with length 4 becomes {8, 12}.
            float[] improvzone = {zone._position,zone._position+zone._length};
            allimprovzones.Add(improvzone);
        }
        if (saverloader_script.current_save_format == LESaverLoader.save_formats.binary){
            try{
                saverloader_script.saveLevel(lvl_endpoint, Mathf.FloorToInt(settings_sld_spacing.value), lvl_tempo, Mathf.FloorToInt(lvl_timesig), 0,
                lvl_color1, lvl_color2,notedata,allbgeffectdata,alllyricpositions,alllyrictxt,allimprovzones,filepath_to_save);

                if (display_success_effect) {
                    showErrorOrConfirmation(popup_messagetypes.conf_level_saved,true);
                    playSFX(13,0.85f,1f); //play sound as confirmation
                    doSuccessEffect();
                }
            }
            catch{
                //error popup
                showErrorOrConfirmation(popup_messagetypes.unable_to_save_level,false);
            }
        }
        else if (saverloader_script.current_save_format == LESaverLoader.save_formats.json){
            SongDataCustom outputdata = new SongDataCustom();

            outputdata.name = settings_inp_meta_fullname.text;
            outputdata.shortName = settings_inp_meta_shortname.text;
            outputdata.genre = settings_inp_meta_genre.text;
            outputdata.author = settings_inp_meta_artist.text;
            outputdata.charter = settings_inp_meta_charter.text;
            outputdata.year = settings_inp_meta_year.text;
            outputdata.description = settings_inp_meta_description.text;
            outputdata.difficulty = Mathf.RoundToInt(settings_sld_meta_difficulty.value);

            //generate a track tag if none was entered
	        if (settings_inp_meta_tracktag.text == ""){
                settings_inp_meta_tracktag.text =  generateRandomStamp();
                outputdata.trackRef = settings_inp_meta_tracktag.text;
            }
            else {
                outputdata.trackRef = settings_inp_meta_tracktag.text;
            }

            try{
                saverloader_script.saveLevelJson(lvl_endpoint, Mathf.FloorToInt(settings_sld_spacing.value), lvl_tempo, Mathf.FloorToInt(lvl_timesig), 0,
                lvl_color1, lvl_color2,notedata,allbgeffectdata,alllyricpositions,alllyrictxt,allimprovzones,outputdata,filepath_to_save);

                if (display_success_effect) {
                    showErrorOrConfirmation(popup_messagetypes.conf_level_saved,true);
                    playSFX(13,0.85f,1f); //play sound as confirmation
                    doSuccessEffect();
                }
                outputdata = null;
            }
            catch{
                showErrorOrConfirmation(popup_messagetypes.unable_to_save_level,false);
                outputdata = null;
            }
        }
        // Only saves that show the success effect close the modal; packaging passes false and
        // keeps its own modal up.
        if (display_success_effect){
            hideFullscreenModal();
        }
        
    }
    public void clickGenericOKInModal(){
        playSFX(0,0.5f,1f);
        hideFullscreenModal();
    }

    /// <summary>
    /// With a short name or full name the tag is up to 7 cleaned characters, "_" and 6 random
    /// characters, so "My Song" gives "mysong_" followed by 6 random characters. Without either
    /// name it is 10 random characters. If cleaning leaves nothing, only the 6 random characters
    /// remain.
    /// </summary>
    string generateRandomStamp(){
	    string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
        int num_chars_in_random_stamp = 10;
        string shortnamechar = "";
        if (settings_inp_meta_shortname.text != "" && settings_inp_meta_shortname.text != string.Empty){
            num_chars_in_random_stamp = 6;
            shortnamechar = cleanShortName(settings_inp_meta_shortname.text,true);
        } else if ( settings_inp_meta_fullname.text != "" && settings_inp_meta_fullname.text != string.Empty){
            num_chars_in_random_stamp = 6;
            shortnamechar = cleanShortName(settings_inp_meta_fullname.text,true);
        }
        if (shortnamechar != ""){
            int end = 7;
            if (shortnamechar.Length < end){
                end = shortnamechar.Length;
            }
            shortnamechar = shortnamechar.Substring(0, end);
        }

        char[] mynum = new char[num_chars_in_random_stamp];
        System.Random random_number = new System.Random();
        for(int i = 0; i < mynum.Length; i++){
            mynum[i] = chars[random_number.Next(chars.Length)];
        }
        
        string finalstring = new String(mynum);
        if (shortnamechar != ""){
            finalstring = shortnamechar + "_" + finalstring;
        }
        return finalstring;
    }

    //called when you hit the corresponding button in scene on desktop
    public void openLoadDialogue() {
        setFileBrowserState(true);
        string buttonlabel = string_localizer.getLocalizedText("sfb_load");
        GlobalVariables.setDefaultFilebrowserSettings();
        SimpleFileBrowser.FileBrowser.SetFilters(false, new SimpleFileBrowser.FileBrowser.Filter[] { new SimpleFileBrowser.FileBrowser.Filter(".tmb", ".tmb") });
        SimpleFileBrowser.FileBrowser.SetDefaultFilter(".tmb");
        SimpleFileBrowser.FileBrowser.ShowLoadDialog(clickedLevelLoad, clickedLevelCancel, SimpleFileBrowser.FileBrowser.PickMode.Files, false, null, null, buttonlabel, buttonlabel,"");
    }
    public void clickedLevelCancel() {
        playSFX(12,1,1);
        setFileBrowserState(false);
    }
    public void clickedLevelLoad(string[] filepath) {
        setFileBrowserState(false);
        bool is_real_file = false;
        // The path is stored before loading; a load that throws clears it again.
        save_filepath = filepath[0];
        try{
            if (saverloader_script.doesFileExist(save_filepath)){
                // The editor is only reset when the file exists, so a missing file keeps the
                // current chart.
                resetLevelEditor(false);
                saverloader_script.loadLevel(save_filepath);
                is_real_file = true;
            }
        }
        catch{
            save_filepath = string.Empty;
            showErrorOrConfirmation(popup_messagetypes.unable_to_load_level,false);
            return;
        }

        showFileName();
        //Remove current selected input field
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

        //update all the metadata input things
        if (saverloader_script.loaded_customtrack != null){
            settings_inp_meta_fullname.text =  saverloader_script.loaded_customtrack.name;

            settings_inp_meta_shortname.text = saverloader_script.loaded_customtrack.shortName;
            settings_inp_meta_artist.text = saverloader_script.loaded_customtrack.author;
            settings_inp_meta_charter.text = saverloader_script.loaded_customtrack.charter;
            settings_inp_meta_description.text = saverloader_script.loaded_customtrack.description;
            settings_inp_meta_genre.text = saverloader_script.loaded_customtrack.genre;
            settings_inp_meta_year.text = saverloader_script.loaded_customtrack.year;
            settings_inp_meta_tracktag.text = saverloader_script.loaded_customtrack.trackRef;

            // Difficulty is clamped to 1 through 10 whatever the file holds.
            settings_sld_meta_difficulty.value = (float)Mathf.Clamp(saverloader_script.loaded_customtrack.difficulty,1,10);

            //now we've kinda abused custom track data singles to be the temporary data too.
            GlobalVariables.chosen_track_data = new SingleTrackData();

            GlobalVariables.chosen_track_data.trackref = saverloader_script.loaded_customtrack.trackRef;
            GlobalVariables.chosen_track_data.trackname_long = saverloader_script.loaded_customtrack.name;
            GlobalVariables.chosen_track_data.trackname_short = saverloader_script.loaded_customtrack.shortName;
            GlobalVariables.chosen_track_data.artist = saverloader_script.loaded_customtrack.author;
            GlobalVariables.chosen_track_data.desc = saverloader_script.loaded_customtrack.description;
            GlobalVariables.chosen_track_data.genre = saverloader_script.loaded_customtrack.genre;
            GlobalVariables.chosen_track_data.year = saverloader_script.loaded_customtrack.year;
            GlobalVariables.chosen_track_data.difficulty = Mathf.Clamp(saverloader_script.loaded_customtrack.difficulty,1,10);
        }
        if (is_real_file){
            // The building modal only appears after a real file was loaded.
            showModal(modal_actions.building); //show the building thing
        }
        
    }
    /// <summary>
    /// Quick clean shortcut to display help
    /// </summary>
    public void clickHelp(){
        showModal(modal_actions.display_help);
    }
}
