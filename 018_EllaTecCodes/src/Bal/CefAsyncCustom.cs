/*
 * Exposes five functions to the page's JavaScript. Each is a V8 handler that reads its arguments
 * from the event and checks them against the current chat held in AsApplication. After its
 * try/catch, each handler sets a return value: a string for the session id and a boolean for the
 * rest. Most handlers resolve the open session through CurrentChatInfo.SessionID, then ChatList,
 * and then SwtTaskList, so that state must be filled before the page calls them. Failures appear
 * as alert() calls in the parent form plus ErrorLog entries. BuildCustomCode and IsCfg share one
 * token format: JSON with cha, cod and tim fields passed through LrPoint with custom_Enctype.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Bal;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    public class CefAsyncCustom : JSObject
    {
        /// <summary>
        /// Key argument passed both to LrPoint.EnString in BuildCustomCode and to LrPoint.DeString
        /// in IsCfg; a token decodes in IsCfg only when both calls use the same value.
        /// </summary>
        private string custom_Enctype = "CUSTOM_ENCTYPE_KEY_PLACEHOLDER";

        /// <summary>
        /// Form that hosts the browser; every alert and every asynchronous result goes back into
        /// the page by running script through it.
        /// </summary>
        private frmMain parentWinForm;

        /// <summary>
        /// Registers each handler under the name the page calls it by. These strings are the
        /// JavaScript-side contract, so renaming one breaks page callers without any compile error.
        /// </summary>
        public CefAsyncCustom(frmMain parentForm)
        {
            parentWinForm = parentForm;
            this.AddFunction("GetUserSid").Execute += new CfrV8HandlerExecuteEventHandler(this.GetUserSid);
            this.AddFunction("GetLocalChatSid").Execute += new CfrV8HandlerExecuteEventHandler(this.GetLocalChatSid);
            this.AddFunction("GetVisitArchivesData").Execute += new CfrV8HandlerExecuteEventHandler(this.GetVisitArchivesData);
            this.AddFunction("LaunchVisitorCustomPage").Execute += new CfrV8HandlerExecuteEventHandler(this.LaunchVisitorCustomPage);
            this.AddFunction("GetEnctype").Execute += new CfrV8HandlerExecuteEventHandler(this.GetEnctype);
        }

        /// <summary>
        /// Returns the current chat's SessionID to the page. If reading it throws, for example
        /// because CurrentChatInfo is null, the page gets an empty string after an alert and a log
        /// entry.
        /// </summary>
        private void GetUserSid(Object sender, CfrV8HandlerExecuteEventArgs e)
        {

            String sid = "";
            try
            {
                sid = EllaTec.Codes.Pool.AsApplication.CurrentChatInfo.SessionID;
            }
            catch (Exception ex)
            {
                ShowMessage("聊天框起始打开错误编号：120200");
                ErrorLog.AddErrorLog(ex, "JSAsync-GetUserSid");
            }
            // 返回对象。
            e.SetReturnValue(CfrV8Value.CreateString(sid));
        }

        /// <summary>
        /// Expects exactly two arguments, a session id and the message text. Returns true only when
        /// the message passed every check and was handed to the page's SendChatMessage function;
        /// every rejection alerts and returns false.
        /// </summary>
        private void GetLocalChatSid(Object sender, CfrV8HandlerExecuteEventArgs e)
        {
            Boolean result = false;
            try
            {
                if (e.Arguments == null || e.Arguments.Length != 2)
                {
                    ShowMessage("聊天框起始打开错误编号：101150");
                }
                else
                {
                    String sid = e.Arguments[0].StringValue;
                    String message = e.Arguments[1].StringValue;
                    // The sid supplied by the page must equal the session that is open now, so a
                    // call tied to a different chat is refused.
                    if (sid != AsApplication.CurrentChatInfo.SessionID)
                    {
                        ShowMessage("聊天框起始打开错误编号：101400");
                    }
                    else
                    {
                        // Tags are removed before the empty and length checks, so both checks run
                        // on the stripped text rather than the raw input.
                        message = StringUtil.RemoveHtmlTag(message);
                        if (BelnoRix.IsEmpty(message))
                        {
                            ShowMessage("发送内容不能为空");
                        }
                        else if (message.Length > 150)
                        {
                            ShowMessage("发送内容不能超过150个字");
                        }
                        else
                        {
                            // JsonConvert.SerializeObject turns the string into a quoted, escaped
                            // JavaScript string literal, so quotes or newlines in the message stay
                            // inside the argument of the call.
                            parentWinForm.ExecuteJavascript("SendChatMessage(" + JsonConvert.SerializeObject(message) + ");", "CefAsyncCustom.SendChatMessage");
                            result = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessage("聊天框起始打开错误编号：120300");
                ErrorLog.AddErrorLog(ex, "JSAsync-GetUserSid");
            }
            // 返回对象。
            e.SetReturnValue(CfrV8Value.CreateBool(result));
        }

        /// <summary>
        /// Expects one non-empty argument. Once both the current chat and its account entry in
        /// SwtTaskList are found, it passes that argument to the browser opener and returns true;
        /// any missing piece raises an alert and returns false.
        /// </summary>
        private void GetEnctype(Object sender, CfrV8HandlerExecuteEventArgs e)
        {
            Boolean result = false;
            try
            {
                if (e.Arguments == null || e.Arguments.Length != 1)
                {
                    ShowMessage("聊天框起始打开错误编号：101150");
                }
                else
                {
                    String mEnctype = (String)e.Arguments[0].StringValue;
                    if (BelnoRix.IsEmpty(mEnctype))
                    {
                        ShowMessage("聊天框起始打开错误编号：101200");
                    }
                    else
                    {
                        String sid = AsApplication.CurrentChatInfo.SessionID;
                        // ChatList is keyed by session id; the chat item then supplies AppID and
                        // AppUserId, which together key the account lookup in SwtTaskList.
                        ModChatItem chatTemp = (ModChatItem)AsApplication.ChatList.GetChatItem(sid);
                        if (chatTemp == null)
                        {
                            ShowMessage("聊天框起始打开错误编号：120100");
                        }
                        else
                        {
                            ModSwtPoolSyncItem chatItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(chatTemp.AppID, chatTemp.AppUserId);
                            if (chatItem == null)
                            {
                                ShowMessage("客服帐号信息不存在,AppId:" + chatTemp.AppID + "。");
                            }
                            else
                            {
                                // Which browser opens depends only on the chat's AppID; every
                                // other site falls through to the Solbevia opener.
                                if (PWT71499393BusinessUtil.IsSiteIdMatch(chatTemp.AppID))
                                {
                                    PWT71499393BusinessUtil.OpenBrowser(mEnctype);
                                }
                                else
                                {
                                    PWT71499393BusinessUtil.OpenBrowser(mEnctype);
                                }
                                result = true;
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                ShowMessage("聊天框起始打开错误编号：101300");
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "JSAsync-GetEnctype");
            }
            // 返回对象。
            e.SetReturnValue(CfrV8Value.CreateBool(result));
        }

        /// <summary>
        /// Builds the token that IsCfg checks. For type 1, cha is the first three characters of
        /// enctype upper-cased and cod is the rest; for type 2, cod is empty. In both cases tim
        /// holds the type. Example: enctype "abc123" with type 1 gives
        /// {"cha":"ABC","cod":"123","tim":1} before encoding. Any other type gives an empty object,
        /// and an enctype shorter than three characters makes Substring throw.
        /// </summary>
        private String BuildCustomCode(String enctype, DateTime date, Int32 type)
        {
            string result = "";
            JObject obj = new JObject();
            int typeTemp = type;
            if (typeTemp == 1)
            {
                obj.Add("cha", JToken.FromObject(enctype.Substring(0, 3).ToUpper()));
                obj.Add("cod", JToken.FromObject(enctype.Substring(3)));
                obj.Add("tim", JToken.FromObject(type));
            }
            else if (typeTemp == 2)
            {
                obj.Add("cha", JToken.FromObject(enctype.Substring(0, 3).ToUpper()));
                obj.Add("cod", JToken.FromObject(""));
                obj.Add("tim", JToken.FromObject(type));
            }

            String encryStr = JsonConvert.SerializeObject(obj, Formatting.None);
            Console.WriteLine(encryStr);

            // The compact JSON is encoded with custom_Enctype and CurrentSystemKey; IsCfg reverses
            // this with DeString using the same two values.
            result = LrPoint.EnString(encryStr, custom_Enctype, EnumLrPointKey.CurrentSystemKey);
            return result;
        }

        /// <summary>
        /// Returns true in debug mode, or when the account has the CustomPage function right and
        /// the decoded token matches its SiteId. If decoding or parsing fails, or a cha, cod or tim
        /// field is missing, the exception is caught and logged together with the raw token, and
        /// the method returns false.
        /// </summary>
        private Boolean IsCfg(String cs, ModSwtPoolSyncItem chatItem)
        {
            Boolean re = false;

            // Debug mode returns before both the permission check and the decode, so any string
            // passes, including an empty one.
            if (EllaTec.Codes.Pool.SystemPara.IsDebug)
            {
                return true;
            }

            try
            {
                Boolean be_ft5 = chatItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.CustomPage);
                if (be_ft5 == false)
                {
                    ErrorLog.AddLog("客服帐号没有开通自定义页面权限,SiteId:" + chatItem.SiteId + ",UserID:" + chatItem.UserID);
                }
                else
                {
                    JObject jo = JObject.Parse(EllaTec.Codes.Common.LrPoint.DeString(cs, custom_Enctype, EnumLrPointKey.CurrentSystemKey));

                    Int32 typeValue = jo.GetValue("tim").ToObject<int>();
                    String codeValue = jo.GetValue("cha").ToString();
                    String restValue = jo.GetValue("cod").ToString();

                    // Type 1 compares the whole SiteId split at index 3: for SiteId "abc123", cha
                    // must be "ABC" and cod must be "123". Type 2 compares only the upper-cased
                    // three-character prefix. Because only the SiteId side is upper-cased, a
                    // lower-case cha never matches. Any other tim value leaves the result false
                    // and writes no log line.
                    if (typeValue == 1)
                    {
                        if (codeValue == chatItem.SiteId.Substring(0, 3).ToUpper() && restValue == chatItem.SiteId.Substring(3))
                        {
                            re = true;
                        }
                        else
                        {
                            ErrorLog.AddLog("自定义页面验证失败,cha:" + codeValue + ",cod:" + restValue + ",SiteId:" + chatItem.SiteId);
                        }
                    }
                    else if (typeValue == 2)
                    {
                        if (codeValue == chatItem.SiteId.Substring(0, 3).ToUpper())
                        {
                            re = true;
                        }
                        else
                        {
                            ErrorLog.AddLog("自定义页面验证失败,cha:" + codeValue + ",SiteId:" + chatItem.SiteId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "CefAsyncCustom.IsCfg");
                ErrorLog.AddLog("自定义页面验证异常:" + cs);
            }
            return re;
        }

        /// <summary>
        /// Returns true as soon as the lookup task starts; the archive item reaches the page later
        /// through GetVisitorArchivesData.ReciveTalk. If the chat is not found, the task yields
        /// null, and the continuation still passes that null result to ToCamelCaseJsonString and
        /// then to the page callback.
        /// </summary>
        private void GetVisitArchivesData(Object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool result = false;
            try
            {
                if (e.Arguments == null || e.Arguments.Length != 1)
                {
                    ShowMessage("聊天框起始打开错误编号：101150");
                }
                else
                {
                    String sid = e.Arguments[0].StringValue;
                    if (sid != AsApplication.CurrentChatInfo.SessionID)
                    {
                        ShowMessage("聊天框起始打开错误编号：101400");
                    }
                    else
                    {
                        // The ChatList and VisitorArchivesList lookups run in a separate task
                        // after this handler returns, so the alert inside it also runs from that
                        // task.
                        Task<ModVisitorArchivesItem> task = Task<ModVisitorArchivesItem>.Factory.StartNew(() =>
                        {
                            ModVisitorArchivesItem myItem = null;
                            ModChatItem chatTemp = (ModChatItem)AsApplication.ChatList.GetChatItem(sid);
                            if (chatTemp == null)
                            {
                                ShowMessage("聊天框起始打开错误编号：120100");
                                return null;
                            }
                            myItem = (ModVisitorArchivesItem)AsApplication.VisitorArchivesList.Get(chatTemp.SwtVisitorInfo.VisitorID);
                            return myItem;
                        });
                        // ContinueWith runs whether the task finished normally or faulted.
                        // Exceptions from the task or from this continuation happen after the
                        // handler has returned, so the catch below never receives them.
                        task.ContinueWith(tt =>
                        {
                            parentWinForm.ExecuteJavascript("GetVisitorArchivesData.ReciveTalk('PassiveMonitor_v4_responseVisitorArchives'," + BelnoRix.ToCamelCaseJsonString(task.Result) + ");", "CefAsyncCustom");
                        });
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessage("聊天框起始打开错误编号：1325");
                ErrorLog.AddErrorLog(ex, "JSAsync-GetUserSid");
            }
            // 返回对象。
            e.SetReturnValue(CfrV8Value.CreateBool(result));
        }

        /// <summary>
        /// Takes one argument, a token that IsCfg checks against the current chat's account. If the
        /// token passes, the handler starts a chat-info fetch chosen by the account's host or the
        /// chat's AppID and returns true; the fetched JObject reaches the page through
        /// GetChatInfo.ReciveMsg. It also returns true when no branch matches and nothing is
        /// fetched.
        /// </summary>
        private void LaunchVisitorCustomPage(Object sender, CfrV8HandlerExecuteEventArgs e)
        {
            Boolean re = false;
            try
            {
                if (e.Arguments == null || e.Arguments.Length != 1)
                {
                    ShowMessage("聊天框起始打开错误编号：101150");
                }
                else
                {
                    String cfg = e.Arguments[0].StringValue;
                    String sid = AsApplication.CurrentChatInfo.SessionID;
                    Task<JObject> task;
                    // The chat is looked up from the session that is open now, not from anything
                    // the page passed in.
                    ModChatItem chatTemp = (ModChatItem)AsApplication.ChatList.GetChatItem((String)sid);
                    if (chatTemp == null)
                    {
                        ShowMessage("聊天框起始打开错误编号：120100");
                    }
                    else
                    {
                        ModSwtPoolSyncItem chatItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(((ModChatItem)chatTemp).AppID, ((ModChatItem)chatTemp).AppUserId);

                        if (chatItem == null)
                        {
                            ShowMessage("客服帐号信息不存在,AppId:" + chatTemp.AppID + "。");
                        }
                        else if (IsCfg(cfg, chatItem) == false)
                        {
                            ShowMessage("聊天框起始打开错误编号：120500");
                        }
                        else
                        {
                            // Branches are tried in order, first the account's host and then the
                            // chat's AppID, and only the first match starts a task.
                            if (SolbeviaDotComBusinessUtil.IsHostMatch(chatItem.Host))
                            {
                                task = Task<JObject>.Factory.StartNew(() =>
                                {
                                    return SolbeviaDotComBusinessUtil.GetChatInfo(sid);
                                });
                                task.ContinueWith(tt =>
                                {
                                    parentWinForm.ExecuteJavascript("GetChatInfo.ReciveMsg('PassiveMonitor_v4_responseChat'," + BelnoRix.ToCamelCaseJsonString(task.Result) + ");", "CefAsyncCustom");
                                });
                            }
                            else if (PWT71499393BusinessUtil.IsSiteIdMatch(((ModChatItem)chatTemp).AppID))
                            {
                                task = Task<JObject>.Factory.StartNew(() =>
                                {
                                    return PWT71499393BusinessUtil.GetChatInfo(sid);
                                });
                                task.ContinueWith(tt =>
                                {
                                    parentWinForm.ExecuteJavascript("GetChatInfo.ReciveMsg('PassiveMonitor_v4_responseChat'," + BelnoRix.ToCamelCaseJsonString(task.Result) + ");", "CefAsyncCustom");
                                });
                            }
                            else if (ALA61519016BusinessUtil.IsSiteIdMatch(((ModChatItem)chatTemp).AppID))
                            {
                                task = Task<JObject>.Factory.StartNew(() =>
                                {
                                    return PWT71499393BusinessUtil.GetChatInfo(sid);
                                });
                                task.ContinueWith(tt =>
                                {
                                    parentWinForm.ExecuteJavascript("GetChatInfo.ReciveMsg('PassiveMonitor_v4_responseChat'," + BelnoRix.ToCamelCaseJsonString(task.Result) + ");", "CefAsyncCustom");
                                });
                            }
                            re = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessage("聊天框起始打开错误编号：120400");
                ErrorLog.AddErrorLog(ex, "JSAsync-LaunchVisitorCustomPage");
            }

            // 返回对象。
            e.SetReturnValue(CfrV8Value.CreateBool(re));
        }

        /// <summary>
        /// Reads the DescriptionAttribute text of an enum member by getting the member's name and
        /// then the public field with that name. Returns null when the value matches no named
        /// member, such as a combined flags value or an undefined cast, or when the member has no
        /// attribute. A null argument throws on GetType.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            Type type = value.GetType();
            string name = Enum.GetName(type, value);
            if (name == null)
            {
                return null;
            }
            FieldInfo field = type.GetField(name);
            if (field == null)
            {
                return null;
            }
            DescriptionAttribute attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute), false) as DescriptionAttribute;
            if (attribute == null)
            {
                return null;
            }
            return attribute.Description;
        }

        /// <summary>
        /// Shows a blocking alert in the parent form's page by running alert() with the message
        /// placed inside single quotes. It is called both from the handlers and from inside the
        /// lookup task in GetVisitArchivesData.
        /// </summary>
        private void ShowMessage(String message)
        {
            ((HtmlUIForm)parentWinForm).ExecuteJavascript("alert('" + message + "');");
        }
    }
}
