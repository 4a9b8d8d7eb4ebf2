// Stand-in for the host core's project loading (torneTec.HostCoreServer.SystemConfiguration): builds the system
// configuration from a small XML project file of this stand-in's own format and writes it back (see README of the
// stand-ins; samples in example/). SystemConfigurationLoader.Load is called by the stand-in host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using torneTec.ProjectApplicationLib;

namespace torneTec.HostCoreServer.SystemConfiguration
{
    public static class SystemConfigurationLoader
    {
        /// <summary>Loads a project file; its application becomes the active application of the application manager.</summary>
        public static ISystemConfiguration Load(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            XmlElement root = document.DocumentElement;
            HostSystemConfiguration configuration = new HostSystemConfiguration(ProjectFile.ParseApplicationType(root.GetAttribute("application")), Path.GetDirectoryName(Path.GetFullPath(path)));
            foreach (TopologyComponent component in configuration.Components)
            {
                XmlElement section = root[ProjectFile.SectionName(component.Type)];
                if (section != null)
                {
                    foreach (ITreeItem item in ProjectFile.ReadItems(section))
                    {
                        component.AddToTopology(item);
                    }
                }
            }
            XmlElement model = root["Model"];
            if (model != null)
            {
                configuration.Model.Load(model.GetAttribute("path"), model.GetAttribute("init"));
            }
            List<IBlock> functions = new List<IBlock>();
            foreach (XmlElement function in ProjectFile.Elements(root["Functions"], "Function"))
            {
                Block block = new Block(function.GetAttribute("name"), null);
                ProjectFile.ReadParts(function, block);
                functions.Add(block);
            }
            configuration.AddBlocks(functions);
            foreach (XmlElement view in ProjectFile.Elements(root["WorkingViews"], "WorkingView"))
            {
                List<object> blocks = new List<object>();
                foreach (XmlElement block in ProjectFile.Elements(view, "Block"))
                {
                    blocks.Add(configuration.FindBlock(block.GetAttribute("name")));
                }
                configuration.CreateArrangement(view.GetAttribute("name")).Add(blocks);
            }
            DSApplicationManager.Active = new DSApplication(configuration.ApplicationType, configuration.Application);
            return configuration;
        }
    }

    internal static class ProjectFile
    {
        private static readonly Dictionary<string, string> s_valueAttributes = new Dictionary<string, string>
        {
            { "slot", @"Info\Slot" }, { "layer", "Layer" }, { "description", @"Info\Description" }, { "unit", "Unit" }, { "type", "Type" }
        };

        public static string SectionName(ComponentType type)
        {
            switch (type)
            {
                case ComponentType.Model:
                    return "Model";
                case ComponentType.DeviceSimulation:
                    return "Devices";
                case ComponentType.ExternalWiring:
                    return "ExternalWiring";
                default:
                    return "Hardware";
            }
        }

        public static int ParseApplicationType(string text)
        {
            int type;
            return text == "PSSC" ? 2 : text == "HIL" ? 3 : int.TryParse(text, out type) ? type : -1;
        }

