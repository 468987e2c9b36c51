// Stand-in for the engine's assets and simple components: textures, sprites, materials, audio clips
// and sources, the audio mixer, canvas groups, renderers. Nothing is drawn or heard: values are kept,
// audio play state and time advance with game time, and files load with their real contents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror }
    public enum TextureFormat { RGBA32 = 4, RGB24 = 3, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        internal Color32[] pixels = new Color32[0];
        Texture2D() { }
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        void Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; }

        /// <summary>Decodes PNG or JPG bytes (StbImageSharp); rows are kept bottom-up as the engine keeps them.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                Resize(img.Width, img.Height);
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int s = ((height - 1 - y) * width + x) * 4;
                        pixels[y * width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                    }
                return true;
            }
            catch (Exception) { return false; }
        }
        /// <summary>
        /// Out-of-range coordinates are always clamped here, whatever wrapMode holds. Unity repeats
        /// them when the texture's wrap mode is Repeat.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => pixels.Select(p => (Color)p).ToArray();
        public void SetPixels(Color[] colors) { for (int i = 0; i < Math.Min(colors.Length, pixels.Length); i++) pixels[i] = colors[i]; }
        /// <summary>
        /// Does nothing, and pixels set here read back at once. In Unity, Apply uploads the changed
        /// pixels to the GPU, and drawing shows them only after that.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>
        /// Centred on zero whatever the pivot. Unity's sprite bounds shift their centre with the
        /// pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a shader here. Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        Material() { }
        public Material(Material source) { foreach (var p in source.props) props[p.Key] = p.Value; shader = source.shader; name = source.name; }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => (Vector2)Get("_MainTex_ST", Vector2.zero); set => props["_MainTex_ST"] = value; }
        public Vector2 mainTextureScale { get => (Vector2)Get("_MainTex_Scale", Vector2.one); set => props["_MainTex_Scale"] = value; }
        object Get(string key, object fallback) => props.TryGetValue(key, out object v) ? v : fallback;
        public void SetFloat(string key, float v) => props[key] = v;
        public float GetFloat(string key) => (float)Get(key, 0f);
        public void SetInt(string key, int v) => props[key] = (float)v;
        public int GetInt(string key) => (int)(float)Get(key, 0f);
        public void SetColor(string key, Color c) => props[key] = c;
        public Color GetColor(string key) => (Color)Get(key, Color.white);
        public void SetTexture(string key, Texture t) => props[key] = t;
        public Texture GetTexture(string key) => (Texture)Get(key, null);
        public void SetVector(string key, Vector4 v) => props[key] = v;
        public Vector4 GetVector(string key) => (Vector4)Get(key, Vector4.zero);
        public bool HasProperty(string key) => props.ContainsKey(key);
        public void EnableKeyword(string k) => props["kw:" + k] = 1f;
        public void DisableKeyword(string k) => props.Remove("kw:" + k);
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        float[] data = new float[0];
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public int samples => data.Length / Math.Max(1, channels);
        public float length => (float)samples / frequency;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool LoadAudioData() => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        public bool GetData(float[] buffer, int offset)
        {
            Array.Copy(data, Math.Min(offset * channels, data.Length), buffer, 0, Math.Min(buffer.Length, Math.Max(0, data.Length - offset * channels)));
            return true;
        }
        public bool SetData(float[] buffer, int offset)
        {
            Array.Copy(buffer, 0, data, offset * channels, Math.Min(buffer.Length, data.Length - offset * channels));
            return true;
        }

        /// <summary>Reads a clip's real samples: .ogg through NVorbis, .mp3 through NLayer, .wav directly.</summary>
        internal static AudioClip FromFile(string path)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            AudioClip clip = new AudioClip { name = Path.GetFileNameWithoutExtension(path) };
            if (ext == ".ogg")
            {
                using var v = new NVorbis.VorbisReader(path);
                clip.channels = v.Channels; clip.frequency = v.SampleRate;
                clip.data = ReadAll(buf => v.ReadSamples(buf, 0, buf.Length));
            }
            else if (ext == ".mp3")
            {
                using var m = new NLayer.MpegFile(path);
                clip.channels = m.Channels; clip.frequency = m.SampleRate;
                clip.data = ReadAll(buf => m.ReadSamples(buf, 0, buf.Length));
            }
            else if (ext == ".wav") clip.ReadWav(File.ReadAllBytes(path));
            else throw new InvalidDataException("unsupported audio type: " + ext);
            return clip;
        }

        static float[] ReadAll(Func<float[], int> read)
        {
            var all = new List<float>();
            float[] buf = new float[16384];
            for (int n; (n = read(buf)) > 0;) all.AddRange(buf.Take(n));
            return all.ToArray();
        }

        void ReadWav(byte[] b)
        {
            int pos = 12, bits = 16;
            while (pos + 8 <= b.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (id == "fmt ") { channels = BitConverter.ToInt16(b, pos + 10); frequency = BitConverter.ToInt32(b, pos + 12); bits = BitConverter.ToInt16(b, pos + 22); }
                if (id == "data")
                {
                    int bytes = bits / 8, count = Math.Min(size, b.Length - pos - 8) / bytes;
                    data = new float[count];
                    for (int i = 0; i < count; i++)
                    {
                        int at = pos + 8 + i * bytes;
                        data[i] = bits == 8 ? (b[at] - 128) / 128f : bits == 16 ? BitConverter.ToInt16(b, at) / 32768f
                            : bits == 32 ? BitConverter.ToSingle(b, at) : (b[at] << 8 | b[at + 1] << 16 | b[at + 2] << 24) / 2147483648f;
                    }
                    return;
                }
                pos += 8 + size + (size & 1);
            }
            throw new InvalidDataException("no data chunk in wav");
        }
    }
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
    public enum AudioType { UNKNOWN, ACC, AIFF, IT, MOD, MPEG, OGGVORBIS, S3M, WAV, XM }

    /// <summary>Play state and time, advanced by game time while playing.</summary>
    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing = new List<AudioSource>();
        float start_delay, position;
        bool is_playing, paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; }
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying => is_playing && start_delay <= 0f;
        public float time
        {
            get => position;
            set => position = Mathf.Max(0f, value);
        }
        public int timeSamples
        {
            get => clip == null ? 0 : (int)(position * clip.frequency);
            set => position = clip == null ? 0f : (float)value / clip.frequency;
        }

        static AudioSource() { Engine.AfterUpdate += Tick; Engine.ResetHooks += () => playing.Clear(); }
        static void Tick()
        {
            foreach (AudioSource s in playing.ToList())
            {
                if (s.destroyed) { playing.Remove(s); continue; }
                if (s.paused) continue;
                float dt = Time.deltaTime;
                if (s.start_delay > 0f) { float used = Mathf.Min(dt, s.start_delay); s.start_delay -= used; dt -= used; }
                s.position += dt * s.pitch;
                float len = s.clip == null ? 0f : s.clip.length;
                if (s.position >= len)
                {
                    if (s.loop && len > 0f) s.position %= len;
                    else s.Stop();
                }
            }
        }

        public void Play() { PlayDelayed(0f); }
        public void Play(ulong delay) => PlayDelayed(delay / 44100f);
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            if (is_playing && !paused) position = 0f;
            paused = false; is_playing = true; start_delay = delay;
            if (!playing.Contains(this)) playing.Add(this);
        }
        public void PlayScheduled(double time) => PlayDelayed((float)Math.Max(0, time - AudioSettings.dspTime));
        /// <summary>
        /// Plays nothing and leaves isPlaying and time alone. Unity plays the clip once over
        /// whatever the source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
        public void Stop() { is_playing = false; paused = false; position = 0f; playing.Remove(this); }
        public void Pause() { if (is_playing) paused = true; }
        public void UnPause() { paused = false; }
        /// <summary>
        /// Does nothing. Unity makes a temporary source at the point and plays the clip there.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 p, float volume = 1f) { }
    }

    public struct AudioConfiguration
    {
        public int dspBufferSize, sampleRate, numRealVoices, numVirtualVoices;
        public AudioSpeakerMode speakerMode;
    }
    public enum AudioSpeakerMode { Mono = 1, Stereo = 2 }
    public static class AudioSettings
    {
        static AudioConfiguration config = new AudioConfiguration { dspBufferSize = 1024, sampleRate = 48000, speakerMode = AudioSpeakerMode.Stereo };
        public static AudioConfiguration GetConfiguration() => config;
        public static bool Reset(AudioConfiguration c) { config = c; return true; }
        public static double dspTime => Time.unscaledTime;
        public static int outputSampleRate => config.sampleRate;
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class Renderer : Component
    {
        Material[] mats = { };
        public bool enabled { get; set; } = true;
        /// <summary>
        /// material and sharedMaterial are one object here, made on first read when none is set. In
        /// Unity, reading material gives this renderer its own copy, so edits made through it here
        /// also reach every renderer sharing that material.
        /// </summary>
        public Material material { get => mats.Length == 0 ? (material = new Material((Shader)null)) : mats[0]; set => mats = new[] { value }; }
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => mats; set => mats = value; }
        public Material[] sharedMaterials { get => mats; set => mats = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Only enabled and active. Unity's isVisible means some camera sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        /// <summary>
        /// Built from position and scale alone, not from the mesh or sprite as in Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        /// <summary>Out of range, the engine logs an error and sets nothing.</summary>
        public void SetPosition(int index, Vector3 p)
        {
            if (index < 0 || index >= points.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else points[index] = p;
        }
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] ps) { points = (Vector3[])ps.Clone(); }
        public int GetPositions(Vector3[] ps) { Array.Copy(points, ps, Math.Min(ps.Length, points.Length)); return points.Length; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        /// <summary>Its start and end colours are the gradient's ends.</summary>
        public Gradient colorGradient
        {
            // Only the two end keys survive a set, and keys between them are lost. Unity's line
            // renderer keeps the whole gradient.
            get { var g = new Gradient(); g.SetKeys(new[] { new GradientColorKey { color = startColor }, new GradientColorKey { color = endColor, time = 1f } }, new[] { new GradientAlphaKey { alpha = startColor.a }, new GradientAlphaKey { alpha = endColor.a, time = 1f } }); return g; }
            set { startColor = value.Evaluate(0f); endColor = value.Evaluate(1f); }
        }
    }

    public struct GradientColorKey { public Color color; public float time; }
    public struct GradientAlphaKey { public float alpha; public float time; }
    public class Gradient
    {
        GradientColorKey[] colors = new GradientColorKey[0];
        GradientAlphaKey[] alphas = new GradientAlphaKey[0];
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { colors = colorKeys; alphas = alphaKeys; }
        /// <summary>The colour and alpha at a time, between the keys around it.</summary>
        public Color Evaluate(float time)
        {
            Color c = Pick(colors.Select(k => (k.time, k.color)).ToArray(), time, Color.white, Color.Lerp);
            float a = Pick(alphas.Select(k => (k.time, k.alpha)).ToArray(), time, 1f, Mathf.Lerp);
            return new Color(c.r, c.g, c.b, a);
        }
        static T Pick<T>((float time, T value)[] keys, float time, T fallback, Func<T, T, float, T> lerp)
        {
            if (keys.Length == 0) return fallback;
            var sorted = keys.OrderBy(k => k.time).ToArray();
            if (time <= sorted[0].time) return sorted[0].value;
            for (int i = 1; i < sorted.Length; i++)
                if (time <= sorted[i].time) return lerp(sorted[i - 1].value, sorted[i].value, (time - sorted[i - 1].time) / Math.Max(1e-6f, sorted[i].time - sorted[i - 1].time));
            return sorted[sorted.Length - 1].value;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; internal set; } }

    /// <summary>Keeps the exposed parameters set on it.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is taken and true returned. Unity returns false for a name that is not an
        /// exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
        public bool ClearFloat(string name) => values.Remove(name);
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Engine asset bundles are built by the editor and cannot be read here: loading one answers
    /// null, as the engine does for a file that is not a bundle.
    /// </summary>
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) => null;
        public string[] GetAllAssetNames() => new string[0];
        public T LoadAsset<T>(string name) where T : Object => null;
        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }
}
