/*
 * Error message of the Configuration Manager module, with numbers 201 and 2 and message code 27,
 * shown with the OKMessage dialog format and no parameters.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class ErrorSetModelTopology : Implements the ErrorSetModelTopology
	public class ErrorSetModelTopology : BaseMessage
	{	
		public ErrorSetModelTopology() : base(Severity.Error)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 27;
			DialogFormat = DialogFormat.OKMessage;
		}
	}
}
