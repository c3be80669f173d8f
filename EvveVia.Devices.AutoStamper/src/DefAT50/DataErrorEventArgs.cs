/*
 * Carries the byte SD50PPacket rejected, the frame bytes gathered before it and a Korean label
 * naming the failed check.
 */
using System;

namespace EvveVia.Devices.AutoStamper.DefAT50
{
    class DataErrorEventArgs : EventArgs
    {
        public Byte Data { get; private set; }
        public Byte[] PacketData { get; private set; }
        public String Message { get; private set; }

        public DataErrorEventArgs(string message, Byte data, Byte[] packetdata)
        {
            this.Message = message;
            this.Data = data;
            this.PacketData = packetdata;
        }
    }
}
