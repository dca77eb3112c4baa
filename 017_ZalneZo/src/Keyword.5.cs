/*
 * Connects calls from a browser page to three keyword endpoints on a server (add, update and
 * delete) and to a template download. Each keyword handler reads a JSON string from the first V8
 * argument and builds a request object that always carries the current site id as projectid. It
 * POSTs that object and turns the server reply into a success flag and message. It then records an
 * operation log entry and calls HideDocHistoryLoading in the page with the outcome. Any exception
 * is logged and reported to the page as a generic system error, while TemplateDownload hands a URL
 * to the operating system.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.Dynamic;
using System.Windows.Forms;

namespace ZalneZo
{
    internal partial class Keyword : JSObject
    {
        /// <summary>
        /// Adds a keyword by posting the page's fields to the add-keyword endpoint. Fields that are
        /// read without a null check are required: if one is missing, the call throws a
        /// NullReferenceException and control ends in the catch. The same happens if the argument
        /// is not JSON.
        /// </summary>
        private void AddKeyword(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            JObject retmsg = new JObject();
            // Result and message start as failure with an empty text, and only a server reply
            // whose success field is true sets result to true.
            bool result = false;
            var err = "";
            string keywordstr = string.Empty;
            try {
                // With no argument, or only whitespace, keywordstr stays empty. Parsing it then
                // either fails or yields no object, and either way the next field access drops
                // into the catch.
                if (e.Arguments?.Length > 0 && !string.IsNullOrWhiteSpace(e.Arguments[0]?.ToString()))
                {
                  keywordstr = e.Arguments[0].ToString();
                }
                JObject jo = (JObject)JsonConvert.DeserializeObject(keywordstr);

                JObject param = new JObject();
                param.Add("projectid", PublicClass.ToObjectString(PublicData.Instance.InitData.Siteid));
                if (jo["keywordname"] != null)
                {
                    // The name and email are sent as the serialized JSON text of the token, and
                    // are left out of the request when the page omits them. A string value
                    // therefore arrives with its JSON quotes, and an array arrives as its JSON
                    // array text.
                    param.Add("keywordname", JsonConvert.SerializeObject(jo["keywordname"], Formatting.None));
                }
                if (jo["keywordemail"] != null)
                {
                    param.Add("keywordemail", JsonConvert.SerializeObject(jo["keywordemail"], Formatting.None));
                }
                param.Add("keywordpri", PublicClass.ToObjectString(jo["keywordpri"].ToString()));
                param.Add("collection", PublicClass.ToObjectString(jo["collection"].ToString()));
                param.Add("collectiontype", PublicClass.ToObjectString(jo["collectiontype"].ToString()));
                param.Add("objecttyope", PublicClass.ToObjectString(jo["objecttyope"].ToString()));
                param.Add("contenttype", PublicClass.ToObjectString(jo["contenttype"].ToString()));
                param.Add("contentstatus", PublicClass.ToObjectString(jo["contentstatus"].ToString()));
                param.Add("contentlanguage", PublicClass.ToObjectString(jo["contentlanguage"].ToString()));
                param.Add("contentcorner", PublicClass.ToObjectString(jo["contentcorner"].ToString()));
                if (jo["customer"] != null)
                {
                    param.Add("customer", PublicClass.ToObjectString(jo["customer"].ToString()));
                }
                // Unlike the fields above, headline is passed as the token itself rather than its
                // ToString result.
                param.Add("headline", PublicClass.ToObjectString(jo["headline"]));

                string requestStr = JsonConvert.SerializeObject(param, Formatting.None);
                string ret = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/add-keyword", requestStr, 30000);
                // An empty reply body counts as no response from the server, and the page is told
                // to retry later.
                if (ret.Length == 0)
                {
                    MyDebug.debug("添加关键词接口无返回");
                    err = "服务器无响应，请稍后重试";
                }
                else
                {
                    JObject json = (JObject)JsonConvert.DeserializeObject(ret);
                    // Convert.ToBoolean accepts "true" or "false" in any case. Any other text
                    // throws a FormatException, as does a reply with no success field, and both
                    // end in the catch.
                    if (!Convert.ToBoolean(json["success"].ToString()))
                    {
                        MyDebug.debug("错误信息：" + json["errmsg"].ToString());
                        // The permission check runs first, so a reply mentioning both permission
                        // and a duplicate keyword is reported as a permission problem.
                        if (json["errmsg"].ToString().Contains("no-permission"))
                        {
                            err = "您没有此操作的权限";
                        }
                        else if (json["errmsg"].ToString().IndexOf("关键词已存在") != -1)
                        {
                            // Only the duplicate-keyword message is shown to the user verbatim.
                            // Every other failure gets a generic retry message.
                            err = json["errmsg"].ToString();
                        }
                        else
                            err = "操作失败，请稍后重试";
                    }
                    else {
                        result = true;
                    }
                }
                // The log entry is written whether the call succeeded or failed, but not when an
                // exception skipped to the catch.
                OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.SIYOUZHISHIKU, "");
                retmsg.Add("success", result);
                retmsg.Add("errmsg", err.ToString());
                // The reply object is first turned into JSON text, then JsonConvert.ToString wraps
                // it as a quoted, escaped JavaScript string literal. For example,
                // {"success":true,"errmsg":""} reaches HideDocHistoryLoading as a string that the
                // page has to parse itself.
                pForm.ExecuteJavascript($"HideDocHistoryLoading({JsonConvert.ToString(retmsg.ToString())})");

            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                pForm.ExecuteJavascript($"HideDocHistoryLoading(\"{new { success = false, errmsg = "系统错误" }}\")");
            }
        }

        /// <summary>
        /// Updates an existing keyword through the update-keyword endpoint, using the same field
        /// handling and reply mapping as AddKeyword. It requires ykeywordid and does not send
        /// headline. Unlike AddKeyword, it never passes a server message through to the user, so
        /// every failure other than a permission error shows the generic retry text.
        /// </summary>
        private void UpdateKeyword(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            JObject retmsg = new JObject();
            bool result = false;
            var err = "";
            string keywordstr = string.Empty;
            try
            {
                if (e.Arguments?.Length > 0 && !string.IsNullOrWhiteSpace(e.Arguments[0]?.ToString()))
                {
                    keywordstr = e.Arguments[0].ToString();
                }
                JObject jo = (JObject)JsonConvert.DeserializeObject(keywordstr);

                JObject param = new JObject();
                param.Add("projectid", PublicClass.ToObjectString(PublicData.Instance.InitData.Siteid));
                // The keyword id is required, and a missing ykeywordid throws into the catch
                // before any request is sent.
                param.Add("ykeywordid", PublicClass.ToObjectString(jo["ykeywordid"].ToString()));
                if (jo["keywordname"] != null)
                {
                    param.Add("keywordname", JsonConvert.SerializeObject(jo["keywordname"], Formatting.None));
                }
                if (jo["keywordemail"] != null)
                {
                    param.Add("keywordemail", JsonConvert.SerializeObject(jo["keywordemail"], Formatting.None));
                }
                param.Add("keywordpri", PublicClass.ToObjectString(jo["keywordpri"].ToString()));
                param.Add("collection", PublicClass.ToObjectString(jo["collection"].ToString()));
                param.Add("collectiontype", PublicClass.ToObjectString(jo["collectiontype"].ToString()));
                param.Add("objecttyope", PublicClass.ToObjectString(jo["objecttyope"].ToString()));
                param.Add("contenttype", PublicClass.ToObjectString(jo["contenttype"].ToString()));
                param.Add("contentcorner", PublicClass.ToObjectString(jo["contentcorner"].ToString()));
                if (jo["customer"] != null)
                {
                    param.Add("customer", PublicClass.ToObjectString(jo["customer"].ToString()));
                }
                param.Add("contentstatus", PublicClass.ToObjectString(jo["contentstatus"].ToString()));
                param.Add("contentlanguage", PublicClass.ToObjectString(jo["contentlanguage"].ToString()));

                string requestStr = JsonConvert.SerializeObject(param, Formatting.None);
                // The request is sent with a timeout value of 30000, the same value the other two
                // handlers use.
                string ret = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/update-keyword", requestStr, 30000);
                if (ret.Length == 0)
                {
                    MyDebug.debug("修改关键词接口无返回");
                    err = "服务器无响应，请稍后重试";
                }
                else
                {
                    JObject json = (JObject)JsonConvert.DeserializeObject(ret);
                    if (!Convert.ToBoolean(json["success"].ToString()))
                    {
                        MyDebug.debug("错误信息：" + json["errmsg"].ToString());
                        if (json["errmsg"].ToString().Contains("no-permission"))
                        {
                            err = "您没有此操作的权限";
                        }
                        else
                            err = "操作失败，请稍后重试";
                    }
                    else
                    {
                        result = true;
                    }
                }
                // The update is logged as a modify operation against the same log content as the
                // add and delete handlers.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.SIYOUZHISHIKU, "");
                retmsg.Add("success", result);
                retmsg.Add("errmsg", err.ToString());
                pForm.ExecuteJavascript($"HideDocHistoryLoading({JsonConvert.ToString(retmsg.ToString())})");

            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                pForm.ExecuteJavascript($"HideDocHistoryLoading(\"{new { success = false, errmsg = "系统错误" }}\")");
            }
        }

        /// <summary>
        /// Deletes a keyword by sending only projectid and ykeywordid to the delete-keyword
        /// endpoint. It maps the reply the same way as UpdateKeyword: success, a permission error,
        /// or a generic retry message.
        /// </summary>
        private void DeleteKeyword(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            JObject retmsg = new JObject();
            bool result = false;
            var err = "";
            string keywordstr = string.Empty;
            try
            {
                if (e.Arguments?.Length > 0 && !string.IsNullOrWhiteSpace(e.Arguments[0]?.ToString()))
                {
                    keywordstr = e.Arguments[0].ToString();
                }
                // This parse needs the argument to be a JSON object that contains ykeywordid.
                // Otherwise the handler ends in the catch and the page receives the system-error
                // call.
                JObject jo = (JObject)JsonConvert.DeserializeObject(keywordstr);
                JObject param = new JObject();
                param.Add("projectid", PublicClass.ToObjectString(PublicData.Instance.InitData.Siteid));
                param.Add("ykeywordid", PublicClass.ToObjectString(jo["ykeywordid"].ToString()));
                string requestStr = JsonConvert.SerializeObject(param, Formatting.None);
                string ret = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/delete-keyword", requestStr, 30000);
                if (ret.Length == 0)
                {
                    MyDebug.debug("删除关键词接口无返回");
                    err = "服务器无响应，请稍后重试";
                }
                else
                {
                    JObject json = (JObject)JsonConvert.DeserializeObject(ret);
                    if (!Convert.ToBoolean(json["success"].ToString()))
                    {
                        MyDebug.debug("错误信息：" + json["errmsg"].ToString());
                        if (json["errmsg"].ToString().Contains("no-permission"))
                        {
                            err = "您没有此操作的权限";
                        }
                        else
                            err = "操作失败，请稍后重试";
                    }
                    else
                    {
                        result = true;
                    }
                }
                // The deletion is logged after the reply is mapped, whatever the outcome.
                OperationLog.AddOperationLog(OperationType.SHANCHU, OperationContent.SIYOUZHISHIKU, "");
                retmsg.Add("success", result);
                retmsg.Add("errmsg", err.ToString());
                pForm.ExecuteJavascript($"HideDocHistoryLoading({JsonConvert.ToString(retmsg.ToString())})");

            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                pForm.ExecuteJavascript($"HideDocHistoryLoading(\"{new { success = false, errmsg = "系统错误" }}\")");
            }
        }

        /// <summary>
        /// Opens the URL passed from the page with Process.Start, so the operating system's default
        /// handler for that URL performs the download. Unlike the keyword handlers, nothing is
        /// reported back to the page.
        /// </summary>
        private void TemplateDownload(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string updateUrl = string.Empty;
            try
            {
                if (e.Arguments?.Length > 0 && !string.IsNullOrWhiteSpace(e.Arguments[0]?.ToString()))
                {
                    updateUrl = e.Arguments[0].ToString();
                }
                // When the page passes no usable argument, updateUrl is still empty and
                // Process.Start throws. That exception is only logged.
                System.Diagnostics.Process.Start(updateUrl);
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
        }

    }
}
