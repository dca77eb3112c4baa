/*
 * Handles two server replies by turning each JObject into a MainServerResultItem, reading its
 * success flag and payload, and building a small result JObject. Both methods wrap that result as
 * {"fun": "utilsCallback", "data": ...} and push it through MainForm.NotifyMainFrame, even when
 * the conversion throws.
 */
using EllaTec.Codes;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;

namespace ObdaRa.Code
{
    public partial class CefAsyncSetting : JSObject
    {
        /// <summary>
        /// 会访
        /// </summary>
        /// <param name="data"></param>
        void HuiFangTerm(JObject data)
        {
            JObject rb;
            rb = new JObject();
            JArray list = new JArray();
            string m = "";
            string result = "";
            bool isSuccess = false;
            try
            {
                var item = (MainServerResultItem)data;

                // If the reply is not successful or parses to null, the list stays empty and
                // isSuccess stays false.
                if (item.IsSuccess())
                {
                    var b = BelnoRix.ToJObject((string)item, false);
                    if (b != null)
                    {
                        // The "data" field is itself a string and is parsed again into an array.
                        // "msg" is read only after that parse succeeds.
                        list = BelnoRix.ToJArray((string)b["data"], true);
                        m = (string)b["msg"];
                        isSuccess = true;
                    }
                }
            }
            catch (Exception ex) {
                // On any exception the error is logged, and the callback below still runs with the
                // defaults.
                result = "";
                var name2 = "ObdaRa.Code.CefAsyncSetting/HuiFangTerm";
                ErrorLog.AddErrorLog(ex, name2);
            }
            
            // All four keys are always written, so the page gets the same shape on success and
            // failure.
            rb["isSuccess"] = isSuccess;

            rb["list"] = list;

            rb["msg"] = m;

            rb["result"] = result;

            var value = "{\"fun\": \"utilsCallback\",\"data\": " + JsonConvert.SerializeObject(rb) + "}";
            MainForm.NotifyMainFrame(value, "");
        }



        /// <summary>
        /// 会访
        /// </summary>
        /// <param name="data"></param>
        void HuiFangBatch(JObject data)
        {
            JObject rb;
            rb = new JObject();
            string m = "";

            bool isSuccess = false; 
            try
            {
                var item = (MainServerResultItem)data;

                // A failed reply's string form becomes the "result" message, while a successful
                // one leaves it empty.
                isSuccess = item.IsSuccess() == true;
                if (!isSuccess)
                {
                    m = (string)item;
                }
            }
            catch (Exception ex)
            {
                m = "";
                var name2 = "ObdaRa.Code.CefAsyncSetting/HuiFangBatch";
                ErrorLog.AddErrorLog(ex, name2);
            }
            
            rb["isSuccess"] = isSuccess;

            rb["result"] = m;

            var value = "{\"fun\": \"utilsCallback\",\"data\": " + JsonConvert.SerializeObject(rb) + "}";
            MainForm.NotifyMainFrame(value, "");
        }

    }
}
