/*
 * Imports a downloaded history stream into a password-protected SQLite database for one sync item.
 * UpdateHistory opens the connection and clears existing rows with one statement. Inside a
 * transaction it then prepares seven parameterised commands once and reads the stream line by
 * line, sending each line to one command by the prefix of its first space-separated field. That
 * prefix field carries a tick count after a colon, and every time column is derived from it. The
 * transaction is committed only after the whole stream has been read.
 */
using System;
using System.Linq;
using System.Text;
using Dapper;
using System.Data;
using System.Data.SQLite;
using System.IO;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using System.Data.Common;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {

        /// <summary>
        /// 更新历史记录
        /// </summary>
        /// <param name="ms">下载后的XML数据流</param>
        /// <param name="swtItem">物业查询公司同步信息</param>
        /// <returns>处理结果</returns>
        public static string UpdateHistory(Stream ms, ModSwtPoolSyncItem swtItem) {
            // A null folder returns null rather than Success or Failure, so callers see three
            // outcomes and must treat null as "not configured", not as an error.
            // ConfigInfo stands nowhere: string config = ConfigInfo.getConfigXMLFolder(swtItem);
            string config = null;
            if (config == null)
            {
                return null;
            }

            // Every exception from opening the connection through the commit lands in the catch
            // below, so a null login result, a bad connection string or a malformed line all end
            // as Failure instead of reaching the caller.
            try
            {
                // IniResult stands nowhere: var swtIniResult = IniResult.GetInstance();

                #region 打开连接
                using (SQLiteConnection conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(config, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    // The connection is opened before any command is built; all eight commands
                    // below share it, and the using block closes it on both the success and the
                    // failure path.
                    conn.Open();
                #endregion

                    #region 清空原有物业查询流水
                    //清空表
                    using (SQLiteCommand clearSwtSerialSql = new SQLiteCommand(conn))
                    {
                        // The clear runs on its own, before BeginTransaction, so it takes effect
                        // at once and is not part of the rollback when a later line throws.
                        clearSwtSerialSql.CommandText = SqlCommentForNcep.DeleteRowByOriginalFlag;
                        clearSwtSerialSql.ExecuteNonQuery();
                    }
                    #endregion

                    #region 开启事务
                    // Every insert, count and delete below runs while this transaction is open; if
                    // anything throws before Commit, disposing the transaction rolls back all of
                    // them together, so none of the rows from this stream are kept.
                    using (SQLiteTransaction transaction = conn.BeginTransaction())
                    {
                    #endregion

                        #region 执行插入
                        using (SQLiteCommand Insert_Swt_serial_Sql = new SQLiteCommand(conn))
                        {
                            // Each command is built once with named parameters and reused for
                            // every line; the branches below only overwrite Values by these names,
                            // so a parameter renamed here must also be renamed where it is
                            // indexed.
                            SQLiteParameter d1 = new SQLiteParameter("@deal_no", DbType.String);
                            SQLiteParameter d2 = new SQLiteParameter("@card_time", DbType.DateTime);
                            SQLiteParameter d3 = new SQLiteParameter("@desc_time", DbType.DateTime);
                            SQLiteParameter d4 = new SQLiteParameter("@is_read", DbType.Boolean);
                            Insert_Swt_serial_Sql.Parameters.Add(d1);
                            Insert_Swt_serial_Sql.Parameters.Add(d2);
                            Insert_Swt_serial_Sql.Parameters.Add(d3);
                            Insert_Swt_serial_Sql.Parameters.Add(d4);
                            Insert_Swt_serial_Sql.CommandText = SqlCommentForNcep.InsertCardReadResult;

                            // The commands are nested so that all of them stay alive for the whole
                            // read loop and are disposed together when it ends.
                            using (SQLiteCommand Insert_Swt_con_dis_his_Sql = new SQLiteCommand(conn))
                            {
                                Insert_Swt_con_dis_his_Sql.Parameters.Add(new SQLiteParameter("@deal_no", DbType.String));
                                Insert_Swt_con_dis_his_Sql.CommandText = SqlCommentForNcep.InsertNetResult;

                                using (SQLiteCommand Insert_Pro_Con_Discount_Limit_Sql = new SQLiteCommand(conn))
                                {
                                    Insert_Pro_Con_Discount_Limit_Sql.Parameters.Add(new SQLiteParameter("@deal_no", DbType.String));
                                    Insert_Pro_Con_Discount_Limit_Sql.Parameters.Add(new SQLiteParameter("@card_no", DbType.String));
                                    Insert_Pro_Con_Discount_Limit_Sql.Parameters.Add(new SQLiteParameter("@deal_date", DbType.String));
                                    Insert_Pro_Con_Discount_Limit_Sql.Parameters.Add(new SQLiteParameter("@deal_time", DbType.DateTime));
                                    Insert_Pro_Con_Discount_Limit_Sql.Parameters.Add(new SQLiteParameter("@sync_time", DbType.DateTime));
                                    Insert_Pro_Con_Discount_Limit_Sql.CommandText = SqlCommentForNcep.InsertProConDiscountLimit;

                                    using (SQLiteCommand Insert_Pro_Con_Discount_Sql = new SQLiteCommand(conn))
                                    {
                                        Insert_Pro_Con_Discount_Sql.Parameters.Add(new SQLiteParameter("@deal_no", DbType.String));
                                        Insert_Pro_Con_Discount_Sql.Parameters.Add(new SQLiteParameter("@discount_cash", DbType.Int32));
                                        Insert_Pro_Con_Discount_Sql.Parameters.Add(new SQLiteParameter("@usecard_no", DbType.String));
                                        Insert_Pro_Con_Discount_Sql.Parameters.Add(new SQLiteParameter("@deal_time", DbType.DateTime));
                                        Insert_Pro_Con_Discount_Sql.Parameters.Add(new SQLiteParameter("@sync_time", DbType.DateTime));
                                        Insert_Pro_Con_Discount_Sql.CommandText = SqlCommentForNcep.InsertProConDiscountInfo;

                                        using (SQLiteCommand Insert_Swt_Txparam_His_Sql = new SQLiteCommand(conn))
                                        {
                                            Insert_Swt_Txparam_His_Sql.Parameters.Add(new SQLiteParameter("@deal_no", DbType.String));
                                            Insert_Swt_Txparam_His_Sql.Parameters.Add(new SQLiteParameter("@trade_amt", DbType.Int32));
                                            Insert_Swt_Txparam_His_Sql.Parameters.Add(new SQLiteParameter("@machine_id", DbType.String));
                                            Insert_Swt_Txparam_His_Sql.Parameters.Add(new SQLiteParameter("@deal_time", DbType.DateTime));
                                            Insert_Swt_Txparam_His_Sql.Parameters.Add(new SQLiteParameter("@sync_time", DbType.DateTime));
                                            Insert_Swt_Txparam_His_Sql.CommandText = SqlCommentForNcep.InsertSwtTxparamHis;

                                            using (SQLiteCommand Delete_Swt_Con_Dis_Sql = new SQLiteCommand(conn))
                                            {
                                                // No CommandText is set here: the SCON branch
                                                // switches this one command between a count query, a
                                                // delete and an insert, and all three share these
                                                // seven parameter values.
                                                Delete_Swt_Con_Dis_Sql.Parameters.Add(new SQLiteParameter("@record_count", DbType.Int32));
                                                Delete_Swt_Con_Dis_Sql.Parameters.Add(new SQLiteParameter("@att_type_code", DbType.Int32));
                                                Delete_Swt_Con_Dis_Sql.Parameters.Add(new SQLiteParameter("@sync_time", DbType.DateTime));
                                                Delete_Swt_Con_Dis_Sql.Parameters.Add(new SQLiteParameter("@card_no", DbType.String));
                                                Delete_Swt_Con_Dis_Sql.Parameters.Add(new SQLiteParameter("@deal_no", DbType.String));
                                                Delete_Swt_Con_Dis_Sql.Parameters.Add(new SQLiteParameter("@clock_mark", DbType.String));
                                                Delete_Swt_Con_Dis_Sql.Parameters.Add(new SQLiteParameter("@discount_cash", DbType.String));

                                                using (SQLiteCommand Insert_Pro_Personal_Act_Sql = new SQLiteCommand(conn))
                                                {
                                                    Insert_Pro_Personal_Act_Sql.Parameters.Add(new SQLiteParameter("@deal_no", DbType.String));
                                                    Insert_Pro_Personal_Act_Sql.Parameters.Add(new SQLiteParameter("@card_no", DbType.String));
                                                    Insert_Pro_Personal_Act_Sql.Parameters.Add(new SQLiteParameter("@deal_time", DbType.DateTime));
                                                    Insert_Pro_Personal_Act_Sql.Parameters.Add(new SQLiteParameter("@sync_time", DbType.DateTime));
                                                    Insert_Pro_Personal_Act_Sql.CommandText = SqlCommentForNcep.InsertProPersonalAct;

                                                    //Load Data
                                                    using (StreamReader reader = new StreamReader(ms, Encoding.Default))
                                                    {
                                                        // Lines are decoded with Encoding.Default, the
                                                        // platform's default code page, so the stream must
                                                        // be written in that encoding; disposing the reader
                                                        // when this block ends also closes ms.
                                                        string s;
                                                        // ReadLine strips the line terminator and returns
                                                        // null at end of stream, which ends the loop; an
                                                        // empty line splits to a single empty field, matches
                                                        // no prefix below, and is skipped.
                                                        while ((s = reader.ReadLine()) != null)
                                                        {
                                                            // This check runs before the type is known, so when
                                                            // the flag matches, every line is written to the
                                                            // log, including valid ones.
                                                            // SwtOriginalFlag stands nowhere: if (StringHelper.isEqual(swtItem.SwtLoginResult.SwtOriginalFlag, SwtOriginalFlag.OnlyDefaultOriginal))
                                                            // {
                                                            //     //当只采集默认客户端时,Log记录非法记录
                                                            //     CustomLog.AddLog(CustomLog.LogChannel.更新历史记录, StringHelper.ConcatString("非法原始(H*开头)记录:", s));
                                                            // }
                                                            // The split is on single spaces, so two spaces in a
                                                            // row produce an empty field and shift every later
                                                            // index.
                                                            string[] sArray = s.Split(' ');
                                                            // sLength is used by the CRES branch to find the
                                                            // last field and by the SCON branch to reject short
                                                            // lines; the other branches index fixed positions
                                                            // without a length check.
                                                            int sLength = sArray.Length;
                                                            // Prefixes are tested in order and the first match
                                                            // wins; a line that matches none is dropped without
                                                            // a log entry. Only the two Con_Discount branches
                                                            // catch their own errors: a malformed CRES, XRES,
                                                            // DTRAN, Personal_Act or SCON line throws to the
                                                            // outer catch, ends the import and rolls back the
                                                            // transaction.
                                                            if (sArray[0].StartsWith("CRES"))
                                                            {
                                                                // int.Parse throws on a non-numeric or out-of-range
                                                                // fourth field; the resulting integer is stored in a
                                                                // Boolean parameter.
                                                                int agedFlag = int.Parse(sArray[3]);
                                                                Insert_Swt_serial_Sql.Parameters["@is_read"].Value = agedFlag;

                                                                Insert_Swt_serial_Sql.Parameters["@deal_no"].Value = sArray[2].Trim();

                                                                // The first field has the form PREFIX:ticks;
                                                                // Split(':')[1] takes the text after the first
                                                                // colon, and a field without a colon throws
                                                                // IndexOutOfRangeException.
                                                                string stringTime = sArray[0].Split(':')[1];
                                                                // The number is read as DateTime ticks, counted in
                                                                // 100-nanosecond steps from DateTime.MinValue, so a
                                                                // value outside the DateTime range throws
                                                                // ArgumentOutOfRangeException.
                                                                DateTime serialTime = new DateTime(Int64.Parse(stringTime));
                                                                // The last field picks the window; a line ending in
                                                                // a trailing space has an empty last field and
                                                                // therefore takes the 24-hour branch.
                                                                if (sArray[sLength - 1] != "notask")
                                                                {
                                                                    // The window is centred on the timestamp: for 08:00
                                                                    // on some day, card_time is 20:00 the day before and
                                                                    // desc_time is 20:00 the same day.
                                                                    Insert_Swt_serial_Sql.Parameters["@card_time"].Value = serialTime.AddHours(-12);
                                                                    Insert_Swt_serial_Sql.Parameters["@desc_time"].Value = serialTime.AddHours(12);
                                                                }
                                                                else
                                                                {
                                                                    // With notask the window starts at the timestamp and
                                                                    // ends one day short of a month later. The 15th ends
                                                                    // on the 14th of the next month, and because
                                                                    // AddMonths clamps to month length, the 31st before
                                                                    // a 30-day month ends on the 29th.
                                                                    Insert_Swt_serial_Sql.Parameters["@card_time"].Value = serialTime;
                                                                    Insert_Swt_serial_Sql.Parameters["@desc_time"].Value =
                                                                        serialTime.AddMonths(1).AddDays(-1);
                                                                }


                                                                // Each branch sets every parameter of its command
                                                                // before executing, so no value from an earlier line
                                                                // is carried into this row.
                                                                int retInt = Insert_Swt_serial_Sql.ExecuteNonQuery();
                                                            }
                                                            else if (sArray[0].StartsWith("XRES"))
                                                            {
                                                                // XRES lines use only the third field; any further
                                                                // fields are ignored.
                                                                Insert_Swt_con_dis_his_Sql.Parameters["@deal_no"].Value = sArray[2].Trim();

                                                                int retInt = Insert_Swt_con_dis_his_Sql.ExecuteNonQuery();
                                                            }
                                                            else if (sArray[0].StartsWith("Con_Discount_Limit"))
                                                            {
                                                                // This branch is tested before the plain
                                                                // Con_Discount prefix below, because every
                                                                // Con_Discount_Limit line also starts with
                                                                // Con_Discount; swapping the two branches would send
                                                                // limit lines to the discount insert.
                                                                try
                                                                {
                                                                    /// 执行优惠限制时用户数目表插入
                                                                    Insert_Pro_Con_Discount_Limit_Sql.Parameters["@deal_no"].Value = sArray[2].Trim();
                                                                    // The placeholders nocard and nodate become empty
                                                                    // strings; the comparison is made before Trim, so
                                                                    // only an exact match is replaced.
                                                                    Insert_Pro_Con_Discount_Limit_Sql.Parameters["@card_no"].Value = (sArray[3] == "nocard" ? "" : sArray[3]).Trim();
                                                                    Insert_Pro_Con_Discount_Limit_Sql.Parameters["@deal_date"].Value = (sArray[4] == "nodate" ? "" : sArray[4]).Trim();

                                                                    string stringTime = sArray[0].Split(':')[1];
                                                                    DateTime serialTime = new DateTime(Int64.Parse(stringTime));
                                                                    // Both time columns span from one month before the
                                                                    // timestamp to one day short of a month after it: a
                                                                    // 15th gives the 15th of the previous month through
                                                                    // the 14th of the next.
                                                                    Insert_Pro_Con_Discount_Limit_Sql.Parameters["@deal_time"].Value = serialTime.AddMonths(-1);
                                                                    Insert_Pro_Con_Discount_Limit_Sql.Parameters["@sync_time"].Value =
                                                                        serialTime.AddMonths(1).AddDays(-1);

                                                                    int retInt = Insert_Pro_Con_Discount_Limit_Sql.ExecuteNonQuery();
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    // A bad field is logged with the raw line and the
                                                                    // loop moves on to the next line, so one malformed
                                                                    // limit record does not fail the whole import.
                                                                    ErrorLog.AddErrorLog(ex, string.Concat("优惠限制记录解析异常：", s));
                                                                }
                                                            }
                                                            else if (sArray[0].StartsWith("Con_Discount"))
                                                            {
                                                                try
                                                                {
                                                                    Insert_Pro_Con_Discount_Sql.Parameters["@deal_no"].Value = sArray[2].Trim();
                                                                    // Convert.ToInt32 throws FormatException on
                                                                    // non-numeric text and OverflowException beyond the
                                                                    // Int32 range; both land in the catch below and the
                                                                    // line is skipped.
                                                                    Insert_Pro_Con_Discount_Sql.Parameters["@discount_cash"].Value = Convert.ToInt32(sArray[3].Trim());
                                                                    Insert_Pro_Con_Discount_Sql.Parameters["@usecard_no"].Value = sArray[4].Trim();

                                                                    string stringTime = sArray[0].Split(':')[1];
                                                                    DateTime serialTime = new DateTime(Int64.Parse(stringTime));
                                                                    Insert_Pro_Con_Discount_Sql.Parameters["@deal_time"].Value = serialTime.AddMonths(-1);
                                                                    Insert_Pro_Con_Discount_Sql.Parameters["@sync_time"].Value =
                                                                        serialTime.AddMonths(1).AddDays(-1);

                                                                    int retInt = Insert_Pro_Con_Discount_Sql.ExecuteNonQuery();
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    // The log entry adds the field count, which shows
                                                                    // whether a doubled or missing space shifted the
                                                                    // fields.
                                                                    ErrorLog.AddErrorLog(ex, string.Concat("优惠记录解析异常：", s, "，字段数：", sArray.Length.ToString(), "。"));
                                                                }
                                                            }
                                                            else if (sArray[0].StartsWith("DTRAN"))
                                                            {
                                                                /// 交易监控交易扩展信息表 SWT_TXPARAM_HIS
                                                                Insert_Swt_Txparam_His_Sql.Parameters["@deal_no"].Value = sArray[2].Trim();
                                                                // Unlike the Con_Discount branches there is no local
                                                                // catch here, so a non-numeric or overflowing amount
                                                                // aborts the whole import.
                                                                Insert_Swt_Txparam_His_Sql.Parameters["@trade_amt"].Value = Convert.ToInt32(sArray[3].Trim());
                                                                Insert_Swt_Txparam_His_Sql.Parameters["@machine_id"].Value = sArray[4].Trim();

                                                                string stringTime = sArray[0].Split(':')[1];
                                                                DateTime serialTime = new DateTime(Int64.Parse(stringTime));

                                                                // This is the same 24-hour window as the CRES
                                                                // branch, twelve hours on either side of the
                                                                // timestamp.
                                                                Insert_Swt_Txparam_His_Sql.Parameters["@deal_time"].Value = serialTime.AddHours(-12);
                                                                Insert_Swt_Txparam_His_Sql.Parameters["@sync_time"].Value = serialTime.AddHours(12);

                                                                int retInt = Insert_Swt_Txparam_His_Sql.ExecuteNonQuery();
                                                            }
                                                            else if (sArray[0].StartsWith("Personal_Act"))
                                                            {
                                                                /// 执行会员优惠活动日期统计表插入
                                                                Insert_Pro_Personal_Act_Sql.Parameters["@deal_no"].Value = sArray[2].Trim();
                                                                // Only four fields are read; a line with fewer than
                                                                // four throws IndexOutOfRangeException to the outer
                                                                // catch.
                                                                Insert_Pro_Personal_Act_Sql.Parameters["@card_no"].Value = sArray[3].Trim();

                                                                string stringTime = sArray[0].Split(':')[1];
                                                                DateTime serialTime = new DateTime(Int64.Parse(stringTime));

                                                                Insert_Pro_Personal_Act_Sql.Parameters["@deal_time"].Value = serialTime.AddHours(-12);
                                                                Insert_Pro_Personal_Act_Sql.Parameters["@sync_time"].Value = serialTime.AddHours(12);


                                                                int retInt = Insert_Pro_Personal_Act_Sql.ExecuteNonQuery();
                                                            }
                                                            else if (sArray[0].StartsWith("SCON"))
                                                            {
                                                                // The shared command keeps its values between lines,
                                                                // so all seven parameters are reset to DBNull first;
                                                                // this stops record_count from carrying the previous
                                                                // line's count into the count query.
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@deal_no"].Value = DBNull.Value;
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@sync_time"].Value = DBNull.Value;
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@card_no"].Value = DBNull.Value;
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@clock_mark"].Value = DBNull.Value;
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@discount_cash"].Value = DBNull.Value;
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@att_type_code"].Value = DBNull.Value;
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@record_count"].Value = DBNull.Value;

                                                                // Lines with fewer than five fields are skipped
                                                                // before any index above 0 is read; the reset values
                                                                // stay in place until the next SCON line.
                                                                if (sLength < 5)
                                                                {
                                                                    continue;
                                                                }

                                                                string stringTime = sArray[0].Split(':')[1];
                                                                DateTime serialTime = new DateTime(Int64.Parse(stringTime));
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@sync_time"].Value = serialTime;

                                                                // att_type_code is fixed at 3 for every SCON row
                                                                // that gets this far.
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@att_type_code"].Value = 3;


                                                                // SCON fields start at index 1, one position earlier
                                                                // than the other record types, which begin at index
                                                                // 2.
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@deal_no"].Value = sArray[1].Trim();
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@clock_mark"].Value = sArray[2].Trim();
                                                                // discount_cash is passed as text here, while the
                                                                // Con_Discount branch converts its own discount_cash
                                                                // to Int32.
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@discount_cash"].Value = sArray[3].Trim();
                                                                Delete_Swt_Con_Dis_Sql.Parameters["@card_no"].Value = sArray[4].Trim();

                                                                Delete_Swt_Con_Dis_Sql.CommandText = SqlCommentForNcep.DeleteSwtCondisBydealno;
                                                                // Convert.ToInt32 turns a null scalar into 0, so no
                                                                // result row means no follow-up; a DBNull scalar
                                                                // would throw InvalidCastException instead.
                                                                int count = Convert.ToInt32(Delete_Swt_Con_Dis_Sql.ExecuteScalar());
                                                                if (count != 0)
                                                                {
                                                                    // The count becomes a parameter of the later insert;
                                                                    // the delete statement runs first, and the insert
                                                                    // follows on the same command with all parameters
                                                                    // unchanged.
                                                                    Delete_Swt_Con_Dis_Sql.Parameters["@record_count"].Value = count;
                                                                    Delete_Swt_Con_Dis_Sql.CommandText = SqlCommentForNcep.DeleteSwtCondisByCarno;
                                                                    Delete_Swt_Con_Dis_Sql.ExecuteNonQuery();
                                                                    Delete_Swt_Con_Dis_Sql.CommandText = SqlCommentForNcep.InsertSwtCondisByCount;
                                                                    Delete_Swt_Con_Dis_Sql.ExecuteNonQuery();
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        #endregion

                        #region 提交关闭数据库连接
                        // Commit is reached only after the whole stream has been read without an
                        // uncaught error; from this point the inserted rows are durable.
                        transaction.Commit();
                        #endregion
                    }
                }

                // Success means the whole stream was read; lines dropped by prefix, skipped for
                // length or logged by the Con_Discount catches still count toward success.
                return RunResult.Success;
            }
            catch (Exception ex)
            {
                // The exception goes to both the error log and the history channel, the latter
                // with the full ToString text including the stack trace.
                ErrorLog.AddErrorLog(ex, "数据解析异常：");
                CustomLog.AddLog(CustomLog.LogChannel.更新历史记录, string.Concat("数据解析异常", ex.ToString()));
            }

            // This line is reached only through the catch, since the try block returns Success on
            // its own path.
            return RunResult.Failure;
        }

    }
}
