using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// The ByteDance (Douyin/Toutiao) promotion channel's notices (the class stands nowhere in the repo; written from its
    /// callers, ruling 4). The job's state is the JObject the caller builds (CMD, ConversationID, ConversationID2,
    /// PreSiteSender/Avatar/NickName, ConnectState, AppType, AppID ...); it is posted as JSON to the ByteDance channel server
    /// (SystemPara.SWT_ZD_SERVER_HOST, the host ModSwtPoolSyncItem.12 fetches ByteDance images from), at the path named after
    /// the notice, as the Tencent-ad twin posts its end-of-chat (DaoTencentAdvert.EndChat): one retry when no answer comes,
    /// the failure only logged.
    /// </summary>
    public class DaoByteDanceServer
    {
        /// <summary>A ByteDance promotion chat is closed: the channel signs the chat out (CefAsyncTalk.Swt, closing a chat).</summary>
        public static void ByteLoginOut(object para)
        {
            ChannelNotice.Post(SystemPara.SWT_ZD_SERVER_HOST + "/ByteLoginOut", para, "DaoByteDanceServer/ByteLoginOut");
        }
    }
}
