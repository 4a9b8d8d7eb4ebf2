// Stand-in for the element classes of torneTec.HostCoreServer.SystemConfiguration (the host core's configuration
// model): tree items, blocks, channels, ports, channel requests and working views (arrangements).
using System;
using System.Collections.Generic;
using System.Globalization;
using torneTec.HostCoreServer.SystemConfiguration.HwResourceManagement;

namespace torneTec.HostCoreServer.SystemConfiguration
{
    internal sealed class ConsistentValue : IConsistentValue
    {
        public ConsistentValue(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }

        public override string ToString()
        {
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    internal sealed class Message : IMessageParameters
    {
        private readonly string text;

        public Message(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }

    internal sealed class TreeItem : ITreeItem
    {
        public readonly List<ITreeItem> Children = new List<ITreeItem>();
        public readonly List<IBlock> Blocks = new List<IBlock>();
        private readonly Dictionary<string, IConsistentValue> properties = new Dictionary<string, IConsistentValue>();

        public TreeItem(string name, ITreeItem parent, string kind)
        {
            Name = name;
            Parent = parent;
            Kind = kind;
        }

        public string Name { get; private set; }
        public ITreeItem Parent { get; private set; }
        public string Kind { get; private set; }
        public IList<ITreeItem> SubTreeItems { get { return Children.AsReadOnly(); } }
        public IDictionary<string, IConsistentValue> Properties { get { return properties; } }
        public IList<IBlock> ExistingBlocks { get { return Blocks.AsReadOnly(); } }

        public override string ToString()
        {
            return Name;
        }
    }

    internal sealed class Block : IBlock
    {
        public readonly List<ISubBlock> Channels = new List<ISubBlock>();
        public readonly List<IPort> PortList = new List<IPort>();
        public readonly List<IChannelRequest> Requests = new List<IChannelRequest>();
        private readonly Dictionary<string, IConsistentValue> configData = new Dictionary<string, IConsistentValue>();

        public Block(string name, ITreeItem treeItem)
        {
            Name = name;
            TreeItem = treeItem;
        }

        public HostSystemConfiguration Configuration { get; set; }
        public string Name { get; private set; }
        public string Id { get; set; }
        public ITreeItem TreeItem { get; private set; }
        public int BlockState { get; set; }
        public ISubBlock ParentBlock { get { return null; } }
        public IList<ISubBlock> SubBlocks { get { return Channels.AsReadOnly(); } }
        public IDictionary<string, IConsistentValue> ConfigData { get { return configData; } }
        public IList<IPort> Ports { get { return PortList.AsReadOnly(); } }
        public IList<IChannelRequest> ChannelRequests { get { return Requests.AsReadOnly(); } }

        public override string ToString()
        {
            return Name;
        }
    }

    internal sealed class ChannelBlock : IChannel
    {
        private readonly Block module;
        private readonly Dictionary<string, IConsistentValue> configData = new Dictionary<string, IConsistentValue>();
        private bool used;

        public ChannelBlock(string name, Block module, bool used)
        {
            Name = name;
            this.module = module;
            this.used = used;
        }

        public string Name { get; private set; }
        public ISubBlock ParentBlock { get { return module; } }
        public IList<ISubBlock> SubBlocks { get { return new ISubBlock[0]; } }
        public IDictionary<string, IConsistentValue> ConfigData { get { return configData; } }
        public string Path { get { return module.Name + "/" + Name; } }

        public bool IsUsed
        {
            get { return used; }
            set
            {
                if (used != value)
                {
                    used = value;
                    if (module.Configuration != null)
                    {
                        module.Configuration.OnBlockChanged();
                    }
                }
            }
        }

        /// <summary>Takes over a state read back from a device, without an event.</summary>
        public void Apply(bool isUsed, IDictionary<string, IConsistentValue> values)
        {
            used = isUsed;
            configData.Clear();
            foreach (KeyValuePair<string, IConsistentValue> pair in values)
            {
                configData.Add(pair.Key, pair.Value);
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    internal sealed class Port : IPort
    {
        public readonly List<IPort> Connections = new List<IPort>();

        public Port(string name, Block block)
        {
            Name = name;
            MainBlock = block;
        }

        public string Name { get; private set; }
        public IBlock MainBlock { get; private set; }
        public ISignalChainElement Parent { get { return MainBlock; } }
        public IList<IPort> ConnectedPorts { get { return Connections; } }
        public string ConnectTo { get; set; }
        public string Path { get { return MainBlock.Name + "/" + Name; } }

        public override string ToString()
        {
            return Name;
        }
    }

    internal sealed class ChannelRequest : IChannelRequest
    {
        public ChannelRequest(string name, Block owner)
        {
            Name = name;
            Owner = owner;
        }

        public string Name { get; private set; }
        public Block Owner { get; private set; }
        public IChannel Channel { get; set; }
        public string ChannelPath { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    internal sealed class Arrangement : IArrangement
    {
        private readonly HostSystemConfiguration configuration;
        private readonly List<ISignalChainElement> elements = new List<ISignalChainElement>();
        private string name;

        public Arrangement(HostSystemConfiguration configuration, string name)
        {
            this.configuration = configuration;
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    configuration.OnArrangementsChanged(null, null, this);
                }
            }
        }

        public IList<ISignalChainElement> Elements { get { return elements.AsReadOnly(); } }

        public string GetHierarchicalName()
        {
            return name;
        }

        /// <summary>Adds blocks, channels and ports; a tree item brings its block (one is created when it has none).</summary>
        public void Add(IEnumerable<object> items)
        {
            bool changed = false;
            foreach (object item in items)
            {
                ISignalChainElement element = item is ITreeItem ? configuration.BlockFor((ITreeItem)item) : item as ISignalChainElement;
                if (element != null && !elements.Contains(element))
                {
                    elements.Add(element);
                    changed = true;
                }
            }
            if (changed)
            {
                configuration.OnElementsChanged(null, null);
            }
        }

        public void Remove(IEnumerable<object> items)
        {
            bool changed = false;
            foreach (object item in items)
            {
                changed |= elements.Remove(item as ISignalChainElement);
            }
            if (changed)
            {
                configuration.OnElementsChanged(null, null);
            }
        }

        public void Drop(IBlock block)
        {
            elements.RemoveAll(e => e == block || (e is IPort && ((IPort)e).MainBlock == block) || (e is ISubBlock && ((ISubBlock)e).ParentBlock == block));
        }

        public override string ToString()
        {
            return name;
        }
    }
}
