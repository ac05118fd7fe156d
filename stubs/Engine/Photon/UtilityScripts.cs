// Stand-in for the Photon.Pun.UtilityScripts namespace: src/ imports it but uses none of its types, so only the
// namespace is present.
namespace Photon.Pun.UtilityScripts
{
    internal static class NamespaceMarker
    {
    }
}
