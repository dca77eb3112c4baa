/*
 * Builds the JSON reply for the "DmGetMakecodeCallBack" callback from values held in LRPara: the
 * site id, the user id, the web host, and the name of each entry in the operators JSON array.
 * Errors are caught and reported inside the reply instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Management;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyvoNo
{
    internal class FrmJSAPI_Dm
    {
        /// <summary>
        /// 读制码插件
        /// </summary>
        /// <param name="args">[type]</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string DmGetMakecode(List<string> args)
        {
            // The outer object names the callback, and its "data" field holds the inner object as
            // a serialized string, so the receiver parses JSON twice.
            JObject jbck = new JObject();
            JObject object1 = new JObject();
            JArray JA = new JArray();
            string errStr = "";
            try
            {
                string SITEID = (String)LRPara.SITEID; //站点
                String operators = (String)LRPara.OPERATORS;
                // Operators must be a JSON array whose elements each have "name"; a parse error or
                // a missing key jumps to the catch.
                JArray jsonOpearrarr = JArray.Parse(operators);
                for (int i = 0; i < jsonOpearrarr.Count; i++)
                {
                    JObject object2 = new JObject();
                    object2.Add("name", jsonOpearrarr[i]["" + "name"].ToString());
                    JA.Add(object2);
                }
                object1.Add("id", SITEID);
                object1.Add("namez", (String)LRPara.USERID);
                object1.Add("url", (String)LRPara.SWT_WEBSHOWHOST);
              
            }
            catch (Exception ex)
            {
                // Names gathered before a failure are still sent. For example, if the third
                // operator lacks "name", the first two names go out with the error text.
                errStr = ex.ToString();
                MyDeBug.debug("SyvoNo-SysGetMakecode:" + ex.ToString());
            }
            // These keys are added after the try, so they are present even on failure; errStr
            // stays empty on success.
            object1.Add("name", JA);
            object1.Add("errStr", errStr);
            jbck.Add("method", "DmGetMakecodeCallBack");
            jbck.Add("data", JsonConvert.SerializeObject(object1));
            return JsonConvert.SerializeObject(jbck);
        }
    }
}
