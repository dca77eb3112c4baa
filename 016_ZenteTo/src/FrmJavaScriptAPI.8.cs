/*
 * Handlers that the page's JavaScript calls to read shared settings, forward a JSON request to a
 * server and export search history to HTML files. Each handler returns a JObject whose
 * CallBackApiName names the JavaScript function to call back and whose CallBackArgs holds a
 * one-line JSON string with a status of ok or fail plus data or a msg. Values are read from the
 * static PublicData store, and the JSON payload from the page is expected at index 1 of the
 * argument list. Exceptions are caught, logged through Loger and reported as a fail status rather
 * than thrown back to the page.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZenteTo.Common;
using System.Threading;
using Net.HtmlUI;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Web.UI;
using ZenteTo.code;


namespace ZenteTo
{
    /// <summary>
    /// JS调用此类进行窗体操作
    /// </summary>
    partial class FrmJavaScriptAPI
    {
        public FrmJavaScriptAPI()
        {
            // This one wwHttp instance is used by SetReceiveKF, so the post keys and settings
            // applied there are set on this shared object.
            http = new wwHttp();
            SaveExcelFilePath = string.Empty;
        }

        /// <summary>
        /// 获取联系人
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        internal object GetFriends(List<string> args)
        {
            JObject call_json = new JObject();
            try
            {
                call_json["CallBackApiName"] = "GetFriendsOk";

                JObject data = new JObject();
                data["status"] = "ok";
                // The Friends value is passed through as a plain string here, while GetOperators
                // splits the same value on '|'.
                data["CallBackArgs"] = (string)PublicData.Friends;

                // JObject.ToString() produces indented JSON, so removing the "\r\n" breaks turns
                // the callback argument into a single line.
                call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
            }
            catch (Exception ex)
            {
                JObject data = new JObject();
                data["status"] = "fail";
                data["msg"] = "出错啦" + ex.Message;


                call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数

                Loger.ErrLog("获取联系人数据出错", ex.ToString());
            }
            return call_json;
        }
        
        /// <summary>
        /// 获取微博操作人员
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        internal object GetOperators(List<string> args)
        {
            JObject call_json = new JObject();
            try
            {
                call_json["CallBackApiName"] = "GetOperatorsOk";

                JObject data = new JObject();
                data["status"] = "ok";
                //如果设置过微博操作员，就返回操作员数组，如果没有设置过，就返回联系人数据
                if (string.IsNullOrEmpty((string)PublicData.Operators))
                {
                    // If no operators are stored, the fallback splits Friends on '|', so "a|b"
                    // becomes ["a","b"] and an empty Friends string yields an array holding one
                    // empty string.
                    JArray arr = new JArray();
                    foreach (string i in ((string)PublicData.Friends).Split('|'))
                    {
                        arr.Add(i);
                    }
                    data["CallBackArgs"] = arr;
                }
                else
                {
                    // Operators must hold JSON array text; anything else makes JArray.Parse throw,
                    // and the catch block then reports fail.
                    data["CallBackArgs"] = JArray.Parse((string)PublicData.Operators);
                }

                call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
            }
            catch (Exception ex)
            {
                JObject data = new JObject();
                data["status"] = "fail";
                data["msg"] = "出错啦" + ex.Message;

                call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数

                Loger.ErrLog("获取微博操作人出错", ex.ToString());
            }
            return call_json;
        }

        /// <summary>
        /// 设置未上线用户收到单微博的消息,转接到在线客服这里
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        internal object SetReceiveKF(List<string> args)
        {
            JObject call_json = new JObject();
            try
            {
                call_json["CallBackApiName"] = "SetReceiveKFOk";
                // The check runs before any request is built, so nothing is sent while
                // initialization is incomplete.
                if (!PublicData.Initcomplete)
                {
                    JObject data = new JObject();
                    data["status"] = "fail";
                    data["msg"] = "初始化失败";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
                    return call_json;
                }

                // args[1] must be a JSON object with a sina_uid key; if the key is missing, the
                // ToString call below throws and the catch block reports the fail.
                JObject args_json = JObject.Parse(args[1]);//接收到的参数 
                // Any user value sent by the page is overwritten with PublicData.LrID before the
                // payload goes to the server.
                args_json["user"] = (string)PublicData.LrID;

                string sina_uid = args_json["sina_uid"].ToString();//网站用户的id
                // sina_uid is moved out of the body and into the URL through the {0} placeholder
                // of SetReceiveKFAPI.
                args_json.Remove("sina_uid");//移除掉sina_uid,就是新浪用户的id
                //向服务器发送数据
                http.PostMode = 0;//注释掉的话，如果参数超过1024则会报错
                http.KeepAlive = false;
                http.Timeout = 90;
                http.AddPostKey("api", "");
                // The body is gzip-compressed with GzipHelper, and the response is decompressed
                // with the same helper on the next lines.
                http.AddPostKey("data", GzipHelper.GZipCompressString(args_json.ToString()));
                string jsonstr = http.GetUrl(string.Format((string)PublicData.SetReceiveKFAPI, sina_uid));
                jsonstr = GzipHelper.GZipDecompressString(jsonstr);

                // A non-empty server reply is handed to the callback as it is, without the status
                // wrapper; an empty reply is reported as a network failure.
                if (!string.IsNullOrEmpty(jsonstr))
                {
                    call_json["CallBackArgs"] = jsonstr;
                }
                else
                {
                    JObject data = new JObject();
                    data["status"] = "fail";
                    data["msg"] = "网络错误，请检查网络连接或者重新登陆";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
                }

            }
            catch (Exception ex)
            {
                JObject data = new JObject();
                data["status"] = "fail";
                data["msg"] = "异常";
                call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
                // Only ex.Message is logged here, unlike GetFriends, which logs the full
                // ex.ToString().
                Loger.ErrLog("设置未上线收到消息出错", ex.Message);
            }
            return call_json;
        }

        /// <summary>
        /// 获取历史记录的搜索参数
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        internal object GetHistoryArgs(List<string> args)
        {
            JObject call_json = new JObject();
            try
            {
                call_json["CallBackApiName"] = "GetHistoryArgsOk";
                // The stored search arguments are returned under CallBackArgs unchanged; a null
                // value gives the "no recent history" fail.
                if (PublicData.LastHistoryArgs != null)
                {
                    JObject data = new JObject();
                    data["status"] = "ok";
                    data["CallBackArgs"] = PublicData.LastHistoryArgs;
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
                }
                else
                {
                    JObject data = new JObject();
                    data["status"] = "fail";
                    data["msg"] = "没有最近历史记录";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
                }
            }
            catch (Exception ex)
            {
                JObject data = new JObject();
                data["status"] = "fail";
                data["msg"] = "异常";
                call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
                Loger.ErrLog("设置未上线收到消息出错", ex.Message);
            }
            return call_json;
        }

        /// <summary>
        /// 导出历史记录为网页
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        internal object ExportHtmlHistoryData(List<string> args)
        {
            JObject call_json = new JObject();
            // The callback name is set before the try block, so every return path, including the
            // catch, reports to ExportHtmlHistoryDataOk.
            call_json["CallBackApiName"] = "ExportHtmlHistoryDataOk";

            try
            {
                if (!PublicData.Initcomplete)
                {
                    JObject data = new JObject();
                    data["status"] = "fail";
                    data["msg"] = "初始化失败";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
                    return call_json;//返回给回调函数的参数
                }
                JObject argsObj = JObject.Parse(args[1]);
                JObject activeWeibo = null;
                //当网站用户id不为空的时候查找对应的网站
                if (!string.IsNullOrEmpty(argsObj["sina_uid"].ToString()))
                {
                    // The first ConfigWeibo entry whose sina_uid matches is used. An empty
                    // sina_uid skips this lookup, and the export then goes ahead with no entry.
                    JObject[] backArray = PublicData.ConfigWeibo.Where(i => i["sina_uid"].ToString() == argsObj["sina_uid"].ToString()).ToArray();
                    if (backArray != null && backArray.Length > 0)
                    {
                        activeWeibo = backArray[0];
                    }
                    // A uid with no matching entry, or with an empty sina_id, is logged with
                    // ConfigErrLog and rejected before any dialog opens.
                    if (activeWeibo == null || string.IsNullOrEmpty(ConvertTo.ToObjectString(activeWeibo["sina_id"])))
                    {
                        //目的是参数不对的话返回，不要真的去导出，方便调试
                        ConfigErrLog("ExportHtmlHistoryDataOk", argsObj.ToString());

                        JObject data = new JObject();
                        data["status"] = "fail";
                        data["msg"] = "参数不对";
                        call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
                        return call_json;//返回给回调函数的参数
                    }
                }
                string paramPath = string.Empty;
                // The proposed file name combines a yyyyMMddhhmmss timestamp with the entry's
                // sina_id, or "无网站" when no uid was given.
                paramPath = string.Format("##northwind_{0}####{1}##.html", DateTime.Now.ToString("yyyyMMddhhmmss"), 
                    activeWeibo == null?"无网站":ConvertTo.ToObjectString(activeWeibo["sina_id"]),"历史数据（微博状态： 所有  -  微信状态： 所有）");
                // The path is cleared first so that a path left over from an earlier export is not
                // taken as the user's choice.
                SaveHtmlFilePath = string.Empty;

                //打开导出html的选择对话框
                Thread thN = new Thread(new ParameterizedThreadStart(OpenSaveHtmlDialog));
                thN.IsBackground = true;
                // The save dialog runs on its own STA thread because Windows Forms common dialogs
                // need a single-threaded apartment. Join then blocks this call until the dialog
                // closes.
                thN.SetApartmentState(ApartmentState.STA);
                thN.Start(paramPath);
                thN.Join();

                // An empty path after Join means the dialog produced no file path, for example
                // because it was cancelled, so nothing is exported.
                if (string.IsNullOrEmpty(SaveHtmlFilePath))
                {
                    JObject data = new JObject();
                    data["status"] = "fail";
                    data["msg"] = "未选文件";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
                    return call_json;//返回给回调函数的参数
                }
                //导出页面
                double count = ConvertTo.ToDouble(argsObj["_total"]);
                double success = ConvertTo.ToDouble(argsObj["pagesize"]);
                // pages is the ceiling of _total divided by pagesize; for example, 45 rows at 20
                // per page gives 3 pages, and 0 rows gives 0 pages and the fail below.
                double pages = Math.Ceiling(count / success);
                if (pages == 0)
                {
                    JObject data = new JObject();
                    data["status"] = "fail";
                    data["msg"] = "搜索后没有数据";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
                    return call_json;//返回给回调函数的参数
                }

                // A single Export object receives every page in turn, so all pages go through the
                // same exporter built from this call's arguments.
                Export export = new Export(this, argsObj);
                for (int i = 1; i <= pages; i++)
                {
                    // For each page, the page number is written into the arguments and args[1] is
                    // replaced. GetHistoryList reads its query from that list, and the caller's
                    // list is changed as a result.
                    argsObj["page"] = i;
                    args[1] = argsObj.ToString(Formatting.None);
                    JObject resultObj = GetHistoryList(args);
                    export.ExportHtml(resultObj);
                }

                JObject data2 = new JObject();
                data2["status"] = "ok";
                data2["msg"] = "已导出";
                call_json["CallBackArgs"] = data2.ToString().Replace("\r\n", "");//返回给回调函数的参数

                try
                {
                    // The text before the first '.' of the chosen path is given a .js extension
                    // and opened through the shell. Any failure is ignored, so the ok result above
                    // still stands.
                    string path = SaveHtmlFilePath.Split('.')[0] + ".js";

                    System.Diagnostics.Process.Start(path);
                }
                catch (Exception)
                {

                }

            }
            catch (Exception ex)
            {
                // Errors from parsing, the history query or the export end up here; only the
                // message text is logged.
                JObject data = new JObject();
                data["status"] = "fail";
                data["msg"] = "异常";
                call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");//返回给回调函数的参数
                Loger.ErrLog("导出网页出错", ex.Message);
            }
            return call_json;//返回给回调函数的参数
        }



    }
}
