/*
 * Information message of the Configuration Manager module, with numbers 201 and 2 and message code
 * 21, shown with OK and Cancel buttons, that carries one caller-supplied parameter.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class ObserveRapidPro : Implements the ObserveRapidPro
	public class ObserveRapidPro : BaseMessage
	{	
		public ObserveRapidPro(object param1) : base(Severity.Information)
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
