/*
 * Refreshes lists cached on a sync task from one group-structured response of the XiaoHS host.
 * Each method first finds the task in AsApplication.SwtTaskList by site id and account, then posts
 * the site id as JSON to a fixed endpoint. Only once the response parses does it clear the target
 * list and rebuild it from nested "children" nodes. getXiaoHSLiuZiByKosTemp takes its keys as
 * strings and reports success, while getXiaoHSLiuZi and getXiaoHSLiuZiByKos read them from a JSON
 * snapshot object and return nothing. getXiaoHSLiuZiByKosTemp and getXiaoHSLiuZiByKos both write
 * XiaoHSLiuZiByKosList, so whichever runs last decides its contents.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 笑哈哈数据接口。
    /// </summary>
    public partial class DaoXiaoHS
    {
        /// <summary>
        /// 获取笑哈哈柳字盘口微信号最近会话缓冲列表。
        /// </summary>
        /// <param name="siteid">网页监控器站点 ID。</param>
        /// <param name="userid">微信用户 ID。</param>
        /// <returns>返回是否成功。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool getXiaoHSLiuZiByKosTemp(string siteid, string userid)
        {
            // The outer try catches every failure the per-group handler does not, such as the task
            // cast, the HTTP call, an empty or malformed response, or a badly shaped group, logs
            // it and returns false.
            try
            {
                // 查找同步器任务，拿到当前管理端账号。
                ModSwtPoolSyncItem swtsyncitem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, userid);

                // 同步器任务不存在，直接结束。
                if (swtsyncitem == null)
                {
                    // A missing task returns false before any request is sent, so no list is
                    // touched.
                    return false;
                }

                // 封装获取笑哈哈柳字托管组合请求。
                JObject para = new JObject();
                // The body holds a single "siteid" property with the value from BelnoRix.ToLong,
                // not the raw string.
                para.Add("siteid", BelnoRix.ToLong(siteid));
                // All three methods post the same body to this same endpoint, so they read the
                // same response shape and differ only in which list and which field they fill.
                string apiurl = SystemPara.SWT_XiaoHS_HOST + "\xA32\xA31\xA3E\xA33";

                // 请求管理端组合接口。
                string result = Http.HttpUtil.SendHttpPost(apiurl, para.ToString(Formatting.None), new CookieContainer(), 10000);

                // 返回为空时抛出异常。
                if (result.Length == 0)
                {
                    // Throwing here passes the empty response to the outer catch, which logs it
                    // and returns false. Because the list is cleared only later, its previous
                    // contents stay as they were.
                    throw new Exception("\xA55\xA55\xA24\xA24\xA55\xA55\xA54\xA27\xA3B\xA20\xA55\xA54\xA25\xA20\xA4B\xA33\xA37\xA29\xA30\xA27\xA3C");
                }

                // 解析返回结果。
                JObject resultjson = JObject.Parse(result);
                // The list is cleared only after a successful parse, so a failed request keeps the
                // old list. Any failure from this point on leaves the list empty or only partly
                // rebuilt.
                swtsyncitem.XiaoHSLiuZiByKosList.Clear();

                // 会话明细项。
                ModXiaoHSLiuZiByKosItem moditem;

                // 遍历管理端 children 分组列表。
                for (int i = 0; i < resultjson["children"].Count(); i++)
                {
                    // 分组存在列表项时，继续解析明细。
                    if (resultjson["children"][i]["children"].ToString() != "[]")
                    {
                        // Each group's "children" value must be a JSON object whose own "children"
                        // array holds the entries. Anything other than an empty array is parsed as
                        // an object here, outside the inner try, so a group shaped any other way
                        // stops the whole loop and lands in the outer catch.
                        JObject contenttop = JObject.Parse(resultjson["children"][i]["children"].ToString());

                        // The inner catch covers one group only. If the "children" array is
                        // missing or an entry lacks id, nickname or wxini, the error is logged and
                        // the loop moves to the next group, keeping the items already added from
                        // this group.
                        try
                        {
                            JToken[] contents = contenttop["children"].ToArray();
                            bool tempb = contents.Length != 0;

                            if (tempb)
                            {
                                // 遍历笑哈哈柳字盘口会话缓存明细。
                                for (int j = 0; j < contents.Length; j++)
                                {
                                    // 取当前遍历到的柳字盘口会话缓存节点。
                                    var content = (JObject)contents[j];

                                    // 创建会话明细项。
                                    moditem = new ModXiaoHSLiuZiByKosItem();
                                    // Example: for
                                    // {"children":[{"value2":"A","children":{"children":[{"id":"1","nickname":"n","wxini":"w"}]}},{"value2":"B","children":[]}]}
                                    // one item is added with wx_master "A" and id "1", and group
                                    // "B" is skipped by the "[]" check.
                                    moditem.siteid = siteid;
                                    // wx_master comes from the enclosing group's "value2", not
                                    // from the userid argument, so items can carry accounts other
                                    // than the one used to find the task.
                                    moditem.wx_master = resultjson["children"][i]["value2"].ToString();
                                    moditem.id = content["id"].ToString();
                                    moditem.nickname = content["nickname"].ToString();
                                    moditem.wxini = content["wxini"].ToString();
                                    // Items are appended in response order, group by group and
                                    // then entry by entry within each group.
                                    swtsyncitem.XiaoHSLiuZiByKosList.Add(moditem);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "\xA63\xA61\xA3C\xA35\xA3E\xA3E\xA3C\xA20\xA2B\xA4E\xA26\xA2E\xA4B\xA3A\xA3C\xA2E\xA4E\xA2E\xA2E\xA2E\xA2E\xA2E\xA20\xA2A\xA23\xA23\xA4B\xA33\xA42\xA32\xA33\xA27\xA2E");
                        }
                    }
                }

                // True means the task existed and the request and outer parsing succeeded. Groups
                // that failed inside the inner catch do not change this result.
                return true;
            }
            catch (Exception e)
            {
                // Logs the escaped failure; the caller sees only the false result.
                ErrorLog.AddErrorLog(e, "\xA63\xA61\xA56\xA3A\xA3E\xA3C\xA54\xA55\xA27\xA3E\xA3A\xA39\xA1D\xA31\xA3A\xA39\xA3C\xA39\xA31\xA54\xA53\xA33\xA27\xA38\xA2E\xA38\xA52\xA41\xA44\xA47\xA46\xA46\xA27\xA44\xA33\xA41\xA37\xA35\xA4B\xA46\xA44\xA47\xA47\xA4B\xA33\xA39\xA35\xA20\xA29");
                return false;
            }
        }

        /// <summary>
        /// 获取笑哈哈柳字列表。
        /// </summary>
        /// <param name="obj">同步器数据快照。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void getXiaoHSLiuZi(object obj)
        {
            // Failures here are only logged, because the method returns nothing that could report
            // them.
            try
            {
                // 解析同步器快照数据。
                JObject jsonobj = BelnoRix.ToJObject(obj.ToString(), false);

                // When BelnoRix.ToJObject returns null, the method ends with no request and no log
                // entry.
                if (jsonobj == null)
                {
                    return;
                }

                // 解析网页监控器站点和管理端账号。
                string siteid = jsonobj["siteid"].ToString();
                // If the snapshot lacks "siteid" or "wx_master", the indexer yields null, ToString
                // throws, and control goes to the outer catch.
                string wx_master = jsonobj["wx_master"].ToString();

                // 查找同步器任务。
                ModSwtPoolSyncItem swtsyncitem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, wx_master);

                // 同步器任务不存在，直接结束。
                if (swtsyncitem == null)
                {
                    // Without a task there is no list to fill, so the method ends quietly.
                    return;
                }

                // 封装获取笑哈哈柳字托管组合请求。
                JObject para = new JObject();
                para.Add("siteid", BelnoRix.ToLong(siteid));
                string apiurl = SystemPara.SWT_XiaoHS_HOST + "\xA32\xA31\xA3E\xA33";

                // 请求管理端组合接口。
                string result = Http.HttpUtil.SendHttpPost(apiurl, para.ToString(Formatting.None), new CookieContainer(), 10000);

                // 返回为空时抛出异常。
                if (result.Length == 0)
                {
                    // As in the other methods, this goes to the outer catch before the list is
                    // cleared, so the previous XiaoHSLiuZiList stays intact.
                    throw new Exception("\xA55\xA55\xA24\xA24\xA55\xA55\xA54\xA27\xA3B\xA20\xA55\xA54\xA25\xA20\xA4B\xA33\xA37\xA29\xA30\xA27\xA3C");
                }

                // 解析返回结果。
                JObject resultjson = JObject.Parse(result);
                // The old XiaoHSLiuZiList survives request failures but is emptied once a response
                // parses.
                swtsyncitem.XiaoHSLiuZiList.Clear();

                // 柳字明细项。
                ModXiaoHSLiuZiItem moditem;

                // 遍历管理端 children 分组列表。
                for (int i = 0; i < resultjson["children"].Count(); i++)
                {
                    // 分组存在列表项时，继续解析明细。
                    if (resultjson["children"][i]["children"].ToString() != "[]")
                    {
                        JObject contenttop = JObject.Parse(resultjson["children"][i]["children"].ToString());

                        try
                        {
                            JToken[] contents = contenttop["children"].ToArray();
                            bool tempb = contents.Length != 0;

                            if (tempb)
                            {
                                // 遍历笑哈哈柳字明细。
                                for (int j = 0; j < contents.Length; j++)
                                {
                                    // 取当前遍历到的柳字明细节点。
                                    var content = (JObject)contents[j];

                                    // 创建柳字明细项。
                                    moditem = new ModXiaoHSLiuZiItem();
                                    moditem.siteid = siteid;
                                    // Here the group's "value2" is stored as php rather than
                                    // wx_master; otherwise items are filled the same way as in the
                                    // by-Kos methods.
                                    moditem.php = resultjson["children"][i]["value2"].ToString();
                                    moditem.id = content["id"].ToString();
                                    moditem.nickname = content["nickname"].ToString();
                                    moditem.wxini = content["wxini"].ToString();
                                    // Items are appended group by group in response order, the
                                    // same as in the other two methods.
                                    swtsyncitem.XiaoHSLiuZiList.Add(moditem);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only this group is abandoned; later groups are still read.
                            ErrorLog.AddErrorLog(ex, "\xA63\xA61\xA56\xA3A\xA3E\xA3C\xA54\xA55\xA27\xA3E\xA3A\xA39\xA1D\xA31\xA3A\xA39\xA39\xA31\xA54\xA53\xA33\xA27\xA38\xA2E\xA38\xA52\xA41\xA44\xA47\xA46\xA46\xA27\xA44\xA33\xA41\xA37\xA35\xA4B\xA47\xA35\xA44\xA53\xA44");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures of the lookup, request, parse or group shape; XiaoHSLiuZiList
                // may already have been cleared by this point.
                ErrorLog.AddErrorLog(e, "\xA63\xA61\xA56\xA3A\xA3E\xA3C\xA54\xA55\xA27\xA3E\xA3A\xA39\xA1D\xA31\xA3A\xA39\xA3C\xA39\xA31\xA54\xA53\xA33\xA27\xA38\xA2E\xA38\xA52\xA41\xA44\xA47\xA46\xA46\xA27\xA44\xA33\xA41\xA37\xA35\xA4B\xA46\xA44\xA47\xA47\xA4B\xA33\xA39\xA35\xA20\xA29");
            }
        }

        /// <summary>
        /// 获取笑哈哈柳字盘口微信会话缓冲列表。
        /// </summary>
        /// <param name="obj">同步器数据快照。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void getXiaoHSLiuZiByKos(object obj)
        {
            // Runs the same steps as getXiaoHSLiuZiByKosTemp on the same list, but takes its keys
            // from a snapshot and reports no result.
            try
            {
                // 解析同步器快照数据。
                JObject jsonobj = BelnoRix.ToJObject(obj.ToString(), false);

                // A null snapshot ends the method before any lookup or request.
                if (jsonobj == null)
                {
                    return;
                }

                // 解析网页监控器站点和管理端账号。
                string siteid = jsonobj["siteid"].ToString();
                // A missing "wx_master" or "siteid" key throws on ToString and is handled by the
                // outer catch.
                string wx_master = jsonobj["wx_master"].ToString();

                // 查找同步器任务。
                ModSwtPoolSyncItem swtsyncitem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, wx_master);

                // 同步器任务不存在，直接结束。
                if (swtsyncitem == null)
                {
                    return;
                }

                // 封装获取笑哈哈柳字托管组合请求。
                JObject para = new JObject();
                para.Add("siteid", BelnoRix.ToLong(siteid));
                string apiurl = SystemPara.SWT_XiaoHS_HOST + "\xA32\xA31\xA3E\xA33";

                // 请求管理端组合接口。
                string result = Http.HttpUtil.SendHttpPost(apiurl, para.ToString(Formatting.None), new CookieContainer(), 10000);

                // 返回为空时抛出异常。
                if (result.Length == 0)
                {
                    throw new Exception("\xA55\xA55\xA24\xA24\xA55\xA55\xA54\xA27\xA3B\xA20\xA55\xA54\xA25\xA20\xA4B\xA33\xA37\xA29\xA30\xA27\xA3C");
                }

                // 解析返回结果。
                JObject resultjson = JObject.Parse(result);
                // This list is shared with getXiaoHSLiuZiByKosTemp, so a call here replaces
                // whatever that method stored, and the reverse also holds.
                swtsyncitem.XiaoHSLiuZiByKosList.Clear();

                // 会话明细项。
                ModXiaoHSLiuZiByKosItem moditem;

                // 遍历管理端 children 分组列表。
                for (int i = 0; i < resultjson["children"].Count(); i++)
                {
                    // 分组存在列表项时，继续解析明细。
                    if (resultjson["children"][i]["children"].ToString() != "[]")
                    {
                        JObject contenttop = JObject.Parse(resultjson["children"][i]["children"].ToString());

                        try
                        {
                            JToken[] contents = contenttop["children"].ToArray();
                            bool tempb = contents.Length != 0;

                            if (tempb)
                            {
                                // 遍历笑哈哈柳字盘口微信会话缓存明细。
                                for (int j = 0; j < contents.Length; j++)
                                {
                                    // 取当前遍历到的柳字盘口微信会话缓存节点。
                                    var content = (JObject)contents[j];

                                    // 创建会话明细项。
                                    moditem = new ModXiaoHSLiuZiByKosItem();
                                    moditem.siteid = siteid;
                                    // The account stored on each item is the group's "value2",
                                    // which may differ from the wx_master used to find the task.
                                    moditem.wx_master = resultjson["children"][i]["value2"].ToString();
                                    moditem.id = content["id"].ToString();
                                    moditem.nickname = content["nickname"].ToString();
                                    moditem.wxini = content["wxini"].ToString();
                                    // Entries are added in the order the response lists them.
                                    swtsyncitem.XiaoHSLiuZiByKosList.Add(moditem);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logs and skips only the current group.
                            ErrorLog.AddErrorLog(ex, "\xA63\xA61\xA56\xA3A\xA3E\xA3C\xA54\xA55\xA27\xA3E\xA3A\xA39\xA1D\xA31\xA3A\xA39\xA39\xA31\xA54\xA53\xA33\xA27\xA38\xA2E\xA38\xA52\xA41\xA44\xA47\xA46\xA46\xA27\xA44\xA33\xA41\xA37\xA35\xA4B\xA46\xA44\xA47\xA47\xA4B\xA33\xA39\xA35\xA20\xA29");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Callers cannot tell success from failure, since every outer error ends here with
                // only a log entry.
                ErrorLog.AddErrorLog(e, "\xA63\xA61\xA56\xA3A\xA3E\xA3C\xA54\xA55\xA27\xA3E\xA3A\xA39\xA1D\xA31\xA3A\xA39\xA39\xA31\xA54\xA53\xA33\xA27\xA38\xA2E\xA38\xA52\xA41\xA44\xA47\xA46\xA46\xA27\xA44\xA33\xA41\xA37\xA35\xA4B\xA33\xA39\xA35\xA4B\xA4D\xA35\xA30\xA44\xA27\xA30\xA41\xA4E\xA44\xA46\xA44\xA53\xA44");
            }
        }
    }
}
