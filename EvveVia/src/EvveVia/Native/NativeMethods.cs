/*
 * P/Invoke declarations for user32, kernel32 and gdi32 calls. The structs use sequential layout so
 * they marshal to the Win32 layouts.
 */
using System;
using System.Runtime.InteropServices;

namespace EvveVia.Native
{
    /// <summary>
    /// 사각형 좌표 (Win32 RECT)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// 시스템 시간 (Win32 SYSTEMTIME), 필드 순서 변경 금지
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMTIME
    {
        /// <summary>
        /// Marshalling is by position, so the field order and the ushort widths must match the
        /// native SYSTEMTIME.
        /// </summary>
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }

    /// <summary>
    /// ShowWindow 명령
    /// </summary>
    public enum ShowWindowCommands : int
    {
        /// <summary>
        /// These are the Win32 SW_HIDE and SW_SHOW values and are passed through unchanged.
        /// </summary>
        SW_HIDE = 0,
        SW_SHOW = 5,
    }

    public static class NativeMethods
    {
        /// <summary>
        /// Passing null for either argument matches any window class or title.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int FindWindow(string className, string windowText);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommands nCmdShow);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE_DISPLAY devMode);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int ChangeDisplaySettings(ref DEVMODE_DISPLAY devMode, int flags);

        /// <summary>
        /// The Win32 function takes the time in UTC and returns nonzero on success.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int SetSystemTime(ref SYSTEMTIME systemTime);

        /// <summary>
        /// Returns the number of fonts added, or 0 on failure. SetLastError lets
        /// Marshal.GetLastWin32Error report why it failed.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int AddFontResource(string fontPath);

        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int RemoveFontResource(string fontPath);
    }
}
