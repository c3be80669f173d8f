/*
 * Yields a file's lines lazily; the file opens on first enumeration and closes when enumeration
 * ends or the enumerator is disposed.
 */
using System.IO;
using System.Collections.Generic;

namespace EvveVia
{
    /// <summary>
    /// LineRead
    /// </summary>
    public static class TextFile
    {
        public static IEnumerable<string> ReadLines(string filepath)
        {
            // Other readers may open the file meanwhile; writers are refused.
            using (StreamReader reader = new StreamReader(new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                while (!reader.EndOfStream)
                    yield return reader.ReadLine();
            }
        }
    }
}
