/*
 * AddressDoval keeps a local address/IP record store (Address) in step with the server page
 * OC/IPUser.aspx. It queries the store directly, exports it to a spreadsheet, or posts
 * load/add/edit/del requests and mirrors the server's answer into the store.
 * SysGetConfigAddressAmendment loads or saves the single "reloacation_share" site setting through
 * the SiteSetting pages and returns a nested JSON callback string. SysGetQuickReply passes a
 * quick-reply fetch request to another process through SendProcessMessage. All three read the
 * shared LRPara values (SITEID, SN, USERID, SWT_SERVER_HOST), and each method builds its own
 * wwHttp handler per call.
 */
using HistoryRecord.Common.Http;
using NPOIHelper = ObviNor.Common.NPOIHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Windows.Forms;

namespace SyvoNo
{
    internal partial class FrmJSAPI_Sys
    {

        #region 地址库详情
        /// <summary>
        /// 地址库详情
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public JObject AddressDoval(string type, string language, string tbSearch, object[] jn)
        {
            JObject jo = new JObject();
            // Declared outside the try so the finally block can close whichever reader the request
            // loop last received.
            StreamReader sr = null;
            try
            {
                // There is no return in this branch or the "localload" branch, so control falls
                // through to the server request below with act set to this type.
                if (type.Equals("pageload"))
                {
                    JArray ja = new JArray();
                    int recordCount = 0;
                    // jn[0] and jn[1] must parse as integers and jn[2] and jn[3] are passed as
                    // strings. The export call passes an ORDER BY clause in the last position, so
                    // that argument carries ordering text.
                    ja = Address.SearchData(int.Parse(jn[0].ToString()), int.Parse(jn[1].ToString()), ref recordCount, jn[2].ToString(), jn[3].ToString());
                }
                if (type.Equals("localload"))
                {
                    JArray ja = new JArray();
                    int recordCount = 0;
                    ja = Address.SearchData(int.Parse(jn[0].ToString()), int.Parse(jn[1].ToString()), ref recordCount, jn[2].ToString(), jn[3].ToString());
                }
                if (type.Equals("export"))
                {
                    // In export, jn[0] is the target file path. The store is read with 0, 0, an
                    // empty string and "ORDER BY lng DESC", so the export ignores the caller's
                    // other arguments.
                    string filename = jn[0].ToString();
                    JArray ja = new JArray();
                    int recordCount = 0;
                    ja = Address.SearchData(0, 0, ref recordCount, "", " ORDER BY lng DESC ");
                    NPOIHelper excel = new NPOIHelper();
                    excel.SaveFile = filename;
                    int count = 0;
                    // The header row renames the first two columns: "ip3".Replace("3","1") gives
                    // "ip1" and "ip4" becomes "ip2". The other names contain no 3 or 4 and stay
                    // unchanged.
                    string[] collumName = new string[] { "ip3", "ip4", "ipfrom1", "ipfrom2", "lng", "oname", "oip", "oipfrom" };
                    for (int i = 0; i < collumName.Length; i++)
                    {
                        excel.WriteToCell("sheet1", 0, i, collumName[i].Replace("3", "1").Replace("4", "2"));
                    }
                    excel.SetDefaultColumnWidth("sheet1", 15);
                    // Data rows start at row 1 because row 0 holds the headers. Each record must
                    // carry all eight keys; a missing key makes jt[key] null, and the ToString
                    // call then throws into the outer catch.
                    foreach (JToken jt in ja)
                    {
                        excel.WriteToCell("sheet1", count + 1, 0, jt["ip3"].ToString());
                        excel.WriteToCell("sheet1", count + 1, 1, jt["ip4"].ToString());
                        excel.WriteToCell("sheet1", count + 1, 2, jt["ipfrom1"].ToString());
                        excel.WriteToCell("sheet1", count + 1, 3, jt["ipfrom2"].ToString());
                        excel.WriteToCell("sheet1", count + 1, 4, jt["lng"].ToString());
                        excel.WriteToCell("sheet1", count + 1, 5, jt["oname"].ToString());
                        excel.WriteToCell("sheet1", count + 1, 6, jt["oip"].ToString());
                        excel.WriteToCell("sheet1", count + 1, 7, jt["oipfrom"].ToString());
                        count++;
                    }
                    // A save failure is logged and reported as success false. Either way export
                    // returns here, so it never reaches the network code.
                    try
                    {
                        excel.SaveAsFile();
                        jo.Add("success", true);
                    }
                    catch (Exception ex)
                    {
                        jo.Add("success", false);
                        MyDeBug.debug("FrmJSAPI_Sys-AddressDoval:" + ex);
                    }
                    return jo;
                }
                // Everything below handles the server-backed types. Any other type string is still
                // posted as act and then checked only for an "ok" response header.
                wwHttp lRNetWorkHandler = null;
                lRNetWorkHandler = new wwHttp();
                lRNetWorkHandler.PostMode = 2;
                lRNetWorkHandler.KeepAlive = true;
                int j = 0;
                // The loop makes at most three attempts. With three failures in a row, j becomes
                // 1, 2 and then 3; at 3 the condition j < 3 fails, so the loop breaks while Error
                // is still set.
                while (true)
                {
                    // A RESET key is posted only from the second attempt on, before the fields are
                    // added again on the same handler.
                    if (j > 0) lRNetWorkHandler.AddPostKey("RESET", "");
                    string SITEID = string.Empty;
                    // The first three characters of SITEID are dropped. A non-empty SITEID shorter
                    // than three characters makes Substring throw into the outer catch.
                    if (LRPara.SITEID != "") SITEID = ((string)LRPara.SITEID).Substring(3);
                    lRNetWorkHandler.AddPostKey("siteid", SITEID);
                    lRNetWorkHandler.AddPostKey("sn", LRPara.SN);
                    lRNetWorkHandler.AddPostKey("act", type);
                    if (type.Equals("load"))
                    {
                        // Load sends the highest tick held in the local store.
                        long ltick = Address.GetMaxTicks();
                        lRNetWorkHandler.AddPostKey("tick", ltick.ToString());
                    }
                    else if (type.Equals("add"))
                    {
                        lRNetWorkHandler.AddPostKey("oname", LRPara.USERID);
                        // The five add fields are joined with single spaces. jn[2] to jn[4] are
                        // URL-encoded, so any spaces inside them become '+' and cannot be read as
                        // separators; jn[0] and jn[1] are only trimmed. The text is compressed and
                        // attached as the file part "ww".
                        MemoryStream ms = new MemoryStream();
                        StreamWriter sw = new StreamWriter(ms);
                        char tt = ' ';
                        string text = jn[0].ToString().Trim() + tt.ToString() +
                            jn[1].ToString().Trim() + tt.ToString() +
                            HttpUtility.UrlEncode(jn[2].ToString()) + tt.ToString() +
                            HttpUtility.UrlEncode(jn[3].ToString()) + tt.ToString() +
                            HttpUtility.UrlEncode(jn[4].ToString());
                        sw.Write(text);
                        sw.Flush();
                        MemoryStream o = new MemoryStream();
                        ZipClass.CompressStream(ms, o);
                        lRNetWorkHandler.AddPostZipFile("ww", o);
                    }
                    else if (type.Equals("edit"))
                    {
                        lRNetWorkHandler.AddPostKey("oname", LRPara.USERID);
                        MemoryStream ms = new MemoryStream();
                        StreamWriter sw = new StreamWriter(ms);
                        char tt = ' ';
                        // Edit sends seven space-separated fields. jn[0] must be numeric because
                        // it is round-tripped through Convert.ToInt32; jn[3] and jn[4] are
                        // URL-encoded, and jn[5] and jn[6] are sent as given.
                        string text = Convert.ToInt32(jn[0].ToString()).ToString() + tt.ToString() +
                            jn[1].ToString().Trim() + tt.ToString() +
                            jn[2].ToString().Trim() + tt.ToString() +
                            HttpUtility.UrlEncode(jn[3].ToString()) + tt.ToString() +
                            HttpUtility.UrlEncode(jn[4].ToString()) + tt.ToString() +
                            jn[5].ToString() + tt.ToString() +
                            jn[6].ToString();
                        sw.Write(text);
                        sw.Flush();
                        MemoryStream o = new MemoryStream();
                        ZipClass.CompressStream(ms, o);
                        lRNetWorkHandler.AddPostZipFile("ww", o);
                    }
                    else if (type.Equals("del"))
                    {
                        // Delete posts jn[0] as "id" and jn[1] as "state". The same two values are
                        // later read as the old and new status passed to DelRecord.
                        lRNetWorkHandler.AddPostKey("id", jn[0].ToString());
                        lRNetWorkHandler.AddPostKey("state", jn[1].ToString());
                    }

                    string url = (string)LRPara.SWT_SERVER_HOST + "OC/IPUser.aspx";
                    sr = (StreamReader)lRNetWorkHandler.GetUrlStream(url + CommonClass.CdnQuery());
                    if (lRNetWorkHandler.Error)
                    {
                        j++;
                        if (j < 3) continue;
                    }
                    break;
                }
                // This header comes from the last attempt only. For load it is the sole result
                // code; for other types it is checked first and then replaced by the body's "r".
                string r = lRNetWorkHandler.Headers["r"];
                if (!type.Equals("load"))
                {
                    // Non-load responses are read as lines of the form key|value, with the value
                    // URL-decoded. Only the first occurrence of a key is kept, so a body line
                    // "r|ok" sets headers["r"] to "ok". Lines without a '|' are ignored.
                    Hashtable headers = new Hashtable();
                    long length = lRNetWorkHandler.ContentLength;
                    if (sr != null && length > 0)
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            string[] rs = line.Split('|');
                            if (rs.Length >= 2 && !headers.ContainsKey(rs[0])) headers.Add(rs[0], HttpUtility.UrlDecode(rs[1]));
                        }
                    }
                    if (type.Equals("add"))
                    {
                        if (!string.IsNullOrWhiteSpace(r))
                        {
                            if (r.IndexOf("err") > -1)
                            {
                                jo.Add("success", false);
                            }
                        }
                        r = headers["r"] as string;
                        if (r == "err")
                        {
                            jo.Add("success", false);
                        }
                        // The body's "r" is read as the record status and "t" as the record id.
                        // Both are written to the local store together with the five caller fields
                        // and the current USERID.
                        int status = Convert.ToInt32(r);
                        long id = Convert.ToInt64(headers["t"]);
                        if (Address.AddRecord(status, jn[0].ToString(), jn[1].ToString(), jn[2].ToString(), jn[3].ToString(), id, jn[4].ToString(), LRPara.USERID))
                        {
                            jo.Add("success", true);
                        }
                        else
                        {
                            jo.Add("success", false);
                        }
                    }
                    else if (type.Equals("edit"))
                    {
                        if (!string.IsNullOrWhiteSpace(r))
                        {
                            if (r.IndexOf("err") > -1)
                            {
                                jo.Add("success", false);
                            }
                        }
                        r = headers["r"] as string;
                        if (r == "err")
                        {
                            jo.Add("success", false);
                        }
                        // The local record is changed only when the body reports "ok". The id
                        // comes from the body's "t" and the status values from jn[0] and jn[5].
                        if (r == "ok")
                        {
                            long id = Convert.ToInt64(headers["t"]);
                            int status = Convert.ToInt32(jn[0]);
                            string ip3 = jn[1].ToString();
                            string ip4 = jn[2].ToString();
                            string ipfrom = jn[3].ToString();
                            string oname = jn[4].ToString();
                            int statusbackup = Convert.ToInt32(jn[5]);
                            string oipfrom = jn[6].ToString();
                            if (Address.EditRecord(status, ip3, ip4, ipfrom, oname, id, statusbackup, oipfrom, LRPara.USERID))
                            {
                                jo.Add("success", true);
                            }
                            else
                            {
                                jo.Add("success", false);
                            }
                        }
                        else
                        {
                            jo.Add("success", false);
                        }
                    }
                    else if (type.Equals("del"))
                    {
                        if (!string.IsNullOrWhiteSpace(r))
                        {
                            if (r.IndexOf("err") > -1)
                            {
                                jo.Add("success", false);
                            }
                        }
                        r = headers["r"] as string;
                        if (r == "err")
                        {
                            jo.Add("success", false);
                        }
                        if (r == "ok")
                        {
                            // The server-assigned id from "t" identifies the local row whose
                            // status moves from jn[0] to jn[1].
                            long id = Convert.ToInt64(headers["t"]);
                            int oldstatus = Convert.ToInt32(jn[0]);
                            int newstatus = Convert.ToInt32(jn[1]);
                            if (Address.DelRecord(oldstatus, newstatus, id))
                            {
                                jo.Add("success", true);
                            }
                            else
                            {
                                jo.Add("success", false);
                            }
                        }
                        else
                        {
                            jo.Add("success", false);
                        }
                    }
                }
                // From here r is the response header for load and the body's "r" for the other
                // types.
                if (string.IsNullOrWhiteSpace(r))
                {
                    jo.Add("success", false);
                }
                if (r == "ok")
                {
                    MemoryStream ms = null;
                    long length = lRNetWorkHandler.ContentLength;
                    // The raw body is copied in 1024-byte chunks into an array sized by
                    // ContentLength, advancing offset by each read's size. The resulting stream is
                    // used only by the load branch.
                    if (sr != null && length > 0)
                    {
                        byte[] bytes = new byte[length];
                        long read = 1024;
                        byte[] bts = new byte[read];
                        long size = 1;
                        long offset = 0;
                        while (size > 0)
                        {
                            size = sr.BaseStream.Read(bts, 0, (int)read);
                            if (size > 0)
                            {
                                Array.Copy(bts, 0L, bytes, offset, size);
                                offset = offset + size;
                            }
                        }
                        // The reader is closed and set to null here so the finally block does not
                        // close it a second time.
                        sr.Close();
                        sr = null;
                        ms = new MemoryStream(bytes);
                        ms.Position = 0;
                    }

                    if (type.Equals("load"))
                    {
                        if (ms != null)
                        {
                            // The downloaded data is merged into the store first, and only then is
                            // the store queried with the caller's four arguments. If SaveData
                            // returns false, no result keys are added.
                            if (Address.SaveData(ms))
                            {
                                int recordCount = 0;
                                JArray ja = new JArray();
                                ja = Address.SearchData(int.Parse(jn[0].ToString()), int.Parse(jn[1].ToString()), ref recordCount, jn[2].ToString(), jn[3].ToString());
                                jo.Add("data", ja);
                                jo.Add("recordcount", int.Parse(recordCount.ToString()));
                                jo.Add("success", true);
                            }
                            ms.Close();
                        }
                        else
                        {
                            // When the server says "ok" but sends no body, the current local data
                            // is returned unchanged as a successful result.
                            int recordCount = 0;
                            JArray ja = new JArray();
                            ja = Address.SearchData(int.Parse(jn[0].ToString()), int.Parse(jn[1].ToString()), ref recordCount, jn[2].ToString(), jn[3].ToString());
                            jo.Add("data", ja);
                            jo.Add("recordcount", int.Parse(recordCount.ToString()));
                            jo.Add("success", true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged. The JObject is still returned, holding whatever keys
                // were added before the failure.
                MyDeBug.debug("FrmJSAPI_Sys-bgw_DoWork:" + ex);
                jo.Add("scuess", false);
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
            }
            return jo;
        }
        #endregion

        #region 获取与设置SiteSetting1
        /// <summary>
        /// 获取客服地址修改记录
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string SysGetConfigAddressAmendment(List<string> args)
        {
            JObject jcallback = new JObject();
            JObject jret = new JObject();
            StreamReader sr = null;
            Hashtable hash = new Hashtable();
            string err = "";
            try
            {
                // Only args[1] is read. It must be a JSON object with string "action" and
                // "reloacation_share" properties, or the cast or lookup throws into the outer
                // catch.
                JObject jobj = JObject.Parse(args[1]);

                string action = ((JValue)jobj["action"]).ToString();
                string reloacation_share = ((JValue)jobj["reloacation_share"]).ToString();

                // The hash lists the setting names this call handles. Load posts each name with an
                // empty value, save posts it with its value, and the load response is filtered by
                // these names.
                hash.Add("reloacation_share", reloacation_share);


                wwHttp lRNetWorkHandler = new wwHttp();
                lRNetWorkHandler.PostMode = 2;
                lRNetWorkHandler.KeepAlive = true;
                lRNetWorkHandler.AddPostKey("sn", LRPara.SN);
                string SITEID = string.Empty;
                // Remove(0, 3) drops the first three characters, the same trimming that
                // AddressDoval applies to SITEID.
                if ((string)LRPara.SITEID != "") SITEID = ((string)LRPara.SITEID).Remove(0, 3);
                if (action.StartsWith("load"))
                {

                    foreach (DictionaryEntry d in hash)
                    {
                        lRNetWorkHandler.AddPostKey(d.Key.ToString(), "");
                    }
                    // Load reads from SiteSetting1.aspx and keeps the response stream in sr for
                    // decoding below.
                    sr = (StreamReader)lRNetWorkHandler.GetUrlStream((string)LRPara.SWT_SERVER_HOST + "oc/SiteSetting1.aspx" + CommonClass.CdnQuery() + "siteid=" + SITEID + "&act=load");
                    if (lRNetWorkHandler.Error)
                    {
                        err = lRNetWorkHandler.Error.ToString();
                        jret.Add("success", false);
                    }
                }
                else if (action.StartsWith("save"))
                {
                    foreach (DictionaryEntry d in hash)
                    {
                        lRNetWorkHandler.AddPostKey(d.Key.ToString(), (string)d.Value.ToString());
                    }
                    // Save posts to SiteSetting.aspx with act "save chatwin" and keeps no stream;
                    // only the "r" header is checked afterwards.
                    lRNetWorkHandler.GetUrl((string)LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx" + CommonClass.CdnQuery() + "siteid=" + SITEID + "&act=save chatwin");
                }
                if (lRNetWorkHandler.Error)
                {
                    err = lRNetWorkHandler.Error.ToString();
                    jret.Add("success", false);
                }
                // The "r" header picks the outcome: "load ok" parses the body, "ok" confirms a
                // save, and anything else selects the error callback.
                string r = lRNetWorkHandler.Headers["r"];
                if (r == "load ok")
                {
                    // An empty body leaves jret without a success flag and jcallback without a
                    // method.
                    MemoryStream ms = lRNetWorkHandler.jieya_Stream(sr, false);
                    if (ms.Length > 0)
                    {
                        StreamReader sr1 = new StreamReader(ms);
                        string s;
                        char tt = ' ';
                        JArray ja = new JArray();
                        try
                        {
                            while ((s = sr1.ReadLine()) != null)
                            {
                                // Each line is split on a space into key and value, and the value
                                // is URL-decoded twice. For example, "%2520" becomes "%20" and
                                // then a space. A matching line without a space makes rs[1] throw,
                                // which is reported as success false.
                                string[] rs = s.Split(tt);
                                if (hash.ContainsKey(rs[0]))
                                {
                                    ja.Add(HttpUtility.UrlDecode(HttpUtility.UrlDecode(rs[1])));
                                }

                            }
                            jret.Add("data", ja);
                            jret.Add("success", true);
                            jcallback.Add("method", "SysGetConfigAddressAmendmentCallBack");
                        }
                        catch (Exception ex)
                        {
                            jret.Add("success", false);
                            MyDeBug.debug("FrmJSAPI_Sys_SysGetConfigAddressAmendment:" + ex.ToString());
                        }

                    }
                }
                else if (r == "ok")
                {
                    jret.Add("success", true);
                    jcallback.Add("method", "SysSetConfigAddressAmendmentCallBack");
                }
                else
                {
                    jret.Add("success", false);
                    jcallback.Add("method", "SysSetConfigAddressAmendmentErrCallBack");
                }

            }
            catch (Exception ex)
            {
                // The exception text goes into err, so the caller receives it in the "err" field.
                err = ex.ToString();
                MyDeBug.debug("FrmJSAPI_Sys-Sys_SysGetConfigAddressAmendment:" + ex.ToString());
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
            // The result has the form {method, data}, where data is jret serialized to a JSON
            // string. A caller must therefore parse twice to reach success, data and err.
            jret.Add("err", err);
            jcallback.Add("data", JsonConvert.SerializeObject(jret));
            return JsonConvert.SerializeObject(jcallback);
        }
        #endregion

        #region 获取配置快捷回复
        /// <summary>
        /// 获取配置快捷回复
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SysGetQuickReply(List<string> args)
        {
            try
            {
                JObject jcallback = new JObject();
                JObject jobj = JObject.Parse(args[1]);

                jcallback["action"] = "get_quick_fromserver";
                JObject jdata = new JObject();
                jdata.Add("siteid", (string)LRPara.SITEID);
                jdata.Add("userid", (string)LRPara.USERID);
                // A "1" in ispublic sends an empty loaduserid; otherwise the userid given in
                // args[1] is sent.
                jdata.Add("loaduserid", ((JValue)jobj["ispublic"]).ToString() == "1" ? "" : ((JValue)jobj["userid"]).ToString());
                // The request data is embedded as a compact JSON string inside the message object,
                // which is serialized again as msgtext.
                jcallback["text"] = jdata.ToString(Formatting.None);

                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(jcallback);
                // The sender is identified by this process's main window handle, and the callback
                // function is named in the message. The method itself returns nothing and handles
                // no reply.
                pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                pm.callbackfunction = "SysGetQuickReplyCallBack";
                SendProcessMessage.Send(pm);
            }
            catch (Exception ex)
            {
                // Failures, including malformed args[1], are only logged; the caller gets no
                // signal.
                MyDeBug.debug("FrmJSAPI_Sys-SelfGetSendFileList:" + ex.ToString());
            }
        }
        #endregion
    }
}
