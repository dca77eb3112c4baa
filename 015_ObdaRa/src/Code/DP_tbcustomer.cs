/*
 * Wraps one SQLite table of customer records, tbcustomer, with single and batch insert, update,
 * delete, a table-existence check, table creation, a schema read, a max-ticks lookup, a paged
 * query and a filtered query. The constructor builds the database path and may create the file.
 * Only if the file then exists does it set the connection string and create the SQLiteDBHelper.
 * Every other method first checks that both are set and returns its failure value (false, null or
 * 0) if not. Writes go through the helper's transactional execute calls and reads through its
 * scalar, table or data-set calls; each call passes a ref string that is logged when it comes back
 * non-empty. Every method catches its own exceptions, hands them to ErrorLog and returns the same
 * failure value, so callers never see a throw.
 */
using EllaTec.Codes;
using ObdaRa.Code.Common;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
namespace ObdaRa.Code
{
    /// <summary>
    /// 数据访问类
    /// </summary>
    public class DP_tbcustomer
    {
        /// <summary>
        /// SQLite 数据处理帮助类
        /// </summary>
        public SQLiteDBHelper _DataProvide;
        /// <summary>
        /// Stays empty until the constructor finds the database file; every public method treats an
        /// empty value, or a null _DataProvide, as "not ready" and returns at once.
        /// </summary>
        private string sqlitedb_connection_str;//设置连接字符串 

