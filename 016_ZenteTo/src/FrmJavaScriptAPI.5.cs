/*
 * Handles JavaScript-callable API requests for the form. Each public handler takes a string
 * argument list and returns a JObject whose "resultcode" is "0" and whose "retdata" holds a JSON
 * string; any failure is turned into an isSuccess "0" message rather than an exception.
 * WeiboAutoMsgFlagConfig posts a gzip-compressed request through the shared http object and, on
 * success, stores the caller's "st" on the matching cached Weibo config entry. GetQuickTalkData
 * reads a per-name CSV log from the local data folder, or fetches it through GetQuickTalkStream
 * when the file is missing, then parses it into a table with GetStreamData.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Net.HtmlUI;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using ZenteTo.Common;
using NPOI.SS.Converter;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XWPF.UserModel;
using NPOI.XSSF.UserModel;
namespace ZenteTo
{
    partial class FrmJavaScriptAPI
    {
        /// <summary>
        /// 获取微博自动化配置
        /// </summary>
        /// <param name="args"></param>
        public JObject WeiboAutoMsgFlagConfig(List<string> args)
        {
            JObject retData = new JObject();
            try
            {
                // args[1] must be a JSON object; a missing element or bad JSON lands in the catch
                // and returns the generic error.
                JObject jsessionmsg = JObject.Parse(args[1]);
                JObject data2 = new JObject();
                JObject sData2 = new JObject();
                // The request body copies lrid, hwphone, d2c and verSion to the top level and
                // nests userid under "sdata".
                data2["lrid"] = PublicData.LrID;
                data2["hwphone"] = jsessionmsg["hwphone"];
                data2["d2c"] = jsessionmsg["d2c"];
                data2["verSion"] = jsessionmsg["verSion"];
                sData2["userid"] = jsessionmsg["userid"];
                data2["sdata"] = sData2;
                ((wwHttp)http).PostMode = 0;
                ((wwHttp)http).KeepAlive = false;
                ((wwHttp)http).Timeout = 90;
                ((wwHttp)http).AddPostKey("json", "");
                ((wwHttp)http).AddPostKey("data", GzipHelper.GZipCompressString(data2.ToString()));

                // The URL template is filled with userid, and the reply is gzip text that must be
                // decompressed before use.
                string retStr = ((wwHttp)http).GetUrl(String.Format(PublicData.WeiboAutoMsgFlagConfig, jsessionmsg["userid"].ToString()));
                retStr = GzipHelper.GZipDecompressString(retStr);
                if (!String.IsNullOrEmpty(retStr))
                {
                    // On a non-empty reply the raw server text is passed through unchanged,
                    // whether or not the server reports success.
                    retData["resultcode"] = "0";
                    retData["retdata"] = retStr;
                    JObject sessionCache = JObject.Parse(retStr);
                    // A reply without "isSuccess" throws here and is reported as an interface
                    // error.
                    if (sessionCache["isSuccess"].ToString() == "1")
                    {
                        JObject g = null;
                        // Elements of PublicData.ConfigWeibo are JObject references, so setting
                        // "st" on g updates the cached entry itself; only the first entry with a
                        // matching userid is touched.
                        var jarray = PublicData.ConfigWeibo.Where(cw => cw["userid"].ToString() == jsessionmsg["userid"].ToString()).ToArray();
                        if (jarray != null && jarray.Length > 0)
                        {
                            g = jarray[0];
                        }
                        if (g != null && !string.IsNullOrEmpty(ConvertTo.ToObjectString(g["userid"])))
                        {
                            g["st"] = jsessionmsg["st"];
                        }
                    }
                }
                else
                {
                    JObject retData2 = new JObject();
                    retData2["isSuccess"] = "0";
                    retData2["errMsg"] = "解析出错";
                    retData["resultcode"] = "0";
                    // Removing "\r" leaves the indented JSON's "\n" line breaks in the string.
                    retData["retdata"] = retData2.ToString().Replace("\r", "");
                }
            }
            catch (Exception ex)
            {
                JObject retData2 = new JObject();
                retData2["isSuccess"] = "0";
                retData2["errMsg"] = "调用接口异常";
                retData["resultcode"] = "0";
                retData["retdata"] = retData2.ToString().Replace("\r", "");
                // Only the exception message is logged here, not the stack trace.
                Loger.ErrLog("WeiboAutoMsgFlagConfig", ex.Message);
            }
            return retData;
        }


        /// <summary>
        /// GetCustomerList
        /// </summary>
        public JObject GetCustomerList(List<string> args)
        {
            JObject retData = new JObject();
            try
            {
                var jarr = new JArray();
                //好友的名称需要
                string names = "小助手|" + PublicData.LoginName + "|" + PublicData.Friends;
                // Example: with LoginName "A" and Friends "B|A||C", the list becomes 小助手, A, B, C;
                // the empty piece is skipped and the second A is a duplicate.
                List<string> nameList = new List<string>();
                foreach (var name in names.Split('|'))
                {
                    if (string.IsNullOrEmpty(name)) continue;
                    if (nameList.Contains(name)) continue;
                    nameList.Add(name);
                    var item = new JObject();
                    item["gname"] = name;
                    jarr.Add(item);
                }
                JObject sData2 = new JObject();
                sData2["isSuccess"] = "1";
                sData2["username"] = PublicData.LoginName;
                sData2["userarr"] = jarr;
                retData["resultcode"] = "0";
                retData["retdata"] = sData2.ToString().Replace("\r", "");

            }
            catch (Exception ex)
            {
                JObject retData2 = new JObject();
                retData2["isSuccess"] = "0";
                retData2["errMsg"] = "调用接口异常";
                retData["resultcode"] = "0";
                // Unlike the other handlers, this error path strips "\n" as well as "\r".
                retData["retdata"] = retData2.ToString().Replace("\r", "").Replace("\n", "");
                Loger.ErrLog("GetCustomerList", ex.ToString());
            }
            return retData;
        }

        /// <summary>
        /// 判断是否有名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool HasFriendName(string name)
        {
            // The list is rebuilt from PublicData.Friends on every call, and the match is exact
            // and case-sensitive; an empty name never matches because empty pieces are skipped.
            List<string> nameList = new List<string>();
            var names = PublicData.Friends.Split('|');
            foreach (var it in names)
            {
                if (string.IsNullOrEmpty(it)) continue;
                nameList.Add(it);
            }
            return nameList.Contains(name);
        }
        /// <summary>
        /// GetQuickTalkData
        /// </summary>
        public JObject GetQuickTalkData(List<string> args)
        {
            JObject retData = new JObject();
            // Set before the try, so every path, including both catches, returns resultcode "0".
            retData["resultcode"] = "0";
            try
            {
                string lxzsName = "小助手";
                JObject TalkData = JObject.Parse(args[1]);
                string tempName = TalkData["name"].ToString();
                // An empty "name" falls back to the login name, so the user's own log is read.
                string name = (string.IsNullOrEmpty(tempName) ? PublicData.LoginName : tempName);
                // Example: LrID "7" and name "B" give <LrDataPath>/MsgRecLogsNew/7/7_B.csv; the
                // 小助手 name instead uses 7.csv with no suffix.
                string filepath = PublicData.LrDataPath + "/MsgRecLogsNew/" + PublicData.LrID + "/" + PublicData.LrID + "_" + name + ".csv";
                if (name.Equals(lxzsName))
                {
                    filepath = PublicData.LrDataPath + "/MsgRecLogsNew/" + PublicData.LrID + "/" + PublicData.LrID + ".csv";
                }
                string logDir = PublicData.LrDataPath + "/MsgRecLogsNew/" + PublicData.LrID + "/";
                // The name comes from the caller and can contain separators; the file must sit
                // directly inside logDir, or the request fails with 文件路径无效.
                if (!IsPathInFolder(logDir, filepath))
                {
                    throw new Exception("文件路径无效");
                }
                object dataReturn = null;
                if (!File.Exists(filepath))
                {
                    // The 小助手 log and friend chat logs are fetched through different server
                    // actions.
                    var action = name.Equals(lxzsName) ? "GetMsgLogsEveryday" : "GetChatMsgLogsEveryday";
                    System.IO.StreamReader sr = GetQuickTalkStream(filepath, action, name);
                    // The downloaded data is parsed and returned but is not written to filepath
                    // here.
                    dataReturn = GetStreamData(sr);
                    // The message to the main window runs on a background task and does not delay
                    // the response.
                    Task.Factory.StartNew(() =>
                    {
                        IntPtr intPtr = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                        ControlHelper.ChangeMSG(intPtr, 2, "");
                    });
                }
                else
                {
                    // GetStreamData closes this reader itself.
                    System.IO.StreamReader sr = System.IO.File.OpenText(filepath);
                    dataReturn = GetStreamData(sr);
                }
                // If GetStreamData returned null after a parse error, the serialized result is the
                // JSON null.
                string ss = JsonConvert.SerializeObject(dataReturn, PublicData.JsonSetting1).Replace("\r", "");
                retData["retdata"] = ss;
            }
            catch (FileNotFoundException)
            {
                // A missing file is reported as an empty script list and is not logged.
                JObject retData2 = new JObject();
                retData2["isSuccess"] = "0";
                retData2["errMsg"] = "消息话术为空";
                retData["retdata"] = retData2.ToString().Replace("\r", "");
            }
            catch (Exception ex)
            {
                JObject retData2 = new JObject();
                retData2["isSuccess"] = "0";
                retData2["errMsg"] = "消息话术异常";
                retData["retdata"] = retData2.ToString().Replace("\r", "");
                Loger.ErrLog("GetQuickTalkData", ex.ToString());
            }
            return retData;
        }

        /// <summary>
        /// Both paths are normalized with GetFullPath, and root gets a trailing separator so that a
        /// sibling folder such as "7x" cannot pass as "7".
        /// </summary>
        private static bool IsPathInFolder(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // The first test ignores case but the parent-folder comparison does not. Example: name
            // "../8/a" yields .../7/7_../8/a.csv, which starts with the root, but its parent is
            // .../7/7_../8/, so it is rejected.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                && Path.GetDirectoryName(full).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar == root;
        }

        static DataTable GetStreamData(StreamReader sr)
        {
            DataTable dt = null;
            try
            {
                dt = new DataTable();
                // All eight columns hold strings, including "type" when -1 is stored, and "col3"
                // is never filled.
                dt.Columns.Add(new DataColumn("time", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("name", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("type", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("col3", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("content", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("gname", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("whichlogs", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("otype", System.Type.GetType("System.String")));
                char sch = ' ';
                string str = null;
                while ((str = sr.ReadLine()) != null)
                {
                    // Lines are split on single spaces, so a field containing a space shifts every
                    // later field.
                    string[] tempass = str.Split(sch);
                    // A line with fewer than eight fields is skipped without notice.
                    if (tempass.Length > 7)
                    {
                        DataRow dr = dt.NewRow();
                        dr["time"] = tempass[0];
                        dr["name"] = tempass[1];
                        if (!("".Equals(tempass[2]))) dr["type"] = tempass[2];
                        else dr["type"] = -1;
                        if (!("".Equals(tempass[4]))) dr["content"] = tempass[4];
                        if (!("".Equals(tempass[5]))) dr["gname"] = tempass[5];
                        string id = Tools.XmlXBase64(tempass[6], "", "");
                        dr["whichlogs"] = tempass[6];
                        if (!("".Equals(tempass[7]))) dr["otype"] = tempass[7];
                        dt.Rows.Add(dr);
                    }
                }
                return dt;
            }
            catch (Exception)
            {
                // Any error discards the rows read so far and returns null rather than a partial
                // table.
                return null;
            }
            finally
            {
                // The reader is closed on every path, so callers must not use it afterwards.
                sr.Close();
            }
        }

        /// <summary>
        /// 取得快捷话术管理流
        /// </summary>
        /// <param name="action"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public System.IO.StreamReader GetQuickTalkStream(string filepath, String action, String name)
        {
            // A fresh local client is used here instead of the shared http field, with a two-unit
            // timeout.
            wwHttp http = new wwHttp();
            http.Timeout = 2;
            http.KeepAlive = true;
            http.AddPostKey("json", "");
            http.AddPostKey("sn", PublicData.SN);
            //请求url参数
            string[] urlRequest = new string[] { File.GetLastWriteTime(filepath).Ticks + "" , "&service=App.list.push"};
            // LrID must be at least three characters long, or Substring throws.
            string idPart = PublicData.LrID.Substring(3);
            string urlHead;
            if (!PublicData.Cdnhttp)
            {
                urlHead = "http://{0}";
            }
            else
            {
                // With CDN mode the HTTPS host is prefixed with the serial number.
                urlHead = "https://" + PublicData.SN + ".{0}";
            }
            string staticUrl = string.Format(urlHead + "{1}/live/WxService/{2}?t={3}&name={4}{5}", PublicData.Serverurl, idPart, action, urlRequest[0], name, "&service=App.list.push");
            StreamReader sr = http.GetUrlStream(staticUrl);
            if (sr == null)
            {
                throw new Exception("解析url出错");
            }
            // The server signals success through a "flag" response header that must be "1"; any
            // other value is placed in the exception text.
            string flag = http.Headers["flag"];
            if (flag != "1")
            {
                throw new Exception("获取数据失败：" + flag);
            }
            // The raw reader is passed to http.jieya_Stream with false, and the stream it returns
            // is wrapped in a new reader for GetStreamData.
            Stream st = http.jieya_Stream(sr, false);
            return new StreamReader(st);
        }

    }
}
