using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// The Sogou promotion channel's notices (the class stands nowhere in the repo; written from its callers, ruling 4).
    /// Each is a thread-pool job whose state is the JObject the caller builds (CMD, ConversationID, AppID, AppType, Remark,
    /// IsOverlapChat, IsAppOverLap ...); it is posted as JSON to the Sogou channel server (SystemPara.SWT_SOUGOU_SERVER_HOST),
    /// at the path named after the notice, as the Tencent-ad twin posts its end-of-chat (DaoTencentAdvert.EndChat): one retry
    /// when no answer comes, the failure only logged.
    /// </summary>
    public class DaoSoGouTGServer
    {
        /// <summary>A Sogou chat from the site (Chat_Swt source) is closed: the channel removes it from the site's login group
        /// (CefAsyncTalk.Swt, closing a chat).</summary>
        public static void RemoveSwtLoginGroup(object para)
        {
            ChannelNotice.Post(SystemPara.SWT_SOUGOU_SERVER_HOST + "/RemoveSwtLoginGroup", para, "DaoSoGouTGServer/RemoveSwtLoginGroup");
        }

        /// <summary>A Sogou smart-consult chat (Chat_SoGouZNZX source) is closed: the channel signs the visitor's chat out
        /// (CefAsyncTalk.Swt, closing a chat; the state carries VisitUniqueID too).</summary>
        public static void LoginOutZNZX(object para)
        {
            ChannelNotice.Post(SystemPara.SWT_SOUGOU_SERVER_HOST + "/LoginOutZNZX", para, "DaoSoGouTGServer/LoginOutZNZX");
        }
    }
}
