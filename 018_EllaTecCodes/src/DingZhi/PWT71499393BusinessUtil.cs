/*
 * Serves chat data for one site id. IsSiteIdMatch gates that site, and GetChatInfo builds a JSON
 * summary of a chat session from the in-memory chat list and its sync task. OpenBrowser launches a
 * URL. Neither GetChatInfo nor OpenBrowser throws: failures are logged or reported as false.
 */
namespace EllaTec.Codes.DingZhi
{
    /// <summary>
    /// SWT 聊天平台 业务逻辑
    /// 
    /// GetChatInfo -> 根据 sid 从缓存获取聊天信息
    /// 
    /// </summary>
    public class PWT71499393BusinessUtil
    {
        public static bool IsSiteIdMatch(string siteId)
        {
            // Exact, case-sensitive comparison, so null or padded values return false.
            return siteId == "71499393";
        }

        /// <summary>
        /// 根据 sid 从缓存获取聊天信息
        /// </summary>
        public static Newtonsoft.Json.Linq.JObject GetChatInfo(string sid)
        {
            // The object is filled key by key, so if a lookup throws partway, the keys set before
            // the failure are still returned.
            Newtonsoft.Json.Linq.JObject jinfo = new Newtonsoft.Json.Linq.JObject();

            try
            {
                EllaTec.Codes.Model.Mod.ModChatItem chat = EllaTec.Codes.Pool.AsApplication.ChatList.GetChatItem(sid);

                // The task is looked up by the chat's app id and app user id, then passed to
                // GetJsonForSwtBodyChat, which supplies the source, test unit and first session
                // time values.
                EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem task = EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get(chat.AppID, chat.AppUserId);

                Newtonsoft.Json.Linq.JObject jvi = chat.GetJsonForSwtBodyChat(task);

                jinfo["appId"] = chat.AppID;
                jinfo["appUserId"] = chat.AppUserId;
                jinfo["sid"] = chat.SessionID;
                jinfo["clientVID"] = chat.SwtVisitorInfo.VisitorID;

                jinfo["visitorSourcesInfo"] = jvi.GetValue("visitorSourcesInfo");
                jinfo["testUnit"] = jvi.GetValue("testUnit");

                Newtonsoft.Json.Linq.JToken st = jvi.GetValue("firstSessionTime");

                // A missing value and the string "0" both become JSON null; any other value, such
                // as 12345, is stored as the string "12345".
                if (st != null && !System.String.Equals(st.ToString(), "0"))
                {
                    jinfo["firstSessionTime"] = st.ToString();
                }
                else
                {
                    jinfo["firstSessionTime"] = null;
                }
            }
            catch (System.Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "PWT71499393BusinessUtil.GetChatInfo");
            }

            return Newtonsoft.Json.Linq.JObject.FromObject(jinfo);
        }


        /// <summary>
        /// 使用系统默认浏览器打开URL
        /// </summary>
        public static bool OpenBrowser(string url)
        {
            try
            {
                System.Diagnostics.Process.Start(url);

                return true;
            }
            catch
            {
                // Any exception from Process.Start yields false instead of propagating.
                return false;
            }
        }
    }
}
