/*
 * Handles JavaScript calls from the embedded Chromium page that add, edit, delete and rename
 * public category speech entries. The add, delete and rename handlers check the first argument and
 * queue the work on the thread pool, so the HTTP call runs off the calling thread. Each worker
 * parses the JSON argument and builds a request with a tick timestamp. It posts the request to the
 * server and turns the reply into a Success/RtnMsg/RtnData object, which it passes to a script
 * function in the page's "main" frame. The edit handlers instead wrap the parsed argument in
 * helper objects and queue their Apply method onto the active form's thread.
 */
using System;
using Net.HtmlUI;
using System.Threading;
using System.Data.SQLite;
using System.Web;

using Microsoft.Win32;
using System.Windows.Forms;
using Chromium.Remote.Event;
using System.Diagnostics.Eventing.Reader;
using Chromium.Remote;
using NPOI.SS.UserModel;

using NPOI.XSSF.UserModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using NPOI.HSSF.UserModel;


using NPOI.SS.Formula;
using NPOI.SS.Formula.Functions;

namespace ZalneZo 
{
    partial class Keyword : JSObject 
    {
        #region 增加公共分类话术

        /// <summary>
        /// Called from the page. If the first argument is missing, null or an empty string, it
        /// returns at once, so no work is queued and the page gets no callback.
        /// </summary>
        private void AddPubCategoriesSpeech(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();

            }
            else
            {

                return;
            }

            // The raw JSON text is the work item's state and is parsed only on the pool thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynAddPubCategoriesSpeech), param);
        }

        private void AsynAddPubCategoriesSpeech(Object param)
        {
            JObject joReturn= null;
            JArray joData = null;
            string message;
            bool state;
            JObject joPara = null;
            JObject joRequest = null;
            string IDStr;
            string CategoryName, SystemCode ,Speech, Remark;
            string yPara;

            // With these defaults, a reply that fails or throws still reaches the page as Success
            // false with an empty array.
            joReturn = new JObject();
            joData = new JArray();
            message = "";
            state = false;
            joRequest = new JObject();

            // These parses and key lookups run before the try block, so errors here are not caught
            // by the handler below.
            joPara = JsonConvert.DeserializeObject<JObject>(param.ToString());

            CategoryName = joPara["CategoryName"].ToString();
            IDStr = joPara["ID"].ToString();
            SystemCode = joPara["SystemCode"].ToString();
            Speech = joPara["Speech"].ToString();
            Remark = joPara["Remark"].ToString();

            // Ticks counts 100-nanosecond intervals since 1 January of year 1 and is sent as a
            // decimal string; Source is always "PC".
            joRequest["Timestamp"] = DateTime.Now.Ticks.ToString();
            joRequest["CategoryName"] = CategoryName;
            joRequest["ID"] = IDStr;
            joRequest["SystemCode"] = SystemCode;
            joRequest["Speech"] = Speech;
            joRequest["Remark"] = Remark;
            joRequest["Source"] = "PC";

            yPara = JsonConvert.SerializeObject(joRequest, Newtonsoft.Json.Formatting.None);

            try
            {
                string msg = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/FatesAutoSell/CreatePubWordCategory", yPara, 30000);
                // An empty response body counts as a network failure. A non-empty body is treated
                // as JSON that carries Success, RtnMsg and RtnData.
                bool success = msg.Length != 0;

                if (success)
                {
                    JObject jo = (JObject)JsonConvert.DeserializeObject(msg);
                    // Success is read back from its string form, and Convert.ToBoolean accepts
                    // "True" or "false" in any letter case.
                    state = Convert.ToBoolean(jo["Success"].ToString());
                    if (!state)
                    {
                        MessageBox.Show("操作失败：" + jo["RtnMsg"].ToString());
                        // Only the exact server text for a login timeout maps to the re-login
                        // message. Any other failure gets the generic text, though the dialog
                        // above still shows the server's own message.
                        if (jo["RtnMsg"].ToString() == "登录超时")
                        {
                            message = "登录超时，请重新登录";
                        }
                        else
                        {
                            message = "更新公共分类话术失败";
                        }
                    }
                    else
                    {
                        // The cast needs RtnData to be a JSON array. An object or scalar throws an
                        // InvalidCastException, which the catch below handles.
                        joData = (JArray)JsonConvert.DeserializeObject(jo["RtnData"].ToString());
                    }

                }
                else
                {
                    MessageBox.Show("服务器繁忙，请稍后再试");
                    message = "网络请求失败";
                }
               

            }
            catch (Exception e)
            {
                // After any exception, message stays empty, so the page gets Success false with no
                // text, and the dialog shows the full exception.
                state = false;
                MessageBox.Show("+++ " + e.ToString());
            }

            joReturn["Success"] = state;
            joReturn["RtnMsg"] = message;
            // The result's JSON text is inserted directly into a DealwithParam(...) call in the
            // "main" frame, and pForm must be an HtmlUIForm for the cast to work.
            joReturn["RtnData"] = joData;

            ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main")
                .ExecuteJavascript("DealwithParam(" + (joReturn == null ? null : joReturn.ToString()) + ")");
        }
        #endregion


