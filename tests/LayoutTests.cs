/*
 * Checks that a window layout written by one host's window manager reads back into a fresh host of
 * the same sample project and is written out again unchanged. Each layout test arranges windows
 * through the controller. RoundTrip then saves the layout to a string, closes that host, opens a
 * new one, feeds the string to DeSerialize and saves again, and the two strings must match. A last
 * test feeds a file that is not XML and looks for the error message in the captured host output.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Xunit;
using StandInHost;
using torneTec.ConfigurationDesk.ConfigurationManagerViews;

namespace ConfigurationManagerViews.Tests
{
    /// <summary> Window layout save and restore, begun behind the licence check of DsConfigurationController.Serialize. </summary>
    public class LayoutTests
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, int[] placement);

        /// <summary>
        /// Sample projects are looked up next to the test assembly, so they must be in the output
        /// folder.
        /// </summary>
        private static HostWindow Open(string sample)
        {
            HostWindow host = new HostWindow();
            host.OpenProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sample));
            return host;
        }

        private static void Shut(HostWindow host)
        {
            host.CloseProject();
            host.Close();
        }

        private static string Save(HostWindow host)
        {
            StringBuilder layout = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(layout))
            {
                // The window manager writes its elements inside this wrapper, which gives the
                // XmlWriter the single root a document needs. The writer is disposed before
                // ToString so its buffered output has reached the builder.
                writer.WriteStartElement("CCn");
                host.Controller.WindowManager.Serialize(writer);
                writer.WriteEndElement();
            }
            return layout.ToString();
        }

        private static void Place(BaseWindow window)
        {
            // length, flags, showCmd (normal), min x/y, max x/y, normal rectangle
            SetWindowPlacement(GetParent(window.ParentHandle), new[] { 44, 0, 1, 0, 0, 0, 0, 10, 20, 300, 400 });
        }

        /// <summary> Saves the layout arranged in one host, restores it into a fresh one and saves that again. </summary>
        private static string RoundTrip(string sample, Action<DsConfigurationController> arrange)
        {
            HostWindow host = Open(sample);
            arrange(host.Controller);
            string saved = Save(host);
            Shut(host);
            HostWindow fresh = Open(sample);
            using (XmlReader reader = XmlReader.Create(new StringReader(saved)))
                fresh.Controller.WindowManager.DeSerialize(reader);
            string restored = Save(fresh);
            Shut(fresh);
            // Equal strings show that every value written from the first host came back through
            // DeSerialize in the fresh one.
            Assert.Equal(saved, restored);
            return saved;
        }

        [Fact]
        public void HilLayoutOfTwoWorkingAreasAndATableIsRestored()
        {
            string saved = RoundTrip("HilProject.xml", controller =>
            {
                // The assertions below expect the first two arrangements of this sample to be
                // Engine and Brake.
                foreach (object arrangement in controller.SystemConfiguration.GetArrangements().Take(2))
                    controller.WindowManager.BringWorkingAreaToFront(new[] { arrangement });
                Place(controller.WindowManager.CreateCnfTreeView("Table View", "Model Topology"));
            });
            Assert.Contains("<Tew VNe=\"Table View\" Hhy=\"Model Topology\" Fgs=\"0\" Smd=\"1\"", saved);
            Assert.Contains("<Wea VNe=\"Engine\"", saved);
            Assert.Contains("<Wea VNe=\"Brake\"", saved);
        }

        [Fact]
        public void PsscChannelListPlacementIsRestored()
        {
            string saved = RoundTrip("PsscProject.xml", controller => Place(controller.WindowManager.ChannelList));
            Assert.Contains("<Cst VNe=\"ChannelList\" Fgs=\"0\" Smd=\"1\" Pmix=\"0\" Pmiy=\"0\" Pmax=\"0\" Pmay=\"0\" Rft=\"10\"", saved);
        }

        [Fact]
        public void UnreadableLayoutFileGivesTheDeserializationMessage()
        {
            HostWindow host = Open("HilProject.xml");
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "no layout");
            string output = HostJobsTests.Output(() =>
            {
                using (XmlReader reader = XmlReader.Create(path))
                    host.Controller.WindowManager.DeSerialize(reader);
            });
            // Cleanup runs before the assertion, so a failed check leaves no temp file or open
            // host behind.
            File.Delete(path);
            Shut(host);
            Assert.Contains("CustomDeserializationXmlError", output);
        }
    }
}
