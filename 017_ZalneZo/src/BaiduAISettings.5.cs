/*
 * Sends robot-related requests for the current user on thread-pool threads and writes each server
 * reply to the debug log. The two V8 handlers take the first JavaScript argument, or an empty
 * string, and queue a worker that does the network call, so the handler returns without waiting.
 * Each worker reads the user id, token, class id and endpoint suffix or URL from the static
 * SystemPara values, sends them with the given number as "no", and reads the reply. Every reply is
 * unescaped, parsed as a JSON object and logged, and any exception is caught and logged instead of
 * escaping the worker thread.
 */
using System.Web;
using System.Windows.Forms;
using HistoryRecord.Common.Http;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.SS.Formula.Functions;

namespace ZalneZo
{
    /// <summary>
    /// 设置百度AI的相关内容
    /// </summary>
    internal partial class BaiduAISettings : JSObject
    {
        /// <summary>
        /// Worker for one TT robot request. The argument must be non-null, because ToString is
        /// called on it directly. Its fields go in as form keys through wwHttp, and the endpoint is
        /// a fixed host plus SystemPara.TtToBriretro_URL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynSetTTRobotPackageTypeData(object param)
        {
            string resu = "";
            try
            {
                wwHttp httpHandler;
                {
                    httpHandler = new wwHttp();
                    httpHandler.AddPostKey("username", SystemPara.GetUserId());
                    httpHandler.AddPostKey("no", param.ToString());

                    httpHandler.AddPostKey("token", SystemPara.GetToken());
                    // The class id is converted to Int32 and back to text; a value that cannot be
                    // converted throws here and ends in the catch block.
                    httpHandler.AddPostKey("classid", Convert.ToInt32(SystemPara.ClazzId).ToString());
                }
                httpHandler.KeepAlive = true;
                var strHtml = httpHandler.GetUrl("http://robot-server.example" + SystemPara.TtToBriretro_URL);
                //写入log信息
                string strLog = @"\tackphoto-" + SystemPara.GetUserId() + "-" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + ".log";
                // An empty reply still gets a log entry, with nothing after the label.
                if (strHtml.Length == 0)
                {
                    resu = "Unregistered";
                    MyDebug.debug(strLog + "person:");
                }
                else
                {
                    strHtml = System.Text.RegularExpressions.Regex.Unescape(strHtml);
                    // The cast expects a JSON object. A top-level array throws
                    // InvalidCastException, and the catch block logs it.
                    JObject jsoResu = (JObject)JsonConvert.DeserializeObject(strHtml);
                    // A "result" whose text starts with "{" after leading whitespace is logged as
                    // is. Any other result falls through to the status check, and a missing
                    // "result" key throws NullReferenceException here.
                    if (jsoResu["result"].ToString().TrimStart().StartsWith("{"))
                    {
                        MyDebug.debug(strLog + "person:" + jsoResu["result"].ToString());
                    }
                    else
                    {
                        // Status "0" is logged as "nothing", and any other status is logged as its
                        // own text; for example, status 3 is logged as "3".
                        if (jsoResu["status"].ToString() == "0")
                        {
                            resu = "nothing";
                        }
                        else
                        {
                            resu = jsoResu["status"].ToString();
                        }
                        MyDebug.debug(strLog + "person:" + resu);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catching here keeps network, parse and key errors from ending the thread-pool
                // thread.
                MyDebug.debug("TT拍照查询机器人人员异常,异常信息：" + ex.ToString());
            }
        }

        /// <summary>
        /// V8 handler that queues the ShenMa request. A missing, null or empty first argument is
        /// sent as "" rather than rejected.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void SetShenMaRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string strType = "";

            if (e.Arguments.Length > 0 && e.Arguments[0] != null)
            {
                if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    strType = e.Arguments[0].ToString();
                }
            }
            // Queuing returns at once, so the script gets no result from this call. Any outcome is
            // visible only in the debug log.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSetShenMaRobotPackageTypeData), strType);//启动线程处理事情
        }

