/*
 * Wraps HTTP calls to a site's robot service: handing a conversation to the robot, to a human
 * skill group or to another site, fetching word segmentation, and saving transfer keywords. Each
 * method builds a flat JSON body and posts it to the host looked up for the site under
 * /entrancerealize/. It then reads the reply's flag field to decide success. Failures inside each
 * method's try block are logged through ErrorLog and become a false or empty result rather than an
 * exception. The methods share no state and can be called in any order.
 */
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Dapper;
using System.Data.SQLite;
using EllaTec.Codes.Pool;
using System.Data.SqlClient;
using System.Net;

namespace EllaTec.Codes.Dal
{
    public partial class DaoRobot
    {
        /// <summary>
        /// 转机器人（不转技能组） 用于 接待客户，创建客服会话并直接转人工时
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="sid"></param>
        /// <param name="cid"></param>
        /// <returns></returns>
        public static bool ToTobot(string siteid, string sid, string cid)
        {
            // rb starts false and is set true only after the reply's flag checks out, so any early
            // jump or caught exception returns false.
            bool rb = false;

            try
            {
                JObject jsonobj = new JObject();

                jsonobj.Add(LRLang.siteid, siteid);
                jsonobj.Add(LRLang.sid, sid);
                jsonobj.Add(LRLang.cid, cid);

                string result1 = "";
                JObject result1obj = new JObject();

                // The host comes from a per-site table keyed by siteid, so the same sid may be
                // sent to different robot servers depending on the site.
                string url = "http://" + SystemPara.SWT_LRROBOT_HOST[siteid] + "/entrancerealize/toRobot";

                string jsondata = jsonobj.ToString(Formatting.None);

                // A new CookieContainer per call means no cookies carry over between requests;
                // 10000 is the timeout argument handed to the HTTP helper.
                result1 = HttpUtil.SendHttpPost(url, jsondata, new CookieContainer(), 10000);
                result1obj = result1.ToJObject(true);
                // Only the flag field decides success; the raw reply is logged on failure so the
                // service's own message can still be inspected.
                if (result1obj[LRLang.flag].ToBool() == false)
                {
                    ErrorLog.AddLog("机器人接口返回数据：" + result1);
                    // Jumping to Result skips rb = true, leaving the result false.
                    goto Result;
                }

                rb = true;
            }
            catch (Exception ex)
            {
                // Any exception, whether from the host lookup, the post or JSON parsing, is logged
                // and swallowed, and the method returns false.
                ErrorLog.AddErrorLog(ex, "转机器人失败： ");
            }
            Result:
            return rb;
        }
        /// <summary>
        /// 转人工 按技能组转接
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="sid"></param>
        /// <param name="swtoname">技能组名称</param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public static bool ToCustomer(string siteid, string sid, string swtoname, out string errormsg)
        {
            bool rb = false;
            // errormsg is assigned before the try so it has a value on every path; on the
            // exception path it stays empty.
            errormsg = "";
            try
            {
                JObject jsonobj = new JObject();

                jsonobj.Add(LRLang.siteid, siteid);

                jsonobj.Add(LRLang.sid, sid);

                // The value sent under the swtoid key is the skill group name from swtoname.
                jsonobj.Add(LRLang.swtoid, swtoname);

                string result1 = "";
                JObject result1obj = new JObject();

                string url = "http://" + SystemPara.SWT_LRROBOT_HOST[siteid] + "/entrancerealize/toKefu";

                string jsondata = jsonobj.ToString(Formatting.None);

                result1 = HttpUtil.SendHttpPost(url, jsondata, new CookieContainer(), 10000);
                result1obj = result1.ToJObject(true);

                if (result1obj[LRLang.flag].ToBool() == false)
                {
                    // This fixed text is the only error callers get from this method; the
                    // service's reply itself goes only to the log.
                    errormsg = "获取无可接待的客服";
                    ErrorLog.AddLog("机器人接口返回数据：" + result1);
                    goto Result;
                }
                rb = true;
            }
            catch (Exception ex)
            {
                // errormsg stays empty here, so callers that check only errormsg cannot tell this
                // failure from success; the return value must be checked.
                ErrorLog.AddErrorLog(ex, "转人工失败： ");
            }
            Result:
            return rb;
        }

