/*
 * Fetches and saves site settings, and sends a broadcast command message, through wwHttp POST
 * requests to LRPara.SWT_SERVER_HOST. Every request posts LRPara.SN, names the site by
 * LRPara.SITEID with its first three characters removed, and judges the outcome by the response
 * header "r". The read methods post each wanted setting name as an empty field and pass the body
 * through jieya_Stream. They then parse space-separated name/value lines, keeping only the names
 * that were asked for. GetSettings hands lists of more than 100 names to GetSettings_More, which
 * sends them in batches of at most 100 and merges the answers into one JObject.
 */
using HistoryRecord.Common.Http;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;

namespace SyvoNo
{
    public partial class SettingsManage
    {

        /// <summary>
        /// Returns a JObject whose "code" is 0 with "settings" on success, 3 on a transport error,
        /// 4 when the body is empty, 5 when header "r" is not "load ok", and 6 on any exception. A
        /// null keys list throws at the count check and ends prinolia 6.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetSettings(List<string> keys, string act = "")
        {
            // The same JObject is returned on every path; it only ever receives a "code" and, on
            // success, a "settings" property.
            JObject err = new JObject();

            try
            {
                // Lists of more than 100 names are answered by GetSettings_More instead, which
                // reports any failed batch as code -1 rather than as 3, 4 or 5.
                if (keys.Count > 100)
                    return GetSettings_More(keys, act);

                wwHttp myHttp = new wwHttp();
                myHttp.PostMode = 2;
                myHttp.KeepAlive = true;
                myHttp.AddPostKey("sn", LRPara.SN);

                if (keys != null && keys.Count > 0)
                {
                    // A name that URL-decodes to text containing '|' is written back into the
                    // caller's list in decoded form, so the caller's list is changed. The decoded
                    // name is both the posted field and the name matched later by Contains. Each
                    // name is posted with an empty value.
                    for (int i = 0; i < keys.Count; i++)
                    {
                        if (HttpUtility.UrlDecode(keys[i]).Split('|').Length > 1)
                        {
                            keys[i] = HttpUtility.UrlDecode(keys[i]);
                            myHttp.AddPostKey(keys[i], "");
                        }
                        else
                        {
                            myHttp.AddPostKey(keys[i], "");
                        }
                    }
                }

                // siteid fills {0} and act fills {1}; a null or empty act is sent as "load".
                string fullPath = LRPara.SWT_SERVER_HOST + "oc/SiteSetting1.aspx?siteid={0}&act={1}" + CommonClass.CdnQuery2();
                string siteid = string.Empty;
                // The first three characters of SITEID are dropped. A non-empty SITEID shorter
                // than three characters throws and ends prinolia 6.
                if (LRPara.SITEID != "")
                    siteid = LRPara.SITEID.Remove(0, 3);

                // The stream is fetched first and checked afterwards: a transport error shown by
                // myHttp.Error returns code 3 at once, before any header is read.
                System.IO.StreamReader srUpdate =
                   myHttp.GetUrlStream(string.Format(fullPath, siteid, string.IsNullOrEmpty(act) ? "load" : act));
                if (myHttp.Error)
                {
                    MyDeBug.debug("SettingsManage-GetSettings:ErrorMsg=" + myHttp.ErrorMsg);
                    err.Add("code", 3);
                    return err;
                }
                // Only the exact, case-sensitive value "load ok" counts. A missing header yields
                // null, which compares unequal and leads to code 5.
                string r = myHttp.Headers["r"];
                if (string.Compare(r, "load ok") == 0)
                {
                    // The body goes through jieya_Stream before reading. A zero-length result is
                    // reported prinolia 4, not as an empty settings object.
                    System.IO.MemoryStream ms = myHttp.jieya_Stream(srUpdate, false);
                    if (ms.Length > 0)
                    {
                        System.IO.StreamReader sr = new System.IO.StreamReader(ms);
                        string line;
                        char[] separetoer = new char[] { ' ' };
                        JObject settingObj = new JObject();
                        while ((line = sr.ReadLine()) != null)
                        {
                            // Each line is split on single spaces: the first token is the setting
                            // name and the second its URL-encoded value; further tokens are
                            // dropped. A matching line without a space throws on kvpair[1], and
                            // the call returns code 6.
                            string[] kvpair = line.Split(separetoer);
                            if (keys.Contains(kvpair[0]))
                            {
                                string vName = string.Empty;
                                vName = kvpair[0];

                                // After decoding, the page-language suffix is removed from keys
                                // inside the value. With PageLng "cn", "title_cn":"x" becomes
                                // "title":"x", a_cn: becomes a:, and "b_ecn": becomes "b":. A name
                                // returned twice throws on Add and gives code 6.
                                settingObj.Add(vName, HttpUtility.UrlDecode(kvpair[1]).Replace("_" + SystemPara.PageLng + "\"", "\"").Replace("_" + SystemPara.PageLng + ":", ":").Replace("_e" + SystemPara.PageLng + "\":", "\":"));
                            }
                        }
                        // Code 0 is also returned when no line matched, with an empty settings
                        // object.
                        err.Add("code", 0);
                        err.Add("settings", settingObj);
                    }
                    else
                    {
                        MyDeBug.debug("SettingsManage-GetSettings:no data");
                        err.Add("code", 4);
                    }
                }
                else
                {
                    MyDeBug.debug("SettingsManage-GetSettings:r=" + r);
                    err.Add("code", 5);
                }
            }
            catch (Exception ex)
            {
                err.Add("code", 6);
                MyDeBug.debug("SettingsManage-GetSettings:" + ex.ToString());
            }

            return err;
        }

