/*
 * Holds the payment split of one issue record in the Card table and raises change notifications
 * for its properties. The static Insert and Select methods format SQL templates fetched by name
 * from Database, first creating the table when it is missing. They address rows by the issue date,
 * create date and create time of a DatabaseKey.
 */
using EvveVia.Bases;
using EvveVia.Database;

namespace RalvaLia.Model
{
    public class TableCard : BindableBaseExtend
    {
        internal const string TableName = "Card";
        private const string QueryCreate = "CreateCard.tsql";
        private const string QueryInsert = "InsertCard.tsql";
        private const string QuerySelect = "Select.tsql";

        public static void CheckAndCreateTable(AccessDB db)
        {
            if (!Database.ExistsTable(TableName, ref db))
            {
                var query = Database.GetQuery(QueryCreate);
                db.ExcuteQuery(query);
            }
        }
        /// <summary>
        /// The insert template's placeholders {0} to {6} receive the three key parts, the three
        /// amounts and the remark, in that order. Only the remark is quote-escaped. The query text
        /// is passed to QueryLogger.Log before it runs.
        /// </summary>
        public static void Insert(AccessDB db, DatabaseKey key, TableCard record)
        {
            CheckAndCreateTable(db);
            var queryCommand = Database.GetQuery(QueryInsert);
            var query = string.Format(queryCommand,
                    key.IssueDate,
                    key.CreateDate,
                    key.CreateTime,
                    record.TotalAmount,
                    record.CreditAmount,
                    record.TCardAmount,
                    EscapeText(record.Remark));
            QueryLogger.Log(db, query);
            db.ExcuteQuery(query);
        }

        /// <summary>
        /// Doubles each double quote so the text can sit inside a double-quoted literal; null
        /// passes through unchanged.
        /// </summary>
        private static string EscapeText(string value)
        {
            return value == null ? value : value.Replace("\"", "\"\"");
        }
        /// <summary>
        /// Returns a zero card when no row matches and the last row when several do. Each amount
        /// column must come back as a boxed double, or the unboxing cast throws.
        /// </summary>
        public static TableCard Select(AccessDB db, DatabaseKey key)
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
                return new TableCard();
            }
            var row = table.Rows[table.Rows.Count - 1];
            return new TableCard()
            {
                TotalAmount = (decimal)(double)row["TotalAmount"],
                CreditAmount = (decimal)(double)row["CreditAmount"],
                TCardAmount = (decimal)(double)row["TCardAmount"],
                Remark = row["Remark"].ToString(),
            };
        }

        public void Insert(AccessDB db, DatabaseKey key)
        {
            Insert(db, key, this);
        }

        private decimal _TotalAmount;
        public decimal TotalAmount
        {
            get { return _TotalAmount; }
            set
            {
                // CashAmount depends on three setters, so each one announces it whenever
                // SetProperty reports a change.
                if (SetProperty(ref _TotalAmount, value))
                {
                    OnPropertyChanged(() => CashAmount);
                }
            }
        }
        private decimal _CreditAmount;
        public decimal CreditAmount
        {
            get { return _CreditAmount; }
            set
            {
                if (SetProperty(ref _CreditAmount, value))
                {
                    OnPropertyChanged(() => CashAmount);
                }
            }
        }
        private decimal _TCardAmount;
        public decimal TCardAmount
        {
            get { return _TCardAmount; }
            set
            {
                if (SetProperty(ref _TCardAmount, value))
                {
                    OnPropertyChanged(() => CashAmount);
                }
            }
        }
        /// <summary>
        /// For example, total 10000 minus credit 3000 minus TCard 2000 gives 5000. XmlIgnore keeps
        /// XmlSerializer from writing this derived value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public decimal CashAmount
        {
            get { return TotalAmount - CreditAmount - TCardAmount; }
        }
        private string _Remark = string.Empty;
        public string Remark
        {
            get { return _Remark; }
            set { SetProperty(ref _Remark, value); }
        }
    }
}
