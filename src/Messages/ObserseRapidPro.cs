using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class ObserseRapidPro : Implements the ObserseRapidPro
	public class ObserseRapidPro : BaseMessage
	{	
		public ObserseRapidPro(object param1) : base(Severity.Information)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 21;
			DialogFormat = DialogFormat.OKCancel;
			AddParameter(param1);
		}
	}
}
