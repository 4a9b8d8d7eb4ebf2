// Stand-in host: its calls into the host-core stand-in (stubs/Host) and into the user32 stand-in.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using torneTec.GlobalStateManagerInternalLib5;
using torneTec.HostCoreServer.DeviceListProvider;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.ProjectApplicationLib;

namespace StandInHost
{
    public static class HostCore
    {
        private static string projectPath;

        public static ISystemConfiguration LoadProject(string path)
        {
            projectPath = path;
            return SystemConfigurationLoader.Load(path);
        }

        /// <summary> The application type of the active application: 2 PSSC, 3 HIL. </summary>
        public static int ApplicationTypeOfProject()
        {
            int type = -1;
            IDSApplicationManager manager = (IDSApplicationManager)new torneTec.Common.ServiceProvider.ServiceProvider().GetService(typeof(IDSApplicationManager).GUID);
            ((IDSApplication3)manager.GetActivePAProject().GetActiveApplication()).Type(ref type);
            return type;
        }

        public static bool HasHardwareTopology(ISystemConfiguration configuration)
        {
            ISystemConfigurationComponent hardware = configuration.GetComponent(ComponentType.Hardware);
            return hardware != null && hardware.TreeRoots.Count > 0;
        }

        /// <summary> A device with the project's hardware is connected. </summary>
        public static void ConnectDevice(uint serialNumber, bool isHil)
        {
            DeviceList.Connect(serialNumber, isHil, "DS" + serialNumber, "127.0.0.1", projectPath);
        }

        public static void DisconnectDevice(uint serialNumber)
        {
            DeviceList.Disconnect(serialNumber);
        }

        public static void SetDesktopLock(bool locked)
        {
            GlobalStateManager.SetGlobalState((int)GSM_States.DesktopOperationLock, locked ? 1 : 0);
        }

        /// <summary> Tells the window stand-in about the host's own frames. </summary>
        public static void SetWindowParent(IntPtr child, IntPtr parent)
        {
            SetParent(child, parent);
        }

        /// <summary> An MDI child frame became active: it goes on top and gets WM_CHILDACTIVATE, as on Windows. </summary>
        public static void ChildActivated(IntPtr frame)
        {
            BringWindowToTop(frame);
            object[] message = { Message.Create(frame, 0x0022, IntPtr.Zero, IntPtr.Zero) };
            typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("SendMessage", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Message).MakeByRefType() }, null).Invoke(null, message);
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        private static extern bool BringWindowToTop(IntPtr hWnd);
    }
}
