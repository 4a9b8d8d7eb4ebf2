/*
 * Warning message of the Configuration Manager module, with numbers 201 and 2 and message code 32,
 * shown in a dialog with an OK button and no parameters.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class SetupApplRunning : Implements the SetupApplRunning
	public class SetupApplRunning : BaseMessage
	{	
		public SetupApplRunning() : base(Severity.Warning)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 32;
			DialogFormat = DialogFormat.OK;
		}
	}
}
