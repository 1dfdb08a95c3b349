// Stand-in for the DaikonForge tween library: src only says `using DaikonForge.Tween;`.
namespace DaikonForge.Tween
{
    // A namespace without a type does not reach the referencing assembly, so it holds this one.
    internal static class NamespaceMarker
    {
    }
}
