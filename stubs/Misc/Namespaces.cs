// Stand-in for outside libraries that files import but use nothing from (TextMesh Pro, Pixelplacement, AssetBundle Manager).
// An empty namespace does not reach a referencing assembly, so each holds one internal marker type.
namespace TMPro
{
    internal static class NamespaceMarker
    {
    }
}

namespace Pixelplacement
{
    internal static class NamespaceMarker
    {
    }
}

namespace AssetBundles
{
    internal static class NamespaceMarker
    {
    }
}
