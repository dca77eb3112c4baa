/*
 * Bridges a hosted Chromium page to a remote auto-reply service for auto-reply messages, keywords
 * and materials. The constructor registers thirteen page-callable functions. Each handler takes
 * the call's first argument as JSON text and hands it to a thread-pool worker, so the page call
 * returns at once. Each worker may first turn embedded base64 data into an uploaded file
 * reference, then calls ServiceHelper.AutoReplayAPI with an action name. It reports the result, or
 * the caught exception's message, by running the page's layer.alert in the frame named "frame" of
 * pForm's browser.
 */
using System;
using Newtonsoft.Json.Linq;
using ObviNo.Codes;
using Chromium;
using Chromium.Remote.Event; 
using System.Threading;
using ObviNo.Codes.Common;
using System.Windows.Forms;
using ObviNo.Codes.Model;
using Newtonsoft.Json;
using Chromium.Remote;

using static DorreBex.Code.BelnoRix;
using BelnoRix = DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Bal
{
    /// <summary>
    /// 与浏览器交互的样式应用的
    /// </summary>
    public partial class QuickReplyMsgBLL : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Form whose Chromium browser receives every result; set once in the constructor and read
        /// from thread-pool threads by all workers.
        /// </summary>
        private frmMain pForm;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="parentForm"></param>
        internal QuickReplyMsgBLL(frmMain parentForm)
        {
            pForm = parentForm;

            // Each AddFunction name is the name the page calls, and each is wired to exactly one
            // handler below; renaming a string here breaks the page's call without a compile
            // error.
            AddFunction("getautomsg").Execute += new CfrV8HandlerExecuteEventHandler(getautomsg);//获取单个自动回复信息
           
            AddFunction("delautomsg").Execute += new CfrV8HandlerExecuteEventHandler(delautomsg);//根据ids删除自动回复
            AddFunction("SetIsEnable").Execute += new CfrV8HandlerExecuteEventHandler(SetIsEnable);//根据id更新是否启用
            AddFunction("addautomsg").Execute += new CfrV8HandlerExecuteEventHandler(addautomsg);//增加单个自动回复信息
            AddFunction("updateautomsg").Execute += new CfrV8HandlerExecuteEventHandler(updateautomsg);//更新单个自动回复信息
            AddFunction("GetKeywordsList").Execute += new CfrV8HandlerExecuteEventHandler(GetKeywordsList);//根据条件获取关键词分页列表
            AddFunction("AddKeywords").Execute += new CfrV8HandlerExecuteEventHandler(AddKeywords);//增加关键词
            AddFunction("UpdateKeywords").Execute += new CfrV8HandlerExecuteEventHandler(UpdateKeywords);//更新关键词
            AddFunction("DeleteKeywords").Execute += new CfrV8HandlerExecuteEventHandler(DeleteKeywords);//删除关键词

            AddFunction("GetMaterialList").Execute += new CfrV8HandlerExecuteEventHandler(GetMaterialList);//根据条件获取素材分页列表
            AddFunction("AddMaterial").Execute += new CfrV8HandlerExecuteEventHandler(AddMaterial);//增加素材
            AddFunction("UpdateMaterial").Execute += new CfrV8HandlerExecuteEventHandler(UpdateMaterial);//修改素材
            AddFunction("DeleteMaterial").Execute += new CfrV8HandlerExecuteEventHandler(DeleteMaterial);//删除素材
        }


        /// <summary>
        /// 获取单个自动回复信息
        /// </summary>
        private void getautomsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Applies to every handler: a call with no arguments returns silently, no worker is
            // queued and the page gets no alert, so it sees nothing at all.
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            // Although named ID, the text is passed to JObject.Parse on the worker, so the page
            // must send a JSON object such as {"id":5}; a bare 5 makes Parse throw and comes back
            // as errmsg in the alert.
            String ID = e.Arguments[0].ToString();
            // Queuing moves the blocking service call off the callback thread; the result reaches
            // the page only through the later alert, not as a return value.
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetAutoMsgByServer), ID);
        }
        /// <summary>
        /// 获取单个自动回复信息
        /// </summary>
        /// <param name="obj"></param>
        public void GetAutoMsgByServer(object obj)
        {
            SetParaResultModel jsonRst;
            try
            {
                // The parsed request is forwarded unchanged; the first argument is the action name
                // the service receives, here the same as the method name.
                jsonRst = ServiceHelper.AutoReplayAPI("GetAutoMsgByServer", JObject.Parse(obj.ToString()));
            }
            catch (Exception ex)
            {
                // On any failure, a parse error, a network error or an exception from the service
                // helper, a fresh model carries only the message, so the page still gets exactly
                // one alert.
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "获取自动回复发生异常");
            }
            // Runs on the worker thread; the result JSON is wrapped as a quoted JavaScript string
            // literal so its quotes and line breaks cannot end the script early.
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
        }

        /// <summary>
        /// 根据ids删除自动回复
        /// </summary>
        private void delautomsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String id = e.Arguments[0].ToString();
            // Same hand-off as getautomsg; the argument text is handed to the worker untouched.
            ThreadPool.QueueUserWorkItem(new WaitCallback(DelAutoMsgByServer), id);
        }
        /// <summary>
        /// 根据ids删除自动回复
        /// </summary>
        /// <param name="jsonpara"></param>
        public void DelAutoMsgByServer(object jsonpara)
        {
            SetParaResultModel jsonRst;
            try
            {
                // Pass-through delete: the page's JSON, whatever ids it holds, goes to the service
                // as it is, with no check here.
                jsonRst = ServiceHelper.AutoReplayAPI("DelAutoMsgByServer", JObject.Parse(jsonpara.ToString()));
            }
            catch (Exception ex)
            {
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "根据ids删除自动回复发生异常");
            }
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
        }

        /// <summary>
        /// 根据id更新是否启用
        /// </summary>
        private void SetIsEnable(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String jsonPara = e.Arguments[0].ToString();
            // The page calls SetIsEnable, but the service action sent by the worker is
            // AutoMsgSetIsEnableByServer; the two names differ on purpose of mapping and must be
            // kept in step separately.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetIsEnable), jsonPara);
        }
        /// <summary>
        /// 根据id更新是否启用 
        /// </summary>
        /// <param name="jsonpara"></param>
        public void AsyncSetIsEnable(object jsonpara)
        {
            SetParaResultModel jsonRst;
            try
            {
                // Pass-through update; only the action name differs from the other pass-through
                // workers.
                jsonRst = ServiceHelper.AutoReplayAPI("AutoMsgSetIsEnableByServer", JObject.Parse(jsonpara.ToString()));
            }
            catch (Exception ex)
            {
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "根据id更新是否启用发生异常");
            }
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
        }


        /// <summary>
        /// 增加单个自动回复信息
        /// </summary>
        private void addautomsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String jsonPara = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AddAutoMsgByServer), jsonPara);
        }

        /// <summary>
        /// 增加单个自动回复信息
        /// </summary>
        /// <param name="jsonpara"></param>
        public void AddAutoMsgByServer(object jsonpara)
        {
            SetParaResultModel jsonRst;
            try
            {
                // The request must be a JSON object carrying material_data, types and wxid; wxid
                // is handed to the upload call.
                Newtonsoft.Json.Linq.JObject jobj = (Newtonsoft.Json.Linq.JObject)JObject.Parse(jsonpara.ToString());
                string content = jobj["material_data"].ToObjectString();
                int type = jobj["types"].ToInt();
                string wxid = jobj["wxid"].ToObjectString();

                // For types 101 the embedded data sits under the "pic" key of the JSON held in
                // material_data.
                if (type == 101)
                {
                    // Content whose ToInt is zero or less is parsed as a JSON object with base64
                    // data; a positive integer value is left as it is and sent without any upload.
                    if (content.ToInt() <= 0)
                    {
                        JObject contentjobj = (JObject)JObject.Parse(content);
                        // A new GUID per call gives each saved file a unique name under
                        // CustomExpressionImagePath, so two concurrent workers never write the
                        // same path.
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        ImageUtil.SaveBase64Image(filename, contentjobj["pic"].ToObjectString());
                        // The local file is uploaded under the request's wxid; only code 0 counts
                        // as success.
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            // Throwing here skips the service call entirely; the catch below
                            // reports the upload's errmsg to the page.
                            throw new Exception(filejsonRst.errmsg);
                        }
                        // The base64 data is swapped for the upload's returned data, and the
                        // object is written back as a JSON string, so material_data stays a string
                        // rather than a nested object.
                        contentjobj["pic"] = filejsonRst.data.ToString();
                        jobj["material_data"] = contentjobj.ToString();
                    }
                }
                else if(type == 107)
                {
                    if (content.ToInt() <= 0)
                    {
                        JObject contentjobj = (JObject)JObject.Parse(content);
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        ImageUtil.SaveBase64Image(filename, contentjobj["file"].ToObjectString());
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            throw new Exception(filejsonRst.errmsg);
                        }
                        contentjobj["file"] = filejsonRst.data.ToString();
                        jobj["material_data"] = contentjobj.ToString();
                    }
                }

                // Serialising and re-parsing hands the service a separate object that includes the
                // rewritten material_data.
                jsonRst = ServiceHelper.AutoReplayAPI("AddAutoMsgByServer", JObject.Parse(jobj.ToString()));
            }
            catch (Exception ex)
            {
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "增加单个自动回复信息发生异常");
            }
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
        }

        /// <summary>
        /// 更新单个自动回复信息
        /// </summary>
        private void updateautomsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String jsonPara = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateAutoMsgByServer), jsonPara);
        }
        ///<summary>
        ///更新单个自动回复信息
        ///</summary>
        ///<param name="jsonpara"></param>
        public void UpdateAutoMsgByServer(object jsonpara)
        {
            SetParaResultModel jsonRst;
            try
            {
                // Same preparation as AddAutoMsgByServer; only the action name sent to the service
                // and the log text differ.
                Newtonsoft.Json.Linq.JObject jobj = (Newtonsoft.Json.Linq.JObject)JObject.Parse(jsonpara.ToString());
                string content = jobj["material_data"].ToObjectString();
                int type = jobj["types"].ToInt();
                string wxid = jobj["wxid"].ToObjectString();

                // Example: types 101 with material_data {"pic":"<base64>"} ends up as
                // {"pic":"<upload result>"} before the update is sent.
                if (type == 101)
                {
                    if (content.ToInt() <= 0)
                    {
                        JObject contentjobj = (JObject)JObject.Parse(content);
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        ImageUtil.SaveBase64Image(filename, contentjobj["pic"].ToObjectString());
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            throw new Exception(filejsonRst.errmsg);
                        }
                        contentjobj["pic"] = filejsonRst.data.ToString();
                        jobj["material_data"] = contentjobj.ToString();
                    }
                }
                else if (type == 107)
                {
                    if (content.ToInt() <= 0)
                    {
                        JObject contentjobj = (JObject)JObject.Parse(content);
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        ImageUtil.SaveBase64Image(filename, contentjobj["file"].ToObjectString());
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            throw new Exception(filejsonRst.errmsg);
                        }
                        contentjobj["file"] = filejsonRst.data.ToString();
                        jobj["material_data"] = contentjobj.ToString();
                    }
                }

                // Only reached when every upload succeeded; a failed upload sends nothing to the
                // service.
                jsonRst = ServiceHelper.AutoReplayAPI("UpdateAutoMsgByServer", JObject.Parse(jobj.ToString()));
                
            }
            catch (Exception ex)
            {
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "根据状态ID更新状态信息发生异常");
            }
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
        }


        /// <summary>
        /// 根据条件获取关键词分页列表
        /// </summary>
        private void GetKeywordsList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String jsonPara = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetKeywordsList), jsonPara);
        }
        /// <summary>
        /// 根据条件获取关键词分页列表
        /// </summary>
        /// <param name="jsonpara"></param>
        public void AsyncGetKeywordsList(object jsonpara)
        {
            SetParaResultModel jsonRst;
            try
            {
                // Query parameters such as paging and filters pass straight through; the alert
                // carries the service's list result.
                jsonRst = ServiceHelper.AutoReplayAPI("GetKeywordsList", JObject.Parse(jsonpara.ToString()));
            }
            catch (Exception ex)
            {
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "根据条件获取状态关键词分页列表发生异常");
            }
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
        }


        /// <summary>
        /// 增加一个关键词
        /// </summary>
        private void AddKeywords(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String jsonPara = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncAddKeywords), jsonPara);
        }
        /// <summary>
        /// 增加一个关键词
        /// </summary>
        /// <param name="jsonpara"></param>
        public void AsyncAddKeywords(object jsonpara)
        {
            SetParaResultModel jsonRst;
            try
            {
                // Keywords carry the same material_data, types and wxid fields as auto-reply
                // messages and get the same upload rewrite before AddKeywords is sent.
                Newtonsoft.Json.Linq.JObject jobj = (Newtonsoft.Json.Linq.JObject)JObject.Parse(jsonpara.ToString());
                string content = jobj["material_data"].ToObjectString();
                int type = jobj["types"].ToInt();
                string wxid = jobj["wxid"].ToObjectString();

                if (type == 101)
                {
                    if (content.ToInt() <= 0)
                    {
                        JObject contentjobj = (JObject)JObject.Parse(content);
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        ImageUtil.SaveBase64Image(filename, contentjobj["pic"].ToObjectString());
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            throw new Exception(filejsonRst.errmsg);
                        }
                        contentjobj["pic"] = filejsonRst.data.ToString();
                        jobj["material_data"] = contentjobj.ToString();
                    }
                }
                else if (type == 107)
                {
                    if (content.ToInt() <= 0)
                    {
                        JObject contentjobj = (JObject)JObject.Parse(content);
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        ImageUtil.SaveBase64Image(filename, contentjobj["file"].ToObjectString());
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            throw new Exception(filejsonRst.errmsg);
                        }
                        contentjobj["file"] = filejsonRst.data.ToString();
                        jobj["material_data"] = contentjobj.ToString();
                    }
                }

                jsonRst = ServiceHelper.AutoReplayAPI("AddKeywords", JObject.Parse(jobj.ToString()));
            }
            catch (Exception ex)
            {
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "增加一个关键词发生异常");
            }
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
        }

        /// <summary>
        /// 更新关键词
        /// </summary>
        private void UpdateKeywords(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String jsonPara = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncUpdateKeywords), jsonPara);
        }
        /// <summary>
        /// 更新关键词
        /// </summary>
        /// <param name="jsonpara"></param>
        public void AsyncUpdateKeywords(object jsonpara)
        {
            SetParaResultModel jsonRst;
            try
            {
                Newtonsoft.Json.Linq.JObject jobj = (Newtonsoft.Json.Linq.JObject)JObject.Parse(jsonpara.ToString());
                string content = jobj["material_data"].ToObjectString();
                int type = jobj["types"].ToInt();
                string wxid = jobj["wxid"].ToObjectString();

                if (type == 101)
                {
                    // An update whose material_data already holds a positive integer skips the
                    // upload for both types.
                    if (content.ToInt() <= 0)
                    {
                        JObject contentjobj = (JObject)JObject.Parse(content);
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        ImageUtil.SaveBase64Image(filename, contentjobj["pic"].ToObjectString());
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            throw new Exception(filejsonRst.errmsg);
                        }
                        contentjobj["pic"] = filejsonRst.data.ToString();
                        jobj["material_data"] = contentjobj.ToString();
                    }
                }
                else if (type == 107)
                {
                    if (content.ToInt() <= 0)
                    {
                        // Unlike every other branch, this content is converted with
                        // BelnoRix.ToJObject with true rather than JObject.Parse; keep this in
                        // mind when editing only one of the copies.
                        JObject contentjobj = BelnoRix.ToJObject(content, true);
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        ImageUtil.SaveBase64Image(filename, contentjobj["file"].ToObjectString());
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            throw new Exception(filejsonRst.errmsg);
                        }
                        contentjobj["file"] = filejsonRst.data.ToString();
                        jobj["material_data"] = contentjobj.ToString();
                    }
                }

                // The rewritten request goes to the UpdateKeywords action.
                jsonRst = ServiceHelper.AutoReplayAPI("UpdateKeywords", JObject.Parse(jobj.ToString()));
            }
            catch (Exception ex)
            {
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "更新状态关键词发生异常");
            }
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
        }
        
        /// <summary>
        /// 删除关键词
        /// </summary>
        private void DeleteKeywords(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String jsonPara = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDeleteKeywords), jsonPara);
        }
        /// <summary>
        /// 删除关键词
        /// </summary>
        /// <param name="jsonpara"></param>
        public void AsyncDeleteKeywords(object jsonpara)
        {
            SetParaResultModel jsonRst;
            try
            {
                // Pass-through delete; the request is sent as the page gave it.
                jsonRst = ServiceHelper.AutoReplayAPI("DeleteKeywords", JObject.Parse(jsonpara.ToString()));
            }
            catch (Exception ex)
            {
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "删除状态关键词发生异常");
            }
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
        }


        /// <summary>
        /// 根据条件获取素材分页列表
        /// </summary>
        private void GetMaterialList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String jsonPara = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetMaterialList), jsonPara);
        }
        /// <summary>
        /// 根据条件获取素材分页列表
        /// </summary>
        /// <param name="jsonpara"></param>
        public void AsyncGetMaterialList(object jsonpara)
        {
            // Created before the try, so the catch only sets errmsg on it instead of building a
            // new model.
            SetParaResultModel jsonRst = new SetParaResultModel();
            // Stays 0 unless the request's code is read, so a parse failure still alerts through
            // the code 0 branch.
            int code = 0;
            try
            {
                JObject result = (JObject)JObject.Parse(jsonpara.ToString());
                // The request's own code field picks the reply branch; the JSON is parsed a second
                // time for the service call.
                code = result["code"].ToInt();
                jsonRst =ServiceHelper.AutoReplayAPI("GetMaterialList", JObject.Parse(jsonpara.ToString()));
            }
            catch (Exception ex)
            {
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "根据条件获取素材分页列表发生异常");
            }
            // Both branches send the same alert; a request with code 2, for example, gets its
            // service call made but shows nothing on the page.
            if (code == 0)
            {
                pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
            }
            else if (code == 1)
            {
                pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
            }
        }

        /// <summary>
        /// 增加素材
        /// </summary>
        private void AddMaterial(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String jsonPara = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncAddMaterial), jsonPara);
        }
        /// <summary>
        /// 增加素材
        /// </summary>
        /// <param name="jsonpara"></param>
        public void AsyncAddMaterial(object jsonpara)
        {
            SetParaResultModel jsonRst;
            try
            {
                Newtonsoft.Json.Linq.JObject jobj = (Newtonsoft.Json.Linq.JObject)JObject.Parse(jsonpara.ToString());
                string content = jobj["material_data"].ToObjectString();
                int type = jobj["types"].ToInt();
                string wxid = jobj["wxid"].ToObjectString();

                // Materials use a different test from messages and keywords: only text starting
                // with the data URI prefix "data:image" counts as new base64 data.
                if (type == 101)
                {
                    if (content.StartsWith("data:image"))
                    {
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        // For types 101 material_data is the data URI itself, not JSON, and the
                        // whole value is saved.
                        ImageUtil.SaveBase64Image(filename, content);
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            throw new Exception(filejsonRst.errmsg);
                        }
                        // The upload result replaces material_data outright, so the stored value
                        // is a plain string.
                        jobj["material_data"] = filejsonRst.data.ToString();
                    }
                }
                else if (type == 107)
                {
                    // For types 107 material_data must be JSON object text with a "file" key; any
                    // other text throws and is reported in the alert.
                    JObject filejobj = (JObject)JObject.Parse(content);
                    string file = filejobj["file"].ToObjectString();
                    if (file.StartsWith("data:image"))
                    {
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        ImageUtil.SaveBase64Image(filename, file);
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            throw new Exception(filejsonRst.errmsg);
                        }
                        filejobj["file"] = filejsonRst.data.ToString();
                        // material_data is rewritten only when an upload took place; otherwise the
                        // page's text goes through unchanged.
                        jobj["material_data"] = filejobj.ToString();
                    }
                }

                // Reached only after any upload succeeded.
                jsonRst = ServiceHelper.AutoReplayAPI("AddMaterial", JObject.Parse(jobj.ToString()));

                
            }
            catch (Exception ex)
            {
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                // The log text here repeats the list message, so log entries from this worker read
                // as list errors.
                ErrorLog.AddErrorLog(ex, "根据条件获取素材分页列表发生异常");
            }
           
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");

        }


        /// <summary>
        /// 修改素材
        /// </summary>
        private void UpdateMaterial(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String jsonPara = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncUpdateMaterial), jsonPara);
        }
        /// <summary>
        /// 修改素材
        /// </summary>
        /// <param name="jsonpara"></param>
        public void AsyncUpdateMaterial(object jsonpara)
        {
            SetParaResultModel jsonRst;
            try
            {
                Newtonsoft.Json.Linq.JObject jobj = (Newtonsoft.Json.Linq.JObject)JObject.Parse(jsonpara.ToString());
                string content = jobj["material_data"].ToObjectString();
                int type = jobj["types"].ToInt();
                string wxid = jobj["wxid"].ToObjectString();

                if (type == 101)
                {
                    // Same data URI test as AsyncAddMaterial; values without the prefix are taken
                    // as references the page already holds.
                    if (content.StartsWith("data:image"))
                    {
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        ImageUtil.SaveBase64Image(filename, content);
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            throw new Exception(filejsonRst.errmsg);
                        }
                        jobj["material_data"] = filejsonRst.data.ToString();
                    }
                    else
                    {
                        // A value that is not new data is cut to the text after its last "?"; e.g.
                        // "abc?def" gives index 3, prefix "abc?", result "def". A value with no
                        // "?" is left as it is.
                        int index = content.LastIndexOf("?");
                        if (index >= 0)
                        {
                            // Replace removes every copy of the prefix, not just the leading one;
                            // with a single "?" the result is the same as taking the text after
                            // it.
                            jobj["material_data"] = content.Replace(content.Substring(0, index + 1), "");
                        }
                    }
                }
                else if (type == 107)
                {
                    // As in AsyncAddMaterial, material_data must be JSON with a "file" key for
                    // types 107.
                    JObject filejobj = (JObject)JObject.Parse(content);
                    string file = filejobj["file"].ToObjectString();
                    if (file.StartsWith("data:image"))
                    {
                        string filename = AsApplication.CustomExpressionImagePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        ImageUtil.SaveBase64Image(filename, file);
                        SetParaResultModel filejsonRst = ServiceHelper.UploadFile(filename, wxid); //上传文件
                        if (filejsonRst.code != 0)
                        {
                            throw new Exception(filejsonRst.errmsg);
                        }
                        filejobj["file"] = filejsonRst.data.ToString();
                    }
                    else
                    {
                        // The same last "?" trimming as the 101 branch, applied to the "file"
                        // value.
                        int index = file.LastIndexOf("?");
                        if (index >= 0)
                        {
                            filejobj["file"] = file.Replace(file.Substring(0, index + 1), "");
                        }
                    }
                    // Unlike AsyncAddMaterial, material_data is always written back here, so the
                    // trimmed or uploaded file value is sent in every case.
                    jobj["material_data"] = filejobj.ToString();
                }

                // The prepared request goes to the UpdateMaterial action; any failure above lands
                // in the catch instead.
                jsonRst = ServiceHelper.AutoReplayAPI("UpdateMaterial", JObject.Parse(jobj.ToString()));
            }
            catch (Exception ex)
            {
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "修改素材生异常");
            }
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
        }

        /// <summary>
        /// 删除素材
        /// </summary>
        private void DeleteMaterial(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0) { return; }
            String jsonPara = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDeleteMaterial), jsonPara);
        }
        /// <summary>
        /// 删除素材
        /// </summary>
        /// <param name="jsonpara"></param>
        public void AsyncDeleteMaterial(object jsonpara)
        {
            SetParaResultModel jsonRst;
            try
            {
                // Pass-through delete; the log text below mentions updating, but the action sent
                // is DeleteMaterial.
                jsonRst = ServiceHelper.AutoReplayAPI("DeleteMaterial", JObject.Parse(jsonpara.ToString()));
            }
            catch (Exception ex)
            {
                jsonRst = new SetParaResultModel();
                jsonRst.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "更新素材发生异常");
            }
            pForm.Chromium.Browser.GetFrame("frame").ExecuteJavaScript("layer.alert(" + ToJsStringLiteral(jsonRst.GetJson()?.ToString()) + ")");
        }

        /// <summary>
        /// 生成带单引号的JavaScript字符串字面量
        /// </summary>
        private static string ToJsStringLiteral(string value)
        {
            // JsonConvert.ToString with a single-quote delimiter wraps the text in single quotes
            // and escapes quotes, backslashes and control characters, so the value can be placed
            // inside the layer.alert call's script text.
            return JsonConvert.ToString(value, '\'');
        }
    }
}