        /// <summary>
        /// 跨站转接
        /// </summary>
        /// <param name="siteId">网站ID</param>
        /// <param name="customerName">客户名称</param>
        /// <param name="sid">客户的sid</param>
        /// <param name="transferSiteId">转接到的网站id</param>
        /// <param name="nowCustomerName">客户名称已经编号</param>
        /// <param name="oname">客服名称</param>
        /// <param name="kfversion">客服版本</param>
        /// <param name="beforetransfer">转接前回话来源</param>
        /// <param name="aftertransfer">转接后回话来源</param>
        /// <returns></returns>
        public static Tuple<bool, string> HttpCrossSiteTransfer(string siteId, string customerName, string sid, string transferSiteId, string nowCustomerName, string oname, string kfversion, string beforetransfer = "", string aftertransfer = "")
        {
            bool rb = false;
            string errormsg = "";
            try
            {
                JObject jsonobj = new JObject();
                jsonobj.Add(LRLang.siteid, siteId);
                jsonobj.Add(LRLang.transferSiteId, transferSiteId);
                jsonobj.Add(LRLang.sid, sid);
                jsonobj.Add(LRLang.customerName, customerName);
                jsonobj.Add(LRLang.nowCustomerName, nowCustomerName);
                jsonobj.Add(LRLang.oname, oname);
                jsonobj.Add(LRLang.kfversion, kfversion);
                // beforetransfer and aftertransfer default to empty strings, so the body always
                // carries both keys.
                jsonobj.Add(LRLang.beforetransfer, beforetransfer);
                jsonobj.Add(LRLang.aftertransfer, aftertransfer);

                string result1 = "";
                JObject result1obj = new JObject();

                string url = "http://" + SystemPara.SWT_LRROBOT_HOST[siteId] + "/entrancerealize/crossSiteTransfer";

                string jsondata = jsonobj.ToString(Formatting.None);

                result1 = HttpUtil.SendHttpPost(url, jsondata, new CookieContainer(), 10000);
                result1obj = result1.ToJObject(true);

                if (result1obj[LRLang.flag].ToBool() == false)
                {
                    // The service's error text is preferred: a reply with flag false and error
                    // "xxx" yields (false, "xxx"), while an empty error falls back to the generic
                    // message.
                    if (((string)result1obj[LRLang.error]).IsNotEmpty())
                    {
                        errormsg = ((string)result1obj[LRLang.error]);
                    }
                    else
                    {
                        errormsg = "转人工失败！";
                    }
                    ErrorLog.AddLog("转机器人失败：" + result1); ;
                    goto Result;
                }


                rb = true;
            }
            catch (Exception ex)
            {
                // On exception the tuple is (false, "") because errormsg was never set.
                ErrorLog.AddErrorLog(ex, "转机器人失败： ");
            }
            Result:
            return new Tuple<bool, string>(rb, errormsg);
        }

