/*
 * Static factories for SqlConnection objects. One uses a fixed server and catalog with Windows
 * integrated security, and the others format host, catalog, user ID and password into a connection
 * string. None of them opens the connection.
 */
using System.Data.SqlClient;

namespace EvveVia.Database
{
    public class MsSqlServer
    {
        public static SqlConnection GetConnectionWinAuth()
        {
            return new SqlConnection(
                "Data source=dbhost.example;" +
                "  initial catalog=Northwind;" +
                "  integrated security=SSPI;" +
                "  persist security info=False;" +
                "  Trusted_Connection=Yes");
        }

        public static SqlConnection GetConnectionSqlAuth(string host, string catalog, string id, string pw)
        {
            return new SqlConnection(GetConnectStringSqlAuth(host, catalog, id, pw));
        }

        public static string GetConnectStringSqlAuth(string host, string catalog, string id, string pw)
        {
            return string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}", host, catalog, id, pw);
        }
    }
}
