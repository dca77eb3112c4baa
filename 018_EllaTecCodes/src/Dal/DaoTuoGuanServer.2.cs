/*
 * Turns one incoming visitor chat message into hosted-robot requests and also pulls robot reply
 * lists from the hosting server for display. SendMsgToTuoGuanRobotEntrance copies the visitor
 * fields from chatItem into a ModTuoGuanRobotAutoMsg and applies several early-exit rules based on
 * settings. It then fills task fields in one of three shapes, chosen by app type (WKB, LKB or
 * other), saves client info and posts the same object to up to three configured endpoints. The two
 * command methods fetch rows from the default server, hand them to a display thread, and then run
 * CommandReform at most once per AsyncProcData, guarded by its result fields.
 */
using System;
using System.Linq;
using System.Text;
using EllaTec;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.Runtime.Serialization.Json;

namespace EllaTec.Codes.Dal
{
    public partial class DaoTuoGuanServer
    {
        /// <summary>
        /// 将消息记录到游客缓存，并准备等待发送到平台信息；
        /// 如果访客最后发言超过了规则设置时间，则不再托管
        /// </summary>
        /// <param name="obj"></param>
        public static void SendMsgToTuoGuanRobotEntrance(object obj)
        {

            // A null or wrongly typed argument ends the call silently, with nothing logged or
            // sent.
            if (obj == null || !(obj is ModTuoGuanRobotEntranceParasModel))
                return;


            var apd = obj as ModTuoGuanRobotEntranceParasModel;


            //判断是否为语音消息，是则发送用户语音转文字的信息；
            var waitSendMsg = apd.WaitSendTXT;

            // For an audio record, the text to send is replaced by what DaoChatRecord returns for
            // the voice message, and the original WaitSendTXT is passed in as the fallback value.
            // Every later use of waitSendMsg sees this replaced text, but the mobile payload
            // further down reads chatItem.vMessage directly.
            if (PeldetraManager.IsAudioRecord(apd.chatItem))
            {
                var thisChatRecordBll = new DaoChatRecord();
                waitSendMsg = thisChatRecordBll.GetRecordUserAudioBeUsedMsg(apd.chatItem, waitSendMsg);
            }


            //待发送到托管服务器的信息
            ModTuoGuanRobotAutoMsg waitSendMsgInfo = new ModTuoGuanRobotAutoMsg();

            // pIP, sID and vID together identify the conversation. The same three values key the
            // chat lookup, the WeChat polling and every outgoing payload below.
            waitSendMsgInfo.pIP = apd.chatItem.pIP.ToString();
            waitSendMsgInfo.sID = apd.chatItem.sID;
            waitSendMsgInfo.vID = apd.chatItem.vID;
            waitSendMsgInfo.vName = apd.chatItem.vName;
            waitSendMsgInfo.vName = apd.chatItem.vName;
            // A null vSource becomes an empty string here, so TSource, which is copied from it
            // later, is never null.
            waitSendMsgInfo.vSource = apd.chatItem.vSource ?? "";
            waitSendMsgInfo.vArea = apd.chatItem.vArea;
            waitSendMsgInfo.vTel = apd.chatItem.vTel;
            waitSendMsgInfo.vWechat = apd.chatItem.vWechat;
            waitSendMsgInfo.vMobile = apd.chatItem.vMobile;
            waitSendMsgInfo.vQQ = apd.chatItem.vQQ;
            waitSendMsgInfo.vEmail = apd.chatItem.vEmail;
            waitSendMsgInfo.vAge = apd.chatItem.vAge;
            waitSendMsgInfo.vSex = apd.chatItem.vSex;
            waitSendMsgInfo.vHeader = apd.chatItem.vHeader;
            waitSendMsgInfo.vFirstContent = apd.chatItem.vFirstContent;
            waitSendMsgInfo.vStartUrl = apd.chatItem.vStartUrl;
            waitSendMsgInfo.vSourceTitle = apd.chatItem.vSourceTitle;
            waitSendMsgInfo.vSourceUrl = apd.chatItem.vSourceUrl;
            // The IP comes from Dao360Server.GetClientRealIP, not from chatItem.vIP. The mobile
            // payload below still uses the raw chatItem.vIP.
            waitSendMsgInfo.vIP = Dao360Server.GetClientRealIP(apd.chatItem);
            waitSendMsgInfo.vLocalUrl = apd.chatItem.vLocalUrl;
            waitSendMsgInfo.vRemark = apd.chatItem.vRemark;
            waitSendMsgInfo.vKeyWord = apd.chatItem.vKeyWord;
            waitSendMsgInfo.vUserAgent = apd.chatItem.vUserAgent;
            waitSendMsgInfo.vFirstTime = apd.chatItem.vFirstTime;
            // The timestamp is derived by the chat item itself from its first-visit time,
            // alongside the raw vFirstTime string copied above.
            waitSendMsgInfo.vFirstTimestamp = apd.chatItem.GetVFirstTimeDateTimestamp();

            // The real-receive flag is also sent to the mobile endpoint as is_jieshou, as 1 or 0.
            waitSendMsgInfo.CurrentVisitorRecvIsReal = apd.chatItem.CurrentVisitorRecvIsReal;



            //判断是否是微客宝请求调用的情况；
            bool isQueryFromWKBReq = apd.chatItem.GetAppType() == EllaTec.Codes.Model.Enum.EnumAppType.WKB;

            //判断是否是来客宝请求调用的情况；
            bool isQueryFromLKBReq = apd.chatItem.GetAppType() == EllaTec.Codes.Model.Enum.EnumAppType.LKB;



            //判断是驼工具否启用多客服分配访客逻辑；
            if (PeldetraManager.IsTuoGestEnableMultiKefuDistribution())
            {

                // In multi-customer-service distribution mode, the visitor's history is loaded by
                // matching pIP, sID and vID, with 100 and true passed to GetMore.
                var chatIdentification = EllaTec.Codes.Model.Mod.ModChatIdentification.GetInstance(apd.chatItem);
                var chatItemBllForMutliKefuCount = new Dao360ChatItem();

                var chatList = chatItemBllForMutliKefuCount.GetMore(100, xx => xx.pIP == chatIdentification.pIP && xx.sID == chatIdentification.sID && xx.vID == chatIdentification.vID, true);



                // A record counts as "not mine" when its sName is null, blank, or differs after
                // trimming from the admin name the request was made for. The null and blank tests
                // come first, so the final Trim never runs on a null sName.
                var objNotMineKefuList = chatList.Where(xx => xx.sName == null || (xx.sName != null && xx.sName.Trim().Equals("")) || xx.sName.Trim() != apd.swtItem.AdminName.Trim());


                //判断是否有未接待的托管消息
                var objNotRecievedTuoGuaanMsgList = chatList.Where(xx => xx.vMessage != null);

                var chatRecordBll = new DaoChatRecord();

                // The latest chat record is used only for its RecordDateTime, which feeds the
                // elapsed-time rule below.
                var chatRecordLastItem = chatRecordBll.GetTopOneInfoByItemAsBetterLevelFirst(apd.chatItem);



                // Elapsed time since the latest record is compared against a fixed 12 seconds. For
                // example, a record from 15 seconds ago gives 15 >= 12, so bReachTheTimeMinval is
                // true.
                TimeSpan TimeSpanSub = (DateTime.Now - chatRecordLastItem.RecordDateTime);
                bool bReachTheTimeMinval = TimeSpanSub.TotalSeconds >= 12;



                // Hosting stops if any one of three rules holds, and a setting of 0 disables its
                // rule. Rule one: interval setting 3 with 4 "not mine" records gives 4 >= 3 and
                // returns. Rule two: limit 20 with 21 records holding a vMessage gives 21 > 20 and
                // returns. Rule three checks its setting only for being nonzero, then applies the
                // fixed 12-second test.
                if (///判断是否是别的访客
                    ///当两项数据同时都有值，并且兼职妇于 权重模式最后用户的个数，
                    (chatList.Count > 0 &&
                    objNotMineKefuList.Count() > 0
                    && PeldetraManager.TuoGuanRobotMultiKefuRightRecvModeUseEnableTimeInterval != 0
                    && objNotMineKefuList.Count() >= PeldetraManager.TuoGuanRobotMultiKefuRightRecvModeUseEnableTimeInterval
                    )
                    ||///判断是否此访客，托管未接待的消息超过阀值20个
                    (objNotRecievedTuoGuaanMsgList.Count() > 0
                        && PeldetraManager.TuoGuanRobotDoNotReceNumberMaxVal!=0 
                        && objNotRecievedTuoGuaanMsgList.Count() > PeldetraManager.TuoGuanRobotDoNotReceNumberMaxVal )
                    ||///判断是否时间间隔，超过客户最大值，而仍没有回访；；设置为0，代表不会触发该规则
                    (PeldetraManager.TuoGuanRobotMultiKefuRightRecvModeLastCustomerMsgTimeIntervalMinValForNowTime != 0 && bReachTheTimeMinval)
                    )
                {
                  return;
                }

            }




            //判断当前访客接待客服等于，请求托管时指定的客户名称~
            if (PeldetraManager.IsTuoGuanSingleRobotMode() == false && PeldetraManager.IsTuoGuanMultiRobotMode())
            {
                // In multi-robot mode, when single-robot mode is off, only the customer-service
                // account named in the request may host. Any other receiver makes the method
                // return before anything is saved or posted.
                if (apd.chatItem.SReceiveID != apd.swtItem.AdminName)
                {
                    return;
                }
            }




            // chatToken comes from one of two sources depending on the Java API setting. It ends
            // up in Token on the WKB path and in TaskGuid on the LKB and default paths.
            string chatToken = "";

            if (PeldetraManager.IsEnabledUse3604JAVAAPIProcess())
            {
                //判断是否是新创建的访客来进入的访客，如果是，则直接返回不考虑发送托管了
                string newChatRelChatId = DaoSoGouTGServer.GetLastestChatRelInfoNewChatIdFromCache(waitSendMsgInfo.pIP, waitSendMsgInfo.sID.ToString(), waitSendMsgInfo.vID.ToString());

                // With the Java API on, a non-empty cached new chat id means the visitor entered a
                // freshly created chat. If the merge setting is also enabled, the message is
                // dropped here.
                if (newChatRelChatId != "" && PeldetraManager.IsEnabledCustomerChatCreateMergeSettingEnable())
                {
                    return;
                }

                //直接获取厂家的Token
                chatToken = apd.swtItem.SendMsgAccessToken;

            }
            else
            {
                chatToken = EllaTec.Codes.Common.PeldetraManager.GetTuoGuanManagerAuthToken();
            }




            // Exactly one of three branches fills the task fields. WKB and LKB are tested in that
            // order, and every other app type falls to the last branch.
            if (isQueryFromWKBReq)
            {
                //蔚客宝请求的知识库设置，可以指定是哪个知识库到本软件处理

                //指定使用哪个知识库
                waitSendMsgInfo.Msg = waitSendMsg;
                // The task id is 6, or 7 when the contact-us and invite-us setting is on. The same
                // setting also turns on the WeChat polling at the end of this branch.
                waitSendMsgInfo.TaskID = 6;
                if (PeldetraManager.IsTuoGuanSaveContactUsAndInviteUsInfo)
                {
                    waitSendMsgInfo.TaskID = 7;
                }

                waitSendMsgInfo.TaskCmdType = 4;

                waitSendMsgInfo.Token = chatToken;
                waitSendMsgInfo.TSource = waitSendMsgInfo.vSource;
                waitSendMsgInfo.Guid = Guid.NewGuid().ToString("N");

                waitSendMsgInfo.TResend = 0;
                waitSendMsgInfo.ThttpType = 0;

                // On this path TaskCmd and TaskData stay unset, and the message text travels in
                // Msg instead.
                waitSendMsgInfo.TgetWebJsonParas = "";



                //使用3604JA的API来代替处理

                if (PeldetraManager.IsEnabledUse3604JAVAAPIProcess())
                {


                    // A login token is fetched and stored on saveInfo. The first post below is
                    // nevertheless sent with token set to null.
                    string newToken = EllaTec.Codes.Common.WebApi.GetLoginInfo().token;

                    //匹配请求关于本次咨询访客信息的参数
                    var saveInfo = new DaoTuoGuanRobotService.ClientInfoServerAPISaveParamsModel();

                    // The same ServerLoginAccount app setting fills both userId and user_id.
                    saveInfo.userId = PeldetraManager.GetAppSetting("ServerLoginAccount");
                    saveInfo.token = newToken;
                    saveInfo.user_id = PeldetraManager.GetAppSetting("ServerLoginAccount");

                    saveInfo.request_Source = waitSendMsgInfo.vSource;
                    saveInfo.request_System = waitSendMsgInfo.vName;
                    saveInfo.request_Area = waitSendMsgInfo.vArea;
                    saveInfo.request_Email = waitSendMsgInfo.vEmail;
                    saveInfo.request_ExtraData = waitSendMsgInfo.vKeyWord;
                    saveInfo.request_Page = waitSendMsgInfo.vLocalUrl;
                    saveInfo.request_PageRefer = waitSendMsgInfo.vRemark;
                    saveInfo.request_Tel = waitSendMsgInfo.vTel;
                    saveInfo.request_Name = waitSendMsgInfo.vName;
                    saveInfo.request_age = waitSendMsgInfo.vAge;
                    saveInfo.request_Sex = waitSendMsgInfo.vSex;
                    try
                    {
                        // If NanoTime throws, the empty catch leaves request_firstConsultTime at
                        // its default value and the save still proceeds.
                        saveInfo.request_firstConsultTime = TimestampHelper.NanoTime();
                    }
                    catch
                    {

                    }

                    saveInfo.request_IP = waitSendMsgInfo.vIP;
                    saveInfo.request_MobilePhone = waitSendMsgInfo.vMobile;
                    saveInfo.request_keyWord = waitSendMsgInfo.vKeyWord;
                    saveInfo.request_QQ = waitSendMsgInfo.vQQ;
                    saveInfo.request_Remark = waitSendMsgInfo.vKeyWord;
                    saveInfo.request_StartPage = waitSendMsgInfo.vLocalUrl;
                    saveInfo.request_Title = waitSendMsgInfo.vSourceTitle;
                    saveInfo.request_UserAgent = waitSendMsgInfo.vUserAgent;
                    saveInfo.request_WebChat = waitSendMsgInfo.vWechat;
                    saveInfo.request_Remark = waitSendMsgInfo.vRemark;
                    // Device, utm source and kid come from swtItem rather than from the chat item.
                    saveInfo.request_Device = apd.swtItem.DeviceSource;
                    saveInfo.request_Utmcsr = apd.swtItem.Utmcsr;
                    saveInfo.request_Kid = apd.swtItem.Kid;

                    // The ids are sent as strings: client id from vID, chat id from sID and
                    // account id from pIP.
                    saveInfo.request_client_id = waitSendMsgInfo.vID.ToString();
                    saveInfo.request_chat_id = waitSendMsgInfo.sID.ToString();
                    saveInfo.request_account_id = waitSendMsgInfo.pIP.ToString();



                    // The save endpoint is built from the third-party API base plus
                    // /saveClientWord.
                    string testUrl = EllaTec.Codes.Common.PeldetraManager.GetThirdAPIUrlBase() + "/saveClientWord";


                    try
                    {
                        //总是生成新token
                        saveInfo.token = null;

                        // When matching only on VID is enabled, the chat and account ids are
                        // nulled, so the request carries only the client id.
                        if (PeldetraManager.GetEnabledCustomerInfoSaveOnlyVIDEqual())
                        {
                            saveInfo.request_client_id = waitSendMsgInfo.vID.ToString();
                            saveInfo.request_chat_id = null;
                            saveInfo.request_account_id = null;
                        }


                        // The response string is parsed as a ResponseBaseJsonDataEntity of string.
                        // Any exception from posting or parsing is swallowed by the catch below.
                        var saveInfoResult = EllaTec.Codes.Common.WebApi.SafePostUrlOfAsyncTask(testUrl, PeldetraManager.JsonSerialize(saveInfo), true);

                        var result = new EllaTec.Codes.JaEntity.ResponseBaseJsonDataEntity<string>();
                        result = JsonConvert.DeserializeObject<EllaTec.Codes.JaEntity.ResponseBaseJsonDataEntity<string>>(saveInfoResult);

                        // A response code of 40102 triggers a forced re-login through
                        // GetLoginInfo(true) and exactly one repost carrying the new token. The
                        // repost's reply is not checked.
                        if (result.code == 40102)
                        {
                            saveInfo.token = EllaTec.Codes.Common.WebApi.GetLoginInfo(true).token;
                            EllaTec.Codes.Common.WebApi.SafePostUrlOfAsyncTask(testUrl, PeldetraManager.JsonSerialize(saveInfo), true);

                        }



                    }
                    catch (Exception exc)
                    {


                    }



                    //触发消息链接
                    string newNoticeTestUrl = EllaTec.Codes.Common.PeldetraManager.GetThirdAPIUrlBase() + "/triggerMessageNotice";

                    // The notice payload gets a fresh N-format Guid as messageId for each call. It
                    // is serialized with JsonConvert's default settings, so the property names go
                    // out exactly as written.
                    var newSaveJsonData = new
                    {
                        sendType = "userMessageNotice",
                        account_id = waitSendMsgInfo.pIP.ToString(),
                        contactMethodType = 1,
                        messageId = System.Guid.NewGuid().ToString("N"),
                        postdata = new
                        {
                            webName = waitSendMsgInfo.vName,
                            sourceName = waitSendMsgInfo.vSource,
                            clientId = waitSendMsgInfo.vID.ToString(),
                            clientName = waitSendMsgInfo.vName,
                            chatId = waitSendMsgInfo.sID.ToString(),
                            userId = PeldetraManager.GetAppSetting("ServerLoginAccount"),
                            keyword = waitSendMsgInfo.vKeyWord,
                            startPage = waitSendMsgInfo.vLocalUrl,
                            referralPage = waitSendMsgInfo.vRemark,
                            area = waitSendMsgInfo.vArea,
                            ip = waitSendMsgInfo.vIP
                        }
                    };

                    string dataJsonDataString = Newtonsoft.Json.JsonConvert.SerializeObject(newSaveJsonData);

                    try
                    {
                        // The notice result is parsed but not otherwise used. Failures are
                        // swallowed, so they never stop the later posts.
                        var newSaveInfoResult = EllaTec.Codes.Common.WebApi.SafePostUrlOfAsyncTask(newNoticeTestUrl, dataJsonDataString);

                        var result = new EllaTec.Codes.JaEntity.ResponseBaseJsonDataEntity<string>();
                        result = JsonConvert.DeserializeObject<EllaTec.Codes.JaEntity.ResponseBaseJsonDataEntity<string>>(newSaveInfoResult);

                    }
                    catch (Exception exc)
                    {


                    }


                }
                else
                {
                    // Without the Java API, client info is saved through BeginSaveClientInfo
                    // instead of the two HTTP calls above.
                    DaoTuoGuanRobotService.BeginSaveClientInfo(waitSendMsgInfo);
                }



                if (PeldetraManager.IsTuoGuanSaveContactUsAndInviteUsInfo)
                {

                    // The stopwatch times the WeChat polling loop so its duration can be logged
                    // afterward.
                    System.Diagnostics.Stopwatch stopwatch7 = new System.Diagnostics.Stopwatch();
                    //开始计时
                    stopwatch7.Start();

                    #region 蔚客宝微信获取微信号
                    // The WeChat number is polled 9 times with a 100 ms sleep after each try,
                    // which blocks this thread for at least 0.9 seconds. The last non-empty value
                    // wins, and an empty string remains if no try returns one.
                    int tryStateCount = 0;

                    string wechatNoValue = "";

                    while (tryStateCount < 9)
                    {
                        tryStateCount++;

                        // Every one of the 9 tries runs even after a number has been found; no try
                        // ends the loop early.
                        string newWeChatNoValue = Dao360Server.BindExtractWeChat(waitSendMsgInfo.pIP, waitSendMsgInfo.sID, waitSendMsgInfo.vID);
                        if (newWeChatNoValue != "")
                        {
                            wechatNoValue = newWeChatNoValue;
                        }

                        try
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                        catch
                        {

                        }
                    }

                    stopwatch7.Stop();
                    {

                        var timespan = stopwatch7.Elapsed;

                        // The timing and the number found are written at Error level to the
                        // WxServer log channel, whether or not a number was found.
                        EllaTec.Codes.Common.CustomLog.GetInstance(EllaTec.Codes.Common.CustomLog.LogChannel.WxServer).Error("INFOBIND-1:" + timespan.TotalSeconds + ": IPID:" + waitSendMsgInfo.pIP + ":sID:" + waitSendMsgInfo.sID + ":vID:" + waitSendMsgInfo.vID + ":远程访问到本地：获取到微信号：" + wechatNoValue);

                    }

                    #endregion


                    //保存关于本次咨询访客微信信息
                    DaoTuoGuanRobotService.BeginWebPostToServerToSaveClientWeChatNo(wechatNoValue, waitSendMsgInfo.pIP, waitSendMsgInfo.sID, waitSendMsgInfo.vID);


                }

            }
            else if (isQueryFromLKBReq)
            {
                // Every CR or LF, together with the whitespace around it, is removed. For example,
                // "hi \r\n there" becomes "hithere". IgnoreCase has no effect on this pattern.
                waitSendMsg = (new System.Text.RegularExpressions.Regex(string.Format(@"\s*{0}\s*", "[\r\n]"), System.Text.RegularExpressions.RegexOptions.IgnoreCase).Replace(waitSendMsg, ""));

                // LKB requests carry task command "5", with the token in TaskGuid and the cleaned
                // text in TaskData. No Guid, TSource or TaskID is set on this path.
                waitSendMsgInfo.TaskCmd = "5";
                waitSendMsgInfo.TaskCmdType = 4;
                waitSendMsgInfo.TaskGuid = chatToken;
                waitSendMsgInfo.TaskData = waitSendMsg;

                //保存关于本次咨询访客信息
                DaoTuoGuanRobotService.BeginSaveClientInfo(waitSendMsgInfo);



            }
            else
            {
                // The default path uses task command "3" and takes the task id from settings. It
                // also resets the resend and process-type fields to 0.
                waitSendMsgInfo.TaskCmd = "3";

                waitSendMsgInfo.TaskID = PeldetraManager.GetTuoGuanUseCurrentTaskId();

                waitSendMsgInfo.TaskCmdType = 4;

                waitSendMsgInfo.TaskGuid = chatToken;
                waitSendMsgInfo.TaskData = waitSendMsg;
                waitSendMsgInfo.TSource = waitSendMsgInfo.vSource;
                waitSendMsgInfo.Guid = Guid.NewGuid().ToString("N");
                waitSendMsgInfo.TResend = 0;
                waitSendMsgInfo.ThttpType = 0;
                waitSendMsgInfo.TaskIsResend = 0;
                waitSendMsgInfo.TaskNeedProcType = 0;

                waitSendMsgInfo.TaskQuestionExtendData = "";



                //保存关于本次咨询访客信息
                int tryStateCount = 0;

                string wechatNoValue = "";

                // Same 9-try, 100 ms polling pattern as the WKB branch, but through
                // WebApi.ExtractWeixinSync. The result is used only to fill a missing vWechat.
                while (tryStateCount < 9)
                {
                    tryStateCount++;

                    string newWeChatNoValue = EllaTec.Codes.Common.WebApi.ExtractWeixinSync(waitSendMsgInfo.pIP, waitSendMsgInfo.sID, waitSendMsgInfo.vID);
                    if (newWeChatNoValue != "")
                    {
                        wechatNoValue = newWeChatNoValue;
                    }

                    try
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    catch
                    {

                    }
                }

                // A WeChat number the visitor already has is kept. The polled value, possibly
                // empty, replaces only a null or whitespace value.
                if (waitSendMsgInfo.vWechat == null || string.IsNullOrWhiteSpace(waitSendMsgInfo.vWechat))
                {
                    waitSendMsgInfo.vWechat = wechatNoValue;
                }


                Newtonsoft.Json.Linq.JObject taskInfo1;


                // The out JObject returned by this overload is not used afterward.
                DaoTuoGuanRobotService.BeginSaveClientInfo(waitSendMsgInfo, out taskInfo1);

            }


            // All four flags are reset to false on every branch before any of the posts below, so
            // each endpoint receives them.
            waitSendMsgInfo["isChat"] = false;
            waitSendMsgInfo["isWechat"] = false;
            waitSendMsgInfo["isQQ"] = false;
            waitSendMsgInfo["isTel"] = false;


            //判断执行访客接入的这个CLIENT 是否取消正常的默认发送给JAVA的规则
            if (PeldetraManager.IsTuoGuanCancelDefaultSwtPlatformSendToServer() == false || PeldetraManager.IsEnabledChatSaveCommandProcSendMode())
            {
                DaoTuoGuanServerService.httpService.DoPost(PeldetraManager.GetTuoGuanRobotDefaultServerPlat(), waitSendMsgInfo, 5000, DaoTuoGuanServerService.AsyncDoPostCallBack);
            }



            //判断插件是否需要自动发送本次到托管平台；
            if (PeldetraManager.IsRobotTuoGuanEnable())
            {
                // The full object is logged as indented JSON before it is posted to /SendLogChat.
                // When both conditions hold, the same object reaches the server twice, at two
                // different URLs.
                EllaTec.Codes.Common.CustomLog.GetInstance(EllaTec.Codes.Common.CustomLog.LogChannel.托管).Info("本次请求将被发送到" + PeldetraManager.GetTuoGuanRobotDefaultServerPlatBase() + "服务器,类型：" + apd.chatItem.GetAppName() + ",内容:" + JsonConvert.SerializeObject(waitSendMsgInfo, Newtonsoft.Json.Formatting.Indented));
                DaoTuoGuanServerService.httpService.DoPost(PeldetraManager.GetTuoGuanRobotDefaultServerPlatBase() + "/SendLogChat", waitSendMsgInfo, 5000, DaoTuoGuanServerService.AsyncDoPostCallBack);
            }


            var server = DaoTuoGuanServerService.httpService.GetLinstenerHttpService();

            #region 使用BBSystem直接转发托管到BBSystem_NewHtmlDemoWithServerTTS
            //新增移动端发送内容的处理
            if (PeldetraManager.IsEnableMobileBBSystemTuoGuanProcess())
            {

                //判断是否有设置移动发送的托管服务器
                if (!string.IsNullOrWhiteSpace(PeldetraManager.GetTuoGuanRobotMobileBBSystemServerPlat()))
                {
                    // The mobile payload reads chatItem directly, so Content is the raw vMessage,
                    // not the transcribed audio text. Most string fields fall back to empty
                    // strings when null.
                    var mobileMsgInfo = new
                    {
                        Content = apd.chatItem.vMessage,
                        ContentType = apd.chatItem.vMessageType,
                        account_id = apd.chatItem.pIP,
                        user_id = PeldetraManager.GetAppSetting("ServerLoginAccount"),
                        client_id = apd.chatItem.vID,
                        chat_id = apd.chatItem.sID,
                        app_type = apd.chatItem.GetAppType().ToString(),
                        c_wecaht = apd.chatItem.vWechat ?? "",
                        c_mobile = apd.chatItem.vMobile ?? "",
                        c_name = apd.chatItem.vName ?? "",
                        c_qq = apd.chatItem.vQQ ?? "",
                        caozuo_vname = apd.chatItem.vName ?? "",
                        caozuo_datetime = DateTime.Now.ToString(),
                        user_callback_id = apd.chatItem.pIP.ToString(),
                        client_name = apd.chatItem.vName,
                        caozuo_pipid = apd.chatItem.pIP,
                        caozuo_sid = apd.chatItem.sID,
                        caozuo_vid = apd.chatItem.vID,
                        caozuo_qq = apd.chatItem.vQQ ?? "",
                        caozuo_wechat = apd.chatItem.vWechat ?? "",
                        caozuo_tel = apd.chatItem.vTel ?? "",
                        caozuo_mobile = apd.chatItem.vMobile ?? "",
                        caozuo_email = apd.chatItem.vEmail ?? "",
                        caozuo_area = apd.chatItem.vArea ?? "",
                        caozuo_ip = apd.chatItem.vIP,
                        opertype = 0,
                        is_huifu = 0,
                        is_gugan = 0,
                        caozuo_sname = apd.chatItem.sName ?? "",
                        today_consult_time = DateTime.Now.Date.ToString(),
                        today_end_consult_time = DateTime.Now.Date.AddDays(1).ToString(),
                        c_age = apd.chatItem.vAge ?? "",
                        c_sex = apd.chatItem.vSex,

                        is_jieshou = apd.chatItem.CurrentVisitorRecvIsReal ? 1 : 0,
                        chat_end = apd.chatItem.DateEnd,
                        chat_start = apd.chatItem.DateEnter,
                        device_source = apd.chatItem.DeviceSource,
                        first_url = apd.chatItem.vFirstContent,
                        from_url = apd.chatItem.vRemark,
                        to_url = apd.chatItem.vLocalUrl,
                        json_txt = apd.chatItem.vDefaultContent,

                        kw_eval = "",
                        kw_para = "",
                        kw_para_photo = "",

                    };


                    // This payload is serialized through JsonSerializeToCamelCase, unlike the
                    // JsonSerialize call used for the other payloads.
                    var mobileMsgInfoJsonSerializerStr = PeldetraManager.JsonSerializeToCamelCase(mobileMsgInfo);


                    //发送请求到BBSystem_NewHtmlDemoWithServerTTS
                    using (var httpClientService = EllaTec.Codes.Common.HttpClientService.GetInstance())
                    {


                        // The body is encoded as UTF-8 without a byte-order mark, which
                        // UTF8Encoding(false) guarantees. The result is ignored, and the using
                        // block disposes the service instance afterward.
                        var resultData = httpClientService.DoPostCore(PeldetraManager.GetTuoGuanRobotMobileBBSystemServerPlat() + "/chat/notice/newChatMessage", mobileMsgInfoJsonSerializerStr, new System.Text.UTF8Encoding(false));


                    }


                }
            }
            #endregion




            #region 使用BBSystem直接转发托管到Client360
            //新增移动端发送内容的处理
            if (PeldetraManager.IsEnableMobileBBSystemTuoGuanProcessForClient360())
            {

                //判断是否有设置移动发送的托管服务器
                if (!string.IsNullOrWhiteSpace(PeldetraManager.GetTuoGuanRobotMobileBBSystemServerPlatForClient360()))
                {
                    // Before the Client360 post, the endpoint and the full object are logged at
                    // Error level on the hosting channel.
                    EllaTec.Codes.Common.CustomLog.GetInstance(EllaTec.Codes.Common.CustomLog.LogChannel.托管).Error("移动聊天记录开始发送" + PeldetraManager.GetTuoGuanRobotMobileBBSystemServerPlatForClient360() + "\r\n" + JsonConvert.SerializeObject(waitSendMsgInfo, Newtonsoft.Json.Formatting.Indented));


                    // Client360 receives waitSendMsgInfo itself on the same
                    // /chat/notice/newChatMessage path that the BBSystem block uses.
                    DaoTuoGuanServerService.httpService.DoPost(PeldetraManager.GetTuoGuanRobotMobileBBSystemServerPlatForClient360() + "/chat/notice/newChatMessage", waitSendMsgInfo, 5000, DaoTuoGuanServerService.AsyncDoPostCallBack);


                }
            }
            #endregion



            #region 使用360JAVA的API来代替处理

            // This second Java API check forwards only messages of type "0", and only when
            // appended questions are not enabled.
            if (PeldetraManager.IsEnabledUse3604JAVAAPIProcess())
            {
                //判断是否是追加问答则拦截
                if (apd.chatItem.vMessageType == "0" && PeldetraManager.IsEnabledUse3604JAVAAPIProcessAppendMsg() == false)
                {
                    // Partner code, key and base URL come from app settings. An empty setting
                    // would produce an incomplete URL or credentials without any error here.
                    string apiUrl = EllaTec.Codes.Common.PeldetraManager.GetAppSetting("Api360Url");

                    var paras = new
                    {
                        partnerCode = EllaTec.Codes.Common.PeldetraManager.GetAppSetting("Api360PartnerCode"),
                        partnerKey = EllaTec.Codes.Common.PeldetraManager.GetAppSetting("Api360PartnerKey"),
                        messageType = "",
                        contentType = 0,
                        content = apd.chatItem.vMessage,
                        anonymousId = apd.chatItem.vID.ToString(),
                        toAnonymousId = "",
                        fileCallbackUrl = "",
                    };


                    string strParams = PeldetraManager.JsonSerialize(paras);

                    EllaTec.Codes.Common.CustomLog.GetInstance(EllaTec.Codes.Common.CustomLog.LogChannel.托管).Error("开始发送" + apiUrl);

                    // The string body is posted with an explicit UTF-8 encoding, using the same
                    // 5000 argument and callback as the other DoPost calls.
                    DaoTuoGuanServerService.httpService.DoPost(apiUrl + "/chat/api/newChatMessage", strParams, 5000, DaoTuoGuanServerService.AsyncDoPostCallBack, System.Text.Encoding.GetEncoding("utf-8"));

                }

            }
            #endregion


        }


