using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using Rewired;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Plays a chart in the gameplay scene: reads it, plays its music on game time, follows the toot
/// input and the slide's pitch, scores each note, drives the background, puppet and curtains, and
/// leaves the results for the points scene. Escape pauses a pausable track.
/// </summary>
public class GameController : MonoBehaviour
{
    public CurtainController curtaincontroller;
    public PauseCanvasController pausecontroller;
    public BGController bgcontroller;
    public HumanPuppetController puppet_controller;
    public StringLocalizer string_localizer;
    public AudioSource musictrack;
    public AudioSource toot_sound;
    /// <summary>Shows the slide's pitch: its y is the pitch in chart units.</summary>
    public GameObject pointer;
    /// <summary>Holds the notes; it scrolls left one note spacing per beat, times the scroll speed.</summary>
    public GameObject noteholder;

    public bool paused;
    public bool quitting;
    public bool retrying;
    public bool track_is_pausable;
    public float[] note_c_start = new float[3] { 0.95f, 0.22f, 0.35f };
    public float[] note_c_end = new float[3] { 0.15f, 1f, 1f };

    /// <summary>
    /// The keyboard panel's toot keys by button index (SavedSettings.keyboard_tooting_keys). The
    /// indexes that SaverLoader.createDefaultKeyboardBindings names keep their keys; 17 is Escape,
    /// the pause key, which the settings never let toot.
    /// </summary>
    public static readonly KeyCode[] keyboard_keys = {
        KeyCode.Z, KeyCode.X, KeyCode.D, KeyCode.LeftShift, KeyCode.A, KeyCode.S, KeyCode.F, KeyCode.G, KeyCode.H, KeyCode.J,
        KeyCode.K, KeyCode.L, KeyCode.Q, KeyCode.R, KeyCode.T, KeyCode.Y, KeyCode.U, KeyCode.Escape, KeyCode.C, KeyCode.V,
        KeyCode.B, KeyCode.N, KeyCode.W, KeyCode.E, KeyCode.M, KeyCode.Space, KeyCode.I, KeyCode.O, KeyCode.UpArrow, KeyCode.P,
        KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.Alpha6, KeyCode.Alpha7,
        KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0, KeyCode.Comma, KeyCode.Period, KeyCode.Slash, KeyCode.Semicolon, KeyCode.RightShift, KeyCode.LeftControl, KeyCode.RightControl,
        KeyCode.Tab
    };

    /// <summary>The slide's reach in chart units: 0 is the centre, one semitone is 13.75.</summary>
    public const float pitch_range = 178.75f;
    /// <summary>How far off the note's line the slide may be before a moment of tooting earns nothing.</summary>
    const float pitch_tolerance = 41.25f;
    /// <summary>Notes closer than this many beats are joined as one slide.</summary>
    const float slide_gap = 0.025f;
    /// <summary>A perfect play's share of the S line: the wall in the points scene.</summary>
    const float perfect_ratio = 1.35f;
    /// <summary>Seconds of tooting in a full breath, longer than any note of the base charts.</summary>
    const float breath_seconds = 4f;
    /// <summary>How many times faster resting refills breath than tooting spends it.</summary>
    const float breath_refill = 8f;

    class NoteGroup
    {
        public List<float[]> notes = new List<float[]>();
        public float start, end, held_beats, credit;
    }

    List<NoteGroup> groups = new List<NoteGroup>();
    List<float[]> bgevents = new List<float[]>();
    float tempo = 120f;
    float endpoint_seconds = float.MaxValue;
    int notespacing = 100;
    bool freeplay;
    bool beatless;
    bool started;
    bool finished;
    float songtime;
    float speed = 1f;
    int last_beat = -1;
    int next_group;
    int next_bgevent;
    int notecount;
    float combo;
    int totalscore;
    int maxscore;
    bool all_perfect = true;
    float mouse_rel_pos = 0.5f;
    float pitch;
    bool tooting;
    float breath = breath_seconds;

    void Start()
    {
        GlobalVariables.gameplay_scoretotal = 0;
        GlobalVariables.gameplay_scoreperc = 0f;
        GlobalVariables.gameplay_perfect = false;
        GlobalVariables.gameplay_notescores = new int[5];
        GlobalVariables.gameplay_allnotescores = new List<float[]>();

        freeplay = GlobalVariables.chosen_track == "freeplay";
        speed = GlobalVariables.turbomode ? 2f : Mathf.Min(GlobalVariables.practicemode, 1f);
        if (!freeplay)
        {
            loadChart();
        }

        bgcontroller.gamecontroller = this;
        bgcontroller.songname = backgroundName();
        bgcontroller.setUpBGControllerRefs();
        puppet_controller.setTromboneTex(GlobalVariables.chosen_trombone);
        puppet_controller.show_rainbow = GlobalVariables.show_toot_rainbow;
        curtaincontroller.doSpotLightAnim();
    }

