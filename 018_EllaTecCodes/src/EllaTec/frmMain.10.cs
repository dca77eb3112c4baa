/*
 * Static helpers on the main form that take loosely typed object arguments, cast each one to its
 * real type, and do a single read, write or forwarded call. They cover setting values on
 * ModSystemSettingInfo and ModSwtSetting, edits to ModSwtCannUrlItem entries, small string, JSON
 * and ArrayList operations, and calls into Directory, FileUtil, SystemPara, StringUtil,
 * AppConfigClass and BelnoRix. They keep no state of their own, so every change lands on the
 * object passed in or inside the called library. None of them check their arguments: a wrong type
 * throws InvalidCastException at the cast, and a null target throws NullReferenceException when
 * its member is reached.
 */
using Dapper;
using System.Data.SQLite;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec
{
    public partial class frmMain : HtmlUIForm
    {
        /// <summary>
        /// Every helper carries NoInlining, so the JIT keeps each one as a separate call that shows
        /// as its own frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ToIntZero(object a)
        {
            // Forwards to BelnoRix.ToIntZero unchanged; whatever it does with null or text that is
            // not a number comes from there.
            return BelnoRix.ToIntZero(a);
        }

        /// <summary>
        /// This and the next setter store the int exactly as given, with no range check, so the
        /// meaning of each value is settled by the code that reads it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShowChatListToolTip(object a, int value)
        {
            ((ModSystemSettingInfo)a).Others_IsShowChatListToolTip = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCloseFormType(object a, int value)
        {
            ((ModSystemSettingInfo)a).Others_CloseFormType = value;
        }

        /// <summary>
        /// A null c passes through the string cast and is stored as null. A c that is not a string
        /// throws InvalidCastException before anything is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHotKeys(object a, object c)
        {
            ((ModSystemSettingInfo)a).GlobalParaSetting_HotKeys = (string)c;
        }

        /// <summary>
        /// The bool is written straight onto the settings object; nothing in this helper saves it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShowCompleteFirstVisitTrack(object a, bool value)
        {
            ((ModSystemSettingInfo)a).SystemParaSetting_ShowCompleteFirstVisitTrack = value;
        }

        /// <summary>
        /// Directory.Exists returns false rather than throwing for a null, empty or malformed path.
        /// It also returns false when the path names a file rather than a directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DirectoryExists(object a)
        {
            return Directory.Exists((string)a);
        }

        /// <summary>
        /// Directory.CreateDirectory creates every missing parent folder. If the folder already
        /// exists it returns a DirectoryInfo without failing, so checking with DirectoryExists
        /// first does not change the outcome. The DirectoryInfo comes back typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateDirectory(object a)
        {
            return Directory.CreateDirectory((string)a);
        }

        /// <summary>
        /// Only the path is cast here; the type and contents of the returned object are decided by
        /// FileUtil.GetUsefulDirectories.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUsefulDirectories(object a)
        {
            return FileUtil.GetUsefulDirectories((string)a);
        }

        /// <summary>
        /// A null a throws NullReferenceException here instead of giving 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object a)
        {
            return ((string)a).Length;
        }

        /// <summary>
        /// c must lie between 0 and the string's length. For "abcde", c = 2 gives "cde", c = 5
        /// gives an empty string, and c = 6 or any negative c throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringFrom(object a, int c)
        {
            return ((string)a).Substring(c);
        }

        /// <summary>
        /// Takes no argument, so what gets saved is decided inside AppConfigClass and not by the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveGlobalPara()
        {
            AppConfigClass.SaveGlobalPara();
        }

        /// <summary>
        /// The string is stored as passed, null included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHistoryPersonalUsageSettings(object a, object c)
        {
            ((ModSystemSettingInfo)a).SystemParaSetting_History_Personal_Usage_Settings = (string)c;
        }

        /// <summary>
        /// The index is zero-based and must be below GetJContainerCount of the same array. The
        /// element comes back as a JToken typed as object, so callers cast it again before reading
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetJArrayItem(object a, int c)
        {
            return ((JArray)a)[c];
        }

        /// <summary>
        /// Counts only direct children: the elements of a JArray or the properties of a JObject.
        /// For [1,[2,3]] the result is 2, not 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetJContainerCount(object a)
        {
            return ((JContainer)a).Count;
        }

        /// <summary>
        /// ArrayList.Add appends at the end and returns the index the item lands at, which equals
        /// the count before the call. Adding to a list of 3 items returns 3. Duplicates and null
        /// are both accepted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AddToArrayList(object a, object c)
        {
            return ((ArrayList)a).Add(c);
        }

        /// <summary>
        /// After an add, this count is one more than the index AddToArrayList returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetArrayListCount(object a)
        {
            return ((ArrayList)a).Count;
        }

        /// <summary>
        /// Only the path is cast; c is passed on as object, so FileUtil decides how it is written
        /// and what the returned object reports.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SerializeObjectToFile(object a, object c)
        {
            return FileUtil.SerializeObjectToFile((string)a, c);
        }

        /// <summary>
        /// Only casts and calls GetJson on the item; the JSON shape comes from ModSwtCannUrlItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCannUrlItemJson(object a)
        {
            return ((ModSwtCannUrlItem)a).GetJson();
        }

        /// <summary>
        /// The key goes to JToken's object indexer unchanged, so it must suit the token: a property
        /// name string for a JObject, an int position for a JArray. A JObject returns null for a
        /// property it does not have.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetJTokenItem(object a, object c)
        {
            return ((JToken)a)[c];
        }

        /// <summary>
        /// The Name and URL setters each write one field of a ModSwtCannUrlItem and nothing links
        /// them, so editing a whole entry takes both calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCannUrlItemName(object a, object c)
        {
            ((ModSwtCannUrlItem)a).Name = (string)c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCannUrlItemUrl(object a, object c)
        {
            ((ModSwtCannUrlItem)a).URL = (string)c;
        }

        /// <summary>
        /// a is cast before c, and a non-string in either one throws before
        /// SystemPara.GetChangYongFilePath runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChangYongFilePath(object a, object c)
        {
            return SystemPara.GetChangYongFilePath((string)a, (string)c);
        }

        /// <summary>
        /// Without a search pattern, Directory.GetFiles lists only the folder's top-level files.
        /// Each name carries the path as it was passed in, and the order is not guaranteed. A
        /// folder that does not exist throws DirectoryNotFoundException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFiles(object a)
        {
            return Directory.GetFiles((string)a);
        }

        /// <summary>
        /// A long byte count converts to double implicitly when passed in; the KB text itself is
        /// built by StringUtil.GetZiJieToKB.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSizeInKB(double size)
        {
            return StringUtil.GetZiJieToKB(size);
        }

        /// <summary>
        /// Accepts any FileSystemInfo, so both FileInfo and DirectoryInfo objects work.
        /// CreationTime is reported in local time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetCreationTime(object a)
        {
            return ((FileSystemInfo)a).CreationTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatDateTime(DateTime dateTime)
        {
            // Turns the time into year-month-day hour:minute:second text through BelnoRix; the
            // time is not converted between zones here.
            return BelnoRix.ToDateTimeFormat_YMDHMS_String(dateTime);
        }

        /// <summary>
        /// From here on the getters each read one ModSwtSetting field and return it unchanged. The
        /// fields are grouped by event name (NewVisitor, NewChat, GuestMsg, Transfer, NewRobotChat,
        /// contact) and by switch (Sound, PlaySound, ShowBalloon, AutoOpen, BarFlash,
        /// NotifyIconFlash).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewVisitorPlaySound(object a)
        {
            return ((ModSwtSetting)a).Remind_NewVisitor_PlaySound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewVisitorShowBalloon(object a)
        {
            return ((ModSwtSetting)a).Remind_NewVisitor_ShowBalloon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewVisitorAutoOpen(object a)
        {
            return ((ModSwtSetting)a).Remind_NewVisitor_AutoOpen;
        }

        /// <summary>
        /// The Sound getters return the stored string typed as object, while the switch getters
        /// return bool directly. Callers therefore cast only the Sound results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNewVisitorSound(object a)
        {
            return ((ModSwtSetting)a).Remind_NewVisitor_Sound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewVisitorBarFlash(object a)
        {
            return ((ModSwtSetting)a).Remind_NewVisitor_BarFlash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewVisitorNotifyIconFlash(object a)
        {
            return ((ModSwtSetting)a).Remind_NewVisitor_NotifyIconFlash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewChatShowBalloon(object a)
        {
            return ((ModSwtSetting)a).Remind_NewChat_ShowBalloon;
        }

        /// <summary>
        /// Like GetNewVisitorSound, the value comes back as object, and a null field stays null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNewChatSound(object a)
        {
            return ((ModSwtSetting)a).Remind_NewChat_Sound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewChatAutoOpen(object a)
        {
            return ((ModSwtSetting)a).Remind_NewChat_AutoOpen;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewChatPlaySound(object a)
        {
            return ((ModSwtSetting)a).Remind_NewChat_PlaySound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewChatBarFlash(object a)
        {
            return ((ModSwtSetting)a).Remind_NewChat_BarFlash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewChatNotifyIconFlash(object a)
        {
            return ((ModSwtSetting)a).Remind_NewChat_NotifyIconFlash;
        }

        /// <summary>
        /// For NewRobotToMeChat this file reads and writes only the Sound field; none of the other
        /// switches appear for that event here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNewRobotToMeChatSound(object a)
        {
            return ((ModSwtSetting)a).Remind_NewRobotToMeChat_Sound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetGuestMsgShowBalloon(object a)
        {
            return ((ModSwtSetting)a).Remind_GuestMsg_ShowBalloon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGuestMsgSound(object a)
        {
            return ((ModSwtSetting)a).Remind_GuestMsg_Sound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetGuestMsgAutoOpen(object a)
        {
            return ((ModSwtSetting)a).Remind_GuestMsg_AutoOpen;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetGuestMsgPlaySound(object a)
        {
            return ((ModSwtSetting)a).Remind_GuestMsg_PlaySound;
        }

        /// <summary>
        /// Robot_PlaySound is a separate field from the one GetGuestMsgPlaySound reads, so one can
        /// be on while the other is off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetGuestMsgRobotPlaySound(object a)
        {
            return ((ModSwtSetting)a).Remind_GuestMsg_Robot_PlaySound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetGuestMsgBarFlash(object a)
        {
            return ((ModSwtSetting)a).Remind_GuestMsg_BarFlash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetGuestMsgNotifyIconFlash(object a)
        {
            return ((ModSwtSetting)a).Remind_GuestMsg_NotifyIconFlash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetTransferShowBalloon(object a)
        {
            return ((ModSwtSetting)a).Remind_Transfer_ShowBalloon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTransferSound(object a)
        {
            return ((ModSwtSetting)a).Remind_Transfer_Sound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetTransferAutoOpen(object a)
        {
            return ((ModSwtSetting)a).Remind_Transfer_AutoOpen;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetTransferPlaySound(object a)
        {
            return ((ModSwtSetting)a).Remind_Transfer_PlaySound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetTransferBarFlash(object a)
        {
            return ((ModSwtSetting)a).Remind_Transfer_BarFlash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetTransferNotifyIconFlash(object a)
        {
            return ((ModSwtSetting)a).Remind_Transfer_NotifyIconFlash;
        }

        /// <summary>
        /// The model field is spelled Remind_IsSHow_Tip with a capital H, while the helper name
        /// uses normal casing, so a text search for one spelling misses the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIsShowTip(object a)
        {
            return ((ModSwtSetting)a).Remind_IsSHow_Tip;
        }

        /// <summary>
        /// The int is returned as stored, with no unit conversion or clamping on the way out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetShowBalloonTipTimeout(object a)
        {
            return ((ModSwtSetting)a).Remind_ShowBalloon_Tip_Timeout;
        }

        /// <summary>
        /// Returned as object, like the event Sound getters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCopyWxSound(object a)
        {
            return ((ModSwtSetting)a).Remind_CopyWxSound;
        }

        /// <summary>
        /// The NewRobotChat fields are distinct from the NewRobotToMeChat Sound field read by
        /// GetNewRobotToMeChatSound; each is read on its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewRobotChatShowBalloon(object a)
        {
            return ((ModSwtSetting)a).Remind_NewRobotChat_ShowBalloon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewRobotChatNotifyIconFlash(object a)
        {
            return ((ModSwtSetting)a).Remind_NewRobotChat_NotifyIconFlash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewRobotChatBarFlash(object a)
        {
            return ((ModSwtSetting)a).Remind_NewRobotChat_BarFlash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewRobotChatPlaySound(object a)
        {
            return ((ModSwtSetting)a).Remind_NewRobotChat_PlaySound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNewRobotChatSound(object a)
        {
            return ((ModSwtSetting)a).Remind_NewRobotChat_Sound;
        }

        /// <summary>
        /// A single bool read; no other LostConnection field is touched in this file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetLostConnectionShowWarning(object a)
        {
            return ((ModSwtSetting)a).Remind_LostConnection_ShowWarning;
        }

        /// <summary>
        /// The contact getters read fields named with a lower-case guestmsg_contact_ prefix. Each
        /// robot variant reads its own field, separate from the non-robot one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetContactAutoOpen(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_AutoOpen;
        }

        /// <summary>
        /// The four check flags (mail, phone, qq, weixin) are independent bools, and none of them
        /// implies another.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetContactCheckMail(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_check_mail;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetContactCheckPhone(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_check_phone;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetContactCheckQq(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_check_qq;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetContactCheckWeixin(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_check_weixin;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetContactPlaySound(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_PlaySound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetContactRobotAutoOpen(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_robot_AutoOpen;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetContactRobotPlaySound(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_robot_PlaySound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetContactRobotShowBalloon(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_robot_ShowBalloon;
        }

        /// <summary>
        /// Returned as object like the other Sound getters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetContactRobotSound(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_robot_Sound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetContactShowBalloon(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_ShowBalloon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetContactSound(object a)
        {
            return ((ModSwtSetting)a).guestmsg_contact_Sound;
        }

        /// <summary>
        /// The setters mirror the getters: each casts the target to ModSwtSetting and writes one
        /// field. The Sound setters cast c to string, so a null c stores null and any other type
        /// throws InvalidCastException. The contact, NewRobotChat, LostConnection and CopyWxSound
        /// fields are only read in this file, never written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewVisitorSound(object a, object c)
        {
            ((ModSwtSetting)a).Remind_NewVisitor_Sound = (string)c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewChatSound(object a, object c)
        {
            ((ModSwtSetting)a).Remind_NewChat_Sound = (string)c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGuestMsgSound(object a, object c)
        {
            ((ModSwtSetting)a).Remind_GuestMsg_Sound = (string)c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTransferSound(object a, object c)
        {
            ((ModSwtSetting)a).Remind_Transfer_Sound = (string)c;
        }

        /// <summary>
        /// The ShowBalloon setters cover only NewChat, GuestMsg, Transfer and NewVisitor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewChatShowBalloon(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_NewChat_ShowBalloon = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGuestMsgShowBalloon(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_GuestMsg_ShowBalloon = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTransferShowBalloon(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_Transfer_ShowBalloon = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewVisitorShowBalloon(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_NewVisitor_ShowBalloon = value;
        }

        /// <summary>
        /// The robot guest message switch has its own setter, so turning off the GuestMsg PlaySound
        /// switch leaves Robot_PlaySound as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewChatPlaySound(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_NewChat_PlaySound = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTransferPlaySound(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_Transfer_PlaySound = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGuestMsgPlaySound(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_GuestMsg_PlaySound = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGuestMsgRobotPlaySound(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_GuestMsg_Robot_PlaySound = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewVisitorPlaySound(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_NewVisitor_PlaySound = value;
        }

        /// <summary>
        /// Writes the same field that GetIsShowTip reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsShowTip(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_IsSHow_Tip = value;
        }

        /// <summary>
        /// Stored with no range check, so zero or a negative value goes into the setting unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShowBalloonTipTimeout(object a, int value)
        {
            ((ModSwtSetting)a).Remind_ShowBalloon_Tip_Timeout = value;
        }

        /// <summary>
        /// The four AutoOpen setters are independent; setting one event leaves the others
        /// untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGuestMsgAutoOpen(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_GuestMsg_AutoOpen = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewChatAutoOpen(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_NewChat_AutoOpen = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewVisitorAutoOpen(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_NewVisitor_AutoOpen = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTransferAutoOpen(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_Transfer_AutoOpen = value;
        }

        /// <summary>
        /// The BarFlash setters cover the same four events as the AutoOpen ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGuestMsgBarFlash(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_GuestMsg_BarFlash = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewChatBarFlash(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_NewChat_BarFlash = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewVisitorBarFlash(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_NewVisitor_BarFlash = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTransferBarFlash(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_Transfer_BarFlash = value;
        }

        /// <summary>
        /// The NotifyIconFlash setters follow the same four-event pattern and store the bool as
        /// given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGuestMsgNotifyIconFlash(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_GuestMsg_NotifyIconFlash = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewChatNotifyIconFlash(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_NewChat_NotifyIconFlash = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewVisitorNotifyIconFlash(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_NewVisitor_NotifyIconFlash = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTransferNotifyIconFlash(object a, bool value)
        {
            ((ModSwtSetting)a).Remind_Transfer_NotifyIconFlash = value;
        }

        /// <summary>
        /// Like the other Sound setters, a null c is stored as null, and this is the only write to
        /// the NewRobotToMeChat sound field in this file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewRobotToMeChatSound(object a, object c)
        {
            ((ModSwtSetting)a).Remind_NewRobotToMeChat_Sound = (string)c;
        }
    }
}
