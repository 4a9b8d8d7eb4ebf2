// Stand-in for torneTec.ConfigurationDesk.ConfigureCommands (the host's command identifiers): the commands the desktop
// hands to the plug-in's IDSCommand, each named as the plug-in action it runs.
namespace torneTec.ConfigurationDesk.ConfigureCommands
{
    public enum CmdID
    {
        FitToHeight,
        FitToWidth,
        ZoomIn,
        ZoomOut,
        StrongAlignBlocksMode,
        PushBlocksUpMode,
        AlignBlocksMode,
        AutoFitWidthModeOn,
        AutoFitWidthModeOff,
        EditWorkingViewPreferences,
        NewWorkingView,
        DeleteWorkingView
    }
}
