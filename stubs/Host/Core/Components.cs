// Stand-in for the topology components of torneTec.HostCoreServer.HWSystem (the host core's device, model,
// external wiring and hardware topologies): trees read from and written to topology files, the model actions and
// the hardware system that downloads its channel configuration to the assigned device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using torneTec.HostCoreServer.DeviceListProvider;
using torneTec.HostCoreServer.HWSystem;
using torneTec.HostCoreServer.HWSystem.Configuration.Action;
using ComAccessHardwareItem = torneTec.HostCoreServer.DeviceListProvider.ComAccess.IHardwareItem;

namespace torneTec.HostCoreServer.SystemConfiguration
{
    internal class TopologyComponent : ITopologyComponent
    {
        protected readonly HostSystemConfiguration Configuration;
        private readonly List<ITreeItem> roots = new List<ITreeItem>();

        public TopologyComponent(HostSystemConfiguration configuration, string name, ComponentType type)
        {
            Configuration = configuration;
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }
        public ComponentType Type { get; private set; }
        public IList TreeRoots { get { return roots.AsReadOnly(); } }

        public IList ReadTopologyFile(string path)
        {
            return ProjectFile.ReadTopology(path, Type);
        }

        public void AddToTopology(ITreeItem item)
        {
            roots.Add(item);
            Configuration.AddBlocks(BlocksOf(new ITreeItem[] { item }));
            Configuration.OnTreesChanged(this, new ITreeItem[] { item }, TreeModification.TreeItemAdded);
        }

        public void ClearTopology()
        {
            if (roots.Count == 0)
            {
                return;
            }
            ITreeItem[] removed = roots.ToArray();
            roots.Clear();
            Configuration.RemoveBlocks(BlocksOf(removed));
            Configuration.OnTreesChanged(this, removed, TreeModification.TreeItemRemoved);
        }

        public void WriteTopologyFile(string path)
        {
            ProjectFile.Save(path, Configuration, this);
        }

        public void CheckCompatibility(IList readList, IComparisonManager manager)
        {
            HardwareComparer.Compare(this, roots, readList ?? new ArrayList(), manager);
        }

        protected List<IBlock> AllBlocks()
        {
            return BlocksOf(roots);
        }

        protected static List<IBlock> BlocksOf(IEnumerable<ITreeItem> items)
        {
            List<IBlock> blocks = new List<IBlock>();
            foreach (ITreeItem item in items)
            {
                blocks.AddRange(item.ExistingBlocks);
                blocks.AddRange(BlocksOf(item.SubTreeItems));
            }
            return blocks;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    internal sealed class ModelComponent : TopologyComponent, IModelActions
    {
        private string modelPath;
        private string initCommand;

        public ModelComponent(HostSystemConfiguration configuration)
            : base(configuration, "Model", ComponentType.Model)
        {
        }

        public string ReferencedModel
        {
            get { return modelPath ?? string.Empty; }
        }

        public string RelativeModelPath
        {
            get
            {
                string directory = Configuration.Directory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return modelPath != null && modelPath.StartsWith(directory, StringComparison.OrdinalIgnoreCase) ? modelPath.Substring(directory.Length) : ReferencedModel;
            }
        }

        /// <summary>Takes the model path (relative to the project folder) and init command without changing the tree.</summary>
        internal void Load(string path, string command)
        {
            modelPath = string.IsNullOrEmpty(path) ? null : Path.GetFullPath(Path.Combine(Configuration.Directory, path));
            initCommand = command;
        }

        /// <summary>Fails without a model file; a model file with a Model section gives the model's interface anew.</summary>
        public bool AnalyzeModel()
        {
            if (modelPath == null || !File.Exists(modelPath))
            {
                return false;
            }
            IList interfaces = ReadTopologyFile(modelPath);
            if (interfaces != null)
            {
                ClearTopology();
                foreach (ITreeItem item in interfaces)
                {
                    AddToTopology(item);
                }
            }
            return true;
        }

        public void ClearModel()
        {
            Load(null, null);
            ClearTopology();
        }

        public void SetModel(string path, object steerer)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("No model path given.");
            }
            Load(path, null);
            ClearTopology();
            IList interfaces = ReadTopologyFile(modelPath) ?? new ArrayList { new TreeItem(Path.GetFileNameWithoutExtension(modelPath), null, "Item") };
            foreach (ITreeItem item in interfaces)
            {
                AddToTopology(item);
            }
        }

