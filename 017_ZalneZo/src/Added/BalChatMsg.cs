using System;
using System.Data.SQLite;

namespace ZalneZo
{
    /// <summary>The local chat and message files (SQLite) as OfflineMessage reads and writes them. Not in the first
    /// commit; written from its callers: they pass the file, the table and the SQL pieces (value groups, a where
    /// clause) that they build themselves.</summary>
    public static class BalChatMsg
    {
        static SQLiteConnection Open(string file)
        {
            // The callers build Windows paths; SQLite's native library does not see MONO_IOMAP's mapping.
            var conn = new SQLiteConnection("Data Source=" + file.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            conn.Open();
            return conn;
        }

        /// <summary>Inserts the value groups "(...),(...)"; answers the number of rows written.</summary>
        public static int Insert(string file, string table, string values)
        {
            using (var conn = Open(file))
            using (var cmd = new SQLiteCommand("insert into " + table + " values " + values, conn))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Deletes the rows that match the where clause; answers the number of rows deleted.</summary>
        public static int Delete(string file, string table, string where)
        {
            using (var conn = Open(file))
            using (var cmd = new SQLiteCommand("delete from " + table + " where " + where, conn))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>The first value of the query (the Tick when no field is named), or "" when no row matches.</summary>
        public static object GetQuery(string file, string table, string fields, string where)
        {
            using (var conn = Open(file))
            using (var cmd = new SQLiteCommand("select " + (string.IsNullOrEmpty(fields) ? "Tick" : fields) + " from " + table + " where " + where, conn))
                return cmd.ExecuteScalar() ?? "";
        }
    }
}
