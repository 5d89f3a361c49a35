using System;
using System.Runtime.InteropServices;

namespace Torritix.Clarity.Controls
{
    /// <summary>
    /// The user32 calls that Torritix_Window makes for the edge resize and the maximize bounds.
    /// </summary>
    internal static class WinAPI
    {
        /// <summary>
        /// wParam and lParam are IntPtr so they are pointer-sized in both 32-bit and 64-bit
        /// processes.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint flags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr monitor, ref MONITORINFO monitorInfo);

        /// <summary>
        /// Returns the monitor's bounds and work area.
        /// </summary>
        public static MONITORINFO GetMonitorInfo(IntPtr monitor)
        {
            var monitorInfo = new MONITORINFO();
            // Windows reads cbSize to know which struct layout was passed, so it must be set
            // before the call or the call fails.
            monitorInfo.cbSize = Marshal.SizeOf(typeof(MONITORINFO));

            GetMonitorInfo(monitor, ref monitorInfo);

            return monitorInfo;
        }
    }

    /// <summary>
    /// The window messages that Torritix_Window handles.
    /// </summary>
    internal enum WM
    {
        GETMINMAXINFO = 0x0024,
        DISPLAYCHANGE = 0x007E
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct POINT
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    /// <summary>
    /// Sequential layout with fields in this order must match the native struct that Windows writes
    /// into.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct MINMAXINFO
    {
        /// <summary>
        /// Keep ptReserved even though nothing uses it, because it holds the offsets of the fields
        /// after it.
        /// </summary>
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct MONITORINFO
    {
        public int cbSize;
        public RECT rcMonitor;
        public RECT rcWork;
        public int dwFlags;
    }
}
