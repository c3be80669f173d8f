/*
 * Byte-for-byte layouts of AT-50 reply data, read from unmanaged memory with
 * Marshal.PtrToStructure. Pack = 1 removes padding, so DateIndexRecord takes 4 bytes, IssueRecord
 * 40 and UnitPriceRecord 8, and multi-byte fields are read in host byte order.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace EvveVia.Devices.AutoStamper.AT50
{
    /// <summary>
    /// 인덱스 목록 1건(장치 수신 구조체)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DateIndexRecord
    {
        public byte Day;
        public byte Month;
        public byte Year;
        /// <summary>
        /// 0xFF marks an unused slot, which GetIndexList drops.
        /// </summary>
        public byte DayIndex;
    }

    /// <summary>
    /// 수수료 종류
    /// </summary>
    public enum FeeTypes
    {
        /// <summary>
        /// Has no Description; UnitPrice maps Amount values 1 to 5 to the other members.
        /// </summary>
        유료 = 0,
        [Description("수수료 무료")]
        무료 = 1,
        [Description("공용")]
        공용 = 2,
        [Description("공란")]
        공란 = 3,
        [Description("수수료면제")]
        수수료면제 = 4,
        [Description("Fax")]
        Fax = 5
    }

    /// <summary>
    /// 발행내역 헤더(장치 수신 구조체)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IssueRecord
    {
        public byte Day;
        public byte Month;
        public byte Year;
        public byte DayCount;
        /// <summary>
        /// Number of UnitPriceRecord entries that ParseIssueRecord collects after this header.
        /// </summary>
        public ushort Log_Each_Index;
        public ushort Total_LossCount;
        public ushort Total_IssueCount;
        public ushort SlugData;
        public int Total_Loss_Amount;
        public int Total_Day_Amount;
        public int Total_PDay_Amount;
        public long Total_Month_Amount;
        public long Total_Year_Amount;
    }

    /// <summary>
    /// 수수료별 발행내역 1건(장치 수신 구조체)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct UnitPriceRecord
    {
        public ushort IssueCount;
        public byte SpeedNumber;
        public byte LossCount;
        public int Amount;
    }
}
