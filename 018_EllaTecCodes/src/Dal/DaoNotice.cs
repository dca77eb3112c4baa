/*
 * Asks the internal server for new notices for a list of ids and returns the server's para object
 * as a JObject. The request carries an encoded para string. Every failure is logged and gives back
 * an empty JObject instead of throwing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using System.Net;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Http;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 消息通知
    /// </summary>
    public class DaoNotice
    {
        /// <summary>
        /// 获得新的消息通知
        /// </summary>
        public static JObject GetNewNotice(List<string> userids)
        {
            JObject jResult = new JObject();
            try
            {
                // The request body is type "gnew" plus para, where para holds siteid set to the
                // ids joined by commas (["a","b"] gives "a,b"), encoded with "gnew" as its second
                // argument.
                JObject jKey = new JObject();
                jKey.Add("type", "gnew");
                JObject jPara = new JObject();
                jPara.Add("siteid", string.Join(",", userids));
                jKey.Add("para", LrPoint.EnString(jPara.ToString(Formatting.None), "gnew", EnumLrPointKey.CurrentSystemKey));
                string path = SystemPara.SWT_INTERNAL_SERVER_HOST + "/lr/ajaxswt/ajax_internal.aspx";
                string result = HttpUtil.SendHttpPost(path, jKey.ToString(Formatting.None), new CookieContainer(), 10000);
                JObject temp = result.ToJObject(false);
                if (temp == null)
                {
                    ErrorLog.AddLog("ajax_internal.aspx json error:" + result);
                    return jResult;
                }
                // If the state field is missing, this line throws and the catch returns the empty
                // result.
                string state = temp["state"].ToString();
                if (state != 0.ToString())
                {
                    ErrorLog.AddLog("ajax_internal.aspx return fail:" + result);
                    return jResult;
                }
                else
                {
                    // This checks the raw response text, not the parsed object, so "para"
                    // appearing anywhere in the response passes.
                    if (result.Contains("para"))
                    {
                        jResult = (temp["para"].ToObjectString()).ToJObject(false);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获得新的消息通知失败！");
            }

            return jResult;

        }

    }
}
