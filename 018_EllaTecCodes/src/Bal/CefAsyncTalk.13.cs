/*
 * Parses the argument's text as a JSON object and copies the method, classCode and data of each
 * entry in its "result" array onto that object in turn. The page's asyncCallback script runs only
 * when the array is null or empty or an exception is thrown, and it reports status false with any
 * exception message.
 */
using System;
using System.Runtime.CompilerServices;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 异步回调
    /// </summary>
    public partial class CefAsyncTalk : JSObject
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void Asynctalk_Invoked(object a)
        {
            JObject json = new JObject();
            // Reset before each entry below, so it ends true only when the loop's last entry
            // completes without an exception.
            bool status = false;
            string log = "";

            try
            {
                JObject model = a.ToString().ToJObject(true);
                JArray result = model["result"].ToString().ToJArray(false);

                if (result != null && result.Count > 0)
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        status = false;

                        // Each entry overwrites the previous entry's fields, so the model ends up
                        // holding the last entry's values.
                        model.Remove("result");
                        model.Remove("method");
                        model.Remove("classCode");
                        model.Remove("data");

                        model["method"] = result[i]["method"].ToString();
                        model["classCode"] = result[i]["classCode"].ToString();
                        model["data"] = result[i]["data"].ToString();

                        // job stands nowhere: InvokeAsyncMethod(JsonConvert.SerializeObject(model, Formatting.None));

                        status = true;
                    }
                }
            }
            catch (Exception e)
            {
                // A null or empty result array leaves this message empty.
                log = e.Message;
                ErrorLog.AddErrorLog(e, "EllaTec Error");
            }

            if (status)
            {
                return;
            }

            json["status"] = status;
            json["message"] = log;
            // Example: an exception with message "x" sends
            // asyncCallback({"status":false,"message":"x"}).
            _parentForm.ExecuteJavascript("asyncCallback(" + JsonConvert.SerializeObject(json, Formatting.None) + ")", "asyncCallback");
        }
    }
}
