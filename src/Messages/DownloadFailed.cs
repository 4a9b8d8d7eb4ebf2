/*
 * Error message of the Configuration Manager module, with numbers 201 and 2 and message code 30,
 * shown in a dialog with an OK button.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class DownloadFailed : Implements the DownloadFailed
	public class DownloadFailed : BaseMessage
	{	
		public DownloadFailed() : base(Severity.Error)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 30;
			DialogFormat = DialogFormat.OK;
		}
	}
}
