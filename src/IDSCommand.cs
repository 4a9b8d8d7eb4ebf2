/*
 * Declares a dual COM interface for running a command by its CmdID and for reading whether that
 * command is enabled through an out parameter.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.ConfigurationDesk.ConfigureCommands;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    [Guid("C411F5D3-AB8B-4cac-A7C2-EFC4E8D40B61")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDSCommand
    {
        [DispId(1)]
        void ExecuteCommand( CmdID iD );

        [DispId(2)]
        void GetCommandState( CmdID iD, out bool enabled);

    }//End of IDSCommand interface

}//End of namespace
