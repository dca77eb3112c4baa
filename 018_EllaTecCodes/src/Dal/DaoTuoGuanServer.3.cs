/*
 * Gives DaoTuoGuanServer a set of untyped call helpers. Each one takes object arguments, casts
 * them to the chat item, auto message, 360 or Baidu promotion info, JObject or string types, and
 * then reads one member, sets one member, or forwards to a static routine. No helper keeps state,
 * so they can be called in any order. A wrong argument type fails at the cast with
 * InvalidCastException.
 */
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoTuoGuanServer
    {
        private sealed partial class CallHelpers
        {
            /// <summary>
            /// Writes the message ID onto an auto message. The string cast lets a null value
            /// through unchanged, while any non-string value throws.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetMsgId(object msg, object value)
            {
                ((ModTuoGuanRobotAutoMsg)msg).MsgID = (string)value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetSid(object msg, object value)
            {
                ((ModTuoGuanRobotAutoMsg)msg).SID = (string)value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSearchKey(object chatItem)
            {
                // The search key comes back boxed as object, so the caller must cast it back to
                // whatever type GetSearchKey yields.
                return ((ModChatItem)chatItem).GetSearchKey();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SyncMsgToBaiduAI(TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum syncTarget, object msg, object text)
            {
                // Passes the sync target through as is and only casts the message and text before
                // handing them to the one-message sync routine.
                DaoRobot_BaiduAI.SyncMsgDataToBaiduAIServiceOne(syncTarget, (ModTuoGuanRobotAutoMsg)msg, (string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static EnumChatWindowType GetChatWindow(object chatItem)
            {
                return ((ModChatItem)chatItem).ChatWindow;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool Is360TGVisitor(object chatItem)
            {
                // The answer depends entirely on TG360Manager's rules for the given chat item;
                // nothing is read from the item here.
                return EllaTec.Codes.Common.TG360Manager.Is360TGVisitor_360ChatNew((ModChatItem)chatItem);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetQudaoCookie(object chatItem)
            {
                return ((ModChatItem)chatItem).qudaoCookie;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetQuDaoSid(object info)
            {
                return ((Mod360TGInfo)info).QuDaoSid;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetQuDaoSidList(object info)
            {
                return ((Mod360TGInfo)info).QuDaoSidList;
            }

            /// <summary>
            /// JObject.Add throws ArgumentException when the name already exists, so each property
            /// name can be added only once per object. The value must already be a JToken, such as
            /// one made by ToJToken.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddJsonProperty(object json, object name, object value)
            {
                ((JObject)json).Add((string)name, (JToken)value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetQuDaoUid(object info)
            {
                return ((Mod360TGInfo)info).QuDaoUid;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetAutoMsgKind(object msg)
            {
                return ((ModTuoGuanRobotAutoMsg)msg).AutoMsgKind;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetRobotReceive(object chatItem)
            {
                return ((ModChatItem)chatItem).RobotReceive;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool GetIsLandPageVisitor(object chatItem)
            {
                return ((ModChatItem)chatItem).IsLandPageVisitor;
            }

            /// <summary>
            /// Reads from Baidu promotion info rather than from a chat item, unlike most
            /// neighbouring helpers.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static EnumBdtgSourceType GetSourceType(object info)
            {
                return ((ModBaiDuTuiGuangInfo)info).SourceType;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsLandPageVisitor(object chatItem)
            {
                // Unlike GetIsLandPageVisitor, which returns the flag stored on the chat item,
                // this asks LandPageManage to judge the item.
                return LandPageManage.IsLandPageVisitor((ModChatItem)chatItem);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToJToken(bool value)
            {
                // The implicit bool conversion yields a JSON boolean, so true serializes as the
                // literal true rather than a string.
                return (JToken)value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SendRobotMsg(object msg)
            {
                // Forwards the message without a cast, so its type is checked only by
                // DaoRobot.SendRobotMsg.
                DaoRobot.SendRobotMsg(msg);
            }
        }
    }
}
