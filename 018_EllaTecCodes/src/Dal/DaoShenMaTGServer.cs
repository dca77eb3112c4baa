using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// The ShenMa (ALiOcpcTG) promotion channel's notices (the class stands nowhere in the repo; written from its callers,
    /// ruling 4). The job's state (a JsonEntity.ShenMaTG.ShenMaTGMsg) is posted as JSON to the ShenMa channel server
    /// (SystemPara.SWT_SHENMA_SERVER_HOST) at the path named after the notice, as the Sogou/ByteDance closes do: one retry when
    /// no answer comes, the failure only logged.
    /// </summary>
    public class DaoShenMaTGServer
    {
        /// <summary>A ShenMa smart-consult chat is stopped by the agent (CefAsyncTalk.Swt, closing a chat).</summary>
        public static void ChatForceStop(object para)
        {
            ChannelNotice.Post(SystemPara.SWT_SHENMA_SERVER_HOST + "/ChatForceStop", para, "DaoShenMaTGServer/ChatForceStop");
        }
    }
}
