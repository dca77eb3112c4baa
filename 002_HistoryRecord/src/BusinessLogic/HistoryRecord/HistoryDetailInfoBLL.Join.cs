using System;
using System.Collections.Generic;
using Chromium.Remote.Event;
using HistoryRecord.Common;
using HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Services.ServicesInterfaces;
using JAP = ZalneZo.JAP;

namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    /// <summary>
    /// What the detail pieces (.2 GetHtmlAllData / GetHtmlForInformationDetails, .3 the detail query) share, and what
    /// LeaveMsgManagement creates: the constructor over the window and its data access (in the first commit it stands only
    /// in the foreign piece HistoryDetailInfoBLL.cs, which stays out of the build), and that piece's two helpers that
    /// .3 calls, moved here unchanged.
    /// </summary>
    public partial class HistoryDetailInfoBLL
    {
        /// <summary>Window whose page shows the detail (the pieces also call it _jsChart).</summary>
        private HistoryFrm _historyFrmDeep;
        /// <summary>Data access of the history database (the pieces also call it _UOW, readXml).</summary>
        private readonly IDal _iDal;

        internal HistoryDetailInfoBLL(HistoryFrm parentForm, IDal iDal)
        {
            _iDal = iDal;
            _historyFrmDeep = parentForm;
            AddFunction("GetHtmlAllData").Execute += new CfrV8HandlerExecuteEventHandler(GetHtmlAllData);
        }

        /// <summary>
        /// The malicious-visit state of the visitor shown (GetHtmlAllData with QueryMaliceInfo): blocked when one of its chats
        /// is marked IsBlock (SetBlock); the panel's start data from MakeRightDetailsHtml. The analysis text stays empty: the
        /// track analysis of HistoryDetailInfoBLL.5 reads tables of another version (HistoryRecord_WebVisit ...).
        /// </summary>
        private async System.Threading.Tasks.Task<HistoryFromInfo_json_output> GetALLMaliceData(string ip, string cid, bool queryType, string cidOrIp)
        {
            var blocked = await _iDal.GetList<V_visitors>(CommonEnum.SWTDBType.历史记录,
                "select id from visitorchats where customerid = @cid and IsBlock = 1", new Dapper.DynamicParameters(new { cid }));
            return new HistoryFromInfo_json_output
            {
                MaliceAttackState = blocked.Count > 0,
                InitMaliceData = MakeRightDetailsHtml.GetInitMaliceData(),
                MaliceAnlaysisInfo = string.Empty,
            };
        }

        /// <summary>The key of a record in the history views (view_visitors.ID, view_lsjl.ID): the record id itself.</summary>
        private static int GetFirstValue(int id) => id;

        /// <summary>
        /// 获取会话信息
        /// </summary>
        public void GetSessionInfoForInfoHtml(V_visitors visitor, string ipfrom1, string ipfrom2, ref VisitorInfo visitorInfo)
        {
            try
            {
                // A null visitor leaves visitorInfo unchanged; the method fills only the fields
                // that have data.
                if (visitor == null) return;
                if (visitor.firstvisit != null)
                {
                    visitorInfo.firstvisit = CheckData.DateTime_ToString(CheckData.Check_DateTime(visitor.firstvisit), Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(42914));
                }
                if (visitor.lastvisit != null)
                {
                    // This writes the formatted value back to visitor.lastvisit, not to
                    // visitorInfo.
                    visitor.lastvisit = CheckData.DateTime_ToString(CheckData.Check_DateTime(visitor.lastvisit),
                        Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(42914));
                }
                // Zero or unparseable counts are left out instead of shown as 0.
                if (CheckData.Check_Int(visitor.visitcount) > 0) visitorInfo.visitcount = visitor.visitcount.ToString();
                if (CheckData.Check_Int(visitor.pvcount) > 0) visitorInfo.pvcount = visitor.pvcount.ToString();
                if (visitor.ip != null) visitorInfo.ip = visitor.ip;
                #region 客户端地区

                string[] ipfrom1_list = null;

                // ipfrom1 is a '|'-separated list; empty entries are dropped, so "a||b" gives
                // ["a","b"].
                if (!string.IsNullOrEmpty(ipfrom1)) ipfrom1_list = ipfrom1.Split(new char[] { '|' },
                    StringSplitOptions.RemoveEmptyEntries);

                if (ipfrom1_list != null && ipfrom1_list.Length > 0)
                {
                    // Admins and operators with IP permission see the visitor's full stored
                    // location; others see only the first entry of ipfrom1.
                    if (PublicData.Instance.HistoryInitData.isAdmin ||
                        PublicData.Instance.HistoryInitData.canShowIpAuthority)
                    {
                        if (!string.IsNullOrEmpty(visitor.ipfrom)) visitorInfo.ipfrom = visitor.ipfrom;
                        // For certain interface languages a fixed suffix is appended to the
                        // location text.
                        if (PublicData.Instance.HistoryInitData.lng == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(82544)||PublicData.Instance.HistoryInitData.lng==Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(41516) || PublicData
                            .Instance.HistoryInitData.lng==Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(82552)) visitorInfo.ipfrom += Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(50208);
                    }
                    else
                    {
                        visitorInfo.ipfrom = ipfrom1_list[0];
                         if (PublicData.Instance.HistoryInitData.lng == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(82544)||PublicData.Instance.HistoryInitData.lng==Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(41516) || PublicData
                            .Instance.HistoryInitData.lng==Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(82552)) visitorInfo.ipfrom += Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(50208);
                    }
                }
                else if (!string.IsNullOrEmpty(visitor.ipfrom))
                {
                    // With no usable ipfrom1 list, the stored location is shown as is.
                    visitorInfo.ipfrom = visitor.ipfrom;
                }

                if (!string.IsNullOrEmpty(ipfrom2))
                {
                    if (PublicData.Instance.HistoryInitData.isAdmin ||
                        PublicData.Instance.HistoryInitData.canShowIpAuthority)
                    {
                        if (!string.IsNullOrEmpty(visitor.ipfrom1))
                        {
                            // A cached shared-lookup result is shown as a fixed notice instead of
                            // the raw value.
                            visitorInfo.ipfrom1 = visitor.ipfrom1.IndexOf("ads-in-cache") > -1 ? "访客在锁定下，共享数据中心返回缓存结果" : visitor.ipfrom1;
                        }
                        // Privileged operators see the stored value and ipfrom2 joined by a comma;
                        // if nothing is stored, the result starts with a comma.
                        visitorInfo.ipfrom1 += "," + ipfrom2;
                    }
                    else
                    {
                        visitorInfo.ipfrom1 = ipfrom2;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(visitor.ipfrom1))
                    {
                        visitorInfo.ipfrom1 = visitor.ipfrom1.IndexOf("ads-in-cache") > -1 ? "访客在锁定下，共享数据中心返回缓存结果" : visitor.ipfrom1;
                    }
                }

                #endregion
                if (!string.IsNullOrEmpty(visitor.resolution)) visitorInfo.resolution = visitor.resolution;
                if (visitor.monitor != null)
                {
                    // The stored number is shown as a color-depth description.
                    visitorInfo.monitorDescribe = CheckData.ColorDepthTostring(CheckData.Check_Int(visitor.monitor));
                }
                if (!string.IsNullOrEmpty(visitor.lng)) visitorInfo.lngdispalyname = visitor.lng;
                if (!string.IsNullOrEmpty(visitor.timezone)) visitorInfo.timezone = CheckData.TimeZonetoString(visitor.timezone);
                if (!string.IsNullOrEmpty(visitor.os)) visitorInfo.os = visitor.os;
                if (!string.IsNullOrEmpty(visitor.browser)) visitorInfo.browser = visitor.browser;
                if (!string.IsNullOrEmpty(visitor.useragent)) visitorInfo.useragent = visitor.useragent;
            }
            catch (Exception er)
            {
                Logger.debug(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(115062), er);
                // The error is logged and then rethrown, so callers still see the failure.
                throw;
            }
        }


        /// <summary>
        /// 获取会话访问URL
        /// </summary>
        public TrackData GetTrackDataForHtml(TrackInfo track, DateTime thetime, DateTime thetime0)
        {
            // enter and from are always created, so callers get non-null links even on the early
            // return.
            TrackData data = new TrackData();
            data.enter = new LinkType();
            data.from = new LinkType();
            try
            {
                // Without a URL the result is empty apart from the two blank links.
                if (string.IsNullOrEmpty(track.url))
                {
                    return data;
                }
                // DateTime.MinValue marks the first page of a session: it gets an arrival time
                // instead of a time spent on the page.
                if (thetime0 != DateTime.MinValue)
                {
                    // Whole minutes plus leftover seconds, for example a 125-second gap gives 2
                    // and 5.
                    var tm = (thetime - thetime0).TotalMinutes;
                    double fm = Math.Floor(tm);
                    int miao = (thetime - thetime0).Seconds;
                    // A gap under one second is shown as 1 second so a stay is never shown as
                    // zero.
                    if (fm + miao == 0) miao = 1;

                    data.residenceTime = string.Format(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110658), fm, miao) + Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(5966) + CheckData.DateTime_ToString(thetime, Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(42992)) + Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(5966);
                }
                else
                {
                    data.frist = CheckData.DateTime_ToString(thetime, Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(42902)) + Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(5966);
                }

                // A null search key is treated as empty before decoding.
                string key = JAP.JAPDecode(track.searchkey == null ? "" :track.searchkey);
                bool canviewOrigin = PublicData.Instance.HistoryInitData.canViewOrigin;
                bool canviewKeyword = PublicData.Instance.HistoryInitData.canViewSearchKeyWord;
                if (!string.IsNullOrEmpty(track.refer))
                {
                    // This key value means a search source with no known keyword; the search
                    // engine found from the referrer sets the label.
                    if (key == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110684))
                    {
                        if (canviewOrigin)
                        {
                            string domain = Common.CheckData.Getdomain(JAP.JAPDecode(track.refer.ToString()));
                            string domain1 = Common.CheckData.GetSearchEngine(JAP.JAPDecode(track.refer.ToString()));
                            // A referrer that is not a known search engine is labelled as a plain
                            // link source.
                            if (string.IsNullOrEmpty(domain1))
                            {
                                data.from.fristName = Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(115116);
                                data.from.titile = JAP.JAPDecode(track.refer.ToString());
                                data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                                data.from.value = string.IsNullOrEmpty(track.rtitle) ? domain : track.rtitle.ToString();
                            }
                            else
                            {
                                data.from.fristName = string.Format(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110786), Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110826));
                                data.from.titile = JAP.JAPDecode(track.refer.ToString());
                                data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                                data.from.value = string.IsNullOrEmpty(track.rtitle) ? domain : track.rtitle.ToString();
                            }

                        }
                    }
                    else if (!string.IsNullOrEmpty(key) && key != Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110684))
                    {
                        if (canviewOrigin)
                        {
                            // The outer branch already excludes an empty key and this value; the
                            // remaining placeholder keys are replaced by a keyword taken from the
                            // referrer URL, when one is found.
                            if (string.IsNullOrEmpty(key) || key == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(111010) || key == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110684) || key == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(45480) || key.Contains(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(38624)))
                            {
                                string key1 = CheckData.GetSearchKey(JAP.JAPDecode(track.refer.ToString()));
                                if (!string.IsNullOrEmpty(key1))
                                {
                                    key = key1;
                                }
                            }
                            // A key that is exactly this placeholder is shown as a fixed label
                            // instead.
                            if (String.Compare(key, Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(38624)) == 0) key = Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110826);
                            // Without keyword permission the source is still shown, but the
                            // keyword is hidden behind a generic label.
                            if (canviewKeyword)
                            {
                                data.from.fristName = string.Format(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110786), key);
                                data.from.titile = JAP.JAPDecode(track.refer.ToString());
                                data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                                data.from.value = string.IsNullOrEmpty(track.rtitle) ? Common.CheckData.Getdomain(JAP.JAPDecode(track.refer.ToString())) : track.rtitle;
                            }
                            else
                            {
                                data.from.fristName = Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(115138);
                                data.from.titile = JAP.JAPDecode(track.refer.ToString());
                                data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                                data.from.value = string.IsNullOrEmpty(track.rtitle) ? Common.CheckData.Getdomain(JAP.JAPDecode(track.refer.ToString())) : track.rtitle;

                            }

                        }
                        else
                        {
                            // Without origin permission there is no source label, but the referrer
                            // link is still shown.
                            data.from.fristName = "";
                            data.from.titile = JAP.JAPDecode(track.refer.ToString());
                            data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                            data.from.value = string.IsNullOrEmpty(track.rtitle) ? Common.CheckData.GetLastUrl(JAP.JAPDecode(track.refer.ToString())) : track.rtitle;
                        }
                    }
                    else
                    {
                        data.from.fristName = "";
                        data.from.titile = JAP.JAPDecode(track.refer.ToString());
                        data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                        data.from.value = string.IsNullOrEmpty(track.rtitle) ? Common.CheckData.GetLastUrl(JAP.JAPDecode(track.refer.ToString())) : track.rtitle;
                    }
                }
                data.enter.fristName = "";
                data.enter.titile = track.url;
                data.enter.linkUrl = track.url;
                // Without a page title, the link shows the last part of the URL.
                data.enter.value = string.IsNullOrEmpty(track.ptitle) ? CheckData.GetLastUrl(track.url) : track.ptitle;
                data.vTime = track.vtime.ToString(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(42914));
            }
            catch (Exception er)
            {
                Logger.debug(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(115148), er);
                throw;
            }
            // For this one website a visit with no referrer shows the entry page as its source.
            // This runs after the try block, so it also applies to the early return for an empty
            // URL.
            if (Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(115190) == PublicData.Instance.HistoryInitData.websiteid && string.IsNullOrWhiteSpace(track.refer))
            {
                data.from.fristName = data.enter.fristName;
                data.from.titile = data.enter.titile;
                data.from.linkUrl = data.enter.linkUrl;
                data.from.value = data.enter.value;
            }
            return data;
        }
    }
}
