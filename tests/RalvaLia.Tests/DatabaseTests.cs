/*
 * Exercises AccessDB end to end on real .mdb files created in fresh directories. It creates a
 * password-protected file, runs DDL and inserts through ExcuteQuery, then reopens the file and
 * reads it back with SelectQuery, and checks what happens on missing or already-existing files.
 * AccessDbDataSet is driven through NewRow, AddRow and InsertData to check its begin, per-row and
 * end events. MsSqlServer's helpers are checked for their exact connection strings. OleDbCommand
 * is taken from the assembly behind the JetDb extern alias, and that type is what the bulk-insert
 * test builds and hands to InsertData.
 */
extern alias JetDb;
using System;
using System.Data;
using System.IO;
using System.Linq;
using EvveVia.Database;
using Xunit;
using OleDbCommand = JetDb::System.Data.OleDb.OleDbCommand;

namespace RalvaLia.Tests
{
    /// <summary>EvveVia.Database(003): AccessDB on the Jet stand-in, connection strings</summary>
    public class DatabaseTests
    {
        /// <summary>
        /// Creates a new MDB with password pw in a fresh directory and opens it. The out path lets
        /// a test reopen the same file after Close. The file must be created first, because opening
        /// a missing file throws.
        /// </summary>
        static AccessDB CreateAndOpen(out string path)
        {
            path = Path.Combine(CoreTests.NewDir(), "test.mdb");
            AccessDB.CreateDBFile(AccessDB.DBTYPE.MDB, path, "pw");
            return new AccessDB(AccessDB.DBTYPE.MDB, path, "pw");
        }

        [Fact]
        public void Create_reopen_list_insert_and_select_with_jet_sql()
        {
            string path;
            var db = CreateAndOpen(out path);
            Assert.Empty(db.GetTableNames());
            // The second value has a doubled inner quote and an apostrophe inside a double-quoted
            // literal, and it must round-trip. ExcuteQuery returns the affected row count, which
            // is 1 for a single insert.
            db.ExcuteQuery("CREATE TABLE Record (IssueDate TEXT(8), CertName TEXT(50), UnitFee DOUBLE)");
            Assert.Equal(1, db.ExcuteQuery("insert into Record values (\"20240102\", \"주민 \"\"등본\"\"'s\", 500)"));
            db.ExcuteQuery("insert into Record values ('20240103', 'b', 1000)");
            db.Close();

            db = new AccessDB(AccessDB.DBTYPE.MDB, path, "pw");
            // The table created as Record is listed as RECORD after reopening.
            Assert.Equal(new[] { "RECORD" }, db.GetTableNames());
            var all = db.SelectQuery("select * from Record where CertName = \"주민 \"\"등본\"\"'s\"");
            Assert.Equal(1, all.Rows.Count);
            Assert.Equal(500.0, (double)all.Rows[0]["UnitFee"]);
            // Top 1 with descending IssueDate picks the 20240103 row, whose CertName is b. A
            // trailing semicolon is accepted.
            var last = db.SelectQuery("select Top 1 * from Record order by IssueDate desc;");
            Assert.Equal(1, last.Rows.Count);
            Assert.Equal("b", last.Rows[0]["CertName"]);
            // An insert into a table that does not exist surfaces as an exception, not as a zero
            // count.
            Assert.ThrowsAny<Exception>(() => db.ExcuteQuery("insert into Missing values (1)"));
            db.Close();
        }

        [Fact]
        public void Opening_or_creating_over_the_wrong_file_fails()
        {
            var missing = Path.Combine(CoreTests.NewDir(), "none.mdb");
            // Opening a missing file throws a plain Exception that carries the path in its
            // message, and the file is not created as a side effect.
            var error = Assert.Throws<Exception>(() => new AccessDB(AccessDB.DBTYPE.MDB, missing));
            Assert.Contains(missing, error.Message);
            Assert.False(File.Exists(missing));

            string path;
            CreateAndOpen(out path).Close();
            // CreateDBFile refuses a path where a file already exists.
            Assert.ThrowsAny<Exception>(() => AccessDB.CreateDBFile(AccessDB.DBTYPE.MDB, path));
        }

