/*
 * Registers two functions that JavaScript in the embedded Chromium browser can call to read and
 * save a chat's score and remark. GetChatScore reads chatid and visitorid from a JSON argument,
 * looks up the row in the local history database through IDal, and passes the score and remarks to
 * ChatscoreCallback in the f_chatdetails frame. SetChatScore first posts the new score to the
 * server. It writes the score to the local database only when the server's Result header is "1",
 * then reports the outcome to SetChatscoreCallback and asks the main page to reload its score
 * tags. Both handlers catch every exception, log it and send its message to SetChatscoreCallback.
 */
using Chromium.Remote;
using Chromium.Remote.Event;
using Dapper;
using HistoryRecord.Common;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Common.Http;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Services.ServicesInterfaces;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.IO;
namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    public class SetChatScoreBLL : JSObject
    {
        /// <summary>
        /// Supplies the browser whose frames receive every callback script.
        /// </summary>
        private HistoryFrm parentForm;
        /// <summary>
        /// Best, Good and Normal each have a visitor and a service value. Normal is the only kind
        /// where the two differ (0 and 1). These fields are public, static and writable.
        /// </summary>
        public static decimal DefaultChatkind_Best_Visitor = 10m;
        public static decimal DefaultChatkind_Best_Service = 10m;
        public static decimal DefaultChatkind_Good_Visitor = 3m;
        public static decimal DefaultChatkind_Good_Service = 3m;
        public static decimal DefaultChatkind_Normal_Visitor = 0m;
        public static decimal DefaultChatkind_Normal_Service = 1m;
        private readonly IDal idal;
        /// <summary>
        /// The handlers are async delegates on an event, so the V8 call returns at the first await.
        /// Results reach the page only through the callback scripts, never as a return value.
        /// </summary>
        internal SetChatScoreBLL(HistoryFrm parentForm, IDal idal)
        {
            this.idal = idal;
            this.parentForm = parentForm;
            base.AddFunction("GetChatScore").Execute += async delegate (object sender, CfrV8HandlerExecuteEventArgs e)
              {
                  try
                  {

                      // If the first argument is missing, null or empty, nothing runs and the page
                      // gets no callback.
                      if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                      {
                          string arguments = e.Arguments[0].ToString();

                          JObject o = JsonConvert.DeserializeObject<JObject>(arguments);

                          // SelectToken returns null for a missing key, so ToString then throws
                          // NullReferenceException, which the catch below turns into a Message
                          // callback.
                          string chatid = ((JToken)o.SelectToken("chatid")).ToString();
                          string visitorid = ((JToken)o.SelectToken("visitorid")).ToString();
                          string querysql = @"select score,remarks from v_visitors where Siteid =@Siteid and Chatid=@Chatid";
                          DynamicParameters parameters = new DynamicParameters();
                          // The visitorid value is bound to the Siteid column. Both values go in
                          // as Dapper parameters rather than being pasted into the SQL text.
                          parameters.Add("@Siteid", visitorid);
                          parameters.Add("@Chatid", chatid);
                          V_visitors visitor = await this.idal.GetSingle<V_visitors>(SWTDBType.历史记录, querysql, parameters);
                          // When no row matches, no callback is sent at all.
                          if (visitor != null)
                          {

                              var chatscore = new
                              {
                                  score = visitor.score,
                                  remarks = visitor.remarks
                              };
                              // The anonymous object becomes a JSON object literal such as
                              // {"score":...,"remarks":...}, placed directly as the script
                              // argument.
                              parentForm.Chromium.Browser.GetFrame("f_chatdetails").ExecuteJavaScript("ChatscoreCallback(" + JsonConvert.SerializeObject(chatscore) + ");");

                          }

                      }

                  }
                  catch (Exception ex)
                  {
                      // Failures here are reported through SetChatscoreCallback as an object with
                      // a Message field.
                      parentForm.Chromium.Browser.GetFrame("f_chatdetails").ExecuteJavaScript("SetChatscoreCallback(" + JsonConvert.SerializeObject(new { Message = ex.Message }) + ");");
                      Logger.debug("SetChatScore:" + ex.ToString());
                  }
              };
            
            this.AddFunction("SetChatScore").Execute += (async delegate (object sender, CfrV8HandlerExecuteEventArgs e)
             {
                 try
                 {

                     if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                     {
                         string arguments = e.Arguments[0].ToString();

                         JObject o = JsonConvert.DeserializeObject<JObject>(arguments);

                         string chatid = ((JToken)o.SelectToken("chatid")).ToString();
                         string visitorid = ((JToken)o.SelectToken("visitorid")).ToString();
                         string chatscore = ((JToken)o.SelectToken("score")).ToString();
                         string score_remark = ((JToken)o.SelectToken("remark")).ToString();
                         // The chatdate string is parsed with the current culture and sent as
                         // DateTime ticks (100 ns units), so a chat one second later sends a value
                         // 10,000,000 larger.
                         string chattimestamp = Convert.ToDateTime(((JToken)o.SelectToken("chatdate")).ToString()).Ticks.ToString();

                         wwHttp url = new wwHttp();

                         url.PostMode = 1;
                         url.KeepAlive = true;
                         url.AddPostKey("Siteid", PublicClass.GetShortSiteid);
                         url.AddPostKey("loginname", PublicData.Instance.HistoryInitData.loginname);
                         url.AddPostKey("chatscore", chatscore);
                         url.AddPostKey("score_remark", score_remark);
                         url.AddPostKey("chatid", chatid);
                         url.AddPostKey("s_timestamp", chattimestamp);
                         url.AddPostKey("sn", PublicData.Instance.HistoryInitData.sn);
                         // This call blocks the handler until the server responds. The outcome is
                         // then read from the Error flag and the Result response header.
                         StreamReader urlStream = url.GetUrlStream(PublicData.Instance.HistoryInitData.serverurl + "http/httpServerCallBack.ashx?action=SetChatScore_proxy" + PublicClass.CdnQurey());

                         Message_output output = new Message_output();

                         // On a transport error, the page gets the error message, and neither the
                         // local update nor LoadChatscoreTag runs.
                         if (url.Error)
                         {
                             output.Message = url.ErrorMsg;
                             parentForm.Chromium.Browser.GetFrame("f_chatdetails").ExecuteJavaScript("SetChatscoreCallback(" + JsonConvert.SerializeObject(new { Message = output.Message }) + ");");
                         }
                         else
                         {
                             string text = url.Headers["Result"];
                             int i;
                             // Only a server reply of "1" updates the local row. Any other header
                             // value passes through unchanged, including null when the header is
                             // absent, which reaches the script as null.
                             if (text == "1")
                             {
                                 int result = i = await this.idal.UpdateChatScore(visitorid, chatid, chatscore, score_remark);
                                 if (result > 0)
                                 {
                                     output.Message = "1";
                                 }
                                 else
                                 {
                                     output.Message = "0";
                                 }
                             }
                             else
                             {
                                 output.Message = text;
                             }
                             output.Type = "SetChatScore";
                             parentForm.Chromium.Browser.GetFrame("f_chatdetails").ExecuteJavaScript("SetChatscoreCallback(" + ToScriptArgument(output.Message) + ");");
                             // The tag reload runs after every reply that had no transport error,
                             // including replies where the server refused the score.
                             parentForm.Chromium.ExecuteJavascript("LoadChatscoreTag();");

                         }
                     }
                 }
                 catch (Exception ex)
                 {
                     parentForm.Chromium.Browser.GetFrame("f_chatdetails").ExecuteJavaScript("SetChatscoreCallback(" + JsonConvert.SerializeObject(new { Message = ex.Message }) + ");");
                     Logger.debug("SetChatScore:" + ex.ToString());
                 }
             });
        }

        /// <summary>
        /// Integer text becomes a bare number, for example "1" → 1 and " -5 " → -5, since
        /// NumberStyles.Integer allows surrounding spaces. Any other text becomes a quoted, escaped
        /// JSON string, and null becomes null.
        /// </summary>
        private static string ToScriptArgument(string value)
        {
            int number;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return JsonConvert.SerializeObject(value);
        }
    }
}
