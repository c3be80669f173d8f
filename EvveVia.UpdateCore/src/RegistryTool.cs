/*
 * Reads and writes named values under a per-product key in the current user's registry hive. Both
 * methods open that key with CreateSubKey, which also creates it when it is missing, so even a
 * read leaves the key behind.
 */
using Microsoft.Win32;

namespace EvveVia.UpdateCore
{
    public static class RegistryTool
    {
        private const string BasekeyPath = "SOFTWARE\\Valtenor\\";

        public static object GetValue(string productName, string key, object defValue)
        {
            var subKey = Registry.CurrentUser.CreateSubKey(BasekeyPath + productName);

            try
            {
                // Returns defValue when the named value does not exist; the finally block closes
                // the key whether or not the read throws.
                return subKey.GetValue(key, defValue);
            }
            finally
            {
                subKey.Close();
            }

        }

        public static void SetValue(string productName, string key, object value)
        {
            var subKey = Registry.CurrentUser.CreateSubKey(BasekeyPath + productName);

            try
            {
                subKey.SetValue(key, value);
            }
            finally
            {
                subKey.Close();
            }

        }

    }
}
