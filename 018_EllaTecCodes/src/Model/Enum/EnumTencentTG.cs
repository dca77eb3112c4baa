/*
 * Defines Tencent chat enumerations as types nested in a class whose constructor does nothing,
 * reached through the class name, such as EnumTencentTG.EnumTencentTGSourceType. Message kind
 * codes run from 1 to 8 with no Baidu AI value. Two message type enums name Text, Picture and
 * Audio: the TencentZNZX one starts at 1 and the SWTChat one starts at 0, so an integer must be
 * cast with the enum for its source or it reads as a different kind.
 */
using System;

namespace EllaTec.Codes.Model.Enum
{
    public class EnumTencentTG
    {
        ///0Chat_Swt 1Chat_TencentZNZX
        public EnumTencentTG()
        {

        }

        ///<summary>MarkType:
        ///
        ///1：CustomerMark
        ///
        ///2：ChatMark
        ///</summary>
        public enum EnumTencentTGMarkType
        {
            /// <summary>
            /// No member equals 0, so an uninitialized value of this type is unnamed.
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
        ///</summary>
        public enum EnumTencentTGMsgKind
        {
            CustomerMsg = 1,
            SystemAutoAnswerMsg = 2,
            SystemAutoReplyMsg = 3,
            SystemOpenChatMsg = 4,
            SystemKeyWordAutoReplyMsg = 5,
            VisitorMsg = 6,
            RobotAutoMsg = 7,
            SystemMsgToVisitor = 8

        }
        ///<summary>MsgType:
        ///
        ///1：文本消息，用本类的Text属性
        ///
        ///2：图片
        ///
        ///3：音频媒体
        ///</summary>
        public enum EnumTencentTGMsgTypeForTencentZNZX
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
        public enum EnumTencentTGMsgTypeForSWTChat
        {
            /// <summary>
            /// Each member here is one less than its namesake in the TencentZNZX enum, so Text is 0
            /// here and 1 there.
            /// </summary>
            Text = 0,
            Picture = 1,
            Audio = 2
        }

        public enum EnumTencentTGSourceType
        {
            Chat_Swt = 0,
            Chat_TencentZNZX = 1
        }
    }
}
