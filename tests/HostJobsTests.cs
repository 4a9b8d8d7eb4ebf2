/*
 * Provides the helpers the core-access tests share (opening and shutting a project in a
 * HostWindow, capturing console output, selecting tree elements), along with tests of the host's
 * browsers, channel list, working areas, desktop lock, device events and copy and paste. Input is
 * simulated without a user in several ways: selection goes through a tree's SelectionChangeSet
 * transaction, keys go to the tree's view controller, mouse and key events come from invoking
 * Control's protected On methods by reflection, and a held Ctrl is a bit set in the X11 keyboard
 * state of Mono's Windows Forms. Deferred work is awaited with WaitUntil, which pumps messages
 * until a condition holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using StandInHost;
using torneTec.Common.Foundation.GUIDataStructures;
using torneTec.Common.Foundation.GUIDataStructures.ViewController;
using torneTec.Common.TreeView;
using torneTec.ConfigurationDesk.ConfigurationManagerViews;
using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
using torneTec.HostCoreServer.SystemConfiguration;

namespace ConfigurationManagerViews.Tests
{
    /// <summary> The jobs the stand-in host starts: browsers, channel list, working areas, keys, lock, devices. </summary>
    public class HostJobsTests
    {
        /// <summary>
        /// A host can be passed in so that a subclass such as ThreadCheckingHost gets the same
        /// setup; the window is shown before the project is opened from the application base
        /// directory.
        /// </summary>
        internal static HostWindow Open(string sample, HostWindow host = null)
        {
            host = host ?? new HostWindow();
            host.Show();
            host.OpenProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sample));
            return host;
        }

        /// <summary>
        /// The project is closed before the window.
        /// </summary>
        internal static void Shut(HostWindow host)
        {
            host.CloseProject();
            host.Close();
        }

        /// <summary>
        /// Reads the underlying Windows Forms tree rather than the data, so only the texts of nodes
        /// the tree actually holds are returned.
        /// </summary>
        internal static List<string> Texts(TreeView<object> tree)
        {
            List<string> texts = new List<string>();
            Collect(((TreeView)tree.TreeViewImplementation).Nodes, texts);
            return texts;
        }

        /// <summary>
        /// Walks depth first, each node before its children: a node A with children B and C,
        /// followed by D, yields A, B, C, D.
        /// </summary>
        private static void Collect(TreeNodeCollection nodes, List<string> texts)
        {
            foreach (TreeNode node in nodes)
            {
                texts.Add(node.Text);
                Collect(node.Nodes, texts);
            }
        }

        /// <summary>
        /// Clear and Add are grouped between BeginTransaction and EndTransaction, which leaves
        /// exactly the given element selected.
        /// </summary>
        internal static void Select(TreeView<object> tree, object element)
        {
            tree.SelectionChangeSet.BeginTransaction(false);
            tree.SelectionChangeSet.Clear();
            tree.SelectionChangeSet.Add(element);
            tree.SelectionChangeSet.EndTransaction();
        }

        /// <summary> Calls a control's protected event method, as the system does for the user's input. </summary>
        internal static void Raise(object control, string method, EventArgs args)
        {
            // The method is looked up on Control, and invoking it on a derived control still runs
            // that control's override.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });
        }

        /// <summary> A left click at a point of the control as the windowing system hands it on: mouse down, then up. </summary>
        internal static void Click(Control control, Point at)
        {
            // Each event is a left button with one click and no wheel delta, sent down then up.
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                Raise(control, handler, new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
        }

        /// <summary> Runs the action with Ctrl held, as Mono's X11 keyboard state (which Control.ModifierKeys reads) has it. </summary>
        internal static void HoldingCtrl(Action action)
        {
            // XplatUIX11 with its private Keyboard and key_state_table exists only in Mono's
            // Windows Forms, so this helper works only there.
            object keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
                .GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
            // The table is indexed by key code, and the high bit marks a key as down; only that
            // bit is set, so the rest of the byte stays as it was, and 0x01 becomes 0x81.
            keys[(int)Keys.ControlKey] |= 0x80;
            try
            {
                action();
            }
            finally
            {
                // Clearing only the high bit in finally releases Ctrl even when the action throws,
                // turning 0x81 back into 0x01.
                keys[(int)Keys.ControlKey] &= 0x7f;
            }
        }

        internal static void Key(TreeView<object> tree, Keys keys)
        {
            // The view controller takes its own event args, so the KeyEventArgs is wrapped as the
            // original event; a combination such as Keys.Control | Keys.C travels as one value.
            SimpleViewControllerEventArgs args = new SimpleViewControllerEventArgs();
            args.SetOriginalEventArgs(new KeyEventArgs(keys));
            tree.ViewControllerKey.KeyDown(tree, args);
        }

        internal static void DoubleClick(TreeView<object> tree)
        {
            // The functor is called with empty args; the tests choose the element with Select
            // before calling this.
            tree.ViewController.DoubleClickFunctor(tree, new SimpleViewControllerEventArgs());
        }

        /// <summary> Pumps the host's messages until the condition holds; a loaded machine may take seconds. </summary>
        internal static void WaitUntil(Func<bool> condition)
        {
            // Runs at most 1500 rounds of a 20 ms sleep and a message pump, about 30 seconds. A
            // condition that already holds returns without sleeping, and the final assertion fails
            // the test if the time runs out.
            for (int i = 0; i < 1500 && !condition(); i++)
            {
                System.Threading.Thread.Sleep(20);
                Application.DoEvents();
            }
            Assert.True(condition());
        }

        /// <summary> Deletes working views with Del, each open in an area and selected (the first, then Ctrl+click on the
        /// others), and pumps the messages until the plug-in's deferred deletion has carried it out: the views are out of
        /// the table and their areas closed (closing an area is the deletion's last use of the window manager). </summary>
        internal static void DeleteWorkingViews(HostWindow host, params IArrangement[] views)
        {
            // Each view first gets a working area, so the deletion has areas to close and the wait
            // below can check that they are gone.
            DsWindowManager windows = host.Controller.WindowManager;
            foreach (IArrangement view in views)
                windows.BringWorkingAreaToFront(new object[] { view });
            TreeView list = (TreeView)windows.WorkingViews.TreeView.TreeViewImplementation;
            // The first view is selected directly; Ctrl is held for the other clicks so that they
            // add to this selection.
            Select(windows.WorkingViews.TreeView, views[0]);
            // Only top-level nodes are searched, matched by node text against the view's Name; a
            // point 2 pixels inside the node's bounds lands on the node.
            foreach (TreeNode node in list.Nodes.Cast<TreeNode>().Where(n => views.Skip(1).Any(view => view.Name == n.Text)))
                HoldingCtrl(() => Click(list, new Point(node.Bounds.X + 2, node.Bounds.Y + 2)));
            // The key only starts the deletion; the wait gives the deferred part time to take the
            // views out of WorkingViewTable and to close every area that uses them.
            Key(windows.WorkingViews.TreeView, Keys.Delete);
            WaitUntil(() => views.All(view => !windows.WorkingViewTable.ContainsKey(view)
                && !windows.WorkingAreaList.Any(area => area.UsedWorkingViews.IsIn(view))));
        }

        /// <summary> Runs the action with the settings (and the files kept beside them) read from the given folder. </summary>
        internal static void InSettingsFolder(string folder, Action action)
        {
            // The previous value is restored in finally; if the variable was unset, setting it
            // back to null removes it again.
            string old = Environment.GetEnvironmentVariable("TORNETEC_SETTINGS_DIR");
            Environment.SetEnvironmentVariable("TORNETEC_SETTINGS_DIR", folder);
            try
            {
                action();
            }
            finally
            {
                Environment.SetEnvironmentVariable("TORNETEC_SETTINGS_DIR", old);
            }
        }

        internal static string Output(Action action)
        {
            // What the action writes goes into the StringWriter, and Console.Out is restored in
            // finally; if the action throws, the exception propagates and no text is returned.
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(old);
            }
            return output.ToString();
        }

        [Fact]
        public void HilBrowsersShowTheProjectsItems()
        {
            // Texts walks every level, so each item is found at whatever depth it sits in its
            // browser.
            HostWindow host = Open("HilProject.xml");
            DsWindowManager windows = host.Controller.WindowManager;
            Assert.Contains("Brake", Texts(windows.DeviceBrowser.TreeView));
            Assert.Contains("ThrottleSensor", Texts(windows.FunctionBrowser.TreeView));
            Assert.Contains("EngineModel", Texts(windows.ModelBrowser.TreeView));
            Assert.Contains("DS2680_1", Texts(windows.HWResourceBrowser.TreeView));
            Assert.Contains("Overview", Texts(windows.WorkingViews.TreeView));
            Shut(host);
        }

        [Fact]
        public void PsscModuleSelectionListsItsChannelsAndTheFilterKeepsTheUsedOnes()
        {
            // The channel list's column layout as the list saved it in the settings folder.
            string dir = Path.Combine(Path.GetTempPath(), "channel-list-" + Guid.NewGuid());
            // The saved layout puts column 0 at position 2; the DisplayIndex assertion below
            // confirms that the list applied it when the host opened inside InSettingsFolder.
            File.WriteAllText(dir + @"\ConfigurationDesk.ChannelList.config",
                "<ChannelListColumns><Column Index=\"0\" Position=\"2\" Width=\"21\" /><Column Index=\"2\" Position=\"0\" Width=\"250\" /></ChannelListColumns>");
            HostWindow host = null;
            // Only the opening runs inside InSettingsFolder, so the host is assigned from within
            // the lambda.
            InSettingsFolder(dir, () => host = Open("PsscProject.xml"));
            DsWindowManager windows = host.Controller.WindowManager;
            Assert.Equal(2, windows.ChannelList.Listview.Columns[0].DisplayIndex);
            ISystemConfigurationComponent hardware = host.Controller.SystemConfiguration.GetComponent(ComponentType.Hardware);
            // The first hardware root's first child is the module whose channels the list shows
            // once the module is selected and the list is refreshed.
            ITreeItem module = ((ITreeItem)hardware.TreeRoots[0]).SubTreeItems[0];
            Select(windows.HWResourceBrowser.TreeView, module);
            windows.ChannelList.Refresh();
            ListView list = windows.ChannelList.Listview;
            int all = list.Items.Count;
            Assert.True(all > 1);
            Assert.Contains(list.Items.Cast<ListViewItem>(), item => !item.Checked);
            // A check set in the list uses the channel; the list keeps its rows (and their selection).
            ListViewItem unused = list.Items.Cast<ListViewItem>().Last(item => !item.Checked);
            unused.Checked = true;
            windows.ChannelList.Refresh();
            Assert.True(((IChannel)unused.SubItems[1].Tag).IsUsed);
            Assert.Contains(unused, list.Items.Cast<ListViewItem>());

            // With the filter on, at least one row is expected to remain, fewer than before, and
            // every remaining row is checked.
            host.Controller.ShowSelectedChannels(true);
            windows.ChannelList.Refresh();
            Assert.InRange(list.Items.Count, 1, all - 1);
            Assert.All(list.Items.Cast<ListViewItem>(), item => Assert.True(item.Checked));
            Shut(host);
        }

        [Fact]
        public void WorkingViewOpensOneWorkingAreaThatClosesWithItsFrame()
        {
            HostWindow host = Open("HilProject.xml");
            DsWindowManager windows = host.Controller.WindowManager;
            IArrangement engine = host.Controller.SystemConfiguration.GetArrangementByName("Engine");
            Select(windows.WorkingViews.TreeView, engine);
            // Double-click and Enter both act on the selected Engine view, yet only one working
            // area is expected, and Engine uses it.
            DoubleClick(windows.WorkingViews.TreeView);
            Key(windows.WorkingViews.TreeView, Keys.Enter);

            DSMDIGraphicalView area = Assert.Single(windows.WorkingAreaList);
            Assert.Same(engine, area.UsedWorkingView);
            // Brake's area comes to the top; activating the frame titled "Engine:1" then makes the
            // Engine area the top window again.
            windows.BringWorkingAreaToFront(new object[] { host.Controller.SystemConfiguration.GetArrangementByName("Brake") });
            Assert.NotSame(area, windows.TopWindow);
            Form frame = host.MdiChildren.Single(f => f.Text == "Engine:1");
            frame.Activate();
            Assert.Same(area, windows.TopWindow);
            // Closing the frame is expected to remove its area from WorkingAreaList.
            frame.Close();
            Assert.DoesNotContain(area, windows.WorkingAreaList);
            Shut(host);
        }

        [Fact]
        public void DummyWindowClosesThroughItsOwnMenu()
        {
            HostWindow host = Open("HilProject.xml");
            int frames = host.MdiChildren.Length;
            IDsWindowCreator creator;
            host.Controller.GetWindowManager(out creator);
            // The window creator comes from the controller, and the dummy frame it adds is then
            // found by its title.
            creator.AddDummyWindow("Dummy");
            Form frame = host.MdiChildren.Single(f => f.Text == "Dummy");
            // The text box sits three Controls levels down in the frame; the first item of its
            // context menu is expected to close the frame and bring the frame count back.
            RichTextBox text = (RichTextBox)frame.Controls[0].Controls[0].Controls[0];
            text.ContextMenuStrip.Items[0].PerformClick();
            Assert.Equal(frames, host.MdiChildren.Length);
            Shut(host);
        }

        [Fact]
        public void DesktopLockDisablesAndUnlockEnablesTheViews()
        {
            HostWindow host = Open("HilProject.xml");
            DsWindowManager windows = host.Controller.WindowManager;
            // While the desktop is locked, the controller reports BuildRunning and both views are
            // disabled; unlocking enables them again.
            HostCore.SetDesktopLock(true);
            Assert.True(host.Controller.BuildRunning);
            Assert.False(windows.DeviceBrowser.Enabled);
            Assert.False(windows.WorkingViews.Enabled);
            HostCore.SetDesktopLock(false);
            Assert.True(windows.DeviceBrowser.Enabled);
            Assert.True(windows.WorkingViews.Enabled);
            Shut(host);
        }

        [Fact]
        public void TreeKeysCreateAndDeleteWorkingViewsButKeepTheGlobalOnes()
        {
            HostWindow host = Open("HilProject.xml");
            ISystemConfiguration configuration = host.Controller.SystemConfiguration;
            TreeView<object> tree = host.Controller.WindowManager.WorkingViews.TreeView;
            int count = configuration.GetArrangements().Count;

            int shown = Texts(tree).Count;
            // Insert adds one arrangement and one more row in the tree.
            Key(tree, Keys.Insert);
            Assert.Equal(count + 1, configuration.GetArrangements().Count);
            Assert.Equal(shown + 1, Texts(tree).Count);

            IArrangement brake = configuration.GetArrangementByName("Brake");
            Select(tree, brake);
            // Ctrl+C puts the selected arrangement on the clipboard, where it is found among the
            // copied objects.
            Key(tree, Keys.Control | Keys.C);
            Assert.Contains(brake, (IEnumerable<object>)CopyPaste.GetDataFromClipboard());
            DeleteWorkingViews(host, brake);
            Assert.Null(configuration.GetArrangementByName("Brake"));

            // Delete leaves the temporary working view in place, so the count ends where it
            // started: one view inserted, Brake deleted.
            Select(tree, configuration.GetArrangementByName(DataModel.TemporaryWorkingViewName));
            Key(tree, Keys.Delete);
            Assert.NotNull(configuration.GetArrangementByName(DataModel.TemporaryWorkingViewName));
            Assert.Equal(count, configuration.GetArrangements().Count);
            Shut(host);
        }

        /// <summary> A host that notes whether the plug-in destroys a frame from another thread than the windows'. </summary>
        private class ThreadCheckingHost : HostWindow, IDsWindowFactory
        {
            /// <summary>
            /// Becomes true once any Destroy call comes from a thread other than the window's, and
            /// |= keeps it true after later calls from the right thread.
            /// </summary>
            internal bool DestroyedFromAnotherThread;

            /// <summary>
            /// The new method hides HostWindow.Destroy; because the class lists IDsWindowFactory
            /// again, calls through that interface reach this method, while calls through a
            /// HostWindow reference still reach the base.
            /// </summary>
            public new void Destroy(IntPtr handle)
            {
                DestroyedFromAnotherThread |= InvokeRequired;
                base.Destroy(handle);
            }
        }

        [Fact]
        public void DeletingTheSelectedWorkingViewsClosesTheirWorkingAreasOnTheWindowsThread()
        {
            ThreadCheckingHost host = (ThreadCheckingHost)Open("HilProject.xml", new ThreadCheckingHost());
            DsWindowManager windows = host.Controller.WindowManager;
            IArrangement brake = host.Controller.SystemConfiguration.GetArrangementByName("Brake");
            IArrangement engine = host.Controller.SystemConfiguration.GetArrangementByName("Engine");
            windows.BringWorkingAreaToFront(new object[] { brake });
            // Only Brake has an area before the deletion; DeleteWorkingViews opens one for Engine
            // as well, and both must then close on the windows' thread.
            Assert.Single(windows.WorkingAreaList);

            DeleteWorkingViews(host, brake, engine);
            Assert.Empty(windows.WorkingAreaList);
            Assert.False(host.DestroyedFromAnotherThread);
            Shut(host);
        }

        [Fact]
        public void ConnectedDeviceIsReportedAndLeavesTheListWhenDisconnected()
        {
            HostWindow host = Open("HilProject.xml");
            DSCoreEvents coreEvents;
            host.Controller.GetCoreEvents(out coreEvents);
            List<CoreEventType> fired = new List<CoreEventType>();
            // Records each event type in order; it is unsubscribed once the disconnect has been
            // captured.
            CoreEventHandler handler = (sender, e) => fired.Add(e.eventType);
            coreEvents.OnNewCoreEventFired += handler;

            // Connecting and disconnecting are captured separately, so each text assertion below
            // checks the output of one step.
            string connected = Output(() => HostCore.ConnectDevice(4711, true));
            IHWDeviceInfo info;
            host.Controller.GetHWDeviceInfo(4711, out info);
            // The device info reports the serial number that was passed to ConnectDevice; after
            // the disconnect, the info is null.
            Assert.Equal(4711u, info.SerialNumber);
            string disconnected = Output(() => HostCore.DisconnectDevice(4711));
            coreEvents.OnNewCoreEventFired -= handler;
            host.Controller.GetHWDeviceInfo(4711, out info);
            Assert.Null(info);

            Assert.Contains("NewHILConnected", connected);
            Assert.Contains("201-2-23 ", connected);
            Assert.Contains("HilDisconnected", disconnected);
            // Exactly these two events, in this order, are expected between subscribing and
            // unsubscribing.
            Assert.Equal("DeviceConnected DeviceDisConnected", string.Join(" ", fired));
            Shut(host);
        }

        [Fact]
        public void ClosingTheProjectOrExitingWithAreasAndATableOpenClearsTheViews()
        {
            // The same set of open windows is torn down once by closing the project and once by
            // closing the window.
            foreach (bool exit in new[] { false, true })
            {
                HostWindow host = Open("HilProject.xml");
                DsWindowManager windows = host.Controller.WindowManager;
                // Two working areas and a table view are opened, then a browser frame is
                // activated, so the teardown meets several kinds of frame with the areas not on
                // top.
                windows.BringWorkingAreaToFront(new object[] { host.Controller.SystemConfiguration.GetArrangementByName("Engine") });
                windows.ShowCnfTreeView("Table View", "Model Topology");
                windows.BringWorkingAreaToFront(new object[] { host.Controller.SystemConfiguration.GetArrangementByName("Brake") });
                host.MdiChildren.Single(f => f.Text == "HWResouceBrowser").Activate();
                // The cast gives the conditional operator a delegate type, which two method groups
                // alone do not have.
                string output = Output(exit ? (Action)host.Close : host.CloseProject);
                Assert.DoesNotContain("Exception", output);
                Assert.Null(host.Controller.SystemConfiguration);
                if (!exit) // on exit the plug-in's window manager is disposed as well
                    Assert.Empty(windows.WorkingAreaList);
                Assert.Empty(host.MdiChildren);
                host.Close();
            }
        }

        [Fact]
        public void CtrlCInABrowserAndCtrlVInAWorkingAreaAddTheBlockToItsWorkingView()
        {
            HostWindow host = Open("HilProject.xml");
            DsWindowManager windows = host.Controller.WindowManager;
            IArrangement engine = host.Controller.SystemConfiguration.GetArrangementByName("Engine");
            // The block is found by name among the configuration's blocks; its TreeItem is what
            // the device browser selects and copies.
            IBlock brake = host.Controller.SystemConfiguration.Blocks.Single(b => b.Name == "Brake");
            Select(windows.DeviceBrowser.TreeView, brake.TreeItem);
            Key(windows.DeviceBrowser.TreeView, Keys.Control | Keys.C);
            windows.BringWorkingAreaToFront(new object[] { engine });
            // Ctrl+V in the area's frame, as Windows Forms raises it there (the frame previews its controls' keys)
            Form frame = host.MdiChildren.Single(f => f.Text == "Engine:1");
            Raise(frame, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.V));
            // After the paste, the block is expected among Engine's elements and shown in the top
            // area's column schematic.
            Assert.Contains(brake, engine.Elements);
            Assert.NotNull(MenuAndTableTests.Shown(((DSMDIGraphicalView)windows.TopWindow).ColumnSchematic, brake));
            Shut(host);
        }
    }
}
