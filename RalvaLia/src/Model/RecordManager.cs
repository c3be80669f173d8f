/*
 * Gives the rest of the program one entry point for stored and device issue records. Each database
 * call opens the file chosen by the date's year, runs one IssueRecord or TableSummary operation,
 * and closes the file in a finally block even when the operation throws. Device calls open the
 * AT50 controller, throw when no port is found, and close it the same way. No connection stays
 * open between calls.
 */
using EvveVia.Devices.AutoStamper.AT50;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaLia.Model
{
    class RecordManager
    {
        private ControllerAT50 AT50 = new ControllerAT50("AT50");

        /// <summary>
        /// Lists the years that have database files and inserts the current year at the front when
        /// it is missing, so the current year always appears.
        /// </summary>
        public int[] GetYears()
        {
            var list = Database.GetMdbFileYears().ToList();
            var now = DateTime.Now.Year;
            if (!list.Contains(now)) list.Insert(0, now);
            return list.ToArray();
        }

        /// <summary>
        /// Any year GetYears does not list is rejected with an ArgumentException before a file is
        /// opened.
        /// </summary>
        public RecordDateItem[] GetRecordDates(int year)
        {
            var years = GetYears();
            if (!years.Contains(year))
                throw new ArgumentException("해당 연도 DB파일이 존재하지 않습니다.");

            var db = Database.OpenDatabase(year, true);
            try
            {
                return TableSummary.GetClosedDateList(db);
            }
            finally
            {
                db.Close();
            }
        }
        public IssueRecord GetLastRecord(DateTime date)
        {
            var db = Database.OpenDatabase(date.Year, true);
            try
            {
                return IssueRecord.FromDatabaseLast(
                    db,
                    date.ToString("yyyyMMdd"));
            }
            finally
            {
                db.Close();
            }
        }
        public IssueRecord CreateEmptyRecord(DateTime date)
        {
            return IssueRecord.Empty(date);
        }
        public IEnumerable<IssueRecord> GetRecords(DateTime date)
        {
            var db = Database.OpenDatabase(date.Year, true);
            try
            {
                return IssueRecord.FromDatabase(
                    db,
                    date.ToString("yyyyMMdd"));
            }
            finally
            {
                db.Close();
            }
        }
        public DateTime InsertRecord(IssueRecord record)
        {
            var db = Database.OpenDatabase(record.IssueDate.Year, true);
            try
            {
                return record.InsertToDatabase(db);
            }
            finally
            {
                db.Close();
            }
        }

        public DateIndex[] GetDeviceIndexs()
        {
            var port = AT50.TryOpen();
            if (string.IsNullOrWhiteSpace(port))
            {
                throw new Exception("AT-50을 찾을수 없습니다.");
            }
            try
            {
                // ToArray runs before the finally block closes the port, so the whole index list
                // is read while the connection is open.
                return AT50.GetIndexList().ToArray();
            }
            finally
            {
                AT50.Close();
            }
        }
        /// <summary>
        /// recordIndex is handed to GetDetail. The result is converted with FromDevice while the
        /// port is still open.
        /// </summary>
        public IssueRecord GetDeviceRecord(int recordIndex, DateTime importDateTime)
        {
            var port = AT50.TryOpen();
            if (string.IsNullOrWhiteSpace(port))
            {
                throw new Exception("AT-50을 찾을수 없습니다.");
            }
            try
            {
                var record = AT50.GetDetail(recordIndex);
                return IssueRecord.FromDevice(record, importDateTime);
            }
            finally
            {
                AT50.Close();
            }
        }
    }
}
