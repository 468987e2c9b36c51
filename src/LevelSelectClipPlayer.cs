/*
 * Plays a short audio preview of the selected track and crossfades it against the menu background
 * music. checkForClip stores the track and starts a countdown. Update runs that countdown, then
 * beginClipSearch picks an OGG path and PlayAudioClip streams it with UnityWebRequest and fades it
 * in. Update also stops the clip just before its end, or fades back to the music after a maximum
 * play time. Both fades share two tween slots that every new fade cancels first, and activateClips
 * or cancelCrossfades reset everything at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.Networking;

public class LevelSelectClipPlayer : MonoBehaviour
{
    /// <summary>
    /// Seconds to wait after a track is chosen; the first choice waits 2.5 times as long, so a
    /// value of 1 gives 2.5 seconds.
    /// </summary>
    [Header("Delay before searching for clip")]
    [SerializeField]
    private float wait_time = 1f;

    /// <summary>
    /// After this many seconds the clip is faded to zero and the music faded back, though the clip
    /// keeps playing silently until it ends.
    /// </summary>
    [SerializeField]
    private float clip_max_play_duration = 15f;

    [SerializeField]
    private float default_clip_volume = 0.9f;

    [SerializeField]
    private float default_bgmus_volume = 0.9f;

    /// <summary>
    /// While true, Update returns at once; it starts from the mute_previews setting.
    /// </summary>
    private bool do_not_search_for_clips;

    /// <summary>
    /// Lets a repeated search for the same track skip reloading its clip unless force_play is set;
    /// it is cleared whenever the clip ends.
    /// </summary>
    private string last_successful_loaded_clip_path = string.Empty;

    private bool first_clip = true;

    [Header("---")]
    [SerializeField]
    private AudioSource clipPlayer;

    private bool clip_loaded;

    [SerializeField]
    private AudioSource bgMusPlayer;

    /// <summary>
    /// Slot 0 animates clipPlayer's volume and slot 1 animates bgMusPlayer's volume.
    /// </summary>
    private LTDescr[] crossfade_tweens = new LTDescr[2];

    /// <summary>
    /// Seconds left before a search; zero means no search is pending.
    /// </summary>
    private float counter_wait_before_clip_load;

    private float counter_clip_play_duration;

    private SingleTrackData current_track;

    private bool force_play;

    private void Awake()
    {
        do_not_search_for_clips = GlobalVariables.localsettings.mute_previews;
        first_clip = true;
    }

    /// <summary>
    /// cancelCrossfades zeroes the countdown, so the 0.25-second delay must be set after it;
    /// clearing the last path makes the current track's clip load again.
    /// </summary>
    public void activateClips(bool activate = true)
    {
        if (activate)
        {
            do_not_search_for_clips = false;
            cancelCrossfades();
            forgetLastLoadedClip();
            counter_wait_before_clip_load = 0.25f;
        }
        else
        {
            // Stops any clip and sets the volumes back at once, with the clip at 0 and the music
            // at 1, before searching is turned off.
            cancelCrossfades();
            do_not_search_for_clips = true;
        }
    }

    /// <summary>
    /// Each call restarts the countdown, so scrolling quickly through tracks loads only the one
    /// that stays selected until the wait runs out.
    /// </summary>
    public void checkForClip(SingleTrackData track, bool force = false)
    {
        force_play = force;
        current_track = track;
        if (first_clip)
        {
            first_clip = false;
            counter_wait_before_clip_load = wait_time * 2.5f;
        }
        else
        {
            counter_wait_before_clip_load = wait_time;
        }
    }

    private void Update()
    {
        if (do_not_search_for_clips)
        {
            return;
        }
        // A search starts only on the frame the countdown crosses zero, and the counter is pinned
        // at zero afterwards.
        if (counter_wait_before_clip_load > 0f)
        {
            counter_wait_before_clip_load -= Time.deltaTime;
            if (counter_wait_before_clip_load <= 0f)
            {
                counter_wait_before_clip_load = 0f;
                beginClipSearch();
            }
        }
        if (clip_loaded)
        {
            // Stopping 0.05 seconds early also clears the remembered path, so the same track's
            // clip can play again on its next search.
            if (clipPlayer.time > clipPlayer.clip.length - 0.05f)
            {
                clipPlayer.Stop();
                clipPlayer.clip = null;
                clip_loaded = false;
                last_successful_loaded_clip_path = string.Empty;
                startCrossFade(-1f);
            }
            else if (counter_clip_play_duration < clip_max_play_duration)
            {
                counter_clip_play_duration += Time.deltaTime;
                if (counter_clip_play_duration > clip_max_play_duration)
                {
                    counter_clip_play_duration = clip_max_play_duration;
                    startCrossFade(-1f);
                }
            }
        }
    }

    public void forgetLastLoadedClip()
    {
        last_successful_loaded_clip_path = string.Empty;
    }

    /// <summary>
    /// Older tracks use sample.ogg. JSON tracks prefer preview.ogg and otherwise fall back to
    /// song.ogg, which starts partway through instead of at 0.
    /// </summary>
    private void beginClipSearch()
    {
        bool start_from_beginning = true;
        string clippath = string.Empty;
        if (!current_track.json_format)
        {
            clippath = current_track.track_folder + "/sample.ogg";
        }
        else if (current_track.json_format)
        {
            if (File.Exists(current_track.track_folder + "/preview.ogg"))
            {
                clippath = current_track.track_folder + "/preview.ogg";
            }
            else
            {
                clippath = current_track.track_folder + "/song.ogg";
                start_from_beginning = false;
            }
        }
        // Skips reloading when this exact path is already the one playing successfully.
        if (clippath == last_successful_loaded_clip_path && !force_play)
        {
            return;
        }
        if (File.Exists(clippath))
        {
            StartCoroutine(PlayAudioClip(clippath, start_from_beginning));
            return;
        }
        // With no file found, the preview is treated as absent and the music fades back in.
        clip_loaded = false;
        doDefaultClipNotFoundEvent();
    }

    private void doDefaultClipNotFoundEvent()
    {
        startCrossFade(-1f);
    }

    /// <summary>
    /// The play-time counter resets before the request, so the maximum duration is measured from
    /// this load. On a request error the method only logs and leaves the volumes unchanged.
    /// </summary>
    private IEnumerator PlayAudioClip(string path, bool start_from_beginning = true)
    {
        counter_clip_play_duration = 0f;
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(path, AudioType.OGGVORBIS))
        {
            yield return www.SendWebRequest();
            if (www.error != null)
            {
                Debug.Log("error streaming clip: " + www.error);
                yield break;
            }
            AudioClip myClip = DownloadHandlerAudioClip.GetContent(www);
            clipPlayer.clip = myClip;
            clip_loaded = true;
            clipPlayer.volume = 0f;
            if (start_from_beginning)
            {
                clipPlayer.time = 0f;
            }
            else if (!start_from_beginning)
            {
                // Starts at 66% of the length; a 180-second song.ogg starts at 118.8 seconds.
                clipPlayer.time = myClip.length * 0.66f;
            }
            startCrossFade(1f);
            // The path is remembered only after a successful load, so failed loads are retried.
            last_successful_loaded_clip_path = path;
            clipPlayer.Play();
        }
    }

    /// <summary>
    /// Both slots are cancelled first so a new fade never competes with an old one. A direction of
    /// 1 fades the clip up to its default volume and the music down to 0 over 0.6 seconds; -1 fades
    /// the clip down and the music up to its default over 1 second; any other value only cancels.
    /// </summary>
    private void startCrossFade(float direction)
    {
        if (crossfade_tweens[0] != null)
        {
            LeanTween.cancel(crossfade_tweens[0].id);
        }
        if (crossfade_tweens[1] != null)
        {
            LeanTween.cancel(crossfade_tweens[1].id);
        }
        if (direction == 1f)
        {
            crossfade_tweens[0] = LeanTween.value(0f, default_clip_volume, 0.6f).setOnUpdate(delegate (float val)
            {
                clipPlayer.volume = val;
            });
            if (bgMusPlayer.volume > 0f)
            {
                crossfade_tweens[1] = LeanTween.value(bgMusPlayer.volume, 0f, 0.6f).setOnUpdate(delegate (float val)
                {
                    bgMusPlayer.volume = val;
                });
            }
        }
        else
        {
            if (direction != -1f)
            {
                return;
            }
            if (clipPlayer.volume > 0f)
            {
                crossfade_tweens[0] = LeanTween.value(clipPlayer.volume, 0f, 1f).setOnUpdate(delegate (float val)
                {
                    clipPlayer.volume = val;
                });
            }
            // The menu music fade starts from its current volume.
            crossfade_tweens[1] = LeanTween.value(bgMusPlayer.volume, default_bgmus_volume, 1f).setOnUpdate(delegate (float val)
            {
                bgMusPlayer.volume = val;
            });
        }
    }

    /// <summary>
    /// Sets everything back with no fade, so the music jumps to 1 instead of to
    /// default_bgmus_volume.
    /// </summary>
    public void cancelCrossfades()
    {
        if (clipPlayer.clip != null)
        {
            clipPlayer.Stop();
            clipPlayer.clip = null;
            clip_loaded = false;
        }
        if (crossfade_tweens[0] != null)
        {
            LeanTween.cancel(crossfade_tweens[0].id);
        }
        if (crossfade_tweens[1] != null)
        {
            LeanTween.cancel(crossfade_tweens[1].id);
        }
        counter_wait_before_clip_load = 0f;
        clipPlayer.volume = 0f;
        bgMusPlayer.volume = 1f;
    }
}
