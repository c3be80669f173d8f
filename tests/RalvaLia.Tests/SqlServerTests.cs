/*
 * Runs DBClient end to end against a Python script that speaks the SQL Server protocol on a free
 * local port. Each test starts its own server through Server.StartWithFees, seeded with three Fee
 * rows, and opens a DBClient on that connection string. The tests cover text queries,
 * parameterised commands, stored procedures with return values and output parameters, XML readers
 * and error reporting. The server process is disposed at the end of each test's using block, so
 * every test begins from the same three rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using EvveVia.Database;
using Xunit;

namespace RalvaLia.Tests
{
    /// <summary>EvveVia.Database(003) DBClient against the SQL Server stand-in</summary>
    public class SqlServerTests
    {
        /// <summary>
        /// Launches the SqlServer script with fixed credentials and the Procedures folder beside
        /// the test assembly. It keeps a SQL-authentication connection string for the same port and
        /// the Ledger database.
        /// </summary>
        sealed class Server : StandIn
        {
            public readonly string ConnectionString;

            /// <summary>
            /// The procedures path is quoted so a directory containing spaces still reaches the
            /// script as one argument.
            /// </summary>
            public Server(int port)
                : base("SqlServer/sqlserver_standin.py", $"--port {port} --user ledger --password secret --procedures \"{Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "Procedures")}\"")
            {
                // The "host,port" form with a comma is how a SQL Server data source names a
                // non-default port.
                ConnectionString = MsSqlServer.GetConnectStringSqlAuth("127.0.0.1," + port, "Ledger", "ledger", "secret");
            }

            /// <summary>
            /// Seeds the table and asserts that three rows were inserted, so a server that fails to
            /// seed stops the test here rather than in a later assertion.
            /// </summary>
            public static Server StartWithFees()
            {
                var server = new Server(FreePort());
                using (var client = new DBClient(server.ConnectionString))
                {
                    // Amount is declared INTEGER, and the tests read it back as long (400L,
                    // 1500L), so the server reports it as a 64-bit value.
                    client.ExecNoneQuery("CREATE TABLE Fee (Name TEXT, Amount INTEGER)");
                    Assert.Equal(3, client.ExecNoneQuery("INSERT INTO Fee VALUES ('등본', 500), ('초본', 400), ('인감', 600)"));
                }
                return server;
            }
        }

        [Fact]
        public void Text_queries_per_call()
        {
            using (var server = Server.StartWithFees())
            using (var client = new DBClient(server.ConnectionString))
            {
                // Ordering by Amount gives 400, 500, 600, which yields the name order asserted
                // next.
                var table = client.ExecQueryToDataTable("SELECT Name, Amount FROM Fee ORDER BY Amount");
                Assert.Equal(new[] { "초본", "등본", "인감" }, table.Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
                Assert.Equal(400L, table.Rows[0]["Amount"]);

                // The sum is 500 + 400 + 600 = 1500 and the average is 1500 / 3 = 500.0, read as
                // long and double.
                using (var reader = client.ExecQuery("SELECT sum(Amount) AS Total, avg(Amount) AS Average FROM Fee"))
                {
                    Assert.True(reader.Read());
                    Assert.Equal(1500L, reader.GetInt64(0));
                    Assert.Equal(500.0, reader.GetDouble(1));
                }
                Assert.Equal(1, client.ExecNoneQuery("UPDATE Fee SET Amount = 700 WHERE Name = '인감'"));

                // The command is created without a connection, so ExecNoneQueryCommand must run it
                // on the client's own connection.
                var insert = new SqlCommand("INSERT INTO Fee (Name, Amount) VALUES (@Name, @Amount)");
                insert.Parameters.AddWithValue("@Name", "가족관계");
                insert.Parameters.AddWithValue("@Amount", 1000);
                Assert.Equal(1, client.ExecNoneQueryCommand(insert));
                Assert.Equal(1000L, client.ExecQueryToDataTable("SELECT Amount FROM Fee WHERE Name = '가족관계'").Rows[0]["Amount"]);
            }
        }

        [Fact]
        public void Stored_procedures_with_return_value_output_parameters_and_readers()
        {
            using (var server = Server.StartWithFees())
            using (var client = new DBClient(server.ConnectionString))
            {
                // The return value grows with each AddFee call (4, then 5 below), matching the row
                // count after each insert.
                Assert.Equal(4, client.ExecSp("AddFee", new SPParameter("Name", "가족관계", SqlDbType.NVarChar), new SPParameter("Amount", 1000, SqlDbType.Int)));
                // 비어 있는 값은 DB의 NULL로 전달된다
                Assert.Equal(5, client.ExecSp("AddFee", new SPParameter("Name", null, SqlDbType.NVarChar), new SPParameter("Amount", 0, SqlDbType.Int)));
                // Only the second AddFee row has Amount 0, so Rows[0] is that row.
                Assert.Equal(DBNull.Value, client.ExecQueryToDataTable("SELECT Name FROM Fee WHERE Amount = 0").Rows[0]["Name"]);

                // Output parameters are built with a type only, and the NVarChar one also gets a
                // size of 50; their values are read back after the call.
                var count = new SPParameter("Count", SqlDbType.Int);
                var lastName = new SPParameter("LastName", SqlDbType.NVarChar, 50);
                DataTable table;
                // With Min 500, the rows 등본 500, 인감 600 and 가족관계 1000 qualify, giving three names
                // and Count 3. The null-named row (0) and 초본 (400) are excluded.
                Assert.Equal(1000, client.ExecSpDataTable("FeesOver", out table, new SPParameter("Min", 500, SqlDbType.Int), count, lastName));
                Assert.Equal(new[] { "등본", "인감", "가족관계" }, table.Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
                Assert.Equal(3, count.Value);
                Assert.Equal("인감", lastName.Value);

                var next = new SPParameter("Next", SqlDbType.DateTime);
                // NextDay sets the output parameter Next to one day after At, keeping the time of
                // day.
                client.ExecSp("NextDay", new SPParameter("At", new DateTime(2024, 3, 1, 9, 30, 0), SqlDbType.DateTime), next);
                Assert.Equal(new DateTime(2024, 3, 2, 9, 30, 0), next.Value);

                // The output parameters must still be passed even though this call only reads
                // rows. With Min 600, only 인감 and 가족관계 qualify, so exactly two rows are read.
                using (var reader = client.ExecSpReader("FeesOver", new SPParameter("Min", 600, SqlDbType.Int), new SPParameter("Count", SqlDbType.Int), new SPParameter("LastName", SqlDbType.NVarChar, 50)))
                {
                    Assert.True(reader.Read());
                    Assert.Equal("인감", reader["Name"]);
                    Assert.True(reader.Read());
                    Assert.False(reader.Read());
                }
            }
        }

        /// <summary>
        /// Collects the name attribute of every fee element and closes the reader itself. The
        /// second block of the next test relies on that close, since it checks the connection is
        /// Closed afterwards.
        /// </summary>
        static System.Collections.Generic.List<string> FeeNames(System.Xml.XmlReader reader)
        {
            var names = new System.Collections.Generic.List<string>();
            while (reader.Read())
                if (reader.Name == "fee")
                    names.Add(reader.GetAttribute("name"));
            reader.Close();
            return names;
        }

        [Fact]
        public void Xml_reader_on_a_kept_open_connection_and_per_call()
        {
            using (var server = Server.StartWithFees())
            {
                // The constructor flag is false here, the case the test name calls a kept-open
                // connection; a further query must still work after the XML reader is done.
                using (var client = new DBClient(server.ConnectionString, false))
                {
                    Assert.Equal(new[] { "등본", "인감" }, FeeNames(client.ExecSpXmlReader("FeesXml", new SPParameter("Min", 500, SqlDbType.Int))));
                    Assert.Equal(3, client.ExecQueryToDataTable("SELECT * FROM Fee").Rows.Count);
                }

                // The connection is created by the test and passed in, so its State can be
                // inspected after the reader is closed.
                var connection = new SqlConnection(server.ConnectionString);
                using (var client = new DBClient(connection))
                {
                    // The recursive CTE yields i = 1 to @Count, inserting names 수수료1 to 수수료400
                    // with amounts 1001 to 1400, all above Min 500.
                    var insert = new SqlCommand("INSERT INTO Fee WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < @Count) SELECT '수수료' || i, 1000 + i FROM n");
                    insert.Parameters.AddWithValue("@Count", 400);
                    Assert.Equal(400, client.ExecNoneQueryCommand(insert));

                    var names = FeeNames(client.ExecSpXmlReader("FeesXml", new SPParameter("Min", 500, SqlDbType.Int)));
                    // The result is 400 new rows plus 등본 (500) and 인감 (600), which is 402; 초본
                    // (400) is below Min.
                    Assert.Equal(402, names.Count);
                    Assert.Equal("수수료400", names.Last());
                    Assert.Equal(ConnectionState.Closed, connection.State);
                }
            }
        }

        [Fact]
        public void Failing_statement_and_wrong_password_raise()
        {
            using (var server = Server.StartWithFees())
            {
                using (var client = new DBClient(server.ConnectionString))
                {
                    // The SqlException carries the server's own error text.
                    var error = Assert.Throws<SqlException>(() => client.ExecNoneQuery("INSERT INTO Missing VALUES (1)"));
                    Assert.Contains("no such table", error.Message);
                    Assert.Throws<SqlException>(() => client.ExecSp("NoSuchProcedure"));
                    // Two failed calls leave the table at three rows and the client still usable.
                    Assert.Equal(3, client.ExecQueryToDataTable("SELECT * FROM Fee").Rows.Count);
                }
                // Swapping the password in the connection string makes the first query fail;
                // creating the client alone does not throw.
                using (var client = new DBClient(server.ConnectionString.Replace("secret", "wrong")))
                    Assert.Throws<SqlException>(() => client.ExecQueryToDataTable("SELECT 1"));
            }
        }
    }
}
