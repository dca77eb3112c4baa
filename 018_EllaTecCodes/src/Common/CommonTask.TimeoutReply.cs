using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        /// <summary>
        /// The waiting-timeout reply (GuestsWaitTimeoutAutoReply) with its parameters filled in: the seat's phone and WeChat
        /// number as ReplaceMsgParas fills them. It stood nowhere; written from its caller. The caller also hands the
        /// visitor's keyword, but nothing in the repo shows where it goes in the text, so it is not placed.
        /// </summary>
        private static string ReplaceParameterCharChatWindow(string msg, string keyWord, ref ModSwtPoolSyncItem swtItem)
        {
            return ReplaceMsgParas(msg, "", swtItem);
        }
    }
}
