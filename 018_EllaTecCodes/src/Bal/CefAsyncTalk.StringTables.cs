using Net.HtmlUI;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// The markers and tip texts that onasyncTalk matches history rows against: a table of the
        /// code's strings kept out of sight, so each member answers a placeholder made from its
        /// name (hidden strings are not decoded).
        /// </summary>
        private static class PeldetraConst
        {
            public static readonly string InfoSeparator = "#PeldetraConst.InfoSeparator";
            public static readonly string Info_AdminReceiceFile = "#PeldetraConst.Info_AdminReceiceFile";
            public static readonly string Info_AdminSendFile = "#PeldetraConst.Info_AdminSendFile";
            public static readonly string Info_BackSetGroup = "#PeldetraConst.Info_BackSetGroup";
            public static readonly string Info_Ignore = "#PeldetraConst.Info_Ignore";
            public static readonly string Info_InviteOperator = "#PeldetraConst.Info_InviteOperator";
            public static readonly string Info_OperatorNotice = "#PeldetraConst.Info_OperatorNotice";
            public static readonly string Info_SetGroup = "#PeldetraConst.Info_SetGroup";
            public static readonly string Info_SetOperator = "#PeldetraConst.Info_SetOperator";
            public static readonly string Info_SetUserNameById = "#PeldetraConst.Info_SetUserNameById";
            public static readonly string Info_SystemNotice = "#PeldetraConst.Info_SystemNotice";
            public static readonly string Info_TransferChat = "#PeldetraConst.Info_TransferChat";
            public static readonly string Info_TransferOperator = "#PeldetraConst.Info_TransferOperator";
            public static readonly string Info_TransferOperatorOperator = "#PeldetraConst.Info_TransferOperatorOperator";
            public static readonly string Info_TransferToGroup = "#PeldetraConst.Info_TransferToGroup";
            public static readonly string Info_TransferToOperator = "#PeldetraConst.Info_TransferToOperator";
            public static readonly string Info_VisitorNotice = "#PeldetraConst.Info_VisitorNotice";
            public static readonly string NewFileHolderFormat = "#PeldetraConst.NewFileHolderFormat";
            public static readonly string NewFileHolderTag = "#PeldetraConst.NewFileHolderTag";
            public static readonly string OperatorInvite = "#PeldetraConst.OperatorInvite";
            public static readonly string Tips_BackSetGroup = "#PeldetraConst.Tips_BackSetGroup";
            public static readonly string Tips_FileInfo = "#PeldetraConst.Tips_FileInfo";
            public static readonly string Tips_InviteOperator = "#PeldetraConst.Tips_InviteOperator";
            public static readonly string Tips_OperatorNotice = "#PeldetraConst.Tips_OperatorNotice";
            public static readonly string Tips_SetGroup = "#PeldetraConst.Tips_SetGroup";
            public static readonly string Tips_SetOperator = "#PeldetraConst.Tips_SetOperator";
            public static readonly string Tips_SystemNotice = "#PeldetraConst.Tips_SystemNotice";
            public static readonly string Tips_TransferChat = "#PeldetraConst.Tips_TransferChat";
            public static readonly string Tips_TransferEnd = "#PeldetraConst.Tips_TransferEnd";
            public static readonly string Tips_TransferHead = "#PeldetraConst.Tips_TransferHead";
            public static readonly string Tips_TransferToGroup = "#PeldetraConst.Tips_TransferToGroup";
            public static readonly string Tips_TransferToOperator = "#PeldetraConst.Tips_TransferToOperator";
            public static readonly string Tips_TransferToOther = "#PeldetraConst.Tips_TransferToOther";
            public static readonly string Tips_VisitorNotice = "#PeldetraConst.Tips_VisitorNotice";
            public static readonly string botAIininiName = "#PeldetraConst.botAIininiName";
            public static readonly string botAIininiNameDebugInfo = "#PeldetraConst.botAIininiNameDebugInfo";
            public static readonly string botAIininiNameDelayEvent = "#PeldetraConst.botAIininiNameDelayEvent";
            public static readonly string botAIininiNameEntryEvent = "#PeldetraConst.botAIininiNameEntryEvent";
            public static readonly string botAIininiNameEvent = "#PeldetraConst.botAIininiNameEvent";
            public static readonly string botAIininiNameFileEvent = "#PeldetraConst.botAIininiNameFileEvent";
            public static readonly string botAIininiNameInviteEvent = "#PeldetraConst.botAIininiNameInviteEvent";
            public static readonly string botAPPType = "#PeldetraConst.botAPPType";
            public static readonly string botAgentNameEnd = "#PeldetraConst.botAgentNameEnd";
            public static readonly string botAgentNameFormat = "#PeldetraConst.botAgentNameFormat";
            public static readonly string botAgentNameStart = "#PeldetraConst.botAgentNameStart";
            public static readonly string botDouYinKF = "#PeldetraConst.botDouYinKF";
            public static readonly string botHiddenInfoTag = "#PeldetraConst.botHiddenInfoTag";
            public static readonly string botName = "#PeldetraConst.botName";
            public static readonly string botQQKFInviteEvent = "#PeldetraConst.botQQKFInviteEvent";
            public static readonly string botQQKFName = "#PeldetraConst.botQQKFName";
            public static readonly string botQQKFSearchEvent = "#PeldetraConst.botQQKFSearchEvent";
            public static readonly string botReply = "#PeldetraConst.botReply";
            public static readonly string botReplyTag = "#PeldetraConst.botReplyTag";
            public static readonly string botShenmaTag = "#PeldetraConst.botShenmaTag";
            public static readonly string botShenman = "#PeldetraConst.botShenman";
            public static readonly string botShowSuggest = "#PeldetraConst.botShowSuggest";
            public static readonly string botSogouTag = "#PeldetraConst.botSogouTag";
            public static readonly string botTransfterCallBack = "#PeldetraConst.botTransfterCallBack";
            public static readonly string botWelocomeBack = "#PeldetraConst.botWelocomeBack";
            public static readonly string botsogouMan = "#PeldetraConst.botsogouMan";

            /// <summary>
            /// The robot agent's name marker.
            /// </summary>
            public static class botAgent
            {
                public static readonly string zhengName = "#PeldetraConst.botAgent.zhengName";
            }
        }

        /// <summary>
        /// The JSON keys and the script callback name that onasyncTalk reads and answers with: the
        /// same kind of hidden table, answering placeholders.
        /// </summary>
        private static class ParamConst
        {
            public static readonly string ChatId = "#ParamConst.ChatId";
            public static readonly string Content = "#ParamConst.Content";
            public static readonly string JsCallEnd = "#ParamConst.JsCallEnd";
            public static readonly string Msg = "#ParamConst.Msg";
            public static readonly string MsgId = "#ParamConst.MsgId";
            public static readonly string Records = "#ParamConst.Records";
            public static readonly string Success = "#ParamConst.Success";
        }

        /// <summary>
        /// The JSON keys that the chat-history and send workers read and answer with: a hidden
        /// table of the code's strings, answering placeholders.
        /// </summary>
        private static class Need
        {
            public static readonly string iChatId = "#Need.iChatId";
            public static readonly string iContent = "#Need.iContent";
            public static readonly string iE416_return = "#Need.iE416_return";
            public static readonly string iE416_text = "#Need.iE416_text";
            public static readonly string iType = "#Need.iType";
        }

        /// <summary>
        /// The JSON keys that the talk workers read and answer with, which the class uses as its
        /// own members: hidden strings, answering placeholders.
        /// </summary>
        private static readonly string General_Tel = "#General_Tel";
        private static readonly string General_MessageId = "#General_MessageId";
        private static readonly string General_UserName = "#General_UserName";


        /// <summary>
        /// The JSON keys that the history-sync workers read and answer with: a hidden table of
        /// the code's strings, answering placeholders.
        /// </summary>
        private static class JsonAppCmdKey
        {
            public static readonly string clientinfo = "#JsonAppCmdKey.clientinfo";
            public static readonly string cookie = "#JsonAppCmdKey.cookie";
            public static readonly string endtime = "#JsonAppCmdKey.endtime";
            public static readonly string lasttime = "#JsonAppCmdKey.lasttime";
            public static readonly string pageindex = "#JsonAppCmdKey.pageindex";
            public static readonly string result = "#JsonAppCmdKey.result";
            public static readonly string starttime = "#JsonAppCmdKey.starttime";
            public static readonly string time = "#JsonAppCmdKey.time";
        }
    }
}
