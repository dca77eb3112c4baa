/*
 * Calls remote authorisation services for the site in LRPara and reshapes their JSON replies into
 * small JObject results with a numeric "code" field, where 0 is success and 6 is any caught
 * exception. LRCAsyn_AuthDataInfo_GetData posts an encoded request for one authorisation key and
 * returns its parsed "val" under "settings". GetAuthData calls it and flattens the first list
 * entry into string fields. OAuthEditBind and OAuthDelBind each post form fields to the Bind.ashx
 * endpoint and map transport errors, non-object replies and server-reported errors to codes 3, 4
 * and 5. No state is shared between calls apart from the static LRPara and SystemPara values.
 */
using HistoryRecord.Common.Http;
using ObdaNor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SyvoNo
{
    /// <summary>
    /// 相关配置项的基本信息以及获取设置的信息
    /// </summary>
    public partial class SettingsManage
    {
        /// <summary>
        /// 获取授权列表
        /// </summary>
        /// <returns>返回授权信息</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetAuthData(string authID)
        {
            // Result object that every path fills with a "code"; on success it also carries
            // "settings".
            JObject obj = new JObject();
            try
            {
                // The returned status object is serialised back to text and parsed again. It is
                // then read for "success" and "list". Any parse failure or missing field lands in
                // the catch block prinolia 6.
                JObject jsonResult = (JObject)JsonConvert.DeserializeObject(LRCAsyn_AuthDataInfo_GetData(authID).ToString());
                if (jsonResult != null)
                {
                    // Convert.ToBoolean on a missing "success" token gets null and yields false,
                    // so that case takes the code 9 branch rather than throwing.
                    if (Convert.ToBoolean(jsonResult["success"]))
                    {
                        JArray jsons = JArray.Parse(jsonResult["list"].ToString());
                        if (jsons.Count > 0)
                        {
                            // Only the first list entry is used; any further entries are ignored.
                            JObject jo = JObject.Parse(jsons[0].ToString());
                            JObject settingInfo = new JObject();
                            // Each field is copied as a string, and "count", "maxtime" and "other"
                            // are renamed with an "auth" prefix; a missing key makes ToString
                            // throw, giving code 6.
                            settingInfo["isopen"] = jo["isopen"].ToString();
                            settingInfo["authcount"] = jo["count"].ToString();
                            settingInfo["authmaxtime"] = jo["maxtime"].ToString();
                            settingInfo["authother"] = jo["other"].ToString();
                            // For authID "10001" no "domains" key is written to settingInfo at
                            // all.
                            bool flag = authID != "10001";
                            if (flag)
                            {
                                JArray domains = new JArray();
                                // An empty "domains" value leaves the JArray empty, so the loop
                                // does not run and "domains" is stored as an empty string.
                                bool flag2 = !string.IsNullOrEmpty(jo["domains"].ToString());
                                if (flag2)
                                {
                                    domains = JArray.Parse(jo["domains"].ToString());
                                }
                                string outdomain = "";
                                for (int j = 0; j < domains.Count; j++)
                                {
                                    // A comma is added only once outdomain already holds text, so
                                    // ["a.com","b.com"] becomes "a.com,b.com", and ["","x"]
                                    // becomes "x" with no leading comma.
                                    bool flag3 = !string.IsNullOrEmpty(outdomain);
                                    if (flag3)
                                    {
                                        outdomain += ",";
                                    }
                                    outdomain += domains[j].ToString();
                                }
                                settingInfo["domains"] = outdomain;
                            }
                            obj["settings"] = settingInfo;
                            obj["code"] = 0;
                        }
                        else
                        {
                            // Code 9 covers an empty list, a false or missing "success", and a
                            // null parse result alike.
                            obj["code"] = 9;
                        }
                    }
                    else
                    {
                        obj["code"] = 9;
                    }
                }
                else
                {
                    obj["code"] = 9;
                }
            }
            catch (Exception e)
            {
                obj["code"] = 6;
                MyDeBug.debug("SettingsManage-GetAuthData:" + e.ToString());
            }
            return obj;
        }

        /// <summary>
        /// 变更授权信息绑定
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject OAuthEditBind(JArray list)
        {
            JObject obj = new JObject();
            try
            {
                wwHttp handler = new wwHttp();
                // PostMode is set before any keys are added and before GetUrl sends the request.
                handler.PostMode = 2;
                // The whole list is sent as one compact JSON string in the "jdata" form field.
                handler.AddPostKey("jdata", list.ToString(Newtonsoft.Json.Formatting.None));
                string url = SystemPara.OAuth_URL + "API/Bind.ashx?";
                // Appending DateTime.Now.Ticks makes each request URL differ between calls.
                url += "_t=" + DateTime.Now.Ticks;
                handler.AddPostKey("act", "editbind");
                // Site id, user id and SN from LRPara are sent with every bind request, so those
                // values must be set before calling.
                handler.AddPostKey("siteid", LRPara.SITEID);
                handler.AddPostKey("oname", LRPara.USERID);
                handler.AddPostKey("sn", LRPara.SN);
                string txt = handler.GetUrl(url);
                // The handler's Error flag is checked before the reply text is parsed; a failed
                // request returns code 3 without reaching the JSON step.
                if (handler.Error)
                {
                    MyDeBug.debug("SettingsManage-OAuthEditBind:ErrorMsg=" + handler.ErrorMsg);
                    obj["code"] = 3;
                    return obj;
                }
                // The "as" cast gives null for a reply that parses to something other than an
                // object, such as an array or empty text, which maps to code 4; text that is not
                // JSON throws instead and maps to code 6.
                JObject jsonResult = JsonConvert.DeserializeObject(txt) as JObject;
                if (jsonResult == null)
                {
                    obj["code"] = 4;
                    return obj;
                }
                // The explicit bool cast throws when "IsError" is missing or not boolean, which
                // sends that reply to the catch block with code 6.
                bool flag = (bool)jsonResult["IsError"] == false;
                if (flag)
                {
                    obj["code"] = 0;
                }
                else
                {
                    MyDeBug.debug("SettingsManage-OAuthEditBind:json=" + txt);
                    obj["code"] = 5;
                    // On a server-reported error the server's "Message" text is passed back to the
                    // caller under "msg" alongside code 5.
                    obj["msg"] = jsonResult["Message"].ToString();
                }
            }
            catch (Exception e)
            {
                obj["code"] = 6;
                MyDeBug.debug("SettingsManage-OAuthEditBind:" + e.ToString());
            }
            return obj;
        }

        /// <summary>
        /// 解除授权信息绑定
        /// </summary>
        /// <param name="bindid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject OAuthDelBind(string bindid)
        {
            JObject obj = new JObject();
            try
            {
                wwHttp handler = new wwHttp();
                handler.PostMode = 2;
                // Only the bind id is sent as the payload; the act, site, user and SN fields
                // follow the same pattern as OAuthEditBind.
                handler.AddPostKey("bindid", bindid);
                string url = SystemPara.OAuth_URL + "API/Bind.ashx?";
                url += "_t=" + DateTime.Now.Ticks;
                handler.AddPostKey("act", "delbind");
                handler.AddPostKey("siteid", LRPara.SITEID);
                handler.AddPostKey("oname", LRPara.USERID);
                handler.AddPostKey("sn", LRPara.SN);
                string txt = handler.GetUrl(url);
                if (handler.Error)
                {
                    MyDeBug.debug("SettingsManage-OAuthDelBind:ErrorMsg=" + handler.ErrorMsg);
                    obj["code"] = 3;
                    return obj;
                }
                JObject jsonResult = JsonConvert.DeserializeObject(txt) as JObject;
                if (jsonResult == null)
                {
                    obj["code"] = 4;
                    return obj;
                }
                bool flag = (bool)jsonResult["IsError"] == false;
                if (flag)
                {
                    obj["code"] = 0;
                    // On success the bind id is echoed back under "data" so the caller can tell
                    // which binding was removed.
                    obj["data"] = bindid;
                    return obj;
                }
                MyDeBug.debug("SettingsManage-OAuthDelBind:json=" + txt);
                obj["code"] = 5;
                obj["msg"] = jsonResult["Message"].ToString();
            }
            catch (Exception e)
            {
                obj["code"] = 6;
                MyDeBug.debug("SettingsManage-OAuthDelBind:" + e.ToString());
            }
            return obj;
        }


        /// <summary>
        /// 获取云客户当前授权信息
        /// </summary>
        /// <param name="authID">当前子授权ID</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject LRCAsyn_AuthDataInfo_GetData(string authID)
        {
            JObject obj = new JObject();
            try
            {
                string strSiteId = LRPara.SITEID;
                var param = new JObject();
                // The site id goes in plain text as "cid" and is also passed to LRPoint.EnString
                // along with the key enum when the "info" payload is built.
                param.Add("cid", strSiteId);
                var data = new JObject();
                data.Add("akey", authID);
                // The inner object {"akey": authID} is serialised compactly before encoding, so
                // the payload depends on the exact authID text.
                param.Add("info", LRPoint.EnString(data.ToString(Formatting.None), strSiteId, EnumLrPointKey.OldSwtKey));
                string url = $"{SystemPara.LRAuth_URL}api/open.ashx?action=getpara";
                string strResult = HttpUtil.SendHttpPost(url, param.ToString(Formatting.None), false);
                bool hasResponse = !string.IsNullOrEmpty(strResult);
                if (hasResponse)
                {
                    var result = JObject.Parse(strResult);
                    // "success" is read by deserialising its text as a bool; a missing "success"
                    // makes ToString throw and results in code 6.
                    bool success = JsonConvert.DeserializeObject<bool>(result["success"].ToString());
                    if (success)
                    {
                        string settings = result["info"].ToString();
                        bool flag = !string.IsNullOrEmpty(settings);
                        if (flag)
                        {
                            JObject jsonResult = JObject.Parse(settings);
                            bool flag2 = jsonResult != null;
                            if (flag2)
                            {
                                // Code 0 is set before "val" is read, so a missing "val" still
                                // throws into the catch, which overwrites the code with 6.
                                obj["code"] = 0;
                                bool flag3 = !string.IsNullOrEmpty(jsonResult["val"].ToString());
                                if (flag3)
                                {
                                    // A non-empty "val" must itself be a JSON object string; it is
                                    // parsed and stored as a nested object.
                                    obj["settings"] = JObject.Parse(jsonResult["val"].ToString());
                                }
                                else
                                {
                                    // An empty "val" is still a success but gives "settings" as an
                                    // empty string rather than an object, so callers must handle
                                    // both types.
                                    obj["settings"] = "";
                                }
                            }
                            else
                            {
                                MyDeBug.debug($"SettingsManage-LRCAsyn_AuthDataInfo_GetData: JObject.Parse Data is null,strSiteId={strSiteId},authID={authID}");
                                obj["code"] = 2;
                            }
                        }
                        else
                        {
                            MyDeBug.debug($"SettingsManage-LRCAsyn_AuthDataInfo_GetData: no data,strSiteId={strSiteId},authID={authID}");
                            obj["code"] = 3;
                        }
                    }
                    else
                    {
                        // The server's "error" text is logged together with the site and auth ids
                        // before code 4 is returned.
                        MyDeBug.debug($"SettingsManage-LRCAsyn_AuthDataInfo_GetData:{result["error"].ToString()},strSiteId={strSiteId},authID={authID}");
                        obj["code"] = 4;
                    }
                }
                else
                {
                    MyDeBug.debug($"SettingsManage-LRCAsyn_AuthDataInfo_GetData:response empty,strSiteId={strSiteId},authID={authID}");
                    // Code 5 here means the POST returned null or empty text.
                    obj["code"] = 5;
                }
            }
            catch (Exception e)
            {
                obj["code"] = 6;
                MyDeBug.debug("SettingsManage-LRCAsyn_AuthDataInfo_GetData:" + e.ToString());
            }
            return obj;

        }

    }
}
