namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.DrawingTools
{
    /// <summary>
    /// The drawing tools of the signal chain (Block.cs imports the namespace).
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
