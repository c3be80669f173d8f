/*
 * Byte codes of the DefAT50 protocol. The Call* members are requests that CommandConverter places
 * in SD50PPacket frames, and the other members are codes the device sends back, two of them error
 * codes.
 */
namespace EvveVia.Devices.AutoStamper.DefAT50
{
    /// <summary>
    /// 수동인증기 발생 명령(Command)
    /// </summary>
    public enum Commands : byte
    {
        [System.ComponentModel.Description("Packet Message Err")]
        DataErr = 0x51,
        /// <summary>
        /// Same value, 0x6F, as ResCMD.Error in ControllerAT50.
        /// </summary>
        [System.ComponentModel.Description("Hardware Err")]
        MachineErr = 0x6F,

        //수동인증기 응답 명령
        [System.ComponentModel.Description("날짜 전송")]        
        Date = 0x62,
        [System.ComponentModel.Description("선택된 날짜의 자유금액 건수")]
        FreeCount = 0x63,
        [System.ComponentModel.Description("선택날짜 키 값의 발행/결손")]
        IssuNLoss = 0x64,
        [System.ComponentModel.Description("선택된 날짜의 키 번호에 대한 설정액")]
        KeyAmount = 0x65,
        [System.ComponentModel.Description("선택된 날짜의 전일 누계")]
        TotalAmount = 0x67,
        [System.ComponentModel.Description("선택된 날짜의 금일 월계")]
        MonthAmount = 0x69,
        [System.ComponentModel.Description("수동인증기 ID")]
        MachineID = 0x50,
        [System.ComponentModel.Description("Log가 기록된 일수")]
        LogDays = 0x61,

        //수동인증기에 보낼 호출 명령
        [System.ComponentModel.Description("수동인증기 ID 송신요청")]
        CallIssuerID = 0x10,
        [System.ComponentModel.Description("Log가 기록된 일수 송신요청")]
        CallLogDays = 0x11,
        [System.ComponentModel.Description("선택된 날짜 송신 요청")]
        CallDate = 0x12,
        [System.ComponentModel.Description("선택된 날짜의 자유 금액 건수 요청")]
        CallFreeCount = 0x13,
        [System.ComponentModel.Description("해당일자의 해당 키 번호의 발행/결손 매수 요청")]
        CallIssuNLoss = 0x14,
        /// <summary>
        /// CommandConverter sends the key number before the date index for this code and for
        /// CallHotKey2, unlike CallIssuNLoss.
        /// </summary>
        [System.ComponentModel.Description("해당일자의 단축키 값 전송 요청")]
        CallHotKey = 0x15,
        /// <summary>
        /// CommandConverter sends this with a second byte of 0x02 for the previous-day total or
        /// 0x04 for the month total.
        /// </summary>
        [System.ComponentModel.Description("선택된 날짜의 전일 or 금일월계 요청")]
        CallTotal = 0x16,
        [System.ComponentModel.Description("해당일자의 단축키 값 전송 요청")]
        CallHotKey2 = 0x17
    }
}
