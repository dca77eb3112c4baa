using System;
using System.Net;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 调用微信服务
    /// </summary>
    public class DaoWeChatServer
    {
        #region 调用内部服务
        /// <summary>
        /// 发送文本/图片信息
        /// </summary>
        /// <param name="siteid">站点id</param>
        /// <param name="oname">运营商账号</param>
        /// <param name="sn">robotsn</param>
        /// <param name="openid">openid</param>
        /// <param name="content">文本/图片地址</param>
        /// <param name="ishuanxing">是否换行</param>
        /// <param name="appid">appid</param>
        /// <returns>NetResult</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EllaTec.Codes.Common.NetResult<string> SendMessage(string siteid, string oname, string sn, string openid, string content, int ishuanxing, string appid)
        {
            // The result is returned on every path; only a parsed reply with Code 0 sets Success
            // to true.
            EllaTec.Codes.Common.NetResult<string> result = new EllaTec.Codes.Common.NetResult<string>();
            try
            {
                // The flag is set before the retry, so the loop makes one or two POSTs and never
                // more.
                bool switchHostTry = false;
                string apiHost = EllaTec.Codes.Pool.SystemPara.SWT_WXBIZ_SERVER_HOST;
                while (true)
                {
                    JObject jObject = new JObject();
                    jObject.Add("openid", openid);
                    jObject.Add("appid", appid);
                    if (content.StartsWith("http://"))
                    {
                        jObject.Add("content", content);
                    }
                    else
                    {
                        jObject.Add("content", content);
                    }
                    jObject.Add("ishuanxing", ishuanxing);
                    // The route carries the site, operator account and robot sn, while the body
                    // carries the recipient, content and line-break flag.
                    string url = string.Format("{0}/api/wx/pool/wechat-link-robot/send/{1}/{2}/{3}", new object[]
                    {
                        apiHost,
                        siteid,
                        oname,
                        sn
                    });
                    string value = EllaTec.Codes.Http.HttpUtil.SendHttpPost(url, jObject.ToString(Formatting.None, new JsonConverter[0]));
                    JObject jObject2 = BelnoRix.ToJObject(value, false);
                    // Any reply that parses to an object ends the loop, whatever its Code. Only a
                    // reply that does not parse falls through to the host switch below.
                    if (jObject2 != null)
                    {
                        // ErrorMsg is filled before Code is checked, so a successful result still
                        // carries the service's Message, or the default text when Message is
                        // absent.
                        result.ErrorMsg = ((jObject2["Message"] == null) ? "接口调用失败" : jObject2["Message"].ToString());
                        int code = BelnoRix.ToInt(jObject2["Code"]);
                        if (code == 0)
                        {
                            if (content.StartsWith("http://"))
                            {
                                result.Data = BelnoRix.ToObjectString(BelnoRix.ToJObject(BelnoRix.ToObjectString(jObject2["Value"]), true)["media_id"]);
                            }
                            result.Success = true;
                        }
                        break;
                    }
                    if (!switchHostTry && apiHost.ToLower().StartsWith("http://"))
                    {
                        switchHostTry = true;
                        // The part of the old host after "http:", starting with its two slashes,
                        // is appended to the fixed HTTPS prefix.
                        apiHost = "https://wx.teltelix.com" + apiHost.Substring(apiHost.IndexOf("http://") + 5);
                        continue;
                    }
                    // Reached only when the reply could not be parsed on the last allowed attempt.
                    // The raw reply is logged and Success stays unset.
                    EllaTec.Codes.Common.ErrorLog.AddLog("调用微信服务接口无法转换为JSON censiteid:" + siteid + Environment.NewLine + value);
                    break;
                }
            }
            catch (Exception ex)
            {
                // This replaces any Message already copied from a reply; Success is not set on
                // this path.
                result.ErrorMsg = "调用微信服务接口失败";
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "DaoWeChatServer::SendMessage");
            }
            return result;
        }

        /// <summary>
        /// Asks the service to close a robot chat. The outcome goes only to the log and is never
        /// returned to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseChat(string siteid, string oname, string sn, string appid, string sid)
        {
            try
            {
                bool switchHostTry = false;
                string apiHost = EllaTec.Codes.Pool.SystemPara.SWT_WXBIZ_SERVER_HOST;
                while (true)
                {
                    JObject jObject = new JObject();
                    jObject.Add("siteid", siteid);
                    // The body's sn key carries the sid argument, while the route's last segment
                    // carries the robot sn.
                    jObject.Add("sn", sid);
                    jObject.Add("appid", appid);
                    string url = string.Format(apiHost + "/api/wx/pool/wechat-link-robot/close/{0}/{1}/{2}", siteid, oname, sn);
                    string value = HttpUtil.SendHttpPost(url, jObject.ToString(Formatting.None, new JsonConverter[0]));
                    JObject jObject2 = BelnoRix.ToJObject(value, true);
                    // Here any non-zero Code triggers the single HTTPS retry, not just a reply
                    // that fails to parse.
                    bool failed = BelnoRix.ToInt(jObject2["Code"]) != 0;
                    if (!failed)
                    {
                        break;
                    }
                    if (!switchHostTry && apiHost.ToLower().StartsWith("http://"))
                    {
                        switchHostTry = true;
                        apiHost = "https://wx.teltelix.com" + apiHost.Substring(apiHost.IndexOf("http://") + 5);
                        continue;
                    }
                    // Logged only after the last allowed attempt still returns a non-zero Code.
                    EllaTec.Codes.Common.ErrorLog.AddLog("调用微信服务关闭聊天接口无法转换为JSON censiteid:" + value);
                    break;
                }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "DaoWeChatServer::CloseChat");
            }
        }

        /// <summary>
        /// Pushes a visitor's archive fields for the fan whose openid is archiveInfo.ID. A null
        /// archiveInfo ends in the catch block before anything is sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateFansInfo(string siteid, string oname, string sn, string appid, ModVisitorArchivesItem archiveInfo)
        {
            try
            {
                bool switchHostTry = false;
                string apiHost = EllaTec.Codes.Pool.SystemPara.SWT_WXBIZ_SERVER_HOST;
                while (true)
                {
                    JObject jObject = new JObject();
                    jObject.Add("appid", appid);
                    jObject.Add("openid", archiveInfo.ID);
                    // The archive's Name is sent under the key XM, and Mobile under MobileNumber.
                    jObject.Add("XM", archiveInfo.Name);
                    jObject.Add("WXCode", archiveInfo.WXCode);
                    jObject.Add("MobileNumber", archiveInfo.Mobile);
                    jObject.Add("GuiShuOperator", archiveInfo.GuiShuOperator);
                    jObject.Add("VisitorType", archiveInfo.VisitorType);
                    jObject.Add("Remark", archiveInfo.Remark);
                    jObject.Add("Tag", archiveInfo.Tag);
                    jObject.Add("Sex", archiveInfo.Sex);
                    string url = string.Format(apiHost + "/api/wx/pool/wechat-link-robot/update-fans/{0}/{1}/{2}", siteid, oname, sn);
                    // Unlike SendMessage, this call uses the overload that takes a fresh
                    // CookieContainer and 10000.
                    string value = HttpUtil.SendHttpPost(url, jObject.ToString(Formatting.None, new JsonConverter[0]), new CookieContainer(), 10000);
                    JObject jObject2 = BelnoRix.ToJObject(value, true);
                    // Success means Code equals 0; any other value allows one HTTPS retry and then
                    // a log entry.
                    bool failed = BelnoRix.ToInt(jObject2["Code"]) != 0;
                    if (!failed)
                    {
                        break;
                    }
                    if (!switchHostTry && apiHost.ToLower().StartsWith("http://"))
                    {
                        switchHostTry = true;
                        apiHost = "https://wx.teltelix.com" + apiHost.Substring(apiHost.IndexOf("http://") + 5);
                        continue;
                    }
                    ErrorLog.AddLog("调用微信服务设置接口无法转换为JSON censiteid:" + value);
                    break;
                }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "DaoWeChatServer::UpdateFansInfo");
            }
        }

        /// <summary>
        /// Sets the chat type for one session of a robot. As with CloseChat, failures are only
        /// logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetChatType(string siteid, string oname, string sn, string appid, string sessionId, string chatType)
        {
            try
            {
                bool switchHostTry = false;
                string apiHost = EllaTec.Codes.Pool.SystemPara.SWT_WXBIZ_SERVER_HOST;
                while (true)
                {
                    // The anonymous type's property names become the JSON keys appid, sessionId
                    // and chatType through ToCamelCaseJsonString.
                    var body = new { appid, sessionId, chatType };
                    // The route is joined by plain concatenation rather than string.Format, giving
                    // the same layout of site, operator account and robot sn.
                    string value = HttpUtil.SendHttpPost(apiHost + "/api/wx/pool/wechat-link-robot/chat-type/" + siteid + "/" + oname + "/" + sn, BelnoRix.ToCamelCaseJsonString(body));
                    JObject jObject2 = BelnoRix.ToJObject(value, true);
                    bool failed = BelnoRix.ToInt(jObject2["Code"]) != 0;
                    if (!failed)
                    {
                        break;
                    }
                    if (!switchHostTry && apiHost.ToLower().StartsWith("http://"))
                    {
                        switchHostTry = true;
                        apiHost = "https://wx.teltelix.com" + apiHost.Substring(apiHost.IndexOf("http://") + 5);
                        continue;
                    }
                    ErrorLog.AddLog("调用微信服务设置接口无法转换为JSON censiteid:" + value);
                    break;
                }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "DaoWeChatServer::SetChatType");
            }
        }

        /// <summary>
        /// 更新转人工状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TransferRobotToCS(string siteid, string openid, string appid, string oname, bool state)
        {
            try
            {
                // siteid, openid and appid are all required. If any one is empty, the same openid
                // message is logged and nothing is sent.
                if (string.IsNullOrEmpty(siteid) || string.IsNullOrEmpty(openid) || string.IsNullOrEmpty(appid))
                {
                    ErrorLog.AddLog("openid为空");
                    return;
                }
                // IsServicing carries the state argument, so true and false select the two service
                // modes for this openid.
                JObject jsonObj = new JObject
                {
                    ["siteid"] = siteid,
                    ["appid"] = appid,
                    ["openid"] = openid,
                    ["oname"] = oname,
                    ["IsServicing"] = state
                };
                // Unlike the other methods, this posts once to the configured host, with no HTTPS
                // fallback.
                string request_url = SystemPara.SWT_WXBIZ_SERVER_HOST + "/api/wx/pool/wechat-link-robot/update-robot";
                string text2 = HttpUtil.SendHttpPost(request_url, jsonObj.ToString(Formatting.None, new JsonConverter[0]), new CookieContainer(), 10000);
                // An empty reply is logged but the method does not return, so execution continues
                // to the parse below and the failure branch can log it again.
                if (BelnoRix.IsEmpty(text2))
                {
                    ErrorLog.AddLog("更新转人工状态出错：0");
                }
                JObject jObject = BelnoRix.ToJObject(text2, false);
                // Success comes from the reply's Success field instead of Code as in the other
                // methods. A null parse counts as failure.
                bool success = jObject != null && BelnoRix.ToBool(jObject["Success"]);
                if (success)
                {
                    ErrorLog.AddLog("更新转人工状态成功");
                }
                else
                {
                    ErrorLog.AddLog("更新转人工状态出错：" + text2);
                }
            }
            catch (Exception ex)
            {
                // The log tag includes the submitted appid and openid so a failed call can be
                // matched to its user.
                ErrorLog.AddErrorLog(ex, "DaoWeChatServer::TransferRobotToCS::调用微信服务设置接口修改转人工状态" + string.Concat("原链接提交的用户appid:", appid, ";aphid:微信推送的客服账号的appid;提交的用户openid:", openid));
            }
        }
        #endregion
    }
}
