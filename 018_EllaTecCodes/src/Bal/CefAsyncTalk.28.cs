using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 异步调用业务类。如：网络请求等，统一以：“JA_”开头
    /// </summary>
    public partial class CefAsyncTalk : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// 发送图片
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        void JA_SendImage(object obj, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Returned to the page as the result; stays empty on success, so an empty string means
            // the send was queued, not delivered.
            string msg = "";
            string siteID = "", targetSiteID = "";
            // Only the first argument is checked; a call with just one argument passes this guard
            // and then fails reading the second one, outside the try block.
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue.IsEmpty())
            {
                return;
            }
            siteID = e.Arguments[0].StringValue;
            targetSiteID = e.Arguments[1].StringValue;
            try
            {
                ModChatItem chatInfo;
                ModSwtPoolSyncItem syncInfo;
                LrCommonHelper.VerifyChatAndSite(siteID, out chatInfo, out syncInfo);

                {
                    // With a target site, the picture comes from that site's sync entry, looked up
                    // under the verified site's ID, instead of the chat's own entry.
                    // LrSwtHelper/ModSwtPoolSyncItem.GroupPicPath/JA_SendJsonToVisitor_Sync stands nowhere: if (targetSiteID.IsNotEmpty())
                    // {
                        // syncInfo = LrSwtHelper.GetSyncItem(AsApplication.SwtTaskList, syncInfo.SiteId, targetSiteID);
                    // }
                    // if (syncInfo.GroupPicPath.IsEmpty())
                    // {
                        // LrException.ThrowException("找不到对应的站点。");
                    // }
                    // An unreadable or missing picture file yields an empty string here and is
                    // reported as a session error.
                    // var imgdatastr = ImageUtil.GetBase64Image(syncInfo.GroupPicPath);
                    // if (imgdatastr.IsEmpty())
                    // {
                        // LrException.ThrowException("会话信息错误。");
                    // }
                    // var joReq = new Newtonsoft.Json.Linq.JObject();
                    // joReq["siteid"] = siteID;
                    // joReq["belongsiteid"] = targetSiteID;
                    // joReq["byvisitor"] = 0;
                    // joReq["doctype"] = 18;
                    // joReq["message"] = "[图片]";
                    // joReq["detail"] = "<FONT>data:image/gif;base64," + imgdatastr + "</FONT>";
                    // joReq["imgbase64"] = new JArray(imgdatastr).ToString();
                    // Sending runs on a worker task so the page's call returns at once; failures
                    // inside the send are not caught here and never reach msg.
                    // Task.Factory.StartNew(() => this.JA_SendJsonToVisitor_Sync(joReq));
                }
            }
            catch (LrException ex)
            {
                // Expected failures carry their own text back to the page; anything else is logged
                // and replaced by a generic message.
                msg = ex.Message;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "SendImargeErr");
                msg = LrErrorMsg.Error;
            }
            e.SetReturnValue(Chromium.Remote.CfrV8Value.CreateString(msg));
        }



        /// <summary>
        /// 根据siteid获取当前表情包路径
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        void JA_PathEmoji(object obj, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue.IsEmpty())
            {
                return;
            }
            string siteID = "";
            JObject joRes = null;
            siteID = e.Arguments[0].StringValue;
            try
            {
                ModChatItem chatInfo;
                ModSwtPoolSyncItem syncInfo;
                LrCommonHelper.VerifyChatAndSite(siteID, out chatInfo, out syncInfo);
                // Nothing is called back to the page when either lookup is missing, so the page
                // must not wait on PathEmojiCallback indefinitely.
                if (syncInfo != null && chatInfo != null)
                {
                    JObject joList = new JObject();
                    joList["appid"] = chatInfo.AppID;
                    joList["userid"] = chatInfo.userid;
                    joList["belongsiteid"] = syncInfo.BelongSiteID;
                    joRes = joList;
                    // The visitor ID is encoded for a quoted literal; the JSON object is passed
                    // unquoted as an object argument.
                    _parentForm.ExecuteJavascript(string.Format("PathEmojiCallback('{0}',{1})", HttpUtility.JavaScriptStringEncode(chatInfo.SwtVisitorInfo.VisitorID), joRes.ToString(Newtonsoft.Json.Formatting.None)));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "JA_LisEmoji");
            }
        }

        /// <summary>
        /// 根据siteid获取当前表情包
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        void JA_LisEmoji(object obj, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue.IsEmpty())
            {
                return;
            }
            string siteID = "";
            siteID = e.Arguments[0].StringValue;
            try
            {
                ModChatItem chatInfo;
                ModSwtPoolSyncItem syncInfo;
                LrCommonHelper.VerifyChatAndSite(siteID, out chatInfo, out syncInfo);
                if (syncInfo != null && chatInfo != null)
                {
                    JArray _ja = new JArray();
                    List<ModSwtChatKindItem> list = syncInfo.ChatKindList.GetList();
                    if (list != null)
                    {
                        foreach (var item in list)
                        {
                            JObject jo = item.GetJson();
                            // Preferred kinds are matched against the comma list with a comma
                            // added in front and a comma around the ID, so ID 3 does not match 13.
                            // E.g. list "3,13," prefixed to ",3,13," contains ",3,". A list
                            // without a trailing comma never matches its last ID.
                            // ModChatItem.CommonKindIDs stands nowhere: if (("," + chatInfo.CommonKindIDs).Contains("," + item.ID.ToString() + ","))
                                // jo.Add("type", 1);
                            // else
                                // jo.Add("type", 0);
                            jo.Add("name", Uri.UnescapeDataString(item.Name));
                            _ja.Add(jo);
                        }
                    }
                    // The array is passed as an encoded JSON string, so the page must parse it;
                    // the first value is the sync entry's site ID, the second the one the page
                    // asked for.
                    _parentForm.ExecuteJavascript(string.Concat(new string[] { "LisEmojiCallback('", HttpUtility.JavaScriptStringEncode(syncInfo.SiteId), "','", HttpUtility.JavaScriptStringEncode(siteID), "','", HttpUtility.JavaScriptStringEncode(_ja.ToString(Newtonsoft.Json.Formatting.None)), "')" }), "JA_LisEmoji");
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "JA_LisEmoji");
            }
        }
    }
}