    string backgroundName()
    {
        if (freeplay) { return "freeplay"; }
        if (GlobalVariables.playing_custom_track) { return "tootmaker_custom"; }
        if (GlobalVariables.chosen_track_data != null && GlobalVariables.chosen_track_data.is_paid_dlc) { return "paid_dlc"; }
        return GlobalVariables.chosen_track;
    }

    /// <summary>
    /// A level-editor playtest reads customtrack_paths {chart, bg image, audio, bg video}; a custom
    /// track its folder's song.tmb and song audio; a base or add-on track its trackdata.tmb.
    /// </summary>
    void loadChart()
    {
        SingleTrackData track = GlobalVariables.chosen_track_data;
        string audio = null;
        if (GlobalVariables.playing_custom_track && GlobalVariables.customtrack_paths != null)
        {
            SongDataCustom chart = readCustomChart(GlobalVariables.customtrack_paths[0]);
            audio = GlobalVariables.customtrack_paths[2];
            // The chart's own details are the chosen track's, as the editor's load sets them.
            GlobalVariables.chosen_track_data = new SingleTrackData
            {
                trackref = chart.trackRef, trackname_long = chart.name, trackname_short = chart.shortName, artist = chart.author,
                desc = chart.description, genre = chart.genre, year = chart.year, difficulty = Mathf.Clamp(chart.difficulty, 1, 10),
            };
        }
        else if (track.json_format)
        {
            readCustomChart(track.track_folder + "/song.tmb");
            audio = findAudio(track.track_folder);
        }
        else
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(track.track_folder + "/trackdata.tmb", FileMode.Open);
            SavedLevel level = (SavedLevel)bf.Deserialize(file);
            file.Close();
            setChart(level.tempo, level.endpoint, level.savednotespacing, level.savedleveldata, level.bgdata, level.note_color_start, level.note_color_end);
            audio = findAudio(track.track_folder);
        }
        if (audio != null)
        {
            StartCoroutine(loadAudio(audio));
        }
    }

    SongDataCustom readCustomChart(string path)
    {
        SongDataCustom chart = JsonConvert.DeserializeObject<SongDataCustom>(File.ReadAllText(path));
        setChart(chart.tempo, chart.endpoint, chart.savednotespacing, new List<float[]>(chart.notes), chart.bgdata == null ? new List<float[]>() : new List<float[]>(chart.bgdata), chart.note_color_start, chart.note_color_end);
        return chart;
    }

    static string findAudio(string folder)
    {
        foreach (string name in new[] { "song.ogg", "song.mp3", "song.wav" })
        {
            if (File.Exists(folder + "/" + name)) { return folder + "/" + name; }
        }
        return null;
    }

    System.Collections.IEnumerator loadAudio(string path)
    {
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + path, AudioType.UNKNOWN))
        {
            yield return www.SendWebRequest();
            if (www.error == null)
            {
                musictrack.clip = DownloadHandlerAudioClip.GetContent(www);
                if (started && !paused) { musictrack.time = songtime; musictrack.Play(); }
            }
        }
    }

    /// <summary>
    /// Notes are float[5]: start beat, length in beats, start pitch, pitch change, end pitch. Notes
    /// whose gap is under slide_gap beats join the one before as a single slide.
    /// </summary>
    void setChart(float chart_tempo, float endpoint, int spacing, List<float[]> notes, List<float[]> bgdata, float[] color_start, float[] color_end)
    {
        tempo = chart_tempo;
        notespacing = spacing;
        endpoint_seconds = beatsToSeconds(endpoint);
        if (color_start != null) { note_c_start = color_start; }
        if (color_end != null) { note_c_end = color_end; }
        notes.Sort((a, b) => a[0].CompareTo(b[0]));
        NoteGroup group = null;
        for (int i = 0; i < notes.Count; i++)
        {
            if (group == null)
            {
                group = new NoteGroup();
                group.start = beatsToSeconds(notes[i][0]);
            }
            group.notes.Add(notes[i]);
            group.held_beats += notes[i][1];
            bool joined = i + 1 < notes.Count && notes[i + 1][0] - (notes[i][0] + notes[i][1]) < slide_gap;
            if (!joined)
            {
                group.end = beatsToSeconds(notes[i][0] + notes[i][1]);
                groups.Add(group);
                group = null;
            }
        }
        bgevents = bgdata;
        bgevents.Sort((a, b) => a[0].CompareTo(b[0]));
        maxscore = maximumScore();
    }

    float beatsToSeconds(float beats)
    {
        return beats * 60f / tempo;
    }

    /// <summary>The score of a perfect play, by the rule TESTfindmaxscores.findMaxScore writes.</summary>
    int maximumScore()
    {
        int score = 0;
        float max_combo = 0f;
        for (int i = 0; i < groups.Count; i++)
        {
            if (i > 23) { max_combo = 11.5f; }
            score += noteScore(groups[i].held_beats, 1f, max_combo);
            if (max_combo < 10f) { max_combo += 1f; }
        }
        return score;
    }

    static int noteScore(float held_beats, float accuracy, float multiplier)
    {
        float heldscore = Mathf.Clamp(held_beats, 0.2f, 5f) * 8f + 10f;
        return Mathf.FloorToInt(heldscore * 100f * accuracy * (multiplier * 0.1f + 1f)) * 10;
    }

    void Update()
    {
        if (!started && curtaincontroller.doneanimating)
        {
            started = true;
            track_is_pausable = true;
            puppet_controller.startPuppetBob(tempo);
            if (musictrack.clip != null) { musictrack.pitch = speed; musictrack.Play(); }
        }

        if (Input.GetKeyDown(KeyCode.Escape) && track_is_pausable && !paused && !quitting && !finished)
        {
            pauseTrack();
        }
        if (!started || paused || finished) { return; }

        songtime += Time.deltaTime * speed;
        readInput();
        breathe();
        puppet_controller.shaking = tooting;
        puppet_controller.doPuppetControl(pitch / pitch_range);
        pointer.transform.localPosition = new Vector3(pointer.transform.localPosition.x, pitch, 0f);
        toot_sound.mute = !tooting;

        int beat = Mathf.FloorToInt(songtime * tempo / 60f);
        if (beat > last_beat)
        {
            last_beat = beat;
            if (!beatless) { bgcontroller.tickbg(); }
        }
        noteholder.transform.localPosition = new Vector3(-songtime * tempo / 60f * notespacing * GlobalVariables.gamescrollspeed, 0f, 0f);
        while (next_bgevent < bgevents.Count && songtime >= bgevents[next_bgevent][0])
        {
            bgcontroller.bgMove((int)bgevents[next_bgevent][1]);
            next_bgevent++;
        }

        scoreNotes(songtime - GlobalVariables.localsettings.latencyadjust * 0.001f);

        if (!freeplay && songtime >= endpoint_seconds)
        {
            finishTrack();
        }
    }

    /// <summary>
    /// Toots with the mouse button, the bound keys or Rewired's "Toot"; the slide follows the mouse
    /// (absolute or relative, up-down or left-right, as the settings say) or the stick.
    /// </summary>
    void readInput()
    {
        SavedSettings settings = GlobalVariables.localsettings;
        bool pressed = !settings.disable_mouse_tooting && Input.GetMouseButton(0);
        for (int i = 0; i < keyboard_keys.Length && i < settings.keyboard_tooting_keys.Length; i++)
        {
            if (settings.keyboard_tooting_keys[i] && Input.GetKey(keyboard_keys[i])) { pressed = true; }
        }
        Player player = ReInput.players.GetPlayer(0);
        if (player.GetButton("Toot")) { pressed = true; }
        if (settings.acc_reversetootinput) { pressed = !pressed; }
        if (settings.acc_autotoot) { pressed = activeGroup(songtime) != null; }
        tooting = pressed;

        float stick = player.GetAxis("LeftStickY");
        if (Mathf.Abs(stick) > 0.1f)
        {
            pitch = stick * pitch_range;
            return;
        }
        float useval;
        bool updown = settings.mousecontrolmode == 0 || settings.mousecontrolmode == 1;
        if (settings.mouse_movementmode == 0)
        {
            useval = Mathf.Clamp01(updown ? Input.mousePosition.y / Screen.height : Input.mousePosition.x / Screen.width) - 0.5f;
            useval *= 1.3f * (settings.sensitivity * 0.2f + 0.8f);
        }
        else
        {
            mouse_rel_pos = Mathf.Clamp01(mouse_rel_pos + Input.GetAxis(updown ? "Mouse Y" : "Mouse X") * 0.01f * settings.sensitivity);
            useval = mouse_rel_pos - 0.5f;
        }
        if (settings.mousecontrolmode == 1 || settings.mousecontrolmode == 2) { useval *= -1f; }
        // As the controls test does: pushing forward moves the slide out, to a lower note.
        pitch = Mathf.Clamp(useval * -350f, -pitch_range, pitch_range);
    }

    /// <summary>
    /// Tooting spends breath and resting refills it. Spent, the player is out of breath and can't
    /// toot until it is full again.
    /// </summary>
    void breathe()
    {
        if (tooting && !puppet_controller.outofbreath)
        {
            breath -= Time.deltaTime;
            if (breath <= 0f) { puppet_controller.outofbreath = true; }
        }
        else
        {
            breath = Mathf.Min(breath + Time.deltaTime * breath_refill, breath_seconds);
            if (breath >= breath_seconds) { puppet_controller.outofbreath = false; }
        }
        if (puppet_controller.outofbreath) { tooting = false; }
    }

    NoteGroup activeGroup(float time)
    {
        if (next_group < groups.Count && time >= groups[next_group].start && time < groups[next_group].end)
        {
            return groups[next_group];
        }
        return null;
    }

    /// <summary>The note line's pitch at a time inside the group, from the note under it.</summary>
    float linePitch(NoteGroup group, float time)
    {
        float beat = time * tempo / 60f;
        foreach (float[] note in group.notes)
        {
            if (beat <= note[0] + note[1] || note == group.notes[group.notes.Count - 1])
            {
                float along = note[1] <= 0f ? 0f : Mathf.Clamp01((beat - note[0]) / note[1]);
                return note[2] + note[3] * along;
            }
        }
        return 0f;
    }

    /// <summary>
    /// While tooting inside a note, each moment earns credit for how close the slide is to the line;
    /// the note scores when its time has passed.
    /// </summary>
    void scoreNotes(float time)
    {
        NoteGroup group = activeGroup(time);
        if (group != null && tooting)
        {
            float closeness = 1f - Mathf.Abs(pitch - linePitch(group, time)) / pitch_tolerance;
            group.credit += Mathf.Clamp01(closeness) * Time.deltaTime * speed;
        }
        while (next_group < groups.Count && time >= groups[next_group].end)
        {
            closeGroup(groups[next_group]);
            next_group++;
        }
    }

    /// <summary>
    /// Accuracy is the share of the note followed closely. Okay or better raises the combo (up to
    /// 10, and the champ bonus past the 24th note with a full combo); worse breaks it.
    /// </summary>
    void closeGroup(NoteGroup group)
    {
        float accuracy = Mathf.Clamp01(group.credit / Mathf.Max(group.end - group.start, 0.0001f));
        if (accuracy > 0.98f) { accuracy = 1f; }
        float multiplier = (notecount > 23 && combo >= 10f) ? 11.5f : combo;
        int score = noteScore(group.held_beats, accuracy, multiplier);
        totalscore += score;
        notecount++;

        int grade;
        if (accuracy >= 0.95f) { grade = 4; }
        else if (accuracy >= 0.8f) { grade = 3; }
        else if (accuracy >= 0.6f) { grade = 2; }
        else if (accuracy >= 0.3f) { grade = 1; }
        else { grade = 0; }
        GlobalVariables.gameplay_notescores[grade]++;
        if (grade < 4) { all_perfect = false; }

        if (grade >= 2)
        {
            if (combo < 10f) { combo += 1f; }
        }
        else
        {
            combo = 0f;
        }
        GlobalVariables.gameplay_allnotescores.Add(new float[] { accuracy * 100f, multiplier, group.end });
    }

    void finishTrack()
    {
        finished = true;
        track_is_pausable = false;
        tooting = false;
        toot_sound.mute = true;
        while (next_group < groups.Count)
        {
            closeGroup(groups[next_group]);
            next_group++;
        }
        GlobalVariables.gameplay_scoretotal = totalscore;
        GlobalVariables.gameplay_scoreperc = maxscore > 0 ? perfect_ratio * totalscore / maxscore : 0f;
        GlobalVariables.gameplay_perfect = all_perfect && notecount > 0;
        if (GlobalVariables.gameplay_allnotescores.Count == 0)
        {
            GlobalVariables.gameplay_allnotescores.Add(new float[] { 0f, 0f, songtime });
        }
        puppet_controller.stopParticleEffects();
        curtaincontroller.closeCurtain(true);
    }

    void pauseTrack()
    {
        paused = true;
        musictrack.Pause();
        puppet_controller.playCameraRotationTween(false);
        pausecontroller.transform.parent.gameObject.SetActive(true);
        pausecontroller.showPausePanel();
    }

    public void resumeTrack()
    {
        paused = false;
        if (musictrack.clip != null) { musictrack.UnPause(); }
        puppet_controller.playCameraRotationTween(true);
    }

    public void pauseRetryLevel()
    {
        retrying = true;
        quitting = true;
        curtaincontroller.transitionOut();
    }

    public void pauseQuitLevel()
    {
        quitting = true;
        curtaincontroller.transitionOut();
    }

    /// <summary>From here the background no longer pulses on the beat.</summary>
    public void goBeatless()
    {
        beatless = true;
    }

    /// <summary>Lets go of the track's loaded music before the scene changes.</summary>
    public void unloadBundles()
    {
        musictrack.Stop();
        musictrack.clip = null;
    }
}
