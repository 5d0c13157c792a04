// Stand-in for C#-SQLite (Community.CsharpSqlite.Sqlite3): the members SQLiteManager calls, handing
// on to Microsoft.Data.Sqlite.
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace Community.CsharpSqlite {
    public class Sqlite3 {
        public const int SQLITE_OK = 0;
        public const int SQLITE_ERROR = 1;

        public delegate int dxCallback(object pArg, long nArg, object azArgs, object azCols);

        public sealed class sqlite3 {
            internal SqliteConnection connection;
        }

        public static int sqlite3_open(string zFilename, out sqlite3 ppDb) {
            ppDb = null;
            var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = zFilename, Pooling = false }.ToString());
            try {
                connection.Open();
            }
            catch (SqliteException e) {
                connection.Dispose();
                return e.SqliteErrorCode;
            }
            ppDb = new sqlite3 { connection = connection };
            return SQLITE_OK;
        }

        public static int sqlite3_close(sqlite3 db) {
            db.connection.Dispose();
            return SQLITE_OK;
        }

        // This SQLite has no encryption: a key can't be set.
        public static int sqlite3_key(sqlite3 db, string pKey, int nKey) {
            return SQLITE_ERROR;
        }

        // This SQLite has no encryption: a key can't be changed.
        public static int sqlite3_rekey(sqlite3 db, string pKey, int nKey) {
            return SQLITE_ERROR;
        }

        /// Runs every statement of the text through SQLite's own sqlite3_exec, calling back once a row; a
        /// non-zero answer stops it. A parameter that nothing binds is NULL.
        public static int exec(sqlite3 db, string zSql, dxCallback xCallback, object pArg, ref string pzErrMsg) {
            int rc = raw.sqlite3_exec(db.connection.Handle, zSql,
                xCallback == null ? null : (object user, string[] values, string[] names) => xCallback(pArg, values.Length, values, names),
                null, out string errMsg);
            pzErrMsg = errMsg ?? string.Empty;
            return rc;
        }
    }
}
