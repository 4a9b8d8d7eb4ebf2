using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using DevExpress.XtraTreeList;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.GUIDataStructures.ViewController;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.Common.FeatureManager;
using torneTec.Common.Keyboard;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.Common.PropertyConfiguration;

using torneTec.GlobalStateManagerInternalLib5;
using torneTec.ProjectApplicationLib;

using torneTec.ConfigurationDesk.HCSAccess.ChangeData;
using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
using torneTec.ConfigurationDesk.HCSAccess.XMLInterpreter;
using torneTec.ConfigurationDesk.HcsProvider;
using torneTec.ConfigurationDesk.ConfigureCommands;

using torneTec.HostCoreServer;
using torneTec.HostCoreServer.HWSystem;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces.ComAccess;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.HostCoreServer.SystemConfiguration.HwResourceManagement;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// Interface for exchange of information between Core and the views.
    /// </summary>
    [ComVisible(true)]
    [Guid("428E57B4-D325-4fa9-AA40-6DCC67DDD332")]
    public class DsConfigurationController : IDsImportExport, IGlobalStateDataSinkEx, ISteerer, IDsConfigurationManagement, IDsConfigurationController, ICoreAccess, ICompareObject, IDisposable
    {
        /// <summary>
        /// Culture for resource lookups; en-US until Language is set.
        /// </summary>
        private System.Globalization.CultureInfo language = new System.Globalization.CultureInfo("en-US");
        /// <summary>
        /// Member holds Configuration Managers view objects.
        /// </summary>
        private DsWindowManager windowManager = null;
        private ContextMenuProvider m_ContextmenuProvider = null;
        private CmnCmdProvider m_CmnCmdProvider = null;
        private ISystemConfiguration systemConfiguration = null;
        private GlobalWorkingView globalWorkingView = null;
        private bool m_bIsConfigurationSet = false;
        private bool m_bIsdisposed = false;
        private bool m_SerializeInProgress = false;
        private bool filterChannels = false;
        private PropertyConfiguratorModal configDialog = null;
        private IDsLicenseCheck licenseHelperCheck = null;
        private IDsHelpManagerWrapper helpManagerWrapper = null;
        private IDsConfigurationEvents configObserver = null;
        private IDSApplicationManager appManager = null;
        private IDSFeatureManager m_featuremanager = null;
        private IKeyboardManager keyboardManager = null;
        private IKeyboardContext keyboardContext = null;
        private DsHelpProvider hlpProvider = null;
        private DSCoreAccess m_CoreAccess = null;
        private DsCoreEventsManager m_CoreEventsManager = null;
        private ComparerFactory m_cmpFactory = null;
        private SystemConfigComparerFactory m_ConfigurationComparer = null;
        private bool Configuration_Changed = false;
        private int Cookie = 0;
        /// <summary>
        /// Initialized with the field, before the constructor body, so the constructor's error path
        /// can already submit messages.
        /// </summary>
        private MessageWrapper msgwrapper = new MessageWrapper(201, 2, "Configuration Manager");
        private torneTec.Common.ServiceProvider.ServiceProvider serviceProvider = new torneTec.Common.ServiceProvider.ServiceProvider();

        /// <summary>
        /// States the application type.
        /// For example:
        /// PSSC = 2, 
        /// HIL = 3, 
        /// It is set when we set the Selected Application (Create configuration, or after Open Project).
        /// </summary>
        /// <remarks>
        /// The flow is alike when we have PSSC and HIL session which we open at the same time.<br/>
        /// <b>However actually this Interface has "Process Singleton" behaviour.</b>
        /// </remarks>
        private int m_ApplicationType = -1;

        /// <summary>
        /// Startup license for Modules under Configuration Manager.
        /// Possible values: 
        /// Bit 0: CFGMGR_LIC_LOADER, DEVASSIGNMENT = 1 (active)
        /// Bit 1: CFGMGR_LIC_CONFIGURATION = 2 (active)
        /// Bit 2: CFGMGR_LIC_IMPLEMENTATION = 4 (active)
        /// </summary>
        private IntPtr m_StartupLicense = IntPtr.Zero;
        /// <summary>
        /// Bits of the startup mask read in SetLicenseCheck, each tested separately. Mask 6, for
        /// example, runs the configuration and implementation checks but not the loader one.
        /// </summary>
        private const int CFGMGR_LIC_LOADER = 0x00000001;
        private const int CFGMGR_LIC_CONFIGURATION = 0x00000002;
        private const int CFGMGR_LIC_IMPLEMENTATION = 0x00000004;

        /// <summary>
        /// Configuration License super type. 0
        /// </summary>
        public const long LIC_CHECK_LOADER = 0x00000000;

        /// <summary>
        /// Configuration License type. 1
        /// </summary>
        public const long LIC_CHECK_CONFIGURATION_ERROR = 0x00000001; 
        /// <summary>
        /// Configuration License type. 2
        /// </summary>
        public const long LIC_CHECK_CONFIGURATION_SUCCEEDED = 0x00000002; 
        /// <summary>
        /// Configuration License type. 4
        /// </summary>
        public const long LIC_CHECK_IMPLEMENTATION_SUCCEEDED = 0x00000004; 

        /// <summary>
        /// Application types.
        /// </summary>
        public enum AppType : int
        {
            /// <summary>
            /// Compared against ApplicationType, which holds the integer the active application
            /// reports through Type().
            /// </summary>
            PSSC = 2,
            HIL = 3,
        }

        /// <summary>
        /// License types.
        /// </summary>
        public enum LicenceType : int
        {
            LOADER = 0,
            CONFIGURATION = 2,
            IMPLENTATION = 4,
        }

        /// <summary>
        /// Get/Set the window manager.
        /// </summary>
        public DsWindowManager WindowManager
        {
            get { return windowManager; }
            set { windowManager = value; }
        }

        /// <summary>
        /// Get the provider of the commands.
        /// </summary>
        public CmnCmdProvider CmnCmdProvider
        {
            get { return m_CmnCmdProvider; }
        }

        /// <summary>
        /// Returns ConfigurationSet flag.
        /// </summary>
        public bool ConfigurationSet
        {
            get { return m_bIsConfigurationSet; }
            set { m_bIsConfigurationSet = value; }
        }

        /// <summary>
        /// Configuration is already set if the signal chain created by Core exists.
        /// </summary>
        public ISystemConfiguration SystemConfiguration
        {
            // The old configuration's components are removed before the field is replaced, because
            // the old reference is lost afterwards.
            get { return systemConfiguration; }
            set
            {
                DataModel.RemoveSystemConfigurationComponents(systemConfiguration);
                systemConfiguration = value;
                DataModel.AddSystemConfigurationComponents(systemConfiguration);
            }
        }

        /// <summary>
        /// Get Value not Accessible. For Special Purpose only!!! set NIL!
        /// </summary>
        public int ArrangementCount
        {
            // 0 when there is no configuration or no arrangement collection.
            get
            {
                int iReturnValue = 0;
                ISystemConfiguration systemConfiguration = this.SystemConfiguration;
                if (systemConfiguration != null)
                {
                    ICollection<IArrangement> arrangements = systemConfiguration.GetArrangements();
                    if (arrangements != null)
                        iReturnValue = arrangements.Count;
                }

                return iReturnValue;
            }
        }
        /// <summary>
        /// Check processor's status (idle/running) and return it.
        /// </summary>
        /// <returns></returns>
        public ProcessorState CheckProcessorState()
        {
            // notSet without a configuration. Otherwise the hardware component is cast through
            // several interfaces, and a component lacking one throws InvalidCastException to the
            // caller.
            ProcessorState state = ProcessorState.notSet;
            if (this.SystemConfiguration != null)
                state = ((IComTopology)((IComHWSystem)(IHWSystem)this.SystemConfiguration.GetComponent(ComponentType.Hardware)).Topology).ReadProcessorMode();
            return state;
        }

        /// <summary>
        /// Starts the Configuration Dialog. (Changer and CompareTable)
        /// With this function core can start Configurator.
        /// </summary>
        private void InitConfiguratorDialog()
        {
          // Changer callback. A null object returns true without opening anything. Otherwise the
          // dialog opens, titled with the object's text, and the callback returns false.
          SystemConfigurationChangerMenuItems.ConfiguratorFunctor = delegate(object obj)
          {
            if (obj == null)
            {
              return true;
            }
            else
            {
              this.Configure(obj, obj.ToString());
              return false;
            }
          };

          // Maps the configurator state to a three-valued answer: editable gives true, read-only
          // gives undefined, and anything else or null gives false. Configure(object, string)
          // opens only on true, so read-only objects do not open through that path.
          SystemConfigurationChangerMenuItems.IsConfiguratorSupportedFunctor = delegate(object obj)
          {
            if (obj == null)
            {
              return new Bool3(false);
            }
            else
            {
              ConfigureState state = this.PropertyConfigurator.GetConfigureState(obj);
              switch (state)
              {
                case ConfigureState.ModalEditable:
                  return new Bool3(true);

                case ConfigureState.ModalReadOnly:
                  return new Bool3(Bool3.BoolValues.undefined);

                default:
                  return new Bool3(false);
              }
            }
          };
        }

        /// <summary>
        /// HIL configures the working, device, model and function browsers. The hardware resource
        /// browser is configured for every application type. A browser the window manager has not
        /// created is skipped.
        /// </summary>
        private void InitializeBrowserView()
        {
            if (ApplicationType == (int)AppType.HIL)
            {
                if (WindowManager.WorkingViews != null && WindowManager.WorkingViews.TreeView != null)
                {
                    WindowManager.WorkingViews.ConfigureView("Working View");
                    WindowManager.WorkingViews.SetTreeViewStateIcon(null);
                    WindowManager.WorkingViews.ViewController.ContextMenuFunctor =
                        new Functor<object, ViewControllerEventArgs, ContextMenuStrip>(this.m_ContextmenuProvider.ProvideWVManagerViewContextMenu);
                    // Arrangement events are registered only when the working view tree exists.
                    this.CoreEventsManager.RegisterForArrangementChangedEvent();
                }
                if (WindowManager.DeviceBrowser != null)
                {
                    WindowManager.DeviceBrowser.ConfigureView("Device");
                    WindowManager.DeviceBrowser.ViewController.ContextMenuFunctor =
                        new Functor<object, ViewControllerEventArgs, ContextMenuStrip>(this.m_ContextmenuProvider.ProvideDeviceViewContextMenu);
                }
                if (WindowManager.ModelBrowser != null)
                {
                    WindowManager.ModelBrowser.ConfigureView("Model");
                    WindowManager.ModelBrowser.ViewController.ContextMenuFunctor =
                        new Functor<object, ViewControllerEventArgs, ContextMenuStrip>(this.m_ContextmenuProvider.ProvideModelViewContextMenu);
                }
                if (WindowManager.FunctionBrowser != null)
                {
                    WindowManager.FunctionBrowser.ConfigureView("Function");
                    WindowManager.FunctionBrowser.ViewController.ContextMenuFunctor =
                        new Functor<object, ViewControllerEventArgs, ContextMenuStrip>(this.m_ContextmenuProvider.ProvideFunctionViewContextMenu);
                }
            }
            if (this.WindowManager.HWResourceBrowser != null)
            {
                this.WindowManager.HWResourceBrowser.ConfigureView("HWResource");
                this.WindowManager.HWResourceBrowser.ViewController.ContextMenuFunctor =
                    new Functor<object, ViewControllerEventArgs, ContextMenuStrip>(this.m_ContextmenuProvider.ProvideHWResourceViewContextMenu);
            }
        }

        /// <summary>
        /// Opens the dialog by sending a Return key event through the chosen browser's key
        /// controller, as if the user pressed Return. Working, symbolic and calibration views do
        /// nothing. A browser that was not created causes a NullReferenceException.
        /// </summary>
        public void OpenConfigurationDialog(IntPtr Purpose)
        {
            KeyEventArgs keyEventArgs = new KeyEventArgs(Keys.Return);
            SimpleViewControllerEventArgs viewArgs = new SimpleViewControllerEventArgs();
            
            // ToInt32 throws OverflowException when the pointer value does not fit in 32 bits.
            switch (Purpose.ToInt32())
            {
                case (int)ConfigurationType.DeviceView:
                   viewArgs.SetOriginalEventArgs(keyEventArgs);
                   this.WindowManager.DeviceBrowser.TreeView.ViewControllerKey.KeyDown(this.WindowManager.DeviceBrowser.TreeView, viewArgs);
                break;

                case (int)ConfigurationType.ModelView:
                    viewArgs.SetOriginalEventArgs(keyEventArgs);
                    this.WindowManager.ModelBrowser.TreeView.ViewControllerKey.KeyDown(this.WindowManager.ModelBrowser.TreeView, viewArgs);
                break;

                case (int)ConfigurationType.FunctionView:
                    viewArgs.SetOriginalEventArgs(keyEventArgs);
                    this.WindowManager.FunctionBrowser.TreeView.ViewControllerKey.KeyDown(this.WindowManager.FunctionBrowser.TreeView, viewArgs);
                break;

                case (int)ConfigurationType.HardwareView:
                    viewArgs.SetOriginalEventArgs(keyEventArgs);
                    this.WindowManager.HWResourceBrowser.TreeView.ViewControllerKey.KeyDown(this.WindowManager.HWResourceBrowser.TreeView, viewArgs);
                break;

                case (int)ConfigurationType.WorkingView:
                case (int)ConfigurationType.SymbolicView:
                case (int)ConfigurationType.CalibrationView:
                break;

            }
            return;
        }

        /// <summary>
        /// A non-null configuration records the application type, stores the configuration,
        /// interprets the XML layout files, and sets up the browsers and event registrations. Null
        /// unregisters the events, deletes the views and clears the configuration. Every exception
        /// is reported, not thrown.
        /// </summary>
        public void SetSystemConfiguration(ISystemConfiguration SysConf)
        {
            try
            {
              // Is Configuraiton set ?
              if (SysConf != null)
              {
                // With no active application the value stays -1 and ApplicationType keeps its
                // previous value.
                int lAppType = -1;
                if (this.ActiveApplication != null)
                {
                  this.ActiveApplication.Type(ref lAppType);

                  this.ApplicationType = lAppType;
                }

                // Must be set before the interpreter is created, because the interpreter reads the
                // systemConfiguration field.
                this.SystemConfiguration = SysConf;


                // An XML failure is reported but does not stop the browser and event setup.
                // InitConfiguratorDialog is then skipped, so the changer functors are not
                // installed.
                try
                {
                  Interpreter interpreter = new Interpreter(this.systemConfiguration);
                  interpreter.Interpret("ForestConfiguration.xml");
                  interpreter.Interpret("ColumnConfiguration.xml");

                  DirectoryInfo currentDirInfo = new DirectoryInfo(AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
                  // The Plugins folder is looked up next to the application base directory. Its
                  // *GUI.xml files are interpreted only when exactly one match exists, so a
                  // missing folder simply adds nothing.
                  DirectoryInfo[] dirs = currentDirInfo.Parent.GetDirectories("Plugins");

                  if (dirs.Length == 1)
                  {
                    foreach (FileInfo guiFile in dirs[0].GetFiles("*GUI.xml"))
                    {
                      interpreter.SimpleInterpreter.Interpret(guiFile.FullName);
                    }
                  }
                  this.InitConfiguratorDialog();
                }
                catch (Exception exc)
                {
                  Messages.ExceptionError msg = new Messages.ExceptionError(exc.Message +
                      Properties.Resources.ResourceManager.GetString("Interpret_XML", this.Language));
                  this.messageWrapper.Submit(msg);
                }

                this.InitializeBrowserView();

                this.CoreEventsManager.RegisterForTreeChangedEvents();

                // Progress and block-changed events are registered only for PSSC.
                if (ApplicationType == (int)AppType.PSSC)
                {
                    this.CoreEventsManager.RegisterForprogressevents();
                    this.CoreEventsManager.RegisterForBlockChangedEvent();
                }
              }
              else
              {
                this.CoreEventsManager.UnRegisterForTreeChangedEvents();

                // The arrangement event is unregistered for HIL even when it was never registered,
                // because registration also depends on the working view tree.
                if (ApplicationType == (int)AppType.HIL)
                {
                    this.CoreEventsManager.UnRegisterForArrangementChangedEvent();
                    if (this.WindowManager.WorkingViews != null)
                      this.WindowManager.WorkingViews.DeleteView();
                    if (this.WindowManager.DeviceBrowser != null)
                      this.WindowManager.DeviceBrowser.DeleteView();
                    if (this.WindowManager.FunctionBrowser != null)
                      this.WindowManager.FunctionBrowser.DeleteView();
                    if (this.WindowManager.ModelBrowser != null)
                      this.WindowManager.ModelBrowser.DeleteView();
                }
                else if (ApplicationType == (int)AppType.PSSC)
                {
                    this.CoreEventsManager.UnregisterForprogressevents();
                    this.CoreEventsManager.UnregisterForBlockChangedEvent();
                }

                if (this.WindowManager.HWResourceBrowser != null)
                    this.WindowManager.HWResourceBrowser.DeleteView();
                // Cleared last, after the events are unregistered and the views deleted.
                this.SystemConfiguration = SysConf;


              }
            }
            catch (Exception exc)
            {
              Messages.ExceptionError msg = new Messages.ExceptionError(exc.Message +
                    Properties.Resources.ResourceManager.GetString("Set_Configuration", this.Language));
               this.messageWrapper.Submit(msg);
            }

        }

        /// <summary>
        /// Raise the flag to signal that only selected channels should be displayed.
        /// </summary>
        /// <param name="bSelected">User's workset.</param>
        public void ShowSelectedChannels(bool bSelected)
        {
            filterChannels = bSelected;
            this.WindowManager.ChannelList.ShowSelectedChannelsOnly();
        }

        private int m_ModuleSetupMode;
        /// <summary>
        /// m_ModuleSetupMode: setup, online, idle, offline, reserved
        /// </summary>
        /// <param name="setupmode"></param>
        public void SetMode(int setupmode)
        {
            this.m_ModuleSetupMode = setupmode;
        }

        /// <summary>
        /// Creates or releases the global working view depending on the configuration state.
        /// </summary>
        /// <param name="configurationExist"></param>
        public void ConfigurationIsSet(bool configurationExist)
        {
            // Does nothing without a configuration. A false call disposes the working view created
            // by an earlier true call, so false must follow a true call.
            if (this.SystemConfiguration != null)
            {
                if (configurationExist == true)
                {
                    globalWorkingView = new GlobalWorkingView(this.SystemConfiguration, this);

                    // add global working view 
                    if (this.SystemConfiguration.GetArrangementByName(DataModel.TemporaryWorkingViewName) == null)
                    {
                        // Created only when missing; the arrangement is kept when
                        // configurationExist becomes false.
                        this.SystemConfiguration.CreateArrangement(DataModel.TemporaryWorkingViewName);
                    }
                    this.CoreEventsManager.RegisterForConfigurationChangedEvents();
                }
                else
                {
                    globalWorkingView.Dispose();
                    globalWorkingView = null;
                    this.CoreEventsManager.UnRegisterForConfigurationChangedEvents();
                }

                // Set only when a configuration exists, so the flag does not change while none is
                // set.
                m_bIsConfigurationSet = configurationExist;
            }
        }

        #region IDsImportExport Members
        /// <summary>
        /// A null component exports the whole signal chain. Failures are rethrown with the same
        /// message, with the original as InnerException.
        /// </summary>
        public void ExportFile(ITopologyComponent component, string file, string exporttype, out bool retval)
        {
            retval = false;
            try
            {
                if (component != null)
                {
                    retval = this.SystemConfiguration.ExportTopology
                       (component, file, exporttype, this);
                }
                else
                {// if component is null then we take the whole forrest of topology
                    retval = this.SystemConfiguration.ExportSignalChain(file, exporttype,this);
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Work as warpper to import a file into the hwArchive.
        /// </summary>
        /// <param name="component"></param>
        /// <param name="fileName"></param>
        /// <param name="importType"></param>
        /// <param name="retval"></param>
        public void ImportFile(ITopologyComponent component, string fileName, string importType, out bool retval)
        {
            // retval stays false without a configuration. On failure the text goes only to the
            // message log, and the rethrown exception has no message or inner exception.
            retval = false;
            if (this.systemConfiguration != null)
            {
                try
                {
                    retval = this.systemConfiguration.ImportTopology(
                        component, fileName, importType, this);
                }
                catch (System.Exception e)
                {
                    Messages.ExceptionError msg = new Messages.ExceptionError(e.Message);
                    this.messageWrapper.Submit(msg);
                    throw new System.Exception();
                }
            }
        }
        #endregion

        #region IGlobalStateDataSink Members

        /// <summary>
        /// The pre, post and main notifications act the same way. For DesktopOperationLock, 1
        /// disables and 0 enables every browser and window. Other values and other states change
        /// nothing. lSuccessState is always 0.
        /// </summary>
        public void OnPostStateChange(int StateID, int NewValue, int OldValue, object Param1, object Param2, object Param3, out int lSuccessState)
        {
            if (StateID == (int)GSM_States.DesktopOperationLock)
            {
                if (NewValue == 1)//Executed => P1-Set NewValue globalState = true;
                {
                    if (this.WindowManager.ModelBrowser != null)
                        this.WindowManager.ModelBrowser.Enabled = false;
                    if (this.WindowManager.DeviceBrowser != null)
                        this.WindowManager.DeviceBrowser.Enabled = false;
                    if (this.WindowManager.FunctionBrowser != null)
                        this.WindowManager.FunctionBrowser.Enabled = false;
                    if (this.WindowManager.HWResourceBrowser != null)
                        this.WindowManager.HWResourceBrowser.Enabled = false;
                    // The foreach casts each entry, so the list may hold only DSMDIGraphicalView
                    // or null; any other type throws InvalidCastException.
                    foreach (DSMDIGraphicalView window in this.WindowManager.WorkingAreaList)
                    {
                        if (window != null)
                        {
                            window.Enabled = false;
                        }
                    }
                    if (this.WindowManager.WorkingViews != null)
                        this.WindowManager.WorkingViews.Enabled = false;

                    // Same rule here: entries must be DSBaseTableWindow or null.
                    foreach (DSBaseTableWindow window in this.WindowManager.CfgTreeList)
                    {
                        if (window != null)
                        {
                            window.Enabled = false;
                        }
                    }
                }

                if (NewValue == 0)//Cleared => P1-Set NewValue globalState = false;
                {
                    if (this.WindowManager.ModelBrowser != null)
                        this.WindowManager.ModelBrowser.Enabled = true;
                    if (this.WindowManager.DeviceBrowser != null)
                        this.WindowManager.DeviceBrowser.Enabled = true;
                    if (this.WindowManager.FunctionBrowser != null)
                        this.WindowManager.FunctionBrowser.Enabled = true;
                    if (this.WindowManager.HWResourceBrowser != null)
                        this.WindowManager.HWResourceBrowser.Enabled = true;
                    foreach (DSMDIGraphicalView window in this.WindowManager.WorkingAreaList)
                    {
                        if (window != null)
                        {
                            window.Enabled = true;
                        }
                    }
                    if (this.WindowManager.WorkingViews != null)
                        this.WindowManager.WorkingViews.Enabled = true;

                    foreach (DSBaseTableWindow window in this.WindowManager.CfgTreeList)
                    {
                        if (window != null)
                        {
                            window.Enabled = true;
                        }
                    }
                }
            }
            lSuccessState = 0;
        }

        public void OnPreStateChange(int StateID, int NewValue, int OldValue, object Param1, object Param2, object Param3, out int lSuccessState)
        {
            if (StateID == (int)GSM_States.DesktopOperationLock)
            {
                if (NewValue == 1)//Executed => P1-Set NewValue globalState = true;
                {
                    if (this.WindowManager.ModelBrowser != null)
                        this.WindowManager.ModelBrowser.Enabled = false;
                    if (this.WindowManager.DeviceBrowser != null)
                        this.WindowManager.DeviceBrowser.Enabled = false;
                    if (this.WindowManager.FunctionBrowser != null)
                        this.WindowManager.FunctionBrowser.Enabled = false;
                    if (this.WindowManager.HWResourceBrowser != null)
                        this.WindowManager.HWResourceBrowser.Enabled = false;
                    foreach (DSMDIGraphicalView window in this.WindowManager.WorkingAreaList)
                    {
                        if (window != null)
                        {
                            window.Enabled = false;
                        }
                    }
                    if (this.WindowManager.WorkingViews != null)
                        this.WindowManager.WorkingViews.Enabled = false;
                    foreach (DSBaseTableWindow window in this.WindowManager.CfgTreeList)
                    {
                        if (window != null)
                        {
                            window.Enabled = false;
                        }
                    }
                }

                if (NewValue == 0)//Cleared => P1-Set NewValue globalState = false;
                {
                    if (this.WindowManager.ModelBrowser != null)
                        this.WindowManager.ModelBrowser.Enabled = true;
                    if (this.WindowManager.DeviceBrowser != null)
                        this.WindowManager.DeviceBrowser.Enabled = true;
                    if (this.WindowManager.FunctionBrowser != null)
                        this.WindowManager.FunctionBrowser.Enabled = true;
                    if (this.WindowManager.HWResourceBrowser != null)
                        this.WindowManager.HWResourceBrowser.Enabled = true;
                    foreach (DSMDIGraphicalView window in this.WindowManager.WorkingAreaList)
                    {
                        if (window != null)
                        {
                            window.Enabled = true;
                        }
                    }
                    if (this.WindowManager.WorkingViews != null)
                        this.WindowManager.WorkingViews.Enabled = true;
                    foreach (DSBaseTableWindow window in this.WindowManager.CfgTreeList)
                    {
                        if (window != null)
                        {
                            window.Enabled = true;
                        }
                    }
                }
            }
            lSuccessState = 0;
            return;

        }

        public void OnStateChange(int StateID, int NewValue, int OldValue, object Param1, object Param2, object Param3, out int lSuccessState)
        {
            if (StateID == (int)GSM_States.DesktopOperationLock)
            {
                if (NewValue == 1)//Executed => P1-Set NewValue globalState = true;
                {
                    if (this.WindowManager.ModelBrowser != null)
                        this.WindowManager.ModelBrowser.Enabled = false;
                    if (this.WindowManager.DeviceBrowser != null)
                        this.WindowManager.DeviceBrowser.Enabled = false;
                    if (this.WindowManager.FunctionBrowser != null)
                        this.WindowManager.FunctionBrowser.Enabled = false;
                    if (this.WindowManager.HWResourceBrowser != null)
                        this.WindowManager.HWResourceBrowser.Enabled = false;
                    foreach (DSMDIGraphicalView window in this.WindowManager.WorkingAreaList)
                    {
                        if (window != null)
                        {
                            window.Enabled = false;
                        }
                    }
                    if (this.WindowManager.WorkingViews != null)
                        this.WindowManager.WorkingViews.Enabled = false;

                    foreach (DSBaseTableWindow window in this.WindowManager.CfgTreeList)
                    {
                        if (window != null)
                        {
                            window.Enabled = false;
                        }
                    }
                }

                if (NewValue == 0)//Cleared => P1-Set NewValue globalState = false;
                {
                    if (this.WindowManager.ModelBrowser != null)
                        this.WindowManager.ModelBrowser.Enabled = true;
                    if (this.WindowManager.DeviceBrowser != null)
                        this.WindowManager.DeviceBrowser.Enabled = true;
                    if (this.WindowManager.FunctionBrowser != null)
                        this.WindowManager.FunctionBrowser.Enabled = true;
                    if (this.WindowManager.HWResourceBrowser != null)
                        this.WindowManager.HWResourceBrowser.Enabled = true;
                    foreach (DSMDIGraphicalView window in this.WindowManager.WorkingAreaList)
                    {
                        if (window != null)
                        {
                            window.Enabled = true;
                        }
                    }
                    if (this.WindowManager.WorkingViews != null)
                        this.WindowManager.WorkingViews.Enabled = true;

                    foreach (DSBaseTableWindow window in this.WindowManager.CfgTreeList)
                    {
                        if (window != null)
                        {
                            window.Enabled = true;
                        }
                    }
                }
            }
            lSuccessState = 0;
        }

        #endregion

        #region ISteerer Members

        public void Error(ISteerer parentSteerer, string name, params object[] args)
        {
            Error(name, args);
        }

        /// <summary>
        /// Error, Info and Warning join the name and arguments with spaces. For example,
        /// ("Missing", 3, "x") becomes "Missing 3 x". Errors become ExceptionError, infos InfoLog
        /// and warnings Info. The parent steerer is ignored.
        /// </summary>
        public void Error(string name, params object[] args)
        {
            this.messageWrapper.Submit(new Messages.ExceptionError(name + " " + string.Join(" ", args)));
        }

        public void Info(ISteerer parentSteerer, string name, params object[] args)
        {
            Info(name, args);
        }

        public void Info(string name, params object[] args)
        {
            this.messageWrapper.Submit(new Messages.InfoLog(name + " " + string.Join(" ", args)));
        }

        /// <summary>
        /// Queries always return null, and Trace does nothing.
        /// </summary>
        public object Query(string name, params object[] args)
        {
            return null;
        }

        public object QueryValue(ISteerer parentSteerer, string name, ICollection args)
        {
            return null;
        }

        public object QueryValue(string name, ICollection args)
        {
            return null;
        }

        public void Trace(ISteerer parentSteerer, string name, params object[] args)
        {
        }

        public void Trace(string name, params object[] args)
        {
        }

        public void Warning(ISteerer parentSteerer, string name, params object[] args)
        {
            Warning(name, args);
        }

        public void Warning(string name, params object[] args)
        {
            this.messageWrapper.Submit(new Messages.Info(name + " " + string.Join(" ", args)));
        }

        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public DsConfigurationController()
        {
            this.m_bIsdisposed = false;
            this.m_ApplicationType = -1;

            //create component members
            this.windowManager = new DsWindowManager(this);

            //Create ContextMenu Provider object
            this.m_ContextmenuProvider = new ContextMenuProvider(this);

            //Create the command provider with its actions and hand this controller to the commands
            this.m_CmnCmdProvider = new CmnCmdProvider(this);
            // One action is registered per CmdID value under its enum name, so a new CmdID member
            // gets an action without further code.
            ActionFactory actionFactory = new ActionFactory(this);
            foreach (CmdID id in Enum.GetValues(typeof(CmdID)))
                actionFactory.CreateAction(id.ToString(), id);
            // The command and core access singletons point at the most recently constructed
            // controller.
            Command.GetInstance.ConfigurationController = this;

            //Create CoreAccess component; to communicate with Core
            this.m_CoreAccess = DSCoreAccess.CoreAccessInstance;
            this.m_CoreAccess.ConfigurationController = this;

            //The working view preferences manager registers its serialize sections
            WorkingViewPreferencesManager.ManagerInstance.ConfigurationController = this;

            //Create CoreEvent Manager component
            this.m_CoreEventsManager = new DsCoreEventsManager(this);

            //Create PropertyConfigurator Dialog
            if (this.configDialog == null)
            {
                // A failure here is reported and construction continues. Everything after the
                // failing step stays null. For example, if DsHelpProvider throws,
                // PropertyConfigurator and ApplicationManager return null.
                try
                {
                    this.hlpProvider = new DsHelpProvider(this);
                    this.configDialog = new PropertyConfiguratorModal(this.hlpProvider);
                    // Lets the dialog walk from an object to its parent through parentFinder.
                    this.configDialog.DataSourceIterator = new Converter<object, object>(this.parentFinder);

                    Guid iid;
                    // Subscribes this object to DesktopOperationLock changes. Cookie is the handle
                    // Dispose passes to UnadviseState, and it stays 0 when no state manager
                    // exists.
                    IGlobalStateCCPoint cp = StateManager as IGlobalStateCCPoint;
                    if (cp != null)
                    {
                        iid = typeof(IGlobalStateDataSinkEx).GUID;
                        cp.AdviseForState(ref iid, this, (int)GSM_States.DesktopOperationLock, (int)GSM_Priorities.Forest, out Cookie);
                    }

              #region <<app manager + feature manager connection>>

                    iid = typeof(IDSApplicationManager).GUID;
                    this.appManager = ServiceProvider.GetService(iid) as IDSApplicationManager;

                    iid = typeof(IDSFeatureManager).GUID;
                    m_featuremanager = ServiceProvider.GetService(iid) as IDSFeatureManager;

                    this.m_cmpFactory = new ComparerFactory();
                    this.m_ConfigurationComparer = new SystemConfigComparerFactory();

              #endregion
                }
                catch (Exception er)
                {
                    Messages.ExceptionError msg = new Messages.ExceptionError(er.Message + 
                        Properties.Resources.ResourceManager.GetString("ConfigDlgErr", this.Language));
                    this.messageWrapper.Submit(msg);
                }
            }
        }

        /// <summary>
        /// Dispose(false) skips disposing managed members, but still nulls them and releases the
        /// COM references.
        /// </summary>
        ~DsConfigurationController()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Tests run in order, and a later match overwrites an earlier one. An object implementing
        /// several of these interfaces gets the parent from the last matching test. For example, an
        /// IChannel that is also an ITreeItem returns itself, not its tree parent. Unknown types
        /// give null.
        /// </summary>
        private object parentFinder(object Child)
        {
            object Parent = null;
            if (Child is IPort)
            {
                Parent = ((IPort)Child).Parent;
            }
            if (Child is ISubBlock)
            {
                Parent = ((ISubBlock)Child).ParentBlock;
            }
            if (Child is IBlock)
            {
                Parent = ((IBlock)Child).ParentBlock;
            }
            if (Child is ITreeItem)
            {
                Parent = ((ITreeItem)Child).Parent;
            }
            if (Child is IChannel)
            {
                Parent = (Child as ITreeItem);
            }
            if (Child is IChannelRequest)
            {
                // A request needs a configuration; a null SystemConfiguration throws here.
                Parent = this.SystemConfiguration.HwResourceManagement.Requirements.GetOwningBlock(Child as IChannelRequest);
            }
            return Parent;
        }

        /// <summary>
        /// Returns null without a configuration or for an out-of-range index. The collection is
        /// cast directly to IList, so a collection without IList throws InvalidCastException.
        /// </summary>
        public IArrangement GetArrangement(int iIndex)
        {
            IArrangement arrangement = null;
            if (this.SystemConfiguration != null)
            {
                ICollection<IArrangement> arrangements = this.SystemConfiguration.GetArrangements();
                if (arrangements != null && (iIndex >= 0 && iIndex < arrangements.Count))
                {
                    IList iArr = (IList)arrangements;
                    if (iArr != null)
                        arrangement = (IArrangement)iArr[iIndex];
                }
            }

            return arrangement;
        }

        /// <summary>
        /// Key handling entry point; no action is taken.
        /// </summary>
        public void HandleKey(int iCode, int iFlags)
        {
        }

        /// <summary>
        /// Returns the value for the permitted license check.
        /// </summary>
        /// <returns>Bit mask for whole configuration manager.</returns>
        public long LicenseCheckResult()
        {
            // Starts at -1, which is returned when no startup bit is set. Each later check
            // overwrites the earlier result. With mask 7, configuration 0 and implementation 0
            // give 2|4 = 6. Configuration 0 and implementation 1 keep 2. Configuration 1 and
            // implementation 1 give 1. Configuration 1 and implementation 0 give 4.
            long checkResult = -1;
            bool bNoDriveLicence = false;

            if ((this.m_StartupLicense.ToInt32() & CFGMGR_LIC_LOADER) != 0) //Whether or not the LCI_CFMLOADER license is available
            {
                checkResult = LIC_CHECK_LOADER;
            }
            if ((this.m_StartupLicense.ToInt32() & CFGMGR_LIC_CONFIGURATION) != 0)
            {
                long lCurrentLicense = -1;
                try
                {
                    this.LicenseChecker.LicenseValid("torneTec.ConfigurationManager_Extend.1", out lCurrentLicense);
                }
                catch (System.Exception e)
                {

              #region Message

                    Messages.ExceptionError msg = new Messages.ExceptionError(e.Message +
                        Properties.Resources.ResourceManager.GetString("License_Check_Error", this.Language));
                    this.messageWrapper.Submit(msg); 

              #endregion

                }

                // A checker that throws leaves lCurrentLicense at -1. That value falls into the
                // error branch and submits a second message.
                if (lCurrentLicense == 1)
                {
                    checkResult = LIC_CHECK_CONFIGURATION_ERROR;
                }
                else if(lCurrentLicense == 0)
                {

                    checkResult = LIC_CHECK_CONFIGURATION_SUCCEEDED;
                    // Records that the configuration check passed, so the implementation check can
                    // combine both bits instead of replacing the result.
                    bNoDriveLicence = true;
                }
                else
                {
                    checkResult = LIC_CHECK_CONFIGURATION_ERROR;

                 #region Message

                    Messages.LicenseInfo msg = new Messages.LicenseInfo(
                        Properties.Resources.ResourceManager.GetString("License_Check_Error", this.Language));
                    this.messageWrapper.Submit(msg);

                 #endregion

                }
            }
            if ((this.m_StartupLicense.ToInt32() & CFGMGR_LIC_IMPLEMENTATION) != 0)
            {
                long lCurrentLicense = -1;
                try
                {
                    this.LicenseChecker.LicenseValid("torneTec.ConfigurationManager_Extend.2", out lCurrentLicense);
                }
                catch (System.Exception e)
                {

               #region Message

                    Messages.ExceptionError msg = new Messages.ExceptionError(e.Message +
                        Properties.Resources.ResourceManager.GetString("License_Check_Error", this.Language));
                    this.messageWrapper.Submit(msg); 

               #endregion

               }

              // An implementation result of 1 keeps a successful configuration result, and
              // otherwise turns the result into an error.
              if (lCurrentLicense == 1)
              {
                if (!bNoDriveLicence)
                {
                  checkResult = LIC_CHECK_CONFIGURATION_ERROR;
                }
              }
              else if (lCurrentLicense == 0)
              {
                  if (bNoDriveLicence)
                  {
                      checkResult = LIC_CHECK_CONFIGURATION_SUCCEEDED | LIC_CHECK_IMPLEMENTATION_SUCCEEDED;
                  }
                  else
                  {
                      checkResult = LIC_CHECK_IMPLEMENTATION_SUCCEEDED;
                  }
              }
              else
              {
                    checkResult = LIC_CHECK_CONFIGURATION_ERROR;

                 #region Message

                    Messages.LicenseInfo msg = new Messages.LicenseInfo(
                        Properties.Resources.ResourceManager.GetString("License_Check_Error", this.Language));
                    this.messageWrapper.Submit(msg);

                 #endregion

                }
            }


            return checkResult;
        }

        /// <summary>
        /// Starts the Configuration Dialog.
        /// </summary>
        /// <param name="Datasource">Object to be compared.</param>
        public void Configure(object Datasource)
        {
            // Only editable objects open the dialog here, titled with the localized resource;
            // read-only objects are ignored.
            ConfigureState action = this.PropertyConfigurator.GetConfigureState(Datasource);
            switch (action)
            {
                case ConfigureState.ModalEditable:
                    this.Configure(Datasource, Properties.Resources.ResourceManager.GetString("CONFIG_MGR", this.Language));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Starts the Configuration Dialog.
        /// </summary>
        /// <param name="Datasource">Object to be compared.</param>
        /// <param name="title">Specify the title of ConfigurationDialog.</param>
        public void Configure(object Datasource, string title)
        {
            // Stays -1 and is passed unchanged to OpenConfigDialog. -1 has every bit set, so both
            // the configuration and the implementation bit tests there are nonzero, while the == 0
            // and == 1 tests are false.
            long lCurrentLicense = -1;

            this.PropertyConfigurator.GetConfigureState(Datasource);

            if (SystemConfigurationChangerMenuItems.IsConfiguratorSupportedFunctor(Datasource).IsTrue)
            {
                long dw = 0;

                // Only a deep-license value of exactly 1 opens the dialog; any other value shows
                // the invalid-license message.
                LicenseChecker.IsCurrentLicenseDeep(out dw);
                if (dw == 1)
                {
                    this.OpenConfigDialog(Datasource, title, lCurrentLicense);
                }
                else
                {
                    Messages.LicenseInfo msg = new Messages.LicenseInfo(Properties.Resources.ResourceManager.GetString("Invalid_License", this.Language));
                    this.messageWrapper.Submit(msg);
                }
            }
        }

        /// <summary>
        /// lCurrentLicense is treated as a LIC_CHECK_* value. 0 opens the dialog read-only, 1 only
        /// reports an invalid license, bit 2 opens it for PSSC and bit 4 opens it for HIL. A value
        /// with both bits runs both branches, and each branch shows the dialog only for its own
        /// application type.
        /// </summary>
        private void OpenConfigDialog(object Datasource, string title, long lCurrentLicense)
        {
            bool advancedConfiguration = this.AdvancedCfg;
            // LIC_CHECK_LOADER is 0, so it is compared with == instead of being tested as a bit.
            if(lCurrentLicense == LIC_CHECK_LOADER) 
            { 
                this.PropertyConfigurator.ReadOnlyStatus = true;
                Cursor.Current = Cursors.WaitCursor;
                // The loader path passes the object's string form, not the object, and leaves
                // ReadOnlyStatus true afterwards.
                this.PropertyConfigurator.ShowDialog((String)Datasource.ToString(),null, title);
                Cursor.Current = Cursors.Default;
            }
            if(lCurrentLicense == LIC_CHECK_CONFIGURATION_ERROR) 
            {
                Messages.LicenseInfo msg = new Messages.LicenseInfo(Properties.Resources.ResourceManager.GetString("Invalid_License", this.Language));
                this.messageWrapper.Submit(msg);
            }            
            if ((lCurrentLicense & LIC_CHECK_CONFIGURATION_SUCCEEDED) != 0) 
            {
                try
                {
                    if (ApplicationType == (int)AppType.PSSC)
                    {
                        // The dirty handler is attached only for this dialog session. The finally
                        // block removes it even when ShowDialog throws or the application is not
                        // PSSC. Removal with a new delegate works because equality is by target
                        // and method.
                        PropertyConfigurator.ConfigurationDirty += new ConfigurationDirtyEventHandler(PropertyConfigurator_ConfigurationDirty);

                        // Read-only when there is no configuration or none is available. In Idle
                        // setup mode the dialog is editable only when the processor is idle, or in
                        // advanced mode after a warning message. In any other setup mode it is
                        // editable.
                        if (SystemConfiguration == null || !ConfigurationObserver.ConfigurationAvailable)
                        {
                            PropertyConfigurator.ReadOnlyStatus = true;
                        }
                        else if (this.GetSetupMode == (int)SetupMode.Idle)
                        {
                            if (CheckProcessorState() == ProcessorState.modeIdle)
                            {
                                PropertyConfigurator.ReadOnlyStatus = false;
                            }
                            else if (advancedConfiguration)
                            {
                                Messages.ProcessorExeMode ProcessorRunMsg = new Messages.ProcessorExeMode();
                                this.messageWrapper.Submit(ProcessorRunMsg);
                                PropertyConfigurator.ReadOnlyStatus = false;
                            }
                            else
                            {
                                Messages.SetupApplRunning ApplRunMsg = new Messages.SetupApplRunning();
                                this.messageWrapper.Submit(ApplRunMsg);
                                PropertyConfigurator.ReadOnlyStatus = true;
                            }

                        }
                        else
                        {
                            PropertyConfigurator.ReadOnlyStatus = false;
                        }

                        Cursor.Current = Cursors.WaitCursor;
                        PropertyConfigurator.ShowDialog(Datasource, null, title);

                        Cursor.Current = Cursors.Default;
                    }
                }
                catch (Exception exc)
                {
                    Messages.ExceptionError msg = new Messages.ExceptionError(exc.Message);
                    this.messageWrapper.Submit(msg);
                }
                finally
                {
                    PropertyConfigurator.ConfigurationDirty -= new ConfigurationDirtyEventHandler(PropertyConfigurator_ConfigurationDirty);
                }
            }

            if ((lCurrentLicense & LIC_CHECK_IMPLEMENTATION_SUCCEEDED) != 0) 
            {

                try
                {
                    if (ApplicationType == (int)AppType.HIL)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        PropertyConfigurator.ShowDialog(Datasource, null, title);
                        Cursor.Current = Cursors.Default;
                    }
                }
                catch (Exception exc)
                {
                    Messages.ExceptionError msg = new Messages.ExceptionError(exc.Message);
                    this.messageWrapper.Submit(msg);
                }
            }
        }

        #region <<FUSE-Specific Adjustments - Added Methods>>

        /// <summary>
        /// Checks the current license and returns whether the configuration is permitted.
        /// </summary>
        /// <param name="ValidLincense"></param>
        /// <returns></returns>
        internal bool IsLicenceValid(ref long ValidLincense)
        {
            // Only a deep-license value of exactly 1 counts as valid. ValidLincense is left
            // untouched otherwise.
            bool returnValue = false;
            long dw_License = 0;

            LicenseChecker.IsCurrentLicenseDeep(out dw_License);
            if (dw_License == 1)
            {
                ValidLincense = LIC_CHECK_CONFIGURATION_SUCCEEDED;
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the point below the focused node, indented by (level + 2) tree level widths. For
        /// example, level 1 with width 18 gives x = left + 54. The result is (0, 0) with no tree,
        /// no focused node, or a negative coordinate. MakeNodeVisible can scroll the tree.
        /// </summary>
        internal static Point GetContextMenuTopLeftForDevExpressBrowser(TreeList treeList)
        {
            Point tmpPoint = new Point(0, 0);
            if (treeList != null)
            {
                int x = 0;
                int y = 0;
                if (treeList.FocusedNode != null)
                {
                    int rowHandle = treeList.MakeNodeVisible(treeList.FocusedNode);
                    Rectangle nodebounds = treeList.ViewInfo.SetFocusedRowActive(rowHandle, true);
                    {
                        x = nodebounds.Left;
                        y = nodebounds.Bottom;

                        int OffsetX = (treeList.FocusedNode.Level + 2) * treeList.TreeLevelWidth;// get the padding of the node
                        x += OffsetX;

                    }
                }
                // Any negative coordinate falls back to (0, 0); the point is not partly clamped.
                if (x >= 0 && y >= 0)
                {
                    tmpPoint = new Point(x, y);
                }
            }
            return tmpPoint;
        }

        #endregion

        /// <summary>
        /// Get the DSCoreAccess instance.
        /// </summary>
        public DSCoreAccess CoreAccess
        {
            get { return m_CoreAccess; }
        }

        /// <summary>
        /// Get the Hardware.ComparerFactory instance.
        /// </summary>
        public ComparerFactory ComparerObject
        {
            get { return this.m_cmpFactory; }
        }

        /// <summary>
        /// Get/Set DsCoreEventManager instance.
        /// </summary>
        public DsCoreEventsManager CoreEventsManager
        {
            get { return m_CoreEventsManager; }
            set { m_CoreEventsManager = value; }
        }

        public ContextMenuProvider ContextMenuProvider
        {
            get { return m_ContextmenuProvider; }
        }

        internal bool SerializeInProgress
        {
            get { return m_SerializeInProgress; }
        }


        /// <summary>
        /// True while the DesktopOperationLock global state is nonzero. False when there is no
        /// state manager or on an error, which is reported.
        /// </summary>
        public bool BuildRunning
        {
            get
            {
                bool build = false;
                try
                {
                    if (this.StateManager != null)
                    {
                        int globalState = 0;
                        this.StateManager.GetGlobalState((int) GSM_States.DesktopOperationLock, out globalState);
                        build = (globalState != 0);
                    }
                }
                catch (System.Exception exc)
                {
                    Messages.ExceptionError msg = new Messages.ExceptionError(exc.Message);

                    this.messageWrapper.Submit(msg);
                }
                return build;
            }
        }

        /// <summary>
        /// Fetched from the service provider on every access and may be null.
        /// </summary>
        public _GlobalStateManager StateManager
        {
            get
            {
                Guid iid = typeof(_GlobalStateManager).GUID;
                return (this.ServiceProvider.GetService(iid) as _GlobalStateManager);
            }
        }

        public torneTec.Common.ServiceProvider.ServiceProvider ServiceProvider
        {
            get { return serviceProvider; }
        }

        public IDSApplicationManager ApplicationManager
        {
            get { return appManager; }
        }

        public IDSFeatureManager FeatureManager
        {
            get
            {
                return m_featuremanager;
            }
        }
        /// <summary>
        /// Null when the active application is not IDSApplication3. When there is no manager or
        /// project, the exception is reported instead of thrown.
        /// </summary>
        public IDSApplication3 ActiveApplication
        {
            get
            {
                IDSApplication3 appl = null;
                try
                {
                    appl = ApplicationManager.GetActivePAProject().GetActiveApplication() as IDSApplication3;
                }
                catch (System.Exception exc)
                {
                    Messages.ExceptionError msg = new Messages.ExceptionError(exc.Message);
                    this.messageWrapper.Submit(msg);
                }
                return appl;
            }
        }

        /// <summary>
        /// States the Application type.
        /// </summary>
        public int ApplicationType
        {
          get { return m_ApplicationType; }
          // -1 until set; compared against the AppType values cast to int.
          set { m_ApplicationType = value; }
        }

        /// <summary>
        /// States the Advanced Configuration mode.
        /// Init Value: false
        /// <remark>
        /// Source: CFG_MGR -> Setup -> Options -> ConfigurationManager -> Advanced Configuration Mode
        /// </remark>
        /// </summary>
        public bool AdvancedCfg
        {
          // Read from the current user's registry on every access. Only a value named exactly
          // AdvancedCfgMode counts, and nonzero means true. A value that is not an integer fails
          // the cast and counts as false.
          get
          {
            int advancedCfg = 0;
            try
            {
              //Change the value of sets to see the modification.
              using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
              "Software\\torneTec\\ConfigurationDesk\\Options\\User_Default\\ConfigurationManager\\Misc"))
              {
                if (key != null)
                {
                  string[] in_Names = key.GetValueNames();
                  if (in_Names != null && in_Names.Length > 0)
                  {
                     foreach (string Keyname in in_Names)
                     {
                        if (Keyname == "AdvancedCfgMode")
                        {
                          advancedCfg = (int) key.GetValue("AdvancedCfgMode");
                          break;
                        }
                     }
                  }
                }
              }
            }
            catch
            {
            }
            return advancedCfg == 0 ? false : true;
          }
        }

        /// <summary>
        /// Returns the IDsConfigurationEvents.
        /// (Window -> Desktop)
        /// </summary>
        public IDsConfigurationEvents ConfigurationObserver
        {
            get { return this.configObserver; }
        }

        /// <summary>
        /// Returns the IDsHelpManagerWrapper.
        /// </summary>
        public IDsHelpManagerWrapper HelpManagerWrapper
        {
            get { return this.helpManagerWrapper; }
        }

        /// <summary>
        /// Returns the IDsLicenseCheck.
        /// Platform: x86
        /// </summary>
        public IDsLicenseCheck LicenseChecker
        {
            get { return this.licenseHelperCheck; }
            set { this.licenseHelperCheck = value; }
        }

        /// <summary>
        /// Returns the IKeyboardContext.
        /// Platform: x86
        /// </summary>
        public IKeyboardContext KeyboardContext
        {
            get { return this.keyboardContext; }
            set { this.keyboardContext = value; }
        }

        /// <summary>
        /// Returns the IKeyboardMAnager.
        /// Platform: x86
        /// </summary>
        public IKeyboardManager KeyboardManager
        {
            get { return this.keyboardManager; }
            set { this.keyboardManager = value; }
        }

        /// <summary>
        /// Returns the PropertyConfiguratorModal.
        /// </summary>
        public PropertyConfiguratorModal PropertyConfigurator
        {
            get { return this.configDialog; }
        }

        public bool FilterSelectedChannels
        {
            get { return this.filterChannels; }
            set { this.filterChannels = value; }
        }

        public MessageWrapper messageWrapper
        {
            get { return this.msgwrapper; }
        }

        public CultureInfo Language
        {
            get
            {
               return this.language;
            }
            set
            {
                this.language = value;
            }
        }

        public int GetSetupMode
        {
            get
            {
                return m_ModuleSetupMode;
            }
        }

        public bool CFG_Changed
        {
            get
            {
                return Configuration_Changed;
            }
            set
            {
                Configuration_Changed = value;
            }
        }

        #region Events

        /// <summary>
        /// Register dssConfigurationObserver interface if it's exist.
        /// </summary>
        /// <param name="observer">Set observer object containing IDsConfigurationEvents.</param>
        public void SetConfigurationObserver(IDsConfigurationEvents observer)
        {
            configObserver = observer;
        }

        /// <summary>
        /// Register dssWindowFactory interface if it's exist.
        /// </summary>
        /// <param name="wndFactory">Set object containing IDsWindowFactory interface.</param>
        public void SetWindowFactory(IDsWindowFactory wndFactory)
        {
            this.WindowManager.WindowFactory = wndFactory;
        }

        /// <summary>
        /// Register dssWindowController interface if it's exist.
        /// <note type="important">Set the managed taskpane &amp; its contents. 
        /// (e.g. We need ownership of the taskpane by giving
        /// the taskpane related objects to be manipulated
        /// by us. Because we have to add events to it.)
        /// </note>
        /// </summary>
        /// <param name="wndController">Set object containing IDsWindowController interface.</param>
        public void SetWindowController(IDsWindowController wndController)
        {
            this.WindowManager.WindowController = wndController;
        }

        /// <summary>
        /// Registers the IKeyboardContext interface if it exists.
        /// Platform: x86
        /// </summary>
        /// <param name="keybContext">Set reference to the keyboard context.</param>
        public void SetKeyboardContext(IKeyboardContext keybContext)
        {
            this.KeyboardContext = keybContext;
        }

        /// <summary>
        /// Registers the IKeyboardManager interface if it exists.
        /// Platform: x86
        /// </summary>
        /// <param name="keybManager">Set reference to the keyboard manager.</param>
        public void SetKeyboardManager(IKeyboardManager keybManager)
        {
            this.KeyboardManager = keybManager;
        }

        /// <summary>
        /// Registers the IDsLicenseCheck interface.
        /// Platform: x86
        /// </summary>
        /// <param name="licCheck">
        /// Set object containing IDsLicenseCheck interface.
        /// With the LicenseCheck the client checks if there is a license key for using the tool.
        /// Possible values:
        /// Bit 0: CFGMGR_LIC_LOADER = 1
        /// Bit 1: CFGMGR_LIC_CONFIGURATION = 2
        /// Bit 2: CFGMGR_LIC_IMPLEMENTATION = 4
        /// </param>
        public void SetLicenseCheck(IDsLicenseCheck licCheck)
        {
            // licCheck must not be null, because the startup mask is read from it immediately. The
            // mask is read only here, so LicenseCheckResult sees the value from registration time.
            this.LicenseChecker = licCheck;
            //Bit mask for whole configuration manager
            this.LicenseChecker.GetStartupLicense(out m_StartupLicense);
        }

        /// <summary>
        /// Registers the IDsHelpManagerWrapper interface if it exists.
        /// </summary>
        /// <param name="helpWrapper">Set object containing IDsHelpManagerWrapper interface.</param>
        public void SetHelpManagerWrapper(IDsHelpManagerWrapper helpWrapper)
        {
            //keep help manager wrapper reference object
            this.helpManagerWrapper = helpWrapper;
            //register for dlgHelpProvider 
            this.hlpProvider.HelpManagerWrapper = helpWrapper;
        }

        public void GetWindowManager(out IDsWindowCreator wndCreator)
        {
            wndCreator = this.WindowManager;
        }

        public void ShowInstalledPlugins()
        {
            // The direct cast throws on a component of another type instead of giving null.
            IPluginLoaderCoreComponent loader = (IPluginLoaderCoreComponent)HcsProvider.HCSProvider.CoreComponent("PluginLoader");
            if (loader != null && this.PropertyConfigurator != null)
            {
                object loadInfo = loader.ShowInstalledPlugins();

                // Read-only for this dialog, then set to false regardless of its earlier value.
                this.PropertyConfigurator.ReadOnlyStatus = true;

                Cursor.Current = Cursors.WaitCursor;
                this.PropertyConfigurator.ShowDialog(loadInfo, null, "Installed Plugin");

                this.PropertyConfigurator.ReadOnlyStatus = false;

                Cursor.Current = Cursors.Default;
            }

        }

        /// <summary>
        /// Shows the dialog of the working view preferences sets.
        /// </summary>
        public void ShowEditWorkingViewPreferencesDialog()
        {
            WorkingViewPreferencesManager manager = WorkingViewPreferencesManager.ManagerInstance;
            manager.ConfigurationController = this;
            manager.StoragePath = SerializeHelper.ApplicationPath;
            manager.ShowPreferencesDialog();
        }

        /// <summary>
        /// defines the storage path of application setting allocation
        /// </summary>
        /// <param name="appPath"></param>
        public void SetApplicationStoragePath(string appPath)
        {
            SerializeHelper.ApplicationPath = appPath;
        }

        /// <summary>
        /// Adds filenames to a configuration collection
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="fileName"></param>
        public void SetCustomConfigurationFileName(SerializeSections sections, string fileName)
        {
            // DefaultConfig sets the default file name; any other section maps its enum name to
            // the file.
            if (sections != SerializeSections.DefaultConfig)
                SerializeHelper.SetFileName(sections.ToString(), fileName);
            else
                SerializeHelper.SetDefaultFileName(fileName);
        }

        /// <summary>
        /// Does nothing without a valid deep license. In a notify-only section each client does its
        /// own I/O. Otherwise all clients share one XML file per section, wrapped in a CCn element
        /// after a warning comment. m_SerializeInProgress is true for the whole call.
        /// </summary>
        public void Serialize(SerializeSections section, bool bSerialize)
        {
            long dw_License = 0;
            if (!this.IsLicenceValid(ref dw_License))
                return;

            m_SerializeInProgress = true;
            List<ISerialize> clients = Serializer.GetClients(section);

            // A null client list does nothing. An empty non-notify list writes and reads nothing.
            if (clients != null && Serializer.IsNotifyOnlySection(section))
            {
                // Every client of a notify-only section must implement INotifySerialize; otherwise
                // the cast throws out of this method.
                foreach (INotifySerialize client in clients)
                {
                    if (bSerialize)
                        client.Serialize(section);
                    else
                        client.DeSerialize(section);
                }
            }
            else if (clients != null && clients.Count > 0)
            {
                if (bSerialize)
                {
                    XmlWriterSettings cfg = new XmlWriterSettings();
                    cfg.Indent = true;
                    XmlWriter writer = null;
                    try
                    {
                        // A write failure is reported, not thrown, and a partly written file may
                        // remain. Closing again in finally after a successful Close is allowed.
                        writer = XmlWriter.Create(SerializeHelper.GetStoragePath(section.ToString()), cfg);
                        writer.WriteComment(Properties.Resources.ResourceManager.GetString("FileEditWarning", this.Language));
                        writer.WriteStartElement("CCn");//Configuration Manager Cfg

                        foreach (ISerialize client in clients)
                        {
                            client.Serialize(writer);
                        }

                        writer.WriteEndElement();
                        writer.Flush();
                        writer.Close();
                    }
                    catch (System.Exception)
                    {
                        Messages.CustomSerializationError msg = new Messages.CustomSerializationError(section.ToString());
                        this.messageWrapper.Submit(msg);
                    }
                    finally
                    {
                        if (writer != null)
                            writer.Close();
                    }
                }
                else
                {
                    XmlReader reader = null;
                    try
                    {
                        // Reading is skipped when the section file does not exist.
                        if (SerializeHelper.FileExists(section.ToString()))//false if we do not have the file in the local dir, or it is corrupted
                        {
                            string path = SerializeHelper.GetStoragePath(section.ToString());

                            reader = XmlReader.Create(path);

                            // Clients read in turn from one reader, so each must consume exactly
                            // what it wrote, in the same client order as writing.
                            foreach (ISerialize client in clients)
                            {
                                client.DeSerialize(reader);
                            }

                            reader.Close();
                        }
                    }
                    catch
                    {
                        Messages.CustomDeserializationError msg = new Messages.CustomDeserializationError(section.ToString());
                        this.messageWrapper.Submit(msg);
                        m_SerializeInProgress = false;
                    }
                    finally
                    {
                        if (reader != null)
                            reader.Close();
                    }
                }
            }

            m_SerializeInProgress = false;
        }

        public void GetCoreEvents(out DSCoreEvents coreEvents)
        {
            coreEvents = this.m_CoreEventsManager.CoreEventsInstance;
        }

        public void GetHWDeviceInfo(uint serialnumber, out IHWDeviceInfo devInfo)
        {
            devInfo = this.m_CoreEventsManager.FindDeviceInfoBySerialnumber(serialnumber);
        }

        public bool RemoveHWDeviceFromList(uint serialnumber)
        {
            return this.m_CoreEventsManager.RemoveHWDeviceFromList(serialnumber);
        }

        #endregion Events
        /// <summary>
        /// Every edit first notifies the observer. Only in Idle setup mode is the change written to
        /// the hardware. It is written directly when the processor is idle, and in advanced mode
        /// also when it is not idle, with a log note. Otherwise an error is reported and
        /// ReadConfiguration is called for the data source instead.
        /// </summary>
        private void PropertyConfigurator_ConfigurationDirty(object sender, ConfigurationDirtyEventArgs e)
        {
            if(ConfigurationObserver!=null)
            {
                ConfigurationObserver.ConfigurationModified();
            }

            lock (new object())
            {
                bool advancedConfiguration = this.AdvancedCfg;

                switch (this.GetSetupMode)
                {
                    case (int)SetupMode.Reserved: //Init Mode
                    case (int)SetupMode.Setup:
                    case (int)SetupMode.Online: //onlineMode online
                    case (int)SetupMode.Offline: //realtime
                        break;
                    case (int)SetupMode.Idle: //idle
                        {
                            if (this.SystemConfiguration != null)
                            {
                                IContext context = null;
                                try
                                {
                                    ProcessorState prState = CheckProcessorState();
                                    Messages.InfoLog msg = new Messages.InfoLog(Properties.Resources.ResourceManager.GetString("On_Download", this.Language));
                                    // The message context is disposed in finally, so it is closed
                                    // even when the write fails.
                                    context = this.messageWrapper.CreateContext(msg);
                                    if (prState == ProcessorState.modeIdle)
                                    {
                                        ((IHardwareSystem)this.SystemConfiguration.GetComponent(ComponentType.Hardware)).WriteConfiguration(e.DataSource);
                                        Messages.InfoLog msgSucceed = new Messages.InfoLog(Properties.Resources.ResourceManager.GetString("Download_Succeeded", this.Language));
                                        this.messageWrapper.Submit(msgSucceed);
                                    }
                                    else
                                    {
                                        Messages.InfoLog msgFailed = new Messages.InfoLog(Properties.Resources.ResourceManager.GetString("Not_Idle_Mode", this.Language));
                                        this.messageWrapper.Submit(msgFailed);
                                        if (advancedConfiguration)
                                        {
                                            Messages.InfoLog AdvLog = new Messages.InfoLog(Properties.Resources.ResourceManager.GetString("AdvancedCfg", this.Language));
                                            this.messageWrapper.Submit(AdvLog);
                                            ((IHardwareSystem)this.SystemConfiguration.GetComponent(ComponentType.Hardware)).WriteConfiguration(e.DataSource);
                                            Messages.InfoLog msgAdvSucceed = new Messages.InfoLog(Properties.Resources.ResourceManager.GetString("Download_Succeeded", this.Language));
                                            this.messageWrapper.Submit(msgAdvSucceed);
                                        }
                                        else
                                        {
                                            Messages.WriteCfgError writeMsg = new Messages.WriteCfgError();
                                            this.messageWrapper.Submit(writeMsg);
                                            ((IHardwareSystem)this.SystemConfiguration.GetComponent(ComponentType.Hardware)).ReadConfiguration(e.DataSource);
                                        }
                                    }
                                }
                                catch
                                {
                                    // Any write or read failure is reported as a download failure
                                    // and is not rethrown.
                                    Messages.DownloadFailed msg = new Messages.DownloadFailed();
                                    this.messageWrapper.Submit(msg);
                                }
                                finally
                                {
                                    if (context != null)
                                        context.Dispose();
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
            }

        }

        #region ICoreAccess Members

        /// <summary>
        /// These members forward to m_CoreAccess. After Dispose it is null, so calls throw
        /// NullReferenceException.
        /// </summary>
        public void AnalyzeModel(out AccessResult retval)
        {
            this.m_CoreAccess.AnalyzeModel(out retval);
        }

        public void RemoveTopology(ConfigurationType type, out AccessResult retval)
        {
            this.m_CoreAccess.RemoveTopology(type, out retval);
        }

        public void CreateModelTopology(string strModelPath, bool modelIni, string strIniCommand, out AccessResult retval)
        {
            this.m_CoreAccess.CreateModelTopology(strModelPath, modelIni, strIniCommand, out retval);
        }
        /// <summary>
        /// Returns the relative path of the model specified in the system configuration.
        /// </summary>
        /// <param name="strModelPath">The name and relative path of the model specified in the system configuration</param>
        /// <param name="retval">Indicating whether the operation succeeds</param>
        public void GetRelativeModelPath(out string strModelPath, out AccessResult retval)
        {
            this.m_CoreAccess.GetRelativeModelPath(out strModelPath, out retval);
        }
        /// <summary>
        /// Returns the model path from referenced application.
        /// </summary>
        /// <param name="strModelPath">Relative path of the referrenced model.</param>
        /// <param name="retval">Indicating whether the operation succeeds</param>
        public void GetReferencedModelPath(out string strModelPath, out AccessResult retval)
        {
            this.m_CoreAccess.GetReferencedModelPath(out strModelPath, out retval);
        }

        public void SetTopologyFileName(string strFileName, ConfigurationType type, out AccessResult retval)
        {
            this.m_CoreAccess.SetTopologyFileName(strFileName, type, out retval);
        }

        public void SetApplicationAbsolutDirectoryPath(string strPath, ConfigurationType type, out AccessResult retval)
        {
            this.m_CoreAccess.SetApplicationAbsolutDirectoryPath(strPath, type, out retval);
        }

        public void SetTopologyFromFile(string strFileName, ConfigurationType type, out AccessResult retval)
        {
            this.m_CoreAccess.SetTopologyFromFile(strFileName, type, out retval);
        }

        public void SetTopologyByFileImport(string strFileName, string importType, ConfigurationType type, out AccessResult retval)
        {
            this.m_CoreAccess.SetTopologyByFileImport(strFileName, importType, type, out retval);
        }

        public void CompareTopology(string strPath, IntPtr parentWindow, ConfigurationType type, out AccessResult retval)
        {
            this.m_CoreAccess.CompareTopology(strPath, parentWindow, type, out retval);
        }

        public void ExportFile(string strFileName, string strType, ConfigurationType type, out AccessResult retval)
        {
            this.m_CoreAccess.ExportFile(strFileName, strType, type, out retval);
        }

        public void DoBySimplifiedCoreAccess(object[] ps, out AccessResult retval)
        {
            this.m_CoreAccess.DoBySimplifiedCoreAccess(ps, out retval);
        }

        public void GetBySimplifiedCoreAccess(object[] ps, out AccessResult retval)
        {
            this.m_CoreAccess.GetBySimplifiedCoreAccess(ps, out retval);
        }

        public void WriteTopologyFile(string strPath, ConfigurationType type, out AccessResult retval)
        {
            this.m_CoreAccess.WriteTopologyFile(strPath, type, out retval);
        }

        public void FillTopology(ConfigurationType type, out AccessResult retval)
        {
            this.m_CoreAccess.FillTopology(type, out retval);
        }

        public void ClearTopology(ConfigurationType type, out AccessResult retval)
        {
            this.m_CoreAccess.ClearTopology(type, out retval);
        }

        public void GetModelInitializationCommand(out string strModelCommand, out AccessResult retval)
        {
            this.m_CoreAccess.GetModelInitializationCommand(out strModelCommand, out retval);
        }

        public void SetModelInitializationCommand(string strModelCommand, out AccessResult retval)
        {
            this.m_CoreAccess.SetModelInitializationCommand(strModelCommand, out retval);
        }

        public void ExportFileEx(string strFileType, string strPath, bool complete, out bool possible, out AccessResult retval)
        {
            this.m_CoreAccess.ExportFileEx(strFileType, strPath, complete, out possible, out retval);
        }

        public void IsProcessorIdle(out bool bIdle, out AccessResult retval)
        {
            this.m_CoreAccess.IsProcessorIdle(out bIdle, out retval);
        }

        public void SetTopologyFromHardware(uint snumber, out AccessResult retval)
        {
            this.m_CoreAccess.SetTopologyFromHardware(snumber, out retval);
        }

        public void FindEqualHwDevice(bool assigned, out bool bdeviceFound, out AccessResult retval)
        {
            retval = AccessResult.Failed;
            bdeviceFound = false;

            this.m_CoreAccess.FindEqualHwDevice(assigned, out bdeviceFound, out retval);
        }

        public void CompareTopologyToDevice(uint snumber, IntPtr parentWindow, out AccessResult retval)
        {
            this.m_CoreAccess.CompareTopologyToDevice(snumber, parentWindow, out retval);
        }

        public void FindMatchingDevice(bool assigned, IntPtr ParentWindow, out bool bDeviceFound, out AccessResult ac)
        {
            bDeviceFound = false;
            ac = AccessResult.Failed;

            this.m_CoreAccess.FindMatchingDevice(assigned, ParentWindow, out bDeviceFound, out ac);
        }

        public void DoStartModuleSetupMode(long direction, out AccessResult retval)
        {
            retval = AccessResult.Failed;
            this.m_CoreAccess.DoStartModuleSetupMode(direction, out retval);
        }

        public void DoStopModuleSetupMode(out AccessResult retval)
        {
            retval = AccessResult.Failed;
            this.m_CoreAccess.DoStopModuleSetupMode(out retval);
        }
        #endregion

        /// <summary>
        /// Interface to get the system configuration component
        /// </summary>
        /// <param name="cmpType">component type to query config selection</param>
        /// <returns>the queried component or null</returns>
        public ISystemConfigurationComponent GetSysConfComponent(ComponentType cmpType)
        {
            if (this.systemConfiguration != null)
                 return this.systemConfiguration.GetComponent(cmpType);
            return null;
        }

        /// <summary>
        /// Compare the xml signal chain or configuration with the current application type
        /// HIL or PPSC
        /// </summary>
        /// <param name="file">name of signal chain file</param>
        /// <param name="ApplicationType">actual application type</param>
        /// <param name="bcompatible">true if signalchain was created for the actual application type</param>
        public void CompareFileToApplicationType(object file, int ApplicationType, out bool bcompatible)
        {
            // bcompatible stays false when no comparer is available.
            bcompatible = false;
            IApplicationCompare topApplyCompare = this.m_cmpFactory.GetApplicationComparer();
            if (topApplyCompare == null)
                return;
            bcompatible = topApplyCompare.Match(file, ApplicationType);
        }

        /// <summary>
        /// Compare the xml signal chain or configuration with the current application type
        /// HIL or PPSC
        /// </summary>
        /// <param name="file">Indicates the XML topology to be checked, either the signal chain or the currently active topology.</param>
        /// <param name="ApplicationType">actual application type</param>
        /// <param name="bcompatible">true if signalchain was created for the actual application type</param>
        public void CompareConfFileToApplicationType(string file, int ApplicationType, out bool bcompatible)
        {
            bcompatible = false;
            IConfigurationCompare topologyCompare = this.m_ConfigurationComparer.GetConfigurationComparer();
            object exInfo = null; // additional string

            if (topologyCompare == null)
                return;
            bcompatible = topologyCompare.Match(file, ApplicationType, ref exInfo);
            if (bcompatible == true)
                return;
        }

        /// <summary>
        ///  IDisposable Memberfunction.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Area of disposable resources for IDisposable pattern.
        /// </summary>
        /// <param name="Disposing">Flag shows explicit call.</param>
        protected virtual void Dispose(bool Disposing)
        {
            // Runs its body once. Managed members are disposed only on an explicit call.
            // References are nulled and COM references released on both paths. COM errors are
            // swallowed and the object is still marked disposed.
            try
            {
                if (!this.m_bIsdisposed)
                {
                    if (Disposing)
                    {
                        if (this.hlpProvider != null)
                            this.hlpProvider.Dispose();
                        if (this.PropertyConfigurator != null)
                            this.PropertyConfigurator.Dispose();
                        if (m_CoreAccess != null)
                            m_CoreAccess.Dispose();
                        if (this.WindowManager != null)
                            this.WindowManager.Dispose();
                        if (this.m_CoreEventsManager != null)
                            this.m_CoreEventsManager.Dispose();
                        if (this.msgwrapper != null)
                            this.msgwrapper.Dispose();
                    }
                    this.WindowManager = null;
                    this.hlpProvider = null;
                    this.configDialog = null;
                    this.m_CoreAccess = null;
                    this.m_CoreEventsManager = null;
                    this.msgwrapper = null;

                    // Only COM objects are released. The fields still hold the released references
                    // afterwards.
                    ReleaseComObject(this.KeyboardContext);
                    ReleaseComObject(this.KeyboardManager);
                    ReleaseComObject(this.LicenseChecker);
                    ReleaseComObject(this.helpManagerWrapper);
                    ReleaseComObject(this.configObserver);
                    ReleaseComObject(this.appManager);

                    // Unadvise uses the Cookie from the constructor. StateManager still works here
                    // because serviceProvider is never nulled.
                    IGlobalStateCCPoint gscObj = this.StateManager as IGlobalStateCCPoint;
                    if (gscObj != null)
                    {
                        gscObj.UnadviseState(Cookie);
                        ReleaseComObject(gscObj);
                    }
                }
            }
            catch (InvalidComObjectException)
            {
            }
            catch (COMException)
            {
            }
            m_bIsdisposed = true;
        }

        /// <summary>
        /// Releases a reference the host handed in, where it is a COM object.
        /// </summary>
        internal static void ReleaseComObject(object reference)
        {
            // Releases one reference count on the runtime callable wrapper; managed objects are
            // skipped.
            if (reference != null && Marshal.IsComObject(reference))
                Marshal.ReleaseComObject(reference);
        }

        /// <summary>
        /// Win32 SetParent; returns the previous parent handle, or 0 on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetParent")]
        public static extern int SetParent(
            int child,     //child window handle to create dependency of dialog to parent, like set the Owner property in C#
            int parent);  //handle of the parent window

    }
}
