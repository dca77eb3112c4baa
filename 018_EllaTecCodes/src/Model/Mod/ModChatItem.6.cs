// ConvertTo stands in part 006 (ObdaNor, referenced): its IP, time and text conversions.
using ConvertTo = ObdaNor.ConvertTo;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModChatItem
    {
        /// <summary>
        /// Builds the list of labels for the parts of this chat where the current search key
        /// (AsApplication.TalkPageSearchSessionKey) is found. The labels come from vws40V4hwNo and
        /// are added in the order of the checks, so an empty list means nothing matched. Each label
        /// is added at most once: the two places that add the visitor-ID label sit in branches that
        /// exclude each other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetSearchMatchingField()
        {
            List<string> list = new List<string>();
            // A substring match on the display name from GetCName, so a key that forms only part
            // of the name still adds the label.
            if (GetCName().Contains(AsApplication.TalkPageSearchSessionKey))
            {
                list.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5728));
            }
            if (MsgList.IsContainsSearchKey(AsApplication.TalkPageSearchSessionKey))
            {
                list.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113142));
            }
            // These ten app types get the visitor-ID, admin-note and tracking checks. WeChat gets
            // only the visitor-ID check, and any other type goes straight to the archive remark
            // check.
            if (AppType == Enum.EnumAppType.SWT || AppType == Enum.EnumAppType.LKB || AppType == Enum.EnumAppType.WKB || AppType == Enum.EnumAppType.BDMA || AppType == Enum.EnumAppType.WB || AppType == Enum.EnumAppType.BDTG || AppType == Enum.EnumAppType.ByteDanceTG || AppType == Enum.EnumAppType.SouGouTG || AppType == Enum.EnumAppType.ALiOcpcTG || AppType == Enum.EnumAppType.TG360)
            {
                // The visitor ID must equal the key exactly, unlike the substring tests on the
                // name, note and remark.
                if (SwtVisitorInfo.VisitorID == AsApplication.TalkPageSearchSessionKey)
                {
                    list.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(33612));
                }
                if (SwtVisitorInfo.AdminNote.Contains(AsApplication.TalkPageSearchSessionKey))
                {
                    list.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(16788));
                }
                // A null or empty SwtTrackInfos skips the tracking check and does not throw.
                if (SwtTrackInfos != null && SwtTrackInfos.Count > 0)
                {
                    foreach (ModSwtTrackInfo swtTrackInfo in SwtTrackInfos)
                    {
                        // The six tracking fields are compared against the URL-encoded key, so a
                        // key "a b" is looked for as "a+b". The remaining fields of one entry are
                        // not tested once an earlier one matches.
                        if (ConvertTo.Contains(swtTrackInfo.Explain, HttpUtility.UrlEncode(AsApplication.TalkPageSearchSessionKey)) || ConvertTo.Contains(swtTrackInfo.PageReferrer, HttpUtility.UrlEncode(AsApplication.TalkPageSearchSessionKey)) || ConvertTo.Contains(swtTrackInfo.PageTitle, HttpUtility.UrlEncode(AsApplication.TalkPageSearchSessionKey)) || ConvertTo.Contains(swtTrackInfo.PageUrl, HttpUtility.UrlEncode(AsApplication.TalkPageSearchSessionKey)) || ConvertTo.Contains(swtTrackInfo.SearchUrl, HttpUtility.UrlEncode(AsApplication.TalkPageSearchSessionKey)) || ConvertTo.Contains(swtTrackInfo.ReferTitle, HttpUtility.UrlEncode(AsApplication.TalkPageSearchSessionKey)))
                        {
                            list.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113160));
                            // Stops at the first matching tracking entry, so the tracking label is
                            // added once however many entries match.
                            break;
                        }
                    }
                }
            }
            else if (AppType == Enum.EnumAppType.WeChat && SwtVisitorInfo.VisitorID == AsApplication.TalkPageSearchSessionKey)
            {
                list.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(33612));
            }
            // The archive lookup runs for every app type and is keyed by visitor ID. A missing
            // item or an empty remark adds no label.
            ModVisitorArchivesItem visitorArchivesItem = AsApplication.VisitorArchivesList.Get(SwtVisitorInfo.VisitorID);
            if (visitorArchivesItem != null && visitorArchivesItem.Remark.IsNotEmpty() && ConvertTo.Contains(visitorArchivesItem.Remark, AsApplication.TalkPageSearchSessionKey))
            {
                list.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113174));
            }
            return list;
        }

        /// <summary>
        /// Returns (enabled, message); for any app type other than QQAdvert the result is (false,
        /// empty). For QQAdvert, the TecentLeadsEnabled flag on TencentTGInfo enables it at once.
        /// Otherwise it needs a sync item, an enabled open platform, a non-empty ad user ID and at
        /// least one valid token. The first of these that fails sets the message and leaves enabled
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Tuple<bool, string> IsChatTecentLeadsEnabled(ModSwtPoolSyncItem swtItem)
        {
            bool item = false;
            string item2 = string.Empty;
            if (AppType == Enum.EnumAppType.QQAdvert)
            {
                if (TencentTGInfo != null && TencentTGInfo.TecentLeadsEnabled)
                {
                    item = true;
                }
                else if (swtItem != null)
                {
                    if (swtItem.TecentOpenPlatformIsEnabled)
                    {
                        if (TencentTGInfo != null && TencentTGInfo.TencentAduserid.IsNotEmpty())
                        {
                            // Any stops at the first token that passes CheckIsVisitorTokenIsValid.
                            // An empty token list gives false, so the message names AppID and the
                            // ad user ID.
                            if (swtItem.TecentTokens.Any(CheckIsVisitorTokenIsValid))
                            {
                                item = true;
                            }
                            else
                            {
                                item2 = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113210) + AppID + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113220) + TencentTGInfo.TencentAduserid + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113244);
                            }
                        }
                        else
                        {
                            // Reached when TencentTGInfo is null or has no ad user ID. The message
                            // names the session.
                            item2 = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113266) + SessionID + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113276);
                        }
                    }
                    else
                    {
                        // The open platform is off for this sync item, so the message names its
                        // SiteId.
                        item2 = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113210) + swtItem.SiteId + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113328);
                    }
                }
                else
                {
                    // No sync item was passed and the flag was not set, so a fixed message is
                    // returned.
                    item2 = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113356);
                }
            }
            return new Tuple<bool, string>(item, item2);
        }

        /// <summary>
        /// Builds the JSON for the chat tip from the app type as an int, AppID, SessionID, the
        /// source type and GetCName, which is stored under two keys. Add throws on a repeated key,
        /// so each key passed to it must be distinct.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetJsonForSwtLeftTipChat()
        {
            JObject result = new JObject();
            result.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5710), (int)AppType);
            result.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(9798), AppID);
            result.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(6546), SessionID);
            result.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(35018), GetCName());
            result.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113390), GetCName());
            result.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113414), GetSourceType());

            int num = 0;
            if (AppType == Enum.EnumAppType.ByteDanceTG)
            {
                // GetByteDanceTGOrder stands nowhere: num = GetByteDanceTGOrder(ByteDanceTuiGuangInfo);
            }
            else if (AppType == Enum.EnumAppType.BDTG)
            {
                // GetBaiduTGOrder stands nowhere: num = GetBaiduTGOrder(BaiduTuiGuangInfo);
            }
            result[gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113440)] = num;

            if (AppType == Enum.EnumAppType.WeChat)
            {
                // Only WeChat chats carry Kind44Info in the JSON.
                result[gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(113462)] = Kind44Info;
            }

            // Only the first out value of GetLastInfo goes into the JSON. The second is discarded.
            GetLastInfo(out string item, out string _, 0, false);
            result[gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(108368)] = item;
            return result;
        }
    }
}
