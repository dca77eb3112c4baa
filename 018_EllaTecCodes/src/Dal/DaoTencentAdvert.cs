using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Dapper;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using EllaTec.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

//腾讯广点通

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// All members are static and the class keeps no fields of its own. Results come back through
    /// return values, ref parameters, or by writing into the passed swtItem (tokens) or chatItem
    /// (typing text, leads).
    /// </summary>
    public class DaoTencentAdvert
    {
        #region 百度AI机器人相关
        #region 百度AI机器人相关固定参数
        /// <summary>
        /// 把百度机器人的返回数据发回给客户端的地址
        /// </summary>
        public static string ReceiveBaiduAIRobotResponseDataUrl
        {
            // Recomputed on every read by joining the host and the endpoint path from SystemPara,
            // so it always reflects their current values rather than a cached copy.
            get
            {
                return SystemPara.SWT_TXTGGG_HOST + SystemPara.SWT_TXTGGG_BAIDUAIROBOT_RECEIVEBAIDUAISDK;
            }
        }
        #endregion
        #endregion

        #region 推送消息到网页相关
        /// <summary>
        /// 推送消息给腾讯,全网轮询
        /// </summary>
        /// <param name="swtItem">当前锁维通客户端</param>
        /// <param name="cid">访客ID</param>
        /// <param name="sid">会话ID</param>
        /// <param name="tecentuid">当前客服账号C侧腾讯UID模拟登录获取</param>
        /// <param name="tecentsid">当前客服账号C侧腾讯SID模拟登录获取</param>
        /// <param name="msgkind">消息类型0:文本消息1:图片消息2:语音消息3:视频消息6:窗口抖动消息功能</param>
        /// <param name="msgid">当前聊天历史消息id，腾讯要求推送的消息每次收到的数据请给不同的id,否则不会收到推送消息</param>
        /// <param name="content">消息内容</param>
        /// <returns>true成功false失败</returns>
        public static bool SendMessage(ModSwtPoolSyncItem swtItem, string cid, string sid, string tecentuid, string tecentsid, int msgkind, string msgid, string content)
        {
            // Returns false with no request when the decoded content, cid or sid is empty.
            // Otherwise up to two POSTs are made, and true is returned as soon as one reply
            // carries result code 0. Any exception from building the body or from the HTTP call is
            // logged and yields false rather than escaping to the caller.
            bool result = false;
            try
            {
                string text = content;
                // The content arrives URL-encoded and is decoded before the emptiness check. A
                // value that decodes to nothing is rejected, and the JSON body carries plain text.
                text = System.Web.HttpUtility.UrlDecode(text);
                if (string.IsNullOrEmpty(text))
                {
                    return result;
                }
                if (string.IsNullOrEmpty(cid) || string.IsNullOrEmpty(sid))
                {
                    return result;
                }
                // The anonymous object is serialized by ToCamelCaseJsonString, and isnew is fixed
                // at 3 for every push. The body is built once outside the loop, so the retry
                // resends the identical text with the same msgid.
                string json = new { SiteId = swtItem.SiteId, Visitorid = cid, Sessionid = sid, Tecentuid = tecentuid, Tecentsid = tecentsid, msgkind = msgkind, msgid = msgid, isnew = 3, content = text }.ToCamelCaseJsonString();
                // repeat drives a two-attempt loop. Attempt 1 fails, so repeat becomes true and
                // the loop runs again. Attempt 2 fails, so the else branch breaks. A success at
                // either attempt returns immediately.
                bool repeat = false;
                string url, response;
                while (true)
                {
                    // The query carries the site id, the operator id as kfid, the application's
                    // product version in lower case and the client SN as key. The values are
                    // concatenated without escaping, and the URL is rebuilt on each attempt from
                    // the same inputs.
                    url = SystemPara.SWT_TXTGGG_HOST + SystemPara.SWT_TXTGGG_MESSAGE + "?siteid=" + swtItem.SiteId + "&kfid=" + swtItem.UserID + "&ver=" + System.Windows.Forms.Application.ProductVersion.ToLower() + "&key=" + swtItem.SN;
                    response = HttpUtil.SendHttpPost(url, json);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("推送消息请求:" + url);
                    sb.AppendLine("推送消息提交:" + json);
                    sb.AppendLine("推送消息响应:" + response);
                    // An empty reply, or one that ToJObject cannot parse, leaves jo null. Such a
                    // reply counts as a failed attempt instead of throwing out of the loop.
                    JObject jo = null;
                    if (!string.IsNullOrEmpty(response))
                    {
                        try
                        {
                            jo = response.ToJObject(true);
                        }
                        catch
                        { }
                    }
                    // Success test used by the chat calls: a non-empty object that holds the
                    // property named by SystemPara.QQAdvertTGResponseResultCodeName and whose
                    // value converts to 0. For example, a value of 0 passes, while a value of 1 or
                    // a missing property fails and leads to the retry.
                    if (jo != null && jo.Count > 0 && jo.ContainsKey(SystemPara.QQAdvertTGResponseResultCodeName) && jo[SystemPara.QQAdvertTGResponseResultCodeName].ToInt() == 0)
                    {
                        result = true;
                        return result;
                    }
                    if (!repeat)
                    {
                        repeat = true;
                    }
                    else
                    {
                        break;
                    }
                }
                // Reached only after both attempts fail. Only the second attempt's response is
                // written to the error log; the first is discarded.
                result = false;
                ErrorLog.AddLog(string.Format("推送消息给腾讯失败，原字符串为:{0}", response));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "推送消息给腾讯发生异常");
            }
            return result;
        }
        #endregion

        #region 结束聊天会话
        /// <summary>
        /// 结束聊天会话,全网轮询
        /// </summary>
        /// <param name="swtItem">当前锁维通客户端</param>
        /// <param name="cid">访客ID</param>
        /// <param name="sid">会话ID</param>
        /// <param name="tecentuid">当前客服账号C侧腾讯UID模拟登录获取</param>
        /// <param name="tecentsid">当前客服账号C侧腾讯SID模拟登录获取</param>
        /// <param name="operatetype">主动结束（自然结束不需调用此接口）0结束聊天会话1拒绝接入</param>
        /// <returns>true成功false失败</returns>
        public static bool EndChat(ModSwtPoolSyncItem swtItem, string cid, string sid, string tecentuid, string tecentsid, string operatetype)
        {
            // Uses the same two-attempt flow and result-code test as SendMessage, against the
            // end-chat endpoint. operatetype is forwarded as the caller's string without checks.
            // An empty cid or sid returns false and sends nothing.
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(cid) || string.IsNullOrEmpty(sid))
                {
                    return result;
                }
                string json = new
                {
                    SiteId = swtItem.SiteId,
                    Visitorid = cid,
                    Sessionid = sid,
                    Tecentuid = tecentuid,
                    Tecentsid = tecentsid,
                    operatetype = operatetype
                }.ToCamelCaseJsonString();
                // The body is built once above and reused unchanged, so both attempts ask the
                // server to end the same session with the same operatetype.
                bool repeat = false;
                string url, response;
                while (true)
                {
                    url = SystemPara.SWT_TXTGGG_HOST + SystemPara.SWT_TXTGGG_ENDCHAT + "?siteid=" + swtItem.SiteId + "&kfid=" + swtItem.UserID + "&ver=" + System.Windows.Forms.Application.ProductVersion.ToLower() + "&key=" + swtItem.SN;
                    response = HttpUtil.SendHttpPost(url, json);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("结束聊天会话请求:" + url);
                    sb.AppendLine("结束聊天会话提交:" + json);
                    sb.AppendLine("结束聊天会话响应:" + response);
                    JObject jo = null;
                    if (!string.IsNullOrEmpty(response))
                    {
                        try
                        {
                            jo = response.ToJObject(true);
                        }
                        catch
                        { }
                    }
                    if (jo != null && jo.Count > 0 && jo.ContainsKey(SystemPara.QQAdvertTGResponseResultCodeName) && jo[SystemPara.QQAdvertTGResponseResultCodeName].ToInt() == 0)
                    {
                        result = true;
                        return result;
                    }
                    if (!repeat)
                    {
                        repeat = true;
                    }
                    else
                    {
                        break;
                    }
                }
                result = false;
                // Logs only the reply text of the final attempt. A null reply is formatted as an
                // empty value in the message.
                ErrorLog.AddLog(string.Format("结束聊天会话失败，原字符串为:{0}", response));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "结束聊天会话发生异常");
            }
            return result;
        }
        #endregion

        #region 接入标记查询
        /// <summary>
        /// 会话标记,全网轮询
        /// </summary>
        /// <param name="swtItem">当前锁维通客户端</param>
        /// <param name="cid">访客ID</param>
        /// <param name="sid">会话ID</param>
        /// <param name="tecentuid">当前客服账号C侧腾讯UID模拟登录获取</param>
        /// <param name="tecentsid">当前客服账号C侧腾讯SID模拟登录获取</param>
        /// <param name="aduserid">标记的账号aduserid调用“Ocean_Expand_MarkChatSvr.expand_mark_chat_contact”标记联系方式时aduserid需要传null，标记意向问题和课程不要传aduseridFY表示该会话的广告主号，调用该接口时所有账号此字段都必须传标记客户时必传取值客户端js:var aduserid=T.getConfig("defaultAdAccountId");</param>
        /// <param name="state">标记类型***0-标记意向问题和意向课程1-标记联系方式值0还是1注意：只有0时正文中需要提交标记意向问题和课程的皮肤json字符串</param>
        /// <param name="chatkind">FY表示媒体号聊天会话传2表示搜索号会话传1表示pc非媒体号，非搜索号会话传3表示移动非媒体号，非搜索号会话传3FY广告主号传66,微信活动传4</param>
        /// <param name="marktag">***格式示例：[{"kind":1,"name":"标签名称","tagid":"1_2"}]***kind标记的类型问题或课程FY必须kind1标记的标签名称，格式1_2，其中1是第几级标签，2是第几个为当前广告账号定义的标签</param>
        /// <returns>true成功false失败</returns>
        public static bool MarkChat(ModSwtPoolSyncItem swtItem, string cid, string sid, string tecentuid, string tecentsid, string aduserid, string state, string chatkind, List<string> marktag)
        {
            // Posts a session mark to the chat-mark endpoint, retrying once. Unlike SendMessage
            // and EndChat, every attempt is also written to the development log channel. Returns
            // true on result code 0, and false on empty ids, two failures or an exception.
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(cid) || string.IsNullOrEmpty(sid))
                {
                    return result;
                }
                // A null tag list is replaced by an empty one, so the body always carries a
                // serialized list; a null list would make JsonConvert emit the text null instead.
                if (marktag == null) marktag = new List<string>();
                // marktag is serialized to a JSON string first and then placed as a string value,
                // so it is encoded twice. For example, a list holding one entry x becomes the text
                // ["x"], which appears escaped inside the outer body.
                string json = new { SiteId = swtItem.SiteId, Visitorid = cid, Sessionid = sid, Tecentuid = tecentuid, Tecentsid = tecentsid, aduserid = aduserid, state = state, chatkind = chatkind, marktag = JsonConvert.SerializeObject(marktag) }.ToCamelCaseJsonString();
                bool repeat = false;
                string url, response;
                while (true)
                {
                    url = SystemPara.SWT_TXTGGG_HOST + SystemPara.SWT_TXTGGG_CHATMARK + "?siteid=" + swtItem.SiteId + "&kfid=" + swtItem.UserID + "&ver=" + System.Windows.Forms.Application.ProductVersion.ToLower() + "&key=" + swtItem.SN;
                    response = HttpUtil.SendHttpPost(url, json);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("会话标记请求:" + url);
                    sb.AppendLine("会话标记提交:" + json);
                    sb.AppendLine("会话标记响应:" + response);
                    // The development log receives the URL, body and reply of each attempt. With a
                    // failed first attempt the log therefore gets two entries for one call.
                    CustomLog.AddDevLog(CustomLog.LogChannel.腾讯推广智能咨询页, sb.ToString());
                    JObject jo = null;
                    if (!string.IsNullOrEmpty(response))
                    {
                        try
                        {
                            jo = response.ToJObject(true);
                        }
                        catch
                        {
                        }
                    }
                    if (jo != null && jo.Count > 0 && jo.ContainsKey(SystemPara.QQAdvertTGResponseResultCodeName) && jo[SystemPara.QQAdvertTGResponseResultCodeName].ToInt() == 0)
                    {
                        result = true;
                        return result;
                    }
                    if (!repeat)
                    {
                        repeat = true;
                    }
                    else
                    {
                        break;
                    }
                }
                result = false;
                ErrorLog.AddLog(string.Format("会话标记发生异常，原字符串为:{0}", response));

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "会话标记发生异常");
            }
            return result;
        }
        #endregion

        #region 接入标记查询
        /// <summary>
        /// 会话标记,全网轮询
        /// </summary>
        /// <param name="swtItem">当前锁维通客户端</param>
        /// <param name="cid">访客ID</param>
        /// <param name="sid">会话ID</param>
        /// <param name="tecentuid">当前客服账号C侧腾讯UID模拟登录获取</param>
        /// <param name="tecentsid">当前客服账号C侧腾讯SID模拟登录获取</param>
        /// <param name="aduserid">标记的账号aduserid调用“Ocean_Expand_MarkChatSvr.expand_mark_chat_contact”标记联系方式时aduserid需要传null，标记意向问题和课程不要传aduseridFY表示该会话的广告主号，调用该接口时所有账号此字段都必须传标记客户时必传取值客户端js:var aduserid=T.getConfig("defaultAdAccountId");</param>
        /// <param name="state">标记类型***0-标记意向问题和意向课程1-标记联系方式值0还是1注意：只有0时正文中需要提交标记意向问题和课程的皮肤json字符串</param>
        /// <param name="chatkind">FY表示媒体号聊天会话传2表示搜索号会话传1表示pc非媒体号，非搜索号会话传3表示移动非媒体号，非搜索号会话传3FY广告主号传66,微信活动传4</param>
        /// <param name="name">客户姓名</param>
        /// <param name="tel">客户电话号码</param>
        /// <param name="wechat">客户微信账号</param>
        /// <param name="qq">客户qq账号</param>
        /// <param name="email">客户email账号</param>
        /// <returns>true成功false失败</returns>
        public static bool MarkChatContact(ModSwtPoolSyncItem swtItem, string cid, string sid, string tecentuid, string tecentsid, string aduserid, string state, string chatkind, string name, string tel, string wechat, string qq, string email)
        {
            // Posts contact details (name, tel, wechat, qq, email) as a nested contact object to
            // the same chat-mark endpoint that MarkChat uses. The two calls differ only in the
            // body shape. The flow is two attempts with a result-code-0 test, and empty cid or sid
            // returns false with no request.
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(cid) || string.IsNullOrEmpty(sid))
                {
                    return result;
                }
                // The contact fields are nested one level under contact rather than placed beside
                // the ids. They are passed as given, so any null argument goes to the serializer
                // unchanged.
                string json = new
                {
                    SiteId = swtItem.SiteId,
                    Visitorid = cid,
                    Sessionid = sid,
                    Tecentuid = tecentuid,
                    Tecentsid = tecentsid,
                    aduserid = aduserid,
                    state = state,
                    chatkind = chatkind,
                    contact = new
                    {
                        name = name,
                        tel = tel,
                        wechat = wechat,
                        qq = qq,
                        email = email
                    }
                }.ToCamelCaseJsonString();
                bool repeat = false;
                string url, response;
                while (true)
                {
                    // The URL is identical to MarkChat's; only the body tells the server that this
                    // is a contact mark rather than a tag mark.
                    url = SystemPara.SWT_TXTGGG_HOST + SystemPara.SWT_TXTGGG_CHATMARK + "?siteid=" + swtItem.SiteId + "&kfid=" + swtItem.UserID + "&ver=" + System.Windows.Forms.Application.ProductVersion.ToLower() + "&key=" + swtItem.SN;
                    response = HttpUtil.SendHttpPost(url, json);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("会话标记请求:" + url);
                    sb.AppendLine("会话标记提交:" + json);
                    sb.AppendLine("会话标记响应:" + response);
                    JObject jo = null;
                    if (!string.IsNullOrEmpty(response))
                    {
                        try
                        {
                            jo = response.ToJObject(true);
                        }
                        catch
                        { }
                    }
                    if (jo != null && jo.Count > 0 && jo.ContainsKey(SystemPara.QQAdvertTGResponseResultCodeName) && jo[SystemPara.QQAdvertTGResponseResultCodeName].ToInt() == 0)
                    {
                        result = true;
                        return result;
                    }
                    if (!repeat)
                    {
                        repeat = true;
                    }
                    else
                    {
                        break;
                    }
                }
                result = false;
                ErrorLog.AddLog(string.Format("会话标记联系方式失败，原字符串为:{0}", response));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "会话标记发生异常");
            }
            return result;
        }
        #endregion

        #region 客服输入状态
        /// <summary>
        /// 推送客服输入状态,全网轮询
        /// </summary>
        /// <param name="swtItem">当前锁维通客户端</param>
        /// <param name="cid">访客ID</param>
        /// <param name="sid">会话ID</param>
        /// <param name="tecentuid">当前客服账号C侧腾讯UID模拟登录获取</param>
        /// <param name="tecentsid">当前客服账号C侧腾讯SID模拟登录获取</param>
        /// <param name="content">客服正在输入的内容</param>
        /// <param name="state">输入状态</param>
        /// <returns>true成功false失败</returns>
        public static bool KFInputStateMsg(ModSwtPoolSyncItem swtItem, string cid, string sid, string tecentuid, string tecentsid, string content, string state)
        {
            // Pushes the operator's typing state and text, retrying once. On success it also
            // records the text on the matching chat in AsApplication.ChatList, so the typing
            // preview is saved only when the server accepted it.
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(cid) || string.IsNullOrEmpty(sid))
                {
                    return result;
                }
                // content is sent as received. Unlike SendMessage, nothing is URL-decoded here and
                // an empty content is allowed.
                string json = new { SiteId = swtItem.SiteId, Visitorid = cid, Sessionid = sid, Tecentuid = tecentuid, Tecentsid = tecentsid, state = state, content = content }.ToCamelCaseJsonString();
                bool repeat = false;
                string url, response;
                while (true)
                {
                    url = SystemPara.SWT_TXTGGG_HOST + "" + swtItem.SiteId + "&kfid=" + swtItem.UserID + "&ver=" + System.Windows.Forms.Application.ProductVersion.ToLower() + "&key=" + swtItem.SN;
                    response = HttpUtil.SendHttpPost(url, json);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("客服输入状态请求:" + url);
                    sb.AppendLine("客服输入状态提交:" + json);
                    sb.AppendLine("客服输入状态响应:" + response);
                    JObject jo = null;
                    if (!string.IsNullOrEmpty(response))
                    {
                        try
                        {
                            jo = response.ToJObject(true);
                        }
                        catch
                        { }
                    }
                    if (jo != null && jo.Count > 0 && jo.ContainsKey(SystemPara.QQAdvertTGResponseResultCodeName) && jo[SystemPara.QQAdvertTGResponseResultCodeName].ToInt() == 0)
                    {
                        result = true;
                        // The chat is looked up by the session id passed in. A missing chat, or
                        // one whose SessionID is empty, is skipped, and the call still reports
                        // success.
                        ModChatItem chatItem = AsApplication.ChatList.GetChatItem(sid);
                        if (chatItem != null && !string.IsNullOrEmpty(chatItem.SessionID))
                        {
                            chatItem.LastCSInputingInfo = content;
                        }
                        return result;
                    }
                    if (!repeat)
                    {
                        repeat = true;
                    }
                    else
                    {
                        break;
                    }
                }
                result = false;
                ErrorLog.AddLog(string.Format("推送客服输入状态失败，原字符串为:{0}", response));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "推送客服输入状态发生异常");
            }
            return result;
        }
        #endregion

        #region 智能咨询聊天数据解析
        /// <summary>
        /// 从聊天文本中取出首条数据校验标识，并取出广告账号、搜索词和购买词
        /// </summary>
        public static string GetTecentTGZNZXFirstDataCheckGuid(string textAll, string pID, ref string aduserid, ref string queryKey, ref string buyKey)
        {
            // Finds the first line of the chat text that contains the page mark built from pID,
            // and returns the text between that mark and the next terminator as the check guid.
            // From the same line it also pulls the ad account, search word and purchase word. The
            // result is empty when the input is empty, when no line yields a non-empty guid, or
            // when an exception occurs.
            string result = string.Empty;
            // All three ref outputs are reset before any early return. A caller never sees values
            // left over from a previous call, even when the method returns immediately.
            aduserid = string.Empty;
            queryKey = string.Empty;
            buyKey = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(textAll) || string.IsNullOrEmpty(pID))
                {
                    return result;
                }
                // The page mark depends on pID. The whole text is checked for it once before
                // splitting, so text without the mark is never split into lines.
                string pageMark = string.Format("", pID);
                if (textAll.Contains(pageMark))
                {
                    // Empty entries are dropped by the split, so consecutive separators do not
                    // produce blank lines to scan.
                    string[] lines = textAll.Split(new string[] { "" }, StringSplitOptions.RemoveEmptyEntries);
                    if (lines != null && lines.Length != 0)
                    {
                        foreach (string line in lines)
                        {
                            int index = line.IndexOf(pageMark);
                            if (index > -1)
                            {
                                // Everything after the mark is searched for the terminator. If the
                                // terminator is missing, this line is skipped and the scan moves
                                // on to the next line with the mark.
                                string rest = line.Substring(index + pageMark.Length);
                                int end = rest.IndexOf("");
                                if (end > -1)
                                {
                                    string checkGuid = rest.Substring(0, end);
                                    if (!string.IsNullOrEmpty(checkGuid))
                                    {
                                        result = checkGuid;
                                        // Each of the three extractions sits in its own try. A
                                        // failure reading the ad account leaves it empty but still
                                        // lets the search and purchase words be read.
                                        try
                                        {
                                            string aduseridMark = "";
                                            if (line.Contains(aduseridMark))
                                            {
                                                int start = line.IndexOf(aduseridMark);
                                                if (start > -1)
                                                {
                                                    string value = line.Substring(start + aduseridMark.Length);
                                                    // Each extra value runs from just after its marker
                                                    // to the next terminator. A marker with no
                                                    // terminator after it leaves that output empty
                                                    // instead of taking the rest of the line.
                                                    int stop = value.IndexOf("");
                                                    if (stop > -1)
                                                    {
                                                        aduserid = value.Substring(0, stop);
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        { }
                                        try
                                        {
                                            string queryMark = "";
                                            if (line.Contains(queryMark))
                                            {
                                                int start = line.IndexOf(queryMark);
                                                if (start > -1)
                                                {
                                                    string value = line.Substring(start + queryMark.Length);
                                                    int stop = value.IndexOf("");
                                                    if (stop > -1)
                                                    {
                                                        queryKey = value.Substring(0, stop);
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        { }
                                        try
                                        {
                                            string buyMark = "";
                                            if (line.Contains(buyMark))
                                            {
                                                int start = line.IndexOf(buyMark);
                                                if (start > -1)
                                                {
                                                    string value = line.Substring(start + buyMark.Length);
                                                    int stop = value.IndexOf("");
                                                    if (stop > -1)
                                                    {
                                                        buyKey = value.Substring(0, stop);
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        { }
                                        // Stops after the first line that produced a non-empty
                                        // guid. Later lines with the same mark are ignored, even
                                        // if they carry other words.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // On an unexpected exception only the returned guid is cleared. Ref values already
                // set by the extraction steps are kept.
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// 从聊天文本中取出首条数据、末条数据和访客地区
        /// </summary>
        public static bool GetTecentTGInfo_ZNZXChatData(string textAll, string firstDataCheckGuid, string aduserid, string queryKey, string buyKey, ref string firstData, ref string lastData, ref string lastRegion)
        {
            // Narrows the chat text to the part up to the first record, then splits it into
            // records. It returns the first split segment as lastData and the final segment as
            // firstData, and the newest region field found. On any failure the finally block falls
            // back to the whole text for both records with an empty region. Returns true only when
            // parsing ran to the end.
            bool result = false;
            try
            {
                try
                {
                    firstData = string.Empty;
                    lastData = string.Empty;
                    lastRegion = string.Empty;
                    if (string.IsNullOrEmpty(textAll))
                    {
                        return result;
                    }
                    string chatText = string.Empty;
                    if (!string.IsNullOrEmpty(firstDataCheckGuid))
                    {
                        // The last occurrence of the guid is used, so if the guid appears more
                        // than once, the text is cut at its final appearance.
                        int index = textAll.LastIndexOf(firstDataCheckGuid);
                        if (index > -1)
                        {
                            string before = textAll.Substring(0, index);
                            string after = textAll.Substring(index);
                            // The first record is taken from the guid up to the next separator and
                            // combined with everything before the guid. If no separator follows
                            // the guid, chatText stays empty and the whole text is used below.
                            int end = after.IndexOf("");
                            if (end > -1)
                            {
                                string firstLine = after.Substring(0, end);
                                chatText = string.Format("", before, firstLine);
                            }
                        }
                        else
                        {
                            // When the guid is given but absent from the text, the first record is
                            // instead located by a line that carries all three tagged values. Each
                            // value is tagged with QQAdvertUtil.CurrentTXAdvertTGInfoSplit.
                            try
                            {
                                string[] lines = textAll.Split(new string[] { "" }, StringSplitOptions.RemoveEmptyEntries);
                                if (lines != null && lines.Length != 0)
                                {
                                    // Lines are scanned from the end backwards, so the matching
                                    // line nearest the end of the text is chosen.
                                    for (int i = lines.Length - 1; i >= 0; i--)
                                    {
                                        string line = lines[i];
                                        if (!string.IsNullOrEmpty(line))
                                        {
                                            string aduseridInfo = string.Format("", QQAdvertUtil.CurrentTXAdvertTGInfoSplit, aduserid);
                                            string queryKeyInfo = string.Format("", QQAdvertUtil.CurrentTXAdvertTGInfoSplit, queryKey);
                                            string buyKeyInfo = string.Format("", QQAdvertUtil.CurrentTXAdvertTGInfoSplit, buyKey);
                                            if (line.Contains(aduseridInfo) && line.Contains(queryKeyInfo) && line.Contains(buyKeyInfo))
                                            {
                                                // The match's position is found with LastIndexOf on
                                                // the whole text, and the text is cut right after
                                                // that line. For example, a 10-character line found
                                                // at index 40 gives chatText = textAll.Substring(0,
                                                // 50).
                                                int lineIndex = textAll.LastIndexOf(line);
                                                chatText = textAll.Substring(0, lineIndex + line.Length);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            { }
                        }
                    }
                    // Without a guid, or when neither search narrowed the text, the full text is
                    // parsed.
                    if (string.IsNullOrEmpty(chatText))
                    {
                        chatText = textAll;
                    }
                    string[] datas = chatText.Split(new string[] { "" }, StringSplitOptions.RemoveEmptyEntries);
                    if (datas == null || datas.Length == 0)
                    {
                        return result;
                    }
                    // The first segment is treated as the latest record and the final segment as
                    // the earliest. This means the text is expected to list newer records before
                    // older ones.
                    lastData = datas[0];
                    firstData = datas[datas.Length - 1];
                    if (string.IsNullOrEmpty(lastData))
                    {
                        lastData = chatText;
                    }
                    if (string.IsNullOrEmpty(firstData))
                    {
                        firstData = chatText;
                    }
                    // Segments are checked in order from latest to earliest. The loop ends at the
                    // first one whose region field is non-empty, so lastRegion is the most recent
                    // known region.
                    foreach (string data in datas)
                    {
                        string decoded = HttpUtility.UrlDecode(data);
                        if (!string.IsNullOrEmpty(decoded))
                        {
                            // Each URL-decoded segment is split on the character U+001A, and the
                            // fifth field (index 4) is read as the region. For example, a segment
                            // with fields a, b, c, d, X yields X, while a segment with only four
                            // fields is skipped.
                            string[] fields = decoded.Split(new char[] { '\u001A' });
                            if (fields != null && fields.Length != 0)
                            {
                                if (fields.Length > 4)
                                {
                                    if (!string.IsNullOrEmpty(fields[4]))
                                    {
                                        lastRegion = fields[4];
                                    }
                                }
                                if (!string.IsNullOrEmpty(lastRegion))
                                {
                                    break;
                                }
                            }
                        }
                    }
                    result = true;
                }
                catch
                {
                    result = false;
                }
            }
            finally
            {
                // Runs on every path, including the early returns. When parsing did not finish,
                // empty record outputs are refilled with the raw text and the region is always
                // cleared, so callers still get something to display.
                if (!result)
                {
                    if (string.IsNullOrEmpty(firstData))
                    {
                        firstData = textAll;
                    }
                    if (string.IsNullOrEmpty(lastData))
                    {
                        lastData = textAll;
                    }
                    lastRegion = string.Empty;
                }
            }
            return result;
        }
        #endregion

        #region 转接机器人服务
        /// <summary>
        /// 转接机器人服务,全网轮询
        /// </summary>
        /// <param name="swtItem">当前锁维通客户端</param>
        /// <param name="visitorid">C侧广告推广咨询页传过来的visitorid</param>
        /// <param name="sessionid">C侧广告推广咨询页传过来的sessionid</param>
        /// <param name="tecentuid">当前客服账号C侧腾讯UID模拟登录获取</param>
        /// <param name="tecentsid">当前客服账号C侧腾讯SID模拟登录获取</param>
        /// <returns>true成功false失败</returns>
        public static bool SendTransferToRobotForTXAdvertTGZNZX(ModSwtPoolSyncItem swtItem, string visitorid, string sessionid, string tecentuid, string tecentsid)
        {
            // Asks the server to hand the session over to the robot. It tries twice and returns
            // true on result code 0. Empty visitorid or sessionid returns false with no request.
            // An exception is logged with its message only, without the full exception object.
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(visitorid) || string.IsNullOrEmpty(sessionid))
                {
                    return result;
                }
                bool repeat = false;
                JObject json = new JObject();
                // The "t" field comes from Settings.Default.websiteid, not from swtItem.SiteId.
                // The site id in the URL and the one in the body can therefore differ.
                json.Add("t", (JToken)Settings.Default.websiteid);
                json.Add("visitorid", (JToken)visitorid);
                json.Add("sessionid", (JToken)sessionid);
                json.Add("tecentuid", (JToken)tecentuid);
                json.Add("tecentsid", (JToken)tecentsid);
                string url, response;
                while (true)
                {
                    // The endpoint setting is a format template. Arguments 0 to 4 are the host,
                    // site id, operator id, lower-cased product version and SN, in that order.
                    url = string.Format(SystemPara.SWT_TXTGGG_CHATTRANSFERTOROBOT, SystemPara.SWT_TXTGGG_HOST, swtItem.SiteId, swtItem.UserID, System.Windows.Forms.Application.ProductVersion.ToLower(), swtItem.SN);
                    response = HttpUtil.SendHttpPost(url, json.ToString(Formatting.None));
                    JObject jo = null;
                    if (!string.IsNullOrEmpty(response))
                    {
                        try
                        {
                            // This group parses with JObject.Parse and reads the code through
                            // CheckDataUtil.Check_Int. The test is otherwise the same: a parse
                            // failure leaves jo null and counts as a failed attempt.
                            jo = JObject.Parse(response);
                        }
                        catch
                        { }
                    }
                    if (jo != null && jo.Count > 0 && jo.Property(SystemPara.QQAdvertTGResponseResultCodeName) != null && CheckDataUtil.Check_Int(jo[SystemPara.QQAdvertTGResponseResultCodeName]) == 0)
                    {
                        result = true;
                        return result;
                    }
                    if (!repeat)
                    {
                        repeat = true;
                    }
                    else
                    {
                        break;
                    }
                }
                result = false;
                ErrorLog.AddLog(string.Format("转接机器人服务失败，原字符串为:{0}", response));
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog("转接机器人服务发生异常:" + ex.Message);
            }
            return result;
        }
        #endregion

        #region 转接智能客服服务
        /// <summary>
        /// 转接智能客服服务,全网轮询
        /// </summary>
        /// <param name="swtItem">当前锁维通客户端</param>
        /// <param name="visitorid">C侧广告推广咨询页传过来的visitorid</param>
        /// <param name="sessionid">C侧广告推广咨询页传过来的sessionid</param>
        /// <param name="tecentuid">当前客服账号C侧腾讯UID模拟登录获取</param>
        /// <param name="tecentsid">当前客服账号C侧腾讯SID模拟登录获取</param>
        /// <param name="landpage">落地页visitorJSONDATA.landpage</param>
        /// <param name="kfwords">request_question拿到的关键词字段visitorJSONDATA.kfwords</param>

        /// <returns>true成功false失败</returns>
        public static bool SendTransferToCSForTXAdvertTGZNZX(ModSwtPoolSyncItem swtItem, string visitorid, string sessionid, string tecentuid, string tecentsid, string landpage, string kfwords)
        {
            // Asks the server to hand the session to the intelligent agent, sending the landing
            // page and the cleaned keyword text with kindof fixed at 3. Two attempts, result code
            // 0 means true. Empty visitor or session id gives false without a request.
            bool result = false;
            try
            {
                string text = kfwords;
                // kfwords is cleaned by DecodeUrl before the id check. A null or empty kfwords
                // becomes an empty string, which is still sent as content.
                text = DecodeUrl(text);
                if (string.IsNullOrEmpty(visitorid) || string.IsNullOrEmpty(sessionid))
                {
                    return result;
                }
                bool repeat = false;
                JObject json = new JObject();
                json.Add("t", (JToken)Settings.Default.websiteid);
                json.Add("visitorid", (JToken)visitorid);
                json.Add("sessionid", (JToken)sessionid);
                json.Add("tecentuid", (JToken)tecentuid);
                json.Add("tecentsid", (JToken)tecentsid);
                json.Add("landpage", (JToken)landpage);
                // kindof is always 3 here; callers cannot choose another kind through this method.
                json.Add("kindof", (JToken)3);
                json.Add("content", (JToken)text);
                string url, response;
                while (true)
                {
                    url = string.Format(SystemPara.SWT_TXTGGG_CHATTRANSFERTOCS, SystemPara.SWT_TXTGGG_HOST, swtItem.SiteId, swtItem.UserID, System.Windows.Forms.Application.ProductVersion.ToLower(), swtItem.SN);
                    response = HttpUtil.SendHttpPost(url, json.ToString(Formatting.None));
                    JObject jo = null;
                    if (!string.IsNullOrEmpty(response))
                    {
                        try
                        {
                            jo = JObject.Parse(response);
                        }
                        catch
                        { }
                    }
                    if (jo != null && jo.Count > 0 && jo.Property(SystemPara.QQAdvertTGResponseResultCodeName) != null && CheckDataUtil.Check_Int(jo[SystemPara.QQAdvertTGResponseResultCodeName]) == 0)
                    {
                        result = true;
                        return result;
                    }
                    if (!repeat)
                    {
                        repeat = true;
                    }
                    else
                    {
                        break;
                    }
                }
                result = false;
                ErrorLog.AddLog(string.Format("转接智能客服服务失败，原字符串为:{0}", response));
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog("转接智能客服服务发生异常:" + ex.Message);
            }
            return result;
        }
        #endregion

        #region 让智能客服发送关键词语
        /// <summary>
        /// 让智能客服发送关键词语,全网轮询
        /// </summary>
        /// <param name="swtItem">当前锁维通客户端</param>
        /// <param name="visitorid">C侧广告推广咨询页传过来的visitorid</param>
        /// <param name="sessionid">C侧广告推广咨询页传过来的sessionid</param>
        /// <param name="tecentuid">当前客服账号C侧腾讯UID模拟登录获取</param>
        /// <param name="tecentsid">当前客服账号C侧腾讯SID模拟登录获取</param>
        /// <param name="stopautomsgtype">3转接人工客服时即使机器人开启也不触发自动回复功能当stopAutoMsgType为3的时候，腾讯会stop智能机器人4机器人开启时广告主提出回复推广关键词或诱导词不触发自动回复功能当stopAutoMsgType为4时，腾讯会select智能机器人</param>
        /// <returns>true成功false失败</returns>
        public static bool SendStopRobotAutoMsgForTXAdvertTGZNZX(ModSwtPoolSyncItem swtItem, string visitorid, string sessionid, string tecentuid, string tecentsid, string stopautomsgtype)
        {
            // Sends stopautomsgtype as the caller's string, unvalidated, to the stop-auto-message
            // endpoint. Per its parameter doc, 3 stops the robot's automatic replies on manual
            // handover and 4 keeps the robot but suppresses replies to promotion keywords. Two
            // attempts; true on result code 0.
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(visitorid) || string.IsNullOrEmpty(sessionid))
                {
                    return result;
                }
                bool repeat = false;
                JObject json = new JObject();
                json.Add("t", (JToken)Settings.Default.websiteid);
                json.Add("visitorid", (JToken)visitorid);
                json.Add("sessionid", (JToken)sessionid);
                json.Add("tecentuid", (JToken)tecentuid);
                json.Add("tecentsid", (JToken)tecentsid);
                // The type is added as a JSON string token, not a number, because the parameter is
                // a string.
                json.Add("stopautomsgtype", (JToken)stopautomsgtype);
                string url, response;
                while (true)
                {
                    url = string.Format(SystemPara.SWT_TXTGGG_CHATSTOPROBOTAUTOMSG, SystemPara.SWT_TXTGGG_HOST, swtItem.SiteId, swtItem.UserID, System.Windows.Forms.Application.ProductVersion.ToLower(), swtItem.SN);
                    response = HttpUtil.SendHttpPost(url, json.ToString(Formatting.None));
                    JObject jo = null;
                    if (!string.IsNullOrEmpty(response))
                    {
                        try
                        {
                            jo = JObject.Parse(response);
                        }
                        catch
                        { }
                    }
                    if (jo != null && jo.Count > 0 && jo.Property(SystemPara.QQAdvertTGResponseResultCodeName) != null && CheckDataUtil.Check_Int(jo[SystemPara.QQAdvertTGResponseResultCodeName]) == 0)
                    {
                        result = true;
                        return result;
                    }
                    if (!repeat)
                    {
                        repeat = true;
                    }
                    else
                    {
                        break;
                    }
                }
                result = false;
                ErrorLog.AddLog(string.Format("让智能客服发送关键词语失败，原字符串为:{0}", response));
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog("让智能客服发送关键词语发生异常:" + ex.Message);
            }
            return result;
        }
        #endregion

        #region 聊天说明信息相关
        /// <summary>
        /// Cleans text through a fixed chain of case-insensitive regex replacements followed by
        /// literal replacements, applied in order, so each step sees the output of the previous
        /// one. A null or empty input returns an empty string rather than null. If any step throws,
        /// the untouched input is returned instead of a partly cleaned one.
        /// </summary>
        internal static string DecodeUrl(string content)
        {
            string text = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(content))
                {
                    return text;
                }
                text = content;
                text = Regex.Replace(text, "", "");
                text = Regex.Replace(text, "", "", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, "", "", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, "", "", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, "", "", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, "", "", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, "", "", RegexOptions.IgnoreCase);
                text = text.Replace("", "").Replace("", "");
                text = text.Replace("", "").Replace("", "");
            }
            catch
            {
                text = content;
            }
            return text;
        }

        /// <summary>
        /// 根据访客页面地址生成腾讯推广聊天说明信息
        /// </summary>
        public static string GetTecentTGSWTChatExplanInfo(ModSwtPoolSyncItem swtItem, bool isHistory, string pageUrl, string queryKey, bool isLandingPage, ref string refQueryWord, ref string refKeyWord)
        {
            // Builds the explanation line shown with a Tencent promotion chat from the visitor
            // page URL. The line holds the source type, the search word and keyword (or
            // placeholders when the operator may not see them), an extra word and the ad account.
            // Returns empty when the URL is empty, when it matches no known source type, or when
            // an exception occurs.
            string result = string.Empty;
            refQueryWord = string.Empty;
            refKeyWord = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(pageUrl))
                {
                    return result;
                }
                // The URL is decoded once before any parameter lookup. Each extracted value is
                // then decoded again, so doubly encoded parameters come out as plain text.
                pageUrl = HttpUtility.UrlDecode(pageUrl);
                string kind = string.Empty;
                if (pageUrl.Contains("") || pageUrl.Contains(""))
                {
                    string firstKind = string.Empty;
                    string secondKind = string.Empty;
                    if (pageUrl.Contains(""))
                    {
                        firstKind = CheckDataUtil.GetUrlParam(pageUrl, "");
                    }
                    if (pageUrl.Contains(""))
                    {
                        secondKind = CheckDataUtil.GetUrlParam(pageUrl, "");
                    }
                    // The first source parameter wins when both are present. The second is used
                    // only when the first is missing or empty.
                    if (!string.IsNullOrEmpty(firstKind))
                    {
                        kind = "";
                    }
                    else if (!string.IsNullOrEmpty(secondKind))
                    {
                        kind = "";
                    }
                }
                // A URL that carries neither source parameter, or carries them empty, is not
                // treated as a promotion visit, and no explanation is produced.
                if (string.IsNullOrEmpty(kind))
                {
                    return result;
                }
                string query = string.Empty, gid = string.Empty, otherWord = string.Empty, aduserid = string.Empty;
                if (pageUrl.Contains(""))
                {
                    query = CheckDataUtil.GetUrlParam(pageUrl, "");
                    query = HttpUtility.UrlDecode(query);
                }
                // The fallback queryKey is decoded twice because it is expected to be encoded
                // twice. For example, a%2520b becomes a%20b and then a b. The double decode
                // applies only when the URL itself has no search-word parameter.
                if (string.IsNullOrEmpty(query) && !string.IsNullOrEmpty(queryKey))
                {
                    query = HttpUtility.UrlDecode(queryKey);
                    query = HttpUtility.UrlDecode(query);
                }
                if (pageUrl.Contains(""))
                {
                    gid = CheckDataUtil.GetUrlParam(pageUrl, "");
                    gid = HttpUtility.UrlDecode(gid);
                }
                if (pageUrl.Contains(""))
                {
                    otherWord = CheckDataUtil.GetUrlParam(pageUrl, "");
                    otherWord = HttpUtility.UrlDecode(otherWord);
                }
                if (pageUrl.Contains(""))
                {
                    aduserid = CheckDataUtil.GetUrlParam(pageUrl, "");
                    aduserid = HttpUtility.UrlDecode(aduserid);
                }
                // The ref outputs receive the real search word and keyword before any permission
                // check. Callers get the raw values even when the text below hides them.
                refQueryWord = query;
                refKeyWord = gid;
                bool showKeyWord = false;
                // History views always show keywords. Live chats show them only to admins or to
                // operators holding purview k50.
                if (isHistory)
                {
                    showKeyWord = true;
                }
                else
                {
                    showKeyWord = swtItem.IsAdmin || SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.k50);
                }
                StringBuilder sb = new StringBuilder();
                // The prefix and the window name both depend on isLandingPage:
                // LandPageManage.LandPageName for landing pages, SystemPara.SwtChatWindowName
                // otherwise.
                if (isLandingPage)
                {
                    sb.Append("");
                }
                else
                {
                    sb.Append("");
                }
                sb.Append("");
                if (isLandingPage)
                {
                    sb.Append(LandPageManage.LandPageName);
                }
                else
                {
                    sb.Append(SystemPara.SwtChatWindowName);
                }
                sb.Append("");
                sb.Append("");
                if (kind == "")
                {
                    sb.Append("").Append("").Append("");
                }
                else if (kind == "")
                {
                    sb.Append("").Append("").Append("");
                }
                else
                {
                    sb.Append("").Append("").Append("");
                }
                // Without permission, the same sections are still appended but with fixed
                // placeholder text. The explanation keeps its shape, and readers can see that a
                // word existed without seeing it.
                if (showKeyWord)
                {
                    if (!string.IsNullOrEmpty(query))
                    {
                        sb.Append("").Append(query).Append("");
                    }
                    if (!string.IsNullOrEmpty(gid))
                    {
                        sb.Append("").Append(gid).Append("");
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(query))
                    {
                        sb.Append("").Append("").Append("");
                    }
                    if (!string.IsNullOrEmpty(gid))
                    {
                        sb.Append("").Append("").Append("");
                    }
                }
                // The extra word and the ad account are appended whenever present, regardless of
                // keyword permission.
                if (!string.IsNullOrEmpty(otherWord))
                {
                    sb.Append("").Append(otherWord).Append("");
                }
                if (!string.IsNullOrEmpty(aduserid))
                {
                    sb.Append("").Append(aduserid).Append("");
                }
                sb.Append("");
                result = sb.ToString();
            }
            catch
            {
                // Any exception discards the partly built text and returns empty. The ref outputs
                // may already hold values at this point.
                result = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// 根据客服权限隐藏说明信息中的搜索词等内容
        /// </summary>
        public static string HideShuoMingInfoByPurview(ModSwtPoolSyncItem swtItem, string explain)
        {
            // Masks parts of a stored explanation string according to the operator's permissions.
            // Admins, and operators holding both k29 and k50, get the text unchanged. Others have
            // the info item replaced if they lack k29, and the search and keyword items replaced
            // if they lack k50. Any exception, including a null swtItem or explain, returns
            // explain as passed in.
            try
            {
                if (swtItem.IsAdmin)
                {
                    return explain;
                }
                bool canSeeInfo = SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.k29);
                bool canSeeKeyWord = SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.k50);
                if (canSeeInfo && canSeeKeyWord)
                {
                    return explain;
                }
                // The text is cut at each '>' character. Each piece is then checked for a section
                // marker and a closing ending, so a section is recognized only when it is a
                // complete piece between two such cuts.
                string[] items = explain.Split(new char[] { '>' });
                if (items.Length == 0)
                {
                    return explain;
                }
                string infoMark = "";
                string infoItem = string.Empty;
                string queryMark = "";
                string queryItem = string.Empty;
                string keyWordMark = "";
                string keyWordItem = string.Empty;
                foreach (string item in items)
                {
                    // Only the first piece of each kind is kept. Later pieces with the same marker
                    // are not recorded separately, but they are still affected by the replacements
                    // below.
                    if (item.Contains(infoMark) && item.EndsWith(""))
                    {
                        if (string.IsNullOrEmpty(infoItem))
                        {
                            // The recorded item has its closing text stripped, so the later
                            // Replace targets only the marker-and-value part and leaves the
                            // surrounding structure intact.
                            infoItem = item.Replace("", "");
                        }
                    }
                    else if (item.Contains(queryMark) && item.EndsWith(""))
                    {
                        if (string.IsNullOrEmpty(queryItem))
                        {
                            queryItem = item.Replace("", "");
                        }
                    }
                    else if (item.Contains(keyWordMark) && item.EndsWith(""))
                    {
                        if (string.IsNullOrEmpty(keyWordItem))
                        {
                            keyWordItem = item.Replace("", "");
                        }
                    }
                }
                // string.Replace changes every occurrence. If the same item text appears twice in
                // the explanation, both copies are masked.
                if (!canSeeInfo && !string.IsNullOrEmpty(infoItem))
                {
                    explain = explain.Replace(infoItem, infoMark + "");
                }
                // The search word and keyword are governed together by k50, matching the
                // visibility rule used when the explanation is built.
                if (!canSeeKeyWord)
                {
                    if (!string.IsNullOrEmpty(queryItem))
                    {
                        explain = explain.Replace(queryItem, queryMark + "");
                    }
                    if (!string.IsNullOrEmpty(keyWordItem))
                    {
                        explain = explain.Replace(keyWordItem, keyWordMark + "");
                    }
                }
            }
            catch
            {
                return explain;
            }
            return explain;
        }

        public static bool CheckIsNeedDealKeyWordByTencentInfo(string keyword)
        {
            // Returns true for a null or empty keyword, for any of three fixed values, or for a
            // keyword containing a fixed substring; otherwise false. An exception yields false.
            // Callers can therefore treat a missing keyword as one that needs handling.
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(keyword) || keyword == "" || keyword == "" || keyword == "")
                {
                    result = true;
                }
                else
                {
                    result = keyword.Contains("");
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
        #endregion

        #region 获取token值相关
        /// <summary>
        /// 获取腾讯开放平台Token（仅开发环境）
        /// </summary>
        public static Tuple<bool, string> HttpGetTokens(ModSwtPoolSyncItem swtItem)
        {
            // Outside the development environment this returns (false, message) immediately,
            // without any request. Because the method continues only in development, the loop
            // below always stops after its first attempt.
            if (!SystemPara.IsDevelopEnvironment)
            {
                return new Tuple<bool, string>(false, "当前环境不支持获取Token");
            }
            bool result = false;
            string message = string.Empty;
            try
            {
                // Returns (success, message). message is filled only for an empty reply or an
                // exception, so a plain failure with a non-empty reply returns false with an empty
                // message.
                bool repeat = false;
                string url, response;
                while (true)
                {
                    url = SystemPara.SWT_TXTGGG_HOST + "" + swtItem.SiteId + "&kfid=" + swtItem.UserID + "&ver=" + System.Windows.Forms.Application.ProductVersion.ToLower() + "&key=" + swtItem.SN;
                    // A GET request with no extra headers argument and a timeout argument of 3000.
                    // The reply uses the same result-code test as the POST calls.
                    response = HttpUtil.SendHttpGet(url, null, 3000);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("获取Token请求:" + url);
                    sb.AppendLine("获取Token响应:" + response);
                    JObject jo = null;
                    if (!string.IsNullOrEmpty(response))
                    {
                        try
                        {
                            jo = response.ToJObject(true);
                        }
                        catch
                        { }
                    }
                    else
                    {
                        message = "接口无响应";
                    }
                    if (jo != null && jo.Count > 0 && jo.ContainsKey(SystemPara.QQAdvertTGResponseResultCodeName) && jo[SystemPara.QQAdvertTGResponseResultCodeName].ToInt() == 0)
                    {
                        result = true;
                        // On success, a non-empty token list replaces swtItem.TecentTokens, turns
                        // on TecentOpenPlatformIsEnabled and stamps LastSyncTecentTokensTime. A
                        // missing or empty list still returns success and leaves swtItem
                        // unchanged.
                        if (jo.ContainsKey("") && jo[""] != null)
                        {
                            List<Token> tokens = jo[""].ToObject<List<Token>>();
                            if (tokens != null && tokens.Count > 0)
                            {
                                swtItem.TecentOpenPlatformIsEnabled = true;
                                swtItem.TecentTokens = tokens;
                                swtItem.LastSyncTecentTokensTime = DateTime.Now;
                            }
                        }
                        return new Tuple<bool, string>(result, message);
                    }
                    // The loop leaves after the first failure when repeat is already set or in the
                    // development environment, so development makes one attempt and other
                    // environments make two.
                    if (repeat || SystemPara.IsDevelopEnvironment)
                    {
                        break;
                    }
                    repeat = true;
                }
                result = false;
                ErrorLog.AddLog(string.Format("获取Token失败，原字符串为:{0}", response));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取Token发生异常");
                message = "发生异常:" + ex.Message;
            }
            return new Tuple<bool, string>(result, message);
        }
        #endregion

        #region 线索相关
        /// <summary>
        /// 根据访客获取线索
        /// </summary>
        public static Tuple<bool, string> HttpGetLeadsByCid(ModChatItem chatItem, ModSwtPoolSyncItem swtItem)
        {
            // Fetches leads for a Tencent-advert chat only. A null chat or another app type
            // returns (false, "") with no request. The request body is a new LeadsInfo built from
            // the chat item. On success, the returned object replaces
            // chatItem.TencentTGInfo.LeadsInfo, which the add and update methods below then send.
            bool result = false;
            string message = string.Empty;
            try
            {
                if (chatItem != null && chatItem.AppType == EnumAppType.QQAdvert)
                {
                    // The body is built from the chat item once and serialized again for each send
                    // and log line. Every attempt therefore posts the same content.
                    LeadsInfo leadsInfo = new LeadsInfo(chatItem);
                    bool repeat = false;
                    string url, response;
                    while (true)
                    {
                        // These lead URLs use chatItem.AppID where the chat calls use
                        // swtItem.SiteId, so the value identifying the site comes from the chat
                        // itself.
                        url = SystemPara.SWT_TXTGGG_HOST + "" + chatItem.AppID + "&kfid=" + swtItem.UserID + "&ver=" + System.Windows.Forms.Application.ProductVersion.ToLower() + "&key=" + swtItem.SN;
                        response = HttpUtil.SendHttpPost(url, JsonConvert.SerializeObject(leadsInfo));
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("获取线索请求:" + url);
                        sb.AppendLine("获取线索提交:" + JsonConvert.SerializeObject(leadsInfo));
                        sb.AppendLine("获取线索响应:" + response);
                        JObject jo = null;
                        if (!string.IsNullOrEmpty(response))
                        {
                            try
                            {
                                jo = response.ToJObject(true);
                            }
                            catch
                            { }
                        }
                        else
                        {
                            message = "接口无响应";
                        }
                        if (jo != null && jo.Count > 0 && jo.ContainsKey(SystemPara.QQAdvertTGResponseResultCodeName) && jo[SystemPara.QQAdvertTGResponseResultCodeName].ToInt() == 0)
                        {
                            result = true;
                            // A success reply without the expected data property keeps the
                            // previous LeadsInfo. The method still reports success.
                            if (jo.ContainsKey("") && jo[""] != null)
                            {
                                chatItem.TencentTGInfo.LeadsInfo = jo[""].ToObject<LeadsInfo>();
                            }
                            return new Tuple<bool, string>(result, message);
                        }
                        if (repeat || SystemPara.IsDevelopEnvironment)
                        {
                            break;
                        }
                        repeat = true;
                    }
                    result = false;
                    ErrorLog.AddLog(string.Format("获取线索失败，原字符串为:{0}", response));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取线索发生异常");
                message = "发生异常:" + ex.Message;
            }
            return new Tuple<bool, string>(result, message);
        }

        /// <summary>
        /// 新增线索
        /// </summary>
        public static Tuple<bool, string> HttpAddLeads(ModChatItem chatItem, ModSwtPoolSyncItem swtItem)
        {
            // Sends the chat's current LeadsInfo as a new lead. Nothing is sent unless the chat is
            // a Tencent-advert chat with TencentTGInfo and LeadsInfo set. On success the reply's
            // object replaces the local one, so later update calls carry the server's version. On
            // failure the message comes from a field of the last parsed reply.
            bool result = false;
            string message = string.Empty;
            try
            {
                if (chatItem != null && chatItem.AppType == EnumAppType.QQAdvert && chatItem.TencentTGInfo != null && chatItem.TencentTGInfo.LeadsInfo != null)
                {
                    bool repeat = false;
                    string url, response;
                    StringBuilder sb;
                    // jo is declared outside the loop so that after both attempts fail it still
                    // holds the last parsed reply, which the failure branch reads for its message.
                    JObject jo;
                    while (true)
                    {
                        url = SystemPara.SWT_TXTGGG_HOST + "" + chatItem.AppID + "&kfid=" + swtItem.UserID + "&ver=" + System.Windows.Forms.Application.ProductVersion.ToLower() + "&key=" + swtItem.SN;
                        response = HttpUtil.SendHttpPost(url, JsonConvert.SerializeObject(chatItem.TencentTGInfo.LeadsInfo));
                        sb = new StringBuilder();
                        sb.AppendLine("新增线索请求:" + url);
                        sb.AppendLine("新增线索提交:" + JsonConvert.SerializeObject(chatItem.TencentTGInfo.LeadsInfo));
                        sb.AppendLine("新增线索响应:" + response);
                        CustomLog.AddDevLog(CustomLog.LogChannel.腾讯推广智能咨询页, sb.ToString());
                        jo = null;
                        if (!string.IsNullOrEmpty(response))
                        {
                            try
                            {
                                jo = response.ToJObject(true);
                            }
                            catch
                            { }
                        }
                        else
                        {
                            message = "接口无响应";
                        }
                        if (jo != null && jo.Count > 0 && jo.ContainsKey(SystemPara.QQAdvertTGResponseResultCodeName) && jo[SystemPara.QQAdvertTGResponseResultCodeName].ToInt() == 0)
                        {
                            result = true;
                            if (jo.ContainsKey(""))
                            {
                                // Only ContainsKey is checked here, not whether the value is null,
                                // unlike HttpGetLeadsByCid. The replacement happens whenever the
                                // property name exists.
                                chatItem.TencentTGInfo.LeadsInfo = jo[""].ToObject<LeadsInfo>();
                            }
                            return new Tuple<bool, string>(result, message);
                        }
                        if (repeat || SystemPara.IsDevelopEnvironment)
                        {
                            break;
                        }
                        repeat = true;
                    }
                    result = false;
                    if (jo != null)
                    {
                        // This runs only when the last reply parsed but its code was not 0. The
                        // message is then taken from a property of that reply; with an empty or
                        // unparseable reply, message keeps the no-response text or stays empty.
                        message = jo[""].ToObjectString();
                    }
                    ErrorLog.AddLog(string.Format("新增线索失败，原字符串为:{0}", response));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "新增线索发生异常");
                message = "发生异常:" + ex.Message;
            }
            return new Tuple<bool, string>(result, message);
        }

        /// <summary>
        /// 更新线索状态
        /// </summary>
        public static Tuple<bool, string> HttpUpdateLeadsStatus(ModChatItem chatItem, ModSwtPoolSyncItem swtItem)
        {
            // Posts the chat's current LeadsInfo to the status-update endpoint, under the same
            // preconditions and retry rule as HttpAddLeads. On success the reply's object replaces
            // the local LeadsInfo. Returns (success, message), with message set only for an empty
            // reply or an exception.
            bool result = false;
            string message = string.Empty;
            try
            {
                if (chatItem != null && chatItem.AppType == EnumAppType.QQAdvert && chatItem.TencentTGInfo != null && chatItem.TencentTGInfo.LeadsInfo != null)
                {
                    bool repeat = false;
                    string url, response;
                    while (true)
                    {
                        url = SystemPara.SWT_TXTGGG_HOST + "" + chatItem.AppID + "&kfid=" + swtItem.UserID + "&ver=" + System.Windows.Forms.Application.ProductVersion.ToLower() + "&key=" + swtItem.SN;
                        response = HttpUtil.SendHttpPost(url, JsonConvert.SerializeObject(chatItem.TencentTGInfo.LeadsInfo));
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("更新线索状态请求:" + url);
                        sb.AppendLine("更新线索状态提交:" + JsonConvert.SerializeObject(chatItem.TencentTGInfo.LeadsInfo));
                        sb.AppendLine("更新线索状态响应:" + response);
                        CustomLog.AddDevLog(CustomLog.LogChannel.腾讯推广智能咨询页, sb.ToString());
                        JObject jo = null;
                        if (!string.IsNullOrEmpty(response))
                        {
                            try
                            {
                                jo = response.ToJObject(true);
                            }
                            catch
                            { }
                        }
                        else
                        {
                            message = "接口无响应";
                        }
                        // Success is judged by the result code alone; the replacement of LeadsInfo
                        // below is optional and does not affect the returned flag.
                        if (jo != null && jo.Count > 0 && jo.ContainsKey(SystemPara.QQAdvertTGResponseResultCodeName) && jo[SystemPara.QQAdvertTGResponseResultCodeName].ToInt() == 0)
                        {
                            result = true;
                            if (jo.ContainsKey(""))
                            {
                                chatItem.TencentTGInfo.LeadsInfo = jo[""].ToObject<LeadsInfo>();
                            }
                            return new Tuple<bool, string>(result, message);
                        }
                        if (repeat || SystemPara.IsDevelopEnvironment)
                        {
                            break;
                        }
                        repeat = true;
                    }
                    result = false;
                    ErrorLog.AddLog(string.Format("更新线索状态失败，原字符串为:{0}", response));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "更新线索状态发生异常");
                message = "发生异常:" + ex.Message;
            }
            return new Tuple<bool, string>(result, message);
        }

        /// <summary>
        /// 更新线索
        /// </summary>
        public static Tuple<bool, string> HttpUpdateLeads(ModChatItem chatItem, ModSwtPoolSyncItem swtItem)
        {
            // Posts the chat's current LeadsInfo as a full lead update, with the same guards,
            // development-aware retry and replacement of LeadsInfo on success as the status
            // update. Each attempt is written to the development log channel. Exceptions are
            // logged and turned into a message beginning with the exception text label.
            bool result = false;
            string message = string.Empty;
            try
            {
                if (chatItem != null && chatItem.AppType == EnumAppType.QQAdvert && chatItem.TencentTGInfo != null && chatItem.TencentTGInfo.LeadsInfo != null)
                {
                    bool repeat = false;
                    string url, response;
                    while (true)
                    {
                        url = SystemPara.SWT_TXTGGG_HOST + "" + chatItem.AppID + "&kfid=" + swtItem.UserID + "&ver=" + System.Windows.Forms.Application.ProductVersion.ToLower() + "&key=" + swtItem.SN;
                        response = HttpUtil.SendHttpPost(url, JsonConvert.SerializeObject(chatItem.TencentTGInfo.LeadsInfo));
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("更新线索请求:" + url);
                        sb.AppendLine("更新线索提交:" + JsonConvert.SerializeObject(chatItem.TencentTGInfo.LeadsInfo));
                        sb.AppendLine("更新线索响应:" + response);
                        CustomLog.AddDevLog(CustomLog.LogChannel.腾讯推广智能咨询页, sb.ToString());
                        JObject jo = null;
                        if (!string.IsNullOrEmpty(response))
                        {
                            try
                            {
                                jo = response.ToJObject(true);
                            }
                            catch
                            { }
                        }
                        else
                        {
                            message = "接口无响应";
                        }
                        if (jo != null && jo.Count > 0 && jo.ContainsKey(SystemPara.QQAdvertTGResponseResultCodeName) && jo[SystemPara.QQAdvertTGResponseResultCodeName].ToInt() == 0)
                        {
                            result = true;
                            if (jo.ContainsKey(""))
                            {
                                chatItem.TencentTGInfo.LeadsInfo = jo[""].ToObject<LeadsInfo>();
                            }
                            return new Tuple<bool, string>(result, message);
                        }
                        // As in the other lead calls, a development build gives up after one
                        // failed attempt; elsewhere the same body is posted a second time.
                        if (repeat || SystemPara.IsDevelopEnvironment)
                        {
                            break;
                        }
                        repeat = true;
                    }
                    result = false;
                    ErrorLog.AddLog(string.Format("更新线索失败，原字符串为:{0}", response));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "更新线索发生异常");
                message = "发生异常:" + ex.Message;
            }
            return new Tuple<bool, string>(result, message);
        }
        #endregion
    }
}
