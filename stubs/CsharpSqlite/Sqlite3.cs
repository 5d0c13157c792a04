// Stand-in for C#-SQLite (Community.CsharpSqlite.Sqlite3): the members SQLiteManager calls, handing
// on to Microsoft.Data.Sqlite.
using System;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace Community.CsharpSqlite {
    public class Sqlite3 {
        public const int SQLITE_OK = 0;
        public const int SQLITE_ERROR = 1;
        public const int SQLITE_ABORT = 4;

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

        /// Runs every statement of the text, calling back once a row; a non-zero answer stops it.
        public static int exec(sqlite3 db, string zSql, dxCallback xCallback, object pArg, ref string pzErrMsg) {
            pzErrMsg = string.Empty;
            try {
                using (SqliteCommand command = db.connection.CreateCommand()) {
                    command.CommandText = zSql;
                    using (SqliteDataReader reader = command.ExecuteReader()) {
                        do {
                            while (reader.Read()) {
                                if (xCallback == null) {
                                    continue;
                                }
                                var names = new string[reader.FieldCount];
                                var values = new string[reader.FieldCount];
                                for (int i = 0; i < reader.FieldCount; i++) {
                                    names[i] = reader.GetName(i);
                                    values[i] = reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
                                }
                                if (xCallback(pArg, values.Length, values, names) != SQLITE_OK) {
                                    pzErrMsg = "query aborted";
                                    return SQLITE_ABORT;
                                }
                            }
                        } while (reader.NextResult());
                    }
                }
            }
            catch (SqliteException e) {
                pzErrMsg = e.Message;
                return e.SqliteErrorCode;
            }
            return SQLITE_OK;
        }
    }
}