        /// <summary>The application type of a project or topology file, -1 when it cannot be read.</summary>
        public static int ReadApplicationType(string path)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(path);
                return ParseApplicationType(document.DocumentElement.GetAttribute("application"));
            }
            catch (Exception e) when (IsFileError(e))
            {
                return -1;
            }
        }

        /// <summary>The trees of a component's section (or of a file whose root is that section); null when unreadable.</summary>
        public static IList ReadTopology(string path, ComponentType type)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(path);
                string name = SectionName(type);
                XmlElement section = document.DocumentElement.Name == name ? document.DocumentElement : document.DocumentElement[name];
                return section == null ? null : ReadItems(section);
            }
            catch (Exception e) when (IsFileError(e))
            {
                return null;
            }
        }

        public static IList ReadItems(XmlElement section)
        {
            ArrayList items = new ArrayList();
            foreach (XmlElement element in Elements(section, null))
            {
                if (element.Name == "Item" || element.Name == "Module")
                {
                    items.Add(ReadItem(element, null));
                }
            }
            return items;
        }

        /// <summary>An Item or Module; a Module, or an Item with ports, is instantiated as a block.</summary>
        private static TreeItem ReadItem(XmlElement element, TreeItem parent)
        {
            TreeItem item = new TreeItem(element.GetAttribute("name"), parent, element.Name);
            ReadValues(element, item.Properties);
            Block block = new Block(item.Name, item);
            int state;
            int.TryParse(element.GetAttribute("state"), out state);
            block.BlockState = state;
            ReadParts(element, block);
            if (element.Name == "Module" || block.PortList.Count > 0)
            {
                item.Blocks.Add(block);
            }
            foreach (XmlElement child in Elements(element, null))
            {
                if (child.Name == "Item" || child.Name == "Module")
                {
                    item.Children.Add(ReadItem(child, item));
                }
            }
            return item;
        }

        public static void ReadParts(XmlElement element, Block block)
        {
            if (block.TreeItem == null)
            {
                ReadValues(element, block.ConfigData);
            }
            foreach (XmlElement port in Elements(element, "Port"))
            {
                block.PortList.Add(new Port(port.GetAttribute("name"), block) { ConnectTo = Attribute(port, "connect") });
            }
            foreach (XmlElement channel in Elements(element, "Channel"))
            {
                ChannelBlock sub = new ChannelBlock(channel.GetAttribute("name"), block, channel.GetAttribute("used") == "true");
                ReadValues(channel, sub.ConfigData);
                block.Channels.Add(sub);
            }
            foreach (XmlElement request in Elements(element, "ChannelRequest"))
            {
                block.Requests.Add(new ChannelRequest(request.GetAttribute("name"), block) { ChannelPath = Attribute(request, "channel") });
            }
        }

        private static void ReadValues(XmlElement element, IDictionary<string, IConsistentValue> values)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                string key;
                if (s_valueAttributes.TryGetValue(attribute.Name, out key))
                {
                    values[key] = new ConsistentValue(attribute.Value);
                }
            }
            foreach (XmlElement property in Elements(element, "Property"))
            {
                values[property.GetAttribute("name")] = new ConsistentValue(property.GetAttribute("value"));
            }
        }

        public static IEnumerable<XmlElement> Elements(XmlElement parent, string name)
        {
            if (parent != null)
            {
                foreach (XmlNode node in parent.ChildNodes)
                {
                    if (node is XmlElement && (name == null || node.Name == name))
                    {
                        yield return (XmlElement)node;
                    }
                }
            }
        }

        private static string Attribute(XmlElement element, string name)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        private static bool IsFileError(Exception e)
        {
            return e is IOException || e is XmlException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException;
        }

        /// <summary>Writes the whole configuration, or only <paramref name="only"/>'s section, in the project format.</summary>
        public static void Save(string path, HostSystemConfiguration configuration, TopologyComponent only)
        {
            using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("Project");
                int type = configuration.ApplicationType;
                writer.WriteAttributeString("application", type == 2 ? "PSSC" : type == 3 ? "HIL" : type.ToString(CultureInfo.InvariantCulture));
                foreach (TopologyComponent component in configuration.Components)
                {
                    if (only != null && only != component)
                    {
                        continue;
                    }
                    writer.WriteStartElement(SectionName(component.Type));
                    if (component == configuration.Model && configuration.Model.ReferencedModel.Length > 0)
                    {
                        writer.WriteAttributeString("path", configuration.Model.ReferencedModel);
                        writer.WriteAttributeString("init", configuration.Model.GetModelInitializationCommand());
                    }
                    foreach (ITreeItem root in component.TreeRoots)
                    {
                        WriteItem(writer, root);
                    }
                    writer.WriteEndElement();
                }
                if (only == null)
                {
                    writer.WriteStartElement("Functions");
                    foreach (IBlock block in configuration.Blocks)
                    {
                        if (block.TreeItem == null)
                        {
                            writer.WriteStartElement("Function");
                            writer.WriteAttributeString("name", block.Name);
                            WriteValues(writer, block.ConfigData);
                            WriteParts(writer, block);
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                    writer.WriteStartElement("WorkingViews");
                    foreach (IArrangement arrangement in configuration.GetArrangements())
                    {
                        writer.WriteStartElement("WorkingView");
                        writer.WriteAttributeString("name", arrangement.Name);
                        foreach (ISignalChainElement element in arrangement.Elements)
                        {
                            if (element is IBlock)
                            {
                                writer.WriteStartElement("Block");
                                writer.WriteAttributeString("name", element.Name);
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        private static void WriteItem(XmlWriter writer, ITreeItem item)
        {
            TreeItem own = item as TreeItem;
            writer.WriteStartElement(own != null ? own.Kind : "Item");
            writer.WriteAttributeString("name", item.Name);
            IBlock block = item.ExistingBlocks.Count > 0 ? item.ExistingBlocks[0] : null;
            if (block != null && block.BlockState != 0)
            {
                writer.WriteAttributeString("state", block.BlockState.ToString(CultureInfo.InvariantCulture));
            }
            WriteValues(writer, item.Properties);
            if (block != null)
            {
                WriteParts(writer, block);
            }
            foreach (ITreeItem child in item.SubTreeItems)
            {
                WriteItem(writer, child);
            }
            writer.WriteEndElement();
        }

        private static void WriteParts(XmlWriter writer, IBlock block)
        {
            foreach (IPort port in block.Ports)
            {
                writer.WriteStartElement("Port");
                writer.WriteAttributeString("name", port.Name);
                List<string> connected = new List<string>();
                foreach (IPort other in port.ConnectedPorts)
                {
                    connected.Add(other.MainBlock.Name + "/" + other.Name);
                }
                if (connected.Count > 0)
                {
                    writer.WriteAttributeString("connect", string.Join(";", connected));
                }
                writer.WriteEndElement();
            }
            foreach (ISubBlock sub in block.SubBlocks)
            {
                writer.WriteStartElement("Channel");
                writer.WriteAttributeString("name", sub.Name);
                writer.WriteAttributeString("used", sub is IChannel && ((IChannel)sub).IsUsed ? "true" : "false");
                WriteValues(writer, sub.ConfigData);
                writer.WriteEndElement();
            }
            foreach (HwResourceManagement.IChannelRequest request in block.ChannelRequests)
            {
                writer.WriteStartElement("ChannelRequest");
                writer.WriteAttributeString("name", request.Name);
                if (request.Channel != null)
                {
                    writer.WriteAttributeString("channel", request.Channel.ParentBlock.Name + "/" + request.Channel.Name);
                }
                writer.WriteEndElement();
            }
        }

        private static void WriteValues(XmlWriter writer, IDictionary<string, IConsistentValue> values)
        {
            foreach (KeyValuePair<string, IConsistentValue> pair in values)
            {
                writer.WriteStartElement("Property");
                writer.WriteAttributeString("name", pair.Key);
                writer.WriteAttributeString("value", Convert.ToString(pair.Value.Value, CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
        }
    }
}
