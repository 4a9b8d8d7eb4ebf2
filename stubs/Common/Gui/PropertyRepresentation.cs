// Stand-in for torneTec.Common.PropertyRepresentation: imported by the plug-in, nothing of it is used.
namespace torneTec.Common.PropertyRepresentation
{
    internal static class NamespaceMarker
    {
    }
}
