/*
 * Chooses drag-drop callbacks once, at construction, from the owning window's ViewID. For the
 * working view manager and table view it installs a tree drag-drop helper. With that helper,
 * dropping components on an arrangement node adds them to that working view through
 * DropOnWorkingView. For the working area, channel list and hardware resource browser it sets
 * empty start-drag and drag-over handlers. Any other ID leaves the base class's functors
 * untouched.
 */
#region Using
using System.Collections.Generic;
using System.Windows.Forms;

using torneTec.Common.TreeView;
using torneTec.Common.Foundation.GUIDataStructures;
using torneTec.Common.Foundation.GUIDataStructures.ViewController;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.Common.Foundation.GUIDataStructures.CopyPasteHelper;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.ConfigurationDesk.HCSAccess.XMLInterpreter;
using torneTec.HostCoreServer.SystemConfiguration;
#endregion

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
  public class DSBaseViewControllerDragDrop : SimpleViewControllerDragDrop
  {
    #region Variables
    private BaseWindow m_EventOriginator;
    #endregion Variables 

    #region constructor
    public DSBaseViewControllerDragDrop( BaseWindow Originator)
    {
      m_EventOriginator = Originator;
      // Relies on the owner's ViewID already being set, which BaseWindow does before constructing
      // this object.
      Initialize( m_EventOriginator.ViewID);
    }
    #endregion constructor

    #region set callback functions
    private void Initialize(int iD)
    {
      switch ( iD)
      {
        case (int)WND_PURPOSE.WorkingViewManager: //Arrangements
        case (int)WND_PURPOSE.TableView: //Working views
          CopyPasteHelper.InitCopyPasteDefault();
          DefaultViewControllerDragDrop<object> dragDropTreeview = new DefaultViewControllerDragDrop<object>();
          DefaultViewControllerDragDrop<object>.DragDropOnNode dropOnNode = new DefaultViewControllerDragDrop<object>.DragDropOnNode();
          dropOnNode.Install( dragDropTreeview);
          // The lambda reads ConfigurationController from the owner at drop time, so a controller
          // assigned after construction is the one used. Drops on a non-arrangement target, or
          // with data that is not an object sequence, are silently ignored.
          dropOnNode.SetDropOnFunctor( (t, v) =>
            {
              IArrangement targetArrangement = t as IArrangement;
              IEnumerable<object> components = v as IEnumerable<object>;
              if ((targetArrangement == null) || (components == null))
                return;

              torneTec.ConfigurationDesk.HCSAccess.ChangeData.SystemConfigurationChanger.DropOnWorkingView( targetArrangement, components, m_EventOriginator.ConfigurationController.SystemConfiguration);
            }
          );
          this.DragDropFunctor = dragDropTreeview.DragDrop;
          this.DragEnterFunctor = dragDropTreeview.DragEnter;
          this.DragLeaveFunctor = dragDropTreeview.DragLeave;
          this.GiveFeedbackDragFunctor = dragDropTreeview.GiveFeedbackDrag;
          this.QueryContinueDragFunctor = dragDropTreeview.QueryContinueDrag;
          this.StartDragFunctor = dragDropTreeview.StartDrag;
          // Drag-over is routed to this class's own handler instead of the helper's, while the
          // other six events use the helper.
          this.DragOverFunctor = DefaultDragOverTreeview;          
          break;

        case (int)WND_PURPOSE.WorkingArea:
        case (int)WND_PURPOSE.ChannelList:
        case (int)WND_PURPOSE.HWResouceBrowser:
          this.StartDragFunctor = DefaultStartDragCS;
          this.DragOverFunctor = DefaultDragOverCS;         
          break;
        default:
          break;
      }          
    }
    #endregion set callback functions

    #region callback functions
    private void DefaultDragOverTreeview(object sender, ViewControllerEventArgs eA)
    {
    }

    public void DefaultDragOverCS( object sender, ViewControllerEventArgs eA)
    {
    }

    public void DefaultStartDragCS( object sender, ViewControllerEventArgs eA)
    {
    }
    #endregion callback functions
  }
}
