/*
 * Holds one per-key line of an issue record: unit fee, key number, fee type, and issued, deficit
 * and actual counts. It moves such lines in and out of the Record table under the same DatabaseKey
 * scheme the other tables use. The computed properties derive amounts and display texts from the
 * stored fields, and key number 0 marks a free line throughout.
 */
using EvveVia.Bases;
using EvveVia.Database;
using System.Linq;

namespace RalvaLia.Model
{
    public class TableRecord : BindableBaseExtend
    {
        /// <summary>
        /// The field is static and settable, so one change alters the bracketed text every free
        /// line shows in CertNameWithKey.
        /// </summary>
        public static string FreeFeeText = "-";

        private const string TableName = "Record";
        private const string QueryCreate = "CreateRecord.tsql";
        private const string QueryInsert = "InsertRecord.tsql";
        private const string QuerySelect = "Select.tsql";

        /// <summary>
        /// Creates the Record table from its template only when it is absent. Insert and Select
        /// both call this first, so a file without the table gets it on first use.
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
        /// Loads the template once and runs one formatted insert per record, filling {0} to {10} in
        /// the order below. An empty records array only makes sure the table exists.
        /// </summary>
        public static void Insert(AccessDB db, DatabaseKey key, params TableRecord[] records)
        {
            CheckAndCreateTable(db);
            var queryCommand = Database.GetQuery(QueryInsert);
            foreach (var record in records)
            {
                var query = string.Format(queryCommand,
                    key.IssueDate,
                    key.CreateDate,
                    key.CreateTime,
                    EscapeText(record.CertName),
                    record.UnitFee,
                    record.KeyNo,
                    EscapeText(record.FeeType),
                    record.TotalCount,
                    record.DeficitCount,
                    record.ActualCount,
                    EscapeText(record.Remark));
                QueryLogger.Log(db, query);
                db.ExcuteQuery(query);
            }
        }

        private static string EscapeText(string value)
        {
            return value == null ? value : value.Replace("\"", "\"\"");
        }
        public static TableRecord[] Select(AccessDB db, DatabaseKey key)
        {
            CheckAndCreateTable(db);
            var queryCommand = Database.GetQuery(QuerySelect);
            var query = string.Format(queryCommand,
                TableName,
                key.IssueDate,
                key.CreateDate,
                key.CreateTime);
            var table = db.SelectQuery(query);
            if (table.Rows.Count == 0)
            {
                return new TableRecord[0];
            }
            var list = new System.Collections.Generic.List<TableRecord>();
            // Counts and fees arrive as boxed doubles. The int cast truncates toward zero, so a
            // stored 3.0 becomes 3, and any other boxed type or DBNull throws on unboxing.
            foreach (System.Data.DataRow row in table.Rows)
            {
                var item = new TableRecord();
                item.CertName = row["CertName"].ToString();
                item.UnitFee = (decimal)(double)row["UnitFee"];
                item.KeyNo = (int)(double)row["KeyNo"];
                item.FeeType = row["FeeType"].ToString();
                item.TotalCount = (int)(double)row["TotalCount"];
                item.DeficitCount = (int)(double)row["DeficitCount"];
                item.ActualCount = (int)(double)row["ActualCount"];
                item.Remark = row["Remark"].ToString();
                list.Add(item);
            }
            // Ascending key order with 0 treated as 9999 puts free lines last; equal keys list the
            // higher unit fee first.
            return list.OrderBy(item => item.KeyNo == 0 ? 9999 : item.KeyNo)
                    .ThenByDescending(item => item.UnitFee)
                    .ToArray();
        }


        /// <summary>
        /// Inserts just this line through the static Insert under the given key.
        /// </summary>
        public void Insert(AccessDB db, DatabaseKey key, string createTime)
        {
            Insert(db, key, new[] { this });
        }

        private string _CertName = string.Empty;
        public string CertName
        {
            get { return _CertName; }
            set { SetProperty(ref _CertName, value); }
        }

        private decimal _UnitFee;
        public decimal UnitFee
        {
            get { return _UnitFee; }
            set { SetProperty(ref _UnitFee, value); }
        }

        private int _KeyNo;
        public int KeyNo
        {
            get { return _KeyNo; }
            set { SetProperty(ref _KeyNo, value); }
        }

        private string _FeeType = string.Empty;
        public string FeeType
        {
            get { return _FeeType; }
            set { SetProperty(ref _FeeType, value); }
        }

        private int _TotalCount;
        public int TotalCount
        {
            get { return _TotalCount; }
            set { SetProperty(ref _TotalCount, value); }
        }

        private int _DeficitCount;
        public int DeficitCount
        {
            get { return _DeficitCount; }
            set { SetProperty(ref _DeficitCount, value); }
        }

        private int _ActualCount;
        public int ActualCount
        {
            get { return _ActualCount; }
            set { SetProperty(ref _ActualCount, value); }
        }

        /// <summary>
        /// Each amount is its count times the unit fee; for example, 12 issued at 500 gives a
        /// TotalAmount of 6000.
        /// </summary>
        public decimal TotalAmount
        {
            get { return TotalCount * UnitFee; }
        }
        public decimal DeficitAmount
        {
            get { return DeficitCount * UnitFee; }
        }
        public decimal ActualAmount
        {
            get { return ActualCount * UnitFee; }
        }
        public bool IsFreeType
        {
            get { return KeyNo == 0; }
        }
        public bool ShowEmptyCertName
        {
            get;
            set;
        }
        /// <summary>
        /// ShowEmptyCertName is checked first and yields an empty string. A free line shows
        /// FreeFeeText in brackets, such as "[-]". Otherwise key 3 with CertName A gives "[3] A",
        /// and a blank CertName gives just "[3]".
        /// </summary>
        public string CertNameWithKey
        {
            get
            {
                if (ShowEmptyCertName)
                {
                    return string.Empty;
                }
                if (IsFreeType)
                {
                    return "[" + FreeFeeText + "]";
                }

                var str = "[" + KeyNo.ToString() + "]";
                if (!string.IsNullOrWhiteSpace(CertName))
                {
                    str += " " + CertName;
                }
                return str;
            }
        }
        /// <summary>
        /// A non-blank FeeType replaces the price. Otherwise the unit fee is formatted with group
        /// separators and no decimals, followed by 원; for example, 1500 becomes "1,500원" in
        /// cultures that group with commas.
        /// </summary>
        public string FeeWithFeeType
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(FeeType))
                {
                    return FeeType;
                }
                return UnitFee.ToString("n0") + "원";
            }
        }

        private string _Remark = string.Empty;
        public string Remark
        {
            get { return _Remark; }
            set { SetProperty(ref _Remark, value); }
        }
    }
}
