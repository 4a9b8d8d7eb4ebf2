/*
 * Defines the Configuration Manager's message types, each a BaseMessage subclass whose constructor
 * sets the message up in full. Every constructor passes a severity to the base class, then sets
 * the same module name and module numbers 201 and 2, a message code and a dialog format, and some
 * also add one caller-supplied parameter. Callers create an instance and submit it through a
 * message wrapper, as the window factory test does with ExceptionError and an exception's text.
 */
using System;
using torneTec.Common.MessageHandler;
using System.Windows.Forms;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
	/// <summary>
	/// Message: exception error
	/// Query: EventLog,Dialog
	/// </summary>
	public class ExceptionError : BaseMessage
	{
		/// <summary>
		/// param1 becomes the message's single parameter; the window factory test passes an
		/// exception's Message string here.
		/// </summary>
		public ExceptionError(object param1)
			: base(Severity.SevError)
		{
			ModuleName = "Configuration Manager";
			// Every class in this file uses the same module pair 201 and 2, so only the message
			// code and the class separate the kinds.
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 1;

			// DialogShow is also used with info, notice and error severities below, so the dialog
			// format does not follow from the severity.
			DialogFormat = DialogFormat.DialogShow;

			AddParameter(param1);
		}
	}

    /// <summary>
	/// Message: information
	/// Query: EventLog,Dialog
	/// </summary>
	public class Info : BaseMessage
	{
		public Info(object param1)
			: base(Severity.SevInfo)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 2;

			DialogFormat = DialogFormat.DialogShow;

			AddParameter(param1);
		}
	}
	
    /// <summary>
    /// Unlike Info, this message takes no parameter and uses DialogNoUpdate instead of DialogShow.
    /// </summary>
    public class DialogInfo : BaseMessage
	{
		public DialogInfo()
			: base(Severity.SevInfo)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 3;

			DialogFormat = DialogFormat.DialogNoUpdate;
		}
	}

    /// <summary>
    /// Despite the Info name this is raised at warning severity; its single parameter is the only
    /// part that varies.
    /// </summary>
    public class LicenseInfo : BaseMessage
    {
        public LicenseInfo(object param1)
            : base(Severity.SevWarning)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 4;

            DialogFormat = DialogFormat.DialogNoUpdate;

            AddParameter(param1);
        }
    }

    public class InfoLog : BaseMessage
	{
		public InfoLog(object param1)
			: base(Severity.SevInfo)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 5;

			// LogonlyNoDlg is used by this class alone in the file; every other message picks a
			// dialog format.
			DialogFormat = DialogFormat.LogonlyNoDlg;

			AddParameter(param1);
		}
	}

    public class HelpLog : BaseMessage
    {
        public HelpLog(object param1)
            : base(Severity.SevInfo)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 5;

            DialogFormat = DialogFormat.DialogShow;

            AddParameter(param1);
        }
    }

    /// <summary>
	/// Message: cannot write configuration file
	/// Query: EventLog,Dialog
	/// </summary>
	public class WriteCfgError : BaseMessage
	{
		/// <summary>
		/// Takes no parameter, so no detail about the failed write travels with the message.
		/// </summary>
		public WriteCfgError()
			: base(Severity.SevWarning)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 6;

			DialogFormat = DialogFormat.DialogNoUpdate;
		}
	}

	/// <summary>
	/// Message: channel link warning
	/// Query: EventLog,Dialog
	/// </summary>
	public class LinkWarning : BaseMessage
	{
		/// <summary>
		/// LinkWarning, LinkError, LinkOK and LinkNone all use DialogShow and no parameters; only
		/// their severity and codes 7 to 10 tell them apart.
		/// </summary>
		public LinkWarning()
			: base(Severity.SevNotice)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 7;

			DialogFormat = DialogFormat.DialogShow;
		}
	}

	/// <summary>
	/// Message: channel link error
	/// Query: EventLog,Dialog
	/// </summary>
	public class LinkError : BaseMessage
	{
		public LinkError()
			: base(Severity.SevError)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 8;

			DialogFormat = DialogFormat.DialogShow;
		}
	}

	/// <summary>
	/// Message: channel link ok
	/// Query: EventLog,Dialog
	/// </summary>
	public class LinkOK : BaseMessage
	{
		public LinkOK()
			: base(Severity.SevInfo)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 9;

			DialogFormat = DialogFormat.DialogShow;
		}
	}

	/// <summary>
	/// Message: channel is not linked
	/// Query: EventLog,Dialog
	/// </summary>
	public class LinkNone : BaseMessage
	{
		public LinkNone()
			: base(Severity.SevError)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 10;

			DialogFormat = DialogFormat.DialogShow;
		}
	}

	/// <summary>
	/// Message: custom serialization not implemented
	/// Query: EventLog,Dialog
	/// </summary>
	public class CustomSerializationError : BaseMessage
	{
		/// <summary>
		/// The serialize variant takes a string section, while the deserialize variant below
		/// accepts any object as its parameter.
		/// </summary>
		public CustomSerializationError(string SerializeSection)
			: base(Severity.SevError)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 11;

			DialogFormat = DialogFormat.DialogShow;

			AddParameter(SerializeSection);
		}
	}

	/// <summary>
	/// Message: custom deserialization not implemented
	/// Query: EventLog,Dialog
	/// </summary>
	public class CustomDeserializationError : BaseMessage
	{
		public CustomDeserializationError(Object SerializeSection)
			: base(Severity.SevError)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 12;

			DialogFormat = DialogFormat.DialogShow;

			AddParameter(SerializeSection);
		}
	}

	/// <summary>
	/// Message: custom serialization not implemented
	/// Query: EventLog,Dialog
	/// </summary>
	public class CustomSerializationXmlError : BaseMessage
	{
		/// <summary>
		/// The Xml variants, codes 13 and 14, carry no parameter, unlike codes 11 and 12.
		/// </summary>
		public CustomSerializationXmlError()
			: base(Severity.SevError)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 13;

			DialogFormat = DialogFormat.DialogShow;
		}
	}

	/// <summary>
	/// Message: custom deserialization not implemented
	/// Query: EventLog,Dialog
	/// </summary>
	public class CustomDeserializationXmlError : BaseMessage
	{
		public CustomDeserializationXmlError()
			: base(Severity.SevError)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 14;

			DialogFormat = DialogFormat.DialogShow;
		}
	}

	/// <summary>
	/// Message: assign hardware to modules dialog
	/// Query: EventLog,Dialog
	/// </summary>
	public class QuestionAssignHardware : BaseMessage
	{
		/// <summary>
		/// SevQuery with DialogYesNoCancel is used only by the two question messages, codes 15 and
		/// 16, and param1 is their single parameter.
		/// </summary>
		public QuestionAssignHardware(object param1)
			: base(Severity.SevQuery)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 15;

			DialogFormat = DialogFormat.DialogYesNoCancel;

			AddParameter(param1);
		}
	}

	/// <summary>
	/// Message: assign hardware to modules dialog
	/// Query: EventLog,Dialog
	/// </summary>
	public class QuestionHardwareNoCompatible : BaseMessage
	{
		public QuestionHardwareNoCompatible(object param1)
			: base(Severity.SevQuery)
		{
			ModuleName = "Configuration Manager";
			MainModuleNumber = 201;
			SubModuleNumber = 2;
			MessageCode = 16;

			DialogFormat = DialogFormat.DialogYesNoCancel;

			AddParameter(param1);
		}
	}
}
