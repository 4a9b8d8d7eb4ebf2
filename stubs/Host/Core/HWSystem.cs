// Stand-in for torneTec.HostCoreServer.HWSystem (the host core's hardware system): topology components, hardware
// configuration download/upload, processor state and the comparer factory.
using System;
using System.Collections;
using torneTec.HostCoreServer.SystemConfiguration;
using ComAccessHardwareItem = torneTec.HostCoreServer.DeviceListProvider.ComAccess.IHardwareItem;

namespace torneTec.HostCoreServer.HWSystem
{
    public enum ProcessorState
    {
        notSet,
        modeIdle
    }

    public enum HWTCompatibility
    {
        IdenticalHardware,
        AdditionlHardwareArePresent,
        RequestedHardwareArePresentButPartlyUnused,
        FullMismatch
    }

    public class HWSystemProgressEventArgs : EventArgs
    {
        public HWSystemProgressEventArgs(int progress)
        {
            Progress = progress;
        }

        public int Progress { get; private set; }
    }

    public delegate void HardwareProgressEventHandler(object source, HWSystemProgressEventArgs args);

    public interface IHardwareItem
    {
        string Name { get; }
        bool UpdateRequired { get; }
    }

    public interface ITopologyComponent : ISystemConfigurationComponent
    {
        IList ReadTopologyFile(string path);
        void AddToTopology(ITreeItem item);
        void ClearTopology();
        void WriteTopologyFile(string path);
        void CheckCompatibility(IList readList, IComparisonManager manager);
    }

    public interface ITopologySetter
    {
        void SetTopology(ComAccessHardwareItem hardware);
        void RemoveTopology();
    }

    public interface IHardwareConfig
    {
        void ReadConfiguration();
        void WriteConfiguration();
    }

    public interface IHardwareSystem
    {
        void ReadConfiguration(object dataSource);
        void WriteConfiguration(object dataSource);
    }

    public interface IHWSystem
    {
        event HardwareProgressEventHandler Progress;
    }

    public interface IComHWSystem
    {
        object Topology { get; }
    }

    public interface IComTopology
    {
        bool Online { get; }
        ProcessorState ReadProcessorMode();
    }

    public interface IApplicationCompare
    {
        bool Match(object file, int applicationType);
    }

    public interface ISmartHilCompare
    {
        void CheckCompatibility(ISystemConfigurationComponent component, ComAccessHardwareItem inventory, IComparisonManager manager);
    }

    public interface ITopologyApplicationCompare
    {
        HWTCompatibility CheckCompatibility2(ISystemConfigurationComponent component, ComAccessHardwareItem inventory, IComparisonManager manager);
    }

    public interface ITopologyEqualCompare
    {
        bool MatchTreeRoot(ITreeItem treeRoot, ComAccessHardwareItem inventory);
    }

    public class ComparerFactory
    {
        public IApplicationCompare GetApplicationComparer()
        {
            return new ApplicationTypeComparer();
        }

        public ISmartHilCompare GetSmartHilComparer()
        {
            return new HardwareComparer();
        }

        public ITopologyApplicationCompare GetTopologyApplicationComparer()
        {
            return new HardwareComparer();
        }

        public ITopologyEqualCompare GetTopologyEqualComparer()
        {
            return new HardwareComparer();
        }
    }
}
