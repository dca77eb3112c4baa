/*
 * Nested enums with explicit integer values that classify marks and message kinds.
 */
namespace EllaTec.Codes.Dal
{
    public class TG360ZNZXCommonEnum
    {
        public enum TG360ZNZXMarkKindEnum
        {
            CustomerMark = 1,
            ChatMark = 2
        }

        /// <summary>
        /// Each member has an explicit value, so reordering members leaves their integers
        /// unchanged.
        /// </summary>
        public enum TG360ZNZXMsgKindEnum
        {
            CustomerMsg = 1,
            SystemAutoAnswerMsg = 2,
            SystemAutoReplyMsg = 3,
            SystemOpenChatMsg = 4,
            SystemKeyWordAutoReplyMsg = 5,
            VisitorMsg = 6,
            RobotAutoMsg = 7,
            SystemMsgToVisitor = 8,
            /// <summary>
            /// At 100, this breaks the consecutive run from 1 to 8.
            /// </summary>
            BaiduAIMsg = 100
        }
    }
}
