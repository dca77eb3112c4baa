/*
 * Fetches notice templates from a service-centre HTTP API and pushes template messages through it
 * on behalf of one signed-in seat, held as a ModSwtPoolSyncItem. InitTemplateSendData loads the
 * definitions for thirteen fixed notice ids into the item's ServiceCenterNoticeInfoList.
 * GetModServiceCenterNotice later reads that list, and the status-change and lost-connection
 * senders only push when it returns an entry. Pushes go through SendTemplateMsg (Online route,
 * with sn) or SendTemplateMsg_Sign (OnlineSign route, with an encrypted Sign field and no sn),
 * both posting SId, Operators, Data and SendType. The static TemplateStructureList is filled on
 * the first BuildTemplateMsgInfoUrl call and is shared by every caller in the process.
 */
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 系统中特殊的方法区， 调用了 历史公告服务中心 数据方法区
    /// </summary>
    public static partial class DaoServiceCenter
    {
        #region 常量
        /// <summary>
        /// 【留言】未填写手机号
        /// </summary>
        public const string LeavePhone = "3e142b48f5ae4368829807a07adab0e6";
        /// <summary>
        /// 【留言】未填写内容
        /// </summary>
        public const string LeaveMsg = "70cfe8b9f3eb41f888b0ccf8feb333bc";
        /// <summary>
        /// 【接待】接待超时通知
        /// </summary>
        public const string ChatTimeOut = "2d4f696889b9485cb09eff0e2f3a7fbc";
        /// <summary>
        /// 【坐席】状态变化通知
        /// </summary>
        public const string SettingOperatorStatusChange = "d9ed077662f640c193b9ecc0a674dc58";
        /// <summary>
        /// 【系统】系统异常掉线通知
        /// </summary>
        public const string SettingLostConnection = "9299baa2302f456ba1c2ff6c7f95befe";
        /// <summary>
        /// 【接待】会话转接通知
        /// </summary>
        public const string ChatTransfer = "5718a4d4928c43d9a0b97f4ebf9f2fa5";
        /// <summary>
        /// 【接待】坐席请假导致自动结束会话
        /// </summary>
        public const string OperatorTimeOutLeave = "5841e90686e94aa184bfea8b7aa9b38b";
        /// <summary>
        /// 【接待】屏蔽通知
        /// </summary>
        public const string ShieldChat = "4ed449eea97a466fa98b445f1fbea102";
        /// <summary>
        /// 【接待】其他坐席继续通知
        /// </summary>
        public const string OOChat = "2df09eeb8788423d9fa785ea40380216";
        /// <summary>
        /// 【定时任务】发送暖场消息通知
        /// </summary>
        public const string SendMinGanCi = "bb72ccb20fa341399ce207a110f5a3ca";
        /// <summary>
        /// 【会话】指定机器人回答
        /// </summary>
        public const string ChatToRobot = "b5ed36042ed74a50926b65b1d00856ee";
        /// <summary>
        /// 【机器人】机器人学习通知
        /// </summary>
        public const string RobotStudy = "6ba0a45b56a34b5cb1b91e06539b41a5";

        /// <summary>
        /// 【接待】获取来源信息时
        /// </summary>
        public const string ChatGetContactInfo = "ea31c39355804182857e7c81d6bc6af0";
        #endregion

        /// <summary>
        /// 历史模版消息格式
        /// </summary>
        public static JArray TemplateStructureList;


        #region 消息模版

        /// <summary>
        /// 取模版信息
        /// </summary>
        /// <param name="swtItem"></param>
        public static void InitTemplateSendData(ModSwtPoolSyncItem swtItem)
        {
            try
            {
                // Query values are appended as they stand: orgId from SiteId, userId from UserID,
                // sn from SN.
                string url = "http://" + SystemPara.HostServiceCenter + "/api/ClientApi/Online/GetAllNoticeMsg";
                url += "?orgId=" + swtItem.SiteId;
                url += "&userId=" + swtItem.UserID;
                url += "&sn=" + swtItem.SN;

                CustomLog.AddDevLog(CustomLog.LogChannel.服务中心, "初始化模版地址：" + url);

                // The body asks for all thirteen notice ids at once, passed to ToListString with a
                // comma separator, so a single round trip loads every template this class can
                // send.
                string httpreturn = Http.HttpUtil.SendHttpPost(url, BelnoRix.ToCamelCaseJsonString(new
                {
                    Nids = BelnoRix.ToListString(new List<string>()
                    {
                        LeavePhone,
                        LeaveMsg,
                        ChatTimeOut,
                        SettingOperatorStatusChange,
                        SettingLostConnection,
                        ChatTransfer,
                        OperatorTimeOutLeave,
                        ShieldChat,
                        OOChat,
                        SendMinGanCi,
                        ChatToRobot,
                        RobotStudy,
                        ChatGetContactInfo
                    }, ",")
                }));

                CustomLog.AddDevLog(CustomLog.LogChannel.服务中心, "初始化模版返回：" + httpreturn);

                JObject jo = BelnoRix.ToJObject(httpreturn, false);
                // A reply counts as usable only when it parses to an object, its result is 0 and
                // its data is non-empty; anything else writes the raw reply to the error log and
                // leaves the list untouched.
                if (jo != null && BelnoRix.ToInt(jo["result"]) == 0 && BelnoRix.IsNotEmpty(BelnoRix.ToObjectString(jo["data"])))
                {
                    List<ModServiceCenterNoticeInfoItem> item = JsonConvert.DeserializeObject<List<ModServiceCenterNoticeInfoItem>>(BelnoRix.ToObjectString(jo["data"]));
                    // An empty or null list ends here, so no status-change notice is queued.
                    if (item == null || item.Count == 0)
                    {
                        return;
                    }
                    foreach (ModServiceCenterNoticeInfoItem item1 in item)
                    {
                        // Entries are appended to what the list already holds, so calling this
                        // twice adds a second copy of each returned notice.
                        swtItem.ServiceCenterNoticeInfoList.Add(item1);
                    }
                    // Queues a status-change notice on a background task. It sends only if the
                    // entries just added include SettingOperatorStatusChange with a receiving
                    // operator.
                    OperatorStateChange(swtItem, "初始化模版完成");
                }
                else
                {
                    ErrorLog.AddLog("初始化模版失败：" + httpreturn);
                }
            }
            catch (Exception ee)
            {
                ErrorLog.AddErrorLog(ee, "取出模版消息时异常");
            }
        }

        /// <summary>
        /// 坐席状态变化
        /// </summary>
        /// <param name="swtItem"></param>
        public static void OperatorStateChange(ModSwtPoolSyncItem swtItem, string info)
        {
            // Fire-and-forget: the caller returns at once and exceptions are caught inside the
            // task. swtItem.StateName is read when the task runs, not when this method is called.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // A null result means the seat has no usable definition for this notice, and
                    // nothing is sent.
                    var mod = GetModServiceCenterNotice(swtItem, SettingOperatorStatusChange);
                    if (mod != null)
                    {
                        JObject jo = new JObject();
                        // Example: SiteId 100, UserID "u1" and info "初始化模版完成" give
                        // "#:100&u1&初始化模版完成$". thing14 follows the same pattern but starts with
                        // "$#:", ends with the seat's StateName and has no trailing "$".
                        jo["thing34"] = "#:" + swtItem.SiteId + "&" + swtItem.UserID + "&" + info + "$";
                        jo["thing14"] = "$#:" + swtItem.SiteId + "&" + swtItem.UserID + "&" + swtItem.StateName;
                        jo["date6"] = BelnoRix.ToDateTimeFormat_YMDHMS_String(DateTime.Now);
                        // SendType 1 is the real (non-test) send. Data travels as compact JSON
                        // text inside the outer JSON body.
                        DaoServiceCenter.SendTemplateMsg(swtItem, SettingOperatorStatusChange, 1, jo.ToString(Newtonsoft.Json.Formatting.None));
                    }
                }
                catch (Exception ee)
                {
                    Codes.Common.ErrorLog.AddErrorLog(ee, "坐席状态变化");
                }
            });
        }
        /// <summary>
        /// 异常掉线及登录时被踢
        /// </summary>
        /// <param name="swtItem"></param>
        public static void ExceptionLostConnection(ModSwtPoolSyncItem swtItem, string keyword1, string remark)
        {
            try
            {
                ModServiceCenterNoticeInfoItem mod = GetModServiceCenterNotice(swtItem, SettingLostConnection);
                if (mod != null)
                {
                    // Unlike OperatorStateChange, this runs synchronously on the caller's thread
                    // and uses the signed route. swtItem.UserID is passed as the operators
                    // argument, and remark goes into thing18s.
                    DaoServiceCenter.SendTemplateMsg_Sign(swtItem, SettingLostConnection, 1, new JObject
                        {
                            ["thing34"] = "#:" + swtItem.SiteId + "&" + swtItem.UserID + "&登录账号",
                            ["thing14"] = "网络异常，" + keyword1,
                            ["date6"] = DateTime.Now.ToDateTimeFormat_YMDHMS_String(),
                            ["thing18s"] = remark,
                        }.ToString(Formatting.None), swtItem.UserID);
                }
            }
            catch (Exception ee)
            {
                Codes.Common.ErrorLog.AddErrorLog(ee, "掉线通知");
            }
        }

        /// <summary>
        /// 取出单个模版
        /// </summary>
        /// <param name="swtItem"></param>
        /// <param name="nid"></param>
        /// <returns></returns>
        public static ModServiceCenterNoticeInfoItem GetModServiceCenterNotice(ModSwtPoolSyncItem swtItem, string nid)
        {
            try
            {
                // Looks up the entry whose ID equals nid in the list that InitTemplateSendData
                // filled.
                ModServiceCenterNoticeInfoItem item = swtItem.ServiceCenterNoticeInfoList.GetItem(x => x.ID == nid);
                JObject modData;
                // Three conditions must all hold: the entry exists, it has a non-empty ID and it
                // has a non-empty ReceiveOperator. Its SendWhere must then parse to JSON with a
                // non-empty "data" member before the entry is returned.
                if (item != null && BelnoRix.IsNotEmpty(item.ID) && BelnoRix.IsNotEmpty(item.ReceiveOperator))
                {
                    modData = BelnoRix.ToJObject(item.SendWhere, false);
                    if (modData != null && BelnoRix.IsNotEmpty(BelnoRix.ToObjectString(modData["data"])))
                    {
                        return item;
                    }
                }


            }
            catch { }


            // Reached when any check fails or anything throws, because the empty catch swallows
            // all exceptions, so callers cannot tell a missing template from an error.
            return null;
        }

        /// <summary>
        /// 发送自定义模版消息
        /// </summary>
        /// <param name="swtItem"></param>
        /// <param name="nid">模版id</param>
        /// <param name="sendType">1 发送真实 2 发送测试</param>
        /// <param name="data">使用者数据</param>
        public static void SendTemplateMsg(ModSwtPoolSyncItem swtItem, string nid, int sendType, string data, string operators = "", string sid = "", string apptype = "", JArray messages = null, bool isVerificationCode = false)
        {
            try
            {
                // isVerificationCode only switches the endpoint name. The body is built the same
                // way in both cases.
                string action = "TemplatePush";
                if (isVerificationCode)
                {
                    action = "TemplatePushVerificationCode";
                }
                // sid and apptype default to empty strings, so the query still carries
                // "&sid=&apptype=" with empty values when they are not given.
                string url = "http://" + SystemPara.HostServiceCenter + "/api/ClientApi/Online/" + action
                                    + "?orgId=" + swtItem.SiteId
                                    + "&userId=" + swtItem.UserID
                                    + "&sn=" + swtItem.SN
                                    + "&sid=" + sid
                                    + "&apptype=" + apptype;
                // SId carries the notice id, Data the caller's JSON text, and SendType is 1 for a
                // real send or 2 for a test.
                JObject jp = new JObject();
                jp.Add("SId", nid);
                jp.Add("Operators", operators);
                jp.Add("Data", data);
                jp.Add("SendType", sendType);
                // ShowMess is added only when at least one message is supplied; a null or empty
                // array leaves the field out.
                if (messages != null && messages.Count() > 0)
                {
                    jp.Add("ShowMess", messages);
                }
                string jsonstr = jp.ToString(Newtonsoft.Json.Formatting.None);
                string str = HttpUtil.SendHttpPost(url, jsonstr);
                ErrorLog.AddLogOneDay(string.Format("发送自定义模版消息 url={0} 数据={1} 返回={2}", url, jsonstr, str));
                // Every call is logged with its URL, body and reply. A non-zero result is logged
                // again as a failure but not reported to the caller.
                JObject returnjo = BelnoRix.ToJObject(str, true);
                if (BelnoRix.ToInt(returnjo["result"]) != 0)
                {
                    ErrorLog.AddLog("发送自定义模版消息失败：" + str);
                }
            }
            catch (Exception ee)
            {
                Codes.Common.ErrorLog.AddErrorLog(ee, "TemplatePush");
            }
        }
        
        /// <summary>
        /// 发送自定义模版消息（带签名数据）
        /// </summary>
        /// <param name="swtItem"></param>
        /// <param name="nid">模版id</param>
        /// <param name="sendType">1 发送真实 2 发送测试</param>
        /// <param name="data">使用者数据</param>
        public static void SendTemplateMsg_Sign(ModSwtPoolSyncItem swtItem, string nid, int sendType, string data, string operators = "", string sid = "", string apptype = "", JArray messages = null, bool isVerificationCode = false)
        {
            try
            {
                string action = "TemplatePush";
                if (isVerificationCode)
                {
                    action = "TemplatePushVerificationCode";
                }
                // The signature input is SiteId, UserID and data joined by "###", encrypted with
                // SystemPara.EncryptKey. Example: site 100, user "u1" and data "{}" encrypt
                // "100###u1###{}".
                string base64 = Common.SwtHost.LREncrypt.Encrypt(swtItem.SiteId + "###" + swtItem.UserID + "###" + data, SystemPara.EncryptKey);
                // This goes to the OnlineSign route and, unlike SendTemplateMsg, leaves out sn;
                // the Sign field in the body is sent in its place.
                string url = "http://" + SystemPara.HostServiceCenter + "/api/ClientApi/OnlineSign/" + action
                                    + "?orgId=" + swtItem.SiteId
                                    + "&userId=" + swtItem.UserID
                                    + "&sid=" + sid
                                    + "&apptype=" + apptype;
                JObject jp = new JObject();
                jp.Add("Sign", base64);
                jp.Add("SId", nid);
                jp.Add("Operators", operators);
                jp.Add("Data", data);
                jp.Add("SendType", sendType);
                if (messages != null && messages.Count() > 0)
                {
                    jp.Add("ShowMess", messages);
                }
                string jsonstr = jp.ToString(Newtonsoft.Json.Formatting.None);
                string returnstr = HttpUtil.SendHttpPost(url, jsonstr);
                ErrorLog.AddLogOneDay(string.Format("发送自定义模版消息 url={0} 数据={1} 返回={2}", url, jsonstr, returnstr));
                JObject returnjo = BelnoRix.ToJObject(returnstr, true);
                if (BelnoRix.ToInt(returnjo["result"]) != 0)
                {
                    ErrorLog.AddLog("发送自定义模版消息失败：" + returnstr);
                }
            }
            catch (Exception ee)
            {
                Codes.Common.ErrorLog.AddErrorLog(ee, "TemplatePush");
            }
        }

        /// <summary>
        /// 返回详情的访问地址 
        /// </summary>
        /// <param name="nid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string BuildTemplateMsgInfoUrl(string nid, string data)
        {
            try
            {
                // The first call parses the embedded JSON into the shared static list, and later
                // calls reuse it.
                if (DaoServiceCenter.TemplateStructureList == null)
                {
                    // A single entry whose SendWhere is itself a JSON string that maps placeholder
                    // keys (thing1, number2, time6 and others) to display values. The time6 value
                    // is an HTML anchor containing ##…## tokens.
                    string info = "[{ \"SId\": \"36eebb1bc5b64f10b080de8932361c11\", \"SendWhere\": \"{\\\"thing1\\\":\\\"【商机信息】\\\",\\\"number2\\\":95,\\\"thing3\\\":\\\"西虹市首富成龙大哥\\\",\\\"thing7\\\":\\\"2023-12-12 12:21:11\\\",\\\"thing4\\\":\\\"让飞1级\\\",\\\"thing8\\\":\\\"\\\",\\\"thing5\\\":\\\"运动，品牌耐克\\\",\\\"time6\\\":\\\"<a style=\\\\\\\"color:#0369a1\\\\\\\" target=\\\\\\\"_blank\\\\\\\" href=\\\\\\\"http://203.0.113.10?SiteId=##SiteId##&OperatorFrom=##OperatorFrom##&ExactPara=##ExactPara##\\\\\\\">点击加入群聊</a>\\\"}\" }]";

                    DaoServiceCenter.TemplateStructureList = Newtonsoft.Json.JsonConvert.DeserializeObject<JArray>(info);
                }

                string returnUrl = "";
                // If nid matches no SId, data stays unchanged and no url parameter is added.
                var item = DaoServiceCenter.TemplateStructureList.Where(x => x["SId"].ToString() == nid).FirstOrDefault();
                if (item != null)
                {
                    JObject jd = (JObject)JObject.Parse(item["SendWhere"].ToString());
                    if (jd != null)
                    {
                        foreach (var jp in jd.Properties())
                        {
                            // time6 is the only key whose value is also kept as the link for the
                            // url parameter.
                            bool isUrl = jp.Name == "time6";
                            if (isUrl)
                                returnUrl = jp.Value.ToString();
                            // Plain string replace swaps every occurrence of the key name anywhere
                            // in data, not just JSON keys. For example, data {"thing1":"a"}
                            // becomes {"【商机信息】":"a"}.
                            data = data.Replace(jp.Name, jp.Value.ToString());
                        }
                    }
                }

                string return_url = "http://" + SystemPara.HostServiceCenter + "/api/ClientApi/Online/GoToDetailInfoWithMsg";
                // The rewritten data is URL-encoded into msgText. The time6 link is appended as it
                // stands, and only when one was found.
                return_url += "?msgText=" + System.Web.HttpUtility.UrlEncode(data);
                if (!string.IsNullOrEmpty(returnUrl))
                {
                    return_url += "&url=" + returnUrl;
                }


                return return_url;
            }
            catch (Exception ee)
            {
                Codes.Common.ErrorLog.AddErrorLog(ee, "返回详情的访问地址");
                // Any exception yields an empty string rather than a URL.
                return "";
            }
        }



        #region 特殊业务 发送模版的方法
        /// <summary>
        /// 发送模版消息的 ： 其他坐席继续处理
        /// </summary>
        /// <param name="swtItem"></param>
        /// <param name="nid">公告id</param>
        /// <param name="data">模版数据内容</param>
        /// <param name="isTest">是否测试消息 true 则是测试消息 发送给个人</param>
        public static void SendOthersTemplate(ModSwtPoolSyncItem swtItem, string nid, string data, bool isTest = false, bool isVerificationCode = false)
        {
            try
            {
                // A null seat or an empty notice id sends nothing.
                if (swtItem == null || BelnoRix.IsEmpty(nid))
                {
                    return;
                }
                // Only the lost-connection notice goes through the signed route; every other nid
                // uses the plain one. isTest maps to SendType 2, otherwise 1.
                if (nid == SettingLostConnection)
                {
                    SendTemplateMsg_Sign(swtItem, nid, (isTest == true ? (int)2 : (int)1), data,"","","",null, isVerificationCode);
                    return;
                }
                SendTemplateMsg(swtItem, nid, (isTest == true ? (int)2 : (int)1), data,"","","",null, isVerificationCode);


            }
            catch (Exception ee)
            {
                Codes.Common.ErrorLog.AddErrorLog(ee, "发送模版消息的 其他坐席继续处理");
            }
        }

        /// <summary>
        /// 发送获取来源的模版消息 
        /// 只通知本人接待、且在本次登录后的会话
        /// </summary>
        /// <param name="swtItem"></param>
        /// <param name="chatItem"></param>
        /// <param name="kind"></param>
        /// <param name="sessionId"></param>
        /// <param name="text"></param>
        /// <param name="time"></param>
        public static void SendChatGetContactInfoNotice(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, int kind, string sessionId, string text, DateTime time)
        {
            // Only chats handled by this seat and timed at or after SiteLoginTime are notified; a
            // time equal to SiteLoginTime still passes. These checks run outside the try, so they
            // are not covered by the catch below.
            if (!chatItem.IsChatWithMe() || time < swtItem.SiteLoginTime)
            {
                return;
            }
            // The ChatGetContactInfo notice id is used as SId directly, with no
            // GetModServiceCenterNotice check like the one in the status and lost-connection
            // senders.
            string receive = ChatGetContactInfo;
            try
            {
                string action = "TemplatePush";
                // This builds the same URL shape as SendTemplateMsg, but takes sid and apptype
                // from the chat. The action is always TemplatePush and there is no
                // verification-code variant.
                string url = string.Format("http://{0}/api/ClientApi/Online/{1}?orgId={2}&userId={3}&sn={4}&sid={5}&apptype={6}", SystemPara.HostServiceCenter, action, swtItem.SiteId, swtItem.UserID, swtItem.SN, chatItem.SessionID, chatItem.AppType);
                JObject jsonObj = new JObject();
                jsonObj["thing34"] = "获取来源量信息";
                jsonObj["thing1"] = chatItem.GetCName();
                jsonObj["thing2"] = text;
                // Three labelled lines (app, visitor, operator), each ending with
                // Environment.NewLine, so the text ends with a trailing newline.
                jsonObj["thing18s"] = "应用：" + chatItem.AppID + Environment.NewLine + "访客：" + chatItem.SwtVisitorInfo.VisitorID + Environment.NewLine + "坐席：" + chatItem.Operator + Environment.NewLine;
                string data = jsonObj.ToString(Newtonsoft.Json.Formatting.None);
                JObject jsonChat = new JObject();
                jsonChat.Add("SId", receive);
                jsonChat.Add("Operators", "");
                jsonChat.Add("Data", data);
                // Operators is empty and SendType is fixed at 1, so this notice is never sent as a
                // test.
                jsonChat.Add("SendType", 1);
                string jsonstr = jsonChat.ToString(Newtonsoft.Json.Formatting.None);
                string httpReturn = HttpUtil.SendHttpPost(url, jsonstr);
                ErrorLog.AddLogOneDay(string.Format("获取来源量信息 url={0} 数据={1} 返回={2}", url, jsonstr, httpReturn));
                JObject returnjo = BelnoRix.ToJObject(httpReturn, true);
                if (BelnoRix.ToInt(returnjo["result"]) != 0)
                {
                    ErrorLog.AddLog("获取来源量信息失败：" + httpReturn);
                }
            }
            catch (Exception ee)
            {
                Codes.Common.ErrorLog.AddErrorLog(ee, "发送获取来源的模版消息");
            }
        }
        #endregion
        #endregion

    }
}

