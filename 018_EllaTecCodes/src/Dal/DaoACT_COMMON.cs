/*
 * Builds short tagged chat-event messages and posts them to the pool.ashx endpoint of the host
 * named by the pool entry for a site and user. O_AddMsg posts synchronously and makes up to three
 * attempts. Every other method is a thin wrapper: it composes a message string, often joined with
 * $TM$ separators, and hands it to O_AddMsg on a background task. The wrappers return before the
 * post finishes and swallow every exception, so callers learn nothing of the outcome. Only
 * swt_tuoguanrobot returns a value, and that value shows only whether a send was scheduled.
 */
using System;
using System.Collections.Generic;
using Dapper;
using System.Threading.Tasks;
using System.Threading;
using System.Web;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Common;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// Stateless static helpers: the host, user and site data all come from AsApplication at call
    /// time.
    /// </summary>
    public static class DaoACT_COMMON
    {
        /// <summary>
        /// 主动发送消息（在跨功能窗体中调用）
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="sid"></param>
        /// <param name="msg"></param>
        /// <param name="msgkind"></param>
        /// <returns></returns>
        public static string O_AddMsg(string siteid, string userid, string sid, string msg, int msgkind = -8)
        {
            // The result is one of: the text GetUrl returned on success, the error message after
            // three failures, a fixed message when the host is empty, or an exception message.
            // Callers can tell these apart only by content.
            string tx = "";
            // k counts attempts from 1, and the loop stops once k reaches 3, so at most three
            // posts and two 200 ms pauses happen per call.
            int k = 1;
            string host = "";
            wwHttp sp = null;
            bool boPostOK = false;
            string strPost = "";

            try
            {
                // If the lookup yields null, reading Host throws, and the catch returns the
                // exception message instead.
                ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);

                host = modSwtPoolSyncItem.Host;
                // An empty host ends the call before any request is built, and the same message is
                // both logged and returned.
                if (BelnoRix.IsEmpty(host))
                {
                    tx = "服务地址为空,siteid:" + siteid;
                    ErrorLog.AddLog(tx);
                    return tx;
                }

                while (true)
                {
                    // A new client is built on each attempt, so every attempt starts with its own
                    // post keys and settings.
                    sp = new wwHttp();
                    sp.PostMode = 2;
                    sp.KeepAlive = true;
                    // sp.HandleCookies = false: wwHttp (stubs/wwHttp) has no such switch and keeps no cookies.
                    sp.Timeout = 60;
                    sp.AddPostKey("userid", modSwtPoolSyncItem.UserID);
                    // Remove(0, 3) drops the first three characters of the entry's SiteId, so a
                    // SiteId of abc123 is posted as 123. A SiteId shorter than three characters
                    // throws ArgumentOutOfRangeException, and the catch turns that into the
                    // returned message.
                    sp.AddPostKey("siteid", modSwtPoolSyncItem.SiteId.Remove(0, 3));
                    sp.AddPostKey("sid", sid);
                    sp.AddPostKey("info", msg);
                    sp.AddPostKey("msgkind", msgkind.ToString());
                    sp.AddPostKey("sn", modSwtPoolSyncItem.SN);

                    // Whatever GetUrl returns is kept in tx and becomes the result if this attempt
                    // counts as successful.
                    tx = sp.GetUrl(host + "/pool.ashx" + modSwtPoolSyncItem.GetCdnQuery());

                    // Every attempt, failed or not, is logged with the site, session id, full URL
                    // and result.
                    strPost = "[剔除重复]siteid:" + siteid + "," + sid + "," + host + "/pool.ashx" + modSwtPoolSyncItem.GetCdnQuery() + ",result:" + tx;
                    ErrorLog.AddLogOneDay(strPost);

                    // Success is judged only by sp.Error; the content of the response is never
                    // inspected.
                    boPostOK = !sp.Error;
                    if (boPostOK)
                    {
                        break;
                    }

                    // On the third failure the error message replaces the response text as the
                    // result.
                    if (k >= 3)
                    {
                        ErrorLog.AddLog("ZZERR_NOK" + sp.ErrorMsg);
                        tx = sp.ErrorMsg;
                        break;
                    }
                    k++;
                    Thread.Sleep(200);
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as from the lookup or the SiteId trimming, ends the call at
                // once with no further attempts.
                ErrorLog.AddErrorLog(ex, "O_AddMsg错误");
                tx = ex.Message;
            }

            return tx;

        }

        /// <summary>
        /// 托管机器人发送消息
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="chatOperator"></param>
        /// <param name="sid"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool swt_tuoguanrobot(string siteid, string userid, string chatOperator, string sid, string text,
                 string inputstate = "", string inputtext = "", string pjkind = "", string pjtext = "", int maxid = 99999999)
        {
            bool state = false;

            var param = new
            {
                siteid = siteid,
                userid = userid,
                sid = sid,
                text = text
            };

            // The message is sent only when userid equals chatOperator; otherwise the call is just
            // logged and returns false.
            if (param.userid == chatOperator)
            {
                // The send runs on a background task, so a true result means the send was
                // scheduled, not that it reached the server.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        string prefix = "托管消息:";
                        CustomLog.AddDevLog(CustomLog.LogChannel.托管, "【托管发送】" + param.text);
                        string result = DaoACT_COMMON.O_AddMsg(param.siteid, param.userid, param.sid, prefix + param.text);
                        // A text starting with [AI] triggers the session sync only when O_AddMsg
                        // returned an empty string. Any non-empty return skips the sync, including
                        // the error strings and a non-empty server reply.
                        if (param.text.StartsWith("[AI]") && result == string.Empty)
                        {
                            DaoRobot_BaiduAI.SyncMsgDataToBaiduAIServiceBatch(param.sid);
                        }
                    }
                    catch (Exception)
                    {
                    }
                });
                state = true;
            }
            else
            {
                CustomLog.AddDevLog(CustomLog.LogChannel.托管, "【托管消息】siteid：" + param.siteid + ",userid,customer:" + param.userid + ",userid,robot:" + chatOperator + ",text:" + param.text + ",");
                state = false;
            }

            return state;

        }

        /// <summary>
        /// 添加聊天首次响应时间
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="sid"></param>
        /// <param name="text"></param>
        public static void chat_firstresponsetime(string siteid, string userid, string sid, string text)
        {
            // The lambda captures this anonymous object, so the task works from the argument
            // values as they were when the call was made.
            var param = new
            {
                siteid = siteid,
                userid = userid,
                sid = sid,
                text = text
            };

            Task.Factory.StartNew(() =>
            {
                try
                {
                    string prefix = "首次响应时间:";
                    // Nothing is sent unless SystemParaSetting_Track_FirstResponseTime is enabled.
                    // The check runs inside the task, so it reads the setting as it stands when
                    // the task runs.
                    if (AsApplication.SystemSettingInfo.SystemParaSetting_Track_FirstResponseTime)
                    {
                        string result = DaoACT_COMMON.O_AddMsg(param.siteid, param.userid, param.sid, prefix + param.text);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// 访客2次或多次发起会话
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="sid"></param>
        public static void swt_robot_csacceptchatinfo(string siteid, string userid, string sid)
        {
            var param = new
            {
                siteid = siteid,
                userid = userid,
                sid = sid
            };

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Only the userid is URL-encoded into the text; site and session travel as
                    // separate post keys inside O_AddMsg.
                    string ct = "访客开启新会话" + HttpUtility.UrlEncode(param.userid);
                    // This notice is gated by the same first-response-time setting as
                    // chat_firstresponsetime and CustomizedMsg.
                    if (AsApplication.SystemSettingInfo.SystemParaSetting_Track_FirstResponseTime)
                    {
                        string payrr = DaoACT_COMMON.O_AddMsg(param.siteid, param.userid, param.sid, ct);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// 发送自定义消息
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="sid"></param>
        /// <param name="text"></param>
        public static void CustomizedMsg(string siteid, string userid, string sid, string text)
        {
            var param = new
            {
                siteid,
                userid,
                sid,
                text
            };

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The prefix is joined to the text with no separator, so a text of hello is
                    // sent as 转发自定义消息hello.
                    string prefix = "转发自定义消息";
                    if (AsApplication.SystemSettingInfo.SystemParaSetting_Track_FirstResponseTime)
                    {
                        string result = DaoACT_COMMON.O_AddMsg(param.siteid, param.userid, param.sid, prefix + param.text);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// 操作员转移访问记录
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="sid"></param>
        /// <param name="fromOName"></param>
        /// <param name="toOName"></param>
        public static void operate_transferinfo(string siteid, string userid, string sid, string fromOName, string toOName)
        {
            var param = new
            {
                siteid = siteid,
                userid = userid,
                sid = sid,
                fromOName = fromOName,
                toOName = toOName
            };

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The placeholders are filled out of argument order. With userid u1, fromOName
                    // A and toOName B the text becomes 转移操作员u1$TM$@$TM$B$TM$A$TM$, so the target
                    // operator comes before the source.
                    string ct = string.Format("转移操作员{0}$TM$@$TM${2}$TM${1}$TM$",
                        HttpUtility.UrlEncode(param.userid),
                        HttpUtility.UrlEncode(param.fromOName),
                        HttpUtility.UrlEncode(param.toOName));
                    ct = O_AddMsg(param.siteid, param.userid, param.sid, ct);

                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// 接入新的会话时，调用处理上一次的转接记录
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="acceptType">0： 表示主动接入，1：表示排队接入，2转移接入</param>
        /// <param name="sid"></param>
        public static void accept_transferinfo(string siteid, string userid, string sid, int acceptType = 2)
        {
            var param = new
            {
                siteid = siteid,
                userid = userid,
                sid = sid,
                acceptType = acceptType
            };
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // With acceptType 2 and userid u1 the text is
                    // 处理转移记录$TM$status-type$TM$2,userid$TM$u1.
                    string ct = string.Format("处理转移记录$TM$status-type$TM${0},userid$TM${1}", param.acceptType, HttpUtility.UrlEncode(param.userid));
                    ct = DaoACT_COMMON.O_AddMsg(param.siteid, param.userid, param.sid, ct);

                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// 发送会话转移协议
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="sid"></param>
        /// <param name="content"></param>
        public static void acceptchatfromwaitanswer(string siteid, string userid, string sid, string content)
        {
            var param = new
            {
                siteid = siteid,
                userid = userid,
                sid = sid,
                content = content
            };
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The status-type is fixed at 1 here. content is appended as given, with no
                    // URL encoding, unlike the userid in accept_transferinfo.
                    string text = "处理转移记录$TM$status-type$TM$1,userid$TM$" + param.content;
                    string ct = DaoACT_COMMON.O_AddMsg(param.siteid, param.userid, param.sid, text);

                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// 自动转移
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="sid"></param>
        /// <param name="transferType"></param>
        /// <param name="transferFromOperator"></param>
        /// <param name="handledByOperator"></param>
        public static void AutoTransfer(string siteid, string userid, string sid, string transferType, string transferFromOperator, string handledByOperator = "")
        {
            var param = new
            {
                siteid = siteid,
                userid = userid,
                sid = sid,
                transferType = transferType,
                transferFromOperator = transferFromOperator,
                handledByOperator = handledByOperator
            };
            Task.Factory.StartNew(() =>
            {
                try
                {
                    string result = "自动转移";
                    // Only these three transferType values send anything; any other value finishes
                    // the task silently. Only the first form appends handledByOperator. For
                    // example, transferType 技术问题 with operator A sends 自动转移 技术问题 A.
                    if ("法律风险" == param.transferType)
                    {
                        O_AddMsg(param.siteid, param.userid, param.sid, result + " " + param.transferType + " " + param.transferFromOperator + " " + param.handledByOperator);
                    }
                    else if ("法律技术" == param.transferType)
                    {
                        O_AddMsg(param.siteid, param.userid, param.sid, result + " " + param.transferType + " " + param.transferFromOperator);
                    }
                    else if ("技术问题" == param.transferType)
                    {
                        O_AddMsg(param.siteid, param.userid, param.sid, result + " " + param.transferType + " " + param.transferFromOperator);
                    }


                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// 主动封禁、解封的访客，流程中做提示用
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="sid"></param>
        /// <param name="operatorName">操作员</param>
        /// <param name="isBlocked">true=封禁/false=解封</param>
        /// <param name="reason">原因</param>
        public static void BlockMaliciousVisitor(string siteid, string userid, string sid, string operatorName, bool isBlocked, string reason = "")
        {
            var param = new
            {
                siteid = siteid,
                userid = userid,
                sid = sid,
                operatorName = operatorName,
                isBlocked = isBlocked,
                reason = reason,
            };

            Task.Factory.StartNew(() =>
             {
                 try
                 {
                     // 构建消息内容
                     string templateKey = "封禁访客";
                     // The bool is formatted by string.Format as True or False. Operator A,
                     // blocked true and reason spam give 封禁访客$TM$A$TM$True$TM$spam; an empty
                     // reason leaves the text ending in a bare $TM$.
                     string str = string.Format("{0}$TM${1}$TM${2}$TM${3}", templateKey, param.operatorName, param.isBlocked, param.reason);

                     // 发送消息
                     DaoACT_COMMON.O_AddMsg(param.siteid, param.userid, param.sid, str);
                 }
                 catch (Exception)
                 {
                     // 静默处理异常，不影响主业务流程
                 }
             });
        }

    }
}
