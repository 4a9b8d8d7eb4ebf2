// Stand-in for torneTec.ProjectApplicationLib and torneTec.HostCoreServer.ApplicationFrame (the host's project and
// application management): the active application of the loaded project, its type and its core application.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.ProjectApplicationLib;

namespace torneTec.ProjectApplicationLib
{
    public enum SetupMode
    {
        Idle = 0,
        Offline = 1,
        Online = 2,
        Setup = 3,
        Reserved = 4
    }

    public enum EApplicationDirTypes
    {
        Empty,
        Models,
        ExternalWiring,
        HardwareConfigurations,
        DeviceSimulationConfigurations
    }

    [Guid("b84d2c17-6e3f-4a90-8c5b-2f7e1a9d6c33")]
    public interface IDSApplicationManager
    {
        IDSPAProject GetActivePAProject();
    }

    public interface IDSPAProject
    {
        object GetActiveApplication();
    }

    public interface IDSApplication3
    {
        object CoreApplication { get; }
        void Type(ref int lAppType);
    }

    /// <summary>Found through the service provider; the active application is the one of the last loaded project.</summary>
    internal sealed class DSApplicationManager : IDSApplicationManager, IDSPAProject
    {
        internal static DSApplication Active { get; set; }

        public IDSPAProject GetActivePAProject()
        {
            return this;
        }

        public object GetActiveApplication()
        {
            return Active;
        }
    }

    internal sealed class DSApplication : IDSApplication3
    {
        private readonly int applicationType;

        public DSApplication(int applicationType, object coreApplication)
        {
            this.applicationType = applicationType;
            CoreApplication = coreApplication;
        }

        public object CoreApplication { get; private set; }

        public void Type(ref int lAppType)
        {
            lAppType = applicationType;
        }
    }
}

namespace torneTec.HostCoreServer.ApplicationFrame
{
    public delegate void ICoreApplicationEvents_ConfigurationDirty();

    public interface ICoreApplication
    {
        string ModelTopologyFileName { get; set; }
        string ExternalWiringFileName { get; set; }
        string HWTopologyFileName { get; set; }
        string DeviceTopologyFileName { get; set; }
        void SetApplicationAbsDirPath(EApplicationDirTypes dirType, string path);
    }

    public interface ICoreApplicationEvents
    {
        event ICoreApplicationEvents_ConfigurationDirty ConfigurationDirty;
    }

    internal sealed class CoreApplication : ICoreApplication, ICoreApplicationEvents
    {
        public event ICoreApplicationEvents_ConfigurationDirty ConfigurationDirty;

        public CoreApplication()
        {
            Directories = new Dictionary<EApplicationDirTypes, string>();
        }

        public string ModelTopologyFileName { get; set; }
        public string ExternalWiringFileName { get; set; }
        public string HWTopologyFileName { get; set; }
        public string DeviceTopologyFileName { get; set; }
        public Dictionary<EApplicationDirTypes, string> Directories { get; private set; }

        public void SetApplicationAbsDirPath(EApplicationDirTypes dirType, string path)
        {
            Directories[dirType] = path;
        }

        public void RaiseConfigurationDirty()
        {
            if (ConfigurationDirty != null)
            {
                ConfigurationDirty();
            }
        }
    }
}
