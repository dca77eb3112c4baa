/*
 * Runs personal-settings actions for a logged-in user: changing the password, friend names,
 * auto-answer text and voice recordings, invite messages, URL and file lists, alert sounds,
 * history-chat types, and backing up or restoring local config files. Each public method takes a
 * List<string> whose element 1 carries the payload, and reads session values such as site id, user
 * id and SN from the static LRPara. Results come back in one of three ways. Some methods call a
 * server page through wwHttp and read the outcome from the "r" response header. Others post a
 * ProcessMessage to another process, naming a callback, and return null because the answer arrives
 * later. The rest open a dialog on frmMain's thread. Returned strings are a JSON envelope whose
 * "method" names a JavaScript-side callback and whose "data" is itself a serialized JSON string,
 * so callers parse twice.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using C1.C1Zip;
using System.Runtime.CompilerServices;

namespace SyvoNo
{
    /// <summary>
    /// Holds no fields: every call builds its own request objects and reads shared session state
    /// from LRPara, so instances carry nothing between calls and callers may create one per
    /// request.
    /// </summary>
    class FrmJSAPI_Self
    {

        #region 个性化
        #region 修改密码
        /// <summary>
        /// Posts args[1] as the new password to EditPWD.aspx. The same USERID is sent as both oname
        /// and newname, so only the password changes. A missing args[1], a transport error, or any
        /// "r" header other than "ok" ends up as success "false" in the callback data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelfEditPass(List<string> args)
        {
            JObject all = new JObject();
            JObject data = new JObject();
            try
            {
                // With fewer than two arguments this throws ArgumentOutOfRangeException; the catch
                // below turns that into success "false" carrying the exception message.
                string newPwd = args[1];

                wwHttp hh = new wwHttp();
                hh.PostMode = 1;
                hh.KeepAlive = true;
                // Substring(3) drops the first three characters of the site id, e.g. "abc123" is
                // sent as "123"; a site id shorter than three characters throws and is reported by
                // the catch.
                hh.AddPostKey("siteid", LRPara.SITEID.Substring(3));
                hh.AddPostKey("oname", LRPara.USERID);
                hh.AddPostKey("newname", LRPara.USERID);
                hh.AddPostKey("newpwd", newPwd);
                hh.AddPostKey("sn", LRPara.SN);
                // CdnQuery's result is placed straight after the page name; other requests in this
                // class append "siteid=..." directly after it with no separator of their own.
                hh.GetUrl(LRPara.SWT_SERVER_HOST + "oc/EditPWD.aspx" + CommonClass.CdnQuery());
                if (hh.Error)
                {
                    data.Add("success", "false");
                    data.Add("errormsg", hh.ErrorMsg);
                }
                else
                {
                    // The result is read from a response header, not the body. Only the exact text
                    // "ok" counts as success; any other value, including null when the header is
                    // absent, is copied into both errormsg and data.
                    string r = hh.Headers["r"];
                    if (r == "ok")
                    {
                        data.Add("success", "true");
                        data.Add("errormsg", "");
                        data.Add("data", r);
                    }
                    else
                    {
                        data.Add("success", "false");
                        data.Add("errormsg", r);
                        data.Add("data", r);
                    }
                }
            }
            catch (Exception ee)
            {
                data.Add("success", "false");
                data.Add("errormsg", ee.Message);
                MyDeBug.debug("SyvoNo-SelfEditPass:" + ee.ToString());
            }
            // The inner object is serialized to a string before being nested, so the receiver gets
            // "data" as a JSON string, not as an object.
            all.Add("method", "SelfEditPassCallBack");
            all.Add("data", JsonConvert.SerializeObject(data));
            return JsonConvert.SerializeObject(all);
        }
        #endregion
        #region 修改备注名
        /// <summary>
        /// Loads the five language variants of the user's friend name. It builds one key per
        /// language, posts all keys with empty values to SiteSetting.aspx with act=load, then
        /// copies back any response headers whose names match those keys.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelfGetFriendName(List<string> args)
        {
            JObject all = new JObject();
            try
            {
                Hashtable ht = new Hashtable();
                // Each key is "opm_" + URL-encoded user id + "_friendname_" + language code; the
                // same encoded form is later compared against response header names, so the two
                // must be built the same way.
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_friendname_cn", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_friendname_big5", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_friendname_en", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_friendname_ja", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_friendname_kr", "");

                wwHttp hh = new wwHttp();
                hh.PostMode = 2;
                hh.KeepAlive = true;
                hh.AddPostKey("sn", LRPara.SN);
                // Hashtable enumeration order is not defined, so the posted keys may appear in any
                // order; only their names matter to the matching below.
                foreach (DictionaryEntry de in ht)
                {
                    hh.AddPostKey(de.Key.ToString(), de.Value.ToString());
                }
                hh.GetUrl(LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx" + CommonClass.CdnQuery() + "siteid=" + LRPara.SITEID.Substring(3) + "&act=load");
                if (hh.Error)
                {
                    JObject jo = new JObject();
                    jo.Add("success", "false");
                    jo.Add("errormsg", hh.ErrorMsg);
                    all.Add("method", "SelfGetFriendNameCallBack");
                    all.Add("data", JsonConvert.SerializeObject(jo));
                }
                else
                {
                    // The load endpoint reports success with the text "load ok", unlike the
                    // password page, which uses "ok".
                    string r = hh.Headers["r"];
                    if (r == "load ok")
                    {
                        // Only headers that match a requested key overwrite a value; keys the
                        // server doesn't return keep the empty string they started with, and
                        // unrelated headers are ignored.
                        foreach (string k in hh.Headers.AllKeys)
                        {
                            if (ht.ContainsKey(k))
                            {
                                ht[k] = HttpUtility.UrlDecode(hh.Headers[k]);
                            }
                        }
                        JObject j = new JObject();
                        foreach (DictionaryEntry de in ht)
                        {
                            // The language code is the segment after the last underscore, e.g.
                            // "opm_u1_friendname_big5" gives "big5"; taking the last segment keeps
                            // this working however many underscores come before it.
                            string[] s = de.Key.ToString().Split('_');
                            j.Add(s[s.Length - 1], de.Value.ToString());
                        }
                        JObject jo = new JObject();
                        jo.Add("success", "true");
                        // errormsg carries whatever wwHttp reports even when the load succeeded,
                        // so receivers should decide by success and not by an empty errormsg.
                        jo.Add("errormsg", hh.ErrorMsg);
                        jo.Add("data", j);
                        all.Add("method", "SelfGetFriendNameCallBack");
                        all.Add("data", JsonConvert.SerializeObject(jo));
                    }
                    else
                    {
                        // Any reply other than "load ok" yields success "false" with an empty data
                        // string instead of a language object.
                        JObject jo = new JObject();
                        jo.Add("success", "false");
                        jo.Add("errormsg", hh.ErrorMsg);
                        jo.Add("data", "");
                        all.Add("method", "SelfGetFriendNameCallBack");
                        all.Add("data", JsonConvert.SerializeObject(jo));
                    }
                }
            }
            catch (Exception ee)
            {
                JObject jo = new JObject();
                jo.Add("success", "false");
                jo.Add("errormsg", ee.Message);
                all.Add("method", "SelfGetFriendNameCallBack");
                all.Add("data", JsonConvert.SerializeObject(jo));
                MyDeBug.debug("SyvoNo-SelfGetFriendName:" + ee.ToString());
            }
            return JsonConvert.SerializeObject(all);
        }

        /// <summary>
        /// Saves the five friend-name variants taken from args[1], a JSON object with keys cn,
        /// big5, en, ja and kr. A missing key makes the indexer return null, and ToString on it
        /// throws; the catch reports that as success "false".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelfSetFriendName(List<string> args)
        {
            JObject all = new JObject();
            try
            {
                JObject j = JObject.Parse(args[1]);
                Hashtable ht2 = new Hashtable();
                ht2.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_friendname_cn", j["cn"].ToString());
                ht2.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_friendname_big5", j["big5"].ToString());
                ht2.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_friendname_en", j["en"].ToString());
                ht2.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_friendname_ja", j["ja"].ToString());
                ht2.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_friendname_kr", j["kr"].ToString());
                wwHttp hh = new wwHttp();
                hh.PostMode = 2;
                hh.KeepAlive = true;
                hh.AddPostKey("sn", LRPara.SN);
                foreach (DictionaryEntry de in ht2)
                {
                    hh.AddPostKey(de.Key.ToString(), de.Value.ToString());
                }
                // Same page and key scheme as the load, but with act=save; the new names travel as
                // the posted values of the language keys.
                hh.GetUrl(LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx" + CommonClass.CdnQuery() + "siteid=" + LRPara.SITEID.Substring(3) + "&act=save");
                if (hh.Error)
                {
                    JObject jo = new JObject();
                    jo.Add("success", "false");
                    jo.Add("errormsg", hh.ErrorMsg);
                    all.Add("method", "SelfSetFriendNameCallBack");
                    all.Add("data", JsonConvert.SerializeObject(jo));
                }
                else
                {
                    // If the server answers "load ok", its returned values replace the ones just
                    // sent; otherwise data echoes back the submitted values unchanged.
                    string r = hh.Headers["r"];
                    if (r == "load ok")
                    {
                        foreach (string k in hh.Headers.AllKeys)
                        {
                            if (ht2.ContainsKey(k))
                            {
                                ht2[k] = HttpUtility.UrlDecode(hh.Headers[k]);
                            }
                        }
                    }
                    JObject jj = new JObject();
                    foreach (DictionaryEntry de in ht2)
                    {
                        string[] s = de.Key.ToString().Split('_');
                        jj.Add(s[s.Length - 1], de.Value.ToString());
                    }
                    JObject jo = new JObject();
                    // Once no transport error occurred, success is "true" whatever the "r" header
                    // said; the header only decides whether values are refreshed from the
                    // response.
                    jo.Add("success", "true");
                    jo.Add("errormsg", hh.ErrorMsg);
                    jo.Add("data", jj);
                    all.Add("method", "SelfSetFriendNameCallBack");
                    all.Add("data", JsonConvert.SerializeObject(jo));
                }
            }
            catch (Exception ee)
            {
                JObject jo = new JObject();
                jo.Add("success", "false");
                jo.Add("errormsg", ee.Message);
                all.Add("method", "SelfSetFriendNameCallBack");
                all.Add("data", JsonConvert.SerializeObject(jo));
                MyDeBug.debug("SyvoNo-SelfSetFriendName:" + ee.ToString());
            }
            return JsonConvert.SerializeObject(all);
        }
        #endregion
        #region 自动应答
        /// <summary>
        /// Loads ten auto-answer texts: five language keys for the desktop text and five with an
        /// extra "_m_" segment. success is a JSON boolean here, not the "true"/"false" strings used
        /// by the friend-name methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelfGetAutoAnswer(List<string> args)
        {
            JObject all = new JObject();
            JObject data = new JObject();
            // Stays false unless the server answers "load ok", so transport errors, other replies
            // and exceptions all report success false.
            bool d = false;
            try
            {
                Hashtable ht = new Hashtable();
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_cn", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_big5", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_en", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_ja", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_kr", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_m_cn", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_m_big5", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_m_en", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_m_ja", "");
                ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_m_kr", "");

                wwHttp hh = new wwHttp();
                hh.PostMode = 2;
                hh.KeepAlive = true;
                hh.AddPostKey("sn", LRPara.SN);
                foreach (DictionaryEntry de in ht)
                {
                    hh.AddPostKey(de.Key.ToString(), de.Value.ToString());
                }
                hh.GetUrl(LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx" + CommonClass.CdnQuery() + "siteid=" + LRPara.SITEID.Substring(3) + "&act=load");
                // A transport error only records errormsg; the header is still read, and success
                // remains false unless it reads "load ok".
                if (hh.Error)
                {
                    data.Add("errormsg", hh.ErrorMsg);
                }
                string r = hh.Headers["r"];
                if (r == "load ok")
                {
                    foreach (string k in hh.Headers.AllKeys)
                    {
                        if (ht.ContainsKey(k)) ht[k] = HttpUtility.UrlDecode(hh.Headers[k]);
                    }
                    JObject j = new JObject();
                    foreach (DictionaryEntry de in ht)
                    {
                        string[] s = de.Key.ToString().Split('_');
                        // Keys with "m" before the language code keep both segments, e.g.
                        // "opm_u1_autoanswer_m_en" becomes "m_en", while "opm_u1_autoanswer_en"
                        // becomes "en", so desktop and mobile texts don't collide.
                        if (s[s.Length - 2] == "m")
                        {
                            // Values are URL-encoded again, with "+" turned into "%20", e.g. "hi
                            // there" becomes "hi%20there". A decoder that doesn't treat "+" as a
                            // space, such as JavaScript's decodeURIComponent, then restores the
                            // text.
                            j.Add(s[s.Length - 2] + "_" + s[s.Length - 1], HttpUtility.UrlEncode(de.Value.ToString()).Replace("+", "%20"));
                        }
                        else
                        {
                            j.Add(s[s.Length - 1], HttpUtility.UrlEncode(de.Value.ToString()).Replace("+", "%20"));
                        }
                    }
                    d = true;
                    data.Add("errormsg", hh.ErrorMsg);
                    data.Add("data", j);
                }
            }
            catch (Exception ee)
            {
                // The exception is only logged; the envelope is still returned, with success false
                // and no errormsg or data.
                MyDeBug.debug("SyvoNo-SelfGetAutoAnswer:" + ee.ToString());
            }
            data.Add("success", d);
            all.Add("method", "SelfGetAutoAnswerCallBack");
            all.Add("data", JsonConvert.SerializeObject(data));
            return JsonConvert.SerializeObject(all);
        }

        /// <summary>
        /// Saves auto-answer texts from args[1], a JSON object whose "pc" member feeds the five
        /// desktop keys and whose "sj" member feeds the five "_m_" keys. Parsing and key lookups
        /// happen before the try, so malformed JSON or a missing member throws to the caller
        /// instead of producing a callback envelope.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelfSetAutoAnswer(List<string> args)
        {
            JObject j = JObject.Parse(args[1]);
            Hashtable ht = new Hashtable();
            ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_cn", j["pc"]["cn"].ToString());
            ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_big5", j["pc"]["big5"].ToString());
            ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_en", j["pc"]["en"].ToString());
            ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_ja", j["pc"]["ja"].ToString());
            ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_kr", j["pc"]["kr"].ToString());
            ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_m_cn", j["sj"]["cn"].ToString());
            ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_m_big5", j["sj"]["big5"].ToString());
            ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_m_en", j["sj"]["en"].ToString());
            ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_m_ja", j["sj"]["ja"].ToString());
            ht.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_autoanswer_m_kr", j["sj"]["kr"].ToString());
            JObject all = new JObject();
            try
            {
                wwHttp hh = new wwHttp();
                hh.PostMode = 2;
                hh.KeepAlive = true;
                hh.AddPostKey("sn", LRPara.SN);
                foreach (DictionaryEntry de in ht)
                {
                    hh.AddPostKey(de.Key.ToString(), de.Value.ToString());
                }
                // act=save on the same settings page used by SelfGetAutoAnswer, with the same key
                // names, so a save followed by a load round-trips the texts.
                hh.GetUrl(LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx" + CommonClass.CdnQuery() + "siteid=" + LRPara.SITEID.Substring(3) + "&act=save");
                if (hh.Error)
                {
                    JObject jo = new JObject();
                    jo.Add("success", "false");
                    jo.Add("errormsg", hh.ErrorMsg);
                    all.Add("method", "SelfSetAutoAnswerCallBack");
                    all.Add("data", JsonConvert.SerializeObject(jo));
                }
                // The save is confirmed by "ok" in the "r" header. When there is no transport
                // error and the header holds anything else, nothing is added and the method
                // returns "{}".
                string r = hh.Headers["r"];
                if (r == "ok")
                {
                    JObject jj = new JObject();
                    jj.Add("success", "true");
                    jj.Add("errormsg", "");
                    all.Add("method", "SelfSetAutoAnswerCallBack");
                    all.Add("data", JsonConvert.SerializeObject(jj));
                }
            }
            catch (Exception ee)
            {
                JObject jo = new JObject();
                jo.Add("success", "false");
                jo.Add("errormsg", ee.Message);
                all.Add("method", "SelfSetAutoAnswerCallBack");
                all.Add("data", JsonConvert.SerializeObject(jo));
                MyDeBug.debug("SyvoNo-SelfSetAutoAnswer:" + ee.ToString());
            }
            return JsonConvert.SerializeObject(all);
        }

        /// <summary>
        /// Starts a fresh voice recording, first cancelling any recording already in progress so
        /// the two don't overlap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginSoundrecording(List<string> args)
        {
            try
            {
                // CancelSoundrecording ignores its argument, so a null list is enough here.
                List<string> list = null;
                this.CancelSoundrecording(list);
                RecordSound.BeginRecordSound();
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-BeginSoundrecording:" + ee.ToString());
            }
        }

        /// <summary>
        /// Cancels the current recording through RecordSound; a failure is only logged and never
        /// reaches the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CancelSoundrecording(List<string> args)
        {
            try
            {
                RecordSound.Cancel();
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-CancelSoundrecording:" + ee.ToString());
            }
        }

        /// <summary>
        /// Finishes a recording according to the numeric flag in args[1]. "0" or "1" skips saving
        /// and reports errormsg "0". Any other number saves the recording, checks the file, uploads
        /// it for auto-answer use, and on a "result" of "0" returns the file's link in data.path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SaveSoundrecording(List<string> args)
        {
            JObject all = new JObject();
            JObject data = new JObject();
            string a = args[1];
            string s = string.Empty;
            string path = string.Empty;
            bool success = false;
            try
            {
                // int.Parse runs before the empty-string test, so "" or non-numeric text throws
                // FormatException; the catch logs it and the method reports success false with
                // errormsg "".
                if (int.Parse(a) == 0 || a == "" || int.Parse(a) == 1)
                {
                    s = "0";
                }
                else
                {
                    path = RecordSound.SaveRecordSound();
                    if (!File.Exists(path))
                    {
                        // When the saved file is missing, s becomes "1" and the FileInfo.Length
                        // read below throws FileNotFoundException, so the method ends through the
                        // catch with errormsg "1".
                        s = "1";
                    }
                    FileInfo f = new FileInfo(path);
                    long fs = f.Length;
                    // FileInfo.Length is in bytes; above 30721111 bytes errormsg becomes "2", but
                    // the upload below still runs because only path emptiness is tested there.
                    if (fs > 30721111)
                    {
                        s = "2";
                    }
                    string textpath = string.Empty;
                    if (!string.IsNullOrEmpty(path))
                    {
                        NameValueCollection nv = new NameValueCollection();
                        string datas = RecordSound.UploadFileForAutoAnswer(path, nv);
                        JObject jo = (JObject)JsonConvert.DeserializeObject(datas);
                        // The upload reply is JSON whose "result" must be the string "0" for
                        // success; any other value leaves success false and no path in data.
                        string d = jo["result"].ToString();
                        if (d.Equals("0"))
                        {
                            success = true;
                            // The server's filepath is URL-decoded and appended to a fixed host to
                            // form the link given back to the caller.
                            textpath = "https://voicefile.example" + HttpUtility.UrlDecode(jo["filepath"].ToString());
                            data.Add("path", textpath);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-CancelSoundrecording:" + ee.ToString());
            }
            data.Add("success", success);
            data.Add("errormsg", s);
            all.Add("method", "SaveSoundrecordingCallBack");
            all.Add("data", JsonConvert.SerializeObject(data));
            return JsonConvert.SerializeObject(all);
        }
        #endregion
        #region 常用邀请语
        //常用邀请语获取
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelfGetInviMsgList(List<string> args)
        {
            // Asks another process for the common invite messages instead of calling the server
            // directly. The request is an action name plus "text", a compact JSON string of the
            // full site id and user id. When LRPara.SWT_APPID is 0, it returns an ErrCallBack
            // envelope with empty data; otherwise it sends the request and returns null.
            JObject data = new JObject();
            JObject all = new JObject();
            try
            {
                JObject j = new JObject();
                j["action"] = "get_changyonginvitemessage";
                JObject jt = new JObject();
                jt.Add("siteid", (string)LRPara.SITEID);
                jt.Add("userid", (string)LRPara.USERID);
                // Formatting.None keeps the nested text on one line; it is stored as a string, so
                // the outer serialization escapes it as JSON inside JSON.
                j["text"] = jt.ToString(Newtonsoft.Json.Formatting.None);
                if (LRPara.SWT_APPID == 0)
                {
                    all.Add("method", "ErrCallBack");
                    all.Add("data", JsonConvert.SerializeObject(data));
                }
                else
                {
                    ProcessMessage pm = new ProcessMessage();
                    pm.msgtype = "SyvoNo";
                    pm.msgtext = JsonConvert.SerializeObject(j);
                    // The reply address is the current process's main window handle written as a
                    // number; with no main window, Process reports a zero handle.
                    pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                    pm.callbackfunction = "SelfGetInviMsgListCallBack";
                    SendProcessMessage.Send(pm);
                    // Returning null tells the caller there is no immediate result: the answer is
                    // expected through the callback named in callbackfunction.
                    return null;
                }
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-SelfGetInviMsgList:" + ee.ToString());
            }
            return JsonConvert.SerializeObject(all);
        }
        //常用邀请语设置
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelfSetInviMsgList(List<string> args)
        {
            // Sends the new invite-message list from args[1] as a string field beside site and
            // user id. Unlike the getter, there is no SWT_APPID check, so it is sent whenever
            // building the message succeeds.
            try
            {
                JObject j = new JObject();
                j["action"] = "set_changyonginvitemessage";
                JObject jt = new JObject();
                jt.Add("siteid", (string)LRPara.SITEID);
                jt.Add("userid", (string)LRPara.USERID);
                jt.Add("invitemessage", args[1]);
                j["text"] = jt.ToString(Newtonsoft.Json.Formatting.None);
                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(j);
                pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                pm.callbackfunction = "SelfSetInviMsgListCallBack";
                SendProcessMessage.Send(pm);
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-SelfSetInviMsgList:" + ee.ToString());
            }
        }

        //个人使用参数获取
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelfGetUseParameters(List<string> args)
        {
            // Requests the user's usage parameters with an empty text and no site or user id; the
            // reply goes to GetUse_parametersCallBack.
            try
            {
                JObject jo = new JObject();
                jo["action"] = "getuse_parameters";
                jo["text"] = "";
                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(jo);
                pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                pm.callbackfunction = "GetUse_parametersCallBack";
                SendProcessMessage.Send(pm);
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-GetUse_parameters:" + ee.ToString());
            }
        }
        //个人使用参数设置
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelfSetUseParameters(List<string> args)
        {
            // args[1] becomes the text field verbatim, without the site and user id that other
            // setters add, so the caller supplies the complete payload.
            try
            {
                JObject jo = new JObject();
                jo["action"] = "setuse_parameters";
                jo["text"] = args[1];
                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(jo);
                pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                pm.callbackfunction = "SetUse_parametersCallBack";
                SendProcessMessage.Send(pm);
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-SetUse_parameters:" + ee.ToString());
            }
        }
        //还原客户端配置文件
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelfResetAppConfigFile(List<string> args)
        {
            // Asks the other process to restore the client configuration file for this site and
            // user; nothing is returned, and the outcome arrives through
            // Self_ResetAppConfigFileCallBack.
            try
            {
                JObject j = new JObject();
                j.Add("siteid", (string)LRPara.SITEID);
                j.Add("userid", (string)LRPara.USERID);
                JObject jo = new JObject();
                jo["action"] = "resetappconfigfile";
                jo["text"] = j.ToString(Newtonsoft.Json.Formatting.None);
                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(jo);
                pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                pm.callbackfunction = "Self_ResetAppConfigFileCallBack";
                SendProcessMessage.Send(pm);
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-SelfResetAppConfigFile:" + ee.ToString());
            }
        }
        //访客发送URL地址列表获取
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelfGetSendUrlList(List<string> args)
        {
            // Same request pattern as the invite-message getter, using action get_cannurl:
            // ErrCallBack when SWT_APPID is 0, otherwise null after sending.
            JObject data = new JObject();
            JObject all = new JObject();
            try
            {
                JObject j = new JObject();
                j["action"] = "get_cannurl";
                JObject jt = new JObject();
                jt.Add("siteid", (string)LRPara.SITEID);
                jt.Add("userid", (string)LRPara.USERID);
                j["text"] = jt.ToString(Newtonsoft.Json.Formatting.None);
                if (LRPara.SWT_APPID == 0)
                {
                    all.Add("method", "ErrCallBack");
                    all.Add("data", JsonConvert.SerializeObject(data));
                }
                else
                {
                    ProcessMessage pm = new ProcessMessage();
                    pm.msgtype = "SyvoNo";
                    pm.msgtext = JsonConvert.SerializeObject(j);
                    pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                    pm.callbackfunction = "SelfGetSendUrlListCallBack";
                    SendProcessMessage.Send(pm);
                    return null;
                }
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-SelfGetSendUrlList:" + ee.ToString());
            }
            return JsonConvert.SerializeObject(all);
        }
        //访客发送URL地址列表设置
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelfSetSendUrlList(List<string> args)
        {
            // Sends args[1] as the cannurl string with the site and user id; it is sent whether or
            // not SWT_APPID is set.
            try
            {
                JObject j = new JObject();
                j["action"] = "set_cannurl";
                JObject jt = new JObject();
                jt.Add("siteid", (string)LRPara.SITEID);
                jt.Add("userid", (string)LRPara.USERID);
                jt.Add("cannurl", args[1]);
                j["text"] = jt.ToString(Newtonsoft.Json.Formatting.None);
                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(j);
                pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                pm.callbackfunction = "SelfSetSendUrlListCallBack";
                SendProcessMessage.Send(pm);
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-SelfSetSendUrlList:" + ee.ToString());
            }
        }
        //访客发送文件列表获取
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelfGetSendFileList(List<string> args)
        {
            // Requests the common-file list with action get_changyongfile, following the same
            // SWT_APPID gate and null return as the other getters.
            JObject data = new JObject();
            JObject all = new JObject();
            try
            {
                JObject j = new JObject();
                j["action"] = "get_changyongfile";
                JObject jt = new JObject();
                jt.Add("siteid", (string)LRPara.SITEID);
                jt.Add("userid", (string)LRPara.USERID);
                j["text"] = jt.ToString(Newtonsoft.Json.Formatting.None);
                if (LRPara.SWT_APPID == 0)
                {
                    all.Add("method", "ErrCallBack");
                    all.Add("data", JsonConvert.SerializeObject(data));
                }
                else
                {
                    ProcessMessage pm = new ProcessMessage();
                    pm.msgtype = "SyvoNo";
                    pm.msgtext = JsonConvert.SerializeObject(j);
                    pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                    pm.callbackfunction = "SelfGetSendFileListCallBack";
                    SendProcessMessage.Send(pm);
                    return null;
                }
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-SelfGetSendFileList:" + ee.ToString());
            }
            return JsonConvert.SerializeObject(all);
        }
        //访客发送文件列表删除
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelfDelSendFileList(List<string> args)
        {
            // Removes a file from the common-file list. args[1] must be JSON containing
            // "filename", and only that value is forwarded, under the set_changyongfile action. It
            // returns null whether the send succeeds or an exception is logged, so any feedback
            // arrives through SelfDelSendFileListCallBack.
            JObject data = new JObject();
            JObject all = new JObject();
            try
            {
                string sid = string.Empty;
                if ((String)LRPara.SITEID != "") sid = ((String)LRPara.SITEID).Remove(0, 3);
                JObject j1 = JObject.Parse(args[1]);
                JObject j = new JObject();
                j["action"] = "set_changyongfile";
                JObject jt = new JObject();
                jt.Add("siteid", (string)LRPara.SITEID);
                jt.Add("userid", (string)LRPara.USERID);
                jt.Add("filename", j1["filename"].ToString());
                j["text"] = jt.ToString(Newtonsoft.Json.Formatting.None);
                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(j);
                pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                pm.callbackfunction = "SelfDelSendFileListCallBack";
                SendProcessMessage.Send(pm);
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-SelfDelSendFileList:" + ee.ToString());
            }
            return null;
        }
        //获取提示音设置
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSoundType(List<string> args)
        {
            // Requests the alert-sound settings with action get_remind, using the same SWT_APPID
            // gate and null return as the other getters.
            JObject data = new JObject();
            JObject all = new JObject();
            try
            {
                JObject j = new JObject();
                JObject jt = new JObject();
                jt.Add("siteid", (string)LRPara.SITEID);
                jt.Add("userid", (string)LRPara.USERID);
                j["action"] = "get_remind";
                j["text"] = jt.ToString(Newtonsoft.Json.Formatting.None);
                if (LRPara.SWT_APPID == 0)
                {
                    all.Add("method", "ErrCallBack");
                    all.Add("data", JsonConvert.SerializeObject(data));
                }
                else
                {
                    ProcessMessage pm = new ProcessMessage();
                    pm.msgtype = "SyvoNo";
                    pm.msgtext = JsonConvert.SerializeObject(j);
                    pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                    pm.callbackfunction = "GetSoundTypeCallBack";
                    SendProcessMessage.Send(pm);//发送请求
                    return null;
                }
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-GetSoundType:" + ee.ToString());
            }
            return JsonConvert.SerializeObject(all);
        }
        //设置提示音
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSoundType(List<string> args)
        {
            // args[1] must be a JSON object of sound settings; site and user id are added to it
            // before sending. If it already contains "siteid" or "userid", JObject.Add throws, the
            // error is logged, and nothing is sent.
            try
            {
                JObject j = new JObject();
                JObject k = JObject.Parse(args[1]);
                k.Add("siteid", (string)LRPara.SITEID);
                k.Add("userid", (string)LRPara.USERID);
                j["action"] = "set_remind";
                j["text"] = k.ToString(Newtonsoft.Json.Formatting.None);
                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(j);
                pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                pm.callbackfunction = "SetSoundTypeCallBack";
                SendProcessMessage.Send(pm);
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-SetSoundType:" + ee.ToString());
            }
        }
        //提示音选择文件
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SoundOpenFile(List<string> args, frmMain fm)
        {
            // Lets the user pick a sound file and returns its URL-encoded full path in data, plus
            // the raw LRPATH as path; cancelling the dialog gives success false with an empty
            // errormsg.
            JObject jt = new JObject();
            JObject all = new JObject();
            try
            {
                string filename = "";
                // WinForms dialogs must run on the form's UI thread. Invoke runs the lambda there
                // and blocks until it finishes, so filename is set before the check below.
                fm.Invoke((Action)(() =>
                {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.InitialDirectory = LRPara.LRPATH + "\\Sound";
                    ofd.Filter = "音频文|*.mp3;*.wma;*.aac;*.midi;*.wav;*.aaa;*.bbb;*.ccc";
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        filename = ofd.FileName;
                    }
                }));
                if (string.IsNullOrEmpty(filename))
                {
                    jt.Add("success", false);
                    jt.Add("errormsg", "");
                }
                else
                {
                    // Spaces become "+" and "+" becomes "%2b" here, so the two replaces must run
                    // in this order. For "C:\a b+c.mp3" the result is "C%3a%5ca+b%2bc.mp3", then
                    // "C%3a%5ca%20b%2bc.mp3", then "C%3a%5ca%20b+c.mp3". Reversing them would turn
                    // the restored "+" into "%20".
                    filename = HttpUtility.UrlEncode(filename);
                    filename = filename.Replace("+", "%20");
                    filename = filename.Replace("%2b", "+");
                    jt.Add("success", true);
                    jt.Add("errormsg", "");
                    jt.Add("path", (string)LRPara.LRPATH);
                    jt.Add("data", filename);
                }
            }
            catch (Exception ee)
            {
                jt.Add("success", false);
                jt.Add("errormsg", ee.ToString());
                MyDeBug.debug("SyvoNo-SoundOpenFile:" + ee.ToString());
            }
            all.Add("method", "SoundOpenFileCallBack");
            all.Add("data", JsonConvert.SerializeObject(jt));
            return JsonConvert.SerializeObject(all);
        }
        //选择文件夹
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelectOpenFile(List<string> args, frmMain fm)
        {
            // Lets the user pick a folder on the UI thread and returns it encoded the same way as
            // SoundOpenFile, "%20" for spaces and a literal "+", under data.path.
            string path = string.Empty;
            JObject all = new JObject();
            JObject jt = new JObject();
            try
            {
                fm.Invoke((Action)(() =>
                {
                    FolderBrowserDialog fbd = new FolderBrowserDialog();
                    if (fbd.ShowDialog() == DialogResult.OK)
                    {
                        path = fbd.SelectedPath;
                    }
                }));
                if (string.IsNullOrEmpty(path))
                {
                    jt.Add("success", false);
                    jt.Add("errormsg", "");
                }
                else
                {
                    path = HttpUtility.UrlEncode(path);
                    path = path.Replace("+", "%20");
                    path = path.Replace("%2b", "+");
                    jt.Add("success", true);
                    jt.Add("errormsg", "");
                    jt.Add("path", path);
                }
            }
            catch (Exception ee)
            {
                jt.Add("success", false);
                jt.Add("errormsg", ee.ToString());
                MyDeBug.debug("SyvoNo-SelectOpenFile:" + ee.ToString());
            }
            all.Add("method", "SelectOpenFileCallBack");
            all.Add("data", JsonConvert.SerializeObject(jt));
            return JsonConvert.SerializeObject(all);
        }
        //打开文件夹
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenFile(List<string> args, frmMain fm)
        {
            // Opens args[1] in Explorer if it names an existing directory; anything else is only
            // logged, and the method returns without telling the caller.
            string path = args[1];
            try
            {
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                {
                    MyDeBug.debug("SyvoNo-OpenFile: not a folder: " + path);
                    return;
                }
                // The full path is wrapped in quotes so a folder name containing spaces reaches
                // Explorer as a single argument.
                string folder = Path.GetFullPath(path);
                Process.Start("explorer.exe", "\"" + folder + "\"");
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-OpenFile:" + ee.ToString());
            }
        }
        //数据备份
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetBackups(List<string> args)
        {
            // Zips the local config files found for this site, uploads the archive to
            // sendfile.aspx, and reports success when the server answers "bakdata ok". Files that
            // don't exist are simply left out, so an archive may hold anywhere from none to six
            // entries.
            JObject all = new JObject();
            JObject data = new JObject();
            string appconfigpath = null;
            string zippath = null;
            bool d = false;
            string s = "";
            try
            {
                wwHttp hh = new wwHttp();
                hh.PostMode = 2;
                hh.KeepAlive = true;
                hh.AddPostKey("RESET", "");
                hh.AddPostKey("sn", LRPara.SN);
                // Files live under My Documents\<LRDataName>\<full SITEID>\; the same folder is
                // used by SetRestore to extract them back.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\" + LRPara.LRDataName + "\\" + LRPara.SITEID + "\\";
                appconfigpath = path + "appconfig.xml";
                zippath = path + "bakdata.zip";
                // Any previous archive is deleted first so Create starts a new file rather than
                // reusing stale content.
                if (File.Exists(zippath)) File.Delete(zippath);
                bool isCann = false;
                using (C1ZipFile zip = new C1ZipFile())//创建压缩文件
                {
                    zip.Create(zippath);
                    if (File.Exists(appconfigpath)) zip.Entries.Add(appconfigpath, 0);//判断文件是否存在 存在则加入压缩文件
                    appconfigpath = path + "appconfig2.0.xml";//公共配置文件
                    if (File.Exists(appconfigpath)) zip.Entries.Add(appconfigpath, 0);
                    appconfigpath = path + "sendurl2.0_xml.bin";//私人配置文件
                    if (File.Exists(appconfigpath)) zip.Entries.Add(appconfigpath, 0);
                    appconfigpath = path + "invite_xml.bin";//常用邀请语
                    if (File.Exists(appconfigpath)) zip.Entries.Add(appconfigpath, 0);
                    appconfigpath = path + "webfilelist.bin";//常用文件
                    if (File.Exists(appconfigpath)) zip.Entries.Add(appconfigpath, 0);
                    // The per-user config name combines site id, user id and language; when it is
                    // included, isCann adds note=savecann and the language to the upload URL.
                    appconfigpath = path + "cann_" + LRPara.SITEID + "_" + LRPara.USERID + "_" + LRPara.LNG + ".config";//常用常见
                    if (File.Exists(appconfigpath))
                    {
                        zip.Entries.Add(appconfigpath, 0);
                        isCann = true;
                    }
                    // The archive is closed before it is attached, so the complete file is on disk
                    // when the upload reads it.
                    zip.Close();//最后关闭压缩文件
                }
                // A failure to attach the file only records its message; the request is still
                // sent, and success depends on the server's reply.
                if (!hh.AddPostFile("File1", zippath))//添加要上传的文件
                {
                    s = hh.ErrorMsg;
                }
                // DateTime.Now.Ticks gives each upload a different uploadId; unlike other requests
                // here, the site id is trimmed with Remove(0, 3), which has the same effect as
                // Substring(3).
                hh.GetUrl(LRPara.SWT_SERVER_HOST + "oc/sendfile.aspx" + CommonClass.CdnQuery() + "uploadId=" + DateTime.Now.Ticks + "&oname=" + LRPara.USERID + "&siteid=" + LRPara.SITEID.Remove(0, 3) + (isCann ? ("&note=savecann&lng=" + LRPara.LNG) : ""));
                if (hh.Error)
                {
                    s = hh.ErrorMsg;
                }
                string r = hh.Headers["r"];
                if (r == "bakdata ok")
                {
                    d = true;
                }
            }
            catch (Exception ee)
            {
                s = ee.ToString();
                MyDeBug.debug("FrmJSAPI_Self-GetBackups:" + ee.ToString());
            }
            data.Add("success", d);
            data.Add("errormsg", s);
            all.Add("method", "Self_BackupsCallBack");
            all.Add("data", JsonConvert.SerializeObject(data));
            return JsonConvert.SerializeObject(all);
        }
        //数据还原
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SetRestore(List<string> args)
        {
            // Downloads the backup archive from downfile.aspx and extracts known config files into
            // the local site folder. When the "r" header is "ok", the stream is saved as
            // bakdata.zip and five specific files are restored, each overwriting any existing
            // copy. Other entries in the archive are not extracted.
            JObject all = new JObject();
            JObject data = new JObject();
            string appconfigpath = null;
            string zippath = null;
            bool d = false;
            string s = "";
            StreamReader sr = null;
            try
            {
                wwHttp hh = new wwHttp();
                hh.PostMode = 2;
                hh.KeepAlive = true;
                hh.AddPostKey("RESET", "");
                hh.AddPostKey("sn", LRPara.SN);
                hh.AddPostKey("oname", LRPara.USERID);
                hh.AddPostKey("siteid", LRPara.SITEID.Remove(0, 3));
                hh.AddPostKey("act", "restoredata");
                // GetUrlStream returns the response as a reader; the finally block closes it on
                // every path, including exceptions.
                sr = hh.GetUrlStream(LRPara.SWT_SERVER_HOST + "oc/downfile.aspx" + CommonClass.CdnQuery());
                if (hh.Error)
                {
                    d = hh.Error;
                }
                string r = hh.Headers["r"];
                if (r == "ok")
                {
                    if (sr != null)
                    {
                        string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\" + LRPara.LRDataName + "\\" + LRPara.SITEID + "\\";
                        zippath = path + "bakdata.zip";//下载路径
                        // The raw bytes are copied from BaseStream in 1024-byte chunks rather than
                        // read as text, so the zip arrives unchanged.
                        byte[] data1 = new byte[1024];
                        using (System.IO.FileStream file = System.IO.File.Create(zippath, 1024))//创建写入的文件
                        {
                            int read;
                            while ((read = sr.BaseStream.Read(data1, 0, data1.Length)) > 0)
                            {
                                file.Write(data1, 0, read);
                            }
                        }
                        string appconfigPath = string.Empty;
                        using (C1.C1Zip.C1ZipFile zip = new C1.C1Zip.C1ZipFile())
                        {
                            zip.Open(zippath);//打开压缩文件
                            // Entries are matched by exact FileName; the per-user config that
                            // backup may add is not among the names listed, so it stays in the
                            // archive.
                            for (int i = 0; i < zip.Entries.Count; i++)
                            {
                                C1ZipEntry entry = zip.Entries[i];
                                if (entry.FileName == "appconfig.xml")
                                {
                                    appconfigPath = path + entry.FileName;
                                    // The existing file is deleted before Extract so the restored
                                    // copy replaces it.
                                    if (File.Exists(appconfigPath)) File.Delete(appconfigPath);
                                    zip.Entries.Extract(i, appconfigPath);
                                }
                                else if (entry.FileName == "appconfig2.0.xml")
                                {
                                    appconfigPath = path + entry.FileName;
                                    if (File.Exists(appconfigPath)) File.Delete(appconfigPath);
                                    zip.Entries.Extract(i, appconfigPath);
                                }
                                else if (entry.FileName == "sendurl2.0_xml.bin")
                                {
                                    appconfigPath = path + entry.FileName;
                                    if (File.Exists(appconfigPath)) File.Delete(appconfigPath);
                                    zip.Entries.Extract(i, appconfigPath);
                                }
                                else if (entry.FileName == "invite_xml.bin")
                                {
                                    appconfigPath = path + entry.FileName;
                                    if (File.Exists(appconfigPath)) File.Delete(appconfigPath);
                                    zip.Entries.Extract(i, appconfigPath);
                                }
                                else if (entry.FileName == "webfilelist.bin")
                                {
                                    appconfigPath = path + entry.FileName;
                                    if (File.Exists(appconfigPath)) File.Delete(appconfigPath);
                                    zip.Entries.Extract(i, appconfigPath);
                                }
                            }
                            zip.Close();
                        }
                    }
                    // Set once the header says "ok", even when no stream came back and nothing was
                    // extracted.
                    d = true;
                }
            }
            catch (Exception ee)
            {
                d = false;
                s = ee.ToString();
                MyDeBug.debug("FrmJSAPI_Self-SetRestore:" + ee.ToString());
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
            data.Add("success", d);
            data.Add("errormsg", s);
            all.Add("method", "Self_RestoreCallBack");
            all.Add("data", JsonConvert.SerializeObject(data));
            return JsonConvert.SerializeObject(all);
        }
        //历史会话消息类型获取
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDialogueTtpe(List<string> args)
        {
            // Requests the history-chat message types with action get_histtorychattype; when
            // SWT_APPID is 0 it returns ErrCallBack, otherwise it sends and returns null.
            JObject data = new JObject();
            JObject all = new JObject();
            try
            {
                JObject j = new JObject();
                JObject k = new JObject();
                k.Add("siteid", (string)LRPara.SITEID);
                k.Add("userid", (string)LRPara.USERID);
                j["action"] = "get_histtorychattype";
                j["text"] = k.ToString(Newtonsoft.Json.Formatting.None);
                if (LRPara.SWT_APPID == 0)
                {
                    all.Add("method", "ErrCallBack");
                    all.Add("data", JsonConvert.SerializeObject(data));
                }
                else
                {
                    ProcessMessage pm = new ProcessMessage();
                    pm.msgtype = "SyvoNo";
                    pm.msgtext = JsonConvert.SerializeObject(j);
                    pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                    pm.callbackfunction = "GetDialogueTtpeCallBack";
                    SendProcessMessage.Send(pm);
                    return null;
                }
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-SelfGetSendFileList:" + ee.ToString());
            }
            return JsonConvert.SerializeObject(all);
        }
        //历史会话消息类型设置
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SetDialogueTtpe(List<string> args)
        {
            // Sends history-chat type settings from args[1], a JSON object that gets site and user
            // id added. Unlike the other setters, it checks SWT_APPID and returns ErrCallBack when
            // it is 0. Bad JSON or existing id keys are only logged, and the method then returns
            // "{}".
            JObject data = new JObject();
            JObject all = new JObject();
            try
            {
                JObject j = new JObject();
                JObject k = JObject.Parse(args[1]);
                k.Add("siteid", (string)LRPara.SITEID);
                k.Add("userid", (string)LRPara.USERID);
                j["action"] = "set_histtorychattype";
                j["text"] = k.ToString(Newtonsoft.Json.Formatting.None);
                if (LRPara.SWT_APPID == 0)
                {
                    all.Add("method", "ErrCallBack");
                    all.Add("data", JsonConvert.SerializeObject(data));
                }
                else
                {
                    ProcessMessage pm = new ProcessMessage();
                    pm.msgtype = "SyvoNo";
                    pm.msgtext = JsonConvert.SerializeObject(j);
                    pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                    pm.callbackfunction = "SetDialogueTtpeCallBack";
                    SendProcessMessage.Send(pm);
                    return null;
                }
            }
            catch (Exception ee)
            {
                MyDeBug.debug("SyvoNo-SelfGetSendFileList:" + ee.ToString());
            }
            return JsonConvert.SerializeObject(all);
        }


        #endregion
        #endregion
    }


}
