/*
 * Loads and unloads font files through NativeMethods. Install treats a zero result as "nothing
 * added", removes the font and tries once more, and it turns any thrown error into false.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;
using EvveVia.Native;

namespace EvveVia.Fonts
{
    public static class InstallFonts
    {
        /// <summary>
        /// 폰트를 설치한다
        /// </summary>
        /// <param name="fontpath"></param>
        /// <returns></returns>
        static int TryInstall(string fontpath)
        {
            // The result is treated as a count, where zero means no font was added.
            int result = NativeMethods.AddFontResource(fontpath);
            // The last error is read right after the call so no later call can overwrite it. Any
            // non-zero code is thrown as Win32Exception, which Install catches and reports as
            // false.
            int err = Marshal.GetLastWin32Error();

            if (err != 0)
            {
                throw new Win32Exception(err);
            }
            return result;
        }

        public static bool Install(string fontpath)
        {
            try
            {
                int result = TryInstall(fontpath);

                // Trace: the first add returns 0 and Remove succeeds, so the font is added again.
                // If that second add also returns 0, or Remove fails, the result is false.
                if (result == 0)
                {
                    if (Remove(fontpath))
                    {
                        result = TryInstall(fontpath);
                        if (result == 0)
                            return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 폰트를 제거한다
        /// </summary>
        /// <param name="fontpath"></param>
        /// <returns></returns>
        public static bool Remove(string fontpath)
        {
            // A zero result or a non-zero last Win32 error means the font was not removed.
            int result = NativeMethods.RemoveFontResource(fontpath);
            int err = Marshal.GetLastWin32Error();

            if (result == 0 || err != 0)
            {
                return false;
            }

            return true;
        }


    }
}
