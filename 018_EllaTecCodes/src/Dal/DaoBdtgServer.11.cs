/*
 * Static data-access and helper methods for visitor chat sessions: most calls hand their arguments
 * to other data or service classes, and a few compute results themselves. SendVisitMsg takes a
 * chat item and works out the receiving agent and an agent-presence flag before calling
 * SaveSendMsg. GetAiChatServer loads the visitor's current chat item, calls the AI service, and
 * only when asked builds, stores and returns a robot message as JSON. GetSize and ComputeSize
 * measure a string's encoded byte count. GetPolishCalculation converts a digit-and-operator
 * expression to postfix form and evaluates it.
 */
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.JsonEntity.BaiduAI;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoBdtgServer
    {
        #region 评价消息

        /// <summary>
        /// 记录评价消息
        /// </summary>
        /// <param name="csid"></param>
        /// <param name="kfid"></param>
        /// <param name="visitorid"></param>
        /// <param name="ModelFeedBackMode"></param>
        /// <returns></returns>
        public static int SaveEaluatedMsg(string siteid, string csid, string kfid, string visitorid, ModOutFeedbackMode ModelFeedBackMode)
        { 
            // The evaluation path is the site id with "/visitor/serviceEvaluate/" appended, so
            // siteid "abc" gives "abc/visitor/serviceEvaluate/".
            string serviceevaluateurl = siteid + "/visitor/serviceEvaluate/";
            return Dao_BDTG_GenesysApi.SaveEaluatedMsgList(csid, kfid, visitorid, serviceevaluateurl, ModelFeedBackMode);
        }

        #endregion 评价消息

        #region 计算字节数

        /// <summary>
        /// Reassembles the three parts from ComputeSize into one byte total, so parts {928, 3, 0}
        /// give 928 + 3 * 1024 = 4000.
        /// </summary>
        public static int GetSize(string strSource, Encoding charset)
        {
            int[] size = ComputeSize(strSource, charset);
            return size[0] + size[1] * 1024 + size[2] * 1024 * 1024;
        }

        /// <summary>
        /// Returns {bytes, KB, MB} for the string in the given encoding; a null strSource throws on
        /// reading Length.
        /// </summary>
        public static int[] ComputeSize(string strSource, Encoding charset)
        {
            int[] size = { 0, 0, 0 };
            int letter = 0, chinese = 0, otherLetter = 0;
            // Each UTF-16 code unit is encoded on its own and counted by its byte length: one byte
            // counts as a letter, two bytes as a Chinese character, and any other length falls
            // into the third count.
            for (int i = 0; i < strSource.Length; i++)
            {
                int tempLength = charset.GetBytes(strSource.Substring(i, 1)).Length;
                if (tempLength == 1)
                {
                    letter++;
                }
                else if (tempLength == 2)
                {
                    chinese++;
                }
                else
                {
                    otherLetter++;
                }
            }
            // The two multi-byte counts are weighted by the encoded lengths of "汉" and "%", and
            // that weighted total is split into megabytes and kilobytes. With 2000 two-byte
            // characters and "汉" at 2 bytes, the total is 4000, giving MB 0, KB 3 and remainder
            // 928.
            size[2] = (chinese * charset.GetBytes("汉").Length + otherLetter * charset.GetBytes("%").Length) / (1024 * 1024);
            size[1] = ((chinese * charset.GetBytes("汉").Length + otherLetter * charset.GetBytes("%").Length) - size[2] * (1024 * 1024)) / 1024;
            // Single-byte letters are added only after the split, so this slot can reach 1024 or
            // more; GetSize still sums correctly because it multiplies the parts back together.
            size[0] = chinese * charset.GetBytes("汉").Length + otherLetter * charset.GetBytes("%").Length - size[2] * (1024 * 1024) - size[1] * 1024 + letter;
            return size;
        }

        #endregion 计算字节数

        public static void SaveAccountLog(string siteId, string originalMsgId, string qudaoId, string accountId,
            string visitorId, string csId, string router, string kfId, string visitorName, string accountName, string csName
            , EnumAccountMsgContentType accountMsgContentType, string msgContent, EnumAccountMsgDirection accountMsgDirectionType, string ext1 = null, string ext2 = null)
        {
            Dao_BDTG_SendDBSql.SaveAccountLog(siteId, originalMsgId, qudaoId, accountId,
                 visitorId, csId, router, kfId, visitorName, accountName, csName, accountMsgContentType, msgContent, accountMsgDirectionType);
        }
        #region 文本服务--提交待分段文本，文档上下文或文章内容，获得文本中语义边界的正确分段

        public static string GetSegment(ModBaiduAITextSegment Model, string qudaoId)
        {
            return Dao_BDTG_DorviTro.GetSegment(Model, qudaoId);
        }

        #endregion 文本服务--提交待分段文本，文档上下文或文章内容，获得文本中语义边界的正确分段

        #region 文本情感分析开放版

        /// <summary>
        /// 文本情感分析开放版
        /// </summary>
        /// <returns></returns>
        public static string GetSentimentClassify(string key, string Text)
        {
            return Dao_BDTG_DorviTro.GetSentimentClassify(key, Text);
        }

        #endregion 文本情感分析开放版

        #region 逆波兰计算

        /// <summary>
        /// 逆波兰计算
        /// </summary>
        /// <returns></returns>
        public static string GetPolishCalculation(string source)
        {
            System.Collections.Stack stack_in = new System.Collections.Stack();
            System.Collections.Queue queue_output = new System.Collections.Queue();
            foreach (var item in source.ToCharArray())
            {
                if (char.IsDigit(item))
                {
                    // Operands are queued as strings; Convert.ToInt32 later parses them back to
                    // int.
                    queue_output.Enqueue(item.ToString());
                }
                else if (item == '+' || item == '-' || item == '*' || item == '/')
                {
                    // The stack holds only operators, so the popped value is either an operator or
                    // "" when the stack is empty.
                    string input = stack_in.Count == 0 ? "" : stack_in.Pop().ToString();
                    if (item == '+' || item == '-')
                    {
                        // For + or -, every stacked operator has equal or higher precedence and is
                        // moved to the output. This gives left associativity: "8-2-1" becomes 8 2
                        // - 1 -, which evaluates to 5.
                        while (input == "+" || input == "-" || input == "*" || input == "/")
                        {
                            queue_output.Enqueue(input);
                            if (stack_in.Count == 0)
                            {
                                input = "";
                                break;
                            }
                            else
                            {
                                input = stack_in.Pop().ToString();
                            }
                        }
                        // The operator that ended the loop goes back on the stack before the new
                        // operator is pushed above it.
                        if (input != "") stack_in.Push(input);
                        stack_in.Push(item);
                    }
                    else
                    {
                        // For * or /, only * and / are popped; a stacked + or - stops the loop and
                        // stays below the new operator.
                        while (input == "*" || input == "/")
                        {
                            queue_output.Enqueue(input);
                            if (stack_in.Count == 0)
                            {
                                input = "";
                                break;
                            }
                            else
                            {
                                input = stack_in.Pop().ToString();
                            }
                        }
                        if (input != "") stack_in.Push(input);
                        stack_in.Push(item);
                    }
                }
            }
            // The count is taken before popping, because popping inside the loop would shrink
            // Count while the loop condition reads it.
            int tempsum = stack_in.Count;
            for (int i = 0; i < tempsum; i++)
            {
                queue_output.Enqueue(stack_in.Pop());
            }
            System.Collections.Stack stack = new System.Collections.Stack();
            foreach (var item in queue_output)
            {
                string token = item.ToString();
                if (token == "+" || token == "-" || token == "*" || token == "/")
                {
                    // The first pop is the right operand and the second the left, which is why
                    // subtraction and division use y - x and y / x. A dangling operator or an
                    // empty input pops an empty Stack and throws InvalidOperationException, and
                    // dividing by zero throws DivideByZeroException.
                    int x = Convert.ToInt32(stack.Pop());
                    int y = Convert.ToInt32(stack.Pop());
                    switch (token)
                    {
                        case "+": stack.Push(x + y); break;
                        case "-": stack.Push(y - x); break;
                        case "*": stack.Push(x * y); break;
                        case "/": stack.Push(y / x); break;
                    }
                }
                else
                {
                    stack.Push(item);
                }
            }
            return stack.Pop().ToString();
        }

        #endregion 逆波兰计算

        #region 发送客服会话接口

        public static void SendVisitMsg(ModChatItem chatItem, string subMsgId, string subMsgType, string subMsgMetadata, string subMsgContent,
             EnumBackMsgTemplateType enumBackMsgTemplateType, string originalMsgId, bool isHotSetSend = false)
        {
            // A missing message id is replaced by a newly generated one before any storage call.
            if (string.IsNullOrEmpty(subMsgId))
            { subMsgId = QuickCheckConfig.GetOriginalID(); }

            #region 处理发集市文件预览演示

            if (!string.IsNullOrEmpty(subMsgContent) && subMsgContent.StartsWith("ftp://"))
            {
                subMsgContent = DoChangeFtpUrlToLink(subMsgContent, chatItem.BaiduRobotInfo?.visitorAppId);
            }

            #endregion 处理发集市文件预览演示

            // The message is also kept in the chat item's own list, tagged as from the visitor,
            // but only when GetTaxisIdLocationMaxValue is above zero.
            if (DaoOriginPortalImp.GetTaxisIdLocationMaxValue() > 0) { chatItem?.MsgList?.SaveMsgInfoByTaxIs(subMsgContent, EnumMsgSource.Visitor, chatItem.LastCSInputingInfo); }

            // chatItem and its WsMessageInfo must be non-null, because SiteId, VisitorID and
            // WsMessageInfo.TransferResult are read here without null checks.
            SaveSendMsg(chatItem.SiteId, GetKeFuId(chatItem), chatItem.VisitorID, GetCsId(chatItem.WsMessageInfo.TransferResult), subMsgId,
                subMsgType, subMsgMetadata, subMsgContent, chatItem.IsLeaveMessageSend, chatItem.CsPageRouter, enumBackMsgTemplateType
                , originalMsgId: originalMsgId
                , IsCsIdExit: (chatItem?.WsMessageInfo?.TransferResult?.Type == null ||
                EnumTransferResultType.Inm.GetSectionValue() != chatItem?.WsMessageInfo?.TransferResult?.Type) ? true : (!(chatItem?.SwtTransferItem?.Local == null || (!(chatItem?.SwtTransferItem?.Local == null || DateTime.Now <= chatItem.SwtTransferItem?.Local?.GetTransferExpireTime()))))
                , enumSendMsgFailedSource: EnumSendMsgFailedSource.在线消息, isHotSetSend: false
                , qudaoId: chatItem.QuDaoId
                , isSaveLastSendMsgInfo: true
                , visitorName: chatItem.VisitorName
                , csName: chatItem.CsName
            );
        }

        /// <summary>
        /// 反向改变ftpurl地址为HTTP后缀
        /// </summary>
        /// <param name="subMsgContent"></param>
        /// <returns></returns>
        public static string DoChangeFtpUrlToLink(string subMsgContent, string visitorAppId)
        {
            Dao_BDTG_JiShi_Normal.DoChangeFtpUrlToLink(subMsgContent, visitorAppId);
            return subMsgContent;
        }

        #endregion 发送客服会话接口

        #region 获取最近的

        /// <summary>
        /// 获取最近服务中的坐席详细信息
        /// 这边需要当Model.CsPageRouter 为空字符串时查询上次会话的坐席信息
        /// </summary>
        /// <param name="SiteId"></param>
        /// <param name="VisitorID"></param>
        /// <param name="QuDaoId"></param>
        /// <returns></returns>
        public static string GetFormerActivityUserId(string SiteId, string VisitorID, string QuDaoId, string visitorAppId)
        {
            try
            {
                #region 是否是百度智能客服

                // For a Baidu intelligent robot session, the agent comes from the previous chat
                // item; other sessions take the last busy user recorded for the visit.
                var isbdzn = CheckIsBaiduZhiNengTiRobot(SiteId, VisitorID, QuDaoId, visitorAppId);
                if (isbdzn)
                {
                    var LastChatItem = Dao_BDTG_SendDBSql.GetLastChatItemBySiteVistId(SiteId, VisitorID, visitorAppId);
                    // The previous transfer id is returned only for the second transfer-to-human
                    // robot type, and only when the visitor message limit is not reached. Example:
                    // with isallowkfmsg true, a limit of 3 and 2 visitor messages, 3 <= 2 + 1
                    // holds and null is returned; with a limit of 5 the transfer id is returned. A
                    // null limit or count makes the comparison false, so it does not block the
                    // return.
                    if (LastChatItem.BaiduRobotInfo?.BaiduRobot?.baidurobottype == EnumBaiduRobotType.二次转人工接入 // 二次转人工的就取上次坐席id
                              && (!(LastChatItem.BaiduRobotInfo?.BaiduRobot?.isallowkfmsg == true && LastChatItem.BaiduRobotInfo?.BaiduRobot?.visitormsgcountlimit <= (LastChatItem?.MsgList?.GetVistiorMsgCount()) + 1))
                          )
                    { return LastChatItem.WsMessageInfo.TransferID; }

                    return null;
                }

                #endregion 是否是百度智能客服

                return Dao_BDTG_SendDBSql.GetLastBusyUserIdByVisitId(SiteId, VisitorID, QuDaoId);
            }
            catch (Exception ex)
            {
                // Any failure, including a missing previous chat item, logs only the ids and
                // returns null, so callers must handle null as "no former agent".
                EllaTec.Codes.Common.ErrorLog.AddLogOneDay(QuDaoId + "@@" + "----:" + SiteId + VisitorID + QuDaoId);
                return null;
            }
        }

        #endregion 获取最近的

        #region 测试连接是否回应

        public static void CheckSWebSocketState()
        {
            HtmlUIProSwt.WebServices.WebSocketsManagerCli.CheckSWebSocketState();
        }

        #endregion 测试连接是否回应

        #region 获取聊天列表

        public static ModChatItem GetCurCsChatListServer(string SiteId, string VisitorID)
        {
            return Dao_BDTG_SendDBSql.GetCurCsChatListServer(SiteId, VisitorID);
        }

        #endregion 获取聊天列表

        #region 是否是区分百度机器人或坐席

        /// <summary>
        /// 是否是区分百度机器人或坐席   当前唯一区分的方式是，是否有分配客服ID也就是有kfid的是坐席，反之为机器人
        /// </summary>
        /// <param name="SiteId"></param>
        /// <param name="csid"></param>
        /// <param name="kfid"></param>
        /// <param name="visitorid"></param>
        /// <returns></returns>
        public static bool? CheckIsBaiduRobot(string SiteId, string csid, string kfid, string visitorid, string qudaoId, string visitorAppId)
        {
            // The chat item is looked up by site, visitor and app id, and the robot-or-agent
            // decision is made from it together with kfid.
            var modelChatItem = Dao_BDTG_SendDBSql.GetCurCsChatListServer(SiteId, visitorid, visitorAppId);
            return Dao_BDTG_SendDBSql.CheckIsBaiduRobot(modelChatItem, kfid);
        }


        #endregion 是否是区分百度机器人或坐席

        #region 新ai会话接口

        #region 新ai会话接口
        /// <summary>
        /// 新ai会话接口
        /// https://ai.baidu.com/docs#/BML-ASR-API/top
        /// </summary>
        /// <param name="BaiduAIMsgModel"></param>
        /// <param name="isSaveHistory"></param>
        /// <returns></returns>
        public static string GetAiChatServer(BaiduAIMsgModel BaiduAIMsgModel, bool? isSaveHistory = null, bool isInit = false
            , bool isQuestion = false, bool isSpecil = false
            , string TransferType = null, string TransferID = null, string TransferUserId = null, string TransferSid = null
            , string TransferName = null, string TransferNickName = null, bool TransferIsInvolve = false, string TransferConnect = null, string KfAccessToken = null)
        {
            // modelChatItem is dereferenced directly for SwtTransferItem and KeFuId further down,
            // so a visitor with no current chat item causes an exception.
            var modelChatItem = Dao_BDTG_SendDBSql.GetCurCsChatListServer(BaiduAIMsgModel.getSiteId(), BaiduAIMsgModel.getUserId(), BaiduAIMsgModel.getVisitorAppId());

            #region 将是否转人工与是否历史记录分拆处理；最起码保证用户输入第一句话，肯定能正确的存储；
            // A request without an app id takes the one stored on the chat item, so the lookups
            // and the saved history that follow use the same app id.
            if (string.IsNullOrEmpty(BaiduAIMsgModel.getVisitorAppId()) && modelChatItem?.VisitorAppId != null) { BaiduAIMsgModel.setVisitorAppId(modelChatItem.VisitorAppId); }
            #endregion

            //百度ai会话
            var result = Dao_BDTG_DorviTro.GetAiChatServer(BaiduAIMsgModel, modelChatItem?.BaiduRobotInfo?.BaiduRobot, modelChatItem.SwtTransferItem, modelChatItem?.WsMessageInfo?.Connect);
            //是否历史记录===begin
            if (isQuestion || isSpecil || (isSaveHistory == true && modelChatItem?.BaiduRobotInfo?.BaiduRobot?.robotinitialwelcomesettings == EnumRobotInitialWelcomeSettings.发开场语并向机器人发送用户访问来源内容))
            {
                //获取该问答机器人是否开启显示转化为人工按钮的开关
                bool? showSwitchTransferButton = Dao_BDTG_SendDBSql.GetShowSwitchTransferButtonByClientIDAndKeFuID(modelChatItem);

                #region 百度机器人消息
                var Item1 = ApiRobotXfOutMsgJson.GetRobotOutMsgJson(
                 robotOutputCode: result.robotOutputCode
                 , robotOutput: result.robotOutput
                 , outputType: "text"
                 , visitorWaitAMinute: false
                 //所有的机器人会话，如果是开启后台相关开关之后，就会向前台发送一个ACD开关是否开启标识；当前会话状态是非ACD状态
                 , isSwitchAcd: false//当isSwitchAcd 为false时，只是说明该消息框是BP机器人消息，这个在前台，并没有实际指向
                 , inputUnit: HtmlUIProSwt.WebMessageProcess.BpProcessRobot.robotInputUnitType
                 , inputPrompt: HtmlUIProSwt.WebMessageProcess.BpProcessRobot.robotInputUnitPrompt
                 , isSessionOver: result._session_end
                 , reply_mode: result.reply_mode
                 , session_id: result.session_id
                 , sendstandardquestion: result.sendstandardquestion
                 , showSwitchTransferButton: showSwitchTransferButton != null && result._manual_needed.HasValue && showSwitchTransferButton.Value && result._manual_needed.Value

                 );
                // For the "demo1" app id with no session id, the visitor's input text becomes the
                // session id.
                if (string.IsNullOrEmpty(BaiduAIMsgModel.getSession_id()) && BaiduAIMsgModel.getVisitorAppId() == "demo1" && !string.IsNullOrEmpty(BaiduAIMsgModel?.message?.input)) { BaiduAIMsgModel.setSession_id(BaiduAIMsgModel?.message?.input); }
                // The history record and the returned string come from the same Item1 object, so
                // the saved JSON and the returned JSON are identical.
                SaveBaiduAIMsgHistory(BaiduAIMsgModel.getSiteId(), modelChatItem.KeFuId, BaiduAIMsgModel.getUserId(), subMsgId: Item1.msgId, BaiduAIMsgModel: BaiduAIMsgModel,
                  JsonOutPut: JsonConvert.SerializeObject(Item1), Item1.msg, isInit, baiduRobotSetItem: modelChatItem?.BaiduRobotInfo?.BaiduRobot, isSpecil: isSpecil);

                return JsonConvert.SerializeObject(Item1);

                #endregion 百度机器人消息
            }
            //是否历史记录===end
            else
            {
                return "";
            }
        }

        #endregion 新ai会话接口

        #region 保存会话消息到数据库

        public static void SaveBaiduAIMsgHistory(string siteId, string kefuId, string visitorId, string subMsgId, BaiduAIMsgModel BaiduAIMsgModel, string JsonOutPut, string msg
            , bool isInit, string visitorName = null, ModBaiduRobotSetItem baiduRobotSetItem = null, bool isSpecil = false)
        {
            // Messages are always saved with Robot as their source. With no robot settings, the
            // robot type, name and id are passed as null, because the null-conditional chain stops
            // before ToString.
            Dao_BDTG_DorviTro.SaveBaiduAIMsgHistory(siteId, kefuId, visitorId, visitorName, subMsgId, BaiduAIMsgModel, JsonOutPut, msg, isInit,
                EnumMsgSource.Robot, baiduRobotSetItem?.baidurobottype, baiduRobotSetItem?.baidurobotname, baiduRobotSetItem?.id.ToString(), isSpecil);
        }

        #endregion 保存会话消息到数据库

        #region 发送欢迎语

        /// <summary>
        /// 发送欢迎语
        /// </summary>
        public static void SendWelcomeMessage(string siteId, string siteUrl, string kefuId, string visitorId, string visitorName, string ClientIp
            , Encoding encoding, string transferType, string transferId, string transferUserId, string transferSid, string ClientName, string connect, string robotOwnerCsAccount, string kfAccessToken)
        {
            // kfAccessToken is passed by name, so parameters of DoSendWelcomeMessage that come
            // before it but are not listed here keep their defaults.
            DoSendWelcomeMessage(siteId, siteUrl, kefuId, visitorId, visitorName, ClientIp, encoding, transferType,
                transferId, transferUserId, transferSid, ClientName, connect, robotOwnerCsAccount, kfAccessToken: kfAccessToken);
        }

        #endregion 发送欢迎语

        #region 获取聊天列表

        /// <summary>
        /// 与百度ai会话时，能够获取该次会话中上次会话的mid，即对话sessionid
        /// </summary>
        /// <param name="SiteId"></param>
        /// <param name="VisitorID"></param>
        /// <returns></returns>
        public static string GetLastMidItemBySid(string SiteId, string VisitorID, string qudaoId, string visitorAppId)
        {
            // When the site id or visitor id is empty, the method returns null without querying.
            if (!string.IsNullOrEmpty(SiteId) && !string.IsNullOrEmpty(VisitorID))
            {
                return Dao_BDTG_SendDBSql.GetLastBaiduRobotMidItemBySiteVisit(SiteId, VisitorID, qudaoId, visitorAppId);
            }
            else
            {
                return null;
            }
        }
        public static string GetLastMidItemBySidSwt(string SiteId, string CsPageRouter, string qudaoId)
        {
            // This lookup is keyed by the page router instead of the visitor id.
            return Dao_BDTG_SendDBSql.GetLastMidItemBySidSwt(SiteId, CsPageRouter, qudaoId);

        }
        #endregion 获取聊天列表


        #endregion 新ai会话接口
    }
}
