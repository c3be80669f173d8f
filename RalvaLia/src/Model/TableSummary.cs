/*
 * Represents the totals row of one issue record in the Summary table. IssueDate says which day the
 * row covers, and CreateDate with CreateTime tells stored versions of the same day apart. Static
 * methods create the table when it is missing, insert a row from a SQL template, and load rows
 * back through RowToRecord. Every property raises change notifications through SetProperty.
 */
using EvveVia.Bases;
using EvveVia.Database;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace RalvaLia.Model
{
    public class TableSummary : BindableBaseExtend
    {
        private const string TableName = "Summary";
        private const string QueryCreate = "CreateSummary.tsql";
        private const string QueryInsert = "InsertSummary.tsql";
        private const string QuerySelectDates = "SelectDates.tsql";

        /// <summary>
        /// Runs the create template only when ExistsTable reports the table missing. Every other
        /// static method calls this first, so a file without the table gets it on first use.
        /// </summary>
        public static void CheckAndCreateTable(AccessDB db)
        {
            if (!Database.ExistsTable(TableName, ref db))
            {
                var query = Database.GetQuery(QueryCreate);
                db.ExcuteQuery(query);
            }
        }
        /// <summary>
        /// Runs the SelectDates template without formatting and maps each row to a RecordDateItem
        /// with the date strings and actual totals. Which rows qualify is decided by that template
        /// alone. Returns an empty array when nothing matches.
        /// </summary>
        public static RecordDateItem[] GetClosedDateList(AccessDB db)
        {
            CheckAndCreateTable(db);
            var queryCommand = Database.GetQuery(QuerySelectDates);
            var table = db.SelectQuery(queryCommand);
            if (table.Rows.Count == 0)
            {
                return new RecordDateItem[0];
            }
            var list = new List<RecordDateItem>();
            foreach (DataRow row in table.Rows)
            {
                var item = new RecordDateItem();
                item.IssueDateString = row["IssueDate"].ToString();
                item.CreateDateString = row["CreateDate"].ToString();
                item.CreateTimeString = row["CreateTime"].ToString();
                // ActualCount and ActualFee must arrive as boxed doubles. The cast to int
                // truncates toward zero, and any other type or DBNull throws.
                item.ActualCount = (int)(double)row["ActualCount"];
                item.ActualFee = (decimal)(double)row["ActualFee"];
                list.Add(item);
            }
            return list.ToArray();
        }
        /// <summary>
        /// Fills placeholders {0} to {17} of the insert template in this order: the issue and
        /// import strings, create date and time, department, officer and machine strings, then the
        /// nine totals from TotalCount to PrevAnnuallyFee, and the remark last. Text values are
        /// quote-escaped; numbers go through string.Format as they are. The query is passed to
        /// QueryLogger.Log before it runs.
        /// </summary>
        public static void Insert(AccessDB db, TableSummary record)
        {
            CheckAndCreateTable(db);
            var queryCommand = Database.GetQuery(QueryInsert);
            var query = string.Format(queryCommand,
                EscapeText(record.IssueDate),
                EscapeText(record.ImportDate),
                EscapeText(record.ImportTime),

                EscapeText(record.CreateDate),
                EscapeText(record.CreateTime),

                EscapeText(record.DeptName),
                EscapeText(record.OfficerName),
                EscapeText(record.MachineId),

                record.TotalCount,
                record.TotalFee,
                record.DeficitCount,
                record.DeficitFee,
                record.ActualCount,
                record.ActualFee,
                record.MonthlyFee,
                record.AnnuallyFee,
                record.PrevAnnuallyFee,
                EscapeText(record.Remark));
            QueryLogger.Log(db, query);
            db.ExcuteQuery(query);
        }
        /// <summary>
        /// Picks the single newest row for the date by sorting CreateDate then CreateTime
        /// descending. This string sort follows time order because both strings are zero-padded to
        /// a fixed width; for example, 09:05:00 sorts before 13:45:09. Returns null when the date
        /// has no row.
        /// </summary>
        public static TableSummary SelectLast(AccessDB db, string issueDate)
        {
            CheckAndCreateTable(db);
            // The date sits inside a double-quoted literal, which is why EscapeText doubles any
            // double quote in it.
            var queryCommand = "select Top 1 * from {0} where IssueDate = \"{1}\" order by CreateDate desc, CreateTime desc";
            var query = string.Format(queryCommand,
                TableName,
                EscapeText(issueDate));
            var table = db.SelectQuery(query);
            if (table.Rows.Count == 0)
            {
                return null;
            }
            return RowToRecord(table.Rows[0]);
        }
        /// <summary>
        /// Uses the same filter and order as SelectLast but returns every stored version of the
        /// date, newest first, or an empty array.
        /// </summary>
        public static TableSummary[] Select(AccessDB db, string issueDate)
        {
            CheckAndCreateTable(db);
            var queryCommand = "select * from {0} where IssueDate = \"{1}\" order by CreateDate desc, CreateTime desc";
            var query = string.Format(queryCommand,
                TableName,
                EscapeText(issueDate));
            var table = db.SelectQuery(query);
            if (table.Rows.Count == 0)
            {
                return new TableSummary[0];
            }
            var list = new List<TableSummary>();
            foreach (DataRow row in table.Rows)
            {
                list.Add(RowToRecord(row));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Doubling a double quote keeps it literal inside the double-quoted values the queries
        /// build; null is returned as null.
        /// </summary>
        private static string EscapeText(string value)
        {
            return value == null ? value : value.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Maps one Summary row to an object. Text columns go through ToString, counts through a
        /// truncating double-to-int cast, and fees through double-to-decimal, so the numeric
        /// columns must arrive as boxed doubles.
        /// </summary>
        private static TableSummary RowToRecord(DataRow row)
        {
            return new TableSummary()
            {
                IssueDate = row["IssueDate"].ToString(),
                ImportDate = row["ImportDate"].ToString(),
                ImportTime = row["ImportTime"].ToString(),
                CreateDate = row["CreateDate"].ToString(),
                CreateTime = row["CreateTime"].ToString(),
                DeptName = row["DeptName"].ToString(),
                OfficerName = row["OfficerName"].ToString(),
                MachineId = row["MachineId"].ToString(),
                TotalCount = (int)(double)row["TotalCount"],
                TotalFee = (decimal)(double)row["TotalFee"],
                DeficitCount = (int)(double)row["DeficitCount"],
                DeficitFee = (decimal)(double)row["DeficitFee"],
                ActualCount = (int)(double)row["ActualCount"],
                ActualFee = (decimal)(double)row["ActualFee"],
                MonthlyFee = (decimal)(double)row["MonthlyFee"],
                AnnuallyFee = (decimal)(double)row["AnnuallyFee"],
                PrevAnnuallyFee = (decimal)(double)row["PrevAnnuallyFee"],
                Remark = row["Remark"].ToString(),
            };
        }


        /// <summary>
        /// Inserts this instance through the static Insert. IssueRecord.InsertToDatabase sets
        /// CreateDate and CreateTime before it calls this.
        /// </summary>
        public void Insert(AccessDB db)
        {
            Insert(db, this);
        }

        /// <summary>
        /// Holds the day in yyyyMMdd text. The loaders filter on it, and it is the first part of
        /// the DatabaseKey shared with Card and Record rows.
        /// </summary>
        private string _IssueDate = string.Empty;
        public string IssueDate
        {
            get { return _IssueDate; }
            set { SetProperty(ref _IssueDate, value); }
        }
        private string _ImportDate = string.Empty;
        public string ImportDate
        {
            get { return _ImportDate; }
            set { SetProperty(ref _ImportDate, value); }
        }
        private string _ImportTime = string.Empty;
        public string ImportTime
        {
            get { return _ImportTime; }
            set { SetProperty(ref _ImportTime, value); }
        }
        /// <summary>
        /// CreateDate and CreateTime stay empty on records built by Empty or FromDevice until
        /// InsertToDatabase stamps them. Together with IssueDate they identify one stored version.
        /// </summary>
        private string _CreateDate = string.Empty;
        public string CreateDate
        {
            get { return _CreateDate; }
            set { SetProperty(ref _CreateDate, value); }
        }
        private string _CreateTime = string.Empty;
        public string CreateTime
        {
            get { return _CreateTime; }
            set { SetProperty(ref _CreateTime, value); }
        }
        private string _DeptName = string.Empty;
        public string DeptName
        {
            get { return _DeptName; }
            set { SetProperty(ref _DeptName, value); }
        }
        private string _OfficerName = string.Empty;
        public string OfficerName
        {
            get { return _OfficerName; }
            set { SetProperty(ref _OfficerName, value); }
        }
        private string _MachineId = string.Empty;
        public string MachineId
        {
            get { return _MachineId; }
            set { SetProperty(ref _MachineId, value); }
        }
        private int _TotalCount;
        public int TotalCount
        {
            get { return _TotalCount; }
            set { SetProperty(ref _TotalCount, value); }
        }

        private decimal _TotalFee;
        public decimal TotalFee
        {
            get { return _TotalFee; }
            set { SetProperty(ref _TotalFee, value); }
        }

        private int _DeficitCount;
        public int DeficitCount
        {
            get { return _DeficitCount; }
            set { SetProperty(ref _DeficitCount, value); }
        }

        private decimal _DeficitFee;
        public decimal DeficitFee
        {
            get { return _DeficitFee; }
            set { SetProperty(ref _DeficitFee, value); }
        }

        private int _ActualCount;
        public int ActualCount
        {
            get { return _ActualCount; }
            set { SetProperty(ref _ActualCount, value); }
        }

        private decimal _ActualFee;
        public decimal ActualFee
        {
            get { return _ActualFee; }
            set { SetProperty(ref _ActualFee, value); }
        }
        private decimal _MonthlyFee;
        public decimal MonthlyFee
        {
            get { return _MonthlyFee; }
            set { SetProperty(ref _MonthlyFee, value); }
        }
        private decimal _AnnuallyFee;
        public decimal AnnuallyFee
        {
            get { return _AnnuallyFee; }
            set { SetProperty(ref _AnnuallyFee, value); }
        }

        private decimal _PrevAnnuallyFee;
        public decimal PrevAnnuallyFee
        {
            get { return _PrevAnnuallyFee; }
            set { SetProperty(ref _PrevAnnuallyFee, value); }
        }
        private string _Remark = string.Empty;
        public string Remark
        {
            get { return _Remark; }
            set { SetProperty(ref _Remark, value); }
        }
    }
}
