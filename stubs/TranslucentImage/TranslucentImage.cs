// Stand-in for LeTai's TranslucentImage asset: a blank image component. The game imports the
// namespace and uses nothing from it.
namespace LeTai.Asset.TranslucentImage
{
    public class TranslucentImage : UnityEngine.UI.Image { }
}
