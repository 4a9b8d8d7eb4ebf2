// Stand-in for the system configuration of torneTec.HostCoreServer.SystemConfiguration (the host core's in-memory
// project): components, blocks and working views, with the change events the plug-in subscribes to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using torneTec.HostCoreServer.ApplicationFrame;
using torneTec.HostCoreServer.HWSystem;
using torneTec.HostCoreServer.SystemConfiguration.HwResourceManagement;

namespace torneTec.HostCoreServer.SystemConfiguration
{
    internal sealed class HostSystemConfiguration : ISystemConfiguration, IHwResourceManagement, IRequirements
    {
        private readonly TopologyComponent[] components;
        private readonly List<IBlock> blocks = new List<IBlock>();
        private readonly List<IArrangement> arrangements = new List<IArrangement>();
        private int lastId;

        public HostSystemConfiguration(int applicationType, string directory)
        {
            ApplicationType = applicationType;
            Directory = directory;
            Application = new CoreApplication();
            Model = new ModelComponent(this);
            components = new TopologyComponent[]
            {
                new TopologyComponent(this, "DeviceSimulation", ComponentType.DeviceSimulation),
                Model,
                new TopologyComponent(this, "ExternalWiring", ComponentType.ExternalWiring),
                new HardwareComponent(this)
            };
        }

        public event EventHandler<TreesChangedEventArgs> TreesChanged;
        public event EventHandler<ArrangementsChangedEventArgs> ArrangementsChanged;
        public event EventHandler<BlockChangedEventArgs> BlockChanged;
        public event EventHandler<ConfigurationElementsChangedEventArgs> ConfigurationElementsChanged;

        public int ApplicationType { get; private set; }
        public string Directory { get; private set; }
        public CoreApplication Application { get; private set; }
        public ModelComponent Model { get; private set; }
        public IEnumerable<TopologyComponent> Components { get { return components; } }
        public ICollection<IBlock> Blocks { get { return blocks.AsReadOnly(); } }
        public IHwResourceManagement HwResourceManagement { get { return this; } }
        public IRequirements Requirements { get { return this; } }

        public bool ConfigurationExists
        {
            get { return blocks.Count > 0 || Array.Exists(components, c => c.TreeRoots.Count > 0); }
        }

        public IBlock GetOwningBlock(IChannelRequest channelRequest)
        {
            ChannelRequest request = channelRequest as ChannelRequest;
            return request == null ? null : request.Owner;
        }

        public ISystemConfigurationComponent GetComponent(ComponentType componentType)
        {
            return Array.Find(components, c => c.Type == componentType);
        }

        public ICollection<IArrangement> GetArrangements()
        {
            return arrangements.AsReadOnly();
        }

        public IArrangement GetArrangementByName(string name)
        {
            return arrangements.Find(a => a.Name == name);
        }

        /// <summary>Creates a working view; an empty or taken name gets a free one ("Working View", "Working View (2)", ...).</summary>
        public IArrangement CreateArrangement(string name)
        {
            string baseName = string.IsNullOrEmpty(name) ? "Working View" : name;
            string unique = baseName;
            for (int i = 2; GetArrangementByName(unique) != null; i++)
            {
                unique = baseName + " (" + i + ")";
            }
            Arrangement arrangement = new Arrangement(this, unique);
            arrangements.Add(arrangement);
            OnArrangementsChanged(arrangement, null, null);
            return arrangement;
        }

        public void DeleteArrangement(IArrangement arrangement)
        {
            if (arrangements.Remove(arrangement))
            {
                OnArrangementsChanged(null, arrangement, null);
            }
        }

        public bool ExportFile(string fileType, string path, bool complete)
        {
            return Export(path, complete ? null : (TopologyComponent)GetComponent(ComponentType.Hardware), null);
        }

        public bool ExportSignalChain(string file, string exportType, ISteerer steerer)
        {
            return Export(file, null, steerer);
        }

        public bool ExportTopology(ITopologyComponent component, string file, string exportType, ISteerer steerer)
        {
            return Export(file, (TopologyComponent)component, steerer);
        }

        public bool ImportTopology(ITopologyComponent component, string file, string importType, ISteerer steerer)
        {
            IList roots = component.ReadTopologyFile(file);
            if (roots == null)
            {
                if (steerer != null)
                {
                    steerer.Error(null, "ImportFailed", file);
                }
                return false;
            }
            foreach (ITreeItem root in roots)
            {
                component.AddToTopology(root);
            }
            return true;
        }

        private bool Export(string file, TopologyComponent component, ISteerer steerer)
        {
            try
            {
                ProjectFile.Save(file, this, component);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is XmlException)
            {
                if (steerer != null)
                {
                    steerer.Error(null, "ExportFailed", file, e.Message);
                }
                return false;
            }
        }

