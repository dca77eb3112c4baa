using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    public partial class DaoBdtgServer
    {
        /// <summary>
        /// A Baidu promotion chat is closed (CefAsyncTalk.Swt, closing a chat): the thread-pool job's state is the JObject
        /// the caller builds (CMD, ConversationID, Remark, AppType, ConnectState, IsOverlapChat, IsAppOverLap, AppID); it is
        /// posted as JSON to the Baidu promotion server (SystemPara.SWT_BDTG_SERVER_HOST) at the path named after the notice,
        /// as the Sogou/ByteDance closes do (DaoSoGouTGServer, DaoByteDanceServer): one retry when no answer comes, the
        /// failure only logged. It stood in no piece (ruling 4).
        /// </summary>
        public static void BaiDuTgClose(object para)
        {
            ChannelNotice.Post(SystemPara.SWT_BDTG_SERVER_HOST + "/BaiDuTgClose", para, "DaoBdtgServer/BaiDuTgClose");
        }
    }
}
