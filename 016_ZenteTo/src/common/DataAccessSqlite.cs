/*
 * Provides reflection-driven access to one account's SQLite database file. The constructor builds
 * the file path from PublicData values, copies the template directory when that file does not yet
 * exist, and stores the connection string in _ConnectionSettings. Every later call passes that
 * string to SqliteProvide. The generic methods take the table name from typeof(T).Name and the
 * column names from T's public properties, skipping properties that carry SqlFieldAttribute when
 * writing. The Create* methods look up a table or index in sqlite_master and issue CREATE
 * statements only when that lookup comes back empty. An instance is usable only after its
 * constructor has set _ConnectionSettings; if any path value is missing, the string stays empty
 * and queries run against it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenteTo.Common
{
    /// <summary>
    /// One instance serves one database file, the one chosen by the PublicData values read at
    /// construction, so changing the account or database name needs a new instance to take effect.
    /// </summary>
    public class DataAccessSqlite
    {
        /// <summary>
        /// Holds the connection string assembled at the end of the constructor, and every query
        /// method here passes it to SqliteProvide. It stays empty when any of the four path values
        /// is missing or when the constructor throws, because its catch block swallows the
        /// exception.
        /// </summary>
        public string _ConnectionSettings = string.Empty;

        /// <summary>
        /// Works in three steps: it checks the path inputs, runs the template update once per
        /// process under a lock, and then makes sure the account's database file exists before it
        /// builds the connection string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataAccessSqlite()
        {
            try
            {
                // All four values are parts of the database path built below, so an empty one
                // would produce a wrong path; the constructor then only logs and leaves
                // _ConnectionSettings empty.
                if (string.IsNullOrEmpty(PublicData.LrDataPath)
                    || string.IsNullOrEmpty(PublicData.LrID)
                    || string.IsNullOrEmpty(PublicData.DBName)
                    || string.IsNullOrEmpty(PublicData.WeiboDB))
                {
                    Loger.ErrLog("====================", "Sqlite自动升级因连接参数问题退出");
                }
                else
                {
                    #region 创建单个账户的数据库(在程序刚启动时创建1次,后期当Sqlite是版本一致时不再次重复执行从而提高效率)

                    // This is double-checked locking. The outer test avoids taking the lock on
                    // every construction once the update has run. The inner test at the next check
                    // stops a second thread that was waiting on the lock from repeating the
                    // update.
                    if (PublicData.IsFirstUseSqliteDBFile)
                    {
                        lock (LockUtils.GetLockObject("SqlLiteControl.DataAccessSqlite", -1))
                        {
                            if (PublicData.IsFirstUseSqliteDBFile)
                            {
                                try
                                {
                                    // Only the first config entry's SearchAccountNames value is
                                    // used. Any exception thrown while reading or applying it,
                                    // such as a missing key, is swallowed by the empty catch
                                    // below.
                                    if (PublicData.ConfigWeibo != null && PublicData.ConfigWeibo.Count > 0)
                                    {
                                        string SearchConfig = PublicData.ConfigWeibo
                                            .Select(x => x["SearchAccountNames"].ToString())
                                            .FirstOrDefault();

                                        if (!string.IsNullOrEmpty(SearchConfig))
                                        {
                                            CommonClass.UpdateWeiboTemplateDb(SearchConfig);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    // The flag is cleared in finally, so a failed update is not
                                    // tried again by later constructions while the flag stays
                                    // false.
                                    PublicData.IsFirstUseSqliteDBFile = false;
                                }
                            }

                        }
                    }

                    string dbPathSql = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "数据库文件", PublicData.WeiboDB, PublicData.DBName);
                    if (!File.Exists(dbPathSql))//如果该账户的数据库文件还没有创建,则复制一份模板文件到该路径
                    {
                        // The check above looks at the single database file, but the copy that
                        // follows brings over the whole template folder, including any other files
                        // it holds, into the account's WeiboDB folder. The third argument passes
                        // true to CopyDirectory.
                        string dbTemplatDir = Path.Combine(Application.StartupPath, "建库模板", "数据库文件");
                        string dbObjecDir = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "数据库文件", PublicData.WeiboDB);
                        FileUtility.CopyDirectory(dbTemplatDir, dbObjecDir, true);
                    }

                    #endregion
                    // FailIfMissing=false lets SQLite create an empty file if the path still does
                    // not exist after the copy. Pooling=true lets connections to the same file be
                    // reused across calls. The password comes from PublicData.DBPwd.
                    _ConnectionSettings = string.Format("Data Source={0};Pooling=true;FailIfMissing=false;Password={1}",
                         dbPathSql, PublicData.DBPwd); //Sqlite连接字符串
                }
            }
            catch
            {
            }
        }

        #region  公共方法==================================================================================

        #region 添加数据

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="prikey"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddList<T>(List<T> items, string prikey) where T : new()
        {
            // Returns false before touching the database when there is nothing to insert.
            // Otherwise it builds one parameterised INSERT per item and hands all of them to
            // ExecuteSqlTran, so the method's result is the outcome of the whole batch.
            if (items == null || items.Count < 1)
            {
                return false;
            }
            // cmdList and listPar are parallel: entry n of listPar holds the parameters for
            // statement n of cmdList.
            List<string> cmdList = new List<string>();
            List<SQLiteParameter[]> listPar = new List<SQLiteParameter[]>();
            StringBuilder cloumName = new StringBuilder();
            StringBuilder sqlValue = new StringBuilder();
            // The property order from GetProperties fixes the column order, and it is used both
            // for the column list and for filling the parameters, so the two always line up.
            PropertyInfo[] p = typeof(T).GetProperties();


            //遍历列表
            for (int i = 0; i < items.Count; i++)
            {
                //用于存储参数
                SQLiteParameter[] cmdParms = new SQLiteParameter[string.IsNullOrEmpty(prikey) ? p.Length : p.Length - 1];
                // k moves only when a parameter is stored, separately from j, so properties that
                // are skipped leave no gaps in cmdParms.
                int k = 0;

                for (int j = 0; j < p.Length; j++)
                {
                    //如果是特性列，则直接跳过    
                    bool isFlag = false;

                    // Properties marked with SqlFieldAttribute are not table columns and are left
                    // out of the INSERT.
                    object[] propertyAttributes = p[j].GetCustomAttributes(typeof(SqlFieldAttribute), false);
                    if (propertyAttributes.Length > 0)
                    {
                        isFlag = true;
                    }

                    if (isFlag)
                    {
                        continue;
                    }

                    //过滤自增长的主键
                    if (string.IsNullOrEmpty(p[j].Name) || p[j].Name == prikey)
                        continue;
                    //拼装SQL语句的列
                    if (i == 0)
                    {
                        // The column and placeholder lists are built only for the first item and
                        // reused for all later items. This works because every item has the same
                        // type T. For example, properties Id, Name and Age with prikey "Id" give
                        // "Name,Age" and "@Name,@Age".
                        if (string.IsNullOrEmpty(cloumName.ToString()))
                        {
                            cloumName.AppendFormat("{0}", p[j].Name);
                            sqlValue.AppendFormat("@{0}", p[j].Name);
                        }
                        else
                        {
                            cloumName.AppendFormat(",{0}", p[j].Name);
                            sqlValue.AppendFormat(",@{0}", p[j].Name);
                        }
                    }
                    //装填参数并赋值
                    cmdParms[k] = new SQLiteParameter(string.Format("@{0}", p[j].Name), p[j].GetValue(items[i], null));
                    // Values are passed through unchanged. Unlike Add, there is no conversion of
                    // null or DateTime values here.
                    k++;
                }
                //拼装SQL语句
                cmdList.Add(string.Format("insert into {0} ({1}) values ({2})", typeof(T).Name, cloumName, sqlValue));
                //放入参数集合中
                listPar.Add(cmdParms);

            }
            // All statements go to SqliteProvide as one transactional batch.
            return SqliteProvide.ExecuteSqlTran(_ConnectionSettings, cmdList, listPar);
        }

        /// <summary>
        /// 新增数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <param name="primaryKey">主键字段，如果为空则不会返回主键ID</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Add<T>(T t, string primaryKey) where T : new()
        {

            // Builds the INSERT from every property of T except attribute-marked ones and the one
            // whose name matches primaryKey, ignoring case. primaryKey must not be null, because
            // ToLower is called on it for each property; pass an empty string to insert every
            // column.
            Type type = typeof(T);
            PropertyInfo[] p = type.GetProperties();

            //用于存储参数
            List<SQLiteParameter> cmdParms = new List<SQLiteParameter>();
            //拼装SQL语句的列
            StringBuilder column = new StringBuilder();
            StringBuilder sqlValue = new StringBuilder();
            // Each property handled here adds one entry to the column list, the placeholder list
            // and cmdParms.
            foreach (PropertyInfo info in p)
            {
                //如果是特性列，则直接跳过
                object[] propertyAttributes = info.GetCustomAttributes(typeof(SqlFieldAttribute), false);
                // Attribute-marked properties are skipped, the same as in AddList and Update.
                if (propertyAttributes.Length > 0)
                {
                    continue;
                }
                //过滤自增长的主键
                if (info.Name.ToLower() != primaryKey.ToLower())
                {
                    // Column names are written inside single quotes and placeholders are written
                    // as @Name, each followed by a comma that is trimmed after the loop.
                    column.AppendFormat("'{0}',", info.Name);
                    sqlValue.AppendFormat("@{0},", info.Name);
                    // A null value, or a value whose text equals that of new DateTime()
                    // (DateTime.MinValue), is stored as DBNull, so an unset DateTime becomes NULL
                    // in the row.
                    if (info.GetValue(t, null) == null || (info.GetValue(t, null).ToString() == new DateTime().ToString()))
                    {
                        cmdParms.Add(new SQLiteParameter(string.Format("@{0}", info.Name), DBNull.Value));
                    }
                    else
                    {
                        // DateTime values are stored as text in the form "yyyy-MM-dd HH:mm:ss",
                        // for example 2020-01-02 03:04:05. All other types are passed unchanged.
                        if (info.GetValue(t, null).GetType().Name == typeof(DateTime).Name)
                        {
                            var v = (DateTime)info.GetValue(t, null);

                            cmdParms.Add(new SQLiteParameter(string.Format("@{0}", info.Name), v.ToString("yyyy-MM-dd HH:mm:ss")));
                        }
                        else
                            cmdParms.Add(new SQLiteParameter(string.Format("@{0}", info.Name), info.GetValue(t, null)));
                    }
                }
            }
            #region 生成SQL语句及执行插入
            // Removes the trailing comma left by the loop, for example "'Name','Age'," becomes
            // "'Name','Age'".
            string cloumnName = column.ToString().TrimEnd(',');
            string cloumnValue = sqlValue.ToString().TrimEnd(',');
            // Copies the list into the array form that GetSingle and ExecuteSql take.
            SQLiteParameter[] values = new SQLiteParameter[cmdParms.Count];
            for (int i = 0; i < cmdParms.Count; i++)
            {
                values[i] = cmdParms[i];
            }
            // With a primaryKey given, a SELECT last_insert_rowid() is appended, so GetSingle
            // returns the rowid of the row just inserted, which ConvertTo.ToInt then converts.
            if (!string.IsNullOrEmpty(primaryKey))//主键不为空
            {
                string sql = string.Format("insert into {0} ({1}) values ({2}); SELECT last_insert_rowid() ", type.Name, cloumnName, cloumnValue);
                return ConvertTo.ToInt((SqliteProvide.GetSingle(_ConnectionSettings, sql, values)));
            }
            // Without a key, the method returns whatever ExecuteSql returns for the plain INSERT.
            string needInsertPrimaryKeySql = string.Format("insert into {0} ({1}) values ({2})", type.Name, cloumnName, cloumnValue);
            return SqliteProvide.ExecuteSql(_ConnectionSettings, needInsertPrimaryKeySql, values);
            #endregion
        }
        #endregion

        #region 删除数据
        /// <summary>
        /// 根据主键删除
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Delete<T>(string key, string value) where T : new()
        {
            T t = new T();
            Type type = typeof(T);
            // The table comes from T's name and the column from key, while the value is bound as a
            // parameter. For example, Delete<User>("uid","42") runs "delete from User where
            // uid=@uid" with @uid = "42".
            string sql = string.Format("delete from {0} where {1}=@{1}", type.Name, key);
            SQLiteParameter[] par = { new SQLiteParameter("@" + key, value) };//Sqlite参数
            // Returns true only when ExecuteSql reports more than zero rows.
            if (SqliteProvide.ExecuteSql(_ConnectionSettings, sql, par) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Marks rows through an UPDATE instead of removing them, and resets UploadFlag to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteByUpdateState<T>(string key, string value, string field, string fieldValue, string updateTimeField, string updateTimeValue) where T : new()
        {
            T t = new T();
            Type type = typeof(T);
            // Format slots: {0} is the table, {1} is key, {2} is field, {3} is fieldValue and {4}
            // is updateTimeField. The SET target is the fieldValue argument and the assigned text
            // is the field argument, inserted as written. For example, field "1" and fieldValue
            // "isDel" give "set isDel=1". The time is passed through SQLite's datetime() function.
            string sql = string.Format("update {0} set {3}={2}, {4}=datetime(@updateTimeValue) ,UploadFlag = 0 where {1}=@{1}", type.Name, key, field, fieldValue, updateTimeField);
            // Only the key value and the update time are bound as parameters; the other arguments
            // are already part of the SQL text.
            SQLiteParameter[] par = { new SQLiteParameter("@" + key, value), new SQLiteParameter("@updateTimeValue", updateTimeValue) };//Sqlite参数
            // True when at least one row was changed.
            if (SqliteProvide.ExecuteSql(_ConnectionSettings, sql, par) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Works like DeleteByUpdateState and also stamps an updateTicks column, so the target
        /// table must have that column.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteByUpdateStateWithTicks<T>(string key, string value, string field, string fieldValue, string updateTimeField, string updateTimeValue) where T : new()
        {
            T t = new T();
            Type type = typeof(T);

            // DateTime.Now.Ticks counts 100-nanosecond intervals since 0001-01-01 in local time.
            // GetMaxTicks reads the largest of these stamps back.
            long ticks = DateTime.Now.Ticks;
            // The tick count is written into the SQL as a number literal rather than bound as a
            // parameter.
            string sql = string.Format("update {0} set {3}={2}, {4}=datetime(@updateTimeValue) ,UploadFlag = 0, updateTicks = {5}  where {1}=@{1}", type.Name, key, field, fieldValue, updateTimeField, ticks);
            SQLiteParameter[] par = { new SQLiteParameter("@" + key, value), new SQLiteParameter("@updateTimeValue", updateTimeValue) };//Sqlite参数
            if (SqliteProvide.ExecuteSql(_ConnectionSettings, sql, par) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 按照条件删除
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="InValue"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDelInValue<T>(string key, string InValue, string field, string fieldValue) where T : new()
        {
            T t = new T();
            Type type = typeof(T);
            // InValue is placed inside IN ( ... ) exactly as given, so the caller must pass
            // ready-made SQL list text, for example "'a','b'".
            string sql = string.Format("delete from {0} where {1} in ( {2}) and {3}=@{1}", type.Name, key, InValue, field, fieldValue, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // This call passes no parameters; the method returns true when ExecuteSql's result is
            // above zero.
            if (SqliteProvide.ExecuteSql(_ConnectionSettings, sql) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 按SqlWhere删除
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="where"></param>
        /// <param name="SQLiteParameter"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Remove<T>(string where, params SQLiteParameter[] SQLiteParameter) where T : new()
        {
            // An empty where removes every row in T's table. Otherwise the text follows the
            // "where" keyword, for example Remove<User>("uid=@uid", p) runs "delete from User
            // where uid=@uid".
            string sql = string.Format("delete from {0} {1} {2}", typeof(T).Name, string.IsNullOrEmpty(where) ? string.Empty : "where", where);
            return SqliteProvide.ExecuteSql(_ConnectionSettings, sql, SQLiteParameter);
        }
        #endregion
        #region 修改数据
        /// <summary>
        /// 根据条件修改某一个字段的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="modifyDic">需要修改的字典集合,K:字段名;V:字段值;切记K不能是主键和自动计数字段，切记K必须是数据表中的字段</param>
        /// <param name="where">SqlWhere条件</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int UpdateByField<T>(Dictionary<string, object> modifyDic, string where) where T : new()
        {
            // Builds "col=@col" pairs from the dictionary and binds each value under the same
            // name.
            StringBuilder cloumnAndValue = new StringBuilder();
            SQLiteParameter[] cmdParms = new SQLiteParameter[modifyDic.Count];

            if (modifyDic == null || modifyDic.Count < 1)
            {
                return 0;
            }

            int i = 0;
            // Each key serves as both the column name and the parameter name. For example,
            // {"Name":"a","Age":3} gives "Name=@Name,Age=@Age".
            foreach (KeyValuePair<string, object> item in modifyDic)
            {
                cmdParms[i] = new SQLiteParameter(string.Format("@{0}", item.Key), item.Value);
                // Whether the builder is still empty decides if a comma goes before the next pair.
                if (string.IsNullOrEmpty(cloumnAndValue.ToString()))
                {
                    cloumnAndValue.AppendFormat("{0}=@{0}", item.Key);
                }
                else
                {
                    cloumnAndValue.AppendFormat(",{0}=@{0}", item.Key);
                }
                i++;
            }


            // With an empty where, every row of the table is updated. The result is the value
            // ExecuteSql returns.
            string sql = string.Format("update {0} SET {1} {2} {3}", typeof(T).Name, cloumnAndValue, string.IsNullOrEmpty(where) ? string.Empty : "where", where);

            return SqliteProvide.ExecuteSql(_ConnectionSettings, sql, cmdParms);
        }

        /// <summary>
        /// 编辑固定数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <param name="primaryKey">主键字段</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Update<T>(T t, string primaryKey) where T : new()
        {
            // Sets every non-attribute property except the primary key, then adds "where
            // primaryKey=@primaryKey" to select the row.
            Type type = typeof(T);
            StringBuilder str = new StringBuilder();
            str.AppendFormat("update {0} SET ", type.Name);
            PropertyInfo[] p = type.GetProperties();
            PropertyInfo p2 = null;
            //用于存储参数
            List<SQLiteParameter> cmdParms = new List<SQLiteParameter>();
            foreach (PropertyInfo info in p)
            {
                //如果是特性列，则直接跳过
                object[] propertyAttributes = info.GetCustomAttributes(typeof(SqlFieldAttribute), false);
                if (propertyAttributes.Length > 0)
                {
                    continue;
                }

                // The primary key match ignores case, as in Add. primaryKey must not be null.
                if (info.Name.ToLower() != primaryKey.ToLower())
                {
                    str.AppendFormat("{0}=@{0},", info.Name);
                    // As in Add, null and DateTime.MinValue are written as DBNull.
                    if (info.GetValue(t, null) == null || (info.GetValue(t, null).ToString() == new DateTime().ToString()))
                    {
                        cmdParms.Add(new SQLiteParameter(string.Format("@{0}", info.Name), DBNull.Value));
                    }
                    else
                    {
                        // DateTime values are written as "yyyy-MM-dd HH:mm:ss" text, the same form
                        // Add uses.
                        if (info.GetValue(t, null).GetType().Name == typeof(DateTime).Name)
                        {
                            var v = (DateTime)info.GetValue(t, null);
                            cmdParms.Add(new SQLiteParameter(string.Format("@{0}", info.Name), v.ToString("yyyy-MM-dd HH:mm:ss")));
                        }
                        else
                            cmdParms.Add(new SQLiteParameter(string.Format("@{0}", info.Name), info.GetValue(t, null)));
                    }
                }
                else
                {
                    // Keeps the key property so its value can be bound after the loop.
                    p2 = info;
                }
            }
            // Removes the trailing comma from the SET list before the WHERE clause is added.
            string sqlNew = str.ToString().TrimEnd(',');
            str.Clear();
            str.Append(sqlNew);
            str.AppendFormat(" where {0}=@{0}", primaryKey);
            // The key parameter takes its name from the property's own spelling (p2.Name) and its
            // value from t. T must have a property matching primaryKey, or p2 is null here and
            // this line throws.
            cmdParms.Add(new SQLiteParameter(string.Format("@{0}", p2.Name), p2.GetValue(t, null)));
            // The parameter list is passed as a List to ExecuteSqlByListParam.
            return SqliteProvide.ExecuteSqlByListParam(_ConnectionSettings, str.ToString(), cmdParms);
        }
        #endregion

        #region 创建索引
        /// <summary>
        /// Creates CollectionUserAddTemp with the same column set as CollectionUserAdd in
        /// CreateCustomerTable. Exceptions are logged and not rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CreateUpdateFieldTempTable()//创建索引排序临时表
        {
            try
            {
                // The CREATE runs only when this lookup gives no DataSet or a DataSet with no
                // tables.
                DataSet dtRemote = ExecuteGetDataSql("select count(1) from sqlite_master where name='CollectionUserAddTemp'");
                if (dtRemote == null || dtRemote.Tables == null || dtRemote.Tables.Count == 0)
                {
                    // The primary key is the pair (ID, atWho), and ID is declared with no type.
                    // Several date columns default to '1900-01-01'.
                    string sql = "CREATE TABLE CollectionUserAddTemp(atWho TEXT NOT NULL,name TEXT, remark TEXT,age INTEGER,sex TEXT,address TEXT DEFAULT '',education TEXT,profession TEXT,industry TEXT,qq TEXT,fromType TEXT DEFAULT 'dateTime',phoneNum TEXT,qqnum TEXT,weixin TEXT,ID  ,dateTime datetime  default '1900-01-01',uid TEXT NOT NULL ,type TEXT,lastWeibo DATETIME,qzoneuid TEXT,weiboSum INTEGER,mail TEXT,taobao TEXT,keyWords TEXT,blog TEXT,birthday datetime default '1900-01-01',contactType TEXT DEFAULT '',contactWay TEXT,archivesExportStatus INTEGER DEFAULT 0,impTime datetime default '1900-01-01',nickName TEXT,weiXinQQNum MediumText,personalWeiboHomePage TEXT,addFriend INTEGER,PRIMARY KEY (ID,atWho)  )";
                    int isExist = ExecuteSql(sql);
                    // A negative result from ExecuteSql is logged with an empty message.
                    if (isExist < 0)
                    {
                        Loger.ErrLog("CommonFunction.CreateSqliteCollectionUserTableNoID()", "");
                    }
                }

            }
            catch (Exception exp)
            {
                Loger.ErrLog("CommonFunction.CreateSqliteCollectionUserTableNoID()函数出错：", exp.Message);
            }
        }

        /// <summary>
        /// Adds the uid index on TALK_DATA if sqlite_master has no index of that name on that
        /// table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CreateTableIndex()
        {
            try
            {
                // The two templates are filled with string.Format: {0} is the index name and {1}
                // is the table name, and the create template also takes {2} for the column list.
                string checkIndexSql = "select name from sqlite_master where type = 'index' and name = '{0}' and tbl_name = '{1}'";
                string createIndexSql = "CREATE INDEX {0} ON {1} ({2})";
                string sql = string.Format(checkIndexSql, "INX_TALK_DATA_uid", "TALK_DATA");//查找索引是否存在
                DataSet dtRemote = ExecuteGetDataSql(sql);
                // This lookup selects name rows, so zero rows also count as missing, unlike the
                // count(1) checks in the table creators.
                if (dtRemote == null || dtRemote.Tables == null || dtRemote.Tables.Count == 0 || dtRemote.Tables[0].Rows.Count == 0)
                {
                    string sql1 = string.Format(createIndexSql, "INX_TALK_DATA_uid", "TALK_DATA", "uid");
                    // A negative result is logged together with the SQL that was attempted.
                    int isexist = ExecuteSql(sql1);
                    if (isexist < 0)
                    {
                        Loger.ErrLog("CommonFunction.CreateSqliteFavoritesTable()函数出错：", string.Format("sql:{0}", sql1));
                    }
                }
            }
            catch (Exception exp)
            {
                Loger.ErrLog("CommonFunction.CreateSqliteFavoritesTable()函数出错：", "exp.Message:" + exp.Message);
            }
        }
        #endregion

        #region 查询数据

        #region =传入参数查询=
        /// <summary>
        /// 根据条件查询记录
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Get<T>(string key, string value) where T : new()
        {
            T t = new T();
            Type type = typeof(T);
            // Works like Delete: the key column name is put into the SQL text and the value is
            // bound as @key.
            string sql = string.Format("select * from {0} where {1}=@{1}", type.Name, key);
            SQLiteParameter[] par = { new SQLiteParameter("@" + key, value) };//Sqlite参数
            DataSet dt = SqliteProvide.Query(_ConnectionSettings, sql, par);
            // Only the first matching row is mapped to T. With no rows, default(T) is returned,
            // which is null for reference types.
            if (dt.Tables.Count > 0 && dt.Tables[0].Rows.Count > 0)
            {
                return TableToModel<T>(dt.Tables[0]);
            }
            return default(T);
        }
        /// <summary>
        /// 单列对应within
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="primaryKey"></param>
        /// <param name="ColVar"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Get_SetStringVarCol<T>(string primaryKey, string ColVar, string Where = null) where T : new()
        {

            // GetWhere removes a leading "and " or "or " and trims the text. For example, "and
            // age>3" becomes " age>3 ", which is then joined below as " and  age>3 ".
            string where = GetWhere(Where);//不区分大小写

            T t = new T();
            Type type = typeof(T);
            // ColVar is bound as a single parameter, so IN (@name) compares the column with the
            // whole string. For example, "a,b" matches only a stored value "a,b".
            string sql = string.Format("select * from {0} where {1} IN (@name) {2}", type.Name, primaryKey
                , (string.IsNullOrEmpty(where) ? string.Empty : string.Format(" and {0}", where)));
            SQLiteParameter[] par = { new SQLiteParameter("@name", ColVar) };//Sqlite参数
            DataSet dt = SqliteProvide.Query(_ConnectionSettings, sql, par);
            if (dt.Tables.Count > 0 && dt.Tables[0].Rows.Count > 0)
            {
                // Only the first row is mapped; default(T) is returned when there are none.
                return TableToModel<T>(dt.Tables[0]);
            }
            return default(T);
        }

        /// <summary>
        /// 根据SqlWhere条件查询记录
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlWhere"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Get<T>(string sqlWhere, params SQLiteParameter[] SQLiteParameter) where T : new()
        {
            Type type = typeof(T);
            string commandText = string.Empty;

            // sqlWhere is added directly after the table name with no space, so it must start with
            // a space and its own keyword, for example " where uid=@uid". It must not be null,
            // since Trim is called on it.
            string tempSql = string.Format("select * from {0}", type.Name);
            if (!string.IsNullOrEmpty(sqlWhere.Trim()))
            {
                commandText = string.Format("{0}{1}", tempSql, sqlWhere);
            }
            else
            {
                commandText = tempSql;
            }

            // The params array is passed to SqliteProvide.Query as given.
            DataSet dt = SqliteProvide.Query(_ConnectionSettings, commandText, SQLiteParameter);
            if (dt.Tables.Count > 0 && dt.Tables[0].Rows.Count > 0)
            {
                return TableToModel<T>(dt.Tables[0]);
            }
            return default(T);
        }

        /// <summary>
        /// 获取列集合
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCollectionsColumnName<T>() where T : new()
        {
            // Lists every public property of T, including attribute-marked ones, joined by commas.
            // For example, Id, Name and Age give "Id,Name,Age". The list is built with a leading
            // comma that is removed at the end.
            PropertyInfo[] p = typeof(T).GetProperties();
            StringBuilder _tmpColName = new StringBuilder();
            for (int j = 0; j < p.Length; j++)
            {
                _tmpColName.AppendFormat(",{0}", p[j].Name);
            }
            string strColName = _tmpColName.ToString();
            // The length check keeps Remove from failing when T has no properties, in which case
            // the result is an empty string.
            if (strColName.Length > 0)
            {
                strColName = strColName.Remove(0, 1);
            }
            return strColName;
        }
        #endregion

        #region =列表查询=
        /// <summary>
        /// SQL查询
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataSet Query(string sSQL, SQLiteParameter[] param = null)
        {
            // Runs raw SQL against this instance's database and returns the DataSet unchanged.
            return SqliteProvide.Query(_ConnectionSettings, sSQL, param);
        }
        /// <summary>
        /// 获取所有列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Where"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<T> GetAll<T>(string Where = null, SQLiteParameter[] param = null) where T : new()
        {
            // Where is placed after " where ". For example, GetAll<User>("age>@a", p) runs "select
            // * from User  where age>@a".
            string sql = string.Format("select * from {0} {1}"
                               , typeof(T).Name
                               , (string.IsNullOrEmpty(Where) ? string.Empty : string.Format(" where {0}", Where)));

            DataSet dt = SqliteProvide.Query(_ConnectionSettings, sql, param);

            // Returns null when the query gives no table. A table with no rows also ends as null,
            // because TableToList returns null for zero rows.
            if (dt == null || dt.Tables == null || dt.Tables.Count < 1 || dt.Tables[0].Rows == null)
            {
                return null;
            }
            return TableToList<T>(dt.Tables[0]);
        }
        /// <summary>
        /// 获取所有列表 返回DataTable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Where"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable GetTableAll<T>(string Where = null, SQLiteParameter[] param = null) where T : new()
        {
            // Builds the same SQL as GetAll but returns the DataTable without mapping it to T.
            string sql = string.Format("select * from {0} {1}"
                               , typeof(T).Name
                               , (string.IsNullOrEmpty(Where) ? string.Empty : string.Format(" where {0}", Where)));

            DataSet dt = SqliteProvide.Query(_ConnectionSettings, sql, param);

            // A table with zero rows is returned as it is, not as null.
            if (dt == null || dt.Tables == null || dt.Tables.Count < 1 || dt.Tables[0].Rows == null)
            {
                return null;
            }
            return dt.Tables[0];
        }
        #endregion

        #region =分页查询=
        /// <summary>
        /// 分页查询数据列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pageindex">页索引</param>
        /// <param name="pagesize">页大小</param>
        /// <param name="orderby">排序字段</param>
        /// <param name="where">附加查询条件</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<T> GetPager<T>(int pageindex, int pagesize, string orderby = "", string where = "", SQLiteParameter[] param = null) where T : new()
        {
            // pageindex starts at 1. The offset is (pageindex - 1) * pagesize, so page 3 with size
            // 20 gives " Limit 40,20", which covers rows 41 to 60. The clauses are built in the
            // order where, order by, limit.
            string sWhere = string.IsNullOrEmpty(where) ? string.Empty : string.Format(" where {0}", where);
            string sOrderBy = string.IsNullOrEmpty(orderby) ? string.Empty : string.Format(" Order By {0}", orderby);
            // Sqlite limit

            string limit = string.Format(" Limit {0},{1}", (pageindex - 1) * pagesize, pagesize);

            // orderby text follows " Order By " as written, for example "ID desc".
            string sql = string.Format("select * from {0} {1} {2} {3}", typeof(T).Name, sWhere, sOrderBy, limit);

            // Parameters bind only placeholders that appear in the where text.
            DataSet dt = SqliteProvide.Query(_ConnectionSettings, sql, param);

            if (dt == null || dt.Tables == null || dt.Tables.Count < 1 || dt.Tables[0].Rows == null)
            {
                return null;
            }
            // Returns null when nothing matches, the same as GetAll.
            return TableToList<T>(dt.Tables[0]);
        }

        /// <summary>
        /// 分页查询数据列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pageindex"></param>
        /// <param name="pagesize"></param>
        /// <param name="total"></param>
        /// <param name="orderby"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<T> Pager<T>(int pageindex, int pagesize, out int total, string orderby = "", string where = "", SQLiteParameter[] param = null) where T : new()
        {
            // Uses the same paging arithmetic as GetPager<T>, with a second statement for the
            // total count.
            string sWhere = string.IsNullOrEmpty(where) ? string.Empty : string.Format(" where {0}", where);
            string sOrderBy = string.IsNullOrEmpty(orderby) ? string.Empty : string.Format(" Order By {0}", orderby);

            // sqlite 分页语法最简洁的了
            string limit = string.Format(" Limit {0},{1}", (pageindex - 1) * pagesize, pagesize);


            // The second statement counts with the same where clause but without order or limit,
            // so total covers all matching rows, not just one page. The two results come back as
            // Tables[0] and Tables[1].
            string sql = string.Format("select * from {0} {1} {2} {3}; select count(1) from {0} {1}", typeof(T).Name, sWhere, sOrderBy, limit);

            DataSet dt = SqliteProvide.Query(_ConnectionSettings, sql, param);

            if (dt == null || dt.Tables == null || dt.Tables.Count < 1 || dt.Tables[0].Rows == null)
            {
                total = 0;
                return null;
            }
            // total is read from the first cell of the second result table.
            total = ConvertTo.ToInt(dt.Tables[1].Rows[0][0]);
            return TableToList<T>(dt.Tables[0]);
        }



        #region 延展

        /// <summary>
        /// 适用于视图结构语句
        /// </summary>
        /// <param name="strSqlText"></param>
        /// <param name="pageindex"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable GetPager(string strSqlText, int pageindex, int pagesize)
        {
            // Pages raw SQL. Page 2 with size 50 gives " limit 50,50".
            string orderbyStr = string.Format(" limit {0},{1}", (pageindex - 1) * pagesize, pagesize);
            string strSql = string.Empty;

            // sqlite 分页语法最简洁的了
            if (pageindex <= 0 && pagesize <= 0)
            {
                // The limit is left out only when both pageindex and pagesize are zero or below,
                // so the whole result is returned.
                strSql = strSqlText;
            }
            else
            {
                strSql = String.Format("{0} {1}", strSqlText, orderbyStr);
            }

            // This overload runs the SQL with no parameters, so the caller's text must be
            // complete.
            DataSet dsResult = SqliteProvide.Query(_ConnectionSettings, strSql);
            //列表为空，返回空
            if (null == dsResult || dsResult.Tables == null || dsResult.Tables.Count < 1 || dsResult.Tables[0].Rows == null)
            {
                return null;
            }
            return dsResult.Tables[0];
        }

        /// <summary>
        /// 适用于视图结构语句
        /// </summary>
        /// <param name="strSqlText"></param>
        /// <param name="strSqlTextTotal"></param>
        /// <param name="pageindex"></param>
        /// <param name="pagesize"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable GetPager(string strSqlText, string strSqlTextTotal, int pageindex, int pagesize, out int total)
        {
            // Runs the page query and a total query in one call and returns the page as Tables[0].
            string orderbyStr = string.Format(" limit {0},{1}", (pageindex - 1) * pagesize, pagesize);
            string strSql = string.Empty;

            if (pageindex <= 0 && pagesize <= 0)
            {
                // When strSqlTextTotal is empty, strSqlText itself is run again as the second
                // statement, and total becomes the first cell of its first row.
                strSql = String.Format("{0};{1}", strSqlText, string.IsNullOrEmpty(strSqlTextTotal) ? strSqlText : strSqlTextTotal);
            }
            else
            {
                strSql = String.Format("{0} {1};{2}", strSqlText, orderbyStr, string.IsNullOrEmpty(strSqlTextTotal) ? strSqlText : strSqlTextTotal);
            }

            DataSet dsResult = SqliteProvide.Query(_ConnectionSettings, strSql);
            //列表为空，返回空
            if (null == dsResult || dsResult.Tables == null || dsResult.Tables.Count < 1 || dsResult.Tables[0].Rows == null)
            {
                total = 0;
                return null;
            }
            // total is converted with ConvertTo.ToInt from the second table's first cell.
            total = ConvertTo.ToInt(dsResult.Tables[1].Rows[0][0]);
            return dsResult.Tables[0];
        }
        #endregion

        #region 获取前几行
        /// <summary>
        /// 获取前几行数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="size"></param>
        /// <param name="orderby"></param>
        /// <param name="where"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<T> GetRows<T>(int size, string orderby = "", string where = "", SQLiteParameter[] param = null) where T : new()
        {
            // Returns the first size rows after the optional where and order. For example, size 5
            // with orderby "ID desc" returns the five highest IDs.
            string sWhere = string.IsNullOrEmpty(where) ? string.Empty : string.Format(" where {0}", where);
            string sOrderBy = string.IsNullOrEmpty(orderby) ? string.Empty : string.Format(" Order By {0}", orderby);
            // size is written into the SQL as a number.
            string sLimit = string.Format(" limit {0}", size);
            string sql = string.Format("select * from {0} {1} {2} {3}", typeof(T).Name, sWhere, sOrderBy, sLimit);

            DataSet dt = SqliteProvide.Query(_ConnectionSettings, sql, param);

            if (dt == null || dt.Tables == null || dt.Tables.Count < 1 || dt.Tables[0].Rows == null)
            {
                return null;
            }
            return TableToList<T>(dt.Tables[0]);
        }
        #endregion

        #endregion

        #region 查询总数

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long Count<T>(string Where = null) where T : new()
        {
            // With no Where, all rows of T's table are counted.
            string where = string.IsNullOrEmpty(Where) ? string.Empty : string.Format(" where {0}", Where);
            // GetSingle returns the single count value, which Convert.ToInt64 turns into a long.
            string sql = string.Format("select count(*) from {0} {1} ", typeof(T).Name, where);
            object dt = SqliteProvide.GetSingle(_ConnectionSettings, sql);
            return Convert.ToInt64(dt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long Count<T>(string keyField, string Where = null) where T : new()
        {
            string where = string.IsNullOrEmpty(Where) ? string.Empty : string.Format(" where {0}", Where);
            // count(keyField) counts only rows where keyField is not NULL, so it can be lower than
            // count(*).
            string sql = string.Format("select count({0}) from {1} {2} ", keyField, typeof(T).Name, where);

            object dt = SqliteProvide.GetSingle(_ConnectionSettings, sql);
            return Convert.ToInt64(dt);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public long Count(string sql)
        {

            // Takes a full SQL statement whose first value is a number.
            object dt = SqliteProvide.GetSingle(_ConnectionSettings, sql);

            return Convert.ToInt64(dt);
        }

        #endregion

        /// <summary>
        /// 获取一列数据
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetOneColumn(string sql)
        {
            // Returns the first column of the result as strings, or null when there are no rows.
            DataSet dt = SqliteProvide.Query(_ConnectionSettings, sql);
            List<string> r = new List<string>();
            if (dt == null || dt.Tables == null || dt.Tables.Count < 1 || dt.Tables[0] == null || dt.Tables[0].Rows == null || dt.Tables[0].Rows.Count < 1)
            {
                return null;
            }
            // Each value in the first column is converted with ToString, in row order.
            foreach (DataRow dr in dt.Tables[0].Rows)
            {
                if (dr[0] != null)
                {
                    r.Add(dr[0].ToString());
                }
            }
            return r;
        }

        /// <summary>
        /// Compares the template database with the account database for each configured table plus
        /// CollectionUserAdd. For each value in the template rows' sql column that the account rows
        /// do not match, it queues an ALTER TABLE ADD COLUMN that uses that row's sql and type
        /// values. Columns are only added; existing tables are never rebuilt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetDBStructure()
        {
            ///***************直接加字段，不重建表，发现有这个字段自动跳过*****************///

            string mainDBPath = Path.Combine(Application.StartupPath, "建库模板", "数据库文件", PublicData.DBName);

            // dbTableSQL collects the ALTER statements for all tables before any of them runs.
            List<string> dbTableSQL = new List<string>();
            //获取当前表名集合
            List<string> tableNames = new List<string>();
            tableNames.AddRange(PublicData.DBTableNames);//底层配置表 
            tableNames.Add("CollectionUserAdd");
            for (int i = 0; i < tableNames.Count; i++)
            {
                // The template connection uses the same Pooling, FailIfMissing and Password
                // settings as the constructor, but points at the template file under the
                // application's startup folder.
                DataSet templateResult = SqliteProvide.Query("Data Source=" + mainDBPath + ";Pooling=true;FailIfMissing=false;Password=" + PublicData.DBPwd, "select * from " + tableNames[i] + " limit 1");
                DataSet dsResult = SqliteProvide.Query(_ConnectionSettings, "select * from " + tableNames[i] + " limit 1");
                foreach (DataRow templateRow in templateResult.Tables[0].Rows)//遍历模板中的每行数据节点
                {
                    bool isExist = false;
                    foreach (DataRow dr in dsResult.Tables[0].Rows)
                    {
                        // A template row counts as present when any account row has the same sql
                        // text.
                        if (templateRow["sql"].ToString() == dr["sql"].ToString())
                        {
                            isExist = true;
                        }
                    }
                    if (!isExist)
                    {
                        string name = templateRow["sql"].ToString();
                        string fieldType = templateRow["type"].ToString();
                        // For example, table T with sql value "x" and type "TEXT" gives "ALTER
                        // TABLE T ADD COLUMN x TEXT".
                        dbTableSQL.Add(string.Format("ALTER TABLE {0} ADD COLUMN {1} {2}", tableNames[i], name, fieldType));
                    }
                }
            }

            //如果模板中有新增字段，则添加到当前数据库
            if (dbTableSQL.Count > 0)
            {
                // The queued statements are handed to ExecuteSqlAlter together.
                bool isExecuteSqlAlter = ExecuteSqlAlter(dbTableSQL);
            }
        }

        #region 创建新表
        /// <summary>
        /// 创建 消息过滤统计数量表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateCountTable()//创建 消息过滤统计数量表
        {
            // Creates MessageFilterCount and two indexes, on Chatting and on Account, when the
            // lookup is empty. Exceptions are logged and not rethrown.
            try
            {
                DataSet dtRemote = ExecuteGetDataSql("select count(1) from sqlite_master where name ='MessageFilterCount'");
                if (dtRemote == null || dtRemote.Tables == null || dtRemote.Tables.Count == 0)
                {
                    // The table and both indexes are sent as three statements separated by
                    // semicolons in a single ExecuteSql call.
                    int isExist = ExecuteSql("CREATE TABLE MessageFilterCount(ID integer PRIMARY KEY AUTOINCREMENT,InOut TEXT,Read INTEGER,State TEXT,Module TEXT,Source TEXT,SubModule TEXT,Account TEXT,Chatting TEXT,TotalCount INTEGER,UploadFlag INTEGER DEFAULT 0,receiveDate TEXT,name TEXT,remark TEXT,age INTEGER,sex TEXT,address TEXT,education TEXT,profession TEXT,industry TEXT,qq TEXT,phoneNum TEXT,qqnum TEXT,weixin TEXT,dateTime datetime  default '1900-01-01',lastWeibo DATETIME,qzoneuid TEXT,weiboSum INTEGER,mail TEXT,taobao TEXT,keyWords TEXT,blog TEXT,birthday datetime default '1900-01-01',contactType TEXT,contactWay TEXT,archivesExportStatus INTEGER,impTime datetime default '1900-01-01',fromType TEXT DEFAULT 'dateTime',nickName TEXT,weiXinQQNum MediumText,personalWeiboHomePage TEXT,addFriend INTEGER);"
                                + "CREATE INDEX INX_MessageFilterCount_uid ON MessageFilterCount (Chatting);"
                                + "CREATE INDEX INX_MessageFilterCount_at ON MessageFilterCount (Account);");//创建新表格

                    // A negative result is logged with an empty message.
                    if (isExist < 0)
                    {
                        Loger.ErrLog("CommonFunction.CreateSqliteCountTable", "");
                    }
                }
            }
            catch (Exception exp)
            {
                Loger.ErrLog("CommonFunction.CreateSqliteCountTable()函数出错：", exp.Message);
            }
        }
        //创建 统计事件监听表
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateStatisticsEventTable()
        {
            // Creates StatisticsEventListen when the sqlite_master lookup comes back empty, and
            // logs any exception.
            try
            {
                DataSet dtRemote = ExecuteGetDataSql("select count(1) from sqlite_master where name = 'StatisticsEventListen'");
                if (dtRemote == null || dtRemote.Tables == null || dtRemote.Tables.Count == 0)
                {
                    // UploadFlag defaults to 0, the same value the soft-delete methods write into
                    // UploadFlag.
                    int isExist = ExecuteSql(" create   table   StatisticsEventListen(ID   integer   PRIMARY   KEY AUTOINCREMENT, Event  text,Target  text,UploadFlag   INTEGER DEFAULT 0,receiveDate   text,module   text)");
                    if (isExist < 0)
                    {
                        Loger.ErrLog("CommonFunction.CreateSqliteStatisticsEventTable()", "");
                    }
                }
            }
            catch (Exception exp)
            {
                Loger.ErrLog("CommonFunction.CreateSqliteStatisticsEventTable()函数出错：", exp.Message);
            }
        }
        
        /// <summary>
        ///创建  更新的数据临时表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateUpdateTempDataTable()//创建  更新的数据临时表
        {
            // Creates UpdateDataTemp, which has an autoincrement ID and two text columns, a and b.
            try
            {
                DataSet dtRemote = ExecuteGetDataSql("select count(1) from sqlite_master where name = 'UpdateDataTemp'");
                if (dtRemote == null || dtRemote.Tables == null || dtRemote.Tables.Count == 0)
                {
                    // The column names a and b are used exactly as written.
                    int isExist = ExecuteSql("CREATE TABLE UpdateDataTemp(ID integer PRIMARY KEY AUTOINCREMENT,a TEXT,b TEXT)");
                    if (isExist < 0)
                    {
                        Loger.ErrLog("CommonFunction.CreateSqliteUpdateDataTempTable()", "");
                    }
                }

            }
            catch (Exception exp)
            {
                Loger.ErrLog("CommonFunction.CreateSqliteUpdateDataTempTable()函数出错：", "exp.Message:" + exp.Message);
            }
        }
        /// <summary>
        /// 创建 合库的数据临时表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateConcatDataTable()
        {
            // Creates ConcatDataTemp, which has an autoincrement ID and four text columns, a1 to
            // a4.
            try
            {
                DataSet dtRemote = ExecuteGetDataSql("select count(1) from sqlite_master where name ='ConcatDataTemp'");
                if (dtRemote == null || dtRemote.Tables == null || dtRemote.Tables.Count == 0)
                {
                    int isExist = ExecuteSql("CREATE TABLE ConcatDataTemp(ID integer PRIMARY KEY AUTOINCREMENT,a1 TEXT,a2 TEXT,a3 TEXT,a4 TEXT)");
                    if (isExist < 0)
                    {
                        Loger.ErrLog("CommonFunction.CreateSqliteConcatTable()", "");
                    }
                }
            }
            catch (Exception exp)
            {
                Loger.ErrLog("CommonFunction.CreateSqliteConcatTable()函数出错：", exp.Message);
            }
        }

        /// <summary>
        ///创建 好友分析数据临时表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateStatisticsQueryDataTempDataTable()//创建 好友分析数据临时表
        {
            // Creates StatisticsQueryDataTemp when the lookup comes back empty.
            try
            {
                string sql = "select count(1) from sqlite_master where name = 'StatisticsQueryDataTemp'";
                DataSet dtRemote = ExecuteGetDataSql(sql);
                if (dtRemote == null || dtRemote.Tables == null || dtRemote.Tables.Count == 0)
                {
                    // This schema matches the fensiTypeTable schema below column for column.
                    string sql1 = "CREATE TABLE StatisticsQueryDataTemp(ID integer PRIMARY KEY AUTOINCREMENT,uid TEXT,name TEXT,date TimeStamp,relationship INTEGER,friendshipsName TEXT,attendNum INTEGER,fansNum INTEGER,wbnum INTEGER,home_region TEXT,gender TEXT,verified INTEGER,friendshipstype INTEGER,avatar_url TEXT,verified_reason TEXT,description TEXT,birthday TEXT)";
                    int isExist = ExecuteSql(sql1);
                    if (isExist < 0)
                    {
                        Loger.ErrLog("CommonFunction.CreateSqliteStatisticsQueryDataTempTable()", "");
                    }
                }
            }
            catch (Exception exp)
            {
                Loger.ErrLog("CommonFunction.CreateSqliteStatisticsQueryDataTempTable()函数出错：", "exp.Message:" + exp.Message);
            }
        }


        //创建 好友分析表fensiTypeTable
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateStatisticsFensiTypeTable()
        {
            // Creates fensiTypeTable using the same check and logging as the method above.
            try
            {
                string sql = "select count(1) from sqlite_master where name = 'fensiTypeTable'";
                DataSet dtRemote = ExecuteGetDataSql(sql);
                if (dtRemote == null || dtRemote.Tables == null || dtRemote.Tables.Count == 0)
                {
                    // It uses the same columns as StatisticsQueryDataTemp, under a different table
                    // name.
                    string sql1 = "CREATE TABLE fensiTypeTable(ID integer PRIMARY KEY AUTOINCREMENT,uid TEXT,name TEXT,date TimeStamp,relationship INTEGER,friendshipsName TEXT,attendNum INTEGER,fansNum INTEGER,wbnum INTEGER,home_region TEXT,gender TEXT,verified INTEGER,friendshipstype INTEGER,avatar_url TEXT,verified_reason TEXT,description TEXT,birthday TEXT)";
                    int isExist = ExecuteSql(sql1);
                    if (isExist < 0)
                    {
                        Loger.ErrLog("CommonFunction.CreateSqliteFensiTypeTable()", "");
                    }
                }
            }
            catch (Exception exp)
            {
                Loger.ErrLog("CommonFunction.CreateSqliteFensiTypeTable()函数出错：", "exp.Message:" + exp.Message);
            }
        }

        /// <summary>
        /// 精准表名单独创建
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateCustomerTable()
        {
            // Creates CollectionUserAdd with the composite primary key (ID, atWho), using the same
            // columns as CollectionUserAddTemp.
            try
            {
                DataSet dtRemote = ExecuteGetDataSql("select count(1) from sqlite_master where name ='CollectionUserAdd'");
                if (dtRemote == null || dtRemote.Tables == null || dtRemote.Tables.Count == 0)
                {
                    // atWho and uid are NOT NULL, so inserts must supply both.
                    int isExist = ExecuteSql("CREATE TABLE CollectionUserAdd(atWho TEXT NOT NULL,name TEXT, remark TEXT,age INTEGER,sex TEXT,address TEXT DEFAULT '',education TEXT,profession TEXT,industry TEXT,qq TEXT,fromType TEXT DEFAULT 'dateTime',phoneNum TEXT,qqnum TEXT,weixin TEXT,ID ,dateTime datetime  default '1900-01-01',uid TEXT NOT NULL ,type TEXT,lastWeibo DATETIME,qzoneuid TEXT,weiboSum INTEGER,mail TEXT,taobao TEXT,keyWords TEXT,blog TEXT,birthday datetime default '1900-01-01',contactType TEXT DEFAULT '', contactWay TEXT,archivesExportStatus INTEGER DEFAULT 0,impTime datetime default '1900-01-01',nickName TEXT,weiXinQQNum MediumText,personalWeiboHomePage TEXT,addFriend INTEGER, PRIMARY KEY(ID,atWho)  )");

                    if (isExist < 0)
                    {
                        Loger.ErrLog("CommonFunction.CreateSqliteCollectionUserTable()", "");
                    }
                }
            }
            catch (Exception exp)
            {
                Loger.ErrLog("CommonFunction.CreateSqliteCollectionUserTable()函数出错：", exp.Message);
            }
        }

        #endregion

        #region 创建或更改表文件
        /// <summary>
        /// 检查表是否存在，不存在则创建
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateLocalTable(string uid, string checkTableSql, string createTableSql, string createTableName)
        {
            // A general form of the Create* methods: the caller supplies both the check SQL and
            // the CREATE SQL. uid and createTableName are used only in the log text.
            try
            {
                //检查校验表不存在则创建 sqlite_master
                DataSet dtRemote = ExecuteGetDataSql(checkTableSql);
                if (dtRemote == null || dtRemote.Tables == null || dtRemote.Tables.Count == 0)
                {
                    // The CREATE runs only when the check yields no DataSet or no tables.
                    int isExist = ExecuteSql(createTableSql);
                    if (isExist < 0)
                    {
                        // On a negative result, the log's first argument is the table name and the
                        // message includes uid.
                        Loger.ErrLog(createTableName, String.Format("return {0} exp.Message:{1}", uid, createTableName));
                    }
                }
            }
            catch (Exception exp)
            {
                // The format places createTableName before the exception message, for example
                // "return T exp.Message:...".
                Loger.ErrLog(createTableName, String.Format("return {1} exp.Message:{0}", exp.Message, createTableName));
            }
        }

        #endregion 

        #region 通用跨表方法
        /// <summary>
        /// 获取该表最大数值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetMaxTicks(string tbName, string bindID, out long insertTicks, out long updateTicks)//执行取最大值
        {
            // Both out values start at 0 and keep that value when there is no data.
            insertTicks = 0;
            updateTicks = 0;
            // Sends two statements in one call. Each MAX without GROUP BY returns one row, holding
            // NULL when no row has the given bindID. tbName is inserted into the SQL text; bindID
            // is bound as @bindID.
            string sql1 = String.Format("select max(insertTicks) as ticks from {0} where bindID = @bindID;select max(updateTicks) as ticks from {0} where bindID = @bindID;", tbName);
            SQLiteParameter[] par = { new SQLiteParameter("@bindID", bindID) };
            DataSet dsResult = SqliteProvide.Query(_ConnectionSettings, sql1, par);

            // A NULL max comes back as DBNull, whose ToString is empty, so the value stays 0.
            // Otherwise the text is parsed as a long, for example "637000000000000000".
            bool isFlag = dsResult.Tables[0].Rows.Count > 0;
            if (isFlag)
            {
                string insertValue = dsResult.Tables[0].Rows[0]["ticks"].ToString();
                if (!string.IsNullOrEmpty(insertValue))
                {
                    insertTicks = long.Parse(insertValue);
                }
            }

            // The second result table holds the update maximum and is read the same way.
            bool isExist = dsResult.Tables[1].Rows.Count > 0;
            if (isExist)
            {
                string updateValue = dsResult.Tables[1].Rows[0]["ticks"].ToString();
                if (!string.IsNullOrEmpty(updateValue))
                {
                    updateTicks = long.Parse(updateValue);
                }
            }
        }

        #endregion
        #endregion
        #endregion

        #region 数据库基础操作方法

        #region 执行sql语句
        /// <summary>
        /// 执行Sqlite语句
        /// </summary>
        /// <param name="sql">Sqlite语句</param>
        /// <param name="SQLiteParameter">Sqlite参数集合</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ExecuteSql(string sql, params SQLiteParameter[] SQLiteParameter)
        {
            // Passes the SQL and parameters to SqliteProvide using this instance's connection
            // string.
            return SqliteProvide.ExecuteSql(_ConnectionSettings, sql, SQLiteParameter);
        }

        /// <summary>
        /// 直接执行Sql语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ExecuteSql(string sql)
        {
            // The parameterless form, used by the Create* methods for DDL.
            return SqliteProvide.ExecuteSql(_ConnectionSettings, sql);
        }

        /// <summary>
        /// 批量事物提交
        /// </summary>
        /// <param name="items">sql语句集合</param>
        /// <param name="list">参数集合</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExecuteSqlTran(List<string> items, List<SQLiteParameter[]> list)
        {
            // Entry n of list must hold the parameters for statement n of items, as AddList builds
            // them.
            return SqliteProvide.ExecuteSqlTran(_ConnectionSettings, items, list);
        }

        /// <summary>
        /// 批量事物提交
        /// </summary>
        /// <param name="items">sql语句集合</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExecuteSqlTran(List<string> items)
        {
            // Runs the statements as one batch with no parameters.
            return SqliteProvide.ExecuteSqlTran(_ConnectionSettings, items);
        }

        /// <summary>
        /// 批量修改表结构
        /// </summary>
        /// <param name="items">sql语句集合</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExecuteSqlAlter(List<string> items)
        {
            // Used by GetDBStructure to apply the queued ALTER TABLE statements.
            return SqliteProvide.ExecuteSqlAlter(_ConnectionSettings, items);
        }

        /// <summary>
        /// 执行Sqlite查询,返回DataSet
        /// </summary>
        /// <param name="sql">执行查询的Sql语句</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataSet ExecuteGetDataSql(string sql)
        {
            // Runs raw SQL with no parameters; this is the lookup the Create* methods use.
            return SqliteProvide.Query(_ConnectionSettings, sql);
        }
        #endregion 

        /// <summary>
        /// 获取SQL语句
        /// </summary>
        /// <param name="sqlWhere"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetWhere(string sqlWhere)
        {
            // Null or empty input gives an empty string.
            if (string.IsNullOrEmpty(sqlWhere))
            {
                return string.Empty;
            }

            StringBuilder strWhere = new StringBuilder();
            // Trims both ends, so "  and x=1 " becomes "and x=1".
            sqlWhere = sqlWhere.TrimEnd().TrimStart();

            // Text longer than 3 characters that starts with neither "or " nor "and " (any case)
            // is returned with a trailing space. For example, "x=1 " becomes "x=1 ". Text of 3
            // characters or fewer, such as "a=1", falls through every branch and gives an empty
            // string.
            if (sqlWhere.Length > 3
                && sqlWhere.Substring(0, 3).ToLower() != "or "
                && sqlWhere.Substring(0, 4).ToLower() != "and ")
            {
                strWhere.Append(sqlWhere);
                strWhere.Append(" ");
                return strWhere.ToString();
            }
            //去掉开头的连接词
            if (sqlWhere.Length > 3 && sqlWhere.Substring(0, 3).ToLower() == "or ")
            {
                // Removes "or" but keeps its space: "or x=1" becomes " x=1 ".
                strWhere.Append(sqlWhere.Remove(0, 2));
                strWhere.Append(" ");
            }
            if (sqlWhere.Length > 3 && sqlWhere.Substring(0, 4).ToLower() == "and ")
            {
                // Removes "and" but keeps its space: "AND age>3" becomes " age>3 ".
                strWhere.Append(sqlWhere.Remove(0, 3));
                strWhere.Append(" ");
            }
            return strWhere.ToString();
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Exists(string sql)
        {
            // Delegates to SqliteProvide.Exists using this instance's connection string.
            return SqliteProvide.Exists(_ConnectionSettings, sql);
        }
        #region 对象转换
        /// <summary>
        /// 数据表转集体类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<T> TableToList<T>(DataTable dt) where T : new()
        {
            // Returns null, not an empty list, for a missing or empty table; GetAll, GetPager and
            // GetRows pass that null on.
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            List<T> result = new List<T>();
            Type type = typeof(T);
            string colName = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                T t = new T();
                // The property list is fetched again for every row.
                PropertyInfo[] p = typeof(T).GetProperties();
                foreach (PropertyInfo info in p)
                {
                    colName = info.Name;
                    // Properties with no matching column, and SQL NULL values, keep their default
                    // values.
                    if (dt.Columns.Contains(colName))
                    {
                        object val = dr[colName];
                        if (val != DBNull.Value)
                        {
                            // String values are HTML-decoded, so "&amp;" is read back as "&".
                            if (info.PropertyType.ToString() == "System.String")
                            {
                                info.SetValue(t, HttpUtility.HtmlDecode(val.ToString()), null);
                            }
                            else
                                info.SetValue(t, val, null);
                        }
                    }
                }
                result.Add(t);
            }
            return result;
        }
        /// <summary>
        /// 数据表转对象类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T TableToModel<T>(DataTable dt) where T : new()
        {
            // TableToList returns null for an empty table, so a caller must pass a table with
            // rows. Every Get method in this class checks Rows.Count > 0 before calling.
            List<T> list = TableToList<T>(dt);
            // Only the first mapped row is returned.
            if (list.Count > 0)
            {
                return list[0];
            }
            return default(T);
        }
        #endregion
        #endregion
    }
}
