/*
 * Mutable holder that pairs a hotkey number with its fee and its issued and loss counts; the
 * parameterless constructor leaves all four at zero.
 */
namespace EvveVia.Devices.AutoStamper.DefAT50
{
    /// <summary>
    /// 단축키별 수수료 및 발행/결손 정보
    /// </summary>
    public class HotKey
    {
        public int KeyNo { get; set; }
        public int Fee { get; set; }
        public int Issue { get; set; }
        public int Loss { get; set; }

        public HotKey()
        {
        }

        public HotKey(int KeyNo, int Fee, int Issue, int Loss)
        {
            this.KeyNo = KeyNo;
            this.Fee = Fee;
            this.Issue = Issue;
            this.Loss = Loss;
        }
    }
}
