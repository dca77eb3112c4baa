/*
 * Handles every command picked from the embedded Chromium browser's context menu on the main form.
 * The command id is cast to EnumContextMenuType and a single switch dispatches on it. Most
 * branches read the context data stored in AsApplication.Menu_SystemDataInfo, find the matching
 * seat in AsApplication.SwtTaskList and the matching chat in AsApplication.ChatList, build a JSON
 * payload and pass a script to ExecuteJavascript so the HTML page reacts. Other branches act
 * locally: they toggle and save a setting, copy to the clipboard, save or copy an image, or open a
 * debug window. One outer try/catch logs any failure with the command name, so no exception leaves
 * the event handler.
 */
using Chromium.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec
{
    public partial class frmMain : HtmlUIForm
    {
        /// <summary>
        /// Event handler for a context-menu command. e.CommandId carries the id of the chosen item,
        /// and e.Params carries the selection, link and source URLs of the spot that was clicked.
        /// The handler returns nothing. Its effects are scripts run in the page, changes to shared
        /// application state, clipboard writes and background work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBrowserContextMenuCommand(object sender, CfxOnContextMenuCommandEventArgs e)
        {
            // The context data is converted to a JObject once, before the switch, and every branch
            // that reads it shares this one object. It holds whatever
            // AsApplication.Menu_SystemDataInfo contains when the command fires. Most branches
            // that read it check it for null first.
            JObject jObject = AsApplication.Menu_SystemDataInfo.ToJObject(true);
            // The cast does not validate the id. An id that matches no case falls through the
            // switch and nothing happens.
            EnumContextMenuType enumContextMenuType = (EnumContextMenuType)e.CommandId;
            try
            {
                switch (enumContextMenuType)
                {
                    // These status and chat commands take no action in this handler. They just
                    // leave the switch.
                    case EnumContextMenuType.OnLine:
                    case EnumContextMenuType.Busy:
                    case EnumContextMenuType.Leave:
                    case EnumContextMenuType.Logout:
                    case EnumContextMenuType.RequestInternalChat:
                        break;
                    // Lists the operators of the seat that the context data names. The seat is
                    // looked up by two keys taken from the context object.
                    case EnumContextMenuType.ViewFriends:
                        if (jObject != null)
                        {
                            ModSwtPoolSyncItem modSwtPoolSyncItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(Conversions.ToString(jObject[DecodeString(9798)]), Conversions.ToString(jObject[DecodeString(15384)]));
                            if (modSwtPoolSyncItem != null)
                            {
                                JArray jArray = new JArray();
                                // When GetList returns null, the empty array is still serialized,
                                // so the page always gets a reply once the seat is found.
                                List<ModSwtOperatorStatesItem> list = modSwtPoolSyncItem.SwtOperatorList.GetList();
                                if (list != null)
                                {
                                    foreach (ModSwtOperatorStatesItem current in list)
                                    {
                                        // Only the operator names are sent, in list order. For
                                        // example, operators named a and b produce the JSON
                                        // ["a","b"], which is placed between the two script
                                        // fragments.
                                        jArray.Add(current.OperatorName);
                                    }
                                }
                                ExecuteJavascript(DecodeString(16372) + JsonConvert.SerializeObject(jArray, Formatting.None) + DecodeString(11890), DecodeString(5848));
                            }
                        }
                        break;
                    case EnumContextMenuType.FilterVisitor:
                    case EnumContextMenuType.ViewAllVisitor:
                    case EnumContextMenuType.AllChat:
                    case EnumContextMenuType.MyChat:
                        break;
                    // Flips the global IsFilterNullChat setting. It is saved to disk before either
                    // script runs, so the stored value matches what the page shows after it
                    // refreshes.
                    case EnumContextMenuType.HideNoWordVisitor:
                        AsApplication.SystemSettingInfo.IsFilterNullChat = !AsApplication.SystemSettingInfo.IsFilterNullChat;
                        AppConfigClass.SaveSystemSettingInfo();
                        // Two scripts run in order. The first takes no target argument, and the
                        // second takes the same target as most other branches.
                        ExecuteJavascript(DecodeString(16410));
                        ExecuteJavascript(DecodeString(16482), DecodeString(5848));
                        break;
                    // Invites the visitor of the chat named in the context data. This branch does
                    // not check jObject for null before indexing it. A missing chat or seat ends
                    // the handler with return, which has the same effect as break because nothing
                    // follows the switch.
                    case EnumContextMenuType.CustomInviteChat:
                    {
                        string text3 = Conversions.ToString(jObject[DecodeString(15384)]);
                        string text4 = Conversions.ToString(jObject[DecodeString(6546)]);
                        ModChatItem modChatItem = (ModChatItem)AsApplication.ChatList.GetChatItem(text4);
                        if (modChatItem == null)
                        {
                            return;
                        }
                        // The chat's seat: its site is the chat's AppID, as frmMain.3 looks it up (SourceID is set nowhere).
                        ModSwtPoolSyncItem modSwtPoolSyncItem2 = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(modChatItem.AppID, text3);
                        if (modSwtPoolSyncItem2 == null)
                        {
                            return;
                        }
                        // The seat's Tag decides which invite script runs. With an empty Tag the
                        // script gets the chat id. Otherwise it gets the Tag itself, and the Tag
                        // is also written to the debug output.
                        string text5 = modSwtPoolSyncItem2.Tag;
                        if (string.IsNullOrEmpty(text5))
                        {
                            ExecuteJavascript(DecodeString(16508) + text4 + DecodeString(11890), DecodeString(5848));
                        }
                        else
                        {
                            Debug.WriteLine(DecodeString(16550) + text5);
                            ExecuteJavascript(DecodeString(16568) + text5 + DecodeString(11890), DecodeString(5848));
                        }
                        break;
                    }
                    // Sends the page the seat's list of chat kinds, each one flagged as selected
                    // or not, so the current kind of the chat can be changed.
                    case EnumContextMenuType.ChangeChatKind:
                        if (jObject != null)
                        {
                            ModSwtPoolSyncItem modSwtPoolSyncItem3 = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(Conversions.ToString(jObject[DecodeString(9798)]), Conversions.ToString(jObject[DecodeString(15384)]));
                            if (modSwtPoolSyncItem3 != null)
                            {
                                JArray jArray2 = new JArray();
                                List<ModSwtChatKindItem> list2 = modSwtPoolSyncItem3.ChatKindList.GetList();
                                if (list2 != null)
                                {
                                    foreach (ModSwtChatKindItem current2 in list2)
                                    {
                                        // FromObject copies the public properties of the kind item
                                        // into a new JObject. The selected flag and the name are
                                        // then set on top of that copy.
                                        JObject jObject2 = JObject.FromObject(current2);
                                        // The stored kind list gets one separator added in front,
                                        // and each id is wrapped in the separator on both sides
                                        // before the Contains test. Writing the separator as S, a
                                        // stored value of 3S7S becomes S3S7S, so id 7 (S7S) and id
                                        // 3 (S3S) match but id 1 does not. An id can only match
                                        // when it is followed by a separator, so the last id in
                                        // the list needs a trailing separator.
                                        string kindList = DecodeString(6568) + Conversions.ToString(jObject[DecodeString(15446)]);
                                        bool isCurrentKind = kindList.Contains(DecodeString(6568) + current2.ID.ToString() + DecodeString(6568));
                                        if (isCurrentKind)
                                        {
                                            jObject2[DecodeString(16660)] = 1;
                                        }
                                        else
                                        {
                                            jObject2[DecodeString(16660)] = 0;
                                        }
                                        jObject2[DecodeString(16684)] = current2.Name;
                                        jArray2.Add(jObject2);
                                    }
                                }
                                // The script gets the seat's AccountId, the chat id from the
                                // context data and the array of kinds, with the same joining
                                // fragment between each pair.
                                ExecuteJavascript(DecodeString(16698) + modSwtPoolSyncItem3.AccountId + DecodeString(12134) + Conversions.ToString(jObject[DecodeString(6546)]) + DecodeString(12134) + JsonConvert.SerializeObject(jArray2, Formatting.None) + DecodeString(11890), DecodeString(5848));
                            }
                        }
                        break;
                    // Opens the visitor search in the page. The script needs no context data.
                    case EnumContextMenuType.FindVisitor:
                        ExecuteJavascript(DecodeString(16732), DecodeString(5848));
                        break;
                    // Shows two machine fields of the chat's visitor. The chat is looked up by the
                    // chat id in the context data, and nothing is sent if the chat is not found.
                    case EnumContextMenuType.ViewVisitorInfo:
                        if (jObject != null)
                        {
                            ModChatItem modChatItem2 = (ModChatItem)AsApplication.ChatList.GetChatItem(Conversions.ToString(jObject[DecodeString(6546)]));
                            if (modChatItem2 != null)
                            {
                                JObject jObject8 = new JObject
                                {
                                    {
                                        DecodeString(16774),
                                        modChatItem2.SwtVisitorInfo.MachineIdentifyId
                                    },
                                    {
                                        DecodeString(16788),
                                        modChatItem2.SwtVisitorInfo.MachineDebugMoudleVersion
                                    }
                                };
                                // The script gets the chat id and a small JSON object with the two
                                // machine values.
                                ExecuteJavascript(DecodeString(16810) + Conversions.ToString(jObject[DecodeString(6546)]) + DecodeString(12134) + JsonConvert.SerializeObject(jObject8, Formatting.None) + DecodeString(11890), DecodeString(5848));
                            }
                        }
                        break;
                    // Sends the chat's SourceID and CustomID, plus the seat key from the context
                    // data, to the page's classify function.
                    case EnumContextMenuType.ClassifyVisitor:
                        if (jObject != null)
                        {
                            ModChatItem modChatItem3 = (ModChatItem)AsApplication.ChatList.GetChatItem(Conversions.ToString(jObject[DecodeString(6546)]));
                            if (modChatItem3 != null)
                            {
                                JObject jObject9 = new JObject
                                {
                                    {
                                        DecodeString(16856),
                                        modChatItem3.SourceID
                                    },
                                    {
                                        DecodeString(16872),
                                        modChatItem3.CustomID
                                    },
                                    {
                                        DecodeString(15384),
                                        Conversions.ToString(jObject[DecodeString(15384)])
                                    }
                                };
                                // This script is built with string.Format. The visitor id fills
                                // the first placeholder and the JSON fills the second. No target
                                // argument is passed, unlike most other branches.
                                ExecuteJavascript(string.Format(DecodeString(16894), modChatItem3.SwtVisitorInfo.VisitorID, JsonConvert.SerializeObject(jObject9, Formatting.None)));
                            }
                        }
                        break;
                    // RemoveChat, HideVisitor and EndChat build the same script from the chat id
                    // and the seat key. They differ only in the trailing fragment, and all three
                    // pass the same target.
                    case EnumContextMenuType.RemoveChat:
                        if (jObject != null)
                        {
                            string text8 = Conversions.ToString(jObject[DecodeString(6546)]);
                            ExecuteJavascript(DecodeString(16944) + text8 + DecodeString(12134) + Conversions.ToString(jObject[DecodeString(15384)]) + DecodeString(16982), DecodeString(13452));
                        }
                        break;
                    case EnumContextMenuType.HideVisitor:
                        if (jObject != null)
                        {
                            string text9 = Conversions.ToString(jObject[DecodeString(6546)]);
                            ExecuteJavascript(DecodeString(16944) + text9 + DecodeString(12134) + Conversions.ToString(jObject[DecodeString(15384)]) + DecodeString(17018), DecodeString(13452));
                        }
                        break;
                    case EnumContextMenuType.Attack:
                        break;
                    // Sends the visitor's machine id and current page URL for blacklisting. The
                    // chat must exist in ChatList.
                    case EnumContextMenuType.BlackList:
                        if (jObject != null)
                        {
                            ModChatItem modChatItem4 = (ModChatItem)AsApplication.ChatList.GetChatItem(Conversions.ToString(jObject[DecodeString(6546)]));
                            if (modChatItem4 != null)
                            {
                                JObject jObject10 = new JObject
                                {
                                    {
                                        DecodeString(17054),
                                        modChatItem4.SwtVisitorInfo.MachineIdentifyId
                                    }
                                };
                                // The URL stays empty when the visitor has no current page, and
                                // the page then receives an empty value.
                                string text = "";
                                if (!string.IsNullOrEmpty(modChatItem4.SwtVisitorInfo.CurPageUrl))
                                {
                                    string[] array = modChatItem4.SwtVisitorInfo.CurPageUrl.Split(new char[] { ' ' });
                                    if (array.Length != 0)
                                    {
                                        text = array[0];
                                    }
                                }
                                // The URL is decoded only when it contains the marker, so a plain
                                // URL is sent as it is.
                                if (text.Contains(DecodeString(17080)))
                                {
                                    text = HttpUtility.UrlDecode(text);
                                }
                                jObject10[DecodeString(17086)] = text;
                                ExecuteJavascript(DecodeString(17108) + Conversions.ToString(jObject[DecodeString(6546)]) + DecodeString(12134) + JsonConvert.SerializeObject(jObject10, Formatting.None) + DecodeString(13828), DecodeString(5848));
                            }
                        }
                        break;
                    // No action is taken for these send commands in this handler.
                    case EnumContextMenuType.SendHtml:
                    case EnumContextMenuType.SendInvite:
                    case EnumContextMenuType.SendFile:
                        break;
                    // Offers the page a list of operators the chat can be transferred to. The page
                    // also gets two flags that describe the chat.
                    case EnumContextMenuType.TransferChat:
                        if (jObject != null)
                        {
                            ModSwtPoolSyncItem modSwtPoolSyncItem4 = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(Conversions.ToString(jObject[DecodeString(9798)]), Conversions.ToString(jObject[DecodeString(15384)]));
                            if (modSwtPoolSyncItem4 != null)
                            {
                                JArray jArray3 = new JArray();
                                List<ModSwtOperatorStatesItem> list3 = modSwtPoolSyncItem4.SwtOperatorList.GetList();
                                if (list3 != null)
                                {
                                    foreach (ModSwtOperatorStatesItem current3 in list3)
                                    {
                                        // Operators that fail the department rule for this seat
                                        // are left out before any other test runs.
                                        if (!EllaTec.Codes.DingZhi.RENRELIXBusinessUtil.IsOnlyShowFrientMyDepert(current3.OperatorName, modSwtPoolSyncItem4))
                                        {
                                            continue;
                                        }
                                        // Only states 2, 3 and 4 count as available. The name
                                        // given in the context data is also excluded, compared
                                        // without regard to case. For example, with UserID "me", a
                                        // context name "x" and operators A(3), Me(4) and B(1), A
                                        // is added, Me is inserted at the front and B is dropped,
                                        // which gives [Me, A].
                                        bool isAvailable = current3.States == 3 || current3.States == 4 || current3.States == 2;
                                        bool isOtherOperator = isAvailable && current3.OperatorName.ToLower() != Conversions.ToString(jObject[DecodeString(15400)]).ToLower();
                                        if (!isOtherOperator)
                                        {
                                            continue;
                                        }
                                        // The seat's own user always goes first in the list. Every
                                        // other operator is added in list order.
                                        if (current3.OperatorName.ToLower() == modSwtPoolSyncItem4.UserID.ToLower())
                                        {
                                            jArray3.Insert(0, current3.OperatorName);
                                        }
                                        else
                                        {
                                            jArray3.Add(current3.OperatorName);
                                        }
                                    }
                                }
                                // The chat is looked up after the operator list is built. If the
                                // chat is missing, nothing is sent even though the list is ready.
                                ModChatItem modChatItem5 = (ModChatItem)AsApplication.ChatList.GetChatItem(Conversions.ToString(jObject[DecodeString(6546)]));
                                if (modChatItem5 != null)
                                {
                                    int num9 = 0;
                                    bool isOtherSource = false;
                                    // Chats of the SWT app type are never counted as other-source.
                                    // For any other app type, the chat counts as other-source
                                    // unless its promotion source is Swt or its PageSourceType is
                                    // one of the four listed types.
                                    if (ModSwtPoolSyncItem.GetChatAppType(modChatItem5) != EnumAppType.SWT)
                                    {
                                        object baiduTuiGuangInfo = ModSwtPoolSyncItem.GetBaiduTuiGuangInfo(modChatItem5);
                                        bool isSwtSource;
                                        if (baiduTuiGuangInfo == null)
                                        {
                                            isSwtSource = false;
                                        }
                                        else
                                        {
                                            isSwtSource = ((ModBaiDuTuiGuangInfo)baiduTuiGuangInfo).SourceType == EnumBdtgSourceType.Swt;
                                        }
                                        isOtherSource = !isSwtSource
                                            && modChatItem5.PageSourceType != EnumQunHeZhaoSourceType.SourceType_NewChatHexinZixun
                                            && modChatItem5.PageSourceType != EnumQunHeZhaoSourceType.SourceType_NewChatZhiDingMianFei
                                            && modChatItem5.PageSourceType != EnumQunHeZhaoSourceType.SourceType_NewChatZixunBao
                                            && modChatItem5.PageSourceType != EnumQunHeZhaoSourceType.SourceType_NewChatHangYeShuJi;
                                    }
                                    // The window flag is 1 only for a chat that is not
                                    // other-source and whose chat window is SWTChatWindow.
                                    // Otherwise it is 0.
                                    bool isSwtChatWindow = !isOtherSource && ModSwtPoolSyncItem.GetChatWindow(modChatItem5) == EnumChatWindowType.SWTChatWindow;
                                    if (isSwtChatWindow)
                                    {
                                        num9 = 1;
                                    }
                                    else
                                    {
                                        num9 = 0;
                                    }
                                    // This ownership test compares the seat's UserID with the
                                    // chat's Operator exactly, with case counting. The name tests
                                    // above ignore case.
                                    int isOwnChat = string.Equals(modSwtPoolSyncItem4.UserID, modChatItem5.Operator) ? 1 : 0;
                                    // The format arguments are, in order, the chat id, the
                                    // operator array, the window flag and the ownership flag.
                                    ExecuteJavascript(string.Format(DecodeString(17150), Conversions.ToString(jObject[DecodeString(6546)]), JsonConvert.SerializeObject(jArray3, Formatting.None), num9, isOwnChat), DecodeString(5848));
                                }
                            }
                        }
                        break;
                    case EnumContextMenuType.EndChat:
                        if (jObject != null)
                        {
                            string text10 = Conversions.ToString(jObject[DecodeString(6546)]);
                            ExecuteJavascript(DecodeString(16944) + text10 + DecodeString(12134) + Conversions.ToString(jObject[DecodeString(15384)]) + DecodeString(17328), DecodeString(13452));
                        }
                        break;
                    // This branch follows the same path as CustomInviteChat. The one difference is
                    // the empty-Tag script, which gets both the chat id and the seat key. A
                    // non-empty Tag is sent through the same fragment that CustomInviteChat uses.
                    case EnumContextMenuType.QuickInvite:
                    {
                        string text11 = Conversions.ToString(jObject[DecodeString(15384)]);
                        string text12 = Conversions.ToString(jObject[DecodeString(6546)]);
                        ModChatItem modChatItem6 = (ModChatItem)AsApplication.ChatList.GetChatItem(text12);
                        if (modChatItem6 == null)
                        {
                            return;
                        }
                        ModSwtPoolSyncItem modSwtPoolSyncItem5 = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(modChatItem6.AppID, text11);
                        if (modSwtPoolSyncItem5 == null)
                        {
                            return;
                        }
                        string text13 = modSwtPoolSyncItem5.Tag;
                        if (string.IsNullOrEmpty(text13))
                        {
                            ExecuteJavascript(DecodeString(16604) + text12 + DecodeString(12134) + text11 + DecodeString(11890), DecodeString(5848));
                        }
                        else
                        {
                            Debug.WriteLine(DecodeString(16644) + text13);
                            ExecuteJavascript(DecodeString(16568) + text13 + DecodeString(11890), DecodeString(5848));
                        }
                        break;
                    }
                    // Starts a direct chat, but only after the visitor has waited long enough
                    // since InTime.
                    case EnumContextMenuType.DirectChat:
                    {
                        string text14 = Conversions.ToString(jObject[DecodeString(15384)]);
                        string text15 = Conversions.ToString(jObject[DecodeString(6546)]);
                        ModChatItem modChatItem7 = (ModChatItem)AsApplication.ChatList.GetChatItem(text15);
                        if (modChatItem7 == null)
                        {
                            return;
                        }
                        ModSwtPoolSyncItem modSwtPoolSyncItem6 = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(modChatItem7.AppID, text14);
                        if (modSwtPoolSyncItem6 == null)
                        {
                            return;
                        }
                        // The wait limit is swt_chat_maxduration for desktop visitors and
                        // swt_chongzhi_frtime for mobile ones. Both come from the seat's login
                        // result.
                        TimeSpan elapsed = DateTime.Now - modChatItem7.InTime;
                        int waitSeconds;
                        if (!modChatItem7.SwtVisitorInfo.IsMobile())
                        {
                            waitSeconds = modSwtPoolSyncItem6.SwtLoginResult.swt_chat_maxduration;
                        }
                        else
                        {
                            waitSeconds = modSwtPoolSyncItem6.SwtLoginResult.swt_chongzhi_frtime;
                        }
                        // A limit of zero or less turns the check off. For example, with a limit
                        // of 60 and a visitor who entered 45 seconds ago, the page gets the shared
                        // too-early script and the handler returns. At 61 seconds the chat script
                        // runs.
                        if (waitSeconds > 0 && elapsed.TotalSeconds < waitSeconds)
                        {
                            ExecuteJavascript(DecodeString(17358), DecodeString(5848));
                            return;
                        }
                        ExecuteJavascript(DecodeString(17424) + text15 + DecodeString(12134) + text14 + DecodeString(11890), DecodeString(5848));
                        break;
                    }
                    // EnforceChat uses the same wait check as DirectChat and sends the same
                    // too-early script. Only its final script fragment differs.
                    case EnumContextMenuType.EnforceChat:
                    {
                        string text16 = Conversions.ToString(jObject[DecodeString(15384)]);
                        string text17 = Conversions.ToString(jObject[DecodeString(6546)]);
                        ModChatItem modChatItem8 = (ModChatItem)AsApplication.ChatList.GetChatItem(text17);
                        if (modChatItem8 == null)
                        {
                            return;
                        }
                        ModSwtPoolSyncItem modSwtPoolSyncItem7 = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(modChatItem8.AppID, text16);
                        if (modSwtPoolSyncItem7 == null)
                        {
                            return;
                        }
                        TimeSpan elapsed2 = DateTime.Now - modChatItem8.InTime;
                        int waitSeconds2;
                        if (!modChatItem8.SwtVisitorInfo.IsMobile())
                        {
                            waitSeconds2 = modSwtPoolSyncItem7.SwtLoginResult.swt_chat_maxduration;
                        }
                        else
                        {
                            waitSeconds2 = modSwtPoolSyncItem7.SwtLoginResult.swt_chongzhi_frtime;
                        }
                        if (waitSeconds2 > 0 && elapsed2.TotalSeconds < waitSeconds2)
                        {
                            ExecuteJavascript(DecodeString(17358), DecodeString(5848));
                            return;
                        }
                        ExecuteJavascript(DecodeString(17462) + text17 + DecodeString(12134) + text16 + DecodeString(11890), DecodeString(5848));
                        break;
                    }
                    // The accept script gets the chat id and the seat key, joined by fragments
                    // that differ from the ones most other branches use.
                    case EnumContextMenuType.AcceptChat:
                        if (jObject != null)
                        {
                            string text18 = Conversions.ToString(jObject[DecodeString(6546)]);
                            string text19 = Conversions.ToString(jObject[DecodeString(15384)]);
                            ExecuteJavascript(DecodeString(17498) + text18 + DecodeString(17570) + text19 + DecodeString(17598), DecodeString(5848));
                        }
                        break;
                    case EnumContextMenuType.AcceptTransferChat:
                        break;
                    // Refusing a chat needs only the chat id. The seat key is not sent.
                    case EnumContextMenuType.RefuseChat:
                        if (jObject != null)
                        {
                            string text20 = Conversions.ToString(jObject[DecodeString(6546)]);
                            ExecuteJavascript(DecodeString(17612) + text20 + DecodeString(17598), DecodeString(5848));
                        }
                        break;
                    case EnumContextMenuType.Separator:
                        break;
                    // Builds a one-message payload for quick sending. The first field is left
                    // empty, and the same context value is placed under two different keys.
                    case EnumContextMenuType.Quick_SendMsg:
                        if (jObject != null)
                        {
                            JObject jObject11 = new JObject
                            {
                                {
                                    DecodeString(17684),
                                    ""
                                },
                                {
                                    DecodeString(17696),
                                    Conversions.ToString(jObject[DecodeString(15928)])
                                },
                                {
                                    DecodeString(17708),
                                    Conversions.ToString(jObject[DecodeString(15928)])
                                }
                            };
                            // The payload holds the chat id, the seat key and a one-element array
                            // with the message object.
                            JObject jObject12 = new JObject
                            {
                                {
                                    DecodeString(6546),
                                    Conversions.ToString(jObject[DecodeString(6546)])
                                },
                                {
                                    DecodeString(15384),
                                    Conversions.ToString(jObject[DecodeString(15384)])
                                },
                                {
                                    DecodeString(17730),
                                    new JArray(jObject11)
                                }
                            };
                            ExecuteJavascript(DecodeString(17742) + JsonConvert.SerializeObject(jObject12, Formatting.None) + DecodeString(17814), DecodeString(13452));
                        }
                        break;
                    // Pinning is toggled only for chats that have a CustomID. The flag on the item
                    // is flipped first, so SetTop receives the new value. The page is then asked
                    // to refresh.
                    case EnumContextMenuType.SetSessionTop:
                        if (jObject != null)
                        {
                            string text21 = Conversions.ToString(jObject[DecodeString(6546)]);
                            ModChatItem modChatItem9 = (ModChatItem)AsApplication.ChatList.GetChatItem(text21);
                            if (modChatItem9 != null && !string.IsNullOrEmpty(modChatItem9.CustomID))
                            {
                                modChatItem9.IsTop = !modChatItem9.IsTop;
                                AsApplication.ChatList.SetTop(text21, modChatItem9.IsTop);
                                ExecuteJavascript(DecodeString(17824), DecodeString(5848));
                            }
                        }
                        break;
                    // Asks the page to set the opposite of the chat's current notice state: 1 when
                    // IsMsgNotice is false, 0 when it is true. IsMsgNotice itself is not changed
                    // here.
                    case EnumContextMenuType.SetMsgNotice:
                        if (jObject != null)
                        {
                            string text22 = Conversions.ToString(jObject[DecodeString(6546)]);
                            ModChatItem modChatItem10 = (ModChatItem)AsApplication.ChatList.GetChatItem(text22);
                            if (modChatItem10 != null && !string.IsNullOrEmpty(modChatItem10.CustomID))
                            {
                                int noticeState = !modChatItem10.IsMsgNotice ? 1 : 0;
                                ExecuteJavascript(DecodeString(17870) + text22 + DecodeString(17914) + noticeState.ToString() + DecodeString(11826), DecodeString(13452));
                            }
                        }
                        break;
                    case EnumContextMenuType.HuanXingSession:
                        break;
                    // PrepareDebugForm runs before the CacheTest window is created with this form
                    // as its argument. The window is shown modeless, so the handler returns at
                    // once.
                    case EnumContextMenuType.DebugForm:
                    {
                        PrepareDebugForm();
                        CacheTest cacheTest = new CacheTest(this);
                        cacheTest.Show();
                        break;
                    }
                    // The three copy commands write text to the clipboard only when it is
                    // non-empty, because Clipboard.SetText rejects null and empty strings.
                    case EnumContextMenuType.CopyText:
                        if (!string.IsNullOrEmpty(e.Params.SelectionText))
                        {
                            Clipboard.SetText(e.Params.SelectionText);
                        }
                        break;
                    case EnumContextMenuType.CopyLink:
                        if (!string.IsNullOrEmpty(e.Params.LinkUrl))
                        {
                            Clipboard.SetText(e.Params.LinkUrl);
                        }
                        break;
                    case EnumContextMenuType.CopySourceLink:
                        if (!string.IsNullOrEmpty(e.Params.SourceUrl))
                        {
                            Clipboard.SetText(e.Params.SourceUrl);
                        }
                        break;
                    // The expand and collapse commands each run one fixed script. The two
                    // friend-tree commands pass one target and the two quick-reply commands pass
                    // another.
                    case EnumContextMenuType.FriendChatTree_OpenAll:
                        ExecuteJavascript(DecodeString(16170), DecodeString(5848));
                        break;
                    case EnumContextMenuType.FriendChatTree_CloseAll:
                        ExecuteJavascript(DecodeString(16226), DecodeString(5848));
                        break;
                    case EnumContextMenuType.QuickReplay_OpenAll:
                        ExecuteJavascript(DecodeString(16284), DecodeString(13412));
                        break;
                    case EnumContextMenuType.QuickReplay_CloseAll:
                        ExecuteJavascript(DecodeString(16328), DecodeString(13412));
                        break;
                    // Runs the visitor search script with no target argument.
                    case EnumContextMenuType.SearchVisitor:
                        ExecuteJavascript(DecodeString(16126));
                        break;
                    // Saves the clicked image. The file name is worked out here, and the download
                    // runs on a thread-pool thread so the UI is not blocked.
                    case EnumContextMenuType.SaveAsImage:
                    {
                        SaveImageTask saveImageTask = new SaveImageTask();
                        saveImageTask.Owner = this;
                        saveImageTask.SourceUrl = e.Params.SourceUrl;
                        saveImageTask.FileName = "";
                        // For URLs on the configured file server, the name comes from the query
                        // part that contains the marker, with the marker removed and the rest
                        // URL-decoded. When several parts match, the last one wins.
                        if (saveImageTask.SourceUrl.Contains(SystemPara.SWT_NEWFILESERVER_HOST))
                        {
                            string[] parts = e.Params.SourceUrl.Split(new char[] { '&' });
                            foreach (string part in parts)
                            {
                                if (part.Contains(DecodeString(17922)))
                                {
                                    saveImageTask.FileName = HttpUtility.UrlDecode(part.Replace(DecodeString(17922), ""));
                                }
                            }
                            // File-server URLs that end with the given suffix get an extra
                            // fragment appended before the download.
                            if (saveImageTask.SourceUrl.EndsWith(DecodeString(17944)))
                            {
                                saveImageTask.SourceUrl = saveImageTask.SourceUrl + DecodeString(17958);
                            }
                        }
                        else
                        {
                            // For any other URL, the name is the text after the last separator.
                            // Writing the separator as S, xSySz.png gives z.png. If the separator
                            // is absent, LastIndexOf returns -1, Remove(0, 0) removes nothing, and
                            // the whole URL is kept.
                            saveImageTask.FileName = saveImageTask.SourceUrl.Remove(0, saveImageTask.SourceUrl.LastIndexOf(DecodeString(17974)) + 1);
                        }
                        // The proposed name is handed to SelectFileForSave with mode 2, and its
                        // result replaces FileName before the task is queued.
                        saveImageTask.FileName = SelectFileForSave(2, saveImageTask.FileName);
                        ThreadPool.QueueUserWorkItem(new WaitCallback(saveImageTask.Run), null);
                        break;
                    }
                    // Transfers the chat to the robot. Both the seat and the chat must exist.
                    case EnumContextMenuType.TransfeRobotChat:
                        if (jObject != null)
                        {
                            ModSwtPoolSyncItem modSwtPoolSyncItem8 = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(Conversions.ToString(jObject[DecodeString(9798)]), Conversions.ToString(jObject[DecodeString(15384)]));
                            if (modSwtPoolSyncItem8 != null)
                            {
                                ModChatItem modChatItem11 = (ModChatItem)AsApplication.ChatList.GetChatItem(Conversions.ToString(jObject[DecodeString(6546)]));
                                if (modChatItem11 != null)
                                {
                                    // The chat's own CustomID is sent under the chat-id key, not
                                    // the id from the context data.
                                    JObject jObject13 = new JObject
                                    {
                                        {
                                            DecodeString(6546),
                                            modChatItem11.CustomID
                                        }
                                    };
                                    ExecuteJavascript(DecodeString(17230) + JsonConvert.SerializeObject(jObject13, Formatting.None) + DecodeString(11890), DecodeString(13452));
                                }
                            }
                        }
                        break;
                    // Sends the chat's current IsTuoGuanRobot state as 1 or 0, unchanged.
                    // SetMsgNotice, by contrast, sends the inverted state.
                    case EnumContextMenuType.TuoGuanChat:
                        if (jObject != null)
                        {
                            ModSwtPoolSyncItem modSwtPoolSyncItem9 = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(Conversions.ToString(jObject[DecodeString(9798)]), Conversions.ToString(jObject[DecodeString(15384)]));
                            if (modSwtPoolSyncItem9 != null)
                            {
                                ModChatItem modChatItem12 = (ModChatItem)AsApplication.ChatList.GetChatItem(Conversions.ToString(jObject[DecodeString(6546)]));
                                if (modChatItem12 != null)
                                {
                                    int tuoGuanState = !modChatItem12.IsTuoGuanRobot ? 0 : 1;
                                    ExecuteJavascript(DecodeString(16944) + modChatItem12.CustomID + DecodeString(12134) + Conversions.ToString(jObject[DecodeString(15384)]) + DecodeString(17288) + tuoGuanState.ToString() + DecodeString(5840), DecodeString(13452));
                                }
                            }
                        }
                        break;
                    // A source URL that starts with the prefix, compared in lower case, is
                    // downloaded through a WebClient stream. Any other value is opened as a local
                    // file path. Either way the work is synchronous on the event thread, and any
                    // failure reaches the outer catch.
                    case EnumContextMenuType.CopyImage:
                    {
                        string sourceUrl = e.Params.SourceUrl;
                        if (sourceUrl.ToLower().StartsWith(DecodeString(17980)))
                        {
                            WebClient webClient = new WebClient();
                            using (Stream stream = webClient.OpenRead(sourceUrl))
                            {
                                Clipboard.SetImage(Image.FromStream(stream));
                            }
                        }
                        else
                        {
                            Clipboard.SetImage(Image.FromFile(sourceUrl));
                        }
                        break;
                    }
                    // Runs the script for this command with the chat id from the context data and
                    // no target argument.
                    case EnumContextMenuType.ShiShiGongJi:
                    {
                        string text23 = Conversions.ToString(jObject[DecodeString(6546)]);
                        ExecuteJavascript(DecodeString(16076) + text23 + DecodeString(13828));
                        break;
                    }
                    // No action is taken for the quick-reply view switches in this handler.
                    case EnumContextMenuType.QuickReplay_TreeView:
                    case EnumContextMenuType.QuickReplay_AccordionView:
                        break;
                    // Works out whether the Baidu smart-consult robot can release this chat and
                    // always reports the answer back to the page. The only exception is a chat
                    // that is not found, which ends the handler with return.
                    case EnumContextMenuType.RemoveBaiduRobotReception:
                        if (jObject != null)
                        {
                            // The results start as failure with empty texts. A chat that is not of
                            // the smart-consult kind keeps these defaults and is reported as not
                            // successful with no message.
                            bool success = false;
                            string message = "";
                            string tip = "";
                            string customId = "";
                            try
                            {
                                ModChatItem modChatItem13 = (ModChatItem)AsApplication.ChatList.GetChatItem(Conversions.ToString(jObject[DecodeString(6546)]));
                                if (modChatItem13 == null)
                                {
                                    return;
                                }
                                bool isZhiNengZiXun = false;
                                // Only BDTG chats whose source type is ZhiNengZiXun or
                                // NewZhiNengZiXun go on to the release checks.
                                if (ModSwtPoolSyncItem.GetChatAppType(modChatItem13) == EnumAppType.BDTG)
                                {
                                    EnumBdtgSourceType sourceType = ((ModBaiDuTuiGuangInfo)ModSwtPoolSyncItem.GetBaiduTuiGuangInfo(modChatItem13)).SourceType;
                                    isZhiNengZiXun = sourceType == EnumBdtgSourceType.NewZhiNengZiXun || sourceType == EnumBdtgSourceType.ZhiNengZiXun;
                                }
                                if (isZhiNengZiXun)
                                {
                                    // A chat that is already released gets a message and skips the
                                    // release check.
                                    if (DaoBdtgServer.CheckIsHasReleasedBaiduZhiNengTiRobot(modChatItem13))
                                    {
                                        message = DecodeString(17992);
                                    }
                                    else
                                    {
                                        string checkMessage = string.Empty;
                                        int waitSeconds3 = 0;
                                        bool canRelease = DaoBdtgServer.CheckIsCanReleaseBaiduZhiNengTiRobot(modChatItem13, ref checkMessage, ref waitSeconds3);
                                        // A negative wait from the check is clamped to zero, so
                                        // the formatted message never shows a negative number.
                                        if (waitSeconds3 < 0)
                                        {
                                            waitSeconds3 = 0;
                                        }
                                        if (canRelease)
                                        {
                                            customId = modChatItem13.CustomID;
                                            success = true;
                                            tip = DecodeString(18064);
                                        }
                                        else if (!string.IsNullOrEmpty(checkMessage) && string.Equals(checkMessage, DecodeString(15156)))
                                        {
                                            message = DecodeString(18204);
                                        }
                                        else if (!string.IsNullOrEmpty(checkMessage) && string.Equals(checkMessage, DecodeString(18296)))
                                        {
                                            message = string.Format(DecodeString(18302), waitSeconds3.ToString());
                                        }
                                        else
                                        {
                                            message = DecodeString(18436);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.AddErrorLog(ex, DecodeString(18502));
                                message = ex.Message;
                            }
                            // The reply always has four fields: success, message, tip and
                            // customId. customId is filled only when the release is allowed.
                            JObject jObject14 = new JObject
                            {
                                {
                                    DecodeString(9620),
                                    success
                                },
                                {
                                    DecodeString(12008),
                                    message
                                },
                                {
                                    DecodeString(18596),
                                    tip
                                },
                                {
                                    DecodeString(6546),
                                    customId
                                }
                            };
                            ExecuteJavascript(DecodeString(18614) + JsonConvert.SerializeObject(jObject14, Formatting.None) + DecodeString(5840));
                        }
                        break;
                    // Same flow as the Baidu case, but for 360 smart customer-service chats, using
                    // Dao360TGServerPlus for the check.
                    case EnumContextMenuType.Remove360IntelligentRobotReception:
                        if (jObject != null)
                        {
                            bool success2 = false;
                            string message2 = "";
                            string tip2 = "";
                            string customId2 = "";
                            try
                            {
                                ModChatItem modChatItem14 = (ModChatItem)AsApplication.ChatList.GetChatItem(Conversions.ToString(jObject[DecodeString(6546)]));
                                if (modChatItem14 == null)
                                {
                                    return;
                                }
                                if (modChatItem14.Is360ZhiNengKF)
                                {
                                    // The robot-reception message is set before the check runs. If
                                    // the release is allowed, that message stays next to the
                                    // success tip. If it is not allowed, the message is replaced
                                    // by one chosen from checkMessage.
                                    if (modChatItem14.IsRobotReception)
                                    {
                                        message2 = DecodeString(18686);
                                    }
                                    string checkMessage2 = string.Empty;
                                    int waitSeconds4 = 0;
                                    bool canRelease2 = Dao360TGServerPlus.CheckIsCanReleaseQuDaoZhiNengKFRobot(modChatItem14, ref checkMessage2, ref waitSeconds4);
                                    // A negative wait is clamped to zero before it is formatted
                                    // into the message.
                                    if (waitSeconds4 < 0)
                                    {
                                        waitSeconds4 = 0;
                                    }
                                    if (canRelease2)
                                    {
                                        customId2 = modChatItem14.CustomID;
                                        success2 = true;
                                        tip2 = DecodeString(18762);
                                    }
                                    else if (!string.IsNullOrEmpty(checkMessage2) && string.Equals(checkMessage2, DecodeString(15156)))
                                    {
                                        message2 = DecodeString(18914);
                                    }
                                    else if (!string.IsNullOrEmpty(checkMessage2) && string.Equals(checkMessage2, DecodeString(18296)))
                                    {
                                        message2 = string.Format(DecodeString(19010), waitSeconds4.ToString());
                                    }
                                    else
                                    {
                                        message2 = DecodeString(19152);
                                    }
                                }
                            }
                            catch (Exception ex2)
                            {
                                ErrorLog.AddErrorLog(ex2, DecodeString(18502));
                                message2 = ex2.Message;
                            }
                            JObject jObject15 = new JObject
                            {
                                {
                                    DecodeString(9620),
                                    success2
                                },
                                {
                                    DecodeString(12008),
                                    message2
                                },
                                {
                                    DecodeString(18596),
                                    tip2
                                },
                                {
                                    DecodeString(6546),
                                    customId2
                                }
                            };
                            ExecuteJavascript(DecodeString(19222) + JsonConvert.SerializeObject(jObject15, Formatting.None) + DecodeString(5840));
                        }
                        break;
                    // Reports whether a 360 smart customer-service chat can be handed to the
                    // robot. The chat must be in progress, be received by the robot and not
                    // already be robot-transferred.
                    case EnumContextMenuType.TransferTo360ZhiNengKFRobot:
                        if (jObject != null)
                        {
                            bool success3 = false;
                            string message3 = "";
                            string tip3 = "";
                            string customId3 = "";
                            try
                            {
                                ModChatItem modChatItem15 = (ModChatItem)AsApplication.ChatList.GetChatItem(Conversions.ToString(jObject[DecodeString(6546)]));
                                if (modChatItem15 == null)
                                {
                                    return;
                                }
                                if (modChatItem15.Is360ZhiNengKF)
                                {
                                    // When the conditions fail, no message is set. The page gets
                                    // success false with empty texts.
                                    bool canTransfer = modChatItem15.IsChatting && modChatItem15.IsRobotReception && !modChatItem15.IsRobotTransfer;
                                    if (canTransfer)
                                    {
                                        customId3 = modChatItem15.CustomID;
                                        success3 = true;
                                        tip3 = DecodeString(19312);
                                    }
                                }
                            }
                            catch (Exception ex3)
                            {
                                ErrorLog.AddErrorLog(ex3, DecodeString(19480));
                                message3 = ex3.Message;
                            }
                            // The reply has the same four fields as the two release cases.
                            JObject jObject16 = new JObject
                            {
                                {
                                    DecodeString(9620),
                                    success3
                                },
                                {
                                    DecodeString(12008),
                                    message3
                                },
                                {
                                    DecodeString(18596),
                                    tip3
                                },
                                {
                                    DecodeString(6546),
                                    customId3
                                }
                            };
                            ExecuteJavascript(DecodeString(19594) + JsonConvert.SerializeObject(jObject16, Formatting.None) + DecodeString(5840));
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception not caught inside a branch is logged together with the command
                // name, and the handler then returns normally.
                ErrorLog.AddErrorLog(ex, DecodeString(19670) + enumContextMenuType.ToString());
            }
        }
    }
}
