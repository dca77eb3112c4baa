/*
 * Builds card messages for a chat session and sends them to a card service.
 * SendBaiduZhiNengTiRobotCSCardInfoAsync resolves the session's chat and site pool item, then
 * picks a phone, a title and a WeChat id from the site settings. It collects these with visitor
 * and agent fields as wwHttp post keys, writes them into one quoted key/value string with a
 * generated CardId, posts that to a card view page and returns the "output" value of the reply.
 * SendCardMsgByServer checks its ids, signs the fields with an MD5 over a timestamped,
 * separator-joined string, and makes at most two attempts. Both methods catch exceptions, write
 * them to ErrorLog and return status text instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoBdtgServer
    {        
        /// <summary>
        /// 发送百度智能体机器人CS卡片消息
        /// </summary>
        public static string SendBaiduZhiNengTiRobotCSCardInfoAsync(string sessionId)
        {
            // 获取放行需要使用的参数
            ModChatItem chatItem = null;
            ModSwtPoolSyncItem swtSyncPoolItem = null;
            LrCommonHelper.VerifyChatAndSite(sessionId, out chatItem, out swtSyncPoolItem);

            // Callers get a status string rather than an exception when the session or its site
            // item cannot be resolved.
            if (chatItem == null || swtSyncPoolItem == null)
            {
                return "chatItem=null or swtSyncPoolItem == null";
            }
            string mobile = string.Empty;
            string sTitle = string.Empty;
            string sWeixin = (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.DefaultWeiXinNum);
            // mobileNumText starts as the default WeChat id, and only the else branch below
            // replaces it. So in the first branch solutionNo carries the default id even when
            // "wechat" carries the agent's own id.
            string mobileNumText = sWeixin;
            // The first branch runs when the OpmChatNoReplyTransfered setting is "0" or the agent
            // has no phone. Then mobile stays empty, a fixed title is used, and WeChat prefers the
            // agent's id over the default. Otherwise the agent's phone, the configured notice
            // title and the agent's WeChat id are used, even if that id is empty.
            if ((string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.OpmChatNoReplyTransfered) == "0" || string.IsNullOrEmpty((string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserPhoneNum)))
            {
				// 未设置转移后不联系用户的提醒
                mobile = string.Empty;
                sTitle = "请通过您的坐席号联系我哦~";
                sWeixin = string.IsNullOrEmpty((string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserWeiXinNum)) ? (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.DefaultWeiXinNum) : (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserWeiXinNum);
            }
            else
            {
                mobile = (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserPhoneNum);
                sTitle = (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.OpmChatNoReplyTransferedNotice);
                sWeixin = (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserWeiXinNum);
                mobileNumText = sWeixin;
            }
            string csMsgHtmlCode = string.Empty;
            string sResultText = string.Empty;
            try
            {
                wwHttp http = new wwHttp();

                //先获取当前客服设置的微信二维码，如果客服没有设置接待微信二维码，则获取默认的微信二维码，没有就隐藏相关参数。
                
                string mobileExist = (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.DefaultPhoneNum);
                string mobileExist2 = (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserPhoneNum);
                string sWeixinExist = (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.DefaultWeiXinNum);
                string sWeixinExist2 = (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserWeiXinNum);

                // showPhone is "Y" when either the default or the agent phone is set, whether or
                // not mobile was filled above. For example, with only a default phone, showPhone
                // is "Y" and mobile is empty.
                http.AddPostKey("showPhone", (string.IsNullOrEmpty(mobileExist) && string.IsNullOrEmpty(mobileExist2)) ? "N" : "Y");
                http.AddPostKey("mobile", mobile); //具体业务主体相关的号码
                // WeChat is hidden only when both the default and the agent ids are empty.
                // Otherwise the QR code prefers the agent's image and falls back to the default
                // one, which may itself be empty.
                if (string.IsNullOrEmpty(sWeixinExist) && string.IsNullOrEmpty(sWeixinExist2))   // 如果都为空，则自动隐藏
                {
                    http.AddPostKey("showWeChat", "N");
                    http.AddPostKey("weChatQRCodeUrl", "");
                }
                else
                {
                    http.AddPostKey("showWeChat", "Y");
                    string imgCodeWeChat = (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserWeiXinQRCode);
                    if (string.IsNullOrEmpty(imgCodeWeChat))
                    {
                        imgCodeWeChat = (string)swtSyncPoolItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.DefaultWeiXinQRCode);
                    }
                    http.AddPostKey("weChatQRCodeUrl", imgCodeWeChat);
                }
                http.AddPostKey("wechat", sWeixin);//具体业务主体相关的微信号
                http.AddPostKey("VisitorPhoneNumber", chatItem.SwtVisitorInfo.VisitorPhoneNumber); //接待用户手机号
                http.AddPostKey("VisitorWechtatId", chatItem.SwtVisitorInfo.VisitorWechtatId); //接待用户微信
                http.AddPostKey("VisitorQQId", chatItem.SwtVisitorInfo.VisitorQQId); //接待用户QQ
                http.AddPostKey("solutionNo", mobileNumText);  //向VOC对外展示的统一业务号码
                http.AddPostKey("serviceTime", DailyWorkTimeSettingManager.GetWorkTimeDescription());
                http.AddPostKey("averageQueueWaitTime", chatItem.AvergeWaittingTime);    // 人工客服平均接待时长
                http.AddPostKey("visitorSid", chatItem.SwtVisitorInfo.VisitorSid);    // 用户id
                http.AddPostKey("ksuId", chatItem.ChannelItemCustomerService.KsuId);    // 客服id
                http.AddPostKey("ksuName", chatItem.ChannelItemCustomerService.KsuName);    // 客服名
                http.AddPostKey("fromUrl", chatItem.CurrentFrom);    // 来源
                http.AddPostKey("visitorIp", chatItem.SwtVisitorInfo.IpInfo);    // 用户ip
                http.AddPostKey("visitTimes", chatItem.SwtVisitorInfo.VisitTimes);    // 访问次数
                http.AddPostKey("departmentName", ConfigHelper.GetConfigString("AwnUnitName"));  // 部门名称，不同客户进行修改
                http.AddPostKey("mediaId", ConfigHelper.GetConfigString("BaiduMediaId"));  // 业务类型，不同客户进行修改
                http.AddPostKey("tduId", chatItem.ChannelItemCustomerService.TduId);    //坐席工号  
                http.AddPostKey("serialNo", chatItem.ChannelItemCustomerService.SerialNo);    //订单ID
                http.AddPostKey("branchClusterId", chatItem.ChannelItemCustomerService.BranchClusterId);    //树组id
                http.AddPostKey("suid", chatItem.ChannelItemCustomerService.Suid);    //交流id

                http.AddPostKey("title", sTitle);
                // csMsgHtmlCode is never assigned after its declaration, so content is always
                // posted as an empty string.
                http.AddPostKey("content", csMsgHtmlCode);
                // The fixed "N" is posted for the showCShuihua flag.
                string sShowCShuihua = "N";
                http.AddPostKey("showCShuihua", sShowCShuihua);

                // CardId is the message domain, an underscore and the current tick count, so cards
                // built in different ticks get different ids.
                long ticks1 = DateTime.Now.Ticks;
                string totalParams = "{'CardId':'" + PeldetraManager.peldetraKFMsgDomain + "_" + ticks1 + "',";
                // Each post key is appended as 'key':'value', in the order the keys were added,
                // with the values inserted as they are.
                foreach (KeyValuePair<string, string> kvp in http.GetHtmlParaList())
                {
                    totalParams += "'" + kvp.Key + "':'" + kvp.Value + "',";
                }
                // Trim removes the trailing comma left by the loop. With one key a=b this gives
                // {'CardId':'D_123','a':'b'}, where D is the domain and 123 the ticks.
                totalParams = totalParams.Trim(',') + "}";

                // The assembled string is passed as the body. The "output" value is then taken
                // from the reply and written to the log.
                string outPut = http.GetResponseByPost("/LrOnline/Page/CardHtmlView/BaChuanApiCardHtmlViewMsgForBdtgHfAiHandle.aspx", totalParams);

                sResultText = (string)http.GetValueInHtmlResponseByKey("output", outPut);
                LrCommonHelper.MyWrite(sResultText);
            }
            catch (Exception e)
            {
                // Any failure while building or posting is logged, and "error" is returned in
                // place of the card result.
                ErrorLog.AddErrorLog(e, "DaoBdtgServer//SendBaiduZhiNengTiRobotCSCardInfoAsync");
                sResultText = "error";
            }
            return sResultText;
        }

        /// <summary>
        /// 发送带签名的卡片消息，失败时重试一次
        /// </summary>
        private static string SendCardMsgByServer(string accountId, string remark, string visitorId, string sessionId, string title, string content, object cardType, string siteId)
        {
            string sResultText = string.Empty;
            try
            {
                // accountId, visitorId and sessionId must be non-empty. siteId is not checked here
                // but is used in the pool lookup below.
                if (string.IsNullOrEmpty(accountId) || string.IsNullOrEmpty(visitorId) || string.IsNullOrEmpty(sessionId))
                {
                    return "para error";
                }
                ModSwtPoolSyncItem swtSyncPoolItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.GetItem(accountId, siteId);
                if (swtSyncPoolItem == null)
                {
                    return "para error";
                }
                // The log text is built once before the loop and is only written when the site
                // item has IsDebug set.
                StringBuilder sbLog = new StringBuilder();
                sbLog.AppendFormat("accountId:{0} visitorId:{1} sessionId:{2} title:{3} content:{4} cardType:{5} siteId:{6} remark:{7}", new object[] { accountId, visitorId, sessionId, title, content, cardType, siteId, remark });

                // isRetried limits the loop to two passes. A failed first pass sets it, and a
                // failed second pass breaks out.
                bool isRetried = false;
                while (true)
                {
                    // A new wwHttp object is created on each pass, so post keys from the failed
                    // attempt are not carried into the retry.
                    wwHttp http = new wwHttp();
                    http.KeepAlive = true;
                    http.RetryTimes = 2;
                    http.Timeout = 5;
                    http.AddPostKey("msgType", "");
                    http.AddPostKey("accountId", accountId);
                    http.AddPostKey("visitorId", visitorId);
                    http.AddPostKey("sessionId", sessionId);
                    http.AddPostKey("title", title);
                    http.AddPostKey("content", content);
                    http.AddPostKey("cardType", Convert.ToString(cardType));
                    http.AddPostKey("siteId", siteId);
                    http.AddPostKey("clientId", LrCommonHelper.GetClientId().ToLower());

                    long ticks = DateTime.Now.Ticks;
                    char separator = '\u0015';
                    StringBuilder sbSign = new StringBuilder();
                    // The signed string starts with ticks + 10, while the URL's t parameter
                    // carries ticks itself. A receiver rebuilding the signature from t has to add
                    // the same 10.
                    sbSign.Append(ticks + 10L).Append(separator)
                        .Append(accountId).Append(separator)
                        .Append(visitorId).Append(separator)
                        .Append(sessionId).Append(separator)
                        .Append(title).Append(separator)
                        .Append(content).Append(separator)
                        .Append(Convert.ToString(cardType)).Append(separator)
                        .Append(siteId).Append(separator)
                        .Append(LrCommonHelper.GetClientId().ToLower()).Append(separator);
                    // The MD5 hex is lowercased, and clientId is lowercased both here and in the
                    // post key. The signature is therefore the same whatever case GetClientId
                    // returns.
                    string url = string.Format("{0}?t={1}&sign={2}", PeldetraManager.peldetraKFMsgDomain, ticks, LrEncryStrHelper.GetMd5(sbSign.ToString()).ToLower());

                    string response = (string)http.GetResponse(url);
                    // On success the reply's "output" value is returned at once, and the debug log
                    // is written first when IsDebug is on.
                    if (!http.Error)
                    {
                        if (swtSyncPoolItem.IsDebug)
                        {
                            LrCommonHelper.SysWrite(string.Format("url:{0}\r\nresponse:{1}\r\nisError:{2}\r\nerror:{3}\r\n{4}", new object[] { url, response, http.Error, http.ErrorMsg, sbLog.ToString() }));
                        }
                        return (string)http.GetValueInHtmlResponseByKey("output", Convert.ToString(response));
                    }
                    // After a failed second pass the method logs in debug mode and leaves the loop
                    // with "error" as its result.
                    if (isRetried)
                    {
                        if (swtSyncPoolItem.IsDebug)
                        {
                            LrCommonHelper.SysWrite(string.Format("url:{0}\r\nresponse:{1}\r\nisError:{2}\r\nerror:{3}\r\n{4}", new object[] { url, response, http.Error, http.ErrorMsg, sbLog.ToString() }));
                        }
                        break;
                    }
                    isRetried = true;
                }
                sResultText = "error";
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoBdtgServer//SendCardMsgByServer");
                sResultText = "chatItem=null or swtSyncPoolItem == null";
            }
            return sResultText;
        }
    }

}
