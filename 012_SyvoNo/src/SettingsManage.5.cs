using HistoryRecord.Common.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace SyvoNo
{
    public partial class SettingsManage
    {
        /// <summary>
        /// 设置页-接待域名URL
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject LRCAsyn_CustomerRecvDomain_GetData()
        {
            //域名
            StreamReader response_stream = null;
            JObject obj = new JObject();
            try
            {
                // Substring(0, 3) throws when SITEID has fewer than three characters, and that
                // exception ends in the catch with code 5.
                string sSiteID = (string)LRPara.SITEID;
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", LRPara.SN);
                http.AddPostKey("siteid", sSiteID.Substring(0, 3));
                //请求服务器
                response_stream = (StreamReader)http.GetUrlStream(LRPara.SWT_SERVER_HOST + "OC/loadsitessettings.aspx?guid=" + System.Guid.NewGuid().ToString());
                // On a transport failure the method returns code 3 with the fixed text "httperr"
                // before any header is read; the finally block still closes response_stream.
                if (http.Error)
                {
                    MyDeBug.debug("SettingsManage-LRCAsyn_CustomerRecvDomain_GetData:ErrorMsg=" + http.ErrorMsg);
                    obj["code"] = 3;
                    obj["msg"] = "httperr";
                    return obj;
                }
                //读取返回的数据
                string result = http.Headers["r"];
                // IndexOf(...) != 0 rejects any reply that does not begin with "load ok", so "load
                // ok 5" passes while "x load ok" gives code 4.
                if (result.IndexOf("load ok") != 0 || response_stream == null)
                {
                    obj["code"] = 4;
                    obj["msg"] = "nodata";
                    return obj;
                }
                // The response body goes through jieya_Stream and is read back line by line from
                // the returned MemoryStream.
                MemoryStream stream = (MemoryStream)http.jieya_Stream(response_stream, false);
                JArray arr = new JArray();
                JObject item = null;
                string strReadLine = string.Empty;
                char delimiter = ' ';
                StreamReader sr = new StreamReader(stream);
                while ((strReadLine = sr.ReadLine()) != null)
                {
                    // Splitting on a single space means a field cannot contain a space, and two
                    // adjacent spaces produce an empty field. For example, "7 a.com T ..." gives
                    // id "7" and domain "a.com".
                    string[] arrSubs = strReadLine.Split(delimiter);
                    // A line needs at least ten fields, indexes 0 to 9. Shorter lines are dropped
                    // without notice, and fields past index 9 are ignored.
                    if (arrSubs.Length > 9)
                    {
                        item = new JObject();
                        item["id"] = arrSubs[0].Trim();
                        item["domain"] = arrSubs[1].Trim();
                        item["window_title"] = arrSubs[2].Trim();
                        item["chatwin_log"] = arrSubs[3].Trim();
                        item["chatwin_long_link"] = arrSubs[4].Trim();
                        item["prologue0"] = arrSubs[5].Trim();
                        item["prologue1"] = arrSubs[6].Trim();
                        item["notewin_pls_fill"] = arrSubs[7].Trim();
                        item["notewin_prompt"] = arrSubs[8].Trim();
                        item["onames"] = arrSubs[9].Trim();
                        // Every loaded row starts with isShow set to true; nothing in the reply
                        // sets it.
                        item["isShow"] = true;
                        arr.Add(item);
                    }
                }
                sr.Close();
                stream.Close();
                // Success still returns code 0 with an empty "data" array when no line had ten
                // fields.
                obj["code"] = 0;
                obj["msg"] = "ok";
                obj["data"] = arr;
            }
            catch (Exception exc)
            {
                obj["code"] = 5;
                obj["msg"] = "error";
                MyDeBug.debug("SettingsManage-LRCAsyn_CustomerRecvDomain_GetData:" + exc.ToString());
            }
            finally
            {
                // Runs on every path, including the early returns for codes 3 and 4, so the
                // response reader is closed each time.
                if (response_stream != null)
                {
                    response_stream.Close();
                }
            }
            return obj;
        }
        /// <summary>
        /// 设置页-接待域名URL
        /// </summary>
        /// <param name="paramsData">以#分隔的域名设置项</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject LRCAsyn_CustomerRecvDomain_AddData(string paramsData)
        {
            JObject obj = new JObject();
            try
            {
                string sSiteID = (string)LRPara.SITEID;
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                char delimiter = ' ';
                // Only the first two '#'-separated parts are used. Fewer than two parts, or a null
                // paramsData, throws and gives code 5.
                string[] arrInfo = paramsData.Split('#');
                string sDesc;
                using (MemoryStream ms = new MemoryStream())
                {
                    using (StreamWriter fw = new StreamWriter(ms))
                    {
                        StringBuilder sbLog = new StringBuilder();
                        // The line has nine space-separated fields: arrInfo[0] at position 0,
                        // seven empty fields, then arrInfo[1] at position 8. For example,
                        // "a.com#x" becomes "a.com" followed by eight spaces and "x".
                        sbLog.Append(arrInfo[0]);
                        sbLog.AppendFormat("{0}{1}", delimiter, string.Empty);
                        sbLog.AppendFormat("{0}{1}", delimiter, string.Empty);
                        sbLog.AppendFormat("{0}{1}", delimiter, string.Empty);
                        sbLog.AppendFormat("{0}{1}", delimiter, string.Empty);
                        sbLog.AppendFormat("{0}{1}", delimiter, string.Empty);
                        sbLog.AppendFormat("{0}{1}", delimiter, string.Empty);
                        sbLog.AppendFormat("{0}{1}", delimiter, string.Empty);
                        sbLog.AppendFormat("{0}{1}", delimiter, arrInfo[1]);
                        // WriteLine adds a line break. Flush is needed before copying because
                        // StreamWriter buffers, and without it ms would still be empty when
                        // WriteTo runs.
                        fw.WriteLine(sbLog.ToString());
                        fw.Flush();
                        // The bytes are copied into a separate msPost that neither using block
                        // disposes, so it stays open for the request sent later by GetUrl, after
                        // ms and fw are gone.
                        MemoryStream msPost = new MemoryStream();
                        ms.WriteTo(msPost);
                        http.AddPostZipFile("ww", msPost);
                        http.AddPostKey("sn", LRPara.SN);
                        http.AddPostKey("siteid", sSiteID.Substring(0, 3));
                    }
                }
                sDesc = LRPara.SWT_SERVER_HOST + "OC/Addsitessettings.aspx";
                // The request is sent here, after every post key and the "ww" stream have been
                // added. Unlike load, the outcome is read only from headers.
                http.GetUrl(sDesc);
                if (http.Error)
                {
                    MyDeBug.debug("SettingsManage-LRCAsyn_CustomerRecvDomain_AddData:ErrorMsg=" + http.ErrorMsg);
                    obj["code"] = 3;
                    obj["msg"] = http.ErrorMsg;
                    return obj;
                }
                //读取返回的数据
                string r = http.Headers["r"];
                // Prefix checks map "add ok" to 0 and "add err0", "add err1" and "add err2" to 6,
                // 7 and 8. Any other reply gives 4.
                if (r.IndexOf("add ok") == 0)
                {
                    obj["code"] = 0;
                    obj["msg"] = "";
                }
                else
                {
                    if (r.IndexOf("add err0") == 0)
                    {
                        obj["code"] = 6;
                        obj["msg"] = "add err0";
                    }
                    else if (r.IndexOf("add err1") == 0)
                    {
                        obj["code"] = 7;
                        obj["msg"] = "add err1";
                    }
                    else if (r.IndexOf("add err2") == 0)
                    {
                        obj["code"] = 8;
                        obj["msg"] = "add err2";
                    }
                    else
                    {
                        obj["code"] = 4;
                        obj["msg"] = "error";
                    }
                    // The raw "r" header is logged for every reply that is not "add ok", including
                    // the known err0 to err2 cases.
                    MyDeBug.debug("SettingsManage-LRCAsyn_CustomerRecvDomain_AddData:r=" + r);
                }
            }
            catch (Exception exc)
            {
                obj["code"] = 5;
                obj["msg"] = "error";
                MyDeBug.debug("SettingsManage-LRCAsyn_CustomerRecvDomain_AddData:" + exc.ToString());
            }
            return obj;
        }
        /// <summary>
        /// 设置页-接待域名URL
        /// </summary>
        /// <param name="paramsData">id</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject LRCAsyn_CustomerRecvDomain_DeleteData(string paramsData)
        {
            JObject obj = new JObject();
            try
            {
                string sSiteID = (string)LRPara.SITEID;
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", LRPara.SN);
                http.AddPostKey("siteid", sSiteID.Substring(0, 3));
                // paramsData is posted as the "id" value exactly as received; the method does not
                // check it here.
                http.AddPostKey("id", paramsData);
                http.GetUrl(LRPara.SWT_SERVER_HOST + "OC/Delsitessettings.aspx");
                if (http.Error)
                {
                    MyDeBug.debug("SettingsManage-LRCAsyn_CustomerRecvDomain_DeleteData:ErrorMsg=" + http.ErrorMsg);
                    obj["code"] = 3;
                    obj["msg"] = http.ErrorMsg;
                    return obj;
                }
                //读取返回的数据
                string result = http.Headers["r"];
                // Only a reply starting with "del ok" counts as success; everything else returns
                // code 4 and logs the header.
                if (result.IndexOf("del ok") == 0)
                {
                    obj["code"] = 0;
                    obj["msg"] = "";
                }
                else
                {
                    obj["code"] = 4;
                    obj["msg"] = "error";
                    MyDeBug.debug("SettingsManage-LRCAsyn_CustomerRecvDomain_DeleteData:r=" + result);
                }
            }
            catch (Exception exc)
            {
                obj["code"] = 5;
                obj["msg"] = "error";
                MyDeBug.debug("SettingsManage-LRCAsyn_CustomerRecvDomain_DeleteData:" + exc.ToString());
            }
            return obj;
        }
        /// <summary>
        /// 设置页-接待域名URL
        /// </summary>
        /// <param name="paramsData">以#分隔的域名设置项</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject LRCAsyn_CustomerRecvDomain_UpdateData(string paramsData)
        {
            // This line sits outside the try, so an exception from the string cast here reaches
            // the caller instead of becoming code 5. The Substring call on it is made later inside
            // the try.
            string sSiteID = (string)LRPara.SITEID;
            JObject obj = new JObject();
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                char delimiter = ' ';
                // Indexes 0 to 9 are all read, so paramsData needs at least ten '#'-separated
                // parts or the method returns code 5.
                string[] arrInfo = paramsData.Split('#');
                string sDesc;
                using (MemoryStream ms = new MemoryStream())
                {
                    using (StreamWriter fw = new StreamWriter(ms))
                    {
                        StringBuilder sbLog = new StringBuilder();
                        // The parts are reordered into ten fields:
                        // [1],[3],[4],[5],[6],[7],[8],[9],[2],[0]. For example,
                        // "a#b#c#d#e#f#g#h#i#j" is sent as "b d e f g h i j c a". A part that
                        // contains a space would add extra fields to the line.
                        sbLog.Append(arrInfo[1]);
                        sbLog.AppendFormat("{0}{1}", delimiter, arrInfo[3]);
                        sbLog.AppendFormat("{0}{1}", delimiter, arrInfo[4]);
                        sbLog.AppendFormat("{0}{1}", delimiter, arrInfo[5]);
                        sbLog.AppendFormat("{0}{1}", delimiter, arrInfo[6]);
                        sbLog.AppendFormat("{0}{1}", delimiter, arrInfo[7]);
                        sbLog.AppendFormat("{0}{1}", delimiter, arrInfo[8]);
                        sbLog.AppendFormat("{0}{1}", delimiter, arrInfo[9]);
                        sbLog.AppendFormat("{0}{1}", delimiter, arrInfo[2]);
                        sbLog.AppendFormat("{0}{1}", delimiter, arrInfo[0]);
                        fw.WriteLine(sbLog.ToString());
                        // As in add, the writer is flushed so that ms holds the line before it is
                        // copied into msPost.
                        fw.Flush();
                        MemoryStream msPost = new MemoryStream();
                        ms.WriteTo(msPost);
                        http.AddPostZipFile("ww", msPost);
                        http.AddPostKey("sn", LRPara.SN);
                        http.AddPostKey("siteid", sSiteID.Substring(0, 3));
                    }
                }
                sDesc = LRPara.SWT_SERVER_HOST + "OC/Editsitessettings.aspx";
                http.GetUrl(sDesc);
                if (http.Error)
                {
                    MyDeBug.debug("SettingsManage-LRCAsyn_CustomerRecvDomain_UpdateData:ErrorMsg=" + http.ErrorMsg);
                    obj["code"] = 3;
                    obj["msg"] = http.ErrorMsg;
                    return obj;
                }
                //读取返回的数据
                string r = http.Headers["r"];
                // Only a reply starting with "edit ok" is a success. There are no finer error
                // codes here, so every other reply returns code 4 with the header logged.
                if (r.IndexOf("edit ok") == 0)
                {
                    obj["code"] = 0;
                    obj["msg"] = "";
                }
                else
                {
                    obj["code"] = 4;
                    obj["msg"] = "error";
                    MyDeBug.debug("SettingsManage-LRCAsyn_CustomerRecvDomain_UpdateData:r=" + r);
                }
            }
            catch (Exception exc)
            {
                obj["code"] = 5;
                obj["msg"] = "error";
                MyDeBug.debug("SettingsManage-LRCAsyn_CustomerRecvDomain_UpdateData:" + exc.ToString());
            }
            return obj;
        }
    }
}
