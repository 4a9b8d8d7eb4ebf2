// Stand-in for torneTec.HostCoreServer.SystemConfiguration (the host core's system configuration): the interfaces
// of the configuration, its components, elements and events as the plug-in and the HCSAccess stand-in use them.
using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem;
using torneTec.HostCoreServer.SystemConfiguration.HwResourceManagement;

namespace torneTec.HostCoreServer.SystemConfiguration
{
    public enum ComponentType
    {
        Model,
        DeviceSimulation,
        ExternalWiring,
        Hardware
    }

    public enum TreeModification
    {
        TreeItemAdded,
        TreeItemRemoved,
        TreeArranged
    }

    public interface ISystemConfiguration
    {
        event EventHandler<TreesChangedEventArgs> TreesChanged;
        event EventHandler<ArrangementsChangedEventArgs> ArrangementsChanged;
        event EventHandler<BlockChangedEventArgs> BlockChanged;
        event EventHandler<ConfigurationElementsChangedEventArgs> ConfigurationElementsChanged;
        bool ConfigurationExists { get; }
        ICollection<IBlock> Blocks { get; }
        IHwResourceManagement HwResourceManagement { get; }
        ISystemConfigurationComponent GetComponent(ComponentType componentType);
        ICollection<IArrangement> GetArrangements();
        IArrangement GetArrangementByName(string name);
        IArrangement CreateArrangement(string name);
        void DeleteArrangement(IArrangement arrangement);
        bool ExportFile(string fileType, string path, bool complete);
        bool ExportSignalChain(string file, string exportType, ISteerer steerer);
        bool ExportTopology(ITopologyComponent component, string file, string exportType, ISteerer steerer);
        bool ImportTopology(ITopologyComponent component, string file, string importType, ISteerer steerer);
    }

    public interface ISystemConfigurationComponent
    {
        string Name { get; }
        IList TreeRoots { get; }
    }

    public interface ITreeItem
    {
        string Name { get; }
        ITreeItem Parent { get; }
        IList<ITreeItem> SubTreeItems { get; }
        IDictionary<string, IConsistentValue> Properties { get; }
        IList<IBlock> ExistingBlocks { get; }
    }

    public interface ISignalChainElement
    {
        string Name { get; }
    }

    public interface ISubBlock : ISignalChainElement
    {
        ISubBlock ParentBlock { get; }
        IList<ISubBlock> SubBlocks { get; }
        IDictionary<string, IConsistentValue> ConfigData { get; }
    }

    public interface IBlock : ISubBlock
    {
        string Id { get; }
        ITreeItem TreeItem { get; }
        int BlockState { get; }
        IList<IPort> Ports { get; }
        IList<IChannelRequest> ChannelRequests { get; }
    }

    public interface IChannel : ISubBlock
    {
        bool IsUsed { get; set; }
    }

    public interface IPort : ISignalChainElement
    {
        ISignalChainElement Parent { get; }
        IBlock MainBlock { get; }
        IList<IPort> ConnectedPorts { get; }
    }

    public interface IArrangementGroup
    {
    }

    public interface IArrangement : IArrangementGroup
    {
        string Name { get; set; }
        IList<ISignalChainElement> Elements { get; }
        string GetHierarchicalName();
        void Add(IEnumerable<object> elements);
        void Remove(IEnumerable<object> elements);
    }

    public interface IMessageParameters
    {
    }

    public interface IComparisonManager
    {
        void OpenComponent(ISystemConfigurationComponent component, string ModuleName, int MainModuleNumber, int SubModuleNumber);
        void CloseComponent(ISystemConfigurationComponent component);
        string OpenContext(IMessageParameters msg, string moduleName, int mainModuleNumber, int subModuleNumber);
        void CloseContext(string contextId);
        void AddMessage(IMessageParameters msg);
        void OpenMatch(IBlock block);
        void CloseMatch(IBlock block);
        void OpenMissing(IPort port);
        void CloseMissing(IPort port);
        void OpenMissing(IBlock block);
        void CloseMissing(IBlock block);
        void DifferenceFound(IConsistentValue config, IConsistentValue referenceBlock);
    }

    public interface IConfigurationCompare
    {
        bool Match(string file, int applicationType, ref object exInfo);
    }

    public class SystemConfigComparerFactory
    {
        public IConfigurationCompare GetConfigurationComparer()
        {
            return new ApplicationTypeComparer();
        }
    }

    public class TreesChangedEventArgs : EventArgs
    {
        private readonly TreeModification modification;

        public TreesChangedEventArgs(ISystemConfigurationComponent component, ICollection<ITreeItem> modifiedTrees, TreeModification modification)
        {
            Component = component;
            ModifiedTrees = modifiedTrees;
            this.modification = modification;
        }

        public ISystemConfigurationComponent Component { get; private set; }

        public ICollection<ITreeItem> ModifiedTrees { get; private set; }

        public TreeModification GetModificationType(ITreeItem treeItem)
        {
            return modification;
        }
    }

    public class ArrangementsChangedEventArgs : EventArgs
    {
        public ArrangementsChangedEventArgs(ICollection<IArrangement> created, ICollection<IArrangement> deleted, ICollection<IArrangement> renamed)
        {
            CreatedArrangements = created;
            DeletedArrangements = deleted;
            RenamedArrangements = renamed;
        }

        public ICollection<IArrangement> CreatedArrangements { get; private set; }
        public ICollection<IArrangement> DeletedArrangements { get; private set; }
        public ICollection<IArrangement> RenamedArrangements { get; private set; }
        public IEnumerable<IArrangementGroup> Created { get { return CreatedArrangements; } }
        public IEnumerable<IArrangementGroup> Deleted { get { return DeletedArrangements; } }
        public IEnumerable<IArrangementGroup> Renamed { get { return RenamedArrangements; } }
    }

    public class BlockChangedEventArgs : EventArgs
    {
    }

    public class ConfigurationElementsChangedEventArgs : EventArgs
    {
        public ConfigurationElementsChangedEventArgs(IList createdBlocks, IList deletedBlocks, IList addedPorts, IList removedPorts)
        {
            CreatedBlocks = createdBlocks;
            DeletedBlocks = deletedBlocks;
            AddedPorts = addedPorts;
            RemovedPorts = removedPorts;
        }

        public IList CreatedBlocks { get; private set; }
        public IList DeletedBlocks { get; private set; }
        public IList AddedPorts { get; private set; }
        public IList RemovedPorts { get; private set; }
    }
}

namespace torneTec.HostCoreServer.SystemConfiguration.HwResourceManagement
{
    public interface IChannelRequest
    {
        string Name { get; }
        IChannel Channel { get; }
    }

    public interface IHwResourceManagement
    {
        IRequirements Requirements { get; }
    }

    public interface IRequirements
    {
        IBlock GetOwningBlock(IChannelRequest channelRequest);
    }
}
