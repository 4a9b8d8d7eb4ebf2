// Stand-in for torneTec.Common.TreeView (the maker's tree view library): a control hosting a DevExpress TreeList that
// shows a forest with property columns, icons and row appearance, keeps its selection sets in step with the selected
// nodes (a click selects one, Ctrl+click adds or removes one) and hands mouse, key and drag events to its view
// controllers (without a drag controller it drags its selection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.ITypeImpl;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.BasicDataStructures.Property.PropertyFlags;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.GUIDataStructures.ViewController;
using torneTec.Common.Foundation.GUIInterfaces;

namespace torneTec.Common.TreeView
{
    /// <summary>
    /// What a tree view shows. Columns: an enumerable of columns as TreeView.AddColumns takes them; StateIcon and TypeIcon:
    /// a property giving an Image per node, as TreeView.SetStateIconSimple takes it.
    /// </summary>
    public interface ITreeViewData
    {
        ILevelledForest<object> Forest { get; }

        object Columns { get; }

        object StateIcon { get; }

        object TypeIcon { get; }

        SimpleProperty<Pair<int, object>, VoidFunctor<IAppearance>> RowAppearance { get; }

        Set<object> SelectionChange { get; }

        Set<object> SelectionRead { get; }

        Functor<Pair<int, object>, bool> TreeInitiallyExpandedFunctor { get; }

        void InitializeControl(TreeView<object> tv);

        ContextMenuStrip ContextMenu(object sender, ViewControllerEventArgs eA);
    }

    /// <summary>A forest that answers the help requests (F1) in the tree views showing it.</summary>
    internal interface IHelpRequestForest
    {
        void HelpRequested(Control view, HelpEventArgs e);
    }

    public class TreeViewBase : UserControl
    {
        internal readonly TreeList m_treeList = new TreeList();

        public TreeViewBase()
        {
            Dock = DockStyle.Fill;
            m_treeList.Dock = DockStyle.Fill;
            Controls.Add(m_treeList);
        }

        public object TreeViewImplementation
        {
            get { return m_treeList; }
        }

        /// <summary>The editor of a value type; Second = read-only.</summary>
        public static RepositoryItem CalculateDefaultRepositoryItem(Pair<IType, bool> typeAndReadOnly)
        {
            return new RepositoryItem { ReadOnly = typeAndReadOnly.First == null || typeAndReadOnly.Second };
        }
    }

    public class TreeView<T> : TreeViewBase, ISelectionProvider<T>
    {
        private const int MaxDepth = 32;
        private readonly IEqualityComparer<T> m_comparer;
        private readonly List<Column> m_columns = new List<Column>();
        private readonly ImageList m_typeImages = new ImageList();
        private readonly ImageList m_stateImages = new ImageList();
        private readonly ToolTip m_toolTip = new ToolTip();
        private IForest<T> m_forest;
        private Column m_typeIcon;
        private Column m_stateIcon;
        private Column m_rowAppearance;
        private IProperty<Pair<int, T>, VoidFunctor<IAppearance>> m_rowAppearanceProperty;
        private IReadSet<T> m_selectionReadSet;
        private SimpleViewControllerDragDrop m_viewControllerDragDrop;
        private bool m_syncing;

        public TreeView()
            : this(null)
        {
        }