        #region 编辑公共分类话术

        private void EditPubCategoriesGeneralSpeech(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            // Unlike the add handler, this does not check the argument, so the first argument must
            // exist and hold a JSON object.
            JObject joPara = JsonConvert.DeserializeObject<JObject>(e.Arguments[0].ToString());
            objSynUp obj = new objSynUp();
            obj.Owner = this;
            obj.joPara = joPara;
            // BeginInvoke queues Apply on the thread that owns the active form and returns at
            // once. A form of this application must be active when the call arrives.
            Form.ActiveForm.BeginInvoke(new Action(obj.Apply));
            
        }

        private void EditPubCategoriesGeneralSpeechNew(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Same flow as the handler above, with objSynUpNew doing the work.
            JObject joPara = JsonConvert.DeserializeObject<JObject>(e.Arguments[0].ToString());
            objSynUpNew obj = new objSynUpNew();
            obj.Owner = this;
            obj.joPara = joPara;
            Form.ActiveForm.BeginInvoke(new Action(obj.Apply));
            
        }
        #endregion


        #region 删除公共分类话术

        /// <summary>
        /// Uses the same argument check as the add handler and returns silently on missing or empty
        /// input.
        /// </summary>
        private void DeletePubSiteCategoriesSpeech(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();
                
            }
            else
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynDeletePubSiteCategoriesSpeech), param);
        }

        private void AsynDeletePubSiteCategoriesSpeech(Object param)
        {
            JObject joReturn = null;
            JArray joData = null;
            string message;
            bool state;
            JObject joPara = null;
            JObject joRequest = null;
            string IDStr;
            string CategoryName;
            string yPara;

            joReturn = new JObject();
            joData = new JArray();
            message = "";
            state = false;
            joRequest = new JObject();

            joPara = JsonConvert.DeserializeObject<JObject>(param.ToString());

            // Only CategoryName and ID are read, so other keys in the payload are ignored.
            CategoryName = joPara["CategoryName"].ToString();
            IDStr = joPara["ID"].ToString();

            joRequest["Timestamp"] = DateTime.Now.Ticks.ToString();
            joRequest["CategoryName"] = CategoryName;
            joRequest["ID"] = IDStr;

            yPara = JsonConvert.SerializeObject(joRequest, Newtonsoft.Json.Formatting.None);

            try
            {
                string msg = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/FatesAutoSell/DeletePubCategory", yPara, 30000);
                bool success = msg.Length != 0;

                // 发送成功 1.记录失败,弹出提示  2.记录操作日志 
                if (success)
                {
                    JObject jo = (JObject)JsonConvert.DeserializeObject(msg);
                    // Reply handling matches the add worker, with a failure message specific to
                    // deletion.
                    state = Convert.ToBoolean(jo["Success"].ToString());
                    if (!state)
                    {
                        MessageBox.Show("操作失败：" + jo["RtnMsg"].ToString());
                        if (jo["RtnMsg"].ToString() == "登录超时")
                        {
                            message = "登录超时，请重新登录";
                        }
                        else
                        {
                            message = "删除公共分类话术失败";
                        }
                    }
                    else
                    {
                        joData = (JArray)JsonConvert.DeserializeObject(jo["RtnData"].ToString());
                    }

                } else
                {
                    MessageBox.Show("服务器繁忙，请稍后再试");
                    message = "网络请求失败";
                }

            }
            catch (Exception e)
            {
                state = false;
                MessageBox.Show("+++ " + e.ToString());
            }
            joReturn["Success"] = state;
            joReturn["RtnMsg"] = message;
            joReturn["RtnData"] = joData;

            // The delete is logged after every attempt, whether it succeeded or not, before the
            // result is passed to DealwithDeleteParam in the "main" frame.
            OperationLog.AddOperationLog(OperationType.SHANCHU, OperationContent.FENZHIHUASHU, "");

            ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main")
                .ExecuteJavascript("DealwithDeleteParam(" + (joReturn == null ? null : joReturn.ToString()) + ")");

        }
        #endregion
        #region 修改分类名称
        /// <summary>
        /// Rename entry point. It uses the same validation as add and delete, then hands the raw
        /// JSON to AsynChangePubCategories on the thread pool.
        /// </summary>
        private void ChangePubCategories(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();
                
            }
            else
            {
                  return;
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynChangePubCategories), param);
        }
        #endregion
    }
}
