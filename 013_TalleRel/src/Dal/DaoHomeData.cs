/*
 * Static entry points build JSON strings for a home page from local SQLite data, a history sync
 * call and cached flags in SystemPara. GetCommpanyCusATalkMsg hands its input to
 * AsycDataBLL.AutoHistoryData and reports the boolean outcome. InItGetData takes
 * LockHistoryClass's flag, reads client counts from one database and chat quality counts from
 * another, then releases the flag. The two red-dot methods share SystemPara state: IfShowRedFDot
 * asks a remote service once on the first home-page visit and caches the answer, and
 * LevelMessageIfShowRedFDot only reads its own cached flag.
 */
using TalleRel;
using TalleRel.BusinessLogic;
using TalleRel.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using Convert = System.Convert;
using FileInfo = System.IO.FileInfo;
using Path = System.IO.Path;
using SQLiteCommand = System.Data.SQLite.SQLiteCommand;
using SQLiteConnection = System.Data.SQLite.SQLiteConnection;
using SQLiteDataReader = System.Data.SQLite.SQLiteDataReader;
using SQLiteParameter = System.Data.SQLite.SQLiteParameter;
using SQLiteTransaction = System.Data.SQLite.SQLiteTransaction;
using Thread = System.Threading.Thread;
using Random = System.Random;

namespace TalleRel.Dal
{
    /// <summary>
    /// Every method returns a JSON string, and only GetCommpanyCusATalkMsg lets exceptions reach
    /// the caller; the others log the exception and still return JSON.
    /// </summary>
    public class DaoHomeData
    {

        /// <summary>
        /// Wraps the boolean from AutoHistoryData as {"success": value}; para is passed through
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static String GetCommpanyCusATalkMsg(String para)
        {
            JObject resultInfo = new JObject();
            JArray resultArray = new JArray();
            Boolean result = false;
            try
            {
                AsycDataBLL asycDataBLL = new AsycDataBLL();
                result = asycDataBLL.AutoHistoryData(para);
            }
            catch (Exception ex)
            {
                // Rethrowing means no JSON is produced when the sync fails, so callers must handle
                // the exception themselves.
                throw;
            }
            resultInfo.Add("success", result);
            String jsonResult = resultInfo.ToString();
            return jsonResult;
        }