        public TreeView(IEqualityComparer<T> comparer)
        {
            m_comparer = comparer ?? EqualityComparer<T>.Default;
            Set<T> selection = new Set<T>();
            SelectionChangeSet = selection;
            SelectionReadSet = selection;
            foreach (ImageList list in new[] { m_typeImages, m_stateImages })
            {
                list.ColorDepth = ColorDepth.Depth32Bit;
                list.ImageSize = new Size(16, 16);
            }
            m_treeList.BeforeSelect += (s, e) => e.Cancel |= e.Action == TreeViewAction.ByMouse && (ModifierKeys & Keys.Control) != 0;
            m_treeList.AfterSelect += (s, e) => PushSelection();
            m_treeList.NodeMouseClick += OnNodeMouseClick;
            m_treeList.NodeMouseDoubleClick += (s, e) => Raise(ViewController == null ? null : ViewController.DoubleClickFunctor, e);
            m_treeList.NodeMouseHover += OnNodeMouseHover;
            m_treeList.PreviewKeyDown += (s, e) => e.IsInputKey |= ViewControllerKey != null && e.KeyCode == Keys.Tab;
            m_treeList.KeyDown += OnKeyDown;
            m_treeList.KeyPress += (s, e) => Raise(ViewControllerKey == null ? null : ViewControllerKey.KeyPressFunctor, e);
            m_treeList.KeyUp += (s, e) => Raise(ViewControllerKey == null ? null : ViewControllerKey.KeyUpFunctor, e);
            m_treeList.AfterLabelEdit += OnAfterLabelEdit;
            m_treeList.ItemDrag += (s, e) =>
            {
                if (!IsSelected((TreeNode)e.Item))
                {
                    m_treeList.SelectedNode = (TreeNode)e.Item;
                }
                Raise(m_viewControllerDragDrop == null || m_viewControllerDragDrop.StartDragFunctor == null
                    ? new DefaultViewControllerDragDrop<T>().StartDrag : m_viewControllerDragDrop.StartDragFunctor, e);
            };
            m_treeList.DragEnter += (s, e) => Raise(m_viewControllerDragDrop == null ? null : m_viewControllerDragDrop.DragEnterFunctor, e);
            m_treeList.DragOver += (s, e) => Raise(m_viewControllerDragDrop == null ? null : m_viewControllerDragDrop.DragOverFunctor, e);
            m_treeList.DragLeave += (s, e) => Raise(m_viewControllerDragDrop == null ? null : m_viewControllerDragDrop.DragLeaveFunctor, e);
            m_treeList.DragDrop += (s, e) => Raise(m_viewControllerDragDrop == null ? null : m_viewControllerDragDrop.DragDropFunctor, e);
            GiveFeedback += (s, e) => Raise(m_viewControllerDragDrop == null ? null : m_viewControllerDragDrop.GiveFeedbackDragFunctor, e);
            QueryContinueDrag += (s, e) => Raise(m_viewControllerDragDrop == null ? null : m_viewControllerDragDrop.QueryContinueDragFunctor, e);
            m_treeList.HelpRequested += (s, e) => (m_forest as IHelpRequestForest)?.HelpRequested(this, e);
            UpdateTreeColumns();
        }

        public IForest<T> Forest
        {
            get { return m_forest; }
            set
            {
                if (m_forest != null)
                {
                    m_forest.Changed -= OnForestChanged;
                }
                m_forest = value;
                if (m_forest != null)
                {
                    m_forest.Changed += OnForestChanged;
                }
                Rebuild();
            }
        }

        public ILevelledForest<T> LevelledForest
        {
            set { Forest = value; }
        }

        /// <summary>Maps a forest node to the value the view works with (selection, columns, icons).</summary>
        public Functor<T, T> HierarchyElementConverterFunctor { get; set; }

        /// <summary>Gives the editor of a value type (see TreeViewBase.CalculateDefaultRepositoryItem).</summary>
        public Functor<IType, RepositoryItem> RepositoryItem { get; set; }

        public Functor<Pair<int, T>, bool> InitiallyExpanded { get; set; }

        public bool ColumnAutoWidth
        {
            set { m_treeList.OptionsView.AutoWidth = value; }
        }

        public IProperty<Pair<int, T>, VoidFunctor<IAppearance>> RowAppearance
        {
            get { return m_rowAppearanceProperty; }
            set
            {
                m_rowAppearanceProperty = value;
                Replace(ref m_rowAppearance, value == null ? null : FromProperty(value, k => k));
            }
        }

        public IProperty<Pair<int, T>, object> StateIcon
        {
            set { SetStateIconSimple(value); }
        }

        public IChangeSet<T> SelectionChangeSet { get; set; }

        public IReadSet<T> SelectionReadSet
        {
            get { return m_selectionReadSet; }
            set
            {
                if (m_selectionReadSet != null)
                {
                    m_selectionReadSet.Changed -= OnSelectionChanged;
                }
                m_selectionReadSet = value;
                if (m_selectionReadSet != null)
                {
                    m_selectionReadSet.Changed += OnSelectionChanged;
                }
                ShowSelection();
            }
        }

