using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using DevExpress.XtraTreeList;
using StandInHost;
using torneTec.Common.ColumnSchematic;
using torneTec.Common.Configuration;
using torneTec.Common.Foundation.GUIDataStructures.ViewController;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.Common.TreeView;
using torneTec.ConfigurationDesk.ConfigurationManagerViews;
using torneTec.HostCoreServer.SystemConfiguration;
using static ConfigurationManagerViews.Tests.HostJobsTests;

namespace ConfigurationManagerViews.Tests
{
    /// <summary> Context menus, table windows, the property configurator, drag and drop, help, installed plug-ins. </summary>
    public class MenuAndTableTests
    {
        /// <summary>
        /// Builds the menu as a right click would, without original event args; throws unless
        /// exactly one item has the name.
        /// </summary>
        private static ToolStripItem Item(SimpleViewController controller, object sender, string name)
        {
            ContextMenuStrip menu = controller.ContextMenu(sender, new ViewControllerEventArgs(null));
            return menu.Items.Cast<ToolStripItem>().Single(i => i.Name == name);
        }

        /// <summary> Runs the action on the next modal dialog once it is up, then closes it. </summary>
        private static void OnDialog(Action<Form> action)
        {
            // A modal dialog blocks the caller until it closes, so a Windows Forms timer polls
            // every 50 ms; its ticks run on the UI thread inside the dialog's message loop.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Only a visible form named PropertyConfiguratorModal counts.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "PropertyConfiguratorModal" && f.Visible);
                if (dialog == null)
                    return;
                // Disposed before the action, so a tick during the action cannot run it a second
                // time.
                timer.Dispose();
                action(dialog);
                dialog.Close();
            };
            timer.Start();
        }

        private static PropertyGrid Grid(Form dialog)
        {
            return (PropertyGrid)dialog.Controls["PropertyGrid"];
        }

        private static IEnumerable<GridItem> All(GridItem item)
        {
            // The item followed by all its descendants, depth first.
            return new[] { item }.Concat(item.GridItems.Cast<GridItem>().SelectMany(All));
        }

        /// <summary> Every entry of the configurator's grid. </summary>
        private static IEnumerable<GridItem> Entries(Form dialog)
        {
            // Climbs to the root from the selected entry, so the grid needs a selected entry.
            GridItem root = Grid(dialog).SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            return All(root);
        }

        /// <summary> Edits an entry as the user does in the grid. </summary>
        private static void Edit(GridItem entry, object value)
        {
            object[] args = { value, null };
            // Goes through the entry's own SetValue, reached by reflection, as the grid's editing
            // does; the second argument stays null.
            entry.GetType().GetMethod("SetValue").Invoke(entry, args);
        }

