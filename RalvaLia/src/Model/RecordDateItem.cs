/*
 * Carries one stored summary's date strings and actual totals. IssueDate and CreateDateTime parse
 * those strings on every read and throw when the text is not in yyyyMMdd or yyyyMMddHH:mm:ss form.
 */
using System;

namespace RalvaLia.Model
{
    public class RecordDateItem
    {
        public string IssueDateString { get; set; }
        public string CreateDateString { get; set; }
        public string CreateTimeString { get; set; }

        public int? ActualCount { get; set; }
        public decimal? ActualFee { get; set; }

        public DateTime IssueDate
        {
            get { return DateTime.ParseExact(IssueDateString, "yyyyMMdd", null); }
        }
        public DateTime CreateDateTime
        {
            get { return DateTime.ParseExact(CreateDateString + CreateTimeString, "yyyyMMddHH:mm:ss", null); }
        }
    }
}
