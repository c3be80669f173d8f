/*
 * Runs SQL text and stored procedures against SQL Server over one SqlConnection and returns a
 * DataTable, a SqlDataReader, an XmlReader or a row count. Each public method builds a SqlCommand
 * on that connection and hands it to one of four private executors, which open the connection when
 * it is closed. In per-call mode, the default, each executor closes the connection after its call,
 * and readers use CommandBehavior.CloseConnection so that closing the reader closes the
 * connection. In the other mode the connection stays open until Dispose. Stored-procedure calls
 * add an integer RETURN_VALUE parameter before the caller's parameters.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace EvveVia.Database
{
    public class DBClient : IDisposable
    {
        protected string ConnectionString { get; private set; }

        protected SqlConnection connection { get; set; }

        private CommandBehavior cmdBehavior;

        public bool PerCall { get; private set; }

        private DBClient()
        {
        }

        public DBClient(string connectString, bool perCall = true)
            : this(new SqlConnection(connectString), perCall)
        {
        }

        /// <summary>
        /// Keeps the caller's connection object itself and reads its connection string once. The
        /// Disposed subscription clears the field when the connection is disposed elsewhere, so
        /// Dispose then does nothing.
        /// </summary>
        public DBClient(SqlConnection conn, bool perCall = true)
        {
            this.connection = conn;
            this.ConnectionString = this.connection.ConnectionString;
            this.connection.Disposed += new EventHandler(connection_Disposed);

            this.PerCall = perCall;
            if (perCall == true)
            {
                this.cmdBehavior = CommandBehavior.CloseConnection;
            }
            else
            {
                this.cmdBehavior = CommandBehavior.Default;
            }
        }

        void connection_Disposed(object sender, EventArgs e)
        {
            connection = null;
        }

        public void Dispose()
        {
            if (connection != null)
            {
                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Dispose();
            }
        }

        /// <summary>
        /// Calls Open only from the Closed state. If the connection is then not Open, for example
        /// while Connecting or Broken, it returns false and the caller throws. In the other mode an
        /// already-open connection is reused as it is.
        /// </summary>
        private bool OpenConnection()
        {
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }

            if (connection.State == ConnectionState.Open)
            {
                return true;
            }
            return false;
        }

        private SqlDataReader ExecReader(SqlCommand command)
        {
            if (OpenConnection() == false)
            {
                throw new Exception("Could not open SQL Connectin");
            }

            // In per-call mode the connection stays open until the caller closes the reader. Until
            // the reader is closed, the connection cannot run another command unless the
            // connection string enables multiple active result sets.
            SqlDataReader reader = command.ExecuteReader(cmdBehavior);
            return reader;
        }

        private DataTable ExecDataTable(SqlCommand command)
        {
            if (OpenConnection() == false)
            {
                throw new Exception("Could not open SQL Connectin");
            }
            DataTable table = new DataTable();
            // Fill reads every row before returning, so the table is complete before the finally
            // block closes the connection in per-call mode. That close also runs when Fill throws.
            try
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    adapter.Fill(table);
                }
            }
            finally
            {
                if (this.PerCall == true)
                {
                    connection.Close();
                }
            }
            return table;
        }

        /// <summary>
        /// In per-call mode the whole result is read into memory before the connection closes in
        /// finally, so the returned XmlReader does not depend on the connection.
        /// </summary>
        private XmlReader ExecXmlReader(SqlCommand command)
        {
            if (OpenConnection() == false)
            {
                throw new Exception("Could not open SQL Connectin");
            }

            try
            {
                // Fragment conformance accepts FOR XML results that have several top-level
                // elements. Outside per-call mode the live reader is returned and stays tied to
                // the open connection.
                XmlReader reader = command.ExecuteXmlReader();
                if (this.PerCall == true)
                {
                    StringBuilder xml = new StringBuilder();
                    using (reader)
                    using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment }))
                    {
                        writer.WriteNode(reader, true);
                    }
                    return XmlReader.Create(new StringReader(xml.ToString()), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment });
                }
                return reader;
            }
            finally
            {
                if (this.PerCall == true)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Returns the affected-row count. In per-call mode the connection closes even when
        /// execution throws.
        /// </summary>
        private int ExecNoneQuery(SqlCommand command)
        {
            if (OpenConnection() == false)
            {
                throw new Exception("Could not open SQL Connectin");
            }

            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                if (this.PerCall == true)
                {
                    connection.Close();
                }
            }
        }

        public DataTable ExecQueryToDataTable(string sql)
        {
            SqlCommand command = new SqlCommand(sql, connection);
            command.CommandType = CommandType.Text;
            return ExecDataTable(command);
        }

        /// <summary>
        /// The caller must close the returned reader. In per-call mode, closing it is what closes
        /// the connection.
        /// </summary>
        public SqlDataReader ExecQuery(string sql)
        {
            SqlCommand command = new SqlCommand(sql, connection);
            command.CommandType = CommandType.Text;
            return ExecReader(command);
        }

        /// <summary>
        /// Replaces whatever connection the caller's command had with this client's connection, and
        /// leaves the command type as the caller set it.
        /// </summary>
        public int ExecNoneQueryCommand(System.Data.SqlClient.SqlCommand command)
        {
            command.Connection = connection;
            return ExecNoneQuery(command);
        }

        public int ExecNoneQuery(string sql)
        {
            SqlCommand command = new SqlCommand(sql, connection);
            command.CommandType = CommandType.Text;
            return ExecNoneQuery(command);
        }

        public int ExecSp(string spName, SPParameter parameter)
        {
            return ExecSp(spName, new[] { parameter });
        }

        /// <summary>
        /// Returns the procedure's integer return value. Output parameters are written into the
        /// SqlParameter held by each SPParameter, so callers read them through that SPParameter
        /// after the call.
        /// </summary>
        public int ExecSp(string spName, params SPParameter[] parameters)
        {
            SqlCommand cmd = new SqlCommand(spName, connection);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            //Return Value
            cmd.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            foreach (SPParameter param in parameters)
            {
                cmd.Parameters.Add(param.Parameter);
            }
            ExecNoneQuery(cmd);

            return int.Parse(cmd.Parameters["RETURN_VALUE"].Value.ToString());
        }

        public DataTable ExecSpDataTable(string spName, SPParameter parameter)
        {
            return ExecSpDataTable(spName, new[] { parameter });
        }

        public int ExecSpDataTable(string spName, out DataTable table, SPParameter parameter)
        {
            return ExecSpDataTable(spName, out table, new[] { parameter });
        }

        /// <summary>
        /// Returns only the table. The return value is still collected on the command but is not
        /// reported.
        /// </summary>
        public DataTable ExecSpDataTable(string spName, params SPParameter[] parameters)
        {
            SqlCommand cmd = new SqlCommand(spName, connection);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            //Return Value
            cmd.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            foreach (SPParameter param in parameters)
            {
                cmd.Parameters.Add(param.Parameter);
            }

            return ExecDataTable(cmd);
        }

        /// <summary>
        /// Same command as the overload above, but the table comes back through out. The return
        /// value is read after Fill has consumed the whole result, which is when SQL Server sends
        /// it.
        /// </summary>
        public int ExecSpDataTable(string spName, out DataTable table, params SPParameter[] parameters)
        {
            SqlCommand cmd = new SqlCommand(spName, connection);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            //Return Value
            cmd.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            foreach (SPParameter param in parameters)
            {
                cmd.Parameters.Add(param.Parameter);
            }

            table = ExecDataTable(cmd);

            return int.Parse(cmd.Parameters["RETURN_VALUE"].Value.ToString());
        }

        public SqlDataReader ExecSpReader(string spName, SPParameter parameter)
        {
            return ExecSpReader(spName, new[] { parameter });
        }

        /// <summary>
        /// The reader is returned still open. RETURN_VALUE is filled only once the reader is
        /// closed, and the caller has no way to reach it here.
        /// </summary>
        public SqlDataReader ExecSpReader(string spName, params SPParameter[] parameters)
        {
            SqlCommand cmd = new SqlCommand(spName, connection);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            //Return Value
            cmd.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            foreach (SPParameter param in parameters)
            {
                cmd.Parameters.Add(param.Parameter);
            }

            return ExecReader(cmd);
        }

        public XmlReader ExecSpXmlReader(string spName, SPParameter parameter)
        {
            return ExecSpXmlReader(spName, new[] { parameter });
        }

        public XmlReader ExecSpXmlReader(string spName, params SPParameter[] parameters)
        {
            SqlCommand cmd = new SqlCommand(spName, connection);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            //Return Value
            cmd.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            foreach (SPParameter param in parameters)
            {
                cmd.Parameters.Add(param.Parameter);
            }

            return ExecXmlReader(cmd);
        }
    }
}
