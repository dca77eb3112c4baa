/*
 * Bridges page calls from an embedded Chromium view to local files and an HTTP backend, and
 * reports every outcome back to the page by running a named JavaScript function on pForm with a
 * JSON object holding code, msg and info. ImportToLearn reads a user-chosen JSON file on the UI
 * thread. GetOpenKeyword posts a workTable value taken from the page to SystemPara.WTBotUrl and
 * returns the array it gets back. GetPubCategories and GetPubCategoriesList hand their work to the
 * thread pool, so their page callback arrives later and from a worker thread.
 */
using System;
using System.Windows.Forms;
using Chromium;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using Newtonsoft.Json;

namespace ZalneZo
{
    partial class Keyword : JSObject
    {
        #region 专题词
        /// <summary>
        /// Shows a file picker and parses the chosen file as one JSON object, then sends it to the
        /// page through GetAreaResult with code true, or with code false, an empty info object and
        /// a message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ImportToLearn(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject data = new JObject();
            string message = "";
            OpenFileDialog ofdlg = new OpenFileDialog();
            ofdlg.Filter = "Json File(*.json)|*.json";

            // If the dialog is cancelled, the method returns before any callback, so the page
            // receives no result at all.
            bool bRet = ofdlg.ShowDialog() == DialogResult.OK;
            if (!bRet)
            {
                return;
            }

            string filename = ofdlg.FileName;
            string ext = Path.GetExtension(filename);
            FileStream fs = null;
            JObject root = new JObject();
            bool success = false;

