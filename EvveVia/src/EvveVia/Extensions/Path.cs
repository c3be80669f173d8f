/*
 * Returns the file-name part of a path, or an empty string when System.IO.Path.GetFileName throws
 * for that path.
 */
using System;
using System.IO;
namespace EvveVia.Extensions
{
    public static class Path
    {
        /// <summary>
        /// 파일명을 가져온다
        /// </summary>
        public static string TryGetFileName(string path)
        {
            try
            {
                return System.IO.Path.GetFileName(path);
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }
    }
}
