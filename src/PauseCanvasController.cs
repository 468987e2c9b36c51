/*
 * Drives the pause overlay. showPausePanel slides the menu in and fades the background, and the
 * three actions leave it by different routes. Resume (clickResume) runs a 2 s countdown with
 * ticking sounds, then resumeFromPause hands control back to gc. The other two buttons slide the
 * menu away and ask gc, or gc_switch when gc is unset, to retry or quit. done_animating is shared
 * by all these paths: each tween sequence clears it and only completion callbacks set it again, so
 * clicks are ignored mid-animation. An audio settings box edits four volumes, which are applied to
 * an AudioMixer and the music source and saved when the box closes.
 */
using UnityEngine;
using UnityEngine.UI;


public class PauseCanvasController : MonoBehaviour
{
    public CanvasGroup pausefade;

    [SerializeField]
    GameObject pausearrow;

    [SerializeField]
    RectTransform pausearrowr;

    public GameController gc;

    public GameControllerSwitch gc_switch;

    public GameObject panelobj;

    public RectTransform panelrect;

    /// <summary>
    /// Once either action button sets this, nothing in this class clears it, and it also freezes
    /// the hover arrow in mouseOverButton.
    /// </summary>
    public bool pausebuttonclicked;
    /// <summary>
    /// False while a panel tween is running; clickResume, clickButton1 and clickButton2 do nothing
    /// until it is true again.
    /// </summary>
    public bool done_animating = true;

    [SerializeField]
    Button defaultbutton;

    [SerializeField]
    CurtainController curtaincontroller;

    /// <summary>
    /// Background alpha while paused; the resume countdown scales it down to 0 as it runs.
    /// </summary>
    private float paused_bg_fade_amount = 0.9f;

    [Header("Countdown")]

    [SerializeField]
    GameObject unpause_countdown_gameobject;

    [SerializeField]
    RectTransform unpause_countdown_rect;

    [SerializeField]
    Text unpause_countdown_text;

    [SerializeField]
    Image unpause_countdown_circle;

    [SerializeField]
    AudioSource unpause_audio;

    [SerializeField]
    AudioClip[] unpause_audioclips;

    /// <summary>
    /// Index of the last countdown clip played from unpause_audioclips; clickResume resets it to 0
    /// and each sfxTick advances it.
    /// </summary>
    int resume_clip;

    [Header("Control hint box")]

    [SerializeField]
    GameObject control_hint_box;

    [Header("Audio settings box")]

    [SerializeField]
    GameObject btn_audio_settings;

    [SerializeField]
    AudioSource music_player;

    [SerializeField]
    UnityEngine.Audio.AudioMixer mastervol;

    [SerializeField]
    AudioClip clip_btn_neutral;

    [SerializeField]
    GameObject box_audio_settings;

    [SerializeField]
    GameObject btn_close_audio_settings;

    [SerializeField]
    RectTransform box_audio_settings_rect;

    [SerializeField]
    Slider slider_vol_master;

    [SerializeField]
    Slider slider_vol_tromb;

    [SerializeField]
    Slider slider_vol_music;

    [SerializeField]
    Slider slider_vol_airhorn;

    private void Awake()
    {
        // The canvas's parent starts inactive; setActiveFalse hides it the same way after each
        // close.
        transform.parent.gameObject.SetActive(false);
    }

    void Start()
    {
        // The settings box and its close button begin hidden; clickAudioSettingsBtn reveals them.
        box_audio_settings.SetActive(false);
        btn_close_audio_settings.SetActive(false);
    }

    public void showPausePanel()
    {
        done_animating = false;

        unpause_countdown_gameobject.SetActive(false);

        pausefade.alpha = 0;

        // When the track cannot be paused, resume is disabled: the arrow goes to button 1, the
        // default button is made non-interactive, its label (child 0) and icon (child 1) are
        // dimmed to 20% alpha, and the background fade stays at 0.
        if (gc.track_is_pausable)
        {
            mouseOverButton(0);

            LeanTween.alphaCanvas(pausefade, paused_bg_fade_amount, 0.25f).setEaseInOutQuart();

            pausefade.transform.localScale = new Vector3(2, 2, 1);

            LeanTween.scale(pausefade.gameObject, new Vector3(1, 1, 1), 0.25f).setEaseOutQuart();
        }
        else
        {
            mouseOverButton(1);

            defaultbutton.interactable = false;

            defaultbutton.transform.GetChild(0).GetComponent<Text>().color = new Color(1, 1, 1, 0.2f);
            defaultbutton.transform.GetChild(1).GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);


        }



        panelrect.anchoredPosition3D = new Vector3(0, -330, 0);

