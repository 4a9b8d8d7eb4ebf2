/*
 * Exercises the controller's core-access calls on sample projects opened in a HostWindow: topology
 * files, import and export, model path and initialization command, comparisons, device search and
 * module setup. Each test goes through Run, which opens the project, captures what the lambda
 * prints and shuts the host even when an assertion throws. Results come back in AccessResult out
 * parameters, while error and info reports show up only as printed text, so most tests assert on
 * both. Devices are attached and detached through the static HostCore, and each test uses its own
 * serial number.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.ConfigurationDesk.ConfigurationManagerViews;
using torneTec.HostCoreServer.DeviceListProvider;
using torneTec.HostCoreServer.HWSystem;
using torneTec.HostCoreServer.SystemConfiguration;
using StandInHost;

namespace ConfigurationManagerViews.Tests
{
    public class CoreAccessTests
    {
        /// <summary>
        /// Resolves a sample name against the application base directory, so the files are found
        /// whatever the current directory is; "HilProject.xml" becomes &lt;base&gt;/HilProject.xml.
        /// </summary>
        private static string Sample(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        /// <summary> Opens a sample project in the host, runs the test on it and returns what was printed. </summary>
        private static string Run(string project, Action<HostWindow, DsConfigurationController> test)
        {
            // The project is opened outside Output, so messages from loading it are not part of
            // the returned text and cannot satisfy an assertion.
            HostWindow host = HostJobsTests.Open(project);
            try
            {
                // The test gets the controller taken from the same host, so both arguments refer
                // to the one opened project.
                return HostJobsTests.Output(() => test(host, host.Controller));
            }
            finally
            {
                // Output has already restored Console.Out by the time this runs, so closing
                // happens even when the test throws, and its messages go to the normal console.
                HostJobsTests.Shut(host);
            }
        }

        /// <summary>
        /// Returns TreeRoots untyped; the tests cast its entries to ITreeItem to read names and
        /// children.
        /// </summary>
        private static IList Roots(DsConfigurationController c, ComponentType type)
        {
            return c.GetSysConfComponent(type).TreeRoots;
        }

        [Fact]
        public void TopologyFileIsWrittenClearedAndReadBackAndAMissingOneIsReported()
        {
            // GetTempFileName creates an empty file, which the write then fills; nothing here
            // creates the ".missing" name derived from it.
            string file = Path.GetTempFileName();
            string output = Run("PsscProject.xml", (h, c) =>
            {
                c.WriteTopologyFile(file, ConfigurationType.Hardware, out AccessResult write);
                // Clearing before the read means the later count of three children can come only
                // from the file, which the empty check right after confirms.
                c.ClearTopology(ConfigurationType.Hardware, out AccessResult clear);
                Assert.Empty(Roots(c, ComponentType.Hardware));
                c.SetTopologyFromFile(file, ConfigurationType.Hardware, out AccessResult read);
                Assert.Equal(new[] { AccessResult.Succeeded, AccessResult.Succeeded, AccessResult.Succeeded }, new[] { write, clear, read });
                Assert.Equal(3, ((ITreeItem)Roots(c, ComponentType.Hardware)[0]).SubTreeItems.Count);
                // The failure is expected twice: as Failed in the out value and as an
                // ErrorReadTopologyFile line naming the path, checked after Run returns.
                c.SetTopologyFromFile(file + ".missing", ConfigurationType.Hardware, out read);
                Assert.Equal(AccessResult.Failed, read);
            });
            Assert.Contains("ErrorReadTopologyFile: " + file + ".missing", output);
        }

        [Fact]
        public void WritingATopologyIntoAMissingFolderFailsAndTheHostGoesOn()
        {
            // The folder is never created, so saving into it has to fail, and the last check
            // confirms that the failed write did not create it either.
            string missing = Path.Combine(Path.GetTempPath(), "CoreAccessTests-missing");
            // A shown dialog's message loop still delivers timer ticks while the menu click that
            // opened it has not returned, so the dialogs are answered from ticks, and the timer is
            // started just before that click.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // ToList takes a snapshot, because clicking a button can close or open forms while
                // the loop is running.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                {
                    if (dialog.Text == "Save As")
                    {
                        // The save dialog's only editable combo box is treated as its file name
                        // field and is given a path inside the missing folder.
                        dialog.Controls.OfType<ComboBox>().Single(b => b.DropDownStyle == ComboBoxStyle.DropDown).Text = Path.Combine(missing, "Topology.xml");
                        dialog.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                    }
                    else if (dialog.Text == "Configuration type")
                    {
                        // Disposing the timer here stops every further tick, so no dialog that
                        // appears after this one is answered by it.
                        timer.Dispose();
                        ((Button)dialog.AcceptButton).PerformClick();
                    }
                }
            };
            string output = Run("HilProject.xml", (h, c) =>
            {
                ToolStripMenuItem menu = h.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Core access");
                timer.Start();
                menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Write topology file...").PerformClick();
            });
            // The failure is expected as printed host text that names the exception type, not as
            // an exception that reaches the test.
            Assert.Contains("host: Write topology file... Failed (DirectoryNotFoundException", output);
            Assert.False(Directory.Exists(missing));
        }

        [Fact]
        public void ReadingTheHardwareSucceedsEvenWhenTheEqualDeviceCannotBeAssigned()
        {
            string output = Run("PsscProject.xml", (h, c) =>
            {
                // Single requires that exactly one device is listed at this point, the one just
                // connected.
                HostCore.ConnectDevice(4101, false);
                ICommonDeviceHandle device = c.CoreEventsManager.ListOfConnectedDevices.Single();
                HostCore.DisconnectDevice(4101);
                // still listed, as before the host has removed it, but gone
                c.CoreEventsManager.ListOfConnectedDevices.Add(device);
                // r is only an out target here; the test asserts just the result of the read
                // below.
                c.ClearTopology(ConfigurationType.Hardware, out AccessResult r);
                // The read is expected to succeed even though assigning the re-added, disconnected
                // device fails; that failure is reported only as ErrorAssignHardwareToApplication
                // in the output.
                c.SetTopologyFromFile(Sample("PsscProject.xml"), ConfigurationType.Hardware, out r);
                Assert.Equal(AccessResult.Succeeded, r);
            });
            Assert.Contains("ErrorAssignHardwareToApplication", output);
        }

        [Fact]
        public void ImportAddsTheFileTopologyAndTheCoreReportOfAFailureReachesTheUser()
        {
            string output = Run("PsscProject.xml", (h, c) =>
            {
                // An import with ConfigurationType.Device fills the DeviceSimulation component,
                // whose first root is expected to be the file's "Vehicle" item.
                c.SetTopologyByFileImport(Sample("HilProject.xml"), "XML", ConfigurationType.Device, out AccessResult r);
                Assert.Equal(AccessResult.Succeeded, r);
                Assert.Equal("Vehicle", ((ITreeItem)Roots(c, ComponentType.DeviceSimulation)[0]).Name);
                // The name is relative and does not exist; the failure reaches the output as an
                // ExceptionError line that quotes the name as it was given.
                c.SetTopologyByFileImport("missing.xml", "XML", ConfigurationType.Device, out r);
                Assert.Equal(AccessResult.Failed, r);
            });
            Assert.Contains("ExceptionError: ImportFailed missing.xml", output);
        }

        [Fact]
        public void ExportWritesTheWholeConfigurationOrOneTopology()
        {
            // All three files are read after Run returns and the host has closed, so each export
            // has to be complete on disk by then.
            string all = Path.GetTempFileName(), hardware = Path.GetTempFileName(), hct = Path.GetTempFileName();
            Run("HilProject.xml", (h, c) =>
            {
                c.ExportFile(all, "XML", ConfigurationType.Configuration, out AccessResult r);
                Assert.Equal(AccessResult.Succeeded, r);
                c.ExportFile(hardware, "XML", ConfigurationType.Hardware, out r);
                // ExportFileEx is expected to report the export as possible and to write exactly
                // the same text as the hardware-only export above.
                c.ExportFileEx("XML", hct, false, out bool possible, out r);
                Assert.True(possible);
            });
            Assert.Contains("<Functions>", File.ReadAllText(all));
            Assert.DoesNotContain("<Devices>", File.ReadAllText(hardware));
            Assert.Equal(File.ReadAllText(hardware), File.ReadAllText(hct));
        }

        [Fact]
        public void RemovingTheModelForgetsItsPathAndAnUnknownTypeFails()
        {
            Run("HilProject.xml", (h, c) =>
            {
                // Removing the model clears its referenced path, which reads back as an empty
                // string, and also empties the Model component's roots.
                c.RemoveTopology(ConfigurationType.Model, out AccessResult r);
                c.GetReferencedModelPath(out string path, out r);
                Assert.Equal("", path);
                Assert.Empty(Roots(c, ComponentType.Model));
                // Configuration cannot be removed as a topology, so this call fails.
                c.RemoveTopology(ConfigurationType.Configuration, out r);
                Assert.Equal(AccessResult.Failed, r);
            });
        }

        [Fact]
        public void ModelPathAndInitializationCommandAreSetReadAndAnalyzed()
        {
            Run("HilProject.xml", (h, c) =>
            {
                c.GetRelativeModelPath(out string relative, out AccessResult r);
                // Path.Combine uses the running platform's separator, so the expected relative
                // path matches on any system.
                Assert.Equal(Path.Combine("Models", "EngineModel.slx"), relative);
                c.AnalyzeModel(out r);
                Assert.Equal(AccessResult.Failed, r);
                // The model path is set to the sample XML file; after this, the analysis that
                // failed above is expected to succeed.
                c.CreateModelTopology(Sample("HilProject.xml"), true, "init_new", out r);
                c.GetReferencedModelPath(out string referenced, out r);
                c.GetModelInitializationCommand(out string command, out r);
                // Path and command are checked in one comparison, for example
                // "<base>/HilProject.xml init_new".
                Assert.Equal(Sample("HilProject.xml") + " init_new", referenced + " " + command);
                // Setting the command replaces the one that was passed to CreateModelTopology.
                c.SetModelInitializationCommand("init_other", out r);
                c.GetModelInitializationCommand(out command, out r);
                Assert.Equal("init_other", command);
                c.AnalyzeModel(out r);
                Assert.Equal(AccessResult.Succeeded, r);
            });
        }

        [Fact]
        public void AFailingModelSetReportsBothTheModelAndTheInitializationCommand()
        {
            string output = Run("PsscProject.xml", (h, c) =>
            {
                // An empty model path makes the set fail, and the output is expected to report
                // both the model step and the initialization command step.
                c.CreateModelTopology("", true, "init", out AccessResult r);
                Assert.Equal(AccessResult.Failed, r);
            });
            Assert.Contains("ErrorSetModelTopology", output);
            Assert.Contains("ErrorSetMdlIniCommand", output);
        }

        [Fact]
        public void ComparingWithAFileShowsEachDifferenceAndChecksTheApplicationType()
        {
            string output = Run("PsscProject.xml", (h, c) =>
            {
                // IntPtr.Zero is passed as the handle; each difference between the project's
                // hardware and the file's hardware is printed as an Info line, which is checked
                // after Run.
                c.CompareTopology(Sample("HilProject.xml"), IntPtr.Zero, ConfigurationType.Hardware, out AccessResult r);
                Assert.Equal(AccessResult.Succeeded, r);
                // Compared with the open Pssc project's application type, the Hil file gives false
                // and the Pssc file gives true.
                c.CompareFileToApplicationType(Sample("HilProject.xml"), c.ApplicationType, out bool hil);
                c.CompareConfFileToApplicationType(Sample("PsscProject.xml"), c.ApplicationType, out bool pssc);
                Assert.False(hil);
                Assert.True(pssc);
            });
            Assert.Contains("Info: HWSystem: Missing module: SC-AI 4/1 (slot 1)", output);
            Assert.Contains("Info: HWSystem: Additional module: DS2680_1 (slot 1)", output);
        }

        [Fact]
        public void ComparingWithADeviceShowsTheModulesTheTopologyLacks()
        {
            string output = Run("PsscProject.xml", (h, c) =>
            {
                HostCore.ConnectDevice(4102, false);
                // After the hardware topology is removed and cleared, the comparison is expected
                // to list the device's modules as additional ones.
                c.RemoveTopology(ConfigurationType.Hardware, out AccessResult r);
                c.ClearTopology(ConfigurationType.Hardware, out r);
                c.CompareTopologyToDevice(4102, IntPtr.Zero, out r);
                Assert.Equal(AccessResult.Succeeded, r);
                // No call in these tests connects 4199, so comparing with it fails.
                c.CompareTopologyToDevice(4199, IntPtr.Zero, out r);
                Assert.Equal(AccessResult.Failed, r);
                HostCore.DisconnectDevice(4102);
            });
            Assert.Contains("Additional module: PS-FBD 2/1 (slot 2)", output);
        }

        [Fact]
        public void SettingTheTopologyFromAConnectedDeviceBringsTheProcessorOnline()
        {
            Run("PsscProject.xml", (h, c) =>
            {
                HostCore.ConnectDevice(4103, false);
                c.RemoveTopology(ConfigurationType.Hardware, out AccessResult r);
                // Without a hardware topology the processor is not reported as idle.
                c.IsProcessorIdle(out bool idle, out r);
                Assert.False(idle);
                // A serial number that no call here connects makes the set fail, so the idle state
                // checked below comes only from the successful call.
                c.SetTopologyFromHardware(4199, out r);
                Assert.Equal(AccessResult.Failed, r);
                c.SetTopologyFromHardware(4103, out r);
                c.IsProcessorIdle(out idle, out r);
                Assert.True(idle);
                Assert.Equal(ProcessorState.modeIdle, c.CheckProcessorState());
                // The host's connection state is expected to be 2 once the topology has been taken
                // from the connected device.
                Assert.Equal(2, h.ConnectionState);
                HostCore.DisconnectDevice(4103);
            });
        }

        [Fact]
        public void AnEqualDeviceIsOnlySearchedWhileOffline()
        {
            Run("HilProject.xml", (h, c) =>
            {
                HostCore.ConnectDevice(4104, true);
                // While the project still has its hardware topology, the search with true finds
                // nothing.
                c.FindEqualHwDevice(true, out bool found, out AccessResult r);
                Assert.False(found);
                c.RemoveTopology(ConfigurationType.Hardware, out r);
                c.FindEqualHwDevice(false, out found, out r);
                // The tuple checks the found flag, the result and the connection state in one
                // assertion: the search with false finds the device and leaves the state at 1.
                Assert.Equal((true, AccessResult.Succeeded, 1), (found, r, h.ConnectionState));
                // After the topology was removed, the search with true finds the device and moves
                // the state to 2.
                c.FindEqualHwDevice(true, out found, out r);
                Assert.True(found);
                Assert.Equal(2, h.ConnectionState);
                HostCore.DisconnectDevice(4104);
            });
        }

        [Fact]
        public void AMatchingDeviceIsAssignedOnlyWhenAskedForAndTheUserAgrees()
        {
            string output = Run("PsscProject.xml", (h, c) =>
            {
                HostCore.ConnectDevice(4105, false);
                c.RemoveTopology(ConfigurationType.Hardware, out AccessResult r);
                c.FindMatchingDevice(false, IntPtr.Zero, out bool found, out r);
                Assert.Equal((true, AccessResult.Succeeded, 1), (found, r, h.ConnectionState));
                // With no answer set, the question goes unanswered and found stays false.
                c.FindMatchingDevice(true, IntPtr.Zero, out found, out r);
                Assert.False(found);
                // Answer is static, so it is reset in finally to keep the automatic Yes away from
                // later calls and tests.
                MessageWrapper.Answer = text => DialogResultCode.Yes;
                try
                {
                    c.FindMatchingDevice(true, IntPtr.Zero, out found, out r);
                }
                finally
                {
                    MessageWrapper.Answer = null;
                }
                Assert.True(found);
                HostCore.DisconnectDevice(4105);
            });
            // Split gives one more part than there are matches, so subtracting one counts the
            // question; "a Q b Q c" splits into 3 parts, which means 2 matches.
            Assert.Equal(2, output.Split(new[] { "QuestionAssignHardware: 4105" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ModuleSetupWritesTheChannelsToTheDeviceAndReadsThemBack()
        {
            Run("PsscProject.xml", (h, c) =>
            {
                HostCore.ConnectDevice(4106, false);
                // The first hardware root's first child is the module under test, and the third
                // sub-block of its first block is the channel called spare.
                ITreeItem unit = (ITreeItem)Roots(c, ComponentType.Hardware)[0];
                ITreeItem module = unit.SubTreeItems[0];
                IChannel spare = (IChannel)module.ExistingBlocks[0].SubBlocks[2];
                // The setup call with 1, whose result is kept as write, runs before the channel is
                // changed.
                c.DoStartModuleSetupMode(1, out AccessResult write);
                spare.IsUsed = true;
                // Other texts, as in another project, shown in the channel list of the module.
                foreach (string key in new[] { @"Info\Description", "Unit" })
                    spare.ConfigData[key] = unit.SubTreeItems[1].ExistingBlocks[0].SubBlocks[0].ConfigData[key];
                // Selecting the module and refreshing shows its channels in the list, so the
                // refresh after the read below shows what the read left behind.
                HostJobsTests.Select(c.WindowManager.HWResourceBrowser.TreeView, module);
                c.WindowManager.ChannelList.Refresh();
                // The call with 2, kept as read, is expected to replace the changes made since the
                // write: IsUsed is false again, and the row shows the spare texts.
                c.DoStartModuleSetupMode(2, out AccessResult read);
                c.DoStopModuleSetupMode(out AccessResult stop);
                Assert.Equal(new[] { AccessResult.Succeeded, AccessResult.Succeeded, AccessResult.Succeeded }, new[] { write, read, stop });
                Assert.False(spare.IsUsed);
                c.WindowManager.ChannelList.Refresh();
                // The row is found by the channel name in column 1; columns 2 and 5 are compared
                // with the expected description and unit.
                ListViewItem row = c.WindowManager.ChannelList.Listview.Items.Cast<ListViewItem>().Single(item => item.SubItems[1].Text == "AI 3");
                Assert.Equal(new object[] { false, "SC-AI 4/1, Spare", "V" }, new object[] { row.Checked, row.SubItems[2].Text, row.SubItems[5].Text });
                HostCore.DisconnectDevice(4106);
            });
        }

        [Fact]
        public void ADeviceLostInModuleSetupCannotHaveItsRestrictionLifted()
        {
            string output = Run("PsscProject.xml", (h, c) =>
            {
                HostCore.ConnectDevice(4107, false);
                // Setup is started and the mode set to 3 before the device goes, so the disconnect
                // happens during setup; the output is expected to report
                // FailToSetRestrictionLevel, and the connection state drops to 1.
                c.DoStartModuleSetupMode(1, out AccessResult r);
                c.SetMode(3);
                HostCore.DisconnectDevice(4107);
                Assert.Equal(1, h.ConnectionState);
            });
            Assert.Contains("FailToSetRestrictionLevel", output);
        }
    }
}
