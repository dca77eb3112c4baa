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
            this.AddFunction("getMsg").Execute += this.GetMsg;
            this.AddFunction("getMsgInfo").Execute += this.GetMsgInfo;
            this.AddFunction("recallMsg").Execute += this.RecallMsg;
            this.AddFunction("isMaxMsg").Execute += this.IsMaxMsg;
            this.AddFunction("getMaxMsg").Execute += this.GetMaxMsg;
            this.AddFunction("isTopMsg").Execute += this.IsTopMsg;
            this.AddFunction("sendMag").Execute += this.SendMag;
            this.AddFunction("sendImg").Execute += this.SendImg;
            this.AddFunction("sendFile").Execute += this.SendFile;
            this.AddFunction("sendMixMsg").Execute += this.SendMixMsg;
            this.AddFunction("updateMsgList").Execute += this.UpdateMsgList;
            this.AddFunction("updateMsgListBig").Execute += this.UpdateMsgListBig;
            this.AddFunction("sendEmailCode").Execute += this.SendEmailCode;
            this.AddFunction("findPass").Execute += this.FindPass;
            this.AddFunction("test").Execute += this.Test;
            this.AddFunction("syncIpById").Execute += this.SyncIpById;
            this.AddFunction("getFileBatchList").Execute += this.GetFileBatchList;
            this.AddFunction("getTodoList").Execute += this.GetTodoList;
            this.AddFunction("setMsgFaildById").Execute += this.SetMsgFaildById;
            this.AddFunction("getLogInfo").Execute += this.GetLogInfo;
            this.AddFunction("cancleUpLoadSend").Execute += this.CancleUpLoadSend;
            this.AddFunction("cancleUpLoadSendById").Execute += this.CancleUpLoadSendById;
            this.AddFunction("cancleDowload").Execute += this.cancleDowload;
            this.AddFunction("cancleDowloadById").Execute += this.cancleDowloadById;
            this.AddFunction("delFileByIp").Execute += this.DelFileByIp;
            this.AddFunction("addCrossSite").Execute += this.AddCrossSite;
            this.AddFunction("getCrossSite").Execute += this.GetCrossSite;
            this.AddFunction("deleteCrossSite").Execute += this.DeleteCrossSite;
            this.AddFunction("openFileByPath").Execute += this.OpenFileByPath;
            this.AddFunction("openFieldByPath").Execute += this.OpenFieldByPath;
            this.AddFunction("getTalkTree").Execute += (sender, e) => e.SetReturnValue(this.GetTalkTree(sender, e));
            this.AddFunction("getEmojiPackageList").Execute += this.GetEmojiPackageList;
            this.AddFunction("uploadFileByPath").Execute += this.UploadFileByPath;
            this.AddFunction("getRobot").Execute += this.GetRobot;
            this.AddFunction("is64PlantForm").Execute += this.Is64PlantForm;
            this.AddFunction("getHeadPic").Execute += this.GetHeadPic;
            this.AddFunction("sendMsgXj").Execute += this.SendMsgXj;
            this.AddFunction("sendImgXj").Execute += this.SendImgXj;
            this.AddFunction("sendFileXj").Execute += this.SendFileXj;
            this.AddFunction("sendMask").Execute += this.SendMask;
            this.AddFunction("UpdateTalkTxt").Execute += this.UpdateTalkTxt;
            this.AddFunction("getRemoteDesktopInClient").Execute += this.GetRemoteDesktopInClient;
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
                    // The known ids are read once, before the loop. The match is exact and
                    // case-sensitive, so "A1" and "a1" count as different conversations.
                    string[] existIds = AsApplication.ChatList.GetList().Select(x => x.ID).ToArray();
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
                    // The tip appears only when at least one id is new, and one tip lists all of
                    // them.
                    if (newIds.Count > 0)
                    {
                        Console.WriteLine("本地没有的会话：" + JsonConvert.SerializeObject(newIds));
                        this.mainForm.ShowTips("发现新会话：" + BelnoRix.ToListString(newIds, ",") + "，请刷新会话列表", "提示");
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
