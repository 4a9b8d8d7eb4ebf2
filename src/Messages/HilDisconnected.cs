/*
 * Information message of the Configuration Manager module, with numbers 201 and 2 and message code
 * 20, shown with OK and Cancel buttons, that carries four caller-supplied parameters, added in the
 * order they are passed.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class HilDisconnected : Implements the HilDisconnected
	public class HilDisconnected : BaseMessage
	{	
		public HilDisconnected(object param1,object param2,object param3,object param4) : base(Severity.Information)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 20;
			DialogFormat = DialogFormat.OKCancel;
			AddParameter(param1);
			AddParameter(param2);
			AddParameter(param3);
			AddParameter(param4);
		}
	}
}
