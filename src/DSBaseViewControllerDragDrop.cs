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
      Initialize( m_EventOriginator.ViewID);
    }
    #endregion constructor

    #region set callback functions
    private void Initialize(int iD)
    {
      switch ( iD)
      {
        case 3: //Arrangements
        case 7: //Working views
          CopyPasteHelper.InitCopyPasteDefault();
          DefaultViewControllerDragDrop<object> dragDropTreeview1 = new DefaultViewControllerDragDrop<object>();
          DefaultViewControllerDragDrop<object>.DragDropOnNode dropFunc1 = new DefaultViewControllerDragDrop<object>.DragDropOnNode();
          dropFunc1.Install( dragDropTreeview1);
          dropFunc1.SetDropOnFunctor( (t, v) =>
            {
              IArrangement newArrangement = t as IArrangement;
              IEnumerable<object> components = v as IEnumerable<object>;
              if ((newArrangement == null) || (components == null))
                return;

              torneTec.ConfigurationDesk.HCSAccess.ChangeData.SystemConfigurationChanger.DropOnWorkingView( newArrangement, components, m_EventOriginator.ConfigurationController.SystemConfiguration);
            }
          );
          this.DragDropFunctor = dragDropTreeview1.DragDrop;
          this.DragEnterFunctor = dragDropTreeview1.DragEnter;
          this.DragLeaveFunctor = dragDropTreeview1.DragLeave;
          this.GiveFeedbackDragFunctor = dragDropTreeview1.GiveFeedbackDrag;
          this.QueryContinueDragFunctor = dragDropTreeview1.QueryContinueDrag;
          this.StartDragFunctor = dragDropTreeview1.StartDrag;
          this.DragOverFunctor = DefaultDragOverTreeview;          
          break;

        case 4:
        case 5:
        case 6:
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
