/*
 * Sends HTTP POST requests to a remote service whose base address and site, user and serial query
 * values come from AsApplication. Each method builds its URL, logs it and the raw reply through
 * ErrorLog, posts a body with HttpUtil.SendHttpPost, then reads the reply as a JSON object whose
 * "e" field holds a status and whose "r" field holds a payload. LrclientAPI serves generic
 * lrclient actions and returns the payload through an out parameter. The nested WebHookServer
 * methods manage robot hook records and return a Tuple of success flag and message. An exception
 * raised during a request is logged, and its message becomes the failure text instead of being
 * rethrown.
 */
using DorreBex.Code;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Web;

namespace DorreBex.Code
{
    public class ServiceCenterServer
    {

        #region LR客户端的API接口
        /// <summary>
        /// The action is appended as a path under lrclient/api/. For example,
        /// "account/webscan/query" posts to ServiceHost +
        /// "lrclient/api/account/webscan/query?siteid=...". The return value is true only when the
        /// reply's "e" is 0.
        /// </summary>
        public static bool LrclientAPI(string action, string data, out string result)
        {

            // Set before the try block so the out value is defined on every path, including the
            // exception path.
            result = "";
            try
            {
                var apiUrl = AsApplication.ServiceHost + "lrclient/api/" + action + "?siteid=" + AsApplication.SiteID + "&userid=" + AsApplication.UserID + "&sn=" + AsApplication.SN;
                ErrorLog.AddLogOneDay("接口URL: " + apiUrl +" 参数："+data);

                var _result = HttpUtil.SendHttpPost(apiUrl, data);

                ErrorLog.AddLogOneDay("接口返回：" + _result);

                var _json = _result.ToJObject();
                if (_json != null)
                {
                    // "r" is returned as text whether or not the call succeeded, so on a failure
                    // status it carries the service's own message.
                    result = _json["r"].ToObjectString();
                    // For example, a reply of {"e":0,"r":[...]} returns true with result holding
                    // the array text, and {"e":1,"r":"..."} returns false with that text.
                    return _json["e"].ToInt() == 0;
                }
                else
                {
                    // A reply that does not parse as a JSON object is handed back unchanged, and
                    // the method falls through to return false.
                    result = _result;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "LrclientAPI执行异常：" + action);
                // Callers cannot tell an exception from a service failure by the flag alone; both
                // return false with a message in result.
                result = ex.Message;
            }
            return false;
        }

        #endregion
        /// <summary>
        /// All five methods follow the same sequence against endpoints under lr/api/robothooks/,
        /// differing only in the path segment, the request body and the log label.
        /// </summary>
        public class WebHookServer
        {


            /// <summary>
            ///  获取企业群机器人列表
            /// </summary>
            /// <returns>返回信息列表</returns>
            public static Tuple<bool, string> GetList(out List<Models.MWebHookRobot> list)
            {
                bool result = false;
                string msg = string.Empty;
                // Assigned before the try so callers receive an empty list, not an unset value,
                // when the request fails or throws.
                list = new List<Models.MWebHookRobot>();
                try
                {
                    string url = AsApplication.ServiceHost + "lr/api/robothooks/list?siteid=" + AsApplication.SiteID + "&userid=" + AsApplication.UserID + "&sn=" + AsApplication.SN;
                    ErrorLog.AddLogOneDay("接口URL: " + url);
                    // The list endpoint is posted with an empty body; only the query string
                    // identifies the caller.
                    string Params = string.Empty;
                    var jresult = HttpUtil.SendHttpPost(url, Params);
                    ErrorLog.AddLogOneDay("接口返回：" + jresult);
                    var json = jresult.ToJObject();
                    // Unlike the other methods here, any reply that parses as a JSON object counts
                    // as success; "e" is not checked.
                    if (json != null)
                    {
                        var jdata = json["r"].ToObjectString();
                        list = JsonConvert.DeserializeObject<List<Models.MWebHookRobot>>(jdata);
                        // On success the message holds the raw payload text as well as the
                        // deserialized list.
                        msg = jdata;
                        result = true;
                    }
                    else
                    {
                        msg = jresult;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "WebHook机器人列表");
                    msg = ex.Message;
                }

                return new Tuple<bool, string>(result, msg);
            }