namespace EllaTec.Codes.Dal
{
    public static partial class DaoServiceCenter
    {
        /// <summary>
        /// Keeps one service-centre notice log (CommonTask.10 AddServiceCenterNoticeLog: Nid, NoticeType, Time, Data) in the
        /// service-centre log channel, as JSON. It stood in no piece.
        /// </summary>
        public static void AddModServiceCenterNoticeLog(ModServiceCenterNoticeLog mod)
        {
            try
            {
                // A null log entry is ignored. Serialization or logging errors are caught and
                // written to the error log instead.
                if (mod == null) return;
                CustomLog.AddLog(CustomLog.LogChannel.服务中心, JsonConvert.SerializeObject(mod));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoServiceCenter.AddModServiceCenterNoticeLog");
            }
        }

        /// <summary>
        /// The seat that sends the archive-keeping template messages (frmMain.12 SendOthersTemplate): the first seat signed in,
        /// null when none is. It stood in no piece.
        /// </summary>
        public static ModSwtPoolSyncItem getZoosSwitchForArchiveKeeping()
        {
            // Returns the element at index 0 of the list snapshot, or null when the list is empty.
            // This method has no try block, so an exception from GetList reaches the caller.
            List<ModSwtPoolSyncItem> list = AsApplication.SwtTaskList.GetList();
            return list.Count > 0 ? list[0] : null;
        }
    }
}
