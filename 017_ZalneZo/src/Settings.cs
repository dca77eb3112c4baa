/*
 * Lets the page in the embedded Chromium browser call C# functions for phone numbers, bot
 * settings, image upload, operator data and operation logs, and sends each result back by running
 * a JavaScript callback in the "main" frame. Most handlers build a JSON body stamped with the
 * current site id from PublicData, POST it to a path under SystemPara.WTBotUrl with a 30000 ms
 * timeout, and turn the reply's isSuccess and msg into a small JSON object for the callback. The
 * phone and settings lookups, the recommendation, sync and broadcast calls run on background
 * threads, while the other handlers run on the calling thread. When the server replies "认证失败",
 * several handlers change the message to "UnAuth" so the page can handle the failed login.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZalneZo.Common;
using HistoryRecord.Common.Http;

namespace ZalneZo
{
    /// <summary>
    /// Exposed to page script as a JSObject: each function named in the constructor becomes
    /// callable from JavaScript, and its handler gets the script arguments through
    /// CfrV8HandlerExecuteEventArgs.Arguments.
    /// </summary>
    class Settings : JSObject
    {
        /// <summary>
        /// Holds the owning form as a plain object; every callback casts it with "as
        /// Net.HtmlUI.HtmlUIForm" to reach Chromium.Browser, so the constructor argument must be an
        /// HtmlUIForm for callbacks to reach the page.
        /// </summary>
        private Object pForm = null;

        /// <summary>
        /// Field names sent as the "fields" list in the GetSettings request, in this order.
        /// "ConnectionInfo" must stay in the list, because AsyncGetSettings parses
        /// data["ConnectionInfo"] from the reply as a JSON array, and an absent value makes that
        /// parse throw and the page gets the error text instead.
        /// </summary>
        private static readonly string[] SettingFields = new string[]
        {
            "field01", "field02", "field03", "field04", "field05", "field06",
            "field07", "field08", "field09", "ConnectionInfo", "field11", "field12",
            "field13", "field14", "field15", "field16", "field17", "field18",
            "field19", "field20", "field21", "field22", "field23", "field24",
            "field25", "field26", "field27", "field28", "field29", "field30",
            "field31", "field32", "field33", "rndtime", "field35", "field36",
            "field37", "field38", "field39", "field40", "field41", "field42",
            "field43", "field44", "field45", "field46", "field47", "field48",
            "field49", "field50", "field51", "field52", "field53", "field54",
            "field55", "field56", "field57", "field58", "field59", "field60",
            "field61", "field62", "field63", "field64", "field65", "field66",
            "field67", "field68", "field69", "field70", "field71", "field72",
            "field73", "field74", "field75", "field76", "field77", "field78",
            "field79", "field80", "field81", "field82", "field83", "field84"
        };

        /// <summary>
        /// Registers 13 script functions, each wired to the private handler of the same name, then
        /// keeps the form. The name string is what page script calls, so renaming a handler here
        /// without changing the page script breaks that call.
        /// </summary>
        internal Settings(frmMain parentForm)
        {
            this.AddFunction("GetPhoneNumber").Execute += new CfrV8HandlerExecuteEventHandler(this.GetPhoneNumber);
            this.AddFunction("AddUpdatePhoneNumber").Execute += new CfrV8HandlerExecuteEventHandler(this.AddUpdatePhoneNumber);
            this.AddFunction("DeletePhoneNumber").Execute += new CfrV8HandlerExecuteEventHandler(this.DeletePhoneNumber);
            this.AddFunction("AddPubOperationLog").Execute += new CfrV8HandlerExecuteEventHandler(this.AddPubOperationLog);
            this.AddFunction("GetSettings").Execute += new CfrV8HandlerExecuteEventHandler(this.GetSettings);
            this.AddFunction("SaveSettings").Execute += new CfrV8HandlerExecuteEventHandler(this.SaveSettings);
            this.AddFunction("UpImg").Execute += new CfrV8HandlerExecuteEventHandler(this.UpImg);
            this.AddFunction("GetOperator").Execute += new CfrV8HandlerExecuteEventHandler(this.GetOperator);
            this.AddFunction("SaveYKSettings").Execute += new CfrV8HandlerExecuteEventHandler(this.SaveYKSettings);
            this.AddFunction("GetYKSettings").Execute += new CfrV8HandlerExecuteEventHandler(this.GetYKSettings);
            this.AddFunction("Recsettings").Execute += new CfrV8HandlerExecuteEventHandler(this.Recsettings);
            this.AddFunction("Syncsettings").Execute += new CfrV8HandlerExecuteEventHandler(this.Syncsettings);
            this.AddFunction("TOSWTSettings").Execute += new CfrV8HandlerExecuteEventHandler(this.TOSWTSettings);
            // Stored after registration; the handlers only read pForm when script calls them,
            // which happens after construction returns.
            this.pForm = parentForm;
        }
        /// <summary>
        /// 获取电话号码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetPhoneNumber(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // This try only covers the scheduling of the task; an exception thrown inside
            // LoadPhoneList runs on the task and isn't caught here, so LoadPhoneList handles its
            // own request errors.
            try
            {
                // The phone list is fetched off the calling thread, and the result reaches the
                // page later through ywCallBackPhoneList instead of a return value.
                Task.Factory.StartNew(() =>
                {
                    LoadPhoneList();

                });
            }
            catch (Exception ex)
            {
                MyDebug.debug("1", ex);
            }
        }
        /// <summary>
        /// 添加手机号码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddUpdatePhoneNumber(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Returns without any callback when there is no argument or the first argument's
            // string is empty, so the page gets no ywCallBackToJsAddPhone reply in that case.
            if ((e.Arguments == null) || (e.Arguments.Length == 0) || ((e.Arguments[0]).StringValue.IsEmpty()))
            {

                return;
            }
            try
            {
                // Copied out before the task starts so the lambda doesn't read e.Arguments after
                // the handler has returned.
                string para = (e.Arguments[0]).StringValue;
                //post提交请求
                Task.Factory.StartNew(() =>
                {
                    // Both start as failure; only a parsed reply with isSuccess true sets
                    // issuccess, and sign stays empty unless a step below fills it, which picks
                    // the default message at the callback.
                    bool issuccess = false;
                    string sign = string.Empty;
                    try
                    {
                        // A null result means the argument isn't a JSON object; sign is set first
                        // and the throw jumps to the catch, so the callback reports "参数错误" instead
                        // of the default text.
                        JObject robotJson = BelnoRix.ToJObject(para, false);
                        if (robotJson == null)
                        {
                            sign = "参数错误";
                            throw new Exception("msg");
                        }
                        // The site id always comes from PublicData and replaces any siteid sent by
                        // the page.
                        robotJson["siteid"] = ((PublicData)PublicData.Instance).InitData.Siteid;
                        // An empty id means a new record: {"name":"x"} posts to /Conf/AddPhone,
                        // while {"id":"7","name":"x"} posts to /Conf/UpdatePhone. The same id test
                        // picks TIANJIE or XIUGAI for the operation log below.
                        string action = BelnoRix.IsEmpty(BelnoRix.ToObjectString(robotJson["id"])) ? "AddPhone" : "UpdatePhone";
                        // The edited JSON, including the replaced siteid, is sent compact with
                        // Formatting.None.
                        string resstr = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Conf/" + action, robotJson.ToString(Formatting.None), 30000);
                        //解析请求
                        JObject jsonobj = BelnoRix.ToJObject(resstr, false);
                        if (jsonobj != null)
                        {
                            // A null result from parsing the reply leaves issuccess false and sign
                            // empty, which gives the default failure message.
                            issuccess = BelnoRix.ToBool(jsonobj["isSuccess"]);
                            if (issuccess)
                            {
                                // An operation log is written only after the server confirms
                                // success.
                                OperationLog.AddOperationLog(BelnoRix.IsEmpty(BelnoRix.ToObjectString(robotJson["id"])) ? OperationType.TIANJIE : OperationType.XIUGAI, OperationContent.HAOMAKU, "");
                            }
                            else
                            {
                                sign = BelnoRix.ToObjectString(jsonobj["msg"]);
                                if (sign == "认证失败")
                                {
                                    sign = "UnAuth";//专门对服务器返回认证失败再调用注销函数
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MyDebug.debug("AddUpdatePhone", ex);
                    }
                    //触发回调
                    JObject json = new JObject();
                    // The callback is built after the try/catch, so the page gets a reply on
                    // success, server failure, bad input or exception alike.
                    json["isSuccess"] = issuccess;
                    // On success sign is empty, so msg also carries the default text; the page is
                    // expected to look at isSuccess first.
                    json["msg"] = BelnoRix.IsEmpty(sign) ? "更新员报错" : sign;
                    Net.HtmlUI.HtmlUIForm mf = pForm as Net.HtmlUI.HtmlUIForm;

                    // The result object is passed as a literal argument, for example
                    // ywCallBackToJsAddPhone({"isSuccess":true,"msg":"更新员报错"}).
                    mf.Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsAddPhone(", json.ToString(Formatting.None), ")"));
                });
            }
            catch (Exception ex)
            {
                MyDebug.debug("add", ex);
            }
        }
        private void DeletePhoneNumber(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Same guard as AddUpdatePhoneNumber: a missing or empty first argument returns
            // without a ywCallBackToJsDeletePhone callback.
            if ((e.Arguments == null) || (e.Arguments.Length == 0) || ((e.Arguments[0]).StringValue.IsEmpty()))
            {

                return;
            }
            try
            {
                string para = (e.Arguments[0]).StringValue;
                //post提交请求
                Task.Factory.StartNew(() =>
                {
                    bool issuccess = false;
                    string sign = string.Empty;
                    try
                    {
                        // The page sends the record to delete as a JSON object; a null parse
                        // result reports "参数错误" through the catch.
                        JObject robotJson = BelnoRix.ToJObject(para, false);
                        if (robotJson == null)
                        {
                            sign = "参数错误";
                            throw new Exception("msg");
                        }
                        // The current site id overwrites any siteid in the payload before the
                        // delete request.
                        robotJson["siteid"] = ((PublicData)PublicData.Instance).InitData.Siteid;
                        // Unlike add and update, a successful delete writes no operation log here.
                        string resstr = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Conf/DelPhone", robotJson.ToString(Formatting.None), 30000);

                        //解析请求
                        JObject jsonobj = BelnoRix.ToJObject(resstr, false);
                        if (jsonobj != null)
                        {
                            issuccess = BelnoRix.ToBool(jsonobj["isSuccess"]);
                            // Only a failed reply fills sign; the "认证失败" text becomes "UnAuth" as
                            // in the other handlers.
                            if (!issuccess)
                            {
                                sign = BelnoRix.ToObjectString(jsonobj["msg"]);
                                if (sign == "认证失败")
                                {
                                    sign = "UnAuth";//专门对服务器返回认证失败再调用注销函数
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MyDebug.debug("DelPhone", ex);
                    }

                    //触发回调
                    JObject json = new JObject();
                    json["isSuccess"] = issuccess;
                    // The default text applies both when the delete succeeded and when no message
                    // could be read.
                    json["msg"] = BelnoRix.IsEmpty(sign) ? "删除员报错" : sign;
                    Net.HtmlUI.HtmlUIForm mf = pForm as Net.HtmlUI.HtmlUIForm;

                    mf.Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsDeletePhone(", json.ToString(Formatting.None), ")"));
                });
            }
            catch (Exception ex)
            {
                MyDebug.debug("delete", ex);
            }
        }


        /// <summary>
        /// Records a public operation log entry from a JSON argument with op_type, op_title and
        /// op_content, always under PubOperationType.XIUGAI; no callback is sent to the page, and
        /// every error ends in the catch with only a debug log.
        /// </summary>
        private async void AddPubOperationLog(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            try
            {
                string op_title = String.Empty;
                string op_content = String.Empty;
                string op_type = String.Empty;
                // With no usable argument the method does nothing and writes no log entry.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // A missing op_type, op_title or op_content key makes the indexer return null
                    // and the ToString call throw, which ends in the catch; a non-numeric op_type
                    // makes UInt32.Parse throw the same way.
                    JObject jsonobj = JObject.Parse(e.Arguments[0].StringValue);
                    op_type = jsonobj["op_type"].ToString();
                    op_title = jsonobj["op_title"].ToString();
                    op_content = jsonobj["op_content"].ToString();
                    // op_type arrives as decimal text and is matched against the numeric values of
                    // OperationContent (TENGXUNGUANGGAO) or, for the channel switches that only
                    // PubOperationContent holds, of PubOperationContent. It is then recorded under the PubOperationContent member
                    // of the same name, so both enums must keep these members.
                    switch (UInt32.Parse(op_type))
                    {
                        case (uint)OperationContent.TENGXUNGUANGGAO:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.TENGXUNGUANGGAO, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.TUOGUANSHEZHI:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.TUOGUANSHEZHI, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.BAIDUZIXUNKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.BAIDUZIXUNKAIGUAN, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.SHENMAZHINENGZIXUNKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.SHENMAZHINENGZIXUNKAIGUAN, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.BAIDUXIAOCHENGXUKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.BAIDUXIAOCHENGXUKAIGUAN, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.TOUTIAOTUIGUANGKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.TOUTIAOTUIGUANGKAIGUAN, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.TOUTIAODOUYINKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.TOUTIAODOUYINKAIGUAN, op_title, op_content);
                            break;
                        case (uint)OperationContent.KUAISHOU:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.KUAISHOU, op_title, op_content);
                            break;
                        case (uint)OperationContent.DOUYIN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.DOUYIN, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.WEIXINXIAOCHENGXUKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.WEIXINXIAOCHENGXUKAIGUAN, op_title, op_content);
                            break;
                        case (uint)OperationContent.XIAOHONGSHU:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.XIAOHONGSHU, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.SOUGOUZIXUNKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.SOUGOUZIXUNKAIGUAN, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.ZHINENG360ZIXUNKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.ZHINENG360ZIXUNKAIGUAN, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.ZHUANJIESHEZHI:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.ZHUANJIESHEZHI, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.LUODIYEKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.LUODIYEKAIGUAN, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.GONGZHONGHAOKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.GONGZHONGHAOKAIGUAN, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.KUAIYINGYONGKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.KUAIYINGYONGKAIGUAN, op_title, op_content);
                            break;
                        case (uint)OperationContent.BILIBILI:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.BILIBILI, op_title, op_content);
                            break;
                        case (uint)PubOperationContent.JIQIRENKAIGUAN:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.JIQIRENKAIGUAN, op_title, op_content);
                            break;
                        case (uint)OperationContent.JULIANG:
                            PubOperationLog.AddPubOperationLog(PubOperationType.XIUGAI, PubOperationContent.JULIANG, op_title, op_content);
                            break;
                        // An op_type matching no case throws here, so unknown values are logged
                        // through MyDebug and no entry is written. C# requires distinct case
                        // constants, so the enum values used in these cases must all differ.
                        default:
                            throw new Exception("未知的操作类型");
                    }
                }
            }
            catch (Exception ec)
            {
                MyDebug.debug(ec);
                return;
            }
        }
        /// <summary>
        /// Reads the optional first argument as text and queues AsyncGetSettings on the thread
        /// pool, so the settings come back through ywCallBackToJsGetSetting instead of a return
        /// value.
        /// </summary>
        private void GetSettings(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string sParam = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                sParam = e.Arguments[0].StringValue.ToString();
            }

            // The thread pool hands sParam to AsyncGetSettings as its object parameter.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetSettings), sParam);
        }

        /// <summary>
        /// Builds a request with the site id and the SettingFields names, posts it to
        /// /Conf/Settings, and sends isSuccess, msg, an empty settingInfoMsg, the data object and
        /// the parsed ConnectionInfo array as rs to the page.
        /// </summary>
        private void AsyncGetSettings(object para)
        {
            JObject jsonobj = new JObject();
            JObject data = new JObject();
            string sign = "";
            JArray rsArray = new JArray();
            bool isSuccess = false;
            try
            {
                JObject reqobj = new JObject();
                reqobj.Add("siteid", ((PublicData)PublicData.Instance).InitData.Siteid);
                JArray fields = new JArray();
                foreach (string field in SettingFields)
                {
                    fields.Add(field);
                }
                // Only site ids "50" and "60" also request the "ver" field, which is appended
                // after the fixed list.
                if (new List<String>() { "50", "60" }.Contains(((PublicData)PublicData.Instance).InitData.Siteid))
                {
                    fields.Add("ver");
                }
                reqobj.Add("fields", fields);

                // The field list is sent as a JSON array, for example
                // {"siteid":"...","fields":["field01",...,"field84","ver"]}.
                string resstr = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Conf/Settings", reqobj.ToString(Formatting.None), 30000);


                //解析请求
                if (resstr.Length == 0)
                {
                    // An empty reply is treated as no connection; msg becomes "failed" and data
                    // and rs stay empty.
                    MyDebug.debug("无法连接服务器");
                    sign = "failed";
                }
                else
                {
                    JObject jo = (JObject)JObject.Parse(resstr);

                    // The reply must be JSON with an isSuccess value that bool.Parse accepts, such
                    // as true or "True"; anything else throws and takes the catch path.
                    if (bool.Parse(jo["isSuccess"].ToString()))
                    {
                        data = (JObject)JObject.Parse(jo["data"].ToString());
                        // ConnectionInfo arrives as text inside data and is parsed again, so a
                        // missing or non-array value throws and the page gets the error string
                        // instead of an object.
                        rsArray = (JArray)JArray.Parse(data["ConnectionInfo"].ToString());
                        isSuccess = true;
                    }
                    else
                    {
                        MyDebug.debug("图片上传失败 ， " + jo["msg"].ToString());
                        if (jo["msg"].ToString() == "认证失败")
                        {
                            sign = "UnAuth";//专门对服务器返回认证失败再调用注销函数
                        }
                        else
                        {
                            sign = "failed";
                        }

                    }

                }

                // On success msg stays an empty string, and data and rs hold the parsed values.
                jsonobj.Add("isSuccess", isSuccess);
                jsonobj.Add("msg", sign);
                jsonobj.Add("settingInfoMsg", "");
                jsonobj.Add("data", data);
                jsonobj.Add("rs", rsArray);

                Net.HtmlUI.HtmlUIForm mf = pForm as Net.HtmlUI.HtmlUIForm;

                mf.Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsGetSetting(", jsonobj.ToString(), ")"));
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                Net.HtmlUI.HtmlUIForm mf = pForm as Net.HtmlUI.HtmlUIForm;

                // The error path passes a bare JSON string to the same callback, so
                // ywCallBackToJsGetSetting receives either an object or a string.
                mf.Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsGetSetting(", JsonConvert.SerializeObject("获取设置报错"), ")"));
            }

        }

        /// <summary>
        /// Saves a settings object from the page: it strips the switch and section marker keys,
        /// writes an operation log chosen by which marker text appears, adds savetime, posts the
        /// result to /Conf/SaveSettings and, when a switch was turned on, also saves it through
        /// SettingManage. The page gets ywCallBackToJsSaveSetting on the calling thread.
        /// </summary>
        private void SaveSettings(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject jsonreturn = new JObject();
            Boolean isSuccess = false;
            string ErrMsg = String.Empty;
            string sParam = String.Empty;
            JObject jsonadd = new JObject();
            JObject yksettings = new JObject();
            string switchName = "";
            try
            {
                #region Get Set Param
                if ((e.Arguments != null) && (e.Arguments.Length != 0) && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    sParam = e.Arguments[0].ToString();
                    jsonadd = (JObject)JObject.Parse(sParam);
                    // switchname names which switch_<name> key belongs to this save; it is taken
                    // out so it isn't sent to the server.
                    if (jsonadd.Property("switchname") != null)
                    {
                        switchName = jsonadd["switchname"].ToString();
                        jsonadd.Remove("switchname");
                    }
                    // For {"switchname":"bot","switch_bot":true}, yksettings becomes
                    // {"switch_bot":0} and switch_bot is removed from the body; with false the key
                    // is removed and nothing is added, so SettingManage is not called.
                    if (!string.IsNullOrEmpty(switchName) && jsonadd.Property("switch_" + switchName) != null)
                    {
                        if (bool.Parse(jsonadd["switch_" + switchName].ToString()))
                        {
                            // The value stored is 0 when the page sends true; that value goes to
                            // SettingManage only after the server save succeeds.
                            yksettings.Add("switch_" + switchName, 0);
                        }
                        jsonadd.Remove("switch_" + switchName);
                    }
                    // These tests search the raw argument text, so a key name appearing anywhere
                    // in it, even inside a value, counts. The autoreply test stands alone, so one
                    // save can write two log entries, for example autoreply and quickquestion.
                    if (sParam.Contains("autoreply"))
                    {
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.HUIFUSHEZHI, "");
                        jsonadd.Remove("autoreply");
                    }
                    // replyrules only counts when more than three keys remain after the removals
                    // above; otherwise the chain goes on to test quickquestion and the other
                    // markers.
                    if (sParam.Contains("replyrules") && jsonadd.Count > 3)
                    {
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.HUIFUSHEZHI, "");
                        jsonadd.Remove("replyrules");
                    }
                    else if (sParam.Contains("quickquestion"))
                    {
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.KUAIJIEWENTI, "");
                        jsonadd.Remove("quickquestion");
                    }
                    else if (sParam.Contains("businesscard"))
                    {
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.MINGPIANSHEZHI, "");
                        jsonadd.Remove("businesscard");
                    }
                    else if (sParam.Contains("othersetting"))
                    {
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.QITASHEZHI, "");
                        jsonadd.Remove("othersetting");
                    }
                    else if (sParam.Contains("zhihuibao"))
                    {
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.ZHIHUIBAO, "");
                        jsonadd.Remove("zhihuibao");
                    }
                    else if (sParam.Contains("assistantmsg"))
                    {
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.KEFUZHUSHOU, "");
                        jsonadd.Remove("assistantmsg");
                    }
                    else if (sParam.Contains("assistantword"))
                    {
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.KEFUZHUSHOU, "");
                        jsonadd.Remove("assistantword");
                    }
                    else if (sParam.Contains("assistantsign"))
                    {
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.KEFUZHUSHOU, "");
                        jsonadd.Remove("assistantsign");
                    }
                    else
                    {
                        // A save with none of the markers is logged as JIBENSHEZHI.
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.JIBENSHEZHI, "");
                    }
                    // DateTime.Now.Ticks is added to every save, so even two identical saves send
                    // different bodies.
                    jsonadd.Add("savetime", DateTime.Now.Ticks);
                    sParam = jsonadd.ToString();
                }

                #endregion

                JObject jsonobj = new JObject();
                jsonobj.Add("siteid", ((PublicData)PublicData.Instance).InitData.Siteid);
                // settingInfo is sent as JSON text inside the outer object, not as a nested
                // object; with no argument it is an empty string.
                jsonobj.Add("settingInfo", sParam);
                string toJson = jsonobj.ToString(Formatting.None);
                string resstr = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Conf/SaveSettings", toJson, 30000);
                // An empty reply counts as a timeout, and the message asks the user to try again
                // later.
                if (resstr.Length == 0)
                {
                    MyDebug.debug("无法连接服务器");
                    ErrMsg = "访问超时，请稍后重试。";
                }
                else
                {
                    JObject jsonresult = (JObject)JObject.Parse(resstr);

                    if (!bool.Parse(jsonresult["isSuccess"].ToString()))
                    {
                        MyDebug.debug("图片上传失败 ， " + jsonresult["msg"].ToString());
                        if (jsonresult["msg"].ToString() == "认证失败")
                        {
                            ErrMsg = "UnAuth";//专门对服务器返回认证失败再调用注销函数
                        }
                        else
                        {
                            ErrMsg = "保存失败";
                        }
                    }
                    else
                    {
                        isSuccess = true;
                        // The SettingManage save runs only after the server save succeeded and
                        // only when a switch was turned on; its msg must be "success" or the page
                        // sees isSuccess false.
                        if (yksettings.Count != 0)
                        {
                            // SettingManage.SaveSettings is called with only the switch entry, for
                            // example {"switch_bot":0}.
                            JObject resjson = new SettingManage().SaveSettings(yksettings);
                            if (resjson["msg"].ToString() != "success")
                            {
                                isSuccess = false;
                            }
                            else
                            {
                                isSuccess = true;
                            }
                        }
                    }
                }

                jsonreturn.Add("isSuccess", isSuccess);
                jsonreturn.Add("msg", ErrMsg);
                Net.HtmlUI.HtmlUIForm mf = pForm as Net.HtmlUI.HtmlUIForm;
                mf.Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsSaveSetting(", jsonreturn.ToString(), ")"));
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                Net.HtmlUI.HtmlUIForm mf = pForm as Net.HtmlUI.HtmlUIForm;
                // Any exception, including a bad argument or a malformed reply, sends the plain
                // string "系统未知错误" to the save callback instead of an object.
                mf.Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsSaveSetting(", JsonConvert.SerializeObject("系统未知错误"), ")"));
            }
        }
        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpImg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Opens a file dialog on the calling thread, checks the size of the chosen image,
            // uploads it as base64 with its extension to /Conf/upBotImg and reports through
            // ywCallBackToJsUpImg; after a successful upload ywCallBackToJsSaveSetting is also
            // called first with a success text.
            bool issuccess = false;
            string MyMsg = string.Empty;
            String imgurl = String.Empty;
            JObject jsonreturn = new JObject();
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            try
            {
                // Filter strings pair a label with a pattern, separated by "|"; the dialog offers
                // the four types one at a time, but the size check and upload don't check the
                // extension.
                dialog.Filter = "JPEG文件(*.jpg)|*.jpg|GIF文件(*.gif)|*.gif|PNG文件(*.png)|*.png|BMP文件(*.bmp)|*.bmp";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    System.IO.FileInfo FInfo = new System.IO.FileInfo(dialog.FileName);
                    string houzhui = System.IO.Path.GetExtension(dialog.FileName);
                    // Integer division rounds down: a 2,098,175-byte file gives 2048 and is
                    // accepted, while 2,098,176 bytes gives 2049 and is rejected.
                    if ((FInfo.Length / 1024) > 2048)
                    {
                        MyMsg = "2048Kb以上图片无法上传";
                    }
                    else
                    {
                        // The file is read with one Read call into a buffer sized to the file; the
                        // size check above keeps the length well within the int range used here.
                        System.IO.FileStream fs = new System.IO.FileStream(dialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        byte[] imageBytes = new byte[fs.Length];
                        fs.Read(imageBytes, 0, (int)fs.Length);
                        fs.Close();
                        // imgurl holds the base64 text, which is both sent to the server and
                        // returned to the page in imgdata.
                        imgurl = Convert.ToBase64String(imageBytes);
                        //构造json
                        JObject js_up_data = new JObject();
                        js_up_data.Add("siteid", ((PublicData)PublicData.Instance).InitData.Siteid);
                        js_up_data.Add("imghouzhui", houzhui);
                        js_up_data.Add("imgurl", imgurl);
                        string temp_js_up_data = js_up_data.ToString(Formatting.None);
                        // The extension comes from Path.GetExtension and includes the dot, for
                        // example ".png".
                        string resstr = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Conf/upBotImg", temp_js_up_data, 30000);

                        //解析请求
                        JObject jsonobj;
                        if (resstr.Length == 0)
                        {

                            MyDebug.debug("无法连接服务器,请检查网络");
                            MyMsg = "upload失败";
                        }
                        else
                        {
                            jsonobj = (JObject)JObject.Parse(resstr);

                            if (bool.Parse(jsonobj["isSuccess"].ToString()))
                            {
                                (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsSaveSetting(", JsonConvert.SerializeObject("图片上传成功"), ")"));
                                // issuccess is set only after the server confirms, and only then
                                // does the reply carry a usable image address.
                                issuccess = true;
                                // Backslashes in the stored path become slashes: a reply
                                // "bot\\a.png" gives SystemPara.BotImgUrl + "/bot/a.png".
                                jsonreturn.Add("imgurl", SystemPara.BotImgUrl + "/" + jsonobj["imgurl"].ToString().Replace("\\", "/"));
                            }
                            else
                            {
                                MyDebug.debug("图片上传失败 ， " + jsonobj["msg"].ToString());
                                MyMsg = jsonobj["msg"].ToString();
                                jsonreturn.Add("imgurl", "");
                            }
                        }
                    }
                }
                else
                {
                    MyMsg = "未选择图片";
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsSaveSetting(", JsonConvert.SerializeObject("系统未知错误"), ")"));
            }
            finally
            {
                // The finally block always sends ywCallBackToJsUpImg, including after a cancelled
                // dialog, a rejected size or an exception; imgdata is "data:image;base64,"
                // followed by the base64 text, which is empty when no file was read.
                jsonreturn.Add("isSuccess", issuccess);
                jsonreturn.Add("msg", MyMsg);
                jsonreturn.Add("imgdata", "data:image;base64," + imgurl);
                (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsUpImg(", jsonreturn.ToString(), ")"));
            }
        }
        /// <summary>
        /// 获取Operator
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetOperator(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Parses the operator table kept in PublicData.operatortb as a JSON array and sends it
            // to ywCallBackToJsGetOperator; no server request is made.
            bool issuccess = false;
            string MyMsg = String.Empty;
            JObject jsonreturn = new JObject();
            try
            {
                // operatortb must hold JSON array text; anything else throws and goes to the
                // catch.
                JArray jApayRow = (JArray)JArray.Parse(((PublicData)PublicData.Instance).operatortb);
                issuccess = true;
                jsonreturn.Add("isSuccess", issuccess);
                jsonreturn.Add("msg", MyMsg);
                jsonreturn.Add("data", jApayRow);
                (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsGetOperator(", jsonreturn.ToString(), ")"));
            }
            catch (Exception ex)
            {
                // On failure the message goes to ywCallBackToJsSaveSetting, so the page's
                // GetOperator callback isn't called for errors.
                MyDebug.debug(ex);
                (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsSaveSetting(", JsonConvert.SerializeObject("系统未知错误"), ")"));
            }
        }
        private void SaveYKSettings(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Parses the first argument as a JSON object, passes it to SettingManage.SaveSettings,
            // and replies through ywCallBackToJsSaveYKSetting; with no argument nothing is sent,
            // and errors go to the save-settings callback.
            bool isSuccess = false;
            String MyMsg = String.Empty;
            JObject jsonreturn = new JObject();
            string sParam = String.Empty;
            JObject jsonparam = new JObject();
            try
            {
                if ((e.Arguments != null) && (e.Arguments.Length != 0) && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    sParam = e.Arguments[0].ToString();
                    jsonparam = (JObject)JObject.Parse(sParam);
                    // The whole object from the page is passed to SettingManage unchanged, for
                    // example {"switch_bot":1}.
                    JObject resjson = new SettingManage().SaveSettings(jsonparam);
                    if (resjson["msg"].ToString() != "success")
                    {
                        isSuccess = false;
                    }
                    else
                    {
                        isSuccess = true;
                    }
                    isSuccess = true;
                    jsonreturn.Add("isSuccess", isSuccess);
                    jsonreturn.Add("msg", MyMsg);
                    (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsSaveYKSetting(", jsonreturn.ToString(), ")"));
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsSaveSetting(", JsonConvert.SerializeObject("系统未知错误"), ")"));
            }
        }

        private void GetYKSettings(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Reads setting values through SettingManage for field names sent as one '|'-separated
            // string and returns its settingInfo to ywCallBackToJsGetYKSetting; with no argument
            // no callback is made.
            bool issuccess = false;
            String MyMsg = String.Empty;
            JObject jsonreturn = new JObject();
            try
            {
                string sParam = String.Empty;
                if ((e.Arguments != null) && (e.Arguments.Length != 0) && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    sParam = e.Arguments[0].ToString();
                    List<String> fileds = new List<String>();
                    // "a|b" gives the fields "a" and "b"; empty segments are kept, so "a||b" also
                    // asks for an empty name.
                    String[] p = sParam.Split('|');
                    for (int ip = 0; ip < p.Length; ip++)
                    {
                        fileds.Add(p[ip]);
                    }

                    // The second argument passed to GetSettings is an empty string.
                    JObject resjson = new SettingManage().GetSettings(fileds, "");
                    if (resjson["msg"].ToString() != "success")
                    {
                        issuccess = false;
                    }
                    else
                    {
                        issuccess = true;
                    }
                    issuccess = true;
                    jsonreturn.Add("isSuccess", issuccess);
                    jsonreturn.Add("msg", MyMsg);
                    // settingInfo is copied from SettingManage's reply as it stands; if that key
                    // is absent the callback holds null there.
                    jsonreturn.Add("settingInfo", resjson["settingInfo"]);
                    (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsGetYKSetting(", jsonreturn.ToString(), ")"));
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsSaveSetting(", JsonConvert.SerializeObject("系统未知错误"), ")"));
            }
        }
        /// <summary>
        /// 获取智能推荐信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Recsettings(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Reads the optional first argument and queues AsyncGetRecsettings, which replies
            // through ywCallBackToJsGetRecsettings.
            string sParam = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                sParam = e.Arguments[0].StringValue.ToString();
            }
            // An empty sParam is still queued; the worker's parse of it then fails and the page
            // gets the error string.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetRecsettings), sParam);
        }

        private void AsyncGetRecsettings(object para)
        {
            // Posts the site id and the page's rndtime to /Conf/GetRecSetting and reports only
            // isSuccess and msg; no data from the reply is passed on.
            JObject jsonobj = new JObject();
            bool issuccess = false;
            string MyMsg = "";
            try
            {

                JObject para0 = new JObject();
                // The argument must be a JSON object with an rndtime key, for example
                // {"rndtime":"123"}; otherwise parsing or the indexer throws and the catch sends
                // "获取设置报错".
                JObject para1 = (JObject)JObject.Parse(para.ToString());
                para0.Add("siteid", ((PublicData)PublicData.Instance).InitData.Siteid);
                // rndtime is forwarded as a string whatever its JSON type, so 123 and "123" are
                // sent alike.
                para0.Add("rndtime", para1["rndtime"].ToString());
                string c = para0.ToString(Formatting.None);
                string resstr = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Conf/GetRecSetting", c, 30000);


                //解析请求
                if (resstr.Length == 0)
                {
                    MyDebug.debug("无法连接服务器");
                    MyMsg = "failed";
                }
                else
                {
                    JObject jo = (JObject)JObject.Parse(resstr);

                    // On failure the reply's msg is read; "认证失败" becomes "UnAuth" and any other
                    // text becomes "failed".
                    if (bool.Parse(jo["isSuccess"].ToString()))
                    {
                        issuccess = true;
                    }
                    else
                    {
                        MyDebug.debug("图片上传失败 ， " + jo["msg"].ToString());
                        if (jo["msg"].ToString() == "认证失败")
                        {
                            MyMsg = "UnAuth";//专门对服务器返回认证失败再调用注销函数
                        }
                        else
                        {
                            MyMsg = "failed";
                        }
                    }
                }


                jsonobj.Add("isSuccess", issuccess);
                jsonobj.Add("msg", MyMsg);
                (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsGetRecsettings(", jsonobj.ToString(), ")"));
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackToJsGetRecsettings(", JsonConvert.SerializeObject("获取设置报错"), ")"));
            }
        }

        //同步信息
        private void Syncsettings(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Reads the optional first argument and queues AsyncGetSyncsettings; the page gets no
            // callback from this sync.
            string sParam = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                sParam = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetSyncsettings), sParam);
        }

        private void AsyncGetSyncsettings(object para)
        {
            try
            {
                // Posts the same site data to seven endpoints in turn, with i from 0 to 6 choosing
                // the URL. A failed request is logged and the loop goes on, while an exception
                // ends the loop in the catch, skipping the remaining endpoints.
                for (int i = 0; i < 7; i++)
                {
                    JObject headerObj = new JObject();
                    headerObj.Add("siteid", ((PublicData)PublicData.Instance).InitData.Siteid);
                    string resultStr = string.Empty;
                    wwHttp httpHandler = new wwHttp();
                    httpHandler.PostMode = 2;
                    httpHandler.KeepAlive = true;
                    httpHandler.AddPostKey("siteid", ((PublicData)PublicData.Instance).InitData.Siteid);
                    // settinginfo is the JSON {"siteid":...} made URL-safe with
                    // HttpUtility.UrlEncode before it is added as a form value.
                    httpHandler.AddPostKey("settinginfo", HttpUtility.UrlEncode(headerObj.ToString()));
                    httpHandler.AddPostKey("lng", ((PublicData)PublicData.Instance).InitData.Userid);
                    httpHandler.AddPostKey("appver", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                    httpHandler.AddPostKey("ContentType", "application/x-www-form-urlencoded");
                    string tempUrl = "";
                    // The seven branches map i to one SystemPara URL each; adding an endpoint
                    // means raising the loop bound and adding a branch here and in the logging
                    // below.
                    if (i == 0)//百度
                        tempUrl = string.Format("{0}", SystemPara.BdToBriretro_URL);
                    else if (i == 1)//头条
                        tempUrl = string.Format("{0}", SystemPara.TtToBriretro_URL);
                    else if (i == 2)//落地页
                        tempUrl = string.Format("{0}", SystemPara.LandingBriretro_URL);
                    else if (i == 3)//搜狗
                        tempUrl = string.Format("{0}", SystemPara.SG_URL);
                    else if (i == 4) //360
                        tempUrl = string.Format("{0}", SystemPara.Briretro_360URL);
                    else if (i == 5) //腾讯
                        tempUrl = string.Format("{0}", SystemPara.Tecent_URL);
                    else if (i == 6) //神马搜索
                        tempUrl = string.Format("{0}", SystemPara.ShenMa_URL);
                    // A new wwHttp with the same form keys is built for each endpoint, so no state
                    // carries over between requests.
                    resultStr = httpHandler.GetUrl(tempUrl);
                    // Only requests that set Error are logged, with their ErrorMsg; the reply text
                    // in resultStr isn't checked.
                    if (httpHandler.Error)
                    {
                        if (i == 0)
                            MyDebug.debug("百度代理商接口同步成功 ， 返回结果为" + httpHandler.ErrorMsg);
                        else if (i == 1)
                            MyDebug.debug("头条代理商接口同步成功 ， 返回结果为" + httpHandler.ErrorMsg);
                        else if (i == 2)
                            MyDebug.debug("落地页代理商接口同步成功 ， 返回结果为" + httpHandler.ErrorMsg);
                        else if (i == 3)
                            MyDebug.debug("搜狗代理商接口同步成功 ， 返回结果为" + httpHandler.ErrorMsg);
                        else if (i == 4)
                            MyDebug.debug("360代理商接口同步成功 ， 返回结果为" + httpHandler.ErrorMsg);
                        else if (i == 5)
                            MyDebug.debug("腾讯代理商接口同步成功 ， 返回结果为" + httpHandler.ErrorMsg);
                        else if (i == 6)
                            MyDebug.debug("神马代理商接口同步成功 ， 返回结果为" + httpHandler.ErrorMsg);
                    }
                }
            }
            catch (Exception ec)
            {
                MyDebug.debug(ec);
            }
        }
        private void TOSWTSettings(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Reads the optional first argument and queues AsyncSWTSyncsettings, which sends a
            // broadcast command and gives the page no callback.
            string sParam = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                sParam = e.Arguments[0].StringValue.ToString();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSWTSyncsettings), sParam);
        }

        private void AsyncSWTSyncsettings(object para)
        {
            string jsonstr = String.Empty;
            String _appid = "";
            JArray _roleArr;
            bool issuccess = false;
            try
            {
                // The argument is either a bare JSON array of roles or an object with appid and
                // role; the choice is made by searching the text for "appid", so an array
                // containing that word anywhere is parsed as an object and throws.
                if (!para.ToString().Contains("appid"))
                {
                    _roleArr = (JArray)JArray.Parse(para.ToString());
                }
                else
                {
                    JObject firstPara = (JObject)JObject.Parse(para.ToString());
                    _appid = firstPara["appid"].ToString();
                    _roleArr = (JArray)JArray.Parse(firstPara["role"].ToString());
                }

                //拼接格式
                JObject jsonobj = new JObject();
                JObject newobj = new JObject();
                newobj.Add("appid", _appid);
                newobj.Add("role", _roleArr);
                // The siteid key carries the URL-encoded user id, and lng carries the assembly
                // version, as the server for this command expects them.
                newobj.Add("siteid", HttpUtility.UrlEncode(((PublicData)PublicData.Instance).InitData.Userid));
                newobj.Add("time", DateTime.Now.Ticks.ToString());
                newobj.Add("lng", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                newobj.Add("flag", jsonobj);
                jsonstr = JsonConvert.SerializeObject(newobj, Formatting.None);

                issuccess = SettingManage.SendBroadcastCommandMsg(jsonstr);
                if (issuccess)
                {
                    MyDebug.debug(String.Format("主动推送信息成功  send_:+ {0}  + result:+{1} ", jsonstr, issuccess));
                }
                else
                {
                    MyDebug.debug(String.Format("主动推送服务器信息失败  {0}  result:{1}", jsonstr, issuccess));
                }
            }
            catch (Exception)
            {
            }
        }

        private void LoadPhoneList()
        {
            //Send http request
            JArray datas = new JArray();
            // op holds the failure text and stays empty on success; datas stays an empty array
            // unless the reply succeeds.
            String op = String.Empty;
            JObject obj = new JObject();
            Boolean isSuccess = false;
            try
            {
                // The request body is the site id wrapped in b<string> and serialized by BelnoRix.
                string resstr = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Conf/GetPhone", BelnoRix.ToJsonStrWithDeraultWay<b<string>>(new b<string>(((PublicData)PublicData.Instance).InitData.Siteid)), 30000);
                #region Parse json
                // A null parse result, for example from an empty or non-JSON reply, skips the
                // block and reports isSuccess false with an empty list.
                JObject jo = BelnoRix.ToJObject(resstr, false);
                if (jo != null)
                {

                    isSuccess = BelnoRix.ToBool(jo["isSuccess"]);

                    if (!isSuccess)
                    {
                        op = BelnoRix.ToObjectString(jo["msg"]);
                        if (op == "认证失败")
                        {
                            op = "UnAuth";//专门对服务器返回认证失败再调用注销函数
                        }
                    }
                    else
                    {
                        // data is turned into text and parsed again into an array; the second
                        // argument to ToJArray is true here.
                        datas = BelnoRix.ToJArray(BelnoRix.ToObjectString(jo["data"]), true);
                    }

                }

                #endregion
            }
            catch (Exception ex)
            {

                MyDebug.debug(SystemPara.WTBotUrl + "/Conf/GetPhone", ex);

            }

            //Callback
            obj = new JObject();
            obj["isSuccess"] = isSuccess;
            obj["data"] = datas;
            // On success op is empty, so msg carries the default text too; the page reads
            // isSuccess and data, and the callback runs after the catch, so it is sent even when
            // the request threw.
            obj["msg"] = BelnoRix.IsEmpty(op) ? "更新员报错" : op;
            (pForm as Net.HtmlUI.HtmlUIForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Concat("ywCallBackPhoneList(", obj.ToString(Formatting.None), ")"));

        }
    }
}
