using System;
using System.Windows.Forms;

using DevExpress.XtraEditors.Repository;

using torneTec.Common.TreeView;
using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
using torneTec.ConfigurationDesk.HCSAccess.Property;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.ConfigurationTreeView
{
    /// <summary>
    /// The bar above a configuration table window: chooses the hierarchy (tree view data) the table shows.
    /// </summary>
    public class HierarchyChooser : UserControl
    {
        private DSBaseTableWindow m_Owner;
        private ComboBox m_Hierarchies;

        /// <summary>
        /// The combo is filled from DataModel.TreeViewDataNames. If the owner already has a
        /// ComponentName, that hierarchy is shown at once.
        /// </summary>
        public HierarchyChooser(DSBaseTableWindow owner)
        {
            m_Owner = owner;
            m_Hierarchies = new ComboBox();
            m_Hierarchies.Name = "dsHierarchyChooser";
            // DropDownList keeps the user to the listed names. SetHierarchy is the only way to add
            // a name.
            m_Hierarchies.DropDownStyle = ComboBoxStyle.DropDownList;
            m_Hierarchies.Dock = DockStyle.Fill;
            foreach (string name in DataModel.TreeViewDataNames)
            {
                m_Hierarchies.Items.Add(name);
            }
            // Setting SelectedItem inside SetHierarchy raises this event again. The name == Text
            // guard ends that second call.
            m_Hierarchies.SelectedIndexChanged += delegate { SetHierarchy((string)m_Hierarchies.SelectedItem); };
            this.Dock = DockStyle.Top;
            this.Height = m_Hierarchies.PreferredHeight;
            this.Controls.Add(m_Hierarchies);
            if (owner.ComponentName != null)
            {
                SetHierarchy(owner.ComponentName);
            }
        }

        /// <summary> Shows the hierarchy of the given name in the owning table. </summary>
        public void SetHierarchy(string name)
        {
            // A null name, or the name already shown, returns early, so the same data is not
            // loaded twice.
            if (name == null || name == this.Text)
            {
                return;
            }
            // Text is set before SelectedItem so the re-entrant call from SelectedIndexChanged
            // sees the new name and returns.
            this.Text = name;
            // Names missing from DataModel.TreeViewDataNames are added so the DropDownList can
            // still select them.
            if (!m_Hierarchies.Items.Contains(name))
            {
                m_Hierarchies.Items.Add(name);
            }
            m_Hierarchies.SelectedItem = name;
            m_Owner.ComponentName = name;
            m_Owner.SetTreeViewData(name);
        }

        /// <summary> The tree view data of the current hierarchy. </summary>
        public ITreeViewData GetTreeViewData()
        {
            return DataModel.TreeViewData(this.Text);
        }
    }

    /// <summary> Cell editor of the channel columns. </summary>
    public static class ChannelRepositoryItem
    {
        public static RepositoryItem Create(ChannelIType chType)
        {
            return TreeViewBase.CalculateDefaultRepositoryItem(new torneTec.Common.Foundation.FundamentalTypes.Pair<torneTec.Common.Foundation.BasicDataStructureInterfaces.IType, bool>(chType, true));
        }
    }

    /// <summary> Cell editor of the channel request columns. </summary>
    public static class ChannelRequestRepositoryItem
    {
        public static RepositoryItem Create(ChannelRequestIType chReqType)
        {
            return TreeViewBase.CalculateDefaultRepositoryItem(new torneTec.Common.Foundation.FundamentalTypes.Pair<torneTec.Common.Foundation.BasicDataStructureInterfaces.IType, bool>(chReqType, true));
        }
    }
}
