/*
 * Information message of the Configuration Manager module, with numbers 201 and 2 and message code
 * 24, shown with OK and Cancel buttons, that carries one caller-supplied parameter.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class StopObserveHILDevice : Implements the StopObserveHILDevice
	public class StopObserveHILDevice : BaseMessage
	{	
		public StopObserveHILDevice(object param1) : base(Severity.Information)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 24;
			DialogFormat = DialogFormat.OKCancel;
			AddParameter(param1);
		}
	}
}
