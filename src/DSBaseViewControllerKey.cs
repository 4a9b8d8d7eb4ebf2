/*
 * Installs key handlers for views, with the window passed in as context. KeyDown handles Ctrl+C
 * and Ctrl+V for copy and paste, plus Enter, Delete, the Apps key, Insert and F2. Several of these
 * act only in the working view manager. A key this method handles returns with Handled set to
 * true. Every other key, including a multi-selection Enter, reaches the shared default handler
 * with Handled reset to false. KeyPress and KeyUp go straight to the shared defaults.
 */
#region Using
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraTreeList;

using torneTec.Common.TreeView;
using torneTec.Common.Foundation.GUIDataStructures;
using torneTec.Common.Foundation.GUIDataStructures.ViewController;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties;
using torneTec.ConfigurationDesk.HCSAccess.ChangeData;
using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.ConfigurationDesk.HCSAccess.XMLInterpreter;
#endregion

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
  public class DSBaseViewControllerKey : SimpleViewControllerKey
  {
    #region Variables
    private BaseWindow m_EventOriginator;
    #endregion Variables

    #region Constructor
    public DSBaseViewControllerKey( BaseWindow Originator)
    {
      m_EventOriginator = Originator;

      this.KeyDownFunctor = DefaultKeyDown;
      this.KeyPressFunctor = DefaultKeyPress;
      this.KeyUpFunctor = DefaultKeyUp;
    }
    #endregion Constructor

    #region defaults

    /// <summary>
    /// default Function to handle KeyDown Events for TreeView-Controls
    /// </summary>
    private void DefaultKeyDown( object sender, ViewControllerEventArgs eA)
    {
      KeyEventArgs oKeyArgs = eA.OriginalEventArgs as KeyEventArgs;
      // Marks the event handled up front so each early return below leaves it handled, including
      // returns that do nothing.
      oKeyArgs.Handled = true;
      TreeView<object> treeSender = sender as TreeView<object>;
      // Null unless the owner is a DSMDIGraphicalView, which only the paste branch needs.
      DSMDIGraphicalView graphicalView = m_EventOriginator as DSMDIGraphicalView;
      
      // Control combinations other than C and V break out of this switch and continue into the
      // plain-key switch below, so for example Ctrl+Delete acts like Delete.
      if ( oKeyArgs.Control )
      {
        switch ( (int) oKeyArgs.KeyCode)
        {
          case (int) Keys.C:
            #region
            ISelectionProvider<object> selectionProvider = sender as ISelectionProvider<object>;
            if (selectionProvider == null)
              return;

            IReadSet<object> selectionReadSet = selectionProvider.SelectionReadSet;
            if (selectionReadSet == null)
              return;

            if (selectionReadSet.Count == 0)
              return;

            // Copies the selection into a new set before it goes to the clipboard, and empty
            // selections are never copied.
            Set<object> set = new Set<object>();
            set.Add(selectionReadSet);
            CopyPaste.AddDataToClipboard(set);
          #endregion
            return;
          case (int)Keys.V:
            IEnumerable<object> data = CopyPaste.GetDataFromClipboard() as IEnumerable<object>;
            if (data == null)
              return;
            if (graphicalView == null)
              return;
            // Pasted items are added to the working view shown by the graphical view, within the
            // owner's current system configuration.
            torneTec.ConfigurationDesk.HCSAccess.ChangeData.SystemConfigurationChanger.DropOnWorkingView( graphicalView.UsedWorkingView, data, m_EventOriginator.ConfigurationController.SystemConfiguration);
            return;
          default:
            break;
        }
      }

      #region
      switch ( oKeyArgs.KeyValue)
      {
        case (int) Keys.Enter:
          IEnumerable<object> selection = null;
          if (treeSender != null)
          {
            selection = treeSender.SelectionReadSet;

            // With more than one item selected, Enter is not handled here and falls through to the
            // default handler.
            if (treeSender.SelectionReadSet.Count > 1)
              break;

            // In the working view manager, Enter brings the selected working areas to the front
            // instead of opening a configuration.
            if (m_EventOriginator.ViewID == ( int) WND_PURPOSE.WorkingViewManager)
            {
              m_EventOriginator.ConfigurationController.WindowManager.BringWorkingAreaToFront(treeSender.SelectionReadSet);
              return;
            }

            IEnumerator<object> selectionEnum = selection.GetEnumerator();
            // Configures only the first selected item, with a localized caption looked up in the
            // controller's language. An empty selection does nothing.
            if (selectionEnum.MoveNext())
            {
              m_EventOriginator.ConfigurationController.Configure(selectionEnum.Current, Resources.ResourceManager.GetString("CONFIG_MGR", m_EventOriginator.ConfigurationController.Language));
            }
          }
          return;
        case (int) Keys.Delete:
          if ((treeSender != null) && (m_EventOriginator.ViewID == (int) WND_PURPOSE.WorkingViewManager))
          {
            ICollection<IArrangement> deletableArrangements = new List<IArrangement>();
            if (treeSender == null)
              return;

            // Arrangements are gathered into a separate list first, so no deletion happens while
            // the selection is being enumerated.
            foreach (object selected in treeSender.SelectionReadSet)
            {
              var arrangement = selected as IArrangement;
              if (arrangement != null)
              {
                deletableArrangements.Add(arrangement);
              }
            }

            foreach (IArrangement arrangementToDel in deletableArrangements)
            {
              // The global and temporary working views are never deleted here, even when selected.
              if ((arrangementToDel != null) && 
                ((arrangementToDel.Name != DataModel.GlobalWorkingViewName) && 
                (arrangementToDel.Name != DataModel.TemporaryWorkingViewName)))
              {
                SystemConfigurationChanger.DeleteWorkingView( m_EventOriginator.ConfigurationController.SystemConfiguration, arrangementToDel);
              }
              
            }
          }
          return;
        case (int) Keys.Apps:
          //show context menu
          if ( (treeSender != null))
          {
            ContextMenuStrip cms = treeSender.ViewController.ContextMenu(sender, eA);
            if (cms != null)
            {
              TreeList treeList = treeSender.TreeViewImplementation as TreeList;
              // Computes the menu position from the tree list, because the Apps key gives no mouse
              // location.
              System.Drawing.Point location = DsConfigurationController.GetContextMenuTopLeftForDevExpressBrowser(treeList);
              cms.Show(treeList, location);
            }
          }
          return;
        case (int) Keys.Insert:
          if (m_EventOriginator.ViewID == (int) WND_PURPOSE.WorkingViewManager)
          {              
            // Creates a working view in the current system configuration, passing an empty name.
            torneTec.ConfigurationDesk.HCSAccess.ChangeData.SystemConfigurationChanger.CreateWorkingView(m_EventOriginator.ConfigurationController.SystemConfiguration, "");
          }
          return;
        case (int) Keys.F2:
          if (m_EventOriginator.ViewID == (int) WND_PURPOSE.WorkingViewManager)
          {
            try
            {
              // The editor is allowed only for the duration of ShowEditor; the finally block turns
              // it off again even if ShowEditor throws.
              m_EventOriginator.ConfigurationController.WindowManager.WorkingViews.enableEditor = true;
                
              TreeList treeList = treeSender.TreeViewImplementation as TreeList;
              treeList.ShowEditor();
            }
            finally
            {                
              m_EventOriginator.ConfigurationController.WindowManager.WorkingViews.enableEditor = false;
            }
          }
          return;
        default:
          break;
      }
      #endregion
      // Cleared so the shared default handler receives the event as not yet handled.
      oKeyArgs.Handled = false;
      DefaultViewControllerKey<object>.DefaultKeyDownEventHandler(sender, eA, "ConfigurationManager.DSBaseViewControllerKey");
    }

    /// <summary>
    /// default Function to handle KeyPress Events for TreeView-Controls
    /// </summary>
    private void DefaultKeyPress( object sender, ViewControllerEventArgs eA)
    {
      // Key presses get no view-specific handling; all go to the shared default with this class's
      // identifying string.
      DefaultViewControllerKey<object>.DefaultKeyPressEventHandler(sender, eA, "ConfigurationManager.DSBaseViewControllerKey");
    }

    /// <summary>
    /// default Function to handle KeyUp Events for TreeView-Controls
    /// </summary>
    private void DefaultKeyUp( object sender, ViewControllerEventArgs eA)
    {
      DefaultViewControllerKey<object>.DefaultKeyUpEventHandler(sender, eA, "ConfigurationManager.DSBaseViewControllerKey");
    }
    #endregion defaults
  }
}
