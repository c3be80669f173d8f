/*
 * Splits a complete SD50PPacket frame into a full copy and its command-plus-data bytes.
 */
using System;

namespace EvveVia.Devices.AutoStamper.DefAT50
{
    class PacketReceivedEventArgs : EventArgs
    {
        public Byte[] Data { get; private set; }
        public Byte[] FullPacket { get; private set; }

        public PacketReceivedEventArgs(byte[] data)
            : base()
        {
            this.FullPacket = new byte[data.Length];
            this.Data = new byte[data.Length - 4];
            Array.Copy(data, this.FullPacket, data.Length);
            // Skips STX and the length byte and drops the checksum and ETX: for the frame F0 02 61
            // 05 cs F4, Data is {0x61, 0x05}.
            Array.Copy(data, 2, this.Data, 0, this.Data.Length);
        }

        public override string ToString()
        {
            if (this.FullPacket == null)
            {
                return String.Empty;
            }

            return Converter.HexDataToStr(this.FullPacket);
        }
    }
}
