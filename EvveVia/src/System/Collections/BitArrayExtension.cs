/*
 * Packs exactly eight bits into one byte. CopyTo puts bits[0] in the least significant bit, so
 * only bit 0 set gives 1.
 */
using System;
using System.Collections;

namespace System.Collections
{
    public static class BitArrayExtension
    {
        public static byte ToByte(this BitArray bits)
        {
            if (bits.Count != 8)
                throw new ArgumentException("BitArray count must be 8");

            byte[] bytes = new byte[1];
            bits.CopyTo(bytes, 0);
            return bytes[0];
        }
    }
}
