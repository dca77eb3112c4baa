/*
 * Writes sync bookkeeping into a SQLite database file whose path comes from Base64-decoding
 * swtItem.SwtLoginResult.ServerUrl as UTF-8. UpdateHistoryTick and UpdateLoginTick upsert one row
 * keyed by SyncId into SwtDownLoadHistory2 and SwtDownLoadHistory. SaveLoginLog replaces the
 * contents of zoos_logxy with rows parsed from a space-separated text stream, and SaveCount
 * appends parsed rows to SwtDownLoadCount. Each method opens its own connection, catches and logs
 * exceptions raised inside its try block, forces a garbage collection afterwards, and reports
 * "SUCCESS" or "FAIL".
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;
using System.Runtime.CompilerServices;
namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory2
    {
        //保存登录时间
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UpdateHistoryTick(DateTime ctime, object[] obj, ModSwtPoolSyncItem swtItem)
        {
            // Stays null until the work succeeds; the final "?? FAIL" turns any other outcome into
            // "FAIL".
            string return_info = null;

            string filePath = null;
            if (!string.IsNullOrWhiteSpace(swtItem.SwtLoginResult.ServerUrl))
            {
                // An invalid Base64 value throws FormatException here, before the try block, so it
                // reaches the caller instead of being logged. A null swtItem or SwtLoginResult
                // also throws at this point.
                filePath = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(swtItem.SwtLoginResult.ServerUrl));
            }
            // filePath can only be null when ServerUrl is null or whitespace, because GetString
            // never returns null; this early exit returns null rather than "FAIL".
            if (filePath == null) return return_info;
            try
            {
                SQLiteConnection conn = new SQLiteConnection(Sqlite3.ConnectionStr(filePath));
                using (conn)
                {
                    conn.Open();
                    //修改所有记录
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        // The parameters are created once and shared by the update and by the
                        // fallback insert, so both statements bind the same values.
                        SQLiteParameter param1 = new SQLiteParameter("@ttick", System.Data.DbType.DateTime);
                        command.Parameters.Add(param1);
                        SQLiteParameter param2 = new SQLiteParameter("@summary", System.Data.DbType.Int32);
                        command.Parameters.Add(param2);
                        SQLiteParameter param3 = new SQLiteParameter("@SyncId", System.Data.DbType.Int64);
                        command.Parameters.Add(param3);
                        command.CommandText = "update SwtDownLoadHistory2 set TTick=@ttick,SummaryCount=@summary where SyncId=@SyncId";
                        param1.Value = ctime;
                        // obj[0] is bound as SummaryCount and obj[1] as SyncId. An array with
                        // fewer than two elements throws IndexOutOfRangeException inside the try,
                        // which is logged and reported as "FAIL".
                        param2.Value = obj[0];
                        param3.Value = obj[1];
                        int n = command.ExecuteNonQuery();
                        // No row matched the SyncId, so a new row is inserted instead. Together
                        // with the update this gives update-or-insert behaviour.
                        bool b = (n == 0);
                        if (b)
                        {
                            //新增
                            command.CommandText = "insert into SwtDownLoadHistory2(TTick,SummaryCount,SyncId) select @ttick, @summary, @syncid";
                            n = command.ExecuteNonQuery();
                        }
                        // Success needs exactly one affected row. If the update matched two rows
                        // with the same SyncId, n is 2 and the method returns "FAIL", even though
                        // both rows were changed.
                        if (n == 1)
                        {
                            return_info = "SUCCESS";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers only see the "FAIL" result.
                ErrorLog.AddErrorLog(ex, "UpdateSwtCodeHistoryTick");
            }
            finally
            {
                // Runs after every call that reached the try block, whether it succeeded or
                // failed.
                GC.Collect();
            }
            return return_info ?? "FAIL";
        }

        //保存登录时间
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SaveLoginLog(Stream ms, ModSwtPoolSyncItem swtItem)
        {
            string return_info = null;

            string filePath = null;
            if (!string.IsNullOrWhiteSpace(swtItem.SwtLoginResult.ServerUrl))
            {
                filePath = Encoding.UTF8.GetString(Convert.FromBase64String(swtItem.SwtLoginResult.ServerUrl));
            }
            if (filePath == null) return return_info;
            try
            {
                SQLiteConnection conn = new SQLiteConnection(Sqlite3.ConnectionStr(filePath));
                using (conn)
                {
                    conn.Open();
                    //清空当期的转入记录
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        // The delete runs before the transaction begins, so the table stays
                        // emptied even if a later insert fails and the transaction rolls back.
                        command.CommandText = "delete from zoos_logxy";
                        int n = 0;
                        n = command.ExecuteNonQuery();
                    }
                    //事务
                    using (SQLiteTransaction tran = (SQLiteTransaction)conn.BeginTransaction())
                    {
                        using (SQLiteCommand command = new SQLiteCommand(conn))
                        {
                            SQLiteParameter param4 = new SQLiteParameter("@Faccount", DbType.String);
                            command.Parameters.Add(param4);
                            SQLiteParameter param5 = new SQLiteParameter("@Fhash", DbType.String);
                            command.Parameters.Add(param5);
                            SQLiteParameter param6 = new SQLiteParameter("@Fip", DbType.String);
                            command.Parameters.Add(param6);
                            SQLiteParameter param7 = new SQLiteParameter("@Ftime", DbType.DateTime);
                            command.Parameters.Add(param7);
                            SQLiteParameter param8 = new SQLiteParameter("@fcnt", DbType.Int32);
                            command.Parameters.Add(param8);
                            command.CommandText = "insert into zoos_logxy (faccount,fhash,fip,ftime,fcnt) values(@Faccount,@Fhash,@Fip,@Ftime,@fcnt)";
                            // Disposing the StreamReader also disposes ms, so the caller's stream
                            // is closed once this method returns.
                            using (StreamReader reader = new StreamReader(ms, Encoding.UTF8))
                            {
                                string line;
                                char split = ' ';
                                while ((line = reader.ReadLine()) != null)
                                {
                                    string[] arr = line.Split(split);
                                    // A line needs at least six space-separated fields, and any
                                    // fields after the sixth are ignored. Shorter lines, including
                                    // empty lines, are skipped without an error. Consecutive
                                    // spaces produce empty fields that still count toward the six.
                                    if (arr.Length > 5)
                                    {
                                        param4.Value = arr[0].HtmlDecode();
                                        param5.Value = arr[1].HtmlDecode();
                                        // arr[2] and arr[3] are each passed through HtmlDecode and
                                        // joined with a colon. For example, the fields "h" and
                                        // "80" are stored as "h:80".
                                        param6.Value = arr[2].HtmlDecode() + ":" + arr[3].HtmlDecode();
                                        // arr[4] is read as a tick count for the DateTime(long)
                                        // constructor, so "0" gives 0001-01-01 00:00:00. A
                                        // non-numeric value, or one outside the DateTime range,
                                        // throws. The transaction is then disposed without a
                                        // commit, so all inserts from this call roll back.
                                        param7.Value = new DateTime(Convert.ToInt64(arr[4]));
                                        param8.Value = Convert.ToInt32(arr[5]);
                                        int n = command.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        //事务
                        tran.Commit();
                    }
                }
                // Only reached after Commit and the disposals complete. An empty stream still
                // yields "SUCCESS", and the table is left empty.
                return_info = "SUCCESS";
            }
            catch (Exception ex)
            {
                // Exceptions include parse failures on any single line, which abort the whole
                // batch rather than skipping that line.
                ErrorLog.AddErrorLog(ex, "SaveSwtCodeLoginLog");
            }
            finally
            {
                GC.Collect();
            }
            return return_info ?? "FAIL";
        }


        //保存登录时间
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UpdateLoginTick(DateTime ctime, object[] obj, ModSwtPoolSyncItem swtItem)
        {
            string return_info = null;

            string filePath = null;
            if (!string.IsNullOrWhiteSpace(swtItem.SwtLoginResult.ServerUrl))
            {
                filePath = Encoding.UTF8.GetString(Convert.FromBase64String(swtItem.SwtLoginResult.ServerUrl));
            }
            if (filePath == null) return return_info;
            try
            {
                SQLiteConnection conn = new SQLiteConnection(Sqlite3.ConnectionStr(filePath));
                using (conn)
                {
                    conn.Open();
                    //修改所有记录
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        SQLiteParameter param1 = new SQLiteParameter("@ttick", DbType.DateTime);
                        command.Parameters.Add(param1);
                        SQLiteParameter param2 = new SQLiteParameter("@summary", DbType.Int32);
                        command.Parameters.Add(param2);
                        SQLiteParameter param3 = new SQLiteParameter("@SyncId", DbType.Int64);
                        command.Parameters.Add(param3);
                        // Same update-then-insert steps as UpdateHistoryTick, but against the
                        // SwtDownLoadHistory table.
                        command.CommandText = "update SwtDownLoadHistory set TTick=@ttick,SummaryCount=@summary where SyncId=@SyncId";
                        param1.Value = ctime;
                        param2.Value = obj[0];
                        param3.Value = obj[1];
                        int n = command.ExecuteNonQuery();
                        bool b = (n == 0);
                        if (b)
                        {
                            //新增
                            command.CommandText = "insert into SwtDownLoadHistory(TTick,SummaryCount,SyncId) select @ttick, @summary, @syncid";
                            n = command.ExecuteNonQuery();
                        }
                        if (n == 1)
                        {
                            return_info = "SUCCESS";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "UpdateSwtCodeLoginTick");
            }
            finally
            {
                GC.Collect();
            }
            return return_info ?? "FAIL";
        }


        /// <summary>
        /// SaveCount parses lines of the form "count summary ticks" from ms and inserts each line
        /// as one SwtDownLoadCount row inside a single transaction. It returns "SUCCESS" only if
        /// every line parses and the commit completes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SaveCount(Stream ms, ModSwtPoolSyncItem swtItem)
        {
            string return_info = null;

            string filePath = null;
            if (!string.IsNullOrWhiteSpace(swtItem.SwtLoginResult.ServerUrl))
            {
                filePath = Encoding.UTF8.GetString(Convert.FromBase64String(swtItem.SwtLoginResult.ServerUrl));
            }
            if (filePath == null) return return_info;
            try
            {
                SQLiteConnection conn = new SQLiteConnection(Sqlite3.ConnectionStr(filePath));
                using (conn)
                {
                    conn.Open();
                    //事务
                    using (SQLiteTransaction tran = (SQLiteTransaction)conn.BeginTransaction())
                    {
                        using (SQLiteCommand command = new SQLiteCommand(conn))
                        {
                            SQLiteParameter param1 = new SQLiteParameter("@count", DbType.Int32);
                            command.Parameters.Add(param1);
                            SQLiteParameter param2 = new SQLiteParameter("@summary", DbType.Int32);
                            command.Parameters.Add(param2);
                            SQLiteParameter param3 = new SQLiteParameter("@int0", DbType.DateTime);
                            command.Parameters.Add(param3);
                            // The "insert ... select" form with no FROM clause inserts exactly one
                            // row per execution. The parameter values are refreshed for each line
                            // that is read.
                            command.CommandText = "insert into SwtDownLoadCount (fcnt,fsummary,ttime) select @count,@summary,@int0";
                            using (StreamReader reader = new StreamReader(ms, Encoding.UTF8))
                            {
                                string line;
                                char split = ' ';
                                while ((line = reader.ReadLine()) != null)
                                {
                                    string[] arr = line.Split(split);
                                    // At least three space-separated fields are required; extra
                                    // fields are ignored and shorter lines are skipped.
                                    if (arr.Length > 2)
                                    {
                                        // Convert.ToInt32 throws on non-numeric text or values
                                        // outside the int range, which ends the loop and rolls
                                        // back every row inserted so far.
                                        param1.Value = Convert.ToInt32(arr[0]);
                                        param2.Value = Convert.ToInt32(arr[1]);
                                        // The third field is a tick count, parsed the same way as
                                        // ftime in SaveLoginLog.
                                        param3.Value = new DateTime(Convert.ToInt64(arr[2]));
                                        int n = command.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        //事务
                        tran.Commit();
                    }
                }
                // No row count is checked, so "SUCCESS" means the commit completed, not that any
                // rows were written.
                return_info = "SUCCESS";
            }
            catch (Exception ex)
            {
                // Because the stream is disposed by then, a retry after "FAIL" needs a fresh
                // stream from the caller.
                ErrorLog.AddErrorLog(ex, "SaveSwtCodeCount");
            }
            finally
            {
                GC.Collect();
            }
            return return_info ?? "FAIL";
        }
    }
}
