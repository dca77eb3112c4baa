/*
 * Defines Bilibili chat enumerations as types nested in a class whose constructor does nothing, so
 * callers reach them through the class name, such as EnumBilibiliTG.EnumBilibiliTGMsgKind. Message
 * kind codes run from 1 to 8. Two separate message type enums name Text, Picture and Audio but
 * number them differently, one from 1 and one from 0, so a stored integer has to be cast with the
 * enum that matches where it came from.
 */
using System;

namespace EllaTec.Codes.Model.Enum
{
    public class EnumBilibiliTG
    {
        ///0Chat_Swt 1Chat_BilibiliZNZX
        public EnumBilibiliTG()
        {

        }

        ///<summary>MarkType:
        ///
        ///1：CustomerMark
        ///
        ///2：ChatMark
        ///</summary>
        public enum EnumBilibiliTGMarkType
        {
            /// <summary>
            /// No member is 0, so a field of this type that is never assigned holds 0, which has no
            /// name here.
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
        public enum EnumBilibiliTGMsgKind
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
        public enum EnumBilibiliTGMsgTypeForBilibiliZNZX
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
        public enum EnumBilibiliTGMsgTypeForSWTChat
        {
            /// <summary>
            /// Each member is one below the member of the same name in the enum above, so Picture
            /// is 1 here but 2 there.
            /// </summary>
            Text = 0,
            Picture = 1,
            Audio = 2
        }


        public enum EnumBilibiliTGSourceType
        {
            Chat_Swt = 0,
            Chat_BilibiliZNZX = 1
        }
    }
}
