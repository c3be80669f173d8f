/*
 * Manages the program's password-protected Access files, one per year, in the data folder.
 * OpenDatabase is the main entry point. It opens an existing file, or, when allowed, creates it
 * with retries through OpenAndCreateDB and CreateDatabase, and then makes sure the record, summary
 * and card tables exist. Missing tables are created by running SQL read from embedded resources
 * through GetQuery. GetMdbFileYears lists the years that have a file, newest first.
 */
using EvveVia.Database;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;

namespace RalvaLia.Model
{
    public static class Database
    {
        private static readonly string DbPassword = "<DB_PASSWORD>";
        private const string SqlPath = "RalvaLia.Model.Sql";

        public static string BasePath { get { return FilePathDefines.DataPath; } }

        /// <summary>
        /// One file per year, e.g. year 2023 gives DataPath\RalvaLia_2023.MDB.
        /// </summary>
        public static string GetMdbPath(int year)
        {
            return Path.Combine(BasePath, string.Format("RalvaLia_{0}.MDB", year.ToString()));
        }

        //http://stackoverflow.com/questions/3779456/gets-list-of-files-according-to-pattern-siteone-aspx-siteseotwo-aspx-and-sited        
        public static int[] GetMdbFileYears()
        {
            Directory.CreateDirectory(BasePath);
            // Matches only RalvaLia_1970 to RalvaLia_2099, case-insensitive. Any other .mdb in the
            // folder is ignored.
            var pattern = @"^RalvaLia_(19[7-9][0-9]|20\d{2}).mdb$";
            string[] files = Directory.GetFiles(BasePath, "*.MDB", SearchOption.TopDirectoryOnly);
            return files
                     .Select(item => Path.GetFileName(item))
                     .Where(item => Regex.IsMatch(item, pattern, RegexOptions.IgnoreCase))
                     .Select(item => int.Parse(Regex.Matches(item, @"\d+")[0].ToString()))
                     .OrderByDescending(item => item).ToArray();
        }

        public static AccessDB CreateDatabase(string mdbPath, string password)
        {
            // Creates the file only when it is missing; either way the result is a new connection
            // to it.
            if (!File.Exists(mdbPath))
            {
                Logger.Log(mdbPath + " - 파일 없음. 파일 생성");
                AccessDB.CreateDBFile(AccessDB.DBTYPE.MDB, mdbPath, password);
            }
            return new AccessDB(AccessDB.DBTYPE.MDB, mdbPath, password);
        }


        public static bool ExistsTable(string tableName, ref AccessDB mdb)
        {
            // Compares names in upper case, so "record" matches a table named RECORD.
            if (mdb.GetTableNames().Select(item => item.ToUpper()).Contains(tableName.ToUpper()))
                return true;
            return false;
        }

        public static string GetQuery(string res)
        {
            // The resource name is "RalvaLia.Model.Sql." plus res. If no such resource exists, the
            // stream is null and the StreamReader constructor throws.
            using (var sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("{0}.{1}", SqlPath, res))))
            {
                // Flattens the script to one line. The single Replace of double spaces only halves
                // each run, so four spaces become two.
                return sr.ReadToEnd().Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Replace("  ", " ");
            }
        }


        public static bool ExistsDatabase(int year)
        {
            var path = GetMdbPath(year);
            return File.Exists(path);
        }

        public static AccessDB OpenDatabase(int year, bool createNew)
        {
            var path = GetMdbPath(year);
            return OpenDatabase(path, createNew);
        }

        public static AccessDB OpenDatabase(string mdbPath, bool createNew)
        {
            AccessDB db = null;
            if (!File.Exists(mdbPath))
            {
                // Without createNew, a missing file is an error rather than a new empty database.
                if (createNew == false)
                    throw new FileNotFoundException("해당 Mdb파일이 존재하지 않습니다.\r\n" + mdbPath);

                try
                {
                    db = OpenAndCreateDB(mdbPath);
                }
                catch (Exception exc)
                {
                    Logger.Log(exc, true);
                    if (db != null)
                        db.Close();
                    throw exc;
                }
            }
            else
            {
                db = new AccessDB(AccessDB.DBTYPE.MDB, mdbPath, DbPassword);
            }

            // Runs on every open, for an existing file or a new one, so a file that lacks any of
            // these tables gets it created.
            TableRecord.CheckAndCreateTable(db);
            TableSummary.CheckAndCreateTable(db);
            TableCard.CheckAndCreateTable(db);
            return db;
        }

        public static void CheckAndCreateTable(AccessDB mdb, string tableName, string queryResourcename)
        {
            //없으면
            if (!ExistsTable(tableName, ref mdb))
            {
                var query = Database.GetQuery(queryResourcename);
                mdb.ExcuteQuery(query);
            }
        }
        private static AccessDB OpenAndCreateDB(string mdbPath)
        {
            AccessDB mdb = null;
            // The data folder may not exist yet, and the file cannot be created without it.
            Directory.CreateDirectory(Path.GetDirectoryName(mdbPath));

            // Up to four attempts. A failure on tries 0 to 2 is logged, followed by a one-second
            // wait and a retry. A failure on try 3 is logged and rethrown, so there are at most
            // three one-second pauses before the error reaches the caller.
            for (int i = 0; i < 4; ++i)
            {
                try
                {
                    mdb = CreateDatabase(mdbPath, DbPassword);
                    if (mdb == null)
                    {
                        throw new Exception("mdb가 Null 입니다.");
                    }
                    break;
                }
                catch (Exception exc)
                {
                    if (i < 3)
                    {
                        Logger.Log("DB열기 실패 1초후 재시도 - " + exc.Message);
                        Thread.Sleep(1000);
                        continue;
                    }
                    Logger.Log("DB열기 실패 4번 재시도 재시도 오류 처리");
                    Logger.Log(exc, true);
                    throw exc;
                }
            }
            return mdb;
        }
    }
}
