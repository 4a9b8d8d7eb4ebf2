using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class SetupApllRunning : Implements the SetupApllRunning
	public class SetupApllRunning : BaseMessage
	{	
		public SetupApllRunning() : base(Severity.Warning)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 32;
			DialogFormat = DialogFormat.OK;
		}
	}
}
