// Stand-in for DevExpress.XtraTreeList (the commercial tree list control): a Windows Forms TreeView whose
// nodes hold one value per column, drawn side by side.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList
{
    public enum ScrollVisibility
    {
        Never,
        Always,
        Auto
    }

    public class BeforeCollapseEventArgs : EventArgs
    {
        public BeforeCollapseEventArgs(TreeListNode node)
        {
            Node = node;
            CanCollapse = true;
        }

        public TreeListNode Node { get; }

        public bool CanCollapse { get; set; }
    }

    public class TreeListColumn
    {
        public string Caption { get; set; }

        public int Width { get; set; } = 150;

        public RepositoryItem ColumnEdit { get; set; }
    }

    public class TreeListNode : TreeNode
    {
        private readonly List<object> values = new List<object>();

        public object GetValue(int column)
        {
            return column >= 0 && column < values.Count ? values[column] : null;
        }

        public void SetValue(int column, object value)
        {
            while (values.Count <= column)
            {
                values.Add(null);
            }
            values[column] = value;
            if (column == 0)
            {
                Text = Convert.ToString(value);
            }
            TreeView?.Invalidate();
        }
    }

    public class TreeListOptionsView
    {
        private readonly Action changed;
        private bool autoWidth = true;

        public TreeListOptionsView(Action changed)
        {
            this.changed = changed;
        }

        public bool AutoWidth
        {
            get { return autoWidth; }
            set
            {
                autoWidth = value;
                changed?.Invoke();
            }
        }
    }

    public class TreeListOptionsMenu
    {
        /// <summary>
        /// Stored here but never read; this stub shows no column headers or column menu, whereas
        /// DevExpress uses this option to allow or suppress the column header menu.
        /// </summary>
        public bool EnableColumnMenu { get; set; } = true;
    }

    public class TreeListViewInfo
    {
        private readonly TreeList owner;

        public TreeListViewInfo(TreeList owner)
        {
            this.owner = owner;
        }

        // Bounds of the row (full client width); an active row becomes the focused node.
        public Rectangle SetFocusedRowActive(int rowHandle, bool active)
        {
            TreeListNode node = owner.VisibleRows(owner.Nodes).ElementAtOrDefault(rowHandle) as TreeListNode;
            if (node == null)
            {
                return Rectangle.Empty;
            }
            if (active)
            {
                owner.FocusedNode = node;
            }
            return new Rectangle(0, node.Bounds.Top, owner.ClientSize.Width, node.Bounds.Height);
        }
    }

    public class TreeList : System.Windows.Forms.TreeView
    {
        private ScrollVisibility horzScrollVisibility = ScrollVisibility.Auto;
        private ScrollVisibility vertScrollVisibility = ScrollVisibility.Auto;
        private bool pressedOnSelected;
        private bool gettingFocus;

        public TreeList()
        {
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            HideSelection = false;
            LookAndFeel = new UserLookAndFeel(ApplyLookAndFeel);
            OptionsView = new TreeListOptionsView(Invalidate);
            OptionsMenu = new TreeListOptionsMenu();
            ViewInfo = new TreeListViewInfo(this);
        }

        public event CancelEventHandler ShowingEditor;

        public new event EventHandler<BeforeCollapseEventArgs> BeforeCollapse;

        public List<TreeListColumn> Columns { get; } = new List<TreeListColumn>();

        public UserLookAndFeel LookAndFeel { get; }

        public TreeListOptionsView OptionsView { get; }

        public TreeListOptionsMenu OptionsMenu { get; }

        public TreeListViewInfo ViewInfo { get; }

        public int TreeLevelWidth
        {
            get { return Indent; }
        }

        public TreeListNode FocusedNode
        {
            get { return SelectedNode as TreeListNode; }
            set { SelectedNode = value; }
        }

        // The column whose cell of the focused node the editor edits (null: the first).
        public TreeListColumn FocusedColumn { get; set; }

        public ScrollVisibility HorzScrollVisibility
        {
            get { return horzScrollVisibility; }
            // Both settings collapse into the single TreeView Scrollable flag, so Always does not
            // force a bar and one bar cannot be hidden while the other stays; DevExpress controls
            // each bar on its own.
            set
            {
                horzScrollVisibility = value;
                Scrollable = horzScrollVisibility != ScrollVisibility.Never || vertScrollVisibility != ScrollVisibility.Never;
            }
        }

        public ScrollVisibility VertScrollVisibility
        {
            get { return vertScrollVisibility; }
            set
            {
                vertScrollVisibility = value;
                Scrollable = horzScrollVisibility != ScrollVisibility.Never || vertScrollVisibility != ScrollVisibility.Never;
            }
        }

        public TreeListColumn AddColumn(string caption)
        {
            TreeListColumn column = new TreeListColumn { Caption = caption };
            Columns.Add(column);
            Invalidate();
            return column;
        }

        public TreeListNode AppendNode(object[] values, TreeListNode parent)
        {
            TreeListNode node = new TreeListNode();
            for (int i = 0; i < values.Length; i++)
            {
                node.SetValue(i, values[i]);
            }
            (parent == null ? Nodes : parent.Nodes).Add(node);
            return node;
        }

        // Row handle = index of the node among the rows currently shown (expanded parents).
        public int MakeNodeVisible(TreeListNode node)
        {
            if (node == null)
            {
                return -1;
            }
            node.EnsureVisible();
            return VisibleRows(Nodes).ToList().IndexOf(node);
        }

        public void ShowEditor()
        {
            if (FocusedNode != null)
            {
                FocusedNode.Text = Convert.ToString(FocusedNode.GetValue(EditedColumn));
                LabelEdit = true;
                FocusedNode.BeginEdit();
            }
        }

        private int EditedColumn
        {
            get { return Math.Max(0, Columns.IndexOf(FocusedColumn)); }
        }

        // A click on the node that was already selected opens its editor.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressedOnSelected = e.Button == MouseButtons.Left && SelectedNode != null && GetNodeAt(e.Location) == SelectedNode;
            base.OnMouseDown(e);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            if (pressedOnSelected && e.Node == SelectedNode)
            {
                ShowEditor();
            }
        }

        internal IEnumerable<TreeNode> VisibleRows(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                if (node.IsExpanded)
                {
                    foreach (TreeNode child in VisibleRows(node.Nodes))
                    {
                        yield return child;
                    }
                }
            }
        }

        // Mono's tree selects its last or top node when it gets the focus with none selected; the tree list does not.
        protected override void OnGotFocus(EventArgs e)
        {
            gettingFocus = true;
            try
            {
                base.OnGotFocus(e);
            }
            finally
            {
                gettingFocus = false;
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            e.Cancel |= gettingFocus;
            base.OnBeforeSelect(e);
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            TreeListColumn column = Columns.Count > 0 ? Columns[EditedColumn] : null;
            CancelEventArgs args = new CancelEventArgs(column != null && column.ColumnEdit != null && column.ColumnEdit.ReadOnly);
            ShowingEditor?.Invoke(this, args);
            e.CancelEdit = e.CancelEdit || args.Cancel;
            if (e.CancelEdit)
            {
                LabelEdit = false;
                e.Node.Text = Convert.ToString(((TreeListNode)e.Node).GetValue(0));
            }
            base.OnBeforeLabelEdit(e);
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            LabelEdit = false;
            base.OnAfterLabelEdit(e);
            TreeListNode node = e.Node as TreeListNode;
            if (!e.CancelEdit && e.Label != null && node != null)
            {
                node.SetValue(EditedColumn, e.Label);
            }
            if (EditedColumn != 0 && node != null)
            {
                e.CancelEdit = true;
                node.Text = Convert.ToString(node.GetValue(0));
            }
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            BeforeCollapseEventArgs args = new BeforeCollapseEventArgs(e.Node as TreeListNode);
            BeforeCollapse?.Invoke(this, args);
            e.Cancel = e.Cancel || !args.CanCollapse;
            base.OnBeforeCollapse(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            TreeListNode node = e.Node as TreeListNode;
            if (node == null || Columns.Count == 0)
            {
                e.DrawDefault = true;
                base.OnDrawNode(e);
                return;
            }
            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            Color back = selected ? SystemColors.Highlight : node.BackColor.IsEmpty ? BackColor : node.BackColor;
            Color fore = selected ? SystemColors.HighlightText : node.ForeColor.IsEmpty ? ForeColor : node.ForeColor;
            using (SolidBrush brush = new SolidBrush(back))
            {
                // Rows are painted as cells without any column header row, while a DevExpress tree
                // list shows column headers by default.
                e.Graphics.FillRectangle(brush, e.Bounds.Left, e.Bounds.Top, ClientSize.Width - e.Bounds.Left, e.Bounds.Height);
            }
            int total = Columns.Sum(c => c.Width);
            int left = e.Bounds.Left;
            int right = 0;
            for (int i = 0; i < Columns.Count; i++)
            {
                right += OptionsView.AutoWidth && total > 0 ? Columns[i].Width * ClientSize.Width / total : Columns[i].Width;
                Rectangle cell = new Rectangle(left, e.Bounds.Top, Math.Max(0, right - left), e.Bounds.Height);
                TextRenderer.DrawText(e.Graphics, Convert.ToString(node.GetValue(i)), node.NodeFont ?? Font, cell, fore,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                left = Math.Max(left, right);
            }
            base.OnDrawNode(e);
        }

        private void ApplyLookAndFeel()
        {
            // Look and feel only switches the border style here; DevExpress paints the whole
            // control in the chosen style.
            BorderStyle = LookAndFeel.UseWindowsXPTheme || LookAndFeel.Style == LookAndFeelStyle.Style3D ? BorderStyle.Fixed3D : BorderStyle.FixedSingle;
        }
    }
}
