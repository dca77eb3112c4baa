/*
 * Reads and writes a site's local, password-protected SQLite chat-history file, and fetches a
 * history URL over HTTP. The three database methods use SqlLiteUtil to find the file and build the
 * connection string. UpdateCountTick and UpdateVisitorInfo open their own connection between
 * SqlLiteUtil.LockFlagEnter and LockFlagExit. GetLKBWebvisitorChatWords takes a connection the
 * caller has already opened and takes no lock. Each method catches exceptions, logs them through
 * ErrorLog and returns a fallback value instead of throwing.
 */
using System;
using System.Data;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        /// <summary>
        /// 更新访客分组时间，不存在则插入
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string UpdateCountTick(DateTime ctime, Object[] obj, Model.Mod.ModSwtPoolSyncItem swtItem)
        {
            // The path comes from the site id and the login's history password; the same password
            // is used again below to build the connection string.
            string filepathdb;
            filepathdb = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);

            // Returning null here tells the caller there was no history file. This is different
            // from the empty string returned when the write fails.
            if (filepathdb is null)
            {
                return null;
            }

            string msginfo = null;
            try
            {
                // The lock is entered inside the try, so the outer finally always releases it,
                // including on the early "ok" return.
                SqlLiteUtil.LockFlagEnter();
                var dbconn = new System.Data.SQLite.SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(filepathdb, swtItem.SwtLoginResult.HistoryPWD));
                try
                {
                    dbconn.Open();
                    var cmd = new System.Data.SQLite.SQLiteCommand(dbconn);
                    try
                    {
                        System.Data.SQLite.SQLiteParameter p1 = new System.Data.SQLite.SQLiteParameter("@curr_time", DbType.DateTime);
                        System.Data.SQLite.SQLiteParameter p2 = null;
                        System.Data.SQLite.SQLiteParameter p3 = null;
                        Int32 cnums;
                        bool flag;
                        bool flag2;
                        p2 = new System.Data.SQLite.SQLiteParameter("@subscribe", DbType.Int32);
                        p3 = new System.Data.SQLite.SQLiteParameter("@gid", DbType.Int64);
                        // All three parameters stay on the same command, so both the update and
                        // the fallback insert below bind the same values.
                        cmd.Parameters.Add(p1);
                        cmd.Parameters.Add(p2);
                        cmd.Parameters.Add(p3);
                        p1.Value = ctime;
                        // obj must have at least two elements. Element 0 is bound as the
                        // subscribe/visitor value and element 1 as the gid/ext value.
                        p2.Value = obj[0];
                        p3.Value = obj[1];

                        cmd.CommandText = "update WebvisitorGroups set ctime=@curr_time where subscribe=@subscribe and gid=@gid";
                        cnums = cmd.ExecuteNonQuery();

                        // ExecuteNonQuery returns the affected row count. Zero means no group row
                        // matched, so one is inserted. The insert writes the gid value into the
                        // ext column.
                        flag2 = cnums == 0;
                        if (flag2)
                        {
                            cmd.CommandText = "insert into WebvisitorGroups(visitor,ctime,ext) values(@subscribe, @curr_time,@gid)";
                            cnums = cmd.ExecuteNonQuery();
                        }

                        // Only exactly one affected row counts as success. If the update touched
                        // two rows, for example, cnums is 2 and the method falls through to return
                        // "".
                        flag = cnums == 1;
                        if (flag)
                        {
                            msginfo = "ok";
                            return msginfo;
                        }
                    }
                    finally
                    {
                        if (cmd != null)
                        {
                            cmd.Dispose();
                        }
                    }
                }
                finally
                {
                    if (dbconn != null)
                    {
                        dbconn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoSwtDownHistory.UpdateCountTick");
            }
            finally
            {
                SqlLiteUtil.LockFlagExit();
            }

            // This is reached when the row count was not 1 or when an exception was logged. Either
            // way the caller gets "" rather than "ok".
            msginfo = "";

            return msginfo;
        }


        /// <summary>
        /// 获取访客的聊天内容
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataTable GetLKBWebvisitorChatWords(System.Data.SQLite.SQLiteConnection conn, string cid)
        {
            // The us, co and ti columns are declared up front. DataTable.Load matches the reader's
            // cid, content and ctime columns by name, so this query never fills us, co or ti.
            DataTable dt = new DataTable();
            dt.Columns.Add("us", typeof(string));//userid 访客额cid
            dt.Columns.Add("co", typeof(string));//content
            dt.Columns.Add("ti", typeof(string));//time
            dt.Columns.Add("cid", typeof(string));
            dt.Columns.Add("content", typeof(string));
            dt.Columns.Add("ctime", typeof(string));
            long wscount = 0;
            bool hasWebvisitorChatWords;
            System.Data.SQLite.SQLiteParameter p2 = null;
            System.Data.SQLite.SQLiteParameter p3 = null;
            System.Data.SQLite.SQLiteDataReader rdr = null;


            try
            {
                // Only the command is disposed here. The connection belongs to the caller, who
                // must have opened it and is responsible for closing it.
                using (var cmd = new System.Data.SQLite.SQLiteCommand(conn))
                {
                    p2 = new System.Data.SQLite.SQLiteParameter("@cid", cid);

                    cmd.Parameters.Add(p2);
                    cmd.CommandText = "select count(*) from WebvisitorChatWords where cid=@cid";
                    wscount = Convert.ToInt64(cmd.ExecuteScalar());

                    // If the count is zero, no second query runs and the caller gets the table
                    // with its columns but no rows.
                    hasWebvisitorChatWords = wscount > 0;
                    if (hasWebvisitorChatWords)
                    {
                        // The limit equals the count just read, so the inner select returns every
                        // row for this cid. For example, 12 rows counted gives limit 12. The outer
                        // query then sorts them by ctime.
                        p3 = new System.Data.SQLite.SQLiteParameter("@cntitick", wscount);
                        cmd.Parameters.Add(p3);
                        cmd.CommandText = "select * from (select cid,content,ctime from WebvisitorChatWords where cid=@cid limit @cntitick) order by ctime ;";

                        rdr = cmd.ExecuteReader();
                        dt.Load(rdr);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoSwtDownHistory.GetLKBWebvisitorChatWords");
            }

            // On an exception the table is still returned, holding whatever rows loaded before the
            // failure.
            return dt;
        }

        /// <summary>
        /// 更新访客备注
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateVisitorInfo(Model.Mod.ModSwtPoolSyncItem swtItem, string cid, string remarkname, string remark)
        {
            try
            {
                // The file check runs before the lock is taken. If it throws, the finally still
                // calls LockFlagExit without a matching enter.
                var filepathdb = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
                SqlLiteUtil.LockFlagEnter();
                // A null or empty path skips the update silently, and the lock is still released
                // in finally.
                if (!string.IsNullOrEmpty(filepathdb))
                {
                    var conectstring = SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(filepathdb, swtItem.SwtLoginResult.HistoryPWD);

                    using (var dbconn = new System.Data.SQLite.SQLiteConnection(conectstring))
                    {
                        dbconn.Open();
                        using (var cmd = new System.Data.SQLite.SQLiteCommand(dbconn))
                        {
                            string commandtext = string.Empty;
                            // With only remarkname non-empty, only that column is written. With
                            // only remark non-empty, only remark is written. Any other case writes
                            // both columns. For example, remarkname "A" and remark "" take the
                            // first branch, while both empty sets both columns to the empty
                            // values.
                            if (!string.IsNullOrEmpty(remarkname) && string.IsNullOrEmpty(remark))
                            {
                                commandtext = "update Webvisitors set remarkname=@remarkname where cid=@cid";
                                cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@remarkname", remarkname));
                            }
                            else if (string.IsNullOrEmpty(remarkname) && !string.IsNullOrEmpty(remark))
                            {
                                commandtext = "update Webvisitors set remark=@remark where cid=@cid";
                                cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@remark", remark));
                            }
                            else
                            {
                                commandtext = "update Webvisitors set remarkname=@remarkname,remark=@remark where cid=@cid";
                                cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@remarkname", remarkname));
                                cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@remark", remark));
                            }

                            cmd.CommandText = commandtext;
                            // @cid is added last, after whichever branch ran, because every
                            // statement filters on it.
                            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@cid", cid));

                            // The affected row count is ignored. An unknown cid updates nothing
                            // and gives no error.
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoSwtDownHistory.UpdateVisitorInfo");
            }
            finally
            {
                SqlLiteUtil.LockFlagExit();
            }

        }

        /// <summary>
        /// Requests a URL for the site and returns the response text, or string.Empty if the
        /// request throws. The current tick count is appended as the tick query value, so every
        /// request URL differs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetHistoryURL(string siteId, bool iscdn)
        {
            string url = string.Empty;
            try
            {
                wwHttp handler = new wwHttp();
                // BY, SYNC and Timeout are wwHttp settings applied before GetUrl is called.
                handler.BY = 2;
                handler.SYNC = true;
                handler.Timeout = 10;
                url = handler.GetUrl(string.Concat("https://downhistory.example/api/", siteId, "?tick=", DateTime.Now.Ticks.ToString()));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoHttpUrlRetry.GetHistoryURL");
            }
            return url;
        }
    }
}
