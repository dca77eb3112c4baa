/*
 * Defines Tencent advert enumerations as types nested in a class whose constructor does nothing.
 * One enum codes message content types, and it skips 4, so the values are 1, 2, 3 and 5. The other
 * codes message kinds with the same numbers as the ShenMa and SoGou message kinds, including 100
 * for Baidu AI messages.
 */
using System;

namespace EllaTec.Codes.Model.Enum
{
    public class EnumTXAdvertTG
    {
        public EnumTXAdvertTG()
        {
        }



        ///<summary>MsgType:
        ///
        ///1：文本消息
        ///
        ///2：图片
        ///
        ///3：图文
        ///
        ///5：离线评论(离线提示字符信息)
        ///</summary>
        public enum EnumTencentMsgType
        {
            Text = 1,
            Image = 2,
            ImageText = 3,
            /// <summary>
            /// Value 4 has no member, so casting 4 yields an unnamed value that Enum.IsDefined
            /// reports as undefined.
            /// </summary>
            NotOnLineText = 5,
        }

        ///<summary>MsgKind:
        ///
        ///1：客服发送的消息，也就是明确为客服发送的消息
        ///
        ///2：系统发出的欢迎语
        ///
        ///3：系统发出的客服自动回复信息
        ///
        ///4：打开对话框的时候，系统发送的客服自动回复 
        ///
        ///5：系统发送的关键词自动回复
        ///
        ///6：访客发送的消息,也就是明确为访客发送的消息
        ///
        ///7：设置的机器人编号和机器人回复的语料。注：Platform与RobotCode这两个必须同时有，服务器端会以这两个从微软机器人获取同一通道下对应的语料进行发送。
        ///
        ///8：系统给访客发的提示信息(手机端用到) 
        ///
        ///100：来自百度AI平台（机器人）的消息
        ///</summary>
        public enum TXAdvertTGMsgKindEnum
        {
            /// <summary>
            /// As with the other message kind enums, 0 and everything from 9 to 99 have no name.
            /// </summary>
            CustomerMsg = 1,
            SystemAutoAnswerMsg = 2,
            SystemAutoReplyMsg = 3,
            SystemOpenChatMsg = 4,
            SystemKeyWordAutoReplyMsg = 5,
            VisitorMsg = 6,
            RobotAutoMsg = 7,
            /// <summary>
            /// 8：系统给访客发的提示信息(手机端用到) 
            /// </summary>
            SystemMsgToVisitor = 8,
            /// <summary>
            /// 100：来自百度AI平台（机器人）的消息
            /// </summary>
            BaiduAIMsg = 100
        }

    }
}
