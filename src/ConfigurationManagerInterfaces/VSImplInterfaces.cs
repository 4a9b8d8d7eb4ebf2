using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{

    #region link to legacy

    /// <summary>
    /// We have to be compatible to the ConfigDesk 7.7 plugins. That's why COM is used at this points
    /// MSDN for COM-Interop:
    /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpguide/html/cpQuickStartCOMInterop.asp?frame=true
    /// If an managed Interface should be exposed as COM Interface, it has to be changed to late binding
    ///   [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    /// Interfaces in COM SIDE as well as c++ application
    /// for calls from the c# side, each interface has additional to be defined
    /// as com visible interface, so that managed types can be exposed to
    /// COM-Clients through the (Runtime Callable Wrapper) RCW.
    /// </summary>

    #region GUIDs

    //    IID_WndFactory                  {ED0A1815-929A-4984-9DFA-DAB63DED9E03}
    //    IID_WndEvents                   {C0918CFA-6E65-49aa-BE0B-C2632FC39E01}

    #endregion

    #endregion

    #region interface IDsWindowFactory

    /// <summary>
    /// for implicit callback
    /// </summary>
    [ComVisible(true)]
    [Guid("ED0A1815-929A-4984-9DFA-DAB63DED9E03")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsWindowFactory
    {
        [DispId(1)]
        void Create(
            IntPtr Purpose,
            string Title,
            IDsWindowEvents WindowEvents,
            [Out] out IntPtr Parent);
        [DispId(2)]
        void Destroy(
             IntPtr Handle);

    }//IDsWindowFactory

    #endregion

    #region IDsWindowEvents

    /// <summary>
    /// for implicit callback
    /// </summary>
    [ComVisible(true)]
    [Guid("C0918CFA-6E65-49aa-BE0B-C2632FC39E01")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDsWindowEvents
    {
        [DispId(1)]
        void OnSizeChanged(int left, int top, int right, int bottom);

        [DispId(2)]
        void OnEraseBackground(int left, int top, int right, int bottom);

        [DispId(3)]
        void SetFocus();

        [DispId(4)]
        void OnDestroy();

        [DispId(5)]
        bool OnKeyDown(int key);
    }//IDsWindowEvents

    #endregion

  
    #region enum \WND_PURPOSE

    /// <summary>
    /// enum \WND_PURPOSE
    /// </summary>
#pragma warning disable CA1711 // Identifiers should not have incorrect suffix
    [ComVisible(true)]
    [Guid("0F0C70C2-EFFF-41b0-B1CE-0499588FDCD2")]
    public enum WND_PURPOSE
#pragma warning restore CA1711 // Identifiers should not have incorrect suffix
    {
        DeviceBrowser
        , FunctionBrowser
        , ModelBrowser
        , WorkingViewManager
        , WorkingArea
        , ChannelList
        , HWResouceBrowser
        , TableView
        , GlobalWorkingView
    }//enum \WND_PURPOSE

    #endregion

    #region IHWDeviceInfo

    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [Guid("B4EC77FF-6ACF-4883-8520-79C6AD09CF15")]
    public interface IHWDeviceInfo
    {
        uint SerialNumber { get; }
        uint DsNumber { get; }
        bool bIsFirmawareUptodate { get; }
        String DeviceName { get; }
        String ipAddress { get; }
        DeviceType deviceType { get; }
        String TopologyId { get; }
    }
    #region enum \SerializeSections

    /// <summary>
    /// enum \SerializeSections
    /// </summary>
    [Flags]
    [ComVisible(true)]
    [Guid("A8CAE0B5-C092-4ad6-9AB5-FF76891D2D4B")]
    public enum SerializeSections
    {
        Default=0,
        Windows = 1 << 1,
        Forests = 1 << 2
    }

    public interface ISerialize
    {
        void Serialize(XmlWriter writer);
        void DeSerialize(XmlReader reader);
    }

    #endregion
    #endregion
}//namespace