        /// <summary>
        /// 获取百度API分词
        /// </summary>
        /// <param name="siteid">网站ID</param>
        /// <param name="text">分词内容</param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public static JArray GetBaiduQieCi(string siteid, string text, out string errormsg)
        {
            // listData is returned on every path, so callers get an empty array rather than null
            // when segmentation fails.
            JArray listData = new JArray();

            JObject jsonobj1 = null;
            JArray jsonobj2 = null;
            errormsg = "";
            try
            {
                JObject jsonobj = new JObject();
                jsonobj.Add(LRLang.siteid, siteid);
                jsonobj.Add(LRLang.userinput, text);

                string url = "http://" + SystemPara.SWT_LRROBOT_HOST[siteid] + "/entrancerealize/getBaiduQieCi";
                string jsondata = jsonobj.ToString(Formatting.None);
                string result = HttpUtil.SendHttpPost(url, jsondata, new CookieContainer(), 10000);

                // The inner try separates reply-handling failures from request failures: a bad
                // reply is logged with its raw text and leaves errormsg empty, while the outer
                // catch sets errormsg.
                try
                {
                    JObject result1obj = result.ToJObject(true);
                    // A false flag and a missing msg key are both treated as failure.
                    if ((result1obj[LRLang.flag].ToBool() == false) || (result1obj.ContainsKey(LRLang.msg) == false))
                    {
                        errormsg = "获取分词失败！";
                        ErrorLog.AddLog("百度API分词失败：" + result);
                        goto Result;
                    }

                    // msg is turned into a string and parsed as an object; an empty object, or one
                    // without text, ends with an empty result and no error message.
                    jsonobj1 = result1obj[LRLang.msg].ToString().ToJObject(false);
                    if (jsonobj1 == null || jsonobj1.Count <= 0)
                    {
                        goto Result;
                    }

                    if (jsonobj1.ContainsKey(LRLang.text) == false)
                    {
                        goto Result;
                    }

                    // text is read again from the original reply and parsed as an array of segment
                    // items.
                    jsonobj2 = result1obj[LRLang.msg][LRLang.text].ToString().ToJArray(false);

                    if (jsonobj2 == null || jsonobj2.Count <= 0)
                    {
                        goto Result;
                    }

                    // Items whose keywordach equals LRLang.X, or whose wordach is empty after
                    // removing LRLang.S, are skipped; for example, three items with one matching
                    // yield two. An item lacking either field throws into the inner catch, and
                    // items already added are still returned.
                    for (int j = 0; j < jsonobj2.Count; j++)
                    {
                        if (jsonobj2[j][LRLang.keywordach].ToString() == LRLang.X || jsonobj2[j][LRLang.wordach].ToString().Replace(LRLang.S, "") == "")
                        {
                            continue;
                        }

                        listData.Add(jsonobj2[j]);
                    }

                }
                catch
                {
                    ErrorLog.AddLog("百度API返回数据：" + result);
                }

            }
            catch (Exception ex)
            {
                errormsg = "操作失败！";
                ErrorLog.AddErrorLog(ex, "获取百度API分词：");
            }
            Result:
            return listData;
        }
        /// <summary>
        /// 添加转人工关键词数据
        /// </summary>
        /// <param name="siteid">网站ID</param>
        /// <param name="userid">账号ID</param>
        /// <param name="keyword">关键词</param>
        /// <param name="content">匹配内容</param>
        public static bool SubmitKeyWord(string siteid, string userid, string keyword, string content, string mark, out string errormsg)
        {
            bool rb = false;

            errormsg = "";
            try
            {
                JObject jsonobj = new JObject();
                jsonobj.Add(LRLang.siteid, siteid);
                jsonobj.Add(LRLang.keyword, keyword);
                jsonobj.Add(LRLang.content, content);
                // type is fixed at 2 for every keyword saved through this method.
                jsonobj.Add(LRLang.type, 2);
                jsonobj.Add(LRLang.userid, userid);
                jsonobj.Add(LRLang.mark, mark);

                string url = "http://" + SystemPara.SWT_LRROBOT_HOST[siteid] + "/entrancerealize/saveKeyword";
                string jsondata = jsonobj.ToString(Formatting.None);
                string result = HttpUtil.SendHttpPost(url, jsondata, new CookieContainer(), 10000);

                try
                {
                    JObject result1obj = result.ToJObject(true);
                    // On success the jump skips the error handling below, leaving errormsg empty.
                    if (result1obj[LRLang.flag].ToBool() == true)
                    {
                        rb = true;
                        goto Result;
                    }
                    // If the reply has no error field, ToString throws here, the inner catch logs
                    // the reply, and the result is false with an empty errormsg.
                    errormsg = result1obj[LRLang.error].ToString();
                    ErrorLog.AddLog("添加转人工关键词失败：" + result);
                }
                catch
                {
                    ErrorLog.AddLog("转人工关键词数据返回数据：" + result);
                }

            }
            catch (Exception ex)
            {
                // Only failures outside reply handling, such as the post itself, produce this
                // generic message.
                errormsg = "操作失败！";
                ErrorLog.AddErrorLog(ex, "添加转人工关键词数据：");
            }
            Result:
            return rb;
        }



    }
}
