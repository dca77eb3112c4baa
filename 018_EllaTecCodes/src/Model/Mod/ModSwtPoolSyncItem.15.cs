/*
 * Decides whether a chat's visitor city is swapped under a percentage quota, queues a one-time
 * contact-info payload for BDTG chats onto the thread pool, reads the no-reply transfer mode
 * setting, checks visitor messages for contact details, and walks visitor statistic rows while
 * tracking the latest login time. Most instance methods catch exceptions and log them through
 * ErrorLog, so callers get an empty or default result instead of an exception. SiteLoginTime and
 * MaxChatCid decide which chats and messages count as new since login. The counters on correction
 * items, the chat's sent flag and z9VxsebLhn keep their values between calls. Static object-typed
 * helpers at the end wrap casts, splits, URL decoding and property reads.
 */
using System;
using System.Collections.Concurrent;
using EllaTec.Codes.Common;
using System.Threading;
using EllaTec.Codes.Model;
using System.Data;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using System.Web;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using Dapper;
using System.Data.SQLite;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// Returns the replacement city, or the empty string when oldCity is null or empty, no rule
        /// matches, the matched rule's NewCity is empty, the quota is reached, or an exception is
        /// logged. A rule matches when oldCity contains its OldCity and its Target is 0 (any
        /// device), 2 for a mobile visitor, or 1 otherwise.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetXiuZhengCity(ModChatItem chatItem, string oldCity)
        {
            string newCity = "";

            try
            {
                bool isSkipped = IsNullOrEmptyText(oldCity);
                if (isSkipped)
                {
                    return newCity;
                }

                ModAddressXiuZhengItem xiuZhengItem = XiuZhengAddressList.GetItem(addr => oldCity.Contains(addr.OldCity) && (addr.Target == 0 || addr.Target == (chatItem.SwtVisitorInfo.IsMobile() ? 2 : 1)));
                if (xiuZhengItem != null && IsNotEmptyText(xiuZhengItem.NewCity))
                {
                    // AllChatCount grows on every matched call, whether or not the city is
                    // swapped, so it counts all chats the rule saw.
                    int count = xiuZhengItem.AllChatCount;
                    xiuZhengItem.AllChatCount = count + 1;

                    // Example: Percent 30 and ChatCount 3; when AllChatCount reaches 10 the limit
                    // is 3.0, which is not above 3, so the city stays; at 11 the limit is 3.3, so
                    // the city is swapped and ChatCount becomes 4.
                    double limit = (double)xiuZhengItem.AllChatCount * (double)xiuZhengItem.Percent / 100d;
                    if (limit > xiuZhengItem.ChatCount)
                    {
                        newCity = xiuZhengItem.NewCity;
                        count = xiuZhengItem.ChatCount;
                        xiuZhengItem.ChatCount = count + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取内容中所存在的关键词相应，执行异常");
            }

            return newCity;
        }

        /// <summary>
        /// Queues the payload at most once per chat, because the sent flag checked in the first
        /// guard is set to 1 after queueing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SendBdtgKfInfo(ModChatItem chatItem, int cid, bool needSend, int sid)
        {
            DateTime addTime = default(DateTime);

            JObject kfInfo = default(JObject);

            try
            {
                // A negative cid, a non-BDTG chat, an already sent chat or needSend false ends the
                // call with nothing queued.
                if (chatItem.AppType != EnumAppType.BDTG || chatItem.IsSendKFInfoToBaidu == 1 || !needSend || cid <= -1)
                {
                    return;
                }

                addTime = chatItem.OpenTime;
                // The cid must be above MaxChatCid and the chat must have opened at or after
                // SiteLoginTime.
                if (cid <= MaxChatCid || !(addTime >= SiteLoginTime))
                {
                    return;
                }

                kfInfo = new JObject();
                kfInfo["cusID"] = Convert.ToString(chatItem.SwtVisitorInfo.VisitorID);
                // Joins the visitor ID, the configured separator and chatItem.Cid with no other
                // characters; it uses the chat's own Cid, not the cid parameter.
                kfInfo["gjCid"] = string.Concat(chatItem.SwtVisitorInfo.VisitorID, EllaTec.Codes.Common.PeldetraManager.CurrentBaiduTGInfo66Split.ToString(), chatItem.Cid.ToString());
                kfInfo["sid"] = sid.ToString();
                kfInfo["siid"] = Convert.ToString(SiteId);
                kfInfo["uid"] = Convert.ToString(UserID);

                // SendKFInfo runs on a thread-pool thread and this method does not wait for it, so
                // the flag below is set before the send has happened and whatever its outcome.
                ThreadPool.QueueUserWorkItem(new WaitCallback(DaoBdtgServer.SendKFInfo), kfInfo);
                chatItem.IsSendKFInfoToBaidu = 1;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "计算站点访客人数错误");
            }
        }

        /// <summary>
        /// Returns string.Empty for every input.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetTimeString(DateTime time)
        {
            return string.Empty;
        }

        /// <summary>
        /// Reads the ChatNoReplyTransferedType setting as an int; any exception while reading or
        /// converting it gives 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]       
        public int GetOpmChatNoreplyTransferedMode()
        {
            try
            {                
                return SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.ChatNoReplyTransferedType).ToInt();               
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void NotifyGuestLeaveContact(ModChatItem chatItem, string chatId, int count, int cid, string content, DateTime msgTime)
        {
            bool isMyChat = default(bool),
                 isRemind = default(bool);

            // Messages timed before SiteLoginTime, or all four contact checks being off, end the
            // call before any extraction runs.
            if (msgTime < SiteLoginTime)
            {
                return;
            }

            if (!(SwtSettingInfo.guestmsg_contact_check_mail || SwtSettingInfo.guestmsg_contact_check_phone || SwtSettingInfo.guestmsg_contact_check_qq || SwtSettingInfo.guestmsg_contact_check_weixin))
            {
                return;
            }

            try
            {
                // The four setting flags are passed through, so the extractor is told only which
                // contact kinds are enabled.
                ContactInformationExtractionResults results = ContactInformationExtractor.DoExtraction(content, SwtSettingInfo.guestmsg_contact_check_mail, SwtSettingInfo.guestmsg_contact_check_phone, SwtSettingInfo.guestmsg_contact_check_qq, SwtSettingInfo.guestmsg_contact_check_weixin);
                if (results == null || !results.HasContact)
                {
                    return;
                }

                // isMyChat is true only when the chat's Operator equals UserID and is not empty.
                isMyChat = string.Equals(chatItem.Operator, UserID) && IsNotEmptyText(chatItem.Operator);
                // A remind alert needs the chat's agent field to match the other identity and the
                // chat's remind flag to be 1.
                // KpddLsKmbeyTfeNu3nk/NKPWwBgaWgJ8wYO6II5 stands nowhere: isRemind = string.Equals(chatItem.Operator, KpddLsKmbeyTfeNu3nk()) && NKPWwBgaWgJ8wYO6II5(chatItem) == 1;

                // S80fmCgoLc7S3p0oDZK stands nowhere: if ((isMyChat || isRemind) && S80fmCgoLc7S3p0oDZK(chatItem) && chatItem.IsShowChat(this, true, false))
                // S80fmCgoLc7S3p0oDZK stands nowhere: {
                // S80fmCgoLc7S3p0oDZK stands nowhere:     // The payload is "cid,count", e.g. cid 12 and count 3 give "12,3".
                // S80fmCgoLc7S3p0oDZK stands nowhere:     EllaTec.Codes.Pool.AsApplication.NoticeMsgList.Add(SiteId, chatId, EnumSwtNoticeMsgType.GuestLeaveContact, isRemind, string.Format("{0},{1}", (object)cid, (object)count), new DateTime?(msgTime), "访客留下联系方式");
                // S80fmCgoLc7S3p0oDZK stands nowhere: }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "访客联系方式提醒处理异常");
            }
        }

        /// <summary>
        /// Takes an object, matching the WaitCallback shape, and casts it to DataTable, so any
        /// other argument throws InvalidCastException outside any catch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncVisitorStatistics(object data)
        {
            DataTable table = (DataTable)data;

            for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
            {
                DataRow row = table.Rows[rowIndex];
                string serviceCode = (string)ToObjectString(row["ServiceCode"]);
                int sid = ToObjectString(row["sid"]).ToInt();
                string sfcName = (string)ToObjectString(row["sfcname"]);
                // gjCid is URL-decoded before the int conversion.
                int gjCid = UrlDecodeString(ToObjectString(row["gjCid"])).ToInt();
                // A row with an empty LoginTime uses the current time, and that time does not move
                // z9VxsebLhn.
                DateTime loginTime = DateTime.Now;

                if (row["LoginTime"] != null && ((string)ToObjectString(row["LoginTime"])).Length > 0)
                {
                    loginTime = row["LoginTime"].ToDateTime();
                    // z9VxsebLhn only moves forward, keeping the latest LoginTime seen across rows
                    // and calls.
                    if (z9VxsebLhn < loginTime)
                    {
                        z9VxsebLhn = loginTime;
                    }
                }

                // Each row is handed on with the parsed values and false as the last argument.
                FX8qLiyEQC(serviceCode, sid, sfcName, gjCid, loginTime, false);
            }

            // The second pass runs only when the site check on SiteId passes.
            // ISW9NXrVsOPHeNx4Uwy stands nowhere: if (!ISW9NXrVsOPHeNx4Uwy(SiteId))
            // ISW9NXrVsOPHeNx4Uwy stands nowhere: {
            // ISW9NXrVsOPHeNx4Uwy stands nowhere:     return;
            // ISW9NXrVsOPHeNx4Uwy stands nowhere: }

            for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
            {
                // The second pass parses each row the same way as the first and applies the same
                // latest-login update.
                DataRow row = table.Rows[rowIndex];
                string serviceCode = (string)ToObjectString(row["ServiceCode"]);
                int sid = ToObjectString(row["sid"]).ToInt();
                string sfcName = (string)ToObjectString(row["sfcname"]);
                int gjCid = UrlDecodeString(ToObjectString(row["gjCid"])).ToInt();
                DateTime loginTime = DateTime.Now;

                if (row["LoginTime"] != null && ((string)ToObjectString(row["LoginTime"])).Length > 0)
                {
                    loginTime = row["LoginTime"].ToDateTime();
                    if (z9VxsebLhn < loginTime)
                    {
                        z9VxsebLhn = loginTime;
                    }
                }

                // Fi1bmaYbnZNZci6gwbo stands nowhere: Fi1bmaYbnZNZci6gwbo(serviceCode, sid, sfcName, gjCid, loginTime);
            }
        }

        /// <summary>
        /// These helpers take object and cast inside, so an argument of the wrong type throws
        /// InvalidCastException and a null string passed to a split throws NullReferenceException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SplitString(object text, object separators, StringSplitOptions options) => ((string)text).Split((char[])separators, options);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetAppType(object chatItem, EnumAppType value) => ((ModChatItem)chatItem).AppType = value;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsNotEmptyText(object text) => ((string)text).IsNotEmpty();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SplitByChars(object text, object separators) => ((string)text).Split((char[])separators);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetBaiduTuiGuangInfo(object chatItem) => ((ModChatItem)chatItem).BaiduTuiGuangInfo;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsLandPageVisitor(object chatItem) => ((ModChatItem)chatItem).IsLandPageVisitor;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object UrlDecodeString(object text)
        {
            // Decodes with HttpUtility.UrlDecode, turning percent escapes and plus signs back into
            // characters.
            return HttpUtility.UrlDecode((string)text);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmptyText(object text)
        {
            // Returns true for null as well as for the empty string.
            return string.IsNullOrEmpty((string)text);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSwtVisitorInfo(object chatItem) => ((ModChatItem)chatItem).SwtVisitorInfo;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSearchKey(object visitorInfo) => ((ModSwtVisitorInfo)visitorInfo).SearchKey;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CheckString(object value) {
            return CheckDataUtil.Check_String(value);
        }

        /// <summary>
        /// Forwards the text to PeldetraManager.CheckIsNeedDealKeyWordByBaiduInfo and returns its
        /// answer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CheckIsNeedDealKeyWord(object text) => PeldetraManager.CheckIsNeedDealKeyWordByBaiduInfo((string)text);
    }
}
