/*
 * Bridges calls from the embedded Chromium page to the bot server's HTTP endpoints, then pushes
 * each outcome back into the page by running a named JavaScript function. GetChannelScript hands
 * its work to the thread pool through AsyncGetChannelScript, and ImpKey starts a task;
 * AddSpeechKey does its query inside the handler itself. Each request body is a JSON object
 * stamped with a wdtag taken from DateTime ticks and posted with a 30000 ms timeout. The reply's
 * success and msg fields are folded into a {success, msg} object, plus data for channels, and
 * passed to a page callback. Any exception, including a missing input field, is logged and
 * reported through setBaiduzhidaotishi instead.
 */
using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using Chromium;
using Chromium.Remote;
using Net.HtmlUI;

namespace ZalneZo
{
    partial class Speech:JSObject
    {
        /// <summary>
        ///  异步更新
        /// </summary>
        /// <param name="param"></param>
        private void AsyncUpdateusingNew(object param)
        {
            // bRet stays false unless the server reports success, so every other path reports
            // failure; strErr stays empty on success.
            JObject jownSend = new JObject();
            bool bRet = false;
            string strErr = "";
            string title = "";
            JObject json;
            try
            {
                // param is parsed from its text form; if any of the four required keys below is
                // missing, the indexer returns null and ToString throws, which drops into the
                // catch before any request is sent.
                json = (JObject)JsonConvert.DeserializeObject(param.ToString());

                String waiguan = json["fromStu"].ToString();
                String waiguanname = json["fromStuname"].ToString();
                String waiguanclass = json["fromStuclass"].ToString();
                String q = json["question"].ToString();

                // title is optional; when absent it stays empty and is used only as the log detail
                // below.
                if (json["title"] != null)
                {
                    title = json["title"].ToString();
                }

                JObject jo = new JObject();
                // wdtag is fresh on each call because it is built from the current ticks; two
                // calls one millisecond apart differ by 10,000.
                jo["wdtag"] = DateTime.Now.Ticks.ToString();
                jo["fromStuname"] = waiguanname;
                jo["fromStu"] = waiguan;
                jo["fromStuclass"] = waiguanclass;
                jo["question"] = q;
                string jsonstr = JsonConvert.SerializeObject(jo);
                // Blocking POST; AddSpeechKey uses the same AnswerDETAILQuery endpoint but sends
                // speechkey instead of fromStuname and question.
                string ReturnResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/shivc/AnswerDETAILQuery", jsonstr, 30000);

                // An empty body counts as no answer; the Length check relies on SendHttpPost
                // returning a string rather than null.
                if (ReturnResult.Length == 0)
                {
                    MyDebug.debug("查询无返回！");
                    strErr = "查询无返回。";
                }
                else
                {
                    JObject json2 = (JObject)JsonConvert.DeserializeObject(ReturnResult);
                    // ret is the negation of the server's success flag, so ret true means failure;
                    // a reply without a success key throws into the catch.
                    bool ret = !ZalneZo.Common.BelnoRix.ToBool(json2["success"].ToString());

                    if (ret)
                    {
                        //判断操作结果
                        MyDebug.debug("查询失败，原因是：" + json2["msg"].ToString());
                        // A msg containing 未授权 is reported as a server authorization failure, and
                        // any other failure gets a generic query-failed message, so the server's
                        // own wording reaches only the debug log.
                        if (json2["msg"].ToString().Contains("未授权"))
                        {
                            strErr = "服务器授权验证失败！";
                        }
                        else
                        {
                            strErr = "问答请求查询失败！";
                        }
                    }
                    else
                    {
                        bRet = true;
                    }
                }

                // The check looks at the whole raw param text, not one field, so moren anywhere in
                // it triggers the log entry, whether or not the query succeeded.
                if (param.ToString().Contains("moren"))
                {
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.MORENHUASHU, title);
                }

                // jownSend.ToString() yields a JSON object literal, which is also a valid
                // JavaScript expression, so it is passed straight in as the callback's argument.
                jownSend["success"] = bRet;
                jownSend["msg"] = strErr;
                ((HtmlUIForm)pForm).Chromium.Browser.MainFrame.ExecuteJavaScript("addChatMessage(" + jownSend.ToString() + ");");
            }
            catch (Exception e)
            {
                // On an exception addChatMessage is skipped; the message is run through
                // SerializeObject so it reaches setBaiduzhidaotishi as a quoted JavaScript string.
                MyDebug.debug(e.ToString());
                ((HtmlUIForm)pForm).Chromium.Browser.MainFrame.ExecuteJavaScript("setBaiduzhidaotishi(" + JsonConvert.SerializeObject("发送问答请求失败！") + ");");
            }
        }

        /// <summary>
        /// sendkey异步方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddSpeechKey(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // All the work, including the 30-second POST, runs inside this handler, so it does not
            // return until the server answers or the request times out.
            JObject jownSend = new JObject();
            bool bRet = false;
            string strErr = "";
            string waiguan = string.Empty;
            try
            {
                // Only a non-empty first argument is used; otherwise waiguan stays empty, and the
                // parse and field reads that follow fail into the catch before any request is
                // sent.
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    waiguan = e.Arguments[0].ToString();
                }

                JObject jo = (JObject)JsonConvert.DeserializeObject(waiguan);

                String speechkey = jo["speechkey"].ToString();
                String waiguanclass = jo["fromStuclass"].ToString();
                String fromStu = jo["fromStu"].ToString();

