/*
 * Gives insert, update, delete and query access to a tbchat table in a per-site SQLite file stored
 * under Config.DBFilePath, the site id and a chat folder. The constructor resolves that file, can
 * create it, builds an SQLiteDBHelper only when the file exists, and can then check for and create
 * the table. Every instance method first checks that helper and its connection string, and returns
 * false, null or an empty list if either is missing. Both insert methods share the column and
 * placeholder lists built in the constructor, so those strings and their parameter arrays must
 * stay in step. Each method catches and logs its own exceptions through ErrorLog, so callers see
 * failures only through return values.
 */
using EllaTec.Codes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.IO;
using ObdaRa.Code.Common;

namespace ObdaRa.Code
{
    /// <summary>
    /// tbchat数据访问提供类：tbchat聊天表
    /// </summary>
    public class DP_tbchat
    {
        //数据库操作类对像
        public SQLiteDBHelper _DataProvide;
        //数据库连接字符串
        private string sqlitedb_connection_str;
        /// <summary>
        /// Set in the constructor before the table check, because CreateTable, which the
        /// constructor may call, runs exactly this text.
        /// </summary>
        string createTableSqlText;
        /// <summary>
        /// Column list for INSERT. Its order and names must match addFiledsValue and the
        /// SQLiteParameter names built in AddList and AddData one to one, or values land in the
        /// wrong columns.
        /// </summary>
        private string addFileds = "";
        /// <summary>
        /// Holds 28 placeholders, one for each of the 28 columns in addFileds and in the same
        /// order; each must equal a parameter name used in the insert methods.
        /// </summary>
        private string addFiledsValue = "";

        #region 构造方法与实例化
        /// <summary>
        /// 获取本类实例
        /// </summary>
        public static DP_tbchat Instance()
        {
            try
            {
                // Passes true for the file flag and false for the table flag. A missing database
                // file is created, but no table check runs, so a fresh file has no tbchat table
                // from this path; callers that need the table must construct with the second flag
                // true or call CreateTable.
                return new DP_tbchat(true, false);
            }
            catch
            {
                // Null comes back only if construction throws past the constructor's own catch, so
                // callers must still test for null.
                return null;
            }
        }

