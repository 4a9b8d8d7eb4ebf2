using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class ProcessoeExeMode : Implements the ProcessoeExeMode
	public class ProcessoeExeMode : BaseMessage
	{	
		public ProcessoeExeMode() : base(Severity.Information)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 31;
			DialogFormat = DialogFormat.OKMessage;
		}
	}
}
