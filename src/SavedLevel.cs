using System;
using System.Collections.Generic;

/// <summary>
/// A chart as the BinaryFormatter keeps it (a base track's trackdata.tmb). Notes are float[5]: start
/// beat, length in beats, start pitch, pitch change, end pitch.
/// </summary>
[Serializable]
public class SavedLevel
{
    public float endpoint;
    public float tempo;
    public int savednotespacing;
    public int timesig;
    public int audio_offset;
    public float[] note_color_start;
    public float[] note_color_end;
    public List<float[]> savedleveldata = new List<float[]>();
    public List<float[]> bgdata = new List<float[]>();
    public List<float[]> lyricspos = new List<float[]>();
    public List<float[]> improv_zones = new List<float[]>();
    public List<string> lyricstxt = new List<string>();
    public List<ColorEventData> color_events = new List<ColorEventData>();
}
