using Microsoft.Win32;

namespace EvveVia
{
    public static class Shell
    {
        /// <summary>
        /// 시작 프로그램에 프로그램을 등록합니다.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="filepath"></param>
        public static void AddStartApp(string name, string filepath)
        {
            // Writes to the current user's Run key, so the program starts at that user's logon.
            // OpenSubKey returns null if the key is missing.
            using (RegistryKey regkey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
                regkey.SetValue(name, filepath);
        }

        /// <summary>
        /// 시작프로그램에 등록된 프로그램을 제거합니다.
        /// </summary>
        /// <param name="name"></param>
        public static void RemoveStartApp(string name)
        {
            // Passing false means a missing value is not an error.
            using (RegistryKey regkey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
                regkey.DeleteValue(name, false);
        }
    }
}