        public SimpleViewController ViewController { get; set; }

        public SimpleViewControllerKey ViewControllerKey { get; set; }

        public SimpleViewControllerDragDrop ViewControllerDragDrop
        {
            get { return m_viewControllerDragDrop; }
            set
            {
                m_viewControllerDragDrop = value;
                m_treeList.AllowDrop = value != null;
            }
        }

        /// <summary>Adds a column: an IProperty of the node (or of Pair(level, node)) with "Caption" and "Width" information.</summary>
        public void AddColumn(object column)
        {
            m_columns.Add(ToColumn(column, true));
            UpdateTreeColumns();
        }

        public void AddColumn(Functor<T, object> displayFunction, string caption)
        {
            m_columns.Add(new Column { Caption = caption, Get = k => displayFunction(k.Second) });
            UpdateTreeColumns();
        }

        /// <summary>Adds each column of an enumerable of columns (see AddColumn).</summary>
        public void AddColumns(object columns)
        {
            IEnumerable enumerable = columns as IEnumerable;
            if (enumerable == null)
            {
                throw new ArgumentException("not an enumerable of columns: " + columns, "columns");
            }
            foreach (object column in enumerable)
            {
                m_columns.Add(ToColumn(column, true));
            }
            UpdateTreeColumns();
        }

        public void SetColumns(object columns)
        {
            DetachColumns();
            if (columns == null)
            {
                UpdateTreeColumns();
            }
            else
            {
                AddColumns(columns);
            }
        }

        public void ClearColumns()
        {
            DetachColumns();
            UpdateTreeColumns();
        }

        /// <summary>Icon property: an IProperty of Pair(level, node) or of the node giving an Image (null: no icon).</summary>
        public void SetStateIconSimple(object iconProperty)
        {
            Replace(ref m_stateIcon, ToColumn(iconProperty, false));
        }

        public void SetTypeIconSimple(object iconProperty)
        {
            Replace(ref m_typeIcon, ToColumn(iconProperty, false));
        }

        /// <summary>Selects the (first) node showing the value.</summary>
        public void SetFocusedNodeByValue(T value)
        {
            List<TreeNode> nodes = FindNodes(new[] { value }, m_comparer);
            if (nodes.Count > 0)
            {
                m_treeList.SelectedNode = nodes[0];
            }
        }

        internal IEqualityComparer<T> Comparer
        {
            get { return m_comparer; }
        }

        internal List<TreeNode> FindNodes(IEnumerable<T> values, IEqualityComparer<T> comparer)
        {
            List<TreeNode> found = new List<TreeNode>();
            foreach (TreeNode node in AllNodes(m_treeList.Nodes))
            {
                foreach (T value in values)
                {
                    if (comparer.Equals(ValueOf(node), value))
                    {
                        found.Add(node);
                        break;
                    }
                }
            }
            return found;
        }

        /// <summary>The value of the node at a screen point.</summary>
        internal bool ValueAt(Point screenPoint, out T value)
        {
            TreeNode node = m_treeList.GetNodeAt(m_treeList.PointToClient(screenPoint));
            value = node == null ? default(T) : ValueOf(node);
            return node != null;
        }

        internal void SelectNodes(IEnumerable<TreeNode> nodes)
        {
            if (SelectionChangeSet == null)
            {
                return;
            }
            SelectionChangeSet.BeginTransaction(false);
            SelectionChangeSet.Clear();
            foreach (TreeNode node in nodes)
            {
                SelectionChangeSet.Add(ValueOf(node));
            }
            SelectionChangeSet.EndTransaction();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Forest = null;
                SelectionReadSet = null;
                DetachColumns();
                Replace(ref m_typeIcon, null);
                Replace(ref m_stateIcon, null);
                Replace(ref m_rowAppearance, null);
                m_toolTip.Dispose();
                m_typeImages.Dispose();
                m_stateImages.Dispose();
            }
            base.Dispose(disposing);
        }

        private static T ElementOf(TreeNode node)
        {
            return ((NodeData)node.Tag).Element;
        }

        private static T ValueOf(TreeNode node)
        {
            return ((NodeData)node.Tag).Value;
        }

