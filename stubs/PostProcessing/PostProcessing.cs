// Stand-in for the post-processing stack: a blank profile that keeps the bloom values set on it.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject
    {
        public BloomModel bloom = new BloomModel();
    }

    public class BloomModel
    {
        public struct BloomSettings { public float intensity; }
        public struct Settings { public BloomSettings bloom; }
        public Settings settings;
    }
}
