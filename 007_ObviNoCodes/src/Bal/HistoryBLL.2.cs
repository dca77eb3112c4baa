/*
 * Pulls fan records from a remote API into local storage batch by batch, and answers chat-history
 * queries sent by script in an embedded browser page. StartSynsFansData loops: it reads the last
 * stored time for an app, requests the next batch, stores it, and stops when the reported total is
 * reached, an empty batch arrives, the API returns a nonzero result or an exception is thrown.
 * GetHistoryList takes query JSON from the first script argument, runs GetHistory on a background
 * task and sends the wrapped result back to the calling frame. GetHistory builds a SQL filter from
 * the query fields, fan lookups and viewing rights, runs a paged query against the chat database,
 * and adds message counts, tags and remarks to each row before returning the rows as JSON.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Chromium;
using Chromium.Remote.Event;
using Net.HtmlUI;
using ObviNo.Codes.Model;
using Newtonsoft.Json.Linq;

using System.Runtime.CompilerServices;
using ObviNo.Codes.Common;
using ObviNo.Codes.Dal;

using static DorreBex.Code.BelnoRix;
using BelnoRix = DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Bal
{
    internal partial class HistoryBLL : JSObject
    {
        /// <summary>
        /// 开始粉丝数据同步
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartSynsFansData(string appid)
        {
            SetParaResultModel result = new SetParaResultModel();
            try
            {
                // total is taken from a response only while it is still zero, so once set, later
                // pages cannot change the target.
                int total = 0;//总数初始化0
                int count = 0;//已同步数量
                DateTime now = DateTime.Now;
                // The window start, one month before now, is sent unchanged as "times" in every
                // request.
                DateTime syncTime = now.AddMonths(-1);
                JArray jsonFans;
                while (true)
                {
                    // Read again on every pass, after the previous pass's AddItem, rather than
                    // once before the loop.
                    long lastTime = DaoFans.GetLastTime(appid);
                    JObject para = new JObject(
                               new JProperty("appid", appid),
                               new JProperty("lasttime", lastTime),
                               new JProperty("times", syncTime)
                               );

                    //获取api相关信息
                    result = CApplication.GetAPIList("fans/list", JToken.Parse(para.ToString()));
                    // A nonzero API result ends the loop before anything from this pass is stored.
                    if (result.result != 0) break;

                    JObject data = (JObject)JToken.Parse(result.data.ToString());
                    if (data["total"] != null && total == 0)
                        total = Convert.ToInt32(data["total"]);

                    jsonFans = (JArray)JToken.Parse(data["list"].ToString());
                    count = count + jsonFans.Count;
                    // An empty batch forces count up to total to mark the sync as done; with a
                    // total of 250 and batches of 100, 100 and 50, count goes 100, 200, 250 and
                    // the loop stops.
                    if (jsonFans.Count == 0) count = total;

                    result.result = 0;
                    result.data = new JObject(
                               new JProperty("total", total),
                               new JProperty("count", count),
                               new JProperty("adminlist", AsApplication.WeChatList[appid])
                               );

                    //添加到列表
                    if (jsonFans.Count > 0)
                        DaoFans.AddItem(appid, jsonFans);

                    // If no total ever arrives, total stays 0, count >= total holds after the
                    // first batch, and only one batch is fetched.
                    if (count >= total || jsonFans.Count == 0) break;

                    //开始同步粉丝数据
                    Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a response without a "list" array, is logged here and
                // ends the sync without being rethrown.
                LogHelper.Write(ex, "粉丝数据同步");
            }
        }

        /// <summary>
        /// 查询查性数据列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetHistoryList(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            string para;
            #region
            // With no argument or a null string value, the call returns at once and no value is
            // ever sent back to the frame.
            if (e.Arguments.Length == 0) return;
            if (e.Arguments[0].StringValue == null) return;
            para = e.Arguments[0].StringValue;
            // The query runs off the thread that handles the V8 call; the answer reaches the page
            // later through CefSetJsValue, not as a return value.
            Action act = () =>
            {
                int count = 0;
                result = CApplication.ExecuteReader(result, Api, false, -1, () =>
                {
                    // GetHistory's array is stored first, then parsed again on the next line and
                    // wrapped together with the total count and the calling function's handle as
                    // "fns".
                    result.data = GetHistory(para, out count);//查询数据
                    result.data = new JObject(
                           new JProperty("count", count),
                           new JProperty("fns", e.Function.Handle.ToInt32()),
                           new JProperty("list", (JArray)JToken.Parse(result.data.ToString()))).ToString();//转成onject
                }, log.HandleBasic, ObviNo.Codes.Common.ErrorCode.Successed);
                // Runs on the background task after ExecuteReader returns, using the frame
                // captured from the event.
                CefSetJsValue(result, e.Frame);
            };

            //执行
            Task.Factory.StartNew(act);
            #endregion
        }

        /// <summary>
        /// 历史数据库中查询数据
        /// </summary>
        /// <param name="para">查询条件</param>
        /// <param name="count">总记录数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private JArray GetHistory(string para, out int count)
        {
            // An empty array and a count of 0 are what the caller gets on any failure.
            JArray result = new JArray();
            count = 0;
            try
            {
                //处理参数
                JObject jobj = para.ToJObject(true);
                // pageIndex starts at 1: the row offset is (pageIndex - 1) * pageSize, so page 3
                // with size 20 skips 40 rows.
                int pageIndex = Convert.ToInt32(jobj["pageIndex"]);
                int pageSize = Convert.ToInt32(jobj["pageSize"]);
                string sessionids = (string)jobj["sessionids"];
                // sessionids carries two parts split by "|": "A|B" gives times "A" and sessionids
                // "B"; fewer than two non-empty parts throws, and the caller gets an empty result.
                string times = sessionids.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries)[0];
                sessionids = sessionids.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries)[1];

                string appid = (string)jobj["appid"];
                string uname = (string)jobj["uname"];
                string openid = (string)jobj["openid"];
                // A gender of -1 is the only value that leaves gender out of the fan lookup below.
                int gender = Convert.ToInt32(jobj["gender"]);
                string nickname = (string)jobj["nickname"];
                string remark = (string)jobj["remark"];
                string bind = (string)jobj["bind"];
                string note = (string)jobj["note"];
                string city = (string)jobj["city"];
                string degree = (string)jobj["degree"];
                string userid = (string)jobj["userid"];
                string queryType = (string)jobj["queryType"];

                //获取数据库路径
                string idxname = $@"{PublicData.SiteID}/" + PublicClass.ChatAndMsgDbFileName;

                #region 构建查询条件
                // Every clause added below starts with "and"; an empty string means no extra
                // filter.
                string where = "";
                if (ElfHelper.IsNotEmpty(appid))
                    where = $"{where} and appid in ('{appid.Replace("'", "''")}')";
                if (ElfHelper.IsNotEmpty(uname))
                    where = $"{where} and uname like '%{uname.Replace("'", "''")}%'";
                #endregion
                #region 根据关键字搜索
                // The fan lookup runs when any of note, city, bind, remark, degree, nickname or
                // openid is non-empty, or when gender is not -1.
                if (!(
                    !ElfHelper.IsNotEmpty(note) &&
                        !ElfHelper.IsNotEmpty(city) &&
                            !ElfHelper.IsNotEmpty(bind) &&
                                !ElfHelper.IsNotEmpty(remark) &&
                                    !ElfHelper.IsNotEmpty(degree) &&
                                        !ElfHelper.IsNotEmpty(nickname) &&
                                            !ElfHelper.IsNotEmpty(openid)
                    )
                 || gender != -1)
                {
                    // One page of up to 100000000 rows takes in all matches, and its total count
                    // is discarded; when no fan matches, no bindwxid clause is added and these
                    // fields do not narrow the history.
                    DataTable idTable = DaoFans.GetDataPager(out int _, 1, 100000000, appid, openid, gender, nickname, remark, bind, note, city, degree, "", "", "");
                    if (idTable != null && idTable.Rows.Count > 0)
                    {

                        where = $"{where} And bindwxid in ({ string.Join(",", idTable.AsEnumerable().Select((s) => $"'{s["bindwxid"].Ex()}'")) })";
                    }
                }
                #endregion
                #region 敏感词操作查看权限id
                // Admins and users whose IsSeeHistory contains "all" see every session, unless a
                // userid is given, which limits them to that user's bound sessions.
                if (PublicData.IsAdmin || ElfHelper.IsContainIgnoreCase(PublicData.IsSeeHistory, "all"))
                {
                    if (ElfHelper.IsNotEmpty(userid))
                    {
                        DataTable sdt = (DataTable)mAuthorityData.GetItem(userid);
                        if (sdt != null && sdt.Rows.Count > 0)
                        {
                            where = $"{where} And sessionname in ({ string.Join(",", sdt.AsEnumerable().Select((s) => $"'{s["bindsessionid"]}'")) })";
                        }
                        else
                        {
                            where = $"{where}\tand 1!=1 ";//敏感词没用户名时则限制查看任何聊天记录
                        }
                    }
                }
                else
                {
                    // Other users are limited to their own bound sessions only when IsSeeHistory
                    // contains "self"; without it no session clause is added.
                    if (ElfHelper.IsContainIgnoreCase(PublicData.IsSeeHistory, "self"))
                    {
                        DataTable sdt = (DataTable)mAuthorityData.GetItem(PublicData.UserID);
                        if (sdt != null && sdt.Rows.Count > 0)
                        {
                            where = $"{where} And sessionname in ({ string.Join(",", sdt.AsEnumerable().Select((s) => $"'{s["bindsessionid"]}'")) })";
                        }
                        else
                        {
                            where = $"{where}\tand 1!=1 ";
                        }
                    }
                }
                #endregion

                #region 查询数据
                string stPage;
                // queryType "2" selects the message view template and any other value the chat
                // template; both get times, sessionids and where twice, for the page and for the
                // count, so the argument order must match the placeholders.
                if (ElfHelper.IsEquals(queryType, "2"))
                {
                    stPage = string.Format(HistorySql.CountMsgView, times, sessionids, where, (pageIndex - 1) * pageSize, pageSize, times, sessionids, where);//获取分页一页数据及数据总数
                }
                else
                {
                    stPage = string.Format(HistorySql.CountPageChat, times, sessionids, where, (pageIndex - 1) * pageSize, pageSize, times, sessionids, where);//获取分页一页数据及数据总数
                }
                DataSet ss = (DataSet)ObviNo.Codes.Dal.DaoChat.GetObjectNoTran($"{PublicData.SiteDPath}{idxname}", stPage);
                // Two tables are expected: the page rows first and the total in the first cell of
                // the second; with fewer tables the result stays empty and count 0.
                if (ss != null && ss.Tables.Count > 1)
                {
                    DataTable dataTable = ss.Tables[0];
                    DataTable countDataTable = ss.Tables[1];
                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        // These columns hold values computed per row below; they do not come from
                        // the query.
                        dataTable.Columns.Add("MsgCount", typeof(int));//转换字段类型
                        dataTable.Columns.Add("MsgTypeCount", typeof(int));//转换字段类型
                        dataTable.Columns.Add("SessionTags", typeof(string));//转换字段类型
                        dataTable.Columns.Add("SessionColor", typeof(string));//转换字段类型
                        dataTable.Columns.Add("bindwxid", typeof(string));//转换字段类型
                        //填充虚拟字段
                        
                        var msgInfoDt = ObviNo.Codes.Dal.DaoChat.GetMsgInfoBySessionids(dataTable.AsEnumerable().Select<DataRow, string>(dr => dr["sessionname"].ToSafeString()).ToList());
                        // Tags for every session on this page are fetched in one call, the session
                        // names joined with "," and wrapped in parentheses.
                        DataTable tagsCountList = (DataTable)CApplication.GetTags("(" + BelnoRix.ToListString(dataTable.AsEnumerable().Select(x => x["sessionname"].Ex()), ",") + ")");
                        #region 填充
                        foreach (DataRow item in dataTable.Rows)
                        {
                            #region 填充
                            if (msgInfoDt != null)
                            {
                                // Each count scans all message-info rows for every page row,
                                // matching talker to sessionname; MsgTypeCount counts only matches
                                // whose des equals WeChatFilterDes.
                                item["MsgCount"] = msgInfoDt.AsEnumerable().Count(r => ElfHelper.IsEquals(item.GetItem("sessionname"), r["talker"]));
                                item["MsgTypeCount"] = msgInfoDt.AsEnumerable().Count(r => ElfHelper.IsEquals(item.GetItem("sessionname"), r["talker"]) && r["des"].ToSafeString()==PublicClass.WeChatFilterDes);
                                // The distinct SessionTags values of the matching rows are joined
                                // into one string.
                                item["SessionTags"] = msgInfoDt.AsEnumerable().Where(r => ElfHelper.IsEquals(item.GetItem("sessionname"), r["talker"])).Select(x => x["SessionTags"].ToSafeString()).Distinct().ToListString();
                                
                            }
                            else
                            {
                                item["MsgCount"] = 0;
                                item["MsgTypeCount"] = 0;
                                item["SessionTags"] = "";
                            }
                            #endregion

                            #region 填充
                            if (tagsCountList != null)
                            {
                                // Matches TagInfo rows whose datetime starts with the session name
                                // followed by "|"; only the first match is used.
                                DataRow[] AboutMe = tagsCountList.Select($"tagname='TagInfo' and datetime like '{item["sessionname"].ToSafeString()}|%' ");

                                if (AboutMe.Length > 0)
                                {
                                    var tagTimes = AboutMe[0]["times"].ToSafeString();
                                    var desc = item["des"].ToSafeString();

                                    // With tagTimes "3" and des "x", des becomes "3\tx "; with
                                    // empty tagTimes des is unchanged.
                                    item["des"] = ElfHelper.IsNotEmpty(tagTimes) ? tagTimes + "\t" + desc + " " : desc;

                                    // The raw bound id is the default and is replaced by the
                                    // showname of a matching session remark; the loop does not
                                    // break, so the last match wins.
                                    item["bindwxid"] = AboutMe[0]["bindwxid"].ToSafeString();

                                    //解析好友和群聊备注
                                    if (BelnoRix.ToJArray(AsConfigs.Jo_SessionRemarks, false).Count > 0 && ElfHelper.IsNotEmpty(AboutMe[0]["bindwxid"].ToSafeString()))
                                    {
                                        foreach (JToken jo in BelnoRix.ToJArray(AsConfigs.Jo_SessionRemarks, false))
                                        {
                                            if (ElfHelper.IsEquals(jo["sessionid"].ToSafeString(), AboutMe[0]["bindwxid"].ToSafeString()))
                                            {
                                                item["bindwxid"] = jo["showname"].ToSafeString();
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                        #endregion

                        // The table is written out as JSON text and parsed back into the JArray
                        // that is returned.
                        result = BelnoRix.ToJArray(BelnoRix.ToJsonStrWithDeraultWay(dataTable), false);
                        // The total comes from the second table, independent of page size, and is
                        // set only when the page itself has rows.
                        count = Convert.ToInt32(countDataTable.Rows[0][0]);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                LogHelper.Write(ex, "历史查询");
            }
            return result;
        }
    }
}
