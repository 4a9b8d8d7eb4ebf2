/*
 * Error message of the Configuration Manager module, with numbers 201 and 2 and message code 28,
 * shown with the OKMessage dialog format and no parameters.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class ErrorSetMdlIniCommand : Implements the ErrorSetMdlIniCommand
	public class ErrorSetMdlIniCommand : BaseMessage
	{	
		public ErrorSetMdlIniCommand() : base(Severity.Error)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 28;
			DialogFormat = DialogFormat.OKMessage;
		}
	}
}