        public string GetModelInitializationCommand()
        {
            return initCommand ?? string.Empty;
        }

        public void SetModelInitializationCommand(string command)
        {
            if (modelPath == null)
            {
                throw new InvalidOperationException("No model is set.");
            }
            initCommand = command;
            Configuration.Application.RaiseConfigurationDirty();
        }
    }

    internal sealed class HardwareComponent : TopologyComponent, ITopologySetter, IHardwareConfig, IHardwareSystem, IHWSystem, IComHWSystem, IComTopology
    {
        private DeviceInventory device;

        public HardwareComponent(HostSystemConfiguration configuration)
            : base(configuration, "HWSystem", ComponentType.Hardware)
        {
        }

        public event HardwareProgressEventHandler Progress;

        /// <summary>The link to the assigned device: online while one is assigned and connected.</summary>
        public object Topology
        {
            get { return this; }
        }

        public bool Online
        {
            get { return device != null && device.Online; }
        }

        public ProcessorState ReadProcessorMode()
        {
            return Online ? ProcessorState.modeIdle : ProcessorState.notSet;
        }

        public void SetTopology(ComAccessHardwareItem hardware)
        {
            if (!((DeviceInventory)hardware).Online)
            {
                throw new InvalidOperationException("The device is not connected.");
            }
            Detach();
            device = (DeviceInventory)hardware;
            device.OnlineChanged += DeviceChanged;
            device.TopologyChanged += DeviceChanged;
            DeviceChanged(device, EventArgs.Empty);
        }

        public void RemoveTopology()
        {
            Detach();
            DeviceChanged(null, EventArgs.Empty);
        }

        public void WriteConfiguration()
        {
            WriteConfiguration(null);
        }

        public void ReadConfiguration()
        {
            ReadConfiguration(null);
        }

        /// <summary>Downloads the state of every channel to the online device, reporting progress per channel.</summary>
        public void WriteConfiguration(object dataSource)
        {
            DeviceInventory target = OnlineDevice();
            List<ChannelBlock> channels = Channels();
            for (int i = 0; i < channels.Count; i++)
            {
                target.Stored[channels[i].Path] = new ChannelState { Used = channels[i].IsUsed, Values = new Dictionary<string, IConsistentValue>(channels[i].ConfigData) };
                RaiseProgress((i + 1) * 100 / channels.Count);
            }
            if (channels.Count == 0)
            {
                RaiseProgress(100);
            }
        }

        /// <summary>Takes back the channel states stored on the online device.</summary>
        public void ReadConfiguration(object dataSource)
        {
            DeviceInventory source = OnlineDevice();
            bool changed = false;
            foreach (ChannelBlock channel in Channels())
            {
                ChannelState state;
                if (source.Stored.TryGetValue(channel.Path, out state))
                {
                    channel.Apply(state.Used, state.Values);
                    changed = true;
                }
            }
            if (changed)
            {
                Configuration.OnBlockChanged();
            }
        }

        private DeviceInventory OnlineDevice()
        {
            if (!Online)
            {
                throw new InvalidOperationException("No device is online for the hardware system.");
            }
            return device;
        }

        private List<ChannelBlock> Channels()
        {
            List<ChannelBlock> channels = new List<ChannelBlock>();
            foreach (IBlock block in AllBlocks())
            {
                foreach (ISubBlock sub in block.SubBlocks)
                {
                    if (sub is ChannelBlock)
                    {
                        channels.Add((ChannelBlock)sub);
                    }
                }
            }
            return channels;
        }

        private void RaiseProgress(int progress)
        {
            if (Progress != null)
            {
                Progress(this, new HWSystemProgressEventArgs(progress));
            }
        }

        private void Detach()
        {
            if (device != null)
            {
                device.OnlineChanged -= DeviceChanged;
                device.TopologyChanged -= DeviceChanged;
                device = null;
            }
        }

        private void DeviceChanged(object sender, EventArgs e)
        {
            Configuration.OnTreesChanged(this, new ITreeItem[0], TreeModification.TreeArranged);
        }
    }
}
