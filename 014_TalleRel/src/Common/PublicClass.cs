/*
 * Static helpers for local storage. They build paths for per-site SQLite files under
 * SystemPara.ErrorPath, create those files and their tables, copy DataTable rows into typed
 * objects by reflection, write and read a UTF-8 text file under the user's Personal folder, and
 * grant folder permissions. CheckDbFile is the main path: it resolves the path with
 * GetTordeLioDataPath, and if the file is absent it creates the folder, then the file
 * (CreateDbFile), then the schema (NewTable). For the client list file it then makes sure
 * tb_messages exists via CheckExistsTable. On UnauthorizedAccessException it calls EmpowerTheUser
 * on the folder and creates the folder and file again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Windows.Forms;

namespace TalleRel.Common
{
    /// <summary>
    /// 公共类
    /// </summary>
    public class PublicClass
    {
        /// <summary> 系统名称 </summary>
        public static string title = "TinyProgram";
        /// <summary> 系统socket消息数据库文件名 </summary>
        public static string chatAndMsgDbFileName = "tinyprogram.config";
        ///<summary> 系统客户列表数据库文件名 </summary>
        public static string clientsDbFileName = "tb_clients.config";
        public static string maxAppCount;
        
        #region 快通讯文件夹路径
        /// <summary>
        /// 得到快通讯文件夹路径
        /// </summary>
        /// <param name="webSiteId">得到快通讯站点ID</param>
        /// <param name="dbFileFullName">数据库文件全名（不要带路径)</param>
        /// <returns>成功返回快通讯文件夹路径</returns>
        public static string GetTordeLioDataPath(string webSiteId, string dbFileFullName)
        {
            // Example: ErrorPath + "\NorraRioProgramData\12\TinyProgram\tb_clients.config" for site
            // "12\TinyProgram". No separator is added after ErrorPath, so it must not end with a
            // backslash. The site ID may carry extra subfolders, as CheckDbFile does.
            return SystemPara.ErrorPath + string.Format("\\NorraRioProgramData\\{0}\\{1}", webSiteId, dbFileFullName);
        }
        #endregion

        #region DataTable转List
        /// <summary>
        /// DataTable转List
        /// </summary>
        public static IList<T> ConvertTo<T>(DataTable table)
        {
            // A null table gives null, not an empty list; a table with no rows gives an empty
            // list.
            if (table == null)
            {
                return null;
            }
            // Rows are copied into a list so the private overload can be used; from here that
            // overload never receives null.
            List<DataRow> rows = new List<DataRow>();

            foreach (DataRow row in table.Rows)
            {
                rows.Add(row);
            }
            return ConvertTo<T>(rows);
        }
        private static IList<T> ConvertTo<T>(IList<DataRow> rows)
        {
            // The list stays null only when rows is null.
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
        /// Builds one T with its parameterless constructor, which Activator.CreateInstance&lt;T&gt;
        /// requires. For each column it sets the public property whose name matches the column name
        /// exactly. For example, a column "name" holding "a" sets property name to "a", while a
        /// property "Name" would not match.
        /// </summary>
        private static T CreateItem<T>(Object row)
        {
            // A null row yields default(T): null for reference types.
            T item = default(T);
            if (row != null)
            {
                item = Activator.CreateInstance<T>();

                foreach (DataColumn column in ((DataRow)row).Table.Columns)
                {
                    // GetProperty returns null when no property has that name; the null access
                    // below then throws inside the try and the column is skipped.
                    PropertyInfo prop = item.GetType().GetProperty(column.ColumnName);
                    try
                    {
                        Object value = ((DataRow)row)[column.ColumnName];
                        // A value whose type the property cannot take, such as DBNull into a
                        // string property, throws here; the empty catch leaves that property at
                        // its constructed value and goes on to the next column.
                        prop.SetValue(item, value, null);
                    }
                    catch
                    {
                    }
                }
            }
            return item;
        }
        #endregion

        #region 判断客户信息文件是否存在
        /// <summary>
		/// 判断客户信息文件是否存在
		/// </summary>
		/// <param name="websiteid">网站ID </param>
        /// <param name="fileName">全名文件名（包含路径) </param>
        /// <param name="sql">创建表SQl </param>
		/// <returns>存在返回true,不存在返回false</returns>
		public static bool CheckDbFile(string websiteid, string fileName,string sql)
        {
            // 文件路径
            string path = "";
            // readPath is assigned only when the file is absent; the catch block passes it to
            // EmpowerTheUser and Directory.CreateDirectory.
            string readPath = "";
            try
            {
				// 文件路径
				path = GetTordeLioDataPath(websiteid + "\\TinyProgram", fileName);

                // 判断文件是否存在，不存在则创建
                bool isExist = !File.Exists(path);

                // The flag is true when the file is absent. A missing file gets a new database
                // built from the caller's SQL. The client list file, new or existing, gets
                // checked for tb_messages.
                if (isExist)
                {
                    // An empty file name yields the folder path with a trailing backslash, e.g.
                    // "...\NorraRioProgramData\12\TinyProgram\".
                    readPath = GetTordeLioDataPath(websiteid + "\\TinyProgram", "");

                    // 判断文件所在文件夹是否存在，不存在则创建
                    if (!Directory.Exists(readPath))
                    {
                        Directory.CreateDirectory(readPath);
                    }

                    // The folder must exist before the file is created, and the file must exist
                    // before NewTable runs the caller's SQL in it.
                    CreateDbFile(path);

                    NewTable(path, sql);
                }
                // 客户列表默认记录
                if (fileName == "tb_clients.config")
                {
                    // This runs for new and existing client list files alike, so a file lacking
                    // tb_messages gets it, and one that has it is left unchanged.
                    if (!CheckExistsTable(path, "tb_messages"))
                    {
                        string _createMessageSQL = @"CREATE TABLE tb_messages (id TEXT PRIMARY KEY,visitorid TEXT,oname TEXT,appid TEXT,apptype TEXT,name TEXT,phone TEXT,weixin TEXT,qq TEXT,email TEXT,title TEXT,content TEXT,device TEXT,useragent TEXT,ip TEXT,region TEXT,addtime TEXT,status TEXT,statuschangetime TEXT,statuschangeuser TEXT,ticks TEXT,remarks TEXT,p1 TEXT,p2 TEXT,p3 TEXT,p4 TEXT);";

                        NewTable(path, _createMessageSQL);
                    }
                }
                // True means the file exists now, whether it was just created or already present.
                return true;
            }
            catch (Exception ex)
            {

                // The type name is compared as a string, so only that exact exception type
                // matches, not types derived from it.
                if (ex.GetType().ToString() == "System.UnauthorizedAccessException")
                {
                    // On success the folder and an empty database file are created; NewTable is
                    // not called on this path.
                    if (EmpowerTheUser(readPath))
                    {
                        Directory.CreateDirectory(readPath);
                        CreateDbFile(path);
                        return true;
                    }
                    else
                    {
                        // After this message the code falls through to log the error, show
                        // ex.Message and return false.
                        MessageBox.Show("设置用户组权限失败,请联系客服人员！");
                    }
                }
                MyDebug.debug("CheckDbFile Error:" + ex.Message);

                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 新建表
        /// </summary>
        public static void NewTable(String dbPath, String sql)
        {
            try
            {
                // The whole sql string runs as one ExecuteNonQuery on a new connection, which is
                // closed afterwards; errors propagate to the caller.
                SQLiteConnection sqliteConn = new SQLiteConnection("data source=" + dbPath);

                if (sqliteConn.State != ConnectionState.Open)
                {
                    sqliteConn.Open();

                    SQLiteCommand Command = new SQLiteCommand();

                    Command.Connection = sqliteConn;

                    Command.CommandText = sql;
                    Command.ExecuteNonQuery();
                }
                sqliteConn.Close();
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace for CheckDbFile's catch.
                throw;
            }
        }

        /// <summary>
        /// 新建数据库文件
        /// </summary>
        /// <param name="dbPath">路径 </param>
        /// <returns>成功返回true ,失败返回异常</returns>
        public static Boolean CreateDbFile(String dbPath)
        {
            // The lock is taken only around file creation and is released in finally even if
            // CreateFile throws. Any failure is rethrown as a plain Exception whose message
            // includes the path.
            try
            {
                // 加锁
                LockHistoryClass.LockFlagEnter();

                SQLiteConnection.CreateFile(dbPath);

                return true;
            }
            catch (Exception ex)
            {
                // 处理异常
                throw new Exception("新建数据库文件" + dbPath + "失败：" + ex.Message);
            }
            finally
            {
                // 解锁
                LockHistoryClass.LockFlagExit();
            }
        }
        #endregion

        #region 保存登录用时记录文件
        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="str">文本信息</param>
        /// <param name="name">文件名</param>
        public static void Save(string str, string name)
        {
            // 文件路径
            string filepath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format("\\NorraRioProgramData\\{0}", SystemPara.Siteid);

            // Save replaces the file named name under Personal\NorraRioProgramData\<Siteid>. It
            // deletes any old file, creates an empty one, then writes str as UTF-8.
            // Encoding.GetBytes adds no byte order mark.
            FileStream fs = null;
            try
            {
                // 判断文件路径是否存在
                if (!Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }

                // 判断文件是否存在
                if (File.Exists(filepath + "\\" + name))
                {
                    // 删除文件
                    File.Delete(filepath + "\\" + name);
                }

                // 创建文件
                FileStream filestream = File.Create(filepath + "\\" + name);

                // The stream from File.Create is closed so that File.OpenWrite below can open the
                // same file.
                filestream.Close();

                // 创建一个系统的的编码格式
                System.Text.Encoding encoding = System.Text.Encoding.UTF8;

                // 将信息转换为字节数组
                byte[] bytes = encoding.GetBytes(str);

                // 得到一个文件信息
                fs = File.OpenWrite(filepath + "\\" + name);

                // 设置开始位置
                fs.Position = 0;

                // 开始写入信息
                fs.Write(bytes, 0, bytes.Length);

            }
            catch
            {
                throw;
            }
            finally
            {
                // 判断是否写入完成
                if (fs != null)
                {
                    // 关闭文件流
                    fs.Close();
                }
            }
        }
        /// <summary>
        /// 读取保存的信息(登录用时记录)
        /// </summary>
        /// <returns>登录用时记录</returns>
        public static string Read(string filename)
        {
            // Reads Report.txt under Personal\NorraRioProgramData\<Siteid> as UTF-8. This is the
            // same folder Save writes into, not the ErrorPath tree.
            StreamReader sr = null;

            string content = "";

            try
            {
                // 文件路径
                string newPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format("\\NorraRioProgramData\\{0}\\Report.txt", SystemPara.Siteid);

                // 提取文件的信息
                sr = new StreamReader(newPath, System.Text.Encoding.UTF8);

                // Lines are joined with no separator, so a file holding "ab" and "cd" on two lines
                // returns "abcd". Any read error, including a missing file, is swallowed and
                // whatever was read so far is returned, "" if nothing.
                string line;

                // 判断信息是否读出
                while ((line = sr.ReadLine()) != null)
                {
                    // 读取文件的信息
                    content += line.ToString();
                }
            }
            catch
            { }
            finally
            {
                // 判断是否读取完成
                if (sr != null)
                {
                    // 关闭文件流
                    sr.Close();
                }
            }
            // 返回读取到的信息
            return content;
        }
        #endregion

        /// <summary>
		/// 权限设置
		/// </summary>
		/// <param name="path">文件或则文件夹路径 </param>
		/// <returns>设置成功则返回 true ,设置失败则返回 false </returns>
		public static bool EmpowerTheUser(string path)
        {
            // Adds Allow FullControl rules for the Everyone and Users groups to the directory's
            // ACL. The rules inherit to subfolders and files. Any exception is logged and the
            // method returns false.
            bool isOK;
            DirectorySecurity dSecurity;
            InheritanceFlags inheritFlags;
            FileSystemAccessRule accessRule1;
            FileSystemAccessRule accessRule2;

            isOK = false;
            try
            {
                DirectoryInfo info = new DirectoryInfo(path);

                inheritFlags = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
                //用来指示没有要执行的特殊传播操作的枚举。
                accessRule1 = new FileSystemAccessRule("Everyone", FileSystemRights.FullControl, inheritFlags, PropagationFlags.None,
                    AccessControlType.Allow);

                //用来指示没有要执行的特殊传播操作的枚举。
                accessRule2 = new FileSystemAccessRule("Users", FileSystemRights.FullControl, inheritFlags, PropagationFlags.None,
                    AccessControlType.Allow);

                dSecurity = info.GetAccessControl(AccessControlSections.All);

                bool result;
                // The result of each ModifyAccessRule call goes to the same variable and is not
                // checked.
                dSecurity.ModifyAccessRule(AccessControlModification.Add, accessRule1, out result);

                dSecurity.ModifyAccessRule(AccessControlModification.Add, accessRule2, out result);

                // The changed rules take effect only when the ACL is written back here; until then
                // they exist only in dSecurity.
                info.SetAccessControl(dSecurity);
                isOK = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("EmpowerTheUser Error:" + ex.Message);
            }
            return isOK;
        }

        /// <summary>
        /// 检查数据库中是否存在这个表
        /// </summary>
        /// <returns>true：表名对应的表在数据库中已存在；false：表名对应的表在数据库中不存在</returns>
        public static Boolean CheckExistsTable(string path, string tablename)
        {
            Boolean isExist;
            string selectSQL;
            isExist = false;
            try
            {
                // Counts sqlite_master entries of type table with the given name, passed as a
                // parameter. A nonzero count gives true. Any error is logged and gives false, so
                // callers cannot tell a failure from a missing table.
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + path))

                {
                    conn.Open();
                    selectSQL = "select count(*)  from sqlite_master where type='table' and name =@name";
                    SQLiteCommand icmd = new SQLiteCommand(selectSQL, conn);
                    icmd.Parameters.AddWithValue("@name", tablename);
                    // ExecuteScalar returns the count as an object, so Convert.ToInt32 turns it
                    // into a number for the comparison.
                    int iExist = Convert.ToInt32(icmd.ExecuteScalar());
                    if (iExist != 0)
                    {
                        isExist = true;
                    }
                }
            }
            catch (Exception er)
            {
                MyDebug.debug("CheckExistsTable Error:" + er.Message);
            }
            return isExist;
        }
    }
}
