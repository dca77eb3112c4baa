using System;
using System.Data.SQLite;
using System.IO;

namespace ObviNor.Common
{
    /// <summary>
    /// One local database of the site (History\&lt;name&gt;.sqlite under the site data folder) and the
    /// plain statements that the DAO builds against it.
    /// </summary>
    public class SQLiteDataHelper
    {
        /// <summary>
        /// The tables that the history queries read (the first commit has no CREATE text for them):
        /// the plainest schema with the columns that the code writes and reads.
        /// </summary>
        private const string HistorySchema =
            "create table if not exists tblChatHistory(guid varchar(64) primary key,cid varchar(64),sid integer,ip varchar(64),area varchar(100),keyWord varchar(250),trail text,fname varchar(100),fsex varchar(10),fage integer,fwechat varchar(100),fqq varchar(50),femail varchar(100),fmobile varchar(50),ftel varchar(50),fcontent text,fremark text,tick integer,recontent text,createtime varchar(30),updatetick integer,gid varchar(64),formid varchar(64),cuspara text,fid varchar(64),fgroup varchar(64),title varchar(250),remark1 text,remark2 text,remark3 text,remark4 text,remark5 text,remark6 text,remark7 text,remark8 text,remark9 text,remark10 text);" +
            "create table if not exists tblChannelFormVisit(guid varchar(64) primary key,siteid integer,ip varchar(64),tick integer,createtime varchar(30),gid varchar(64),formid varchar(64),remark1 text,remark2 integer,remark3 integer,remark4 integer);" +
            "create table if not exists tblPageVisitLog(guid varchar(64) primary key,sid varchar(64),createtime varchar(30),formid varchar(64));";

        private readonly string connectionString;

        private SQLiteDataHelper(string dbPath)
        {
            connectionString = "Data Source=" + dbPath;
        }

        /// <summary>Opens (and on first use creates) the database named, e.g. "ChatHistory".</summary>
        public static SQLiteDataHelper GetDBConn(string dbName)
        {
            string dbPath = PublicClass.GetTordeLioDataPath("/History/" + dbName + ".sqlite");
            string dir = Path.GetDirectoryName(dbPath);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            SQLiteDataHelper helper = new SQLiteDataHelper(dbPath);
            helper.Command(HistorySchema);
            return helper;
        }

        private int Command(string sql)
        {
            using (SQLiteConnection con = new SQLiteConnection(connectionString))
            {
                con.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, con))
                    return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>select field from table where ...: the first value, or "" when there is none.</summary>
        public object GetQuery(string tableName, string field, string where)
        {
            using (SQLiteConnection con = new SQLiteConnection(connectionString))
            {
                con.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(string.Format("select {0} from {1} where {2}", field, tableName, where), con))
                {
                    object value = cmd.ExecuteScalar();
                    return value == null || value is DBNull ? "" : value;
                }
            }
        }

        public int Update(string tableName, string updateData, string where)
        {
            return Command(string.Format("update {0} set {1} where {2}", tableName, updateData, where));
        }

        /// <summary>insertData is the list of value tuples, "(..),(..)".</summary>
        public int Insert(string tableName, string insertData)
        {
            return Command(string.Format("insert or replace into {0} values{1}", tableName, insertData));
        }

        /// <summary>
        /// Inserts the value tuples under the columns named; a row whose key is already held is
        /// replaced (the rows that "where" names, e.g. "sid in (select sid from tblChatHistory)").
        /// </summary>
        public int Insert(string tableName, string insertData, string fields, string where)
        {
            return Command(string.Format("insert or replace into {0}({2}) values{1}", tableName, insertData, fields));
        }
    }
}
