/*
 * Builds one HTML-ready history report from a per-account SQLite file, covering every visitor
 * whose dialog rows have fdate on or after the given cid. GetHisData gets the distinct visitor ids
 * first. For each id it reads that visitor's dialog_info rows and wt_track page visits, which fill
 * the visitor info table, the track list and a set of running counters. It then reads the
 * visitor's message_log rows into one chat record. The counters are copied into an
 * HtmlModelForSystem at the end, and all the lists are returned together in one
 * ModDetailedInformationDataListForHtml.
 */
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory2
    {
        /// <summary>
        /// The JIT is told not to inline this method. Inner try blocks log a failure and go on to
        /// the next step. The outer try only stops the rest of the visitor loop, so the counters
        /// and lists gathered up to that point are still returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModDetailedInformationDataListForHtml GetHisData(string cid, ModSwtPoolSyncItem swtItem)
        {
            var data = new ModDetailedInformationDataListForHtml();
            List<TrackInfo> iplist = new List<TrackInfo>();
            int chatImage = 0;
            var htmlModel = new HtmlModelForSystem();
            //总接待数 和对话次数
            List<VisitorInfo> visitorInfoList = new List<VisitorInfo>();
            List<TrackData> TrackDataList = new List<TrackData>();
            List<ChatRecordForHtml> ChatRecordForHtmlList = new List<ChatRecordForHtml>();
            htmlModel.AccessSourceList = new List<string>();

            // This starts at 3 rather than 0 and only goes up when ckViewAll is true. It is the
            // divisor for AvgWordsCount, so that average is computed as WordsCount / (3 + number
            // of counted access pages).
            int totalStartAcccesstimes = 3;
            int noKeywordAccessCount = 0;
            int keywordAccessCount = 0;
            int enterSiteAccessCount = 0;
            int AcceptNum = 0;
            int NoAcceptNum = 0;
            int ValidAcceptNum = 0;
            int InvalidAcceptNum = 0;
            int TotalBusinessConsultationChatCount = 0;
            int MyStartDialogCount = 0;
            int WordsCount = 0;
            int MaxWordsCount = 0;
            int MinWordsCount = 0;
            int HaveWordsDialogCount = 0;
            int VisitorStartDialogCount = 0;
            int MyEndDialogCount = 0;
            int DialogCount = 0;
            int TotalCpv = 0;
            int MaxCpv = 0;
            int MinCpv = 0;
            try
            {
                //先判断是否有权观看所有访客
                var ckViewAll = swtItem.IsAdmin || !CsSwtPool.CheckPurview(swtItem, EnumOperatorPurview.k27) ? true : false;
                // The date column fdate is compared with the cid argument, so cid acts as the
                // lower bound on dialog date. distinct gives each visitor id once, even when the
                // visitor has several dialog rows.
                string strSqlTable = "select distinct fvisitorid from dialog_info where fdate>=@cid";
                // The SQLite file path is the account's SwtId folder joined with StrMaxFid. Every
                // query below reads from this same file.
                string strMaxFid = Path.Combine(Convert.ToString(swtItem.SwtId), swtItem.SwtLoginResult.StrMaxFid);
                var visitorIds = SqlLiteUtil.GetList<V_visitors>(strMaxFid, strSqlTable, new DynamicParameters(new { cid })).Select(l => l.fvisitorid).ToList();
                foreach (var visitorid in visitorIds)
                {
                    // One chat record is built per visitor id, not per dialog row. It is filled
                    // from message_log after the dialog loop.
                    ChatRecordForHtml chat = new ChatRecordForHtml();
                    var visitorStr = visitorid.ToString();
                    var sql = "select * from dialog_info where fvisitorid=@fvisitorid";
                    var visitors = SqlLiteUtil.GetList<V_visitors>(strMaxFid, sql, new DynamicParameters(new { fvisitorid = visitorStr }));
                    foreach (var visitor in visitors)
                    {
                        var sql1 = "select * from wt_track where fvisitorid=@fvisitorid order by fid asc";
                        // The track query filters only by visitor id, so every dialog row of the
                        // same visitor reads the same page list. Its counters are therefore added
                        // once per dialog row.
                        iplist = SqlLiteUtil.GetList<TrackInfo>(strMaxFid, sql1, new DynamicParameters(new { fvisitorid = visitorid.ToString() }));
                        #region 访客信息表格

                        try
                        {
                            VisitorInfo visitInfo = new VisitorInfo();
                            // The accept time is stored as a "G" formatted string in the current
                            // culture. It is parsed back with Convert.ToDateTime when the list is
                            // sorted at the end.
                            visitInfo.Acceptdatetime = Convert.ToDateTime(visitor.acceptime).ToString("G");
                            visitInfo.Addvisitorid = visitor.fvisitorid;
                            var chatkind = Convert.ToInt32(visitor.chatkind);
                            var cultureName = Convert.ToString(visitor.cultureinfo);
                            try
                            {
                                CultureInfo cultureInfonew = new CultureInfo(cultureName.Trim());
                                cultureName = cultureInfonew.EnglishName;
                            }
                            catch (Exception ex)
                            {
                                // An invalid or empty culture name throws from the CultureInfo
                                // constructor. That is logged under "localization", and the raw
                                // name stays in cultureName.
                                ErrorLog.AddErrorLog(ex, "localization");
                            }
                            if (!string.IsNullOrEmpty(visitor.fromurl))
                            {
                                visitInfo.Fromurl = visitor.fromurl;
                            }
                            //来自国家
                            var getFromLocationAddr = "";
                            var pdz = "";
                            if (!string.IsNullOrEmpty(visitor.fclientip))
                            {
                                // The lowercased culture string goes to the IP lookup and is also
                                // appended as the last segment of the location path.
                                var iplocationValue = Convert.ToString(visitor.cultureinfo).ToLower();
                                var ipqueryres = (PLocation_json_input)LocationIPHelper.GetLocationByIP(visitor.fclientip, iplocationValue, swtItem);
                                if (ipqueryres != null)
                                {
                                    // This gives a path such as
                                    // "Asia>CountryX>ProvinceY>CityZ>DistrictW>en-us". pdz keeps
                                    // only the country for GetSessionInfoForInfoHtml.
                                    getFromLocationAddr = ipqueryres.Continent + ">" + ipqueryres.Country + ">" + ipqueryres.Provinc + ">" + ipqueryres.City + ">" + ipqueryres.District + ">" + iplocationValue;
                                    pdz = ipqueryres.Country;
                                }
                            }

                            // visitInfo is passed by ref, so this helper can fill or replace
                            // fields before the checks below set the remaining ones.
                            GetSessionInfoForInfoHtml(visitor, getFromLocationAddr, pdz, ref visitInfo, swtItem);

                            int startkind = Convert.ToInt32(visitor.startkind);
                            int endkind = Convert.ToInt32(visitor.endkind);
                            var vip = Convert.ToString(visitor.VipName);
                            visitInfo.Title = visitor.title;
                            if (chatkind > 0)
                            {
                                visitInfo.Chatkind = chatkind.Chatkind2String();
                            }
                            if (startkind > 0)
                            {
                                visitInfo.Startkind = startkind.Startkind2String();
                            }
                            if (endkind > 0)
                            {
                                visitInfo.Endkind = endkind.Endkind2String();
                            }
                            if (!string.IsNullOrEmpty(visitor.fvisitorname))
                            {
                                visitInfo.Fvisitorname = visitor.fvisitorname;
                            }
                            if (!string.IsNullOrEmpty(vip))
                            {
                                visitInfo.Vipname = UrlDeCode(vip, visitor.keywordCode, swtItem);
                            }
                            if (!string.IsNullOrEmpty(visitor.ftoptype))
                            {
                                visitInfo.Ftoptype = visitor.ftoptype;
                            }
                            // When a robot name is present, it overwrites the ftoptype set just
                            // above.
                            if (!string.IsNullOrEmpty(visitor.robotName))
                            {
                                visitInfo.Ftoptype = visitor.robotName;
                            }
                            if (!string.IsNullOrEmpty(visitor.fkeyword))
                            {
                                // The keyword is decoded twice: first by UrlDeCode using the row's
                                // keywordCode, then by StringPlus.UrlDecodeString.
                                string strKeyword = visitor.fkeyword;
                                if (!string.IsNullOrEmpty(strKeyword))
                                    strKeyword = UrlDeCode(strKeyword, visitor.keywordCode, swtItem);
                                visitInfo.Fkeyword = StringPlus.UrlDecodeString(strKeyword);
                            }
                            if (!string.IsNullOrEmpty(visitor.ftalktype))
                            {
                                visitInfo.Ftalktype = visitor.ftalktype;
                            }
                            if (!string.IsNullOrEmpty(visitor.ftargenturl))
                            {
                                visitInfo.Ftargenturl = visitor.ftargenturl;
                            }
                            if (!string.IsNullOrEmpty(visitor.ip_city))
                            {
                                visitInfo.Ip_city = visitor.ip_city;
                            }

                            visitorInfoList.Add(visitInfo);
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "System_His_GetVisitorInfo");
                        }
                        #endregion

                        #region 添加轨迹数据
                        var totalCount = 0;
                        try
                        {
                            var operatorinfo = string.Empty;
                            // Each track row adds one to TotalCpv. It is then put in one of three
                            // groups: search keyword access (1), site entry with a keyword (2), or
                            // neither (0). chatImage is set on every pass, so each row's group
                            // depends only on that row.
                            foreach (var iitem in iplist)
                            {
                                TotalCpv++;
                                if (string.IsNullOrWhiteSpace(iitem.operatorinfo))
                                    operatorinfo = "";
                                else
                                    operatorinfo = iitem.operatorinfo;
                                var keyword = iitem.fkeyword;
                                // Group 1 needs a non-empty operatorinfo other than "进入网站" and a
                                // non-empty keyword other than "direct". For example, operatorinfo
                                // "进入网站" with keyword "direct" fails here and matches the else-if
                                // branch, so it counts as group 2.
                                if (!string.IsNullOrEmpty(operatorinfo) && !string.Equals(operatorinfo, "进入网站")
                                    && !string.IsNullOrEmpty(keyword) && !string.Equals(keyword, "direct"))
                                {
                                    chatImage = 1;
                                    if (ckViewAll)
                                    {
                                        totalStartAcccesstimes++;
                                        htmlModel.AccessInfoList.Add(iitem);
                                    }
                                }
                                else if (!string.IsNullOrEmpty(keyword) && string.Equals(operatorinfo, "进入网站"))
                                {
                                    chatImage = 2;
                                    if (ckViewAll)
                                    {
                                        totalStartAcccesstimes++;
                                    }
                                }
                                else
                                {
                                    chatImage = 0;
                                }

                                if (chatImage == 0)
                                    noKeywordAccessCount++;
                                else if (chatImage == 1)
                                    keywordAccessCount++;
                                else if (chatImage == 2)
                                    enterSiteAccessCount++;
                            }

                            // .Value throws if one of these columns is null. The catch then logs
                            // the error and skips all dialog counters for this row. The track
                            // counters above have already been added.
                            int startkindValue = visitor.startkind.Value;
                            int chatkindValue = visitor.chatkind.Value;
                            int endkindValue = visitor.endkind.Value;
                            DialogCount++;
                            totalCount = Convert.ToInt32(visitor.cpv);
                            MaxCpv = Math.Max(MaxCpv, totalCount);
                            // Because 0 means unset, a dialog with cpv 0 never stays the minimum.
                            // For cpv values 0, 4, 2, MinCpv goes 0, 4, 2.
                            if (MinCpv == 0)
                                MinCpv = totalCount;
                            else
                                MinCpv = Math.Min(MinCpv, totalCount);
                            if (startkindValue == 2)
                                VisitorStartDialogCount++;
                            if (endkindValue == 1)
                                MyEndDialogCount++;
                            if (startkindValue == 1)
                                MyStartDialogCount++;
                            // chatkind 1 counts as not accepted. Values 5 to 7 are sorted by
                            // GetChatLevel into valid, invalid or business consultation, depending
                            // on the visitor and operator word counts. Any other chatkind counts
                            // as a plain accept. A GetChatLevel result other than 5, 6 or 7 is not
                            // counted anywhere.
                            if (chatkindValue == 1)
                            {
                                NoAcceptNum++;
                            }
                            else if (chatkindValue >= 5 && chatkindValue <= 7)
                            {
                                int visitorWords = Convert.ToInt32(visitor.wordscount);
                                int operatorWords = Convert.ToInt32(visitor.owordscount);
                                int chatLevel = GetChatLevel(chatkindValue, visitorWords, operatorWords, swtItem);
                                if (chatLevel == 5)
                                    ValidAcceptNum++;
                                else if (chatLevel == 6)
                                    InvalidAcceptNum++;
                                else if (chatLevel == 7)
                                    TotalBusinessConsultationChatCount++;
                            }
                            else
                            {
                                AcceptNum++;
                            }
                            totalCount = Convert.ToInt32(visitor.wordscount);
                            WordsCount += totalCount;
                            MaxWordsCount = Math.Max(MaxWordsCount, totalCount);
                            // The same 0-as-unset rule as MinCpv applies: a dialog with no words
                            // does not hold the minimum once a later dialog has words.
                            if (MinWordsCount == 0)
                                MinWordsCount = totalCount;
                            else
                                MinWordsCount = Math.Min(MinWordsCount, totalCount);
                            if (totalCount > 0)
                                HaveWordsDialogCount++;
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "System_GetVisitorInfo");
                        }

                        try
                        {
                            TrackData TrackData = new TrackData();
                            // newLastTime holds the previous page's visit time. PageModelHandle
                            // therefore gets each page's time together with the time of the page
                            // before it, and DateTime.MinValue for the first page.
                            DateTime lasttimeDate = DateTime.MinValue;
                            DateTime newLastTime = DateTime.MinValue;
                            foreach (var page in iplist)
                            {
                                lasttimeDate = Convert.ToDateTime(page.fvisittime);
                                TrackData = (TrackData)PageModelHandle(page, lasttimeDate, newLastTime, swtItem);
                                TrackDataList.Add(TrackData);
                                newLastTime = lasttimeDate;
                            }
                            // The whole accumulated list, including tracks from earlier visitors,
                            // is sorted again after each dialog row. Entries with a null LastTime
                            // are treated as DateTime.MinValue, so they come first.
                            TrackDataList = TrackDataList.OrderBy(l => l.LastTime == null ? DateTime.MinValue : Convert.ToDateTime(l.LastTime)).ToList();
                        }
                        catch (Exception exp)
                        {
                            ErrorLog.AddErrorLog(exp, "visitorInfoList");
                        }
                        #endregion
                    }

                    #region 添加聊天内容
                    // The messages are matched by flogfid against the visitor id and read in date
                    // order. That order sets firstTime and the nickname sequence in fullLog.
                    string strSelSql = "select * from message_log where flogfid=@flogfid Order by fdate ";
                    var chatList = SqlLiteUtil.GetList<ChatRecord>(strMaxFid, strSelSql, new DynamicParameters(new { flogfid = visitorStr }));
                    DateTime firstTime = DateTime.MinValue;
                    int records = 0;
                    string fullLog = ">";
                    bool isRobot = false;
                    string robotFlag = string.Empty;
                    string robotName = string.Empty;
                    try
                    {
                        foreach (var item in chatList)
                        {
                            // firstTime is taken from the first message, even one with empty
                            // content that is then skipped. With no messages at all, CreateTime is
                            // DateTime.MinValue formatted as "G".
                            if (firstTime == DateTime.MinValue)
                            {
                                firstTime = item.fdate;
                            }
                            if (string.IsNullOrEmpty(item.fcontent))
                                continue;

                            robotFlag = item.isrobot == null ? "" : Convert.ToString(item.isrobot);
                            robotName = item.robotName == null ? "" : Convert.ToString(item.robotName);
                            // A message is marked as robot if either the isrobot flag or the robot
                            // name is non-empty. This is worked out again for each message.
                            isRobot = !string.IsNullOrEmpty(robotFlag) || !string.IsNullOrEmpty(robotName);
                            var toUrl = Convert.ToString(item.toUrl);
                            // Only the first non-empty ToUrl and KeywordCode are kept for the
                            // chat. Later messages do not overwrite them.
                            if (string.IsNullOrEmpty(chat.ToUrl))
                            {
                                chat.ToUrl = toUrl;
                            }
                            if (string.IsNullOrEmpty(chat.KeywordCode))
                            {
                                chat.KeywordCode = item.keywordCode.ToString("G");
                            }
                            fullLog = fullLog + Convert.ToString(item.fnickname) + ">";
                            records++;

                            var logIndex = Convert.ToString(item.flogindex);
                            // The HTML is stripped from the nickname and content before they are
                            // stored. The assistant name is only URL-decoded with the message's
                            // keyword code when it is non-null.
                            var fromName = SecurityHelper.RemoveHTML(Convert.ToString(item.fnickname));
                            var wxmsg = SecurityHelper.RemoveHTML(Convert.ToString(item.fcontent));
                            var assistman = Convert.ToString(item.assistman);
                            if (item.assistman != null)
                            {
                                assistman = UrlDeCode(Convert.ToString(item.assistman), item.keywordCode.ToString(), swtItem);
                            }

                            ChatRecordContent ChatRecord = new ChatRecordContent();
                            ChatRecord.IsVisitor = item.IsVisitor;
                            ChatRecord.Index = Convert.ToInt32(logIndex);
                            ChatRecord.Content = wxmsg;
                            ChatRecord.Operator = fromName;
                            ChatRecord.AssistMan = assistman;
                            ChatRecord.IsRobot = isRobot;
                            chat.ChatRecordList.Add(ChatRecord);
                        }

                        chat.CreateTime = firstTime.ToString("G");
                        // The chat is added even when it has no messages with content, so the list
                        // holds one entry per visitor id.
                        ChatRecordForHtmlList.Add(chat);

                        if (records > 0)
                        {
                            // When the operator is not an admin, has purview k16, and never
                            // appears as a sender nickname in this chat, the chat is marked with
                            // ChatTo set to k2.
                            if (!swtItem.IsAdmin && CsSwtPool.CheckPurview(swtItem, EnumOperatorPurview.k16)
                                && fullLog.IndexOf(">" + swtItem.SwtLoginResult.UserName + ">", StringComparison.OrdinalIgnoreCase) == -1)
                            {
                                chat.ChatTo = (int)EnumLevelSource.k2;
                            }
                        }
                        // This sorts newest first by CreateTime parsed back from its "G" string,
                        // again across all chats gathered so far.
                        ChatRecordForHtmlList = ChatRecordForHtmlList.OrderByDescending(l => Convert.ToDateTime(l.CreateTime)).ToList();
                    }
                    catch (Exception exp)
                    {
                        ErrorLog.AddErrorLog(exp, "visitorHistoryMessages");
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetHisData");
            }
            //最近的放前面
            visitorInfoList = visitorInfoList.OrderByDescending(l => Convert.ToDateTime(l.Acceptdatetime)).ToList();

            htmlModel.NoKeywordAccessCount = noKeywordAccessCount;
            htmlModel.KeywordAccessCount = keywordAccessCount;
            htmlModel.EnterSiteAccessCount = enterSiteAccessCount;
            htmlModel.AcceptNum = AcceptNum;
            htmlModel.NoAcceptNum = NoAcceptNum;
            htmlModel.ValidAcceptNum = ValidAcceptNum;
            htmlModel.InvalidAcceptNum = InvalidAcceptNum;
            htmlModel.TotalBusinessConsultationChatCount = TotalBusinessConsultationChatCount;
            htmlModel.MyStartDialogCount = MyStartDialogCount;
            htmlModel.WordsCount = WordsCount;
            // The division is an integer division done before Math.Round. For example, WordsCount
            // 10 with totalStartAcccesstimes 4 gives 10/4 = 2, and the result is 2.0.
            htmlModel.AvgWordsCount = Convert.ToDouble(Math.Round(Convert.ToDouble(totalStartAcccesstimes == 0 ? 0 : WordsCount / totalStartAcccesstimes)).ToString());
            htmlModel.MaxWordsCount = MaxWordsCount;
            htmlModel.MinWordsCount = MinWordsCount;
            htmlModel.HaveWordsDialogCount = HaveWordsDialogCount;
            htmlModel.VisitorStartDialogCount = VisitorStartDialogCount;
            htmlModel.MyEndDialogCount = MyEndDialogCount;
            htmlModel.DialogCount = DialogCount;
            htmlModel.TotalCpv = TotalCpv;
            // TotalCpv counts track rows and DialogCount counts dialog rows, again with integer
            // division. For example, 7 track rows over 2 dialogs gives an average of 3.
            htmlModel.AvgCpv = Convert.ToDouble(Math.Round(Convert.ToDouble(DialogCount == 0 ? 0 : TotalCpv / DialogCount)).ToString());
            htmlModel.MaxCpv = MaxCpv;
            htmlModel.MinCpv = MinCpv;

            data.HtmlModel = htmlModel;
            data.VisitorInfoList = visitorInfoList;
            data.TrackDataList = TrackDataList;
            // ChartModel holds the chat records sorted newest first, one per visitor id.
            data.ChartModel = ChatRecordForHtmlList;
            return data;
        }
    }
}
