/*
 * Sends client window settings to the site-setting server in POST batches of at most 100 keys, and
 * fetches OAuth bind records and bind logs from the OAuth service. Each method builds a fresh
 * wwHttp request carrying LRPara.SN and adds a tick-count _t query value. Each method reports its
 * outcome as an integer "code" in a new JObject instead of throwing. The batching method uses
 * LRPara.SITEID and LRPara.SWT_SERVER_HOST, and the OAuth methods also send LRPara.SITEID and
 * LRPara.USERID. A code of 0 means success; the other codes separate a transport failure, a
 * rejected or unreadable reply, and a caught exception.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using System.Data;
using Newtonsoft.Json.Linq;
using System.Web;

namespace SyvoNo
{
    /// <summary>
    /// 网站配置管理类
    /// </summary>
    public partial class SettingsManage
    {
        /// <summary>
        /// 保存客户端界面设置
        /// </summary>
        /// <param name="settings">设置列表json</param>
        public JObject SaveSettingsDomain(JObject settings)
        {
            JObject res = new JObject();
            try
            {
                //每次批量最多请求100条
                int countTimes = settings.Count / 100 + 1;
                // Holds the result of the last batch sent: 0 only when every batch is answered
                // "ok", 3 for a transport error, 4 for a rejected reply.
                int code = 0;
                // The two copies take turns. Each pass enumerates one collection while the names
                // it sends are removed from the other, because a JObject cannot be changed while
                // its properties are being enumerated.
                JObject settings1 = new JObject();
                JObject settings2 = new JObject();
                // For example, 250 keys give 250/100+1 = 3 passes of 100, 100 and 50 keys.
                for (int c = 0; c < countTimes; c++)
                {
                    IEnumerable<JProperty> p;
                    if (c == 0)
                    {
                        settings1 = settings.DeepClone() as JObject;
                        settings2 = settings.DeepClone() as JObject;
                        p = settings.Properties();
                    }
                    else if (c % 2 == 0)
                    {
                        // Even pass: sends the keys the previous odd pass left in settings1, and
                        // resets settings2 to that remainder so it can be trimmed.
                        p = settings1.Properties();
                        settings2 = settings1.DeepClone() as JObject;
                    }
                    else
                    {
                        // Odd pass: settings2 holds the keys left after the previous pass, and
                        // settings1 is reset to it and trimmed as this batch is sent.
                        p = settings2.Properties();
                        settings1 = settings2.DeepClone() as JObject;
                    }

                    //数量标记
                    int i = 1;
                    // A new request is made for each batch, and each one carries the serial number
                    // alongside its settings.
                    wwHttp hh = new wwHttp();
                    hh.PostMode = 2;
                    hh.KeepAlive = true;
                    hh.AddPostKey("sn", LRPara.SN);
                    string key = "";
                    bool isMany;
                    foreach (JProperty j in p)
                    {
                        #region 判断请求次数是否超出,超出跳出

                        // i counts the keys added to this batch. The 101st key is neither posted
                        // nor removed, so it starts the next batch.
                        if (i > 100)
                        {
                            break;
                        }

                        #endregion
                        // Names containing '|' are posted under their trimmed form, and other
                        // names go out exactly as stored. The removal below still uses the
                        // untrimmed name.
                        isMany = j.Name.Trim().Split('|').Length > 1;
                        if (!isMany)
                        {
                            hh.AddPostKey(j.Name, j.Value.ToString());
                        }
                        else
                        {
                            key = j.Name.Trim();
                            hh.AddPostKey(key, j.Value.ToString());
                        }

                        if (c % 2 == 0)
                        {
                            settings2.Remove(j.Name);
                        }
                        else
                        {
                            settings1.Remove(j.Name);
                        }

                        ++i;
                    }

                    // The {0} placeholder receives the first three characters of the site id, or
                    // nothing when the site id is empty. A site id shorter than three characters
                    // makes Substring throw, which ends in code 5.
                    string url = LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx?siteid={0}&act=save chatwin" + "&_t=" + DateTime.Now.Ticks.ToString();
                    string qx = string.Empty;
                    if (LRPara.SITEID != "")
                        qx = LRPara.SITEID.Substring(0, 3);
                    hh.GetUrl(string.Format(url, qx));

                    // A failed batch stops the loop, so the batches after it are never sent.
                    if (hh.Error)
                    {
                        MyDeBug.debug("SettingsManage-SaveSettings:ErrorMsg=" + hh.ErrorMsg);
                        code = 3;
                        break;
                    }

                    // The server signals acceptance through the "r" response header, which must
                    // begin with "ok". Anything else is logged and stops the loop with code 4.
                    string r = hh.Headers["r"];
                    if (r.IndexOf("ok") == 0)
                    {
                        code = 0;
                    }
                    else
                    {
                        code = 4;
                        MyDeBug.debug("SettingsManage-SaveSettings:r=" + r);
                        break;
                    }
                }
                res["code"] = Convert.ToInt32(code);
            }
            catch (Exception ex)
            {
                // Any exception raised while building or sending a batch is logged and reported as
                // code 5.
                res["code"] = Convert.ToInt32(5);
                MyDeBug.debug("SettingsManage-SaveSettings:" + ex.ToString());
            }

            return res;
        }


        /// <summary>
        /// 获取OAuth绑定关系
        /// </summary>
        public JObject OAuthGetBinds()
        {
            JObject res = new JObject();
            try
            {

                wwHttp hh = new wwHttp();

                hh.PostMode = 2;
                hh.KeepAlive = true;

                hh.AddPostKey("act", "getbinds");
                hh.AddPostKey("siteid", LRPara.SITEID);
                hh.AddPostKey("oname", LRPara.USERID);
                hh.AddPostKey("sn", LRPara.SN);
                // The trailing "?" lets the timestamp follow directly. The act, site id, oname and
                // serial number are added with AddPostKey.
                string url = SystemPara.OAuth_URL + "API/Bind.ashx?";

                string url2 = url;
                url2 += "_t=" + DateTime.Now.Ticks.ToString();
                string json = hh.GetUrl(url2);
                if (hh.Error)
                {
                    MyDeBug.debug("SettingsManage-OAuthGetBinds:ErrorMsg=" + hh.ErrorMsg);
                    res["code"] = Convert.ToInt32(3);
                    return res;
                }

                JObject j = null;

                // A reply that parses but is not a JSON object, such as an array, gives code 4.
                // Text that fails to parse throws and gives code 6.
                j = JsonConvert.DeserializeObject(json) as JObject;
                if (j == null)
                {
                    res["code"] = Convert.ToInt32(4);
                    return res;
                }

                // The service reports failure through its IsError field rather than through the
                // HTTP call, so a true value there gives code 5.
                bool blAuthenticateSuccess = CheckData.Check_Bool(j["IsError"]) ? false : true;

                if (!blAuthenticateSuccess)
                {
                    MyDeBug.debug("SettingsManage-OAuthGetBinds:json=" + json);
                    res["code"] = Convert.ToInt32(5);
                    // Returns the service's Message token when its text is non-empty, otherwise an
                    // empty string. A reply without Message makes the indexer return null, so
                    // ToString throws and the result is code 6.
                    res["msg"] = j["Message"].ToString() != "" ? j["Message"] : "";
                }
                else
                {
                    res["code"] = Convert.ToInt32(0);
                    // Binds and Other are copied only when the reply has them, so callers must
                    // allow for either being absent even on code 0.
                    if (j["Data"] != null)
                    {
                        JArray jrBinds = j["Data"] as JArray;
                        res["Binds"] = jrBinds;
                    }
                    if (j["Other"] != null)
                    {
                        JObject jrOther = j["Other"] as JObject;
                        res["Other"] = jrOther;
                    }
                }
            }
            catch (Exception ex)
            {
                res["code"] = Convert.ToInt32(6);
                MyDeBug.debug("SettingsManage-OAuthGetBinds:" + ex.ToString());
            }
            return res;

        }

        /// <summary>
        /// 获取OAuth绑定关系日志
        /// </summary>
        public JObject OAuthGetBindLogs()
        {
            JObject res = new JObject();
            try
            {

                wwHttp hh = new wwHttp();

                hh.PostMode = 2;
                hh.KeepAlive = true;

                hh.AddPostKey("act", "getbindslog");
                hh.AddPostKey("siteid", LRPara.SITEID);
                hh.AddPostKey("oname", LRPara.USERID);
                hh.AddPostKey("sn", LRPara.SN);
                string url = SystemPara.OAuth_URL + "API/Bind.ashx?";

                string url2 = url;
                // This is the same request as OAuthGetBinds except that act is getbindslog. The
                // same codes 3 to 6 apply, and any Data array is returned as Logs.
                url2 += "&_t=" + DateTime.Now.Ticks.ToString();
                string json = hh.GetUrl(url2);
                if (hh.Error)
                {
                    MyDeBug.debug("SettingsManage-OAuthGetBindLogs:ErrorMsg=" + hh.ErrorMsg);
                    res["code"] = Convert.ToInt32(3);
                    return res;
                }

                JObject j = null;

                j = JsonConvert.DeserializeObject(json) as JObject;
                if (j == null)
                {
                    res["code"] = Convert.ToInt32(4);
                    return res;
                }

                bool blAuthenticateSuccess = CheckData.Check_Bool(j["IsError"]) ? false : true;

                if (!blAuthenticateSuccess)
                {
                    MyDeBug.debug("SettingsManage-OAuthGetBindLogs:json=" + json);
                    res["code"] = Convert.ToInt32(5);
                    res["msg"] = j["Message"].ToString() != "" ? j["Message"] : "";
                }
                else
                {
                    res["code"] = Convert.ToInt32(0);
                    if (j["Data"] != null)
                    {
                        JArray jrBinds = j["Data"] as JArray;
                        res["Logs"] = jrBinds;
                    }
                }
            }
            catch (Exception ex)
            {
                res["code"] = Convert.ToInt32(6);
                MyDeBug.debug("SettingsManage-OAuthGetBindLogs:" + ex.ToString());
            }
            return res;
        }


    }
}