        /// <summary>
        /// 构造方法，确定连接的数据库
        /// </summary>
        public DP_tbchat(bool isDealDbFileWhenFileNotExist, bool isDealTableWhenTableNotExist)
        {
            //生成创建表的sql执行文本createTableSqlText
            createTableSqlText = @"
CREATE TABLE IF NOT EXISTS [tbchat] (
    [id] NVARCHAR(50) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [appid] NVARCHAR(100) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [customerid] NVARCHAR(100) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [datamonth] DATETIME NOT NULL ON CONFLICT REPLACE DEFAULT ('1900-01-01'),
    [starttime] DATETIME NOT NULL ON CONFLICT REPLACE DEFAULT ('1900-01-01'),
    [endtime] DATETIME NOT NULL ON CONFLICT REPLACE DEFAULT ('1900-01-01'),
    [visitcount] BIGINT NOT NULL ON CONFLICT REPLACE DEFAULT ((0)),
    [landingpageurl] NVARCHAR(200) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [ticks] BIGINT NOT NULL ON CONFLICT REPLACE DEFAULT ((0)),
    [visitlastcalltime] DATETIME NOT NULL ON CONFLICT REPLACE DEFAULT ('1900-01-01'),
    [userlastcalltime] DATETIME NOT NULL ON CONFLICT REPLACE DEFAULT ('1900-01-01'),
    [sourcekfid] NVARCHAR(100) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [sourcekfurlid] NVARCHAR(100) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param1] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param2] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param3] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param4] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param5] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param6] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param7] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param8] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param9] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param10] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param11] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param12] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param13] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param14] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
    [param15] NVARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT ('') COLLATE NOCASE,
     PRIMARY KEY([id])
)";
            // The script declares every column NOT NULL ON CONFLICT REPLACE, so SQLite swaps an
            // inserted null for the column default ('', 0 or '1900-01-01') instead of failing. The
            // primary key on id has no such clause, so inserting an id that already exists fails.
            // These column names follow the table's declaration order.
            addFileds = @"id,appid,customerid,datamonth,starttime,endtime,visitcount,landingpageurl,ticks,visitlastcalltime,userlastcalltime,sourcekfid,sourcekfurlid,param1,param2,param3,param4,param5,param6,param7,param8,param9,param10,param11,param12,param13,param14,param15";
            addFiledsValue = "@id,@appid,@customerid,@datamonth,@starttime,@endtime,@visitcount,@landingpageurl,@ticks,@visitlastcalltime,@userlastcalltime,@sourcekfid,@sourcekfurlid,@param1,@param2,@param3,@param4,@param5,@param6,@param7,@param8,@param9,@param10,@param11,@param12,@param13,@param14,@param15";

            try
            {
                // Builds DBFilePath/SiteID/chat/chatAndMsgDbFileName. Path.Combine throws if any
                // part is null; the catch below logs that and leaves the instance without a
                // helper.
                string fileName = Path.Combine(Config.DBFilePath, AsApplication.Config.SiteID, "chat", PublicClass.chatAndMsgDbFileName);
                if (!string.IsNullOrEmpty(fileName))
                {
                    //判断数据库文件是否存在
                    if (isDealDbFileWhenFileNotExist == true && DiskFileManage.FileExists(fileName) == false)
                    {
                        //文件不存在
                        //处理数据库文件
                        DiskFileManage.CreateDBFile(fileName);
                    }

                    // Checked again after the optional create, so the helper is built whenever the
                    // file exists by now, whether it existed before or was just made. If it still
                    // does not exist, both the connection string and the helper stay null, and
                    // every method returns its failure value without touching the database.
                    if (DiskFileManage.FileExists(fileName))
                    {
                        sqlitedb_connection_str = string.Format(@"Data Source={0};", fileName);

                        //返回连接实例
                        _DataProvide = new SQLiteDBHelper(sqlitedb_connection_str);
                    }

                    // CheckExistTable and CreateTable both need the helper, so this step runs only
                    // when one was created.
                    if (isDealTableWhenTableNotExist == true && _DataProvide != null)
                    {
                        //构造函数调用公共方法：CheckExistTable判断对应数据库表是否存在
                        bool isExistTable = CheckExistTable();

                        // CreateTable uses IF NOT EXISTS, so this check only avoids an extra
                        // statement; the creation result is not used.
                        if (isExistTable == false)
                        {
                            //我们只建立表
                            bool result = CreateTable();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors are logged, not rethrown, so a constructed object may have no helper; the
                // guards at the top of each method cover that case.
                ErrorLog.AddErrorLog(ex, "DP_tbchat->New");
            }
        }
        #endregion

        #region 添加数据方法
        /// <summary>
        /// 批量添加tbchat记录到表tbchat
        /// </summary>
        /// <param name="itemList">待插入记录实体集合</param>
        public bool AddList(List<tbchatModel> itemList)
        {
            bool result = false;
            try
            {
                // Rejects a null or empty list, or an unusable helper, and returns false without
                // calling the database.
                if (itemList == null || itemList.Count == 0 || string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return result;
                }

                string returnErrTxt = string.Empty;

                // One statement text serves every row; each row adds only its own parameter array,
                // and all arrays go to the helper in one call with a fixed 300 second timeout.
                string sqlStr = string.Format("INSERT INTO tbchat ({0}) VALUES({1});", addFileds, addFiledsValue);
                List<SQLiteParameter[]> parameList = new List<SQLiteParameter[]>();
                foreach (var item in itemList)
                {
                    // Rows without an id are skipped instead of failing the batch, because id is
                    // the primary key. If every row is skipped, the helper is still called with an
                    // empty parameter list.
                    if (string.IsNullOrEmpty(item.id))
                    {
                        continue;
                    }
                    SQLiteParameter[] parCmd = new SQLiteParameter[] {
                        new SQLiteParameter("@id", item.id),
                        new SQLiteParameter("@appid", item.appid),
                        new SQLiteParameter("@customerid", item.customerid),
                        new SQLiteParameter("@datamonth", item.datamonth),
                        new SQLiteParameter("@starttime", item.starttime),
                        new SQLiteParameter("@endtime", item.endtime),
                        new SQLiteParameter("@visitcount", item.visitcount),
                        new SQLiteParameter("@landingpageurl", item.landingpageurl),
                        new SQLiteParameter("@ticks", item.ticks),
                        new SQLiteParameter("@visitlastcalltime", item.visitlastcalltime),
                        new SQLiteParameter("@userlastcalltime", item.userlastcalltime),
                        new SQLiteParameter("@sourcekfid", item.sourcekfid),
                        new SQLiteParameter("@sourcekfurlid", item.sourcekfurlid),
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
                        new SQLiteParameter("@param15", item.param15),
                    };

                    parameList.Add(parCmd);
                }


                // Only a positive return counts as success. The helper's message is logged in both
                // branches, since it can carry text even when the call succeeds.
                long resultI = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime3(sqlStr, parameList, 300, ref returnErrTxt, true);
                if (resultI > 0)
                {
                    result = true;
                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->AddList执行信息:{0}", returnErrTxt));
                    }
                }
                else
                {
                    result = false;
                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->AddList执行信息:{0}", returnErrTxt));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the call with false after logging, including the one raised
                // when a null entry in itemList reaches item.id.
                ErrorLog.AddErrorLog(ex, "DP_tbchat->AddList");
                result = false;
                return result;
            }

            return result;
        }

        /// <summary>
        /// 添加tbchat记录到表tbchat
        /// </summary>
        /// <param name="item">单条记录实体</param>
        /// <param name="timeout">超时时限(单位秒)</param>
        public bool AddData(tbchatModel item, int timeout = 15)
        {
            bool result = false;
            try
            {
                // A null item returns false before any parameter is built.
                if (item == null)
                {
                    return result;
                }

                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return result;
                }

                string returnErrTxt = string.Empty;

                // Names and order match addFiledsValue. A null field is bound as null, and the
                // column default then applies through ON CONFLICT REPLACE.
                SQLiteParameter[] parCmd = new SQLiteParameter[] {
                        new SQLiteParameter("@id", item.id),
                        new SQLiteParameter("@appid", item.appid),
                        new SQLiteParameter("@customerid", item.customerid),
                        new SQLiteParameter("@datamonth", item.datamonth),
                        new SQLiteParameter("@starttime", item.starttime),
                        new SQLiteParameter("@endtime", item.endtime),
                        new SQLiteParameter("@visitcount", item.visitcount),
                        new SQLiteParameter("@landingpageurl", item.landingpageurl),
                        new SQLiteParameter("@ticks", item.ticks),
                        new SQLiteParameter("@visitlastcalltime", item.visitlastcalltime),
                        new SQLiteParameter("@userlastcalltime", item.userlastcalltime),
                        new SQLiteParameter("@sourcekfid", item.sourcekfid),
                        new SQLiteParameter("@sourcekfurlid", item.sourcekfurlid),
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
                        new SQLiteParameter("@param15", item.param15),
                    };


                // An empty id is rejected because id is the primary key, so no insert is sent even
                // though the parameters are already built.
                if (string.IsNullOrEmpty(item.id))
                {
                    return false;
                }

                // A zero or negative timeout falls back to 15 seconds; for example, -1 becomes 15.
                // The other methods that take a timeout apply the same rule.
                if (timeout <= 0)
                {
                    timeout = 15;
                }

                ///生成插入特定记录的SQL执行文本
                returnErrTxt = string.Empty;
                // This is a plain INSERT, so an id already in the table makes the insert fail
                // rather than replace the existing row.
                string insertSqlText = string.Format("INSERT INTO tbchat ({0}) VALUES({1});", addFileds, addFiledsValue);
                //注意:返回0或负数都表示不成功
                int intResult = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(insertSqlText, parCmd, timeout, ref returnErrTxt, true);

                if (intResult > 0)
                {
                    result = true;
                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->AddData执行信息:{0}", returnErrTxt));
                    }
                }
                else
                {
                    result = false;

                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->AddData执行信息:{0}", returnErrTxt));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchat->AddData");
                result = false;
                return result;
            }

            return result;
        }
        #endregion
        #region 修改方法
        /// <summary>
        /// 修改表tbchat的记录
        /// </summary>
        /// <param name="objModify">待修改字段的键值对，主键值对注意不能修改</param>
        /// <param name="sWhere">待修改记录的条件(不要where关键字)。如userid=3 </param>
        /// <param name="timeout">超时时限(单位秒)</param>
        public bool UpdateData(Dictionary<string, object> objModify, string sWhere, int timeout = 15)
        {
            bool result = false;

            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return result;
                }

                // With no fields to set there is no statement to build, so the method returns
                // false.
                if (objModify == null || objModify.Count < 1)
                {
                    return result;
                }

                if (timeout <= 0)
                {
                    timeout = 15;
                }

                // Each dictionary key is used as both the column name and the parameter name, so
                // keys must be real column names. For example, {visitcount: 3, param1: "x"} with
                // sWhere "id='a1'" builds UPDATE tbchat SET visitcount=@visitcount, param1=@param1
                // where id='a1'.
                int i = 0;
                StringBuilder sb = new StringBuilder();
                sb.Append("UPDATE tbchat SET ");

                // The array is sized to the dictionary, so i indexes it one to one as the loop
                // walks the entries.
                SQLiteParameter[] sqliteparameters = new SQLiteParameter[objModify.Count];
                foreach (var item in objModify)
                {
                    sqliteparameters[i] = new SQLiteParameter(string.Format("@{0}", item.Key), item.Value);
                    // A comma is added before every entry except the first, which keeps the SET
                    // list well formed.
                    if (i > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(item.Key).Append("=@").Append(item.Key);

                    i++;
                }
                // sWhere is appended verbatim after the where keyword. When it is empty, no WHERE
                // clause is added and the update applies to every row in tbchat.
                if (!string.IsNullOrEmpty(sWhere))
                {
                    sb.Append(" where ").Append(sWhere);
                }

                string returnErrTxt = string.Empty;
                ///调用数据库操作类里的方法
                int intResult = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(sb.ToString(), sqliteparameters, timeout, ref returnErrTxt, true);
                ///根据返回值确定操作是否成功
                if (intResult > 0)
                {
                    // Only a positive helper result counts as success here, the same rule the
                    // insert methods use.
                    result = true;
                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->UpdateData执行信息:{0}", returnErrTxt));
                    }
                }
                else
                {
                    result = false;

                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->UpdateData执行信息:{0}", returnErrTxt));
                    }

                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchat->UpdateData");
                result = false;
                return result;
            }

            return result;
        }
        #endregion
        #region 删除方法
        /// <summary>
        /// 根据where条件删除tbchat记录，条件为空时不删除
        /// </summary>
        /// <param name="sWhere">查询条件(不要where关键字)</param>
        /// <param name="timeout">超时时限(单位秒)</param>
        public bool DeleteData(string sWhere, int timeout = 15)
        {
            bool result = false;

            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return result;
                }

                if (timeout <= 0)
                {
                    timeout = 15;
                }

                // An empty condition returns false instead of deleting every row. The condition is
                // inserted verbatim after WHERE, so "customerid='c1'" gives DELETE FROM tbchat
                // WHERE customerid='c1'.
                if (string.IsNullOrEmpty(sWhere))
                {
                    return result;
                }

                string sqlUpdateText = string.Format(@"DELETE FROM tbchat WHERE {0}", sWhere);

                string returnErrTxt = string.Empty;
                ///调用数据库操作类里的方法
                int intResult = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(sqlUpdateText, null, timeout, ref returnErrTxt, true);
                ///根据返回值确定操作是否成功
                if (intResult > 0)
                {
                    // As in the update, only a positive helper result is reported as true.
                    result = true;

                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->DeleteData执行信息:{0}", returnErrTxt));
                    }
                }
                else
                {
                    result = false;

                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->DeleteData执行信息:{0}", returnErrTxt));
                    }

                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchat->DeleteData");
                result = false;
                return result;
            }

            return result;
        }
        #endregion


        #region 其它方法
        /// <summary>
        /// 判断表tbchat是否存在，若不存在则返回false
        /// </summary>
        /// <param name="timeout">超时时限(单位秒)</param>
        public bool CheckExistTable(int timeout = 15)
        {
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return result;
                }

                if (timeout <= 0)
                {
                    timeout = 15;
                }

                // Counts sqlite_master entries of type table named tbchat, which gives 1 when the
                // table exists and 0 when it does not.
                string sqlText = string.Format("SELECT count(*) FROM sqlite_master WHERE type='table' AND name={0}", "'tbchat'");
                string returnErrTxt = string.Empty;
                ////判断数据库操作类里的方法是否执行出错
                object objResult = _DataProvide.GetExecuteScalarDataWithParamWithTime(sqlText, null, timeout, ref returnErrTxt);

                int recordCount = 0;
                // A null scalar counts as 0 and reports the table as missing. The constructor
                // would then run CreateTable, which does no harm because its script uses IF NOT
                // EXISTS.
                if (objResult != null)
                {
                    // ToInt converts the boxed count, so whatever numeric type the helper returns,
                    // it is compared as an int.
                    recordCount = objResult.ToInt();
                }
                if (recordCount <= 0)
                {
                    //该表不存在
                    result = false;

                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->CheckExistTable执行信息:{0}", returnErrTxt));
                    }
                }
                else
                {
                    //该表存在
                    result = true;

                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->CheckExistTable执行信息:{0}", returnErrTxt));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchat->CheckExistTable");
                result = false;
                return result;
            }

            return result;
        }

        /// <summary>
        /// 创建表tbchat(如果表之前不存在的话)
        /// </summary>
        /// <param name="timeout">超时时限(单位秒)</param>
        public bool CreateTable(int timeout = 15)
        {
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return result;
                }

                if (timeout <= 0)
                {
                    timeout = 15;
                }

                // Unlike the insert, update and delete methods, a zero result is accepted as
                // success below, because this statement creates a table and does not change rows.
                string returnErrTxt = string.Empty;
                ///调用数据库操作类里的方法
                int intResult = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(createTableSqlText, null, timeout, ref returnErrTxt, true);

                ///根据返回值确定操作是否成功
                if (intResult >= 0)
                {
                    result = true;

                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->CreateTable执行信息:{0}", returnErrTxt));
                    }
                }
                else
                {
                    result = false;

                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->CreateTable执行信息:{0}", returnErrTxt));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchat->CreateTable");
                result = false;
                return result;
            }

            return result;
        }

        /// <summary>
        /// 得到数据库对应表的字段和描述
        /// </summary>
        public DataTable GetDBTableStructure()
        {
            DataTable result = null;

            try
            {
                // Returns null, not an empty table, when the helper is unusable, so callers must
                // test for null first.
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return result;
                }

                //得到数据库对应表的字段
                string sqlStrText = "SELECT sql FROM sqlite_master WHERE (type = 'table') AND (name = 'tbchat');";

                // The query returns the stored CREATE TABLE text in one column named sql: one row
                // when the table exists, none otherwise. The timeout is fixed at 30 seconds.
                string returnErrTxt = string.Empty;
                ///调用数据库操作类里的方法
                DataTable dtTemp = _DataProvide.GetDataTableWithParamWithTime(sqlStrText, null, 30, ref returnErrTxt);
                // A table with zero rows is still returned, so callers must check Rows.Count as
                // well as null.
                if (dtTemp != null)
                {
                    result = dtTemp;
                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->GetDBTableStructure执行信息:{0}", returnErrTxt));
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->GetDBTableStructure执行信息:{0}", returnErrTxt));
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchat->GetDBTableStructure");
            }

            return result;
        }

        /// <summary>
        /// 获取最后的聊天记录
        /// </summary>
        /// <returns></returns>
        public DataTable GetDBTableMaxLastRecord()
        {
            DataTable result = null;

            try
            {
                if (sqlitedb_connection_str.IsEmpty() || _DataProvide == null)
                {
                    return result;
                }

                //先找最大的时间
                string sqlStrText = @"select max(userlastcalltime) as userlastcalltime from tbchat group by customerid limit 0, 200";

                // The query groups rows by customerid and keeps each group's latest
                // userlastcalltime, but it returns only that time column, not the customer. limit
                // 0, 200 caps the result at 200 groups, so 350 customers yield 200 rows.
                string returnErrTxt = string.Empty;
                ///调用数据库操作类里的方法
                DataTable dtTemp = _DataProvide.GetDataTableWithParamWithTime(sqlStrText, null, 120, ref returnErrTxt);
                // As with the other DataTable getters, a non-null table is returned even when it
                // has no rows, and null means the helper returned nothing.
                if (dtTemp != null)
                {
                    result = dtTemp;
                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->GetDBTableMaxLastRecord执行信息:{0}", returnErrTxt));
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->GetDBTableMaxLastRecord执行信息:{0}", returnErrTxt));
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchat->GetDBTableMaxLastRecord");
            }

            return result;
        }

        /// <summary>
        /// 获取最后的聊天记录,通过appid和customerid进行查询
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="customerid"></param>
        /// <returns></returns>
        public DataTable GetDBTableMaxLastRecordByLand(string appid, string customerid)
        {
            DataTable result = null;

            try
            {
                if (sqlitedb_connection_str.IsEmpty() || _DataProvide == null)
                {
                    return result;
                }

                // appid and customerid are both required; if either is empty, the method returns
                // null rather than an empty table.
                if (appid.IsEmpty())
                {
                    return result;
                }

                if (customerid.IsEmpty())
                {
                    return result;
                }

                // Fetches at most one id, so the table only shows whether this appid and
                // customerid pair has a chat row. Matching ignores case because both columns are
                // declared COLLATE NOCASE.
                string sqlStrText = @"select id from tbchat where customerid=@customerid and appid=@appid limit 0, 1";
                SQLiteParameter[] parCmd = new SQLiteParameter[] {
                        new SQLiteParameter("@customerid", customerid),
                        new SQLiteParameter("@appid", appid),
                    };

                string returnErrTxt = string.Empty;
                ///调用数据库操作类里的方法
                DataTable dtTemp = _DataProvide.GetDataTableWithParamWithTime(sqlStrText, parCmd, 120, ref returnErrTxt);
                if (dtTemp != null)
                {
                    result = dtTemp;
                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        // Log entries from this method use the GetDBTableMaxLastRecord tag, so
                        // search for that tag when tracing it.
                        ErrorLog.AddLog(string.Format("DP_tbchat->GetDBTableMaxLastRecord执行信息:{0}", returnErrTxt));
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(returnErrTxt))
                    {
                        ErrorLog.AddLog(string.Format("DP_tbchat->GetDBTableMaxLastRecord执行信息:{0}", returnErrTxt));
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchat->GetDBTableMaxLastRecord");
            }

            return result;
        }

        /// <summary>
        /// 获取最后与此用户最后的聊天chat列表id
        /// </summary>
        /// <param name="cusId"></param>
        /// <returns></returns>
        public List<string> GetChatIdsByCustomerId(string cusId)
        {
            // Starts as an empty list, so every path, including early returns and exceptions,
            // gives the caller a non-null list.
            List<string> result = new List<string>();

            try
            {
                if (BelnoRix.IsEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return result;
                }

                if (BelnoRix.IsEmpty(cusId))
                {
                    return result;
                }

                // Selects every chat id for the customer across all appids, with no ORDER BY. The
                // match ignores case because customerid uses COLLATE NOCASE.
                string sqlStrText = @"select id from tbchat where customerid=@customerid";
                SQLiteParameter[] parCmd = new SQLiteParameter[] {
                        new SQLiteParameter("@customerid", cusId),
                    };

                string returnErrTxt = string.Empty;
                ///调用数据库操作类里的方法
                DataTable dtTemp = _DataProvide.GetDataTableWithParamWithTime(sqlStrText, parCmd, 120, ref returnErrTxt);
                // The helper's message is logged before the table is inspected, also under the
                // GetDBTableMaxLastRecord tag.
                if (!string.IsNullOrEmpty(returnErrTxt))
                {
                    ErrorLog.AddLog(string.Format("DP_tbchat->GetDBTableMaxLastRecord执行信息:{0}", returnErrTxt));
                }
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    // id is an NVARCHAR column, so Field<string> reads each value directly as a
                    // string.
                    result = dtTemp.AsEnumerable().Select(o => o.Field<string>("id")).ToList();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchat->GetChatIdsByCustomerId");
            }

            return result;
        }

        /// <summary>
        /// 获取需要分页的数据
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pSize"></param>
        /// <param name="where"></param>
        /// <param name="order"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetDBPageList(int pIndex, int pSize, string where, string order, out int totalCount)
        {
            DataTable result = null;
            // totalCount is set to zero first because an out parameter needs a value on every
            // path, including the early return and the catch.
            totalCount = 0;

            try
            {
                if (sqlitedb_connection_str.IsEmpty() || _DataProvide == null)
                {
                    return result;
                }

                ///拼接where字符串
                if (where.IsNotEmpty())
                {
                    where = " where " + where;
                }

                // where and order are passed without their keywords and prefixed here. Both are
                // placed verbatim into the SQL, so they must be complete fragments.
                if (order.IsNotEmpty())
                {
                    order = " order by " + order;
                }

                // pIndex is 1-based: pIndex 3 with pSize 20 gives limit 20 offset 40, which is
                // rows 41 to 60. The second statement counts every row that matches the same
                // where, ignoring paging and order. In SQLite a negative offset, such as from
                // pIndex 0, acts as 0, and a negative limit returns all rows.
                string sqlStrText = string.Format(@"select * from tbchat{0}{1} limit {2} offset {3};select count(1) as cc from tbchat{4}",
                    where, order, pSize, (pIndex - 1) * pSize, where);

                string returnErrTxt = string.Empty;

                DataSet ds = _DataProvide.GetDataSetWithParamWithTime(sqlStrText, null, 120, ref returnErrTxt);

                if (returnErrTxt.IsNotEmpty())
                {
                    ErrorLog.AddLog("DP_tbchat->GetDBPageList执行信息:" + returnErrTxt);
                }

                // Both result sets are needed. If the helper returns any other number of tables,
                // the method returns null and totalCount stays 0.
                if (ds != null && ds.Tables.Count == 2)
                {
                    result = ds.Tables[0];

                    // The count row is always present because count(1) without GROUP BY yields
                    // exactly one row; ToIntZero turns its value into the total.
                    totalCount = ds.Tables[1].Rows[0][0].ToIntZero();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchat->GetDBPageList");
            }

            return result;
        }

        #endregion

    }
}
