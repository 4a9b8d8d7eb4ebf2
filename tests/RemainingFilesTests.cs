/*
 * Exercises three more views against a real host or dialog: the equivalent circuit dialog with its
 * settings file and RTF files, the signal chain export of a working area, and the test panel that
 * creates dummy windows. Non-public members are reached by reflection. Results are read back from
 * files, from the exported XML or from the host's MDI children.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using StandInHost;
using torneTec.ConfigurationDesk.ConfigurationManagerViews;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.Test;

namespace ConfigurationManagerViews.Tests
{
    public class RemainingFilesTests
    {
        [Fact]
        public void CircuitDialogShowsTheFoundRtfReportsTheMissingOneAndKeepsItsOpacity()
        {
            // A fresh folder per run holds the settings file and the RTF files, so reads and
            // writes don't mix with other runs.
            string dir = Path.Combine(Path.GetTempPath(), "circuit-dialog-settings-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Settings.xml"),
                "<Settings><Section name=\"EquivalentCircuitDialog\"><Value name=\"Opacity\">40</Value></Section></Settings>");
            string adc = Path.Combine(dir, "Adc.rtf");
            File.WriteAllText(adc, @"{\rtf1\ansi ADC circuit\par}");
            DSCircuitDiagramDialog dialog = null;
            string messages = null;
            HostJobsTests.InSettingsFolder(dir, delegate
            {
                dialog = new DSCircuitDiagramDialog();
                messages = HostJobsTests.Output(delegate
                {
                    // Names and paths alternate, separated by '|'. The ADC file exists and the DAC
                    // file does not, and the captured output must carry both message codes
                    // asserted below.
                    dialog.SetCircuitInfos("ADC|" + adc + "|DAC|" + Path.Combine(dir, "Dac.rtf"));
                    dialog.Show();
                    Application.DoEvents();
                });
                TrackBar opacity = dialog.Controls.OfType<TrackBar>().Single();
                // The track bar starts at the opacity stored in the settings file.
                Assert.Equal(40, opacity.Value);
                opacity.Value = 60;
                // OnDeactivate is protected on Form, so it is invoked by reflection. Afterwards
                // the dialog's opacity is 0.6 and the settings file holds 60.
                typeof(Form).GetMethod("OnDeactivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { EventArgs.Empty });
            });
            ComboBox combo = dialog.Controls.OfType<ComboBox>().Single();
            RichTextBox text = dialog.Controls.OfType<RichTextBox>().Single();
            Assert.Equal(new object[] { "ADC", "DAC" }, combo.Items.Cast<object>().ToArray());
            Assert.Contains("ADC circuit", text.Text);
            Assert.True(text.ReadOnly);
            Assert.Contains("201-2-44 ", messages);
            Assert.Contains("201-2-58 ", messages);
            Assert.Equal(0.6, dialog.Opacity, 2);
            Assert.Contains("<Value name=\"Opacity\">60</Value>", File.ReadAllText(Path.Combine(dir, "Settings.xml")));
            dialog.Close();
        }

        private static HostWindow OpenHil()
        {
            HostWindow host = new HostWindow();
            host.OpenProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HilProject.xml"));
            return host;
        }

        [Fact]
        public void SignalChainExportWritesTheWorkingAreasBlocksPinsAndConnections()
        {
            HostWindow host = OpenHil();
            DSMDIGraphicalView area = host.Controller.WindowManager.CreateWorkingArea(new object[] { host.Controller.SystemConfiguration.GetArrangementByName("Engine") });
            Type type = typeof(DSMDIGraphicalView).Assembly.GetType("torneTec.ConfigurationDesk.ConfigurationManagerViews.TestDataBase");
            // TestDataBase is reached by reflection and built on the working area's column
            // schematic.
            object export = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { area.ColumnSchematic }, null);
            string file = Path.GetTempFileName();
            type.GetMethod("CreateAndFillSignalchain", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(export, new object[] { file });
            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            // names joins the inner text of all nodes an XPath query selects, in document order,
            // with commas.
            Func<string, string> names = xpath => string.Join(",", xml.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.InnerText));
            // For column 2 this selects the Name properties whose ID equals the ID of a
            // ParentProperty whose text is SignalChainColumn2_TOP.
            Func<int, string> column = i => names("//SimpleProperty[@Property='Name'][@ID=//ParentProperty[.='SignalChainColumn" + i + "_TOP']/@ID]");
            Assert.Equal(new[] { "Engine", "ThrottleSensor,SpeedSignal", "ThrottleIn,SpeedOut" }, new[] { column(1), column(2), column(3) });
            // A pin such as Engine/Speed is split at the slash, and a Direction property matches
            // when its ID, after the text Engine, is exactly Speed.
            Func<string, string> direction = pin => names("//SimpleProperty[@Property='Direction'][substring-after(@ID,'" + pin.Split('/')[0] + "')='" + pin.Split('/')[1] + "']");
            Assert.Equal(new[] { "In", "Out", "In", "Out" }, new[] { "Engine/ThrottlePosition", "Engine/Speed", "ThrottleSensor/Signal", "SpeedOut/Out" }.Select(direction));
            // The connection whose Pin1 is Engine's ThrottlePosition must lead to ThrottleSensor's
            // Signal, and four Pin1 entries mean four connections.
            Assert.EndsWith("ThrottleSensorSignal", names("//ParentProperty[@Property='Pin2'][@ID=//ParentProperty[@Property='Pin1'][contains(.,'EngineThrottlePosition')]/@ID]"));
            Assert.Equal(4, xml.SelectNodes("//ParentProperty[@Property='Pin1']").Count);
            Assert.Equal("Column1Forest,Column2Forest,Column3Forest", names("//SignalChain/Column"));
            host.CloseProject();
            host.Close();
        }

        [Fact]
        public void FactoryTestPanelCreatesADummyWindowWithTheTypedTitle()
        {
            HostWindow host = OpenHil();
            Form form = new Form();
            DsWindowFactoryTest panel = new DsWindowFactoryTest(host.Controller);
            form.Controls.Add(panel);
            form.Show();
            // The panel is shown on a plain form, and clicking Create must add an MDI child with
            // the typed title to the host.
            panel.TitleTextBox.Text = "Test window";
            panel.CreateButton.PerformClick();
            Assert.Contains(host.MdiChildren, frame => frame.Text == "Test window");
            form.Close();
            host.CloseProject();
            host.Close();
        }
    }
}
