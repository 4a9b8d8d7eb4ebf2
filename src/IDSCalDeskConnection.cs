/*
 * Declares a dual COM interface whose single method, dispatch id 1, takes the rtaFile and sdfFile
 * paths, a project directory, a hardware system type, a mode and an IP address.
 */
using System;
using System.Runtime.InteropServices;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    [Guid("ECF8DA3B-626E-41f2-BBA8-C0583F6F5B48")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDSCalDeskConnection
    {
        [DispId(1)]
        void GenerateCalDeskExperiment(string rtaFile, string sdfFile, string projectDir, string hwSystemType, int mode, string ipAdress );

    } // End of IDSCalDeskConnection

} // End of torneTec.ConfigurationDesk.ConfigurationManagerViews
