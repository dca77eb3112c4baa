/*
 * Builds a malicious-visitor analysis for a set of visit records by resolving each id to a visitor
 * GUID, reading that visitor's rows from the history database and scanning the id's track rows in
 * time order. Each track's referrer and search keyword are sorted into one of three groups: a hit
 * on a configured keyword from the configured search engine, another keyword, or a friend link.
 * HTML table rows and link entries are built only when the caller may view details. Per-keyword
 * hit counts, shared across all ids, are then compared with a click threshold picked from the
 * MaliceVisitRules settings to flag each keyword and the whole result. ReferHref supplies the
 * encoded link targets used in those rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HistoryRecord.Common;
using HistoryRecord.Model;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using Net.HtmlUI;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Dapper;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Model.Jsons.PLocation;
using HistoryRecord.Model.SqliteModel.Chart;
using System.Web;


namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    public partial class HistoryDetailInfoBLL : JSObject
    {

        #region 已使用

        /// <summary>
        /// 获取历史记录Html统合恶意访客分析
        /// </summary>
        /// <param name="idList">表HistoryRecord_WebVisit中主键id集合</param>
        /// <param name="cannView">用户是否可查看历史详情内容</param>
        /// <returns></returns>
        public async Task<MaliceVisitorAnalysis> MaliceVisitorAnalysis(List<int> idList, bool cannView)
        {
            #region 初始化参数变量
            List<TrackInfo> vitorTrackList = new List<TrackInfo>();
            string[] msg = new string[8];
            /*
               6、	外游友链
               7、	外游关键词
            */


            int[] array = new int[25];
            // The domain text is matched as a case-insensitive substring of each referrer, and
            // every configured keyword is tied to this one engine.
            string searchEngine = Properties.Settings.Default.MaliceVisitRules[2];//目标搜索引擎域名
            int[] searchKeyCount = null;//用战设置中搜索引擎关键词出现次数
            string[] searchKey = null;//用战设置中搜索引擎关键词
            string[] searchKeyArray = null;//预处理搜索引擎关键词
            if (!string.IsNullOrEmpty(Properties.Settings.Default.MaliceVisitRules[3]))
            {
                // One keyword per line; splitting on both '\n' and '\r' with RemoveEmptyEntries
                // handles CRLF and drops blank lines, so "a\r\n\r\nb" gives ["a","b"]. Later
                // matching against these entries is exact and case-sensitive.
                searchKeyArray = Properties.Settings.Default.MaliceVisitRules[3].Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);//用战设置中搜索引擎关键词

                if (searchKeyArray != null && searchKeyArray.Length != 0)
                {
                    // The three arrays are index-parallel: searchKeyCount[i] and searchKey[i]
                    // belong to searchKeyArray[i]. If the setting holds only line breaks,
                    // searchKeyArray is empty and these stay null, which later loops tolerate
                    // because they iterate over a length of zero.
                    searchKeyCount = new int[searchKeyArray.Length];
                    searchKey = new string[searchKeyArray.Length];
                }
            }
            #endregion

            #region 初始化恶意访客搜索引擎数据
            MaliceVisitorAnalysis maliceVisitorAnalysis;
            //恶意访客搜索引擎数据
            maliceVisitorAnalysis = new MaliceVisitorAnalysis();
            // Created up front so the result carries a non-null list even when no keywords are
            // configured.
            maliceVisitorAnalysis.MaliceVisitorAnalysisForSearchEngine = new List<MaliceVisitorAnalysisForSearchEngine>();
            #endregion
            #region 关键词友链数据
            List<LinkTypeForHtml> otherKeywordList = new List<LinkTypeForHtml>();//外游关键词
            List<LinkTypeForHtml> otherFriendLinkList = new List<LinkTypeForHtml>();//外游友链
            #endregion
            #region 数据初始化
            // Counts and lists accumulate across every id. An empty idList yields zero counts and
            // empty lists, and MaliceType then depends only on the threshold.
            foreach (var ID in idList)
            {
                //ID:表HistoryRecord_WebVisit中主键id数据 
                var guid = idIndGUID(ID);
                // Rows of type 28 are excluded, and the inner joins drop visits that lack a
                // matching global-list or user-agent entry; SQLite converts vtime to local time.
                var vitorSearchKey = "SELECT HistoryRecord_GlobalList_UserAgent.UserAgent,HistoryRecord_WebVisit.IPv4," +
                    "HistoryRecord_WebVisit.id,HistoryRecord_GlobalList_WebVisit.vguid,HistoryRecord_WebVisit.refer_fbguid," +
                    "datetime(HistoryRecord_WebVisit.vtime, 'localtime') AS vtime,HistoryRecord_WebVisit.consultid,HistoryRecord_WebVisit.TitleURL," +
                    "HistoryRecord_WebVisit.type,HistoryRecord_WebVisit.refertitle, HistoryRecord_WebVisit.refer,IPLocal,HistoryRecord_WebVisit.searchkey,OSType " +
                    "FROM HistoryRecord_WebVisit INNER JOIN HistoryRecord_GlobalList_WebVisit ON  HistoryRecord_GlobalList_WebVisit.vguid=HistoryRecord_WebVisit.vguid" +
                    " INNER JOIN HistoryRecord_GlobalList_UserAgent ON HistoryRecord_GlobalList_UserAgent.DGUID=HistoryRecord_WebVisit.UserAgent_dguid  WHERE HistoryRecord_WebVisit.type != 28 AND HistoryRecord_GlobalList_WebVisit.vguid=@vguid";
                DynamicParameters vitorParameters = new DynamicParameters();
                vitorParameters.Add("@vguid", guid);
                // The visitor rows only gate the track scan. The track query below uses ID alone,
                // so it runs once for each returned row, and nothing is scanned when the vguid
                // matches no visit.
                List<V_visitors> vitorlist = await _dataAccess.GetList<V_visitors>(SWTDBType.历史记录, vitorSearchKey, vitorParameters);
                foreach (V_visitors item in vitorlist)
                {
                    var vitorTrack = "SELECT * FROM HistoryRecord_Track WHERE id=" + ID.ToString() + " ORDER BY vtime";
                    // Tracks come back ordered by vtime, so the HTML rows appended below are
                    // chronological for each id.
                    vitorTrackList = await _dataAccess.GetList<TrackInfo>(SWTDBType.历史记录, vitorTrack, new DynamicParameters());

                    #region 从HistoryRecord_Track中获得关键词
                    try
                    {
                        string new_searchkey = string.Empty;
                        foreach (TrackInfo track in vitorTrackList)
                        {
                            array[7] = array[7] + 1;
                            // A whitespace-only keyword is treated as empty.
                            if (string.IsNullOrWhiteSpace(track.searchkey))
                                new_searchkey = "";
                            else
                                new_searchkey = track.searchkey;
                            var refer = track.refer;
                            // TitleURL stays empty in this loop, so every title cell falls back to
                            // CheckData.Getdomain(refer).
                            var TitleURL = "";
                            if (!string.IsNullOrEmpty(refer))
                            {
                                // A referrer equal to the local address built from UniqueCode
                                // counts as internal and is never treated as a search engine.
                                if (!refer.Equals("http://" + UniqueCode.getUniqueCode() + ".HistoryRecord.com"))//localhost
                                {
                                    var searchEngine_temp = CheckData.GetSearchEngine(refer);

                                    if (!string.IsNullOrEmpty(searchEngine_temp))//所有搜索引擎
                                    {
                                        //判断搜索引擎关键词为空
                                        if (string.IsNullOrEmpty(new_searchkey) || new_searchkey.Equals("undefined"))
                                        {
                                            // A search-engine referrer with no usable keyword gets
                                            // this fixed label, so it passes the keyword check
                                            // below. Unless a configured keyword equals the label,
                                            // it lands in the other-keyword list.
                                            new_searchkey = "来自外搜的访客";
                                        }
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(new_searchkey) && !new_searchkey.Equals("undefined") && !string.IsNullOrEmpty(refer) && !refer.Equals("http://"+ UniqueCode.getUniqueCode()+ ".HistoryRecord.com"))
                            {
                                if (!string.IsNullOrEmpty(refer))
                                {
                                    // With no keywords configured, tracks that carry a keyword are
                                    // neither counted nor listed.
                                    if (searchKeyArray != null)
                                    {
                                        var iIndenx = 0;
                                        for (int i = 0; i < searchKeyArray.Length; i++)
                                        {
                                            // Duplicate lines in the setting each match, so one
                                            // track increments every equal entry.
                                            if (refer.IndexOf(searchEngine, StringComparison.OrdinalIgnoreCase) != -1 && new_searchkey.Equals(searchKeyArray[i]))
                                            {
                                                if (cannView)
                                                {
                                                    string tablestr = "<tr><td>" + CheckData.DateTime_ToString(track.vtime, "HH:mm:ss") + "</td><td><a class=\"J_MenuItem\" href=\"" + ReferHref(refer) +
                                                        "\">" + HttpUtility.HtmlEncode(refer) + "</a></td><td>" + HttpUtility.HtmlEncode(new_searchkey) + "</td><td>" +
                                                        HttpUtility.HtmlEncode(string.IsNullOrEmpty(TitleURL) ? CheckData.Getdomain(refer) : TitleURL) + "</td></tr>";
                                                    // searchKey[i] starts as null; string concatenation
                                                    // treats null as empty, so the first row needs no
                                                    // initialisation.
                                                    searchKey[i] += tablestr;
                                                }
                                                // Counting does not depend on cannView, so the
                                                // analysis result is the same for every caller; only
                                                // the HTML is withheld.
                                                searchKeyCount[i]++;
                                                iIndenx++;
                                            }
                                        }
                                        // No configured keyword matched, either because the
                                        // keyword differs or because the referrer is not from the
                                        // target engine, so the track is recorded as another
                                        // keyword.
                                        if (iIndenx == 0)
                                        {
                                            if (cannView)
                                            {
                                                LinkTypeForHtml _otherKeywordList = new LinkTypeForHtml();
                                                _otherKeywordList.Time = CheckData.DateTime_ToString(CheckData.Check_DateTime(track.vtime), "HH:mm:ss");
                                                _otherKeywordList.Refer = refer;
                                                _otherKeywordList.Titile = refer;
                                                // The keyword is URL-encoded for the query string
                                                // and HTML-encoded for the visible text.
                                                _otherKeywordList.Value = "来自<a style=\"color:black\" class=\"J_MenuItem\" href=\"http://www.baidu.com/s?wd=" + HttpUtility.UrlEncode(new_searchkey) + "\">" + HttpUtility.HtmlEncode(new_searchkey) + HttpUtility.HtmlEncode(string.IsNullOrEmpty(TitleURL) ? CheckData.Getdomain(refer) : TitleURL);
                                                otherKeywordList.Add(_otherKeywordList);

                                                string tablestr = "<tr><td>" + CheckData.DateTime_ToString(track.vtime, "HH:mm:ss") + "</td><td><a class=\"J_MenuItem\" href=\"" + ReferHref(refer) +
                                                 "\">" + HttpUtility.HtmlEncode(refer) + "</a></td><td>" + HttpUtility.HtmlEncode(new_searchkey) + "</td><td>" +
                                                HttpUtility.HtmlEncode(string.IsNullOrEmpty(TitleURL) ? CheckData.Getdomain(refer) : TitleURL) + "</td></tr>";
                                                msg[7] += tablestr;

                                                _otherKeywordList = null;
                                                tablestr = null;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (!string.IsNullOrEmpty(refer) && new_searchkey.ToString().Equals("undefined"))
                            {
                                if (cannView)
                                {
                                    LinkTypeForHtml _otherFriendLinkList = new LinkTypeForHtml();
                                    _otherFriendLinkList.Time = (CheckData.DateTime_ToString(track.vtime, "HH:mm:ss"));
                                    _otherFriendLinkList.Refer = refer;
                                    _otherFriendLinkList.Titile = refer;
                                    _otherFriendLinkList.Value = string.IsNullOrEmpty(TitleURL) ? CheckData.Getdomain(refer) : TitleURL;
                                    otherFriendLinkList.Add(_otherFriendLinkList);

                                    string tablestr = "<tr><td>" + CheckData.DateTime_ToString(track.vtime, "HH:mm:ss") + "</td><td><a class=\"J_MenuItem\" href=\"" + ReferHref(refer) +
                                           "\">" + HttpUtility.HtmlEncode(refer) + "</a></td><td>" +
                                         HttpUtility.HtmlEncode(string.IsNullOrEmpty(TitleURL) ? CheckData.Getdomain(refer) : TitleURL) + "</td></tr>";
                                    msg[6] += tablestr;

                                    _otherFriendLinkList = null;
                                    tablestr = null;
                                }
                            }

                            refer = null;
                            TitleURL = null;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Logs and rethrows with the original stack, so the whole analysis fails
                        // and the partial lists are discarded.
                        Logger.debug("恶意访客异常", exc);
                        throw;
                    }
                    #endregion
                }
            }
            #endregion

            #region 恶意访客数据1

            #region 恶意访客1-获得报表数据
            try
            {
                int maliceVisitCount = 0;
                bool isMalice = false;
                var sbResult = new System.Text.StringBuilder();
                int totalCount = 0;
                // Becomes the highest single-keyword count, and stays 0 when there are no keywords
                // or no hits.
                int maxCount = 0;
                if (searchKeyCount != null)
                {
                    for (int i = 0; i < searchKeyCount.Length; i++)
                    {
                        totalCount += searchKeyCount[i];
                        if (searchKeyCount[i] > maxCount)
                            maxCount = searchKeyCount[i];
                    }
                }

                // When MaliceVisitRules[0] is "1", the threshold comes from index 5; otherwise it
                // comes from index 8.
                int maxClick = CheckData.Check_Int(Properties.Settings.Default.MaliceVisitRules[0] == "1" ? Properties.Settings.Default.MaliceVisitRules[5] : Properties.Settings.Default.MaliceVisitRules[8]);
                // Example: a threshold of 3 with counts [1,4] gives maxCount 4, so the result is
                // flagged. Because maxCount is never below 0, a threshold of 0 or less flags the
                // result even with no hits.
                isMalice = maxClick <= maxCount;

                if (isMalice)
                    maliceVisitCount = 1;

                var skeysList = searchKeyArray;
                if (skeysList != null)
                {
                    MaliceVisitorAnalysisForSearchEngine _maliceVisitorAnalysis;
                    for (int i = 0; i < skeysList.Length; i++)
                    {
                        // This uses the same >= comparison as the overall flag, so with at least
                        // one keyword, MaliceType is 1 exactly when some keyword is marked "1". A
                        // count of 3 against a threshold of 3 is flagged.
                        bool maliceVisitValue_Key_Item = CheckData.Check_Int(searchKeyCount[i]) >= maxClick;
                        _maliceVisitorAnalysis = new MaliceVisitorAnalysisForSearchEngine();
                        _maliceVisitorAnalysis.AnlayseResult = maliceVisitValue_Key_Item ? "1": "0";
                        _maliceVisitorAnalysis.SearchEngine = searchEngine;
                        _maliceVisitorAnalysis.SearchKey = skeysList[i];
                        _maliceVisitorAnalysis.ClickCount = (int)searchKeyCount[i];
                        _maliceVisitorAnalysis.Benchmark = maxClick;
                        // Null when the keyword had no hits or the caller cannot view details.
                        _maliceVisitorAnalysis.Skey = searchKey[i];
                        maliceVisitorAnalysis.MaliceVisitorAnalysisForSearchEngine.Add(_maliceVisitorAnalysis);
                    }
                }
                maliceVisitorAnalysis.MaliceType = maliceVisitCount;
                maliceVisitorAnalysis.FriendLinkList = otherFriendLinkList;
                maliceVisitorAnalysis.OtherKeywordList = otherKeywordList;
                sbResult = null;
            }
            catch (Exception exc)
            {
                Logger.debug("恶意访客异常", exc);
                throw;
            }
            #endregion

            #endregion

            return maliceVisitorAnalysis;
        }

        /// <summary>
        /// Produces the attribute-encoded href for a referrer. A relative path such as "/page" or a
        /// non-web scheme returns an empty string, leaving href empty while the visible cell still
        /// shows the HTML-encoded referrer.
        /// </summary>
        private static string ReferHref(string url)
        {
            Uri uri;
            // Only absolute http or https URIs are accepted as link targets.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return HttpUtility.HtmlAttributeEncode(url);
            return string.Empty;
        }

        #endregion


    }
}