                JObject json = new JObject();
                json["fromStuclass"] = waiguanclass;
                json["speechkey"] = speechkey;
                json["fromStu"] = fromStu;
                // This body carries speechkey in place of question and has no fromStuname.
                json["wdtag"] = DateTime.Now.Ticks.ToString();

                string returnValue = JsonConvert.SerializeObject(json);
                string ReturnResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/shivc/AnswerDETAILQuery", returnValue, 30000);

                if (ReturnResult.Length == 0)
                {
                    MyDebug.debug("查询无返回！");
                    strErr = "查询无返回。";
                }
                else
                {
                    JObject json2 = (JObject)JsonConvert.DeserializeObject(ReturnResult);
                    // ret is the inverted flag again: true means the server reported failure.
                    bool ret = !ZalneZo.Common.BelnoRix.ToBool(json2["success"].ToString());

                    if (ret)
                    {
                        //判断操作结果
                        MyDebug.debug("查询失败，原因是：" + json2["msg"].ToString());
                        if (json2["msg"].ToString().Contains("未授权"))
                        {
                            strErr = "服务器授权验证失败！";
                        }
                        else
                        {
                            strErr = "问答请求查询失败！";
                        }
                    }
                    else
                    {
                        bRet = true;
                    }
                }

                // The result goes to getSpeechMessage rather than addChatMessage; no return value
                // is set on e.
                jownSend["success"] = bRet;
                jownSend["msg"] = strErr;
                ((HtmlUIForm)pForm).Chromium.Browser.MainFrame.ExecuteJavaScript("getSpeechMessage(" + jownSend.ToString() + ");");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex.ToString());
                ((HtmlUIForm)pForm).Chromium.Browser.MainFrame.ExecuteJavaScript("setBaiduzhidaotishi(" + JsonConvert.SerializeObject("发送问答请求失败！") + ");");
            }
        }


        #region

        /// <summary>
        /// 导入按钮触发动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImpKey(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {

            JObject jmBack = new JObject();
            bool bRet = false;
            string strErr = "";


            // ImpKey returns at once; the import runs on a task, and the handler does not wait for
            // it.
            Task.Factory.StartNew(() =>
            {
                GetImportListForThread();
            });

        }

        /// <summary>
        /// 异步获取数据的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>由于系统需要调用js函数，这就要求这个函数最终在系统在UI线程调用</remarks>
        private void GetChannelScript(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {

            var rec = string.Empty;
            // The argument's StringValue is taken only when it is non-null and non-empty;
            // otherwise rec stays empty, and AsyncGetChannelScript fails into its catch and
            // reports 服务器访问异常.
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                rec = e.Arguments[0].StringValue;
            }

            // Queuing the work on the thread pool keeps the HTTP round trip out of the handler;
            // the result reaches the page later through getChannelScript.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetChannelScript), rec);
        }

        /// <summary>
        /// 异步获取频道和知识点的方法
        /// </summary>
        /// <param name="param"></param>
        /// <remarks>由于系统需要调用js函数，这就要求这个函数最终在系统在UI线程调用</remarks>
        private void AsyncGetChannelScript(object param)
        {
            JObject jownSend = new JObject();
            // array starts empty, so failure replies also carry a data array for the page to read.
            JArray array = new JArray();
            bool bRet = false;
            string strErr = "";
            try
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(param.ToString());
                JObject jo = new JObject();
                jo["wdtag"] = DateTime.Now.Ticks.ToString();
                // classid is the only field forwarded; if it is missing, the call throws into the
                // catch.
                jo["classid"] = json["classid"].ToString();
                string jsonstr = JsonConvert.SerializeObject(jo);
                // Posts to ChannelScriptQuery rather than AnswerDETAILQuery, with the same 30000
                // ms timeout.
                var jsonResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/shivc/ChannelScriptQuery", jsonstr, 30000);

                if (jsonResult.Length == 0)
                {
                    MyDebug.debug("查询无返回！");
                    strErr = "查询无返回。";
                }
                else
                {
                    JObject json2 = (JObject)JsonConvert.DeserializeObject(jsonResult);

                    // Unlike the two answer queries, the success flag is tested directly here,
                    // with no inverted variable.
                    if (!ZalneZo.Common.BelnoRix.ToBool(json2["success"].ToString()))
                    {
                        //判断操作结果
                        MyDebug.debug("查询失败，原因是：" + json2["msg"].ToString());
                        if (json2["msg"].ToString().Contains("未授权"))
                        {
                            strErr = "服务器授权验证失败！";
                        }
                        else
                        {
                            strErr = "频道和知识点查询失败！";
                        }
                    }
                    else
                    {
                        // data is turned back into text and parsed again; a missing data key, or
                        // data holding an object or a number, throws into the catch.
                        array = (JArray)JsonConvert.DeserializeObject(json2["data"].ToString());
                        bRet = true;
                    }
                }

                jownSend["success"] = bRet;
                jownSend["msg"] = strErr;
                jownSend["data"] = array;
                ((HtmlUIForm)pForm).Chromium.Browser.MainFrame.ExecuteJavaScript("getChannelScript(" + jownSend.ToString() + ");");
            }
            catch (Exception ex)
            {
                // Failures here are reported with a server-access message instead of the answer
                // queries' request-failed text.
                MyDebug.debug(ex.ToString());
                ((HtmlUIForm)pForm).Chromium.Browser.MainFrame.ExecuteJavaScript("setBaiduzhidaotishi(" + JsonConvert.SerializeObject("服务器访问异常！") + ");");
            }
        }
        #endregion

    }
}
