/*
 * Each test opens a sample project through HostJobsTests.Open and drives the host's command
 * singleton (Command.GetInstance) through ExecuteCommand. It then checks either the column
 * schematic of the working area in front or the enabled flag that GetCommandState reports, and
 * ends with HostJobsTests.Shut. Commands that act on a schematic are run only after
 * OpenWorkingArea, which makes the Brake working area the top window and turns auto fit width off.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using StandInHost;
using torneTec.Common.ColumnSchematic;
using torneTec.ConfigurationDesk.ConfigurationManagerViews;
using torneTec.ConfigurationDesk.ConfigureCommands;

namespace ConfigurationManagerViews.Tests
{
    /// <summary> The host's commands (IDSCommand) on the working area of the HIL sample. </summary>
    public class CommandTests
    {
        private static IDSCommand Commands
        {
            get { return Command.GetInstance; }
        }

        /// <summary>
        /// Only the enabled flag that GetCommandState writes to its out parameter is read.
        /// </summary>
        private static bool Enabled(CmdID id)
        {
            bool enabled;
            Commands.GetCommandState(id, out enabled);
            return enabled;
        }

        /// <summary> Opens Brake with auto fit off (the preferences set for new working views turns it on). </summary>
        private static ColumnSchematic<object> OpenWorkingArea(HostWindow host)
        {
            DsWindowManager windows = host.Controller.WindowManager;
            // BringWorkingAreaToFront takes an array of arrangements; here it holds just the one
            // the sample's configuration names Brake.
            windows.BringWorkingAreaToFront(new object[] { host.Controller.SystemConfiguration.GetArrangementByName("Brake") });
            // With auto fit width on, zoom leaves WidthScale unchanged and FitToWidth is disabled
            // (see AutoFitWidthKeepsTheWidthOutOfZoom), so the width checks in the other tests
            // need it off.
            Commands.ExecuteCommand(CmdID.AutoFitWidthModeOff);
            // The cast throws if the top window is not a graphical view.
            return ((DSMDIGraphicalView)windows.TopWindow).ColumnSchematic;
        }

        [Fact]
        public void FitCommandsNeedAWorkingAreaAndFitItsSchematic()
        {
            HostWindow host = HostJobsTests.Open("HilProject.xml");
            // No working area is in front yet, so the fit command is expected to be disabled.
            Assert.False(Enabled(CmdID.FitToHeight));
            ColumnSchematic<object> schematic = OpenWorkingArea(host);
            Commands.ExecuteCommand(CmdID.FitToHeight);
            // The fitted length scale is the reference value. ZoomOut must move away from it so
            // that the second FitToHeight can be seen to restore it.
            float fitted = schematic.LengthScale;
            Commands.ExecuteCommand(CmdID.ZoomOut);
            Assert.NotEqual(fitted, schematic.LengthScale);
            float width = schematic.WidthScale;

            Commands.ExecuteCommand(CmdID.FitToHeight);
            // FitToHeight brings back the same fitted LengthScale and leaves WidthScale as the
            // zoom left it.
            Assert.Equal(fitted, schematic.LengthScale);
            Assert.Equal(width, schematic.WidthScale);
            Commands.ExecuteCommand(CmdID.FitToWidth);
            // FitToWidth then changes the width that FitToHeight kept.
            Assert.NotEqual(width, schematic.WidthScale);
            HostJobsTests.Shut(host);
        }

        [Fact]
        public void ZoomStopsAtItsBounds()
        {
            HostWindow host = HostJobsTests.Open("HilProject.xml");
            ColumnSchematic<object> schematic = OpenWorkingArea(host);
            float width = schematic.WidthScale;
            // The loop ends only when the host disables ZoomIn, so the test relies on zoom having
            // an upper bound.
            while (Enabled(CmdID.ZoomIn))
                Commands.ExecuteCommand(CmdID.ZoomIn);
            // The upper bound is expected to give a LengthScale between 2.0 and 2.4. Zooming in
            // also widens the schematic.
            Assert.InRange(schematic.LengthScale, 2.0f, 2.4f);
            Assert.True(schematic.WidthScale > width);
            while (Enabled(CmdID.ZoomOut))
                Commands.ExecuteCommand(CmdID.ZoomOut);
            // The lower bound is expected to give a LengthScale between 0.2 and 0.25.
            Assert.InRange(schematic.LengthScale, 0.2f, 0.25f);
            HostJobsTests.Shut(host);
        }

        [Fact]
        public void LayoutModeCommandSetsTheModeAndDisablesItself()
        {
            HostWindow host = HostJobsTests.Open("HilProject.xml");
            ColumnSchematic<object> schematic = OpenWorkingArea(host);
            Commands.ExecuteCommand(CmdID.PushBlocksUpMode);
            Assert.Equal(LayoutMode.PushBlocksUpMode, schematic.BlockLayoutMode);
            // The command of the active layout mode goes disabled, while the other mode's command
            // stays enabled.
            Assert.False(Enabled(CmdID.PushBlocksUpMode));
            Assert.True(Enabled(CmdID.AlignBlocksMode));
            HostJobsTests.Shut(host);
        }

        [Fact]
        public void AutoFitWidthKeepsTheWidthOutOfZoom()
        {
            HostWindow host = HostJobsTests.Open("HilProject.xml");
            ColumnSchematic<object> schematic = OpenWorkingArea(host);
            Commands.ExecuteCommand(CmdID.AutoFitWidthModeOn);
            Assert.True(schematic.FitToWidthMode);
            // While auto fit is on, neither the on command nor the one-off FitToWidth is enabled.
            Assert.False(Enabled(CmdID.AutoFitWidthModeOn));
            Assert.False(Enabled(CmdID.FitToWidth));
            float width = schematic.WidthScale;
            Commands.ExecuteCommand(CmdID.ZoomIn);
            Assert.Equal(width, schematic.WidthScale);
            Commands.ExecuteCommand(CmdID.AutoFitWidthModeOff);
            Assert.False(schematic.FitToWidthMode);
            HostJobsTests.Shut(host);
        }

        [Fact]
        public void EditWorkingViewPreferencesIsAHilCommandThatOpensTheDialog()
        {
            HostWindow host = HostJobsTests.Open("PsscProject.xml");
            // The command is disabled for the PSSC sample and becomes enabled once the same host
            // opens the HIL sample.
            Assert.False(Enabled(CmdID.EditWorkingViewPreferences));
            host.OpenProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HilProject.xml"));
            Assert.True(Enabled(CmdID.EditWorkingViewPreferences));
            bool shown = false;
            EventHandler idle = null;
            // The handler runs on Application.Idle, so it fires only while a message loop is
            // running. Shown is asserted right after ExecuteCommand, so the test expects the
            // dialog's own loop to raise Idle before the command returns. The handler unhooks
            // itself before Close so it runs once.
            idle = delegate
            {
                Form dialog = Application.OpenForms.OfType<DSWorkingViewPreferencesDialog>().FirstOrDefault(f => f.Visible);
                if (dialog != null)
                {
                    Application.Idle -= idle;
                    shown = true;
                    dialog.Close();
                }
            };
            Application.Idle += idle;
            Commands.ExecuteCommand(CmdID.EditWorkingViewPreferences);
            Assert.True(shown);
            HostJobsTests.Shut(host);
        }
    }
}