        private static void OpenConfigDialog(HostWindow host, object element)
        {
            // Calls the private method directly, so the licence check that OpenConfigurationDialog
            // applies is not passed.
            typeof(DsConfigurationController).GetMethod("OpenConfigDialog", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(host.Controller, new object[] { element, "Configuration Manager", -1L });
        }

        private static IBlock Block(HostWindow host, string name)
        {
            return host.Controller.SystemConfiguration.Blocks.Single(b => b.Name == name);
        }

        /// <summary> Where the schematic shows a block or pin: the centre of its bounds (natural scale), scaled. </summary>
        private static Point At(ColumnSchematic<object> schematic, IColumnSchematicItem<object> item)
        {
            Rectangle bounds = (Rectangle)item.GetType().GetProperty("Bounds").GetValue(item);
            // Integer centre in natural scale, then scaled and truncated: X 40 and Width 25 give
            // 40 + 12 = 52, which at WidthScale 1.5 becomes 78.
            return new Point((int)((bounds.X + bounds.Width / 2) * schematic.WidthScale), (int)((bounds.Y + bounds.Height / 2) * schematic.LengthScale));
        }

        internal static IColumnSchematicItem<object> Shown(ColumnSchematic<object> schematic, object coreObject)
        {
            // Searches the blocks of every column and their left and right top pins; null when the
            // object is not shown, an exception when it is shown twice.
            return Enumerable.Range(0, schematic.NumberOfColumns).SelectMany(schematic.BlocksOfColumn)
                .SelectMany(b => new[] { b }.Concat(schematic.LeftPinsOfBlock(b).TopNodes).Concat(schematic.RightPinsOfBlock(b).TopNodes))
                .SingleOrDefault(i => i.CoreObject == coreObject);
        }

        [Fact]
        public void ContextMenusShowResourceTextsAndDoTheirWork()
        {
            HostWindow host = Open("HilProject.xml");
            DsWindowManager windows = host.Controller.WindowManager;
            IArrangement overview = host.Controller.SystemConfiguration.GetArrangementByName("Overview");
            Select(windows.WorkingViews.TreeView, overview);
            ToolStripItem show = Item(windows.WorkingViews.ViewController, windows.WorkingViews.TreeView, "dsShowWorkingView");
            Assert.Equal("Show", show.Text);
            show.PerformClick();
            DSMDIGraphicalView area = Assert.Single(windows.WorkingAreaList);

            // The click selects the block, which the area's menu then acts on.
            Click(area.ColumnSchematic, At(area.ColumnSchematic, Shown(area.ColumnSchematic, Block(host, "ThrottleSensor"))));
            Item(area.ColumnSchematic.ViewController, area.ColumnSchematic, "dsMenuAddConnectedItems").PerformClick();
            Assert.Contains(Block(host, "ThrottleIn"), overview.Elements);
            Assert.NotNull(Shown(area.ColumnSchematic, Block(host, "ThrottleIn")));

            // The model analysis is handed to the host, which prints it.
            string output = Output(() => Item(windows.ModelBrowser.ViewController, windows.ModelBrowser.TreeView, "dsAnalyzeModel").PerformClick());
            Assert.Contains("host: analyze model", output);
            Shut(host);
        }

        [Fact]
        public void TwoPortsClickedInAWorkingAreaAreLinkedThroughItsMenu()
        {
            HostWindow host = Open("HilProject.xml");
            DsWindowManager windows = host.Controller.WindowManager;
            windows.BringWorkingAreaToFront(new object[] { host.Controller.SystemConfiguration.GetArrangementByName("Brake") });
            ColumnSchematic<object> schematic = ((DSMDIGraphicalView)windows.TopWindow).ColumnSchematic;
            IPort pressure = Block(host, "Brake").Ports.Single();
            IPort input = Block(host, "BrakePressureIn").Ports.Single();
            Click(schematic, At(schematic, Shown(schematic, pressure)));
            // Ctrl+click adds the second port to the selection made by the first click, so both
            // are selected when the menu is built.
            HoldingCtrl(() => Click(schematic, At(schematic, Shown(schematic, input))));

            ToolStripItem link = Item(schematic.ViewController, schematic, "dsMenuCreateLink");
            Assert.True(link.Enabled);
            link.PerformClick();
            Assert.Contains(input, pressure.ConnectedPorts);
            Assert.Equal(2, schematic.ConnectionsOfPin(Shown(schematic, pressure)).Count());
            Shut(host);
        }

        [Fact]
        public void ShowInTableOpensOneTableInTheConfiguredStyleThatChangesHierarchyAndClosesWithItsFrame()
        {
            HostWindow host = Open("HilProject.xml");
            DsWindowManager windows = host.Controller.WindowManager;
            Select(windows.DeviceBrowser.TreeView, Block(host, "Engine").TreeItem);
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "table-style-" + Guid.NewGuid())).FullName;
            File.WriteAllText(Path.Combine(dir, "Settings.xml"),
                "<Settings><Section name=\"Features\"><Value name=\"ConfigurationManager.TreeListViewStyle\">Flat</Value></Section></Settings>");
            // Only the first open has the Flat style setting; the second, outside the folder, must
            // reuse that table instead of creating one.
            InSettingsFolder(dir, () => Item(windows.DeviceBrowser.ViewController, windows.DeviceBrowser.TreeView, "dsOpen").PerformClick());
            Item(windows.DeviceBrowser.ViewController, windows.DeviceBrowser.TreeView, "dsOpen").PerformClick();
            DSBaseTableWindow table = Assert.Single(windows.CfgTreeList);
            Assert.Equal((int)WND_PURPOSE.TableView, table.ViewID);
            // The style was taken when the table was created, since the later open ran without the
            // settings folder.
            Assert.Equal(DevExpress.LookAndFeel.LookAndFeelStyle.Flat, ((TreeList)table.TreeView.TreeViewImplementation).LookAndFeel.Style);
            Assert.Contains("Engine", Texts(table.TreeView));

