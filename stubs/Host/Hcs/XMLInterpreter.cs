// Stand-in for torneTec.ConfigurationDesk.HCSAccess.XMLInterpreter (the host's reader of the browser configuration
// files): reads data models and tree view data from the stand-in's own XML format and builds their context menus,
// calling the functors registered by name for the menu items that name one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.GUIDataStructures;
using torneTec.Common.Foundation.GUIDataStructures.Menus;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.ConfigurationDesk.HCSAccess.ChangeData;
using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.ConfigurationDesk.HCSAccess.XMLInterpreter
{
    public class Interpreter
    {
        private static readonly List<VoidFunctor<Interpreter>> s_Initializers = new List<VoidFunctor<Interpreter>>();

        private readonly ISystemConfiguration m_Configuration;
        private object m_Menu;
        private object m_Sender;
        private string m_MenuName;

        public Interpreter(ISystemConfiguration systemConfiguration)
        {
            m_Configuration = systemConfiguration;
            SimpleInterpreter = new SimpleInterpreter(this);
            foreach (VoidFunctor<Interpreter> initializer in s_Initializers.ToList())
            {
                initializer(this);
            }
        }

        public SimpleInterpreter SimpleInterpreter { get; }

        /// <summary> Called with every interpreter created from now on (to register its functors). </summary>
        public static void AddInterpreterInitializer(VoidFunctor<Interpreter> initializer)
        {
            s_Initializers.Add(initializer);
        }

        public void Interpret(string file)
        {
            SimpleInterpreter.Interpret(file);
        }

        /// <summary> While a menu is built: the menu the current item goes into. </summary>
        public object GetMenu(XmlNode node)
        {
            return m_Menu;
        }

        public object GetSender()
        {
            return m_Sender;
        }

        /// <summary> The selection of the control the menu is for, else the shared selection. </summary>
        public IReadSet<object> GetReadSelection(XmlNode node)
        {
            ISelectionProvider<object> provider = m_Sender as ISelectionProvider<object>;
            return provider != null && provider.SelectionReadSet != null ? provider.SelectionReadSet : DataModel.DefaultSelection;
        }

        public Functor<IEnumerable<object>> GetReadSelectionFunctor1(XmlNode node)
        {
            IReadSet<object> selection = GetReadSelection(node);
            return () => selection;
        }

        /// <summary> The menu context of an item: its DynEnv attribute, else "menu name.text". </summary>
        public string GetDynEnv(XmlNode node, string text)
        {
            return SimpleInterpreter.GetStringAttribute(node, "DynEnv", m_MenuName + "." + text);
        }

        internal ContextMenuStrip BuildMenu(string name, XmlElement definition, object sender)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            object menu = m_Menu;
            object oldSender = m_Sender;
            string oldName = m_MenuName;
            m_Sender = sender;
            m_MenuName = name;
            try
            {
                if (definition != null)
                {
                    AddItems(strip, definition);
                }
                if (strip.Items.Count > 0 && strip.Items[strip.Items.Count - 1] is ToolStripSeparator)
                {
                    strip.Items.RemoveAt(strip.Items.Count - 1);
                }
            }
            finally
            {
                m_Menu = menu;
                m_Sender = oldSender;
                m_MenuName = oldName;
            }
            return strip;
        }

        /// <summary> Item: functor="name" (calls the functor registered so) or action="name" (built-in item, text = resource key); Separator. </summary>
        private void AddItems(object menu, XmlElement definition)
        {
            foreach (XmlElement item in definition.ChildNodes.OfType<XmlElement>().Where(Applies))
            {
                ToolStripItemCollection items = menu is ToolStrip strip ? strip.Items : ((ToolStripDropDownItem)menu).DropDownItems;
                if (item.Name == "Separator")
                {
                    if (items.Count > 0 && !(items[items.Count - 1] is ToolStripSeparator))
                    {
                        items.Add(new ToolStripSeparator());
                    }
                }
                else if (item.HasAttribute("functor"))
                {
                    m_Menu = menu;
                    SimpleInterpreter.Call(item);
                }
                else if (item.HasAttribute("action"))
                {
                    AddAction(menu, item);
                }
                else
                {
                    throw new XmlException("menu item without functor or action: " + item.OuterXml);
                }
            }
        }

        /// <summary> The item's condition (if="Pssc|Hil|CombinedWorkingArea|CableHarness|ConfigurationExists", "!" negates) holds. </summary>
        private bool Applies(XmlElement item)
        {
            string condition = item.GetAttribute("if");
            if (condition.Length == 0)
            {
                return true;
            }
            bool negate = condition.StartsWith("!");
            Functor<bool> test = null;
            switch (condition.TrimStart('!'))
            {
                case "Pssc": test = SystemConfigurationChangerMenuItems.PsscApplicationFunctor; break;
                case "Hil": test = SystemConfigurationChangerMenuItems.HilApplicationFunctor; break;
                case "CombinedWorkingArea": test = SystemConfigurationChangerMenuItems.ViewCombineWorkingAreaFunctor; break;
                case "CableHarness": test = SystemConfigurationChangerMenuItems.ExtCableHarnessFunctor; break;
                case "ConfigurationExists": test = SystemConfigurationChangerMenuItems.ConfigurationExistFunctor; break;
            }
            return (test != null && test()) != negate;
        }

        private void AddAction(object menu, XmlElement item)
        {
            string action = item.GetAttribute("action");
            string key = DataModel.Attribute(item, "text", "Menu" + action);
            List<object> selection = GetReadSelection(item).ToList();
            EventHandler click = null;
            bool enabled = true;
            switch (action)
            {
                case "Properties":
                    object selected = selection.FirstOrDefault();
                    Functor<object, Bool3> supported = SystemConfigurationChangerMenuItems.IsConfiguratorSupportedFunctor;
                    enabled = selected != null && (supported == null || supported(selected).IsTrue);
                    click = (o, e) => SystemConfigurationChangerMenuItems.ConfiguratorFunctor?.Invoke(selected);
                    break;
                case "Copy":
                    enabled = selection.Count > 0;
                    click = (o, e) =>
                    {
                        Set<object> set = new Set<object>();
                        set.Add(selection);
                        CopyPaste.AddDataToClipboard(set);
                    };
                    break;
                case "NewWorkingView":
                    click = (o, e) => SystemConfigurationChanger.CreateWorkingView(m_Configuration, "");
                    break;
                case "DeleteWorkingView":
                    List<IArrangement> views = selection.OfType<IArrangement>().Where(a => a.Name != DataModel.GlobalWorkingViewName
                        && a.Name != DataModel.TemporaryWorkingViewName).ToList();
                    enabled = views.Count > 0;
                    click = (o, e) => views.ForEach(a => SystemConfigurationChanger.DeleteWorkingView(m_Configuration, a));
                    break;
                case "AnalyzeModel":
                    click = (o, e) => SystemConfigurationChangerMenuItems.AnalyzeModelMenuFunctor?.Invoke();
                    break;
                case "OpenCmd":
                    click = (o, e) => SystemConfigurationChangerMenuItems.OpenCmdMenuFunctor?.Invoke();
                    break;
                default:
                    throw new XmlException("unknown menu action " + action);
            }
            GeneralMenuItem menuItem = SystemConfigurationChangerMenuItems.AddItem(menu, key, GetDynEnv(item, action), click);
            menuItem.Enabled = enabled;
            if (action == "Properties")
            {
                SystemConfigurationChangerMenuItems.SetPropertyMenuIconFunctor?.Invoke(menuItem);
            }
        }
    }

    /// <summary> Reads the files and holds the named functors and the attribute helpers. </summary>
    public class SimpleInterpreter
    {
        private readonly Interpreter m_Owner;
        private readonly Dictionary<string, Functor<XmlNode, object>> m_Functors = new Dictionary<string, Functor<XmlNode, object>>();

        internal SimpleInterpreter(Interpreter owner)
        {
            m_Owner = owner;
        }

        public void AddInterpreterFunctor(string name, Functor<XmlNode, object> functor)
        {
            m_Functors[name] = functor;
        }

        public bool HasAttribute(XmlNode node, string name, out string value)
        {
            XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
            value = attribute == null ? null : attribute.Value;
            return attribute != null;
        }

        public string GetStringAttribute(XmlNode node, string name, string defaultValue)
        {
            string value;
            return HasAttribute(node, name, out value) ? value : defaultValue;
        }

        public bool GetBoolAttribute(XmlNode node, string name, bool defaultValue)
        {
            string value;
            return HasAttribute(node, name, out value) ? XmlConvert.ToBoolean(value.ToLowerInvariant()) : defaultValue;
        }

        /// <summary> Reads a file (relative: to the current folder, else the program's): DataModel and TreeViewData elements. </summary>
        public void Interpret(string file)
        {
            string path = file;
            if (!File.Exists(path) && !Path.IsPathRooted(file))
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
            }
            XmlDocument document = new XmlDocument();
            document.Load(path);
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            foreach (XmlElement definition in document.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                if (definition.Name == "DataModel")
                {
                    DataModel.Define(definition, folder);
                }
                else if (definition.Name == "TreeViewData")
                {
                    DataModel.DefineTreeViewData(definition, m_Owner);
                }
            }
        }

        /// <summary> Calls the functor the node names (functor attribute); null if none is registered under that name. </summary>
        internal object Call(XmlNode node)
        {
            Functor<XmlNode, object> functor;
            return m_Functors.TryGetValue(GetStringAttribute(node, "functor", ""), out functor) ? functor(node) : null;
        }
    }
}
