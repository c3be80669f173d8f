/*
 * Two loggers, each set up once in its static constructor with its own folder under the program
 * directory.
 */
using System.IO;
using EvveVia.Log4net;
using RalvaLia.Model;
using EvveVia.Database;

namespace RalvaLia
{
    class Logger : LoggerForInheritance<Logger>
    {
        static Logger()
        {
            CreateLogger("RalvaLia", Path.Combine(FilePathDefines.BaseDir, "Log"));
        }
    }

    class QueryLogger : LoggerForInheritance<QueryLogger>
    {
        static QueryLogger()
        {
            CreateLogger("Query", Path.Combine(FilePathDefines.BaseDir, "Query"));
        }

        public static void Log(AccessDB db, string query)
        {
            // Adds the database file name and removes line breaks, so each query takes one log
            // line, e.g. [RalvaLia_2023.MDB]SELECT ...
            Log("[" + Path.GetFileName(db.DBFilePath) + "]" + query.Replace("\r", "").Replace("\n", ""));
        }
    }
}
