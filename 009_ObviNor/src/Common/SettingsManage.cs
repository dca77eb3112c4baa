/*
 * Reads and writes this machine's settings on the server over HTTP through wwHttp: each request
 * posts SystemPara.SN as t1 plus one form field per setting key, to a /setting URL built from
 * SystemPara.SWT_SERVER_HOST, the site id and CdnQuery2. GetSettings sends lists of up to 100 keys
 * in one request and hands longer lists to GetSettings_More, which sends them in rounds of at most
 * 100 and merges the results. Replies must be gzip-encoded; read replies are decompressed and
 * parsed as space-separated key and value lines. The three JObject methods report their outcome as
 * a numeric "result" in the returned object rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Web;
using HistoryRecord.Common.Http;

namespace ObviNor.Common
{
    //保存本机设置
    public class SettingsManage
    {
        //读取设置项 成功result=0  |4获取zip失败|5zip格式错误|6异常
        public static JObject GetSettings(List<string> keys, string act = "")
        {
            JObject result = new JObject();

            try
            {
                // Lists over 100 keys go to the batched path before anything is posted, and the
                // same list object is passed on.
                if(keys.Count>100)
                {
                    return GetSettings_More(keys, act);
                }

                wwHttp dredir = new wwHttp();
                dredir.PostMode = 2;
                dredir.KeepAlive = true;
                dredir.AddPostKey("t1", SystemPara.SN);//这儿传入这个，主要是给服务器并发计数用

                if (keys != null && keys.Count > 0)
                {
                    for (int i = 0; i < keys.Count; i++)
                    {
                        // A key whose URL-decoded form contains '|' is replaced in the caller's
                        // list by that decoded form and posted decoded, e.g. "a%7Cb" becomes
                        // "a|b"; other keys are posted as given, so the reply lines are later
                        // matched against the stored form.
                        if (System.Web.HttpUtility.UrlDecode(keys[i]).Split('|').Length > 1)
                        {
                            keys[i] = System.Web.HttpUtility.UrlDecode(keys[i]);
                            dredir.AddPostKey(keys[i], "");
                        }
                        else
                        {
                            dredir.AddPostKey(keys[i], "");
                        }
                    }
                }
                string Url = SystemPara.SWT_SERVER_HOST + "/setting?siteid={0}&sn=YOUR_SERIAL_NUMBER&hddorgid=99" + CdnQuery2();
                var siteid = string.Empty;
                // The site id sent is SystemPara.Siteid without its first three characters; an
                // empty Siteid sends an empty id, and one shorter than three characters throws and
                // ends in result 6.
                if (SystemPara.Siteid != "") siteid = SystemPara.Siteid.Remove(0,3);
                StreamReader soap = dredir.GetUrlStream(string.Format(Url, siteid, string.IsNullOrEmpty(act) ? "mget" : act));
                // A transport error reported by wwHttp returns result 3 with no setting object.
                if (dredir.Error)
                {
                    MyDebug.debug("获取用户设置错误1:" + dredir.ErrorMsg);
                    result.Add("result", 3);
                    return result;
                }
                string coding = dredir.Headers["Content-Encoding"];
                // Only a Content-Encoding of exactly "gzip" is accepted; any other value gives
                // result 5.
                if (string.Compare(coding, "gzip") == 0)
                {

                    MemoryStream ms = dredir.jieya_Stream(soap, false);
                    if (ms.Length > 0)
                    {
                        StreamReader read_from_zip = new StreamReader(ms);
                        String line;
                        char[] splitchar = new[] { ' ' };
                        JObject srr = new JObject();
                        // Each line is split on single spaces; the first token is the key and only
                        // the second token, URL-decoded, becomes the value, e.g. "color
                        // red%20dark" stores color = "red dark". Lines whose key was not requested
                        // are skipped; a repeated key or a line with no space throws, and the
                        // method returns 6.
                        while ((line = read_from_zip.ReadLine()) != null)
                        {
                            string[] sp = line.Split(splitchar);
                            if (keys.Contains(sp[0]))
                            {
                                string keystr = string.Empty;
                                keystr = sp[0];
                                srr.Add(keystr, HttpUtility.UrlDecode(sp[1]));
                            }
                        }
                        result.Add("result", 0);
                        result.Add("setting", srr);
                    }
                    else
                    {
                        MyDebug.debug("获取用户设置错误2:返回的zip包为空。");
                        result.Add("result", 4);
                    }
                }
                else
                {
                    MyDebug.debug("获取用户设置错误3: soap返回格式不是zip 而是" + coding);
                    result.Add("result", 5);
                }
            }
            catch (Exception e)
            {
                result.Add("result", 6);
                MyDebug.debug("获取用户设置错误4:" + e.ToString());
            }
            return result;
        }

        //读取设置项(批量) 成功result=0  
        public static JObject GetSettings_More(List<string> keys, string act)
        {
            JObject result = new JObject();
            JObject srr = new JObject();
            int code = 0;
            try
            {
                // Rounds needed: 250 keys give 250/100+1 = 3 rounds of 100, 100 and 50; an exact
                // multiple such as 300 gives 4 rounds, the last one posting only t1.
                int num = keys.Count / 100 + 1;
                //分批借口，索引
                int index = 0;
                // key1 and key2 take turns holding the keys not yet sent: each round reads from
                // one list and removes the sent keys from the other, so the list being iterated is
                // never the one being shrunk.
                List<string> key1 = new List<string>();
                List<string> key2 = new List<string>();

                while (index < num)
                {
                    List<string> keys_t = new List<string>();
                    // Round 0 reads the caller's list and seeds both copies; odd rounds read key2
                    // and rebuild key1 from it, and even rounds after 0 read key1 and rebuild key2
                    // from it.
                    if (index == 0)
                    {
                        keys.ForEach(file => key1.Add(file));
                        keys.ForEach(file => key2.Add(file));
                        keys_t = keys;
                    }
                    else if (index % 2 == 0)
                    {
                        key2.Clear();
                        keys_t = key1;
                        key1.ForEach(file => key2.Add(file));
                    }
                    else
                    {
                        key1.Clear();
                        keys_t = key2;
                        key2.ForEach(file => key1.Add(file));
                    }
                    // i counts the keys posted in this round; the loop stops once 100 have been
                    // added, which leaves the rest in the other list for the next round.
                    int i = 1;

                    wwHttp dredir = new wwHttp();
                    dredir.PostMode = 2;
                    dredir.KeepAlive = true;
                    dredir.AddPostKey("t1", SystemPara.SN);//这儿传入这个，主要是给服务器并发计数用

                    if (keys_t != null && keys_t.Count > 0)
                    {
                        for (int j = 0; j < keys_t.Count; j++)
                        {
                            if (i > 100)
                            {
                                break;
                            }
                            if (index % 2 == 0)
                            {
                                // The key is removed before it is decoded below, so the removal
                                // matches the form stored in the other list.
                                key2.Remove(keys_t[j]);
                            }
                            else
                            {
                                key1.Remove(keys_t[j]);
                            }

                            // Same '|' decoding rule as GetSettings; in round 0 this also rewrites
                            // entries of the caller's list.
                            if (System.Web.HttpUtility.UrlDecode(keys_t[j]).Split('|').Length > 1)
                            {
                                keys_t[j] = System.Web.HttpUtility.UrlDecode(keys_t[j]);
                                dredir.AddPostKey(keys_t[j], "");
                            }
                            else
                            {
                                dredir.AddPostKey(keys_t[j], "");
                            }
                            i++;
                        }
                    }
                    string Url = SystemPara.SWT_SERVER_HOST + "/setting?siteid={0}&sn=YOUR_SERIAL_NUMBER&hddorgid=99" + CdnQuery2();
                    var siteid = string.Empty;
                    if (SystemPara.Siteid != "") siteid = SystemPara.Siteid.Remove(0, 3);
                    StreamReader soap = dredir.GetUrlStream(string.Format(Url, siteid, string.IsNullOrEmpty(act) ? "mget" : act));
                    if (dredir.Error)
                    {
                        MyDebug.debug("获取用户设置错误1:" + dredir.ErrorMsg);
                        // A failed round is counted but does not stop the later rounds.
                        code++;
                    }
                    else
                    {
                        string coding = dredir.Headers["Content-Encoding"];
                        if (string.Compare(coding, "gzip") == 0)
                        {

                            MemoryStream ms = dredir.jieya_Stream(soap, false);
                            if (ms.Length > 0)
                            {
                                StreamReader read_from_zip = new StreamReader(ms);
                                String line;
                                char[] splitchar = new[] { ' ' };
                                while ((line = read_from_zip.ReadLine()) != null)
                                {
                                    string[] sp = line.Split(splitchar);
                                    // Reply keys are checked against the whole list this round
                                    // read from, and matches from every round pile up in one srr;
                                    // a key returned in two rounds throws on Add and gives 6.
                                    if (keys_t.Contains(sp[0]))
                                    {
                                        string keystr = string.Empty;
                                        keystr = sp[0];
                                        srr.Add(keystr, HttpUtility.UrlDecode(sp[1]));
                                    }
                                }
                            }
                            else
                            {
                                MyDebug.debug("获取用户设置错误2:返回的zip包为空。");
                                code++;
                            }
                        }
                        else
                        {
                            MyDebug.debug("获取用户设置错误3: soap返回格式不是zip 而是" + coding);
                            code++;
                        }
                    }
                    index++;
                }
                // Settings are returned only if every round succeeded; any failed round gives -1
                // and drops whatever was collected.
                if (code == 0)
                {
                    result.Add("result", 0);
                    result.Add("setting", srr);
                }
                else
                {
                    result.Add("result", -1);
                }

            }
            catch (Exception e)
            {
                result.Add("result", 6);
                MyDebug.debug("获取用户设置错误4:" + e.ToString());
            }
            return result;
        }

        //保存设置项 成功result=0 
        public static JObject SaveSettings(JObject settings)
        {
            bool falg = true;
            JObject result = new JObject();
            try
            {
                wwHttp dredir = new wwHttp();
                dredir.PostMode = 2;
                dredir.KeepAlive = true;
                dredir.AddPostKey("t1", SystemPara.SN);//这儿传入这个，主要是给服务器并发计数用
                IEnumerable<JProperty> pros = settings.Properties();
                foreach (var pro in pros)
                {
                    // A value longer than 102400 characters stops the loop, and the method then
                    // returns -88 before any request is sent.
                    if (pro.Value.ToString().Length > 102400)
                    {
                        falg = false;
                        break;
                    }
                    
                    // Keys follow the same '|' decoding rule as GetSettings; values are posted as
                    // the token's ToString() text.
                    if (System.Web.HttpUtility.UrlDecode(pro.Name).Split('|').Length > 1)
                    {
                        string key = System.Web.HttpUtility.UrlDecode(pro.Name);
                        string val = pro.Value.ToString();
                        dredir.AddPostKey(key, pro.Value.ToString());
                    }
                    else
                    {
                        dredir.AddPostKey(pro.Name, pro.Value.ToString());
                    }
                }
                if (!falg)
                {
                    MyDebug.debug("保存用户设置错误1:单项值得大小超过业务服务器限制102400");
                    result.Add("result", -88);
                    return result;
                }
                string Url = SystemPara.SWT_SERVER_HOST + "/setting?act=set&siteid={0}&sn=YOUR_SERIAL_NUMBER&hddorgid=99" + CdnQuery2();
                var siteid = string.Empty;
                if (SystemPara.Siteid != "") siteid = SystemPara.Siteid.Remove(0, 3);
                // The reply body is not examined; success is judged only from the transport error
                // flag and the Content-Encoding header.
                dredir.GetUrl(string.Format(Url, siteid));
                if (dredir.Error)
                {
                    MyDebug.debug("保存用户设置错误2:" + dredir.ErrorMsg);
                    result.Add("result", 3);
                    return result;
                }
                string coding = dredir.Headers["Content-Encoding"];
                // A gzip-encoded reply counts as saved (0) and anything else gives 4; these codes
                // differ from GetSettings, where 4 and 5 mean an empty or non-gzip reply and an
                // exception gives 6 rather than 5.
                if (string.Compare(coding, "gzip") == 0)
                {
                    result.Add("result", 0);
                }
                else
                {
                    result.Add("result", 4);
                    MyDebug.debug("保存用户设置错误3:返回的包不是zip，而是" + coding);
                }
            }
            catch (Exception e)
            {
                result.Add("result", 5);
                MyDebug.debug("保存用户设置错误4:" + e.ToString());
            }
            return result;
        }

        //获取服务器cdn地址
        public static string CdnQuery2()
        {
            // With SystemPara.CDNHTTP set, each /setting URL gets empty cdnip and cdncityid values
            // and ip set to SystemPara.SN; otherwise nothing is appended.
            if (SystemPara.CDNHTTP)
            {
                return "&cdnip=&cdncityid=&ip=" + SystemPara.SN;
            }
            return "";
        }
    }
}