        /// <summary>
        /// keys > 100时，分批请求
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="act"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetSettings_More(List<string> keys, string act)
        {
            JObject err = new JObject();
            // settingObj collects the values from every batch, but it is returned only if no batch
            // failed.
            JObject settingObj = new JObject();

            // faild counts batches that hit a transport error, a header other than "load ok", or
            // an empty body. Any count above zero makes the whole result code -1 with no settings.
            int faild = 0;

            try
            {
                List<string> key1 = new List<string>();
                List<string> key2 = new List<string>();
                // page is Count / 100 + 1. For 250 names that gives 3 batches of 100, 100 and 50.
                // For 200 names it is also 3, and the third batch posts only "sn".
                int page = keys.Count / 100 + 1;

                for (int i = 0; i < page; i++)
                {
                    var query = new List<string>();

                    // key1 and key2 take turns holding the names not yet sent. The first pass
                    // sends from the caller's list itself and copies every name into key2. Each
                    // later pass clears one list, refills it from the other, and sends from that
                    // other list. Each sent name is removed from the refilled copy, so the copy
                    // ends holding what is left for the next pass.
                    if (i == 0)
                    {
                        keys.ForEach(val => {
                            key2.Add(val);
                        });

                        query = keys;
                    }
                    else if (i % 2 == 0)
                    {
                        key2.Clear();
                        query = key1;
                        key1.ForEach(val => {
                            key2.Add(val);
                        });
                    }
                    else
                    {
                        key1.Clear();
                        query = key2;
                        key2.ForEach(val => {
                            key1.Add(val);
                        });
                    }

                    // x caps a batch at 100 names: it starts at 1 and the loop stops once it
                    // passes 100. With 250 names, pass 0 sends the first 100 and key2 keeps 150.
                    // Pass 1 sends 100 of those and key1 keeps 50. Pass 2 sends the last 50.
                    int x = 1;

                    wwHttp myHttp = new wwHttp();
                    myHttp.PostMode = 2;
                    myHttp.KeepAlive = true;
                    myHttp.AddPostKey("sn", LRPara.SN);

                    if (query != null && query.Count > 0)
                    {
                        for (int j = 0; j < query.Count; j++)
                        {
                            if (x > 100)
                                break;

                            // The sent name is removed from the copy before it may be replaced by
                            // its decoded form, so Remove still matches the stored value. On pass
                            // 0 query is the caller's list, so decoded names are written back into
                            // it.
                            if (i % 2 == 0)
                            {
                                key2.Remove(query[j]);
                            }
                            else
                            {
                                key1.Remove(query[j]);
                            }

                            if (HttpUtility.UrlDecode(query[j]).Split('|').Length > 1)
                            {
                                query[j] = HttpUtility.UrlDecode(query[j]);
                                myHttp.AddPostKey(query[j], "");
                            }
                            else
                            {
                                myHttp.AddPostKey(query[j], "");
                            }

                            x++;
                        }
                    }

                    string fullPath = LRPara.SWT_SERVER_HOST + "oc/SiteSetting1.aspx?siteid={0}&act={1}" + CommonClass.CdnQuery2();
                    string siteid = string.Empty;
                    if (LRPara.SITEID != "")
                        siteid = LRPara.SITEID.Remove(0, 3);

                    System.IO.StreamReader srUpdate =
                       myHttp.GetUrlStream(string.Format(fullPath, siteid, string.IsNullOrEmpty(act) ? "load" : act));
                    // A failed batch is counted and skipped. Its names were already removed from
                    // the remaining list, so later batches cover only the rest.
                    if (myHttp.Error)
                    {
                        MyDeBug.debug("SettingsManage-GetSettings:ErrorMsg=" + myHttp.ErrorMsg);
                        faild++;
                        continue;
                    }

                    string r = myHttp.Headers["r"];
                    if (string.Compare(r, "load ok") == 0)
                    {
                        System.IO.MemoryStream ms = myHttp.jieya_Stream(srUpdate, false);
                        if (ms.Length > 0)
                        {
                            System.IO.StreamReader sr = new System.IO.StreamReader(ms);
                            string line;
                            char[] separetoer = new char[] { ' ' };
                            while ((line = sr.ReadLine()) != null)
                            {
                                string[] kvpair = line.Split(separetoer);
                                // Only names sent in this batch are kept. A name returned by two
                                // batches throws on Add and ends prinolia 6.
                                if (query.Contains(kvpair[0]))
                                {
                                    string vName = string.Empty;
                                    vName = kvpair[0];

                                    // Unlike GetSettings, values here are only URL-decoded;
                                    // page-language suffixes are left in place.
                                    settingObj.Add(vName, HttpUtility.UrlDecode(kvpair[1]));
                                }
                            }
                        }
                        else
                        {
                            MyDeBug.debug("SettingsManage-GetSettings:no data");
                            faild++;
                            continue;
                        }
                    }
                    else
                    {
                        MyDeBug.debug("SettingsManage-GetSettings:r=" + r);
                        faild++;
                        continue;
                    }
                }

                // Success needs every batch to succeed; partial results are never returned.
                if (faild == 0)
                {
                    err.Add("code", 0);
                    err.Add("settings", settingObj);
                }
                else
                {
                    err.Add("code", -1);
                }
            }
            catch (Exception ex)
            {
                err.Add("code", 6);
                MyDeBug.debug("SettingsManage-GetSettings:" + ex.ToString());
            }

            return err;
        }