        private static Pair<int, T> KeyOf(TreeNode node)
        {
            return new Pair<int, T>(node.Level, ValueOf(node));
        }

        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        private void Rebuild()
        {
            RunOnUi(() =>
            {
                HashSet<T> expanded = new HashSet<T>(m_comparer);
                foreach (TreeNode node in AllNodes(m_treeList.Nodes))
                {
                    if (node.IsExpanded)
                    {
                        expanded.Add(ValueOf(node));
                    }
                }
                m_syncing = true;
                try
                {
                    m_treeList.BeginUpdate();
                    m_treeList.Nodes.Clear();
                    if (m_forest != null)
                    {
                        AddNodes(null, m_forest.TopNodes, 0, expanded);
                    }
                    RefreshNodes();
                    m_treeList.EndUpdate();
                }
                finally
                {
                    m_syncing = false;
                }
                ShowSelection();
            });
        }

        private void AddNodes(TreeListNode parent, IEnumerable<T> elements, int level, HashSet<T> expanded)
        {
            foreach (T element in elements)
            {
                T value = HierarchyElementConverterFunctor == null ? element : HierarchyElementConverterFunctor(element);
                TreeListNode node = m_treeList.AppendNode(new object[0], parent);
                node.Tag = new NodeData { Element = element, Value = value };
                if (level < MaxDepth && !m_forest.IsLeaf(element))
                {
                    AddNodes(node, m_forest.Children(element), level + 1, expanded);
                    if (expanded.Contains(value) || (InitiallyExpanded != null && InitiallyExpanded(new Pair<int, T>(level, value))))
                    {
                        node.Expand();
                    }
                }
            }
        }

        /// <summary>Computes the cells, icons and appearance of every node.</summary>
        private void RefreshNodes()
        {
            RunOnUi(() =>
            {
                m_typeImages.Images.Clear();
                m_stateImages.Images.Clear();
                m_typeImages.Images.Add(new Bitmap(16, 16));
                m_treeList.ImageList = m_typeIcon == null ? null : m_typeImages;
                m_treeList.StateImageList = m_stateIcon == null ? null : m_stateImages;
                foreach (TreeNode node in AllNodes(m_treeList.Nodes))
                {
                    Pair<int, T> key = KeyOf(node);
                    TreeListNode listNode = (TreeListNode)node;
                    if (m_columns.Count == 0)
                    {
                        T element = ElementOf(node);
                        listNode.SetValue(0, element == null ? string.Empty : element.ToString());
                    }
                    for (int i = 0; i < m_columns.Count; i++)
                    {
                        listNode.SetValue(i, m_columns[i].Get(key));
                    }
                    if (m_typeIcon != null)
                    {
                        node.ImageIndex = node.SelectedImageIndex = AddImage(m_typeImages, m_typeIcon.Get(key), 0);
                    }
                    if (m_stateIcon != null)
                    {
                        node.StateImageIndex = AddImage(m_stateImages, m_stateIcon.Get(key), -1);
                    }
                    VoidFunctor<IAppearance> appearance = m_rowAppearance == null ? null : m_rowAppearance.Get(key) as VoidFunctor<IAppearance>;
                    if (appearance != null)
                    {
                        appearance(new NodeAppearance(node, Font));
                    }
                }
            });
        }

        private static int AddImage(ImageList list, object image, int none)
        {
            Icon icon = image as Icon;
            Image picture = icon != null ? icon.ToBitmap() : image as Image;
            if (picture == null)
            {
                return none;
            }
            list.Images.Add(picture);
            return list.Images.Count - 1;
        }

        private void UpdateTreeColumns()
        {
            RunOnUi(() =>
            {
                m_treeList.Columns.Clear();
                foreach (Column column in m_columns)
                {
                    m_treeList.AddColumn(column.Caption).Width = column.Width;
                }
                if (m_columns.Count == 0)
                {
                    m_treeList.AddColumn(string.Empty);
                }
                RefreshNodes();
            });
        }

        private void DetachColumns()
        {
            foreach (Column column in m_columns)
            {
                column.Detach?.Invoke();
            }
            m_columns.Clear();
        }

