/*
 * Lets the page in the main form's Chromium browser manage groups and their sub-items and ask for
 * three reports, through functions registered on a JavaScript object. Each registered function
 * reads at most one string argument, queues it to a thread-pool worker and returns at once. The
 * worker builds a compact JSON body from the shared SystemPara identity (siteId, userName, sn)
 * plus fields picked by position out of the page's JSON array, posts it with HttpUtil, and answers
 * by running a named callback in the "MainFrame" frame. The report workers also read local rows
 * through DaoHistorical and merge per-id counts or trend values into the server's list before
 * replying. An exception on a worker is logged and passed to the page's Error function instead.
 */
using Net.HtmlUI;
using System;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Chromium;
using Newtonsoft.Json;
using Chromium.Remote;
using Chromium.Remote.Event;
using System.Threading;
using Newtonsoft.Json.Linq;
using System.Web;
using ObviNor.Common;
using ObviNor.Dal;

namespace ObviNor.BusinessLogic
{
    /// <summary>
    /// Instances come only from the internal constructor, which needs the main form. Each
    /// registered name maps to a small handler that copies the argument, plus a private worker that
    /// does the request and the reply. The form reference is the only field.
    /// </summary>
    public class ChannelSettingBLL: JSObject
    {
        /// <summary>
        /// Main form whose browser frame "MainFrame" receives every callback and Error call.
        /// Workers read it from pool threads long after the handler has returned, so it must stay
        /// usable while requests can still be pending.
        /// </summary>
        private frmMain pForm;

        #region 初始化
        /// <summary>
        /// Each worker replies through a callback named after its function with an "On" prefix, so
        /// GetGroupList is answered by OnGetGroupList. The names are hard-coded on both sides, so
        /// renaming a registration means renaming the matching callback and the page function as
        /// well.
        /// </summary>
        internal ChannelSettingBLL(frmMain parentForm)
        {
            pForm = parentForm;
            #region 组管理
            this.AddFunction("GetGroupList").Execute += GetGroupList;
            this.AddFunction("AddGroupItem").Execute += AddGroupItem;
            this.AddFunction("UpdateGroupItem").Execute += UpdateGroupItem;
            this.AddFunction("DelGroupItem").Execute += DelGroupItem;
            #endregion

            #region 子组管理
            this.AddFunction("GetGroupSubList").Execute += GetGroupSubList;
            this.AddFunction("AddGroupSubItem").Execute += AddGroupSubItem;
            this.AddFunction("UpdateGroupSubItem").Execute += UpdateGroupSubItem;
            this.AddFunction("DelGroupSubItem").Execute += DelGroupSubItem;
            #endregion

            #region 报表
            // The report functions combine a server list with rows from DaoHistorical; each one
            // answers through its own On-prefixed callback.
            this.AddFunction("GetGroupSubListGroupBy").Execute += GetGroupSubListGroupBy;
            this.AddFunction("GetGroupListGroupBy").Execute += GetGroupListGroupBy;
            this.AddFunction("GetGroupHistorical").Execute += GetGroupHistorical;
            #endregion
        }
        #endregion

