/*
 * A modal dialog for editing a list of working view preference sets. The left tree lists the sets,
 * the right tree shows the properties of the selected sets with a value column, and a read-only
 * box below it shows the selected property's localized display name and description. ShowDialog
 * hands in the list, and every set in it is subscribed to so that any property change enables
 * Apply and raises DialogDirty. Add, Remove and the default-set button change that same list and
 * the left tree's top nodes. Import, export, fetching preferences, choosing targets and applying
 * are left to listeners of the dialog's events, which read SelectedPreferencesSet, PreferencesSets
 * and the tree views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using torneTec.Common.BasicDotNetControls;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.CollectionInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.BasicDataStructures.Property.PropertyFlags;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.GUIDataStructures.ViewController;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.Common.MessageHandler;
using torneTec.Common.TreeView;

using torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// Represents a dialog to set user preferences for working views.
    /// </summary>
    public class DSWorkingViewPreferencesDialog : DSForm
    {
        /// <summary>
        /// Guards Dispose so that the unsubscribing and font disposal run at most once, even if
        /// Dispose is called again.
        /// </summary>
        private bool m_IsDisposed;

        /// <summary>
        /// This class defines an equality comparer for the tree view in the right side of
        /// the user preferences dialog. It is used to obtain identical objects for the
        /// sets of selected preference objects at different times.
        /// </summary>
        private class PropertyNameEqualityComparer : EqualityComparer<Object>
        {
            /// <summary>
            /// Two Pair&lt;Object, PropertyInfo&gt; values are equal when their properties have the
            /// same name, whatever objects they belong to, so the same property of two different
            /// preference sets counts as one entry. Any other arguments, including one pair against
            /// one non-pair, fall back to reference equality.
            /// </summary>
            public override bool Equals(Object x, Object y)
            {
                Pair<Object, PropertyInfo> p1 = x as Pair<Object, PropertyInfo>;
                Pair<Object, PropertyInfo> p2 = y as Pair<Object, PropertyInfo>;
                if (p1 == null || p2 == null)
                {
                    return x == y;
                }
                return p1.Second.Name == p2.Second.Name;
            }

            /// <summary>
            /// Hashes pairs by property name only, matching Equals: pairs that are equal by name
            /// get equal hashes. Null hashes to 0, and non-pairs use their own hash code.
            /// </summary>
            public override int GetHashCode(Object obj)
            {
                if (obj == null)
                {
                    return 0;
                }
                Pair<Object, PropertyInfo> p = obj as Pair<Object, PropertyInfo>;
                if (p == null)
                {
                    return obj.GetHashCode();
                }
                else
                {
                    return p.Second.Name.GetHashCode();
                }
            }
        }

        private TreeView<Object> m_tvProperties;            // Shows the properties for the selected working view preferences
        private TreeView<Object> m_tvPreferences;           // Shows the available working view preferences
        /// <summary>
        /// Top nodes of the properties tree. The tree does not use them directly:
        /// InitializeTreeViews wraps them in a FoldForest, and PreferencesSelectionChanged replaces
        /// them on each selection change.
        /// </summary>
        private StoreTopNodesEnumerableForestBase<Object> m_topNodeForestProperties;
        /// <summary>
        /// Top nodes of the left tree, reset from m_onWorkPreferences whenever sets are added,
        /// removed or replaced.
        /// </summary>
        private StoreTopNodesEnumerableForestBase<Object> m_topNodeForestPreferences;

        private Button m_btOK;
        private Button m_btApply;
        private Button m_btCancel;
        private System.Windows.Forms.SplitContainer m_splitContainer;
        private Button m_btAdd;
        private Button m_btRemove;
        private Button m_btGetPreferences;
        private Button m_btImport;
        private Button m_btExport;
        private System.Windows.Forms.GroupBox m_groupApply;
        private Button m_btGraphicalWindowSelect;
        private System.Windows.Forms.SplitContainer m_splitTreeDescription;
        private RichTextBox m_rtbDescription;
        private Button m_btHelp;
        /// <summary>
        /// Bold variant of the form font, used for the header line of the description box. It is
        /// created in the constructor and disposed in Dispose.
        /// </summary>
        private Font m_fontDescriptionHeader;
        /// <summary>
        /// The four row fonts below are derived from the left tree's font: italic for the built-in
        /// set, italic bold for the built-in set while it is the default, bold for another default
        /// set, and regular otherwise. TreeViewPreferencesFontChanged recreates all four.
        /// </summary>
        private Font m_fontDefaultReadonlyNode;
        private Font m_fontDefaultReadonlyNodeBold;
        private Font m_fontCurrentDefaultSetNode;
        private Font m_fontNodeFont;

        /// <summary>
        /// The sets the dialog works on. After SetPreferences this is the caller's own list object,
        /// so additions and removals change that list. Every entry is subscribed to
        /// WorkingViewPropertyChanged while it is in the list.
        /// </summary>
        private List<DSWorkingViewPreferencesBase> m_onWorkPreferences;
        private Button m_btWorkingViewsSelect;
        private Button m_btApplyToNewWorkingViews;
        /// <summary>
        /// One key controller shared by both tree views, so SettingsTreeViewKeyDown receives key
        /// presses from either tree.
        /// </summary>
        private SimpleViewControllerKey m_viewKeyController;
        /// <summary>
        /// Optional. OnRemovePreferences asks for confirmation through it only when it is set.
        /// </summary>
        private WorkingViewPreferencesManager m_prefManager;

        private static object m_lockObject = new object();

        /// <summary>
        /// Creates a new instance of DSWorkingViewPreferencesDialog.
        /// </summary>
        public DSWorkingViewPreferencesDialog()
            : base()
        {
            // The list exists before any sets are passed in, so OnLoad and SetPreferences can use
            // it even when ShowDialog is called without sets.
            m_onWorkPreferences = new List<DSWorkingViewPreferencesBase>();
            m_fontDescriptionHeader = new Font(Font, FontStyle.Bold);
            m_viewKeyController = new SimpleViewControllerKey();
            // Order matters here. InitializeTreeViews places the trees into split panels created
            // by InitializeComponent, and InitializeControls sets tab indexes on those trees, so
            // it must run last.
            InitializeComponent();
            InitializeTreeViews();
            InitializeControls();
        }

        /// <summary>
        /// Initializes the dialog controls.
        /// </summary>
        private void InitializeControls()
        {
            // These tab indexes replace the ones from InitializeComponent and also place the tree
            // views, which are created later. The order is: the split areas with both trees and
            // the description box, then the left buttons, the apply group, and finally the dialog
            // buttons.
            m_splitContainer.TabIndex = 0;
            m_tvPreferences.TabIndex = 1;
            m_splitTreeDescription.TabIndex = 2;
            m_tvProperties.TabIndex = 3;
            m_rtbDescription.TabIndex = 4;
            m_btAdd.TabIndex = 5;
            m_btRemove.TabIndex = 6;
            m_btGetPreferences.TabIndex = 7;
            m_btImport.TabIndex = 8;
            m_btExport.TabIndex = 9;
            m_btApplyToNewWorkingViews.TabIndex = 10;
            m_btWorkingViewsSelect.TabIndex = 11;
            m_btGraphicalWindowSelect.TabIndex = 12;
            m_btOK.TabIndex = 13;
            m_btCancel.TabIndex = 14;
            m_btApply.TabIndex = 15;
            m_btHelp.TabIndex = 16;
            Gripper.TabIndex = 17;

            // Captions, the title and the group text come from resources and replace the literal
            // texts set in InitializeComponent.
            m_btAdd.Text = Properties.Resources.AddButtonWvP;
            m_btRemove.Text = Properties.Resources.RemoveButtonWvP;
            m_btGetPreferences.Text = Properties.Resources.AddPreferencesButtonWvP;
            m_btImport.Text = Properties.Resources.ImportButtonWvP;
            m_btExport.Text = Properties.Resources.ExportButtonWvP;
            m_btApplyToNewWorkingViews.Text = Properties.Resources.ApplyToButtonWvP;
            m_btWorkingViewsSelect.Text = Properties.Resources.SelectWorkingViewButtonWvP;
            m_btGraphicalWindowSelect.Text = Properties.Resources.SelectGraphicalWindowButtonWvP;
            m_btOK.Text = Properties.Resources.OkButtonWvP;
            m_btCancel.Text = Properties.Resources.CancelButtonWvP;
            m_btApply.Text = Properties.Resources.ApplyButtonWvP;
            m_btHelp.Text = Properties.Resources.HelpButtonWvP;
            this.Text = Properties.Resources.WorkingViewPreferencesDialogTitle;
            m_groupApply.Text = Properties.Resources.PreferencesGroupBoxText;
        }

        /// <summary>
        /// A dialog event raised if OK or Apply was pressed.
        /// </summary>
        public event EventHandler<EventArgs> DialogApplied;
        
        /// <summary>
        /// A dialog event raised if the selected and not saved preferences change is to be imported
        /// from an external source.
        /// </summary>
        public event EventHandler<EventArgs> GetPreferences;

        /// <summary>
        /// A dialog event raised if working view preferences are to be imported from a source.
        /// </summary>
        public event EventHandler<EventArgs> ImportPreferences;

        /// <summary>
        /// A dialog event raised if working view preferences are to be exported.
        /// </summary>
        public event EventHandler<EventArgs> ExportPreferences;
        
        /// <summary>
        /// A dialog event raised to obtain a list of existing graphical windows for which the selected
        /// preferences should be applied.
        /// </summary>
        public event EventHandler<EventArgs> SelectGraphicalWindows;

        /// <summary>
        /// A dialog event raised to obtain a list of existing working views for which the selected
        /// preferences should beapplied.
        /// </summary>
        public event EventHandler<EventArgs> SelectWorkingViews;
        
        /// <summary>
        /// A dialog event raised if the dialog gets dirty.
        /// </summary>
        public event EventHandler<EventArgs> DialogDirty;

        /// <summary>
        /// Performs the dialog control layouting.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btOK = new System.Windows.Forms.Button();
            this.m_btApply = new System.Windows.Forms.Button();
            this.m_btCancel = new System.Windows.Forms.Button();
            this.m_btHelp = new System.Windows.Forms.Button();
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_splitTreeDescription = new System.Windows.Forms.SplitContainer();
            this.m_rtbDescription = new System.Windows.Forms.RichTextBox();
            this.m_btAdd = new System.Windows.Forms.Button();
            this.m_btRemove = new System.Windows.Forms.Button();
            this.m_btGetPreferences = new System.Windows.Forms.Button();
            this.m_btImport = new System.Windows.Forms.Button();
            this.m_btExport = new System.Windows.Forms.Button();
            this.m_groupApply = new System.Windows.Forms.GroupBox();
            this.m_btApplyToNewWorkingViews = new System.Windows.Forms.Button();
            this.m_btWorkingViewsSelect = new System.Windows.Forms.Button();
            this.m_btGraphicalWindowSelect = new System.Windows.Forms.Button();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.m_splitTreeDescription.Panel2.SuspendLayout();
            this.m_splitTreeDescription.SuspendLayout();
            this.m_groupApply.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btOK
            // 
            this.m_btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btOK.Location = new System.Drawing.Point(330, 471);
            this.m_btOK.Name = "m_btOK";
            this.m_btOK.Size = new System.Drawing.Size(75, 23);
            this.m_btOK.TabIndex = 5;
            this.m_btOK.Text = "OK";
            this.m_btOK.UseVisualStyleBackColor = true;
            this.m_btOK.Click += new System.EventHandler(this.OKButtonClicked);
            // 
            // m_btApply
            // 
            this.m_btApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btApply.Enabled = false;
            this.m_btApply.Location = new System.Drawing.Point(492, 471);
            this.m_btApply.Name = "m_btApply";
            this.m_btApply.Size = new System.Drawing.Size(75, 23);
            this.m_btApply.TabIndex = 7;
            this.m_btApply.Text = "Apply";
            this.m_btApply.UseVisualStyleBackColor = true;
            this.m_btApply.Click += new System.EventHandler(this.ApplyButtonClicked);
            // 
            // m_btCancel
            // 
            this.m_btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btCancel.Location = new System.Drawing.Point(411, 471);
            this.m_btCancel.Name = "m_btCancel";
            this.m_btCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btCancel.TabIndex = 6;
            this.m_btCancel.Text = "Cancel";
            this.m_btCancel.UseVisualStyleBackColor = true;
            this.m_btCancel.Click += new System.EventHandler(this.CancelButtonClicked);
            // 
            // m_btHelp
            // 
            this.m_btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btHelp.Location = new System.Drawing.Point(573, 471);
            this.m_btHelp.Name = "m_btHelp";
            this.m_btHelp.Size = new System.Drawing.Size(75, 23);
            this.m_btHelp.TabIndex = 8;
            this.m_btHelp.Text = "Help";
            this.m_btHelp.UseVisualStyleBackColor = true;
            this.m_btHelp.Click += new System.EventHandler(this.CustomHelpButtonClicked);
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_splitContainer.Location = new System.Drawing.Point(12, 12);
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_splitTreeDescription);
            this.m_splitContainer.Size = new System.Drawing.Size(636, 292);
            this.m_splitContainer.SplitterDistance = 170;
            this.m_splitContainer.TabIndex = 1;
            // 
            // m_splitTreeDescription
            // 
            this.m_splitTreeDescription.Dock = DockStyle.Fill;
            this.m_splitTreeDescription.Location = new System.Drawing.Point(0, 0);
            this.m_splitTreeDescription.Name = "m_splitTreeDescription";
            this.m_splitTreeDescription.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_splitTreeDescription.Panel2
            // 
            this.m_splitTreeDescription.Panel2.Controls.Add(this.m_rtbDescription);
            this.m_splitTreeDescription.Size = new System.Drawing.Size(462, 292);
            this.m_splitTreeDescription.SplitterDistance = 235;
            this.m_splitTreeDescription.TabIndex = 0;
            // 
            // m_rtbDescription
            // 
            this.m_rtbDescription.Dock = DockStyle.Fill;
            this.m_rtbDescription.Location = new System.Drawing.Point(0, 0);
            this.m_rtbDescription.Name = "m_rtbDescription";
            this.m_rtbDescription.ReadOnly = true;
            this.m_rtbDescription.Size = new System.Drawing.Size(462, 53);
            this.m_rtbDescription.TabIndex = 0;
            this.m_rtbDescription.Text = "";
            // 
            // m_btAdd
            // 
            this.m_btAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_btAdd.Location = new System.Drawing.Point(12, 321);
            this.m_btAdd.Name = "m_btAdd";
            this.m_btAdd.Size = new System.Drawing.Size(75, 23);
            this.m_btAdd.TabIndex = 0;
            this.m_btAdd.Text = "Add";
            this.m_btAdd.UseVisualStyleBackColor = true;
            this.m_btAdd.Click += new System.EventHandler(this.AddButtonClicked);
            // 
            // m_btRemove
            // 
            this.m_btRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_btRemove.Location = new System.Drawing.Point(103, 321);
            this.m_btRemove.Name = "m_btRemove";
            this.m_btRemove.Size = new System.Drawing.Size(75, 23);
            this.m_btRemove.TabIndex = 1;
            this.m_btRemove.Text = "Remove";
            this.m_btRemove.UseVisualStyleBackColor = true;
            this.m_btRemove.Click += new System.EventHandler(this.RemoveButtonClicked);
            // 
            // m_btGetPreferences
            // 
            this.m_btGetPreferences.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_btGetPreferences.Location = new System.Drawing.Point(12, 350);
            this.m_btGetPreferences.Name = "m_btGetPreferences";
            this.m_btGetPreferences.Size = new System.Drawing.Size(166, 23);
            this.m_btGetPreferences.TabIndex = 2;
            this.m_btGetPreferences.Text = "Add preferences from...";
            this.m_btGetPreferences.UseVisualStyleBackColor = true;
            this.m_btGetPreferences.Click += new System.EventHandler(this.GetPreferencesButtonClicked);
            // 
            // m_btImport
            // 
            this.m_btImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_btImport.Location = new System.Drawing.Point(12, 379);
            this.m_btImport.Name = "m_btImport";
            this.m_btImport.Size = new System.Drawing.Size(166, 23);
            this.m_btImport.TabIndex = 3;
            this.m_btImport.Text = "Import preferences...";
            this.m_btImport.UseVisualStyleBackColor = true;
            this.m_btImport.Click += new System.EventHandler(this.ImportButtonClicked);
            // 
            // m_btExport
            // 
            this.m_btExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_btExport.Location = new System.Drawing.Point(12, 408);
            this.m_btExport.Name = "m_btExport";
            this.m_btExport.Size = new System.Drawing.Size(166, 23);
            this.m_btExport.TabIndex = 4;
            this.m_btExport.Text = "Export preferences...";
            this.m_btExport.UseVisualStyleBackColor = true;
            this.m_btExport.Click += new System.EventHandler(this.ExportButtonClicked);
            // 
            // m_groupApply
            // 
            this.m_groupApply.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_groupApply.Controls.Add(this.m_btApplyToNewWorkingViews);
            this.m_groupApply.Controls.Add(this.m_btWorkingViewsSelect);
            this.m_groupApply.Controls.Add(this.m_btGraphicalWindowSelect);
            this.m_groupApply.Location = new System.Drawing.Point(234, 321);
            this.m_groupApply.Name = "m_groupApply";
            this.m_groupApply.Size = new System.Drawing.Size(414, 118);
            this.m_groupApply.TabIndex = 11;
            this.m_groupApply.TabStop = false;
            this.m_groupApply.Text = "Apply the selected set of preferences to";
            // 
            // m_btApplyToNewWorkingViews
            // 
            this.m_btApplyToNewWorkingViews.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_btApplyToNewWorkingViews.Enabled = false;
            this.m_btApplyToNewWorkingViews.Location = new System.Drawing.Point(11, 29);
            this.m_btApplyToNewWorkingViews.Name = "m_btApplyToNewWorkingViews";
            this.m_btApplyToNewWorkingViews.Size = new System.Drawing.Size(166, 23);
            this.m_btApplyToNewWorkingViews.TabIndex = 0;
            this.m_btApplyToNewWorkingViews.Text = "New working views";
            this.m_btApplyToNewWorkingViews.UseVisualStyleBackColor = true;
            this.m_btApplyToNewWorkingViews.Click += new System.EventHandler(this.ApplyToNewWorkingViewsButtonClicked);
            // 
            // m_btWorkingViewsSelect
            // 
            this.m_btWorkingViewsSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_btWorkingViewsSelect.Location = new System.Drawing.Point(11, 58);
            this.m_btWorkingViewsSelect.Name = "m_btWorkingViewsSelect";
            this.m_btWorkingViewsSelect.Size = new System.Drawing.Size(166, 23);
            this.m_btWorkingViewsSelect.TabIndex = 1;
            this.m_btWorkingViewsSelect.Text = "Selected working views...";
            this.m_btWorkingViewsSelect.UseVisualStyleBackColor = true;
            this.m_btWorkingViewsSelect.Click += new System.EventHandler(this.SelectWorkingViewsButtonClicked);
            // 
            // m_btGraphicalWindowSelect
            // 
            this.m_btGraphicalWindowSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_btGraphicalWindowSelect.Location = new System.Drawing.Point(11, 87);
            this.m_btGraphicalWindowSelect.Name = "m_btGraphicalWindowSelect";
            this.m_btGraphicalWindowSelect.Size = new System.Drawing.Size(166, 23);
            this.m_btGraphicalWindowSelect.TabIndex = 2;
            this.m_btGraphicalWindowSelect.Text = "Selected windows...";
            this.m_btGraphicalWindowSelect.UseVisualStyleBackColor = true;
            this.m_btGraphicalWindowSelect.Click += new System.EventHandler(this.SelectGraphicalWindowsButtonClicked);
            // 
            // DSWorkingViewPreferencesDialog
            // 
            this.AcceptButton = this.m_btOK;
            this.CancelButton = this.m_btCancel;
            this.ClientSize = new System.Drawing.Size(660, 506);
            this.Controls.Add(this.m_groupApply);
            this.Controls.Add(this.m_btExport);
            this.Controls.Add(this.m_btImport);
            this.Controls.Add(this.m_btGetPreferences);
            this.Controls.Add(this.m_btRemove);
            this.Controls.Add(this.m_btAdd);
            this.Controls.Add(this.m_splitContainer);
            this.Controls.Add(this.m_btHelp);
            this.Controls.Add(this.m_btCancel);
            this.Controls.Add(this.m_btApply);
            this.Controls.Add(this.m_btOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(654, 540);
            this.Name = "DSWorkingViewPreferencesDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Working View Preferences";
            this.Controls.SetChildIndex(this.m_btOK, 0);
            this.Controls.SetChildIndex(this.m_btApply, 0);
            this.Controls.SetChildIndex(this.m_btCancel, 0);
            this.Controls.SetChildIndex(this.m_btHelp, 0);
            this.Controls.SetChildIndex(this.m_splitContainer, 0);
            this.Controls.SetChildIndex(this.m_btAdd, 0);
            this.Controls.SetChildIndex(this.m_btRemove, 0);
            this.Controls.SetChildIndex(this.m_btGetPreferences, 0);
            this.Controls.SetChildIndex(this.m_btImport, 0);
            this.Controls.SetChildIndex(this.m_btExport, 0);
            this.Controls.SetChildIndex(this.m_groupApply, 0);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            this.m_splitTreeDescription.Panel2.ResumeLayout(false);
            this.m_splitTreeDescription.ResumeLayout(false);
            this.m_groupApply.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Overloaded. Shows the user preferences dialog.
        /// </summary>
        /// <param name="sets">A list of working view preferences.</param>
        /// <returns>A DialogResult.</returns>
        internal DialogResult ShowDialog(List<DSWorkingViewPreferencesBase> sets)
        {
            // The sets are installed before the modal loop starts, so OnLoad can select the first
            // one.
            this.SetPreferences(sets);
            return ShowDialog();
        }

        /// <summary>
        /// Overloaded. Shows the user preferences dialog.
        /// </summary>
        /// <param name="sets">A list of working view preferences.</param>
        /// <param name="parent">A parent window object to use in the ShowDialog call.</param>
        /// <returns>A DialogResult.</returns>
        internal DialogResult ShowDialog(List<DSWorkingViewPreferencesBase> sets, IWin32Window parent)
        {
            // Same as the overload above, but the dialog is shown owned by parent.
            this.SetPreferences(sets);
            return ShowDialog(parent);
        }

        /// <summary>
        /// Overridden from Form. Ensures that the dialog's content is initially selected
        /// after the dialog is shown.
        /// </summary>
        /// <param name="e">An EventArgs object.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Adding the first set to the left tree's change set fires
            // SelectionReadSetPreferencesSetsChanged, which fills the properties tree and sets the
            // button states. With an empty list nothing is selected.
            if (m_onWorkPreferences.Count > 0)
            {
                IChangeSet<Object> selectionChangeSet = m_tvPreferences.SelectionChangeSet;
                selectionChangeSet.BeginTransaction(false);
                selectionChangeSet.Add(m_onWorkPreferences[0]);
                selectionChangeSet.EndTransaction();
            }
        }

        /// <summary>
        /// A preferences manager object.
        /// </summary>
        internal WorkingViewPreferencesManager PreferencesManager
        {
            get
            {
                return m_prefManager;
            }
            set
            {
                m_prefManager = value;
            }
        }

        /// <summary>
        /// A property to obtain the selected preferences in the left top tree view.
        /// Returns <c>null</c> if the user has not selected any preferences set.
        /// </summary>
        internal DSWorkingViewPreferencesBase SelectedPreferencesSet
        {
            get
            {
                DSWorkingViewPreferencesBase s = null;
                // Only a single selected row yields a set. No selection, several selected rows, or
                // a selected object that is not a DSWorkingViewPreferencesBase all give null.
                if (m_tvPreferences.SelectionReadSet.Count == 1)
                {
                    System.Collections.Generic.IEnumerator<Object> enumerator = m_tvPreferences.SelectionReadSet.GetEnumerator();
                    // The single element is read without a loop: if Current is null before the
                    // first MoveNext, the enumerator is advanced once and that element is taken.
                    if (enumerator.Current == null)
                    {
                        enumerator.MoveNext();
                    }
                    s = enumerator.Current as DSWorkingViewPreferencesBase;
                }
                return s;
            }
        }

        /// <summary>
        /// A property to obtain the dirty flag of the dialog.
        /// </summary>
        internal bool DirtyFlag
        {
            get
            {
                // The Apply button doubles as the dirty flag. UpdateDirtyFlag and
                // ApplyToNewWorkingViewsButtonClicked enable it, and OnApply disables it.
                return (m_btApply.Enabled);
            }
        }

        /// <summary>
        /// A property to obtain the tree view control of the right side of the dialog.
        /// </summary>
        internal TreeView<Object> UsedPropertyTreeView
        {
            get
            {
                return m_tvProperties;
            }
        }

        /// <summary>
        /// A property to obtain the tree view of the left side of the dialog.
        /// </summary>
        internal TreeView<Object> UsedPreferencesTreeView
        {
            get
            {
                return m_tvPreferences;
            }
        }

        /// <summary>
        /// A property to obtain the list of all used preferences sets.
        /// </summary>
        internal List<DSWorkingViewPreferencesBase> PreferencesSets
        {
            get
            {
                // Returns the live list, not a copy, so a listener reads and changes the dialog's
                // sets directly.
                return m_onWorkPreferences;
            }
        }

        /// <summary>
        /// Invokes the OnOK method.
        /// </summary>
        private void OKButtonClicked(Object sender, EventArgs e)
        {
            OnOK();
        }

        /// <summary>
        /// Invokes the OnApply method.
        /// </summary>
        private void ApplyButtonClicked(Object sender, EventArgs e)
        {
            OnApply();
        }

        /// <summary>
        /// Invokes the OnCancel method.
        /// </summary>
        private void CancelButtonClicked(Object sender, EventArgs e)
        {
            OnCancel();
        }

        /// <summary>
        /// Invokes the OnHelp method.
        /// </summary>
        private void CustomHelpButtonClicked(Object sender, EventArgs e)
        {
            OnHelp();
        }

        /// <summary>
        /// Invokes the OnAddPreferences method.
        /// </summary>
        private void AddButtonClicked(Object sender, EventArgs e)
        {
            OnAddPreferences();
        }

        /// <summary>
        /// Invokes the OnRemovePreferences method.
        /// </summary>
        private void RemoveButtonClicked(Object sender, EventArgs e)
        {
            OnRemovePreferences();
        }

        /// <summary>
        /// Invokes the OnGetPreferences method.
        /// </summary>
        private void GetPreferencesButtonClicked(Object sender, EventArgs e)
        {
            OnGetPreferences();
        }

        /// <summary>
        /// Invokes the OnImportPreferences method.
        /// </summary>
        private void ImportButtonClicked(Object sender, EventArgs e)
        {
            OnImportPreferences();
        }

        /// <summary>
        /// Invokes the OnExportPreferences method.
        /// </summary>
        private void ExportButtonClicked(Object sender, EventArgs e)
        {
            OnExportPreferences();
        }

        /// <summary>
        /// Enables the selected preferences as default preferences set.
        /// </summary>
        private void ApplyToNewWorkingViewsButtonClicked(Object sender, EventArgs e)
        {
            // Making a set the default needs exactly one selected set; otherwise the click does
            // nothing.
            if (m_tvPreferences.SelectionReadSet.Count != 1)
            {
                return;
            }
            System.Collections.Generic.IEnumerator<Object> enumerator = m_tvPreferences.SelectionReadSet.GetEnumerator();
            if (enumerator.Current == null)
            {
                enumerator.MoveNext();
            }
            DSWorkingViewPreferencesBase p = enumerator.Current as DSWorkingViewPreferencesBase;
            if (p == null)
            {
                return;
            }
            // Flags the selected set as the default for new working views and clears the flag on
            // every other set in the list, so no other set stays flagged.
            foreach (DSWorkingViewPreferencesBase w in m_onWorkPreferences)
            {
                if (w == p)
                {
                    w.IsDefaultSet = true;
                }
                else
                {
                    w.IsDefaultSet = false;
                }
            }
            // The selected set is now the default, so this button is disabled, matching the rule
            // in PreferencesSelectionChanged. Apply is enabled directly rather than through
            // UpdateDirtyFlag, so DialogDirty is not raised here.
            m_btApplyToNewWorkingViews.Enabled = false;
            m_btApply.Enabled = true;
            // Invalidate the appearance of the left tree view.
            if (m_tvPreferences.RowAppearance != null)
            {
                SimpleProperty<Pair<int, Object>, VoidFunctor<IAppearance>> property =
                    m_tvPreferences.RowAppearance as SimpleProperty<Pair<int, Object>, VoidFunctor<IAppearance>>;
                if (property != null)
                {
                    // Raising the row appearance property's change event with null arguments lets
                    // the rows pick up the moved default marking.
                    property.RaiseEvent((PropertyChangedEventArgs<Pair<int, Object>, VoidFunctor<IAppearance>>)null);
                }
            }
        }

        /// <summary>
        /// Invokes the OnSelectExistingGraphicalWindows method.
        /// </summary>
        private void SelectGraphicalWindowsButtonClicked(Object sender, EventArgs e)
        {
            OnSelectExistingGraphicalWindows();
        }

        /// <summary>
        /// Invokes the OnSelectWorkingViews method.
        /// </summary>
        private void SelectWorkingViewsButtonClicked(Object sender, EventArgs e)
        {
            OnSelectWorkingViews();
        }

        /// <summary>
        /// Initializes the tree view controls.
        /// </summary>
        private void InitializeTreeViews()
        {
            // Preferences tree view
            m_tvPreferences = new TreeView<Object>();
            // The left tree fills the first panel of the outer split container. Its single column
            // shows each set's PreferencesSetName, read through the property info obtained by
            // reflection.
            m_tvPreferences.Parent = m_splitContainer.Panel1;
            m_tvPreferences.Dock = DockStyle.Fill;

            m_topNodeForestPreferences = new StoreTopNodesEnumerableForestBase<Object>();
            m_tvPreferences.Forest = m_topNodeForestPreferences;

            IProperty<Object, Object> nameProperty = PropertyCreator.DotNetProperty1<Object, Object>(
                typeof(DSWorkingViewPreferencesBase).GetProperty("PreferencesSetName"), null);
            nameProperty.SetAdditionalInformation("Caption", Properties.Resources.ColumnHeaderAvailableLayouts);
            m_tvPreferences.AddColumn(nameProperty);

            // Selection in the left tree drives the whole right side through
            // PreferencesSelectionChanged.
            m_tvPreferences.SelectionReadSet.Changed += SelectionReadSetPreferencesSetsChanged;
            m_tvPreferences.ColumnAutoWidth = true;

            // Setting the appearance of the tree view
            SimpleProperty<Pair<int, Object>, VoidFunctor<IAppearance>> apProperty =
                new SimpleProperty<Pair<int, Object>, VoidFunctor<IAppearance>>();
            // For each row, given as a pair whose Second is the row object, the getter returns a
            // functor that sets that row's font. The built-in set, recognized by its exact base
            // type, is italic, and also bold when it is the default. Any other set is bold when it
            // is the default and regular otherwise. Rows that are not preference sets are left
            // unchanged, and the Font comparisons avoid reassigning a font already in place.
            apProperty.SetGetterFunction(delegate(Pair<int, Object> prefSet)
                {
                    VoidFunctor<IAppearance> f =
                        new VoidFunctor<IAppearance>(delegate(IAppearance app)
                        {
                            if (prefSet == null)
                            {
                                return;
                            }
                            DSWorkingViewPreferencesBase p = prefSet.Second as DSWorkingViewPreferencesBase;
                            if (p == null)
                            {
                                return;
                            }
                            if (p.GetType() == typeof(DSWorkingViewPreferencesBase))
                            {
                                if (p.IsDefaultSet)
                                {
                                    if (app.Font != m_fontDefaultReadonlyNodeBold)
                                    {
                                        app.Font = m_fontDefaultReadonlyNodeBold;
                                    }
                                }
                                else
                                {
                                    if (app.Font != m_fontDefaultReadonlyNode)
                                    {
                                        app.Font = m_fontDefaultReadonlyNode;
                                    }
                                }
                                return;
                            }
                            if (p.IsDefaultSet)
                            {
                                if (app.Font != m_fontCurrentDefaultSetNode)
                                {
                                    app.Font = m_fontCurrentDefaultSetNode;
                                }
                            }
                            else
                            {
                                app.Font = m_fontNodeFont;
                            }
                            return;
                        });
                    return f;
                });
            m_tvPreferences.RowAppearance = apProperty;

            // Handling the font change in the tree view to adapt the fonts for this node
            // appearance as well.
            m_tvPreferences.FontChanged += TreeViewPreferencesFontChanged;
            // The row fonts are built after the FontChanged handler is attached. A later font
            // change on the tree replaces them through TreeViewPreferencesFontChanged.
            m_fontDefaultReadonlyNode = new Font(m_tvPreferences.Font, FontStyle.Italic);
            m_fontDefaultReadonlyNodeBold = new Font(m_tvPreferences.Font, FontStyle.Italic | FontStyle.Bold);
            m_fontCurrentDefaultSetNode = new Font(m_tvPreferences.Font, FontStyle.Bold);
            m_fontNodeFont = new Font(m_tvPreferences.Font, FontStyle.Regular);

            // Additional stuff
            m_tvPreferences.ViewControllerKey = m_viewKeyController;

            // Properties tree view
            m_tvProperties = new TreeView<Object>(
                CompareEnumerables.GetEqualityComparer<Object, Object>(new PropertyNameEqualityComparer()));
            // The properties tree is built with the property-name comparer, so a property row is
            // recognized as the same entry when the selected preference sets change over time.
            m_tvProperties.Parent = m_splitTreeDescription.Panel1;
            m_tvProperties.Dock = DockStyle.Fill;

            // Additional stuff
            m_tvProperties.ViewControllerKey = m_viewKeyController;
            // Both trees share m_viewKeyController, so this handler sees key presses from either
            // tree and uses focus to tell them apart.
            m_viewKeyController.KeyDownFunctor = SettingsTreeViewKeyDown;

            m_topNodeForestProperties = new StoreTopNodesEnumerableForestBase<Object>();

            // The raw top nodes are wrapped in a FoldForest that uses the same property-name
            // comparer, so properties with equal names from several selected sets share a row.
            // Rows are therefore enumerables of Pair<Object, PropertyInfo>, which
            // SelectionReadSetPropertiesChanged relies on.
            FoldForest<Object, Object> foldForest = new FoldForest<Object, object>(m_topNodeForestProperties,
                new PropertyNameEqualityComparer(), null, null);
            m_tvProperties.Forest = foldForest;

            // The name column shows the localized name from CalculatePropertyDisplayName. Like the
            // value column, it is wrapped in a FoldProperty to work on the folded rows.
            SimpleProperty<Object, Object> displayNameProperty = SimpleProperty<Object, Object>.CreateWithDictionary();
            displayNameProperty.SetGetterFunction(CalculatePropertyDisplayName);
            FoldProperty<Object, Object, Object, Object> nameColumn = new FoldProperty<Object, Object, Object, Object>(displayNameProperty, null);
            nameColumn.SetAdditionalInformation("Caption", Properties.Resources.PreferencesColumnTitel);
            m_tvProperties.AddColumn(nameColumn);

            // The value column reaches property values by reflection. CalculateITypeForProperty
            // chooses the value type per PropertyInfo.
            IProperty<Object, Object> valueProperty = PropertyCreator.DotNetProperty<Object, Object>(
                null, CalculateITypeForProperty);
            FoldProperty<Object, Object, Object, Object> settingsColumn = new FoldProperty<Object, Object, Object, Object>(valueProperty, null);
            settingsColumn.SetAdditionalInformation("Caption", "Settings");
            // Width for the editor to be usable
            settingsColumn.SetAdditionalInformation("Width", 180);
            m_tvProperties.AddColumn(settingsColumn);

            m_tvProperties.ColumnAutoWidth = true;
            // One set object serves as both the change set and the read set, so selections made in
            // the view are exactly what SelectionReadSetPropertiesChanged reads.
            Set<Object> selectionSet = new OneValueSet<Object>();
            m_tvProperties.SelectionChangeSet = selectionSet;
            m_tvProperties.SelectionReadSet = selectionSet;

            m_tvProperties.SelectionReadSet.Changed += SelectionReadSetPropertiesChanged;
        }

        /// <summary>
        /// ViewControllerKeyDown event handler method for the tree views.
        /// Tab: Method for handling the focus change within the user preferences dialog,
        /// Insert: Defines a shortcut to invoke the Add button in case of a tree view costumed for handling working view preferences.
        /// Del: Defines a shortcut to invoke the Remove button in case of a tree view costumed for handling working view preferences.
        /// </summary>
        /// <param name="sender">The owner of eA.</param>
        /// <param name="eA">The sender is one of the tree views. eA is delegated from the KeyDown event.</param>
        private void SettingsTreeViewKeyDown(Object sender, ViewControllerEventArgs eA)
        {
            // Only plain key presses are handled. Any combination with Ctrl or Alt, and event args
            // that are not KeyEventArgs, pass through untouched.
            KeyEventArgs kea = eA.OriginalEventArgs as KeyEventArgs;
            if (kea == null || kea.Control == true || kea.Alt == true)
            {
                return;
            }
            switch (kea.KeyCode)
            {
                case Keys.Insert:
                    {
                        // Insert and Delete act only while focus is inside the left tree; in the
                        // properties tree these keys are left to the tree itself.
                        if (kea.Control == false && kea.Alt == false && m_tvPreferences.ContainsFocus)
                        {
                            OnAddPreferences();
                            kea.Handled = true;
                        }
                        break;
                    }
                case Keys.Delete:
                    {
                        if (kea.Control == false && kea.Alt == false && m_tvPreferences.ContainsFocus)
                        {
                            OnRemovePreferences();
                            kea.Handled = true;
                        }
                        break;
                    }
                case Keys.Tab:
                    {
                        // Tab is always consumed and moves focus by hand. From the left tree it
                        // goes forward to the properties tree, or back to the Add button with
                        // Shift. From anywhere else it goes forward to the description box, or
                        // back to the left tree with Shift.
                        if (m_tvPreferences.ContainsFocus)
                        {
                            if (kea.Shift == false)
                            {
                                m_tvProperties.Focus();
                            }
                            else
                            {
                                m_btAdd.Focus();
                            }
                        }
                        else
                        {
                            if (kea.Shift == false)
                            {
                                m_rtbDescription.Focus();
                            }
                            else
                            {
                                m_tvPreferences.Focus();
                            }
                        }
                        kea.Handled = true;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Calculates a Pair object containing the object and a PropertyInfo object identifying
        /// the property.
        /// </summary>
        private Pair<Object, PropertyInfo> CalculatePropertyInfo(object obj)
        {
            // Returns null for anything that is not a preference set. For a set, it pairs the
            // object with the PreferencesSetName property info, the same pair shape the properties
            // tree uses for its rows.
            DSWorkingViewPreferencesBase userPreferences = obj as DSWorkingViewPreferencesBase;
            if (userPreferences == null)
            {
                return null;
            }
            PropertyInfo info = typeof(DSWorkingViewPreferencesBase).GetProperty("PreferencesSetName");
            return new Pair<object, PropertyInfo>(obj, info);
        }

        /// <summary>
        /// Updates the fonts for the node appearance.
        /// </summary>
        private void TreeViewPreferencesFontChanged(Object sender, EventArgs e)
        {
            // Each old font is disposed before it is replaced so its resources are released. The
            // new fonts use the same styles as in InitializeTreeViews, now based on the tree's new
            // font.
            if (m_fontDefaultReadonlyNode != null)
            {
                m_fontDefaultReadonlyNode.Dispose();
                m_fontDefaultReadonlyNode = null;
            }
            if (m_fontDefaultReadonlyNodeBold != null)
            {
                m_fontDefaultReadonlyNodeBold.Dispose();
                m_fontDefaultReadonlyNodeBold = null;
            }
            if (m_fontCurrentDefaultSetNode != null)
            {
                m_fontCurrentDefaultSetNode.Dispose();
                m_fontCurrentDefaultSetNode = null;
            }
            if (m_fontNodeFont != null)
            {
                m_fontNodeFont.Dispose();
                m_fontNodeFont = null;
            }
            m_fontDefaultReadonlyNode = new Font(m_tvPreferences.Font, FontStyle.Italic);
            m_fontDefaultReadonlyNodeBold = new Font(m_tvPreferences.Font, FontStyle.Italic | FontStyle.Bold);
            m_fontCurrentDefaultSetNode = new Font(m_tvPreferences.Font, FontStyle.Bold);
            m_fontNodeFont = new Font(m_tvPreferences.Font, FontStyle.Regular);
        }

        /// <summary>
        /// Sets the dialog in a dirty state if the preferences are changed.
        /// </summary>
        private void WorkingViewPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Any property change on any subscribed set, including a rename, marks the dialog
            // dirty and raises DialogDirty.
            UpdateDirtyFlag(true);
        }

        /// <summary>
        /// Updates the right side of the dialog depending on the selected working view preferences sets.
        /// </summary>
        /// <param name="rs">The changed read set which contains the selected working view preferences object.</param>
        private void PreferencesSelectionChanged(IReadSet<Object> rs)
        {
            // The description box is cleared on every selection change, because the property it
            // described may no longer be shown.
            UpdateDescriptionBox(String.Empty, String.Empty);
            DSWorkingViewPreferencesBase builtInPref = GetBuiltInPreferences();
            DSWorkingViewPreferencesBase currentPref = GetCurrentDefaultPreferences();
            // Button rules for a single selected set: Remove is disabled for the built-in set, and
            // the new-working-views button is enabled only when the set is not already the
            // default. With no selection or several selected sets, Remove stays enabled and the
            // other button stays disabled; OnRemovePreferences then does nothing, because
            // SelectedPreferencesSet is null.
            m_btApplyToNewWorkingViews.Enabled = false;
            m_btRemove.Enabled = true;
            if (rs.Count == 1)
            {
                if (rs.IsIn(builtInPref))
                {
                    m_btRemove.Enabled = false;
                }
                if (rs.IsNotIn(currentPref))
                {
                    m_btApplyToNewWorkingViews.Enabled = true;
                }
            }
            // The properties tree is rebuilt from every selected object. FunctorApplyEnumerable
            // maps each selected object to its children in an ObjectPropertiesForest,
            // JoinEnumerables concatenates those child sequences, and the result becomes the new
            // top nodes.
            ObjectPropertiesForest<Object> propertiesForest = new ObjectPropertiesForest<object>();

            FunctorApplyEnumerable<Object, IEnumerable<Object>> childrenPerSelection =
                new FunctorApplyEnumerable<object, IEnumerable<object>>(propertiesForest.Children, rs);

            JoinEnumerables<Object> allChildren = new JoinEnumerables<object>(childrenPerSelection);

            m_topNodeForestProperties.SetTopNodes(allChildren);
        }

        /// <summary>
        /// Returns the built-in working view preferences.
        /// </summary>
        /// <returns>The built-in working view preferences.</returns>
        private DSWorkingViewPreferencesBase GetBuiltInPreferences()
        {
            // The built-in set is recognized by its exact runtime type, so a
            // DSWorkingViewPreferences created by Add never matches. Returns the first match, or
            // null when the list has none.
            foreach (DSWorkingViewPreferencesBase p in m_onWorkPreferences)
            {
                if (p.GetType() == typeof(DSWorkingViewPreferencesBase))
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the working view preferences which are set as the default for new working view.
        /// </summary>
        /// <returns>The working view preferences set to default for new working views.</returns>
        private DSWorkingViewPreferencesBase GetCurrentDefaultPreferences()
        {
            // Returns the first set flagged IsDefaultSet, or null if none is flagged.
            foreach (DSWorkingViewPreferencesBase p in m_onWorkPreferences)
            {
                if (p.IsDefaultSet)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Invokes PreferencesSelectionChanged if another preferences object is selected.
        /// </summary>
        /// <param name="readSet">The changed left read set.</param>
        /// <param name="e"></param>
        private void SelectionReadSetPreferencesSetsChanged(IReadSet<Object> readSet, ReadSetChangedEventArgs<Object> e)
        {
            this.PreferencesSelectionChanged(readSet);
        }

        /// <summary>
        /// Updated the description box of the right side of the dialog if another working view preferences object is selected.
        /// </summary>
        /// <param name="sender">The changed right read set.</param>
        /// <param name="e"></param>
        private void SelectionReadSetPropertiesChanged(Object sender, ReadSetChangedEventArgs<Object> e)
        {
            // Descriptions are shown only when exactly one row is selected. An empty or multiple
            // selection leaves the box as it is.
            IReadSet<Object> rs = (IReadSet<Object>)sender;
            long count = rs.Count;
            if (count > 1 || count <= 0)
            {
                return;
            }
            System.Collections.Generic.IEnumerator<Object> enumerator = rs.GetEnumerator();
            if (enumerator.Current == null)
            {
                enumerator.MoveNext();
            }
            // A row is expected to be an enumerable of Pair<Object, PropertyInfo>, and its first
            // pair supplies the PropertyInfo used for the text. Rows of any other shape are
            // ignored.
            System.Collections.Generic.IEnumerable<Object> col = enumerator.Current as System.Collections.Generic.IEnumerable<Object>;
            if (col != null)
            {
                System.Collections.Generic.IEnumerator<Object> eCol = col.GetEnumerator();
                if (eCol.Current == null)
                {
                    eCol.MoveNext();
                }
                Pair<Object, PropertyInfo> p = eCol.Current as Pair<Object, PropertyInfo>;
                if (p == null)
                {
                    return;
                }
                PropertyInfo pI = p.Second;
                
                // Obtaining the description            
                Object[] descriptions = pI.GetCustomAttributes(typeof(DescriptionAttribute), false);
                // The first DescriptionAttribute, localized, becomes the body. Without one, the
                // body stays empty and only the header is shown.
                string descriptionString = String.Empty;
                if (descriptions.GetLength(0) > 0)
                {
                    DescriptionAttribute descriptionAttribute = descriptions[0] as DescriptionAttribute;
                    if (descriptionAttribute != null)
                    {
                        descriptionString = Localization.LocalizeDefault(
                            descriptionAttribute.Description,
                            "PropertyDescriptionWVPreferences",
                            "PropertyAttribute",
                            new Object[] { });
                    }
                }

                // The header is the same localized display name that the name column shows.
                UpdateDescriptionBox(this.GetPropertyDisplayName(pI), descriptionString);
            }
        }

        /// <summary>
        /// Calculates PefrencesSetName if the object is of type DSWorkingViewPreferencesBase.
        /// </summary>
        /// <param name="o">Possible object of type IWorkingView.</param>
        /// <returns>The PefrencesSetName string.</returns>
        private Object CalculatePreferencesDisplayName(Object o)
        {
            // Anything other than a preference set yields the fixed text "Not evaluated".
            DSWorkingViewPreferencesBase p = o as DSWorkingViewPreferencesBase;
            if (p != null)
            {
                return p.PreferencesSetName;
            }
            return "Not evaluated";
        }

        /// <summary>
        /// Calculates the display name of the property if the object is of type Pair(Object, PropertyInfo).
        /// </summary>
        /// <param name="o">Possible pair of type Pair(Object, PropertyInfo).</param>
        /// <returns>The display name of the property.</returns>
        private Object CalculatePropertyDisplayName(Object o)
        {
            // Rows that are not pairs get null as their display name.
            Pair<Object, PropertyInfo> p = o as Pair<Object, PropertyInfo>;
            if (p == null)
            {
                return null;
            }
            return this.GetPropertyDisplayName(p.Second);
        }

        /// <summary>
        /// Calculates the ITpye of a property info.
        /// </summary>
        /// <param name="pI">The property info.</param>
        /// <returns>Returns the IType.</returns>
        private IType CalculateITypeForProperty(PropertyInfo pI)
        {
            // First, a converter type name might exist.
            Object[] tCObjects = pI.GetCustomAttributes(false);
            // The loop keeps the first TypeConverterAttribute among the property's custom
            // attributes; later ones are ignored.
            TypeConverterAttribute tCAttrib = null;
            foreach (Object t in tCObjects)
            {
                if (tCAttrib == null)
                {
                    tCAttrib = t as TypeConverterAttribute;
                }
            }
            // With a converter attribute, the converter is created from its type name through a
            // parameterless constructor, so the name must resolve through Type.GetType. Without
            // one, the type is looked up in ITypeServicePoint by the property's declared type.
            if (tCAttrib != null)
            {
                TypeConverter cT =
                    (TypeConverter)Activator.CreateInstance(Type.GetType(tCAttrib.ConverterTypeName));
                return new torneTec.Common.Foundation.BasicDataStructures.ITypeImpl.SimpleType(cT);
            }
            // Second, an ITypeImplementation must be existing in the current service point.
            return ITypeServicePoint.TypeForType(pI.PropertyType);
        }

        /// <summary>
        /// Updates the text displayed in the description text box.
        /// </summary>
        /// <param name="header">The header for the text box.</param>
        /// <param name="desc">The body of the text.</param>
        private void UpdateDescriptionBox(string header, string desc)
        {
            // The box is rebuilt from scratch. The header becomes the whole text and is made bold
            // by selecting everything, and the selection is then removed. The body follows after
            // two line breaks: header "Color" with body "Line color." gives "Color", an empty
            // line, then "Line color.". An empty header with a body starts the box with those two
            // line breaks.
            m_rtbDescription.Clear();
            if (!String.IsNullOrEmpty(header))
            {
                m_rtbDescription.Text = header;
                m_rtbDescription.SelectAll();
                m_rtbDescription.SelectionFont = m_fontDescriptionHeader;
                m_rtbDescription.DeselectAll();
            }
            if (!String.IsNullOrEmpty(desc))
            {
                m_rtbDescription.AppendText(Environment.NewLine);
                m_rtbDescription.AppendText(Environment.NewLine);
                m_rtbDescription.AppendText(desc);
            }
        }

        /// <summary>
        /// Obtains the display name of a property out of the attributes of the property.
        /// </summary>
        /// <param name="pI">A property info object.</param>
        /// <returns>The property name if none is available.</returns>
        private string GetPropertyDisplayName(PropertyInfo pI)
        {
            // A null PropertyInfo gives an empty string. Otherwise the first DisplayNameAttribute,
            // localized, wins, and the plain property name is the fallback.
            if (pI == null)
            {
                return String.Empty;
            }
            // Obtaining the display name      
            Object[] displayNames = pI.GetCustomAttributes(false);
            foreach (Object o in displayNames)
            {
                DisplayNameAttribute dNAttrib = o as DisplayNameAttribute;
                if (dNAttrib != null)
                {
                    return Localization.LocalizeDefault(
                        dNAttrib.DisplayName,
                        "PropertyDisplayNameWVPreferences",
                        "PropertyAttribute",
                        new Object[] { });
                }
            }
            return pI.Name;
        }

        /// <summary>
        /// Updates the dirty flag and the Apply button.
        /// </summary>
        /// <param name="bDirty">A bool state.</param>
        private void UpdateDirtyFlag(bool bDirty)
        {
            // Marking dirty raises DialogDirty every time, even when Apply was already enabled.
            // Clearing only disables Apply and raises nothing.
            if (bDirty)
            {
                m_btApply.Enabled = true;
                OnDialogDirty();
            }
            else
            {
                m_btApply.Enabled = false;
            }
        }

        /// <summary>
        /// Shuts the dialog down.
        /// </summary>
        private void OnOK()
        {
            // OK closes with DialogResult.OK without raising DialogApplied, leaving the result to
            // the caller of ShowDialog.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Raises the DialogApplied event.
        /// </summary>
        private void OnApply()
        {
            // Listeners apply the changes while the dialog is still dirty, and Apply is disabled
            // only after they return. An exception from a listener propagates before
            // UpdateDirtyFlag, so the dialog stays dirty.
            if (DialogApplied != null)
            {
                DialogApplied(this, new EventArgs());
            }
            UpdateDirtyFlag(false);
        }

        /// <summary>
        /// Cancels and closes the dialog.
        /// </summary>
        private void OnCancel()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Invokes the help handling.
        /// </summary>
        private void OnHelp()
        {
            // Hands the form's help handling the Help button's location as the position.
            OnHelpRequested(new HelpEventArgs(m_btHelp.Location));
        }

        /// <summary>
        /// Adds preferences to the tree view.
        /// </summary>
        private void OnAddPreferences()
        {
            // Adds a new DSWorkingViewPreferences; AddPreferencesSet generates a name for it if
            // its name is empty.
            AddPreferencesSet(new DSWorkingViewPreferences());
        }

        /// <summary>
        /// Checks if the object is a default preferences set and the name is not unique.
        /// </summary>
        private void CheckPreferencesName(DSWorkingViewPreferencesBase p)
        {
            // Only a set whose name is null or empty is renamed. A set that already has a name
            // keeps it, even if another set uses the same name.
            if (String.IsNullOrEmpty(p.PreferencesSetName))
            {
                int i = 0;
                // Finds the highest number already used by generated names. A name that starts
                // with the default prefix and splits into exactly two parts at underscores has the
                // first character after the underscore dropped, and the rest is parsed. For
                // example, a second part "x012" yields 12. Parts that do not parse are skipped,
                // and an empty second part makes Substring throw, which the catch turns into
                // skipping that set.
                foreach (DSWorkingViewPreferencesBase s in m_onWorkPreferences)
                {
                    if (s.PreferencesSetName.StartsWith(Properties.Resources.DefaultPreferencesSetName))
                    {
                        String[] splitted = s.PreferencesSetName.Split('_');
                        int c = splitted.GetLength(0);
                        if (c == 2)
                        {
                            try
                            {
                                String val = splitted[1].Substring(1, splitted[1].Length - 1);
                                int iVal = 0;
                                if (Int32.TryParse(val, out iVal))
                                {
                                    i = (i >= iVal) ? i : iVal;
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }
                // The new name is the prefix followed by the highest number plus one, padded to at
                // least three digits. With 12 as the highest, the name ends in "013"; with none
                // found, it ends in "001".
                ++i;
                String defName = Properties.Resources.DefaultPreferencesSetName + i.ToString("D3");
                p.PreferencesSetName = defName;
            }
        }

        /// <summary>
        /// Adds a preferences set to the available preferences.
        /// </summary>
        /// <param name="p"></param>
        internal void AddPreferencesSet(DSWorkingViewPreferencesBase p)
        {
            if (p == null)
            {
                return;
            }
            // A null set is ignored. Otherwise the steps run in this order: subscribe, add to the
            // list, name, refresh the left tree, mark dirty. The set is already in the list while
            // the names are scanned.
            p.PropertyChanged += WorkingViewPropertyChanged;
            m_onWorkPreferences.Add(p);
            CheckPreferencesName(p);
            m_topNodeForestPreferences.SetTopNodes(m_onWorkPreferences);
            UpdateDirtyFlag(true);
        }

        /// <summary>
        /// Sets the working view preferences to be shown in the dialog.
        /// </summary>
        /// <param name="prs">The available preferences.</param>
        private void SetPreferences(List<DSWorkingViewPreferencesBase> prs)
        {
            // Handlers are detached from the previous list first, so sets that leave the dialog no
            // longer mark it dirty.
            if (m_onWorkPreferences != null)
            {
                foreach (DSWorkingViewPreferencesBase w in m_onWorkPreferences)
                {
                    w.PropertyChanged -= WorkingViewPropertyChanged;
                }
            }

            // The caller's list is stored as is, not copied, so the dialog's later additions and
            // removals change that same list.
            m_onWorkPreferences = prs;

            // For an empty list the method returns before SetTopNodes, so the left tree is not
            // refreshed from it.
            if (m_onWorkPreferences.Count <= 0)
            {
                return;
            }

            foreach (DSWorkingViewPreferencesBase w in m_onWorkPreferences)
            {
                w.PropertyChanged += WorkingViewPropertyChanged;
            }

            m_topNodeForestPreferences.SetTopNodes(m_onWorkPreferences);
        }

        /// <summary>
        /// Removes the selected preferences set.
        /// </summary>
        private void OnRemovePreferences()
        {
            // Nothing happens unless exactly one set is selected, and the built-in set, recognized
            // by its exact type, is never removed.
            DSWorkingViewPreferencesBase pref = this.SelectedPreferencesSet;
            if (pref == null)
            {
                return;
            }

            if (pref.GetType() == typeof(DSWorkingViewPreferencesBase))
            {
                return;
            }

            // Removing the default set needs confirmation when a manager is present, and any
            // answer other than Yes cancels. Without a manager the removal goes ahead unasked. The
            // first built-in set in the list then becomes the default.
            if (pref.IsDefaultSet)
            {
                if (m_prefManager != null)
                {
                    QuestionDefaultPreferencesSetRemove question = new QuestionDefaultPreferencesSetRemove(pref.PreferencesSetName);
                    Object answer = m_prefManager.ConfigurationController.messageWrapper.Submit(question);

                    if ((DialogResultCode)answer != DialogResultCode.Yes)
                    {
                        return;
                    }
                }

                foreach (DSWorkingViewPreferencesBase p in m_onWorkPreferences)
                {
                    if (p.GetType() == typeof(DSWorkingViewPreferencesBase))
                    {
                        p.IsDefaultSet = true;
                        break;
                    }
                }
            }

            // The set leaves the list and loses its handler, and the left tree is refreshed.
            // Marking dirty lets listeners apply the removal.
            m_onWorkPreferences.Remove(pref);
            pref.PropertyChanged -= WorkingViewPropertyChanged;
            pref = null;

            m_topNodeForestPreferences.SetTopNodes(m_onWorkPreferences);
            UpdateDirtyFlag(true);
        }

        /// <summary>
        /// Raises the GetPreferences event.
        /// </summary>
        private void OnGetPreferences()
        {
            // Without a listener the click does nothing; the dialog itself fetches nothing.
            if (GetPreferences != null)
            {
                GetPreferences(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the ImportPreferences event.
        /// </summary>
        private void OnImportPreferences()
        {
            // Without a listener the click does nothing; the dialog itself imports nothing.
            if (ImportPreferences != null)
            {
                ImportPreferences(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the ExportPreferences event.
        /// </summary>
        private void OnExportPreferences()
        {
            // Without a listener the click does nothing; the dialog itself exports nothing.
            if (ExportPreferences != null)
            {
                ExportPreferences(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the SelectGraphicalWindows event.
        /// </summary>
        private void OnSelectExistingGraphicalWindows()
        {
            if (SelectGraphicalWindows != null)
            {
                SelectGraphicalWindows(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the SelectWorkingViews event.
        /// </summary>
        private void OnSelectWorkingViews()
        {
            if (SelectWorkingViews != null)
            {
                SelectWorkingViews(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the DialogDirty event.
        /// </summary>
        private void OnDialogDirty()
        {
            if (DialogDirty != null)
            {
                DialogDirty(this, new EventArgs());
            }
        }

        /// <summary>
        /// Overridden from Form. Called when the dialog is to be disposed.
        /// </summary>
        /// <param name="disposing">A bool flag.</param>
        protected override void Dispose(bool disposing)
        {
            if (m_IsDisposed)
            {
                return;
            }
            m_IsDisposed = true;
            // Handlers are detached and fonts disposed only when disposing is true.
            if (disposing)
            {
                if (m_tvPreferences != null)
                {
                    // The font and selection handlers are detached before the tree reference is
                    // dropped.
                    m_tvPreferences.FontChanged -= TreeViewPreferencesFontChanged;
                    m_tvPreferences.SelectionReadSet.Changed -= SelectionReadSetPreferencesSetsChanged;
                    m_tvPreferences = null;
                    if (m_onWorkPreferences != null)
                    {
                        foreach (DSWorkingViewPreferencesBase p in m_onWorkPreferences)
                        {
                            p.PropertyChanged -= WorkingViewPropertyChanged;
                        }
                        // Clear empties the list object itself. After SetPreferences this is the
                        // caller's list, so the caller's list is emptied as well.
                        m_onWorkPreferences.Clear();
                        m_onWorkPreferences = null;
                    }
                }
                if (m_tvProperties != null)
                {
                    m_tvProperties.SelectionReadSet.Changed -= SelectionReadSetPropertiesChanged;
                    m_tvProperties = null;
                }
                if (m_fontDescriptionHeader != null)
                {
                    // All five fonts the dialog created are disposed here.
                    m_fontDescriptionHeader.Dispose();
                    m_fontDescriptionHeader = null;
                }
                if (m_fontDefaultReadonlyNode != null)
                {
                    m_fontDefaultReadonlyNode.Dispose();
                    m_fontDefaultReadonlyNode = null;
                }
                if (m_fontDefaultReadonlyNodeBold != null)
                {
                    m_fontDefaultReadonlyNodeBold.Dispose();
                    m_fontDefaultReadonlyNodeBold = null;
                }
                if (m_fontCurrentDefaultSetNode != null)
                {
                    m_fontCurrentDefaultSetNode.Dispose();
                    m_fontCurrentDefaultSetNode = null;
                }
                if (m_fontNodeFont != null)
                {
                    m_fontNodeFont.Dispose();
                    m_fontNodeFont = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