        #region 开放核心方法
        /// <summary>
        /// 开放数据操作类实例
        /// </summary>
        public static DP_tbcustomer Instance()
        {
            // Asks the constructor to create a missing database file but not the table. The
            // constructor catches its own errors, so an instance returned here may still have a
            // null _DataProvide and will then answer every call with its failure value.
            try
            {
                return new DP_tbcustomer(true, false);
            }
            catch (Exception ex)
            {
                // Only reached if the constructor throws outside its own try block; callers must
                // handle a null result.
                return null;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public DP_tbcustomer(bool isDealDbFileWhenFileNotExist, bool isDealTableWhenTableNotExist)
        {
            // Both fields are reset first, so any early return or caught exception below leaves
            // the object in the "not ready" state that every method's guard tests for.
            _DataProvide = null;
            sqlitedb_connection_str = string.Empty;

            // The script drops any existing tbcustomer before creating it, so running it erases
            // all stored rows. Each NOT NULL ON CONFLICT REPLACE column makes SQLite store the
            // column default instead of failing when NULL is inserted. The primary key (id,
            // externaluserid) has no conflict clause, so inserting a duplicate key pair fails
            // under SQLite's default ABORT rule. The script has 39 columns.
            createTableSqlText = @"DROP TABLE IF EXISTS [tbcustomer];
CREATE TABLE [tbcustomer] (
[id] NVARCHAR(128) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[externaluserid] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[appid] NVARCHAR(128) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[nickname] NVARCHAR(128) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[avatar] TEXT NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[gender] INT8 NOT NULL ON CONFLICT REPLACE DEFAULT 0, 
[remarkname] NVARCHAR(48) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[lastcalltime] DATETIME DEFAULT (DateTime('2001-01-01')), 
[visitcount] INT8 NOT NULL ON CONFLICT REPLACE DEFAULT 0, 
[sendmsgcount] INT8 NOT NULL ON CONFLICT REPLACE DEFAULT 0, 
[landingpageurl] NVARCHAR(2048) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[sourcekfid] NVARCHAR(128) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[sourcekfurlid] NVARCHAR(128) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[wxcode] NVARCHAR(2048) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[phonenumber] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[guishu] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[visitortype] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[remark] NVARCHAR(2048) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[address] NVARCHAR(2048) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[qq] NVARCHAR(48) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[email] NVARCHAR(48) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[tags] NVARCHAR(2048) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[ticks] INT8 NOT NULL ON CONFLICT REPLACE DEFAULT 0, 
[crtime] DATETIME DEFAULT (DateTime('2001-01-01')), 
[param1] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param2] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param3] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param4] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param5] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param6] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param7] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param8] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param9] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param10] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param11] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param12] NVARCHAR(256) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param13] NVARCHAR(512) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param14] NVARCHAR(512) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
[param15] NVARCHAR(512) NOT NULL ON CONFLICT REPLACE DEFAULT '', 
PRIMARY KEY ([id], [externaluserid]))
;";

            // Must list the same 39 columns, in the same order, as addFiledsValue and as the
            // parameter arrays built in AddList and AddData. Adding a column means editing the
            // create script, both strings and both arrays together.
            addFileds = "[id], [externaluserid], [appid], [nickname], [avatar], [gender], [remarkname], [lastcalltime], [visitcount], [sendmsgcount], [landingpageurl], [sourcekfid], [sourcekfurlid], [wxcode], [phonenumber], [guishu], [visitortype], [remark], [address], [qq], [email], [tags], [ticks], [crtime], [param1], [param2], [param3], [param4], [param5], [param6], [param7], [param8], [param9], [param10], [param11], [param12], [param13], [param14], [param15]";

            // One placeholder per column in addFileds; each name must match a SQLiteParameter name
            // used in AddList and AddData, or the value goes unbound.
            addFiledsValue = "@id, @externaluserid, @appid, @nickname, @avatar, @gender, @remarkname, @lastcalltime, @visitcount, @sendmsgcount, @landingpageurl, @sourcekfid, @sourcekfurlid, @wxcode, @phonenumber, @guishu, @visitortype, @remark, @address, @qq, @email, @tags, @ticks, @crtime, @param1, @param2, @param3, @param4, @param5, @param6, @param7, @param8, @param9, @param10, @param11, @param12, @param13, @param14, @param15";


            try
            {
                //1、先判断数据库文件是否存在，如果数据库文件不存在则创建
                string dbPath = System.IO.Path.Combine(Config.DBFilePath, AsApplication.Config.SiteID, "db", ObdaRa.Code.Common.PublicClass.clientsDbFileName);
                // Path.Combine throws on a null part, and the catch below logs that. This test
                // returns only when the combined path is empty, which leaves both fields unset.
                if (string.IsNullOrEmpty(dbPath))
                {
                    return;
                }
                // The file is created only when the caller asks for it; otherwise a missing file
                // simply leaves the instance unusable.
                if (!DiskFileManage.FileExists(dbPath) && isDealDbFileWhenFileNotExist)
                {
                    DiskFileManage.CreateDBFile(dbPath);
                }
                // The file is checked again instead of trusting CreateDBFile. If creation failed,
                // no connection string or helper is set, and later calls fail their guards instead
                // of opening a missing path.
                if (DiskFileManage.FileExists(dbPath))
                {
                    // The connection string carries only the Data Source key, so all other
                    // connection settings are the provider's defaults.
                    sqlitedb_connection_str = string.Format("Data Source={0}", dbPath);//创建DB数据库连接字符串 

                    //2、创建数据库操作类的实例
                    _DataProvide = new SQLiteDBHelper(sqlitedb_connection_str);//创建SQLite数据库访问辅助类实例
                }
                // CreateTable drops before it creates, so it is run only when the check reports no
                // table. The check and the create both pass a timeout of 15.
                if (isDealTableWhenTableNotExist && _DataProvide != null && !CheckExistTable(15))
                {
                    CreateTable(15);
                }
            }
            catch (Exception ex)
            {
                // Any exception from path building, file handling or helper creation ends up here,
                // and the object is returned with whatever fields were already set.
                ErrorLog.AddErrorLog(ex, "DP_tbcustomer_CreateInstance");
            }
        }


        /// <summary>
        /// 批量添加数据记录（不删除原来数据）
        /// </summary>
        /// <returns>操作是否成功</returns>
        public bool AddList(List<tbcustomerModel> itemList)
        {
            // Returns false for a null or empty list, a not-ready instance, a helper result of
            // zero or less, or any exception.
            bool dealRet = false;
            try
            {
                if (itemList == null || itemList.Count == 0 || string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return dealRet;
                }
                string sqlText_Add = string.Empty;
                // The INSERT text is built once and shared by every row; only the parameter sets
                // differ per row.
                string addSql = string.Format("INSERT INTO tbcustomer ({0}) VALUES ({1})", addFileds, addFiledsValue);
                List<SQLiteParameter[]> allPars = new List<SQLiteParameter[]>();
                foreach (tbcustomerModel item in itemList)
                {
                    // Rows with an empty id are skipped silently. If every row is skipped, an
                    // empty parameter list is still passed to the helper.
                    if (string.IsNullOrEmpty(item.id)) continue;
                    // One parameter per column, in the order of addFiledsValue. A null property
                    // bound as NULL takes the column default through the ON CONFLICT REPLACE rule.
                    SQLiteParameter[] pars = new SQLiteParameter[]
                    {
                        new SQLiteParameter("@id",item.id),
                        new SQLiteParameter("@externaluserid", item.externaluserid),
                        new SQLiteParameter("@appid", item.appid),
                        new SQLiteParameter("@nickname", item.nickname),
                        new SQLiteParameter("@avatar", item.avatar),
                        new SQLiteParameter("@gender", item.gender),
                        new SQLiteParameter("@remarkname", item.remarkname),
                        new SQLiteParameter("@lastcalltime", item.lastcalltime),
                        new SQLiteParameter("@visitcount", item.visitcount),
                        new SQLiteParameter("@sendmsgcount", item.sendmsgcount),
                        new SQLiteParameter("@landingpageurl", item.landingpageurl),
                        new SQLiteParameter("@sourcekfid", item.sourcekfid),
                        new SQLiteParameter("@sourcekfurlid", item.sourcekfurlid),
                        new SQLiteParameter("@wxcode", item.wxcode),
                        new SQLiteParameter("@phonenumber", item.phonenumber),
                        new SQLiteParameter("@guishu", item.guishu),
                        new SQLiteParameter("@visitortype", item.visitortype),
                        new SQLiteParameter("@remark", item.remark),
                        new SQLiteParameter("@address", item.address),
                        new SQLiteParameter("@qq", item.qq),
                        new SQLiteParameter("@email", item.email),
                        new SQLiteParameter("@tags", item.tags),
                        new SQLiteParameter("@ticks", item.ticks),
                        new SQLiteParameter("@crtime", item.crtime),
                        new SQLiteParameter("@param1", item.param1),
                        new SQLiteParameter("@param2", item.param2),
                        new SQLiteParameter("@param3", item.param3),
                        new SQLiteParameter("@param4", item.param4),
                        new SQLiteParameter("@param5", item.param5),
                        new SQLiteParameter("@param6", item.param6),
                        new SQLiteParameter("@param7", item.param7),
                        new SQLiteParameter("@param8", item.param8),
                        new SQLiteParameter("@param9", item.param9),
                        new SQLiteParameter("@param10", item.param10),
                        new SQLiteParameter("@param11", item.param11),
                        new SQLiteParameter("@param12", item.param12),
                        new SQLiteParameter("@param13", item.param13),
                        new SQLiteParameter("@param14", item.param14),
                        new SQLiteParameter("@param15", item.param15)
                    };
                    allPars.Add(pars);
                }
                // All rows are sent in one helper call with a fixed timeout of 300, so the caller
                // cannot change the timeout here. Success means only that the returned count is
                // positive. A row whose (id, externaluserid) pair already exists meets the primary
                // key's default conflict rule.
                long effectRows = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime3(addSql, allPars, 300, ref sqlText_Add, true);
                if (effectRows <= 0)
                {
                    dealRet = false;
                    if (!string.IsNullOrEmpty(sqlText_Add))
                        ErrorLog.AddLog(string.Format("[添加失败]{0}", sqlText_Add));
                }
                else
                {
                    dealRet = true;
                    if (!string.IsNullOrEmpty(sqlText_Add))
                        ErrorLog.AddLog(string.Format("[添加成功]{0}", sqlText_Add));
                }
            }
            catch (Exception ex)
            {
                // An exception while building parameters, for example a null item in the list,
                // also lands here and yields false.
                ErrorLog.AddErrorLog(ex, "DP_tbcustomer_AddList");
                dealRet = false;
                return dealRet;
            }
            return dealRet;
        }

        /// <summary>
        /// 添加数据库记录（带超时参数）
        /// </summary>
        /// <param name="item">插入数据库记录的对象模型</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>操作是否成功</returns>
        public bool AddData(tbcustomerModel item, int timeout = 15)
        {
            bool dealRet = false;
            string sqlText_Add = string.Empty;
            try
            {
                // A null item or a not-ready instance returns false before any SQL is built.
                if (item == null || string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return dealRet;
                }
                // The id is required because it is half of the primary key; an empty id is
                // rejected instead of being inserted as the empty default.
                if (string.IsNullOrEmpty(item.id))
                {
                    return dealRet;
                }
                // A zero or negative timeout falls back to 15, the same default used by every
                // method that takes a timeout.
                if (timeout <= 0)
                    timeout = 15;
                string addSql = string.Format("INSERT INTO tbcustomer ({0}) VALUES ({1})", addFileds, addFiledsValue);
                SQLiteParameter[] pars = new SQLiteParameter[]
                {
                    new SQLiteParameter("@id",item.id),
                    new SQLiteParameter("@externaluserid", item.externaluserid),
                    new SQLiteParameter("@appid", item.appid),
                    new SQLiteParameter("@nickname", item.nickname),
                    new SQLiteParameter("@avatar", item.avatar),
                    new SQLiteParameter("@gender", item.gender),
                    new SQLiteParameter("@remarkname", item.remarkname),
                    new SQLiteParameter("@lastcalltime", item.lastcalltime),
                    new SQLiteParameter("@visitcount", item.visitcount),
                    new SQLiteParameter("@sendmsgcount", item.sendmsgcount),
                    new SQLiteParameter("@landingpageurl", item.landingpageurl),
                    new SQLiteParameter("@sourcekfid", item.sourcekfid),
                    new SQLiteParameter("@sourcekfurlid", item.sourcekfurlid),
                    new SQLiteParameter("@wxcode", item.wxcode),
                    new SQLiteParameter("@phonenumber", item.phonenumber),
                    new SQLiteParameter("@guishu", item.guishu),
                    new SQLiteParameter("@visitortype", item.visitortype),
                    new SQLiteParameter("@remark", item.remark),
                    new SQLiteParameter("@address", item.address),
                    new SQLiteParameter("@qq", item.qq),
                    new SQLiteParameter("@email", item.email),
                    new SQLiteParameter("@tags", item.tags),
                    new SQLiteParameter("@ticks", item.ticks),
                    new SQLiteParameter("@crtime", item.crtime),
                    new SQLiteParameter("@param1", item.param1),
                    new SQLiteParameter("@param2", item.param2),
                    new SQLiteParameter("@param3", item.param3),
                    new SQLiteParameter("@param4", item.param4),
                    new SQLiteParameter("@param5", item.param5),
                    new SQLiteParameter("@param6", item.param6),
                    new SQLiteParameter("@param7", item.param7),
                    new SQLiteParameter("@param8", item.param8),
                    new SQLiteParameter("@param9", item.param9),
                    new SQLiteParameter("@param10", item.param10),
                    new SQLiteParameter("@param11", item.param11),
                    new SQLiteParameter("@param12", item.param12),
                    new SQLiteParameter("@param13", item.param13),
                    new SQLiteParameter("@param14", item.param14),
                    new SQLiteParameter("@param15", item.param15)
                };

                // Uses the helper's single-parameter-set call. A result of zero or less, including
                // a failed insert of a duplicate key pair, returns false.
                int effectRows = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(addSql, pars, timeout, ref sqlText_Add, true);
                if (effectRows <= 0)
                {
                    dealRet = false;
                    if (!string.IsNullOrEmpty(sqlText_Add))
                        ErrorLog.AddLog(string.Format("[添加失败]{0}", sqlText_Add));
                }
                else
                {
                    dealRet = true;
                    if (!string.IsNullOrEmpty(sqlText_Add))
                        ErrorLog.AddLog(string.Format("[添加成功]{0}", sqlText_Add));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbcustomer_AddData");
                dealRet = false;
                return dealRet;
            }
            return dealRet;
        }


        /// <summary>
        /// 根据条件修改数据库记录（带超时参数）
        /// </summary>
        /// <param name="objModify">需要修改的字段集合[键为字段名,值为更新后的值](可以组合多个修改条件)</param>
        /// <param name="sWhere">约束条件sWhere</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>操作是否成功</returns>
        public bool UpdateData(Dictionary<string, object> objModify, string sWhere, int timeout = 15)
        {
            // Builds one UPDATE from the dictionary. Each key is used both as the column name and
            // as the parameter name, so keys must be plain column names without brackets or an @
            // prefix.
            bool dealRet = false;
            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return dealRet;
                }
                // An empty dictionary would produce "UPDATE tbcustomer SET " with nothing after
                // it, so it is refused.
                if (objModify == null || objModify.Count < 1)
                {
                    return dealRet;
                }
                if (timeout <= 0)
                    timeout = 15;

                int index = 0;
                StringBuilder strSql = new StringBuilder(); ;
                strSql.Append("UPDATE tbcustomer SET ");
                // The array is sized to the dictionary count, and index fills it in the same order
                // in which the SET clauses are appended.
                SQLiteParameter[] pars = new SQLiteParameter[objModify.Count];
                foreach (KeyValuePair<string, object> kvp in objModify)
                {
                    pars[index] = new SQLiteParameter(string.Format("@{0}", kvp.Key), kvp.Value);
                    if (index > 0)
                        strSql.Append(" , ");
                    // Example: {"nickname":"A","visitcount":3} with sWhere "id='x'" becomes
                    // "UPDATE tbcustomer SET nickname = @nickname , visitcount = @visitcount WHERE
                    // id='x'".
                    strSql.Append(kvp.Key).Append(" = ").Append("@").Append(kvp.Key);
                    index++;
                }
                // An empty sWhere adds no WHERE clause, so the update applies to every row in the
                // table. Unlike DeleteData, the WHERE keyword is added here and must not be in
                // sWhere.
                if (!string.IsNullOrEmpty(sWhere))
                {
                    strSql.Append(" WHERE ").Append(sWhere);
                }

                String sqlText_Update = string.Empty;
                // An update that matches no rows returns 0 and is reported as false, the same as a
                // failed statement.
                int effectRows = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(strSql.ToString(), pars, timeout, ref sqlText_Update, true);
                if (effectRows <= 0)
                {
                    dealRet = false;
                    if (!string.IsNullOrEmpty(sqlText_Update))
                        ErrorLog.AddLog(string.Format("[更新失败]{0}", sqlText_Update));
                }
                else
                {
                    dealRet = true;
                    if (!string.IsNullOrEmpty(sqlText_Update))
                        ErrorLog.AddLog(string.Format("[更新成功]{0}", sqlText_Update));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbcustomer_UpdateData");
                dealRet = false;
                return dealRet;
            }
            return dealRet;
        }

        /// <summary>
        /// 根据条件删除数据库记录（带超时参数）
        /// </summary>
        /// <param name="sWhere">约束条件</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>操作是否成功</returns>
        public bool DeleteData(string sWhere, int timeout = 15)
        {
            bool dealRet = false;
            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return dealRet;
                }
                if (timeout <= 0)
                    timeout = 15;
                // An empty condition is refused, so this method never issues an unfiltered DELETE.
                if (string.IsNullOrEmpty(sWhere))
                {
                    return dealRet;
                }

                // The condition is placed straight after the table name and no WHERE keyword is
                // added, so sWhere must carry its own, for example "WHERE id='x'" gives "DELETE
                // FROM tbcustomer WHERE id='x'".
                string delStr = string.Format(@"DELETE FROM tbcustomer {0}", sWhere);
                String sqlText_Del = string.Empty;
                // No parameters are bound, so any values must already be written into sWhere.
                int effectRows = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(delStr, null, timeout, ref sqlText_Del, true);
                // Deleting zero matching rows returns false, just like a failed statement.
                if (effectRows <= 0)
                {
                    dealRet = false;
                    if (!string.IsNullOrEmpty(sqlText_Del))
                        ErrorLog.AddLog(string.Format("[删除失败]{0}", sqlText_Del));
                }
                else
                {
                    dealRet = true;
                    if (!string.IsNullOrEmpty(sqlText_Del))
                        ErrorLog.AddLog(string.Format("[删除成功]{0}", sqlText_Del));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbcustomer_DeleteData");
                dealRet = false;
                return dealRet;
            }
            return dealRet;
        }




        #endregion
        #region 私有方法
        /// <summary>
        /// Set once in the constructor and read by both insert methods.
        /// </summary>
        private string addFileds;
        private string addFiledsValue;

        /// <summary>
        /// 检测当前数据库是否已存在指定的表
        /// </summary>
        public bool CheckExistTable(int timeout = 15)
        {
            // Returns false both when the count is 0 and when an exception is caught, so false
            // alone does not show which happened.
            bool dealRet = false;
            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return dealRet;
                }
                if (timeout <= 0)
                {
                    timeout = 15;
                }

                // Counts the rows in SQLite's catalog table that describe a table named
                // tbcustomer; the result is 0 or 1.
                string sqlStr = @"SELECT COUNT(1) FROM sqlite_master WHERE type='table' AND name='tbcustomer'";
                String sqlText = string.Empty;
                var obj = _DataProvide.GetExecuteScalarDataWithParamWithTime(sqlStr, null, timeout, ref sqlText);
                //检测当前数据库是否已存在指定的表
                int objCount = 0;
                // A null scalar is treated as a count of 0, meaning the table is absent.
                if (obj != null)
                {
                    objCount = BelnoRix.ToInt(obj);
                }
                if (objCount <= 0)
                {
                    dealRet = false;
                    if (!string.IsNullOrEmpty(sqlText))
                        ErrorLog.AddLog(string.Format("[检测表不存在]{0}", sqlText));
                }
                else
                {
                    dealRet = true;
                    if (!string.IsNullOrEmpty(sqlText))
                        ErrorLog.AddLog(string.Format("[检测表存在]{0}", sqlText));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbcustomer_CheckExistTable");
                dealRet = false;
                return dealRet;
            }
            return dealRet;
        }

        /// <summary>
        /// Filled in the constructor; CreateTable runs it unchanged, including its DROP TABLE step.
        /// </summary>
        string createTableSqlText;
        /// <summary>
        /// 创建数据表
        /// </summary>
        /// <param name="timeout">超时时间</param>
        /// <returns>操作是否成功</returns>
        public bool CreateTable(int timeout = 15)
        {
            bool dealRet = false;
            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return dealRet;
                }
                if (timeout <= 0)
                {
                    timeout = 15;
                }
                // Running this script drops any existing tbcustomer with all its rows before
                // creating a fresh, empty one.
                string sqlText = createTableSqlText;
                String sqlText_Create = string.Empty;
                int result = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(sqlText, null, timeout, ref sqlText_Create, true);
                // DROP and CREATE statements change no rows, so a result of 0 must count as
                // success here. Only a negative result, unlike the write methods' zero-or-less
                // test, is treated as failure.
                if (result < 0)
                {
                    dealRet = false;
                    if (!string.IsNullOrEmpty(sqlText_Create))
                        ErrorLog.AddLog(string.Format("[创建表失败]{0}", sqlText_Create));
                }
                else
                {
                    dealRet = true;
                    if (!string.IsNullOrEmpty(sqlText_Create))
                        ErrorLog.AddLog(string.Format("[创建表成功]{0}", sqlText_Create));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbcustomer_CreateTable");
                dealRet = false;
                return dealRet;
            }
            return dealRet;
        }

        /// <summary>
        /// 提取数据库结构描述
        /// </summary>
        public DataTable GetDBTableStructure()
        {
            DataTable dealRet = null;
            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return dealRet;
                }
                string sqlStr = @"PRAGMA table_info([tbcustomer])";
                String sqlText = string.Empty;
                // Uses a fixed timeout of 30. The table is returned as the helper gives it, even
                // when sqlText reports a failure.
                dealRet = _DataProvide.GetDataTableWithParamWithTime(sqlStr, null, 30, ref sqlText);
                if (!string.IsNullOrEmpty(sqlText))
                {
                    ErrorLog.AddLog(string.Format("[提取数据表结构失败]{0}", sqlText));
                }
            }
            catch (Exception ex)
            {
                // On an exception the result stays null, so null means either "not ready" or an
                // error.
                ErrorLog.AddErrorLog(ex, "DP_tbcustomer_GetDBTableStructure");
            }
            return dealRet;
        }

        /// <summary>
        /// 提取数当前数据表内访客记录的最大时间戳
        /// </summary>
        public long GetDBTableMaxTicks()
        {
            // Returns 0 when the instance is not ready, when the query fails or throws, and when
            // the helper returns no rows.
            long maxVal = 0;
            try
            {
                if (BelnoRix.IsEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return maxVal;
                }
                // MAX over an empty table returns a single row holding NULL, and the clause WHERE
                // 1>0 is always true. The value stored for that NULL is whatever BelnoRix.ToLong
                // yields for it.
                string sqlStr = @"SELECT MAX(ticks) FROM [tbcustomer] WHERE 1>0;";
                string sqlText = string.Empty;
                System.Data.DataTable dt = _DataProvide.GetDataTableWithParamWithTime(sqlStr, null, 120, ref sqlText);
                if (BelnoRix.IsNotEmpty(sqlText))
                    ErrorLog.AddLog(string.Format("[查询失败]{0}", sqlText));
                // Reads only the first cell of the first row, which is where the single MAX value
                // lands.
                if (dt != null && dt.Rows.Count > 0)
                    maxVal = BelnoRix.ToLong(dt.Rows[0][0]);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbcustomer_GetDBPageList");
            }
            finally
            {
                // The finally block runs on the exception path as well, so a negative value is
                // always raised to 0 before returning.
                if (maxVal < 0)
                    maxVal = 0;
            }
            return maxVal;
        }


        /// <summary>
        /// 提取分页列表
        /// </summary>
        /// <param name="pIndex">页码</param>
        /// <param name="pSize">页大小</param>
        /// <param name="where">查询条件，不用加where，如果where为空则默认为查询全部记录</param>
        /// <param name="order">排序字段串(单字段可直接将字段名作为参数，多字段时以逗号分隔)</param>
        /// <param name="totalCount">总数</param>
        /// <returns>分页列表</returns>
        public DataTable GetDBPageList(int pIndex, int pSize, string where, string order, out int totalCount)
        {
            DataTable dealRet = null;
            totalCount = 0;
            try
            {
                if (BelnoRix.IsEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return dealRet;
                }
                // Both where and order are inserted into the SQL as raw text, so they must be
                // valid SQL fragments given without their keywords.
                if (BelnoRix.IsNotEmpty(where))
                    where = " WHERE " + where;
                if (BelnoRix.IsNotEmpty(order))
                    order = " ORDER BY " + order;
                // Two statements run in one call: the page, then the total count under the same
                // filter. Example: pIndex 3 with pSize 20 gives LIMIT 20 OFFSET 40, which returns
                // rows 41 to 60. In SQLite a negative OFFSET acts as 0 and a negative LIMIT means
                // no limit.
                string sqlStr = string.Format(@"SELECT * FROM [tbcustomer] {0} {1} LIMIT {2} OFFSET {3} ;SELECT COUNT(1) FROM [tbcustomer] {4};", where, order, pSize, (pIndex - 1) * pSize, where);
                string sqlText = string.Empty;
                System.Data.DataSet ds = _DataProvide.GetDataSetWithParamWithTime(sqlStr, null, 120, ref sqlText);
                if (BelnoRix.IsNotEmpty(sqlText))
                    ErrorLog.AddLog(string.Format("[查询失败]{0}", sqlText));
                // Results are used only when exactly two tables come back. Otherwise the method
                // returns null and totalCount stays 0.
                if (ds != null && ds.Tables.Count == 2)
                {
                    dealRet = ds.Tables[0];
                    // The total comes from the second statement, so it counts every row matching
                    // where, not just the rows on this page.
                    totalCount = BelnoRix.ToIntZero(ds.Tables[1].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbcustomer_GetDBPageList");
            }
            return dealRet;
        }

        /// <summary>
        /// 按指定条件提取数据记录
        /// </summary>
        /// <returns>提取的数据记录列表</returns>
        public DataTable GetDBByWhere(string where)
        {
            DataTable dealRet = null;
            try
            {
                if (BelnoRix.IsEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return dealRet;
                }

                where = (BelnoRix.IsNotEmpty(where) ? " WHERE " : string.Empty) + where;
                // The condition gets a WHERE prefix only when it is non-empty, so an empty
                // argument selects every row.
                string sqlStr = string.Format(@"SELECT * FROM [tbcustomer] {0};", where);
                string sqlText = string.Empty;
                DataTable result = _DataProvide.GetDataTableWithParamWithTime(sqlStr, null, 120, ref sqlText);
                if (BelnoRix.IsNotEmpty(sqlText))
                    ErrorLog.AddLog(string.Format("[按条件查询失败]{0}", sqlText));
                // An empty result returns null instead of an empty table, so null covers "no
                // rows", "not ready" and "error" alike.
                if (result != null && result.Rows.Count > 0)
                {
                    dealRet = result;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbcustomer_GetDBByWhere");
            }
            return dealRet;
        }


        #endregion
    }
}