        [Fact]
        public void DataSet_bulk_insert_raises_begin_row_and_end_events()
        {
            string path;
            var db = CreateAndOpen(out path);
            db.ExcuteQuery("CREATE TABLE Card (Name TEXT(10), Amount DOUBLE)");
            db.Close();

            // The Card table was created through AccessDB, and that connection was closed before
            // the data set opens the same file. InitDataSet loads the Card table, so NewRow gives
            // rows with Name and Amount columns.
            var set = new AccessDbDataSet(AccessDB.DBTYPE.MDB, path, "pw");
            set.InitDataSet("Card");
            // announced starts at -1, so a missing begin event would fail the first assert.
            int announced = -1, ended = 0;
            var rows = new System.Collections.Generic.List<string>();
            set.OnBeginUpdateRow += (s, e) => announced = e.Length;
            set.OnUpdateRow += (s, e) => rows.Add(e.Current + "/" + e.Length);
            set.OnEndUpdateRow += (s, e) => ended++;
            foreach (var amount in new[] { 100.0, 250.5, 300.0 })
            {
                var row = set.NewRow();
                row["Name"] = "카드" + amount;
                row["Amount"] = amount;
                set.AddRow(row);
            }

            // The ? placeholders are positional and bound by SourceColumn, so each pending row's
            // Name and Amount fill them in that order. The command is built with a null
            // connection.
            var insert = new OleDbCommand("insert into Card (Name, Amount) values (?, ?)", null);
            foreach (var column in new[] { "Name", "Amount" })
            {
                var parameter = insert.CreateParameter();
                parameter.SourceColumn = column;
                insert.Parameters.Add(parameter);
            }
            set.InsertData(insert);

            // One begin event carries the row count, and each row event reports its 1-based
            // position out of that count. A single end event follows the batch.
            Assert.Equal(3, announced);
            Assert.Equal(new[] { "1/3", "2/3", "3/3" }, rows);
            Assert.Equal(1, ended);
            var saved = set.SelectQuery("select * from Card order by Amount");
            Assert.Equal(new[] { 100.0, 250.5, 300.0 }, saved.Rows.Cast<DataRow>().Select(r => (double)r["Amount"]));

            // 두 번째 입력은 새로 추가한 행만 알린다
            rows.Clear();
            // After the first InsertData, the three earlier rows are no longer pending. Only this
            // row is announced (1/1), and the table ends with four rows, not seven.
            var more = set.NewRow();
            more["Name"] = "카드400";
            more["Amount"] = 400.0;
            set.AddRow(more);
            set.InsertData(insert);
            Assert.Equal(1, announced);
            Assert.Equal(new[] { "1/1" }, rows);
            Assert.Equal(4, set.SelectQuery("select * from Card").Rows.Count);
            set.Close();
        }

        [Fact]
        public void SqlServer_connection_strings()
        {
            // The SQL-auth string comes out in this exact key order, with the server passed
            // through as host,port.
            Assert.Equal("Data Source=127.0.0.1,1433;Initial Catalog=Ledger;Persist Security Info=True;User ID=sa;Password=pw",
                MsSqlServer.GetConnectStringSqlAuth("127.0.0.1,1433", "Ledger", "sa", "pw"));
            var connection = MsSqlServer.GetConnectionSqlAuth("host", "Ledger", "sa", "pw");
            Assert.Equal("Ledger", connection.Database);
            Assert.Equal("host", connection.DataSource);
            // With no arguments, the Windows-auth connection uses SSPI integrated security.
            Assert.Contains("integrated security=SSPI", MsSqlServer.GetConnectionWinAuth().ConnectionString);
        }
    }
}
