using torneTec.Common.MessageHandler;
using torneTec.Common.Foundation.BasicDataStructures;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.GUIDataStructures;
using torneTec.Common.Foundation.GUIDataStructures.ViewController;
using torneTec.Common.Foundation.GUIInterfaces;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using torneTec.Common.TreeView;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    #region DSBaseViewController Class
    // This class elaborates the behaviour of all kinds of trees being drawn with the DevExpress tree control.
    // If the existing behaviour is not sufficient, subclass this class and overwrite the specific methods 
    public class DSBaseViewController : SimpleViewController
    {
        #region Members

        private ContextMenuStrip m_ContextMenu = null;

        private BaseWindow m_EventOriginator;
        #endregion

        #region public

        /// <summary>
        /// Installs the default click, context menu, double-click and tooltip handlers; each
        /// functor can be replaced to change one behaviour.
        /// </summary>
        public DSBaseViewController(BaseWindow Originator)
        {
            m_EventOriginator = Originator;
            ClickFunctor = new VoidFunctor<object, ViewControllerEventArgs>(DefaultClick);
            ContextMenuFunctor = new Functor<object, ViewControllerEventArgs, ContextMenuStrip>(DefaultContextMenu);
            DoubleClickFunctor = new VoidFunctor<object, ViewControllerEventArgs>(DefaultDoubleClick);
            ToolTipFunctor = new Functor<object, ViewControllerEventArgs, IToolTipInfo>(DefaultToolTip);
        }

        #endregion

        #region private

        #region Event methods
        /// <summary>
        /// Default: does nothing
        /// </summary>
        /// <param name="sender">the element being clicked</param>
        /// <param name="eA">click event arguments</param>
        private void DefaultClick(object sender, ViewControllerEventArgs eA)
        {
        }

        /// <summary>
        /// Default: returns a new empty context menu
        /// </summary>
        /// <param name="sender">the element being clicked</param>
        /// <param name="eA">click event arguments</param>
        private ContextMenuStrip DefaultContextMenu(object sender, ViewControllerEventArgs eA)
        {
            // Must be rebuild everytime
            if (m_ContextMenu != null)
            {
                m_ContextMenu = null;
            }

            // A new strip is created on every request, so items added to an earlier menu never
            // reappear; the field only keeps the last strip returned.
            m_ContextMenu = new ContextMenuStrip();
            return m_ContextMenu;
        }

        /// <summary>
        /// Default: executes the active element default action
        /// </summary>
        /// <param name="sender">the element being clicked</param>
        /// <param name="eA">click event arguments</param>
        private void DefaultDoubleClick(object sender, ViewControllerEventArgs eA)
        {
            // Senders that are not a TreeView<object> are ignored.
            TreeView<object> treeView = sender as TreeView<object>;
            if (treeView != null)
            {
                System.Collections.Generic.IEnumerator<object> it = treeView.SelectionReadSet.GetEnumerator();
                // An empty selection does nothing.
                if (it.MoveNext())
                {
                    // only for working areas
                    if (m_EventOriginator.ViewID == (int)WND_PURPOSE.WorkingViewManager)
                    {
                        // In the working view manager the whole selection is passed on, not just
                        // its first element.
                        m_EventOriginator.ConfigurationController.WindowManager.BringWorkingAreaToFront(treeView.SelectionReadSet);
                    }
                    else
                    {
                        // Other views configure only the first selected element, with the
                        // CONFIG_MGR resource string in the controller's language.
                        m_EventOriginator.ConfigurationController.Configure(it.Current, ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("CONFIG_MGR", m_EventOriginator.ConfigurationController.Language));
                    }
                }
            }
        }

        /// <summary>
        /// Default: returns null
        /// </summary>
        /// <param name="sender">the element being clicked</param>
        /// <param name="eA">click event arguments</param>
        private IToolTipInfo DefaultToolTip(object sender, ViewControllerEventArgs eA)
        {
            return null;
        }
        #endregion

        #endregion
    }
    #endregion
}
