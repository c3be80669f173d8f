/*
 * Reads display layout through System.Windows.Forms.Screen and changes the primary display's
 * resolution through the native EnumDisplaySettings and ChangeDisplaySettings calls. Monitor is a
 * plain snapshot that GetScreenInfo fills once per entry of Screen.AllScreens, with Index set to
 * that entry's position so it can be passed back as monitorNo to GetMonitorSize. The integer
 * constants are the Win32 flag and result values those native calls take and return.
 * ChangeResolution reads the current mode, edits it, tests it and only then applies it, reporting
 * problems in message boxes rather than by return value or exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EvveVia.Native;

namespace EvveVia.SystemEnvironment
{
    public class Monitor
    {
        #region Property \\

        /// <summary>
        /// Copied from Screen.Bounds, in virtual-screen coordinates, so a secondary screen can have
        /// a negative X or Y.
        /// </summary>
        public Rectangle Bounds { get; set; }
        public string DeviceName { get; set; }
        /// <summary>
        /// Position in Screen.AllScreens when the snapshot was taken; it stays a valid monitorNo
        /// only while the screen list is unchanged.
        /// </summary>
        public int Index { get; set; }
        public bool Primary { get; set; }

        #endregion \\

        /// <summary>
        /// Example: a primary 1920×1080 screen prints "&lt;DeviceName&gt; (W: 1920, H: 1080) -
        /// Main"; other screens omit the " - Main" suffix.
        /// </summary>
        public override string ToString()
        {
            if (this.Primary)
            {
                return string.Format("{0} (W: {1}, H: {2}) - Main", this.DeviceName, this.Bounds.Width, this.Bounds.Height);
            }
            else
            {
                return string.Format("{0} (W: {1}, H: {2})", this.DeviceName, this.Bounds.Width, this.Bounds.Height);
            }
        }
    }

    public class Monitors
    {
        #region Field \\

        /// <summary>
        /// Requests for the current mode.
        /// </summary>
        public const int ENUM_CURRENT_SETTINGS = -1;

        /// <summary>
        /// The settings should be change dynamically.
        /// </summary>
        public const int CDS_UPDATEREGISTRY = 0x01;

        /// <summary>
        /// Only test resolution.
        /// </summary>
        public const int CDS_TEST = 0x02;

        /// <summary>
        /// The setting is accepted.
        /// </summary>
        public const int DISP_CHANGE_SUCCESSFUL = 0;

        /// <summary>
        /// The settings change was unsuccessful because the graphics mode for the 
        /// current screen cannot be overridden.
        /// </summary>
        public const int DISP_CHANGE_FAILED = -1;

        /// <summary>
        /// The computer must be restarted in order for the graphics mode to work.
        /// </summary>
        public const int DISP_CHANGE_RESTART = 1;

        /// <summary>
        /// 0 degree rotation.
        /// </summary>
        public const int DMDO_DEFAULT = 0;

        /// <summary>
        /// 90 degree rotation.
        /// </summary>
        public const int DMDO_90 = 1;

        /// <summary>
        /// 180 degree rotation.
        /// </summary>
        public const int DMDO_180 = 2;

        /// <summary>
        /// 270 degree rotation.
        /// </summary>
        public const int DMDO_270 = 3;

        #endregion \\
        #region Functions \\

        public static Size GetMainMonitorSize()
        {
            return Screen.PrimaryScreen.Bounds.Size;
        }

        /// <summary>
        /// monitorNo indexes Screen.AllScreens; a value outside 0 to count − 1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static Size GetMonitorSize(int monitorNo)
        {
            return Screen.AllScreens[monitorNo].Bounds.Size;
        }

        public static Rectangle GetMonitorSize(int monitorNo, out bool primary)
        {
            primary = System.Windows.Forms.Screen.AllScreens[monitorNo].Primary;

            return System.Windows.Forms.Screen.AllScreens[monitorNo].Bounds;
        }

        public static Monitor[] GetScreenInfo()
        {
            List<Monitor> mlist = new List<Monitor>();

            for (int i = 0; i < Screen.AllScreens.Count(); i++)
            {
                Monitor monitor = new Monitor();

                monitor.Bounds = Screen.AllScreens[i].Bounds;
                monitor.Primary = Screen.AllScreens[i].Primary;
                monitor.DeviceName = Screen.AllScreens[i].DeviceName;
                // i matches the monitorNo argument that GetMonitorSize expects.
                monitor.Index = i;

                mlist.Add(monitor);
            }

            return mlist.ToArray();
        }

        public static int GetMonitorCount()
        {
            return Screen.AllScreens.Count();
        }

        /// <summary>
        /// 현재 시스템에 설정되어 있는 실제 해상도(디스플레이) 크기를 가져옵니다.
        /// (WindowForm의 Size를 리턴합니다.)
        /// </summary>
        /// <returns>실제 해상도 크기</returns>
        public static Size GetWorkingAreaSize()
        {
            // WorkingArea excludes taskbars and docked toolbars, so this can be smaller than
            // GetMainMonitorSize.
            return Screen.PrimaryScreen.WorkingArea.Size;
        }

        /// <summary>
        /// Change primary screen resolution.
        /// </summary>
        /// <param name="width">
        /// Required resolution width.
        /// </param>
        /// <param name="height">
        /// Required resolution height.
        /// </param>
        public static void ChangeResolution(int width, int height)
        {
            Screen PrimaryScreen = Screen.PrimaryScreen;
            DEVMODE_DISPLAY Device_Mode = new DEVMODE_DISPLAY();

            // Name fields are preset to 32 characters before the struct is marshaled.
            Device_Mode.dmDeviceName = new string(new char[32]);
            Device_Mode.dmFormName = new string(new char[32]);
            // EnumDisplaySettings needs dmSize set to the structure's size before the call.
            Device_Mode.dmSize = (short)Marshal.SizeOf(Device_Mode);

            // A null device name selects the current display device and ENUM_CURRENT_SETTINGS asks
            // for its active mode; if this returns 0, nothing is changed and no message is shown.
            if (NativeMethods.EnumDisplaySettings(null, ENUM_CURRENT_SETTINGS, ref Device_Mode) != 0)
            {
                Device_Mode.dmPelsWidth = width;
                Device_Mode.dmPelsHeight = height;
                // Portrait requests choose 90-degree rotation: 1080×1920 gives DMDO_90, while
                // 1920×1080 or a square size gives DMDO_DEFAULT.
                Device_Mode.dmDisplayOrientation = width >= height ? DMDO_DEFAULT : DMDO_90;

                // CDS_TEST only asks whether the mode would be accepted; nothing is applied yet.
                int iRet = NativeMethods.ChangeDisplaySettings(ref Device_Mode, CDS_TEST);

                // Test changing the screen settings.
                if (iRet == DISP_CHANGE_FAILED)
                {
                    MessageBox.Show("Unable to process your request");

                    MessageBox.Show("Description: Unable To Process Your Request. Sorry For This Inconvenience.",
                                    "Information", MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                    return;
                }
                else
                {
                    // Reached for every test result other than DISP_CHANGE_FAILED;
                    // CDS_UPDATEREGISTRY applies the mode and stores it in the registry.
                    iRet = NativeMethods.ChangeDisplaySettings(ref Device_Mode, CDS_UPDATEREGISTRY);

                    switch (iRet)
                    {
                        // Screen Resolution Changed SucccessFully.
                        case DISP_CHANGE_SUCCESSFUL:
                            {
                                break;
                            }
                        // Need To Reboot
                        case DISP_CHANGE_RESTART:
                            {
                                MessageBox.Show("Description: You Need To Reboot For The Change To Happen.\n " +
                                                "If You Feel Any Problem After Rebooting Your Machine\nThen Try To Change Resolution In Safe Mode.",
                                                "Information", MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);

                                break;
                            }
                        // Any other result, including a real change that fails after a passed
                        // test, shows a generic failure message; the caller gets no result either
                        // way.
                        default:
                            {
                                MessageBox.Show("Description: Failed To Change The Resolution.",
                                                "Information", MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                                break;
                            }
                    }
                }
            }
        }

        #endregion \\
    }
}
