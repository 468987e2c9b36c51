// Stand-in for the NaughtyBezierCurves asset and the MonoBehaviours namespace: the game imports
// both and uses nothing from them, so each only holds its namespace.
namespace NaughtyBezierCurves
{
    /// <summary>A blank curve component.</summary>
    public class BezierCurve3D : UnityEngine.MonoBehaviour { }
}

namespace MonoBehaviours
{
    /// <summary>Holds the namespace; nothing from it is used.</summary>
    internal static class Namespace { }
}
