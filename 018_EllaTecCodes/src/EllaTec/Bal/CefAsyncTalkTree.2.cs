/*
 * JavaScript callbacks from the visitor chat page, each run from a CEF V8 handler's execute event,
 * answer the page in one of four ways. Some hand back a setting from
 * AsApplication.SystemSettingInfo, some work out a value from the arguments, some queue work on
 * the thread pool, and some write shared state on AsApplication that other code reads later.
 * Results reach the page only through SetReturnValue. A handler that returns early, or logs an
 * exception, leaves the call without a return value.
 */
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Microsoft.Win32;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Bal
{
    public partial class CefAsyncTalkTree : JSObject
    {
        /// <summary>
        /// 访客端访问 - H5端
        /// </summary>
        private void for_fk_isHTML5(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Clears the H5 visitor's address, area and API id on the shared current-chat record;
            // -1 serves as the "no API" value for the id.
            AsApplication.CurrentChatInfo.H5_IP = "";
            AsApplication.CurrentChatInfo.H5_Area = "";
            AsApplication.CurrentChatInfo.H5_ApiId = -1;
        }

        /// <summary>
        /// 聊天访客端打开即时反馈窗口
        /// </summary>
        private void for_fk_GetFanKuiBase64(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // This reply is encoded, while the four tutorial, help, notice and tip handlers below
            // decode their settings: the setting's text becomes ASCII bytes, and those bytes
            // become Base64 for the page.
            c.SetReturnValue(CfrV8Value.CreateString(Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(AsApplication.SystemSettingInfo.Fk_FanKui_Base64))));
        }

        /// <summary>
        /// 访客端访问 - 留言训信自动补齐
        /// </summary>
        private void for_fk_GetMsgFillParmet(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // Needs exactly two arguments, a non-empty time text and a number of minutes to add;
            // anything else returns with no reply.
            if (c.Arguments.Length != 2 || string.IsNullOrEmpty(c.Arguments[0].StringValue)) return;
            string key = c.Arguments[0].StringValue;
            // This conversion runs outside the try block, so an exception from it is not logged
            // here.
            int keyData = Convert.ToInt32(c.Arguments[1]);
            try
            {
                // The time is expected as "hours:minutes"; without a colon, times[1] throws, the
                // exception is logged and the page gets no value.
                string[] times = key.Split(new char[] { ':' });
                int loginHour = Convert.ToInt32(times[0]);
                int loginMinute = Convert.ToInt32(times[1]);
                // Adding the minutes carries one hour when the sum reaches 60. For example,
                // "08:45" plus 30 gives 75, so the hour becomes 9 and the minute 15.
                if (loginMinute + keyData >= 60)
                {
                    loginHour++;
                    loginMinute = loginMinute + keyData - 60;
                }
                else
                {
                    loginMinute += keyData;
                }
                // Hours of 99 or more cannot fit the two-digit form, so a fixed resource text is
                // returned in its place.
                if (loginHour >= 99)
                {
                    c.SetReturnValue(CfrV8Value.CreateString((APPResourceStringHelper.GetString(96026))));
                    return;
                }

                // Single-digit hours and minutes get a leading zero, with a resource string
                // between them; "09" and "15" from the example above give 09, the separator, then
                // 15.
                c.SetReturnValue(CfrV8Value.CreateString(((loginHour.ToString().Length == 1 ? "0" : "") + loginHour + APPResourceStringHelper.GetString(96038) + (loginMinute.ToString().Length == 1 ? "0" : "") + loginMinute)));
            }
            catch (Exception ex)
            {
                // The log entry carries the original time text and the minutes, so the failing
                // input can be traced.
                ErrorLog.AddErrorLog(ex, APPResourceStringHelper.GetString(96041) + key + APPResourceStringHelper.GetString(24262) + keyData);
            }
        }

        /// <summary>
        /// 聊天访客端取最近的联系窗口
        /// </summary>
        private void for_fk_GetRecentChatCookie(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // The page's arguments are ignored. The worker receives null as its state.
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(GetRecentChatCookieWork), null);
        }

        /// <summary>
        /// 聊天访客端访问 - 访客端常用链接保存
        /// </summary>
        public void AddCrossSite(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Each of these handlers passes only the first argument, as a string, to its worker on
            // the thread pool (the workers stand in CefAsyncTalkTree.4). Any further arguments
            // are dropped.
            if (e.Arguments.Length == 0 || null == e.Arguments[0])
                return;
            string value = e.Arguments[0].ToString();
            // The thread-pool call returns at once, so the page gets no return value from this
            // handler; any result has to come back by another route.
            ThreadPool.QueueUserWorkItem(new WaitCallback(__addSwtCrossSite), value);
        }

        /// <summary>
        /// 聊天访客端访问 - 访客端删除常用链接
        /// </summary>
        public void DeleteCrossSite(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // As with AddCrossSite, a missing or null first argument is ignored silently.
            if (e.Arguments.Length == 0 || null == e.Arguments[0])
                return;
            string value = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(__removeSwtCrossSite), value);
        }

        /// <summary>
        /// 聊天访客端访描 - 访客端读取常用链接
        /// </summary>
        public void GetCrossSite(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || null == e.Arguments[0])
                return;
            string value = e.Arguments[0].ToString();
            // Reading runs in the background too, so the list cannot come back as this call's
            // return value.
            ThreadPool.QueueUserWorkItem(new WaitCallback(__getSwtCrossSiteList), value);
        }

        /// <summary>
        /// 获取最近打开/最近接待窗口到js
        /// </summary>
        private void for_fk_GetData2Js(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments.Length == 0 || null == c.Arguments[0])
                return;
            // The first argument is taken as a type selector in text form; it is read here and not
            // passed anywhere.
            string type = c.Arguments[0].ToString();
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(GetData2JsWork), type);
        }


        /// <summary>
        /// 聊天的搜索状态 -
        /// </summary>
        private void for_fk_GetSearch2Js(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            try
            {
                // With no arguments the current search view stays as it is.
                if (c.Arguments.Length > 0)
                {
                    // -1 means "keep the current view". Any other integer is cast straight to
                    // EnumPageShowChatType, and the cast does not check that it names a defined
                    // member.
                    if (Convert.ToInt32(c.Arguments[0]) != -1)
                        AsApplication.TalkPageSearchShowType = (EnumPageShowChatType)Convert.ToInt32(c.Arguments[0]);
                }
            }
            catch
            {
                // Any conversion failure resets the shared search view to Home rather than leaving
                // an unknown value in place.
                AsApplication.TalkPageSearchShowType = EnumPageShowChatType.Home;
            }

        }

        /// <summary>
        /// 访客端 获取临时访客端列表
        /// </summary>
        private void for_fk_GetVisitorListItem(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments.Length == 0 || null == c.Arguments[0]) return;
            string chat_id = c.Arguments[0].StringValue;
            try
            {
                ModChatItem mci;
                ModSwtPoolSyncItem oper_user;
                // Looks up the chat item and the operator record serving that chat; either may
                // come back null.
                LrCommonHelper.VerifyChatAndSite(chat_id, out mci, out oper_user);
                string pid = "";
                // LiuShuiHaoSameToZhangHu chooses which permission applies: 0 checks k13, 1 checks
                // k49, 2 checks k46. When the operator is null or lacks that permission, the
                // matching resource text is used as the account value.
                if (AsApplication.SystemSettingInfo.LiuShuiHaoSameToZhangHu == 0
                    && (null == oper_user || !oper_user.OperatorPurview.Contains(EnumOperatorPurview.k13.ToString("d"))))
                {
                    pid = APPResourceStringHelper.GetString(95880);
                }
                else if (AsApplication.SystemSettingInfo.LiuShuiHaoSameToZhangHu == 1
                    && (null == oper_user || !oper_user.OperatorPurview.Contains(EnumOperatorPurview.k49.ToString("d"))))
                {
                    pid = APPResourceStringHelper.GetString(95904);
                }
                else if (AsApplication.SystemSettingInfo.LiuShuiHaoSameToZhangHu == 2
                    && (null == oper_user || !oper_user.OperatorPurview.Contains(EnumOperatorPurview.k46.ToString("d"))))
                {
                    pid = APPResourceStringHelper.GetString(34704);
                }
                else
                {
                    // When the operator holds the permission that applies, or the setting is
                    // outside 0–2, nothing is built or sent.
                    return;
                }
                // Both values are Base64-encoded under keys taken from LocalStrings, which keeps
                // arbitrary text safe inside the JSON.
                JObject m = new JObject();
                m.Add(LocalStrings.Get(LocalString.txt_jstowinvar_resourse_low_chat_id), StringUtil.Base64Encode(chat_id));
                m.Add(LocalStrings.Get(LocalString.txt_jstowinvar_resourse_low_zhanghu_sn), StringUtil.Base64Encode(pid));
                // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(GetVisitorListItemWork), m.ToString());
            }
            catch (Exception e4)
            {
                // Exceptions from the lookup or the JSON building are logged with a fixed message,
                // and the page gets no reply.
                ErrorLog.AddErrorLog(e4, APPResourceStringHelper.GetString(96022));
            }
        }

        private void for_fk_GetJiaoChengBase64(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // Unlike the feedback handler above, this setting is stored as Base64 and decoded
            // here, so the page receives plain text.
            c.SetReturnValue(CfrV8Value.CreateString(StringUtil.Base64Decode(AsApplication.SystemSettingInfo.Fk_JiaoCheng_Base64)));
        }

        private void for_fk_GetBangZhuBase64(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            c.SetReturnValue(CfrV8Value.CreateString(StringUtil.Base64Decode(AsApplication.SystemSettingInfo.Fk_BangZhu_Base64)));
        }

        private void for_fk_GetGongGaoBase64(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            c.SetReturnValue(CfrV8Value.CreateString(StringUtil.Base64Decode(AsApplication.SystemSettingInfo.Fk_GongGao_Base64)));
        }

        private void for_fk_GetTiShiBase64(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            c.SetReturnValue(CfrV8Value.CreateString(StringUtil.Base64Decode(AsApplication.SystemSettingInfo.Fk_TiShi_Base64)));
        }

        /// <summary>
        /// 访客端上传日志
        /// </summary>
        private void for_fk_addUploadServerLogChat(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // Only the first argument is read, as text.
            if (c.Arguments.Length == 0 || null == c.Arguments[0])
                return;
            string value = c.Arguments[0].ToString();
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(UploadServerLogChatWork), value);
        }

        /// <summary>
        /// 访客端 获取临时即时反馈列表
        /// </summary>
        private void for_fk_GetFanKuiArrayJsons(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // Starts empty, so whenever a reply is sent it is a JSON array, even if nothing was
            // added or an exception was caught.
            Newtonsoft.Json.Linq.JArray array = new Newtonsoft.Json.Linq.JArray();
            try
            {
                // This early return sits inside the try block, so a missing chat id skips the
                // final SetReturnValue and the page gets no array.
                if (c.Arguments.Length == 0 || null == c.Arguments[0]) return;
                string chat_id = c.Arguments[0].StringValue;
                // The chat is looked up in the shared chat list by the id the page sent.
                ModChatItem mci = AsApplication.ChatList.GetChatItem(chat_id);
                // LrCommonHelper.GetGuestSource (and EnumGuestSource) stands nowhere: if (null != mci && (LrCommonHelper.GetGuestSource(mci) == EnumGuestSource.COM))
                // {
                    // ModSwtPoolSyncItem so = AsApplication.SwtTaskList.Get(mci.AppID, mci.AppUserId);
                    // if (null != so && so.ChangYongInviteMessage.Count > 0)
                    // {
                        // foreach (string item in so.ChangYongInviteMessage)
                        // {
                            // array.Add(StringUtil.Base64Encode(item));
                        // }
                    // }
                // }
            }
            catch (Exception e36719)
            {
                ErrorLog.AddErrorLog(e36719, APPResourceStringHelper.GetString(96043));
            }
            // Compact JSON with no line breaks is sent; an empty array gives "[]".
            c.SetReturnValue(CfrV8Value.CreateString((array.ToString(Newtonsoft.Json.Formatting.None))));
        }
    }
}
