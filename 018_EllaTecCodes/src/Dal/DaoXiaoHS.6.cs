/*
 * Static helpers in the DaoXiaoHS partial class call the XiaoHS host named by
 * SystemPara.SWT_XiaoHS_HOST. Each HTTP method builds a JObject, posts it as compact JSON through
 * HttpUtil.SendHttpPost and reads the JSON reply. getXiaoHSJykByKosTemp refills the pool list of
 * the sync item kept in AsApplication.SwtTaskList for a site and user, the two chat methods
 * deserialize replies into typed results, and TransferRobotToCS posts a robot message and reports
 * the outcome on the console. CleanMsgWithoutNoteAndStyleAndAcript strips share blocks and
 * bracketed or angle-bracketed spans from message text. Errors are logged to ErrorLog and turned
 * into false, null or a plain return instead of being thrown to callers.
 */
using System;
using System.Linq;
using System.Net;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using EllaTec.Codes.Http;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.JsonEntity.XiaoHS;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 消合伙人API
    /// </summary>
    public partial class DaoXiaoHS
    {

        /// <summary>
        /// 获取消合伙人交接人员
        /// </summary>
        /// <returns></returns>
        public static bool getXiaoHSJykByKosTemp(string siteid, string userid)
        {
            try
            {

                #region  数据处理  //建立交接人员队列

                // A sync item must already be registered for this site and user; without one the
                // method returns false before any request is sent.
                var swtSync = ((ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, userid));
                if (null == swtSync) { return false; }

                JObject reqObj = new JObject();
                reqObj.Add("gid", siteid);

                string url = SystemPara.SWT_XiaoHS_HOST + "/p/Jykfp/kx";
                var backjson = HttpUtil.SendHttpPost(url, reqObj.ToString(Formatting.None), new CookieContainer(), 10000);
                if (string.IsNullOrEmpty(backjson))
                {
                    // This throw lands in the outer catch, so an empty reply is logged and gives
                    // false while the pool list keeps its old contents, because the clear comes
                    // later.
                    throw new Exception("consoleHelper:交接人员池为空");
                }
                // A reply that is not a JSON object fails this cast and also ends in the outer
                // catch with false.
                JObject backDataObj = (JObject)JsonConvert.DeserializeObject(backjson);

                //清空列表的数据
                swtSync.PoolList.Clear();
                // The list is already cleared here, so a reply without a "data" array throws in
                // Count() and leaves an empty pool while the method returns false.
                for (var i = 0; i < backDataObj["data"].Count(); i++)
                {

                    // Entries whose flag is false are skipped; an entry with no flag key makes
                    // this cast throw and aborts the whole loop.
                    if (!(bool)backDataObj["data"][i]["flag"])
                    {
                        continue;
                    }

                    // The inner "data" is turned into text and parsed again, so it works both as a
                    // nested object and as a string holding JSON; a parse failure here is outside
                    // the inner try and aborts the loop.
                    JObject poolObj = JsonConvert.DeserializeObject<JObject>(backDataObj["data"][i]["data"].ToString());

                    // The inner try covers one site entry: a missing field stops that entry's
                    // remaining staff, keeps those already added, and the loop goes on to the next
                    // entry.
                    try
                    {
                        var itemArray = poolObj["isonline"].ToArray();

                        for (var j = 0; j < itemArray.Length; j++)
                        {
                            var jykObj = (JObject)itemArray[j];

                            ModXiaoHSJykByKosItem item = new ModXiaoHSJykByKosItem();

                            // Route keeps the site the caller asked for, while GID takes the
                            // siteid of the reply entry, which need not be the same.
                            item.Route = siteid;

                            item.GID = backDataObj["data"][i]["siteid"].ToString();
                            //员工ID
                            item.OID = jykObj["jykid"].ToString();
                            //员工昵称
                            item.OName = jykObj["name"].ToString();

                            // Each of these keys must be present; a missing key yields null and
                            // ToString throws, which the inner catch logs.
                            item.Tel = jykObj["tel"].ToString();

                            item.WxId = jykObj["wxid"].ToString();

                            item.State = jykObj["state"].ToString();

                            ((PoolListBase<ModXiaoHSJykByKosItem>)swtSync.PoolList).Add(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, "getXiaoHSJykByKosTemp:交接人员解析失败");
                    }
                }

                #endregion
                // True means the reply was walked, even if no staff were added.
                return true;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "getXiaoHSJykByKosTemp");
                return false;
            }
        }

        /// ----------------------------------------------------------------
        /// <summary>
        /// 获取消合伙人历史聊天
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="xiaohsid"></param>
        /// <param name="cid"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        /// ----------------------------------------------------------------
        public static XiaoHSHistoryChat HttpGetXiaoHSHistory(
          string siteId,
          string xiaohsid,
          string cid,
          int pageSize = 10,
          int pageIndex = 1,
          DateTime? startTime = null,
          DateTime? endTime = null)
        {
            try         {
                if (!startTime.HasValue)
                {
                    // With no start given, the range starts on the first day of the current month.
                    startTime = new DateTime?(new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1));
                }
                if (!endTime.HasValue)
                {
                    // The default end is now plus one month minus one second, not the end of the
                    // month: called on the 15th at 10:00 it is the 15th of next month at 09:59:59,
                    // and only that date part is sent.
                    endTime = new DateTime?(DateTime.Now.AddMonths(1).AddSeconds(-1.0));
                }

                // The filter fields are sent as empty strings, "Page" carries the page size and
                // "nowpage" the page index.
                JObject reqObj = new JObject()
                {
                    ["sTime"] = startTime.Value.ToString("yyyy-MM-dd"),
                    ["eTime"] = endTime.Value.ToString("yyyy-MM-dd"),
                    ["CID"] = cid,
                    ["OID"] = xiaohsid,
                    ["Sid"] = "",
                    ["InCount"] = "",
                    ["OutCount"] = "",
                    ["AllMsg"] = "",
                    ["TopMsg"] = "",
                    ["SensitiveWord"] = "",
                    ["Speed"] = "",
                    ["CsSpeed"] = "",
                    ["Page"] = pageSize,
                    ["nowpage"] = pageIndex,
                    ["GID"] = siteId
                };


                var returnJson = HttpUtil.SendHttpPost(SystemPara.SWT_XiaoHS_HOST + "/p/ChatLog/kx?kx_method=get_chatlog_by_gid_cid_oid", reqObj.ToString(Formatting.None));
                if (string.IsNullOrEmpty(returnJson))
                {
                    // Null stands for both an empty reply and any exception, so callers cannot
                    // tell them apart.
                    return null;
                }
                else {
                    return JsonConvert.DeserializeObject<XiaoHSHistoryChat>(returnJson);
                }
                
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "HttpGetXiaoHSHistory:获取消合伙人聊天记录");
                return null;
            }
        }

        /// ----------------------------------------------------------------
        /// <summary>
        /// 获取消合伙人聊天消息
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="cid"></param>
        /// <param name="sid"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        /// ----------------------------------------------------------------
        public static XiaoHSChatMsg HttpGetXiaoHSChatMsg(
          string siteId,
          string cid,
          string sid,
          DateTime? startTime = null,
          DateTime? endTime = null)
        {
            try        {
                if (!startTime.HasValue) {
                    startTime = new DateTime?(new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1));
                }

                if (!endTime.HasValue)  {
                    endTime = new DateTime?(DateTime.Now.AddMonths(1).AddSeconds(-1.0));
                }

                // Only the text before the first "&" is kept as the CID, so "abc&x=1" becomes
                // "abc"; a null cid throws here and the method returns null.
                if (cid.Contains("&")) {
                    cid = cid.Split('&')[0];
                }

                JObject reqObj = new JObject()
                {
                    ["CID"] = cid,
                    ["sid"] = sid,
                    ["sTime"] = startTime.Value.ToString("yyyy-MM-dd"),
                    ["eTime"] = endTime.Value.ToString("yyyy-MM-dd"),
                    ["GID"] = siteId
                };


                var returnJson = HttpUtil.SendHttpPost(SystemPara.SWT_XiaoHS_HOST + "/p/CSjjgl/kx?kx_method=get_cs_to_cs_xx", reqObj.ToString(Formatting.None));
                if (string.IsNullOrEmpty(returnJson))
                {
                    return null;
                }
                else {
                    return JsonConvert.DeserializeObject<XiaoHSChatMsg>(returnJson);
                }
                
            }
            catch (Exception ex) {
                ErrorLog.AddErrorLog(ex, "HttpGetXiaoHSChatMsg:HttpGetXiaoHSChatMsg");
                return null;
            }
        }

        /// <summary>
        /// 清理消息中的标签、样式和脚本
        /// </summary>
        /// <param name="itemContent"></param>
        /// <returns></returns>
        public static string CleanMsgWithoutNoteAndStyleAndAcript(string itemContent)
        {
            // Null or empty input returns an empty string.
            var cleandata = "";
            try
            {
                if (String.IsNullOrEmpty(itemContent))
                {
                    return cleandata;
                }

                // The lazy match removes each share block separately; since "." does not match a
                // newline, a block that spans lines is left in place.
                var reg = @"\[_share\]((.*?))\[/_share\]";

                cleandata = itemContent;
                cleandata = Regex.Replace(cleandata, reg, "");

                // Brackets and angle brackets are first turned into the same kind of tokens so
                // both pairs can then be removed with lazy patterns.
                cleandata = Regex.Replace(cleandata, @"\[", "%5B", RegexOptions.IgnoreCase);
                cleandata = Regex.Replace(cleandata, @"\]", "%5D", RegexOptions.IgnoreCase);
                cleandata = Regex.Replace(cleandata, @"<", "&lt;", RegexOptions.IgnoreCase);
                cleandata = Regex.Replace(cleandata, @">", "&gt;", RegexOptions.IgnoreCase);

                // Lazy matching removes each pair on its own, so "a[b]c[d]e" becomes "ace" and not
                // "ae".
                cleandata = Regex.Replace(cleandata, @"%5B.*?%5D", "", RegexOptions.IgnoreCase);
                // Tag pairs go the same way, so "x<b>y</b>" becomes "xy".
                cleandata = Regex.Replace(cleandata, @"&lt;.*?&gt;", "", RegexOptions.IgnoreCase);

                // Unpaired tokens left over are removed as well, so a lone "[" or ">" disappears
                // and the text between them is kept. Literal "%5B" or "&lt;" already in the input
                // are removed or paired in the same way.
                cleandata = cleandata.Replace("%5B", "").Replace("%5D", "");
                cleandata = cleandata.Replace("&lt;", "").Replace("&gt;", "");
            }
            catch
            {
                // On any exception the original input is returned unchanged.
                cleandata = itemContent;
            }
            return cleandata;
        }

        /// <summary>
        /// 实时将固定的机器人发送过来的消息转接给玻尔人员
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="xhsid"></param>
        /// <param name="oname"></param>
        /// <param name="state"></param>
        /// <param name="words"></param>
        public static void TransferRobotToCS(string siteid, string userid, string xhsid, string oname, bool state, string words)
        {
            try
            {
                // Only siteid, userid and xhsid are required; oname and words are not checked.
                if (String.IsNullOrEmpty(siteid) || String.IsNullOrEmpty(userid) || String.IsNullOrEmpty(xhsid))
                {
                    Console.WriteLine("TransferRobotToCS:参数为空");
                    return;
                }

                // The words are encoded before being sent, and the encoded text goes out in the
                // "content" field.
                // StringHelper stands nowhere: var content = StringHelper.BasicEncode(words);
                string content = null;

                var url = SystemPara.SWT_XiaoHS_HOST + "/p/CtoC/receive?meth=readRobotData";


                // The user id travels in the "oid" field and the XiaoHS id in "xiaohsid".
                JObject reqObj = new JObject();
                reqObj.Add("gid", siteid);
                reqObj.Add("xiaohsid", xhsid);
                reqObj.Add("oid", userid);
                reqObj.Add("oname", oname);
                reqObj.Add("content", content);
                reqObj.Add("state", state);
                var backjson = HttpUtil.SendHttpPost(url, reqObj.ToString(Formatting.None), new CookieContainer(), 10000);
                // An empty reply is only written to the console; the code still goes on to parse
                // it.
                if (String.IsNullOrWhiteSpace(backjson))
                {
                    Console.WriteLine("TransferRobotToCS:返回数据为空");
                }

                JObject backDataObj = BelnoRix.ToJObject(backjson, false);
                // Success needs a non-null object with a true flag; a reply object without "flag"
                // makes the cast throw and ends in the catch below.
                if (backDataObj != null && (bool)backDataObj["flag"])
                {
                    Console.WriteLine("TransferRobotToCS:转接成功");
                }
                else
                {
                    Console.WriteLine("TransferRobotToCS:转接失败" + backjson);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the user and XiaoHS ids and not rethrown, so the caller
                // gets no sign of success or failure.
                ErrorLog.AddErrorLog(ex, "TransferRobotToCS:" + "userid为" + userid + "提交反馈失败" + "returndataa" + xhsid);
            }
        }

    }
}
