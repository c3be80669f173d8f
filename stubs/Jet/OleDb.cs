// Stand-in for the Jet (Access) OLE DB provider, which this machine lacks: Mono's System.Data.OleDb
// throws NotImplementedException. Compiled into EvveVia.Database when not building on Windows (a
// type in source wins over System.Data's, warning CS0436). Each Access database is one SQLite file
// reached through Mono.Data.Sqlite; the Jet SQL that callers send is carried over by JetSql.
// The database password in the connection string is not checked.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDisposable
    {
        readonly string dataSource;
        internal readonly SqliteConnection Inner;

        public OleDbConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            dataSource = (string)builder["Data Source"];
            Inner = new SqliteConnection("Data Source=" + dataSource);
        }

        public ConnectionState State { get { return Inner.State; } }

        public void Open()
        {
            // Jet opens only an existing database file; SQLite would create one.
            if (!File.Exists(dataSource))
            {
                throw new FileNotFoundException("Could not find file '" + dataSource + "'.", dataSource);
            }
            Inner.Open();
        }

        public DataTable GetSchema(string collectionName)
        {
            if (collectionName != "Tables")
            {
                throw new NotSupportedException(collectionName);
            }

            var tables = new DataTable("Tables");
            tables.Columns.Add("TABLE_NAME");
            tables.Columns.Add("TABLE_TYPE");
            using (var command = new SqliteCommand("select name, type from sqlite_master where type in ('table', 'view') and name not like 'sqlite\\_%' escape '\\'", Inner))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    tables.Rows.Add(reader.GetString(0), reader.GetString(1).ToUpperInvariant());
                }
            }
            return tables;
        }

        public void Close()
        {
            Inner.Close();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class OleDbCommand : IDisposable
    {
        OleDbConnection connection;
        internal readonly SqliteCommand Inner;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            Inner = new SqliteCommand(JetSql.ToSqlite(cmdText));
            Connection = connection;
        }

        public OleDbConnection Connection
        {
            get { return connection; }
            set
            {
                connection = value;
                Inner.Connection = value == null ? null : value.Inner;
            }
        }

        /// <summary>Jet's ? placeholders bind by position, so parameters are added without names.</summary>
        public DbParameterCollection Parameters { get { return Inner.Parameters; } }

        public DbParameter CreateParameter()
        {
            return Inner.CreateParameter();
        }

        public int ExecuteNonQuery()
        {
            return Inner.ExecuteNonQuery();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public delegate void OleDbRowUpdatedEventHandler(object sender, OleDbRowUpdatedEventArgs e);

    public sealed class OleDbRowUpdatedEventArgs : RowUpdatedEventArgs
    {
        public OleDbRowUpdatedEventArgs(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(dataRow, command, statementType, tableMapping)
        {
        }
    }

    public sealed class OleDbDataAdapter
    {
        readonly SqliteDataAdapter inner;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            inner = new SqliteDataAdapter(new OleDbCommand(selectCommandText, selectConnection).Inner);
            inner.RowUpdated += (sender, e) =>
            {
                var handler = RowUpdated;
                if (handler != null)
                {
                    handler(this, new OleDbRowUpdatedEventArgs(e.Row, e.Command, e.StatementType, e.TableMapping));
                }
            };
        }

        public event OleDbRowUpdatedEventHandler RowUpdated;

        public OleDbCommand InsertCommand { get; set; }

        public int Fill(DataSet dataSet)
        {
            return inner.Fill(dataSet);
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            return inner.Fill(dataSet, srcTable);
        }

        public int Update(DataSet dataSet, string srcTable)
        {
            inner.InsertCommand = InsertCommand == null ? null : InsertCommand.Inner;
            return inner.Update(dataSet, srcTable);
        }
    }

    /// <summary>
    /// Carries Jet SQL over to SQLite: "text" literals with "" escapes become 'text' literals, and
    /// select Top n becomes a trailing limit n. Other Jet syntax the callers use (TEXT(n), DOUBLE,
    /// [names], ? parameters) SQLite reads as it is.
    /// </summary>
    static class JetSql
    {
        static readonly Regex Top = new Regex(@"^\s*select\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);

        public static string ToSqlite(string jet)
        {
            var sql = new StringBuilder(jet.Length);
            for (int i = 0; i < jet.Length; i++)
            {
                char c = jet[i];
                if (c != '"' && c != '\'')
                {
                    sql.Append(c);
                    continue;
                }

                // A quoted literal: the same quote doubled stands for itself.
                var text = new StringBuilder();
                for (i++; i < jet.Length; i++)
                {
                    if (jet[i] == c)
                    {
                        if (i + 1 < jet.Length && jet[i + 1] == c)
                            i++;
                        else
                            break;
                    }
                    text.Append(jet[i]);
                }
                sql.Append('\'').Append(text.ToString().Replace("'", "''")).Append('\'');
            }

            var result = sql.ToString().TrimEnd(' ', ';', '\r', '\n', '\t');
            var top = Top.Match(result);
            if (top.Success)
            {
                result = "select " + result.Substring(top.Length) + " limit " + top.Groups[1].Value;
            }
            return result;
        }
    }
}
