/*
 * Runs account and authorization requests from the embedded HTML page against the main server and
 * sends each result back to the page. Each method calls the server, treats a result code of 0 as
 * success and collects an error message otherwise. It then posts a compact JSON reply to MainForm
 * through AddCommand, tagged "FromCsharpEvent". Any exception is logged under the method's name
 * and reported with the generic update-failure message. The add and update calls build their own
 * POST with HttpClass; the other calls go through MainServer.
 */
using EllaTec.Codes;
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObdaRa.Code
{
    public partial class CefAsyncSetting : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Replies with status (server code was 0), auth (the "status" flag inside Data, read only
        /// on success) and msg; for example code 0 with Data status false gives status true, auth
        /// false, msg empty.
        /// </summary>
        private void IsAuthOK(string clientToken)
        {
            JObject jO = new JObject();
            string strErrorMsg = "";
            bool blStatus = false;
            bool blCode = false;

            try
            {
                MainServerResultItem mSRI = (MainServerResultItem)MainServer.IsAuthOK(clientToken);
                blCode = mSRI.Code == 0;
                if (blCode)
                {
                    blStatus = mSRI.Data.Value<bool>("status");
                }
                else
                {
                    strErrorMsg = mSRI.Info;
                }
            }
            catch (Exception ex)
            {
                // blCode is set before Data is read, so if reading Data throws, the reply carries
                // status true, auth false and this generic message.
                strErrorMsg = Constant.Msg_UpdateFails;
                ErrorLog.AddErrorLog(ex, "IsAuthOK");
            }

            // These keys are added after the try/catch, so the page gets all three whatever
            // happened above.
            jO.Add("status", blCode);
            jO.Add("auth", blStatus);
            jO.Add("msg", strErrorMsg);

            // Formatting.None keeps the reply on one line before it is queued to MainForm as an
            // Execute command.
            AddCommand(MainForm, Commandstr.Execute, jO.ToString(Formatting.None), "FromCsharpEvent");
        }
        /// <summary>
        /// On success the reply holds status, msg and data; on failure it holds only status and
        /// msg, with no data key.
        /// </summary>
        private void GetKFAccountList()
        {
            JObject jO = new JObject();
            string strErrorMsg = "";
            bool blCode = false;

            try
            {
                MainServerResultItem mSRI = (MainServerResultItem)MainServer.GetKFAccountList();

                blCode = mSRI.Code == 0;
                if (blCode)
                {
                    // Data is added to the reply without any change.
                    jO.Add("data", mSRI.Data);
                }
                else
                {
                    strErrorMsg = mSRI.Info;
                }
            }
            catch (Exception ex)
            {
                strErrorMsg = Constant.Msg_UpdateFails;
                ErrorLog.AddErrorLog(ex, "GetKFAccountList");
            }

            jO.Add("status", blCode);
            jO.Add("msg", strErrorMsg);

            AddCommand(MainForm, Commandstr.Execute, jO.ToString(Formatting.None), "FromCsharpEvent");
        }
        /// <summary>
        /// Sends the SN from the application config as the token, plus the request's kfaccount and
        /// data fields, as POST parameters.
        /// </summary>
        private void AddKFAccount(JObject jOData)
        {
            JObject jO = new JObject();
            string strErrorMsg = "";
            bool blCode = false;
            HttpClass httpClass;
            string strAPIURL;

            try
            {
                MainServerResultItem mSRI = new MainServerResultItem();

                httpClass = new HttpClass();

                httpClass.Initialize(HttpMethod.Post);
                httpClass.AddParameter("token", AsApplication.Config.SN);
                httpClass.AddParameter("kfaccount", (string)jOData["kfaccount"]);
                httpClass.AddParameter("data", (string)jOData["data"]);

                // The request's "model" field is forwarded as a "url" header only when it is a
                // valid URL; otherwise the header is left out and the request still goes ahead.
                strAPIURL = (string)jOData["model"];

                if (StringHelper.IsValidUrl(strAPIURL))
                {
                    httpClass.AddRequestHeader("url", strAPIURL);
                }

                // The target is the configured host with "/KFAccount/Add" appended, and the
                // response body is deserialized into a result item; a network or parse exception
                // ends up in the catch below.
                mSRI = JsonConvert.DeserializeObject<MainServerResultItem>(httpClass.Request(AsApplication.Config.MainServerHost + "/KFAccount/Add"));

                blCode = mSRI.Code == 0;
                if (!blCode)
                {
                    // Codes -2 and -1 get fixed messages and any other non-zero code uses the
                    // server's Info; for example code 3 with Info "busy" gives msg "busy".
                    if (mSRI.Code == -2)
                    {
                        strErrorMsg = "Request failed (code -2).";
                    }
                    else if (mSRI.Code == -1)
                    {
                        strErrorMsg = "Request failed (code -1).";
                    }
                    else
                    {
                        strErrorMsg = mSRI.Info;
                    }
                }
            }
            catch (Exception ex)
            {
                strErrorMsg = Constant.Msg_UpdateFails;
                ErrorLog.AddErrorLog(ex, "AddKFAccount");
            }

            jO.Add("status", blCode);
            jO.Add("msg", strErrorMsg);

            AddCommand(MainForm, Commandstr.Execute, jO.ToString(Formatting.None), "FromCsharpEvent");
        }
        /// <summary>
        /// Works like AddKFAccount but also sends the request's id field and posts to
        /// "/KFAccount/Update".
        /// </summary>
        private void UpdateKFAccount(JObject jOData)
        {
            JObject jO = new JObject();
            string strErrorMsg = "";
            bool blCode = false;
            HttpClass httpClass;
            string strAPIURL;

            try
            {
                MainServerResultItem mSRI = new MainServerResultItem();

                httpClass = new HttpClass();

                httpClass.Initialize(HttpMethod.Post);
                httpClass.AddParameter("token", AsApplication.Config.SN);
                httpClass.AddParameter("kfaccount", (string)jOData["kfaccount"]);
                httpClass.AddParameter("id", (string)jOData["id"]);
                httpClass.AddParameter("data", (string)jOData["data"]);

                strAPIURL = (string)jOData["model"];

                if (StringHelper.IsValidUrl(strAPIURL))
                {
                    httpClass.AddRequestHeader("url", strAPIURL);
                }

                mSRI = JsonConvert.DeserializeObject<MainServerResultItem>(httpClass.Request(AsApplication.Config.MainServerHost + "/KFAccount/Update"));

                blCode = mSRI.Code == 0;
                if (!blCode)
                {
                    // Uses the same error-message mapping as AddKFAccount, so -2 and -1 give fixed
                    // messages and other non-zero codes pass Info through.
                    if (mSRI.Code == -2)
                    {
                        strErrorMsg = "Request failed (code -2).";
                    }
                    else if (mSRI.Code == -1)
                    {
                        strErrorMsg = "Request failed (code -1).";
                    }
                    else
                    {
                        strErrorMsg = mSRI.Info;
                    }
                }
            }
            catch (Exception ex)
            {
                strErrorMsg = Constant.Msg_UpdateFails;
                ErrorLog.AddErrorLog(ex, "UpdateKFAccount");
            }

            jO.Add("status", blCode);
            jO.Add("msg", strErrorMsg);

            AddCommand(MainForm, Commandstr.Execute, jO.ToString(Formatting.None), "FromCsharpEvent");
        }
        /// <summary>
        /// Passes the whole request object to MainServer, and the reply carries only status and
        /// msg.
        /// </summary>
        private void DeleteKFAccount(JObject jOData)
        {
            JObject jO = new JObject();
            string strErrorMsg = "";
            bool blCode = false;

            try
            {
                MainServerResultItem mSRI = (MainServerResultItem)MainServer.DelKFAccount(jOData);

                blCode = mSRI.Code == 0;
                if (!blCode)
                {
                    strErrorMsg = mSRI.Info;
                }
            }
            catch (Exception ex)
            {
                strErrorMsg = Constant.Msg_UpdateFails;
                ErrorLog.AddErrorLog(ex, "DeleteKFAccount");
            }

            jO.Add("status", blCode);
            jO.Add("msg", strErrorMsg);

            AddCommand(MainForm, Commandstr.Execute, jO.ToString(Formatting.None), "FromCsharpEvent");
        }
        /// <summary>
        /// Passes the whole request object to MainServer; as with the list call, data appears in
        /// the reply only on success.
        /// </summary>
        private void GetKFAccountUrl(JObject jOData)
        {
            JObject jO = new JObject();
            string strErrorMsg = "";
            bool blCode = false;

            try
            {
                MainServerResultItem mSRI = (MainServerResultItem)MainServer.GetKFAccountUrl(jOData);

                blCode = mSRI.Code == 0;
                if (blCode)
                {
                    jO.Add("data", mSRI.Data);
                }
                else
                {
                    strErrorMsg = mSRI.Info;
                }
            }
            catch (Exception ex)
            {
                strErrorMsg = Constant.Msg_UpdateFails;
                ErrorLog.AddErrorLog(ex, "GetKFAccountUrl");
            }

            jO.Add("status", blCode);
            jO.Add("msg", strErrorMsg);

            AddCommand(MainForm, Commandstr.Execute, jO.ToString(Formatting.None), "FromCsharpEvent");
        }
    }
}
