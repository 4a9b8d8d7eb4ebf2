namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// Values follow declaration order, In as 0 through undefined as 4.
    /// </summary>
    internal enum DirectionType
    {
        In,
        Out,
        InOut,
        reference,
        undefined,
    }//End of enum DirectionType
}//End of namespace
