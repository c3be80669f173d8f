/*
 * Builds and parses AT-50 serial frames: STX 0xF0, a two-byte length sent high byte first, CMD,
 * DATA, an XOR check byte and ETX 0xF4. GeneratePacket wraps an outgoing payload whose first byte
 * is the command. PacketProc takes one received byte at a time, walks the PacketSequenceAT50
 * states and fills CurrentPacket until it either passes the packet to RaisePacketEvent or reports
 * the rejected byte through RaiseDataErrorEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvveVia;

namespace EvveVia.Devices.AutoStamper.AT50
{
    /// <summary>
    /// 패킷 파서 시퀀스
    /// </summary>
    public enum PacketSequenceAT50
    {
        STX = 0x00,
        LEN1 = 0x01,
        LEN2 = 0x02,
        CMD = 0x03,
        DATA = 0x04,
        BCC = 0x05,
        ETX = 0x06
    }

    /// <summary>
    /// 패킷
    /// </summary>
    public class PacketAT50
    {
        public byte STX { get; set; }
        /// <summary>
        /// Counts the CMD byte plus the DATA bytes, so DATA ends up holding LEN - 1 bytes.
        /// </summary>
        public int LEN { get; set; }
        public byte CMD { get; set; }
        public List<byte> DATA { get; set; }
        /// <summary>
        /// While parsing, this holds the running XOR of the length, command and data bytes, not the
        /// received check byte; the two are equal whenever a packet is raised.
        /// </summary>
        public byte BCC { get; set; }
        public byte ETX { get; set; }
    }

    /// <summary>
    /// 패킷 파서
    /// </summary>
    public class PacketControllerAT50 : PacketControllerSequenceBase<PacketAT50, PacketSequenceAT50>
    {
        #region 상수
        const byte STX = 0xF0;
        const byte ETX = 0xF4;
        #endregion

        #region 변수

        /// <summary>
        /// 현재까지 수신된 패킷
        /// </summary>
        protected PacketAT50 CurrentPacket;
        #endregion

        #region 생성자

        /// <summary>
        /// 생성자
        /// </summary>
        public PacketControllerAT50()
            : base(PacketSequenceAT50.STX)
        {
        }
        #endregion

        #region 기본 메소드 구현

        /// <summary>
        /// 원본 데이터 → 패킷
        /// </summary>
        public override byte[] GeneratePacket(params byte[] data)
        {
            List<byte> packet = new List<byte>();
            //두 바이트를 역순으로 반환받아 데이터 사이즈를 계산하고 리버스 되었으므로 다시 리버스 하여 packet에 입력
            byte[] lengthBytes = BitConverter.GetBytes((short)data.Length);
            // BitConverter follows host byte order, so on a little-endian host the reverse puts
            // the high byte first: a 2-byte payload gives 0x00, 0x02.
            Array.Reverse(lengthBytes);
            packet.AddRange(lengthBytes);
            //이미 정해진 패킷에 데이터 입력
            packet.AddRange(data);
            //BCC 제외한 데이터의 XOR 체크합
            byte checkSum = 0;
            // Only the length bytes and the payload are XORed, because STX is inserted at the
            // front afterwards; PacketProc rebuilds the same span on receipt.
            foreach (byte b in packet)
                checkSum ^= b;
            packet.Add(checkSum);
            //ETX 삽입
            packet.Add(ETX);
            //STX 삽입
            packet.Insert(0, STX);
            return packet.ToArray();
        }

        /// <summary>
        /// 1바이트 파싱 프로세스
        /// </summary>
        protected override void PacketProc(byte data)
        {
            switch (CurrentSeq)
            {
                case PacketSequenceAT50.STX:
                    if (data != STX)
                    {
                        RaiseDataErrorEvent(data);
                        return;
                    }
                    CurrentPacket = new PacketAT50();
                    CurrentPacket.STX = data;
                    CurrentPacket.BCC = 0x00;
                    CurrentSeq = PacketSequenceAT50.LEN1;
                    break;
                case PacketSequenceAT50.LEN1:
                    CurrentSeq = PacketSequenceAT50.LEN2;
                    CurrentPacket.BCC ^= data;
                    break;
                case PacketSequenceAT50.LEN2:
                    byte[] length = new byte[2];
                    // Both length bytes are read back from the end of CurrentBuffer, so the
                    // current byte must already be in that buffer; bytes 0x00 0x05 give LEN 5.
                    CurrentBuffer.CopyTo(CurrentBuffer.Count - 2, length, 0, 2);
                    //BitConverter가 2바이트를 리버스해서 반환하므로 미리 한번 리버스
                    Array.Reverse(length);
                    CurrentPacket.LEN = BitConverter.ToInt16(length, 0);
                    CurrentSeq = PacketSequenceAT50.CMD;
                    CurrentPacket.BCC ^= data;
                    break;
                case PacketSequenceAT50.CMD:
                    CurrentPacket.CMD = data;
                    CurrentPacket.DATA = new List<byte>();
                    // A LEN of 1 or less, including a negative value from a high byte of 0x80 or
                    // more, goes straight to the check byte and leaves DATA empty.
                    CurrentSeq = CurrentPacket.LEN > 1 ? PacketSequenceAT50.DATA : PacketSequenceAT50.BCC;
                    CurrentPacket.BCC ^= data;
                    break;
                case PacketSequenceAT50.DATA:
                    CurrentPacket.DATA.Add(data);
                    CurrentPacket.BCC ^= data;
                    // Leaves DATA once it holds LEN - 1 bytes; with LEN 5 that happens after the
                    // fourth data byte.
                    if (CurrentPacket.DATA.Count + 1 == CurrentPacket.LEN)
                    {
                        CurrentSeq = PacketSequenceAT50.BCC;
                    }
                    break;
                case PacketSequenceAT50.BCC:
                    // The received byte must equal the XOR built up from LEN1 onward; a mismatch
                    // is reported with that byte.
                    if (CurrentPacket.BCC == data)
                    {
                        CurrentSeq = PacketSequenceAT50.ETX;
                    }
                    else
                    {
                        RaiseDataErrorEvent(data);
                    }
                    break;
                case PacketSequenceAT50.ETX:
                    CurrentPacket.ETX = data;
                    // Only a closing 0xF4 releases the packet; any other byte is reported instead.
                    if (CurrentPacket.ETX == ETX)
                    {
                        RaisePacketEvent(CurrentPacket);
                    }
                    else
                    {
                        RaiseDataErrorEvent(data);
                    }
                    break;
            }
        }
        #endregion
    }
}
