namespace EvveVia.Devices.AutoStamper.DefAT50
{
    class CommandConverter
    {
        /// <summary>
        /// 장치에게 장치의 정보(ID) 요구
        /// (스펙 상 80이지만 실제 16이 맞음)
        /// </summary>
        public byte[] RequestMachineID()
        {
            // The packet is STX, a length byte, the command and arguments, a checksum, then ETX.
            return SD50PPacket.GenPacket((byte)Commands.CallIssuerID);
        }

        /// <summary>
        /// 장치에게 날짜 인덱스 요청
        /// (스펙 상 97이지만 실제 17이 맞음)
        /// </summary>
        public byte[] RequestLogDays()
        {
            return SD50PPacket.GenPacket((byte)Commands.CallLogDays);
        }

        /// <summary>
        /// 장치의 해당 날짜 날짜 정보(2012년 2월 29일은 위에서 12번째 날짜이므로 11이 전송된다.)
        /// 현재: 스펙 98번, 현재 구현 18번
        /// </summary>
        public byte[] RequestSelectedDate(byte SelectedDateIdx)
        {
            return SD50PPacket.GenPacket((byte)Commands.CallDate, SelectedDateIdx);
        }

        /// <summary>
        /// 장치의 자유요금 발행 수량 요청(스펙 99, 현재 구현 19)
        /// </summary>
        public byte[] RequestFreeCount(byte SelectedDateIdx)
        {
            return SD50PPacket.GenPacket((byte)Commands.CallFreeCount, SelectedDateIdx);
        }

        /// <summary>
        /// 장치의 특정 일자의 특정 요금 발행/결손건수 요청
        /// (현재: 스펙 100, 구현 20)
        /// </summary>
        public byte[] RequestIssuNLossInfo(byte SelectedDateIdx, byte keyNo)
        {
            return SD50PPacket.GenPacket((byte)Commands.CallIssuNLoss, SelectedDateIdx, keyNo);
        }

        /// <summary>
        /// 장치의 특정 일자의 단축키 요금을 수록정보요청 (스펙 101 → 21)
        /// </summary>
        public byte[] RequestSelectedDateHotkeyNIdx(byte SelectedDateIdx, byte keyNo)
        {
            // keyNo comes before the date index here, unlike RequestIssuNLossInfo.
            return SD50PPacket.GenPacket((byte)Commands.CallHotKey, keyNo, SelectedDateIdx);
        }

        /// <summary>
        /// 장치의 해당 날짜의 전일요금누계 요청(스펙 102, 현재 구현 22)
        /// </summary>
        public byte[] RequestTotalAmount(byte SelectedDateIdx)
        {
            // The same command serves both totals. The trailing byte 0x02 or 0x04 selects the
            // previous-day total or the month-to-date total.
            return SD50PPacket.GenPacket((byte)Commands.CallTotal, SelectedDateIdx, (byte)0x02);
        }

        /// <summary>
        /// 장치의 해당 날짜의 금일현재 월계 요청(스펙 104, 현재 구현 22)
        /// </summary>
        public byte[] RequestMonthAmount(byte SelectedDateIdx)
        {
            return SD50PPacket.GenPacket((byte)Commands.CallTotal, SelectedDateIdx, (byte)0x04);
        }

        /// <summary>
        /// 장치 단축키에서 지정한 특정 수수료 정보(스펙 105, 현재 구현 23)
        /// </summary>
        public byte[] RequestSelectedDateHotkeyNIdx2(byte SelectedDateIdx, byte keyNo)
        {
            // Like RequestSelectedDateHotkeyNIdx, keyNo precedes the date index.
            return SD50PPacket.GenPacket((byte)Commands.CallHotKey2, keyNo, SelectedDateIdx);
        }
    }
}