            try
            {
                fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                // The extension check is exact and case-sensitive, so a file ending in ".JSON"
                // goes to the else branch and is rejected.
                if (ext == ".json")
                {
                    using (StreamReader sr = new StreamReader(filename))
                    using (JsonTextReader reader = new JsonTextReader(sr))
                    {
                        // success is set before parsing. If ReadFrom fails, or the cast fails
                        // because the top-level value is an array, the catch sets it back to false
                        // and root stays an empty object.
                        success = true;
                        root = (JObject)JToken.ReadFrom(reader);
                    }

                }
                else
                {
                    success = false;
                    message = "请选择文本格式文件(json)导入";
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(string.Format("导入文件失败 {0}", ex.Message));
                success = false;
                message = "导入文件失败";
            }
            finally
            {
                if (fs != null)
                    fs.Dispose();
            }

            try
            {
                data.Add("info", root);
                data.Add("code", success);
                data.Add("msg", message);

                // The operation log is written on every path that gets past the dialog, including
                // rejected and failed imports.
                OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.SIYOUZHISHIKU, "");

                pForm.ExecuteJavascript("GetAreaResult(" + data.ToString() + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug(string.Format("导入成功回调异常，ex:{0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Reads a JSON query string from the first page argument, posts its workTable to the
        /// "/key/import" endpoint and passes the returned info array to GetOpenKeywordResult.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GetOpenKeyword(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject data = new JObject();
            bool bRet = false;
            string message = "";
            JArray areaData = new JArray();

            string query = "";

            try
            {
                // With no usable argument, query stays empty and no JObject results from it, so
                // the workTable lookup throws and the catch sends the generic failure.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    query = e.Arguments[0].ToString();
                }

                JObject queryObject = (JObject)JsonConvert.DeserializeObject(query);
                // A query without a workTable property makes the indexer return null, so ToString
                // throws and the catch handles it.
                string wt = queryObject["workTable"].ToString();


                //构造json数据Post方法发起请求
                JObject requestJson = new JObject();
                requestJson.Add("workTable", wt);

                var wtBot = SystemPara.WTBotUrl + "/key/import";
                var json = JsonConvert.SerializeObject(requestJson, Formatting.None);
                var response = HttpUtil.SendHttpPost(wtBot, json, 30000);
                if (response.Length == 0)
                {
                    MyDebug.debug("请求返回为空");
                    message = "导入失败，请求返回为空";
                }
                else
                {
                    JObject returnJson = (JObject)JsonConvert.DeserializeObject(response);
                    // The code field is turned into text and then parsed as a boolean, so both a
                    // JSON true and the string "true" count as success.
                    if (Convert.ToBoolean(returnJson["code"].ToString()))
                    {
                        // The info value is serialized and parsed again, and the cast needs it to
                        // be an array. An object or null value here throws into the catch.
                        areaData = (JArray)JsonConvert.DeserializeObject(returnJson["info"].ToString());
                        bRet = true;
                    }
                    else
                    {
                        MyDebug.debug("请求失败：" + returnJson["msg"].ToString());
                        // Any backend message containing "权限" maps to the no-permission text.
                        // Every other failure gets the unlinked-workbench text.
                        if (returnJson["msg"].ToString().Contains("权限"))
                        {
                            message = "无查看权限";
                        }
                        else
                        {
                            message = "工作台未进行关联或权限已失效";
                        }
                    }
                }

                data.Add("code", bRet);
                data.Add("msg", message);
                data.Add("info", areaData);

                pForm.ExecuteJavascript("GetOpenKeywordResult(" + data.ToString() + ")");
            }
            catch (Exception err)
            {
                MyDebug.debug(err);
                // This failure object has no info key, unlike the normal result, so page code must
                // not assume info is present.
                pForm.ExecuteJavascript("GetOpenKeywordResult(" +
                    new JObject { ["code"] = false, ["msg"] = "导入失败，以查询码查询失败" } + ")");
            }
        }


        /// <summary>
        /// Returns at once and runs AsynGetPubCategories on a thread-pool thread, so the V8 handler
        /// does not block on the HTTP request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GetPubCategories(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetPubCategories), param);
        }

        /// <summary>
        /// Posts an empty request to the "/key/pubCategory" endpoint and maps the reply to code,
        /// msg and info using the same rules as GetOpenKeyword.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AsynGetPubCategories(object param)
        {
            JObject data = new JObject();
            JArray areaData = new JArray();
            string action = "";

            bool bRet = false;

            try
            {
                //构造json数据Post方法发起请求
                JObject requestJson = new JObject();
                var wtBot = SystemPara.WTBotUrl + "/key/pubCategory";

                // Serializing the empty JObject with Formatting.None gives the body "{}".
                var json = JsonConvert.SerializeObject(requestJson, Formatting.None);
                var response = HttpUtil.SendHttpPost(wtBot, json, 30000);
                if (response.Length == 0)
                {
                    MyDebug.debug("请求返回为空");
                    action = "导入失败，请求返回为空";
                }
                else
                {
                    JObject returnJson = (JObject)JsonConvert.DeserializeObject(response);
                    if (Convert.ToBoolean(returnJson["code"].ToString()))
                    {
                        areaData = (JArray)JsonConvert.DeserializeObject(returnJson["info"].ToString());
                        bRet = true;
                    }
                    else
                    {
                        MyDebug.debug("请求失败：" + returnJson["msg"].ToString());
                        if (returnJson["msg"].ToString().Contains("权限"))
                        {
                            action = "无查看权限";
                        }
                        else
                        {
                            action = "工作台未进行关联或权限已失效";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure caught here leaves action empty, so the page gets code false with a
                // blank msg and an empty info array.
                bRet = false;
                MyDebug.debug(string.Format("根据工作台查询发布类目失败，ex:{0}", ex.ToString()));
            }

            data.Add("code", bRet);
            data.Add("msg", action);
            data.Add("info", areaData);

            // The result goes to GetOpenKeywordResult, the same page function GetOpenKeyword uses,
            // so the page handles both replies in one handler.
            pForm.ExecuteJavascript("GetOpenKeywordResult(" + data.ToString() + ")");
        }
        #endregion

        #region 发布产权词功能

        /// <summary>
        /// Queues AsynGetPubCategoriesList on the thread pool with an empty string as its state and
        /// returns without waiting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GetPubCategoriesList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetPubCategoriesList), param);
        }

        #endregion

    }
}