        /// <summary>
        /// Sends the same request and parses it the same way as GetSettings, but without batching,
        /// so any number of names goes in one request. Matching names other than "" and
        /// "prologue2_cn" are stored with their raw, still URL-encoded value. A null keys list
        /// skips the posting loop but throws at Contains once a line is read, giving code 6.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetYmSettings(List<string> keys, string act = "")
        {
            JObject err = new JObject();

            try
            {
                wwHttp myHttp = new wwHttp();
                myHttp.PostMode = 2;
                myHttp.KeepAlive = true;
                myHttp.AddPostKey("sn", LRPara.SN);

                if (keys != null && keys.Count > 0)
                {
                    for (int i = 0; i < keys.Count; i++)
                    {
                        if (HttpUtility.UrlDecode(keys[i]).Split('|').Length > 1)
                        {
                            keys[i] = HttpUtility.UrlDecode(keys[i]);
                            myHttp.AddPostKey(keys[i], "");
                        }
                        else
                        {
                            myHttp.AddPostKey(keys[i], "");
                        }
                    }
                }

                string fullPath = LRPara.SWT_SERVER_HOST + "oc/SiteSetting1.aspx?siteid={0}&act={1}" + CommonClass.CdnQuery2();
                string siteid = string.Empty;
                if (LRPara.SITEID != "")
                    siteid = LRPara.SITEID.Remove(0, 3);

                System.IO.StreamReader srUpdate =
                   myHttp.GetUrlStream(string.Format(fullPath, siteid, string.IsNullOrEmpty(act)? "load" : act));
                if (myHttp.Error)
                {
                    MyDeBug.debug("SettingsManage-GetSettings:ErrorMsg=" + myHttp.ErrorMsg);
                    err.Add("code", 3);
                    return err;
                }
                string r = myHttp.Headers["r"];
                if (string.Compare(r, "load ok") == 0)
                {
                    System.IO.MemoryStream ms = myHttp.jieya_Stream(srUpdate, false);
                    if (ms.Length > 0)
                    {
                        System.IO.StreamReader sr = new System.IO.StreamReader(ms);
                        string line;
                        char[] separetoer = new char[] { ' ' };
                        JObject settingObj = new JObject();
                        while ((line = sr.ReadLine()) != null)
                        {
                            string[] kvpair = line.Split(separetoer);
                            if (keys.Contains(kvpair[0]))
                            {
                                string vName = string.Empty;
                                vName = kvpair[0];
                                if (vName != "" && vName != "prologue2_cn")
                                {
                                    string t = HttpUtility.UrlDecode(kvpair[1]);
                                    settingObj.Add(vName, kvpair[1]);
                                }
                            }
                        }
                        err.Add("code", 0);
                        err.Add("settings", settingObj);
                    }
                    else
                    {
                        MyDeBug.debug("SettingsManage-GetSettings:no data");
                        err.Add("code", 4);
                    }
                }
                else
                {
                    MyDeBug.debug("SettingsManage-GetSettings:r=" + r);
                    err.Add("code", 5);
                }
            }
            catch (Exception ex)
            {
                err.Add("code", 6);
                MyDeBug.debug("SettingsManage-GetSettings:" + ex.ToString());
            }

            return err;
        }