            public static Tuple<bool, string> Add(Models.MWebHookRobot model)
            {
                bool result = false;
                string msg = string.Empty;
                try
                {
                    string url = AsApplication.ServiceHost + "lr/api/robothooks/add?siteid=" + AsApplication.SiteID + "&userid=" + AsApplication.UserID + "&sn=" + AsApplication.SN;
                    ErrorLog.AddLogOneDay("接口URL: " + url);
                    // The model is serialized as JSON for the body; the nested methods use
                    // JsonConvert directly rather than the camel-case helper used with
                    // LrclientAPI.
                    string Params = JsonConvert.SerializeObject(model);
                    var jresult = HttpUtil.SendHttpPost(url, Params);
                    ErrorLog.AddLogOneDay("接口返回：" + jresult);
                    var json = jresult.ToJObject();
                    if (json != null)
                    {
                        // Here success is "e" equal to the string "1", the reverse of
                        // LrclientAPI's 0 rule. On success msg stays empty. If "e" is absent, "r"
                        // is read as the error text.
                        if (json.ContainsKey("e") && json["e"].ToObjectString() == "1")
                        {
                            result = true;
                        }
                        else
                        {
                            var jdata = json["r"].ToObjectString();
                            msg = jdata;
                        }
                    }
                    else
                    {
                        msg = jresult;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "WebHook机器人添加");
                    msg = ex.Message;
                }

                return new Tuple<bool, string>(result, msg);
            }

            /// <summary>
            /// Same flow as Add but posted to the update endpoint.
            /// </summary>
            public static Tuple<bool, string> Update(Models.MWebHookRobot model)
            {
                bool result = false;
                string msg = string.Empty;
                try
                {
                    string url = AsApplication.ServiceHost + "lr/api/robothooks/update?siteid=" + AsApplication.SiteID + "&userid=" + AsApplication.UserID + "&sn=" + AsApplication.SN;
                    ErrorLog.AddLogOneDay("接口URL: " + url);
                    string Params = JsonConvert.SerializeObject(model);
                    var jresult = HttpUtil.SendHttpPost(url, Params);
                    ErrorLog.AddLogOneDay("接口返回：" + jresult);
                    var json = jresult.ToJObject();
                    if (json != null)
                    {
                        if (json.ContainsKey("e") && json["e"].ToObjectString() == "1")
                        {
                            result = true;
                        }
                        else
                        {
                            var jdata = json["r"].ToObjectString();
                            msg = jdata;
                        }
                    }
                    else
                    {
                        msg = jresult;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "WebHook机器人修改");
                    msg = ex.Message;
                }

                return new Tuple<bool, string>(result, msg);
            }
            /// <summary>
            /// Same flow as Add but posted to the delete endpoint; the whole model is sent, not
            /// just its key.
            /// </summary>
            public static Tuple<bool, string> Delete(Models.MWebHookRobot model)
            {
                bool result = false;
                string msg = string.Empty;
                try
                {
                    string url = AsApplication.ServiceHost + "lr/api/robothooks/delete?siteid=" + AsApplication.SiteID + "&userid=" + AsApplication.UserID + "&sn=" + AsApplication.SN;
                    ErrorLog.AddLogOneDay("接口URL: " + url);
                    string Params = JsonConvert.SerializeObject(model);
                    var jresult = HttpUtil.SendHttpPost(url, Params);
                    ErrorLog.AddLogOneDay("接口返回：" + jresult);
                    var json = jresult.ToJObject();
                    if (json != null)
                    {
                        if (json.ContainsKey("e") && json["e"].ToObjectString() == "1")
                        {
                            result = true;
                        }
                        else
                        {
                            var jdata = json["r"].ToObjectString();
                            msg = jdata;
                        }
                    }
                    else
                    {
                        msg = jresult;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "WebHook机器人删除");
                    msg = ex.Message;
                }

                return new Tuple<bool, string>(result, msg);
            }

            /// <summary>
            /// Same flow as Add but posted to the test endpoint, using the same "e" equal to "1"
            /// success rule.
            /// </summary>
            public static Tuple<bool, string> TestRobot(Models.MWebHookRobot model)
            {
                bool result = false;
                string msg = string.Empty;
                try
                {
                    string url = AsApplication.ServiceHost + "lr/api/robothooks/test?siteid=" + AsApplication.SiteID + "&userid=" + AsApplication.UserID + "&sn=" + AsApplication.SN;
                    ErrorLog.AddLogOneDay("接口URL: " + url);
                    string Params = JsonConvert.SerializeObject(model);
                    var jresult = HttpUtil.SendHttpPost(url, Params);
                    ErrorLog.AddLogOneDay("接口返回：" + jresult);
                    var json = jresult.ToJObject();
                    if (json != null)
                    {
                        if (json.ContainsKey("e") && json["e"].ToObjectString() == "1")
                        {
                            result = true;
                        }
                        else
                        {
                            var jdata = json["r"].ToObjectString();
                            msg = jdata;
                        }
                    }
                    else
                    {
                        msg = jresult;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "WebHook机器人测试");
                    msg = ex.Message;
                }

                return new Tuple<bool, string>(result, msg);
            }
        }
    }
}
