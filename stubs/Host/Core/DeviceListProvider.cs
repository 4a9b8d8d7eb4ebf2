// Stand-in for torneTec.HostCoreServer.DeviceListProvider (the host core's list of connected devices): device
// handles with their hardware inventory; the stand-in host announces devices with DeviceList.Connect/Disconnect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using torneTec.HostCoreServer.HWSystem;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.DeviceListProvider
{
    public static class DSSetupMode
    {
        public const int Offline = 1;
        public const int Online = 2;
        public const int ModuleSetup = 3;
    }

    public static class Constants
    {
        public enum RpAccessRestriction
        {
            Nothing,
            SetupMode
        }
    }

    public class Ipv4Info
    {
        public Ipv4Info(string addressText)
        {
            AddressText = addressText;
        }

        public string AddressText { get; private set; }
    }

    public class DeviceDetectedEventArgs : EventArgs
    {
        public DeviceDetectedEventArgs(ICommonDeviceHandle deviceHandle)
        {
            DeviceHandle = deviceHandle;
        }

        public ICommonDeviceHandle DeviceHandle { get; private set; }
    }

    public delegate void NewDeviceDetectedEventHandler(object sender, DeviceDetectedEventArgs e);

    public interface ICommonDeviceHandle
    {
        uint SerialNumber { get; }
        uint DsNumber { get; }
        IHardwareItem Inventory { get; }
        object LinkInfo { get; }
        event EventHandler OnSystemInvisible;
        event EventHandler OnSystemInaccessible;
    }

    public interface IHilDeviceHandle : ICommonDeviceHandle
    {
    }

    public interface IRpDeviceHandle : ICommonDeviceHandle
    {
        string TopologyId { get; }
        bool RestrictAccess(Constants.RpAccessRestriction restriction);
    }

    public interface IHWTopology
    {
        event EventHandler TopologyChanged;
    }

    public interface IDeviceListProvider
    {
        event NewDeviceDetectedEventHandler OnNewDeviceDetected;
    }

    public interface IDeviceListProviderSingleton
    {
        IDeviceListProvider Instance { get; }
    }

    /// <summary>The host's side of the device list: devices come and go through Connect and Disconnect.</summary>
    public static class DeviceList
    {
        private static readonly Provider s_provider = new Provider();
        private static readonly Dictionary<uint, DeviceHandle> s_devices = new Dictionary<uint, DeviceHandle>();

        /// <summary>
        /// Announces a device (HIL or RapidPro/PSSC) whose hardware is the Hardware section of
        /// <paramref name="hardwareFile"/> (a project or topology file; null = no modules). Announcing a connected
        /// serial number again replaces its hardware and raises the inventory's TopologyChanged.
        /// </summary>
        public static ICommonDeviceHandle Connect(uint serialNumber, bool isHil, string name, string ipAddress, string hardwareFile, bool firmwareUpdateRequired = false)
        {
            IList roots = hardwareFile == null ? new ArrayList() : ProjectFile.ReadTopology(hardwareFile, ComponentType.Hardware);
            if (roots == null)
            {
                throw new ArgumentException("No hardware topology in " + hardwareFile);
            }
            DeviceHandle known;
            if (s_devices.TryGetValue(serialNumber, out known))
            {
                known.Device.SetHardware(roots);
                return known;
            }
            DeviceInventory inventory = new DeviceInventory(name, roots);
            inventory.UpdateRequired = firmwareUpdateRequired;
            DeviceHandle handle = isHil ? new HilDeviceHandle(serialNumber, inventory, ipAddress) : new RpDeviceHandle(serialNumber, inventory, ipAddress);
            s_devices[serialNumber] = handle;
            s_provider.Raise(handle);
            return handle;
        }

        /// <summary>Removes a device: it goes offline and its handle raises OnSystemInvisible.</summary>
        public static bool Disconnect(uint serialNumber)
        {
            DeviceHandle handle;
            if (!s_devices.TryGetValue(serialNumber, out handle))
            {
                return false;
            }
            s_devices.Remove(serialNumber);
            handle.Device.SetOnline(false);
            handle.RaiseInvisible();
            return true;
        }

        private sealed class Provider : IDeviceListProvider
        {
            public event NewDeviceDetectedEventHandler OnNewDeviceDetected;

            public void Raise(ICommonDeviceHandle handle)
            {
                if (OnNewDeviceDetected != null)
                {
                    OnNewDeviceDetected(this, new DeviceDetectedEventArgs(handle));
                }
            }
        }

        private sealed class Singleton : IDeviceListProviderSingleton
        {
            public IDeviceListProvider Instance
            {
                get { return s_provider; }
            }
        }
    }

    internal class DeviceHandle : ICommonDeviceHandle
    {
        public DeviceHandle(uint serialNumber, DeviceInventory inventory, string ipAddress)
        {
            SerialNumber = serialNumber;
            Device = inventory;
            LinkInfo = new Ipv4Info(ipAddress);
            Match number = Regex.Match(inventory.Name ?? string.Empty, @"^DS(\d+)", RegexOptions.IgnoreCase);
            DsNumber = number.Success ? uint.Parse(number.Groups[1].Value) : 0;
        }

        public event EventHandler OnSystemInvisible;
        public event EventHandler OnSystemInaccessible;

        public uint SerialNumber { get; private set; }
        public uint DsNumber { get; private set; }
        public DeviceInventory Device { get; private set; }
        public IHardwareItem Inventory { get { return Device; } }
        public object LinkInfo { get; private set; }

        public void RaiseInvisible()
        {
            if (OnSystemInaccessible != null)
            {
                OnSystemInaccessible(this, EventArgs.Empty);
            }
            if (OnSystemInvisible != null)
            {
                OnSystemInvisible(this, EventArgs.Empty);
            }
        }
    }

    internal sealed class HilDeviceHandle : DeviceHandle, IHilDeviceHandle
    {
        public HilDeviceHandle(uint serialNumber, DeviceInventory inventory, string ipAddress)
            : base(serialNumber, inventory, ipAddress)
        {
        }
    }

    internal sealed class RpDeviceHandle : DeviceHandle, IRpDeviceHandle
    {
        public RpDeviceHandle(uint serialNumber, DeviceInventory inventory, string ipAddress)
            : base(serialNumber, inventory, ipAddress)
        {
        }

        public string TopologyId
        {
            get { return Device.Roots.Count > 0 ? ((ITreeItem)Device.Roots[0]).Name : string.Empty; }
        }

        public bool RestrictAccess(Constants.RpAccessRestriction restriction)
        {
            if (!Device.Online)
            {
                return false;
            }
            Device.Restriction = restriction;
            return true;
        }
    }

    /// <summary>A device's hardware: its module tree, its online state and the configuration written to it.</summary>
    internal sealed class DeviceInventory : ComAccess.IHardwareItem, IHWTopology
    {
        public DeviceInventory(string name, IList roots)
        {
            Name = name;
            Roots = roots;
            Online = true;
            Stored = new Dictionary<string, ChannelState>();
        }

        public event EventHandler TopologyChanged;
        public event EventHandler OnlineChanged;

        public string Name { get; private set; }
        public bool UpdateRequired { get; set; }
        public bool Online { get; private set; }
        public IList Roots { get; private set; }
        public Constants.RpAccessRestriction Restriction { get; set; }
        public Dictionary<string, ChannelState> Stored { get; private set; }

        public void SetHardware(IList roots)
        {
            Roots = roots;
            Stored.Clear();
            if (TopologyChanged != null)
            {
                TopologyChanged(this, EventArgs.Empty);
            }
        }

        public void SetOnline(bool online)
        {
            Online = online;
            if (OnlineChanged != null)
            {
                OnlineChanged(this, EventArgs.Empty);
            }
        }
    }

    internal sealed class ChannelState
    {
        public bool Used;
        public Dictionary<string, IConsistentValue> Values;
    }
}

namespace torneTec.HostCoreServer.DeviceListProvider.ComAccess
{
    public interface IHardwareItem : HWSystem.IHardwareItem
    {
    }
}