        /// <summary>
        /// 托管服务器访问接入指令
        /// </summary>
        /// <param name="apd"></param>
        public static void TuoGuanSeverVisitShowCommand(EllaTec.Class.AsyncProcData apd)
        {
            //1,请求数据

            string serverIpUrl = PeldetraManager.GetTuoGuanRobotDefaultServerPlat();
            // The top robot auto-messages are requested from the default server with empty filters
            // and a 100 limit.
            string thisAPI = "GetRobotAutoMsgTop";
            string thisFormat = "";
            string thisFunction = "RobotAutoMsg";
            object thisParamsModel = new { pIP = "", sID = "", vLimitCount = 100, vStatusFlag = "", vMsgSource = "" };


            // The parsed server response is handed straight to the display thread, with no status
            // check first.
            JObject resultServerData = fnHelperAsServer.GetReqServerDataJObject(serverIpUrl, thisAPI, thisFormat, thisFunction, thisParamsModel);


            //3,显示数据


            PeldetraManager.ThreadSetTuoGuanKfRobotReplyMsgWindowObjItem(apd.swtItem, resultServerData);



            // The display above runs on every call, but these three guards let CommandReform run
            // only while SwtCommandResult and DataResult are null and IsProcess is false.
            if (apd.SwtCommandResult != null)
            {
                return;
            }

            if (apd.IsProcess)
            {
                return;
            }
            if (apd.DataResult != null)
            {
                return;
            }


            string key, thisProcessData;
            thisProcessData = apd.swtItem.ComProcessData;

            bool isRobotAutoMsg;
            // CommandReform reads the command text from swtItem.ComProcessData. When it reports a
            // robot auto-message, an empty DataResult is set, so the guard above stops any later
            // call.
            apd.CommandReform(out key, thisProcessData, out isRobotAutoMsg);
            if (isRobotAutoMsg)
            {
                apd.DataResult = new EllaTec.Class.AsyncDataResult();
            }

        }


