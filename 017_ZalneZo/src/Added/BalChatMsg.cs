using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;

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
    
        // The history sync (AsycData) opens a day's chat file with CreateChatAndMsgFile and then saves the rows it
        // fetched with InsertChat / InsertMsg, which take no file: they write into the file opened last.
        static string currentFile;

        const string ChatColumns = "sid,tick,cid,keyword,createtime,endtime,ip,ipmark,lastcusname,nowcusname,trails,"
            + "cusmsgcount,sermsgcount,vismsgcount,viscount,ismobile,mark1,mark2,mark4,mark5";
        const string MsgColumns = "msgid,sid,cid,tick,createtime,source,msgtype,content,isquickmsg,cusname";

        /// <summary>Makes the file and its two tables when they are missing; answers 0, or -9 when the file is there
        /// but is no database (the caller deletes it and asks again).</summary>
        public static int CreateChatAndMsgFile(string file)
        {
            try
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file.Replace('\\', System.IO.Path.DirectorySeparatorChar)));
                using (var conn = Open(file))
                {
                    // the conversation as the server sends it (ModChat) and as the chat log writes it (SaveChatDataNew)
                    new SQLiteCommand("create table if not exists " + ModChat.Tablename() + " (id integer primary key autoincrement,"
                        + ChatColumns + ",___id text unique,uname,time,ctext,kfid,kfname,groupid,ukey,source,localname,localid,city,"
                        + "theme,htmltext,kfinfo,content,msgtype,chatdate)", conn).ExecuteNonQuery();
                    new SQLiteCommand("create table if not exists " + ModMsg.Tablename() + " (" + MsgColumns + ")", conn).ExecuteNonQuery();
                }
                currentFile = file;
                return 0;
            }
            catch (SQLiteException ex)
            {
                MyDebug.debug("CreateChatAndMsgFile", ex);
                return -9;
            }
        }

        public static Task<int> InsertChat(List<ModChat> chats)
        {
            return Task.Run(() => InsertRows(ModChat.Tablename(), ChatColumns, chats, c => new object[]
            {
                c.Sid, c.Tick, c.Cid, c.Keyword, c.CreateTime, c.EndTime, c.IP, c.IPMark, c.LastCustomerName, c.NowCustomerName,
                c.Trails, c.CusMsgCount, c.SerMsgcount, c.VisMsgCount, c.VisitCount, c.IsMobile, c.Mark1, c.Mark2, c.Mark4, c.Mark5
            }));
        }

        public static Task<int> InsertMsg(List<ModMsg> msgs)
        {
            return Task.Run(() => InsertRows(ModMsg.Tablename(), MsgColumns, msgs, m => new object[]
            {
                m.msgid, m.sid, m.cid, m.tick, m.createtime, m.source, m.msgtype, m.content, m.isquickmsg, m.cusname
            }));
        }

        static int InsertRows<T>(string table, string columns, List<T> rows, Func<T, object[]> values)
        {
            if (rows == null || rows.Count == 0 || currentFile == null) return 0;
            var names = columns.Split(',');
            string sql = "insert into " + table + " (" + columns + ") values (" + string.Join(",", names.Select(n => "@" + n)) + ")";
            using (var conn = Open(currentFile))
            using (var tran = conn.BeginTransaction())
            {
                int count = 0;
                foreach (var row in rows)
                {
                    var v = values(row);
                    using (var cmd = new SQLiteCommand(sql, conn, tran))
                    {
                        for (int i = 0; i < names.Length; i++) cmd.Parameters.AddWithValue("@" + names[i], v[i]);
                        count += cmd.ExecuteNonQuery();
                    }
                }
                tran.Commit();
                return count;
            }
        }

        /// <summary>Deletes the day files that share the prefix (the folder "&lt;siteid&gt;-" that the caller names with the
        /// file name): all of them, or those of one day ("&lt;siteid&gt;-yyyy-MM-dd"); answers whether any was deleted.</summary>
        public static bool DeleteAll(string prefixFile, DateTime? day)
        {
            string path = prefixFile.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            string root = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(path));
            string prefix = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(path));
            string name = System.IO.Path.GetFileName(path);
            if (!System.IO.Directory.Exists(root)) return false;
            bool deleted = false;
            foreach (var dir in System.IO.Directory.GetDirectories(root, prefix + "*"))
            {
                if (day.HasValue && System.IO.Path.GetFileName(dir) != prefix + day.Value.ToString("yyyy-MM-dd")) continue;
                var file = System.IO.Path.Combine(dir, name);
                if (System.IO.File.Exists(file))
                {
                    if (file == currentFile) currentFile = null;
                    System.IO.File.Delete(file);
                    deleted = true;
                }
            }
            return deleted;
        }
    }

}
