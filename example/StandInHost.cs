// Stand-in host: plays the part of the desktop program that loads the Configuration Manager views
// plug-in. It creates DsConfigurationController, hands it the host's services (window factory with MDI
// child frames, window controller, configuration observer, help, a licence checker that always refuses),
// opens a project through the host-core stand-in and offers the host's other calls in its menu.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using torneTec.ConfigurationDesk.ConfigurationManagerViews;
using torneTec.HostCoreServer.SystemConfiguration;

namespace StandInHost
{
    public class HostWindow : Form, IDsWindowFactory, IDsWindowController, IDsConfigurationEvents, IDsHelpManagerWrapper
    {
        private readonly Dictionary<IntPtr, Form> frames = new Dictionary<IntPtr, Form>();
        private DsConfigurationController controller;
        private ISystemConfiguration configuration;
        private int connectionState = 1;

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            HostWindow host = new HostWindow();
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
            AddMenu("File", "Open project...", delegate { AskFile(OpenProject); });
            AddMenu("File", "Close project", delegate { CloseProject(); });
            AddMenu("File", "Exit", delegate { Close(); });
            AddMenu("Windows", "Save layout", delegate { controller.Serialize(SerializeSections.Windows, true); });
            AddMenu("Windows", "Restore layout", delegate { controller.Serialize(SerializeSections.Windows, false); });
            AddMenu("Windows", "Add dummy window", delegate { Creator.AddDummyWindow("Dummy window"); });
            AddMenu("Windows", "Show selected channels", delegate { controller.ShowSelectedChannels(true); });
            AddMenu("Windows", "Show all channels", delegate { controller.ShowSelectedChannels(false); });
            AddMenu("Desktop", "Lock", delegate { HostCore.SetDesktopLock(true); });
            AddMenu("Desktop", "Unlock", delegate { HostCore.SetDesktopLock(false); });
            AddMenu("Devices", "Connect device...", delegate { AskSerial(s => HostCore.ConnectDevice(s, controller.ApplicationType == 3)); });
            AddMenu("Devices", "Disconnect device...", delegate { AskSerial(HostCore.DisconnectDevice); });

            FormClosed += delegate { CloseProject(); controller.Dispose(); };
            controller = new DsConfigurationController();
            controller.SetLicenseCheck(new RefusingLicenseCheck());
            controller.SetHelpManagerWrapper(this);
            controller.SetConfigurationObserver(this);
            controller.SetWindowFactory(this);
            controller.SetWindowController(this);
            controller.SetApplicationStoragePath(Path.Combine(Path.GetTempPath(), "StandInHost"));
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "StandInHost"));
        }

        public DsConfigurationController Controller
        {
            get { return controller; }
        }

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
            CloseProject();
            configuration = HostCore.LoadProject(path);
            int applicationType = HostCore.ApplicationTypeOfProject();
            IDsWindowCreator creator = Creator;
            if (applicationType == 3)
            {
                foreach (int id in new[] { 0, 1, 2, 3 })
                    CreateBrowser(creator, id);
            }
            CreateBrowser(creator, 6);
            if (applicationType == 2)
            {
                IDsWindowEvents events;
                IntPtr handle;
                Form frame = NewFrame("Channel List");
                creator.CreateChannelList(frame.Handle, out events, out handle);
                Embed(frame, events);
            }
            controller.SetSystemConfiguration(configuration);
            controller.ConfigurationIsSet(true);
            Text = "Stand-in host - " + Path.GetFileName(path);
            LayoutMdi(MdiLayout.TileVertical);
        }

        public void CloseProject()
        {
            if (configuration == null)
                return;
            controller.ConfigurationIsSet(false);
            controller.SetSystemConfiguration(null);
            foreach (Form frame in new List<Form>(frames.Values))
                frame.Close();
            configuration = null;
        }

        private void CreateBrowser(IDsWindowCreator creator, int id)
        {
            IDsWindowEvents events;
            IntPtr handle;
            Form frame = NewFrame(((WND_PURPOSE)id).ToString());
            creator.CreateBrowserView(id, frame.Handle, out events, out handle);
            Embed(frame, events);
        }

        private Form NewFrame(string title)
        {
            Form frame = new Form();
            frame.Text = title;
            frame.MdiParent = this;
            IntPtr handle = frame.Handle;
            frames[handle] = frame;
            HostCore.SetWindowParent(handle, Handle);
            frame.FormClosed += delegate { frames.Remove(handle); };
            frame.Show();
            return frame;
        }

        private static void Embed(Form frame, IDsWindowEvents events)
        {
            Control view = (Control)events;
            view.Dock = DockStyle.Fill;
            frame.Controls.Add(view);
            frame.Activated += delegate { events.SetFocus(); };
            frame.FormClosed += delegate { events.OnDestroy(); };
            frame.Resize += delegate { events.OnSizeChanged(0, 0, frame.ClientSize.Width, frame.ClientSize.Height); };
            events.OnSizeChanged(0, 0, frame.ClientSize.Width, frame.ClientSize.Height);
        }

        #region IDsWindowFactory, IDsWindowController
        public void Create(IntPtr Purpose, string Title, IDsWindowEvents WindowEvents, out IntPtr Parent)
        {
            Form frame = NewFrame(Title);
            Embed(frame, WindowEvents);
            Parent = frame.Handle;
        }

        public void Destroy(IntPtr Handle)
        {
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

        public void StopModuleSetupMode()
        {
            Console.WriteLine("host: stop module setup mode");
        }

        public void DisplayHelp2(int HelpContextId, string HelpFile, IntPtr ParentWindow)
        {
            Console.WriteLine("host: help " + HelpContextId + " in " + HelpFile);
        }
        #endregion

        private void AddMenu(string menu, string item, EventHandler click)
        {
            ToolStripMenuItem top = null;
            foreach (ToolStripMenuItem existing in MainMenuStrip.Items)
                if (existing.Text == menu)
                    top = existing;
            if (top == null)
            {
                top = new ToolStripMenuItem(menu);
                MainMenuStrip.Items.Add(top);
            }
            top.DropDownItems.Add(item, null, click);
        }

        private void AskFile(Action<string> action)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    action(dialog.FileName);
            }
        }

        private void AskSerial(Action<uint> action)
        {
            string text = Prompt("Serial number");
            uint serial;
            if (uint.TryParse(text, out serial))
                action(serial);
        }

        private string Prompt(string question)
        {
            using (Form form = new Form())
            {
                TextBox box = new TextBox { Dock = DockStyle.Top };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Text = question;
                form.Controls.Add(box);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                form.Height = 100;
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
            Result = 1;
        }

        public void IsCurrentLicenseDeep(out long Result)
        {
            Result = 0;
        }
    }
}