        /// <summary>
        /// 访客信息命令接入信息回复窗口
        /// </summary>
        /// <param name="apd"></param>
        public static void TuoGuanSeverVisitChatListShowCommand(EllaTec.Class.AsyncProcData apd)
        {
            //1,请求数据

            string serverIpUrl = PeldetraManager.GetTuoGuanRobotDefaultServerPlat();
            // The list request also filters on read status "0", with the other filters left empty.
            string thisAPI = "GetRobotAutoMsgShowTop";
            string thisFormat = "";
            string thisFunction = "RobotAutoMsg";
            object thisParamsModel = new { sID = "", vLimitCount = 100, vStatus = "", vMsgSource = "", ShowReadStatus = "0", OrderByField = "" };


            JObject resultServerData = fnHelperAsServer.GetReqServerDataJObject(serverIpUrl, thisAPI, thisFormat, thisFunction, thisParamsModel);


            //3,显示数据
            try
            {
                if (resultServerData != null)
                {
                    // Rows are shown only when status is "0", code is "10000" and extraData parses
                    // as JSON. A missing code field throws, and the empty catch then skips the
                    // display.
                    if (resultServerData["status"] != null && resultServerData["status"].ToString().Equals("0"))
                    {
                        if (resultServerData["code"].ToString() == "10000" && JsonConvert.DeserializeObject<JToken>(resultServerData["extraData"].ToString()) != null)
                        {
                            var thisNewDataJJsonObject = new JObject();

                            // Anything other than a JArray in extraData falls back to an empty
                            // array. The rows are wrapped under tmpDataJsonArray and passed on as
                            // a JSON string.
                            var thisNewDataJJsonArray = resultServerData["extraData"] as JArray ?? new JArray();
                            thisNewDataJJsonObject.Add("tmpDataJsonArray", thisNewDataJJsonArray);

                            PeldetraManager.ThreadTuoGuanReplyMsgVisitChatListShowCommand(apd.swtItem, thisNewDataJJsonObject.ToString());

                        }
                    }
                }
            }
            catch
            {


            }


            // Same guard order as the command above: each earlier result or in-progress flag ends
            // the call before CommandReform.
            if (apd.SwtCommandResult != null)
            {
                return;
            }

            if (apd.IsProcess)
            {
                return;
            }
            if (apd.DataResult != null)
            {
                return;
            }


            string key, thisProcessData;
            thisProcessData = apd.swtItem.ComProcessData;

            bool isRobotAutoMsgHis;
            // A reported auto-message history gets an empty DataResult, which marks the command as
            // handled for later calls.
            apd.CommandReform(out key, thisProcessData, out isRobotAutoMsgHis);
            if (isRobotAutoMsgHis)
            {
                apd.DataResult = new EllaTec.Class.AsyncDataResult();
            }



        }
    }
}
