/*
 * Defines the Configuration Manager's message classes, each a BaseMessage whose constructor passes
 * a severity to the base and then fills in the fields the message handler uses to identify and
 * display it. Every class sets the same module name, main module number 201 and sub module number
 * 2, so only its MessageCode, between 33 and 63, tells the messages apart. DialogFormat is set to
 * Exception, Retry or YesNo for each message. Constructors that take arguments forward them
 * through AddParameter in the order they are called.
 */
using System;
using torneTec.Common.MessageHandler;
using MessageHandler = torneTec.Common.MessageHandler;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
{
    /// <summary>
    /// 
    /// Class:        WarningOutOfDateFirmware
    /// 
    /// Description:  Warning message which is displayed when Out of date hardware configuration is detected
    /// 
    /// </summary>
    public class WarningOutOfDateFirmware : BaseMessage
    {
        /// <param name="param1">Hardware Config Formatted value.</param>
        public WarningOutOfDateFirmware( object param1 )
            : base( Severity.Warning )
        {
            // Module name, main number, sub number and message code together identify the message;
            // here 201, 2 and 33 match the MainID, SubID and MessageCode numbering written above
            // the other classes.
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 33;
            // These assignments run after the base constructor, so they take precedence over
            // anything BaseMessage assigns for the Warning severity.
            DialogFormat = MessageHandler.DialogFormat.Exception;
            // param1 is typed object, so a formatted hardware configuration value of any type can
            // be passed; it becomes this message's only parameter.
            AddParameter( param1 );
        } // End of WarningOutOfDateFirmware
    }//End of class
    //MainID=201, SubID=2, MessageCode=34
    public class ErrorShowSelectWorkingViewsDialog : BaseMessage
    {
        /// <summary>
        /// No AddParameter call follows, so this message carries no runtime values, only its fixed
        /// identity, the Error severity and the Exception dialog format.
        /// </summary>
        public ErrorShowSelectWorkingViewsDialog()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 34;
            DialogFormat = MessageHandler.DialogFormat.Exception;
        }
    }
    //MainID=201, SubID=2, MessageCode=35
    public class ErrorShowSelectGraphicalWindowsDialog : BaseMessage
    {
        public ErrorShowSelectGraphicalWindowsDialog()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            // The layout is the same as for code 34, so a copy made for a new message must change
            // this value to keep it unique within main module 201 and sub module 2.
            MessageCode = 35;
            DialogFormat = MessageHandler.DialogFormat.Exception;
        }
    }
    //MainID=201, SubID=2, MessageCode=36
    public class ErrorUpdateGraphicalWindowsPreferences : BaseMessage
    {
        public ErrorUpdateGraphicalWindowsPreferences()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 36;
            DialogFormat = MessageHandler.DialogFormat.Exception;
        }
    }
    //MainID=201, SubID=2, MessageCode=37
    public class ErrorSavingGlobalPreferencesFile : BaseMessage
    {
        /// <summary>
        /// Codes 37 through 40 cover saving, writing, reading and the path of the global
        /// preferences file, all as parameterless errors with the Exception dialog format.
        /// </summary>
        public ErrorSavingGlobalPreferencesFile()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 37;
            DialogFormat = MessageHandler.DialogFormat.Exception;
        }
    }
    //MainID=201, SubID=2, MessageCode=38
    public class ErrorWritingPreferencesData : BaseMessage
    {
        public ErrorWritingPreferencesData()
            : base(Severity.Error)
        {

            // The Error severity comes from the base call and the Exception format is set here;
            // the import and export errors further down use Retry instead.
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 38;
            DialogFormat = MessageHandler.DialogFormat.Exception;
        }
    }
    //MainID=201, SubID=2, MessageCode=39
    public class ErrorReadingGlobalPreferencesFile : BaseMessage
    {
        public ErrorReadingGlobalPreferencesFile()
            : base(Severity.Error)
        {

            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 39;
            DialogFormat = MessageHandler.DialogFormat.Exception;
        }
    }
    //MainID=201, SubID=2, MessageCode=40
    public class ErrorGlobalPreferencesFilePath : BaseMessage
    {
        public ErrorGlobalPreferencesFilePath()
            : base(Severity.Error)
        {

            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 40;
            DialogFormat = MessageHandler.DialogFormat.Exception;
        }
    }
    //MainID=201, SubID=2, MessageCode=41
    public class ErrorImportingGlobalPreferencesFile : BaseMessage
    {
        /// <summary>
        /// Import (code 41) and export (code 42) of the global preferences file use the Retry
        /// dialog format, unlike the save and read errors above.
        /// </summary>
        public ErrorImportingGlobalPreferencesFile()
            : base(Severity.Error)
        {

            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 41;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=42
    public class ErrorExportingGlobalPreferencesFile : BaseMessage
    {
        public ErrorExportingGlobalPreferencesFile()
            : base(Severity.Error)
        {

            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 42;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=43
    public class QuestionDefaultPreferencesSetRemove : BaseMessage
    {
        /// <summary>
        /// This is the only message here with the Question severity and the only one with the YesNo
        /// format; SetName is added as its single parameter.
        /// </summary>
        public QuestionDefaultPreferencesSetRemove(string SetName)
            : base(Severity.Question)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 43;
            DialogFormat = MessageHandler.DialogFormat.YesNo;
            AddParameter(SetName);
        }
    }
    //MainID=201, SubID=2, MessageCode=44
    public class ErrorCannotFindFile : BaseMessage
    {
        /// <summary>
        /// fileName is added as the only parameter; the dialog uses Retry, as do most of the error
        /// messages from code 41 onward.
        /// </summary>
        public ErrorCannotFindFile(string fileName)
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 44;
            DialogFormat = MessageHandler.DialogFormat.Retry;
            AddParameter(fileName);
        }
    }
    //MainID=201, SubID=2, MessageCode=45
    public class ErrorInvalidFormat : BaseMessage
    {
        /// <summary>
        /// Code 45 switches to the Exception format and takes no parameters, while its neighbours
        /// 44 and 46 use Retry.
        /// </summary>
        public ErrorInvalidFormat()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 45;
            DialogFormat = MessageHandler.DialogFormat.Exception;
        }
    }
    //MainID=201, SubID=2, MessageCode=46
    public class ErrorUnableToStartControlDeskNG : BaseMessage
    {
        /// <summary>
        /// Like every other error from code 46 through 54, this one adds no parameters and uses
        /// Retry, so its MessageCode alone identifies the failure.
        /// </summary>
        public ErrorUnableToStartControlDeskNG()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 46;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=47
    public class ErrorInvalidProjectDirectorySpecified : BaseMessage
    {
        public ErrorInvalidProjectDirectorySpecified()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 47;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=48
    public class ErrorActiveProjectNotAllowed : BaseMessage
    {
        /// <summary>
        /// Code 48 uses the same Severity.Error and the same Retry format as its neighbours; only
        /// MessageCode changes between these classes.
        /// </summary>
        public ErrorActiveProjectNotAllowed()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 48;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=49
    public class ErrorDuplicateExperiment : BaseMessage
    {
        public ErrorDuplicateExperiment()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 49;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=50
    public class ErrorInvalidVariableDescriptionSpecified : BaseMessage
    {
        public ErrorInvalidVariableDescriptionSpecified()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 50;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=51
    public class ErrorHWSystemNotSupported : BaseMessage
    {
        /// <summary>
        /// Codes 51 and 52 both concern the hardware system and share every setting except
        /// MessageCode, so the message handler can tell them apart only by that number.
        /// </summary>
        public ErrorHWSystemNotSupported()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 51;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=52
    public class ErrorInvalidHWSystemSpecified : BaseMessage
    {
        public ErrorInvalidHWSystemSpecified()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 52;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=53
    public class ErrorInvalidExperimentSpecified : BaseMessage
    {
        public ErrorInvalidExperimentSpecified()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 53;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=54
    public class ErrorUnableToCreateScript : BaseMessage
    {
        /// <summary>
        /// Code 54 closes the run of parameterless Retry errors that begins at code 46.
        /// </summary>
        public ErrorUnableToCreateScript()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 54;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=55
    public class InfoExperimentCreationSucceeded : BaseMessage
    {
        /// <summary>
        /// This message has Information severity with the Exception format; experimentName is added
        /// as its single parameter.
        /// </summary>
        public InfoExperimentCreationSucceeded(string experimentName)
            : base(Severity.Information)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 55;
            DialogFormat = MessageHandler.DialogFormat.Exception;
            AddParameter(experimentName);
        }
    }
    //MainID=201, SubID=2, MessageCode=57
    public class ErrorCanNotAccessFile : BaseMessage
    {
        /// <summary>
        /// param1 is typed string here, whereas the firmware warning at code 33 accepts any object.
        /// </summary>
        public ErrorCanNotAccessFile( string param1)
            : base( Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 57;
            DialogFormat = MessageHandler.DialogFormat.Exception;
            AddParameter( param1 );
        }
    }
    //MainID=201, SubID=2, MessageCode=58
    public class ErrorUnableShowEquiCircuit : BaseMessage
    {
        /// <summary>
        /// Code 58 is a parameterless error with the Retry dialog format.
        /// </summary>
        public ErrorUnableShowEquiCircuit()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 58;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=59
    public class InfoPythonScriptGenerationSucceeded : BaseMessage
    {
        /// <summary>
        /// Two parameters are added, experimentName first and filePath second; swapping the
        /// AddParameter calls would swap their order in the message's parameter list.
        /// </summary>
        public InfoPythonScriptGenerationSucceeded(string experimentName, string filePath)
            : base(Severity.Information)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 59;
            DialogFormat = MessageHandler.DialogFormat.Retry;
            AddParameter(experimentName);
            AddParameter(filePath);
        }
    }
    //MainID=201, SubID=2, MessageCode=60
    public class StartModelAnalysis : BaseMessage
    {
        /// <summary>
        /// Codes 60 to 62 belong to model analysis: start and success are Information with the
        /// Exception format, while failure is an Error with Retry.
        /// </summary>
        public StartModelAnalysis()
            : base(Severity.Information)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 60;
            DialogFormat = MessageHandler.DialogFormat.Exception;
        }
    }
    //MainID=201, SubID=2, MessageCode=61
    public class AnalysisSucceed : BaseMessage
    {
        public AnalysisSucceed()
            : base(Severity.Information)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 61;
            DialogFormat = MessageHandler.DialogFormat.Exception;
        }
    }
    //MainID=201, SubID=2, MessageCode=62
    public class AnalysisFailed : BaseMessage
    {
        public AnalysisFailed()
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 62;
            DialogFormat = MessageHandler.DialogFormat.Retry;
        }
    }
    //MainID=201, SubID=2, MessageCode=63
    public class NoMACAddressAvailable : BaseMessage
    {
        /// <summary>
        /// SerialNumber is passed to AddParameter as an int rather than as text, and it is the only
        /// numeric parameter in this file.
        /// </summary>
        public NoMACAddressAvailable(int SerialNumber)
            : base(Severity.Error)
        {
            ModuleName = "Configuration Manager";
            MainModuleNumber = 201;
            SubModuleNumber = 2;
            MessageCode = 63;
            DialogFormat = MessageHandler.DialogFormat.Exception;
            AddParameter(SerialNumber);
        }
    }
} // End of namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages
