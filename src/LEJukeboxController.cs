/*
 * Drives the level editor's music player: it loads a song file (or, with developer features on, an
 * asset bundle) into one AudioSource, plays, pauses, rewinds, fast-forwards, mutes and toggles
 * half speed, and animates the jukebox UI. Loading goes through loadAudioOgg or
 * loadAudioContentBundle into loadedAudio, which tells the editor the clip length and schedules
 * doJukeboxAnimation. While playing, Update advances a seconds timer, keeps it within a small
 * tolerance of the clip's real position, scrolls the level container and writes the current beat
 * back to the editor. doing_load_animation locks the transport controls until the load animation
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;
using SimpleFileBrowser;
using Rewired;
using System.Linq;

public class LEJukeboxController : MonoBehaviour
{
    [Header("----------------")]
    [Header("REFERENCES")]
    [SerializeField] private StringLocalizer string_localizer;

    [SerializeField] GameObject full_jukebox;
    public LevelEditorController level_editor_script;
    public RectTransform level_container;
    public AudioSource music_audiosource;
    [SerializeField] Slider jukebox_sld_volume, jukebox_sld_speed;

    [SerializeField] GameObject speaker_body;
    [SerializeField] GameObject speaker_antenna;
    [SerializeField] GameObject speaker_speaker;
    [SerializeField] GameObject icon_play;
    [SerializeField] GameObject[] playing_graphical_elements;
    [SerializeField] GameObject[] playing_graphical_elements_to_hide;
    [SerializeField] GameObject icon_pause;

    [SerializeField] Text txt_filename;
    [SerializeField] Text txt_loaded;
    [SerializeField] Text lbl_speed;
    [SerializeField] CanvasGroup loaded_flasher;

    /// <summary>
    /// Cached in Start so changeJukeBoxCopy can switch the status label without looking the text up
    /// again.
    /// </summary>
    private string localized_string_loadmusic, localized_string_loadedmusic;

    [Header("----------------")]
    [Header("Configuration")]
    private float zero_x_pos = 60f;
    public float resync_check_interval = 2f;
    /// <summary>
    /// Largest gap, in seconds, allowed between the playhead timer and the clip's sampled position
    /// before Update snaps the timer to the clip.
    /// </summary>
    public float maximum_allowed_desync = 0.025f;
    /// <summary>
    /// Either 1 or 0.5; clickSpeedBtn toggles between them and Update scales timer advance by it so
    /// visuals match the slowed audio.
    /// </summary>
    public float audio_pitch = 1f;
    private float smooth_scrolling_move_mult = 1f;
    private float smooth_scrolling_mod_mult = 1f;
    private float note_length_scale = 120f;
    private float tempo = 60f;
    /// <summary>
    /// Slider value saved on mute and put back on unmute, on the same 0 to 100 scale as the volume
    /// slider.
    /// </summary>
    private float last_volume_level = 100;
    //                        ----------------
    //                          State Storage

    public bool playing;
    public bool audio_loaded;
    /// <summary>
    /// True from the start of doJukeboxAnimation until finishJukeboxAnim; doJukeboxControl and
    /// doJukeboxAnimation return early while it is set.
    /// </summary>
    public bool doing_load_animation;

    /// <summary>
    /// Set per load by loadAudioOgg: true for a file picked in the browser (play a snippet and show
    /// confirmation), false for the automatic load in checkForAudio.
    /// </summary>
    private bool play_audio_preview_after_load;
    public string audio_filepath = "";

    private float resync_check_timer;

    /// <summary>
    /// Clip position in seconds seen on the previous frame; Update treats a drop below it as the
    /// clip having run out.
    /// </summary>
    private double last_clip_time;

    [Header("----------------")]
    public float additional_offset;
    /// <summary>
    /// Horizontal units the level container moves per second of playback, computed by calcMoveSpeed
    /// before each play.
    /// </summary>
    private float base_track_move_value;
    /// <summary>
    /// Chart time in seconds while playing, excluding additional_offset.
    /// </summary>
    public double track_playhead_timer;
    public float current_beat;

    //                          Safety Checks
    private bool muted;

    private enum jukeboxcontrols
    {
        play, 
        pause, 
        fastforward, 
        rewind
    }

    /// <summary>
    /// Starts looping tweens on playing elements 1 and 3 before hiding every playing element, so
    /// the loops are already running whenever showPlayingGraphicalElements reveals them; the array
    /// needs at least four entries.
    /// </summary>
    void Start()
    {
        localized_string_loadmusic = string_localizer.getLocalizedText("tootmaker_jukebox_load");
        localized_string_loadedmusic = string_localizer.getLocalizedText("tootmaker_jukebox_loaded");
        txt_loaded.text = localized_string_loadmusic;

        icon_play.SetActive(true); 
        icon_pause.SetActive(false);
        LeanTween.alphaCanvas(playing_graphical_elements[1].transform.GetComponent<CanvasGroup>(), 0.2f, 0.25f).setLoopPingPong();
        LeanTween.moveLocalX(playing_graphical_elements[3], -9f, 0.6f).setLoopClamp();

        foreach (GameObject each_graphic in playing_graphical_elements)
        {
            each_graphic.SetActive(false);
        }

    }

    /// <summary>
    /// Index 0 is shown while muted, index 1 while half speed is on.
    /// </summary>
    [SerializeField] private GameObject[] audio_graphics;
    /// <summary>
    /// Maps the 0 to 100 slider to AudioSource volume, e.g. 75 gives 0.75, and keeps the mute flag
    /// and icon in step when the slider reaches or leaves 0.
    /// </summary>
    public void adjustBackingTrackVolume()
    {
        music_audiosource.volume = jukebox_sld_volume.value * 0.01f;
        if (muted && jukebox_sld_volume.value > 0)
        {
            muted = false;
            audio_graphics[0].SetActive(false);
        } else if (!muted && jukebox_sld_volume.value == 0)
        {
            muted = true;
            audio_graphics[0].SetActive(true);
        }
    }

    /// <summary>
    /// Toggles between normal and half speed, restarting the tween on playing element 3 with a
    /// taller scale and slower loop for half speed, then passes the new pitch to the video
    /// background and the AudioSource.
    /// </summary>
    public void clickSpeedBtn()
    {
        if (audio_pitch == 1)
        {
            //Activate speed up
            LeanTween.cancel(playing_graphical_elements[3]);

            playing_graphical_elements[3].transform.localScale = new Vector3(0.001f, 1f);
            LeanTween.scaleX(playing_graphical_elements[3], 1f, 0.25f).setEaseOutBack();
            LeanTween.scaleY(playing_graphical_elements[3], 2.4f, 0.25f).setEaseOutBack();
            playing_graphical_elements[3].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(12f, 0f);
            LeanTween.moveLocalX(playing_graphical_elements[3], -9f, 0.9f).setLoopClamp();
            level_editor_script.playSFX(8, 0.5f, 0.75f);

            // Label reads 0.5 followed by a styled x.
            lbl_speed.text = "0.5<color=#F3385A><size=5><size=2> </size>x</size></color>";
            audio_pitch = 0.5f;

            audio_graphics[1].SetActive(true);
        } else
        {
            //Deactivate speed up
            LeanTween.cancel(playing_graphical_elements[3]);

            playing_graphical_elements[3].transform.localScale = new Vector3(0.001f, 1f);
            LeanTween.scaleX(playing_graphical_elements[3], 1f, 0.25f).setEaseOutBack();
            LeanTween.scaleY(playing_graphical_elements[3], 1.2f, 0.25f).setEaseOutBack();
            playing_graphical_elements[3].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(12f, 0f);
            LeanTween.moveLocalX(playing_graphical_elements[3], -9f, 0.5f).setLoopClamp();

            level_editor_script.playSFX(8, 0.5f, 1f);

            lbl_speed.text = "1.0<color=#F3385A><size=5><size=2> </size>x</size></color>";
            audio_pitch = 1;
            audio_graphics[1].SetActive(false);
        }

        level_editor_script.checkVideoBGForSpeedChange(audio_pitch);
        music_audiosource.pitch = audio_pitch;
    }

    /// <summary>
    /// Clears the clip and path, resets the labels through changeJukeBoxCopy with an empty string,
    /// and unloads any asset bundle along with the assets loaded from it.
    /// </summary>
    public void unloadMusic()
    {
        music_audiosource.clip = null;
        audio_loaded = false;
        audio_filepath = "";
        changeJukeBoxCopy(string.Empty);

        if (audioAssetBundle != null)
        {
            audioAssetBundle.Unload(true);
        }
    }

    /// <summary>
    /// Plays the load confirmation animation; with a preview it starts the clip at 15% of its
    /// length (a 200 s clip starts at 30 s) and holds 2 s, otherwise 1.2 s.
    /// </summary>
    public void doJukeboxAnimation()
    {
        if (doing_load_animation)
        {
            return;
        }
        doing_load_animation = true;

        float timer_delay = 2f;
        if (play_audio_preview_after_load)
        {
            level_editor_script.doSuccessEffect();
            level_editor_script.stopSFX();

            music_audiosource.time = (music_audiosource.clip.length * 0.15f);
            music_audiosource.Play();
        } else
        {
            timer_delay = 1.2f;
        }

        loaded_flasher.alpha = 1f;
        LeanTween.alphaCanvas(loaded_flasher, 0f, 0.2f).setLoopPingPong().setLoopCount(5).setEaseLinear();

        full_jukebox.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
        LeanTween.rotateZ(full_jukebox, 0f, 0.25f).setEaseOutBack();

        LeanTween.scale(full_jukebox, new Vector3(1.04f, 1.15f, 1f), 0.1f).setEaseOutQuart().setOnComplete(() =>
        {
            LeanTween.scale(full_jukebox, new Vector3(1f, 1f, 1f), 0.25f).setEaseInOutQuart();
        });

        speaker_body.SetActive(true);
        speaker_body.transform.localEulerAngles = new Vector3(0f, 0f, -89f);
        LeanTween.rotateZ(speaker_body, 0f, 0.5f).setEaseOutBack();

        speaker_antenna.transform.localScale = new Vector3(0.5f, 1f, 1f);
        speaker_antenna.transform.localEulerAngles = new Vector3(0f, 0f, -15f);

        LeanTween.scale(speaker_speaker, new Vector3(1.08f, 1.08f, 1f), 0.25f).setEaseInOutQuad().setLoopPingPong().setLoopCount(2).setOnComplete(() =>
        {
            LeanTween.scale(speaker_speaker, new Vector3(1f, 1f, 1f), 0.1f).setEaseInQuart();
        });

        LeanTween.rotateAroundLocal(speaker_speaker, new Vector3(0f, 0f, 1f), 360f, 0.5f).setEaseInOutQuart();

        LeanTween.scaleX(speaker_antenna, 1f, 0.15f).setEaseOutQuart();
        LeanTween.rotateZ(speaker_antenna, 40f, 0.9f).setDelay(0.2f).setEaseOutBack();

        // The delayed tweens all start after timer_delay; this one stops the preview and returns
        // the editor to editing when it begins.
        LeanTween.rotateZ(speaker_body, -90f, 0.2f).setEaseInQuart().setDelay(timer_delay).setOnStart(() =>
        {
            if (play_audio_preview_after_load) { level_editor_script.playSFX(5, 0.5f, 1.5f); }
            music_audiosource.Stop();

            level_editor_script.current_editor_state = LevelEditorController.editorstates.editing;
        });

        // Its completion calls finishJukeboxAnim, which releases the control lock.
        LeanTween.scale(speaker_body, new Vector3(0.95f, 0.95f, 1f), 0.25f).setEaseInQuart().setDelay(timer_delay).setOnComplete(finishJukeboxAnim);

        LeanTween.rotateZ(speaker_antenna, -15f, 0.15f).setDelay(timer_delay).setEaseInQuad();
    }

    private void finishJukeboxAnim()
    {
        doing_load_animation = false;
        speaker_body.transform.localScale = new Vector3(1f, 1f, 1f);
        speaker_body.SetActive(false);
    }

    /// <summary>
    /// Looks next to the given file for song.ogg, song.mp3, song.aiff and song.wav in that order
    /// and loads the first found with no preview; contentbundle is tried last and only when
    /// developer features are enabled.
    /// </summary>
    public void checkForAudio(string filepath)
    {
        string file_path = Path.GetDirectoryName(filepath);

        if (File.Exists(file_path + "/song.ogg"))
        {
            audio_filepath = file_path + "/song.ogg";
            StartCoroutine(loadAudioOgg(audio_filepath, false));
        }
        else if (File.Exists(file_path + "/song.mp3"))
        {
            audio_filepath = file_path + "/song.mp3";
            StartCoroutine(loadAudioOgg(audio_filepath, false));
        }
        else if (File.Exists(file_path + "/song.aiff"))
        {
            audio_filepath = file_path + "/song.aiff";
            StartCoroutine(loadAudioOgg(audio_filepath, false));
        }
        else if (File.Exists(file_path + "/song.wav"))
        {
            audio_filepath = file_path + "/song.wav";
            StartCoroutine(loadAudioOgg(audio_filepath, false));
        } else if (level_editor_script.enable_developer_features && File.Exists(file_path + "/contentbundle"))
        {
            audio_filepath = file_path + "/contentbundle";
            loadAudioContentBundle(audio_filepath);
        }
    }

    public AssetBundle audioAssetBundle;

    /// <summary>
    /// Loads a bundle from disk, takes the first asset whose name contains music_, and copies the
    /// clip and volume from that prefab's AudioSource; a bundle that fails to load leaves
    /// everything unchanged.
    /// </summary>
    private void loadAudioContentBundle(string filepath = "")
    {
        audioAssetBundle = AssetBundle.LoadFromFile(filepath);
        if (audioAssetBundle == null)
        {
            return;
        }

        string[] all_assets = audioAssetBundle.GetAllAssetNames();
        string music_reference = "";

        foreach (string each_asset in all_assets)
        {
            if (each_asset.Contains("music_"))
            {
                music_reference = each_asset;
                break;
            }
        }

        AudioSource prefab_audio_source = audioAssetBundle.LoadAsset<GameObject>(music_reference).GetComponent<AudioSource>();
        music_audiosource.clip = prefab_audio_source.clip;
        music_audiosource.volume = prefab_audio_source.volume;

        changeJukeBoxCopy("AssetBundle Audio", true);
        loadedAudio(1);

        prefab_audio_source = null;
    }

    /// <summary>
    /// Picks the AudioType from the extension, matching lower or upper case exactly; any other
    /// extension keeps the OGGVORBIS default.
    /// </summary>
    private IEnumerator loadAudioOgg(string filepath = "", bool play_preview_on_load = false)
    {
        play_audio_preview_after_load = play_preview_on_load;

        AudioType pending_audiotype = AudioType.OGGVORBIS;
        string ext = Path.GetExtension(filepath);
        if (ext == ".ogg" || ext == ".OGG")
        {
            pending_audiotype = AudioType.OGGVORBIS;
        }
        else if (ext == ".mp3" || ext == ".MP3")
        {
            pending_audiotype = AudioType.MPEG;
        }
        else if (ext == ".wav" || ext == ".WAV")
        {
            pending_audiotype = AudioType.WAV;
        }
        else if (ext == ".aiff" || ext == ".AIFF")
        {
            pending_audiotype = AudioType.AIFF;
        }

        // A file URI is built from the local path so UnityWebRequest can read the file from disk.
        System.UriBuilder builder = new System.UriBuilder(System.Uri.UriSchemeFile, string.Empty);
        builder.Path = filepath;

        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(builder.Uri, pending_audiotype))
        {
            yield return www.SendWebRequest();

            // A request error only shows the popup; clip, path and loaded flag stay as they were.
            if (www.error != null)
            {
                level_editor_script.showErrorOrConfirmation(LevelEditorController.popup_messagetypes.unable_to_load_audio, false);
            } else
            {
                while (!www.isDone)
                {
                    yield return null;
                }
                AudioClip myClip = DownloadHandlerAudioClip.GetContent(www);

                // A clip of zero length counts as a failed load and clears the loaded state before
                // showing the error.
                if (myClip.length > 0)
                {
                    music_audiosource.clip = myClip;
                    audio_filepath = filepath;
                    changeJukeBoxCopy(filepath);
                    loadedAudio(0);
                } else if (myClip.length <= 0)
                {
                    music_audiosource.clip = null;
                    audio_loaded = false;
                    audio_filepath = string.Empty;
                    level_editor_script.showErrorOrConfirmation(LevelEditorController.popup_messagetypes.unable_to_load_audio, false);
                }
                myClip = null;
            }
        }
    }

    /// <summary>
    /// An empty path resets the labels to the prompt state; otherwise the name scrolls as a marquee
    /// whose start offset and duration grow with text length: song.ogg has 8 characters, so it
    /// starts at x 35.6 and slides to -35.6 over 3.6 s, then repeats.
    /// </summary>
    private void changeJukeBoxCopy(string filepath, bool truncate_to_filename = true)
    {
        if (filepath == string.Empty)
        {
            txt_loaded.text = localized_string_loadmusic;
            txt_loaded.color = new Color(1f, 0.5f, 0.59f, 1f);
            LeanTween.cancel(txt_filename.gameObject);
            txt_filename.color = new Color(1f, 1f, 1f, 0.35f);
            txt_filename.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -0.5f);
            txt_filename.text = "---";
        } else
        {
            txt_loaded.text = localized_string_loadedmusic;
            txt_loaded.color = new Color(1f, 1f, 1f);

            if (truncate_to_filename)
            {
                txt_filename.text = Path.GetFileName(filepath);
            } else
            {
                txt_filename.text = filepath;
            }
            

            txt_filename.color = new Color(1f, 1f, 1f);

            LeanTween.cancel(txt_filename.gameObject);
            float temp_move_pos = (txt_filename.text.Length * 4.45f);
            txt_filename.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(temp_move_pos, -0.5f);
            LeanTween.moveLocalX(txt_filename.gameObject, -temp_move_pos, txt_filename.text.Length * 0.45f).setLoopClamp().setEaseLinear();
        }
    }

    /// <summary>
    /// Marks audio loaded, lets the editor adjust the endpoint to the clip length, and starts the
    /// jukebox animation after 0.35 s.
    /// </summary>
    private void loadedAudio(int audiotype)
    {
        audio_loaded = true;

        level_editor_script.checkForEndpointAfterLoadingAudio(music_audiosource.clip.length);

        if (play_audio_preview_after_load)
        {
            level_editor_script.showErrorOrConfirmation(LevelEditorController.popup_messagetypes.conf_audio_loaded, true);
        }

        Invoke("doJukeboxAnimation", 0.35f);
    }

    /// <summary>
    /// Playing elements and their counterparts are always in opposite states.
    /// </summary>
    private void showPlayingGraphicalElements(bool show)
    {
        foreach (GameObject each_graphic in playing_graphical_elements)
        {
            each_graphic.SetActive(show);
        }

        foreach (GameObject each_element in playing_graphical_elements_to_hide)
        {
            each_element.SetActive(!show);
        }
    }

    /// <summary>
    /// Play toggles between play and pause; rewind and fast-forward act only while stopped and give
    /// a small refusal bump when the playhead is already at the start or at lvl_endpoint.
    /// </summary>
    private void doJukeboxControl(jukeboxcontrols action)
    {
        if (doing_load_animation)
        {
            return;
        }

        if (action == jukeboxcontrols.play)
        {
            if (!playing)
            {
                full_jukebox.transform.localScale = new Vector3(1f, 1.1f, 1f);
                full_jukebox.transform.localEulerAngles = new Vector3(0f, 0f, -5f);
                LeanTween.scaleY(full_jukebox, 1f, 0.12f).setEaseOutQuart();
                LeanTween.rotateZ(full_jukebox, 0f, 0.12f).setEaseOutQuart();

                level_editor_script.beginPlayingTrack();
                playAudio();
                icon_play.SetActive(false);
                icon_pause.SetActive(true);
                showPlayingGraphicalElements(true);
            } else
            {
                full_jukebox.transform.localScale = new Vector3(1f, 0.9f, 1f);
                full_jukebox.transform.localEulerAngles = new Vector3(0f, 0f, 5f);
                LeanTween.scaleY(full_jukebox, 1f, 0.12f).setEaseOutQuart();
                LeanTween.rotateZ(full_jukebox, 0f, 0.12f).setEaseOutQuart();

                level_editor_script.stopPlayingTrack();
                pauseAudio();
                icon_play.SetActive(true);
                icon_pause.SetActive(false);
                showPlayingGraphicalElements(false);
            }
        } else if (action == jukeboxcontrols.rewind) //Rewind
        {
            if (playing)
            {
                return; //can't rewind while playing
            }

            if (level_editor_script.current_beat > 0)
            {
                level_editor_script.playSFX(7, 0.25f, 1f);
                full_jukebox.transform.localScale = new Vector3(0.9f, 1f, 1f);
                LeanTween.scaleX(full_jukebox, 1f, 0.12f).setEaseOutQuart();

                rewindAudio();
                icon_play.SetActive(true);
                icon_pause.SetActive(false);
                showPlayingGraphicalElements(false);

                level_editor_script.current_editor_state = LevelEditorController.editorstates.editing;
            } else
            {
                level_editor_script.playSFX(8, 0.25f, 1.5f);
                full_jukebox.transform.localScale = new Vector3(0.99f, 1f, 1f);
                LeanTween.scaleX(full_jukebox, 1f, 0.1f).setEaseOutQuart();
            }
        } else if (action == jukeboxcontrols.fastforward) //Fastforward
        {
            if (playing)
            {
                return; //can't forward while playing
            }

            if (level_editor_script.current_beat < level_editor_script.lvl_endpoint)
            {
                level_editor_script.playSFX(6, 0.25f, 1f);
                full_jukebox.transform.localScale = new Vector3(1.1f, 1f, 1f);
                LeanTween.scaleX(full_jukebox, 1f, 0.12f).setEaseOutQuart();

                fastForwardAudio();
                icon_play.SetActive(true);
                icon_pause.SetActive(false);
                showPlayingGraphicalElements(false);
                level_editor_script.current_editor_state = LevelEditorController.editorstates.editing;
            }
            else
            {
                level_editor_script.playSFX(8, 0.25f, 1.5f);
                full_jukebox.transform.localScale = new Vector3(0.99f, 1f, 1f);
                LeanTween.scaleX(full_jukebox, 1f, 0.1f).setEaseOutQuart();
            }
        }

    }

    /// <summary>
    /// Button entry point: 0 is play or pause, 1 rewind, 2 fast-forward; other values do nothing.
    /// </summary>
    public void clickJukeboxControl(int action)
    {

        if (action == 0)
        {
            level_editor_script.playSFX(8, 0.35f, 1.25f);
            doJukeboxControl(jukeboxcontrols.play);
        } else if (action == 1) //Rewind
        {
            doJukeboxControl(jukeboxcontrols.rewind);
        } else if (action == 2) //Fastforward
        {
            doJukeboxControl(jukeboxcontrols.fastforward);
        }
    }

    /// <summary>
    /// The audio position is set from the editor's beat and the scroll speed recalculated before
    /// Play, so audio and the container start from the same point.
    /// </summary>
    public void playAudio()
    {
        setAudioSourceTime(level_editor_script.current_beat);
        calcMoveSpeed();
        music_audiosource.Play();
        playing = true;
    }

    public void pauseAudio()
    {
        music_audiosource.Pause();
        playing = false;

        // Snaps the beat Update last computed to the editor's interval, clamped to between 0 and
        // 1, so a paused playhead lands on the grid.
        level_editor_script.current_beat = level_editor_script.snapToIncrementValue(current_beat, Mathf.Clamp(level_editor_script.current_time_interval, 0f, 1f));
        level_editor_script.adjustPlayheadPos(0f, true);
    }

    public void rewindAudio()
    {
        if (audio_loaded)
        {
            music_audiosource.Stop();
            music_audiosource.time = 0f;
        }
        level_editor_script.current_beat = 0f;
        level_editor_script.adjustPlayheadPos(0f, true);

        playing = false;
    }

    /// <summary>
    /// The audio position is not moved here because playAudio sets it from the beat on the next
    /// play.
    /// </summary>
    public void fastForwardAudio()
    {
        if (audio_loaded)
        {
            music_audiosource.Stop();
        }
        level_editor_script.current_beat = level_editor_script.lvl_endpoint;
        level_editor_script.adjustPlayheadPos(0f, true);
        playing = false;
    }

    /// <summary>
    /// Pauses first so the track is not running behind the file dialog, then opens a music-only
    /// browser whose callbacks load or cancel.
    /// </summary>
    public void clickLoadAudio()
    {
        if (playing)
        {
            pauseAudio();
        }

        level_editor_script.activateTromboneAudio(false, false); //this ruins the audio for some reason

        level_editor_script.setFileBrowserState(true);

        GlobalVariables.setDefaultFilebrowserSettings();
        FileBrowser.SetFilters(false, new FileBrowser.Filter("Music", new[] { ".ogg", ".mp3", ".wav", ".aiff" }));
        FileBrowser.SetDefaultFilter("Music");

        FileBrowser.ShowLoadDialog(clickedFileBrowserLoad, clickedFileBrowserCancel, FileBrowser.PickMode.Files, false, null, null, string_localizer.getLocalizedText("sfb_choosemusic"), string_localizer.getLocalizedText("sfb_load"));
    }

    private void clickedFileBrowserCancel()
    {
        level_editor_script.playSFX(12, 1f, 1f);
        level_editor_script.setFileBrowserState(false);
    }

    /// <summary>
    /// Only the first selected path is used, and it loads with the preview.
    /// </summary>
    private void clickedFileBrowserLoad(string[] filepaths)
    {
        StartCoroutine(loadAudioOgg(filepaths[0], true));
    }

    /// <summary>
    /// Units per second is beats per second times spacing, e.g. tempo 120 and spacing 100 give 200.
    /// </summary>
    public void calcMoveSpeed()
    {
        base_track_move_value = (level_editor_script.lvl_tempo * (1f / 60f) * level_editor_script.lvl_spacing);
    }

    /// <summary>
    /// Converts beats to seconds, e.g. tempo 120 and beat 8 give 4 s; only the AudioSource and
    /// last_clip_time get additional_offset added.
    /// </summary>
    public void setAudioSourceTime(float time_in_beats)
    {
        float new_time = ((60f / level_editor_script.lvl_tempo) * time_in_beats);

        if (audio_loaded)
        {
            music_audiosource.time = (new_time + additional_offset);
        }
        track_playhead_timer = new_time;
        last_clip_time = new_time + additional_offset;
    }

    [SerializeField] private Text text_volume_level;
    /// <summary>
    /// muted changes before the slider does, so adjustBackingTrackVolume, if it runs on the slider
    /// change, finds the flag already matching and does not toggle it again.
    /// </summary>
    public void clickMuteBtn()
    {
        if (!muted)
        {
            muted = true;
            level_editor_script.playSFX(8, 0.5f, 1.25f);
            last_volume_level = jukebox_sld_volume.value;
            jukebox_sld_volume.value = 0f;
            audio_graphics[0].SetActive(true);
        } else
        {
            muted = false;
            level_editor_script.playSFX(8, 0.5f, 1f);
            jukebox_sld_volume.value = last_volume_level;
            audio_graphics[0].SetActive(false);
        }
    }

    void Update()
    {
        if (playing) //Move the track
        {
            //Time
            track_playhead_timer += Time.deltaTime * audio_pitch;

            //Check for Resync on Audio
            if (audio_loaded)
            {
                // Clip position in seconds from samples, e.g. 88200 samples at 44100 Hz is 2 s.
                double local_time = (float)(music_audiosource.timeSamples / (float)music_audiosource.clip.frequency);
                // A backward jump of more than 0.011 s means the clip ran out before the chart;
                // the editor reports it and playback is toggled off.
                if (local_time < last_clip_time - 0.011f)
                {
                    level_editor_script.showErrorOrConfirmation(LevelEditorController.popup_messagetypes.audio_too_short, false);
                    doJukeboxControl(jukeboxcontrols.play);
                } else
                {
                    last_clip_time = local_time;
                }

                //Make sure time has sync
                if (Mathf.Abs((float)(local_time - track_playhead_timer) - additional_offset) > maximum_allowed_desync  )
                {
                    // Snaps the timer to the clip, e.g. clip 4.10 s, timer 4.05 s, offset 0 gives
                    // a 0.05 s gap over 0.025, so the timer becomes 4.10.
                    track_playhead_timer = local_time - additional_offset;
                }
            }

            //Move Level Container
            float true_x_pos = zero_x_pos - ((float)track_playhead_timer * base_track_move_value);
            // With 200 units per second and a timer of 1.5 s the container sits at 60 - 300 =
            // -240.
            level_container.anchoredPosition3D = new Vector3(true_x_pos, 0f , 0f);

            //Get current beat
            current_beat = level_editor_script.convertTimestampToBeat((float)track_playhead_timer);
            level_editor_script.current_beat = current_beat;

            //Display beat
            float temp_current_beat_snapped = level_editor_script.snapToIncrementValue(current_beat, 0.025f);
            // Beat and time are snapped to a 0.025 grid for display only; current_beat keeps full
            // precision.
            float temp_current_time_snapped = level_editor_script.snapToIncrementValue((float)track_playhead_timer, 0.025f);
            level_editor_script.updateTimeDisplay(temp_current_beat_snapped, temp_current_time_snapped);
            level_editor_script.updatePlayheadDisplay(temp_current_beat_snapped);

            //Check Endpoint
            if (current_beat >= level_editor_script.lvl_endpoint)
            {
                current_beat = level_editor_script.lvl_endpoint;
                level_editor_script.reachedEndpointDuringPlayback();
                // Reaching the endpoint clamps the beat and toggles play, which pauses and snaps
                // the playhead.
                doJukeboxControl(jukeboxcontrols.play);
            }
        }

    }
}
