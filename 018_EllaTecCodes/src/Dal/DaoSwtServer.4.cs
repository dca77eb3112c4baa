/*
 * Wraps calls to a remote chat server's HTTP API for one pooled session: setting a visitor type,
 * setting a chat type, transferring a chat to another agent, and collecting an agent's open chats
 * at logout. Each request uses a fresh wwHttp handle set to JSON with basic authentication. It
 * posts the session's loginid, sessionid and visitor keys to swtitem.Host plus an /api path, with
 * id set to swtitem.SessionId, and then reads the first_resp field of the parsed reply. A
 * transport error is rethrown as an exception, and each method wraps its work in a catch-all that
 * logs through ErrorLog, so the bool methods report failure by returning false.
 */
using System;
using System.Collections.Generic;
using EllaTec.Codes.Http;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Mod;
using Newtonsoft.Json;
using EllaTec.Codes.Common;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtServer
    {
        /// <summary>
        /// 设置visitor_type【eg：任务接待人员、班组接待人员】(嘘寒问暖信息)
        /// </summary>
        /// <param name="sessionid">【必需参数】访客Session Id，取自访客来访接口</param>
        /// <param name="visitor_type">【必需参数】访问类型 string[1,50]	</param>
        /// <param name="visitor_typename">【可选参数】访问类型名称</param>
        /// <param name="visitorid">【可选参数】访客标识</param>
        /// <returns>True：成功；False：失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool SetVisitorType(ModSwtPoolSyncItem swtitem, string sessionid, string visitor_type, string visitor_typename, string visitorid)
        {
            // Stays false unless the server answers with first_resp equal to "0"; any exception
            // below also leaves it false.
            bool result = false;
            try
            {
                wwHttp handle = new wwHttp();
                handle.RequestType = HttpRequestType.Json;

                handle.BasicAuthen = true;
                handle.AddPostKey("loginid", swtitem.LoginID);
                handle.AddPostKey("sessionid", sessionid);
                handle.AddPostKey("visitor", swtitem.SessionId);
                // The authorization value is the Base64 of the first three characters of
                // swtitem.UserID; a UserID shorter than three characters makes Substring throw,
                // and the catch turns that into a false result.
                handle.AddPostKey("authorization", StringUtil.Base64Encode(swtitem.UserID.Substring(0, 3)));

                handle.AddPostKey("visitor_type", visitor_type);
                handle.AddPostKey("visitor_typename", visitor_typename);
                handle.AddPostKey("visitorid", visitorid);

                // GetUrl sends the posted keys and returns the reply body; the id query string
                // repeats swtitem.SessionId, the same value posted as visitor.
                string handleResponse = handle.GetUrl(swtitem.Host + "/api/visitor?id=" + swtitem.SessionId);

                // Rethrown so the catch below logs the transport error message and the method
                // returns false without parsing the reply.
                if (handle.Error)
                {
                    throw new Exception(handle.ErrorMsg);
                }

                // first_resp is read as a string, so it must match the literal "0" exactly, e.g.
                // "0" succeeds while "1" fails.
                string json = (string)BelnoRix.ToJObject(handleResponse, true)["first_resp"];

                if (json == "0")
                {
                    //设置成功 
                    result = true;
                }
            }
            catch (Exception er)
            {
                //基础异常
                ErrorLog.AddErrorLog(er, "SetVisitorType");
            }

            return result;
        }
        /// <summary>
        /// 设置对话类型[eg：聊天类型为群聊]（或者无）
        /// </summary>
        /// <param name="sessionid">【必需参数】访客Session Id，取自访客来访接口</param>
        /// <param name="chattype">【可选参数】对话类型：String1聊天类型为群聊2聊天类型为紧急chattype String枚举值：1（非必需）</param>
        /// <param name="ticks">第一次设置不成功时，随第二次设置一起提交</param>
        /// <returns>True：成功；False：失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool SetChatType(ModSwtPoolSyncItem swtitem, string sessionid, string chattype, long ticks)
        {
            bool result = false;
            try
            {
                wwHttp handle = new wwHttp();
                handle.RequestType = HttpRequestType.Json;
                handle.BasicAuthen = true;

                handle.AddPostKey("loginid", swtitem.LoginID);
                handle.AddPostKey("sessionid", sessionid);
                handle.AddPostKey("visitor", swtitem.SessionId);
                handle.AddPostKey("authorization", StringUtil.Base64Encode(swtitem.UserID.Substring(0, 3)));
                handle.AddPostKey("chattype", chattype);

                // The first attempt goes to /api/consultation with the key chattype, and success
                // here is first_resp "0".
                string handleResponse = handle.GetUrl(swtitem.Host + "/api/consultation?id=" + swtitem.SessionId);

                // A transport error throws before the fallback is reached, so /api/chattype is
                // tried only when the first server replied with something other than "0".
                if (handle.Error)
                {
                    throw new Exception(handle.ErrorMsg);
                }

                string b_json = (string)BelnoRix.ToJObject(handleResponse, true)["first_resp"];

                if (b_json == "0")
                {
                    //设置成功
                    result = true;
                }
                else
                {
                    //设置不成功，改用另一接口重新设置
                    handle = new wwHttp();
                    // A fresh handle starts with none of the first request's keys; the fallback
                    // posts the same identity keys again plus ticks.
                    handle.RequestType = HttpRequestType.Json;
                    handle.BasicAuthen = true;

                    handle.AddPostKey("authorization", StringUtil.Base64Encode(swtitem.UserID.Substring(0, 3)));
                    handle.AddPostKey("visitor", swtitem.SessionId);
                    // The fallback names this key chat_type rather than chattype.
                    handle.AddPostKey("chat_type", chattype);
                    handle.AddPostKey("sessionid", sessionid);
                    // ticks is sent as its decimal text, e.g. 638000 is posted as "638000".
                    handle.AddPostKey("ticks", ticks.ToString());
                    handle.AddPostKey("loginid", swtitem.LoginID);

                    handleResponse = handle.GetUrl(swtitem.Host + "/api/chattype?id=" + swtitem.SessionId);

                    if (handle.Error)
                    {
                        throw new Exception(handle.ErrorMsg);
                    }

                    b_json = (string)BelnoRix.ToJObject(handleResponse, true)["first_resp"];

                    // The fallback signals success with the string "true", not "0"; any other
                    // value leaves result false.
                    if (b_json == "true")
                    {
                        //设置成功
                        result = true;
                    }
                }
            }
            catch (Exception er)
            {
                //基础异常
                ErrorLog.AddErrorLog(er, "SetChatType");
            }
            return result;

        }

        /// <summary>
        /// 自动转坐席，转接成功后记录转接信息
        /// </summary>
        /// <param name="sessionid">【必需参数】访客Session Id，取自访客来访接口</param>
        /// <param name="chatItem">要转接的对话</param>
        /// <returns>True：成功；False：失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool AutoTransfer2(ModSwtPoolSyncItem swtitem, string sessionid, ModChatItem chatItem)
        {
            bool result = false;

            try
            {
                wwHttp handle = new wwHttp();
                handle.RequestType = HttpRequestType.Json;
                handle.BasicAuthen = true;


                // mydic holds the same four keys that are posted below, and its only use is to be
                // written to the transfer log as JSON.
                Dictionary<string, string> mydic = new Dictionary<string, string>();
                mydic.Add("loginid", swtitem.LoginID);
                mydic.Add("sessionid", sessionid);
                mydic.Add("visitor", swtitem.SessionId);
                // password is the Base64 of the first three UserID characters passed through
                // LREncrypt.Decrypt with SystemPara.EncryptKey; the same value is computed again
                // for the post below.
                mydic.Add("password", Common.SwtHost.LREncrypt.Decrypt(StringUtil.Base64Encode(swtitem.UserID.Substring(0, 3)), SystemPara.EncryptKey));

                string url = swtitem.Host + "/api/transfer?id=" + swtitem.SessionId;
                CustomLog.AddLog(CustomLog.LogChannel.超时未回复自动转接, "AutoTransfer url:" + url);
                CustomLog.AddLog(CustomLog.LogChannel.超时未回复自动转接, "AutoTransfer," + JsonConvert.SerializeObject(mydic));

                handle.AddPostKey("loginid", swtitem.LoginID);
                handle.AddPostKey("sessionid", sessionid);
                handle.AddPostKey("visitor", swtitem.SessionId);
                handle.AddPostKey("password", Common.SwtHost.LREncrypt.Decrypt(StringUtil.Base64Encode(swtitem.UserID.Substring(0, 3)), SystemPara.EncryptKey));

                string handleResponse = handle.GetUrl(url);

                if (handle.Error)
                {
                    CustomLog.AddLog(CustomLog.LogChannel.超时未回复自动转接, "AutoTransfer error:" + handle.ErrorMsg);
                    throw new Exception(handle.ErrorMsg);
                }

                string b_response = (string)BelnoRix.ToJObject(handleResponse, true)["first_resp"];
                CustomLog.AddLog(CustomLog.LogChannel.超时未回复自动转接, "访问结果:" + b_response);

                // Only a "0" reply counts as a completed transfer and triggers
                // DaoACT_COMMON.AutoTransfer, which records the chat's operator and destination
                // with swtitem's ChatCode and SessionId; any other reply is logged as a transfer
                // error code.
                if (b_response == "0")
                {
                    result = true;
                    DaoACT_COMMON.AutoTransfer(chatItem.Operator, swtitem.ChatCode, chatItem.Destination, "jobinput010001", swtitem.SessionId.ToString(), "");
                }
                else
                {
                    ErrorLog.AddLog("转接错误代码:" + b_response);
                }

            }
            catch (Exception er)
            {
                //基础异常
                ErrorLog.AddErrorLog(er, "SetAutoTransfer");
            }

            string guid = Guid.NewGuid().ToString("N");

            // This runs after the try and catch, so the outcome is logged whether or not the
            // transfer succeeded; chatItem must not be null, because a null here is outside the
            // catch and propagates to the caller.
            ErrorLog.AddLog(String.Format("ChatCode:{0} Destination:{1} FormUserNo:{2} ChatService: {3} ", guid, chatItem.Destination, chatItem.Operator, result));
            return result;

        }


        /// <summary>
        /// 坐席退出时，将其接待中和排队中的对话转给其他坐席
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void LogOutAutoTransfer(ModSwtPoolSyncItem swtitem)
        {
            // Any exception is logged together with the agent's UserID and SessionId and is not
            // rethrown.
            try
            {
                // The query selects the chats whose Operator is this session's UserID and whose
                // Status is Chating or Transfered.
                List<ModChatItem> chatlist = EllaTec.Codes.Pool.AsApplication.ChatList.GetListByWhere(m => m.Operator == swtitem.UserID && (m.Status == Model.Enum.EnumChatState.Chating || m.Status == Model.Enum.EnumChatState.Transfered));

                foreach (var chat in chatlist)
                {
                    // ModChatItem.TransferAnyCsr stands nowhere: chat.TransferAnyCsr(swtitem);
                }

            }
            catch (Exception er)
            {
                //基础异常 处理消息消息处理不了 列入日志方便改进程序
                ErrorLog.AddErrorLog(er, String.Format("转接发生bug 软件工号{0} sessionid [{1}]",swtitem.UserID, swtitem.SessionId));
                
            }
        }
    }
}
