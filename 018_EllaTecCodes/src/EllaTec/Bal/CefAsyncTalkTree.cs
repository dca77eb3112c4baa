using Net.HtmlUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Bal
{
    // 关联 JS 方法的类
    public partial class CefAsyncTalkTree : JSObject
    {
        /// <summary>
        /// The main window that the handlers answer the page through.
        /// </summary>
        private frmMain mainForm;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CefAsyncTalkTree(frmMain parentForm)
        {
            this.mainForm = parentForm;
            // 注册 C# 异步回调 JS 方法的方法
            this.AddFunction("setCrossSite").Execute += this.SetCrossSite;
            // handler stands nowhere: this.AddFunction("getMsg").Execute += this.GetMsg;
            // handler stands nowhere: this.AddFunction("getMsgInfo").Execute += this.GetMsgInfo;
            // handler stands nowhere: this.AddFunction("recallMsg").Execute += this.RecallMsg;
            // handler stands nowhere: this.AddFunction("isMaxMsg").Execute += this.IsMaxMsg;
            // handler stands nowhere: this.AddFunction("getMaxMsg").Execute += this.GetMaxMsg;
            // handler stands nowhere: this.AddFunction("isTopMsg").Execute += this.IsTopMsg;
            // handler stands nowhere: this.AddFunction("sendMag").Execute += this.SendMag;
            // handler stands nowhere: this.AddFunction("sendImg").Execute += this.SendImg;
            // handler stands nowhere: this.AddFunction("sendFile").Execute += this.SendFile;
            // handler stands nowhere: this.AddFunction("sendMixMsg").Execute += this.SendMixMsg;
            // handler stands nowhere: this.AddFunction("updateMsgList").Execute += this.UpdateMsgList;
            // handler stands nowhere: this.AddFunction("updateMsgListBig").Execute += this.UpdateMsgListBig;
            // handler stands nowhere: this.AddFunction("sendEmailCode").Execute += this.SendEmailCode;
            // handler stands nowhere: this.AddFunction("findPass").Execute += this.FindPass;
            // handler stands nowhere: this.AddFunction("test").Execute += this.Test;
            // handler stands nowhere: this.AddFunction("syncIpById").Execute += this.SyncIpById;
            // handler stands nowhere: this.AddFunction("getFileBatchList").Execute += this.GetFileBatchList;
            // handler stands nowhere: this.AddFunction("getTodoList").Execute += this.GetTodoList;
            // handler stands nowhere: this.AddFunction("setMsgFaildById").Execute += this.SetMsgFaildById;
            // handler stands nowhere: this.AddFunction("getLogInfo").Execute += this.GetLogInfo;
            // handler stands nowhere: this.AddFunction("cancleUpLoadSend").Execute += this.CancleUpLoadSend;
            // handler stands nowhere: this.AddFunction("cancleUpLoadSendById").Execute += this.CancleUpLoadSendById;
            // handler stands nowhere: this.AddFunction("cancleDowload").Execute += this.cancleDowload;
            // handler stands nowhere: this.AddFunction("cancleDowloadById").Execute += this.cancleDowloadById;
            // handler stands nowhere: this.AddFunction("delFileByIp").Execute += this.DelFileByIp;
            this.AddFunction("addCrossSite").Execute += this.AddCrossSite;
            this.AddFunction("getCrossSite").Execute += this.GetCrossSite;
            this.AddFunction("deleteCrossSite").Execute += this.DeleteCrossSite;
            this.AddFunction("openFileByPath").Execute += this.OpenFileByPath;
            this.AddFunction("openFieldByPath").Execute += this.OpenFieldByPath;
            // handler stands nowhere: this.AddFunction("getTalkTree").Execute += this.GetTalkTree;
            // handler stands nowhere: this.AddFunction("getEmojiPackageList").Execute += this.GetEmojiPackageList;
            // handler stands nowhere: this.AddFunction("uploadFileByPath").Execute += this.UploadFileByPath;
            this.AddFunction("getRobot").Execute += this.GetRobot;
            this.AddFunction("is64PlantForm").Execute += this.Is64PlantForm;
            this.AddFunction("getHeadPic").Execute += this.GetHeadPic;
            this.AddFunction("sendMsgXj").Execute += this.SendMsgXj;
            this.AddFunction("sendImgXj").Execute += this.SendImgXj;
            this.AddFunction("sendFileXj").Execute += this.SendFileXj;
            this.AddFunction("sendMask").Execute += this.SendMask;
            this.AddFunction("UpdateTalkTxt").Execute += this.UpdateTalkTxt;
            this.AddFunction("getRemoteDesktopInClient").Execute += this.GetRemoteDesktopInClient;
            // The handlers below stand in this class's pieces and had no page registration; each is put on the
            // page like the others, under its own name with a small first letter.
            this.AddFunction("addChangYongHuaTab").Execute += this.AddChangYongHuaTab;
            this.AddFunction("changeCustomerLink").Execute += this.ChangeCustomerLink;
            this.AddFunction("deleteChangYongHuaItem").Execute += this.DeleteChangYongHuaItem;
            this.AddFunction("getChangYongHuaList").Execute += this.GetChangYongHuaList;
            this.AddFunction("insertBiaoQing").Execute += this.InsertBiaoQing;
            this.AddFunction("insertChatImage").Execute += this.InsertChatImage;
            this.AddFunction("lockCustomer").Execute += this.LockCustomer;
            this.AddFunction("openKeFuFailEndPage").Execute += this.OpenKeFuFailEndPage;
            this.AddFunction("recordSearchHistory").Execute += this.RecordSearchHistory;
            this.AddFunction("searchFiles").Execute += this.SearchFiles;
            this.AddFunction("setChangYongHuaItem").Execute += this.SetChangYongHuaItem;
            this.AddFunction("showFileProgress").Execute += this.ShowFileProgress;
            this.AddFunction("upgradeWebLink").Execute += this.UpgradeWebLink;
            this.AddFunction("nethelperSwitchSwtDisconnect").Execute += this.nethelperSwitchSwtDisconnect;
            this.AddFunction("notifyChatListSwtMove").Execute += this.notifyChatListSwtMove;
            this.AddFunction("notifyNethelperSubmitMessage").Execute += this.notifyNethelperSubmitMessage;
            this.AddFunction("persistenceSwitchSwtVisitorLeave").Execute += this.persistenceSwitchSwtVisitorLeave;
            this.AddFunction("syncSwtCrossSiteSync").Execute += this.syncSwtCrossSiteSync;
            this.AddFunction("init").Execute += this.Init;
            // The workers of the pieces, through the handlers of CefAsyncTalkTree.Handlers.cs.
            this.AddFunction("loadTalkTree").Execute += this.JsLoadTalkTree;
            this.AddFunction("loadOperatorStates").Execute += this.JsLoadOperatorStates;
            this.AddFunction("getChatTree").Execute += this.JsGetChatTree;
            this.AddFunction("getPageChatTree").Execute += this.JsGetPageChatTree;
            this.AddFunction("setTransfer").Execute += this.JsSetTransfer;
            this.AddFunction("setBdtgInviteAgentEvaluation").Execute += this.JsSetBdtgInviteAgentEvaluation;
            this.AddFunction("searchUnamesMsgs").Execute += this.JsSearchUnamesMsgs;
            this.AddFunction("getShieldChatList").Execute += this.JsGetShieldChatList;
            this.AddFunction("delShieldChatList").Execute += this.JsDelShieldChatList;
            this.AddFunction("configChange").Execute += this.JsConfigChange;
            this.AddFunction("setAllSwtState").Execute += this.JsSetAllSwtState;
            // The visitor-side handlers of CefAsyncTalkTree.2.cs, under their own names.
            this.AddFunction("for_fk_isHTML5").Execute += this.for_fk_isHTML5;
            this.AddFunction("for_fk_GetFanKuiBase64").Execute += this.for_fk_GetFanKuiBase64;
            this.AddFunction("for_fk_GetMsgFillParmet").Execute += this.for_fk_GetMsgFillParmet;
            this.AddFunction("for_fk_GetRecentChatCookie").Execute += this.for_fk_GetRecentChatCookie;
            this.AddFunction("for_fk_GetData2Js").Execute += this.for_fk_GetData2Js;
            this.AddFunction("for_fk_GetSearch2Js").Execute += this.for_fk_GetSearch2Js;
            this.AddFunction("for_fk_GetVisitorListItem").Execute += this.for_fk_GetVisitorListItem;
            this.AddFunction("for_fk_GetJiaoChengBase64").Execute += this.for_fk_GetJiaoChengBase64;
            this.AddFunction("for_fk_GetBangZhuBase64").Execute += this.for_fk_GetBangZhuBase64;
            this.AddFunction("for_fk_GetGongGaoBase64").Execute += this.for_fk_GetGongGaoBase64;
            this.AddFunction("for_fk_GetTiShiBase64").Execute += this.for_fk_GetTiShiBase64;
            this.AddFunction("for_fk_addUploadServerLogChat").Execute += this.for_fk_addUploadServerLogChat;
            this.AddFunction("for_fk_GetFanKuiArrayJsons").Execute += this.for_fk_GetFanKuiArrayJsons;
            this.AddFunction("getIsFtpSend").Execute += (sender, e) =>
            {
                try
                {
                    // The page gets true only when IsFtpSend is exactly 1. Any other number gives
                    // false.
                    e.SetReturnValue(CfrV8Value.CreateBool(AsApplication.SystemSettingInfo.IsFtpSend == 1));
                }
                catch
                {
                    // If reading the settings throws, the page gets false, so it never sees an
                    // exception from this call.
                    e.SetReturnValue(CfrV8Value.CreateBool(false));
                }
            };
            this.AddFunction("addTalkIp").Execute += this.AddTalkIp;
        }

        // 检查页面传入的会话，找出本地会话列表中没有的会话
        private void AddTalkIp(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // With no argument or a null string, the method returns at once and reports
                // nothing.
                if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null) return;
                string json = e.Arguments[0].StringValue.ToString();
                if (!string.IsNullOrEmpty(json))
                {
                    List<string> newIds = new List<string>();
                    JArray items = JArray.Parse(json);
                    // The known ids (each chat's SessionID, the id the page knows it by) are read
                    // once, before the loop. The match is exact and
                    // case-sensitive, so "A1" and "a1" count as different conversations.
                    string[] existIds = AsApplication.ChatList.GetList().Select(x => x.SessionID).ToArray();
                    foreach (JToken item in items)
                    {
                        string id = item.Value<string>("id");
                        // Entries with a missing or empty id are skipped. If the page sends the
                        // same unknown id twice, it is added and shown twice.
                        if (!string.IsNullOrEmpty(id) && !existIds.Contains(id))
                        {
                            // The nickname is only used in the console line below. If decoding
                            // fails, the entry is still reported with its nickname as sent.
                            try
                            {
                                string nickName = item.Value<string>("nickName");
                                // URL decoding runs first, then HTML decoding. For example,
                                // "%26amp%3B" becomes "&amp;" and then "&".
                                item["nickName"] = HttpUtility.HtmlDecode(HttpUtility.UrlDecode(nickName));
                            }
                            catch
                            {
                            }
                            Console.WriteLine("新会话：" + item.ToString(Formatting.None));
                            newIds.Add(id);
                        }
                    }
                    // The tray tip (5 seconds) appears only when at least one id is new, and one
                    // tip lists all of them.
                    if (newIds.Count > 0)
                    {
                        Console.WriteLine("本地没有的会话：" + JsonConvert.SerializeObject(newIds));
                        this.mainForm.ShowBalloonTipDelegate(5, "发现新会话：" + BelnoRix.ToListString(newIds, ",") + "，请刷新会话列表");
                    }
                }
            }
            catch (Exception ex)
            {
                // A malformed JSON array ends up here. Nothing is reported to the page.
                ErrorLog.AddErrorLog(ex, "检查页面传入的会话列表出错");
            }
        }

        private void GetRemoteDesktopInClient(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // If the settings cannot be read, the page gets 1.
            int value = 1;
            try
            {
                value = AsApplication.SystemSettingInfo.RemoteDesktopInClient;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "getRemoteDesktopInClient");
            }
            e.SetReturnValue(CfrV8Value.CreateInt(value));
        }

        // 重置各账号的会话列表初始化状态并通知页面
        private void UpdateTalkTxt(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                List<ModSwtPoolSyncItem> list = AsApplication.SwtTaskList.GetList();
                foreach (ModSwtPoolSyncItem item in list)
                {
                    // Only accounts still marked as loading their first chat list are switched
                    // over to the logged-in state. Other accounts keep their flags.
                    if (item.M_IsFirstInitChatListIng)
                    {
                        item.M_IsFirstInitChatListIng = false;
                        item.M_IsLoginInitChat = true;
                    }
                }
                Console.WriteLine(string.Format("{0} 会话列表初始化完成", (object)DateTime.Now));
                Console.WriteLine("重新加载会话列表");
                // The page reloads its list on every call, even when no account flag changed.
                this.mainForm.ExecuteJavascript("reloadTalkList()");
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "UpdateTalkTxt");
            }
        }

        private void SendImgXj(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // This getter and the ones below have no try/catch. If SystemSettingInfo cannot be
            // read, the exception goes back to the handler instead of returning a default value.
            e.SetReturnValue(CfrV8Value.CreateInt(AsApplication.SystemSettingInfo.SendImgXj));
        }

        private void SendMsgXj(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateInt(AsApplication.SystemSettingInfo.SendMsgXj));
        }

        private void SendFileXj(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateInt(AsApplication.SystemSettingInfo.SendFileXj));
        }

        private void SendMask(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateInt(AsApplication.SystemSettingInfo.SendMask));
        }

        private void GetRobot(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateInt(AsApplication.SystemSettingInfo.Robot));
        }

        private void GetHeadPic(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The page gets an empty string when there is no string argument, when no account has
            // that id, or when the lookup throws.
            string headPic = "";
            try
            {
                if (e.Arguments.Length > 0 && e.Arguments[0].IsString)
                {
                    string id = e.Arguments[0].StringValue;
                    // The id must equal the account ID exactly. The first matching account is
                    // used.
                    ModSwtPoolSyncItem item = AsApplication.SwtTaskList.GetItem(x => x.ID == id);
                    if (item != null)
                    {
                        // HeadPic is passed through as stored. If it is null, CreateString
                        // receives null.
                        headPic = item.HeadPic;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "getHeadPic");
            }
            e.SetReturnValue(CfrV8Value.CreateString(headPic));
        }
    }
}
