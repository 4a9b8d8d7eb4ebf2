/*
 * Error message of the Configuration Manager module, with numbers 201 and 2 and message code 25,
 * shown in a dialog with an OK button and no parameters.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
//Class FailToSetRestrictionLevel : Implements the FailToSetRestrictionLevel
	public class FailToSetRestrictionLevel : BaseMessage
	{	
		public FailToSetRestrictionLevel() : base(Severity.Error)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 25;
			DialogFormat = DialogFormat.OK;
		}
	}
}
