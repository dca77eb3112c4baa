/*
 * Handles settings requests for offline domain search rules, a visitor location sharing flag and a
 * blocked IP prefix list. The two offline domain methods pass the raw JSON request to
 * PeldetraManager and turn its JSON reply into a result object with a numeric code, a URL-encoded
 * msg and the echoed acttype. The location method posts one setting to an HTTP endpoint along with
 * site, user and client version values, and tries again once on failure. The IP method cleans up a
 * '|'-separated list of two-octet prefixes and sends it through PeldetraManager's common config
 * call. Exceptions are caught and written with MyDeBug.debug rather than thrown to the caller.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using NPOI;
using NPOI.HSSF;
using NPOI.XSSF;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using System.Xml;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace SyvoNo
{
    public partial class SettingsManage
    {
        #region 离线域名搜索规则

        /// <summary>
        /// Maps the change outcome to a code: 0 on success with the backend "data" attached, 1 for
        /// an empty reply, 2 for a reply that cannot be read as a JSON object, 3 when "success" is
        /// missing or false, 4 for any other exception and 5 for empty input.
        /// </summary>
        public JObject Para_ChangeOffLineDomainDZData(string paramData)
        {
            JObject objMsg = new JObject();
            try
            {
                JObject jsonpara = (JObject)JsonConvert.DeserializeObject(paramData);
                // The acttype is copied into the reply before any check, so every coded result
                // below carries it; a request that fails to parse here goes to the outer catch
                // without it.
                objMsg.Add("acttype", HttpUtility.UrlEncode((string)jsonpara["acttype"]));

                if (string.IsNullOrEmpty(paramData))
                {
                    objMsg.Add("code", 5);
                    objMsg.Add("msg", HttpUtility.UrlEncode("paramerr"));
                    return objMsg;
                }
                string datajson = PeldetraManager.Para_ChangeOffLineDomainDZData(paramData);
                if (string.IsNullOrEmpty(datajson))
                {
                    objMsg.Add("code", 1);
                    objMsg.Add("msg", HttpUtility.UrlEncode("nodataerr"));
                    return objMsg;
                }
                JObject jobjectpara = new JObject();
                try
                {
                    // This inner try keeps a bad backend reply (code 2) apart from other errors
                    // (code 4); a reply that is a JSON array also fails the JObject cast and lands
                    // here.
                    jobjectpara = (JObject)JsonConvert.DeserializeObject(datajson);
                    // A "success" value that cannot be converted to bool throws and is also
                    // reported as code 2.
                    if (jobjectpara != null && jobjectpara["success"] != null && (bool)jobjectpara["success"])
                    {
                        objMsg.Add("code", 0);
                        objMsg.Add("msg", HttpUtility.UrlEncode("ok"));
                        objMsg.Add("data", jobjectpara["data"]);
                    }
                    else
                    {
                        objMsg.Add("code", 3);
                        objMsg.Add("msg", HttpUtility.UrlEncode("setdataerr"));
                    }
                }
                catch
                {
                    objMsg.Add("code", 2);
                    objMsg.Add("msg", HttpUtility.UrlEncode("changedataerr"));
                }
               
               
            }
            catch (Exception ex)
            {
                objMsg.Add("code", 4);
                objMsg.Add("msg", HttpUtility.UrlEncode("error"));
                MyDeBug.debug("SettingsManage-Para_ChangeOffLineDomainDZData:" + ex.ToString());
            }
            return objMsg;
        }



        /// <summary>
        /// Follows the same code mapping as the change method, but calls the delete operation on
        /// PeldetraManager.
        /// </summary>
        public JObject Para_DeleteOffLineDomainDZData(string paramData)
        {
            JObject jsonobj = new JObject();
            try
            {
                JObject jsonpara = (JObject)JsonConvert.DeserializeObject(paramData);
                jsonobj.Add("acttype", HttpUtility.UrlEncode((string)jsonpara["acttype"]));

                if (string.IsNullOrEmpty(paramData))
                {
                    jsonobj.Add("code", 5);
                    jsonobj.Add("msg", HttpUtility.UrlEncode("paramerr"));
                }
                string pdata = PeldetraManager.Para_DeleteOffLineDomainDZData(paramData);
                if (string.IsNullOrEmpty(pdata))
                {
                    jsonobj.Add("code", 1);
                    jsonobj.Add("msg", HttpUtility.UrlEncode("nodataerr"));
                    return jsonobj;
                }
                JObject jobjectpara = new JObject();
                try
                {
                  
                    jobjectpara = (JObject)JsonConvert.DeserializeObject(pdata);
                    // Only a "success" value of true yields code 0 and passes the backend "data"
                    // through unchanged.
                    if (jobjectpara != null && jobjectpara["success"] != null && (bool)jobjectpara["success"])
                    {   
                        jsonobj.Add("code", 0);
                        jsonobj.Add("msg", HttpUtility.UrlEncode("ok"));
                        jsonobj.Add("data", jobjectpara["data"]);
                    }
                    else
                    {
                        jsonobj.Add("code", 3);
                        jsonobj.Add("msg", HttpUtility.UrlEncode("setdataerr"));
                    }
                }
                catch
                {
                    jsonobj.Add("code", 2);
                    jsonobj.Add("msg", HttpUtility.UrlEncode("changedataerr"));
                    return jsonobj;
                }
             
            }
            catch (Exception ex)
            {
                jsonobj.Add("code", 4);
                jsonobj.Add("msg", HttpUtility.UrlEncode("error"));
                MyDeBug.debug("SettingsManage-Para_ AddOffLineDomainDZData:" + ex.ToString());
            }
            return jsonobj;
        }


        #endregion

        #region 腾讯IP定位
        /// <summary>
        /// Wraps the string parameter as visitor_location_share in a compact JSON object and posts
        /// it with the site id, user id and client version.
        /// </summary>
        private void SetTXIPLocationConfigThreadFunc(object objParam)
        {
            try
            {
                string strParam = (string)objParam;
                JObject objMsg = new JObject();
                objMsg.Add("visitor_location_share", HttpUtility.UrlEncode(strParam));
                String paramdata = string.Empty;
                paramdata = objMsg.ToString(Newtonsoft.Json.Formatting.None);
                if (string.IsNullOrEmpty(paramdata))
                {
                    return;
                }
                bool blflag = false;
                // The first failed request sets blflag and loops again; the second request then
                // ends the loop whatever its result, so at most two requests are sent.
                while (true)
                {
                    wwHttp hander = new wwHttp();
                    hander.KeepAlive = false;
                    hander.PostMode = 2;
                    hander.Timeout = 15;
                    hander.AddPostKey("RESET", "");
                    hander.AddPostKey("swtid", LRPara.SITEID);
                    hander.AddPostKey("oname", LRPara.USERID);
                    hander.AddPostKey("kfversion", LRPara.KFVERISON);
                    hander.AddPostKey("paramdata", paramdata);
                    // The URL comes from the TXLocationConfig_URL app setting and falls back to a
                    // built-in address when that setting is absent.
                    string urlstr = System.Configuration.ConfigurationManager.AppSettings["TXLocationConfig_URL"] ?? "http://txiplocationservice.example/api/SetTXLocationConfigApi.ashx";
                    string signStr = (string)hander.GetUrl(urlstr);
                    // Only the Error flag decides whether to try again; the response text is not
                    // examined.
                    bool retValue = hander.Error;
                    if (!retValue)
                    {
                        break;
                    }
                    if (blflag)
                    {
                        break;
                    }
                    blflag = true;
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SettingsManage.SetTXIPLocationConfigThreadFunc:"+ex.ToString());
            }
        }
        #endregion

        #region 用户登录ip段前2位屏蔽

        /// <summary>
        /// Builds a deduplicated list of prefixes of the form a.b.*.* from a '|'-separated string
        /// and saves it as the ShieldByIPWithLastTwoSegmentConfig common config; a null parameter
        /// sends nothing.
        /// </summary>
        private void SetShieldByIPWithLastTwoSegmentConfigThreadFunc(object objParam)
        {
            try
            {
                if (objParam == null)
                {
                    return;
                }
                string strParam = (string)objParam;
                if (!string.IsNullOrEmpty(strParam))
                {
                    // Only the ends of the whole string are trimmed, removing space, CR, LF, tab,
                    // vertical tab and form feed.
                    strParam = strParam.Trim(" \r\n\t\u000B\u000C".ToCharArray());
                }
                int arrlen;
                string[] szLine = null;
                if (!string.IsNullOrEmpty(strParam))
                {
                    // RemoveEmptyEntries drops the empty pieces that doubled or trailing
                    // separators would produce.
                    szLine = strParam.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                }
                string[] ipsegArr;
                IDictionary<string, string> ipsegDic = new Dictionary<string, string>();
                if (szLine != null && szLine.Length > 0)
                {
                    for (arrlen = 0; arrlen < szLine.Length; arrlen++)
                    {
                        string ipseg = szLine[arrlen];
                        if (!string.IsNullOrEmpty(ipseg))
                        {
                            // Spaces inside the entry are removed, then the first character is
                            // dropped whatever it is: "x10.20.*.*" becomes "10.20.*.*", while a
                            // one-character entry becomes empty and is skipped.
                            string syIpseg = ipseg.Replace(" ", "").Substring(1);
                            if (!string.IsNullOrEmpty(syIpseg) && syIpseg.EndsWith(".*.*"))
                            {
                                // The entry must split into exactly four parts, and the first two
                                // must be integers from 0 to 255: "10.20.*.*" is kept, "300.1.*.*"
                                // is rejected, and "10.20.30.*.*" has five parts and is rejected.
                                string[] ipseg3 = syIpseg.Split(new char[] { '.' });
                                int ipseg3No0;
                                int ipseg3No1;
                                if (ipseg3 != null && ipseg3.Length == 4)
                                {
                                    if (int.TryParse(ipseg3[0], out ipseg3No0) && int.TryParse(ipseg3[1], out ipseg3No1)
                                        && ipseg3No0 >= 0 && ipseg3No0 <= 255 && ipseg3No1 >= 0 && ipseg3No1 <= 255)
                                    {
                                        // The dictionary works as a set, so repeated prefixes are
                                        // stored once; the value is never read.
                                        if (!ipsegDic.ContainsKey(syIpseg))
                                        {
                                            ipsegDic.Add(syIpseg, syIpseg);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // When no entry passes, IPInfo is sent as an empty string rather than the request
                // being skipped.
                string signIPInfo = string.Empty;
                if (ipsegDic != null && ipsegDic.Count > 0)
                {
                    ipsegArr = ipsegDic.Keys.ToArray();
                    if (ipsegArr != null && ipsegArr.Length > 0)
                    {
                        signIPInfo = string.Join("|", ipsegArr);
                    }
                }
                JObject objMsg = new JObject();
                objMsg.Add("datatype", HttpUtility.UrlEncode("ShieldByIPWithLastTwoSegmentConfig"));
                objMsg.Add("acttype", HttpUtility.UrlEncode("setdata"));
                objMsg.Add("IPInfo", HttpUtility.UrlEncode(signIPInfo));
                string strSD = objMsg.ToString(Newtonsoft.Json.Formatting.None);
                // The backend reply is only logged; the method returns nothing to report success
                // or failure.
                string signStr = PeldetraManager.Para_MisaToCommonConfigData(strSD);
                MyDeBug.debug("SettingsManage.SetShieldByIPWithLastTwoSegmentConfigThreadFunc返回值:" + signStr);
            }
            catch (Exception ex)
            {             
                MyDeBug.debug("SettingsManage.SetShieldByIPWithLastTwoSegmentConfigThreadFunc:"+ex.ToString());
            }
        }
        #endregion

    }
}
