/*
 * An abstract WinForms panel that hosts one view. It holds the view's ID and its configuration
 * controller. The two-argument constructor creates one view controller, one key controller, one
 * drag-drop controller and one mouse controller, and passes each of them this window so they can
 * read ViewID and ConfigurationController. Setting ParentHandle subclasses the parent of that
 * handle through a nested NativeWindow, which raises NativeParentFrameActivated whenever that
 * window receives WM_CHILDACTIVATE. Serialize writes the placement of the same frame window as XML
 * attributes. Dispose releases the frame handle and disposes the controllers at most once.
 */
#region Using

using System;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;

#endregion Using

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
  /// <summary>
  /// Abstract bassis class of all specializations of views
  /// </summary>
  public abstract class BaseWindow : Panel, IDsWindowEvents, ISerialize
  {
    #region Variables

    /// <summary>
    /// Last value given to ParentHandle; the frame that is watched and serialized is the parent of
    /// this handle, not the handle itself.
    /// </summary>
    private IntPtr parentHandle;
    private int windowCounter = 0;
    /// <summary>
    /// we have one configuration controller for each window, to manage the data control
    /// </summary>
    private DsConfigurationController m_cfgController;

    /// <summary>
    /// Subclasses the frame window so its activation can be raised as an event; it is created in
    /// both constructors but gets a handle only once ParentHandle is set.
    /// </summary>
    private NativeFrameWnd m_NativeFrame;

    private DSBaseViewControllerDragDrop m_DragDropController;
    private DSBaseViewControllerKey m_KeyController;
    private DSBaseViewControllerMouse m_MouseController;
    private DSBaseViewController m_ViewController;

    private int m_iD;

    /// <summary>
    /// Property to check wether object is disposed
    /// </summary>
    private bool m_bdisposed = false;
    #endregion Variables

    #region Constructor / Destructor

    /// <summary>
    /// Constructor of the Base Window class
    /// </summary>
    /// <param name="iD">ID of the view</param>
    /// <param name="con">Configuration controller responseble for the view</param>
    public BaseWindow(int iD, DsConfigurationController con)
    {
      // The ID and controller must be stored before the controllers below are built, because
      // DSBaseViewControllerDragDrop reads ViewID in its constructor to choose its callbacks.
      m_iD = iD;
      m_cfgController = con;

      m_NativeFrame = new NativeFrameWnd();
      m_NativeFrame.BwOwner = this;

      m_ViewController = new DSBaseViewController(this);
      m_KeyController = new DSBaseViewControllerKey(this);
      m_DragDropController = new DSBaseViewControllerDragDrop(this);
      m_MouseController = new DSBaseViewControllerMouse(this);
    }

    /// <summary>
    /// default constructor
    /// </summary>
    public BaseWindow()
    {
      // Only the native frame is created here, so the four controllers and the configuration
      // controller stay null until they are assigned through their properties.
      m_NativeFrame = new NativeFrameWnd();
      m_NativeFrame.BwOwner = this;
    }

   
    #endregion Constructor / Destructor

    public event EventHandler<EventArgs> NativeParentFrameActivated;
    public void FireParentFrameActivatedEvent() 
    {
    if( NativeParentFrameActivated != null)
      if (NativeParentFrameActivated != null)
      {
        // Raised from NativeFrameWnd.WndProc on the window's message thread, with this window as
        // sender.
        NativeParentFrameActivated(this, new EventArgs());
      }
    }

    private void UpdateNativeFrameHandle( IntPtr parentHandle)
    {
      // GetParent returns the parent of the given handle. If there is none, the frame keeps
      // whatever handle it had before.
      IntPtr wnd = NativeMethods.GetParent( parentHandle);
      if (wnd != IntPtr.Zero)
      {
         m_NativeFrame.AssignHandle( wnd);
      }     
    }

    #region Properties

    /// <summary>
    /// Identification of the view
    /// </summary>
    public int ViewID
    {
      get { return m_iD;}
    }
    public IntPtr ParentHandle
    {
      get { return this.parentHandle; }
      set
      {
        this.parentHandle = value;
        // Assigning a new handle re-targets the subclassing right away, so activation events
        // afterwards come from the new handle's parent.
        UpdateNativeFrameHandle( this.parentHandle);
      }
    }

    /// <summary>
    /// This Property sets or returns the configuration controller of the window
    /// </summary>
    public DsConfigurationController ConfigurationController
    {
      get { return m_cfgController; }
      set { m_cfgController = value; }
    }

    public int WindowCounter
    {
      get { return windowCounter; }
      set { windowCounter = value; }
    }

    public DSBaseViewControllerDragDrop DragDropController
    {
      get { return m_DragDropController; }
      set { m_DragDropController = value; }
    }

    public DSBaseViewControllerKey KeyController
    {
      get { return m_KeyController; }
      set { m_KeyController = value; }
    }

    public DSBaseViewControllerMouse MouseController
    {
      get { return m_MouseController; }
      set { m_MouseController = value; }
    }

    public DSBaseViewController ViewController
    {
      get { return m_ViewController; }
      set { m_ViewController = value; }
    }
    #endregion Properties

    #region callback functions
    public virtual void OnSizeChanged( int left, int top, int right, int bottom)
    {
      // Builds the size by adding the edges pairwise, e.g. left 10, top 20, right 300, bottom 200
      // gives a size of 310 by 220.
      this.Size = new System.Drawing.Size( left + right, top + bottom);
    }

    public virtual void OnEraseBackground( int left, int top, int right, int bottom)
    {
    }

    public virtual void SetFocus()
    {
    }

    public virtual void OnDestroy()
    {

    }

    public virtual bool OnKeyDown( int key)
    {
      return false;
    }

    #endregion callback function

    #region ISerializableInterface
    public virtual void Serialize(XmlWriter writer)
    {
      if (writer != null)
      {
        bool bMax = false;
        UInt32 flags = 0;
        UInt32 showCmd = 0;
        NativeMethods.tagPOINT mptMinPosition = new NativeMethods.tagPOINT();
        NativeMethods.tagPOINT mptMaxPosition = new NativeMethods.tagPOINT();
        NativeMethods.tagRECT mrcPosition = new NativeMethods.tagRECT();

        // Uses the same parent-of-ParentHandle window that NativeFrameWnd subclasses. If it does
        // not exist, all attributes are written with their zero or false defaults.
        IntPtr hMDIFrame = NativeMethods.GetParent(this.ParentHandle);
        if (hMDIFrame != IntPtr.Zero)
        {
          NativeMethods.tagWINDOWPLACEMENT infoMDIWindowplacement = new NativeMethods.tagWINDOWPLACEMENT();
          // Win32 GetWindowPlacement requires the length field to hold the structure size before
          // the call.
          infoMDIWindowplacement.length = (uint)Marshal.SizeOf(infoMDIWindowplacement);
          // When the call fails, flags, showCmd and the positions keep their zeroed values, but
          // the attributes are still written.
          if (NativeMethods.GetWindowPlacement(hMDIFrame, ref infoMDIWindowplacement))
          {
            flags = infoMDIWindowplacement.flags;
            showCmd = infoMDIWindowplacement.showCmd;
            mptMinPosition = infoMDIWindowplacement.ptMinPosition;
            mptMaxPosition = infoMDIWindowplacement.ptMaxPosition;
            mrcPosition = infoMDIWindowplacement.rcNormalPosition;
          }
          IntPtr hMDIClient = NativeMethods.GetParent( hMDIFrame);
          // GetTopWindow returns the first child in Z order, so bMax is true only when this frame
          // is the topmost child of its own parent.
          if ( (hMDIClient != IntPtr.Zero) && (NativeMethods.GetTopWindow(hMDIClient) == hMDIFrame) )
          {
            bMax = true;
          }
        }

        // Writes attributes onto the element the caller has already opened, so the writer must be
        // positioned inside a start tag. Each attribute is written in a fixed order.
        writer.WriteStartAttribute("Fgs");
        // XmlWriter.WriteValue has no unsigned overload; casting to long selects one that holds
        // every UInt32 value unchanged.
        writer.WriteValue( (long)flags);                
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("Smd");
        writer.WriteValue( (long)showCmd);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("Pmix");
        writer.WriteValue( mptMinPosition.X);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("Pmiy");
        writer.WriteValue( mptMinPosition.Y);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("Pmax");
        writer.WriteValue( mptMaxPosition.X);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("Pmay");
        writer.WriteValue( mptMaxPosition.Y);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("Rft");
        writer.WriteValue( mrcPosition.left);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("Rop");
        writer.WriteValue( mrcPosition.top);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("Rht");
        writer.WriteValue( mrcPosition.right);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("Rom");
        writer.WriteValue( mrcPosition.bottom);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("Lew");
        writer.WriteValue( bMax);
        writer.WriteEndAttribute();
      }
    }


    public virtual void DeSerialize(XmlReader reader)
    {
    }
    #endregion ISerializableInterface

#region APIWrapper
    /// <summary>
    /// Subclasses a native window so its messages pass through WndProc, and forwards child
    /// activation to the owning BaseWindow.
    /// </summary>
    internal class NativeFrameWnd : NativeWindow
    {
      private const int WM_CHILDACTIVATE = 0x0022;

      private BaseWindow m_bwOwner;
      internal NativeFrameWnd() {}

      internal BaseWindow BwOwner
      {
        get { return m_bwOwner; }
        set { m_bwOwner = value; }
      }

      [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
      protected override void WndProc( ref Message m)
      {
        if  ( m.Msg == WM_CHILDACTIVATE)
        {       
          // Raises the owner's event before base handling, so subscribers run before default
          // processing of the message.
          m_bwOwner.FireParentFrameActivatedEvent();          
        }
        // Always passes the message on, including WM_CHILDACTIVATE, so the window's default
        // behaviour is kept.
        base.WndProc( ref m);
      }
    }
    #endregion

    #region Dispose
    /// <summary>
    /// The disposed flag makes repeated calls do nothing. Managed objects are disposed only when
    /// Disposing is true, while the references are cleared on every path.
    /// </summary>
    protected override void Dispose(bool Disposing)
    {
      //In case the object is already disposed, this method has nothing to do
      if (m_bdisposed)
        return;

      if (Disposing)
      {
        if (m_NativeFrame != null)
        {
          // Detaches the subclassing from the frame window so messages no longer reach this
          // object.
          m_NativeFrame.ReleaseHandle();
          m_NativeFrame = null;
        }
        if (m_ViewController != null)
          m_ViewController.Dispose();
        if (m_MouseController != null)
          m_MouseController.Dispose();
        if (m_KeyController != null)
          m_KeyController.Dispose();
        if (m_DragDropController != null)
          m_DragDropController.Dispose();

      }

      this.m_NativeFrame = null;
      this.m_ViewController = null;
      this.m_MouseController = null;
      this.m_KeyController = null;
      this.m_DragDropController = null;

      // The flag is set after base disposal, so a throw from base leaves the object treated as not
      // yet disposed.
      base.Dispose(Disposing);
      //Set disposed flag to true
      m_bdisposed = true;
    }
    #endregion
  }
}
