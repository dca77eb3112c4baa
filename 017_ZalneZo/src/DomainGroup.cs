/*
 * Exposes four functions (GetDomainGroup, AddDomainGroup, UpdDomainGroup, DelDomainGroup) to the
 * page's JavaScript and serves each one by posting JSON to the robot service at
 * SystemPara.WTBotUrl. Each browser handler checks its first argument and queues the work on the
 * thread pool, so the callback returns at once. The worker builds the request with the site id
 * from PublicData, sends it, and maps the reply to isSuccess plus a msg code. It then returns the
 * result by running a named callback such as getDomainGroup(...) in the "main_frame" frame, or
 * showErrorMsg if an exception is thrown. Add, update and delete also write an operation log entry
 * after the request, whether or not the robot reported success.
 */
using System;
using System.Windows.Forms;

using Chromium.Remote.Event;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using Net.HtmlUI;
using System.Data.SQLite;
using System.Data.Common;
using Newtonsoft.Json.Converters;

using System.Web;

namespace ZalneZo
{
    #region 域名组框
    //JSObject:Chromium下用js交互的帮助类
    internal class DomainGroup : JSObject
    {
        /// <summary>
        /// Holds the form passed to the constructor, typed as object; every worker casts it to
        /// HtmlUIForm to reach the Chromium browser, so results reach the page only if that cast
        /// holds.
        /// </summary>
        private object pForm = null;
        //构造函数
        internal DomainGroup(frmMain parentForm)
        {
            //GetDomainGroup 查询域名分组
            this.AddFunction("GetDomainGroup").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(GetDomainGroup);
            //AddDomainGroup 添加域名分组
            this.AddFunction("AddDomainGroup").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(AddDomainGroup);
            //UpdDomainGroup 修改域名分组
            this.AddFunction("UpdDomainGroup").Execute +=new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(UpdDomainGroup);
            //DelDomainGroup 删除域名分组
            this.AddFunction("DelDomainGroup").Execute +=new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(DelDomainGroup);

            //得到主窗口的页面管理器
            this.pForm = parentForm;

        }
        //查询域名分组
        private void GetDomainGroup(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The query takes no input from the page, so an empty string is queued and the worker
            // ignores it.
            string param = string.Empty;

            //把域名分组加载到下拉框
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetDomainGroup), param);
        }

        //添加域名分组
        private void AddDomainGroup(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;

            // A call with no arguments is dropped without any callback, so the page never hears
            // back.
            if(e.Arguments.Length == 0)
                return;

            // The first argument must be a non-empty string holding JSON object text, which the
            // worker parses later.
            if(e.Arguments[0].StringValue == null || string.IsNullOrEmpty(e.Arguments[0].ToString()))
                return;

            // Only this string is handed to the pool thread; the worker receives it as an object
            // and calls ToString on it.
            param = e.Arguments[0].StringValue;

            //把域名添加到数据库
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynAddDomainGroup), param);


        }
        //修改域名分组
        private void UpdDomainGroup(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;

            // Same argument checks as AddDomainGroup; the JSON must carry id, groupName, remark
            // and state for the worker.
            if(e.Arguments.Length == 0)
                return;

            if(e.Arguments[0].StringValue == null || string.IsNullOrEmpty(e.Arguments[0].ToString()))
                return;

            param = e.Arguments[0].StringValue;

            //把域名分组修改提交给受托机器人
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynUpdDomainGroup), param);

        }

        //删除域名分组
        private void DelDomainGroup(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;

            // Same checks again; for delete the JSON needs only id, and groupNameOld is optional
            // and feeds the log.
            if(e.Arguments.Length == 0)
                return;

            if(e.Arguments[0].StringValue == null || string.IsNullOrEmpty(e.Arguments[0].ToString()))
                return;

            param = e.Arguments[0].StringValue;

            //把域名分组删除提交给受托机器人
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynDelDomainGroup), param);
        }        

        //查询域名分组
        private void AsynGetDomainGroup(object param)
        {
            // The reply sent to getDomainGroup always has isSuccess, msg and result; result stays
            // an empty array on every failure path.
            JObject retObject = new JObject();

            JArray retArray = new JArray();

            bool success = false;

            string msg = "";

            //执行查询操作
            try
            {

                JObject json = new JObject();
                json.Add("siteId", PublicData.Instance.InitData.Siteid);

                string stringJson = JsonConvert.SerializeObject(json);

                //向SiteRobot请求
                string ret = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "gettedomionname", stringJson, 30000);

                // Trace of the msg codes: an empty reply gives "-1". A reply with isSuccess false
                // and msg "error resp no authority value" gives "-2", and any other false gives
                // "-3". True leaves msg as "" and sets success.
                if(ret.Length == 0)
                {
                    //无法连接受托机器人
                    MyDebug.debug("无法连接本地受托机器人");
                    msg = "-1";
                }
                else
                {
                    JObject jSucFail = JObject.Parse(ret);

                    // bool.Parse on the token text requires isSuccess to read True or False. A
                    // missing field or other text throws, so the page gets showErrorMsg instead of
                    // getDomainGroup.
                    if(!bool.Parse(jSucFail["isSuccess"].ToString()))
                    {
                        MyDebug.debug("查看远程受托机器人设置：" + jSucFail["msg"].ToString());

                        if(jSucFail["msg"].ToString() == "error resp no authority value")
                        {
                            msg = "-2";
                        }
                        else
                        {
                            msg = "-3";
                        }

                    }
                    else
                    {
                        // result is reparsed from its text, so the robot must return a JSON array
                        // there; an object would throw into the catch.
                        retArray = JArray.Parse(jSucFail["result"].ToString());

                        success = true;
                    }
                }

                //把数据返回给客户端
                retObject.Add("isSuccess", success);
                retObject.Add("msg", msg);
                // retObject.ToString() gives JSON text, and SerializeObject turns that text into a
                // quoted, escaped JavaScript string literal, so the page callback receives a
                // string it must parse itself rather than an object.
                retObject.Add("result", retArray);

                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main_frame")).ExecuteJavaScript("getDomainGroup(" + JsonConvert.SerializeObject(retObject.ToString()) + ")");
            }
            catch(Exception ex)
            {
                // Exceptions from the request, the parsing or the script call end here, and the
                // page then sees only a fixed error text.
                MyDebug.debug(ex);

                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main_frame")).ExecuteJavaScript("showErrorMsg('" + JsonConvert.SerializeObject("查询域名分组出错") + "')");
            }
        }

        //添加域名分组
        private void AsynAddDomainGroup(object param)
        {
            JObject retObject = new JObject();

            bool success = false;

            string msg = "";

            JObject jDomainGroup = JObject.Parse(param.ToString());

            //执行添加操作
            try
            {
                // The JObject indexer returns null for a missing key, so groupName, remark and
                // state are required; a missing one makes ToString throw into the catch.
                string groupName = jDomainGroup["groupName"].ToString();
                string remark = jDomainGroup["remark"].ToString();
                string state = jDomainGroup["state"].ToString();

                JObject json = new JObject();
                json.Add("siteId", PublicData.Instance.InitData.Siteid);
                json.Add("groupName", groupName);
                json.Add("remark", remark);
                json.Add("state", state);

                //为防止出错 初始为空
                string id = "";
                // id is optional for an add; when it is absent an empty id is sent, so the request
                // always carries the same five fields.
                if(jDomainGroup.Property("id") != null)
                {
                    id = jDomainGroup["id"].ToString();
                }

                json.Add("id", id);

                // siteId is always taken from PublicData, and only the fields copied above from
                // the page's JSON are sent.
                string stringJson = JsonConvert.SerializeObject(json);

                //向SiteRobot请求
                string ret = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "addedtionname", stringJson, 30000);

                if(ret.Length == 0)
                {
                    //无法连接受托机器人
                    MyDebug.debug("无法连接本地受托机器人");
                    msg = "-1";
                }
                else
                {
                    JObject jSucFail = JObject.Parse(ret);

                    // Same msg mapping as the query, except that this path does not log the
                    // robot's message.
                    if(!bool.Parse(jSucFail["isSuccess"].ToString()))
                    {
                        if(jSucFail["msg"].ToString() == "error resp no authority value")
                        {
                            msg = "-2";
                        }
                        else
                        {
                            msg = "-3";
                        }

                    }
                    else
                    {
                        success = true;
                    }
                }

                // Written after every request that completes without throwing, including
                // unreachable or refused ones, with an empty detail for adds.
                OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.YUMINGHUASHU, "");

                //把数据返回给客户端
                retObject.Add("isSuccess", success);
                // The add reply carries only isSuccess and msg, with no result field.
                retObject.Add("msg", msg);

                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main_frame")).ExecuteJavaScript("addDomainGroup(" + JsonConvert.SerializeObject(retObject.ToString()) + ")");

            }
            catch(Exception ex)
            {
                MyDebug.debug(ex);

                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main_frame")).ExecuteJavaScript("showErrorMsg('" + JsonConvert.SerializeObject("添加域名分组出错") + "')");
            }

        }

        //修改域名分组
        private void AsynUpdDomainGroup(object param)
        {
            JObject retObject = new JObject();

            bool success = false;

            string msg = "";

            // Stays empty unless the caller supplies groupNameOld; it goes only to the operation
            // log and is not sent to the robot.
            string oldName = "";

            JObject jDomainGroup = JObject.Parse(param.ToString());

            //执行修改操作
            try
            {
                // id, groupName, remark and state are all required; a missing key yields null and
                // ToString throws into the catch.
                string id = jDomainGroup["id"].ToString();
                string groupName = jDomainGroup["groupName"].ToString();
                string remark = jDomainGroup["remark"].ToString();
                string state = jDomainGroup["state"].ToString();
                if (jDomainGroup.Property("groupNameOld") != null)
                {
                    oldName = jDomainGroup["groupNameOld"].ToString();
                }
                JObject json = new JObject();

                // The update request has the same shape as an add, with the id taken from the page
                // instead of defaulting to empty.
                json.Add("siteId", PublicData.Instance.InitData.Siteid);
                json.Add("id", id);
                json.Add("groupName", groupName);
                json.Add("remark", remark);
                json.Add("state", state);

                string stringJson = JsonConvert.SerializeObject(json);

                //向SiteRobot请求
                string ret = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "moditedomainname", stringJson, 30000);

                if(ret.Length == 0)
                {
                    //无法连接受托机器人
                    MyDebug.debug("无法连接本地受托机器人");
                    msg = "-1";
                }
                else
                {
                    JObject jSucFail = JObject.Parse(ret);

                    // A refused update logs the robot's message before mapping it to "-2" or "-3".
                    if(!bool.Parse(jSucFail["isSuccess"].ToString()))
                    {
                        MyDebug.debug("查看远程受托机器人设置：" + jSucFail["msg"].ToString());

                        if(jSucFail["msg"].ToString() == "error resp no authority value")
                        {
                            msg = "-2";
                        }
                        else
                        {
                            msg = "-3";
                        }

                    }
                    else
                    {
                        success = true;
                    }
                }

                // Logged with oldName, which is empty when the page omitted groupNameOld.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.YUMINGHUASHU, oldName);

                //把数据返回给客户端
                retObject.Add("isSuccess", success);
                // The page's updDomainGroup callback receives only isSuccess and msg.
                retObject.Add("msg", msg);

                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main_frame")).ExecuteJavaScript("updDomainGroup(" + JsonConvert.SerializeObject(retObject.ToString()) + ")");

            }
            catch(Exception ex)
            {
                MyDebug.debug(ex);

                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main_frame")).ExecuteJavaScript("showErrorMsg('" + JsonConvert.SerializeObject("修改域名分组出错") + "')");
            }
        }

        //删除域名分组
        private void AsynDelDomainGroup(object param)
        {
            JObject retObject = new JObject();

            bool success = false;

            string msg = "";

            string oldName = "";

            JObject jDomainGroup = JObject.Parse(param.ToString());

            //执行删除操作
            try
            {
                // Only id is required for delete; a missing id throws into the catch before any
                // request is sent.
                string id = jDomainGroup["id"].ToString();

                if (jDomainGroup.Property("groupNameOld") != null)
                {
                    oldName = jDomainGroup["groupNameOld"].ToString();
                }

                // The delete request carries just siteId and id; any other fields in the page's
                // JSON are ignored.
                JObject json = new JObject();
                json.Add("siteId", PublicData.Instance.InitData.Siteid);
                json.Add("id", id);

                string stringJson = JsonConvert.SerializeObject(json);

                //向SiteRobot请求
                string ret = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "deletedomainname", stringJson, 30000);

                if(ret.Length == 0)
                {
                    //无法连接受托机器人
                    MyDebug.debug("无法连接本地受托机器人");
                    msg = "-1";
                }
                else
                {
                    JObject jSucFail = JObject.Parse(ret);

                    if(!bool.Parse(jSucFail["isSuccess"].ToString()))
                    {
                        MyDebug.debug("查看远程受托机器人设置：" + jSucFail["msg"].ToString());

                        if(jSucFail["msg"].ToString() == "error resp no authority value")
                        {
                            msg = "-2";
                        }
                        else
                        {
                            msg = "-3";
                        }

                    }
                    else
                    {
                        success = true;
                    }
                }

                // As with update, the log entry records oldName and is written whether or not the
                // delete succeeded.
                OperationLog.AddOperationLog(OperationType.SHANCHU, OperationContent.YUMINGHUASHU, oldName);

                //把数据返回给客户端
                retObject.Add("isSuccess", success);
                retObject.Add("msg", msg);

                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main_frame")).ExecuteJavaScript("delDomainGroup(" + JsonConvert.SerializeObject(retObject.ToString()) + ")");

            }
            catch(Exception ex)
            {
                // Any failure in the delete path reaches the page only as a fixed showErrorMsg
                // text; delDomainGroup is not called.
                MyDebug.debug(ex);

                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main_frame")).ExecuteJavaScript("showErrorMsg('" + JsonConvert.SerializeObject("删除域名分组出错") + "')");
            }
        }
    }
    #endregion
}
