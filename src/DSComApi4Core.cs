/*
 * Holds the COM-facing and view-side helpers of the configuration manager. These are a core-event
 * source that passes fired events to its subscribers, a keeper of the global working-view
 * arrangement, a help provider, plain data holders for COM, a working-area window, a static
 * registry of serialization clients with file-dialog helpers, and a collector of
 * topology-comparison messages. The global working view listens to the system configuration's
 * element changes and mirrors created and deleted blocks and ports into one arrangement until
 * Dispose detaches it. The help provider listens to two static help-request events and routes them
 * to a help manager wrapper, reporting failures through the controller's message wrapper. The
 * comparison collector gets IComparisonManager callbacks in open/close pairs and keeps a stack of
 * contexts, so each message is tagged with the innermost open one and can be submitted later.
 */
using System;
using System.Collections.Generic;
using System.Text;
using torneTec.Hcs.HWSystem.Export;
using torneTec.Hcs.SystemConfiguration.Export;
using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
using torneTec.Hcs.FrameUtilities.Export;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Xml;
using torneTec.Hcs.CoreFrame.Export;
using torneTec.Hcs.SysLogCoreComponent.Export;
using torneTec.Hcs.ApplicationFrame.CoreApplicationManagement.Export;
using torneTec.Hcs.ApplicationFrame.GuiTreeViewManagement.Export;
using torneTec.Hcs.HWSystem.HWApplication.Export;
using SystemConfiguration = torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// COM-visible event source whose events reach COM clients through ICoreEvents. GetInstance
    /// creates a shared instance on demand, and FireCoreEvent invokes every subscribed handler
    /// synchronously on the caller's thread.
    /// </summary>
    [ComVisible(true),
    Guid("56C149A8-0D2A-400a-B12B-D96E37BD492C"),
    ComSourceInterfaces(typeof(ICoreEvents))]
    public class DSCoreEvents : IDisposable
    {
        /// <summary>
        /// Shared instance returned by GetInstance; Dispose sets it back to null, so the next
        /// GetInstance call builds a fresh instance with no subscribers.
        /// </summary>
        private static DSCoreEvents s_CoreEvents;
        public DSCoreEvents()
        {
        }

        /// <summary>
        /// Creates the shared instance on first access. The public constructor still allows other
        /// instances, and each of those has its own separate subscriber list.
        /// </summary>
        public static DSCoreEvents GetInstance
        {
            get
            {
                if (s_CoreEvents == null)
                {
                    s_CoreEvents = new DSCoreEvents();
                }
                return s_CoreEvents;
            }
        }

        /// <summary>
        /// The public accessors forward to the private event, so subscribers join the same delegate
        /// list that FireCoreEvent invokes.
        /// </summary>
        public event CoreEventHandler OnNewCoreEventFired
        {
            add { NewCoreEventFired += value; }
            remove { NewCoreEventFired -= value; }
        }

        private event CoreEventHandler NewCoreEventFired;

        public void FireCoreEvent(object sender, CoreEventTypeEventArgs e)
        {
            // Skips the call when nobody has subscribed, because invoking a null delegate would
            // throw NullReferenceException.
            if (NewCoreEventFired != null)
            {
                NewCoreEventFired(sender, e);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Implementation of disposing for the class.
        /// </summary>
        public void Dispose()
        {	// Free the class members
            // Clearing both the static reference and the handler list detaches every subscriber,
            // so later FireCoreEvent calls on this instance do nothing.
            s_CoreEvents = null;
            this.NewCoreEventFired = null;
        }

        #endregion
    }

    /// <summary>
    /// Keeps one arrangement of the system configuration, the global working view, in step with the
    /// configuration: blocks and ports created later are added to it, and deleted ones are removed.
    /// Dispose must be called to detach from the configuration's change event, because that
    /// subscription keeps this object reachable from the configuration.
    /// </summary>
    [ComVisible(false)]
    public class GlobalWorkingView
    {
        private SystemConfiguration.ISystemConfiguration m_SystemConfiguration;
        /// <summary>
        /// Target of OnConfigurationElementsChanged; the GlobalArrangement setter can point later
        /// updates at another arrangement.
        /// </summary>
        private SystemConfiguration.IArrangement m_GlobalWorkingView;
        private DsConfigurationController cfgController;

        public GlobalWorkingView(SystemConfiguration.ISystemConfiguration sC, DsConfigurationController cC)
        {
            m_SystemConfiguration = sC;
            cfgController = cC;


            //search arrangement with hard coded name
            SystemConfiguration.IArrangement arrG = this.m_SystemConfiguration.GetArrangementByName(DataModel.GlobalWorkingViewName);
            // Looks up the name DataModel expects first. If that is absent, it tries the name
            // "GlobalWorkingView" and renames that arrangement. Only when neither exists does it
            // create a new, empty arrangement, so an arrangement found under either name is reused
            // rather than duplicated.
            if (arrG == null)
            {
                //search archaic arrangement with old name
                arrG = this.m_SystemConfiguration.GetArrangementByName("GlobalWorkingView");
                if (arrG == null)
                {
                    m_GlobalWorkingView = m_SystemConfiguration.CreateArrangement(DataModel.GlobalWorkingViewName);
                }
                else
                {	//rename arrangement to the new name expected by Hcs
                    // Renaming in place keeps the arrangement's contents, and later lookups by
                    // DataModel.GlobalWorkingViewName will find it.
                    arrG.Name = DataModel.GlobalWorkingViewName;
                    m_GlobalWorkingView = arrG;
                }
            }
            else
            {
                m_GlobalWorkingView = arrG;
            }



            // Subscribes only after m_GlobalWorkingView has been chosen, so the handler cannot run
            // before there is an arrangement to update.
            m_SystemConfiguration.ConfigurationElementsChanged += new EventHandler<SystemConfiguration.ConfigurationElementsChangedEventArgs>(OnConfigurationElementsChanged);

        }

        public SystemConfiguration.IArrangement GlobalArrangement
        {
            set { this.m_GlobalWorkingView = value; }
        }

        public void Dispose()
        {
            // Removing a newly built delegate works because delegates to the same method on the
            // same instance compare equal. Without this call the configuration keeps raising
            // events into this object.
            m_SystemConfiguration.ConfigurationElementsChanged -= new EventHandler<SystemConfiguration.ConfigurationElementsChangedEventArgs>(OnConfigurationElementsChanged);
        }

        /// <summary>
        /// Skips each of the four lists when it is null or empty. Non-empty lists are wrapped as
        /// typed ISignalChainElement sequences and applied in order: created blocks added, deleted
        /// blocks removed, added ports added, removed ports removed. Example: an event with two
        /// created blocks and one removed port leads to one Add call with two elements, then one
        /// Remove call with one element.
        /// </summary>
        public void OnConfigurationElementsChanged(object sender, SystemConfiguration.ConfigurationElementsChangedEventArgs e)
        {
            if (e == null)
                return;

            if ((e.CreatedBlocks != null) && (e.CreatedBlocks.Count != 0))
                m_GlobalWorkingView.Add(torneTec.Common.Foundation.BasicDataStructures.Enumerable.WrapTypelessEnumerable<SystemConfiguration.ISignalChainElement>.Create(e.CreatedBlocks));

            if ((e.DeletedBlocks != null) && (e.DeletedBlocks.Count != 0))
                m_GlobalWorkingView.Remove(torneTec.Common.Foundation.BasicDataStructures.Enumerable.WrapTypelessEnumerable<SystemConfiguration.ISignalChainElement>.Create(e.DeletedBlocks));

            if ((e.AddedPorts != null) && (e.AddedPorts.Count != 0))
                m_GlobalWorkingView.Add(torneTec.Common.Foundation.BasicDataStructures.Enumerable.WrapTypelessEnumerable<SystemConfiguration.ISignalChainElement>.Create(e.AddedPorts));

            if ((e.RemovedPorts != null) && (e.RemovedPorts.Count != 0))
                m_GlobalWorkingView.Remove(torneTec.Common.Foundation.BasicDataStructures.Enumerable.WrapTypelessEnumerable<SystemConfiguration.ISignalChainElement>.Create(e.RemovedPorts));

        }
    }

    /// <summary>
    /// Summary description for DSBaseViewControllerMouse.
    /// </summary>
    public class DSBaseViewControllerMouse : Common.Foundation.GUIDataStructures.ViewController.SimpleViewControllerMouse
    {
        private BaseWindow m_EventOriginator;
        /// <summary>
        /// Binds the base controller's mouse down, move and up functors to the empty handlers
        /// below, so this controller reacts to none of the three events itself, and stores the
        /// originating window.
        /// </summary>
        public DSBaseViewControllerMouse(BaseWindow originator)
        {
            this.m_EventOriginator = originator;
            MouseDownFunctor = DefaultMouseDown;
            MouseMoveFunctor = DefaultMouseMove;
            MouseUpFunctor = DefaultMouseUp;
        }
        /// <summary>
        /// Empty handler: a mouse press through this controller has no effect.
        /// </summary>
        private void DefaultMouseDown(object sender, torneTec.Common.Foundation.GUIInterfaces.ViewControllerEventArgs eA)
        {
        }

        // default behavior is done in dsBaseView. Overwrite this to block the default behavior
        private void DefaultMouseMove(object sender, torneTec.Common.Foundation.GUIInterfaces.ViewControllerEventArgs eA)
        {
        }

        // default behavior is done in dsBaseView. Overwrite this to block the default behavior
        private void DefaultMouseUp(object sender, torneTec.Common.Foundation.GUIInterfaces.ViewControllerEventArgs eA)
        {
        }
    }

    /// <summary>
    /// Summary description for DsHelpProvider.
    /// </summary>
    [ComVisible(false)]
    public class DsHelpProvider : torneTec.Common.PropertyConfiguration.IHelpProvider
    {
        /// <summary>
        /// Wrapper that actually shows the help; while it is null, DisplayHelp does nothing.
        /// </summary>
        private IDsHelpManagerWrapper helpManagerWrapper;
        private DsConfigurationController con;
        private torneTec.Common.ServiceProvider.ServiceProvider serviceProvider;
        /// <summary>
        /// Value of the Frame/LogHelpQueries setting, read once in the constructor. 0, which is
        /// also the default passed to the reader, turns help-query logging off, and any other value
        /// turns it on.
        /// </summary>
        private int helpLogging;

        /// <summary>
        /// Routes both static help-request events to the same handler. Static events keep their
        /// subscribers alive, so Dispose must be called to release this provider.
        /// </summary>
        public DsHelpProvider(DsConfigurationController controller)
        {
            this.Controller = controller;
            serviceProvider = new torneTec.Common.ServiceProvider.ServiceProvider();
            torneTec.Common.Configuration.IReadSettings reader = (torneTec.Common.Configuration.IReadSettings)serviceProvider.GetService(typeof(torneTec.Common.Configuration.IReadSettings).GUID);
            this.helpLogging = reader.ReadInt32("Frame", "LogHelpQueries", 0);
            ConfigurationDesk.HCSAccess.ChangeData.SystemConfigurationChangerMenuItems.HelpRequestEvent += new EventHandler<ConfigurationDesk.HCSAccess.ChangeData.HelpRequestedEventArgs>(SystemConfigurationChangerMenuItems_HelpRequestEvent);
            WorkingViewPreferencesManager.HelpRequestedEvent += new EventHandler<ConfigurationDesk.HCSAccess.ChangeData.HelpRequestedEventArgs>(SystemConfigurationChangerMenuItems_HelpRequestEvent);
        }

        public void Dispose()
        {
            ConfigurationDesk.HCSAccess.ChangeData.SystemConfigurationChangerMenuItems.HelpRequestEvent -= new EventHandler<ConfigurationDesk.HCSAccess.ChangeData.HelpRequestedEventArgs>(SystemConfigurationChangerMenuItems_HelpRequestEvent);
            WorkingViewPreferencesManager.HelpRequestedEvent -= new EventHandler<ConfigurationDesk.HCSAccess.ChangeData.HelpRequestedEventArgs>(SystemConfigurationChangerMenuItems_HelpRequestEvent);
        }

        #region IHelpProvider Members

        public IDsHelpManagerWrapper HelpManagerWrapper
        {
            get
            {
                return this.helpManagerWrapper;
            }
            set
            {
                this.helpManagerWrapper = value;
            }
        }

        /// <summary>
        /// Passes the request's help ID, help file and parent window handle straight to
        /// DisplayHelp, so menu requests and working-view preference requests take the same path.
        /// </summary>
        public void SystemConfigurationChangerMenuItems_HelpRequestEvent(object sender, ConfigurationDesk.HCSAccess.ChangeData.HelpRequestedEventArgs e)
        {
            this.DisplayHelp(e.HelpID, e.HelpFile, e.ParentHandle);
        }

        /// <summary>
        /// Does nothing while no help manager wrapper is set. Otherwise it logs the query through
        /// the controller's message wrapper if logging is on, then asks the wrapper to show the
        /// topic. A COMException from either step becomes a localized error message, and other
        /// exceptions reach the caller.
        /// </summary>
        public void DisplayHelp(int helpContextId, string helpFile, IntPtr parentWindow)
        {
            if (this.helpManagerWrapper != null)
            {
                try
                {
                    if (helpLogging != 0)
                    {
                        // Example: context 120 in file "x.chm" gives the log text "Help wanted for
                        // 120 in x.chm."
                        Messages.HelpLog helpLog = new Messages.HelpLog(string.Format("Help wanted for {0} in {1}.", helpContextId, helpFile));
                        this.Controller.messageWrapper.Submit(helpLog);
                    }

                    this.helpManagerWrapper.DisplayHelp2(helpContextId, helpFile, parentWindow);
                }
                catch (System.Runtime.InteropServices.COMException helpException)
                {
                    if (helpException != null)
                    {
                        // The text is looked up under the resource key HelpMgrError in the
                        // controller's current language; the exception's own details are not part
                        // of the message.
                        Messages.ExceptionError helpMsg = new Messages.ExceptionError(ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("HelpMgrError", this.Controller.Language));
                        this.Controller.messageWrapper.Submit(helpMsg);
                    }
                }
            }
        }

        #endregion

        public DsConfigurationController Controller
        {
            get
            {
                return this.con;
            }
            set
            {
                this.con = value;
            }
        }
    }


    /// <summary>
    /// Summary description for CoreEventTypeEventArgs.
    /// </summary>
    [ComVisible(true)]
    [Guid("FC180D32-D6F7-4D76-8D5F-4BC858472B36"),
    ClassInterface(ClassInterfaceType.None),
    ComDefaultInterface(typeof(ICoreEventTypeEventArgs))]
    public class CoreEventTypeEventArgs : EventArgs, ICoreEventTypeEventArgs
    {
        /// <summary>
        /// Kind of core event being reported to subscribers.
        /// </summary>
        private CoreEventType m_eventType;
        /// <summary>
        /// Integer passed along with the event type to subscribers.
        /// </summary>
        private int m_paramiD;

        public CoreEventType eventType
        {
            get { return m_eventType; }
            set { m_eventType = value; }
        }
        public int paramiD
        {
            get { return m_paramiD; }
            set { m_paramiD = value; }
        }

        public CoreEventTypeEventArgs()
        {
        }


    }

    /// <summary>
    /// Summary description for DSHWDeviceInfo structure.
    /// </summary>
    [ComVisible(true),
    Guid("69AE5915-25F4-4a3d-BE09-1D7CB3977562"),
    ClassInterface(ClassInterfaceType.None),
    ComDefaultInterface(typeof(IHWDeviceInfo))]
    public class DSHWDeviceInfo : IHWDeviceInfo
    {
        /// <summary>
        /// Plain values exposed to COM clients through IHWDeviceInfo; the properties below read and
        /// write these fields without any checks.
        /// </summary>
        private UInt32 m_SerialNumber;
        private UInt32 m_DsNumber;
        private bool m_bIsFirmawareUptodate;
        private string m_DeviceName;
        private string m_ipAddress;
        private DeviceType m_deviceType;
        private string m_TopologyID;


        public UInt32 SerialNumber
        {
            get { return m_SerialNumber; }
            set { m_SerialNumber = value; }
        }

        public UInt32 DsNumber
        {
            get { return m_DsNumber; }
            set { m_DsNumber = value; }
        }


        public bool bIsFirmawareUptodate
        {
            get { return m_bIsFirmawareUptodate; }
            set { m_bIsFirmawareUptodate = value; }
        }


        public string DeviceName
        {
            get { return m_DeviceName; }
            set { m_DeviceName = value; }
        }

        public string ipAddress
        {
            get { return m_ipAddress; }
            set { m_ipAddress = value; }
        }

        public DeviceType deviceType
        {
            get { return m_deviceType; }
            set { m_deviceType = value; }
        }
        public string TopologyId
        {
            get { return m_TopologyID; }
            set { m_TopologyID = value; }
        }
    }

    /// <summary>
    /// Working-area window that shows its working views in a column schematic filling the window.
    /// With more than one view it is a combined area, and with only the global working view it is
    /// the global area.
    /// </summary>
    public class DSMDIGraphicalView : BaseWindow
    {

        /// <summary>
        /// Arrangements shown in this area; it stays null when the constructor gets no working
        /// views.
        /// </summary>
        private Common.Foundation.BasicDataStructures.Containers.Set<torneTec.HostCoreServer.SystemConfiguration.IArrangement> m_workingViewList;
        /// <summary>
        /// Last arrangement found in the constructor's input, which serves as the view of a
        /// non-combined area.
        /// </summary>
        private torneTec.HostCoreServer.SystemConfiguration.IArrangement m_workingView;

        private bool m_combineWorkingArea = false;
        private bool m_isGlobalWorkingArea = false;
        private torneTec.Common.ColumnSchematic.ColumnSchematic<object> m_columnSchematic;
        private string m_title;

        public DSMDIGraphicalView(int id, DsConfigurationController con, IEnumerable<object> workingViews) : base(id, con)
        {

            WindowCounter = 1;

            if (workingViews != null)
            {

                m_workingViewList = new Common.Foundation.BasicDataStructures.Containers.Set<SystemConfiguration.IArrangement>();

                // Skips items that are not arrangements. After the loop, m_workingView holds the
                // last arrangement in enumeration order. Example: the input A, a string, B gives
                // the list {A, B} and m_workingView B.
                foreach (object item in workingViews)
                {
                    SystemConfiguration.IArrangement workingView;

                    workingView = item as SystemConfiguration.IArrangement;
                    if (workingView != null)
                    {
                        m_workingViewList.Add(workingView);
                        m_workingView = workingView;
                    }
                }
            }


            // More than one arrangement in the set makes a combined area, which the next check
            // then excludes from being the global area.
            if ((m_workingViewList != null) && (m_workingViewList.Count > 1))
            {
                this.m_combineWorkingArea = true;
            }

            // Only a single, non-combined view whose name equals the global working view name
            // marks this as the global area. The flag is not recomputed when UsedWorkingView,
            // UsedWorkingViews or CombineWorkingArea change later.
            if ((m_workingView != null)
                 && (!m_combineWorkingArea)
                 && (m_workingView.Name == DataModel.GlobalWorkingViewName))
            {
                m_isGlobalWorkingArea = true;
            }

            // InitializeComponent must run first because it creates m_columnSchematic, which the
            // next line uses. The list passed on is null when no working views were given.
            this.InitializeComponent();
            this.m_columnSchematic.ShowWorkingViews(con.SystemConfiguration, m_workingViewList);
        }

        /// <summary>
        /// Creates the schematic and docks it to fill the client area, inside a suspended layout so
        /// the window lays out once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.Text = "WorkingArea_Manager";
            this.m_columnSchematic = new torneTec.Common.ColumnSchematic.ColumnSchematic<object>();
            this.m_columnSchematic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(this.m_columnSchematic);

            this.Name = "dsWorkingArea_Manager";
            this.AccessibleName = this.Name;
            this.AccessibleDescription = "WorkingArea_Manager";


            this.ResumeLayout(false);

        }


        protected override void Dispose(bool Disposing)
        {
            base.Dispose(Disposing);
        }

        public void InitializeLinkFunctions()
        {
        }

        public Common.Foundation.BasicDataStructures.Containers.Set<SystemConfiguration.IArrangement> UsedWorkingViews
        {
            get { return m_workingViewList; }
            set { m_workingViewList = value; }
        }

        public SystemConfiguration.IArrangement UsedWorkingView
        {
            get { return m_workingView; }
            set { m_workingView = value; }
        }

        /// <summary>
        /// The schematic of the working views shown in this working area.
        /// </summary>
        public torneTec.Common.ColumnSchematic.ColumnSchematic<object> ColumnSchematic
        {
            get { return m_columnSchematic; }
        }

        /// <summary>
        /// The unique title of the working area, as its frame shows it.
        /// </summary>
        public string Title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        public bool CombineWorkingArea
        {
            get { return m_combineWorkingArea; }
            set { m_combineWorkingArea = value; }
        }

        public bool IsGlobalWorkingArea
        {
            get { return m_isGlobalWorkingArea; }
        }

        /// <summary>
        /// Called when the window is destroyed; it passes this working area to the window manager's
        /// DeleteWorkingArea.
        /// </summary>
        public override void OnDestroy()
        {
            this.ConfigurationController.WindowManager.DeleteWorkingArea(this);
        }

        /// <summary>
        /// Wraps the raw key code as a KeyEventArgs, lets the key controller process it, and
        /// returns whether a handler marked the key as handled.
        /// </summary>
        public override bool OnKeyDown(Int32 key)
        {
            torneTec.Common.Foundation.GUIDataStructures.ViewController.SimpleViewControllerEventArgs svce = new torneTec.Common.Foundation.GUIDataStructures.ViewController.SimpleViewControllerEventArgs();
            svce.SetOriginalEventArgs(new System.Windows.Forms.KeyEventArgs((System.Windows.Forms.Keys)key));
            this.KeyController.KeyDown(this, svce);
            return ((System.Windows.Forms.KeyEventArgs)svce.OriginalEventArgs).Handled;
        }

        /// <summary>
        /// Writes a "Wea" element that carries the window name as attribute "VNe", whatever the
        /// base class adds, and four empty attributes. The attributes written after base.Serialize
        /// are valid only if the base writes no child content first, because XmlWriter accepts
        /// attributes only before an element's content. A null writer produces nothing.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            if (writer != null)
            {
                writer.WriteStartElement("Wea");
                writer.WriteStartAttribute("VNe");
                writer.WriteValue(this.Name);
                writer.WriteEndAttribute();

                base.Serialize(writer);

                writer.WriteStartAttribute("VisHs");
                writer.WriteEndAttribute();
                writer.WriteStartAttribute("VisZm");
                writer.WriteEndAttribute();
                writer.WriteStartAttribute("VisAs");
                writer.WriteEndAttribute();
                writer.WriteStartAttribute("VisLt");
                writer.WriteEndAttribute();

                writer.WriteEndElement();
            }
        }
    }


    /// <summary>
    /// Process-wide registry of serialization clients for each section, together with the mask of
    /// notify-only sections and helpers that show save and open file dialogs. All of it is static,
    /// so every caller shares the same state.
    /// </summary>
    public static class Serializer
    {

        /// <summary>
        /// Adds a client to a section's list and creates the list on first use. Returns false when
        /// Contains already finds the client and true when it is added. Example: adding client C to
        /// section S twice returns true, then false.
        /// </summary>
        public static bool AddClient(SerializeSections sections, ISerialize s)
        {

            if (m_Clients.ContainsKey(sections))
            {
                List<ISerialize> s4Section = null;
                if (m_Clients.TryGetValue(sections, out s4Section))
                {
                    if (s4Section != null)
                    {
                        if (s4Section.Contains(s))
                        {
                            return false;
                        }
                        s4Section.Add(s);
                        return true;
                    }
                }
                return false;
            }
            else
            {
                List<ISerialize> newSection = new List<ISerialize>();
                newSection.Add(s);
                m_Clients.Add(sections, newSection);
                return true;
            }
        }
        /// <summary>
        /// Returns the registered list itself, not a copy, so changes the caller makes also change
        /// the registry. Returns null when the section has no clients yet.
        /// </summary>
        public static List<ISerialize> GetClients(SerializeSections sections)
        {

            if (m_Clients.ContainsKey(sections))
            {
                List<ISerialize> s4Section = null;
                if (m_Clients.TryGetValue(sections, out s4Section))
                {
                    return s4Section;
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Check if the a client is a registered client for the section.
        /// </summary>
        /// <param name="sections">The section that should be known by client.</param>
        /// <param name="s">The client</param>
        /// <returns>True if client is know, false otherwise.</returns>
        public static bool IsKnown(SerializeSections sections, ISerialize s)
        {
            if (m_Clients.ContainsKey(sections))
            {
                List<ISerialize> s4Section = null;
                if (m_Clients.TryGetValue(sections, out s4Section))
                {
                    if (s4Section != null)
                    {
                        return s4Section.Contains(s);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the dictionary's live key collection; if AddClient adds a new section while a
        /// caller is enumerating it, that enumeration is invalidated.
        /// </summary>
        public static IEnumerable<SerializeSections> GetKnownSections()
        {
            return m_Clients.Keys;
        }

        /// <summary>
        /// The clients of a notify only section keep their own files: they get INotifySerialize calls instead of XML.
        /// </summary>
        public static void AddNotifyOnlySection(SerializeSections sections)
        {
            // Sections combine as flags, so repeated calls accumulate; nothing in this class
            // removes a section again.
            m_NotifyOnlySections |= sections;
        }

        public static bool IsNotifyOnlySection(SerializeSections sections)
        {
            // True only when every flag of the argument has been marked notify-only, and never for
            // Default itself. Example: after marking A and B, A|B is notify-only but A|C is not,
            // because C is missing from the mask.
            return sections != SerializeSections.Default && (m_NotifyOnlySections & sections) == sections;
        }

        /// <summary>
        /// The using block disposes the dialog when the call returns, after its file name has been
        /// copied to fullPath.
        /// </summary>
        public static System.Windows.Forms.DialogResult GetFullPathByTORNETECSaveFileDialog(string directory, string filter, out string fullPath)
        {
            using (System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog())
            {
                return ShowFileDialog(dialog, directory, filter, out fullPath);
            }
        }

        public static System.Windows.Forms.DialogResult GetFullPathByTORNETECOpenFileDialog(string directory, string filter, out string fullPath)
        {
            using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
            {
                return ShowFileDialog(dialog, directory, filter, out fullPath);
            }
        }

        // The filter may end like an MFC filter ("...|*.wps||").
        private static System.Windows.Forms.DialogResult ShowFileDialog(System.Windows.Forms.FileDialog dialog, string directory, string filter, out string fullPath)
        {
            dialog.InitialDirectory = directory;
            // Removes trailing "|" characters, turning "Workspaces|*.wps||" into
            // "Workspaces|*.wps", the pattern form the Windows Forms Filter property takes.
            dialog.Filter = filter.TrimEnd('|');
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            // fullPath is set whatever the user chose, so callers must check the returned
            // DialogResult before they use it.
            fullPath = dialog.FileName;
            return result;
        }

        /// <summary>
        /// Map from section to client list, shared by every method above; AddClient creates the
        /// lists, and nothing here removes them.
        /// </summary>
        static private Dictionary<SerializeSections, List<ISerialize>> m_Clients = new Dictionary<SerializeSections, List<ISerialize>>();
        /// <summary>
        /// Flag mask of notify-only sections; AddNotifyOnlySection grows it.
        /// </summary>
        static private SerializeSections m_NotifyOnlySections = SerializeSections.Default;
    }

    /// <summary>
    /// Receives the callbacks of a topology comparison and collects its messages. The components
    /// and contexts it opens form a stack, and each message is paired with the innermost open
    /// context. That context's module name prefixes the text when SubmitCollectedMessages sends it.
    /// The match and missing callbacks separately track which element is currently open.
    /// </summary>
    public sealed class TopologyComparisonDifferenceCollector : torneTec.HostCoreServer.SystemConfiguration.IComparisonManager, IDisposable
    {

        /// <summary>
        /// Module location of one open context. The generated GUID string lets a context be found
        /// and closed even when several contexts share the same module numbers and name.
        /// </summary>
        internal class ContextInfo
        {

            internal ContextInfo(int mNr, int sNr, string mNe, string uID)
            {
                this.m_moduleNumber = mNr;
                this.m_submoduleNumber = sNr;
                this.m_moduleName = mNe;
                this.m_uniqueID = uID;
            }

            internal static ContextInfo CreateContextInfo(int mNr, int sNr, string mNe)
            {
                return new ContextInfo(mNr, sNr, mNe, Guid.NewGuid().ToString());
            }

            public int ModuleNumber
            {
                get { return m_moduleNumber; }
            }
            public int SubmoduleNumber
            {
                get { return m_submoduleNumber; }
            }
            public string ModuleName
            {
                get { return m_moduleName; }
            }
            public string UniqueID
            {
                get { return m_uniqueID; }
            }
            private int m_moduleNumber;
            private string m_uniqueID;
            private string m_moduleName;
            private int m_submoduleNumber;
        }

        /// <summary>
        /// A collected message together with the context that was innermost when it arrived.
        /// </summary>
        internal class MessageInfo
        {
            internal MessageInfo(SystemConfiguration.IMessageParameters messageParameters, ContextInfo contextInfo)
            {
                m_messageParameters = messageParameters;
                m_contextInfo = contextInfo;
            }

            public SystemConfiguration.IMessageParameters MessageParameters
            {
                get { return m_messageParameters; }
            }

            public ContextInfo ContextInfo
            {
                get { return m_contextInfo; }
            }

            private SystemConfiguration.IMessageParameters m_messageParameters;
            private ContextInfo m_contextInfo;
        }

        internal IEnumerable<MessageInfo> MessageInfos
        {
            get
            {
                return this.m_messageInfos;
            }
        }

        public MatchContextState MatchContext
        {
            get { return this.m_matchContext; }
        }

        /// <summary>
        /// Name of the block, subblock or port opened by the last OpenMatch or OpenMissing call; it
        /// is empty while the state is None.
        /// </summary>
        public string CurrentOpenElementName
        {
            get
            {
                if (m_matchContext == MatchContextState.None)
                {
                    return string.Empty;
                }
                return this.m_currentOpenElementName;
            }
        }


        /// <summary>
        /// State set by OpenMatch and OpenMissing and returned to None by every Close method;
        /// MatchContext exposes it.
        /// </summary>
        public enum MatchContextState
        {
            None,
            MatchingBlock,
            MissingBlock,
            MatchingSubblock,
            MissingSubblock,
            MatchingPort,
            MissingPort,
        }

        private MatchContextState m_matchContext = MatchContextState.None;
        private string m_currentOpenElementName;
        /// <summary>
        /// Open contexts, innermost on top; AddMessage and OpenContext attach messages to entries
        /// of this stack.
        /// </summary>
        private Stack<ContextInfo> m_contextsStack;
        List<MessageInfo> m_messageInfos;

        /// <summary>
        /// Maps each open component to its context ID so CloseComponent can find which context to
        /// close.
        /// </summary>
        Dictionary<SystemConfiguration.ISystemConfigurationComponent, string> m_SystemConfigurationComponentContextIds;




        public TopologyComparisonDifferenceCollector()
        {
            m_currentOpenElementName = String.Empty;
            m_messageInfos = new List<MessageInfo>();

            m_contextsStack = new Stack<ContextInfo>();
            m_SystemConfigurationComponentContextIds = new Dictionary<SystemConfiguration.ISystemConfigurationComponent, string>();
        }

        private void ResetCurrentElementInfo()
        {
            this.m_matchContext = MatchContextState.None;
            m_currentOpenElementName = string.Empty;
        }

        /// <summary>
        /// Sends each collected message as an info message: the context's module name, a colon,
        /// then the message parameters' string form. Example: module "M1" gives "M1: " followed by
        /// the parameters. The message wrapper is disposed before the optional Reset runs.
        /// </summary>
        public void SubmitCollectedMessages(bool reset, IntPtr pWnd)
        {
            using (Common.MessageHandler.MessageWrapper.MessageWrapper mw = new Common.MessageHandler.MessageWrapper.MessageWrapper(201, 2, "Configuration Manager"))
            {
                foreach (MessageInfo info in m_messageInfos)
                    mw.Submit(new Messages.Info(info.ContextInfo.ModuleName + ": " + info.MessageParameters));
            }
            if (reset)
            {
                Reset();
            }
        }

        /// <summary>
        /// Returns to the starting state: no open element, no messages, no open components and an
        /// empty context stack.
        /// </summary>
        public void Reset()
        {
            ResetCurrentElementInfo();
            this.m_messageInfos.Clear();
            this.m_SystemConfigurationComponentContextIds.Clear();
            this.m_contextsStack.Clear();
        }

        /// <summary>
        /// Searches the stack from top to bottom for the context with the given ID and returns it.
        /// When none matches, it returns the current top of the stack instead. The stack must hold
        /// at least one context, because Current is read after the first MoveNext without checking
        /// its result.
        /// </summary>
        private ContextInfo GetContextInfoById(string contextId)
        {
            IEnumerator<ContextInfo> contextInfos = m_contextsStack.GetEnumerator();
            ContextInfo contextInfo = null;
            contextInfos.Reset();
            contextInfos.MoveNext();
            do
            {
                contextInfo = contextInfos.Current;
                if (contextInfo.UniqueID == contextId)
                {
                    return contextInfo;
                }
                contextInfo = null;
            } while (contextInfos.MoveNext());
            if (contextInfo == null)
            {
                return m_contextsStack.Peek();
            }
            return null;
        }

        /// <summary>
        /// Pops contexts down to and including the one found, so contexts opened after it close
        /// with it. Example: with A, B, C opened in that order, closing B pops C and then B,
        /// leaving A; an unknown ID pops just the top entry.
        /// </summary>
        private void CloseContextById(string contextId)
        {
            ContextInfo contextInfo = GetContextInfoById(contextId);
            if (contextInfo == null)
            {
                throw new ArgumentException("No valid context to close found");
            }

            ContextInfo top = null;
            do
            {
                top = m_contextsStack.Pop();
            }
            while (top != contextInfo);
        }

        #region IComparisonManager Members

        /// <summary>
        /// Requires at least one open context, because Peek on an empty stack throws
        /// InvalidOperationException.
        /// </summary>
        public void AddMessage(SystemConfiguration.IMessageParameters msg)
        {
            m_messageInfos.Add(new MessageInfo(msg, m_contextsStack.Peek()));
        }

        public void CloseMatch(SystemConfiguration.IBlock block)
        {
            m_matchContext = MatchContextState.None;
            m_currentOpenElementName = string.Empty;
        }

        public void CloseMissing(SystemConfiguration.IPort port)
        {
            m_matchContext = MatchContextState.None;
            m_currentOpenElementName = string.Empty;
        }

        public void CloseMissing(SystemConfiguration.ISubBlock subBlock)
        {
            m_matchContext = MatchContextState.None;
            m_currentOpenElementName = string.Empty;
        }

        public void CloseMissing(SystemConfiguration.IBlock block)
        {
            m_matchContext = MatchContextState.None;
            m_currentOpenElementName = string.Empty;
        }

        public void DifferenceFound(torneTec.HostCoreServer.IConsistentValue config, torneTec.HostCoreServer.IConsistentValue referenceBlock)
        {
            // nothing to do
        }
        /// <summary>
        /// Opens a new context for the component and remembers its ID. A null component throws, and
        /// opening the same component again before it is closed throws from Dictionary.Add.
        /// </summary>
        public void OpenComponent(SystemConfiguration.ISystemConfigurationComponent component, string ModuleName, int MainModuleNumber, int SubModuleNumber)
        {
            if (component == null)
            {
                throw new ArgumentException("no valid argument for open component");
            }
            ContextInfo scc = ContextInfo.CreateContextInfo(MainModuleNumber, SubModuleNumber, ModuleName);
            m_SystemConfigurationComponentContextIds.Add(component, scc.UniqueID);
            m_contextsStack.Push(scc);
        }

        /// <summary>
        /// Throws ArgumentException when the component is not open. Otherwise it forgets the
        /// component and closes its context together with every context opened inside it.
        /// </summary>
        public void CloseComponent(SystemConfiguration.ISystemConfigurationComponent component)
        {
            string contextId = String.Empty;
            if (!m_SystemConfigurationComponentContextIds.TryGetValue(component, out contextId))
            {
                throw new ArgumentException("no valid argument for close component");
            }
            m_SystemConfigurationComponentContextIds.Remove(component);
            this.CloseContextById(contextId);
        }


        /// <summary>
        /// Pushes a new context, records msg under it when one is given, and returns the ID that
        /// CloseContext expects.
        /// </summary>
        public string OpenContext(SystemConfiguration.IMessageParameters msg, string moduleName, int mainModuleNumber, int subModuleNumber)
        {
            ContextInfo scc = ContextInfo.CreateContextInfo(mainModuleNumber, subModuleNumber, moduleName);
            m_contextsStack.Push(scc);
            if (msg != null)
            {
                this.m_messageInfos.Add(new MessageInfo(msg, scc));
            }
            return scc.UniqueID;
        }

        public void CloseContext(string contextId)
        {
            CloseContextById(contextId);
        }

        /// <summary>
        /// A null argument leaves the current state and name unchanged instead of clearing them;
        /// the same holds for the three OpenMissing overloads.
        /// </summary>
        public void OpenMatch(SystemConfiguration.IBlock block)
        {
            if (block == null)
            {
                return;
            }
            m_matchContext = MatchContextState.MatchingBlock;
            m_currentOpenElementName = block.Name;
        }

        public void OpenMissing(SystemConfiguration.IPort port)
        {
            if (port == null)
            {
                return;
            }
            m_matchContext = MatchContextState.MissingPort;
            m_currentOpenElementName = port.Name;
        }

        public void OpenMissing(SystemConfiguration.ISubBlock subBlock)
        {
            if (subBlock == null)
            {
                return;
            }
            m_matchContext = MatchContextState.MissingSubblock;
            m_currentOpenElementName = subBlock.Name;
        }

        public void OpenMissing(SystemConfiguration.IBlock block)
        {
            if (block == null)
            {
                return;
            }
            m_matchContext = MatchContextState.MissingBlock;
            m_currentOpenElementName = block.Name;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // ignore
        }

        #endregion
    }
}