        /// <summary>
        /// 下发自定義命令消息
        /// </summary>
        /// <param name="msgContent">消息內容</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendBroadcastCommandMsg(string msgContent)
        {
            // retResult stays false on every path except a response header "r" equal to "ok".
            bool retResult = false;

            int retryCnt = 0;

            wwHttp myHttp = null;
            string siteid = string.Empty;
            string r = string.Empty;

            try
            {
                // An empty content is rejected and nothing is sent.
                bool errCode = string.IsNullOrEmpty(msgContent);
                if (errCode)
                {
                    MyDeBug.debug(string.Format("SettingsManage-SendBroadcastCommandMsg:msgContent:{0} ErrInfo:CheckErr ErrMsg:{1}", msgContent, "消息内容 为空"));
                    return retResult;
                }

                // The content is Base64-encoded first and then prefixed with "configdata:", so the server
                // receives "configdata:" followed by the encoded text.
                msgContent = string.Format("configdata:{0}", CheckData.Base64Encode(msgContent));

                retryCnt = 0;
                myHttp = new wwHttp();
                myHttp.PostMode = 2;
                myHttp.KeepAlive = true;

                siteid = string.Empty;
                if (LRPara.SITEID != "")
                    siteid = LRPara.SITEID.Remove(0, 3);

                // At most three attempts are made on the same wwHttp object. An error at retryCnt
                // 0 or 1 triggers another attempt; an error at retryCnt 2 is logged and returns
                // false.
                while (true)
                {
                    // From the second attempt on, a "RESET" key is added before all fields are
                    // posted again.
                    if (retryCnt > 0)
                        myHttp.AddPostKey("RESET", "");

                    myHttp.AddPostKey("sn", LRPara.SN);
                    myHttp.AddPostKey("siteid", siteid);
                    // oname carries LRPara.USERID and msgkind is fixed at "75".
                    myHttp.AddPostKey("oname", LRPara.USERID);
                    myHttp.AddPostKey("msgkind", "75");
                    myHttp.AddPostKey("msg", msgContent);

                    string fullPath = LRPara.SWT_SERVER_HOST + "nr/o_addcommandmsg.aspx" + CommonClass.CdnQuery2();
                    myHttp.GetUrl(fullPath);
                    if (!myHttp.Error)
                        break;

                    if (retryCnt >= 2)
                    {
                        // The logged content is the encoded "configdata:" form, because msgContent
                        // was reassigned above.
                        MyDeBug.debug(string.Format("SettingsManage-SendBroadcastCommandMsg:msgContent:{0} ErrInfo:http err ErrorMsg:{1}", msgContent, myHttp.ErrorMsg));
                        return retResult;
                    }

                    retryCnt++;
                }

                r = myHttp.Headers["r"];
                if (string.Compare(r, "ok") == 0)
                {
                    retResult = true;
                }
                else
                {
                    MyDeBug.debug("SettingsManage-SendBroadcastCommandMsg:r=" + r);
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug(string.Format("SettingsManage-SendBroadcastCommandMsg:msgContent:{0} ErrInfo:Exception ErrMsg:{1}", msgContent, ex.ToString()));
            }

            return retResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject SaveSettings(JObject settings)
        {
            // retResult here only flags an oversized value; it does not reflect the server's
            // answer.
            bool retResult = true;
            JObject err = new JObject();

            try
            {
                // sharel and options capture the blockiplist_share value, and numsetting and
                // strNumsetting capture visitor_location_share. Both pairs are used only after a
                // successful save.
                bool sharel = false;
                string options = string.Empty;
                bool blockiplist_share = false;
                bool numsetting = false;
                string strNumsetting = string.Empty;

                try
                {
                    // blockiplist_share is enabled for one specific SITEID only. Any exception
                    // here, such as a null SITEID, leaves it false.
                    if (LRPara.SITEID.ToString() == "DFT37110994")
                        blockiplist_share = true;
                }
                catch { }

                wwHttp req = new wwHttp();
                req.PostMode = 2;
                req.KeepAlive = true;
                req.AddPostKey("sn", LRPara.SN);
                IEnumerable<JProperty> jproperty = settings.Properties();
                foreach (var item in jproperty)
                {
                    // A value longer than 102400 characters under a non-empty name stops the loop.
                    // The request is then never sent and code -88 is returned.
                    if (item.Name.ToString() != "" && item.Value.ToString().Length > 102400)
                    {
                        retResult = false;
                        break;
                    }

                    string qName = string.Empty;
                    // Both branches post the name unchanged with the value's string form; names
                    // containing '|' are not decoded here.
                    if (item.Name.ToString().Split('|').Length > 1)
                    {
                        qName = item.Name.ToString();
                        string setValue = item.Value.ToString();
                        req.AddPostKey(qName, item.Value.ToString());
                    }
                    else
                    {
                        qName = item.Name;
                        req.AddPostKey(item.Name, item.Value.ToString());
                    }

                    if (qName == "visitor_location_share")
                    {
                        numsetting = true;
                        strNumsetting = item.Value.ToString();
                    }

                    try
                    {
                        if (blockiplist_share && qName == "blockiplist_share")
                        {
                            sharel = true;
                            // The string cast throws for a token such as an object or array.
                            // sharel is already true by then, so with the error swallowed, options
                            // stays empty.
                            options = (string)item.Value;
                        }
                    }
                    catch { }
                }

                if (!retResult)
                {
                    MyDeBug.debug("SettingsManage-SaveSettings:ErrorMsg=参数超长");
                    err.Add("code", -88);
                    return err;
                }

                // Saving posts to SiteSetting.aspx with act "save chatwin", not the
                // SiteSetting1.aspx used for loading; siteid is the only format argument.
                string fullPath = LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx?siteid={0}&act=save chatwin" + CommonClass.CdnQuery2();
                string siteid = string.Empty;
                if (LRPara.SITEID != "")
                    siteid = LRPara.SITEID.Remove(0, 3);

                req.GetUrl(string.Format(fullPath, siteid));

                if (req.Error)
                {
                    MyDeBug.debug("SettingsManage-SaveSettings:ErrorMsg=" + req.ErrorMsg);
                    err.Add("code", 3);
                    return err;
                }
                string r = req.Headers["r"];
                // Success needs header "r" to be exactly "ok". The codes differ from GetSettings:
                // 3 means a transport error, 4 any other header, 5 an exception, and -88 an
                // oversized value.
                if (string.Compare(r, "ok") == 0)
                {
                    err.Add("code", 0);
                    try
                    {
                        // The follow-up jobs are queued on the thread pool after code 0 is set.
                        // Their outcome never changes the returned code, and a failure to queue
                        // them is ignored.
                        if (numsetting)
                        {
                            // strNumsetting is the visitor_location_share value as a string.
                            ThreadPool.QueueUserWorkItem(new WaitCallback(SetTXIPLocationConfigThreadFunc), strNumsetting);
                        }
                    }
                    catch { }
                    try
                    {
                        // This job is queued only for the specific site, and only if
                        // blockiplist_share was among the saved properties.
                        if (blockiplist_share && sharel)
                            ThreadPool.QueueUserWorkItem(new WaitCallback(SetShieldByIPWithLastTwoSegmentConfigThreadFunc), options);
                    }
                    catch { }
                }
                else
                {
                    err.Add("code", 4);
                    MyDeBug.debug("SettingsManage-SaveSettings:r=" + r);
                }
            }
            catch (Exception ex)
            {
                err.Add("code", 5);
                MyDeBug.debug("SettingsManage-SaveSettings:" + ex.ToString());
            }

            return err;
        }

    }
}