        /// <summary>
        /// Same steps as the TT worker, except that the endpoint is a different fixed host plus
        /// SystemPara.ShenMa_URL and the empty-reply log text differs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynSetShenMaRobotPackageTypeData(object param)
        {
            string resu = "";
            try
            {
                wwHttp httpHandler;
                {
                    httpHandler = new wwHttp();
                    httpHandler.AddPostKey("username", SystemPara.GetUserId());
                    httpHandler.AddPostKey("no", param.ToString());

                    httpHandler.AddPostKey("token", SystemPara.GetToken());
                    httpHandler.AddPostKey("classid", Convert.ToInt32(SystemPara.ClazzId).ToString());
                }
                httpHandler.KeepAlive = true;
                var strHtml = httpHandler.GetUrl("http://shenma-server.example" + SystemPara.ShenMa_URL);
                //写入log信息
                string strLog = @"\tackphoto-" + SystemPara.GetUserId() + "-" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + ".log";
                if (strHtml.Length == 0)
                {
                    resu = "Unregistered";
                    MyDebug.debug(strLog + "查询深码机器人查询人员");
                }
                else
                {
                    strHtml = System.Text.RegularExpressions.Regex.Unescape(strHtml);
                    JObject jsoResu = (JObject)JsonConvert.DeserializeObject(strHtml);
                    // The same reply rules apply: a result starting with "{" is logged verbatim,
                    // and otherwise status "0" becomes "nothing".
                    if (jsoResu["result"].ToString().TrimStart().StartsWith("{"))
                    {
                        MyDebug.debug(strLog + "person:" + jsoResu["result"].ToString());
                    }
                    else
                    {
                        if (jsoResu["status"].ToString() == "0")
                        {
                            resu = "nothing";
                        }
                        else
                        {
                            resu = jsoResu["status"].ToString();
                        }
                        MyDebug.debug(strLog + "person:" + resu);
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("TT拍照查询机器人人员异常,异常信息：" + ex.ToString());
            }
        }

        /// <summary>
        /// 通知百度小程序语音功能
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void SetBDXiaoCXRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = "";
            // Only a first argument whose text is not empty is used, so a blank value from the
            // page is sent as "no" = "".
            if (e.Arguments.Length > 0 && e.Arguments[0] != null)
            {
                if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    param = e.Arguments[0].ToString();
                }
            }
            // The work runs on a thread-pool thread, so the script callback finishes before the
            // HTTP post completes.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSetBDXiaoCXRobotPackageTypeData), param);//启动线程处理事情
        }

        /// <summary>
        /// 开启线程通知百度小程序语音功能
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynSetBDXiaoCXRobotPackageTypeData(object param)
        {
            // Unlike the other two workers, this one sends the fields as a single compact JSON
            // body to SystemPara.WTBotUrl, passing 30000 as the third argument of SendHttpPost.
            string resu = "";
            try
            {

                JObject jsoParam = new JObject();
                jsoParam.Add("username", SystemPara.GetUserId());
                jsoParam.Add("no", param.ToString());
                jsoParam.Add("token", SystemPara.GetToken());
                jsoParam.Add("classid", Convert.ToInt32(SystemPara.ClazzId).ToString());

                // Formatting.None writes the object on one line without indentation, for example
                // {"username":"u1","no":"5","token":"t","classid":"2"}.
                var resultStr = HttpUtil.SendHttpPost(SystemPara.WTBotUrl, jsoParam.ToString(Formatting.None), 30000);

                //写入log信息
                string strLog = @"\tackphoto-" + SystemPara.GetUserId() + "-" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + ".log";
                // The reply string must be non-null here; a null reply would throw on Length and
                // be handled by the catch block.
                if (resultStr.Length == 0)
                {
                    resu = "Unregistered";
                    MyDebug.debug(strLog + " 通知百度小程序语音功能 result = ");
                }
                else
                {
                    resultStr = System.Text.RegularExpressions.Regex.Unescape(resultStr);
                    JObject jsoResu = (JObject)JsonConvert.DeserializeObject(resultStr);
                    // A result that is itself a JSON object is logged whole; any other result is
                    // reduced to the status rule below.
                    if (jsoResu["result"].ToString().TrimStart().StartsWith("{"))
                    {
                        MyDebug.debug(strLog + " 通知百度小程序语音功能 result = " + jsoResu["result"].ToString());
                    }
                    else
                    {
                        if (jsoResu["status"].ToString() == "0")
                        {
                            resu = "nothing";
                        }
                        else
                        {
                            resu = jsoResu["status"].ToString();
                        }
                        MyDebug.debug(strLog + " 通知百度小程序语音功能 result = " + resu);
                    }
                }
            }
            catch (Exception ex)
            {
                // The log prefix is rebuilt here because the one in the try block is out of scope.
                // Slashes in the culture-formatted local time are swapped for hyphens.
                string strLog = @"\tackphoto-" + SystemPara.GetUserId() + "-" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + ".log";
                MyDebug.debug(strLog + "通知百度小程序语音功能异常=========" + ex.ToString() + "+++++++++++");
            }
        }
    }
}
