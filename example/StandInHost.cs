// Stand-in host: plays the part of the desktop program that loads the Configuration Manager views
// plug-in. It creates DsConfigurationController, hands it the host's services (window factory with MDI
// child frames, window controller, configuration observer, help, a licence checker that always refuses),
// opens a project through the host-core stand-in and offers the host's other calls in its menu.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using torneTec.ConfigurationDesk.ConfigurationManagerViews;
using torneTec.ConfigurationDesk.ConfigureCommands;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.ProjectApplicationLib;

namespace StandInHost
{
    /// <summary>
    /// Main form of the program: an MDI container that builds the menus and serves as the plug-in's
    /// window factory, window controller, configuration observer and help manager. Every window the
    /// plug-in asks for becomes an MDI child form, and that form is found again through its client
    /// panel's handle.
    /// </summary>
    public class HostWindow : Form, IDsWindowFactory, IDsWindowController, IDsConfigurationEvents, IDsHelpManagerWrapper, IMessageFilter
    {
        /// <summary>
        /// Maps the client panel handle given to the plug-in as a parent to the MDI child form that
        /// holds it. An entry is added in NewFrame and removed when its form closes. Destroy,
        /// BringToForeGround and SetTitle ignore handles that are not in this map.
        /// </summary>
        private readonly Dictionary<IntPtr, Form> frames = new Dictionary<IntPtr, Form>();
        /// <summary>
        /// Holds each frame's hidden window, which is the window the plug-in sees as its parent's
        /// parent. The entry is removed and the window is disposed when the frame is disposed.
        /// </summary>
        private readonly Dictionary<Form, Control> frameWindows = new Dictionary<Form, Control>();
        /// <summary>
        /// The frame last reported through HostCore.ChildActivated, so a frame that is already
        /// active gets no second WM_CHILDACTIVATE.
        /// </summary>
        private Form activeFrame;
        private DsConfigurationController controller;
        /// <summary>
        /// Not null exactly while a project is open. CloseProject uses null to mean that nothing is
        /// open, and ConfigurationAvailable reports the same test.
        /// </summary>
        private ISystemConfiguration configuration;
        /// <summary>
        /// Starts at 1 and changes only through SetConnectionState. ConnectionState reads it back.
        /// </summary>
        private int connectionState = 1;

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            HostWindow host = new HostWindow();
            // Any result other than Yes becomes No, including a box closed without a choice.
            MessageWrapper.Answer = text => MessageBox.Show(host, text, host.Text, MessageBoxButtons.YesNo) == DialogResult.Yes ? DialogResultCode.Yes : DialogResultCode.No;
            // Only the first argument is used, as a project path. The project opens from Load,
            // once the form's handle exists.
            if (args.Length > 0)
                host.Load += delegate { host.OpenProject(args[0]); };
            Application.Run(host);
        }

