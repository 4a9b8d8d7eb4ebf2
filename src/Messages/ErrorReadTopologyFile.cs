/*
 * Error message of the Configuration Manager module, with numbers 201 and 2 and message code 29,
 * that carries one caller-supplied parameter and uses the OKMessage dialog format.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class ErrorReadTopologyFile : Implements the ErrorReadTopologyFile
	public class ErrorReadTopologyFile : BaseMessage
	{	
		public ErrorReadTopologyFile(object param1) : base(Severity.Error)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 29;
			DialogFormat = DialogFormat.OKMessage;
			AddParameter(param1);
		}
	}
}
