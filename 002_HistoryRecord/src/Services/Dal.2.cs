/*
 * Runs SQL against the app's SQLite databases: one method executes a parameterized Dapper
 * statement on a background task while holding a shared history lock, two pass leave-message
 * changes to _leaveMessageDal, and two repair the history database schema. The table repair checks
 * each table's stored CREATE text in sqlite_master for a column name and adds the column when it
 * is absent. The view repair drops V_visitors when any of three PC views lacks its expected name.
 * Both repair methods use the history-record database when no connection string is given, and log
 * errors instead of rethrowing them.
 */
using Dapper;
using HistoryRecord.BLL.DingZhi;
using HistoryRecord.Common;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Model.SqliteModel;
using HistoryRecord.Model.SqliteModel.LeaveMsg;
using HistoryRecord.Services.ServicesInterfaces;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

namespace HistoryRecord.Services
{
    public partial class Dal : IDal
    {
        /// <summary>
        /// 异步执行sql方法
        /// </summary>
        /// <param name="sqlText"></param>
        /// <returns></returns>
        async Task<int> DapperExecuteSqlAsync(SWTDBType dbType, string sqlText, DynamicParameters param)
        {
            // The Dapper call runs inside a task started with Task.Factory.StartNew and is
            // awaited, so the caller is not blocked while the statement runs; the task's int
            // result is returned.
            return await Task.Factory.StartNew(() =>
            {
                // The shared history lock is taken before the database is touched, and the finally
                // block releases it on success and on failure, so each Enter is paired with one
                // Exit.
                LockHistoryClass.LockFlagEnter();
                try
                {
                    string connString = GetDBConnStr(dbType);
                    using (IDbConnection connection = sqH.GetConn(connString))
                    {
                        // Dapper binds the values in param to the statement and returns the
                        // affected-row count, for example 3 for an UPDATE that matched three rows.
                        return connection.Execute(sqlText, param);
                    }
                }
                catch (Exception ee)
                {
                    Logger.debug("数据库执行异常：", ee);
                    // A failure is logged and returned as 0, the same value as a statement that
                    // touched no rows, so the result alone cannot tell the two apart.
                    return 0;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });
        }

        public int UpdateLeaveMsg(LeaveMsgs model)
        {
            // Both leave-message writes pass the call unchanged to _leaveMessageDal and return its
            // result.
            return _leaveMessageDal.UpdateLeaveMsg(model);
        }
        public int DeleteLeaveMsgById(string id)
        {
            return _leaveMessageDal.DeleteLeaveMsgById(id);
        }
        /// <summary>
        /// 修复历史库对应表字段
        /// </summary>
        /// <param name="connString"></param>
        public void FixDBTable_visitors(string connString = null)
        {
            // A null or empty argument falls back to the history-record database, so a caller can
            // name another database file or none.
            if (string.IsNullOrEmpty(connString))
            {
                connString = GetDBConnStr(SWTDBType.历史记录);
            }
            // One connection serves all four checks and column additions below; it is closed in
            // finally and then disposed by the using block.
            using (var m_Conn = sqH.GetConn(connString) as SQLiteConnection)
            {
                try
                {
                    int isOK = 0;
                    //query
                    string querySql = "select COUNT(1) from sqlite_master where name='mh_pc_query_log' and sql like '%query_reference%';";
                    using (SQLiteCommand cmd = new SQLiteCommand(m_Conn))
                    {
                        cmd.CommandText = querySql;
                        // The count is 1 when the table's stored CREATE text contains the column
                        // name anywhere as a substring, and 0 otherwise; a table that does not
                        // exist also gives 0.
                        isOK = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    if (isOK == 0)
                    {
                        // The empty-string default means rows that already exist get '' in the new
                        // column rather than NULL.
                        string addQueryColumnSql = "alter table mh_pc_query_log add query_reference varchar default '';";
                        using (SQLiteCommand cmd = new SQLiteCommand(m_Conn))
                        {
                            cmd.CommandText = addQueryColumnSql;
                            // ExecuteScalar only runs the ALTER here; its result is not read.
                            int res = Convert.ToInt32(cmd.ExecuteScalar());
                        }
                    }
                    //visit
                    isOK = 0;
                    querySql = "select COUNT(1) from sqlite_master where name='mh_pc_visit_log' and sql like '%visit_reference%';";
                    using (SQLiteCommand cmd = new SQLiteCommand(m_Conn))
                    {
                        cmd.CommandText = querySql;
                        isOK = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    if (isOK == 0)
                    {
                        string addQueryColumnSql = "alter table mh_pc_visit_log add visit_reference varchar default '';";
                        using (SQLiteCommand cmd = new SQLiteCommand(m_Conn))
                        {
                            cmd.CommandText = addQueryColumnSql;
                            int res = Convert.ToInt32(cmd.ExecuteScalar());
                        }
                    }
                    //dialogue
                    isOK = 0;
                    querySql = "select COUNT(1) from sqlite_master where name='mh_pc_dialogue_log' and sql like '%dialogue_reference%';";
                    using (SQLiteCommand cmd = new SQLiteCommand(m_Conn))
                    {
                        cmd.CommandText = querySql;
                        isOK = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    if (isOK == 0)
                    {
                        string addQueryColumnSql = "alter table mh_pc_dialogue_log add dialogue_reference varchar default '';";
                        using (SQLiteCommand cmd = new SQLiteCommand(m_Conn))
                        {
                            cmd.CommandText = addQueryColumnSql;
                            int res = Convert.ToInt32(cmd.ExecuteScalar());
                        }
                    }
                    //appointment
                    isOK = 0;
                    // This is the last of four identical check-then-add steps, here adding
                    // appQuoteId to mh_pc_source_url.
                    querySql = "select COUNT(1) from sqlite_master where name='mh_pc_source_url' and sql like '%appQuoteId%';";
                    using (SQLiteCommand cmd = new SQLiteCommand(m_Conn))
                    {
                        cmd.CommandText = querySql;
                        isOK = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    if (isOK == 0)
                    {
                        string addQueryColumnSql = "alter table mh_pc_source_url add appQuoteId varchar default '';";
                        using (SQLiteCommand cmd = new SQLiteCommand(m_Conn))
                        {
                            cmd.CommandText = addQueryColumnSql;
                            int res = Convert.ToInt32(cmd.ExecuteScalar());
                        }
                    }
                }
                catch (Exception e)
                {
                    // One try covers all four steps, so if any query or ALTER throws, for example
                    // because a table is missing, the later columns are not added and only a log
                    // line records it.
                    Logger.debug("修复历史库对应表字段异常" + e.ToString());
                }
                finally
                {
                    m_Conn.Close();
                }
            }
        }
        /// <summary>
        /// 修复历史库视图字段
        /// </summary>
        /// <param name="connString"></param>
        public void FixDBView_V_visitors(string connString = null)
        {
            // As in the table repair, an empty connection string means the history-record
            // database.
            if (string.IsNullOrEmpty(connString))
            {
                connString = GetDBConnStr(SWTDBType.历史记录);
            }
            using (var m_Conn = sqH.GetConn(connString))
            {
                try
                {
                    //query
                    string querySql2 = "select COUNT(1) from sqlite_master where name='V_visitors_query_PC' and sql like '%query_reference%';";
                    // Each probe counts the sqlite_master entries for one PC view whose definition
                    // text mentions the expected column.
                    var o2 = m_Conn.QueryFirst(querySql2);
                    //visit
                    string visitQuerySql = "select COUNT(1) from sqlite_master where name='V_visitors_visit_PC' and sql like '%visit_reference%' or sql like '%referrer%';";
                    var o3 = m_Conn.QueryFirst(visitQuerySql);
                    //dialogue
                    string dialogueQuerySql = "select COUNT(1) from sqlite_master where name='V_visitors_dialogue_PC' and sql like '%dialogue_reference%' or  sql like '%referrer%';";
                    var o4 = m_Conn.QueryFirst(dialogueQuerySql);
                    // The view is dropped when any one of the three probes returns 0; it is kept
                    // only if all three report a match.
                    if (o2.count.ToString() == "0" || o3.count.ToString() == "0" || o4.count.ToString() == "0")
                    {
                        Logger.AddDevLog("表字段不一致重建视图");
                        // Only the combined V_visitors view is dropped, and IF EXISTS makes the
                        // statement succeed when the view is already gone; this method creates no
                        // view.
                        string delSql = @"DROP VIEW IF EXISTS V_visitors;";
                        Logger.AddDevLog("历史视图删除语句：" + delSql);
                        var res = m_Conn.Execute(delSql);
                        Logger.AddDevLog("删除表语句返回值：" + res.ToString());
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged and swallowed, so the caller gets no sign that the view
                    // check failed.
                    Logger.debug("修复历史库视图字段异常：" + e.ToString());
                }
                finally
                {
                    m_Conn.Close();
                }
            }
        }
    }
}
