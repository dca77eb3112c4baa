using System;

namespace EllaTec.Codes.Model.Enum
{
    public class EnumBilibiliAdvertTG
    {


        /// <summary>
        /// Bilibili渠道消息类型
        /// </summary>
        public enum EnumBilibiliMsgType
        {
            /// <summary>
            /// Numbering starts at 1, so default(EnumBilibiliMsgType), which is 0, is not a named
            /// member.
            /// </summary>
            Text = 1,
            Image = 2,
            ImageText = 3,
            ASSET_CARD = 4,
            /// <summary>
            /// The values are explicit codes; existing numbers must not be reused or reordered.
            /// </summary>
            NotOnLineText = 5
        }

        /// <summary>
        /// B站通道消息类型..
        /// </summary>
        public enum BilibiliAdvertTGMsgKindEnum
        {
            /// <summary>
            /// 客户-咨询内容
            /// </summary>
            CustomerMsg = 1,
            /// <summary>
            /// 系统-自动应答语
            /// </summary>
            SystemAutoAnswerMsg = 2,
            /// <summary>
            /// 系统-自动关联内容
            /// </summary>
            SystemAutoReplyMsg = 3,
            /// <summary>
            /// 系统-主动咨询内容
            /// </summary>
            SystemOpenChatMsg = 4,
            /// <summary>
            /// 系统-关键词回复关联内容
            /// </summary>
            SystemKeyWordAutoReplyMsg = 5,
            /// <summary>
            /// 访客-咨询内容
            /// </summary>
            VisitorMsg = 6,
            /// <summary>
            /// 机器人-自动消息 
            /// </summary>
            RobotAutoMsg = 7,
            /// <summary>
            ///  系统-回复访客内容
            /// </summary>
            SystemMsgToVisitor = 8,
            /// <summary>
            /// 访客填写留言
            /// </summary>
            LeavingVisitorInformation = 9,
           
            /// <summary>
            /// 百度AI回复
            /// </summary>
            BaiduAIMsg = 100
        }
    }
}
