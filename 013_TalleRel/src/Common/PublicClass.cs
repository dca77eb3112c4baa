/*
 * Locates and creates the per-site SQLite database files and text files on disk, and maps
 * DataTable rows onto typed objects by reflection. CheckDbFile is the entry point for storage: it
 * builds the path with GetTordeLioDataPath, creates the folder and file through CreateDbFile when
 * absent, runs the caller's schema through NewTable, and uses CheckExistsTable to add the
 * tb_messages table to the clients file when that table is absent. When creation hits an
 * access-denied error, EmpowerTheUser widens the folder's permissions before it tries again. All
 * members are static, with paths rooted in SystemPara values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace TalleRel.Common
{
    public class PublicClass
    {
        public static string chatAndMsgDbFileName = "tinyprogram.config";
        /// <summary>
        /// Same value as the literal CheckDbFile compares against to decide whether the tb_messages
        /// table must exist in the file.
        /// </summary>
        public static string clientsDbFileName = "tb_clients.config";
        public static string maxAppCount;

        /// <summary>
        /// 获取软件数据目录
        /// </summary>
        public static string GetTordeLioDataPath(string webSiteId, string dbFileFullName)
        {
            // Nothing is inserted between ErrorPath and the site id, so any separator must come
            // from ErrorPath. For example, webSiteId "7\TinyProgram" and "tb_clients.config" give
            // ErrorPath, then 7\TinyProgram, the fixed subfolder and the file name. An empty file
            // name leaves a trailing backslash, which yields the folder path itself.
            return SystemPara.ErrorPath + string.Format(@"{0}\TikTokClient\{1}", webSiteId, dbFileFullName);
        }
        /// <summary>
        /// 获取语音文件存放目录
        /// </summary>
        public static string GetLrVoiceDataPath(string webSiteId)
        {
            // The result ends with a backslash, so a file name can be appended directly.
            return SystemPara.ErrorPath + string.Format(@"{0}\TikTokClient\Voice\", webSiteId);
        }

        /// <summary>
        /// 转换dataTable为泛型集合
        /// </summary>
        public static IList<T> ConvertTo<T>(DataTable table)
        {
            if (table == null)
            {
                // A null table gives null, while a table with no rows gives an empty list.
                return null;
            }
            List<DataRow> rows = new List<DataRow>();
            foreach (DataRow row in table.Rows)
            {
                rows.Add(row);
            }
            return ConvertTo<T>(rows);
        }

        /// <summary>
        /// 转换datarow为model
        /// </summary>
        private static IList<T> ConvertTo<T>(IList<DataRow> rows)
        {
            // Stays null only when rows is null, and the public overload never passes null.
            IList<T> list = null;

            if (rows != null)
            {
                list = new List<T>();

                foreach (DataRow row in rows)
                {
                    T item = CreateItem<T>(row);
                    list.Add(item);
                }
            }

            return list;
        }
        /// <summary>
        /// 生成一条Model数据
        /// </summary>
        private static T CreateItem<T>(object row)
        {
            T obj = default(T);
            if (row != null)
            {
                // T needs a public parameterless constructor, or Activator throws here before any
                // column is read.
                obj = Activator.CreateInstance<T>();
                foreach (DataColumn column in ((DataRow)row).Table.Columns)
                {
                    // The lookup is case-sensitive, so a column "name" does not fill a property
                    // "Name".
                    PropertyInfo prop = obj.GetType().GetProperty(column.ColumnName);
                    // Any failure skips that column and leaves the property at its default. This
                    // covers a column with no matching property (prop is null), a DBNull value, or
                    // a type mismatch such as an int column into a string property. A column Name
                    // holding "Ann" sets Name to "Ann".
                    try
                    {
                        object val = ((DataRow)row)[column.ColumnName];
                        prop.SetValue(obj, val, null);
                    }
                    catch
                    {
                    }
                }
            }
            return obj;
        }
        /// <summary>
        /// 检查数据库文件是否存在，不存在时会新建数据库文件和表。输出:true
        /// </summary>
        /// <param name="websiteid">siteid</param>
        /// <param name="fileName">数据库的文件名</param>
        /// <param name="sql">建表语句</param>
        /// <returns>true</returns>
        public static bool CheckDbFile(string websiteid, string fileName, string sql)
        {
            string creatTalbeSql = "";
            string path = "";
            string dataPath = "";
            try
            {
                // The site id gets a TinyProgram subfolder, so databases live under ErrorPath, id,
                // TinyProgram, then the fixed subfolder.
                path = GetTordeLioDataPath(websiteid + "\\TinyProgram", fileName);
                //检查数据库文件是否存在
                if (!File.Exists(path))
                {
                    //检查该目录是否存在，如果不存在新建
                    dataPath = GetTordeLioDataPath(websiteid + "\\TinyProgram", "");
                    if (!Directory.Exists(dataPath))
                    {
                        Directory.CreateDirectory(dataPath);
                    }
                    CreateDbFile(path);
                }
                else
                {
                    // For a file that already exists, the caller's sql is not run, and only the
                    // missing tb_messages table is added.
                    if (fileName == "tb_clients.config" && !CheckExistsTable(path, "tb_messages"))
                    {
                        NewTable(path, "CREATE TABLE tb_messages (id TEXT PRIMARY KEY,visitorid TEXT,oname TEXT,appid TEXT,apptype TEXT,name TEXT,phone TEXT,weixin TEXT,qq TEXT,email TEXT,title TEXT,content TEXT,device TEXT,useragent TEXT,ip TEXT,region TEXT,addtime TEXT,status TEXT,statuschangetime TEXT,statuschangeuser TEXT,ticks TEXT,remarks TEXT,p1 TEXT,p2 TEXT,p3 TEXT,p4 TEXT);");
                    }
                    return true;
                }
                // Runs only right after a new empty file was created, so sql must create
                // everything the file needs.
                creatTalbeSql = sql;

                NewTable(path, creatTalbeSql);

                // Covers a caller's sql for the clients file that did not itself create
                // tb_messages.
                if (fileName == "tb_clients.config" && !CheckExistsTable(path, "tb_messages"))
                {
                    NewTable(path, "CREATE TABLE tb_messages (id TEXT PRIMARY KEY,visitorid TEXT,oname TEXT,appid TEXT,apptype TEXT,name TEXT,phone TEXT,weixin TEXT,qq TEXT,email TEXT,title TEXT,content TEXT,device TEXT,useragent TEXT,ip TEXT,region TEXT,addtime TEXT,status TEXT,statuschangetime TEXT,statuschangeuser TEXT,ticks TEXT,remarks TEXT,p1 TEXT,p2 TEXT,p3 TEXT,p4 TEXT);");
                }
                return true;
            }
            catch (Exception ex)
            {
                // Compares the exact runtime type name, so exceptions derived from
                // UnauthorizedAccessException do not match.
                if ((ex.GetType()).ToString() == "System.UnauthorizedAccessException")
                {
                    // After permissions are granted, the folder and file are created again and the
                    // method reports success.
                    if (EmpowerTheUser(dataPath))
                    {
                        Directory.CreateDirectory(dataPath);
                        CreateDbFile(path);
                        return true;
                    }
                    MessageBox.Show("设置用户组权限失败,请联系客服人员！");
                }
                // Reached for other errors, and also after a failed permission grant, so the user
                // may see two message boxes before false is returned.
                MyDebug.debug("CheckDbFile Error:" + ex.Message);
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 在指定的数据库文件内，执行指定的语句
        /// </summary>
        /// <param name="dbPath">数据库文件路径</param>
        /// <param name="sql">SQLite语句</param>
        public static void NewTable(string dbPath, string sql)
        {
            SQLiteConnection con = null;
            try
            {
                con = new SQLiteConnection("data source=" + dbPath);
                // A newly constructed connection is closed, so the statement runs on each call.
                if (con.State != ConnectionState.Open)
                {
                    con.Open();
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = con;
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
                con.Close();
            }
            catch (Exception)
            {
                // Errors reach the caller, and CheckDbFile reports them in its catch block.
                throw;
            }
            finally
            {
            }
        }
        /// <summary>
        /// 创建db文件
        /// 返回True或False
        /// </summary>
        /// <param name="dbPath">数据库文件路径</param>
        /// <returns></returns>
        public static bool CreateDbFile(string dbPath)
        {
            try
            {
                // Enter and exit bracket the file creation, and the exit sits in finally so it
                // runs even when CreateFile throws.
                LockHistoryClass.LockFlagEnter();
                SQLiteConnection.CreateFile(dbPath);
                return true;
            }
            catch (Exception err)
            {
                // The original exception is wrapped and the path is added to the message, so
                // callers see a plain Exception type.
                throw new Exception("新建数据库文件" + dbPath + "失败：" + err.Message);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }
        /// <summary>
        /// 内容写入文件
        /// </summary>
        /// <param name="str"></param>
        public static void Save(string str, string name)
        {
            //创建到用户文档目录存放
            string filename = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format(@"\LR_Data\{0}\TikTokClient",SystemPara.Siteid);
            FileStream fs = null;
            try
            {
                if (!Directory.Exists(filename)) Directory.CreateDirectory(filename);
                // Deleting first means the new content fully replaces the old, with no leftover
                // bytes from a longer earlier file.
                if (File.Exists(filename + "\\" + name)) File.Delete(filename + "\\" + name);
                fs = File.Create(filename + "\\" + name);
                fs.Close();
                // GetBytes writes no byte-order mark, so the file holds raw UTF-8 text.
                byte[] data = System.Text.Encoding.UTF8.GetBytes(str);
                // The first stream is closed, and this second handle is the one closed in finally.
                fs = File.OpenWrite(filename + "\\" + name);
                fs.Position = 0;
                fs.Write(data, 0, data.Length);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        public static string Read(string filename)
        {
            StreamReader rd = null;
            string str = "";
            try
            {
                // Reads Report.txt from the same folder that Save writes to.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format(@"\LR_Data\{0}\TikTokClient\Report.txt", SystemPara.Siteid);
                rd = new StreamReader(path, System.Text.Encoding.UTF8);
                String line;
                while ((line = rd.ReadLine()) != null)
                {
                    // Lines are joined with no separator, so "a" and "b" on two lines become "ab".
                    str += line.ToString();
                }
            }
            catch
            {
            }
            finally
            {
                // Read errors are swallowed, and whatever was read so far is returned, which is
                // empty when the file is missing.
                if (rd != null) rd.Close();
            }
            return str;
        }

        /// <summary>
        /// 给指定目录赋予Everyone和Users完全控制权限
        /// </summary>
        /// <param name="path">目录路径</param>
        /// <returns>给予权限成功返回true; 失败返回false.</returns>
        public static Boolean EmpowerTheUser(string path)
        {
            Boolean result = false;
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                System.Security.AccessControl.DirectorySecurity directorySecurity = directoryInfo.GetAccessControl(System.Security.AccessControl.AccessControlSections.All);
                // The rules apply to the folder and are inherited by its subfolders and files.
                System.Security.AccessControl.InheritanceFlags inherits = System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit;
                {
                    System.Security.AccessControl.FileSystemAccessRule rule = new System.Security.AccessControl.FileSystemAccessRule("Everyone", System.Security.AccessControl.FileSystemRights.FullControl, inherits, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);
                    bool isModified;
                    // Add merges with the existing rules rather than replacing them, and the
                    // change stays in memory until SetAccessControl.
                    directorySecurity.ModifyAccessRule(System.Security.AccessControl.AccessControlModification.Add, rule, out isModified);
                }
                {
                    System.Security.AccessControl.FileSystemAccessRule rule = new System.Security.AccessControl.FileSystemAccessRule("Users", System.Security.AccessControl.FileSystemRights.FullControl, inherits, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);
                    bool isModified;
                    directorySecurity.ModifyAccessRule(System.Security.AccessControl.AccessControlModification.Add, rule, out isModified);
                }
                // The rules take effect only here, and any exception along the way leaves result
                // false.
                directoryInfo.SetAccessControl(directorySecurity);
                result = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("EmpowerTheUser Error:" + ex.Message);
            }
            return result;
        }
        public static bool CheckExistsTable(string path, string tablename)
        {
            bool foud = false;
            string sql = "";
            int count;
            try
            {
                SQLiteConnection conn = new SQLiteConnection("data source=" + path);
                try
                {
                    conn.Open();
                    // Counts tables in SQLite's catalog by exact name, and the parameter keeps the
                    // name out of the SQL text.
                    sql = "select count(*)  from sqlite_master where type='table' and name =@name";
                    SQLiteCommand dbcmd = new SQLiteCommand(sql, conn);
                    // A null name becomes an empty string, which no created table has, so the
                    // method returns false.
                    dbcmd.Parameters.AddWithValue("@name", tablename ?? "");
                    count = Convert.ToInt32(dbcmd.ExecuteScalar());
                    if (count == 0)
                    {
                        foud = false;
                    }
                    else
                    {
                        foud = true;
                    }

                }
                finally
                {
                    if (conn != null) conn.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Open or query errors are logged and reported as not found, so CheckDbFile will
                // then try to create the table.
                MyDebug.debug("CheckExistsTable Error:" + ex.Message);
            }
            return foud;
        }
    }
}
