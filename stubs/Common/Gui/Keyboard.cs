// Stand-in for torneTec.Common.Keyboard (the host's keyboard registration): the plug-in only stores these references.
namespace torneTec.Common.Keyboard
{
    public interface IKeyboardManager
    {
    }

    public interface IKeyboardContext
    {
    }
}