        // Slides the panel up from -400 to 0 in 0.4 s; only on completion does setDoneAnimating
        // let clicks through again.
        LeanTween.value(-400, 0, 0.4f).setEaseOutQuint().setOnUpdate((float val) =>
        {
            panelrect.anchoredPosition3D = new Vector3(0, val, 0);

        }).setOnComplete(setDoneAnimating);

        // The hint box and audio button swing in from -90° and +90° to upright.
        control_hint_box.transform.localEulerAngles = new Vector3(0, 0, -90);

        LeanTween.rotateZ(control_hint_box, 0, 0.25f).setEaseOutBack();

        btn_audio_settings.transform.localEulerAngles = new Vector3(0, 0, 90);

        LeanTween.rotateZ(btn_audio_settings, 0, 0.25f).setEaseOutBack();
    }

    public void clickAudioSettingsBtn()
    {
        // A second click while the box is shown is ignored.
        if (box_audio_settings.activeSelf)
            return;

        box_audio_settings.SetActive(true);

        // The sliders load the saved values so that closeAudioSettings can detect edits by
        // comparing against them.
        slider_vol_master.value = GlobalVariables.localsettings.maxvolume;
        slider_vol_tromb.value = GlobalVariables.localsettings.maxvolume_tromb;
        slider_vol_airhorn.value = GlobalVariables.localsettings.maxvolume_airhorn;
        slider_vol_music.value = GlobalVariables.localsettings.maxvolume_music;

        unpause_audio.Stop();
        unpause_audio.clip = clip_btn_neutral;
        unpause_audio.Play();

        // The box starts squashed and springs to full size in 0.15 s; only then is the close
        // button activated and popped in.
        box_audio_settings.transform.localScale = new Vector3(0.67f, 0.13f, 1);

        LeanTween.scale(box_audio_settings, Vector3.one, 0.15f)
            .setEaseOutBack()
            .setOnComplete(() =>
            {
                btn_close_audio_settings.SetActive(true);
                btn_close_audio_settings.transform.localScale = new Vector3(0.5f, 0.0001f, 1);
                LeanTween.scale(btn_close_audio_settings, Vector3.one, 0.15f).setEaseOutBack();
            });
    }

    /// <summary>
    /// Converts 0–1 slider values to mixer decibels. Master uses 40·log10(v), so 1 gives 0 dB and
    /// 0.5 gives about -12 dB.
    /// </summary>
    public void applyVolumeSettings()
    {
        /* Use logarithmic conversion for mastervol */

        mastervol.SetFloat("mastervol", Mathf.Log10(slider_vol_master.value) * 40);

        // The trombone has +12 dB headroom: 1 gives +12 dB, and 0.1 gives 60·(-1)+12 = -48 dB.
        mastervol.SetFloat("trombvol", Mathf.Log10(slider_vol_tromb.value) * 60 + 12);

        // The airhorn is linear: 1 gives 0 dB and 0 gives -80 dB.
        mastervol.SetFloat("airhornvol", (slider_vol_airhorn.value - 1) * 80);

        // Music is set on the player directly and keeps its current fraction of the old maximum.
        // For example, volume 0.4 with an old max of 0.8 is 0.5, so a new slider value of 0.6
        // gives 0.3; when the old max is 0 the fraction is taken as 1. This reads the stored
        // maxvolume_music, so it must run before that setting is overwritten.
        float val_adjust = GlobalVariables.localsettings.maxvolume_music > 0 ? music_player.volume / GlobalVariables.localsettings.maxvolume_music : 1f;
        music_player.volume = val_adjust * slider_vol_music.value;
        
    }

    public void closeAudioSettings(bool play_sound = false)
    {
        // Returns without saving or animating while box_audio_settings_rect's height is below 140.
        if (box_audio_settings_rect.sizeDelta.y < 140)
            return;

        bool volume_settings_changed = false;

        // Exact float comparison with the stored settings; nothing is applied or saved unless at
        // least one slider differs.
        if(GlobalVariables.localsettings.maxvolume != slider_vol_master.value ||
            GlobalVariables.localsettings.maxvolume_tromb != slider_vol_tromb.value ||
            GlobalVariables.localsettings.maxvolume_music != slider_vol_music.value ||
            GlobalVariables.localsettings.maxvolume_airhorn != slider_vol_airhorn.value)
        {
            volume_settings_changed = true;
        }

        if (volume_settings_changed)
        {
            // Comes before the assignments below because its music scaling divides by the old
            // maxvolume_music.
            applyVolumeSettings();
            GlobalVariables.localsettings.maxvolume = slider_vol_master.value;
            GlobalVariables.localsettings.maxvolume_tromb = slider_vol_tromb.value;
            GlobalVariables.localsettings.maxvolume_music = slider_vol_music.value;
            GlobalVariables.localsettings.maxvolume_airhorn = slider_vol_airhorn.value;

            SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);
        }

       

        // play_sound defaults to false, so the close triggered from hideControlHintBox makes no
        // click.
        if (play_sound)
        {
            unpause_audio.Stop();
            unpause_audio.clip = clip_btn_neutral;
            unpause_audio.Play();
        }

        // The close button vanishes at once; the box flattens over 0.1 s and is deactivated only
        // at the end, which is the state the activeSelf checks see.
        btn_close_audio_settings.SetActive(false);

        float animtime = 0.10f;

        LeanTween.scale(box_audio_settings, new Vector3(0.9f, 0.0001f, 1), animtime)
            .setEaseInOutQuad()
            .setOnComplete(() =>
            {
                box_audio_settings.SetActive(false);
            });


    }

    void setDoneAnimating()
    {
        done_animating = true;
    }

    /// <summary>
    /// Fades the background and slides the panel from 0 up to 400 over 0.4 s; setActiveFalse then
    /// hides the canvas and lets clicks through again.
    /// </summary>
    public void hidePausePanel()
    {
        done_animating = false;

        LeanTween.alphaCanvas(pausefade, 0, 0.25f).setEaseInOutQuad();

        panelrect.anchoredPosition3D = new Vector3(0, 0, 0);

        LeanTween.rotateZ(control_hint_box, -90, 0.21f).setEaseInQuart();
        LeanTween.rotateZ(btn_audio_settings, 90, 0.21f).setEaseInQuart();

        LeanTween.value(0, 400, 0.4f).setEaseInQuart().setOnUpdate((float val) =>
        {
            panelrect.anchoredPosition3D = new Vector3(0, val, 0);
        }).setOnComplete(setActiveFalse);
    }

    /// <summary>
    /// Runs when the countdown finishes: it shows "0" and calls gc.resumeTrack straight away, while
    /// the countdown slides up to 300 before it and the canvas are hidden.
    /// </summary>
    void resumeFromPause()
    {
        unpause_countdown_text.text = "0";

        LeanTween.value(0, 300, 0.2f).setEaseInOutQuart().setOnUpdate((float val) =>
        {
            unpause_countdown_rect.anchoredPosition3D = new Vector3(0, val, 0);
        })
        .setOnComplete(() =>
        {
            unpause_countdown_gameobject.SetActive(false);
            setActiveFalse();
        });

        gc.resumeTrack();
    }

    /// <summary>
    /// Each close route ends here, restoring done_animating before the parent is deactivated.
    /// </summary>
    void setActiveFalse()
    {
        done_animating = true;

        transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stopping first lets the new clip cut off any clip still playing.
    /// </summary>
    void playUnpauseAudio(int whichclip)
    {
        unpause_audio.Stop();
        unpause_audio.clip = unpause_audioclips[whichclip];
        unpause_audio.Play();
    }

    /// <summary>
    /// Plays clip 0 immediately and resets resume_clip, so the four ticks below play clips 1 to 4;
    /// unpause_audioclips therefore needs at least five entries.
    /// </summary>
    public void clickResume()
    {
        if (done_animating)
        {
            done_animating = false;

            playUnpauseAudio(0);
            resume_clip = 0;

            hideControlHintBox();

            unpause_countdown_gameobject.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -290, 0);

            unpause_countdown_gameobject.SetActive(true);

            // The countdown rises from -290 into view while the menu leaves upward, both in 0.2 s.
            LeanTween.value(-290, 0, 0.2f).setEaseInOutQuart().setOnUpdate((float val) =>
            {
                unpause_countdown_rect.anchoredPosition3D = new Vector3(0, val, 0);
            });

            LeanTween.value(0, 400, 0.2f).setEaseInOutQuart().setOnUpdate((float val) =>
            {
                panelrect.anchoredPosition3D = new Vector3(0, val, 0);
            });

            unpause_countdown_circle.fillAmount = 1;
            unpause_countdown_text.text = "";

            float countdown_seconds = 2;
            float countdown_delay = 0.25f;            

            // After a 0.25 s delay, val falls from 1 to 0 over 2 s, fading the background and
            // emptying the circle with it.
            LeanTween.value(1, 0, countdown_seconds).setDelay(countdown_delay).setOnUpdate((float val) =>
            {
                pausefade.alpha = val * paused_bg_fade_amount;

                unpause_countdown_circle.fillAmount = val;

                // floor(3·val+1) shows 3 while val is in [2/3,1), 2 in [1/3,2/3) and 1 below 1/3;
                // for example, val 0.5 gives floor(2.5) = 2.
                unpause_countdown_text.text = Mathf.Floor(val * (3) + 1).ToString();

            })
                .setOnComplete(resumeFromPause);

            // Ticks land every 2/3 s, at 0.25, 0.92, 1.58 and 2.25 s, matching each digit change;
            // the last one coincides with the end of the countdown.
            Invoke("sfxTick", (countdown_seconds / 3f) * 0 + countdown_delay);
            Invoke("sfxTick", (countdown_seconds / 3f) * 1 + countdown_delay);
            Invoke("sfxTick", (countdown_seconds / 3f) * 2 + countdown_delay);
            Invoke("sfxTick", (countdown_seconds / 3f) * 3 + countdown_delay);
        }
    }

    void sfxTick()
    {
        // Each tick squashes the countdown and pops the digit from double size, and both settle in
        // 0.15 s.
        unpause_countdown_gameobject.transform.localScale = new Vector3(0.55f, 0.75f, 1);
        LeanTween.scale(unpause_countdown_gameobject.gameObject, new Vector3(0.5f, 0.5f, 1), 0.15f).setEaseOutQuart();

        unpause_countdown_text.transform.localScale = new Vector3(2, 2, 1);
        LeanTween.scale(unpause_countdown_text.gameObject, new Vector3(1, 1, 1), 0.15f).setEaseOutQuart();

        playUnpauseAudio(resume_clip + 1);
        resume_clip++;
    }

    /// <summary>
    /// The arrow's target y is -31 - 46·index: index 0 gives -31, 1 gives -77 and 2 gives -123.
    /// </summary>
    public void mouseOverButton(int button_index)
    {
        if (!pausebuttonclicked)
        {
            Vector3 arrowpos = pausearrowr.anchoredPosition3D;

            float new_ypos = -31 - (46 * button_index);

            // Cancels any arrow tween still running so that quick hovers do not fight; x and z
            // come from the position captured above.
            LeanTween.cancel(pausearrowr.gameObject);

            LeanTween.value(arrowpos.y, new_ypos, 0.15f).setEaseOutQuint().setOnUpdate((float val) =>
            {
                pausearrowr.anchoredPosition3D = new Vector3(arrowpos.x, val, arrowpos.z);
            });
        }
    }

    /// <summary>
    /// Retry: marks a button as used, dismisses the menu and background over 0.5 s, then asks gc
    /// (or gc_switch) to retry. The curtain closes only when gc is set and its track is pausable.
    /// </summary>
    public void clickButton1()
    {
        if (!pausebuttonclicked && done_animating)
        {
            done_animating = false;

            pausebuttonclicked = true;

            hideControlHintBox();

            LeanTween.value(0, 400, 0.5f).setEaseInQuart().setOnUpdate((float val) =>
            {
                panelrect.anchoredPosition3D = new Vector3(0, val, 0);
            });

            LeanTween.alphaCanvas(pausefade, 0, 0.5f).setEaseInOutQuart();

            if (gc != null)
            {
                gc.pauseRetryLevel();
            }
            else if (gc_switch != null)
            {
                gc_switch.pauseRetryLevel();
            }

            if (gc != null && gc.track_is_pausable)
            {
                curtaincontroller.closeCurtain(false);

            }
        }

    }

    /// <summary>
    /// Also closes an open settings box without a click sound, which saves any changed volumes.
    /// </summary>
    void hideControlHintBox()
    {
        LeanTween.rotateZ(control_hint_box, -90, 0.25f).setEaseInQuart();

        if (box_audio_settings.activeSelf)
        {
            closeAudioSettings();
        }

        LeanTween.rotateZ(btn_audio_settings, 90, 0.21f).setEaseInQuart();
    }

    /// <summary>
    /// Quit: the same sequence as clickButton1, but it calls pauseQuitLevel.
    /// </summary>
    public void clickButton2()
    {
        if (!pausebuttonclicked && done_animating)
        {
            done_animating = false;

            pausebuttonclicked = true;

            hideControlHintBox();

            LeanTween.value(0, 400, 0.5f).setEaseInQuart().setOnUpdate((float val) =>
            {
                panelrect.anchoredPosition3D = new Vector3(0, val, 0);
            });

            LeanTween.alphaCanvas(pausefade, 0, 0.5f).setEaseInOutQuart();

            if (gc != null)
            {
                gc.pauseQuitLevel();
            }
            else if (gc_switch != null)
            {
                gc_switch.pauseQuitLevel();
            }

            if (gc != null && gc.track_is_pausable)
            {
                curtaincontroller.closeCurtain(false);
              
            }
        }
    }
}
