using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using torneTec.ConfigurationDesk.ConfigurationManagerViews;
using StandInHost;

namespace ConfigurationManagerViews.Tests
{
    public class BrowserTests
    {
        [Fact]
        public void HilProjectShowsItsDevicesInTheDeviceBrowser()
        {
            HostWindow host = new HostWindow();
            host.OpenProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HilProject.xml"));
            TreeView tree = (TreeView)host.Controller.WindowManager.DeviceBrowser.TreeView.TreeViewImplementation;
            Assert.Equal("Vehicle", tree.Nodes[0].Text);
            Assert.Equal(2, tree.Nodes[0].Nodes.Count);
            host.CloseProject();
        }
    }
}
