/*
 * Builds and parses frames made of STX 0xF0, a one-byte length, the command, the data, an XOR
 * checksum and ETX 0xF4. GenPacket is a static builder used by CommandConverter. An instance is
 * fed received bytes one at a time through UpdateReceivedDat, whose state walk collects the frame
 * in recvDat and fires OnDataError or OnPacketReceived. Parse state lives in the instance fields
 * between calls, so bytes must be fed in arrival order.
 */
using System;
using System.Collections.Generic;
using EvveVia.Events;

namespace EvveVia.Devices.AutoStamper.DefAT50
{
    class SD50PPacket
    {
        /// <summary>
        /// Member order matters, because several steps advance with curState++.
        /// </summary>
        enum PacketState
        {
            STX = 0,
            LEN = 1,
            CMD_ID = 2,
            DAT = 3,
            CHECK_SUM = 4,
            ETX = 5
        }

        #region 상수
        private const byte STX = 0xF0;
        private const byte ETX = 0xF4;
        #endregion

        #region 지역변수

        private SD50PPacket.PacketState curState;
        /// <summary>
        /// Length byte as received, counting the command plus the data bytes.
        /// </summary>
        private byte dataLen;
        /// <summary>
        /// Data bytes seen after the command; a byte is enough because the length is capped at 251.
        /// </summary>
        private byte recvDatIdx;
        private byte checkSum;
        private List<byte> recvDat;
        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        public SD50PPacket()
        {
            curState = SD50PPacket.PacketState.STX;
            dataLen = 0;
            recvDatIdx = 0;
            recvDat = new List<byte>();
        }

        /// <summary>
        /// 데이터 패킷 생성
        /// </summary>
        public static byte[] GenPacket(params byte[] data)
        {
            List<byte> retVal = new List<byte>();
            retVal.Add(STX);
            // The cast keeps only the low byte of the payload count.
            retVal.Add((byte)data.Length);
            retVal.AddRange(data);
            byte checkSum = 0;
            // Starts at index 1, so STX is excluded: GenPacket(0x12, 0x03) gives F0 02 12 03 13
            // F4, since 0x02 ^ 0x12 ^ 0x03 = 0x13.
            for (int i = 1; i < retVal.Count; i++)
            {
                checkSum ^= retVal[i];
            }
            retVal.Add(checkSum);
            retVal.Add(ETX);
            return retVal.ToArray();
        }

        /// <summary>
        /// 수신된 통신데이터 파싱
        /// </summary>
        public bool UpdateReceivedDat(byte dat)
        {
            switch (curState)
            {
                case SD50PPacket.PacketState.STX:
                    // recvDat is cleared on every byte seen in this state, so an STX error reports
                    // an empty frame.
                    this.recvDat.Clear();
                    if (dat == STX)
                    {
                        this.recvDat.Add(dat);
                        // The checksum restarts only at a valid STX and then covers the length,
                        // command and data bytes.
                        this.checkSum = 0;
                        this.curState++;
                    }
                    else
                    {
                        this._OnDataError.FireEvent(this, new DataErrorEventArgs("STX 에러", dat, this.recvDat.ToArray()));
                    }
                    break;
                case SD50PPacket.PacketState.LEN:
                    // Lengths of 0 (no command) and above 251 are rejected. The frame is reset so the
                    // next byte is checked as STX.
                    if (dat == 0 || dat > 251)
                    {
                        this._OnDataError.FireEvent(this, new DataErrorEventArgs("Data 길이 에러", dat, this.recvDat.ToArray()));
                        this.curState = SD50PPacket.PacketState.STX;
                    }
                    else
                    {
                        this.dataLen = dat;
                        this.recvDat.Add(dat);
                        this.recvDatIdx = 0;
                        this.checkSum ^= dat;
                        this.curState++;
                    }
                    break;
                case SD50PPacket.PacketState.CMD_ID:
                    this.checkSum ^= dat;
                    this.recvDat.Add(dat);
                    // A length byte of 1 is the command alone, so the checksum follows directly.
                    this.curState = this.dataLen == 1 ? SD50PPacket.PacketState.CHECK_SUM : SD50PPacket.PacketState.DAT;
                    break;
                case SD50PPacket.PacketState.DAT:
                    this.recvDat.Add(dat);
                    this.checkSum ^= dat;
                    this.recvDatIdx++;
                    // Advances after dataLen - 1 data bytes; with a length of 3 that means the
                    // command and two data bytes.
                    if (this.dataLen == this.recvDatIdx + 1)
                    {
                        this.curState++;
                    }
                    break;
                case SD50PPacket.PacketState.CHECK_SUM:
                    if (dat == this.checkSum)
                    {
                        this.recvDat.Add(dat);
                        this.curState++;
                    }
                    else
                    {
                        // The state is reset before the event fires; the rejected byte is passed
                        // as Data, and the frame so far leaves it out.
                        this.curState = SD50PPacket.PacketState.STX;
                        this._OnDataError.FireEvent(this, new DataErrorEventArgs("CheckSum에러", dat, this.recvDat.ToArray()));
                    }
                    break;
                case SD50PPacket.PacketState.ETX:
                    if (dat == ETX)
                    {
                        this.recvDat.Add(dat);
                        // The state is back at STX before handlers run, and they receive a copy of
                        // recvDat, which the next byte in the STX state clears.
                        this.curState = SD50PPacket.PacketState.STX;
                        this._OnPacketReceived.FireEvent(this, new PacketReceivedEventArgs(this.recvDat.ToArray()));
                        // true is returned only here, for a complete frame; every other path
                        // returns false.
                        return true;
                    }
                    this.curState = SD50PPacket.PacketState.STX;
                    this._OnDataError.FireEvent(this, new DataErrorEventArgs("ETX 에러", dat, this.recvDat.ToArray()));
                    break;
            }
            return false;
        }

        #region 이벤트 선언

        /// <summary>
        /// add and remove forward to the SafeEvent holder that the parse steps fire through.
        /// </summary>
        public event EventHandler<DataErrorEventArgs> OnDataError
        {
            add { _OnDataError.Event += value; }
            remove { _OnDataError.Event -= value; }
        }
        private SafeEvent<DataErrorEventArgs> _OnDataError = new SafeEvent<DataErrorEventArgs>();

        public event EventHandler<PacketReceivedEventArgs> OnPacketReceived
        {
            add { _OnPacketReceived.Event += value; }
            remove { _OnPacketReceived.Event -= value; }
        }
        private SafeEvent<PacketReceivedEventArgs> _OnPacketReceived = new SafeEvent<PacketReceivedEventArgs>();

        #endregion
    }
}
