// Stand-in for the engine's particle systems, 3D text and animators: values and play state are kept; nothing
// is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float rate = 10f;
        Burst[] bursts = new Burst[0];
        Color start_color = Color.white;
        public bool isPlaying { get; private set; } = true;
        public int particleCount { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void Clear() => particleCount = 0;
        /// <summary>
        /// Particles never die here, so the count only grows until Clear and has no cap, unlike
        /// Unity, where particles expire and maxParticles limits them.
        /// </summary>
        public void Emit(int count) => particleCount += count;

        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float value) { constant = value; }
            public static implicit operator MinMaxCurve(float value) => new MinMaxCurve(value);
        }
        public struct MinMaxGradient
        {
            public Color color;
            public static implicit operator MinMaxGradient(Color value) => new MinMaxGradient { color = value };
        }
        public struct Burst
        {
            public float time; public short count;
            public Burst(float time, short count) { this.time = time; this.count = count; }
        }

        /// <summary>A view of its system, as the engine's modules are: setting a value sets the system's.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { get => ps.rate; set => ps.rate = value.constant; }
            public void SetBursts(Burst[] bursts) { ps.bursts = bursts; }
        }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => ps.start_color; set => ps.start_color = value.color; }
            /// <summary>
            /// Fixed at 1000 and read-only in this stub. Unity's is settable, with 1000 as its
            /// default.
            /// </summary>
            public int maxParticles => 1000;
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }
}

namespace UnityEngine
{
    /// <summary>Keeps the state it was told to play and its speed; nothing is animated.</summary>
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public string playing { get; private set; } = "";
        public void Play(string stateName) => playing = stateName;
        public void StopPlayback() => playing = "";
        /// <summary>
        /// The layer and the normalized time are ignored here, unlike Unity.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime = 0f) => playing = stateName;
        readonly System.Collections.Generic.Dictionary<int, float> weights = new System.Collections.Generic.Dictionary<int, float>();
        public void SetLayerWeight(int layerIndex, float weight) => weights[layerIndex] = weight;
    }
}

namespace UnityEngine
{
    /// <summary>Physics is not simulated: a body keeps the velocities and forces it is given.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isSleeping { get; private set; }
        public void Sleep() { isSleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() => isSleeping = false;
        public void AddForce(Vector3 force) { isSleeping = false; velocity += force * Time.fixedDeltaTime; }
    }
}
