/*
 * Turns client actions into operation-log records posted to the service host. A caller passes
 * either a method name or a PubOperationContent value. The static name table turns a method name
 * into option text and an enum value, and the enum value then picks a handler from a second table
 * that is built on first use. Every handler except the 账号绑定_微信公众号 one goes through
 * DelWithOperationAllInChannel, which fills in a default description and sends an Edit record.
 * HttpAdd adds the site and user from AsApplication, serializes the record and posts it. Each
 * public method catches exceptions and hands them to ErrorLog instead of throwing them to the
 * caller.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace DorreBex.Code.Common.OperationLogs
{
    /// <summary>
    /// 系统日志（客户端专用）
    /// </summary>
    public class LogSystemService
    {
        /// <summary>
        /// 日志字典
        /// </summary>
        private static Dictionary<string, Tuple<string, PubOperationContent>> _dicOperat = new Dictionary<string, Tuple<string, PubOperationContent>>
        {
            { "Editores_DuihuajiluAddResult" , new Tuple<string,PubOperationContent>("新增服务中心对话记录表LropeBusinessQuerylogs", PubOperationContent.对话设置_对话记录)},
            { "Editores_DuihuajiluUpdateResult" , new Tuple<string,PubOperationContent>("修改服务中心对话记录表LropeBusinessQuerylogs", PubOperationContent.对话设置_对话记录)},
            { "Editores_DuihuajiluDelResult" , new Tuple<string,PubOperationContent>("删除服务中心对话记录表LropeBusinessQuerylogs", PubOperationContent.对话设置_对话记录)},
            { "Editores_DuihuajiluSetProperty" , new Tuple<string,PubOperationContent>("修改服务中心对话Lropebusinessquerylogs", PubOperationContent.对话设置_对话记录)},
            { "Editor_SliprelationAddResult", new Tuple<string, PubOperationContent>("", PubOperationContent.对话设置_内部对话)},
            { "Editor_SendSensitiveSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.对话设置_发送敏感词)},
            { "Editor_SekeblockSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.对话设置_屏蔽对话)},
            { "Editor_SekesetescribeSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.对话设置_对话转机器人)},
            { "Editor_SliplearnPSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.对话设置_机器人学习)},
            { "Editores_SliprelationPSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.对话设置_客服超时离开)},
            { "Editores_LishiAddResult" , new Tuple<string,PubOperationContent>("新增服务中心对话记录表CustomerLeaveMessage", PubOperationContent.对话设置_历史记录)},
            { "Editores_LishiSetProperty" , new Tuple<string,PubOperationContent>("修改服务中心对话CustomerLeaveMessageList", PubOperationContent.对话设置_历史记录)},
            { "Editores_LiuyanAddResult" , new Tuple<string,PubOperationContent>("新增服务中心对话记录表CustomerLeaveMessage", PubOperationContent.对话设置_访客留言)},
            { "Editores_LiuyanSetProperty" , new Tuple<string,PubOperationContent>("修改服务中心对话CustomerLeaveMessageList", PubOperationContent.对话设置_访客留言)},
            { "Editor_SendtoPeikkeSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.对话设置_访客档案统计)},
            { "Editor_StatePSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.参数变更_客服状态变更)},
            { "Editor_FenpeiSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.参数变更_分配规则)},
            { "Editor_OffalineSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.参数变更_离线方案)},
            { "Editor_StopYSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.参数变更_防恶意)},
            { "Editor_SensitiveSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.参数变更_敏感词)},
            { "Editores_ButtonINonSubmit", new Tuple<string, PubOperationContent>("EditorsocialStartoffSubmit", PubOperationContent.渠道对接_开启关闭)},
            { "Editor_kaiqi1Submit", new Tuple<string, PubOperationContent>("EditorsocialStartoffSubmit", PubOperationContent.渠道对接_开启关闭)},
            { "Editores_MenSubmit", new Tuple<string, PubOperationContent>("微博登陆授权", PubOperationContent.渠道对接_绑定)},
            { "Editores_QrcodeSubmit", new Tuple<string, PubOperationContent>("微博登陆授权", PubOperationContent.渠道对接_绑定)},
            { "Editores_UpYzmSubmit", new Tuple<string, PubOperationContent>("微博登陆授权", PubOperationContent.渠道对接_绑定)},
            { "Editores_yzmSubmit", new Tuple<string, PubOperationContent>("微博登陆授权", PubOperationContent.渠道对接_绑定)},
            { "Editores_DataPSubmit", new Tuple<string, PubOperationContent>("微博登陆授权", PubOperationContent.渠道对接_绑定)},
            { "Editores_MenuSubmit", new Tuple<string, PubOperationContent>("微博登陆授权", PubOperationContent.渠道对接_绑定)}, 
            { "Editores_SliprelationCommand", new Tuple<string, PubOperationContent>("PageLogin", PubOperationContent.渠道对接_解绑)},
            { "EditorsqrcodeSubmit", new Tuple<string, PubOperationContent>("EditorsyzmSubmit", PubOperationContent.渠道对接_解绑)},
            { "EditorsDataPSubmit", new Tuple<string, PubOperationContent>("EditorsyzmSubmit", PubOperationContent.渠道对接_解绑)},
            { "EditorsMenuSubmit", new Tuple<string, PubOperationContent>("EditorsyzmSubmit", PubOperationContent.渠道对接_解绑)},
            { "Editor_AddCommand", new Tuple<string, PubOperationContent>("PageLogin", PubOperationContent.渠道对接_解绑)},
            { "EditorsercodeSubmit", new Tuple<string, PubOperationContent>("EditoryzmSubmit", PubOperationContent.渠道对接_解绑)},
            { "Editores_WorkloadCommand", new Tuple<string, PubOperationContent>("denglu", PubOperationContent.渠道对接_SDK接入)},
            { "Editores_yaoqingligCommand", new Tuple<string, PubOperationContent>("yaoqing", PubOperationContent.渠道对接_SDK接入)},
            { "Editores_ImageCommand", new Tuple<string, PubOperationContent>("PageLogin", PubOperationContent.渠道对接_SDK接入)},
            { "EditorAPISubmit", new Tuple<string, PubOperationContent>("EditorsyzmSubmit", PubOperationContent.渠道对接_配置变更)},
            { "EditorsDataPConfigSubmit", new Tuple<string, PubOperationContent>("EditorsyzmSubmit", PubOperationContent.渠道对接_配置变更)},
            { "Editor_ImageCommand", new Tuple<string, PubOperationContent>("PageLogin", PubOperationContent.渠道对接_配置变更)},
            { "EditorsMenuConfigSubmit", new Tuple<string, PubOperationContent>("EditorsyzmSubmit", PubOperationContent.渠道对接_配置变更)},
            { "Editores_robotiuSubmit", new Tuple<string, PubOperationContent>("massifPSubmit", PubOperationContent.渠道对接_机器人配置变更)},
            { "Editores_roButClick", new Tuple<string, PubOperationContent>("yzmocationSubmit", PubOperationContent.渠道对接_机器人配置变更)},
            { "Editores_roundRes_robotButClick", new Tuple<string, PubOperationContent>("massifPSubmit", PubOperationContent.渠道对接_机器人配置变更)},
            { "EditorsQrcodeSubmit", new Tuple<string, PubOperationContent>("EditorsyzmPSubmit", PubOperationContent.渠道对接_到期提醒)},
            { "EditorsDataPExpireSubmit", new Tuple<string, PubOperationContent>("EditorsyzmSubmit", PubOperationContent.渠道对接_到期提醒)},
            { "Editores_WorkloadExpireCommand", new Tuple<string, PubOperationContent>("denglu", PubOperationContent.渠道对接_到期提醒)},
            { "Editores_yaoqingligExpireCommand", new Tuple<string, PubOperationContent>("yaoqing", PubOperationContent.渠道对接_到期提醒)},
            { "Editor_ImageExpireCommand", new Tuple<string, PubOperationContent>("PageLogin", PubOperationContent.渠道对接_到期提醒)},
            { "Editores_yzmExpireSubmit", new Tuple<string, PubOperationContent>("微博登陆授权", PubOperationContent.渠道对接_到期提醒)},
            { "Editor_kaiqiExpireSubmit", new Tuple<string, PubOperationContent>("EditorsocialStartoffSubmit", PubOperationContent.渠道对接_到期提醒)},
            { "Editores_DataPExpireSubmit", new Tuple<string, PubOperationContent>("微博登陆授权", PubOperationContent.渠道对接_到期提醒)},
            { "EditorsQrcodeSuspectSubmit", new Tuple<string, PubOperationContent>("EditorsyzmPSubmit", PubOperationContent.渠道对接_疑似留电)},
            { "EditorsQrcodeMessageSubmit", new Tuple<string, PubOperationContent>("EditorsyzmPSubmit", PubOperationContent.渠道对接_访客留言)},
            { "Editores_ImageMessageCommand", new Tuple<string, PubOperationContent>("PageLogin", PubOperationContent.渠道对接_访客留言)},
            { "EditorsDataPMessageSubmit", new Tuple<string, PubOperationContent>("EditorsyzmSubmit", PubOperationContent.渠道对接_访客留言)},
            { "EditorsQrcodeMessage2Submit", new Tuple<string, PubOperationContent>("EditorsyzmPSubmit", PubOperationContent.渠道对接_访客留言)},
            { "EditorsercodeMessageSubmit", new Tuple<string, PubOperationContent>("EditoryzmSubmit", PubOperationContent.渠道对接_访客留言)},
            { "Editores_yaoqingligMessageCommand", new Tuple<string, PubOperationContent>("yaoqing", PubOperationContent.渠道对接_访客留言)},
            { "Editor_ImageMessageCommand", new Tuple<string, PubOperationContent>("PageLogin", PubOperationContent.渠道对接_访客留言)},
            { "Editor_smartqrcodeSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.其他_机器人智慧包到期提醒)},
            { "Editor_TwitterSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.其他_微信小程序上传推广页)},
            { "Editor_MicroblogsSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.其他_新浪微博token到期)},
            { "EditorsQrcodeRemindSubmit", new Tuple<string, PubOperationContent>("EditorsyzmPSubmit", PubOperationContent.渠道对接_到期提醒)},
            { "EditorsQrcodeNoticeSubmit", new Tuple<string, PubOperationContent>("EditorsyzmPSubmit", PubOperationContent.渠道对接_到期提醒)},
            { "Editor_LeaveElectricSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.对话设置_留电提醒)},
            { "Editor_Mass_messageSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.参数变更_掉线提醒)},
            { "Editor_PrivateMessageSubmit", new Tuple<string, PubOperationContent>("", PubOperationContent.渠道对接_验证码生成通知)}
        };

        /// <summary>
        /// 操作字典
        /// </summary>
        private static Dictionary<PubOperationContent, OperatCallback> _dicCallback;

        /// <summary>
        /// http上传操作日志
        /// </summary>
        /// <param name="type">操作类型</param>
        /// <param name="content">操作内容</param>
        /// <param name="shortMark">简短备注-操作者与网站类型</param>
        /// <param name="fullMark">具体描述</param>
        public static void HttpAdd(PubOperationType type, PubOperationContent content, string shortMark, string fullMark)
        {
            // The whole request is wrapped so that a failure in building, sending or reading the
            // reply is recorded through ErrorLog rather than thrown into the action that asked for
            // the log.
            try
            {
                // Both enums are sent as their integer values in text form, so renumbering
                // PubOperationContent or PubOperationType changes what the server stores: a
                // content value of 5 goes out as "5". Site and user are read from AsApplication at
                // send time, and opertypes is fixed to Client for every record.
                JObject jo = new JObject {
                    { "siteid", AsApplication.SiteID },
                    {"opertypes", "Client"},
                    { "opercontent", ((int)content).ToString()},
                    { "userids", AsApplication.UserID },
                    { "opertype", ((int)type).ToString()},
                    { "describes", fullMark },
                    { "remarks" , shortMark}
                };

                //Http请求
                var requestJsonString = jo.ToString(Newtonsoft.Json.Formatting.None);
                // The response body is only checked for being empty, and its content is never
                // parsed. If SendHttpPost returns null, reading Length throws, and that exception
                // ends up in the catch below.
                // The log page lies on the service host, like every other call of this program (the URL had no host).
                var responseJsonString = HttpUtil.SendHttpPost(AsApplication.ServiceHost + "URLOperationLogs.aspx?action=Add", requestJsonString);
                if (responseJsonString.Length == 0)
                {
                    // A blank reply only adds a plain log line. Nothing is retried, and the caller
                    // cannot tell, because the method returns nothing.
                    ErrorLog.AddLog("HttpAdd请求没有回答");
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, so the handlers that called HttpAdd carry on as
                // if the record had been sent.
                ErrorLog.AddErrorLog(ex, "HttpAdd异常");
            }
        }


        /// <summary>
        /// 根据方法名自动上传操作日志
        /// </summary>
        /// <param name="nid">方法名</param>
        /// <param name="jobject">操作前数据</param>
        /// <param name="description">描述</param>
        public static void AddOperationLog(string nid, JObject jobject, string description)
        {
            // Resolves a method name to its table entry and forwards it to the enum overload. When
            // the caller gives no description, one is composed from the entry first.
            try
            {
                // The lookup uses the dictionary's default comparer, so keys are case-sensitive:
                // EditorsqrcodeSubmit maps to 渠道对接_解绑, while EditorsQrcodeSubmit maps to
                // 渠道对接_到期提醒. A null nid makes ContainsKey throw, and that lands in the catch
                // below.
                if (_dicOperat.ContainsKey(nid))
                {
                    // Item1 is the option text used in the default description and is blank for
                    // many entries. Item2 is the PubOperationContent value that selects the
                    // handler.
                    Tuple<string, PubOperationContent> tuple = _dicOperat[nid];
                    if (tuple != null)
                    {
                        // A description supplied by the caller is used as given. The table text is
                        // consulted only when it is empty.
                        if (description.IsEmpty())
                        {
                            // Entries with option text get the longer wording that names the
                            // option. Entries with a blank Item1 get the shorter form.
                            if (tuple.Item1.IsNotEmpty())
                            {
                                // For example, with UserID 1001 and nid Editores_MenSubmit, Item2
                                // interpolates as its enum name, so the text reads
                                // 客服ID1001在渠道对接_绑定中对微博登陆授权选项进行操作.
                                description = $"客服ID{AsApplication.UserID}在{tuple.Item2}中对{tuple.Item1}选项进行操作";
                            }
                            else
                            {
                                // For example, Editor_FenpeiSubmit has a blank Item1, so for user
                                // 1001 the text becomes 客服ID1001在参数变更_分配规则中进行操作.
                                description = $"客服ID{AsApplication.UserID}在{tuple.Item2}中进行操作";
                            }
                        }
                        // Every PubOperationContent value that appears in the name table also has
                        // an entry in the handler table, so a name found here reaches a handler.
                        AddOperationLog(tuple.Item2, jobject, description);
                    }
                }
                else
                {
                    // An unknown name is only logged and no record is sent. A new method needs its
                    // own entry in the name table before it produces an operation log.
                    ErrorLog.AddLog("AddOperationLog没有找到方法." + nid + "的映射");
                }
            }
            catch (Exception ex)
            {
                // The name is appended so the error log shows which lookup failed.
                ErrorLog.AddErrorLog(ex, "AddOperationLog异常" + nid + "的映射");
            }
        }

        /// <summary>
        /// 根据枚举添加操作日志
        /// </summary>
        /// <param name="enumOperation"></param>
        /// <param name="jobject"></param>
        /// <param name="description"></param>
        public static void AddOperationLog(PubOperationContent enumOperation, JObject jobject, string description)
        {
            // Dispatches by enum value. No entry in the name table maps to 账号绑定_微信公众号 or
            // 账号绑定_群机器人, so calling this overload directly is the only way to log those two.
            try
            {
                // The handler table is built by whichever call first reaches this line, from
                // either overload.
                OperatCallback operatCallback = GetOperatorCallbackByEnum(enumOperation);
                if (operatCallback != null)
                {
                    // The description is passed on unchanged. Handlers that use
                    // DelWithOperationAllInChannel fill in a default when it is empty, while the
                    // 账号绑定_微信公众号 handler sends it as it is.
                    operatCallback(enumOperation, jobject, description);
                }
                else
                {
                    // A value with no handler, such as one added to PubOperationContent but not to
                    // the table below, is only logged and sends nothing.
                    ErrorLog.AddLog(string.Format("AddOperationLog没有找到方法.{0}的映射", enumOperation));
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised while choosing or running a handler end here instead of
                // reaching the caller.
                ErrorLog.AddErrorLog(ex, "AddOperationLog异常");
            }
        }

        /// <summary>
        /// 根据枚举确定映射方法
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static OperatCallback GetOperatorCallbackByEnum(PubOperationContent content)
        {
            // The table is filled once, on first use, and stays in the static field for the life
            // of the process. Later calls go straight to the lookup.
            if (_dicCallback == null)
            {
                // The field is assigned before any entry is added, so if an Add threw, as it does
                // on a duplicate key, later calls would find the field non-null and use a partly
                // filled table. Each enum value must therefore appear only once.
                _dicCallback = new Dictionary<PubOperationContent, OperatCallback>();

                // This is the only entry whose handler bypasses DelWithOperationAllInChannel. It
                // sends a Del record instead of an Edit record.
                _dicCallback.Add(PubOperationContent.账号绑定_微信公众号, DelWithOperationWithWxWebPublicaccount);
                _dicCallback.Add(PubOperationContent.对话设置_对话记录, DelWithOperationWithDialogCallResult);
                _dicCallback.Add(PubOperationContent.对话设置_内部对话, DelWithOperationWithInternalChat);
                _dicCallback.Add(PubOperationContent.对话设置_发送敏感词, DelWithOperationWithAddSensitive);
                _dicCallback.Add(PubOperationContent.对话设置_屏蔽对话, DelWithOperationWithBlockTalk);
                _dicCallback.Add(PubOperationContent.对话设置_对话转机器人, DelWithOperationWithTalkToRobot);
                _dicCallback.Add(PubOperationContent.对话设置_机器人学习, DelWithOperationWithRobotLearn);
                _dicCallback.Add(PubOperationContent.对话设置_客服超时离开, DelWithOperationWithTimeOutLeave);
                _dicCallback.Add(PubOperationContent.对话设置_历史记录, DelWithOperationWithHistoryMessages);
                _dicCallback.Add(PubOperationContent.对话设置_访客留言, DelWithOperationWithVisitorLeaveMessages);
                _dicCallback.Add(PubOperationContent.对话设置_访客档案统计, DelWithOperationWithVisitArchivesStatistics);
                _dicCallback.Add(PubOperationContent.参数变更_客服状态变更, DelWithOperationWithServiceStatusChange);

                _dicCallback.Add(PubOperationContent.参数变更_分配规则, DelWithOperationWithAllocationRule);
                _dicCallback.Add(PubOperationContent.参数变更_离线方案, DelWithOperationWithOfflinePlan);
                _dicCallback.Add(PubOperationContent.参数变更_防恶意, DelWithOperationWithAntiMalice);
                _dicCallback.Add(PubOperationContent.参数变更_敏感词, DelWithOperationWithSensitiveWord);
                // The 渠道对接 values from here on cover most of the name table: 10 names map to 到期提醒,
                // 7 to 访客留言, and 6 each to 绑定 and 解绑.
                _dicCallback.Add(PubOperationContent.渠道对接_开启关闭, DelWithOperationWithChannelConnector);
                _dicCallback.Add(PubOperationContent.渠道对接_绑定, DelWithOperationWithBoundChannel);
                _dicCallback.Add(PubOperationContent.渠道对接_解绑, DelWithOperationWithUnbindChannel);
                _dicCallback.Add(PubOperationContent.渠道对接_SDK接入, DelWithOperationWithSDKAccess);
                _dicCallback.Add(PubOperationContent.渠道对接_配置变更, DelWithOperationWithConfigurationChange);
                _dicCallback.Add(PubOperationContent.渠道对接_到期提醒, DelWithOperationWithExpireReminder);
                _dicCallback.Add(PubOperationContent.渠道对接_疑似留电, DelWithOperationWithSuspectedIdentifier);
                _dicCallback.Add(PubOperationContent.渠道对接_访客留言, DelWithOperationWithVisitorMessage);
                _dicCallback.Add(PubOperationContent.其他_机器人智慧包到期提醒, DelWithOperationWithRobotSackExpiredNotice);
                _dicCallback.Add(PubOperationContent.其他_微信小程序上传推广页, DelWithOperatWithAppletOperation);
                _dicCallback.Add(PubOperationContent.其他_新浪微博token到期, DelWithOperationWithWeiboTokenIsExpired);

                // No name in the name table carries 账号绑定_群机器人, so only direct enum calls reach
                // this handler.
                _dicCallback.Add(PubOperationContent.账号绑定_群机器人, DelWithOperationWithChatRobot);

                #region 新增补充
                // All four of these values are targets of name-table entries. 机器人配置变更 is reached
                // from three names, and the other three from one name each.
                _dicCallback.Add(PubOperationContent.对话设置_留电提醒, DelWithOperationWithLeaveElectricNotice);
                _dicCallback.Add(PubOperationContent.参数变更_掉线提醒, DelWithOperationWithMass_MessageNotice);
                _dicCallback.Add(PubOperationContent.渠道对接_验证码生成通知, DelWithOperationWithPrivateMessage);
                _dicCallback.Add(PubOperationContent.渠道对接_机器人配置变更, DelWithOperationWithOperationRobot);
                #endregion
            }
            // An unmapped value returns null, which the caller logs instead of invoking.
            if (_dicCallback.ContainsKey(content))
            {
                return _dicCallback[content];
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// 通过http做增删改相关操作
        /// </summary>
        /// <param name="op"></param>
        /// <param name="m"></param>
        /// <param name="d"></param>
        private static void DelWithOperationAllInChannel(PubOperationContent op, JObject m, string d)
        {
            // Shared path for every handler except the 账号绑定_微信公众号 one. An empty or null
            // description becomes a default that names the user and the operation, for example
            // 客服ID1001在渠道对接_解绑中进行操作.
            if (string.IsNullOrEmpty(d)) d = string.Format("客服ID{0}在{1}中进行操作", AsApplication.UserID, op);
            // Every record from this path is typed Edit. The description becomes the short remark
            // and the JObject's JSON text becomes the full description; null is passed there when
            // no data was given.
            HttpAdd(PubOperationType.Edit, op, d, m == null ? null : m.ToString());
        }

        //20220125 聊天机器人
        private static void DelWithOperationWithChatRobot(PubOperationContent op, JObject m, string d)
        {
            // Only direct enum calls reach this handler. It adds nothing of its own, so any change
            // to the shared routine changes these records too.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220207 微博TOKEN过期通知
        private static void DelWithOperationWithWeiboTokenIsExpired(PubOperationContent op, JObject m, string d)
        { 
             // Reached from Editor_MicroblogsSubmit. That entry has blank option text, so it gets
             // the short default wording.
             DelWithOperationAllInChannel(op, m, d);
        }

        //20220225 小程序上传文件操作
        private static void DelWithOperatWithAppletOperation(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_TwitterSubmit, whose blank option text also gives the short
            // default wording.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 机器人智慧包到期提醒操作
        private static void DelWithOperationWithRobotSackExpiredNotice(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_smartqrcodeSubmit, through the same Edit-typed shared path.
            DelWithOperationAllInChannel(op, m, d);
        }


        //20220308 访客留言操作
        private static void DelWithOperationWithVisitorMessage(PubOperationContent op, JObject m, string d)
        {
            // Seven names reach this handler, all with non-blank option text. Unless the caller
            // passes its own description, their records use the longer wording that names the
            // option.
            DelWithOperationAllInChannel(op, m, d);
        }


        //20220308 疑似留电操作
        private static void DelWithOperationWithSuspectedIdentifier(PubOperationContent op, JObject m, string d)
        {
            // Reached only from EditorsQrcodeSuspectSubmit, whose option text is
            // EditorsyzmPSubmit.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 到期提醒设置
        private static void DelWithOperationWithExpireReminder(PubOperationContent op, JObject m, string d)
        {
            // Ten names map here, more than to any other value, including the Remind and Notice
            // names near the end of the name table.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 配置变更操作
        private static void DelWithOperationWithConfigurationChange(PubOperationContent op, JObject m, string d)
        {
            // Four names map here. Editor_ImageCommand is among them, while the similar
            // Editores_ImageCommand maps to SDK接入 instead.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 SDK接入操作
        private static void DelWithOperationWithSDKAccess(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editores_WorkloadCommand, Editores_yaoqingligCommand and
            // Editores_ImageCommand.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 解绑操作
        private static void DelWithOperationWithUnbindChannel(PubOperationContent op, JObject m, string d)
        {
            // Six names map here, and their option text varies among PageLogin, EditorsyzmSubmit
            // and EditoryzmSubmit, so default descriptions differ only by that text.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 绑定操作
        private static void DelWithOperationWithBoundChannel(PubOperationContent op, JObject m, string d)
        {
            // All six names mapped here share the same option text, so their default descriptions
            // are identical and the record does not show which of them fired.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 渠道对接开启关闭操作
        private static void DelWithOperationWithChannelConnector(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editores_ButtonINonSubmit and Editor_kaiqi1Submit, which share the same
            // option text.
            DelWithOperationAllInChannel(op, m, d);
        }

        // 20220308 敏感词
        private static void DelWithOperationWithSensitiveWord(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_SensitiveSubmit. The similar Editor_SendSensitiveSubmit maps to
            // 对话设置_发送敏感词 instead.
            DelWithOperationAllInChannel(op, m, d);
        }


        //20220308 防恶意操作
        private static void DelWithOperationWithAntiMalice(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_StopYSubmit, whose blank option text gives the short default
            // wording.
            DelWithOperationAllInChannel(op, m, d);
        }


        //20220308 离线方案操作
        private static void DelWithOperationWithOfflinePlan(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_OffalineSubmit, whose blank option text gives the short default
            // wording.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 分配规则
        private static void DelWithOperationWithAllocationRule(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_FenpeiSubmit, the entry used in the short-wording example above.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 客服状态变更
        private static void DelWithOperationWithServiceStatusChange(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_StatePSubmit, whose blank option text gives the short default
            // wording.
            DelWithOperationAllInChannel(op, m, d);
        }


        //20220308 访客档案统计
        private static void DelWithOperationWithVisitArchivesStatistics(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_SendtoPeikkeSubmit, whose blank option text gives the short
            // default wording.
            DelWithOperationAllInChannel(op, m, d);
        }


        //20220308 访客留言
        private static void DelWithOperationWithVisitorLeaveMessages(PubOperationContent op, JObject m, string d)
        {
            // Reached from the Liuyan add and set-property names. Their option text matches that
            // of the Lishi names, so only the enum value in the record tells the two groups apart.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 历史记录
        private static void DelWithOperationWithHistoryMessages(PubOperationContent op, JObject m, string d)
        {
            // Reached from the Lishi add and set-property names, whose records differ from the
            // Liuyan ones only in the enum value sent.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 超时离开
        private static void DelWithOperationWithTimeOutLeave(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editores_SliprelationPSubmit, whose blank option text gives the short
            // default wording.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 机器人学习
        private static void DelWithOperationWithRobotLearn(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_SliplearnPSubmit, whose blank option text gives the short
            // default wording.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 对话转机器人
        private static void DelWithOperationWithTalkToRobot(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_SekesetescribeSubmit, whose blank option text gives the short
            // default wording.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 屏蔽对话
        private static void DelWithOperationWithBlockTalk(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_SekeblockSubmit, whose blank option text gives the short default
            // wording.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 发送敏感词
        private static void DelWithOperationWithAddSensitive(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_SendSensitiveSubmit, whose blank option text gives the short
            // default wording.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 内部对话
        private static void DelWithOperationWithInternalChat(PubOperationContent op, JObject m, string d)
        {
           // Reached from Editor_SliprelationAddResult, whose blank option text gives the short
           // default wording.
           DelWithOperationAllInChannel(op, m, d);
        }

        //20220308 对话记录
        private static void DelWithOperationWithDialogCallResult(PubOperationContent op, JObject m, string d)
        {
            // Four Duihuajilu names reach this handler. Each has distinct option text, so the
            // default description tells the add, update, delete and set-property entries apart.
            DelWithOperationAllInChannel(op, m, d);
        }

        // 20220308 微信公众号操作
        private static void DelWithOperationWithWxWebPublicaccount(PubOperationContent op, JObject m, string d)
        {
            // Unlike the shared path, this handler fills in no default. An empty d is sent as an
            // empty remark, the record is typed Del, and the JObject is replaced by an empty full
            // description.
            HttpAdd(PubOperationType.Del, op, d, "");
        }

        #region 新增补充
        /// <summary>
        /// 对话设置_留电提醒
        /// </summary>
        /// <param name="op"></param>
        /// <param name="m"></param>
        /// <param name="d"></param>
        private static void DelWithOperationWithLeaveElectricNotice(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_LeaveElectricSubmit, whose blank option text gives the short
            // default wording.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220324 参数变更_掉线提醒
        private static void DelWithOperationWithMass_MessageNotice(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_Mass_messageSubmit, whose blank option text gives the short
            // default wording.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220324 私聊验证码通知
        private static void DelWithOperationWithPrivateMessage(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editor_PrivateMessageSubmit, whose blank option text gives the short
            // default wording.
            DelWithOperationAllInChannel(op, m, d);
        }

        //20220324 机器人配置变更
        private static void DelWithOperationWithOperationRobot(PubOperationContent op, JObject m, string d)
        {
            // Reached from Editores_robotiuSubmit, Editores_roButClick and
            // Editores_roundRes_robotButClick. Their option text is massifPSubmit or
            // yzmocationSubmit.
            DelWithOperationAllInChannel(op, m, d);
        }
        #endregion

        /// <summary>
        /// 操作日志回调
        /// </summary>
        /// <param name="enumOperation"></param>
        /// <param name="jobject"></param>
        /// <param name="description"></param>
        private delegate void OperatCallback(PubOperationContent enumOperation, JObject jobject, string description);
    }

}
