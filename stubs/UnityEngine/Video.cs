// Stand-in for the engine's video player: it keeps its source and settings, and its time advances
// with game time while it plays. No frame is decoded or drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoAudioOutputMode { None, AudioSource, Direct }
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        static readonly List<VideoPlayer> playing = new List<VideoPlayer>();
        public VideoSource source { get; set; }
        public string url { get; set; } = "";
        public VideoClip clip { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public float targetCameraAlpha { get; set; } = 1f;
        public float playbackSpeed { get; set; } = 1f;
        public double time { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying => playing.Contains(this);

        static VideoPlayer()
        {
            Engine.AfterUpdate += () => { foreach (VideoPlayer v in playing.Where(v => !v.destroyed).ToList()) v.time += Time.deltaTime * v.playbackSpeed; };
            Engine.ResetHooks += () => playing.Clear();
        }
        /// <summary>
        /// Prepared at once here. Unity prepares asynchronously and reports through
        /// prepareCompleted.
        /// </summary>
        public void Prepare() => isPrepared = !string.IsNullOrEmpty(url) || clip != null;
        public void Play() { Prepare(); if (!playing.Contains(this)) playing.Add(this); }
        public void Pause() => playing.Remove(this);
        public void Stop() { playing.Remove(this); time = 0; }
    }
}

namespace UnityEngine.Scripting
{
    public static class GarbageCollector
    {
        public enum Mode { Disabled, Enabled, Manual }
        public static Mode GCMode { get; set; } = Mode.Enabled;
    }
}
