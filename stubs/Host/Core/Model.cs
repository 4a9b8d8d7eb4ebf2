// Stand-in for the element classes of torneTec.HostCoreServer.SystemConfiguration (the host core's configuration
// model): tree items, blocks, channels, ports, channel requests and working views (arrangements), and the properties the
// core shows of tree items and channels.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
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

    [TypeDescriptionProvider(typeof(ElementDescriptionProvider))]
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

        /// <summary>A value of the item changed: its blocks changed.</summary>
        public void OnChanged()
        {
            foreach (Block block in Blocks)
            {
                if (block.Configuration != null)
                {
                    block.Configuration.OnBlockChanged();
                }
            }
        }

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

    [TypeDescriptionProvider(typeof(ElementDescriptionProvider))]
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
                    OnChanged();
                }
            }
        }

        /// <summary>A value of the channel changed: its module changed.</summary>
        public void OnChanged()
        {
            if (module.Configuration != null)
            {
                module.Configuration.OnBlockChanged();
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

    /// <summary>
    /// The properties the core shows of a tree item or a channel (property configurator): Name, Description (editable), the
    /// other values of its project data (slot, layer, unit ...; read-only), for a channel Used (editable) and for a
    /// module its channels.
    /// </summary>
    internal sealed class ElementDescriptionProvider : TypeDescriptionProvider
    {
        private const string DescriptionKey = @"Info\Description";

        public ElementDescriptionProvider()
            : base(TypeDescriptor.GetProvider(typeof(object)))
        {
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            ICustomTypeDescriptor parent = base.GetTypeDescriptor(objectType, instance);
            return instance == null ? parent : new Descriptor(parent, Properties(instance));
        }

        private static PropertyDescriptorCollection Properties(object element)
        {
            TreeItem item = element as TreeItem;
            ChannelBlock channel = element as ChannelBlock;
            IDictionary<string, IConsistentValue> values = item != null ? item.Properties : channel.ConfigData;
            Action changed = item != null ? (Action)item.OnChanged : channel.OnChanged;
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>
            {
                new ValueProperty("Name", typeof(string), () => element.ToString(), null),
                new ValueProperty("Description", typeof(string), () => Text(values, DescriptionKey), value =>
                {
                    values[DescriptionKey] = new ConsistentValue(value);
                    changed();
                })
            };
            foreach (string key in values.Keys.Where(k => k != DescriptionKey).ToList())
            {
                properties.Add(new ValueProperty(key.Substring(key.LastIndexOf('\\') + 1), typeof(string), () => Text(values, key), null));
            }
            if (channel != null)
            {
                properties.Add(new ValueProperty("Used", typeof(bool), () => channel.IsUsed, value => channel.IsUsed = (bool)value));
            }
            foreach (ISubBlock sub in item == null ? new ISubBlock[0] : item.ExistingBlocks.SelectMany(b => b.SubBlocks))
            {
                properties.Add(new ValueProperty(sub.Name, typeof(object), () => sub, null,
                    new TypeConverterAttribute(typeof(ExpandableObjectConverter)), new CategoryAttribute("Channels")));
            }
            return new PropertyDescriptorCollection(properties.ToArray(), true);
        }

        private static string Text(IDictionary<string, IConsistentValue> values, string key)
        {
            IConsistentValue value;
            return values.TryGetValue(key, out value) ? value.ToString() : string.Empty;
        }

        private sealed class Descriptor : CustomTypeDescriptor
        {
            private readonly PropertyDescriptorCollection properties;

            public Descriptor(ICustomTypeDescriptor parent, PropertyDescriptorCollection properties)
                : base(parent)
            {
                this.properties = properties;
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return properties;
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                return properties;
            }
        }

        private sealed class ValueProperty : PropertyDescriptor
        {
            private readonly Type type;
            private readonly Func<object> get;
            private readonly Action<object> set;

            public ValueProperty(string name, Type type, Func<object> get, Action<object> set, params Attribute[] attributes)
                : base(name, attributes)
            {
                this.type = type;
                this.get = get;
                this.set = set;
            }

            public override Type ComponentType { get { return typeof(object); } }
            public override bool IsReadOnly { get { return set == null; } }
            public override Type PropertyType { get { return type; } }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                return get();
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                set(value);
                OnValueChanged(component, EventArgs.Empty);
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
