/*
 * Turns a JSON request string into a uniform JObject reply for five requests: a Baidu one, a
 * general web channel check, a Tencent one, and listing and adding offline cloud domain addresses.
 * Every method echoes the request's "acttype", passes the raw string to a backend call
 * (PeldetraManager, or LRSecurityProtectionManage for the channel check), and parses the returned
 * text as JSON. The reply gets a string "code" and a "msg": 0 ok, 1 empty result, 2 result not a
 * JSON object, 3 "success" missing or false, 4 any other exception, and 5 empty input. Only code 0
 * adds "data".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
namespace SyvoNo
{
    public partial class SettingsManage
    {
        
		/// <summary>
        /// 百度-修学链的数据
        /// </summary>
        /// <param name="paramData">string json参数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject Para_MisaToCommonConfigData(string paramData)
        {
            // Declared outside the try so the outer catch can still add to it; it is assigned
            // first inside the try, and new JObject() does not throw, so JPara is never null when
            // the catch runs.
            JObject JPara = null;
            try
            {
                JPara = new JObject();
                // The request is parsed before the emptiness check below, so any exception here
                // goes to the outer catch as code 4. Text that is a JSON array fails the cast, and
                // a null string fails in the parse.
                JObject jObjPara = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(paramData);
                // "acttype" is added before anything else, so every reply that gets past the
                // parse, including codes 1 to 4, carries the caller's action type. The value goes
                // through Check_String and then Base64Encode, like every "msg" below.
                JPara.Add("acttype", CheckData.Base64Encode(CheckData.Check_String(jObjPara["acttype"])));
                if (string.IsNullOrEmpty(paramData))
                {
                    JPara.Add("code", 5.ToString());
                    JPara.Add("msg", CheckData.Base64Encode("paramerr"));
                }
                else 
                {
                    // The backend gets the original string, not the parsed jObjPara, so it does
                    // its own parsing of the request.
                    string decValue=PeldetraManager.Para_MisaToCommonConfigData(paramData);
                    // Null and "" are treated the same: both give code 1 and no parse is tried.
                    if (string.IsNullOrEmpty(decValue))
                    {
                        JPara.Add("code", 1.ToString());
                        JPara.Add("msg", CheckData.Base64Encode("nodataerr"));
                    }
                    else
                    {
                        JObject jObjData = new JObject();
                        try
                        {
                            // Example: "[1]" parses to a JArray, so the cast throws and the catch
                            // gives code 2. The text "null" deserializes to null, the cast
                            // succeeds, and the null check below leads to code 3.
                            jObjData = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(decValue);
                            // All three tests must pass for success: the object exists, it has a
                            // "success" key, and Check_Bool of that key is true. A result such as
                            // {"success":false,"data":{…}} goes to code 3 and its data is dropped.
                            if (jObjData != null && jObjData["success"] != null && CheckData.Check_Bool(jObjData["success"]))
                            {
                                JPara.Add("code", 0.ToString());
                                JPara.Add("msg", CheckData.Base64Encode("ok"));
                                // "data" is passed through as the backend's JToken, without
                                // Base64Encode, unlike "msg" and "acttype".
                                JPara.Add("data", jObjData["data"]);
                            }
                            else
                            {
                                JPara.Add("code", 3.ToString());
                                JPara.Add("msg", CheckData.Base64Encode("setdataerr"));
                            }
                        }
                        catch
                        {
                            // This bare catch takes any exception from the inner parse, cast or
                            // Add calls. It keeps a malformed backend reply from reaching the
                            // outer catch, which uses code 4.
                            JPara.Add("code", 2.ToString());
                            JPara.Add("msg", CheckData.Base64Encode("changedataerr"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for exceptions outside the inner try, mainly a request string that
                // cannot be parsed into an object with an indexer.
                JPara.Add("code", 4.ToString());
                JPara.Add("msg", CheckData.Base64Encode("error"));
                // The log tag is the fixed text before the colon. Search logs by that tag, not by
                // the method name, because the two differ.
                MyDeBug.debug("SettingsManage-MisaToSecurityData_Set:" + ex.ToString());
            }
            // The method always returns an object and never throws. A reply of {"acttype":…,
            // "code":"0", "msg":…, "data":…} is the only shape that carries data.
            return JPara;
        }
		
		/// <summary>
        /// 通用WEB频道验证信息的参数
        /// </summary>
        /// <param name="paramData">string json参数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject Para_ChannelCommonConfigData(string paramData)
        {
            // The same reply codes and order of steps as Para_MisaToCommonConfigData. Only the
            // backend call and the log tag differ.
            JObject JPara = null;
            try
            {
                JPara = new JObject();
                // As in the other methods, a non-object request fails here, before "acttype" is
                // added, so that reply holds only "code" "4" and its "msg".
                JObject jObjPara = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(paramData);
                JPara.Add("acttype", CheckData.Base64Encode(CheckData.Check_String(jObjPara["acttype"])));
                if (string.IsNullOrEmpty(paramData))
                {
                    JPara.Add("code", 5.ToString());
                    JPara.Add("msg", CheckData.Base64Encode("paramerr"));
                }
                else
                {
                    // This is the one method here that calls the fully qualified
                    // LRSecurityProtectionManage instead of PeldetraManager. Renaming or moving
                    // that namespace changes this line only.
                    string decValue=SyvoNo.code.para.LRSecurityProtectionManage.Para_ChannelCommonConfigData(paramData);
                    if (string.IsNullOrEmpty(decValue))
                    {
                        JPara.Add("code", 1.ToString());
                        JPara.Add("msg", CheckData.Base64Encode("nodataerr"));
                    }
                    else
                    {
                        JObject jObjData = new JObject();
                        try
                        {
                            // A backend string that is valid JSON but not an object ends in code 2
                            // here, the same as text that is not JSON at all.
                            jObjData = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(decValue);
                            if (jObjData != null && jObjData["success"] != null && CheckData.Check_Bool(jObjData["success"]))
                            {
                                JPara.Add("code", 0.ToString());
                                JPara.Add("msg", CheckData.Base64Encode("ok"));
                                // Taken as is from the parsed backend object. If "data" is absent,
                                // the indexer returns null and that is what gets added.
                                JPara.Add("data", jObjData["data"]);
                            }
                            else
                            {
                                JPara.Add("code", 3.ToString());
                                JPara.Add("msg", CheckData.Base64Encode("setdataerr"));
                            }
                        }
                        catch
                        {
                            JPara.Add("code", 2.ToString());
                            JPara.Add("msg", CheckData.Base64Encode("changedataerr"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JPara.Add("code", 4.ToString());
                JPara.Add("msg", CheckData.Base64Encode("error"));
                // Tagged "ChannelCommonConfigData_Set" in the log.
                MyDeBug.debug("SettingsManage-ChannelCommonConfigData_Set:" + ex.ToString());
            }
            return JPara;
        }
		
        /// <summary>
        /// 腾讯-通用WEB频道验证信息的参数
        /// </summary>
        /// <param name="paramData">string json参数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject Para_TengXunCommonConfigData(string paramData)
        {
            JObject JPara = null;
            try
            {
                // A fresh reply object for each call: no state is shared between calls or between
                // methods of this class.
                JPara = new JObject();
                JObject jObjPara = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(paramData);
                JPara.Add("acttype", CheckData.Base64Encode(CheckData.Check_String(jObjPara["acttype"])));
                if (string.IsNullOrEmpty(paramData))
                {
                    JPara.Add("code", 5.ToString());
                    JPara.Add("msg", CheckData.Base64Encode("paramerr"));
                }
                else
                {
                    // The backend method has the same name and takes the same raw string as this
                    // wrapper, the pattern followed by every PeldetraManager call here.
                    string decValue=PeldetraManager.Para_TengXunCommonConfigData(paramData);
                    if (string.IsNullOrEmpty(decValue))
                    {
                        JPara.Add("code", 1.ToString());
                        JPara.Add("msg", CheckData.Base64Encode("nodataerr"));
                    }
                    else
                    {
                        JObject jObjData = new JObject();
                        try
                        {
                            jObjData = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(decValue);
                            // The success test is the same as in the other four methods, so a
                            // backend that signals success under any other key name is reported as
                            // code 3.
                            if (jObjData != null && jObjData["success"] != null && CheckData.Check_Bool(jObjData["success"]))
                            {
                                JPara.Add("code", 0.ToString());
                                JPara.Add("msg", CheckData.Base64Encode("ok"));
                                JPara.Add("data", jObjData["data"]);
                            }
                            else
                            {
                                JPara.Add("code", 3.ToString());
                                JPara.Add("msg", CheckData.Base64Encode("setdataerr"));
                            }
                        }
                        catch
                        {
                            JPara.Add("code", 2.ToString());
                            JPara.Add("msg", CheckData.Base64Encode("changedataerr"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JPara.Add("code", 4.ToString());
                JPara.Add("msg", CheckData.Base64Encode("error"));
                // The tag says "TengXunSecurityData_Set", so log lines from this method are found
                // under that text.
                MyDeBug.debug("SettingsManage-TengXunSecurityData_Set:" + ex.ToString());
            }
            return JPara;
        }
		
		/// <summary>
        /// 获取离线云端的域名地址列表的数据
        /// </summary>
        /// <param name="paramData">string json参数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject Para_OffLineDomainDZData(string paramData)
        {
            JObject JPara = null;
            try
            {
                JPara = new JObject();
                JObject jObjPara = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(paramData);
                // The list request still needs a JSON object with an "acttype" key path that
                // Check_String accepts, even though only the raw string is forwarded.
                JPara.Add("acttype", CheckData.Base64Encode(CheckData.Check_String(jObjPara["acttype"])));
                if (string.IsNullOrEmpty(paramData))
                {
                    JPara.Add("code", 5.ToString());
                    JPara.Add("msg", CheckData.Base64Encode("paramerr"));
                }
                else
                {
                    // The listing backend returns the domain address list as text. An empty string
                    // from it is reported as code 1 "nodataerr", not as an empty list.
                    string decValue=PeldetraManager.Para_OffLineDomainDZData(paramData);
                    if (string.IsNullOrEmpty(decValue))
                    {
                        JPara.Add("code", 1.ToString());
                        JPara.Add("msg", CheckData.Base64Encode("nodataerr"));
                    }
                    else
                    {
                        JObject jObjData = new JObject();
                        try
                        {
                            jObjData = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(decValue);
                            // For the list, success with "data" missing still gives code 0, with a
                            // null "data" entry.
                            if (jObjData != null && jObjData["success"] != null && CheckData.Check_Bool(jObjData["success"]))
                            {
                                JPara.Add("code", 0.ToString());
                                JPara.Add("msg", CheckData.Base64Encode("ok"));
                                JPara.Add("data", jObjData["data"]);
                            }
                            else
                            {
                                JPara.Add("code", 3.ToString());
                                JPara.Add("msg", CheckData.Base64Encode("setdataerr"));
                            }
                        }
                        catch
                        {
                            JPara.Add("code", 2.ToString());
                            JPara.Add("msg", CheckData.Base64Encode("changedataerr"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JPara.Add("code", 4.ToString());
                JPara.Add("msg", CheckData.Base64Encode("error"));
                // The tag matches the method name exactly.
                MyDeBug.debug("SettingsManage-Para_OffLineDomainDZData:" + ex.ToString());
            }

            return JPara;
        }

        /// <summary>
        /// 添加离线云端的域名地址的数据
        /// </summary>
        /// <param name="paramData">string json参数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject Para_AddOffLineDomainDZData(string paramData)
        {
            JObject JPara = null;
            try
            {
                JPara = new JObject();
                JObject jObjPara = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(paramData);
                // Adding a domain goes through the same request parsing, so a request that is not
                // a JSON object never reaches the add call.
                JPara.Add("acttype", CheckData.Base64Encode(CheckData.Check_String(jObjPara["acttype"])));
                if (string.IsNullOrEmpty(paramData))
                {
                    JPara.Add("code", 5.ToString());
                    JPara.Add("msg", CheckData.Base64Encode("paramerr"));
                }
                else
                {
                    // The add is carried out inside this backend call. This method only reports
                    // the outcome from the returned text and never retries.
                    string decValue=PeldetraManager.Para_AddOffLineDomainDZData(paramData);
                    if (string.IsNullOrEmpty(decValue))
                    {
                        JPara.Add("code", 1.ToString());
                        JPara.Add("msg", CheckData.Base64Encode("nodataerr"));
                    }
                    else
                    {
                        JObject jObjData = new JObject();
                        try
                        {
                            jObjData = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(decValue);
                            if (jObjData != null && jObjData["success"] != null && CheckData.Check_Bool(jObjData["success"]))
                            {
                                JPara.Add("code", 0.ToString());
                                JPara.Add("msg", CheckData.Base64Encode("ok"));
                                // On a successful add, whatever the backend returned under "data"
                                // is echoed back to the caller.
                                JPara.Add("data", jObjData["data"]);
                            }
                            else
                            {
                                JPara.Add("code", 3.ToString());
                                JPara.Add("msg", CheckData.Base64Encode("setdataerr"));
                            }
                        }
                        catch
                        {
                            JPara.Add("code", 2.ToString());
                            JPara.Add("msg", CheckData.Base64Encode("changedataerr"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JPara.Add("code", 4.ToString());
                JPara.Add("msg", CheckData.Base64Encode("error"));
                MyDeBug.debug("SettingsManage-Para_AddOffLineDomainDZData:" + ex.ToString());
            }
            // Callers should read "code" first; "data" exists only when it is "0".
            return JPara;
        }

    }
}
