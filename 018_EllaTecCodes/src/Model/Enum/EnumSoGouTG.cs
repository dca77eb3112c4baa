/*
 * Defines SoGou chat enumerations as types nested in a class whose constructor does nothing. They
 * cover mark type, message kind codes from 1 to 8 plus 100 for Baidu AI messages, and a source
 * type that separates Chat_Swt from Chat_SoGouZNZX. Text, Picture and Audio appear in two message
 * type enums, numbered from 1 for SoGouZNZX and from 0 for SWTChat, so the same integer names
 * different kinds under each.
 */
using System;

namespace EllaTec.Codes.Model.Enum
{
    public class EnumSoGouTG
    {
        ///0Chat_Swt 1Chat_SoGouZNZX
        public EnumSoGouTG()
        {

        }

        ///<summary>MarkType:
        ///
        ///1：CustomerMark
        ///
        ///2：ChatMark
        ///</summary>
        public enum EnumSoGouTGMarkType
        {
            /// <summary>
            /// Starting at 1 leaves 0, the default for any unset field, without a name.
            /// </summary>
            CustomerMark = 1,
            ChatMark = 2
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
        public enum EnumSoGouTGMsgKind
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
            /// 100：来自百度AI平台（机器人）的消息
            /// </summary>
            BaiduAIMsg = 100
        }
        ///<summary>MsgType:
        ///
        ///1：文本消息，用本类的Text属性
        ///
        ///2：图片
        ///
        ///3：音频媒体
        ///</summary>
        public enum EnumSoGouTGMsgTypeForSoGouZNZX
        {
            Text = 1,
            Picture = 2,
            Audio = 3
        }
        ///<summary>MsgType:
        ///
        ///0：文本消息，用本类的Text属性
        ///
        ///1：图片
        ///
        ///2：音频媒体
        ///</summary>
        public enum EnumSoGouTGMsgTypeForSWTChat
        {
            /// <summary>
            /// Values are one below the SoGouZNZX enum above, so the integer 1 is Picture here but
            /// Text there.
            /// </summary>
            Text = 0,
            Picture = 1,
            Audio = 2
        }

        public enum EnumSoGouTGSourceType
        {
            Chat_Swt = 0,
            Chat_SoGouZNZX = 1
        }
    }
}