            ITreeItem speedOut = ((ITreeItem)host.Controller.SystemConfiguration.GetComponent(ComponentType.Model).TreeRoots[0]).SubTreeItems.Single(i => i.Name == "SpeedOut");
            Select(windows.ModelBrowser.TreeView, speedOut);
            // Opening a model item reuses the same table and switches it to the model hierarchy.
            Item(windows.ModelBrowser.ViewController, windows.ModelBrowser.TreeView, "dsOpen").PerformClick();
            Assert.Single(windows.CfgTreeList);
            Assert.Contains("EngineModel", Texts(table.TreeView));
            Assert.DoesNotContain("Engine", Texts(table.TreeView));
            Assert.Equal("SpeedOut", ((TreeList)table.TreeView.TreeViewImplementation).SelectedNode.Text);
            ((TreeList)windows.DeviceBrowser.TreeView.TreeViewImplementation).Focus();
            // With focus in another browser, the model browser's own selection must still be the
            // opened item.
            Assert.Equal(new object[] { speedOut }, windows.ModelBrowser.TreeView.SelectionReadSet);
            Assert.NotNull(Item(table.ViewController, table.TreeView, "dsMenuProperties"));

            host.MdiChildren.Single(f => f.Text == "Table View:1").Close();
            Assert.Empty(windows.CfgTreeList);
            Shut(host);
        }

        [Fact]
        public void ConfiguratorIsRefusedWithoutLicenceAndBehindTheCheckEditsTheConfiguration()
        {
            HostWindow host = Open("HilProject.xml");
            DsWindowManager windows = host.Controller.WindowManager;
            IBlock sensor = Block(host, "ThrottleSensor");
            var elements = new (DSBaseTableWindow Browser, object Element, ConfigurationType View)[]
            {
                (windows.FunctionBrowser, sensor, ConfigurationType.FunctionView),
                (windows.DeviceBrowser, Block(host, "Engine").TreeItem, ConfigurationType.DeviceView),
                (windows.ModelBrowser, Block(host, "ThrottleIn").TreeItem, ConfigurationType.ModelView),
                (windows.HWResourceBrowser, Block(host, "DS2680_1").TreeItem, ConfigurationType.HardwareView)
            };
            foreach (var (browser, element, view) in elements)
            {
                Select(browser.TreeView, element);
                // Each configuration type is passed as an IntPtr, as the public entry takes it;
                // every browser is refused with the licence message.
                Assert.Contains("LicenseInfo", Output(() => host.Controller.OpenConfigurationDialog((IntPtr)(int)view)));
            }

            object shown = null;
            // Set up before the call, since OpenConfigDialog does not return until the dialog is
            // closed.
            OnDialog(dialog =>
            {
                shown = Grid(dialog).SelectedObject;
                Edit(Entries(dialog).Single(i => i.Label == "BlockState"), 5);
            });
            OpenConfigDialog(host, sensor);
            Assert.Same(sensor, shown);
            Assert.Equal(5, sensor.BlockState);
            Shut(host);
        }

        [Fact]
        public void PsscModuleEditedBehindTheLicenceCheckIsDownloadedToTheDevice()
        {
            HostWindow host = Open("PsscProject.xml");
            HostCore.ConnectDevice(4108, false);
            ISystemConfigurationComponent hardware = host.Controller.SystemConfiguration.GetComponent(ComponentType.Hardware);
            ITreeItem module = ((ITreeItem)hardware.TreeRoots[0]).SubTreeItems[0];
            // The third sub-block of the module's first block.
            IChannel spare = (IChannel)module.ExistingBlocks[0].SubBlocks[2];
            Select(host.Controller.WindowManager.HWResourceBrowser.TreeView, module);
            Assert.Contains("LicenseInfo", Output(() => host.Controller.OpenConfigurationDialog((IntPtr)(int)ConfigurationType.HardwareView)));

            OnDialog(dialog => Edit(All(Entries(dialog).Single(i => i.Label == spare.Name)).Single(i => i.Label == "Used"), true));
            OpenConfigDialog(host, module);
            // Cleared after the dialog, so the true asserted below must be set again by the
            // setup-mode calls.
            spare.IsUsed = false;
            host.Controller.DoStartModuleSetupMode(2, out AccessResult read);
            host.Controller.DoStopModuleSetupMode(out AccessResult stop);
            Assert.True(spare.IsUsed);
            HostCore.DisconnectDevice(4108);
            Shut(host);
        }

        [Fact]
        public void F1InABrowserOrItsContextMenuAsksTheHostForTheHelpItsTreeViewDataNamesAndIsLoggedWhenTheSettingAsks()
        {
            HostWindow host = null;
            // The settings are written and the host opened inside the temporary folder, so the
            // host reads LogHelpQueries as 1.
            InSettingsFolder(Path.Combine(Path.GetTempPath(), "MenuAndTableTests"), () =>
            {
                IWriteSettings settings = (IWriteSettings)new torneTec.Common.ServiceProvider.ServiceProvider().GetService(typeof(IWriteSettings).GUID);
                settings.WriteInt32("Frame", "LogHelpQueries", 1);
                host = Open("HilProject.xml");
            });
            DsWindowManager windows = host.Controller.WindowManager;
            XmlDocument forests = new XmlDocument();
            forests.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ForestConfiguration.xml"));
            Func<string, XmlElement> data = name => (XmlElement)forests.SelectSingleNode("//TreeViewData[@name='" + name + "']");
            // The text the host prints for a help request, built from the browser's TreeViewData
            // in ForestConfiguration.xml.
            Func<string, string> help = name => "host: help " + data(name).GetAttribute("helpId") + " in " + data(name).GetAttribute("helpFile");
            XmlElement device = data("DeviceView");
            // With the logging setting on, a help request is also logged with the same id and
            // file.
            Assert.Contains("Help wanted for " + device.GetAttribute("helpId") + " in " + device.GetAttribute("helpFile") + ".",
                Output(() => Raise(windows.DeviceBrowser.TreeView.TreeViewImplementation, "OnHelpRequested", new HelpEventArgs(Point.Empty))));
            var browsers = new (DSBaseTableWindow Browser, string TreeViewData)[]
            {
                (windows.DeviceBrowser, "DeviceView"), (windows.ModelBrowser, "ModelView"), (windows.FunctionBrowser, "FunctionView"),
                (windows.HWResourceBrowser, "HWResourceView"), (windows.WorkingViews, "WVManagerView")
            };
            foreach (var (browser, treeViewData) in browsers)
                Assert.Contains(help(treeViewData), Output(() => Raise(browser.TreeView.TreeViewImplementation, "OnHelpRequested", new HelpEventArgs(Point.Empty))));

            ContextMenuStrip menu = windows.ModelBrowser.ViewController.ContextMenu(windows.ModelBrowser.TreeView, new ViewControllerEventArgs(null));
            // F1 in the open context menu reaches the same help as F1 in its browser.
            Assert.Contains(help("ModelView"), Output(() => Raise(menu, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.F1))));
            Shut(host);
        }

        [Fact]
        public void DroppingBrowserItemsOnAWorkingViewAddsThemToIt()
        {
            HostWindow host = Open("HilProject.xml");
            DSBaseTableWindow browser = host.Controller.WindowManager.WorkingViews;
            IArrangement brake = host.Controller.SystemConfiguration.GetArrangementByName("Brake");
            IBlock engine = Block(host, "Engine");
            DevExpress.XtraTreeList.TreeList list = (DevExpress.XtraTreeList.TreeList)browser.TreeView.TreeViewImplementation;
            TreeNode node = list.Nodes.Cast<TreeNode>().Single(n => n.Text == "Brake");
            // DragEventArgs carries screen coordinates, so the node point is converted from the
            // list's client coordinates.
            Point at = list.PointToScreen(new Point(node.Bounds.X + 2, node.Bounds.Y + 2));
            // The drop is recognised by this data format name carrying a list of the dragged
            // objects.
            DataObject data = new DataObject("torneTec.Common.TreeView.DraggedObjects", new List<object> { engine });
            // keyState 0: no key or mouse button held during the drop.
            DragEventArgs drop = new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.Copy, DragDropEffects.Copy);

            browser.DragDropController.DragDropFunctor(browser.TreeView, new ViewControllerEventArgs(drop));
            Assert.Contains(engine, brake.Elements);
            Shut(host);
        }

        [Fact]
        public void InstalledPluginsAreShownReadOnly()
        {
            // No project is opened; the installed plug-ins are listed without one.
            HostWindow host = new HostWindow();
            bool readOnlyWhileShown = false;
            // Recorded while the dialog is up, since the property configurator is read-only only
            // then and writable again after.
            OnDialog(dialog => readOnlyWhileShown = host.Controller.PropertyConfigurator.ReadOnlyStatus);
            ToolStripMenuItem help = host.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Help");
            help.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Installed plug-ins").PerformClick();
            Assert.True(readOnlyWhileShown);
            Assert.False(host.Controller.PropertyConfigurator.ReadOnlyStatus);
            host.Close();
        }
    }
}
