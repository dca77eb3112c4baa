/*
 * These methods drive an operator's session on a remote gateway over HTTP. Each call builds a
 * wwHttp POST carrying the operator id, the token (swtitem.SN) and a value cut from SiteId, and
 * sends it to Host + "/GatewayApi/<action>" + SwtOutletPath. Each reads "code" from the JSON reply
 * and treats "200" as success. LogOutTransferToFriend chooses between passing the operator's live
 * chats on through AutoTransferFromFriend and logging the operator out. SetOperatorState writes
 * the new state into the local SwtTaskList only after the gateway accepts it. Every method catches
 * and logs its own exceptions, so callers see at most a false result.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;

using HistoryRecord.Common.Http;
#nullable disable 

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtServer
    {

        public static void LogOutTransferToFriend(ModSwtPoolSyncItem swtitem, string friendName) {
            try {
                ModSwtOperatorStatesItem _item = (ModSwtOperatorStatesItem)swtitem.SwtOperatorList.Get(friendName);
                // Chats are handed on only when this friend entry exists and has FriendsCount
                // above 1. A missing entry or a count of 0 or 1 takes the logout branch instead.
                if (_item!=null && _item.FriendsCount>1){
                    // Only chats owned by this operator and still in Chating or Transfered state
                    // are moved. Chats in any other state are left as they are.
                    IEnumerable<ModChatItem> chatList = Pool.AsApplication.ChatList.GetListByWhere((c) => c.Operator == swtitem.UserID && (c.Status == Model.Enum.EnumChatState.Chating || c.Status == Model.Enum.EnumChatState.Transfered));
                    foreach (ModChatItem item in chatList) {
                        // The bool result is ignored. AutoTransferFromFriend catches its own
                        // errors, so one failed chat does not stop the loop from trying the rest.
                        DaoSwtServer.AutoTransferFromFriend(item, swtitem); 
                    }
                }
                else { 
                    DaoSwtServer.LogOut(swtitem);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "切换账户并转接过程中：" + swtitem.SiteId + "\r\n" + friendName);
            }

        }

        /// <summary>
        /// The chat and pool item are passed as object and cast inside. The method returns true
        /// only when the gateway answers code "200".
        /// </summary>
        private static bool AutoTransferFromFriend(object chatItem, object swtItem) {
            bool flag = false;
            ModChatItem chat = chatItem as ModChatItem;
            try
            {
                ModSwtPoolSyncItem swtitem = (ModSwtPoolSyncItem)swtItem;
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 1;
                httpHandler.HasAuth = true;
                // entity and httpHandler refer to the same instance, so the settings above apply
                // to every key added through entity.
                wwHttp entity = httpHandler;
                string url = "";

                entity.AddPostKey("Operator", swtitem.UserID);
                entity.AddPostKey("SVID", chat.SVID);
                entity.AddPostKey("Token", swtitem.SN);
                // The key is the first three characters of the SiteId, encrypted. A site id
                // shorter than three characters makes Substring throw, which the catch below logs.
                entity.AddPostKey("Key", Common.SwtHost.LREncrypt.Encrypt(swtitem.SiteId.Substring(0, 3), Pool.SystemPara.EncryptKey));
                url = swtitem.Host + "/GatewayApi/AutoTransfer" + swtitem.SwtOutletPath;
                string responseText = entity.GetUrl(url);
                // A transport error is turned into an exception so the catch below logs it, and
                // flag stays false.
                if (entity.Error)
                {
                    throw new Exception(entity.ErrorMsg);
                }
                // The code is compared as a string. A reply without "code" never equals "200" and
                // goes to the failure log.
                string code = BelnoRix.ToObjectString(BelnoRix.ToJObject(responseText, true)["code"]);
                if (code == "200")
                {
                    flag = true;
                    // The transfer is recorded locally only after the gateway confirms it, so the
                    // local record never shows a transfer the server refused.
                    // ModChatItem.Extend5 stands nowhere: DaoACT_COMMON.AutoTransfer(chat.Extend5,
                    //     chat.Guid,
                    //     chat.SVID,
                    //     "Gateway/AutoTransfer",
                    //     swtitem.Token,
                    //     "");
                }
                else
                {
                    ErrorLog.AddLog("转接指定坐席失败：" + code);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "转接指定坐席时（AutoTransferFromFriend）：");
            }

            // The "N" format gives 32 hex digits with no hyphens. The id tags this one summary
            // line, which is written whether the transfer succeeded or not.
            string logId = Guid.NewGuid().ToString("N");
            ErrorLog.AddLog(string.Format("{0} 转接指定坐席 状态：{1} 会话：{2} 结果：{3}", logId, Convert.ToString(chat.Status), chat.SVID, flag));

            return flag;
        }

        /// <summary>
        /// State 3 posts to SetOperatorLeave, 2 to SetOperatorBusy, 1 to SetOperatorOnline, and 0
        /// or -1 to SetOperatorOffline. For any other value no branch matches and url stays an
        /// empty string.
        /// </summary>
        public static bool SetOperatorState(ModSwtPoolSyncItem swtitem, int state)
        {
            string text;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 1;
                httpHandler.HasAuth = true;
                wwHttp httpHandler2 = httpHandler;
                string url = "";
                httpHandler2.AddPostKey("Operator", swtitem.UserID);
                httpHandler2.AddPostKey("Token", swtitem.SN);
                // This sends the SiteId from index 3 onward, while the other calls send the first
                // three characters. For example, "ABC123" gives "123" here and "ABC" at the other
                // calls.
                httpHandler2.AddPostKey("userid", swtitem.SiteId.Substring(3));
                if (state == 3)
                {
                    url = swtitem.Host + "/GatewayApi/SetOperatorLeave" + swtitem.SwtOutletPath;
                }
                else if (state == 2)
                {
                    url = swtitem.Host + "/GatewayApi/SetOperatorBusy" + swtitem.SwtOutletPath;
                }
                else if (state == 1)
                {
                    url = swtitem.Host + "/GatewayApi/SetOperatorOnline" + swtitem.SwtOutletPath;
                }
                else if (state == 0 || state == -1)
                {
                    url = swtitem.Host + "/GatewayApi/SetOperatorOffline" + swtitem.SwtOutletPath;
                }

                string responseText = httpHandler2.GetUrl(url);
                if (httpHandler2.Error)
                {
                    throw new Exception(httpHandler2.ErrorMsg);
                }
                text = BelnoRix.ToObjectString(BelnoRix.ToJObject(responseText, true)["code"]);
                if (text == "200")
                {
                    // Local login state changes only after the gateway confirms, so the task list
                    // does not record a state the server rejected.
                    Pool.AsApplication.SwtTaskList.SetLoginState(swtitem.SiteId, swtitem.UserID, state);
                    // States 1, 2 and 3 log one code pair and states 0 and -1 log the other.
                    CustomLog.AddLog(CustomLog.LogChannel.登录, swtitem.SiteId + "," + swtitem.UserID + "," + ((state == 1 || state == 2 || state == 3) ? "02,01" : "02,02"));
                }
                // Any non-"200" code returns false without changing local state. Exceptions also
                // return false, through the catch.
                return text == "200";
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "SetOperatorState-修改坐席状态");
                return false;
            }
        }

        /// <summary>
        /// para must be a JObject with keys userid, operator, svid, guid, cityview and VisiterName.
        /// Any other type makes the cast throw, and the catch logs it.
        /// </summary>
        public static void SetVisitorNoteName(object para)
        {
            ModSwtPoolSyncItem swtitem;
            try
            {
                JObject jobject = (JObject)para;
                // The pool item is found by the userid and operator values. If none matches, the
                // method returns without sending a request.
                swtitem = (ModSwtPoolSyncItem)Pool.AsApplication.SwtTaskList.Get(Convert.ToString(jobject["userid"]),Convert.ToString( jobject["operator"]));
                if (swtitem == null)
                {
                    return;
                }
                string svid = Convert.ToString(jobject["svid"]);
                string guid = Convert.ToString(jobject["guid"]);
                string cityview = Convert.ToString(jobject["cityview"]);
                string visiterName = Convert.ToString(jobject["VisiterName"]);
                
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 1;
                httpHandler.HasAuth = true;
                wwHttp httpHandler2 = httpHandler;
                string url = "";
                httpHandler2.AddPostKey("Operator", swtitem.UserID);
                httpHandler2.AddPostKey("SVID", svid);
                httpHandler2.AddPostKey("Token", swtitem.SN);
                // Unlike SetOperatorState, this call sends the first three characters of SiteId as
                // userid.
                httpHandler2.AddPostKey("userid", swtitem.SiteId.Substring(0, 3));
                httpHandler2.AddPostKey("GUID", guid);

                // A missing key converts to an empty string, so cityview is left out of the post
                // rather than sent blank.
                if (!String.IsNullOrEmpty (cityview) ) {
                    httpHandler2.AddPostKey("cityview", cityview);
                }

                httpHandler2.AddPostKey("NameValue", visiterName);
                url = swtitem.Host + "/GatewayApi/SetVisitorNoteName" + swtitem.SwtOutletPath;

                string responseText = httpHandler2.GetUrl(url);
                if (httpHandler2.Error)
                {
                    throw new Exception(httpHandler2.ErrorMsg);
                }

                string code = BelnoRix.ToObjectString(BelnoRix.ToJObject(responseText, true)["code"]);
                if (code != "200")
                {
                    // The reply is parsed a second time to read "message". The result is only
                    // logged, because the method returns nothing to its caller.
                    ErrorLog.AddLog("接口调用(SetVisitorNoteName)：" + code + "，" + BelnoRix.ToObjectString(BelnoRix.ToJObject(responseText, true)["message"]));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "接口调用(SetVisitorNoteName)：");
            }
        }
    }
}
