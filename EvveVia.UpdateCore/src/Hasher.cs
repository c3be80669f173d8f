/*
 * Computes a file's MD5 as 32 lowercase hex characters, the form Compressor stores in
 * FileInfo.Hash.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace EvveVia.UpdateCore
{
    public static class Hasher
    {
        /// <summary>
        /// 파일의 MD5 (소문자 16진수 32자)
        /// </summary>
        public static string GetMD5Hash(string filePath)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(filePath))
            {
                // BitConverter gives text like "AB-CD-…"; removing the dashes and lowercasing
                // yields "abcd…".
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
