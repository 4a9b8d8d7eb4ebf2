/*
 * Information message of the Configuration Manager module, with numbers 201 and 2 and message code
 * 31, shown with the OKMessage dialog format and no parameters.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class ProcessorExeMode : Implements the ProcessorExeMode
	public class ProcessorExeMode : BaseMessage
	{	
		public ProcessorExeMode() : base(Severity.Information)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 31;
			DialogFormat = DialogFormat.OKMessage;
		}
	}
}
