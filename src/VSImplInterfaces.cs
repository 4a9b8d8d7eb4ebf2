using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{

    #region link to legacy

    /// <summary>
    /// We have to be compatible to the ConfigDesk 7.7 plugins. That's why COM is used at this points
    /// MSDN for COM-Interop:
    /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpguide/html/cpQuickStartCOMInterop.asp?frame=true
    /// If an managed Interface should be exposed as COM Interface, it has to be changed to late binding
    ///   [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    /// Interfaces in COM SIDE as well as c++ application
    /// for calls from the c# side, each interface has additional to be defined
    /// as com visible interface, so that managed types can be exposed to
    /// COM-Clients through the (Runtime Callable Wrapper) RCW.
    /// </summary>

    #region GUIDs

    //    IID_WndFactory                  {ED0A1815-929A-4984-9DFA-DAB63DED9E03}
    //    IID_WndEvents                   {C0918CFA-6E65-49aa-BE0B-C2632FC39E01}

    #endregion

    #endregion

    #region interface IDsWindowFactory

    /// <summary>
    /// for implicit callback
    /// </summary>
    [ComVisible(true)]
    [Guid("ED0A1815-929A-4984-9DFA-DAB63DED9E03")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsWindowFactory
    {
        /// <summary>
        /// Dual interface: late-bound callers use the DispIds and the member order fixes the
        /// vtable, so neither may change while COM clients exist. Create returns the new frame's
        /// handle through Parent.
        /// </summary>
        [DispId(1)]
        void Create(
            IntPtr Purpose,
            string Title,
            IDsWindowEvents WindowEvents,
            [Out] out IntPtr Parent);
        /// <summary>
        /// DispId 2 must stay stable for the same reason as Create.
        /// </summary>
        [DispId(2)]
        void Destroy(
             IntPtr Handle);

    }//IDsWindowFactory

    #endregion

    #region IDsWindowEvents

    /// <summary>
    /// for implicit callback
    /// </summary>
    [ComVisible(true)]
    [Guid("C0918CFA-6E65-49aa-BE0B-C2632FC39E01")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsWindowEvents
    {
        /// <summary>
        /// Sizes arrive as four edges, not as width and height. Implementations subtract: right 300
        /// minus left 100 is width 200.
        /// </summary>
        [DispId(1)]
        void OnSizeChanged(int left, int top, int right, int bottom);

        [DispId(2)]
        void OnEraseBackground(int left, int top, int right, int bottom);

        [DispId(3)]
        void SetFocus();

        [DispId(4)]
        void OnDestroy();

        [DispId(5)]
        bool OnKeyDown(int key);
    }//IDsWindowEvents

    #endregion

  
    #region enum \WND_PURPOSE

    /// <summary>
    /// enum \WND_PURPOSE
    /// </summary>
#pragma warning disable CA1711 // Identifiers should not have incorrect suffix
    [ComVisible(true)]
    [Guid("0F0C70C2-EFFF-41b0-B1CE-0499588FDCD2")]
    public enum WND_PURPOSE
#pragma warning restore CA1711 // Identifiers should not have incorrect suffix
    {
        /// <summary>
        /// Values are implicit, DeviceBrowser 0 through GlobalWorkingView 8, and reach COM as
        /// numbers. Inserting or reordering members shifts every later value.
        /// </summary>
        DeviceBrowser
        , FunctionBrowser
        , ModelBrowser
        , WorkingViewManager
        , WorkingArea
        , ChannelList
        , HWResouceBrowser
        , TableView
        , GlobalWorkingView
    }//enum \WND_PURPOSE

    #endregion

    #region IHWDeviceInfo

    /// <summary>
    /// No DispIds are given here, so the order of the properties alone fixes their vtable slots and
    /// the ids the runtime assigns.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [Guid("B4EC77FF-6ACF-4883-8520-79C6AD09CF15")]
    public interface IHWDeviceInfo
    {
        uint SerialNumber { get; }
        uint DsNumber { get; }
        bool bIsFirmawareUptodate { get; }
        String DeviceName { get; }
        String ipAddress { get; }
        DeviceType deviceType { get; }
        String TopologyId { get; }
    }
    #region enum \SerializeSections

    /// <summary>
    /// enum \SerializeSections
    /// </summary>
    [Flags]
    [ComVisible(true)]
    [Guid("A8CAE0B5-C092-4ad6-9AB5-FF76891D2D4B")]
    public enum SerializeSections
    {
        /// <summary>
        /// Bit flags that combine, so Windows | Forests is 6. Default is 0 and carries no bit, so a
        /// HasFlag test for it is always true.
        /// </summary>
        Default=0,
        DefaultConfig = 1 << 0,
        Windows = 1 << 1,
        Forests = 1 << 2,
        WorkingViewPreferences = 1 << 3
    }

    public interface ISerialize
    {
        void Serialize(XmlWriter writer);
        void DeSerialize(XmlReader reader);
    }

    #endregion
    #endregion

    #region interfaces between the host and the configuration manager

    /// <summary>
    /// Lets the host create the browser windows and the channel list in its frames.
    /// </summary>
    [ComVisible(true)]
    [Guid("5B0C4E2A-7D31-4C69-9E0B-3A1F6D2C8E11")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsWindowCreator
    {
        /// <summary>
        /// One call fills both out parameters: the events sink of the new window and its native
        /// handle.
        /// </summary>
        void CreateBrowserView(int ViewId, IntPtr Parent, out IDsWindowEvents WindowEvents, out IntPtr Handle);
        void CreateChannelList(IntPtr Parent, out IDsWindowEvents WindowEvents, out IntPtr Handle);
        void AddDummyWindow(string strTitle);
    }

    /// <summary>
    /// The host's control of its frames.
    /// </summary>
    [ComVisible(true)]
    [Guid("0E6A2F57-93C4-4B1D-8F2E-64D7A1B3C902")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsWindowController
    {
        void BringToForeGround(IntPtr Handle);
        void SetTitle(IntPtr Handle, string Title);
    }

    /// <summary>
    /// Events of the configuration manager to the host (window -> desktop).
    /// </summary>
    [ComVisible(true)]
    [Guid("A4D2F0C1-6B8E-4E37-9C55-0F1B2E3D4A67")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsConfigurationEvents
    {
        void ConfigurationModified();
        /// <summary>
        /// Properties of a dual interface take vtable slots in declaration order, like the methods
        /// around them.
        /// </summary>
        bool ConfigurationAvailable { get; }
        int ConnectionState { get; }
        void SetConnectionState(int state);
        bool HasApplicationAnHWTopology { get; }
        bool HasApplicationAnCableHarness { get; }
        void AnalyzeModel();
        void OpenModelCommandDlg();
        void StopModuleSetupMode();
    }

    /// <summary>
    /// The host's licence checker.
    /// </summary>
    [ComVisible(true)]
    [Guid("7C3E9B12-4F0A-4D8C-B6E1-2A9D5F7C0B34")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsLicenseCheck
    {
        void GetStartupLicense(out IntPtr License);
        void LicenseValid(string Feature, out long Result);
        void IsCurrentLicenseDeep(out long Result);
    }

    /// <summary>
    /// The host's help.
    /// </summary>
    [ComVisible(true)]
    [Guid("E1B7C6D4-2A59-4F83-8D0E-5C6A7B8F9D21")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsHelpManagerWrapper
    {
        void DisplayHelp2(int HelpContextId, string HelpFile, IntPtr ParentWindow);
    }

    /// <summary>
    /// Calls of the host into the configuration manager.
    /// </summary>
    [ComVisible(true)]
    [Guid("3F8A1D6E-0C27-4B95-A4E3-9D2B6C1F7E58")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsConfigurationController
    {
        /// <summary>
        /// The Set methods pass host objects in. GetWindowManager, GetCoreEvents and
        /// GetHWDeviceInfo return objects through out parameters.
        /// </summary>
        void SetConfigurationObserver(IDsConfigurationEvents observer);
        void SetWindowFactory(IDsWindowFactory wndFactory);
        void SetWindowController(IDsWindowController wndController);
        void SetLicenseCheck(IDsLicenseCheck licCheck);
        void SetHelpManagerWrapper(IDsHelpManagerWrapper helpWrapper);
        void GetWindowManager(out IDsWindowCreator wndCreator);
        void SetSystemConfiguration(torneTec.HostCoreServer.SystemConfiguration.ISystemConfiguration SysConf);
        void ConfigurationIsSet(bool configurationExist);
        void SetMode(int setupmode);
        void OpenConfigurationDialog(IntPtr Purpose);
        void ShowSelectedChannels(bool bSelected);
        void ShowInstalledPlugins();
        long LicenseCheckResult();
        void GetCoreEvents(out DSCoreEvents coreEvents);
        /// <summary>
        /// The device is looked up by its serial number, which is also the key
        /// RemoveHWDeviceFromList takes.
        /// </summary>
        void GetHWDeviceInfo(uint serialnumber, out IHWDeviceInfo devInfo);
        bool RemoveHWDeviceFromList(uint serialnumber);
    }

    /// <summary>
    /// Storage of the configuration manager's settings and window layout.
    /// </summary>
    [ComVisible(true)]
    [Guid("B92E4C07-5D1A-4A6F-8E3B-C7D0F1A2B345")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsConfigurationManagement
    {
        void SetApplicationStoragePath(string appPath);
        /// <summary>
        /// The sections argument is a SerializeSections flag set and may combine values.
        /// </summary>
        void SetCustomConfigurationFileName(SerializeSections sections, string fileName);
        void Serialize(SerializeSections section, bool bSerialize);
    }

    /// <summary>
    /// Topology import and export for the host.
    /// </summary>
    [ComVisible(true)]
    [Guid("C5A1E8F3-7B2D-4C0E-9F46-1D3B5A7C9E02")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsImportExport
    {
        void ExportFile(torneTec.HostCoreServer.HWSystem.ITopologyComponent component, string file, string exporttype, out bool retval);
        void ImportFile(torneTec.HostCoreServer.HWSystem.ITopologyComponent component, string fileName, string importType, out bool retval);
    }

    /// <summary>
    /// Compares files with the current application type.
    /// </summary>
    [ComVisible(true)]
    [Guid("D0F4B2A6-1E8C-4D37-A5B9-6C2E8F0A1D73")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICompareObject
    {
        void CompareFileToApplicationType(object file, int ApplicationType, out bool bcompatible);
        void CompareConfFileToApplicationType(string file, int ApplicationType, out bool bcompatible);
    }

    /// <summary>
    /// Result of a core access.
    /// </summary>
    [ComVisible(true)]
    [Guid("8E2B6D14-3A7F-4C59-B0D1-4F6A8C2E9B07")]
    public enum AccessResult
    {
        /// <summary>
        /// Failed is 0, so a zero-initialized result reads as Failed.
        /// </summary>
        Failed,
        Succeeded
    }

    /// <summary>
    /// Topology kinds of the core access and the views of the configuration dialog.
    /// </summary>
    [ComVisible(true)]
    [Guid("F6C3A9E2-8D15-4B70-9E2A-7B1D3F5C8A46")]
    public enum ConfigurationType
    {
        None = 0,
        Model = 1,
        Externalwiring = 2,
        Hardware = 3,
        Device = 4,
        Configuration = 5,
        /// <summary>
        /// The view members reuse the numbers of the topology kinds. DeviceView equals None (0),
        /// FunctionView equals Model (1), ModelView equals Externalwiring (2) and WorkingView
        /// equals Hardware (3). Such pairs cannot be told apart at run time, ToString may return
        /// either name, and a switch cannot list both as cases.
        /// </summary>
        DeviceView = 0,
        FunctionView = 1,
        ModelView = 2,
        WorkingView = 3,
        HardwareView = 6,
        SymbolicView = 9,
        CalibrationView = 10
    }

    /// <summary>
    /// Access of the host to the core through the configuration manager.
    /// </summary>
    [ComVisible(true)]
    [Guid("2D9E7A35-6C1B-4F08-8A4D-E3B5C7D9F1A0")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICoreAccess
    {
        /// <summary>
        /// Every member reports its outcome through an AccessResult out parameter, with any data
        /// out parameters placed before it.
        /// </summary>
        void AnalyzeModel(out AccessResult retval);
        void RemoveTopology(ConfigurationType type, out AccessResult retval);
        void CreateModelTopology(string strModelPath, bool modelIni, string strIniCommand, out AccessResult retval);
        void GetRelativeModelPath(out string strModelPath, out AccessResult retval);
        void GetReferencedModelPath(out string strModelPath, out AccessResult retval);
        void SetTopologyFileName(string strFileName, ConfigurationType type, out AccessResult retval);
        void SetApplicationAbsolutDirectoryPath(string strPath, ConfigurationType type, out AccessResult retval);
        void SetTopologyFromFile(string strFileName, ConfigurationType type, out AccessResult retval);
        void SetTopologyByFileImport(string strFileName, string importType, ConfigurationType type, out AccessResult retval);
        void CompareTopology(string strPath, IntPtr parentWindow, ConfigurationType type, out AccessResult retval);
        void ExportFile(string strFileName, string strType, ConfigurationType type, out AccessResult retval);
        /// <summary>
        /// The implementation fixes the meaning of the entries in ps, not the signature. Callers
        /// and implementation must agree on their order and types.
        /// </summary>
        void DoBySimplifiedCoreAccess(object[] ps, out AccessResult retval);
        void GetBySimplifiedCoreAccess(object[] ps, out AccessResult retval);
        void WriteTopologyFile(string strPath, ConfigurationType type, out AccessResult retval);
        void FillTopology(ConfigurationType type, out AccessResult retval);
        void ClearTopology(ConfigurationType type, out AccessResult retval);
        void GetModelInitializationCommand(out string strModelCommand, out AccessResult retval);
        void SetModelInitializationCommand(string strModelCommand, out AccessResult retval);
        void ExportFileEx(string strFileType, string strPath, bool complete, out bool possible, out AccessResult retval);
        void IsProcessorIdle(out bool bIdle, out AccessResult retval);
        void SetTopologyFromHardware(uint snumber, out AccessResult retval);
        void FindEqualHwDevice(bool assigned, out bool bdeviceFound, out AccessResult retval);
        void CompareTopologyToDevice(uint snumber, IntPtr parentWindow, out AccessResult retval);
        void FindMatchingDevice(bool assigned, IntPtr ParentWindow, out bool bDeviceFound, out AccessResult ac);
        void DoStartModuleSetupMode(long direction, out AccessResult retval);
        void DoStopModuleSetupMode(out AccessResult retval);
    }

    /// <summary>
    /// Kinds of core events fired to the host.
    /// </summary>
    [ComVisible(true)]
    [Guid("1A7D3C59-E4B2-4F86-9D0A-5B8C2E6F4A13")]
    public enum CoreEventType
    {
        /// <summary>
        /// The implicit values 0 to 2 travel as numbers in the event arguments, so the member order
        /// is part of the contract.
        /// </summary>
        DeviceConnected,
        DeviceDisConnected,
        DownloadProgress
    }

    /// <summary>
    /// Arguments of a core event.
    /// </summary>
    [ComVisible(true)]
    [Guid("6B4F8E21-0D3C-4A97-B5E6-2C9A1D7F3E84")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICoreEventTypeEventArgs
    {
        CoreEventType eventType { get; set; }
        int paramiD { get; set; }
    }

    /// <summary>
    /// Handler of a core event.
    /// </summary>
    [ComVisible(false)]
    public delegate void CoreEventHandler(object sender, CoreEventTypeEventArgs e);

    /// <summary>
    /// Source interface of the core events.
    /// </summary>
    [ComVisible(true)]
    [Guid("9C0E5A73-2F1D-4B68-A3C7-8E4B6D0F2A95")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICoreEvents
    {
        /// <summary>
        /// A pure IDispatch interface reaches the handler only through DispId 1. The DispId must
        /// stay fixed, not the member order.
        /// </summary>
        [DispId(1)]
        void OnNewCoreEventFired(object sender, CoreEventTypeEventArgs e);
    }

    #endregion
}//namespace