        #region 组管理
        /// <summary>
        /// Only the first V8 argument is read and any further arguments are dropped. If that
        /// argument has no string value, para stays string.Empty. Nothing is returned to V8
        /// synchronously; the result reaches the page later through OnGetGroupList.
        /// </summary>
        private void GetGroupList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if (e.Arguments.Length > 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = e.Arguments[0].StringValue.ToString();
            }
            // para travels as the thread-pool state object. It is never null here, because it
            // starts as string.Empty and is replaced only by a string, so the worker's
            // para.ToString() cannot fail.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetGroupList), para);
        }
        /// <summary>
        /// The page argument plays no part in the request: the body holds only the three identity
        /// fields, for example {"siteId":…,"userName":…,"sn":…}. The reply is {success, message,
        /// data}, where data is the whole parsed server response, or {} when the post came back
        /// empty.
        /// </summary>
        private void AsyncGetGroupList(object para)
        {
            string _para = para.ToString();
            JObject jResult = new JObject();
            bool isSuccess = false;
            string message = "";
            JObject jSub = new JObject();

            try
            {
                JObject jPara = new JObject();
                jPara.Add("siteId", SystemPara.Siteid);
                jPara.Add("userName", SystemPara.UserName);
                jPara.Add("sn", SystemPara.SN);
                // Formatting.None gives single-line JSON with no indentation for the POST body.
                string sPara = jPara.ToString(Newtonsoft.Json.Formatting.None);
                //调用服务器
                string sResult = HttpUtil.SendHttpPost(WebServiceUrl.GetGroupList, sPara);
                // An empty reply is never parsed. success stays false, message takes the generic
                // failure text and data stays the empty object created above.
                if (sResult.Length == 0)//服务器请求异常
                {
                    MyDebug.debug("服务器请求无响应");
                    message = "请求异常";
                }
                else
                {
                    jSub = JObject.Parse(sResult);
                    // A JSON true renders as "True", which bool.Parse accepts. A missing "success"
                    // key gives a null token and a NullReferenceException, and a non-boolean text
                    // such as "ok" gives a FormatException; both end in the catch block and reach
                    // the page as Error, not as the callback.
                    if (!bool.Parse(jSub["success"].ToString())) //服务器返回值互动异常
                    {
                        // The server's message text is logged here but not passed on. The page
                        // gets only the generic text, although data still carries the full
                        // response.
                        MyDebug.debug("服务器请求异常：" + jSub["message"].ToString());
                        message = "请求异常";
                    }
                    else
                    {
                        isSuccess = true;
                    }
                }
                // jResult.ToString() at the call below gives indented JSON, which is also a valid
                // JavaScript object literal. The script therefore reads OnGetGroupList({...});
                // with the page's parameter holding success, message and data in that order.
                jResult.Add("success", isSuccess);
                jResult.Add("message", message);
                jResult.Add("data", jSub);
                //返回
                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"OnGetGroupList(" + jResult + @");");
            }
            catch (Exception ex)//本地数据异常
            {
                // ex.Message is serialized with JsonConvert so that it becomes a quoted, escaped
                // JavaScript string literal. A message containing say "x" arrives as "say \"x\""
                // and cannot break the script.
                MyDebug.debug(ex);

                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"Error(" + JsonConvert.SerializeObject(ex.Message) + @");");
            }
            finally
            {
            }
        }

        /// <summary>
        /// The page is expected to pass a JSON array whose first element holds groupName, for
        /// example [{"groupName":"Sales"}].
        /// </summary>
        private void AddGroupItem(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if (e.Arguments.Length > 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncAddGroupItem), para);
        }
        /// <summary>
        /// An empty para, as sent when the page passed no string, makes JArray.Parse throw before
        /// any request is made, so the page gets Error and never OnAddGroupItem.
        /// </summary>
        private void AsyncAddGroupItem(object para)
        {
            string _para = para.ToString();
            JObject jResult = new JObject();
            bool isSuccess = false;
            string message = "";
            JObject jSub = new JObject();

            try
            {
                JArray _aRequestParameter = JArray.Parse(_para);
                JObject jPara = new JObject();
                jPara.Add("siteId", SystemPara.Siteid);
                jPara.Add("userName", SystemPara.UserName);
                jPara.Add("sn", SystemPara.SN);
                // Only element 0 is read and later elements are ignored. A non-string value is
                // sent as its text, so a number 12 is sent as "12", and a missing key gives a null
                // token, which throws.
                jPara.Add("groupName", _aRequestParameter[0]["groupName"].ToString());
                string sPara = jPara.ToString(Newtonsoft.Json.Formatting.None);
                //调用服务器
                string sResult = HttpUtil.SendHttpPost(WebServiceUrl.AddGroupItem, sPara);
                if (sResult.Length == 0)//服务器请求异常
                {
                    MyDebug.debug("服务器请求无响应");
                    message = "请求异常";
                }
                else
                {
                    jSub = JObject.Parse(sResult);
                    if (!bool.Parse(jSub["success"].ToString())) //服务器返回值互动异常
                    {
                        MyDebug.debug("服务器请求异常：" + jSub["message"].ToString());
                        message = "请求异常";
                    }
                    else
                    {
                        isSuccess = true;
                    }
                }
                jResult.Add("success", isSuccess);
                jResult.Add("message", message);
                jResult.Add("data", jSub);
                //返回
                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"OnAddGroupItem(" + jResult + @");");
            }
            catch (Exception ex)//本地数据异常
            {
                MyDebug.debug(ex);

                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"Error(" + JsonConvert.SerializeObject(ex.Message) + @");");
            }
            finally
            {
            }
        }

        /// <summary>
        /// The argument needs two elements in a fixed order, for example [{"groupName":"New
        /// name"},{"groupId":"9"}].
        /// </summary>
        private void UpdateGroupItem(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if (e.Arguments.Length > 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncUpdateGroupItem), para);
        }
        private void AsyncUpdateGroupItem(object para)
        {
            string _para = para.ToString();
            JObject jResult = new JObject();
            bool isSuccess = false;
            string message = "";
            JObject jSub = new JObject();

            try
            {
                // Lookups are by position first and by key second. If the two elements are
                // swapped, _aRequestParameter[0]["groupName"] is null and the ToString call
                // throws, so the update is never sent.
                JArray _aRequestParameter = JArray.Parse(_para);
                JObject jPara = new JObject();
                jPara.Add("siteId", SystemPara.Siteid);
                jPara.Add("userName", SystemPara.UserName);
                jPara.Add("sn", SystemPara.SN);
                jPara.Add("groupName", _aRequestParameter[0]["groupName"].ToString());
                jPara.Add("groupId", _aRequestParameter[1]["groupId"].ToString());
                string sPara = jPara.ToString(Newtonsoft.Json.Formatting.None);
                //调用服务器
                string sResult = HttpUtil.SendHttpPost(WebServiceUrl.UpdateGroupItem, sPara);
                if (sResult.Length == 0)//服务器请求异常
                {
                    MyDebug.debug("服务器请求无响应");
                    message = "请求异常";
                }
                else
                {
                    jSub = JObject.Parse(sResult);
                    if (!bool.Parse(jSub["success"].ToString())) //服务器返回值互动异常
                    {
                        MyDebug.debug("服务器请求异常：" + jSub["message"].ToString());
                        message = "请求异常";
                    }
                    else
                    {
                        isSuccess = true;
                    }
                }
                jResult.Add("success", isSuccess);
                jResult.Add("message", message);
                jResult.Add("data", jSub);
                //返回
                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"OnUpdateGroupItem(" + jResult + @");");
            }
            catch (Exception ex)//本地数据异常
            {
                MyDebug.debug(ex);

                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"Error(" + JsonConvert.SerializeObject(ex.Message) + @");");
            }
            finally
            {
            }
        }
        /// <summary>
        /// The argument is an array whose first element holds the id of the group to delete, for
        /// example [{"groupId":"9"}].
        /// </summary>
        private void DelGroupItem(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if (e.Arguments.Length > 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDelGroupItem), para);
        }
        /// <summary>
        /// Same flow as the other group workers, except that the reply also carries a hasItem flag
        /// copied from the server response.
        /// </summary>
        private void AsyncDelGroupItem(object para)
        {
            string _para = para.ToString();
            JObject jResult = new JObject();
            bool isSuccess = false;
            // hasItem is false on every failure path, so the page should read it only when success
            // is true.
            bool hasItem = false;
            string message = "";
            JObject jSub = new JObject();

            try
            {
                JArray _aRequestParameter = JArray.Parse(_para);
                JObject jPara = new JObject();
                jPara.Add("siteId", SystemPara.Siteid);
                jPara.Add("userName", SystemPara.UserName);
                jPara.Add("sn", SystemPara.SN);
                jPara.Add("groupId", _aRequestParameter[0]["groupId"].ToString());
                string sPara = jPara.ToString(Newtonsoft.Json.Formatting.None);
                //调用服务器
                string sResult = HttpUtil.SendHttpPost(WebServiceUrl.DelGroupItem, sPara);
                if (sResult.Length == 0)//服务器请求异常
                {
                    MyDebug.debug("服务器请求无响应");
                    message = "请求异常";
                }
                else
                {
                    jSub = JObject.Parse(sResult);
                    if (!bool.Parse(jSub["success"].ToString())) //服务器返回值互动异常
                    {
                        MyDebug.debug("服务器请求异常：" + jSub["message"].ToString());
                        message = "请求异常";
                    }
                    else
                    {
                        // The comparison is on the token's text. A JSON true renders as "True" and
                        // matches, but a string "true" or a number 1 does not, and either leaves
                        // hasItem false. A missing hasItem key throws, so a delete the server
                        // accepted would then reach the page as Error.
                        if (jSub["hasItem"].ToString().Equals("True"))
                        {
                            hasItem = true;
                        }
                        isSuccess = true;
                    }
                }
                jResult.Add("success", isSuccess);
                // The flag sits at the top level next to success, and the raw server response is
                // also passed in data.
                jResult.Add("hasItem", hasItem);
                jResult.Add("message", message);
                jResult.Add("data", jSub);
                //返回
                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"OnDelGroupItem(" + jResult + @");");
            }
            catch (Exception ex)//本地数据异常
            {
                MyDebug.debug(ex);

                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"Error(" + JsonConvert.SerializeObject(ex.Message) + @");");
            }
            finally
            {
            }
        }
        #endregion

        #region 子组管理
        /// <summary>
        /// Expects four elements in the order groupId, begintime, endtime, periodType. Each value
        /// is sent to the server as a string.
        /// </summary>
        private void GetGroupSubList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if (e.Arguments.Length > 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetGroupSubList), para);
        }
        /// <summary>
        /// Sub-items come back with formSrc decoded in aData, while data keeps the full server
        /// response unchanged.
        /// </summary>
        private void AsyncGetGroupSubList(object para)
        {
            string _para = para.ToString();
            JObject jResult = new JObject();
            bool isSuccess = false;
            string message = "";
            // aData stays an empty array when the request fails, so the page always gets an array
            // under aData.
            JArray aData = new JArray();
            JObject jSub = new JObject();

            try
            {
                var _aRequestParameter = JArray.Parse(_para);
                JObject jPara = new JObject();
                jPara.Add("siteId", SystemPara.Siteid);
                jPara.Add("userName", SystemPara.UserName);
                jPara.Add("sn", SystemPara.SN);
                jPara.Add("groupId", _aRequestParameter[0]["groupId"].ToString());
                jPara.Add("begintime", _aRequestParameter[1]["begintime"].ToString());
                jPara.Add("endtime", _aRequestParameter[2]["endtime"].ToString());
                jPara.Add("periodType", _aRequestParameter[3]["periodType"].ToString());
                string sPara = jPara.ToString(Newtonsoft.Json.Formatting.None);
                //调用服务器
                string sResult = HttpUtil.SendHttpPost(WebServiceUrl.GetGroupSubList, sPara);
                if (sResult.Length == 0)//服务器请求异常
                {
                    MyDebug.debug("服务器请求无响应");
                    message = "请求异常";
                }
                else
                {
                    jSub = JObject.Parse(sResult);
                    if (!bool.Parse(jSub["success"].ToString())) //服务器返回值互动异常
                    {
                        MyDebug.debug("服务器请求异常：" + jSub["message"].ToString());
                        message = "请求异常";
                    }
                    else
                    {
                        // Parsing the text of jSub["data"] builds a separate token tree. The
                        // decoding below therefore changes aData only, and the formSrc values
                        // under the reply's data key stay URL-encoded.
                        aData = JArray.Parse(jSub["data"].ToString());
                        for (int i = 0; i < aData.Count; i++)
                        {
                            // This reverses the UrlEncode done when a sub-item is added or
                            // updated: "%3cb%3ex+y%3c%2fb%3e" decodes to "<b>x y</b>". Every entry
                            // needs a formSrc key, because one missing key throws and turns the
                            // whole reply into Error.
                            aData[i]["formSrc"] = System.Web.HttpUtility.UrlDecode(aData[i]["formSrc"].ToString());
                        }
                        isSuccess = true;
                    }
                }
                jResult.Add("success", isSuccess);
                jResult.Add("message", message);
                // The decoded copy is sent under aData and the untouched response under data.
                jResult.Add("aData", aData);
                jResult.Add("data", jSub);
                //返回
                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"OnGetGroupSubList(" + jResult + @");");
            }
            catch (Exception ex)//本地数据异常
            {
                MyDebug.debug(ex);

                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"Error(" + JsonConvert.SerializeObject(ex.Message) + @");");
            }
            finally
            {
            }
        }

        /// <summary>
        /// Expects three elements in the order groupId, formName, formSrc.
        /// </summary>
        private void AddGroupSubItem(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if (e.Arguments.Length > 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncAddGroupSubItem), para);
        }
        /// <summary>
        /// The page's formName and formSrc are sent to the server as channelName and
        /// channelContent.
        /// </summary>
        private void AsyncAddGroupSubItem(object para)
        {
            string _para = para.ToString();
            JObject jResult = new JObject();
            bool isSuccess = false;
            string message = "";
            JObject jSub = new JObject();

            try
            {
                JArray _aRequestParameter = JArray.Parse(_para);
                JObject jPara = new JObject();
                jPara.Add("siteId", SystemPara.Siteid);
                jPara.Add("userName", SystemPara.UserName);
                jPara.Add("sn", SystemPara.SN);
                jPara.Add("groupId", _aRequestParameter[0]["groupId"].ToString());
                jPara.Add("channelName", _aRequestParameter[1]["formName"].ToString());
                // The content is URL-encoded before it goes into the JSON body, so "a b&c" is sent
                // as "a+b%26c". GetGroupSubList decodes it again when listing.
                jPara.Add("channelContent", System.Web.HttpUtility.UrlEncode(_aRequestParameter[2]["formSrc"].ToString()));
                string sPara = jPara.ToString(Newtonsoft.Json.Formatting.None);
                //调用服务器
                string sResult = HttpUtil.SendHttpPost(WebServiceUrl.AddGroupSubItem, sPara);
                if (sResult.Length == 0)//服务器请求异常
                {
                    MyDebug.debug("服务器请求无响应");
                    message = "请求异常";
                }
                else
                {
                    jSub = JObject.Parse(sResult);
                    if (!bool.Parse(jSub["success"].ToString())) //服务器返回值互动异常
                    {
                        // The match is exact and case-sensitive. This failure is not logged and
                        // carries its own message text, so the page can tell a reached limit from
                        // other failures while success stays false.
                        if (jSub["message"].ToString() == "reach the threshold")// 达到阈值
                        {
                            message = "达到阈值";
                        }
                        else
                        {
                            MyDebug.debug("服务器请求异常：" + jSub["message"].ToString());
                            message = "请求异常";
                        }
                    }
                    else
                    {
                        isSuccess = true;
                    }
                }
                jResult.Add("success", isSuccess);
                jResult.Add("message", message);
                jResult.Add("data", jSub);
                //返回
                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"OnAddGroupSubItem(" + jResult + @");");
            }
            catch (Exception ex)//本地数据异常
            {
                MyDebug.debug(ex);

                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"Error(" + JsonConvert.SerializeObject(ex.Message) + @");");
            }
            finally
            {
            }
        }

        /// <summary>
        /// Expects four elements in the order groupId, subId, formName, formSrc. The last two are
        /// renamed and encoded the same way as when adding.
        /// </summary>
        private void UpdateGroupSubItem(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if (e.Arguments.Length > 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncUpdateGroupSubItem), para);
        }
        private void AsyncUpdateGroupSubItem(object para)
        {
            string _para = para.ToString();
            JObject jResult = new JObject();
            bool isSuccess = false;
            string message = "";
            JObject jSub = new JObject();

            try
            {
                JArray _aRequestParameter = JArray.Parse(_para);
                JObject jPara = new JObject();
                jPara.Add("siteId", SystemPara.Siteid);
                jPara.Add("userName", SystemPara.UserName);
                jPara.Add("sn", SystemPara.SN);
                jPara.Add("groupId", _aRequestParameter[0]["groupId"].ToString());
                jPara.Add("subId", _aRequestParameter[1]["subId"].ToString());
                jPara.Add("channelName", _aRequestParameter[2]["formName"].ToString());
                // The encoding must match AddGroupSubItem, because GetGroupSubList decodes every
                // formSrc the same way.
                jPara.Add("channelContent", System.Web.HttpUtility.UrlEncode(_aRequestParameter[3]["formSrc"].ToString()));
                string sPara = jPara.ToString(Newtonsoft.Json.Formatting.None);
                //调用服务器
                string sResult = HttpUtil.SendHttpPost(WebServiceUrl.UpdateGroupSubItem, sPara);

                if (sResult.Length == 0)//服务器请求异常
                {
                    MyDebug.debug("服务器请求无响应");
                    message = "请求异常";
                }
                else
                {
                    jSub = JObject.Parse(sResult);
                    if (!bool.Parse(jSub["success"].ToString())) //服务器返回值互动异常
                    {
                        // The same threshold reply as when adding is handled the same way here.
                        if (jSub["message"].ToString() == "reach the threshold")// 达到阈值
                        {
                            message = "达到阈值";
                        }
                        else
                        {
                            MyDebug.debug("服务器请求异常：" + jSub["message"].ToString());
                            message = "请求异常";
                        }
                    }
                    else
                    {
                        isSuccess = true;
                    }
                }
                jResult.Add("success", isSuccess);
                jResult.Add("message", message);
                jResult.Add("data", jSub);
                //返回
                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"OnUpdateGroupSubItem(" + jResult + @");");
            }
            catch (Exception ex)//本地数据异常
            {
                MyDebug.debug(ex);

                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"Error(" + JsonConvert.SerializeObject(ex.Message) + @");");
            }
            finally
            {
            }
        }

        /// <summary>
        /// The argument's first element must hold subId, and only that id is sent; the group plays
        /// no part in the delete request.
        /// </summary>
        private void DelGroupSubItem(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if (e.Arguments.Length > 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDelGroupSubItem), para);
        }
        /// <summary>
        /// Same flow as DelGroupItem without the hasItem flag, so the reply is just success,
        /// message and the raw response.
        /// </summary>
        private void AsyncDelGroupSubItem(object para)
        {
            string _para = para.ToString();
            JObject jResult = new JObject();
            bool isSuccess = false;
            string message = "";
            JObject jSub = new JObject();

            try
            {
                JArray _aRequestParameter = JArray.Parse(_para);
                JObject jPara = new JObject();
                jPara.Add("siteId", SystemPara.Siteid);
                jPara.Add("userName", SystemPara.UserName);
                jPara.Add("sn", SystemPara.SN);
                jPara.Add("subId", _aRequestParameter[0]["subId"].ToString());
                string sPara = jPara.ToString(Newtonsoft.Json.Formatting.None);
                //调用服务器
                string sResult = HttpUtil.SendHttpPost(WebServiceUrl.DelGroupSubItem, sPara);
                if (sResult.Length == 0)//服务器请求异常
                {
                    MyDebug.debug("服务器请求无响应");
                    message = "请求异常";
                }
                else
                {
                    jSub = JObject.Parse(sResult);
                    if (!bool.Parse(jSub["success"].ToString())) //服务器返回值互动异常
                    {
                        MyDebug.debug("服务器请求异常：" + jSub["message"].ToString());
                        message = "请求异常";
                    }
                    else
                    {
                        isSuccess = true;
                    }
                }
                jResult.Add("success", isSuccess);
                jResult.Add("message", message);
                jResult.Add("data", jSub);
                //返回
                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"OnDelGroupSubItem(" + jResult + @");");
            }
            catch (Exception ex)//本地数据异常
            {
                MyDebug.debug(ex);

                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"Error(" + JsonConvert.SerializeObject(ex.Message) + @");");
            }
            finally
            {
            }
        }
        #endregion

        #region 报表
        /// <summary>
        /// Expects two elements, begintime and then endtime.
        /// </summary>
        private void GetGroupListGroupBy(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if (e.Arguments.Length > 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetGroupListGroupBy), para);
        }

        /// <summary>
        /// The group list comes from the same endpoint, with the same identity-only body, as
        /// GetGroupList. The page's dates go only to the local query, so the counts are limited to
        /// that range but the list of groups is not.
        /// </summary>
        private void AsyncGetGroupListGroupBy(object para)
        {
            string _para = para.ToString();
            JObject jResult = new JObject();
            bool isSuccess = false;
            string message = "";
            JObject jSub = new JObject();
            JObject jMask = new JObject();
            JArray aData = new JArray();
            try
            {
                JObject jPara = new JObject();
                jPara.Add("siteId", SystemPara.Siteid);
                jPara.Add("userName", SystemPara.UserName);
                jPara.Add("sn", SystemPara.SN);

                JArray _aRequestParameter = JArray.Parse(_para);

                // The page's begintime and endtime keys are renamed to beginDate and endDate for
                // the local query.
                var jGroupBypara = new JObject();
                jGroupBypara.Add("beginDate", _aRequestParameter[0]["begintime"].ToString());
                jGroupBypara.Add("endDate", _aRequestParameter[1]["endtime"].ToString());
                string sPara = jPara.ToString(Newtonsoft.Json.Formatting.None);

                //调用服务器
                string sResult = HttpUtil.SendHttpPost(WebServiceUrl.GetGroupList, sPara);
                if (sResult.Length == 0)//服务器请求异常
                {
                    MyDebug.debug("服务器请求无响应");
                    message = "请求异常";
                }
                else
                {
                    jSub = JObject.Parse(sResult);
                    if (!bool.Parse(jSub["success"].ToString())) //服务器返回值互动异常
                    {
                        MyDebug.debug("服务器请求异常：" + jSub["message"].ToString());
                        message = "请求异常";
                    }
                    else
                    {
                        // The local query runs only after the server reports success. Its result
                        // must be an object whose "list" array holds rows that each have a formid,
                        // or the parse or the lookup throws.
                        string sMask = DaoHistorical.GetChatWithPagingGroupBy(jGroupBypara.ToString());
                        jMask = JObject.Parse(sMask);
                        var mData = JArray.Parse(jMask["list"].ToString());
                        aData = JArray.Parse(jSub["data"].ToString());
                        // Every server group is compared with every local row, so the cost grows
                        // as groups × rows. Example: groups 3 and 5 with local formids 5, 5, 3
                        // give group 3 a count of 1 and group 5 a count of 2.
                        for (int i = 0; i < aData.Count; i++)
                        {
                            for (int j = 0; j < mData.Count; j++)
                            {
                                // Each local chat row whose formid equals the groupId (compared as
                                // strings, so a numeric 5 and a string "5" match) adds one to the
                                // group's count. A server row with no match gets no "count" key at
                                // all, so the page must treat a missing count as zero.
                                if (mData[j]["formid"].ToString() == aData[i]["groupId"].ToString())
                                {
                                    aData[i]["count"] = ((int?)aData[i]["count"] ?? 0) + 1;
                                }
                            }
                        }

                        isSuccess = true;
                    }
                }
                jResult.Add("success", isSuccess);
                jResult.Add("message", message);
                // Unlike GetGroupList, data here is the merged group array rather than the raw
                // response. It is an empty array when the request fails.
                jResult.Add("data", aData);
                //返回
                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"OnGetGroupListGroupBy(" + jResult + @");");
            }
            catch (Exception ex)//本地数据异常
            {
                MyDebug.debug(ex);

                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"Error(" + JsonConvert.SerializeObject(ex.Message) + @");");
            }
            finally
            {
            }
        }

        /// <summary>
        /// Expects five elements: groupId, begintime and endtime for the server, then begintime and
        /// endtime again for the local queries.
        /// </summary>
        private void GetGroupSubListGroupBy(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if (e.Arguments.Length > 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetGroupSubListGroupBy), para);
        }
        /// <summary>
        /// Elements 1 and 3 both use the key begintime, and elements 2 and 4 both use endtime. The
        /// server range and the local range are therefore set apart and may differ.
        /// </summary>
        private void AsyncGetGroupSubListGroupBy(object para)
        {
            string _para = para.ToString();
            JObject jResult = new JObject();
            bool isSuccess = false;
            string message = "";
            JObject jSub = new JObject();
            JObject jMask = new JObject();
            JObject jVist = new JObject();
            JArray aData = new JArray();
            try
            {
                var _aRequestParameter = JArray.Parse(_para);
                JObject jPara = new JObject();
                jPara.Add("siteId", SystemPara.Siteid);
                jPara.Add("userName", SystemPara.UserName);
                jPara.Add("sn", SystemPara.SN);
                // The first three elements, groupId, begintime and endtime, go to the server
                // unchanged.
                jPara.Add("groupId", _aRequestParameter[0]["groupId"].ToString());
                jPara.Add("begintime", _aRequestParameter[1]["begintime"].ToString());
                jPara.Add("endtime", _aRequestParameter[2]["endtime"].ToString());


                // Elements 3 and 4 are renamed to beginDate and endDate, and both local queries
                // use this same object.
                var jGroupBypara = new JObject();
                jGroupBypara.Add("beginDate", _aRequestParameter[3]["begintime"].ToString());
                jGroupBypara.Add("endDate", _aRequestParameter[4]["endtime"].ToString());

                string sPara = jPara.ToString(Newtonsoft.Json.Formatting.None);

                //调用服务器
                string sResult = HttpUtil.SendHttpPost(WebServiceUrl.GetGroupSubList, sPara);
                if (sResult.Length == 0)//服务器请求异常
                {
                    MyDebug.debug("服务器请求无响应");
                    message = "请求异常";
                }
                else
                {
                    jSub = JObject.Parse(sResult);
                    if (!bool.Parse(jSub["success"].ToString())) //服务器返回值互动异常
                    {
                        MyDebug.debug("服务器请求异常：" + jSub["message"].ToString());
                        message = "请求异常";
                    }
                    else
                    {
                        // The local chat rows are matched on formid = subId and counted in "count".
                        // Visit rows are counted afterwards in "visitcount", so the two merges
                        // never overwrite each other.
                        string sMask = DaoHistorical.GetChatWithPagingGroupByF(jGroupBypara.ToString());
                        // As in the group report, the local result must contain a "list" array.
                        jMask = JObject.Parse(sMask);
                        var mData = JArray.Parse(jMask["list"].ToString());
                        aData = JArray.Parse(jSub["data"].ToString());
                        for (int i = 0; i < aData.Count; i++)
                        {
                            for (int j = 0; j < mData.Count; j++)
                            {
                                // As in the group report, an entry without a match gets no "count"
                                // key.
                                if (mData[j]["formid"].ToString() == aData[i]["subId"].ToString())
                                {
                                    aData[i]["count"] = ((int?)aData[i]["count"] ?? 0) + 1;
                                }
                            }
                        }
                        // The visit rows come from a second local query over the same date range
                        // and are matched on formid = subId as well. Example: for subId 4, chat
                        // formids 4 and visit formids 4, 4, 4 give count 1 and visitcount 3.
                        string sVist = DaoHistorical.GetChannelFormVisitPagingGroupByF(jGroupBypara.ToString());
                        jVist = JObject.Parse(sVist);
                        var vData = JArray.Parse(jVist["list"].ToString());
                        for (int i = 0; i < aData.Count; i++)
                        {
                            for (int j = 0; j < vData.Count; j++)
                            {
                                if (vData[j]["formid"].ToString() == aData[i]["subId"].ToString())
                                {
                                    // A missing "visitcount" is read as 0 before adding one.
                                    // Entries with no visit row get no visitcount key at all, so
                                    // the page must treat a missing value as zero.
                                    aData[i]["visitcount"] = ((int?)aData[i]["visitcount"] ?? 0) + 1;
                                }
                            }
                        }
                        isSuccess = true;
                    }
                }
                jResult.Add("success", isSuccess);
                jResult.Add("message", message);
                // routecount carries the whole server response, with its data array unmerged,
                // while data carries the merged copy with count and visitcount.
                jResult.Add("routecount", jSub);
                jResult.Add("data", aData);
                //返回
                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"OnGetGroupSubListGroupBy(" + jResult + @");");
            }
            catch (Exception ex)//本地数据异常
            {
                MyDebug.debug(ex);

                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"Error(" + JsonConvert.SerializeObject(ex.Message) + @");");
            }
            finally
            {
            }
        }


        /// <summary>
        /// Expects five elements: begintime, endtime, pageTotal, currPage and groupId.
        /// </summary>
        private void GetGroupHistorical(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if (e.Arguments.Length > 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetGroupHistorical), para);
        }
        /// <summary>
        /// Replies with one page of local rows in data, the server group list in aData and the
        /// local total as trend.
        /// </summary>
        private void AsyncGetGroupHistorical(object para)
        {
            string _para = para.ToString();
            JObject jResult = new JObject();
            bool isSuccess = false;
            string message = "";
            JObject jSub = new JObject();
            JObject jMask = new JObject();
            JArray aData = new JArray();
            JArray bData = new JArray();
            // trend stays an empty string on every failure path, and data and aData stay empty
            // arrays.
            string trend = "";
            try
            {
                JObject jPara = new JObject();
                jPara.Add("siteId", SystemPara.Siteid);
                jPara.Add("userName", SystemPara.UserName);
                jPara.Add("sn", SystemPara.SN);

                // Elements 0 to 4 must hold begintime, endtime, pageTotal, currPage and
                // groupId, in that order (the filters that DaoHistorical's trend query reads).
                var _aRequestParameter = JArray.Parse(_para);
                var jGroupBypara = new JObject();
                jGroupBypara.Add("beginDate", _aRequestParameter[0]["begintime"].ToString());
                jGroupBypara.Add("endDate", _aRequestParameter[1]["endtime"].ToString());
                jGroupBypara.Add("pageTotal", _aRequestParameter[2]["pageTotal"].ToString());
                jGroupBypara.Add("currPage", _aRequestParameter[3]["currPage"].ToString());
                // The page's groupId goes to the local query under the name formid and is also the
                // key used in the merge below.
                jGroupBypara.Add("formid", _aRequestParameter[4]["groupId"].ToString());
                string sPara = jPara.ToString(Newtonsoft.Json.Formatting.None);
                //调用服务器
                string sResult = HttpUtil.SendHttpPost(WebServiceUrl.GetGroupList, sPara);
                if (sResult.Length == 0)//服务器请求异常
                {
                    MyDebug.debug("服务器请求无响应");
                    message = "请求异常";
                }
                else
                {
                    jSub = JObject.Parse(sResult);
                    if (!bool.Parse(jSub["success"].ToString())) //服务器返回值互动异常
                    {
                        MyDebug.debug("服务器请求异常：" + jSub["message"].ToString());
                        message = "请求异常";
                    }
                    else
                    {
                        string sMask = DaoHistorical.GetChatWithPagingGroupByTrend(jGroupBypara.ToString());
                        jMask = JObject.Parse(sMask);
                        // The local total is sent as text, so a JSON number 42 reaches the page as
                        // the string "42".
                        trend = jMask["total"].ToString();
                        bData = JArray.Parse(jMask["list"].ToString());
                        aData = JArray.Parse(jSub["data"].ToString());
                        for (int i = 0; i < aData.Count; i++)
                        {
                            // The merge runs the opposite way from the other reports. Each local
                            // row takes "groupTrend" from the server group whose groupId the rows
                            // were selected by (formid). With no matching server group the rows
                            // keep whatever they already had.
                            for (int j = 0; j < bData.Count; j++)
                            {
                                // The test does not involve j. When a server group matches, every
                                // local row on this page gets that group's groupTrend, and if two
                                // server groups carry the same id, the value from the later one is
                                // the one kept.
                                if (jGroupBypara["formid"].ToString() == aData[i]["groupId"].ToString())
                                {
                                    bData[j]["groupTrend"] = aData[i]["groupTrend"];
                                }
                            }
                        }
                        isSuccess = true;
                    }
                }
                jResult.Add("success", isSuccess);
                jResult.Add("message", message);
                // bData holds the local rows, aData the unmodified server groups and trend the
                // local total.
                jResult.Add("data", bData);
                jResult.Add("trend", trend);
                jResult.Add("aData", aData);
                //返回
                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"OnGetGroupHistorical(" + jResult + @");");
            }
            catch (Exception ex)//本地数据异常
            {
                MyDebug.debug(ex);

                pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(
                    @"Error(" + JsonConvert.SerializeObject(ex.Message) + @");");
            }
            finally
            {
            }
        }
        #endregion
    }
}
