namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// 
    /// Interface:        SignalChainItem
    /// 
    /// </summary>
    internal interface SignalChainItem
    {
        #region Interface properties
        /// <summary>
        /// Read-only through this interface; implementations decide where the name comes from.
        /// </summary>
        string Name
        {
            get;
        }// End of property Name


        #endregion


        #region Interface methods
        /// <summary>
        /// Implementations write themselves through the supplied XmlWriter.
        /// </summary>
        void WriteToFile(System.Xml.XmlWriter textWriter);
        #endregion
    } // End of interface SignalChainItem

} // End of namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
