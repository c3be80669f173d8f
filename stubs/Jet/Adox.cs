// Stand-in for the ADOX and ADODB COM libraries, which this machine lacks. Catalog.Create makes an
// empty database at the connection string's Data Source, in the form the Jet stand-in (OleDb.cs)
// keeps it: an empty SQLite file.
using System.Data.Common;
using System.IO;

namespace ADOX
{
    public class Catalog
    {
        public object ActiveConnection { get; set; }

        public void Create(string connectString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectString };
            var path = (string)builder["Data Source"];
            if (File.Exists(path))
            {
                throw new IOException("Database already exists: " + path);
            }

            // A zero-length file is an empty SQLite database.
            File.WriteAllBytes(path, new byte[0]);
            ActiveConnection = new ADODB.Connection();
        }
    }
}

namespace ADODB
{
    public class Connection
    {
        public void Close()
        {
        }
    }
}
