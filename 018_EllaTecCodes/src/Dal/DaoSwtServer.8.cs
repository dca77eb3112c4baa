/*
 * Wraps calls to a remote SWT web server made over HTTP POST with wwHttp: sending and checking
 * login SMS codes, forwarding raw data through a pooled channel, listing online users of another
 * site, and rolling back waiting invites. Every method builds form fields, sets PostMode 2 with
 * keep-alive, calls GetUrl, checks http.Error, and then reads either the JSON body, the raw body
 * or response headers. Failures are logged and returned as an errorno or errormsg rather than
 * thrown. The channel methods depend on a ModSwtPoolSyncItem from the pool and send its SiteId
 * with the first three characters removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Http;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Mod;
using System.Web;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 网站云端接口，走SWT通道：发送、校验登录验证码，透传数据等。
    /// </summary>
    public partial class DaoSwtServer
    {

        /// <summary>
        /// 发送登录短信验证码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject SendLoginSmsCode(string mobile, string siteid, string oname)
        {
            // Each exit path adds exactly one errorno: 3 on a transport error, 4 when the body is
            // not a JSON object, 0 when IsOk is false, 5 when IsOk is true (with msg), and 6 when
            // an exception is caught.
            JObject obj = new JObject();
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("act", "sms/send");
                http.AddPostKey("siteid", siteid);
                http.AddPostKey("oname", oname);
                http.AddPostKey("mobile", mobile);

                // Appending the current tick count makes each request URL unique, so no cached
                // earlier reply is reused.
                string reqid = SystemPara.SWT_SENDSMS_HOST + "?_=" + DateTime.Now.Ticks.ToString();
                string html = (string)http.GetUrl(reqid);
                if (http.Error)
                {
                    ErrorLog.AddLog("SendLoginSmsCode SWT error:" + http.ErrorMsg);
                    obj.Add("errorno", 3);
                    return obj;
                }
                // DeserializeObject returns a JToken, so an array or scalar body becomes null
                // through the as-cast and yields errorno 4.
                JObject r = JsonConvert.DeserializeObject(html) as JObject;
                if (r == null)
                {
                    obj.Add("errorno", 4);
                    return obj;
                }
                // If IsOk is missing, the bool cast throws, and the catch turns that into errorno
                // 6.
                if (!(bool)r["IsOk"])
                {
                    obj.Add("errorno", 0);
                }
                else
                {
                    ErrorLog.AddLog("SendLoginSmsCode SWT result=" + html);
                    obj.Add("errorno", 5);
                    // The string cast gives null when msg is absent, so errormsg may be null here
                    // rather than causing a failure.
                    obj.Add("errormsg", (string)r["msg"]);
                }
            }
            catch (Exception e)
            {
                obj.Add("errorno", 6);
                ErrorLog.AddLog("SendLoginSmsCode error:" + e.ToString());
            }
            return obj;
        }

        /// <summary>
        /// 校验登录验证码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject CheckLoginSmsCode(string mobile, string siteid, string oname, string vcode)
        {
            JObject obj = new JObject();
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("act", "sms/check");
                http.AddPostKey("siteid", siteid);
                http.AddPostKey("oname", oname);
                http.AddPostKey("mobile", mobile);
                http.AddPostKey("vcode", vcode);

                // This uses the same endpoint as sending; the act value sms/check is what tells
                // the server which operation is meant.
                string reqid = SystemPara.SWT_SENDSMS_HOST + "?_=" + DateTime.Now.Ticks.ToString();
                string html = (string)http.GetUrl(reqid);
                if (http.Error)
                {
                    ErrorLog.AddLog("CheckLoginSmsCode SWT error:" + http.ErrorMsg);
                    obj.Add("errorno", 3);
                    return obj;
                }
                JObject r = JsonConvert.DeserializeObject(html) as JObject;
                if (r == null)
                {
                    obj.Add("errorno", 4);
                    return obj;
                }
                if (!(bool)r["IsOk"])
                {
                    obj.Add("errorno", 0);
                    // Unlike the send method, ToString on a missing msg throws, so a reply without
                    // msg ends as errorno 6.
                    obj.Add("errormsg", r["msg"].ToString());
                }
                else
                {
                    ErrorLog.AddLog("CheckLoginSmsCode SWT result=" + html);
                    obj.Add("errorno", 5);
                    obj.Add("errormsg", r["msg"].ToString());
                }
            }
            catch (Exception e)
            {
                obj.Add("errorno", 6);
                ErrorLog.AddLog("CheckLoginSmsCode error:" + e.ToString());
            }
            return obj;
        }

        #region SWT双向通道透传

        /// <summary>
        /// 通过SWT通道把data透传给网站服务器 receViceData 接口（返回true=已发送）。
        /// siteid/userid 用于查找本地在线的SWT通道；data 为原始业务JSON字符串。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SwtReceviceData(string siteid, string userid, string sessionid, string data, out string errormsg)
        {
            bool result = false;
            errormsg = "";
            try
            {
                // The channel is looked up by siteid and userid; when none is found, the exception
                // sets errormsg and false is returned.
                ModSwtPoolSyncItem item = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, userid);
                if (item == null)
                    throw new Exception("SwtReceviceData 找不到对应SWT通道");

                // The channel's CDN flag (its login result) is not handed on: the HTTP helper (stubs/wwHttp) takes none.
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", item.SN);
                http.AddPostKey("sessionid", sessionid);
                // Remove(0, 3) drops the first three characters, so for example "abc123" is sent
                // as "123". A SiteId shorter than three characters throws, and the catch handles
                // it.
                http.AddPostKey("siteid", item.SiteId.Remove(0, 3));
                http.AddPostKey("data", data);

                string html = (string)http.GetUrl(item.Host + "/receViceData?_=" + item.GetCdnQuery());
                if (http.Error)
                    throw new Exception(http.ErrorMsg);
                // Only a body of exactly "1" counts as sent; "0", "ok" or "1" followed by a
                // newline are logged and reported as a failure.
                if (html == "1")
                {
                    result = true;
                }
                else
                {
                    ErrorLog.AddLog("SwtReceviceData result=" + html + ",sessionid=" + sessionid + ",data=" + data);
                    errormsg = "网站返回状态非ok";
                }
            }
            catch (Exception e)
            {
                errormsg = e.Message;
                ErrorLog.AddErrorLog(e, "SwtReceviceData error");
            }
            // This runs after both success and failure but skips payloads containing the quoted
            // key heartbeat, keeping frequent heartbeats out of the log. Because the check sits
            // outside the try, data must not be null.
            if (!data.Contains("\"heartbeat\""))
                ErrorLog.AddLog(string.Format("SwtReceviceData({0},{1},{2},{3}) errormsg={4}", new object[] { siteid, userid, sessionid, data, errormsg }));
            return result;
        }

        /// <summary>
        /// 通过SWT通道查询指定分站的在线用户，返回SN列表。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetCrossSiteOnlineUser(ModSwtPoolSyncItem swtItem, string cross_siteid, out string errormsg)
        {
            // An empty list comes back both on failure and when nobody is online, so callers must
            // check errormsg to tell these apart.
            List<string> sncelist = new List<string>();
            errormsg = "";
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;

                // The target site id, minus its three-character prefix, is encrypted with
                // SystemPara.EncryptKey before it is sent.
                http.AddPostKey("sid", EllaTec.Codes.Common.SwtHost.LREncrypt.Encrypt(cross_siteid.Remove(0, 3), SystemPara.EncryptKey));
                http.AddPostKey("sn", swtItem.SN);

                // The host is chosen per target site, and fromsite carries the caller's own
                // trimmed site id. The response body is ignored because the result travels in
                // headers.
                http.GetUrl(EllaTec.Codes.Common.SwtHost.SwtServerHostUtil.GetSwtYiAiTao(cross_siteid) + "/yiaitao/online?" + swtItem.GetCdnQuery() + "&fromsite=" + swtItem.SiteId.Remove(0, 3));
                if (http.Error)
                    throw new Exception(http.ErrorMsg);

                string sendhttperrorno = http.Headers["sendhttperrorno"];
                // A header value of "1" means success; a missing header or any other value leaves
                // the list empty.
                if (sendhttperrorno == "1")
                {
                    string res = HttpUtility.UrlDecode(http.Headers["out_yiaitao_rec"]);
                    // The header value is URL-decoded and then split on '|' with empty entries
                    // removed, so "a|b||c" gives [a, b, c]. If the header is absent, decoding
                    // yields null and Split throws into the catch.
                    sncelist = res.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
                else
                {
                    errormsg = "网站返回状态非ok";
                }
            }
            catch (Exception e)
            {
                errormsg = e.Message;
                ErrorLog.AddErrorLog(e, "GetCrossSiteOnlineUser error");
            }
            return sncelist;
        }

        /// <summary>
        /// 回退等待中的要约：rollbackwaitinvite。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetRebackWaitInvite(ModSwtPoolSyncItem swtItem, string sids, out string errormsg)
        {
            bool result = false;
            errormsg = "";
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", swtItem.SN);
                http.AddPostKey("siteid", swtItem.SiteId.Remove(0, 3));
                // sids is forwarded unchanged; any separator format is up to the server.
                http.AddPostKey("sids", sids);
                http.AddPostKey("oname", swtItem.OName);

                http.GetUrl(swtItem.Host + "/rollbackwaitinvite?_=" + swtItem.GetCdnQuery());
                if (http.Error)
                    throw new Exception(http.ErrorMsg);

                // As with the online query, success is read from the sendhttperrorno header, not
                // from the body.
                string sendhttperrorno = http.Headers["sendhttperrorno"];
                if (sendhttperrorno == "1")
                {
                    result = true;
                }
                else
                {
                    ErrorLog.AddLog("SetRebackWaitInvite sendhttperrorno=" + sendhttperrorno);
                    errormsg = "网站返回状态非ok";
                }
            }
            catch (Exception ex)
            {
                errormsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "SetRebackWaitInvite error");
            }
            return result;
        }

        #endregion

    }
}
