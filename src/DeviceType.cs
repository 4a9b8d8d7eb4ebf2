using System;
using System.Runtime.InteropServices;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    [ComVisible(true)]
    [Guid("DB3A3455-0ADD-4d3c-9701-2AD86CD02F4E")]
    public enum DeviceType
    {
        /// <summary>
        /// These values are 0 and 1, unlike DsConfigurationController.AppType with 2 and 3, so a
        /// cast between the two enums does not map PSSC to PSSC.
        /// </summary>
        PSSC,
        HIL,
    }//End of enum DeviceType
}//End of namespace
