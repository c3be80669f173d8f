/*
 * Wraps an Access database file reached through OLE DB. A static helper creates an empty .mdb or
 * .accdb file through ADOX, and an AccessDB instance builds a provider-specific connection string,
 * opens one connection in its constructor and runs schema, select and non-query calls on it until
 * Close. AccessDbDataSet adds a second connection that loads one whole table into a DataSet, and
 * InsertData writes back the rows added with AddRow. While it does so it raises a begin event with
 * the row total, one progress event per row the adapter updates, and an end event. InitDataSet
 * must run before NewRow, AddRow and InsertData, because they use the table and adapter it sets
 * up.
 */
using EvveVia.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace EvveVia.Database
{
    public class AccessDB
    {
        public enum DBTYPE
        {
            MDB,

            ACCDB
        };

        public DBTYPE DBType { get; set; }
        public string DBFilePath { get; set; }
        private string DBPassword { get; set; }

        protected string connStr = string.Empty;
        private OleDbConnection conn;

        /// <summary>
        /// Builds the same connection string the constructor uses, so a file created with a
        /// password must later be opened with that same password.
        /// </summary>
        public static void CreateDBFile(DBTYPE dbtype, string fileName, string passwd = "")
        {
            var connStr = CreateConnectionString(dbtype, fileName, passwd);

            // Creates the ADOX Catalog COM object, so a missing or unregistered ADOX raises here
            // before any file is touched.
            var catalog = new ADOX.Catalog();
            if (catalog == null)
            {
                throw new Exception("catalog 생성 실패 - " + connStr);
            }
            catalog.Create(connStr);

            // Closing the catalog's connection and clearing it releases the open handle on the new
            // file so it can be opened again right away, and before a missing file throws below.
            var connection = catalog.ActiveConnection as ADODB.Connection;
            if (connection != null)
            {
                connection.Close();
            }

            catalog.ActiveConnection = null;

            // Checks for the file up to 11 times and sleeps 100 ms after each miss, so it waits
            // about one second before the eleventh miss throws.
            for (var i = 0; i <= 10; ++i)
            {
                if (System.IO.File.Exists(fileName) == true)
                {
                    break;
                }
                else
                {
                    if (i == 10)
                    {
                        throw new Exception("MDB 파일이 생성되지 않음 - " + connStr);
                    }
                    Thread.Sleep(100);
                }
            }

            catalog = null;
        }

        /// <summary>
        /// Chooses the ACE 12.0 provider for ACCDB and Jet 4.0 for MDB. For example, (MDB, "a.mdb",
        /// "") gives "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.mdb". A non-empty password
        /// also adds Engine Type=5 and the quoted password, whichever provider was chosen.
        /// </summary>
        protected static string CreateConnectionString(DBTYPE dbtype, string fileName, string passwd = "")
        {
            string dataProvider;
            if (dbtype == DBTYPE.ACCDB)
            {
                dataProvider = "Microsoft.ACE.OLEDB.12.0";
            }
            else
            {
                dataProvider = "Microsoft.Jet.OLEDB.4.0";
            }

            string connStr;
            if (string.IsNullOrEmpty(passwd) == true)
            {
                connStr = string.Format("Provider={0};Data Source={1}", dataProvider, fileName);
            }
            else
            {
                connStr = string.Format("Provider={0};Data Source={1};Jet OLEDB:Engine Type=5;Jet OLEDB:Database Password='{2}'", dataProvider, fileName, passwd);
            }
            return connStr;
        }

        /// <summary>
        /// Opens the connection at once, so a missing file, a wrong password or an absent provider
        /// fails here, wrapped in an exception that holds the cause as its inner exception. The
        /// string stays in connStr for subclasses that open their own connections.
        /// </summary>
        public AccessDB(DBTYPE dbtype, string dbfilepath, string passwd = "")
        {
            try
            {
                DBType = dbtype;
                DBFilePath = dbfilepath;
                DBPassword = passwd;
                connStr = CreateConnectionString(dbtype, dbfilepath, passwd);

                conn = new OleDbConnection(connStr);
                if (conn == null)
                {
                    throw new Exception("OleDbConnection 생성 실패 - " + dbfilepath);
                }
                conn.Open();
            }
            catch (Exception e)
            {
                throw new System.Exception(dbtype + ", " + dbfilepath + ", " + dbfilepath, e);
            }
        }

        /// <summary>
        /// Reads the OLE DB "Tables" schema and keeps only rows typed "TABLE", which leaves out
        /// views and system tables. Names come back upper-cased, so compare them in upper case or
        /// without regard to case.
        /// </summary>
        public List<string> GetTableNames()
        {
            var tableNames = conn.GetSchema("Tables");
            var list = new List<string>();

            foreach (DataRow row in tableNames.Rows)
            {
                if (row["TABLE_TYPE"].ToString().Equals("TABLE") == true)
                {
                    list.Add(row["TABLE_NAME"].ToString().ToUpper());
                }
            }
            return list;
        }

        /// <summary>
        /// Fills a fresh DataSet and returns only its first result table. A statement that yields
        /// no result set throws instead of returning an empty table.
        /// </summary>
        public DataTable SelectQuery(string query)
        {
            var ds = new DataSet();

            var adp = new OleDbDataAdapter(query, conn);
            adp.Fill(ds);

            if (ds.Tables.Count == 0)
            {
                throw new Exception("Table not found error");
            }

            return ds.Tables[0];
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery. The command is disposed even when
        /// execution throws, and the shared connection stays open.
        /// </summary>
        public int ExcuteQuery(string query)
        {
            var comm = new OleDbCommand(query, conn);
            try
            {
                return comm.ExecuteNonQuery();
            }
            finally
            {
                comm.Dispose();
            }
        }

        public virtual void Close()
        {
            if (conn != null)
            {
                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            conn.Dispose();
        }
    }

    public class AccessDbDataSet : AccessDB
    {
        public event EventHandler<OnWorkEventArgs> OnUpdateRow;

        public event EventHandler<OnBeginWorkEventArgs> OnBeginUpdateRow;

        public event EventHandler OnEndUpdateRow;

        /// <summary>
        /// This is a second connection, separate from the base class's private one. InitDataSet
        /// creates it, and only the adapter and the insert command use it.
        /// </summary>
        public OleDbConnection conn;

        public OleDbDataAdapter adapter;
        public DataSet ds;
        public DataTable table;
        public string TableName;

        /// <summary>
        /// totalrow counts rows added since the last successful InsertData. currentrow counts the
        /// rows the adapter has updated during the current InsertData.
        /// </summary>
        private int totalrow;
        private int currentrow;

        public AccessDbDataSet(DBTYPE dbtype, string dbfilepath, string passwd = "")
            : base(dbtype, dbfilepath, passwd)
        {
        }

        /// <summary>
        /// Loads every row of the named table into a new DataSet under that name. The adapter opens
        /// and closes conn around Fill, so conn is left closed. Calling this again replaces the
        /// DataSet, table and adapter but keeps totalrow.
        /// </summary>
        public void InitDataSet(string tablename)
        {
            TableName = tablename;

            ds = new DataSet();

            // 다시 호출되면 이전 연결을 해제
            conn?.Dispose();
            conn = new OleDbConnection(connStr);

            adapter = new OleDbDataAdapter("Select * from " + tablename, conn);
            adapter.RowUpdated += new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
            adapter.Fill(ds, tablename);

            table = ds.Tables[tablename];
        }

        /// <summary>
        /// Runs once for each row that Update sends and reports the 1-based position against the
        /// total from AddRow. For example, after three AddRow calls it reports (1,3), (2,3) and
        /// (3,3).
        /// </summary>
        private void adapter_RowUpdated(object sender, OleDbRowUpdatedEventArgs e)
        {
            currentrow++;
            EventCaller.Invoke(null, new OnWorkEventArgs(currentrow, totalrow), OnUpdateRow);
        }

        /// <summary>
        /// Releases the adapter's connection as well as the base connection.
        /// </summary>
        public override void Close()
        {
            conn?.Dispose();
            base.Close();
        }

        public DataRow NewRow()
        {
            return table.NewRow();
        }

        /// <summary>
        /// Each added row increases the total announced by the next InsertData; a successful
        /// InsertData starts the count again.
        /// </summary>
        public void AddRow(DataRow row)
        {
            table.Rows.Add(row);
            totalrow++;
        }

        /// <summary>
        /// Binds the caller's insert command to this class's connection and writes all pending
        /// changes of the table. currentrow restarts at zero on every call, but totalrow is reset
        /// only after Update succeeds, so after a failure the count is kept. OnEndUpdateRow is
        /// raised only on success.
        /// </summary>
        public void InsertData(OleDbCommand insertcommand)
        {
            try
            {
                currentrow = 0;

                EventCaller.Invoke(null, new OnBeginWorkEventArgs(totalrow), OnBeginUpdateRow);

                insertcommand.Connection = conn;
                adapter.InsertCommand = insertcommand;
                adapter.Update(ds, TableName);
                totalrow = 0;

                EventCaller.Invoke(null, OnEndUpdateRow);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