            /// <summary>
            /// Expects para as JSON with "starttime" and "endtime" that Convert.ToDateTime accepts.
            /// On success the array holds two objects, client counts first and chat counts second.
            /// If the second database fails, only the first object is returned, and a bad para
            /// yields "[]".
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
		public static String InItGetData(String para)
            {
            JArray resultValueColletction = new JArray();
            try
            {
                // Entered inside the try so the finally block releases the flag on every path,
                // including parse and SQL failures.
                LockHistoryClass.LockFlagEnter();
                var dataParaInfo = JObject.Parse(para);
                var starttime = dataParaInfo["starttime"].ToString();
                var endtime = dataParaInfo["endtime"].ToString();
                // The clients database sits under the site id's TinyProgram folder; the chat
                // database below uses the same folder with a different file name.
                var databasePath = (string)PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                using (var conn = new SQLiteConnection("data source=" + databasePath))
                {
                    conn.Open();
                    using (var transaction = (SQLiteTransaction)conn.BeginTransaction())
                    {
                        using (var cmd = new SQLiteCommand(conn))
                        {
                            var sbSql = new StringBuilder();
                            sbSql.Append(" select ");
                            // A client with a mobile counts only as mobilenum. A WeChat code
                            // counts only when mobile is empty, so nobody is counted twice.
                            // Example: rows (mobile set, code set), (empty, code set), (empty,
                            // empty) give mobilenum 1 and wechatcodenum 1. ifnull turns the NULL
                            // sum of an empty match into 0.
                            sbSql.Append(" ifnull(sum((case when mobile != ''  then 1 else 0 end)),0) as mobilenum, ");
                            sbSql.Append(" ifnull(sum((case when wechatcode != '' and mobile ='' then 1 else 0 end)),0) as wechatcodenum ");
                            sbSql.Append(" from tb_clients");
                            // Only the start bound filters clients; endtime is not applied to this
                            // query.
                            sbSql.Append(" where createtime > @starttime ");
                            cmd.CommandText = sbSql.ToString();
                            var param0 = new SQLiteParameter("@starttime",Convert.ToDateTime(starttime));
                            cmd.Parameters.Add(param0);
                            // An aggregate without GROUP BY returns exactly one row, so this loop
                            // adds one object.
                            using (var reader = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    JObject resultValue = new JObject();
                                    // Output keys differ from the column aliases: mobilenum
                                    // becomes forelectricitynum and wechatcodenum becomes
                                    // wxcodenum, both as strings.
                                    resultValue.Add("forelectricitynum",reader["mobilenum"].ToString());
                                    resultValue.Add("wxcodenum",reader["wechatcodenum"].ToString());
                                    resultValueColletction.Add(resultValue);
                                }
                            }
                        }
                        transaction.Commit();
                    }
                    conn.Close();
                }
                databasePath = (string)PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.chatAndMsgDbFileName);
                using (var conn = new SQLiteConnection("data source=" + databasePath))
                {
                    conn.Open();
                    using (var transaction = (SQLiteTransaction)conn.BeginTransaction())
                    {
                        using (var cmd = new SQLiteCommand(conn))
                        {
                            var sbSqlstrB = new StringBuilder();
                            sbSqlstrB.Append(" select ");
                            sbSqlstrB.Append(" count(*) as totalcall, ");
                            // Quality tiers use the customer message count and need at least one
                            // visitor message: 10 or more is rattlingtalk, 5 to 9 is
                            // preferablytalk, 2 to 4 is generaltalk. Example: cus 7 and vis 3
                            // count as preferablytalk and validtalk. Cus 1 and vis 2 count only as
                            // validtalk, because no tier covers a single customer message.
                            sbSqlstrB.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 10 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as rattlingtalk, ");
                            sbSqlstrB.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 5 and CAST(cusmsgcount AS int) < 10 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as preferablytalk, ");
                            sbSqlstrB.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 2 and CAST(cusmsgcount AS int)< 5 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as generaltalk, ");
                            // validtalk needs both counts non-zero, and invalidtalk covers any
                            // pair with a zero. For non-null counts each chat lands in exactly one
                            // of the two, so they add up to totalcall.
                            sbSqlstrB.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) != 0 and CAST(vismsgcount AS int) != 0 then 1 else 0 end)),0) as validtalk, ");
                            sbSqlstrB.Append(" ifnull(sum((case when (CAST(cusmsgcount AS int)=0 and CAST(vismsgcount AS int) != 0)or(CAST(cusmsgcount AS int)!=0 and CAST(vismsgcount AS int) = 0)or(CAST(cusmsgcount AS int) = 0 and CAST(vismsgcount AS int) = 0) then 1 else 0 end)),0) as invalidtalk ");
                            sbSqlstrB.Append(" from tb_chat");
                            // A chat must both start after starttime and end before endtime, so
                            // chats still open past the range are excluded.
                            sbSqlstrB.Append(" where createtime > @starttime and endtime < @endtime ");
                            cmd.CommandText = sbSqlstrB.ToString();
                            var param0 = new SQLiteParameter("@starttime",Convert.ToDateTime(starttime));
                            var param1 = new SQLiteParameter("@endtime",Convert.ToDateTime(endtime));
                            cmd.Parameters.Add(param0);
                            cmd.Parameters.Add(param1);
                            using (var reader = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                            while (reader.Read())
                            {
                                    // count(*) is never NULL, so the parse succeeds; the value is
                                    // sent as a string like the other counts.
                                    var num = Int32.Parse(reader["totalcall"].ToString());
                                    JObject resultValue = new JObject();
                                    resultValue.Add("totalcall",num.ToString());
                                    resultValue.Add("rattlingtalk",reader["rattlingtalk"].ToString());
                                    resultValue.Add("preferablytalk",reader["preferablytalk"].ToString());
                                    resultValue.Add("generaltalk",reader["generaltalk"].ToString());
                                    resultValue.Add("validtalk",reader["validtalk"].ToString());
                                    resultValue.Add("invalidtalk",reader["invalidtalk"].ToString());
                                    resultValueColletction.Add(resultValue);
                                }
                            }
                        }
                        transaction.Commit();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and whatever the array collected before
                // the failure is still returned.
                MyDebug.debug("首页获取数据异常",ex);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
            var jsonResults = resultValueColletction.ToString();
            return jsonResults;
            }

            /// <summary>
            /// On the first home-page entry (IfFristJoinHomePage "1"), the method posts the site id
            /// to the remote service and caches a positive answer in BisIfShowHongDian. Later calls
            /// return the cached flag without a network request. On failure, "error" carries the
            /// service's message and "success" is false.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
		public static String IfShowRedFDot(String para)
            {
            JObject resultInfo = new JObject();
            string errMsg = "";
            bool result = false;
                try
                {
                    var isFristJoinHomePage = SystemPara.IfFristJoinHomePage == "1";
                    if (!isFristJoinHomePage)
                    {
                        result = SystemPara.BisIfShowHongDian;
                    }
                    else
                    {
                        JObject sendData = new JObject();
                        string resultData = "";
                        sendData.Add("siteid", SystemPara.Siteid);
                        string requestUrl = "https://visits.example/api/ReturnVisit.ashx?action=ifshowredfdot";
                        resultData = HttpUtil.SendHttpPost(requestUrl, sendData.ToString());
                        var resultvalue = JObject.Parse(resultData);
                        // A missing "success" key or non-JSON reply throws, and the catch below
                        // then returns success false with an empty error.
                        var success = Convert.ToBoolean(resultvalue["success"].ToString());
                        if (success)
                        {
                            // Only a positive reply changes the cached flag; a negative reply
                            // leaves BisIfShowHongDian as it was.
                            SystemPara.BisIfShowHongDian = result = true;
                        }
                        else
                        {
                            errMsg = Convert.ToString(resultvalue["error"]);
                        }
                        // The first-visit marker is cleared after any parsed reply, success or
                        // not. If the post or parse throws, this line is skipped and the next call
                        // asks the service again.
                        SystemPara.IfFristJoinHomePage = "0";
                    }
                }
                catch (Exception ex)
                {
                    MyDebug.debug("GetReturnVisitFriendsInfor Error：", ex);
                }
                // errMsg stays empty unless the service itself reported an error.
                resultInfo.Add("error", errMsg);
                resultInfo.Add("success", result);
                var jsonResult = resultInfo.ToString();
                return jsonResult;
            }

        /// <summary>
        /// 检查留言板是否显示留言红点
        /// </summary>
        /// <returns> result是否显示 </returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
		public static String LevelMessageIfShowRedFDot(String para)
            {
            // para is ignored; the method reads only the cached BisLeaveMessageShowHongDian
            // without any request, so "error" is always empty.
            JObject resultInfo = new JObject();
            bool result = false;

                try
                {
                    result = SystemPara.BisLeaveMessageShowHongDian;
                }
                catch (Exception ex)
                {
                    MyDebug.debug("LevelMessageIfShowRedFDot Error：", ex);
                }
                resultInfo.Add("error", "");
                resultInfo.Add("success", result);
                var jsonResult = resultInfo.ToString();
                return jsonResult;
            }
    }
}
