/*
 * Drives a small mute popup on the track select screen with two checkboxes: index 0 toggles level
 * preview clips and index 1 toggles menu music. A toggle writes the shared GlobalVariables
 * settings or save data and notifies the clip player and scene controller. It also adjusts the
 * background music source and refreshes the checkbox icons and the main button's note icon. The
 * popup scales up to open and scales down to close, hiding itself when done, and is_open makes
 * repeated open or close calls do nothing. Checkbox clicks are throttled to one per 0.25 s through
 * ready_for_click and a delayed readyClick.
 */
using UnityEngine;
using Rewired;

public class MuteButtonTrackSelect : MonoBehaviour
{
    /// <summary>
    /// Tracks whether the popup is open, so each open and each close runs once per change of state.
    /// </summary>
    private bool is_open = false;
    /// <summary>
    /// Cleared on each accepted checkbox click and set again by readyClick 0.25 s later.
    /// </summary>
    private bool ready_for_click = true;
    [SerializeField] private LevelSelectClipPlayer script_clipplayer;
    [SerializeField] private LevelSelectController script_scenecontroller; // for clip functionality
    [SerializeField] private AudioSource audsource_bgmus;
    [SerializeField] private AudioSource audsource_sfx;
    [SerializeField] private CanvasGroup button_canvasg;
    [SerializeField] private GameObject mute_menu_container;
    /// <summary>
    /// Each checkbox shows its first child when checked and its second when unchecked; see
    /// setCheckboxIcons.
    /// </summary>
    [SerializeField] private GameObject[] checkboxes;
    [SerializeField] private GameObject[] icons_music_note; // non muted, muted


    private void Start()
    {
        ready_for_click = true;
        is_open = false;
        mute_menu_container.SetActive(false);
        // The button rests faint at alpha 0.2, and hoverMuteButton raises it to full alpha.
        button_canvasg.alpha = 0.2f;

        setCheckboxIcons(0, !GlobalVariables.localsettings.mute_previews); // this one is the inverse, because it is checkED if not muted
        setCheckboxIcons(1, GlobalVariables.menu_music);

        setMainButtonIcon();

    }

    private void setMainButtonIcon()
    {
        // The muted icon shows only when previews and menu music are both off; if either is on,
        // the normal note shows.
        if (GlobalVariables.localsettings.mute_previews && !GlobalVariables.menu_music)
        {
            //muted
            icons_music_note[0].SetActive(false);
            icons_music_note[1].SetActive(true);
        }
        else
        {
            icons_music_note[0].SetActive(true);
            icons_music_note[1].SetActive(false);
        }
    }

    public void hoverMuteButton(bool user_hovered)
    {
        if (user_hovered)
        {
            LeanTween.alphaCanvas(button_canvasg, 1f, 0.1f);
        }
        else if (!user_hovered)
        {
            LeanTween.alphaCanvas(button_canvasg, 0.2f, 0.1f);
        }
    }


    public void openMuteMenu(bool open_menu)
    {
        if (open_menu)
        {
            if (!is_open)
            {
                is_open = true;

                audsource_sfx.pitch = 2f;
                audsource_sfx.Play();

                mute_menu_container.SetActive(true);

                // Cancelling first stops a running close tween, so its completion callback cannot
                // hide the container just after it reopens.
                LeanTween.cancel(mute_menu_container);
                mute_menu_container.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                LeanTween.scale(mute_menu_container, Vector3.one, 0.11f).setEaseOutBack();
            }
        }
        else if(!open_menu)
        {
            if (is_open)
            {
                is_open = false;

                audsource_sfx.pitch = 1.75f;
                audsource_sfx.Play();

                LeanTween.cancel(mute_menu_container);

                mute_menu_container.transform.localScale = new Vector3(1f, 1f, 1f);

                // The scale is reset to 1 so the close always animates the full distance, and the
                // container is hidden only when the shrink finishes.
                LeanTween.scale(mute_menu_container, new Vector3(0.001f, 0.001f, 1f), 0.1f).setEaseInOutQuad().setOnComplete((System.Action)(() =>
                {
                    mute_menu_container.SetActive(false);
                }));
            }
        }
    }


    private void readyClick()
    {
        ready_for_click = true;
    }

    public void clickCheckbox(int box_index)
    {
        if (ready_for_click)
        {
            ready_for_click = false;
            // Invoke finds readyClick by name, so renaming that method silently breaks the
            // throttle.
            Invoke("readyClick", 0.25f);

            // A stretch that springs back to normal scale, as click feedback.
            checkboxes[box_index].transform.localScale = new Vector3(1.2f, 2f, 1f);
            LeanTween.scale(checkboxes[box_index], Vector3.one, 0.15f).setEaseOutBack();

            if (box_index == 0)//clips preview
            {
                GlobalVariables.localsettings.mute_previews = !GlobalVariables.localsettings.mute_previews;
                // Previews are stored in localsettings, so the scene controller is flagged to save
                // settings when the screen is left.
                script_scenecontroller.save_settings_on_leave = true;
                playSfx(!GlobalVariables.localsettings.mute_previews);
                script_clipplayer.activateClips(!GlobalVariables.localsettings.mute_previews);

                //if rigged for immediate feedback of mute toggling while user still on menu screen...
                if (GlobalVariables.localsettings.mute_previews && GlobalVariables.menu_music)
                {
                    //muting clips, but menu music is still active. don't stop it from playing, but make sure it's full volume
                    if (!audsource_bgmus.isPlaying)
                    {
                        audsource_bgmus.Play();
                    }
                    if (audsource_bgmus.volume < 1f)
                    {
                        audsource_bgmus.volume = 1f;
                    }

                }

                setCheckboxIcons(0, !GlobalVariables.localsettings.mute_previews);
            }
            else if (box_index == 1)//menu music
            {
                // Menu music is stored as a mute flag in localsave and copied, inverted, into
                // GlobalVariables.menu_music, which Start and setMainButtonIcon read.
                GlobalVariables.localsave.mute_menu_music = !GlobalVariables.localsave.mute_menu_music;

                GlobalVariables.menu_music = !GlobalVariables.localsave.mute_menu_music; //for the script system!
                playSfx(GlobalVariables.menu_music);

                if (GlobalVariables.menu_music)
                {
                    audsource_bgmus.Play();

                    // Volume is forced to 1 only when previews are muted; otherwise the current
                    // volume is kept.
                    if (GlobalVariables.localsettings.mute_previews)
                    {
                        audsource_bgmus.volume = 1f;
                    }
                }
                else
                {
                    audsource_bgmus.Stop();
                }

                setCheckboxIcons(1, GlobalVariables.menu_music);
            }

            setMainButtonIcon();
        }
    }

    private void playSfx(bool higher_pitch)
    {
        // Turning an option on plays the click at pitch 1.26, and turning it off plays it at pitch
        // 1.
        float targpitch = 1.26f;
        if (!higher_pitch)
        {
            targpitch = 1f;
        }

        audsource_sfx.pitch = targpitch;  
        audsource_sfx.Play();
    }

    private void setCheckboxIcons(int index, bool is_checked)
    {
        // index must be 0 or 1 within checkboxes, and each checkbox needs at least two children.
        Transform targ_btn = checkboxes[index].transform;

        if (is_checked)
        {
            targ_btn.GetChild(0).gameObject.SetActive(true);
            targ_btn.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            targ_btn.GetChild(0).gameObject.SetActive(false);
            targ_btn.GetChild(1).gameObject.SetActive(true);
        }
    }


}
