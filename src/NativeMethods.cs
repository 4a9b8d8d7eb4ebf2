/*
 * Declares user32 functions for reparenting, ordering and placing windows, installing hooks and
 * sending mouse input, with the structs they take. The structs use sequential layout, so their
 * field order must stay as in the Win32 POINT, RECT and WINDOWPLACEMENT structs.
 */
using System;
using System.Runtime.InteropServices;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// Calls into the Windows API (user32) used by the views.
    /// </summary>
    internal static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct tagPOINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct tagRECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// length must hold the struct's size (Marshal.SizeOf) before GetWindowPlacement or
        /// SetWindowPlacement is called.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct tagWINDOWPLACEMENT
        {
            public uint length;
            public uint flags;
            public uint showCmd;
            public tagPOINT ptMinPosition;
            public tagPOINT ptMaxPosition;
            public tagRECT rcNormalPosition;
        }

        /// <summary>
        /// A delegate passed to SetWindowsHookEx must be kept referenced for as long as the hook is
        /// installed, or the garbage collector may free it while Windows still calls it.
        /// </summary>
        public delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetTopWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool GetWindowPlacement(IntPtr hWnd, ref tagWINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPlacement(IntPtr hWnd, ref tagWINDOWPLACEMENT lpwndpl);

        /// <summary>
        /// Returns IntPtr.Zero on failure; the handle it returns is the one UnhookWindowsHookEx and
        /// CallNextHookEx take.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern void mouse_event(uint dwFlags, int dx, int dy, int dwData, int dwExtraInfo);
    }
}
