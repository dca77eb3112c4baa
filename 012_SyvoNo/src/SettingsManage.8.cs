/*
 * Settings calls that each build a new wwHttp request with PostMode 2 and KeepAlive, send it to an
 * endpoint under LRPara.SWT_SERVER_HOST, and turn the reply into a JObject whose numeric "code" is
 * 0 only on success. Each method gets the site id by dropping the first three characters of
 * LRPara.SITEID when it is not empty, and judges success by comparing the "r" response header with
 * a fixed text. Failures are logged through MyDeBug and mapped to method-specific nonzero codes.
 * The methods share no state other than the values read from LRPara, so they can be called in any
 * order.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Net.HtmlUI;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Web;

namespace SyvoNo
{
    public partial class SettingsManage
    { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject EndALL(int mode)
        {
            JObject jmsg = new JObject();
            try
            {
                string siteidpub = string.Empty;
                // An empty SITEID leaves the posted siteid empty; a non-empty value shorter than
                // three characters makes Remove throw, which the catch reports as code 5.
                if (((string)LRPara.SITEID) != "") siteidpub = ((string)LRPara.SITEID).Remove(0, 3);
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.KeepAlive = true;
                httpHandler.AddPostKey("sn", LRPara.SN);
                // The caller's mode is passed through unchanged as the "b" field.
                httpHandler.AddPostKey("b", mode.ToString());
                httpHandler.AddPostKey("oname", LRPara.USERID);
                httpHandler.AddPostKey("siteid", siteidpub);

                string str = LRPara.SWT_SERVER_HOST + "oc/end_all.aspx?a=1";
                str = str + CommonClass.CdnQuery2();
                httpHandler.GetUrl(str);
                // Transport failures return code 3 before any header is read.
                if (httpHandler.Error)
                {
                    MyDeBug.debug("SettingsManage-EndALL:ErrorMsg=" + httpHandler.ErrorMsg);
                    jmsg.Add("code", 3);
                    return jmsg;
                }
                
                string r = httpHandler.Headers["r"];
                // string.Compare with a null header gives a nonzero result, so a reply without "r"
                // falls to code 4.
                bool flag = string.Compare(r, "ok") == 0;
                if (flag)
                {
                    jmsg.Add("code", 0);
                }
                else
                {
                    // The "err" header is only logged and is not copied into the returned object.
                    r = httpHandler.Headers["err"];
                    jmsg.Add("code", 4);
                    MyDeBug.debug("SettingsManage-EndALL:r=" + r);
                }
                return jmsg;
            }
            catch (Exception ex)
            {
                jmsg.Add("code", 5);
                MyDeBug.debug("SettingsManage-EndALL:" + ex.ToString());
            }
            return jmsg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject UploadImage(string filepath, string filename)
        {
            JObject jmsg = new JObject();
            try
            {
                wwHttp httpHandler;
                // A missing file or an empty name returns code 2 before any request object is
                // created.
                if (!File.Exists(filepath) || string.IsNullOrEmpty(filename))
                {
                    jmsg.Add("code", 2);
                    return jmsg;                    
                }
                String nm;
                // For "a|b.png" the part after the first '|' is kept, giving "b.png"; a name
                // without '|' is kept whole. Only this shortened name is returned to the caller.
                if (filename.IndexOf('|') == -1)
                {
                    nm = filename;
                }
                else
                {
                    nm = filename.Substring(filename.IndexOf('|') + 1, filename.Length - filename.IndexOf('|') - 1);
                }
                httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.KeepAlive = true;
                httpHandler.AddPostKey("sn", LRPara.SN);
                // The {0}, {1} and {2} placeholders are filled by string.Format below, after the
                // site id has been worked out.
                String u = LRPara.SWT_SERVER_HOST + "oc/SendImg.aspx?siteid={0}&uploadId={1}&filename={2}" + CommonClass.CdnQuery2();
                // If the file cannot be attached, code 4 is returned and no request is sent.
                bool flag = !httpHandler.AddPostFile("File1", filepath);
                if (flag)
                {
                    jmsg.Add("code", 4);
                    return jmsg;
                }
                string siteid = String.Empty;
                if (LRPara.SITEID != "")
                {
                    siteid = LRPara.SITEID.Remove(0, 3);
                }
                // The upload id is the current DateTime ticks, so two calls in the same tick get
                // the same id. The full filename, including any part before '|', goes into the
                // query as it is.
                httpHandler.GetUrl(string.Format(u, siteid, DateTime.Now.Ticks.ToString(), filename));
                if (httpHandler.Error)
                {
                    MyDeBug.debug("SettingsManage-UploadImage:ErrorMsg=" + httpHandler.ErrorMsg);
                    jmsg.Add("code", 5);
                    return jmsg;                   
                }
                string r = httpHandler.Headers["r"];
                // This endpoint answers "upload ok" rather than "ok"; any other value, including a
                // missing header, gives code 6.
                bool flag2 = string.Compare(r, "upload ok") == 0;
                if (flag2)
                {
                    jmsg.Add("code", 0);
                    jmsg.Add("name", nm);
                    return jmsg;
                }
                MyDeBug.debug("SettingsManage-UploadImage:r=" + r);
                jmsg.Add("code", 6);
            }
            catch (Exception ex)
            {
                jmsg.Add("code", 7);
                MyDeBug.debug("SettingsManage-UploadImage:" + ex.ToString());
            }
            return jmsg;
        }

        

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetContack(List<string> keys)
        {
            // Reads the settings with act "load".
            return GetContack(keys, "load");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetContack(List<string> keys, string act)
        {
            JObject jmsg = new JObject();
            try
            {
                string siteid = string.Empty;
                if (((string)LRPara.SITEID) != "") siteid = ((string)LRPara.SITEID).Remove(0, 3);
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.KeepAlive = true;
                httpHandler.AddPostKey("sn", LRPara.SN);
                // Each requested key is posted with an empty value, which tells the server which
                // settings to return.
                foreach (string key in keys)
                {
                    httpHandler.AddPostKey(key, "");
                }
                string url = LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx?a=1";
                url = url + CommonClass.CdnQuery2();
                // The act value is appended to the query without encoding.
                url = url + "&siteid=" + siteid + "&act=" + act;
                
                StreamReader sr = httpHandler.GetUrlStream(url);
                if (httpHandler.Error)
                {
                    MyDeBug.debug("SettingsManage-GetContack:ErrorMsg=" + httpHandler.ErrorMsg);
                    jmsg.Add("code", 3);
                    return jmsg;
                }
                string r = httpHandler.Headers["r"];
                // On success every requested key is read back from the response header of the same
                // name and URL-decoded. An empty keys list gives an empty "settings" object.
                if (string.Compare(r, "load ok") == 0)
                {
                    JObject s = new JObject();
                    foreach (string key in keys)
                    {
                        s.Add(key, HttpUtility.UrlDecode(httpHandler.Headers[key]));
                    }
                    jmsg.Add("code", 0);
                    jmsg.Add("settings", s);
                }
                else
                {
                    MyDeBug.debug("SettingsManage-GetContack:r=" + r);
                    jmsg.Add("code", 5);
                }
                return jmsg;
            }
            catch (Exception ex)
            {
                jmsg.Add("code", 6);
                MyDeBug.debug("SettingsManage-GetContack:" + ex.ToString());
            }
            return jmsg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject SaveBindDomain(string sDomains)
        {
            JObject jmsg = new JObject();
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.KeepAlive = true;
                string siteidPub = string.Empty;
                // An empty SITEID leaves siteidPub empty; otherwise its first three characters are
                // dropped.
                bool flag = LRPara.SITEID != "";
                if (flag)
                {
                    siteidPub = LRPara.SITEID.Remove(0, 3);
                }
                MemoryStream memoryStream;
                using (MemoryStream memoryStream2 = new MemoryStream())
                {
                    using (StreamWriter streamWriter = new StreamWriter(memoryStream2))
                    {
                        // The site id, serial and both halves of sDomains are written back to back
                        // with no separators.
                        streamWriter.Write(siteidPub);
                        streamWriter.Write(LRPara.SN);
                        // sDomains must contain a '#'; without one, index [1] below throws and the
                        // catch returns code 5.
                        streamWriter.Write(sDomains.Split(new char[]
                        {
                            '#'
                        })[0]);
                        streamWriter.Write(sDomains.Split(new char[]
                        {
                            '#'
                        })[1]);
                        streamWriter.Flush();
                        // The content is copied into a second stream before AddPostZipFile,
                        // because memoryStream2 is disposed when the using block ends, while the
                        // copy stays open for the request.
                        memoryStream = new MemoryStream();
                        memoryStream2.WriteTo(memoryStream);
                        httpHandler.AddPostZipFile("d", memoryStream);
                    }
                }
                // Unlike the other calls, the serial travels only inside the posted stream and is
                // not added as a form key.
                httpHandler.GetUrl(LRPara.SWT_SERVER_HOST + "AgentWS/bangdingyuming.aspx" + CommonClass.CdnQuery2());
                bool flag2 = httpHandler.Error;
                if (flag2)
                {
                    MyDeBug.debug("SettingsManage-SaveBindDomain:ErrorMsg=" + httpHandler.ErrorMsg);
                    jmsg.Add("code", 3);
                    return jmsg;
                }
                string r = httpHandler.Headers["r"];
                bool flag3 = string.Compare(r, "ok") == 0;
                if (flag3)
                {
                    jmsg.Add("code", 0);
                }
                else
                {
                    jmsg.Add("code", 4);
                    // The raw "r" header is returned as the message so the caller can show the
                    // server's reason.
                    jmsg.Add("message", r);
                    MyDeBug.debug("SettingsManage-SaveBindDomain:r=" + r);
                }
            }
            catch (Exception ex)
            {
                jmsg.Add("code", 5);
                MyDeBug.debug("SettingsManage-SaveBindDomain:" + ex.ToString());
            }
            return jmsg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetPageTitle()
        {
            // Declared outside the try so the finally block can close it on every path, early
            // returns included.
            StreamReader sr = null;
            JObject ret = new JObject();
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.KeepAlive = true;
                httpHandler.AddPostKey("sn", LRPara.SN);
                string siteid = string.Empty;
                if (((string)LRPara.SITEID) != "") siteid = ((string)LRPara.SITEID).Remove(0, 3);

                // CdnQuery, not CdnQuery2, is used here, and "siteid=" is appended directly after
                // its result.
                sr = httpHandler.GetUrlStream(LRPara.SWT_SERVER_HOST + "oc/PageTitle.aspx" + CommonClass.CdnQuery() + "siteid=" + siteid + "&act=load");
                bool httperr = httpHandler.Error;
                if (httperr)
                {
                    MyDeBug.debug("SettingsManage-LoadSeoTitle:ErrorMsg=" + httpHandler.ErrorMsg);
                    ret.Add("code", 3);
                    ret.Add("msg", "httperr");
                    return ret;
                }
                string r = httpHandler.Headers["r"];

                // A null reader is treated the same as a wrong "r" header and gives code 4 with
                // msg "nodata".
                if (string.Compare(r, "load ok") != 0 || sr == null)
                {                    
                    ret["code"] = 4;
                    ret["msg"] = "nodata";
                    // These log texts name SaveSettings and LoadSeoTitle, not this method.
                    MyDeBug.debug("SettingsManage-SaveSettings:r=" + r);
                    return ret;
                }

                // The response reader goes through jieya_Stream, and the MemoryStream it returns
                // is read as text, one line per entry.
                MemoryStream ms = httpHandler.jieya_Stream(sr, false);

                JArray rows = new JArray();
                string temp;
                JObject row = null;
                using (StreamReader sr1 = new StreamReader(ms))
                {
                    while ((temp = sr1.ReadLine()) != null)
                    {
                        // Each line is split on single spaces, so repeated spaces give empty
                        // fields that still count toward the length.
                        string[] arr = temp.Split(new char[] { ' ' });
                        if (arr.Length > 3)
                        {
                            // Urls of three characters or fewer are skipped.
                            if (arr[2].Length > 3)
                            {
                                row = new JObject();
                                row["url"] = arr[2];
                                row["name"] = arr[3];
                                rows.Add(row);

                            }
                        }
                        else if (arr.Length > 1)
                        {

                            if (arr[0].Length > 3)
                            {
                                row = new JObject();
                                row["url"] = arr[0];
                                row["name"] = arr[1];
                                rows.Add(row);

                            }
                        }
                    }
                }

                // Only reached when parsing finishes, so an exception while parsing leaves ms for
                // the garbage collector.
                ms.Close();
                ret["code"] = 0;
                ret["msg"] = "ok";
                // "data" may be an empty array when no line qualified, still with code 0.
                ret["data"] = rows;
                
            }
            catch (Exception ex)
            {
                ret["code"] = 5;
                ret["msg"] = "error";
                MyDeBug.debug("SettingsManage-SaveSettings:" + ex.ToString());
            }
            finally
            {
                // Closes the response reader on success, early return and exception alike.
                if(sr!=null)sr.Close();
                    
            }
            return ret;
        }



    }
    
}
