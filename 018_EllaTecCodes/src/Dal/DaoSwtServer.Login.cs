using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    /// <summary>Seat sign-in and sign-out at the chat server of a site ({host}/LR.ashx). The server answers in the
    /// "name|value$$name|value" form that ModSwtPoolLoginResult.Init reads: "ok|1$$o|..$$ma|.." when the seat is let in,
    /// "baio|reason" when it is refused.</summary>
    public partial class DaoSwtServer
    {
        private static string LoginUrl(string host) => host.TrimEnd('/') + "/LR.ashx";

        /// <summary>Signs a seat in from the accounts page. isNeedAuthByWX is set when the server asks for a WeChat
        /// check, wxAppToken is the robot token that the server gives for reporting a failed sign-in.</summary>
        public static ModSwtPoolLoginResult UserLogin(bool isDirect, string siteid, string host, string userid, string pwd, string state, string auth, string wxcode, string tel, out bool isNeedAuthByWX, out string wxAppToken)
        {
            isNeedAuthByWX = false;
            wxAppToken = "";
            string body = "action=login&siteid=" + HttpUtility.UrlEncode(siteid) + "&userid=" + HttpUtility.UrlEncode(userid)
                + "&pwd=" + HttpUtility.UrlEncode(pwd) + "&state=" + HttpUtility.UrlEncode(state) + "&auth=" + HttpUtility.UrlEncode(auth)
                + "&wxcode=" + HttpUtility.UrlEncode(wxcode) + "&tel=" + HttpUtility.UrlEncode(tel) + "&direct=" + (isDirect ? "1" : "0");
            string data = HttpUtil.SendHttpPost(LoginUrl(host), body);
            var result = new ModSwtPoolLoginResult();
            if (string.IsNullOrEmpty(data))
            {
                result.Result = "服务器连接失败";
                return result;
            }
            result.Init(data, "", data.Length, host);
            isNeedAuthByWX = result.Result == "需要绑定微信";
            return result;
        }

        /// <summary>Signs a saved seat in again at start (DaoLoginServer): Result is "true" when it is let in (its login
        /// result then stands in the pool item) and "HostError" when its host does not answer.</summary>
        public static ModSwtPoolLoginResult UserLoginNew(string siteid, string host, string userid, string pwd, string state, string sn)
        {
            ModSwtPoolLoginResult result = UserLogin(false, siteid, host, userid, pwd, state, "", "", "", out _, out _);
            if (result.Result == "服务器连接失败")
                result.Result = "HostError";
            else if (result.IsResultOK)
            {
                // the caller reads the seat's login result (Expire) next: stored in the pool item as the accounts page does,
                // and answered "true"
                InitLoginData(host, siteid, userid, result);
                return new ModSwtPoolLoginResult { Result = "true" };
            }
            return result;
        }

        /// <summary>Signs a seat out.</summary>
        public static void LogOut(ModSwtPoolSyncItem swtItem)
        {
            HttpUtil.SendHttpPost(LoginUrl(swtItem.Host), "action=logout&siteid=" + HttpUtility.UrlEncode(swtItem.SiteId) + "&userid=" + HttpUtility.UrlEncode(swtItem.UserID));
        }
    }
}

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtServer
    {
        /// <summary>
        /// The number of visitors that entered a site between two days (the accounts page's "totalVisitorNumb"): the chats
        /// of the site in the client's pool that started on those days. It stood in no piece.
        /// </summary>
        public static int GetDownEnterNumBySite(string siteid, System.DateTime startDay, System.DateTime endDay)
        {
            System.DateTime from = startDay.Date, to = endDay.Date.AddDays(1);
            int n = 0;
            foreach (ModChatItem item in EllaTec.Codes.Pool.AsApplication.ChatList.GetList())
            {
                if (item.AppID == siteid && item.CreateTime >= from && item.CreateTime < to) n++;
            }
            return n;
        }
    }
}
