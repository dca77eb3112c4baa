/*
 * Holds three static helpers that share an error log but no state. One fetches a hidden telephone
 * value over HTTP for a pool item. One averages the gaps between paired chat records. One deletes
 * log and chat-description rows in a date range from the item's password-protected SQLite history
 * file. GetHiddenTel and the cleanup catch their failures and report them through the return
 * value. The averaging method lets exceptions escape.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using EllaTec.Codes.ChatSQL0020Model;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 通用.历史聊天升级到加密版
    /// </summary>
    public partial class DaoSwtDownHistory
    {

        /// <summary>
        /// 获取隐藏电话号码
        /// </summary>
        /// <param name="type"></param>
        /// <param name="swtItem"></param>
        /// <param name="telGuid"></param>
        /// <param name="endTick"></param>
        /// <returns></returns>
        public static string GetHiddenTel(string type, ModSwtPoolSyncItem swtItem, string telGuid, string endTick)
        {
            string result = string.Empty;
            try
            {
                wwHttp hc = new wwHttp();
                hc.Timeout = 2;
                hc.IsDecode = true;
                using (MemoryStream stream60 = new MemoryStream())
                {
                    using (StreamWriter writer60 = new StreamWriter(stream60))
                    {
                        // Substring(3, 8) throws when SiteId is shorter than 11 characters. The
                        // catch below logs that and the method returns an empty string.
                        writer60.Write(Common.SwtHost.LREncrypt.Encrypt(swtItem.SiteId.Substring(3, 8), SystemPara.EncryptKey));
                        writer60.Write(telGuid);
                        writer60.Write(swtItem.GroupId);
                        writer60.Write(endTick);
                        if (type == "qq")  // true是QQ , false是手机
                        {
                            writer60.Write(swtItem.SwtLoginResult.UserIP);
                        }
                        else
                        {
                            writer60.Write(Common.SwtHost.LREncrypt.Encrypt(swtItem.SwtLoginResult.UserIP, SystemPara.EncryptKey));
                        }
                        writer60.Flush();

                        using (MemoryStream postData = new MemoryStream())
                        {
                            stream60.WriteTo(postData);
                            // wwHttp.PostBytes stands nowhere: hc.PostBytes("http://hub.example/365/Tools/GetHiddenTelByGuid", postData);
                        }
                        // Only the exact value "qq" selects the qq URL segment; any other type,
                        // including null, falls through to "mobile". The same test at the earlier
                        // type check picks plain versus encrypted UserIP.
                        string urlType = type == "qq" ? "qq" : "mobile";
                        // The request URL is the item's head, then the segment, then the item's
                        // tail. For example, head "a/" and tail "/b" give "a/mobile/b".
                        string urlResult = hc.GetUrl(swtItem.HiddenTelUrlHead + urlType + swtItem.HiddenTelUrlTail);

                        // An HTTP error is logged but not returned. The caller still gets whatever
                        // GetUrl produced, which may be empty.
                        if (hc.Error)
                        {
                            ErrorLog.AddLogOneDay(nameof(DaoSwtDownHistory) + hc.ErrorMsg);
                        }
                        // An empty or null response leaves result as string.Empty. A caller
                        // therefore cannot tell "no number" from a failed request.
                        if (!string.IsNullOrEmpty(urlResult))
                        {
                            result = urlResult;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, nameof(DaoSwtDownHistory));
            }
            return result;
        }

        /// <summary>
        /// 聊天记录计算平均响应时间
        /// </summary>
        /// <param name="chatRecords"></param>
        /// <returns></returns>
        public static string CalculateAverageResponseTime(List<ChatRecord> chatRecords)
        {
            double averageResponseTime = 0;

            List<double> responseTimes = new List<double>();
            ChatRecord lastSeatChat = null;

            // Pairs each Kind 2 record with the next Kind 3 record. Only the first Kind 2 after a
            // reset is kept, and a Kind 3 with no open Kind 2 is ignored. A null list throws here.
            foreach (ChatRecord chatRecord in chatRecords)
            {
                if (chatRecord.Kind == 2)
                {
                    // Later Kind 2 records do not move the start point. For example, Kind 2 at
                    // 10:00:00, Kind 2 at 10:00:05 and Kind 3 at 10:00:12 give 12 seconds, not 7.
                    if (lastSeatChat == null)
                    {
                        lastSeatChat = chatRecord;
                    }
                }
                else if (chatRecord.Kind == 3)
                {
                    if (lastSeatChat != null)
                    {
                        // 计算响应时间
                        TimeSpan responseTimeSpan = chatRecord.Amendtime - lastSeatChat.Amendtime;
                        responseTimes.Add(responseTimeSpan.TotalSeconds);
                        // Clearing the start point means a second consecutive Kind 3 record adds
                        // no sample.
                        lastSeatChat = null;
                    }
                }
            }

            // 计算平均响应时间
            if (responseTimes.Count > 0)
            {
                // Two samples of 12 and 3.456 seconds average to 7.728, which rounds and prints as
                // "7.73".
                averageResponseTime = responseTimes.Average(); // 平均响应时间为平均秒数
            }

            // With no complete pair the result is "0". Math.Round uses banker's rounding by
            // default, and ToString follows the current culture's decimal separator.
            return Math.Round(averageResponseTime, 2).ToString();
        }

        /// <summary>
        /// 清理指定时间段的数据，仅处理转移类数据-日志/操作/会话。转Foo3类的表不处理
        /// </summary>
        /// <param name="swtItem"></param>
        /// <param name="start">yymmdd hhmmss格式</param>
        /// <param name="end">yymmdd hhmmss格式</param>
        /// <returns></returns>
        public static Tuple<bool, string> CleanExpiredData(ModSwtPoolSyncItem swtItem, string start, string end)
        {
            bool result = false;
            string msg = "";
            var startDateTime = start.ToDateTime();
            var endDateTime = end.ToDateTime();
            // Rejects an end that parsed to DateTime.MinValue and a reversed range. The tuple
            // carries false plus the formatted times so the caller can show what was read.
            if (endDateTime == DateTime.MinValue || startDateTime > endDateTime)
            {
                msg = "获取到时间格式不正确" + startDateTime.ToDateTimeFormat_YMDHMS_String() + "~" + endDateTime.ToDateTimeFormat_YMDHMS_String();
                return new Tuple<bool, string>(result, msg);
            }
            // A null path means the history file was not found or failed its check with this
            // password. In that case no lock is taken and nothing is opened.
            string ChatSQLPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            // 检查历史数据库文件是否存在，并确定可用
            if (ChatSQLPath == null)
            {
                msg = "未找到历史数据库文件";
                return new Tuple<bool, string>(result, msg);
            }
            LockHistoryClass.LockFlagEnter();
            using (SQLiteConnection SQLiteConnection = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(ChatSQLPath, swtItem.SwtLoginResult.HistoryPWD)))
            {
                SQLiteConnection.Open();
                using (SQLiteTransaction transaction = SQLiteConnection.BeginTransaction())
                {
                    try
                    {
                        // All four DELETE statements go into one command text and run with a
                        // single ExecuteNonQuery inside the transaction. They are committed
                        // together or rolled back together.
                        using (SQLiteCommand cmd = new SQLiteCommand(SQLiteConnection))
                        {
                            // 构建过期数据删除SQL语句
                            cmd.CommandText = $@"DELETE FROM ZL_Chat_DescribeList WHERE chattime >= '{startDateTime.ToDateTimeFormat_YMDHMS_String()}' AND chattime <= '{endDateTime.ToDateTimeFormat_YMDHMS_String()}';";
                            cmd.CommandText += $@"DELETE FROM ZL_AdminLog WHERE log_time >= '{startDateTime.ToDateTimeFormat_YMDHMS_String()}' AND log_time < '{endDateTime.ToDateTimeFormat_YMDHMS_String()}';";
                            cmd.CommandText += $@"DELETE FROM ZL_PromoteLog WHERE log_time >= '{startDateTime.ToDateTimeFormat_YMDHMS_String()}' AND log_time < '{endDateTime.ToDateTimeFormat_YMDHMS_String()}';";
                            cmd.CommandText += $@"DELETE FROM ZL_VisitLog WHERE addtime >= '{startDateTime.ToDateTimeFormat_YMDHMS_String()}' AND addtime < '{endDateTime.ToDateTimeFormat_YMDHMS_String()}';";
                            cmd.CommandText += $@"
            -- 清理 Visit 表（基于访客聊天时间范围，记录所有访客）
            --DELETE FROM ZL_Chat_Visitor WHERE vtime >= '{startDateTime.ToDateTimeFormat_YMDHMS_String()}' AND vtime <= '{endDateTime.ToDateTimeFormat_YMDHMS_String()}';
            ";
                            // The full SQL is logged before execution, so the log shows the exact
                            // range used even when the delete fails.
                            ErrorLog.AddLogOneDay("清理Foo日志 " + start + "~" + end + "SQL=" + cmd.CommandText);
                            cmd.ExecuteNonQuery();
                            transaction.Commit();
                            // Success returns (true, ""). The message is only filled on validation
                            // failure or on an exception.
                            result = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, nameof(DaoSwtDownHistory));
                        transaction.Rollback();
                        // After a rollback none of the four tables has lost rows. The exception
                        // text is appended so the caller can display it.
                        msg = "清理数据库异常,请稍后重试" + ex.Message;
                    }
                }
            }
            return new Tuple<bool, string>(result, msg);
        }


    }
}
