// Stand-in for torneTec.ConfigurationDesk.HCSAccess.DataModelAccess (the host's data-model layer): data models with
// forests, columns and row looks over the current system configuration, and the tree view data of the browsers with
// their help, all defined by the XML files the interpreter reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.BasicDataStructures.Property.PropertyFlags;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.Common.TreeView;
using torneTec.ConfigurationDesk.HCSAccess.ChangeData;
using torneTec.ConfigurationDesk.HCSAccess.XMLInterpreter;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.ConfigurationDesk.HCSAccess.DataModelAccess
{
    public class DataModel
    {
        private static readonly Dictionary<string, DataModel> s_Models = new Dictionary<string, DataModel>();
        private static readonly List<TreeViewDataEntry> s_TreeViewData = new List<TreeViewDataEntry>();
        private static readonly Set<object> s_Selection = new Set<object>();
        private static ISystemConfiguration s_Configuration;
        private static int s_OpenMenus;

        private readonly Dictionary<string, DataForest> m_Forests = new Dictionary<string, DataForest>();
        private readonly Dictionary<string, List<IProperty<object, object>>> m_Columns = new Dictionary<string, List<IProperty<object, object>>>();
        private readonly Dictionary<string, PropData> m_PropData = new Dictionary<string, PropData>();

        public static string GlobalWorkingViewName
        {
            get { return "Global Working View"; }
        }

        public static string TemporaryWorkingViewName
        {
            get { return "Temporary Working View"; }
        }

        /// <summary> The table hierarchies (tree view data marked table="true"), in the order of definition. </summary>
        public static IEnumerable<string> TreeViewDataNames
        {
            get { return s_TreeViewData.Where(t => t.Table).Select(t => t.Name).ToList(); }
        }

        public Set<object> DefaultChangeSet
        {
            get { return s_Selection; }
        }

        public Set<object> DefaultReadSet
        {
            get { return s_Selection; }
        }

        internal static ISystemConfiguration SystemConfiguration
        {
            get { return s_Configuration; }
        }

        internal static Set<object> DefaultSelection
        {
            get { return s_Selection; }
        }

        public static DataModel GetDataModel(string name)
        {
            DataModel model;
            if (!s_Models.TryGetValue(name, out model))
            {
                model = new DataModel();
                s_Models[name] = model;
            }
            return model;
        }

        public ILevelledForest<object> GetForest(string name)
        {
            DataForest forest;
            if (!m_Forests.TryGetValue(name, out forest))
            {
                forest = new DataForest();
                m_Forests[name] = forest;
            }
            return forest;
        }

        public object GetColumnSequences(string name)
        {
            List<IProperty<object, object>> columns;
            return m_Columns.TryGetValue(name, out columns) ? columns : new List<IProperty<object, object>>();
        }

        public PropData GetPropData(string name)
        {
            PropData propData;
            return m_PropData.TryGetValue(name, out propData) ? propData : new PropData(null, null);
        }

        public static ITreeViewData TreeViewData(string name)
        {
            return s_TreeViewData.Find(t => t.Name == name);
        }

        /// <summary> The first table hierarchy whose forest holds some of the selected elements; objectsToShow becomes those. </summary>
        public static string GetAdequateTreeViewDataName(ref IEnumerable<object> objectsToShow, IReadSet<object> selection, ISystemConfiguration systemConfiguration)
        {
            if (selection == null || systemConfiguration == null || systemConfiguration != s_Configuration)
            {
                return null;
            }
            foreach (TreeViewDataEntry entry in s_TreeViewData.Where(t => t.Table))
            {
                List<object> nodes = ((DataForest)entry.Forest).AllNodes();
                List<object> found = selection.SelectMany(e => new[] { e, Read(e, "TreeItem") }).Where(nodes.Contains).Distinct().ToList();
                if (found.Count > 0)
                {
                    objectsToShow = found;
                    return entry.Name;
                }
            }
            return null;
        }

        public static void AddSystemConfigurationComponents(ISystemConfiguration systemConfiguration)
        {
            if (systemConfiguration == null)
            {
                return;
            }
            RemoveSystemConfigurationComponents(s_Configuration);
            s_Configuration = systemConfiguration;
            systemConfiguration.ArrangementsChanged += ConfigurationChanged;
            systemConfiguration.TreesChanged += ConfigurationChanged;
            systemConfiguration.ConfigurationElementsChanged += ConfigurationChanged;
            ConfigurationChanged(systemConfiguration, EventArgs.Empty);
        }

        public static void RemoveSystemConfigurationComponents(ISystemConfiguration systemConfiguration)
        {
            if (systemConfiguration == null || systemConfiguration != s_Configuration)
            {
                return;
            }
            systemConfiguration.ArrangementsChanged -= ConfigurationChanged;
            systemConfiguration.TreesChanged -= ConfigurationChanged;
            systemConfiguration.ConfigurationElementsChanged -= ConfigurationChanged;
            s_Configuration = null;
            s_Selection.Clear();
            ConfigurationChanged(systemConfiguration, EventArgs.Empty);
        }

        private static void ConfigurationChanged(object sender, EventArgs e)
        {
            foreach (DataModel model in s_Models.Values)
            {
                foreach (DataForest forest in model.m_Forests.Values)
                {
                    forest.RaiseChanged();
                }
            }
        }

        /// <summary> Reads a DataModel element: its Forest, Columns and PropData definitions (files relative to folder). </summary>
        internal static void Define(XmlElement definition, string folder)
        {
            DataModel model = GetDataModel(definition.GetAttribute("name"));
            foreach (XmlElement part in definition.ChildNodes.OfType<XmlElement>())
            {
                string name = Attribute(part, "name", "Browser");
                switch (part.Name)
                {
                    case "Forest":
                        ((DataForest)model.GetForest(name)).Define(part);
                        break;
                    case "Columns":
                        model.m_Columns[name] = part.SelectNodes("Column").Cast<XmlElement>()
                            .Select(c => (IProperty<object, object>)new ElementProperty(c)).ToList();
                        break;
                    case "PropData":
                        model.m_PropData[name] = new PropData(part, folder);
                        break;
                }
            }
        }

        internal static void DefineTreeViewData(XmlElement definition, Interpreter interpreter)
        {
            TreeViewDataEntry entry = new TreeViewDataEntry(definition, interpreter);
            s_TreeViewData.RemoveAll(t => t.Name == entry.Name);
            s_TreeViewData.Add(entry);
        }

        /// <summary> F1 in a tree showing the forest: the help of the first tree view data on it that names one; while
        /// one of the context menus is open, the help is that menu's. </summary>
        internal static void HelpRequested(ILevelledForest<object> forest, Control view, HelpEventArgs e)
        {
            e.Handled = s_OpenMenus > 0 || s_TreeViewData.Any(t => t.Forest == forest && t.RequestHelp(e, view.Handle));
        }

        /// <summary> F1 in an open context menu of the tree view data: its help. </summary>
        internal static void AddHelp(ContextMenuStrip menu, TreeViewDataEntry treeViewData)
        {
            menu.Opened += (s, e) => s_OpenMenus++;
            menu.Closed += (s, e) => s_OpenMenus--;
            menu.PreviewKeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.F1)
                {
                    treeViewData.RequestHelp(new HelpEventArgs(Control.MousePosition), menu.Handle);
                }
            };
        }

        internal static string Attribute(XmlElement element, string name, string defaultValue)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : defaultValue;
        }

        /// <summary> True if the element's class or one of its interfaces has the given simple name (null: any element). </summary>
        internal static bool IsKind(object element, string kind)
        {
            return string.IsNullOrEmpty(kind) || (element != null && Types(element).Any(t => t.Name == kind));
        }

        /// <summary> The element fits a rule: kind (class or interface name), name (its Name), flag (member true), empty (member null). </summary>
        internal static bool Fits(object element, XmlElement rule)
        {
            return IsKind(element, rule.GetAttribute("kind"))
                && (!rule.HasAttribute("name") || object.Equals(Read(element, "Name"), rule.GetAttribute("name")))
                && (!rule.HasAttribute("flag") || object.Equals(Read(element, rule.GetAttribute("flag")), true))
                && (!rule.HasAttribute("empty") || Read(element, rule.GetAttribute("empty")) == null);
        }

        /// <summary> The element's member, or with a key the entry of that dictionary member (its Value if it has one). </summary>
        internal static object Read(object element, string member, string key)
        {
            object value = Read(element, member);
            if (key == null)
            {
                return value;
            }
            IDictionary dictionary = value as IDictionary;
            object entry = dictionary != null && dictionary.Contains(key) ? dictionary[key] : null;
            return Read(entry, "Value") ?? entry;
        }

        /// <summary> The value of a parameterless property or method of the element, found on its class or interfaces. </summary>
        internal static object Read(object element, string member)
        {
            foreach (Type type in Types(element))
            {
                PropertyInfo property = type.GetProperty(member, Type.EmptyTypes);
                if (property != null)
                {
                    return property.GetValue(element, null);
                }
                MethodInfo method = type.GetMethod(member, Type.EmptyTypes);
                if (method != null)
                {
                    return method.Invoke(element, null);
                }
            }
            return null;
        }

        internal static IEnumerable<object> Enumerate(object value)
        {
            IEnumerable values = value is string ? null : value as IEnumerable;
            return values == null ? new[] { value }.Where(v => v != null) : values.Cast<object>().Where(v => v != null);
        }

        internal static object Element(object node)
        {
            Pair<int, object> pair = node as Pair<int, object>;
            return pair == null ? node : pair.Second;
        }

        private static IEnumerable<Type> Types(object element)
        {
            return element == null ? Enumerable.Empty<Type>() : new[] { element.GetType() }.Concat(element.GetType().GetInterfaces());
        }
    }

    /// <summary> Forest over the current configuration: Top elements name the top nodes, Children elements the children per kind. </summary>
    internal class DataForest : ILevelledForest<object>, IHelpRequestForest
    {
        private List<XmlElement> m_Top = new List<XmlElement>();
        private List<XmlElement> m_Children = new List<XmlElement>();

        public event VoidFunctor<IForest<object>> Changed;

        public IEnumerable<object> TopNodes
        {
            get
            {
                ISystemConfiguration configuration = DataModel.SystemConfiguration;
                if (configuration == null)
                {
                    return new List<object>();
                }
                List<object> nodes = new List<object>();
                foreach (XmlElement top in m_Top)
                {
                    if (top.HasAttribute("component"))
                    {
                        ComponentType type = (ComponentType)Enum.Parse(typeof(ComponentType), top.GetAttribute("component"));
                        ISystemConfigurationComponent component = configuration.GetComponent(type);
                        nodes.AddRange(DataModel.Enumerate(component == null ? null : component.TreeRoots));
                    }
                    else
                    {
                        nodes.AddRange(DataModel.Enumerate(DataModel.Read(configuration, top.GetAttribute("member"))).Where(n => DataModel.Fits(n, top)));
                    }
                }
                return nodes;
            }
        }

        public IEnumerable<object> Children(object node)
        {
            object element = DataModel.Element(node);
            return m_Children.Where(c => DataModel.Fits(element, c))
                .SelectMany(c => DataModel.Enumerate(DataModel.Read(element, c.GetAttribute("member")))).ToList();
        }

        public bool IsLeaf(object node)
        {
            return !Children(node).Any();
        }

        internal void Define(XmlElement definition)
        {
            m_Top = definition.SelectNodes("Top").Cast<XmlElement>().ToList();
            m_Children = definition.SelectNodes("Children").Cast<XmlElement>().ToList();
            RaiseChanged();
        }

        internal void RaiseChanged()
        {
            Changed?.Invoke(this);
        }

        public void HelpRequested(Control view, HelpEventArgs e)
        {
            DataModel.HelpRequested(this, view, e);
        }

        /// <summary> Every node of the forest, each once. </summary>
        internal List<object> AllNodes()
        {
            List<object> nodes = new List<object>();
            Stack<object> todo = new Stack<object>(TopNodes);
            while (todo.Count > 0)
            {
                object node = todo.Pop();
                if (!nodes.Contains(node))
                {
                    nodes.Add(node);
                    foreach (object child in Children(node))
                    {
                        todo.Push(child);
                    }
                }
            }
            return nodes;
        }
    }

    /// <summary> A column: the member of each element named by the Column element (editable="true": written back). </summary>
    internal class ElementProperty : PropertyBase<object, object>
    {
        private readonly string m_Member;
        private readonly string m_Key;
        private readonly bool m_Editable;

        public ElementProperty(XmlElement definition)
        {
            m_Member = definition.GetAttribute("member");
            m_Key = DataModel.Attribute(definition, "key", null);
            m_Editable = definition.GetAttribute("editable") == "true";
            SetAdditionalInformation("Caption", DataModel.Attribute(definition, "caption", m_Key ?? m_Member));
            if (definition.HasAttribute("width"))
            {
                SetAdditionalInformation("Width", int.Parse(definition.GetAttribute("width")));
            }
        }

        public override object GetValue(object node)
        {
            object value = DataModel.Read(DataModel.Element(node), m_Member, m_Key);
            return value is IEnumerable && !(value is string) ? string.Join(", ", DataModel.Enumerate(value)) : value;
        }

        public override void SetValue(object node, object value)
        {
            PropertyInfo property = Writable(DataModel.Element(node));
            if (property == null)
            {
                throw new InvalidOperationException(m_Member + " is read-only");
            }
            property.SetValue(DataModel.Element(node), value, null);
            RaiseEvent(null);
        }

        public override IType GetIType(object node)
        {
            PropertyInfo property = Writable(DataModel.Element(node));
            return property == null ? null : ITypeServicePoint.TypeForType(property.PropertyType);
        }

        private PropertyInfo Writable(object element)
        {
            if (!m_Editable || m_Key != null || element == null)
            {
                return null;
            }
            return new[] { element.GetType() }.Concat(element.GetType().GetInterfaces())
                .Select(t => t.GetProperty(m_Member, Type.EmptyTypes)).FirstOrDefault(p => p != null && p.CanWrite);
        }
    }

    /// <summary> Row look and icons of a forest's rows, from Row, TypeIcon and StateIcon rules (first matching rule wins). </summary>
    public class PropData
    {
        private readonly SimpleProperty<Pair<int, object>, VoidFunctor<IAppearance>> m_RowAppearance = new SimpleProperty<Pair<int, object>, VoidFunctor<IAppearance>>();
        private readonly SimpleProperty<Pair<int, object>, object> m_StateIcon = new SimpleProperty<Pair<int, object>, object>();
        private readonly SimpleProperty<Pair<int, object>, object> m_TypeIcon = new SimpleProperty<Pair<int, object>, object>();

        internal PropData(XmlElement definition, string folder)
        {
            List<XmlElement> rules = definition == null ? new List<XmlElement>() : definition.ChildNodes.OfType<XmlElement>().ToList();
            Dictionary<XmlElement, Image> images = new Dictionary<XmlElement, Image>();
            foreach (XmlElement rule in rules.Where(r => r.HasAttribute("image")))
            {
                string file = Path.Combine(folder ?? "", rule.GetAttribute("image"));
                images[rule] = File.Exists(file) ? Image.FromFile(file) : null;
            }
            m_TypeIcon.SetGetterFunction(p => Icon(rules, "TypeIcon", p, images));
            m_StateIcon.SetGetterFunction(p => Icon(rules, "StateIcon", p, images));
            m_RowAppearance.SetGetterFunction(p =>
            {
                XmlElement rule = Match(rules, "Row", p);
                FontStyle style = rule == null ? FontStyle.Regular : (FontStyle)Enum.Parse(typeof(FontStyle), DataModel.Attribute(rule, "font", "Regular"));
                return app =>
                {
                    if (app.Font != null && app.Font.Style != style)
                    {
                        app.Font = new Font(app.Font, style);
                    }
                };
            });
        }

        public SimpleProperty<Pair<int, object>, VoidFunctor<IAppearance>> RowAppearance
        {
            get { return m_RowAppearance; }
        }

        public object StateIcon
        {
            get { return m_StateIcon; }
        }

        public object TypeIcon
        {
            get { return m_TypeIcon; }
        }

        private static object Icon(List<XmlElement> rules, string kind, Pair<int, object> node, Dictionary<XmlElement, Image> images)
        {
            XmlElement rule = Match(rules, kind, node);
            return rule == null ? null : images[rule];
        }

        /// <summary> The first rule of that name that the element fits. </summary>
        private static XmlElement Match(List<XmlElement> rules, string ruleName, Pair<int, object> node)
        {
            object element = DataModel.Element(node);
            return rules.FirstOrDefault(r => r.Name == ruleName && DataModel.Fits(element, r));
        }
    }

    /// <summary> A browser's tree view data: forest, columns and looks of a data model, initializer and context menu. </summary>
    internal class TreeViewDataEntry : ITreeViewData
    {
        private readonly XmlElement m_Definition;
        private readonly Interpreter m_Interpreter;
        private readonly DataModel m_Model;
        private readonly int m_ExpandLevels;

        public TreeViewDataEntry(XmlElement definition, Interpreter interpreter)
        {
            m_Definition = definition;
            m_Interpreter = interpreter;
            Name = definition.GetAttribute("name");
            Table = definition.GetAttribute("table") == "true";
            m_Model = DataModel.GetDataModel(DataModel.Attribute(definition, "dataModel", Name));
            m_ExpandLevels = int.Parse(DataModel.Attribute(definition, "expandLevels", "1"));
        }

        public string Name { get; }

        public bool Table { get; }

        public object Columns
        {
            get { return m_Model.GetColumnSequences(DataModel.Attribute(m_Definition, "columns", "Browser")); }
        }

        public ILevelledForest<object> Forest
        {
            get { return m_Model.GetForest(DataModel.Attribute(m_Definition, "forest", "Browser")); }
        }

        public SimpleProperty<Pair<int, object>, VoidFunctor<IAppearance>> RowAppearance
        {
            get { return Looks.RowAppearance; }
        }

        public object StateIcon
        {
            get { return Looks.StateIcon; }
        }

        public object TypeIcon
        {
            get { return Looks.TypeIcon; }
        }

        public Set<object> SelectionChange
        {
            get { return DataModel.DefaultSelection; }
        }

        public Set<object> SelectionRead
        {
            get { return DataModel.DefaultSelection; }
        }

        public Functor<Pair<int, object>, bool> TreeInitiallyExpandedFunctor
        {
            get { return p => p.First < m_ExpandLevels; }
        }

        private PropData Looks
        {
            get { return m_Model.GetPropData(DataModel.Attribute(m_Definition, "propData", "Browser")); }
        }

        public void InitializeControl(TreeView<object> treeView)
        {
            XmlElement initialize = m_Definition["Initialize"];
            VoidFunctor<object> initializer = initialize == null ? null : m_Interpreter.SimpleInterpreter.Call(initialize) as VoidFunctor<object>;
            initializer?.Invoke(treeView);
        }

        public ContextMenuStrip ContextMenu(object sender, ViewControllerEventArgs eA)
        {
            ContextMenuStrip menu = m_Interpreter.BuildMenu(Name, m_Definition["ContextMenu"], sender);
            DataModel.AddHelp(menu, this);
            return menu;
        }

        /// <summary> Asks the host for the help the definition names (helpId, helpFile); false when it names none. </summary>
        internal bool RequestHelp(HelpEventArgs e, IntPtr parent)
        {
            if (!m_Definition.HasAttribute("helpId"))
            {
                return false;
            }
            SystemConfigurationChangerMenuItems.RaiseHelpRequest(new HelpRequestedEventArgs(int.Parse(m_Definition.GetAttribute("helpId")),
                m_Definition.GetAttribute("helpFile"), e, parent));
            return true;
        }
    }
}
