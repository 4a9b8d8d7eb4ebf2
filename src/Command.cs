using torneTec.ConfigurationDesk.ConfigureCommands;
using System;
using torneTec.ConfigurationDesk.HCSProvider;
namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    #region IDSCommand
    /// <summary>
    /// Process-wide command entry point. ConfigurationController must be assigned before
    /// ExecuteCommand or GetCommandState is called, or both throw NullReferenceException.
    /// </summary>
    public class Command : IDisposable, IDSCommand
    {
        #region Variables
        /// <summary>
        /// Handle to the only inctance of the class <see cref="Command"/>
        /// </summary>
        private static Command s_Command = null;

        /// <summary>
        /// Handle to the configuration controlle.
        /// </summary>
        DsConfigurationController m_ConfigController;
        
        //Synchronizing object.
        private static object m_lockObject = new object();

        /// <summary>
        /// boolean variable.
        /// Whether the command object is disposed.
        /// </summary>
        private Boolean m_bdisposed = false;
        #endregion

        #region Constructor

        /// <summary>
        /// Parameter less constructor
        /// </summary>
        public Command() { }
        #endregion

        #region Properties
        /// <summary>
        /// Singleton pattern to get the instance of Command. 
        /// </summary>
        public static Command GetInstance
        {
            get
            {
                // The lock makes sure only one Command is created when several threads read
                // GetInstance for the first time together.
                lock (m_lockObject)
                {
                    if (s_Command == null)
                    {
                        s_Command = new Command();
                    }
                }
                return s_Command;
            }
        }

        /// <summary>
        /// controller object which handles the model to a range of applications.
        /// </summary>
        public DsConfigurationController ConfigurationController
        {
            get { return m_ConfigController; }
            set { m_ConfigController = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Executes a command specified by unique torneTec's common command ID.
        /// </summary>
        /// <param name="iD">torneTec's common command ID</param>
        public void ExecuteCommand(CmdID iD)
        {
            //Get the command from the action provider for the ID and invoke Operate() method for the specified command.
            ConfigurationController.CmnCmdProvider.GetActionByID(iD)?.DoOp(string.Empty);
        }

        /// <summary>
        /// Determines the state of the command specified by unique ID.
        /// </summary>
        /// <param name="iD">Common command ID specified.</param>
        /// <param name="enabled">Enabled state of the command specified.</param>
        public void GetCommandState(CmdID iD, out Boolean enabled)
        {
            // Defaults to false, so an ID with no registered action reports as disabled.
            enabled = false;

            if (ConfigurationController.CmnCmdProvider.GetActionByID(iD) == null)
                return;

            //Enabled state is determined using OpMakesSense() method of the command corresponds to specific ID.
            enabled = ConfigurationController.CmnCmdProvider.GetActionByID(iD).OpMakesSense(string.Empty);
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A second call does nothing. Clearing s_Command makes the next GetInstance build a new
        /// Command.
        /// </summary>
        protected virtual void Dispose(Boolean Disposing)
        {
            if (m_bdisposed)
                return;

            m_bdisposed = true;

            s_Command = null;
        }
        #endregion
    }
    #endregion
}
