/*
 * Declares a COM-visible Flags enum that names the kinds of element in a signal chain.
 */
using System;
using System.Runtime.InteropServices;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    [Flags]
    [Guid ("EF12FD3A-52F2-45b0-BBE8-5FE13B725CCA")]
    [ComVisible(true)]
    public enum SignalChainElementTypes
    {
        None = 0,
        Configuration = 1,
        Hardware = 2,
        /// <summary>
        /// Under Flags, Device (3) has the bits of Configuration (1) and Hardware (2) set.
        /// </summary>
        Device = 3,
        Model = 4,
        CableHarness = 5
    }//end of enum
}//end of namespace
