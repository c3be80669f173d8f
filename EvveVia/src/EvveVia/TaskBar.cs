/*
 * Shows or hides the Windows taskbar by finding its windows with FindWindow and calling ShowWindow
 * on each handle that is found.
 */
using System;
using EvveVia.Native;

namespace EvveVia
{
    public static class TaskBar
    {
        /// <summary>
        /// 작업 표시줄 보이기
        /// </summary>
        public static void ShowTaskBar()
        {
            // FindWindow returns 0 when no window has that class, so ShowWindow runs only for a
            // window that exists.
            int iTaskBar = NativeMethods.FindWindow("Shell_TrayWnd", null);

            if (iTaskBar != 0)
            {
                NativeMethods.ShowWindow(new IntPtr(iTaskBar), ShowWindowCommands.SW_SHOW);
            }

            // A Button-class window titled "시작" is toggled separately from the tray window;
            // HideTaskBar repeats both lookups with SW_HIDE.
            iTaskBar = NativeMethods.FindWindow("Button", "시작");
            
            if ( iTaskBar != 0)
            {
                NativeMethods.ShowWindow(new IntPtr(iTaskBar), ShowWindowCommands.SW_SHOW);
            }
        }

        /// <summary>
        /// 작업 표시줄 숨기기
        /// </summary>
        public static void HideTaskBar()
        {
            int iTaskBar = NativeMethods.FindWindow("Shell_TrayWnd", null);

            if (iTaskBar != 0)
            {
                NativeMethods.ShowWindow(new IntPtr(iTaskBar), ShowWindowCommands.SW_HIDE);
            }

            iTaskBar = NativeMethods.FindWindow("Button", "시작");

            if (iTaskBar != 0)
            {
                NativeMethods.ShowWindow(new IntPtr(iTaskBar), ShowWindowCommands.SW_HIDE);
            }
        }
    }
}
