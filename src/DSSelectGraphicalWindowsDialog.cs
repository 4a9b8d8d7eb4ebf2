/*
 * Shows a dialog that lists caller-supplied strings in a one-column tree view and reports which of
 * them the user selected. DialogListItems is filled before the form loads. OnLoad turns that list
 * into the tree's top nodes and picks the column caption from the constructor flag. SelectedItems
 * then gives the chosen strings. OK and Cancel set the dialog result, Help raises HelpRequested,
 * and a key handler lets Tab move focus out of the tree.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.BasicDotNetControls;
using System.Windows.Forms;
using torneTec.Common.TreeView;
using torneTec.Common.Foundation.GUIDataStructures.ViewController;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.GUIInterfaces;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// Class to realize the dialog for the action "Select Windows".
    /// </summary>
    public sealed class DSSelectGraphicalWindowsDialog : DSForm
    {
        private System.Windows.Forms.Button m_btOk;
        private System.Windows.Forms.Button m_btHelp;
        private System.Windows.Forms.Button m_btCancel;
        /// <summary>
        /// Set in the constructor and used only to pick which column caption OnLoad shows.
        /// </summary>
        private bool m_bgraphWindows;
        private System.Windows.Forms.Panel m_panelTree;

        /// <summary>
        /// Guards Dispose so its body runs only once.
        /// </summary>
        private bool m_isDisposed = false;
        List<string> m_Items = new List<string>();
        internal bool GraphicalWindows { get { return m_bgraphWindows; } }
        /// <summary>
        /// This list is read in OnLoad, so it must be set before the form loads for its items to
        /// appear in the tree.
        /// </summary>
        internal List<string> DialogListItems { get { return m_Items; } set { m_Items = value; } }
        /// <summary>
        /// Keeps only the string entries of the tree's selection. It returns an empty list when
        /// there is no tree, no selection set or nothing selected.
        /// </summary>
        internal List<string> SelectedItems
        {
            get 
            {
                List<string> selItems = new List<string>();
                if (m_TreeView != null && m_TreeView.SelectionReadSet != null && m_TreeView.SelectionReadSet.Count > 0)
                {
                    foreach (object selItem in m_TreeView.SelectionReadSet)
                    {
                        if (selItem is string)
                        {
                            selItems.Add((string)selItem);
                        }
                    }
                }
                return selItems;
            } 
        }

        torneTec.Common.TreeView.TreeView<object>  m_TreeView;
        StoreTopNodesEnumerableForestBase<object> m_TopNodeForest;
        SimpleViewControllerKey m_viewKeyController;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="graphicalWindows">true = for Graphical Windows, false = for Windows</param>
        public DSSelectGraphicalWindowsDialog(bool graphicalWindows)
        {
            m_bgraphWindows = graphicalWindows;
            // The tree view is created after InitializeComponent because it is parented to
            // m_panelTree, which that method creates.
            InitializeComponent();
            m_TreeView = new TreeView<object>();
            m_TreeView.Dock = DockStyle.Fill;
            m_TreeView.Parent = m_panelTree;
            m_TreeView.ColumnAutoWidth = true;
            // Resource texts replace the fixed captions set in InitializeComponent.
            m_btOk.Text = torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.OkButtonWvP;
            m_btCancel.Text = torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.CancelButtonWvP;
            m_btHelp.Text = torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.HelpButtonWvP;
            Text = torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.SelectGraphicalWindowsCaption;
            #region Tab order
            // These indexes override the values set in InitializeComponent so that focus moves
            // from the tree to OK, then Cancel, then Help.
            m_panelTree.TabStop = false;
            m_TreeView.TabIndex = 1;
            m_btOk.TabIndex = 2;
            m_btCancel.TabIndex = 3;
            m_btHelp.TabIndex = 4;
            Gripper.TabIndex = 5;
            #endregion Tab order

            // Key presses in the tree are routed through this controller to
            // SettingsTreeViewKeyDown.
            m_viewKeyController = new SimpleViewControllerKey();
            m_TreeView.ViewControllerKey = m_viewKeyController;
            m_viewKeyController.KeyDownFunctor = new VoidFunctor<object, ViewControllerEventArgs>(SettingsTreeViewKeyDown);
        }

        private void SettingsTreeViewKeyDown(object sender, ViewControllerEventArgs eA)
        {
            KeyEventArgs args = eA.OriginalEventArgs as KeyEventArgs;
            // Events that are not key events, and Ctrl or Alt combinations, are left alone.
            if (args == null || args.Control || args.Alt)
                return;

            switch (args.KeyCode)
            {
                case Keys.Tab:
                    // Tab moves focus forward from the tree and Shift+Tab moves it backward,
                    // wrapping around, and the key is marked handled.
                    SelectNextControl(m_TreeView, !args.Shift, true, true, true);
                    args.Handled = true;
                    break;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The forest is built at load time from whatever m_Items holds then.
            m_TopNodeForest = new StoreTopNodesEnumerableForestBase<object>();
            m_TopNodeForest.SetTopNodes(m_Items);
            m_TreeView.Forest = m_TopNodeForest;
            string columnName = torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.SelectWorkingViewColumnCaption;
            if (m_bgraphWindows == true)
            {
                columnName = torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.SelectWindowsColumnCaption;
            }
            m_TreeView.AddColumn(CalculateSelectionColumnDisplayName, columnName);
        }

        private object CalculateSelectionColumnDisplayName(object o)
        {
            // A null node is shown as an empty string.
            if (o != null)
            {
                return o.ToString();
            }
            return String.Empty;
        }

        /// <summary>
        /// Lays out the form: the buttons are anchored bottom-right and the tree panel stretches
        /// with the form. The tab indexes and texts set here are replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btOk = new System.Windows.Forms.Button();
            this.m_btCancel = new System.Windows.Forms.Button();
            this.m_btHelp = new System.Windows.Forms.Button();
            this.m_panelTree = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // m_btOk
            // 
            this.m_btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btOk.Location = new System.Drawing.Point(98, 191);
            this.m_btOk.Name = "m_btOk";
            this.m_btOk.Size = new System.Drawing.Size(75, 23);
            this.m_btOk.TabIndex = 1;
            this.m_btOk.Text = "Ok";
            this.m_btOk.UseVisualStyleBackColor = true;
            // 
            // m_btCancel
            // 
            this.m_btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btCancel.Location = new System.Drawing.Point(178, 191);
            this.m_btCancel.Name = "m_btCancel";
            this.m_btCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btCancel.TabIndex = 2;
            this.m_btCancel.Text = "Cancel";
            this.m_btCancel.UseVisualStyleBackColor = true;
            // 
            // m_btHelp
            // 
            this.m_btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btHelp.Location = new System.Drawing.Point(258, 191);
            this.m_btHelp.Name = "m_btHelp";
            this.m_btHelp.Size = new System.Drawing.Size(75, 23);
            this.m_btHelp.TabIndex = 3;
            this.m_btHelp.Text = "Help";
            this.m_btHelp.UseVisualStyleBackColor = true;
            this.m_btHelp.Click += new System.EventHandler(this.ClickOnHelpButton);
            // 
            // m_panelTree
            // 
            this.m_panelTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_panelTree.Location = new System.Drawing.Point(12, 12);
            this.m_panelTree.Name = "m_panelTree";
            this.m_panelTree.Size = new System.Drawing.Size(330, 173);
            this.m_panelTree.TabIndex = 0;
            // 
            // DSSelectGraphicalWindowsDialog
            // 
            this.AcceptButton = this.m_btOk;
            this.CancelButton = this.m_btCancel;
            this.ClientSize = new System.Drawing.Size(354, 226);
            this.Controls.Add(this.m_panelTree);
            this.Controls.Add(this.m_btHelp);
            this.Controls.Add(this.m_btCancel);
            this.Controls.Add(this.m_btOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(278, 172);
            this.Name = "DSSelectGraphicalWindowsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select";
            this.Controls.SetChildIndex(this.m_btOk, 0);
            this.Controls.SetChildIndex(this.m_btCancel, 0);
            this.Controls.SetChildIndex(this.m_btHelp, 0);
            this.Controls.SetChildIndex(this.m_panelTree, 0);
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            // Repeated calls return at once. base.Dispose runs only when disposing is true, so a
            // call with false only sets the flag.
            if (m_isDisposed == true)
                return;
            m_isDisposed = true;
            if (disposing == true)
                base.Dispose(disposing);
        }

        private void ClickOnHelpButton(object sender, EventArgs e)
        {
            // Raises HelpRequested with the Help button's location as the point.
            OnHelpRequested(new HelpEventArgs(m_btHelp.Location));
        }

    }
}
