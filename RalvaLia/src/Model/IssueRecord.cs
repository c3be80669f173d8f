/*
 * Builds one day's issue record, made of a summary, per-key record lines and a card, from one of
 * three sources: an empty template, a device Issue, or rows stored in an AccessDB file. Dates and
 * times travel as yyyyMMdd and HH:mm:ss strings in TableSummary, and this class parses them into
 * DateTime properties. Stored summary, card and record rows are tied together by a DatabaseKey.
 * InsertToDatabase stamps that key, and the database loaders rebuild it.
 */
using EvveVia.Database;
using EvveVia.Devices.AutoStamper.AT50;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaLia.Model
{
    public class IssueRecord
    {
        /// <summary>
        /// Produces an unsaved record with zero totals, no lines, a default card and a null
        /// CreateDateTime.
        /// </summary>
        public static IssueRecord Empty(DateTime issueDate)
        {
            var sum = new TableSummary();
            sum.IssueDate = issueDate.ToString("yyyyMMdd");
            sum.ImportDate = issueDate.ToString("yyyyMMdd");
            sum.ImportTime = issueDate.ToString("HH:mm:ss");

            var record = new IssueRecord();
            record.IssueDate = issueDate;
            record.ImportDateTime = issueDate.Date; 
            record.CreateDateTime = null;
            record.Summary = sum;
            record.Record = new TableRecord[0];
            record.Card = new TableCard();

            return record;
        }
        /// <summary>
        /// Copies the device totals into a new summary, casting each amount to decimal. It turns
        /// every device item into a TableRecord and stamps the import time the caller gives.
        /// Nothing is written to the database here.
        /// </summary>
        public static IssueRecord FromDevice(Issue record, DateTime importDateTime)
        {
            var sum = new TableSummary();
            sum.IssueDate = record.Date.ToString("yyyyMMdd");
            sum.ImportDate = importDateTime.ToString("yyyyMMdd");
            sum.ImportTime = importDateTime.ToString("HH:mm:ss");
            sum.TotalCount = record.TotalIssueCount;
            sum.TotalFee = (decimal)record.TotalIssueAmount;
            sum.DeficitCount = record.TotalDeficitCount;
            sum.DeficitFee = (decimal)record.TotalDeficitAmount;
            sum.ActualCount = record.TotalActualCount;
            sum.ActualFee = (decimal)record.TotalActualAmount;
            sum.AnnuallyFee = (decimal)record.TodayAnnually;
            sum.MonthlyFee = (decimal)record.TodayMonthly;
            sum.PrevAnnuallyFee = (decimal)record.PrevDayAnnually;

            var records = new List<TableRecord>();
            foreach (var item in record.Records)
            {
                var rec = new TableRecord();
                rec.UnitFee = (decimal)item.UnitFee;
                rec.KeyNo = item.SpeedNumber;
                // FeeTypes.유료 is stored as an empty FeeType and any other member as its name.
                // FeeWithFeeType later shows that name in place of the unit fee.
                rec.FeeType = item.FeeType == FeeTypes.유료 ? "" : item.FeeType.ToString();
                rec.TotalCount = item.IssueCount;
                rec.DeficitCount = item.DeficitCount;
                rec.ActualCount = item.ActualCount;
                rec.Remark = "";
                // KeyNo 0 counts as free and gets no name. Other keys take their CertName from the
                // static KeyMap, but only if an entry exists when this runs.
                if (!rec.IsFreeType && KeyMap.ContainsKey(rec.KeyNo))
                {
                    rec.CertName = KeyMap[rec.KeyNo];
                }
                else
                {
                    rec.CertName = string.Empty;
                }

                records.Add(rec);
            }

            var result = new IssueRecord();
            result.IssueDate = record.Date;
            // Parsing the formatted strings back drops fractions of a second. ImportDateTime
            // therefore equals what the summary stores and what the loaders parse later.
            result.ImportDateTime = DateTime.ParseExact(sum.ImportDate + sum.ImportTime, "yyyyMMddHH:mm:ss", null);
            result.CreateDateTime = null;
            result.Summary = sum;
            result.Record = records
                    .OrderBy(item => item.KeyNo == 0 ? 9999 : item.KeyNo)
                    .ThenByDescending(item => item.UnitFee)
                    .ToArray();
            result.Card = new TableCard();
            result.Card.TotalAmount = sum.ActualFee;

            return result;
        }
        /// <summary>
        /// Returns one record per summary row for the date, newest creation first. The list is
        /// filled eagerly, so every query has run before the caller closes db.
        /// </summary>
        public static IEnumerable<IssueRecord> FromDatabase(AccessDB db, string issueDate)
        {
            var sums = TableSummary.Select(db, issueDate);
            var result = new List<IssueRecord>();
            foreach (var item in sums)
            {
                var rec = new IssueRecord();
                rec.IssueDate = DateTime.ParseExact(issueDate, "yyyyMMdd", null);
                rec.CreateDateTime = DateTime.ParseExact(item.CreateDate + item.CreateTime, "yyyyMMddHH:mm:ss", null);
                rec.ImportDateTime = DateTime.ParseExact(item.ImportDate + item.ImportTime, "yyyyMMddHH:mm:ss", null);
                rec.Summary = item;
                var key = new DatabaseKey(item.IssueDate, item.CreateDate, item.CreateTime);
                rec.Record = TableRecord.Select(db, key);
                rec.Card = TableCard.Select(db, key);
                result.Add(rec);
            }
            return result;
        }
        /// <summary>
        /// Loads only the most recently created summary for the date and throws when none exists.
        /// </summary>
        public static IssueRecord FromDatabaseLast(AccessDB db, string issueDate)
        {
            var result = new IssueRecord();
            result.IssueDate = DateTime.ParseExact(issueDate, "yyyyMMdd", null);
            var sum = TableSummary.SelectLast(db, issueDate);
            if (sum == null)
            {
                throw new Exception("해당 날짜의 데이터가 존재하지 않습니다.");
            }
            result.CreateDateTime = DateTime.ParseExact(sum.CreateDate + sum.CreateTime, "yyyyMMddHH:mm:ss", null);
            result.ImportDateTime = DateTime.ParseExact(sum.ImportDate + sum.ImportTime, "yyyyMMddHH:mm:ss", null);
            result.Summary = sum;
            var key = new DatabaseKey(sum.IssueDate, sum.CreateDate, sum.CreateTime);
            result.Record = TableRecord.Select(db, key);
            result.Card = TableCard.Select(db, key);
            return result;
        }
        public DateTime IssueDate { get; set; }
        public DateTime ImportDateTime { get; set; }
        public DateTime? CreateDateTime { get; set; }
        public TableCard Card { get; set; }
        public IEnumerable<TableRecord> Record { get; set; }
        public TableSummary Summary { get; set; }

        /// <summary>
        /// Stamps CreateDateTime with the current time and writes it into the summary before
        /// inserting the summary. It then inserts the card and lines under a key built from the
        /// same timestamp, so the loaders find all three together. Each call adds a new stored set.
        /// </summary>
        public DateTime InsertToDatabase(AccessDB db)
        {
            CreateDateTime = DateTime.Now;
            Summary.CreateDate = CreateDateTime.Value.ToString("yyyyMMdd");
            Summary.CreateTime = CreateDateTime.Value.ToString("HH:mm:ss");
            Summary.Insert(db);
            var key = new DatabaseKey(Summary.IssueDate, CreateDateTime.Value);
            Card.Insert(db, key);
            TableRecord.Insert(db, key, Record.ToArray());
            return CreateDateTime.Value;
        }

        public static Dictionary<int, string> KeyMap = new Dictionary<int, string>();
    }
}
