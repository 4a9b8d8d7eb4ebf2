/*
 * Error message of the Configuration Manager module, with numbers 201 and 2 and message code 26,
 * shown in a dialog with OK and Cancel buttons.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class ErrorAssignHardwareToApplication : Implements the ErrorAssignHardwareToApplication
	public class ErrorAssignHardwareToApplication : BaseMessage
	{	
		public ErrorAssignHardwareToApplication() : base(Severity.Error)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 26;
			DialogFormat = DialogFormat.OKCancel;
		}
	}
}
