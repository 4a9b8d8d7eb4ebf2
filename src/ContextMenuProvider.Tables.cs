/*
 * Builds the context menus of the configuration table windows and stores the visualization modes
 * of a column schematic. A table's menu comes from its tree view data, found through the window
 * manager; a rename entry is added to a menu only when the working views window shows exactly one
 * selected arrangement. Modes are stored as strings under fixed keys of the schematic's additional
 * data.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraTreeList;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.Common.Foundation.GUIDataStructures.Menus;
using torneTec.Common.Foundation.GUIDataStructures.Misc;
using torneTec.Common.TreeView;

using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.ConfigurationDesk.HCSAccess.XMLInterpreter;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
   public partial class ContextMenuProvider
   {
      #region ContextMenuProvider for the configuration table windows
      public ContextMenuStrip ProvideMDITableViewContextMenu(object sender, ViewControllerEventArgs eA)
      {
         // Finds the table whose tree view raised the request, and falls back to the top window
         // when the sender belongs to none of them.
         DSBaseTableWindow table = m_cfgController.WindowManager.CfgTreeList.Find(t => t.TreeView == sender);
         if (table == null)
            table = m_cfgController.WindowManager.TopWindow as DSBaseTableWindow;
         // Returns an empty menu rather than null when no table or tree view data is found.
         if (table == null || table.TreeViewData == null)
            return new ContextMenuStrip();

         return table.TreeViewData.ContextMenu(sender, eA);
      }
      #endregion

      #region Visualization modes of the working areas
      internal static void SetActiveHighlightMode(torneTec.Common.ColumnSchematic.ColumnSchematic<object> schematic, string mode)
      {
         AdditionalControlData.SetAdditionalData(schematic, "AdjusterFunctor", mode);
      }

      internal static void SetPortFilterMode(torneTec.Common.ColumnSchematic.ColumnSchematic<object> schematic, string mode)
      {
         AdditionalControlData.SetAdditionalData(schematic, "SignalChainForest", mode);
      }
      #endregion

      #region Helper functions for the context menu provider.
      object AddRenameWorkingViewMenuItem(XmlNode node, Interpreter interp)
      {
         object menu = interp.GetMenu(node);
         DSBaseTableWindow workingViews = m_cfgController.WindowManager.WorkingViews;
         IReadSet<object> selection = interp.GetReadSelection(node);
         // The rename entry needs the working views window and exactly one selected object, and
         // that object must be an IArrangement; otherwise the menu is returned unchanged.
         if (workingViews == null || selection.Count != 1)
            return menu;
         foreach (object selected in selection)
         {
            if (!(selected is IArrangement))
               return menu;
         }

         GeneralMenuItem gMI = new GeneralMenuItem("RenameWorkingView", "WorkingViewController", "WorkingViewController");
         gMI.Name = "dsRenameWorkingView";
         gMI.AccessibleName = gMI.Name;
         gMI.AccessibleDescription = "RenameWorkingView";
         gMI.Click += new EventHandler(
             (o, e) =>
             {
                try
                {
                   // The editor is allowed only for this ShowEditor call and turned off again in
                   // finally even if it throws; the cast throws if the tree view is not a
                   // DevExpress TreeList.
                   workingViews.enableEditor = true;
                   ((TreeList)workingViews.TreeView.TreeViewImplementation).ShowEditor();
                }
                finally
                {
                   workingViews.enableEditor = false;
                }
             });
         MenuHelper.AddMenuItem(menu, gMI);
         return menu;
      }
      #endregion
   }
}
