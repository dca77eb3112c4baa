/*
 * Collects static helpers for per-site local storage and data mapping. It builds paths under a
 * site folder, creates SQLite database files and their tables, reads and writes small text files
 * under the user's Documents folder, maps DataTable rows onto objects by reflection, and looks up
 * display colours. CheckDbFile is the storage setup entry point. It builds paths with
 * GetTordeLioDataPath and then calls CreateDbFile, DeleteDbFile, WriteFile and NewTable, depending
 * on which of two files already exist, and it falls back to EmpowerTheUser when access is denied.
 * Paths depend on the shared statics SystemPara.ErrorPath and SystemPara.Siteid, so those must be
 * set before any path is built.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using System.Reflection;
using System.Data;

namespace ObviNor.Common
{
    public class PublicClass
    {
        public const string title = "FormSystem";
        public const string mainDbFileName = "formsystem.config";
        public const string clientsDbFileName = "tb_clients.config";
        public static string maxAppCount = null;

        /// <summary>
        /// 用户数据保存路径
        /// </summary>
        public static string GetTordeLioDataPath(string dbFileFullName)
        {
            // No separator is inserted before "Data", so ErrorPath must already end with a
            // backslash. For example, ErrorPath "C:\App\", Siteid "5" and name "x.config" give
            // "C:\App\Data\5\x.config". Passing "" yields the site folder itself with a trailing
            // backslash.
            return SystemPara.ErrorPath + @"Data" + '\\' + SystemPara.Siteid + '\\' + dbFileFullName;
        }

        /// <summary>
        /// DataTable 转换为 IList 集合
        /// </summary>
        public static IList<T> ConvertTo<T>(DataTable table)
        {
            // A null table gives null, but a table with no rows gives an empty list; TableToList
            // differs here and returns null for both.
            if (table == null)
            {
                return null;
            }
            List<DataRow> rows = new List<DataRow>();
            foreach (DataRow row in table.Rows)
            {
                rows.Add(row);
            }
            return ConvertTo<T>(rows);
        }

        private static IList<T> ConvertTo<T>(IList<DataRow> rows)
        {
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

        private static T CreateItem<T>(DataRow row)
        {
            T obj = default(T);
            if (row != null)
            {
                // Requires T to have a public parameterless constructor; Activator.CreateInstance
                // throws otherwise, and nothing here catches that.
                obj = Activator.CreateInstance<T>();
                foreach (DataColumn column in row.Table.Columns)
                {
                    // The property is matched by exact column name. When no property matches, prop
                    // is null, and the resulting exception inside the try is swallowed, so the
                    // column is skipped.
                    PropertyInfo prop = obj.GetType().GetProperty(column.ColumnName);
                    try
                    {
                        object value = row[column.ColumnName];
                        // The raw cell value is assigned without conversion, so a DBNull or a type
                        // mismatch also throws, and the property keeps its default value.
                        prop.SetValue(obj, value, null);
                    }
                    catch
                    {
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// 根据sql查询语句，以及数据库文件名判断是否存在数据库文件，没有则创建，已存在验证数据库文件中表是否已创建，已创建则不再创建
        /// </summary>
        /// <param name="websiteid">软件站点</param>
        /// <param name="fileName">文件保存的位置 类型="Db"</param>
        /// <param name="sql">建表命令</param>
        /// <param name="fileName2">文件保存的位置 类型="user"</param>
        /// <returns></returns>
        public static bool CheckDbFile(string websiteid, string fileName, string sql, string fileName2)
        {
            string dbPath = "";
            string dbPath2 = "";
            string path = "";
            try
            {
                // dbPath2 acts as the companion file whose presence decides whether an existing
                // main database is kept or rebuilt.
                dbPath = GetTordeLioDataPath(fileName);
                dbPath2 = GetTordeLioDataPath(fileName2);
                // There are four cases. If neither file exists, both are created. If only dbPath2
                // exists, just the main file is created. In both of these cases the table SQL then
                // runs on the new main file. If only the main file exists, it is deleted and both
                // files are recreated with the table SQL. If both exist, nothing is touched.
                if (!File.Exists(dbPath))//DB文件不存在
                {
                    path = GetTordeLioDataPath("");//网站目录
                    if (!Directory.Exists(path))//文件路径不存在
                    {
                        Directory.CreateDirectory(path);
                        CreateDbFile(dbPath);
                        CreateDbFile(dbPath2);
                        WriteFile("", dbPath2);
                    }
                    else//文件路径存在
                    {
                        if (!File.Exists(dbPath2))//判断文件是否存在
                        {
                            CreateDbFile(dbPath);
                            CreateDbFile(dbPath2);
                            WriteFile("", dbPath2);
                        }
                        else
                        {
                            CreateDbFile(dbPath);
                        }
                    }
                    string sSql = sql;
                    // NewTable runs only after the main file has just been created here, so the
                    // caller's SQL always meets an empty database.
                    NewTable(dbPath, sSql);
                }
                else
                {
                    if (!File.Exists(dbPath2))//判断文件是否存在
                    {
                        // The return value of DeleteDbFile is ignored, so if deletion fails,
                        // CreateDbFile below is still attempted on the same path.
                        DeleteDbFile(dbPath);
                        CreateDbFile(dbPath);
                        CreateDbFile(dbPath2);
                        WriteFile("", dbPath2);
                        string sSql = sql;
                        NewTable(dbPath, sSql);
                    }
                    else
                    {

                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The comparison is on the exact type name, so only UnauthorizedAccessException
                // itself triggers the permission path, not types derived from it.
                if (ex.GetType().ToString() == "System.UnauthorizedAccessException")//权限不够
                {
                    // After permissions are granted, only the directory and the main file are
                    // created. No table SQL is run and dbPath2 is not created, yet the method
                    // reports true.
                    if ( EmpowerTheUser(path) == true)
                    {
                        Directory.CreateDirectory(path);
                        CreateDbFile(dbPath);
                        return true;
                    }
                    else
                    {
                        // When granting fails, this message box is followed by the general log
                        // entry and a second message box below, and then false is returned.
                        System.Windows.Forms.MessageBox.Show("权限不够");
                    }
                }
                MyDebug.debug("PublicClass CheckDbFile error:" + ex.Message);
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="sInput">写入的内容</param>
        /// <param name="sPhysicsPath">路径(绝对/相对路径)[需包含文件名]</param>
        public static void WriteFile(string sInput, string sPhysicsPath)
        {
            try
            {
                // The parent folder is derived by GetFileDirectory, which only strips a file name
                // when the path has an extension.
                string sDirPath = GetFileDirectory(sPhysicsPath);
                if (!Directory.Exists(sDirPath))
                    Directory.CreateDirectory(sDirPath);

                // Text is appended, not overwritten. Writing "" creates the file if it is missing
                // and otherwise leaves its contents unchanged. Failures are only logged.
                File.AppendAllText(sPhysicsPath, sInput);
            }
            catch (Exception e)
            {
                MyDebug.debug("PublicClass.WriteFile|失败：" + e.Message);
            }
        }
        /// <summary>
        /// 获取文件目录
        /// </summary>
        /// <param name="sPhysicsPath">目录所在路径(绝对/相对路径)[可含文件名或不含文件名]</param>
        /// <returns>返回所在文件夹的目录[末尾有斜杠]</returns>
        public static string GetFileDirectory(string sPhysicsPath)
        {
            // The "\" kept at the end of the result follows the summary above. For example,
            // "C:\a\b.db" gives "C:\a\". A name with an extension but no backslash gives ""
            // because LastIndexOf returns -1.
            if (string.IsNullOrEmpty(sPhysicsPath.Trim())) return string.Empty;
            // A path without an extension is returned unchanged, as if it were already a folder.
            if (!string.IsNullOrEmpty(GetFileExtension(sPhysicsPath))) //包含文件名
                return sPhysicsPath.Substring(0, sPhysicsPath.LastIndexOf(@"\") + 1);
            else
                return sPhysicsPath;
        }
        /// <summary>
        /// 获取一个文件的文件扩展名
        /// </summary>
        /// <param name="sPhysicsPath">文件名/物理路径[可含文件名或不含文件名]</param>
        /// <returns>返回改文件的文件扩展名 ".zip" 或 string.Empty</returns>
        public static string GetFileExtension(string sPhysicsPath)
        {
            if (string.IsNullOrEmpty(sPhysicsPath)) return string.Empty;
            // Without this check, Path.GetExtension would also return "" for a path with no dot,
            // so the early exit only skips that call.
            if (sPhysicsPath.IndexOf('.') == -1) return string.Empty;//不含文件后缀名
            return Path.GetExtension(sPhysicsPath);
        }

        /// <summary>
        /// 添加table
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="sql"></param>
        public static void NewTable(string dbPath, string sql)
        {
            try
            {
                // The connection is newly created and therefore closed, so the state check always
                // passes and the SQL runs once. Any SQLite error, such as creating a table that
                // already exists, is rethrown to the caller.
                using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + dbPath))
                {
                    if (!(connection.State == ConnectionState.Open))
                    {
                        connection.Open();
                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = connection;
                        //创建表
                        cmd.CommandText = sql;
                        cmd.ExecuteNonQuery();
                    }
                    connection.Close();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {

            }
        }
        /// <summary>
        /// 生成DB文件
        /// </summary>
        public static bool CreateDbFile(string dbPath)
        {

            try
            {
                // LockFlagExit in the finally block pairs with this call, so it runs even when
                // file creation throws.
                LockHistoryClass.LockFlagEnter();
                SQLiteConnection.CreateFile(dbPath);
                return true;
            }
            catch (Exception ex)
            {
                // The original exception is not kept as an inner exception; only its message
                // survives inside this new text along with the path.
                throw new Exception("专门的创建文件夹函数执行此操作"+"\n输入创建文件路径为：" + dbPath + "\n未知原因，创建失败，错误详情:\n" + ex.Message);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }
        /// <summary>
        /// 删除DB文件
        /// </summary>
        public static bool DeleteDbFile(string dbpath)
        {

            try
            {
                // A missing file counts as success, so true means the file is absent afterwards.
                // False is returned only when deletion throws, and that case is also logged.
                if (File.Exists(dbpath))
                {
                    File.Delete(dbpath);
                }
                return true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("PublicClass DeletDbFile error", ex);
                return false;
            }

        }

        /// <summary>
        /// 写文件协议SN
        /// </summary>
        /// <param name="str">sn</param>
        /// <param name="name">filename</param>
        public static void Save(string str, string name)
        {
            // The folder sits under the user's Personal (Documents) folder and is named
            // "LrLowSetData_" followed by the site id, so each site has its own folder.
            string Domain = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\LrLowSetData" + @"_" + SystemPara.Siteid;

            FileStream fs = null;
            try
            {
                if (!Directory.Exists(Domain))
                {
                    Directory.CreateDirectory(Domain);
                }
                // The old file is deleted and an empty one created first, so writing from position
                // 0 leaves no leftover bytes from longer earlier content.
                if (File.Exists(Domain + @"\" + name))
                {
                    File.Delete(Domain + @"\" + name);
                }
                FileStream fstream = File.Create(Domain + @"\" + name);
                fstream.Close();
                Encoding encoding = Encoding.UTF8;
                // Encoding.UTF8.GetBytes emits no byte-order mark, so the file holds only the
                // encoded text.
                byte[] buffer = encoding.GetBytes(str);
                fs = File.OpenWrite(Domain + @"\" + name);
                fs.Position = 0;
                fs.Write(buffer, 0, buffer.Length);
            }
            catch
            {
                // Errors propagate to the caller unchanged; the finally block still closes the
                // write stream if it was opened.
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

        /// <summary>
        /// 读文件协议SN
        /// </summary>
        public static string Read(string filename)
        {
            StreamReader sr = null;
            string str = "";
            try
            {
                string SendMessageFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\LrLowSetData" + @"_" + SystemPara.Siteid;
                sr = new StreamReader(SendMessageFilePath, Encoding.UTF8);
                String line;
                // Lines are joined with no separator, so content written over several lines comes
                // back as one continuous string.
                while ((line = sr.ReadLine()) != null)
                {
                    str += line.ToString(); //一行一行的读取验证代码.
                }
            }
            catch
            {
            }
            finally
            {
                // Any exception is swallowed, and whatever was read before it is returned; this
                // can be "".
                if (sr != null) sr.Close();
            }
            return str;
        }

        /// <summary>
        /// 赋予权限
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool EmpowerTheUser(string path)
        {

            bool flag = false;
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(path);

                DirectorySecurity dirSecurity = dirInfo.GetAccessControl(AccessControlSections.All);

                // ContainerInherit and ObjectInherit let both rules apply to subfolders and files
                // inside the folder, not just the folder itself.
                InheritanceFlags inherits = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
                FileSystemAccessRule everyoneFileSystemAccessRule = new FileSystemAccessRule("BUILTIN\\Users",
                     FileSystemRights.FullControl, inherits, PropagationFlags.None, AccessControlType.Allow);

                FileSystemAccessRule everyoneFileSystemAccessRule2 = new FileSystemAccessRule("BUILTIN\\Administrators",
                     FileSystemRights.FullControl, inherits, PropagationFlags.None, AccessControlType.Allow);

                bool isModified = false;
                //AccessControlModification.Add 表示我们要增加作用，总共包含有指定规则名称（Add，Remove，Synchronize等）
                dirSecurity.ModifyAccessRule(AccessControlModification.Add, everyoneFileSystemAccessRule, out isModified);
                // Both rules allow FullControl: the first for BUILTIN\Users, the second for
                // BUILTIN\Administrators. They only take effect once SetAccessControl below
                // commits the modified security object.
                dirSecurity.ModifyAccessRule(AccessControlModification.Add, everyoneFileSystemAccessRule2, out isModified);

                //最后调用SetAccessControl方法提交更改
                dirInfo.SetAccessControl(dirSecurity);

                // Reached only when reading, modifying and writing the ACL all succeed. Any
                // failure is logged and leaves false.
                flag = true;
            }
            catch (Exception e)
            {
                MyDebug.debug("赋予权限失败!" + e.Message);
            }
            return flag;
        }

        /// <summary>
        /// 判断是否含有此表
        /// </summary>
        /// <param name="path"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public static bool CheckExistsTable(string path, string tablename)
        {
            bool flag = false;
            // sqlite_master lists every schema object in the file, and type='table' restricts the
            // count to tables. The name is bound as a parameter rather than concatenated into the
            // SQL.
            string sql = "select count(*) from sqlite_master where type='table' and name=@name";

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(@"Data Source=" + path))
                {
                    conn.Open();
                    SQLiteCommand comm = new SQLiteCommand(sql, conn);
                    // A null table name is sent as "", which matches no table and yields false.
                    comm.Parameters.AddWithValue("@name", tablename ?? string.Empty);
                    int count = Convert.ToInt32(comm.ExecuteScalar());
                    if (count == 0)
                    {
                        flag = false;
                    }
                    else
                    {
                        flag = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures such as a missing or unreadable file are logged and reported as false,
                // the same as an absent table.
                MyDebug.debug("判断是否含有 " + tablename + " 表失败!" + e.Message);
            }
            return flag;
        }

        /// <summary>
        /// object转string
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static string Check_String(object _o)
        {
            if (_o == null) return "";
            // Also covers objects whose ToString returns null, so the result is never null.
            if (string.IsNullOrEmpty(_o.ToString())) return "";
            return _o.ToString(); ;
        }

        /// <summary>
        /// DataTable 转换为List 集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<T> TableToList<T>(DataTable dt) where T : new()
        {
            try
            {
                List<T> list = new List<T>();
                // Unlike ConvertTo, an empty or null table gives null rather than an empty list,
                // so callers must check for null in both cases.
                if (dt == null || dt.Rows.Count == 0) return null;

                // This works from the type's properties rather than the table's columns, so table
                // columns with no matching property are simply ignored.
                PropertyInfo[] mps = typeof(T).GetProperties();

                foreach (DataRow dr in dt.Rows)
                {
                    //创建泛型对象
                    T t = new T();
                    foreach (PropertyInfo s in mps)
                    {
                        if (dt.Columns.Contains(s.Name))
                        {

                            var row_value = dr[s.Name];
                            // Null cells are skipped, leaving the property at the value set by T's
                            // constructor.
                            if (row_value == DBNull.Value) continue;

                            //属性赋值
                            try
                            {
                                // Check_String on a Type gives its full name, so this picks out
                                // string properties. Those receive the cell's text form; for
                                // example, an integer cell 5 becomes "5". Other types are assigned
                                // as-is, and a mismatch is skipped via continue.
                                if (Check_String(s.PropertyType) == "System.String")
                                {
                                    s.SetValue(t, Check_String(row_value), null);
                                }
                                else
                                {
                                    s.SetValue(t, row_value, null);
                                }
                            }
                            catch { continue; }
                        }
                    }
                    list.Add(t);
                }
                return list;
            }
            catch
            {
                // Any unexpected error discards all rows already built and returns null.
                return null;
            }
        }




        /// <summary>
        /// 根据index获取colorName
        /// </summary>
        public static string GetSwtNameByIndex(string index)
        {
            string colorName = "";
            try
            {
                // The loop has no break, so if several entries share the index, the last match
                // wins. No match returns "".
                for (int i = 0; i < SystemPara.CustomerTypeList.Count; i++)
                {
                    if (SystemPara.CustomerTypeList[i].colorIndex.Equals(index))
                        colorName = SystemPara.CustomerTypeList[i].colorName;
                }

            }
            catch (Exception ex)
            {
                // Any exception, for example from a null list or a null colorIndex, is logged, and
                // the name found so far (often "") is returned.
                MyDebug.debug("根据index获取colorName 失败", ex);
            }
            return colorName;
        }


        /// <summary>
        /// 根据index获取visitortypecolor
        /// </summary>
        public static string GetVisitorTypeColorByIndex(string index)
        {
            string colorName = "#FFFFFF";
            // Each of the 20 cases returns its own input, so a listed colour passes through
            // unchanged. Anything else, including null, gives "#FFFFFF". Matching is
            // case-sensitive: "#FF0000" passes, but "#ff0000" becomes "#FFFFFF".
            switch (index)
            {
                #region colors
                case "#F0FFF0":
                    colorName = "#F0FFF0";
                    break;
                case "#FDF5E6":
                    colorName = "#FDF5E6";
                    break;
                case "#F0F8FF":
                    colorName = "#F0F8FF";
                    break;
                case "#696969":
                    colorName = "#696969";
                    break;
                case "#008000":
                    colorName = "#008000";
                    break;
                case "#F5F5F5":
                    colorName = "#F5F5F5";
                    break;
                case "#FF0000":
                    colorName = "#FF0000";
                    break;
                case "#FF1493":
                    colorName = "#FF1493";
                    break;
                case "#FFD700":
                    colorName = "#FFD700";
                    break;
                case "#DC143C":
                    colorName = "#DC143C";
                    break;
                case "#F8F8FF":
                    colorName = "#F8F8FF";
                    break;
                case "#FFFFFF":
                    colorName = "#FFFFFF";
                    break;
                case "#FFF0F5":
                    colorName = "#FFF0F5";
                    break;
                case "#FAF0E6":
                    colorName = "#FAF0E6";
                    break;
                case "#FAFAD2":
                    colorName = "#FAFAD2";
                    break;
                case "#CD5C5C":
                    colorName = "#CD5C5C";
                    break;
                case "#E9967A":
                    colorName = "#E9967A";
                    break;
                case "#666666":
                    colorName = "#666666";
                    break;
                case "#EEEEEE":
                    colorName = "#EEEEEE";
                    break;
                case "#DCDCDC":
                    colorName = "#DCDCDC";
                    break;
                #endregion
            }
            return colorName;
        }

    }
}