        private void Replace(ref Column column, Column newColumn)
        {
            if (column != null && column.Detach != null)
            {
                column.Detach();
            }
            column = newColumn;
            RefreshNodes();
        }

        private Column ToColumn(object column, bool required)
        {
            if (column is IProperty<T, object>)
            {
                return FromProperty((IProperty<T, object>)column, k => k.Second);
            }
            if (column is IProperty<Pair<int, T>, object>)
            {
                return FromProperty((IProperty<Pair<int, T>, object>)column, k => k);
            }
            Functor<T, object> function = column as Functor<T, object>;
            if (function != null)
            {
                return new Column { Get = k => function(k.Second) };
            }
            if (column == null && !required)
            {
                return null;
            }
            throw new ArgumentException("not a column property: " + column, "column");
        }

        private Column FromProperty<TKey, TValue>(IProperty<TKey, TValue> property, Func<Pair<int, T>, TKey> key)
        {
            VoidFunctor<IProperty<TKey, TValue>, PropertyChangedEventArgs<TKey, TValue>> changed = (p, e) => RefreshNodes();
            property.Changed += changed;
            object width = property.GetAdditionalInformation("Width");
            return new Column
            {
                Caption = property.GetAdditionalInformation("Caption") as string ?? string.Empty,
                Width = width is int ? (int)width : 150,
                Get = k => property.GetValue(key(k)),
                GetIType = k => property.GetIType(key(k)),
                Set = (k, v) => property.SetValue(key(k), (TValue)v),
                Detach = () => property.Changed -= changed
            };
        }

        private void OnForestChanged(IForest<T> forest)
        {
            Rebuild();
        }

        /// <summary>Selected node to selection sets.</summary>
        private void PushSelection()
        {
            TreeNode node = m_treeList.SelectedNode;
            if (m_treeList.Columns.Count > 0)
            {
                m_treeList.FocusedColumn = m_treeList.Columns[node == null ? 0 : EditedColumn(KeyOf(node))];
                m_treeList.FocusedColumn.ColumnEdit = node == null ? null : EditorOf(KeyOf(node));
            }
            if (!m_syncing)
            {
                SelectNodes(node == null ? new TreeNode[0] : new[] { node });
            }
        }

        /// <summary>The column a node's editor edits: the first whose property gives the node a type, else the first.</summary>
        private int EditedColumn(Pair<int, T> key)
        {
            return Math.Max(0, m_columns.FindIndex(c => c.GetIType != null && c.GetIType(key) != null));
        }

        /// <summary>The editor of the node's edited cell: read-only unless the column's property gives a type.</summary>
        private RepositoryItem EditorOf(Pair<int, T> key)
        {
            int column = EditedColumn(key);
            IType type = m_columns.Count == 0 || m_columns[column].GetIType == null ? null : m_columns[column].GetIType(key);
            RepositoryItem editor = type != null && RepositoryItem != null ? RepositoryItem(type) : null;
            return editor ?? CalculateDefaultRepositoryItem(new Pair<IType, bool>(type, false));
        }

        private void OnSelectionChanged(IReadSet<T> readSet, ReadSetChangedEventArgs<T> e)
        {
            RunOnUi(ShowSelection);
        }

        private bool IsSelected(TreeNode node)
        {
            return m_selectionReadSet != null && m_selectionReadSet.IsIn(ValueOf(node));
        }

        /// <summary>Selection sets to selected nodes: each is highlighted, the first becomes the focused node unless that is one.</summary>
        private void ShowSelection()
        {
            if (m_syncing || m_selectionReadSet == null)
            {
                return;
            }
            List<TreeNode> nodes = FindNodes(m_selectionReadSet, m_comparer);
            foreach (TreeNode node in AllNodes(m_treeList.Nodes))
            {
                bool shown = nodes.Contains(node);
                node.BackColor = shown ? SystemColors.Highlight : Color.Empty;
                node.ForeColor = shown ? SystemColors.HighlightText : Color.Empty;
            }
            TreeNode selected = m_treeList.SelectedNode;
            if (selected != null && m_selectionReadSet.Count > 0 && m_selectionReadSet.IsIn(ValueOf(selected)))
            {
                return;
            }
            m_syncing = true;
            try
            {
                m_treeList.SelectedNode = nodes.Count > 0 ? nodes[0] : null;
            }
            finally
            {
                m_syncing = false;
            }
        }

