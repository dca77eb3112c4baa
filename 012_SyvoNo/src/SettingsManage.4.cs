/*
 * Two methods save a JSON payload of authorised sites to the authorisation server at
 * SystemPara.LRAuth_URL, and a third loads the operator list from LRPara.SWT_SERVER_HOST. Both
 * save methods follow the same path. When authID is "10001" they first check the request against
 * the local settings returned by GetAuthData. They then send the payload through LRPoint.EnString,
 * keyed with LRPara.SITEID, and report the result as an AuthCodeEnum value under "code" in the
 * returned JObject. GetOperators posts the serial number, requires an "r" header of "load ok" and
 * reads the processed body as XML into an OperatorsDS_Ext, returning null on any failure.
 */
using HistoryRecord.Common.Http;
using ObdaNor;
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyvoNo
{
    public partial class SettingsManage
    {
        /// <summary>
        /// 发送授权访问域名站点信息
        /// </summary>
        /// <param name="authID">授权码</param>
        /// <param name="paramDatas">域名站点信息</param>
        /// <returns>[ok] [err] </returns>
        public JObject LRCAsyn_AuthDataInfo_SaveData(string authID, string paramDatas)
        {
            // Every path, the exception path included, sets exactly one "code" on rsJO, so callers
            // always get a JObject back and never an exception.
            JObject rsJO = new JObject(); string strSiteId = null;
            try
            {
                // paramDatas must be JSON object text; malformed text or a JSON array throws here
                // and the result is the Exception code.
                JObject paramJO = JObject.Parse(paramDatas);
                JObject datajo = null; JObject rejson = null;
                string requestUrl = null, strRepSearch = null;
                bool result = false;
                JObject memJO = null;/*站点授权组数据集合*/
                int isOpen, maxUseTotal, maxUseNum = 0;
                DateTime dtLimitMax;
                bool isDemoUseLimit = false;
                JArray jay;
                int demoUser;
                bool isAuthExceed = false/*是授权域名数量是否超出*/;
                JArray domainsJay;
                JObject regjo;
                bool isPass = true;
                // The local quota check runs only for authID "10001"; any other id goes straight
                // to the upload with isPass still true.
                if (authID == "10001")
                {
                    memJO = GetAuthData(authID);
                    // The local data must report code "0" and contain a settings object with
                    // isopen, authcount and authmaxtime; a missing settings key throws and ends in
                    // the Exception code.
                    if (memJO != null && memJO["code"].ToString() == "0")
                    {
                        isOpen = CheckData.Check_Int(memJO["settings"]["isopen"].ToString());
                        maxUseTotal = CheckData.Check_Int(memJO["settings"]["authcount"].ToString());
                        dtLimitMax = CheckData.Check_DateTime(memJO["settings"]["authmaxtime"].ToString());
                        maxUseNum = maxUseTotal;
                        // All three conditions must hold, for example isopen=1, authcount=5 and an
                        // authmaxtime still in the future; a closed, zero-count or expired setting
                        // gives NotAuth and blocks the upload rather than lifting the limit.
                        isDemoUseLimit = isOpen > 0 && maxUseTotal > 0 && dtLimitMax > DateTime.Now;
                        if (isDemoUseLimit)
                        {/*授权次数使用控制*/
                            if (maxUseNum > 0)
                            {
                                // Domains are summed across every group, so groups
                                // [{domains:[a,b]},{domains:[c]}] count 3. That exceeds an
                                // authcount of 2 but not of 3, because the test is strictly
                                // greater; a missing "groups" or "domains" array throws.
                                jay = (JArray)paramJO["groups"];
                                demoUser = 0;
                                int i = 0, iMax = jay.Count;
                                while (i < iMax)
                                {
                                    domainsJay = (JArray)jay[i]["domains"];
                                    demoUser += domainsJay.Count;
                                    ++i;
                                }
                                isAuthExceed = demoUser > maxUseNum;
                            }
                            else
                            {
                                domainsJay = (JArray)paramJO["domains"];
                                isAuthExceed = domainsJay.Count > maxUseTotal;
                            }
                            if (isAuthExceed)
                            {
                                rsJO["code"] = (int)AuthCodeEnum.OutLimit;
                                isPass = false;
                            }
                        }
                        else
                        {
                            rsJO["code"] = (int)AuthCodeEnum.NotAuth;
                            isPass = false;
                        }
                    }
                    else
                    {
                        rsJO["code"] = (int)AuthCodeEnum.NoData;
                        isPass = false;
                    }
                }
                // The upload body carries the site id in plain text as cid, and info holds akey,
                // the compact para text and the server host, all passed as one JSON string through
                // LRPoint.EnString.
                if (isPass)
                {//上传站点信息
                    strSiteId = LRPara.SITEID;
                    datajo = new JObject();
                    datajo["cid"] = strSiteId;
                    rejson = new JObject();
                    rejson["akey"] = authID;
                    rejson["para"] = paramJO.ToString(Formatting.None);
                    rejson["host"] = LRPara.SWT_SERVER_HOST;
                    datajo["info"] = LRPoint.EnString(rejson.ToString(Formatting.None), strSiteId, EnumLrPointKey.OldSwtKey);
                    // The path is appended directly to SystemPara.LRAuth_URL, so that value must
                    // end with a slash.
                    requestUrl = string.Format("{0}api/open.ashx?action=setpara", SystemPara.LRAuth_URL);
                    // A null or empty reply gives ResponseEmpty; a non-empty reply must be JSON
                    // whose "success" value Convert.ToBoolean accepts, otherwise the parse throws
                    // and the Exception code is returned.
                    strRepSearch = HttpUtil.SendHttpPost(requestUrl, datajo.ToString(Formatting.None), false);
                    if (!string.IsNullOrEmpty(strRepSearch))
                    {
                        regjo = JObject.Parse(strRepSearch);
                        result = Convert.ToBoolean(regjo["success"].ToString());
                        if (result)
                        {
                            rsJO["code"] = (int)AuthCodeEnum.Success;
                        }
                        else
                        {
                            // A failed reply must also carry "error"; without it the ToString call
                            // throws and the catch sets the Exception code instead of Err.
                            MyDeBug.debug(string.Format("SettingsManage-LRCAsyn_AuthDataInfo_SaveData:{2},strSiteId={0},authID={1}", strSiteId, authID, regjo["error"].ToString()));
                            rsJO["code"] = (int)AuthCodeEnum.Err;
                        }
                    }
                    else
                    {
                        MyDeBug.debug(string.Format("SettingsManage-LRCAsyn_AuthDataInfo_SaveData:response empty,strSiteId={0},authID={1}", strSiteId, authID));
                        rsJO["code"] = (int)AuthCodeEnum.ResponseEmpty;
                    }
                }
            }
            catch (Exception err)
            {
                // Any failure in parsing, the settings lookup or the HTTP call lands here, so the
                // returned "code" is the only signal of what went wrong.
                rsJO["code"] = (int)AuthCodeEnum.Exception;
                MyDeBug.debug("SettingsManage-LRCAsyn_AuthDataInfo_SaveData:" + err.ToString());
            }
            return rsJO;
        }



        /// <summary>
        /// 读取运营商信息
        /// </summary>
        /// <returns>数据集</returns>
        public OperatorsDS_Ext GetOperators()
        {
            // Stays null unless the whole load succeeds, so callers must check for null after an
            // HTTP error, an unexpected header or an exception.
            OperatorsDS_Ext result = null;
            try
            {
                string siteIdPrefix = string.Empty;
                string requestUrl;
                wwHttp httpH;
                string retVal = string.Empty;
                StreamReader ssr;
                MemoryStream ms;
                // The server is queried with the site id less its first three characters, as the other
                // operator-list requests send it; an id shorter than three throws and the method returns null.
                if (LRPara.SITEID != "")
                {
                    siteIdPrefix = LRPara.SITEID.Remove(0, 3);
                }
                httpH = new wwHttp();
                httpH.PostMode = 2;
                httpH.KeepAlive = true;
                // The serial number goes as a posted key, while the site id and action go on the
                // query string.
                httpH.AddPostKey("sn", LRPara.SN);
                // The tick count makes each request URL different from the last.
                requestUrl = LRPara.SWT_SERVER_HOST + "oc/OperatorTB.aspx?a=1" + "&_t=" + DateTime.Now.Ticks.ToString();
                requestUrl = requestUrl + "&siteid=" + siteIdPrefix + "&act=load";
                ssr = (StreamReader)httpH.GetUrlStream(requestUrl);
                if (!httpH.Error)
                {
                    // Success is signalled only by the response header "r" matching "load ok"
                    // case-sensitively; any other value, a missing header included, is logged and
                    // null is returned.
                    retVal = httpH.Headers["r"];
                    if (string.Compare(retVal, "load ok") == 0)
                    {
                        // The body is passed through jieya_Stream and must come back as a
                        // MemoryStream, otherwise the cast throws and null is returned.
                        ms = (MemoryStream)httpH.jieya_Stream(ssr, false);
                        result = new OperatorsDS_Ext();
                        result.ReadXml(ms);
                        ms.Close();
                        // AcceptChanges after ReadXml leaves the freshly loaded data with no
                        // pending changes.
                        result.AcceptChanges();
                    }
                    else
                    {
                        MyDeBug.debug("SettingsManage-GetOperators:r=" + retVal);
                    }
                }
                else
                {
                    MyDeBug.debug("SettingsManage-GetOperators:ErrorMsg=" + httpH.ErrorMsg);
                }
            }
            catch (Exception err)
            {
                MyDeBug.debug("SettingsManage-GetOperators:" + err.ToString());
            }
            return result;
        }


        /// <summary>
        /// Saves a "hosts" array with the same check-then-upload flow as
        /// LRCAsyn_AuthDataInfo_SaveData, but counts the top-level hosts and posts to the
        /// savedomains action.
        /// </summary>
        public JObject SetAuthData(string authID,string paramDatas)
        {
            JObject rsJO = new JObject();
            string strSiteId = null;
            try
            {
                JObject paramJO = JObject.Parse(paramDatas);
                JArray jy;
                string requestUrl = null, strRepSearch = null;
                bool result=false;
                JObject memJO = null;/*站点授权组数据集合*/
                int isOpen, maxUseTotal;
                DateTime dtLimitMax;
                bool isDemoUseLimit = false;
                JArray jay;
                bool isAuthExceed = false/*是授权域名数量是否超出*/;
                bool isPass = true;
                if (authID == "10001")
                {/*本地授权群组授权域名统一验证*/
                    memJO = GetAuthData(authID);
                    if (memJO != null && memJO["code"].ToString() == "0")
                    {
                        isOpen = CheckData.Check_Int(memJO["settings"]["isopen"].ToString());
                        maxUseTotal = CheckData.Check_Int(memJO["settings"]["authcount"].ToString());
                        dtLimitMax = CheckData.Check_DateTime(memJO["settings"]["authmaxtime"].ToString());
                        isDemoUseLimit = isOpen > 0 && maxUseTotal > 0 && dtLimitMax > DateTime.Now;
                        if (isDemoUseLimit)
                        {/*授权次数使用控制*/
                            if (maxUseTotal > 0)
                            {
                                // The hosts count is compared strictly with authcount: 3 hosts
                                // pass a count of 3, and 4 give OutLimit.
                                jay = (JArray)paramJO["hosts"];
                                isAuthExceed = jay.Count > maxUseTotal;
                            }
                            if (isAuthExceed)
                            {
                                rsJO["code"] = (int)AuthCodeEnum.OutLimit;
                                isPass = false;
                            }
                        }
                        else
                        {
                            rsJO["code"] = (int)AuthCodeEnum.NotAuth;
                            isPass = false;
                        }
                    }
                    else
                    {
                        rsJO["code"] = (int)AuthCodeEnum.NoData;
                        isPass = false;
                    }
                }
                if (isPass)
                {//上传站点信息
                    strSiteId = LRPara.SITEID;
                    JObject datajo = new JObject();
                    datajo["cid"] = strSiteId;
                    // "hosts" is read again for the upload, which also applies to ids other than
                    // "10001" that skipped the check; a missing array throws and gives the
                    // Exception code.
                    jy = (JArray)paramJO["hosts"];
                    // Only the hosts array is sent, as compact JSON through LRPoint.EnString; any
                    // other fields in paramDatas are ignored.
                    datajo["hosts"] = LRPoint.EnString(jy.ToString(Formatting.None), strSiteId, EnumLrPointKey.OldSwtKey);
                    requestUrl = string.Format("{0}api/open.ashx?action=savedomains", SystemPara.LRAuth_URL);
                    strRepSearch = HttpUtil.SendHttpPost(requestUrl, datajo.ToString(Formatting.None), false);
                    if (!string.IsNullOrEmpty(strRepSearch))
                    {
                        JObject regjo = JObject.Parse(strRepSearch);
                        // The reply follows the same contract as the setpara upload: "success"
                        // decides between Success and Err, and "error" is read for the log.
                        result = Convert.ToBoolean(regjo["success"].ToString());
                        if (result)
                        {
                            rsJO["code"] = (int)AuthCodeEnum.Success;
                        }
                        else
                        {
                            MyDeBug.debug(string.Format("SettingsManage-SetAuthData:{2},strSiteId={0},authID={1}", strSiteId, authID, regjo["error"].ToString()));
                            rsJO["code"] = (int)AuthCodeEnum.Err;
                        }
                    }
                    else
                    {
                        MyDeBug.debug(string.Format("SettingsManage-SetAuthData:response empty,strSiteId={0},authID={1}", strSiteId, authID));
                        rsJO["code"] = (int)AuthCodeEnum.ResponseEmpty;
                    }
                }
            }
            catch (Exception err)
            {
                // As in the other save method, exceptions are caught here and reported only
                // through the returned code.
                rsJO["code"] = (int)AuthCodeEnum.Exception;
                MyDeBug.debug("SettingsManage-SetAuthData:" + err.ToString());
            }
            return rsJO;
        }
    }
}
