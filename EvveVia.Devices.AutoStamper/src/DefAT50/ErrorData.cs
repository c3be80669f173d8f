/*
 * Defines byte-valued error codes, each tagged with a Description attribute that holds a short
 * display text, which can be read back by reflection from the enum member.
 */
using System.Security.Cryptography;

namespace EvveVia.Devices.AutoStamper.DefAT50
{
    #region Error Message
    /// <summary>
    /// Because the underlying type is byte, a raw byte can be cast straight to this enum; an
    /// unlisted value such as 0x02 still casts without error but matches no named member or
    /// description.
    /// </summary>
    public enum ErrorData : byte
    {
        [System.ComponentModel.Description("BCC Err")]
        BCC = 0x01,

        [System.ComponentModel.Description("ETX Err")]
        ETX = 0x04,

        [System.ComponentModel.Description("STX Err")]
        STX = 0x09,

        [System.ComponentModel.Description("Do Punch")]
        Punch = 0x0A,

        [System.ComponentModel.Description("DrumMoter Err")]
        DrumMoter = 0x0B,

        [System.ComponentModel.Description("TPH Flim is Empty")]
        TPHFilm = 0x0E,

        [System.ComponentModel.Description("결손 데이터 없음")]
        LossData = 0x1F,

        [System.ComponentModel.Description("Free금액 빈방 없음")]
        FreeAmount = 0x21
    }
    #endregion
}
