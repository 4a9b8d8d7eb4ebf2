using System;
using torneTec.Common.Foundation.BasicDataStructures.Action;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.ConfigurationDesk.ConfigureCommands;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    #region CmdProivder
    /// <summary>
    /// Command provider which maps command IDs and
    /// action names to their actions.
    /// </summary>
    public class CmnCmdProvider : IDisposable
    {
        #region local variables
        private DsConfigurationController m_Controller;
        private ExtendedDictionary<CmdID, SimpleAction> m_IDActionMap;
        private ExtendedDictionary<string, SimpleAction> m_NameActionMap;
        private bool m_isDisposed = false;
        #endregion
        #region construction
        /// <summary>
        /// Constructor of CmnCmdProvider.
        /// </summary>
        /// <param name="con">The configuration controller</param>
        public CmnCmdProvider(DsConfigurationController con)
        {
            m_Controller = con;

            m_IDActionMap = new ExtendedDictionary<CmdID, SimpleAction>();
            m_NameActionMap = new ExtendedDictionary<string, SimpleAction>();
        }

        /// <summary>
        /// Destructor of CmnCmdProvider.
        /// </summary>
        ~CmnCmdProvider()
        {
            // Passes false so that nothing is cleared from the finalizer; the maps are managed
            // objects and are left to the garbage collector.
            this.Dispose(false);
        }
        #endregion

        #region IDispsable

        /// <summary>
        /// The standard IDispsable Dispose method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer is not needed, since Dispose(false) does no
            // work.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes manaded resource.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // A second Dispose returns here; without this check it would call Clear on maps
                // that are already null.
                if (m_isDisposed)
                {
                    return;
                }
                m_isDisposed = true;

                m_IDActionMap.Clear();
                // After disposal both maps are null, so the lookup and insert methods must not be
                // called any more.
                m_IDActionMap = null;

                m_NameActionMap.Clear();
                m_NameActionMap = null;
            }
        }
        #endregion
        #region public helper method

        /// <summary>
        /// Get the actions related to the id
        /// </summary>
        /// <param name="iD">The ID of the command</param>
        /// <returns>The dispatch action</returns>
        public SimpleAction GetActionByID(CmdID iD)
        {
            return m_IDActionMap[iD];
        }

        /// <summary>
        /// Get the action by its name
        /// </summary>
        /// <param name="Name">The Name</param>
        /// <returns>the action itself</returns>
        public SimpleAction GetActionByName(string Name)
        {
            return m_NameActionMap[Name];
        }

        /// <summary>
        /// Insert an action which has no Id.
        /// </summary>
        /// <param name="action">The action which might have no ID</param>
        public void InsertAction(SimpleAction action)
        {
            // Only the name map is written, so this action cannot be found by GetActionByID.
            m_NameActionMap[action.Name] = action;
        }

        /// <summary>
        /// Insert an action with an ID.
        /// </summary>
        /// <param name="action">The action to insert</param>
        /// <param name="id">The id of the action</param>
        public void InsertAction(SimpleAction action, CmdID id)
        {
            // The action is stored under both keys so either lookup can find it.
            m_IDActionMap[id] = action;
            m_NameActionMap[action.Name] = action;
        }
        #endregion

    }
    #endregion
}
