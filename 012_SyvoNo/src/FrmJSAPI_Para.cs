/*
 * Turns calls from an embedded HTML page into work on SettingsManage, a direct HTTP post, or a
 * message sent to another process. Each public method reads its arguments from index 1 and
 * sometimes 2 of a string list. Most methods return a JSON string shaped as {"method": callback
 * name, "data": payload}, where the payload is itself serialized JSON text, so the page has to
 * parse it twice. Methods that show a dialog or a window run that part on the UI thread of the
 * frmMain they receive, through Invoke (waiting) or BeginInvoke (queued). Exceptions are logged
 * through MyDeBug, and the method then returns whatever of its result object was already filled,
 * often just "{}".
 */
using NPOIHelper = ObviNor.Common.NPOIHelper;
using Newtonsoft.Json.Linq;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Web;
using System.IO;
using Net.HtmlUI;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SyvoNo
{
    /// <summary>
    /// Holds no state of its own apart from the fields number and frm, which the binding-request
    /// methods set before queuing a form method. Every other method builds a new SettingsManage for
    /// each call, so calls share nothing through this instance.
    /// </summary>
    class FrmJSAPI_Para
    {
        // 获取客服端配置
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetSettings(List<string> args)
        {
            // The service object and both JObjects are created before the try, so the final
            // serialization always has an object to write, even when parsing or the service call
            // fails.
            SettingsManage settingsManages = new SettingsManage();            
            JObject result = new JObject();
            JObject strResData = new JObject();
            try
            {
                List<string> keynames = new List<string>();
                // args[1] holds the wanted keys joined by '|'. For example "a|b" gives the keys
                // "a" and "b". An empty string still gives one key, "", because Split returns a
                // single empty element. A missing args[1] throws and is only logged.
                string[] kns = args[1].Split('|');
                for (int i = 0; i < kns.Length; i++)
                {
                    keynames.Add(kns[i]);
                }

                // args[2] is optional and is passed on as an empty string when the list has only
                // two elements.
                strResData = settingsManages.GetSettings(keynames, args.Count > 2 ? args[2].ToString() : "");
                result.Add("method", "ParaGetSettingsCallBack");
                // The payload is serialized to a string before being added, so the final text
                // looks like {"method":"ParaGetSettingsCallBack","data":"{\"k\":\"v\"}"}. The page
                // must parse the outer object and then the data string.
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetSettings:" + ex.ToString());
            }
            // If anything above threw, result is still empty and the caller receives "{}", with no
            // method name to route on.
            return JsonConvert.SerializeObject(result);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaSWTSyncsettings(List<string> args)
        {
            bool resultValue = false;
            string strPostDataInfo = string.Empty;
            try
            {
                SettingsManage settingsManages = new SettingsManage();                
                // args[1] must be a JSON array. Any other shape makes JArray.Parse throw before
                // strPostDataInfo is set, which is the case the catch block below reports.
                JArray psStr = JArray.Parse(args[1].ToString());

                JObject oytsettingsClient = new JObject();                            
                // Builds the command envelope sent to SendBroadcastCommandMsg: the command type,
                // the parsed parameter array, the URL-encoded current user id, a tick stamp, the
                // running assembly's version, and an empty extension object.
                JObject lLog = new JObject();
                lLog.Add("commandtype", "swtsetting");
                lLog.Add("paraminfo", psStr);
                lLog.Add("operator", HttpUtility.UrlEncode(LRPara.USERID));
                // DateTime.Now.Ticks counts 100-nanosecond intervals in local time. It is sent as
                // a decimal string so its 64-bit value keeps full precision in JSON.
                lLog.Add("timetick", DateTime.Now.Ticks.ToString());
                lLog.Add("clientversion", Assembly.GetExecutingAssembly().GetName().Version.ToString());                
                lLog.Add("extendinfo", oytsettingsClient);
                // Formatting.None serializes the command as one line with no indentation. That
                // single string is both what gets broadcast and what the log lines record.
                strPostDataInfo = lLog.ToString(Newtonsoft.Json.Formatting.None);
                resultValue = settingsManages.SendBroadcastCommandMsg(strPostDataInfo);
                // Both branches write the same log line, and the outcome shows only through the
                // logged resultValue.
                if (resultValue == true)
                    MyDeBug.debug(string.Format("ParaSWTSyncsettings: strPostDataInfo:{0} resultValue:{1}", strPostDataInfo, resultValue));
                else
                    MyDeBug.debug(string.Format("ParaSWTSyncsettings: strPostDataInfo:{0} resultValue:{1}", strPostDataInfo, resultValue));

            }
            catch (Exception  ex)
            {
                try
                {
                    // An empty strPostDataInfo means the failure came before the command was
                    // serialized, usually from parsing args[1]. Exceptions thrown after that
                    // point, such as from the broadcast call, reach this catch without being
                    // logged.
                    if (string.IsNullOrEmpty(strPostDataInfo))
                    {
                        strPostDataInfo = "下发指令内容集合为空--无数据下发";
                        MyDeBug.debug(string.Format("ParaSWTSyncsettings: err:{0}", strPostDataInfo));
                    }
                }
                catch { }    
            }
            // Returns null on every path. The broadcast result is only logged, so the caller gets
            // no callback text from this method.
            return null;
        }

        //获取营销客服端配置
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaYmGetSettings(List<string> args)
        {
            // Same flow as ParaGetSettings, but it reads through GetYmSettings and names its
            // callback ParaYmGetSettingsCallBack. The key list and the optional args[2] are
            // handled the same way.
            SettingsManage settingsManages = new SettingsManage();
            JObject result = new JObject();
           
            try
            {
                List<string> keynames = new List<string>();
                // "a|b" yields two keys. An empty args[1] yields the single key "".
                string[] kns = args[1].Split('|');
                for (int i = 0; i < kns.Length; i++)
                {
                    keynames.Add(kns[i]);
                }

                JObject strResData = settingsManages.GetYmSettings(keynames, args.Count > 2 ? args[2].ToString() : "");
                result.Add("method", "ParaYmGetSettingsCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }
            catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaYmGetSettings:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        // 保存客服端配置
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaSetSettings(List<string> args)
        {
            SettingsManage settingsManages = new SettingsManage();
            JObject result = new JObject();
            JObject strResData = new JObject();
            try {
                // args[1] must be a JSON object whose property values are URL-encoded. Each value
                // is decoded in place before the whole object is handed to SaveSettings.
                JObject settingsObj = JObject.Parse(args[1]);

                foreach (JProperty item in settingsObj.Properties())
                {
                    // Each value is replaced by the decoded string form of its old token. For
                    // example "a%20b" becomes "a b", a number 5 becomes the string "5", and a
                    // nested object becomes its JSON text. Numbers and booleans therefore reach
                    // SaveSettings as strings. Decoding also turns a literal '+' into a space.
                    item.Value = HttpUtility.UrlDecode(item.Value.ToString());
                }                

                strResData = settingsManages.SaveSettings(settingsObj);
                JObject ppp = new JObject();
                ppp.Add("res", strResData);
                // The optional args[2] is returned unchanged under "opt", or "" when absent, next
                // to the save result.
                ppp.Add("opt", args.Count > 2 ? args[2].ToString() : "");
                result.Add("method", "ParaSetSettingsCallBack");
                result.Add("data", JsonConvert.SerializeObject(ppp));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaSetSettings:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }


        //切换当前客服接入访客类型
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Self_Set_visitortype(List<string> args)
        {
            try
            {
                // args[1] must be a JSON object holding colorkind0_share and colorkind1_share. A
                // missing key yields a null token, whose ToString throws, and the message is never
                // sent.
                JObject data = JObject.Parse(args[1]);

                JObject postData = new JObject();
                // The inner parameters are stored in "text" as a serialized string rather than as
                // a nested object, so the receiving side parses twice.
                postData["action"] = "set_visitortype";
                JObject para = new JObject();
                para.Add("siteid", (string)LRPara.SITEID);
                para.Add("userid", (string)LRPara.USERID);
                para.Add("visitortypeid", data["colorkind0_share"].ToString());
                para.Add("visitortypename", data["colorkind1_share"].ToString());                
                postData["text"] = para.ToString(Newtonsoft.Json.Formatting.None);

                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(postData);
                // The sender id is this process's main window handle as a decimal string. A
                // process without a main window reports a zero handle, giving "0".
                pm.sendid = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle.ToString() ;
                pm.callbackfunction = "SelfGetSendUrlListCallBack";

                // Send hands the message to another process and this method returns nothing. Any
                // answer is expected through the callback name SelfGetSendUrlListCallBack, not
                // through a return value.
                SendProcessMessage.Send(pm);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SyvoNo-SelfGetSendUrlList:"+ex.ToString());
            }
        }

        //导入推广账户
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaImportVisitor(List<string> args,frmMain fm)
        {
            // All locals written inside the Invoke lambda are captured variables. Their values set
            // on the UI thread are read after Invoke returns, because Invoke waits for the
            // delegate to finish.
            JArray ja = new JArray();
            NPOIHelper nHelper = new NPOIHelper();
            JObject obj = new JObject();
            bool resStr = false;
            string errormsg = "";
            try
            {
                string foldPath = "";
                // The file dialog runs on the form's UI thread. Control.Invoke rethrows an
                // exception from the delegate on the calling thread, so a failure in ImportNew
                // lands in the catch below and fills errormsg.
                fm.Invoke(new Action(() =>
                {
                    // 读取文件夹地址
                    OpenFileDialog dialog = new OpenFileDialog();
                    // Only .xls files are offered. The filter string pairs a label with a pattern,
                    // separated by '|'.
                    dialog.Filter = "Excel File(*.xls)|*.xls";
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        foldPath = dialog.FileName;
                        // An empty file name ends the lambda early, leaving resStr false and
                        // adding no "data" key.
                        if (string.IsNullOrEmpty(foldPath))
                            return;
                        DataTable dt = NPOIHelper.ImportNew(foldPath);
                        // A null or empty table leaves resStr false and adds no "data" key, so the
                        // page gets success false with an empty errormsg.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                // The three column names must all be present for a row to be
                                // added. Because the check repeats for every row, a sheet missing
                                // any of them adds no rows and still returns success true with an
                                // empty "data" array.
                                if (dt.Columns.Contains("推广账户名称") && dt.Columns.Contains("推广账户ID") && dt.Columns.Contains("域名"))
                                {
                                    JObject obj2 = new JObject();
                                    // Each row becomes {account_name, account_id, domain_name},
                                    // using the cell's ToString. An empty cell becomes "", because
                                    // a DBNull cell converts to the empty string.
                                    obj2.Add("account_name", row["推广账户名称"].ToString());
                                    obj2.Add("account_id", row["推广账户ID"].ToString());
                                    obj2.Add("domain_name", row["域名"].ToString());
                                    ja.Add(obj2);
                                }
                            }
                            obj.Add("data",ja);
                            resStr = true;
                        }
                    }
                    else
                    {
                        // A cancelled dialog counts as success but carries no "data" key. The page
                        // can tell a cancel from an import only by that missing key.
                        resStr = true;
                    }

                }));
            }
            catch (Exception ex)
            {
                errormsg = ex.Message;
                MyDeBug.debug("FrmJSAPI_Sys-ParaImportVisitor:" + ex.ToString());
            }
            // success and errormsg are added after the try, so they are present on every path,
            // including when the dialog or the import threw.
            obj.Add("success", resStr);
            obj.Add("errormsg", errormsg);

            JObject resultcallback = new JObject();
            resultcallback.Add("method", "ParaImportVisitortCallBack");
            resultcallback.Add("data", JsonConvert.SerializeObject(obj));

            return JsonConvert.SerializeObject(resultcallback);
        }
        
        // 拉取授权码
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetAuthData(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            try{
                // args[1] is passed as-is to GetAuthData, and the service result is returned as
                // serialized text under ParaGetAuthDataCallBack.
                JObject strResData = settingsManages.GetAuthData(args[1].ToString());
                result.Add("method", "ParaGetAuthDataCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetAuthData:" + ex.ToString());
            }            
            return JsonConvert.SerializeObject(result);
        }

        // 保存授权码
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaSetAuthData(List<string> args)
        {
            JObject result = new JObject();
            try {
                // The argument order is swapped when handed on: args[2] is the auth id and goes
                // first, and args[1] is the payload and goes second. A list with fewer than three
                // elements throws and returns "{}".
                string authid = args[2];
                SettingsManage settingsManages = new SettingsManage();
                JObject strResData = settingsManages.SetAuthData(authid, args[1]);
                result.Add("method", "ParaSetAuthDataCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }            
            catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaSetAuthData:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //微信绑定-扫码绑定
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaQrCodeTokenListRequest(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();            
            try {
                // Takes no arguments from the list. The bind list comes entirely from
                // OAuthGetBinds.
                JObject strResData = settingsManages.OAuthGetBinds();                
                result.Add("method", "ParaQrCodeTokenListRequestCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaQrCodeTokenListRequest:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //微信绑定-历史记录
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaOAuthGetBindLogsRequest(List<string> args)
        {
            JObject result = new JObject();            
            SettingsManage settingsManages = new SettingsManage();
            
            try {
                // Also ignores args. The bind history from OAuthGetBindLogs is forwarded
                // unchanged.
                JObject strResData = settingsManages.OAuthGetBindLogs();                
                result.Add("method", "ParaOAuthGetBindLogsRequestCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaOAuthGetBindLogsRequest:" + ex.ToString());
            }

            return JsonConvert.SerializeObject(result);
        }

        //微信绑定
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ParaWXBindRequest(List<string> args,frmMain frm)
        {            
            try {
                // args[1] is expected as "number|name". For example "3|shop" sets Qrname to "shop"
                // and number to "3". Text without a '|' makes index 1 throw, which is only logged,
                // and no form is opened.
                string data = args[1].ToString();
                SystemPara.Qrname = data.Split('|')[1];
                // frm and number are stored on the instance before queuing, because the queued
                // method runs later on the UI thread. A later call overwrites them for whichever
                // form runs next.
                this.frm = frm;
                this.number = data.Split('|')[0];
                MethodInvoker methodInvoker = new MethodInvoker(ShowForm);
                // BeginInvoke queues ShowForm on the form's UI thread and returns at once, so this
                // method finishes before the window appears. Any exception in ShowForm is logged
                // there, not here.
                frm.BeginInvoke(methodInvoker);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaWXBindRequest:"+ex.ToString());
            }            
        }

        /// <summary>
        /// Written by ParaWXBindRequest and not read by any method shown here.
        /// </summary>
        object number = "";
        /// <summary>
        /// Set by both binding-request methods and read by ShowForm1, which casts it to HtmlUIForm
        /// to run the page callback. The frmMain passed in must therefore be an HtmlUIForm for that
        /// callback to work.
        /// </summary>
        object frm;
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ShowForm()
        {
            try
            {
                // Opens the bind window without waiting. Nothing is reported back to the page from
                // here, unlike ShowForm1, which waits for a dialog result.
                WeChatBindFrm fw = new WeChatBindFrm();
                fw.Show();
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaWXBindRequest:" + ex.ToString());
            }  
        }


        //微信绑定
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ParaWXBindRequest_Old(List<string> args, frmMain frm)
        {
            try
            {
                // Here the whole of args[1] becomes Qrname, with no '|' split. ShowForm1 copies it
                // into the dialog's Remark.
                SystemPara.Qrname = args[1].ToString();

                this.frm = frm;               
                MethodInvoker methodInvoker = new MethodInvoker(ShowForm1);
                // Queues ShowForm1 and returns immediately. The page's answer arrives later
                // through ExecuteJavascript, not through a return value.
                frm.BeginInvoke(methodInvoker);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaWXBindRequest_Old:" + ex.ToString());
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ShowForm1()
        {
            try
            {
                JObject obj = new JObject();
                WeChatBindFrm f = new WeChatBindFrm();
                // Remark is preset from the stored Qrname before the dialog opens. On success it
                // is read back as the returned "name", so the dialog's edit of it is what gets
                // reported.
                f.Remark = SystemPara.Qrname;
                JObject obj1 = new JObject();

                // ShowDialog blocks this UI-thread callback until the window closes. Only
                // DialogResult.OK counts as confirmed, and any other close falls to the cancel
                // branch.
                bool status = f.ShowDialog() == DialogResult.OK;
                if (status)
                {
                    // OK with a BindID above zero reports "ok" with the bind details. OK with
                    // BindID 0 or below reports "fail", so confirming the dialog alone does not
                    // mean a bind was made.
                    if (f.BindID > 0)
                    {

                        obj1.Add("code", "ok");
                        obj1.Add("id", f.BindID);
                        obj1.Add("name", (string)(f.Remark));
                        obj1.Add("nickname", f.NickName);
                        obj1.Add("isnewbind", f.NewBind);
                        obj1.Add("msg", "创建成功");
                    }
                    else
                    {

                        obj1.Add("code", "fail");
                        obj1.Add("msg", "绑定失败");
                    }

                    obj.Add("method", "ParaWXBindCallBack");
                    obj.Add("data", JsonConvert.SerializeObject(obj1));
                    // The serialized object is placed straight into the script as an object
                    // literal. For example the call becomes
                    // IframeCallBack('ParaWXBindCallBack',{"method":...,"data":"..."}), where data
                    // is again a JSON string.
                    string str = (string)JsonConvert.SerializeObject(obj);

                    ((HtmlUIForm)frm)
                        .ExecuteJavascript("IframeCallBack('ParaWXBindCallBack'," +
                        str +
                        ")");
                    return;

                }
                else
                {

                    // Cancel or close sends code "cancel" through the same callback, so the page
                    // always gets exactly one answer per shown dialog, unless the cast or the
                    // script call throws.
                    obj1.Add("code", "cancel");
                    obj1.Add("msg", "取消绑定");
                    obj.Add("method", "ParaWXBindCallBack");
                    obj.Add("data", JsonConvert.SerializeObject(obj1));
                    string str = (string)JsonConvert.SerializeObject(obj);


                    ((HtmlUIForm)frm)
                        .ExecuteJavascript("IframeCallBack('ParaWXBindCallBack'," +
                        str +
                        ")");
                    return;

                }

            }
            catch (Exception e)
            {

                MyDeBug.debug("FrmJSAPI_Para-ShowForm1:" + e.ToString());
            }
        }


        //OAuth更新绑定信息
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaOAuthEditBind(List<string> args)
        {
            JObject result = new JObject();
            try {
                // args[1] must be a JSON array. It is parsed and passed whole to OAuthEditBind,
                // and the reply goes to ParaOAuthEditBindRender rather than to a ...CallBack name.
                JArray item = JArray.Parse(args[1].ToString());
                SettingsManage settingsManages = new SettingsManage();
                JObject strResData = settingsManages.OAuthEditBind(item);                
                result.Add("method", "ParaOAuthEditBindRender");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaOAuthEditBind:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //OAuth解绑
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaOAuthDelBind(List<string> args)
        {
            JObject result = new JObject();

            try {
                SettingsManage settingsManages = new SettingsManage();
                // args[1] is handed straight to OAuthDelBind with no decoding or parsing.
                JObject strResData = settingsManages.OAuthDelBind(args[1].ToString()); 
                
                result.Add("method", "ParaOAuthDelBindCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaOAuthDelBind:" + ex.ToString());
            }            
            return JsonConvert.SerializeObject(result);
        }

        //获得鉴权服务器
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGeAuthDataInfo_GetData(List<string> args)
        {
            JObject result = new JObject();
            try {
                SettingsManage settingsManages = new SettingsManage();
                // args[1] goes unchanged to the service, and its JObject is returned as serialized
                // text.
                JObject strResData = settingsManages.LRCAsyn_AuthDataInfo_GetData(args[1].ToString());
                result.Add("method", "ParaGeAuthDataInfo_GetDataCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGeAuthDataInfo_GetData:" + ex.ToString());
            }

            return JsonConvert.SerializeObject(result);
        }

        //保存鉴权服务器
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaAuthDataInfo_Save(List<string> args)
        {
            JObject result = new JObject();                        
            try {
                JObject resp = new JObject();
                SettingsManage settingsManages = new SettingsManage();
                // As in ParaSetAuthData, args[2] is the id and comes first, and args[1] is the
                // data and comes second.
                resp = settingsManages.LRCAsyn_AuthDataInfo_SaveData(args[2], args[1]);                

                // The id is added to the service reply so the callback can tell which entry was
                // saved. JObject.Add throws if the reply already has an "authid" key, and it
                // throws if the reply is null. In both cases only a log entry and "{}" result.
                resp.Add("authid", args[2]);
      
                result.Add("method", "ParaAuthDataInfo_SaveCallBack");
                result.Add("data", JsonConvert.SerializeObject(resp));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaAuthDataInfo_Save:" + ex.ToString());
            }            
            return JsonConvert.SerializeObject(result);
        }

        //保存对外绑定域名
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaSaveSettingsDomain(List<string> args)
        {
            JObject result = new JObject();
            try {
                JObject resp = new JObject();
                SettingsManage settingsManages = new SettingsManage();
                // args[1] must be a JSON object. It is passed to SaveSettingsDomain parsed, not as
                // text.
                JObject obj = JObject.Parse(args[1].ToString());
                resp = settingsManages.SaveSettingsDomain(obj);

                result.Add("method", "ParaSaveSettingsDomainCallBack");
                result.Add("data", JsonConvert.SerializeObject(resp));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaSaveSettingsDomain:" + ex.ToString());
            }

            return JsonConvert.SerializeObject(result);
        }

        //获取部门人员信息
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetDepartment_Personnel(List<string> args)
        {

            JObject result = new JObject();

            JObject obj = new JObject();


            try
            {
                string strResData= string.Empty;
                SettingsManage settingsManages = new SettingsManage();
                // The operator data set comes from the service. Success requires both the set and
                // its Serverkind table to be present, and otherwise only success false is
                // returned, with no "data".
                OperatorsDS_Ext op = settingsManages.GetOperators();
                if (op!=null && op.Serverkind != null)
                {
                    obj.Add("success", true);
                    // Select() with no filter returns every row of the Operators table.
                    DataRow[] ps = op.Operators.Select();
                    foreach (DataRow item in ps)
                    {
                            // Each entry is "id,name,Serverkind" URL-encoded as a whole, so its
                            // commas become %2c and only the '|' separators stay literal. Two rows
                            // give, for example, "|1%2cAnn%2c2|2%2cBo%2c3". The page has to split
                            // on '|' first and decode each entry before splitting on commas.
                            strResData += "|" + HttpUtility.UrlEncode(item["id"].ToString() + "," + item["name"].ToString() + "," + item["Serverkind"].ToString());
                    }
                    if (strResData.Length > 0)
                        strResData = strResData.Remove(0, 1);
                    obj.Add("data", strResData);
                }
                else
                {

                    obj.Add("success", false);
                }
                result.Add("method", "ParaGetDepartment_PersonnelCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetDepartment_Personnel:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }


        //绑定管理
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaBindAdminSendCode(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try {
                // args[1] is sent unchanged to BindAdminSendCode, and the reply is routed to
                // ParaBindAdminSendCodeRender.
                JObject strResData = settingsManages.BindAdminSendCode(args[1].ToString());  
                result.Add("method", "ParaBindAdminSendCodeRender");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaBindAdminSendCode:" + ex.ToString());
            }            
            return JsonConvert.SerializeObject(result);
        }

        //绑定管理
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaBindAdminBind(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();            
            try {
                // args[1] must be a JSON object with vcode, admin and mobile. If any is missing,
                // ToString on the null token throws, and the page receives "{}".
                JObject vdata = JObject.Parse(args[1].ToString());
                JObject strResData = settingsManages.BindAdminBind(vdata["vcode"].ToString(), vdata["admin"].ToString(), vdata["mobile"].ToString());                
                result.Add("method", "ParaBindAdminBindRender");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaBindAdminBind:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }


        //防护总开关
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaEndALL(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try {
                JObject vdata = JObject.Parse(args[1].ToString());
                // Convert.ToInt32 on the token accepts a number or a numeric string, so "1" and 1
                // both give 1. A missing key gives a null token, which converts to 0.
                JObject strResData = settingsManages.EndALL(Convert.ToInt32(vdata["fanghu_mode_share"]));
                result.Add("method", "ParaEndALLCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaEndALL:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }
        //获取客服域名信息
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetCustomerRecvDomain(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try {
                // Takes no arguments. The domain list comes from the service and is returned as
                // serialized text.
                JObject strResData = settingsManages.LRCAsyn_CustomerRecvDomain_GetData();
                result.Add("method", "ParaGetCustomerRecvDomainCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaBindAdminBind:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //添加客户接入域名地址
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaAddCustomerRecvDomain(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try {
                // args[1] is passed as-is. Unlike the update method below, it is not URL-decoded
                // first.
                JObject strResData = settingsManages.LRCAsyn_CustomerRecvDomain_AddData(args[1].ToString());
                result.Add("method", "ParaAddCustomerRecvDomainCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaAddCustomerRecvDomain:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //修改客户接入域名
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaUpdCustomerRecvDomain(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            try {
                // args[1] arrives URL-encoded and is decoded before the service sees it. Decoding
                // also turns any literal '+' into a space.
                JObject strResData = settingsManages.LRCAsyn_CustomerRecvDomain_UpdateData(HttpUtility.UrlDecode(args[1].ToString()));
                result.Add("method", "ParaUpdCustomerRecvDomainCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaUpdCustomerRecvDomain:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }


        //删除-客户接入域名
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaDelCustomerRecvDomain(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try {
                // args[1] is passed unchanged to the delete call.
                JObject strResData = settingsManages.LRCAsyn_CustomerRecvDomain_DeleteData(args[1].ToString());
                result.Add("method", "ParaDelCustomerRecvDomainCallBack");
                result.Add("data", JsonConvert.SerializeObject(strResData));
            }catch(Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaDelCustomerRecvDomain:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }
        //创建二维码
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaCreateQrcode(List<string> args)
        {
            JObject result = new JObject();
            JObject obj = new JObject();           
            SettingsManage settingsManages = new SettingsManage();

            
            try
            {
                
                JObject resp = settingsManages.CreateQrcode();
                // The code is compared as text, so a numeric 0 and a string "0" both match. Any
                // other value, or a reply missing "settings", yields success false or an exception
                // that leaves "{}".
                if(resp["code"].ToString() == "0")
                {
                    
                    // Only settings.data and settings.id are passed on, both as strings, next to
                    // success true.
                    obj.Add("data",resp["settings"]["data"].ToString());
                    obj.Add("id", resp["settings"]["id"].ToString());

                    obj.Add("success",true); 
                } else {
                    obj.Add("success", false);
                }
                result.Add("method", "ParaCreateQrcodeCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaCreateQrcode:" + ex.ToString());
            }
                return JsonConvert.SerializeObject(result);
        }
        //查询二维码
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetBindState(List<string> args)
        {
            JObject result = new JObject();            
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();

            
            try
            {
                
                // args[1] is passed unchanged, and the state, message and list are read from the
                // reply's settings object.
                JObject resp = settingsManages.GetBindState(args[1].ToString());
                if (resp["code"].ToString() == "0")
                {
                    
                    obj.Add("state",resp["settings"]["state"].ToString());
                    obj.Add("msg", resp["settings"]["msg"].ToString());
                    // The list token is turned back into text and re-parsed. This accepts both a
                    // real array and a string holding array JSON, and anything else throws and
                    // leaves "{}".
                    obj.Add("list", JArray.Parse(resp["settings"]["list"].ToString()));
                    obj.Add("success", true);
                }else
                {
                    obj.Add("success", false);
                }
                result.Add("method", "ParaGetBindStateCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetBindState:" + ex.ToString());
            }
                return JsonConvert.SerializeObject(result);
        }

        //获取绑定列表
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetNickname(List<string> args)
        {
            JObject result = new JObject();
           
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {
                JObject resp = settingsManages.GetNickname();
                if (resp["code"].ToString() == "0")
                {
                    // Only the list is forwarded, under "data". The method ignores args.
                    obj.Add("data", JArray.Parse(resp["settings"]["list"].ToString()));                    
                    obj.Add("success", true);
                }
                else
                {
                    obj.Add("success", false);
                }
                result.Add("method", "ParaGetNicknameCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetNickname:" + ex.ToString());
            }
                return JsonConvert.SerializeObject(result);

        }

        

        //删除微信绑定
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaDelWechat(List<string> args)
        {
            JObject result = new JObject();
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();

            
            try
            {
                
                // args[1] is passed unchanged. A code of "0" returns the remaining list from
                // settings.list.
                JObject resp = settingsManages.DelWechat(args[1].ToString());
                if (resp["code"].ToString() == "0")
                {
                    
                    obj.Add("data", JArray.Parse(resp["settings"]["list"].ToString()));
                    obj.Add("success", true);
                }
                else
                {
                    obj.Add("success", false);
                }
                result.Add("method", "ParaDelWechatCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaDelWechat:" + ex.ToString());
            }
                return JsonConvert.SerializeObject(result);
        }

        //微信绑定每天汇总信息
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetDaySummary(List<string> args)
        {
            JObject result = new JObject();

            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {
                JObject resp = settingsManages.GetDaySummary(args[1].ToString());
                if (resp["code"].ToString() == "0")
                {
                    // count is read from the top level of the reply, while list is read from
                    // settings.list. Both must exist when the code is "0", or the method returns
                    // "{}".
                    obj.Add("count", resp["count"].ToString());
                    obj.Add("list", JArray.Parse(resp["settings"]["list"].ToString()));                                        
                    obj.Add("success", true);
                }
                else
                {
                    obj.Add("success", false);
                }
                result.Add("method", "ParaGetDaySummaryCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetDaySummary:" + ex.ToString());
            }
                return JsonConvert.SerializeObject(result);
        }

        //流水查询
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetflowing(List<string> args)
        {
            JObject result = new JObject();
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();

            
            try
            {
                JObject resp = settingsManages.Getflowing(args[1].ToString());
                // A JSON boolean true prints as "True" through ToString, so this test matches a
                // real boolean. A string "true" would not match and falls to success false.
                if ( resp["success"].ToString() == "True")
                {
                    // error, total and totalPage are passed on as strings, and list as a re-parsed
                    // array.
                    obj.Add("error", resp["settings"]["error"].ToString());
                    obj.Add("list", JArray.Parse(resp["settings"]["list"].ToString()));
                    obj.Add("total", resp["settings"]["total"].ToString());
                    obj.Add("totalPage", resp["settings"]["totalPage"].ToString());
                    obj.Add("success", true);
                }
                else
                {
                    obj.Add("success", false);
                }
                result.Add("method", "ParaGetflowingCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetflowing:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //导出汇总
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaExportSummary(List<string> args,frmMain fm)
        {
            JObject result = new JObject();
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            try
            {
                string date = args[1];
                // Invoke waits for the dialog and the export to finish on the UI thread, so obj is
                // filled before it is serialized below. The export itself also runs on that
                // thread.
                fm.Invoke(new Action(() =>
                {
                    // 读取文件夹地址
                    SaveFileDialog dialog = new SaveFileDialog();

                    // Offers .xls, .xlsx and all files. The chosen path is handed to ExportKeyword
                    // with the date from args[1].
                    dialog.Filter = "Excel 文件(*.xls)|*.xls|Excel 文件(*.xlsx)|*.xlsx|所有文件(*.*)|*.*";
                    dialog.RestoreDirectory = true;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        JObject resp = settingsManages.ExportKeyword(date, dialog.FileName);

                        // Status codes sent to the page: 0 when the export reply has code "0", 1
                        // for any other export code, and 2 when the dialog was cancelled.
                        if( resp["code"].ToString() == "0")
                        {
                            obj.Add("code", 0);
                        }else
                        {
                            obj.Add("code", 1);
                        }

                    }
                    else
                    {
                        obj.Add("code", 2);                        
                    }
                }));

            }
            catch(Exception ex)
            {
                // Only the exception message is logged here, not the stack. If the failure came
                // before a code was added, the callback carries empty data "{}".
                MyDeBug.debug("FrmJSAPI_Para_ParaExportSummary"+ex.Message);

            }
            // method and data are added outside the try, so the page always receives
            // ParaExportSummaryCallBack, even after an exception.
            result.Add("method", "ParaExportSummaryCallBack");
            result.Add("data", JsonConvert.SerializeObject(obj));
            return JsonConvert.SerializeObject(result);

        }

        //查询指定文件
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string OpenImgFile(List<string> args, frmMain fm)
        {
            JObject result = new JObject();
            try
            {
                fm.Invoke(new Action(() =>
                {
                    // 读取文件夹地址
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Filter = "图片文件|*.jpg;*.png;*.gif;*.jpeg";
                    // Passing "swf" in args[1] replaces the filter with one that also lists .swf.
                    // Any other value keeps the image-only list.
                    if (args[1].ToString() == "swf")
                    {
                        dialog.Filter = "图片文件|*.jpg;*.png;*.gif;*.jpeg;*.swf";
                    }
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        
                        string fileName = dialog.FileName;
                        string fileExt = System.IO.Path.GetExtension(fileName);

                        JObject obj = new JObject();
                        // success is added here as the strings "true" and "false", not as booleans
                        // as in most other methods.
                        obj.Add("success", "true");
                        obj.Add("errormsg", "");
                        // HttpUtility.UrlEncode writes spaces as '+' and a literal '+' as %2b, so
                        // replacing '+' afterwards touches only spaces. For example "C:\my
                        // pic.png" becomes "C%3a%5cmy+pic.png" and then "C%3a%5cmy%20pic.png".
                        // ParaUploadImage decodes this back.
                        obj.Add("filename", HttpUtility.UrlEncode(fileName).Replace("+", "%20"));
                        obj.Add("fileext", HttpUtility.UrlEncode(fileExt));

                        result.Add("method", "OpenImgFileCallBack");
                        result.Add("data", JsonConvert.SerializeObject(obj));
                    }
                    else
                    {

                        // A cancelled dialog still fills result, so the page gets the same
                        // callback name with success "false".
                        JObject obj = new JObject();
                        obj.Add("success", "false");
                        obj.Add("errormsg", "");
                        result.Add("method", "OpenImgFileCallBack");
                        result.Add("data", JsonConvert.SerializeObject(obj));
                    }
                }));

            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-OpenImgFile:" + ex.ToString());
            }
            // result is filled only inside the lambda. An exception there, rethrown by Invoke,
            // leaves "{}".
            return JsonConvert.SerializeObject(result);

        }

        //上传图文字段
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaUploadImage(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {
                JObject obj = JObject.Parse(args[1].ToString());
                // filepath and filename arrive URL-encoded, as OpenImgFile produced them, and are
                // decoded before upload. For example "my%20pic.png" becomes "my pic.png".
                string filepath = HttpUtility.UrlDecode(obj["filepath"].ToString());
                string filename = HttpUtility.UrlDecode(obj["filename"].ToString());
                JObject resp = settingsManages.UploadImage(filepath,filename);

                result.Add("method", "ParaUploadImageCallBack");
                result.Add("data", JsonConvert.SerializeObject(resp));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaUploadImage:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);

        }

        //微信机器人，名片获取
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetCustomerCards(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {
                // args[1] holds ids joined by '|'. "a|b" gives two ids, and an empty string gives
                // one empty id.
                string[] siteids = args[1].ToString().Split('|');
                List<string> siteidList = new List<string>();
                foreach (var id in siteids)
                    siteidList.Add(id);
                JObject resp = settingsManages.GetContack(siteidList);  
                result.Add("method", "ParaGetCustomerCardsCallBack");
                result.Add("data", JsonConvert.SerializeObject(resp));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetCustomerCards:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //绑定域名配置-保存
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaBindDomain_Save(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();

            try
            {
                // args[1] is URL-decoded before being saved. The service receives plain text.
                JObject resp = settingsManages.SaveBindDomain(HttpUtility.UrlDecode(args[1].ToString()));

                result.Add("method", "ParaBindDomain_SaveCallBack");
                result.Add("data", JsonConvert.SerializeObject(resp));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaBindDomain_Save:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //-获取部门管理员信息 ，
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetOperators(List<string> args)
        {
            JObject result = new JObject();
            OperatorsDS_Ext op = null;
            JObject resObj = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            // GetOperators runs before the try, so an exception it throws reaches the caller
            // instead of being logged here.
            op = settingsManages.GetOperators();
            try
            {                
                string reqData= args[1].ToString();
                // args[1] is "action|language id", for example "GetDepartment|zh". Text without a
                // '|' throws on index 1 and returns "{}".
                string s_action = reqData.Split('|')[0];
                string lngid = reqData.Split('|')[1];
                string strResData = string.Empty;             
                switch (s_action)
                {
                    case "GetDepartment":
                        if (op != null && op.Serverkind != null)
                        {
                            // Single quotes are doubled so the id stays a literal inside the
                            // DataTable filter. For example "zh'cn" gives the expression
                            // lng='zh''cn'.
                            DataRow[] resOps = op.Serverkind.Select("lng='" + lngid.Replace("'", "''") + "'");
                            foreach (DataRow item in resOps)
                            {
                                // Department entries are "id,name" encoded as a whole, joined by
                                // '|'.
                                strResData += "|" + HttpUtility.UrlEncode(item["id"].ToString() + "," + item["name"].ToString());
                            }
                            if (strResData.Length > 0)
                                strResData = strResData.Remove(0, 1);
                        }
                        break;
                    case "GetPersonnel":
                        if (op != null && op.Operators != null)
                        {
                            DataRow[] resOps = op.Operators.Select();
                            foreach (DataRow item in resOps)
                            {
                                // Personnel entries list every operator with id, name and
                                // Serverkind. The language id is not applied here.
                                strResData += "|" + HttpUtility.UrlEncode(item["id"].ToString() + "," + item["name"].ToString()+ "," + item["Serverkind"].ToString());
                            }
                            if (strResData.Length > 0)
                                strResData = strResData.Remove(0, 1);
                        }

                        break;
                    // An unknown action leaves strResData empty, but the callback still returns
                    // that action under "opt".
                    default:
                        break;
                }

                // The order of these two replacements matters. UrlEncode writes a space as '+' and
                // a real plus as %2b, so "a b+c" becomes "a+b%2bc", then "a%20b%2bc", then
                // "a%20b+c". Swapping the steps would turn the restored plus into %20.
                strResData = strResData.Replace("+", "%20");
                strResData = strResData.Replace("%2b", "+");

                resObj.Add("opt", s_action);
                resObj.Add("strResData", strResData);

                result.Add("method", "ParaGetOperatorsCallBack");
                result.Add("data", JsonConvert.SerializeObject(resObj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para_ParaGetOperators"+ex.Message);

            }
            return JsonConvert.SerializeObject(result);
        }



        //获取页面标题配置
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetPageTitle(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();

            try
            {
                // Takes no arguments. The title settings are forwarded unchanged.
                JObject resp = settingsManages.GetPageTitle();    

                result.Add("method", "ParaGetPageTitleCallBack");
                result.Add("data", JsonConvert.SerializeObject(resp));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetPageTitle:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }


        //保存页面标题配置
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaSetPageTitle(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();

            try
            {
                // args[1] is passed as-is to SavePageTitle, without decoding.
                JObject resp = settingsManages.SavePageTitle(args[1].ToString());

                result.Add("method", "ParaSetPageTitleCallBack");
                result.Add("data", JsonConvert.SerializeObject(resp));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaSetPageTitle:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }



        //在线互动授权服务
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetLKBAuth(List<string> args)
        {
            JObject result = new JObject();
            SettingsManage settingsManages = new SettingsManage();

            try
            {
                // args[1] is passed unchanged to GetLkb, and its reply is returned as serialized
                // text.
                JObject resp = settingsManages.GetLkb(args[1].ToString());

                result.Add("method", "ParaGetLKBAuthCallBack");
                result.Add("data", JsonConvert.SerializeObject(resp));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetLKBAuth:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //获取小能客户端配置信息
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ParaGetSwtchatip(List<string> args)
        {
            try
            {
                JObject postData = new JObject();
                // Asks the other process for data, with args[1] forwarded as limitcount, a string.
                // The reply is expected through Get_SwtchatipCallBack, and the method itself
                // returns nothing.
                postData["action"] = "get_swtchatip";
                JObject para = new JObject();
                para.Add("siteid", (string)LRPara.SITEID);
                para.Add("userid", (string)LRPara.USERID);
                para.Add("limitcount", args[1]);
                postData["text"] = para.ToString(Newtonsoft.Json.Formatting.None);

                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(postData);
                pm.sendid = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle.ToString();
                pm.callbackfunction = "Get_SwtchatipCallBack";

                SendProcessMessage.Send(pm);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetSwtchatip:" + ex.ToString());
            }
        }

        //设置小能会话类型
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Para_SetChatType(List<string> args)
        {
            try
            {
                JObject postData = new JObject();
                // Sends args[1] as chattype. No callbackfunction is set on this message, unlike
                // the other two process messages in this class.
                postData["action"] = "set_chattype";
                JObject para = new JObject();
                para.Add("siteid", (string)LRPara.SITEID);
                para.Add("userid", (string)LRPara.USERID);
                para.Add("chattype", args[1]);
                postData["text"] = para.ToString(Newtonsoft.Json.Formatting.None);

                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(postData);
                pm.sendid = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle.ToString();                

                SendProcessMessage.Send(pm);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-Para_SetChatType:" + ex.ToString());
            }
        }

        //帐号设置->查询帐号
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetUser(List<string> args)
        {                       
            JObject result = new JObject();
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();            
            try
            {            
                // The flag comes from LRPara rather than from the service, and is returned next to
                // GetUser's data.
                obj.Add("isforcewxbind", LRPara.ISFORCEWXBIND);
                obj.Add("data",settingsManages.GetUser());                
                result.Add("method", "ParaGetUserCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaGetUser:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //帐号设置->添加用户
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaAddUser(List<string> args)
        {
            JObject result = new JObject();
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {
                // args[1] must be a JSON object with phone, pwd and uname. A missing key throws
                // and returns "{}".
                JObject para = JObject.Parse(args[1].ToString());                
                obj = settingsManages.AddUser(para["phone"].ToString(), para["pwd"].ToString(), para["uname"].ToString()); 

                result.Add("method", "ParaAddUserCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaAddUser:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }


        //帐号设置->删除用户
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaDeleteUser(List<string> args)
        {
            JObject result = new JObject();            
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();
           
            try
            {
                JObject para = JObject.Parse(args[1].ToString());                
                // Only phone is read from the object, and it is handed to DeleteUser.
                obj = settingsManages.DeleteUser(para["phone"].ToString());

                result.Add("method", "ParaDeleteUserCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaDeleteUser:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //帐号设置->修改密码
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaUpdatePwd(List<string> args)
        {
            JObject result = new JObject();            
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {
                JObject para = JObject.Parse(args[1].ToString());                
                // phone, oldpwd and newpwd are all required, and a missing one throws before the
                // service is called.
                obj = settingsManages.UpdatePwd(para["phone"].ToString(), para["oldpwd"].ToString(), para["newpwd"].ToString());

                result.Add("method", "ParaUpdatePwdCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaUpdatePwd:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //帐号设置->重置密码
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaResetPwd(List<string> args)
        {
            JObject result = new JObject();            
            JObject obj = new JObject();            
            SettingsManage settingsManages = new SettingsManage();
           
            try
            {
                JObject para = JObject.Parse(args[1].ToString());                
                // phone and pwd are passed to ResetPwd.
                obj = settingsManages.ResetPwd(para["phone"].ToString(), para["pwd"].ToString());

                result.Add("method", "ParaResetPwdCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaResetPwd:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }
        //帐号设置->修改用户资料
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaUpdateUser(List<string> args)
        {
            JObject result = new JObject();            
            JObject obj = new JObject();            
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {
                JObject para = JObject.Parse(args[1].ToString());                
                // oldphone identifies the account, while phone and uname are the new values.
                obj = settingsManages.UpdateUser(para["oldphone"].ToString(), para["phone"].ToString(), para["uname"].ToString());

                result.Add("method", "ParaUpdateUserCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaUpdateUser:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }
        //帐号设置->账号微信验证
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaUpdateUserWX(List<string> args)
        {
            JObject result = new JObject();            
            JObject obj = new JObject();            
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {
                JObject para = JObject.Parse(args[1].ToString());                
                // iswxverify converts as in ParaEndALL: numbers or numeric strings convert, and a
                // missing key converts to 0.
                obj = settingsManages.UpdateUserWX(para["phone"].ToString(), Convert.ToInt32(para["iswxverify"]));

                result.Add("method", "ParaUpdateUserWXCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaUpdateUserWX:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //帐号设置->解除微信绑定
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaDeleteWXBind(List<string> args)
        {
            JObject result = new JObject();                        
            JObject obj = new JObject();                        
            SettingsManage settingsManages = new SettingsManage();
           

            
            try
            {

                JObject para = JObject.Parse(args[1].ToString());                
                // Only phone is read from the parsed object.
                obj = settingsManages.DeleteWXBind(para["phone"].ToString());

                result.Add("method", "ParaDeleteWXBindCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaDeleteWXBind:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //帐号设置->账号微信绑定设置
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string UpdateAccounWxBind(List<string> args)
        {
            JObject result = new JObject();            
            JObject obj = new JObject();            
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {
                JObject para = JObject.Parse(args[1].ToString());                
                // isforcewxbind converts to an int, with a missing key giving 0. Its callback name
                // ParaUpdateAccountWxBindCallBack differs from this method's name.
                obj = settingsManages.UpdateAccountisforceWxBind(Convert.ToInt32(para["isforcewxbind"]));

                result.Add("method", "ParaUpdateAccountWxBindCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-UpdateAccounWxBind:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }


        //百度-协议安全
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaMisaToSecurityData_Get(List<string> args)
        {
            JObject result = new JObject();          
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();
           
            try
            {
                
                // Ignores args, and the service reply is forwarded unchanged.
                obj = settingsManages.MisaToSecurityData_Get();

                result.Add("method", "ParaMisaToSecurityDataGetCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaMisaToSecurityData_Get:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }



        //百度-协议安全
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaMisaToSecurityData_Set(List<string> args)
        {
            JObject result = new JObject();            
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {
                // args[1] is passed unchanged as a string.
                obj = settingsManages.MisaToSecurityData_Set(args[1].ToString());

                result.Add("method", "ParaMisaToSecurityDataSetCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-ParaMisaToSecurityData_Set:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //大客户配置 百度
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string Para_MisaToCommonConfigData(List<string> args)
        {
            JObject result = new JObject();            
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {
                // args[1] is passed unchanged to the same-named service method.
                obj = settingsManages.Para_MisaToCommonConfigData(args[1].ToString());

                result.Add("method", "Para_MisaToCommonConfigDataCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-Para_MisaToCommonConfigData:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }



        //大客户配置
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string Para_ChannelCommonConfigData(List<string> args)
        {
            JObject result = new JObject();
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();

            try
            {
                // Same shape as the method above, using the channel service call and its own
                // callback name.
                obj = settingsManages.Para_ChannelCommonConfigData(args[1].ToString());

                result.Add("method", "Para_ChannelCommonConfigDataCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-Para_ChannelCommonConfigData:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }


        //大客户配置 腾讯
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string Para_TengXunCommonConfigData(List<string> args)
        {
            JObject result = new JObject();            
            JObject obj = new JObject();
            SettingsManage settingsManages = new SettingsManage();
            
            try
            {                
                // The log line in this method's catch names Para_MisaToCommonConfigData, so its
                // failures appear under that label.
                obj = settingsManages.Para_TengXunCommonConfigData(args[1].ToString());

                result.Add("method", "Para_TengXunCommonConfigDataCallBack");
                result.Add("data", JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Para-Para_MisaToCommonConfigData:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //IM机器人示话术
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaGetRobotSetting(List<string> args)
        {
            JObject result = new JObject();
            JObject resp = new JObject();
            JObject obj = new JObject();
            string s_error_desc = "";
            try
            {
                // Builds the request {"siteid": current site, "keys": ["businesscard"]}. Only that
                // one key is asked for.
                JObject p_sendobj = new JObject();
                p_sendobj.Add("siteid", (string)LRPara.SITEID);
                JArray settings = new JArray();
                settings.Add("businesscard");
                p_sendobj.Add("keys", settings);
                string psStr = p_sendobj.ToString(Newtonsoft.Json.Formatting.None);
                string host = (string)SystemPara.RobotSettings_URL;
                // The endpoint is formed by appending a fixed path and query to
                // SystemPara.RobotSettings_URL, so that value must have no trailing slash to avoid
                // a doubled '/'.
                string isUrl = host + "/api/MnSettings.ashx?action=getparanew";
                string strResResult = HttpUtil.SendHttpPost(isUrl, psStr, false);

                // An empty reply leaves result unfilled, so the page receives "{}" with no
                // callback name.
                if (strResResult.Length == 0)
                {
                    MyDeBug.debug("server error!");
                    s_error_desc = "server error，请联系客服。";
                }
                else
                {
                    JObject respDs = JObject.Parse(strResResult);
                    // bool.Parse accepts "True" or "False" in any case. A missing "success" makes
                    // ToString throw, which is only logged.
                    if (!bool.Parse(respDs["success"].ToString()))
                    {
                        MyDeBug.debug("错误：" + respDs["error"].ToString());
                        if (respDs["error"].ToString() == "no site")
                        {                            
                            s_error_desc = "暂无授权，请联系客服开通授权。";
                        }
                        else
                        {                            
                            s_error_desc = "获取数据失败！";
                        }
                    }
                    result.Add("method", "ParaGetRobotSettingCallBack");
                    // The server reply is forwarded whole, even when success is false. The error
                    // text only reaches the page inside that reply.
                    result.Add("data", JsonConvert.SerializeObject(respDs));
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("ParaSetRobotSetting:" + ex.ToString());
            }
            return JsonConvert.SerializeObject(result);
        }

        //保存机器人设置
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string ParaSetRobotSetting(List<string> args)
        {
            JObject result = new JObject();           
            JObject resp = new JObject();
            string s_error_desc = "";
            try
            {
                JObject reqPara = JObject.Parse(args[1]);
                JObject p_sendobj = new JObject();
                p_sendobj.Add("siteid", (string)LRPara.SITEID);
                // The page's settings are re-serialized and sent as a string value inside the
                // outer object. They are not sent as a nested object, so the server receives JSON
                // text inside JSON.
                p_sendobj.Add("settings", reqPara.ToString());
                string psStr = p_sendobj.ToString(Newtonsoft.Json.Formatting.None);
                string host = (string)SystemPara.RobotSettings_URL;
                string isUrl = host + "/api/MnSettings.ashx?action=saveparanew";
                // Posts the save request. The outcome, whether empty, failed or saved, is only
                // written to the log.
                string strResResult = HttpUtil.SendHttpPost(isUrl, psStr, false);
                if (strResResult.Length == 0)
                {
                    MyDeBug.debug("server error!");
                    s_error_desc = "server error，请联系客服。";
                }
                else
                {
                    JObject respDs = JObject.Parse(strResResult);
                    if (!bool.Parse(respDs["success"].ToString()))
                    {
                        MyDeBug.debug("错误：" + respDs["error"].ToString());
                        if (respDs["error"].ToString() == "no site")
                        {
                            MyDeBug.debug("保存机器人配置:暂无授权，请联系客服开通授权。");                            
                        }
                        else
                        {
                            MyDeBug.debug("保存机器人配置:保存数据失败。");
                        }
                    }
                    else
                    {
                        MyDeBug.debug("保存机器人配置:保存数据成功。");
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("ParaSetRobotSetting:" + ex.ToString());
            }
            // Returns null on every path, so the page receives no callback from this method.
            return null;
        }
    }
}