        private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (!IsSelected(e.Node))
                {
                    m_treeList.SelectedNode = e.Node;
                }
                ContextMenuStrip menu = ViewController == null ? null : ViewController.ContextMenu(this, new ViewControllerEventArgs(e));
                if (menu != null)
                {
                    menu.Show(m_treeList, e.Location);
                }
                return;
            }
            if (e.Button == MouseButtons.Left && (ModifierKeys & Keys.Control) != 0 && SelectionChangeSet != null)
            {
                if (IsSelected(e.Node))
                {
                    SelectionChangeSet.Remove(ValueOf(e.Node));
                }
                else
                {
                    SelectionChangeSet.Add(ValueOf(e.Node));
                }
            }
            Raise(ViewController == null ? null : ViewController.ClickFunctor, e);
        }

        private void OnNodeMouseHover(object sender, TreeNodeMouseHoverEventArgs e)
        {
            Functor<object, ViewControllerEventArgs, IToolTipInfo> functor = ViewController == null ? null : ViewController.ToolTipFunctor;
            IToolTipInfo info = functor == null ? null : functor(this, new ViewControllerEventArgs(e));
            m_toolTip.SetToolTip(m_treeList, info == null ? null : info.ToString());
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            Raise(ViewControllerKey == null ? null : ViewControllerKey.KeyDownFunctor, e);
            if (e.KeyCode == Keys.Tab && !e.Handled && Parent != null)
            {
                Parent.SelectNextControl(this, !e.Shift, true, true, true);
                e.Handled = true;
            }
        }

        /// <summary>An edited cell is written to its column's property.</summary>
        private void OnAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Label == null || e.Node == null || m_columns.Count == 0)
            {
                return;
            }
            Pair<int, T> key = KeyOf(e.Node);
            Column column = m_columns[EditedColumn(key)];
            if (column.Set == null || column.GetIType == null)
            {
                return;
            }
            IType type = column.GetIType(key);
            if (type == null)
            {
                e.CancelEdit = true;
                return;
            }
            SimpleType simpleType = type as SimpleType;
            try
            {
                column.Set(key, simpleType != null && simpleType.Converter != null ? simpleType.Converter.ConvertFromString(e.Label) : e.Label);
            }
            catch (Exception)
            {
                e.CancelEdit = true;
            }
        }

        private void Raise(VoidFunctor<object, ViewControllerEventArgs> functor, object originalEventArgs)
        {
            if (functor != null)
            {
                functor(this, new ViewControllerEventArgs(originalEventArgs));
            }
        }

        private void RunOnUi(Action action)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private sealed class NodeData
        {
            public T Element;
            public T Value;
        }

        private sealed class Column
        {
            public string Caption = string.Empty;
            public int Width = 150;
            public Func<Pair<int, T>, object> Get;
            public Func<Pair<int, T>, IType> GetIType;
            public Action<Pair<int, T>, object> Set;
            public Action Detach;
        }

        private sealed class NodeAppearance : IAppearance
        {
            private readonly TreeNode m_node;
            private readonly Font m_defaultFont;

            public NodeAppearance(TreeNode node, Font defaultFont)
            {
                m_node = node;
                m_defaultFont = defaultFont;
            }

            public Font Font
            {
                get { return m_node.NodeFont ?? m_defaultFont; }
                set { m_node.NodeFont = value; }
            }
        }
    }

    public static class Algorithms
    {
        /// <summary>Scrolls to the nodes showing the objects (and selects them if select); comparer null = the tree view's.</summary>
        public static void MakeNodesVisible<T>(TreeView<T> treeView, IEnumerable<T> objectsToShow, bool select, IEqualityComparer<T> comparer)
        {
            if (treeView == null || objectsToShow == null)
            {
                return;
            }
            List<TreeNode> nodes = treeView.FindNodes(objectsToShow, comparer ?? treeView.Comparer);
            foreach (TreeNode node in nodes)
            {
                node.EnsureVisible();
            }
            if (select && nodes.Count > 0)
            {
                treeView.SelectNodes(nodes);
            }
        }
    }
}