        public HostWindow()
        {
            Text = "Stand-in host";
            IsMdiContainer = true;
            Width = 1200;
            Height = 800;
            MainMenuStrip = new MenuStrip();
            Controls.Add(MainMenuStrip);
            // The click handlers below refer to controller, which is assigned only later in this
            // constructor; a click can come only after construction.
            AddMenu("File", "Open project...", delegate { AskFile(OpenProject); });
            AddMenu("File", "Close project", delegate { CloseProject(); });
            AddMenu("File", "Exit", delegate { Close(); });
            // Serialize with true saves the window layout and with false restores it, as the two
            // menu texts show.
            AddMenu("Windows", "Save layout", delegate { controller.Serialize(SerializeSections.Windows, true); });
            AddMenu("Windows", "Restore layout", delegate { controller.Serialize(SerializeSections.Windows, false); });
            AddMenu("Windows", "Add dummy window", delegate { Creator.AddDummyWindow("Dummy window"); });
            AddMenu("Windows", "Show selected channels", delegate { controller.ShowSelectedChannels(true); });
            AddMenu("Windows", "Show all channels", delegate { controller.ShowSelectedChannels(false); });
            AddMenu("Desktop", "Lock", delegate { HostCore.SetDesktopLock(true); });
            AddMenu("Desktop", "Unlock", delegate { HostCore.SetDesktopLock(false); });
            // The device is connected with isHil set only when the controller's application type
            // is 3.
            AddMenu("Devices", "Connect device...", delegate { AskSerial(s => HostCore.ConnectDevice(s, controller.ApplicationType == 3)); });
            AddMenu("Devices", "Disconnect device...", delegate { AskSerial(HostCore.DisconnectDevice); });
            // Each lambda captures its own copy of view, because a foreach variable is fresh on
            // every pass, so each menu item keeps its own view name.
            foreach (string view in new[] { "DeviceView", "FunctionView", "ModelView", "HardwareView" })
                AddMenu("Configure", "Selected in " + view + "...", delegate
                {
                    // Nothing happens without a project. HardwareView opens for any application
                    // type, while the other views open only for type 3. The view name is parsed as
                    // a ConfigurationType member and its number is passed as the IntPtr. A name
                    // that the enum lacks throws, and the AddMenu wrapper writes that failure to
                    // the console.
                    if (configuration != null && (view == "HardwareView" || controller.ApplicationType == 3))
                        controller.OpenConfigurationDialog((IntPtr)(int)Enum.Parse(typeof(ConfigurationType), view));
                });
            AddMenu("Help", "Installed plug-ins", delegate { controller.ShowInstalledPlugins(); });
            // Adds one item for each CmdID value. The item text is the enum name, and
            // EnableCommands parses that name back.
            foreach (CmdID id in Enum.GetValues(typeof(CmdID)))
                AddMenu("Commands", id.ToString(), delegate { Command.GetInstance.ExecuteCommand(id); });
            ((ToolStripMenuItem)MainMenuStrip.Items[MainMenuStrip.Items.Count - 1]).DropDownOpening += EnableCommands;
            // Each Core access item asks for its inputs, calls the controller and writes the call
            // name and its AccessResult to the console. A cancelled dialog or prompt skips the
            // call.
            AddMenu("Core access", "Set topology from file...", delegate { AskFile(f => AskType(t => { controller.SetTopologyFromFile(f, t, out AccessResult r); Report("SetTopologyFromFile", r); })); });
            AddMenu("Core access", "Import topology file...", delegate { AskFile(f => AskType(t => { controller.SetTopologyByFileImport(f, "XML", t, out AccessResult r); Report("SetTopologyByFileImport", r); })); });
            // The true argument makes AskFile show a save dialog, because the file is written
            // rather than read.
            AddMenu("Core access", "Write topology file...", delegate { AskFile(f => AskType(t => { controller.WriteTopologyFile(f, t, out AccessResult r); Report("WriteTopologyFile", r); }), true); });
            AddMenu("Core access", "Export file...", delegate { AskFile(f => AskType(t => { controller.ExportFile(f, "XML", t, out AccessResult r); Report("ExportFile", r); }), true); });
            // Complete is true only when True is chosen. A closed prompt gives null and therefore
            // false.
            AddMenu("Core access", "Export file (HCT)...", delegate { AskFile(f => { controller.ExportFileEx("XML", f, Prompt("Complete", "True", "False") == "True", out bool possible, out AccessResult r); Report("ExportFileEx", r, possible); }, true); });
            AddMenu("Core access", "Clear topology...", delegate { AskType(t => { controller.ClearTopology(t, out AccessResult r); Report("ClearTopology", r); }); });
            AddMenu("Core access", "Remove topology...", delegate { AskType(t => { controller.RemoveTopology(t, out AccessResult r); Report("RemoveTopology", r); }); });
            // An empty or cancelled command clears the flag. The command text is still passed as
            // it is, either empty or null.
            AddMenu("Core access", "Create model topology...", delegate { AskFile(f => { string command = Prompt("Initialization command"); controller.CreateModelTopology(f, !string.IsNullOrEmpty(command), command, out AccessResult r); Report("CreateModelTopology", r); }); });
            AddMenu("Core access", "Relative model path", delegate { controller.GetRelativeModelPath(out string path, out AccessResult r); Report("GetRelativeModelPath", r, path); });
            AddMenu("Core access", "Referenced model path", delegate { controller.GetReferencedModelPath(out string path, out AccessResult r); Report("GetReferencedModelPath", r, path); });
            AddMenu("Core access", "Model initialization command", delegate { controller.GetModelInitializationCommand(out string command, out AccessResult r); Report("GetModelInitializationCommand", r, command); });
            AddMenu("Core access", "Set model initialization command...", delegate { controller.SetModelInitializationCommand(Prompt("Initialization command"), out AccessResult r); Report("SetModelInitializationCommand", r); });
            AddMenu("Core access", "Analyze model", delegate { controller.AnalyzeModel(out AccessResult r); Report("AnalyzeModel", r); });
            AddMenu("Core access", "Compare topology with file...", delegate { AskFile(f => AskType(t => { controller.CompareTopology(f, Handle, t, out AccessResult r); Report("CompareTopology", r); })); });
            AddMenu("Core access", "Compare topology with device...", delegate { AskSerial(s => { controller.CompareTopologyToDevice(s, Handle, out AccessResult r); Report("CompareTopologyToDevice", r); }); });
            // The file is checked against the application type of the open project, as the
            // controller reports it.
            AddMenu("Core access", "Compare file with application type...", delegate { AskFile(f => { controller.CompareFileToApplicationType(f, controller.ApplicationType, out bool compatible); Report("CompareFileToApplicationType", compatible); }); });
            AddMenu("Core access", "Compare configuration file with application type...", delegate { AskFile(f => { controller.CompareConfFileToApplicationType(f, controller.ApplicationType, out bool compatible); Report("CompareConfFileToApplicationType", compatible); }); });
            AddMenu("Core access", "Processor idle?", delegate { controller.IsProcessorIdle(out bool idle, out AccessResult r); Report("IsProcessorIdle", r, idle); });
            AddMenu("Core access", "Processor state", delegate { Report("CheckProcessorState", controller.CheckProcessorState()); });
            AddMenu("Core access", "Set topology from hardware...", delegate { AskSerial(s => { controller.SetTopologyFromHardware(s, out AccessResult r); Report("SetTopologyFromHardware", r); }); });
            AddMenu("Core access", "Find equal device", delegate { controller.FindEqualHwDevice(true, out bool found, out AccessResult r); Report("FindEqualHwDevice", r, found); });
            AddMenu("Core access", "Find matching device", delegate { controller.FindMatchingDevice(true, Handle, out bool found, out AccessResult r); Report("FindMatchingDevice", r, found); });
            // The numbers 1 and 2 are the setup modes that the menu texts label write and read.
            AddMenu("Core access", "Start module setup (write)", delegate { controller.DoStartModuleSetupMode(1, out AccessResult r); Report("DoStartModuleSetupMode", r); });
            AddMenu("Core access", "Start module setup (read)", delegate { controller.DoStartModuleSetupMode(2, out AccessResult r); Report("DoStartModuleSetupMode", r); });
            AddMenu("Core access", "Stop module setup", delegate { StopModuleSetupMode(); });
            // The chosen name is converted to its SetupMode number. A closed prompt gives null,
            // and SetMode is not called.
            AddMenu("Core access", "Set mode...", delegate { string mode = Prompt("Mode", Enum.GetNames(typeof(SetupMode))); if (mode != null) controller.SetMode((int)Enum.Parse(typeof(SetupMode), mode)); });

            // FormClosing comes before FormClosed, so the project closes while the controller
            // still exists. After that, FormClosed disposes the controller.
            FormClosing += delegate { CloseProject(); };
            FormClosed += delegate { Application.RemoveMessageFilter(this); controller.Dispose(); };
            // Registers PreFilterMessage for every message of this thread, so that clicks can
            // activate frames.
            Application.AddMessageFilter(this);
            controller = new DsConfigurationController();
            controller.SetLicenseCheck(new RefusingLicenseCheck());
            controller.SetHelpManagerWrapper(this);
            controller.SetConfigurationObserver(this);
            // The form hands itself over as window factory and window controller, so the plug-in's
            // window requests come back to Create, Destroy, BringToForeGround and SetTitle.
            controller.SetWindowFactory(this);
            controller.SetWindowController(this);
            // The storage path sits under the temporary folder, and CreateDirectory does nothing
            // when the folder already exists.
            controller.SetApplicationStoragePath(Path.Combine(Path.GetTempPath(), "StandInHost"));
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "StandInHost"));
            DSCoreEvents coreEvents;
            controller.GetCoreEvents(out coreEvents);
            coreEvents.OnNewCoreEventFired += delegate(object sender, CoreEventTypeEventArgs e)
            {
                // When a device disconnects, the event's paramiD is taken as the device's serial
                // number and removed from the controller's device list.
                if (e.eventType == CoreEventType.DeviceDisConnected)
                    controller.RemoveHWDeviceFromList((uint)e.paramiD);
            };
        }

        public DsConfigurationController Controller
        {
            get { return controller; }
        }

        /// <summary>
        /// Asks the controller for its window manager again on each use; nothing is cached.
        /// </summary>
        private IDsWindowCreator Creator
        {
            get
            {
                IDsWindowCreator creator;
                controller.GetWindowManager(out creator);
                return creator;
            }
        }

        /// <summary> Opens a project: browsers first, then the configuration (the order the plug-in needs). </summary>
        public void OpenProject(string path)
        {
            // Any open project is closed first, so the frames of two projects never mix.
            CloseProject();
            configuration = HostCore.LoadProject(path);
            int applicationType = HostCore.ApplicationTypeOfProject();
            IDsWindowCreator creator = Creator;
            // Application type 3 gets browsers 0 to 3, and every type gets browser 6. Each
            // browser's frame is titled with its WND_PURPOSE name.
            if (applicationType == 3)
            {
                foreach (int id in new[] { 0, 1, 2, 3 })
                    CreateBrowser(creator, id);
            }
            CreateBrowser(creator, 6);
            // Only application type 2 gets a channel list, in a frame of its own.
            if (applicationType == 2)
            {
                IDsWindowEvents events;
                IntPtr handle;
                Control client = NewFrame("Channel List");
                creator.CreateChannelList(client.Handle, out events, out handle);
                Embed(client, events);
            }
            // The configuration is handed over and marked as set only after the windows exist.
            // After that, the saved working-view preferences are read back (Serialize with false
            // restores).
            controller.SetSystemConfiguration(configuration);
            controller.ConfigurationIsSet(true);
            controller.Serialize(SerializeSections.WorkingViewPreferences, false);
            Text = "Stand-in host - " + Path.GetFileName(path);
            LayoutMdi(MdiLayout.TileVertical);
        }

        public void CloseProject()
        {
            // Without a project this does nothing, so the second call made by FormClosing after
            // File > Close project is harmless.
            if (configuration == null)
                return;
            // The plug-in is told that the configuration is gone before any of its frames closes.
            controller.ConfigurationIsSet(false);
            controller.SetSystemConfiguration(null);
            // The plug-in's own frames (areas, tables) close before the browsers: closing a frame activates
            // another, and an area's activation reaches the working-view browser.
            foreach (Form frame in frames.Values.OrderBy(frame => frame.Tag == null).ToList())
                frame.Close();
            configuration = null;
        }

        private void CreateBrowser(IDsWindowCreator creator, int id)
        {
            IDsWindowEvents events;
            IntPtr handle;
            Control client = NewFrame(((WND_PURPOSE)id).ToString());
            // The browser is built inside the client panel. Its events object is embedded like any
            // plug-in window.
            creator.CreateBrowserView(id, client.Handle, out events, out handle);
            Embed(client, events);
        }

        /// <summary> An MDI child frame; its client window is the parent the plug-in gets, as on Windows. </summary>
        private Control NewFrame(string title)
        {
            Form frame = new Form();
            frame.Text = title;
            frame.MdiParent = this;
            Control client = new Panel();
            client.Dock = DockStyle.Fill;
            frame.Controls.Add(client);
            // Reading Handle creates the panel's native window, and that handle becomes the
            // frame's key in frames.
            IntPtr handle = client.Handle;
            frames[handle] = frame;
            // The plug-in subclasses the frame it finds as its window's parent (BaseWindow.NativeFrameWnd); Mono hands a
            // subclassed window's messages to the default procedure once more, which breaks a form's client area. So the
            // frame stands in the window stand-in as a hidden window of its own, which gets the frame's activations.
            Control frameWindow = new Control();
            // CreateControl creates the hidden window's handle now, so it can be reparented at
            // once.
            frameWindow.CreateControl();
            frameWindows[frame] = frameWindow;
            // The chain becomes MdiClient, then the hidden window, then the client panel. The
            // plug-in therefore finds the hidden window, not the form, as its parent's parent.
            HostCore.SetWindowParent(handle, frameWindow.Handle);
            foreach (Control control in Controls)
                if (control is MdiClient)
                    HostCore.SetWindowParent(frameWindow.Handle, control.Handle);
            // Mono skips Activated for a frame it still counts as active after another frame was shown;
            // GotFocus comes with the other activations.
            frame.GotFocus += delegate { FrameActivated(frame); };
            // The handle is captured here, because it is the key that was stored. The form's
            // removal does not depend on the panel still existing.
            frame.FormClosed += delegate { frames.Remove(handle); };
            frame.Disposed += delegate { frameWindows.Remove(frame); frameWindow.Dispose(); };
            frame.Show();
            // The panel returned here is the window the plug-in draws into.
            return client;
        }

        /// <summary> Another frame became active: the plug-in's window in it hears so (WM_CHILDACTIVATE), as on Windows. </summary>
        private void FrameActivated(Form frame)
        {
            Control frameWindow;
            // A null form, the frame that is already active and any form that has no hidden window
            // are skipped. A click on the main form's menu finds the host form itself, which is
            // not in frameWindows, so nothing is sent.
            if (frame != null && frame != activeFrame && frameWindows.TryGetValue(frame, out frameWindow))
            {
                activeFrame = frame;
                HostCore.ChildActivated(frameWindow.Handle);
            }
        }

        /// <summary> A click in a frame activates it; Mono tells no activation when the click goes to a control
        /// in it that has the focus already. </summary>
        public bool PreFilterMessage(ref Message m)
        {
            const int WM_LBUTTONDOWN = 0x0201, WM_RBUTTONDOWN = 0x0204;
            if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN)
            {
                // FromChildHandle also finds the control when the click hits a native child inside
                // it. A handle that belongs to no control gives null and is skipped.
                Control control = Control.FromChildHandle(m.HWnd);
                if (control != null)
                    FrameActivated(control.FindForm());
            }
            // Returning false lets every message go on to its window. This filter only watches.
            return false;
        }

        private static void Embed(Control client, IDsWindowEvents events)
        {
            // The client panel's parent is its frame, because NewFrame adds the panel directly to
            // the form. The events object must also be a Control, or the cast throws.
            Form frame = (Form)client.Parent;
            Control view = (Control)events;
            view.Dock = DockStyle.Fill;
            client.Controls.Add(view);
            frame.Activated += delegate { events.SetFocus(); };
            // KeyPreview makes the frame see keys before its controls. KeyData includes the
            // modifier bits, and a true result from OnKeyDown marks the key as handled.
            frame.KeyPreview = true;
            frame.KeyDown += delegate(object sender, KeyEventArgs e) { e.Handled = events.OnKeyDown((int)e.KeyData); };
            frame.FormClosed += delegate { events.OnDestroy(); };
            frame.Resize += delegate { events.OnSizeChanged(0, 0, frame.ClientSize.Width, frame.ClientSize.Height); };
            // The size is sent once now, because Resize fires only on later changes. The size
            // reported is the frame's client area, not the panel's.
            events.OnSizeChanged(0, 0, frame.ClientSize.Width, frame.ClientSize.Height);
        }

        #region IDsWindowFactory, IDsWindowController
        public void Create(IntPtr Purpose, string Title, IDsWindowEvents WindowEvents, out IntPtr Parent)
        {
            Control client = NewFrame(Title);
            // The Purpose stored in Tag marks this as a plug-in frame for the closing order in
            // CloseProject.
            client.Parent.Tag = Purpose;
            Embed(client, WindowEvents);
            // The plug-in's Parent is the client panel's handle, which is the same key that
            // Destroy, BringToForeGround and SetTitle look up.
            Parent = client.Handle;
        }

        public void Destroy(IntPtr Handle)
        {
            // A call from another thread is posted to the form's thread and runs there later.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<IntPtr>(Destroy), Handle);
                return;
            }
            Form frame;
            if (frames.TryGetValue(Handle, out frame))
                frame.Close();
        }

        public void BringToForeGround(IntPtr Handle)
        {
            Form frame;
            if (frames.TryGetValue(Handle, out frame))
                frame.Activate();
        }

        public void SetTitle(IntPtr Handle, string Title)
        {
            Form frame;
            if (frames.TryGetValue(Handle, out frame))
                frame.Text = Title;
        }
        #endregion

        #region IDsConfigurationEvents, IDsHelpManagerWrapper
        public void ConfigurationModified()
        {
            Console.WriteLine("host: configuration modified");
        }

        public bool ConfigurationAvailable
        {
            get { return configuration != null; }
        }

        public int ConnectionState
        {
            get { return connectionState; }
        }

        public void SetConnectionState(int state)
        {
            connectionState = state;
            Console.WriteLine("host: connection state " + state);
        }

        public bool HasApplicationAnHWTopology
        {
            // True only when the loaded configuration has a hardware component with at least one
            // tree root.
            get { return configuration != null && HostCore.HasHardwareTopology(configuration); }
        }

        public bool HasApplicationAnCableHarness
        {
            get { return false; }
        }

        public void AnalyzeModel()
        {
            Console.WriteLine("host: analyze model");
        }

        public void OpenModelCommandDlg()
        {
            Console.WriteLine("host: model command dialog");
        }

        /// <summary>
        /// This runs both when the plug-in calls it and from the menu. In each case it calls back
        /// into the controller to stop the mode, then reports the result.
        /// </summary>
        public void StopModuleSetupMode()
        {
            Console.WriteLine("host: stop module setup mode");
            controller.DoStopModuleSetupMode(out AccessResult r);
            Report("DoStopModuleSetupMode", r);
        }

        public void DisplayHelp2(int HelpContextId, string HelpFile, IntPtr ParentWindow)
        {
            Console.WriteLine("host: help " + HelpContextId + " in " + HelpFile);
        }
        #endregion

        private void AddMenu(string menu, string item, EventHandler click)
        {
            ToolStripMenuItem top = null;
            // Finds the top-level menu by its text; if two match, the last one wins. Menus appear
            // in the order of their first use.
            foreach (ToolStripMenuItem existing in MainMenuStrip.Items)
                if (existing.Text == menu)
                    top = existing;
            if (top == null)
            {
                top = new ToolStripMenuItem(menu);
                MainMenuStrip.Items.Add(top);
            }
            top.DropDownItems.Add(item, null, delegate (object sender, EventArgs e)
            {
                // A desktop calls the plug-in through COM, where a call that throws fails (an error HRESULT): the host goes on.
                try
                {
                    click(sender, e);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("host: " + item + " Failed (" + exception.GetType().Name + ": " + exception.Message + ")");
                }
            });
        }

        private void EnableCommands(object sender, EventArgs e)
        {
            foreach (ToolStripItem item in ((ToolStripMenuItem)sender).DropDownItems)
            {
                bool enabled;
                // Each item's text is parsed back to its CmdID, so item texts must stay the enum
                // names given in the constructor. The state is read afresh each time the menu
                // opens.
                Command.GetInstance.GetCommandState((CmdID)Enum.Parse(typeof(CmdID), item.Text), out enabled);
                item.Enabled = enabled;
            }
        }

        private void AskFile(Action<string> action, bool save = false)
        {
            // save picks a SaveFileDialog and otherwise an OpenFileDialog. Any result other than
            // OK skips the action.
            using (FileDialog dialog = save ? new SaveFileDialog() : (FileDialog)new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    action(dialog.FileName);
            }
        }

        private void AskSerial(Action<uint> action)
        {
            string text = Prompt("Serial number");
            uint serial;
            // Empty, non-numeric, negative or too-large input, or a cancelled prompt (null),
            // leaves the action unrun.
            if (uint.TryParse(text, out serial))
                action(serial);
        }

        private void AskType(Action<ConfigurationType> action)
        {
            // These names are parsed as ConfigurationType members, so each must match one exactly.
            string type = Prompt("Configuration type", "Model", "Externalwiring", "Hardware", "Device", "Configuration");
            if (type != null)
                action((ConfigurationType)Enum.Parse(typeof(ConfigurationType), type));
        }

        private static void Report(string call, params object[] results)
        {
            // The results are joined with spaces, and a null result shows as empty. For example,
            // Report("IsProcessorIdle", r, true) prints the call name, then r, then True.
            Console.WriteLine("host: " + call + " " + string.Join(" ", results));
        }

        private string Prompt(string question, params string[] choices)
        {
            using (Form form = new Form())
            {
                // With choices the box is a fixed list with the first entry preselected. Without
                // them it takes free text.
                ComboBox box = new ComboBox { Dock = DockStyle.Top, DropDownStyle = choices.Length > 0 ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown };
                box.Items.AddRange(choices);
                if (choices.Length > 0)
                    box.SelectedIndex = 0;
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Text = question;
                form.Controls.Add(box);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                form.Height = 100;
                // The text is returned only on OK, which Enter also gives through AcceptButton.
                // Closing the window gives null.
                return form.ShowDialog(this) == DialogResult.OK ? box.Text : null;
            }
        }
    }

    /// <summary> The host's licence checker: no licence is ever granted. </summary>
    public class RefusingLicenseCheck : IDsLicenseCheck
    {
        public void GetStartupLicense(out IntPtr License)
        {
            License = IntPtr.Zero;
        }

        public void LicenseValid(string Feature, out long Result)
        {
            // The result is 1 whatever the feature name is.
            Result = 1;
        }

        public void IsCurrentLicenseDeep(out long Result)
        {
            Result = 0;
        }
    }
}
