/*
 * Sets up per-site SQLite storage for chat sessions, messages, client devices and visitor
 * leave-messages. CreateDB builds three batches of CREATE TABLE and CREATE INDEX statements and
 * hands each batch to CheckDbFile with its own file name, stopping at the first batch that fails.
 * CheckDbFile creates the site's BDTiny folder and the database file only when the file is
 * missing, then runs the batch against it; an existing file is left untouched. CreateDbFile
 * creates the file while holding the shared lock from LockHistoryClass. GetSql and GetQuery
 * compose SELECT text from fragments the caller supplies.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using ObviNor.Common;

namespace ObdaNor
{
    /// <summary>
    /// 访客及留言库初始化类
    /// </summary>
    public class DaoInitDB
    {
        /// <summary>
        /// 创建消息表及访客表
        /// </summary>
        /// <returns></returns>
        public static bool CreateDB()
        {
            // First batch: the session table tb_chat, the per-message table tb_msg and their
            // indexes, all sent to the same database file. Every column except id is TEXT, so
            // counts and times are stored and compared as strings.
            StringBuilder StrSql = new StringBuilder();
            StrSql.Append(" CREATE TABLE tb_chat(");//访客表 
            StrSql.Append("id INTEGER PRIMARY KEY AUTOINCREMENT,");
            StrSql.Append("sid TEXT,");
            StrSql.Append("tick TEXT,");
            StrSql.Append("cid TEXT,");
            StrSql.Append("keyword TEXT,");
            StrSql.Append("createtime TEXT,");
            StrSql.Append("endtime TEXT,");
            StrSql.Append("ip TEXT,");
            StrSql.Append("ipmark TEXT,");
            StrSql.Append("trails TEXT,");
            StrSql.Append("lastcusname TEXT,");
            StrSql.Append("nowcusname TEXT,");
            StrSql.Append("cusmsgcount TEXT,");
            StrSql.Append("vismsgcount TEXT,");
            StrSql.Append("sysmsgcount TEXT,");
            StrSql.Append("ismobile TEXT,");
            StrSql.Append("viscount TEXT,");
            StrSql.Append("ots TEXT,");
            StrSql.Append("siteid TEXT,");
            StrSql.Append("source TEXT,");
            // The last column has no trailing comma, so a column added after it needs a comma here
            // or the CREATE statement will not parse.
            StrSql.Append("scene TEXT");


            StrSql.Append(");");


            //新单表保存消息
            StrSql.Append(" CREATE TABLE tb_msg");
            StrSql.Append("(id INTEGER PRIMARY KEY AUTOINCREMENT,");
            StrSql.Append("msgid TEXT,");
            StrSql.Append("sid TEXT,");
            StrSql.Append("cid TEXT,");
            StrSql.Append("tick TEXT,");
            StrSql.Append("createtime TEXT,");
            StrSql.Append("source TEXT,");
            StrSql.Append("msgtype TEXT,");
            StrSql.Append("content TEXT,");
            StrSql.Append("username TEXT");
            StrSql.Append(");");

            // Indexes are appended after their tables in the same batch because an index cannot
            // name a table that does not exist yet.
            StrSql.Append(" CREATE INDEX msgsid ON tb_msg (msgid);");//索引

            StrSql.Append(" CREATE INDEX isid ON tb_chat (sid);");//索引
            StrSql.Append(" CREATE INDEX itime ON tb_chat (createtime);");//索引


            // Second batch, for a separate file: one row per client with device, location and
            // contact fields. Only cid is NOT NULL.
            StringBuilder StrSql3 = new StringBuilder();
            StrSql3.Append(" CREATE TABLE tb_clients ("); //访问客户端表
            StrSql3.Append("id INTEGER PRIMARY KEY AUTOINCREMENT,");
            StrSql3.Append("cid  TEXT NOT NULL,");
            StrSql3.Append("swanid TEXT,");
            StrSql3.Append("openid  TEXT,");
            StrSql3.Append("username  TEXT,");
            StrSql3.Append("userheadurl  TEXT,");
            StrSql3.Append("gender  TEXT,");
            StrSql3.Append("brand  TEXT,");
            StrSql3.Append("model  TEXT,");
            StrSql3.Append("pixelratio  TEXT,");
            StrSql3.Append("screenwidth  TEXT,");
            StrSql3.Append("screenheight  TEXT,");
            StrSql3.Append("windowwidth  TEXT,");
            StrSql3.Append("windowheight  TEXT,");
            StrSql3.Append("statusbarheight  TEXT,");
            StrSql3.Append("language  TEXT,");
            StrSql3.Append("version  TEXT,");
            StrSql3.Append("system  TEXT,");
            StrSql3.Append("platform  TEXT,");
            StrSql3.Append("fontsizesetting  TEXT,");

            StrSql3.Append("latitude TEXT,");
            StrSql3.Append("longitude TEXT,");
            StrSql3.Append("speed TEXT,");
            StrSql3.Append("accuracy TEXT,");
            StrSql3.Append("altitude TEXT,");
            StrSql3.Append("verticalaccuracy TEXT,");
            StrSql3.Append("horizontalaltitude TEXT,");


            StrSql3.Append("street TEXT,");
            StrSql3.Append("citycode TEXT,");
            StrSql3.Append("city TEXT,");
            StrSql3.Append("country TEXT,");
            StrSql3.Append("province TEXT,");
            StrSql3.Append("streetnumber TEXT,");
            StrSql3.Append("district TEXT,");


            StrSql3.Append("tick TEXT,");
            StrSql3.Append("mobile TEXT,");
            StrSql3.Append("remark TEXT,");
            StrSql3.Append("wechatcode TEXT,");
            StrSql3.Append("createtime TEXT,");
            StrSql3.Append("position TEXT,");
            StrSql3.Append("age TEXT,");
            StrSql3.Append("qq TEXT,");
            StrSql3.Append("mark1 TEXT,");
            StrSql3.Append("huifangcount TEXT,");
            StrSql3.Append("wakeuser TEXT");

            StrSql3.Append(");");

            // The index name ctick also appears in the tb_message batch. That works because each
            // batch goes to its own database file, and SQLite index names only need to be unique
            // within one database.
            StrSql3.Append(" CREATE INDEX ccid ON tb_clients (cid ASC);");//索引 
            StrSql3.Append(" CREATE INDEX ctick ON tb_clients (tick ASC);");//索引 


            StringBuilder StrSql2 = new StringBuilder();
            StrSql2.Append(" CREATE TABLE tb_message (");//访客留言表
            // id is a TEXT key the caller supplies, not an autoincrement integer, so the primary
            // key constraint rejects an insert with a duplicate id.
            StrSql2.Append("id TEXT PRIMARY KEY ,");
            StrSql2.Append("visitorid  TEXT NOT NULL,");
            StrSql2.Append("oname TEXT,");
            StrSql2.Append("appid  TEXT,");
            StrSql2.Append("apptype  TEXT,");
            StrSql2.Append("name  TEXT,");
            StrSql2.Append("phone  TEXT,");
            StrSql2.Append("weixin  TEXT,");
            StrSql2.Append("qq  TEXT,");
            StrSql2.Append("email  TEXT,");
            StrSql2.Append("title  TEXT,");
            StrSql2.Append("content  TEXT,");
            StrSql2.Append("useragent  TEXT,");
            StrSql2.Append("device  TEXT,");
            StrSql2.Append("ip  TEXT,");
            StrSql2.Append("region  TEXT,");
            // addtime and statuschangetime are declared DATETIME, unlike the TEXT time columns
            // elsewhere. SQLite has no separate date type, so this name gives them NUMERIC
            // affinity.
            StrSql2.Append("addtime  DATETIME,");
            StrSql2.Append("status  TEXT,");
            StrSql2.Append("statuschangetime  DATETIME,");
            StrSql2.Append("statuschangeuser  TEXT");
            StrSql2.Append(",tick TEXT,remarks TEXT,p1 TEXT,p2 TEXT,p3 TEXT,p4 TEXT");
            StrSql2.Append(");");


            StrSql2.Append(" CREATE INDEX cvisitorid ON tb_message (visitorid ASC);");//索引 
            StrSql2.Append(" CREATE INDEX ctick ON tb_message (tick ASC);");//索引 


            // The three files are checked in order through nested ifs. A failure on
            // baiduapp.config skips the other two and returns false; true means all three files
            // already existed or were created with their schema.
            bool flag = false;
            if (CheckDbFile(LRPara.SITEID, "baiduapp.config", StrSql.ToString()))
            {
                if (CheckDbFile(LRPara.SITEID, "tb_clients.config", StrSql3.ToString()))
                {
                    flag = CheckDbFile(LRPara.SITEID, "tb_message.config", StrSql2.ToString());
                }
            }

            return flag;

        }


        /// <summary>
        /// 检查数据库文件是否存在，不存在则根据配置创建库文件
        /// </summary>
        /// <returns></returns>
        public static bool CheckDbFile(string websiteid, string fileName,string sql)
        {
            try
            {
                // The file path here and the folder path below both come from
                // CommonClass.GetDataPath with the same folder argument: the site id followed by
                // \BDTiny.
                string file = CommonClass.GetDataPath(websiteid + @"\BDTiny", fileName);
                bool flag;
                string dbPath;
                if (File.Exists(file))
                {
                    // The file's existence alone counts as success and the schema SQL is not run
                    // again, so edits to the CREATE strings never reach files already on disk.
                    flag = true;
                }
                else
                {
                    dbPath = CommonClass.GetDataPath(websiteid + @"\BDTiny", @"");

                    bool ff = Directory.Exists(dbPath);
                    if (!ff)
                    {
                        DirectoryInfo dic = new DirectoryInfo(dbPath);
                        // DirectoryInfo.Create also creates any missing parent folders, and it
                        // does nothing if the folder already exists by then.
                        dic.Create();
                    }


                    // The bool result is not read, because CreateDbFile reports failure by
                    // throwing and the catch below turns that into false. A file created here
                    // stays on disk if the schema step then throws, and later calls treat it as
                    // existing.
                    CreateDbFile(file);

                    //文件首次被创建
                    //处理数据库表结构
                    SqliteHelper.ExecuteNonQuery(file, sql);
                    flag = true;
                }

                return flag;
            }

            catch (Exception e)
            {
                
                // Any failure, such as a folder that cannot be created or SQL that does not run,
                // is logged and reported only through the false return.
                MyDebug.debug("ObdaNor-DaoInitDB-Exception:" + e.ToString());
                return false;
            }

        }

        /// <summary>
        /// 创建一个数据库文件
        /// </summary>
        /// <param name="dbPath">数据库文件路径</param>
        /// <returns>返回bool(创建成功true，失败false)</returns>
        public static bool CreateDbFile(string dbPath)
        {
            try
            {
                // Holding the process-wide lock lets only one thread create a file at a time; the
                // finally below releases it on both success and failure.
                LockHistoryClass.LockFlagEnter();
                SQLiteConnection.CreateFile(dbPath);
                return true;
            }
            catch (Exception e)
            {
                MyDebug.debug("创建DB文件出现异常路径：" + dbPath);
                MyDebug.debug("ObdaNor-CreateDbFile:" + e.ToString());
                // The error is rethrown as a plain Exception that carries the path and the
                // original message, so callers such as CheckDbFile see the failure but not the
                // original exception type.
                throw new Exception("新建数据库文件" + dbPath + "失败：" + e.Message);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }


        /// <summary>
        /// Builds a query without running it, inserting the three arguments verbatim:
        /// GetSql("tb_chat", "sid", "id=1") returns "select sid from tb_chat where id=1". The
        /// string is returned typed as object, and unlike the other members this is an instance
        /// method.
        /// </summary>
        public object GetSql(string tableName, string field, string where)
        {

            string sql = string.Format("select {0} from {1} where {2}", field, tableName, where);

            return sql;
        }

        public static object GetQuery(string pathstring, string tablename,string tj)
        {

            // Runs against the database at pathstring and returns the largest tick among rows
            // matching the raw condition tj. Because tick is TEXT, MAX compares strings, so "9"
            // ranks above "10". With no matching rows, SQL MAX yields NULL.
            string sql = string.Format("select MAX(tick) from {0} where  {1}", tablename, tj);
            object str = SqliteHelper.ExecuteScalar(pathstring, sql);
            return str;
        }


    }
}