        /// <summary>The block of a tree item; an item without one gets a new block.</summary>
        internal IBlock BlockFor(ITreeItem item)
        {
            if (item.ExistingBlocks.Count > 0)
            {
                return item.ExistingBlocks[0];
            }
            TreeItem own = item as TreeItem;
            if (own == null)
            {
                return null;
            }
            Block block = new Block(own.Name, own);
            own.Blocks.Add(block);
            AddBlocks(new IBlock[] { block });
            return block;
        }

        internal IBlock FindBlock(string name)
        {
            return blocks.Find(b => b.Name == name);
        }

        internal void AddBlocks(IEnumerable<IBlock> added)
        {
            List<IBlock> created = new List<IBlock>();
            foreach (Block block in added)
            {
                if (!blocks.Contains(block))
                {
                    block.Id = (++lastId).ToString();
                    block.Configuration = this;
                    blocks.Add(block);
                    created.Add(block);
                }
            }
            Resolve();
            if (created.Count > 0)
            {
                OnElementsChanged(created, null);
            }
        }

        internal void RemoveBlocks(IEnumerable<IBlock> removed)
        {
            List<IBlock> deleted = new List<IBlock>();
            foreach (Block block in removed)
            {
                if (!blocks.Remove(block))
                {
                    continue;
                }
                deleted.Add(block);
                block.Configuration = null;
                foreach (Port port in block.PortList)
                {
                    foreach (Port other in port.Connections)
                    {
                        other.Connections.Remove(port);
                    }
                    port.Connections.Clear();
                }
                foreach (Arrangement arrangement in arrangements)
                {
                    arrangement.Drop(block);
                }
            }
            if (deleted.Count > 0)
            {
                OnElementsChanged(null, deleted);
            }
        }

        /// <summary>Connects ports and assigns channel requests named by path ("Block/Port", "Module/Channel").</summary>
        private void Resolve()
        {
            foreach (Block block in blocks)
            {
                foreach (Port port in block.PortList)
                {
                    if (port.ConnectTo == null)
                    {
                        continue;
                    }
                    List<string> open = new List<string>();
                    foreach (string path in port.ConnectTo.Split(';'))
                    {
                        Port other = (Port)Find(path, b => b.Ports);
                        if (other == null)
                        {
                            open.Add(path);
                        }
                        else if (!port.Connections.Contains(other))
                        {
                            port.Connections.Add(other);
                            other.Connections.Add(port);
                        }
                    }
                    port.ConnectTo = open.Count > 0 ? string.Join(";", open) : null;
                }
                foreach (ChannelRequest request in block.Requests)
                {
                    if (request.ChannelPath != null)
                    {
                        request.Channel = Find(request.ChannelPath, b => b.SubBlocks) as IChannel;
                        if (request.Channel != null)
                        {
                            request.ChannelPath = null;
                            request.Channel.IsUsed = true;
                        }
                    }
                }
            }
        }

        private ISignalChainElement Find<T>(string path, Func<IBlock, IList<T>> parts) where T : ISignalChainElement
        {
            int slash = path.LastIndexOf('/');
            IBlock block = slash < 0 ? null : FindBlock(path.Substring(0, slash));
            if (block != null)
            {
                foreach (T part in parts(block))
                {
                    if (part.Name == path.Substring(slash + 1))
                    {
                        return part;
                    }
                }
            }
            return null;
        }

        internal void OnTreesChanged(ISystemConfigurationComponent component, ICollection<ITreeItem> trees, TreeModification modification)
        {
            if (TreesChanged != null)
            {
                TreesChanged(this, new TreesChangedEventArgs(component, trees, modification));
            }
            Application.RaiseConfigurationDirty();
        }

        internal void OnArrangementsChanged(IArrangement created, IArrangement deleted, IArrangement renamed)
        {
            if (ArrangementsChanged != null)
            {
                ArrangementsChanged(this, new ArrangementsChangedEventArgs(Listed(created), Listed(deleted), Listed(renamed)));
            }
            Application.RaiseConfigurationDirty();
        }

        internal void OnBlockChanged()
        {
            if (BlockChanged != null)
            {
                BlockChanged(this, new BlockChangedEventArgs());
            }
            Application.RaiseConfigurationDirty();
        }

        internal void OnElementsChanged(IList created, IList deleted)
        {
            if (ConfigurationElementsChanged != null)
            {
                ConfigurationElementsChanged(this, new ConfigurationElementsChangedEventArgs(created ?? new IBlock[0], deleted ?? new IBlock[0], new IPort[0], new IPort[0]));
            }
            Application.RaiseConfigurationDirty();
        }

        private static ICollection<IArrangement> Listed(IArrangement arrangement)
        {
            return arrangement == null ? new IArrangement[0] : new IArrangement[] { arrangement };
        }
    }
}
