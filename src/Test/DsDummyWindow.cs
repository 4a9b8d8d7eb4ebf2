/*
 * Hosts a borderless rich text box filling a BaseWindow that is placed under a native window
 * through the Win32 SetParent call whenever Parent is assigned. The context menu's Close item asks
 * the window factory to destroy the window by that handle, and OnDestroy removes it from the
 * window manager by the same handle, so Parent must be set before either runs.
 */
using System;
using System.Windows.Forms;           // needed for dll handling
using System.Runtime.InteropServices; // needed for dll handling
using System.Diagnostics;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Test
{
    [ComVisible(false)]
    public class DsDummyWindow:BaseWindow
    {
        private IntPtr parentHandle;
		private DsConfigurationController cfgController;


		[DllImport("user32.dll", EntryPoint = "SetParent")]
		public static extern int SetParent(int child, int parent);


		System.Windows.Forms.RichTextBox myChild = new System.Windows.Forms.RichTextBox();

		public DsDummyWindow(DsConfigurationController cfgController)
		{
			this.cfgController = cfgController;
			//Set up my child's MFCStyle
			myChild.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			myChild.Dock = DockStyle.Fill;
			myChild.Name = "TestWindow";
			myChild.BorderStyle = BorderStyle.None;
			myChild.ContextMenuStrip = new ContextMenuStrip();
			myChild.ContextMenuStrip.Items.Add("Close");
			myChild.ContextMenuStrip.Items[0].Click += DsDummyWindow_Click;

			this.Controls.Add(myChild);
		}
		~DsDummyWindow()
		{
			Trace.WriteLine("~DsDummyWindow()");
		}
		public IntPtr Parent
		{
			get 
			{ 
				return parentHandle; 
			}
			set
			{
				parentHandle = value;
				// The handle is stored before the native call so the getter returns it for the
				// later destroy and removal calls.
				SetParent(this.Handle.ToInt32(), parentHandle.ToInt32());
			}
		}
		public void DsDummyWindow_Click(Object sender, EventArgs e)
		{
			cfgController.WindowManager.WindowFactory.Destroy(Parent); 
		}

		public override void OnEraseBackground(Int32 left, Int32 top, Int32 right, Int32 bottom)
		{

			// Edges become a size: left 10, top 5, right 110, bottom 45 give a 100 by 40 rectangle
			// at (10, 5).
			System.Drawing.Rectangle invalidRect = new System.Drawing.Rectangle(left, top, right - left, bottom - top);
			this.Invalidate(invalidRect, true);

		}
		public override void OnDestroy()
		{
			cfgController.WindowManager.RemoveDummyWindow(Parent); 
			GC.Collect();
		}
	}
}
