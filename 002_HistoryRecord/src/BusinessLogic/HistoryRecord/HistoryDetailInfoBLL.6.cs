/*
 * Builds the detail-analysis payload for a list of conversation record ids. For each id it decodes
 * a table name and loads its visitor rows. For each visitor it loads that table's page track,
 * turns the visitor fields into session info, and tallies source, invitation, chat-quality, word
 * and page counters. It also converts the track into timed entries. It then loads the dialogue
 * rows into one chat model per id. All counters and lists live outside the id loop, so the result
 * aggregates the whole idList. Any exception ends the loop and is logged, and whatever was
 * gathered up to that point is still packed into the returned object.
 */
using HistoryDetailSystemsAnalysis = HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using HistoryRecord.Common;
using HistoryRecord.Model;
using HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using HistoryRecord.Model.SqliteModel;
using HistoryRecord.Model.SqliteModel.Chart;
using Net.HtmlUI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Dapper;
using System.Web;
using System.Windows.Forms;
using System.Globalization;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    public partial class HistoryDetailInfoBLL : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// 根据对话记录ID列表获得详细分析数据
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        async public Task<HistoryDetailSystemsAnalysis.DetailedInformationDataListForHtml> GetDetailInfoForInfoHtml(List<int> idList)
        {
            Stopwatch watch = new System.Diagnostics.Stopwatch();
            watch.Start();
            HistoryDetailSystemsAnalysis.DetailedInformationDataListForHtml InformationData = new HistoryDetailSystemsAnalysis.DetailedInformationDataListForHtml();
            List<HistoryDetailSystemsAnalysis.TrackInfo> trackList = new List<HistoryDetailSystemsAnalysis.TrackInfo>();
            // Reassigned on every track row in all three branches below (1 = search engine, 2 =
            // not-detected marker, 0 = anything else), so it never carries a value over from an
            // earlier row.
            int searchengines = 0;
            HtmlModelForSystem htmlData = new HtmlModelForSystem(); //html数据
            List<HistoryDetailSystemsAnalysis.VisitorInfo> VisitorInfoList = new List<HistoryDetailSystemsAnalysis.VisitorInfo>(); //重新访问的信息
            List<HistoryDetailSystemsAnalysis.TrackData> TrackDataList = new List<HistoryDetailSystemsAnalysis.TrackData>(); //轨迹信息
            List<HistoryDetailSystemsAnalysis.ChatRecordForHtml> ChartModel = new List<HistoryDetailSystemsAnalysis.ChatRecordForHtml>(); //分析图表
            List<HistoryDetailSystemsAnalysis.BaiduQualityDetailData> BaiduQualityDataModel = new List<HistoryDetailSystemsAnalysis.BaiduQualityDetailData>(); //百度数据返回的

            htmlData.AccessSourceList = new List<string>();


            int visit_sigle = 3;

            int ef1 = 0;
            int ef2 = 0;
            int ef3 = 0;
            int ef4 = 0;

            int invatationright = 0;
            int invatationleft = 0;

            int chat_effectOne = 0;
            int chat_effectTwo = 0;
            int chat_effectThree = 0;
            int chat_effectFour = 0;
            int intPerson_client = 0;

            int chat_wordsCount = 0;
            int chat_largeWords = 0;
            int chat_smallWords = 0;
            int chat_sentCount = 0;

            int visit_accumulativeTime = 0;
            int visit_accumulativePageTime = 0;
            int visit_largePages = 0;
            int visit_smallPages = 0;

            int intWordCount = 0;

            // Every inner catch rethrows, so this outer catch is the only place errors stop; the
            // first failure skips the remaining ids but the counters and lists built so far are
            // still returned.
            try
            {
                foreach (int id in idList)
                {
                    HistoryDetailSystemsAnalysis.ChatRecordForHtml chatModel = new HistoryDetailSystemsAnalysis.ChatRecordForHtml();
                    // The decoded text is appended to Constant.GetVtablename, and the result is
                    // passed as the query for the visitor rows of this record.
                    string idStr = this.BLLDecode(id);
                    string tagetForm = Constant.GetVtablename + idStr;

                    List<V_visitors> idKey = await proxyRecordList.GetList<V_visitors>(CommonEnum.SWTDBType.历史记录, tagetForm, new DynamicParameters());
                    foreach (V_visitors l in idKey)
                    {
                        // This track query names its table by the raw id's decimal text and orders
                        // rows by vtime, so later per-row steps see pages in visit order.
                        string trackSql = "select vtime,searchkey,refer,url,ipfrom1 from " + id.ToString() + " order by vtime";
                        // Reassigned per visitor row, so both loops below work only on the track
                        // loaded for the current visitor.
                        trackList = await proxyRecordList.GetList<HistoryDetailSystemsAnalysis.TrackInfo>(CommonEnum.SWTDBType.历史记录, trackSql, new DynamicParameters());

                        try
                        {
                            //会话信息
                            HistoryDetailSystemsAnalysis.VisitorInfo sessionInfo = new HistoryDetailSystemsAnalysis.VisitorInfo();
                            sessionInfo.time = CheckData.DateTime_ToString(CheckData.Check_DateTime(l.vtime), "yyyy/M/d HH:mm:ss");
                            sessionInfo.Operator = l.Operator;
                            int chatkind = CheckData.Check_Int(l.chatkind);
                            string lngText = l.lng.ToString();
                            try
                            {
                                CultureInfo lngTmp = new CultureInfo(PublicClass.CheckLngFromKey(lngText));
                                lngText = lngTmp.DisplayName;
                            }
                            catch (Exception ex)
                            {
                                Logger.debug(ex);
                            }

                            if (!string.IsNullOrEmpty(l.explain))
                                sessionInfo.explain = l.explain;
                            string ipLocationFirst = "";
                            string ipLocationSecend = "";
                            if (!string.IsNullOrEmpty(l.ip))
                            {
                                string lng = PublicClass.CheckLngKey(l.lng);
                                IPLocation ipLocation = PublicClass.SearchIPLocation(l.ip, lng);
                                if (ipLocation != null)
                                {
                                    // Comma-joined location fields followed by the language key;
                                    // it stays empty when the visitor has no ip or the lookup
                                    // returns null, and GetSessionInfoForInfoHtml receives it in
                                    // that state.
                                    ipLocationFirst = ipLocation.IPFrom1 + "," + ipLocation.IPFrom2 + "," + ipLocation.IP3 + "," + ipLocation.IP4 + "," + ipLocation.ID + "," + lng;
                                    ipLocationSecend = ipLocation.IPFrom2;
                                }
                            }
                            //SearchIPLocation地址赋值
                            GetSessionInfoForInfoHtml(l, ipLocationFirst, ipLocationSecend, ref sessionInfo);

                            int startkind = CheckData.Check_Int(l.startkind);
                            int endkind = CheckData.Check_Int(l.endkind);
                            string cname = l.cname.ToString();

                            sessionInfo.cid = l.cid;
                            if (chatkind > 0)
                                sessionInfo.chatkind = PublicClass.ChatkindToText(chatkind);
                            if (startkind > 0)
                                sessionInfo.startkind = PublicClass.StartkindToString(startkind);
                            if (endkind > 0)
                                sessionInfo.endkind = PublicClass.EndkindToString(endkind);
                            if (!string.IsNullOrEmpty(l.pingjia))
                                sessionInfo.pingjia = l.pingjia;
                            if (!string.IsNullOrEmpty(cname))
                                sessionInfo.cname = PublicClass.HidePhoneNumberForVisitorName(cname, l.endtime.ToString(), l.sid);
                            if (!string.IsNullOrEmpty(l.username))
                                sessionInfo.username = l.username;
                            // When both are present, usernote overwrites the username set just
                            // above.
                            if (!string.IsNullOrEmpty(l.usernote))
                                sessionInfo.username = l.usernote;
                            if (!string.IsNullOrEmpty(l.adminnote))
                            {
                                string adminnote_temp = l.adminnote;
                                // The note is masked the same way as the visitor name before
                                // ConvertToLi formats it for the page.
                                if (!string.IsNullOrEmpty(adminnote_temp))
                                    adminnote_temp = PublicClass.HidePhoneNumberForVisitorName(adminnote_temp, l.endtime, l.sid);
                                sessionInfo.adminnote = CheckData.ConvertToLi(adminnote_temp);
                            }
                            if (!string.IsNullOrEmpty(l.colornames))
                                sessionInfo.colornames = l.colornames;
                            if (!string.IsNullOrEmpty(l.ipv6))
                                sessionInfo.ipv6 = l.ipv6;
                            VisitorInfoList.Add(sessionInfo);

                        }
                        catch (Exception e1)
                        {
                            // Rethrown unchanged so the outer catch logs it and stops processing
                            // the remaining ids.
                            throw;
                        }


                        int cpv;
                        try
                        {
                            string lastSearch = string.Empty;
                            foreach (HistoryDetailSystemsAnalysis.TrackInfo trackWay in trackList)
                            {
                                // Counts every track row of every visitor; with
                                // visit_accumulativeTime it later yields the average pages per
                                // visit.
                                visit_accumulativePageTime++;
                                if (string.IsNullOrWhiteSpace(trackWay.searchkey))
                                    lastSearch = "";
                                else
                                    lastSearch = trackWay.searchkey;
                                string refer = trackWay.refer;
                                // A row counts as a search-engine arrival only when it has a
                                // search key that is not the not-detected marker and a referrer
                                // that is not the direct-visit text; e.g. searchkey "shoes" with a
                                // referrer URL gives 1, which increments ef2
                                // (Source_SearchEngines).
                                if (!string.IsNullOrEmpty(lastSearch) && !lastSearch.Equals("雷达未检测到") && !string.IsNullOrEmpty(refer) && !refer.Equals("直接访问"))
                                {
                                    if (!string.IsNullOrEmpty(refer))
                                    {
                                        searchengines = 1;
                                        if (cannView)
                                        {
                                            visit_sigle++;
                                            // Only when cannView is set are such rows bumped into
                                            // visit_sigle and kept in AccessInfoList.
                                            htmlData.AccessInfoList.Add(trackWay);
                                        }
                                    }

                                }
                                else if (!string.IsNullOrEmpty(refer) && lastSearch.ToString().Equals("雷达未检测到"))
                                {
                                    // A referrer combined with the not-detected marker as search
                                    // key gives 2, which increments ef3
                                    // (Source_ExternalLinksEnter).
                                    searchengines = 2;
                                    if (cannView)
                                    {
                                        visit_sigle++;
                                    }
                                }
                                else
                                {
                                    // Every other row gives 0, which increments ef1 (Source_Url).
                                    searchengines = 0;
                                }

                                // 来源
                                if (searchengines == 0)
                                    ef1++;
                                else if (searchengines == 1)
                                    ef2++;
                                else if (searchengines == 2)
                                    ef3++;
                            }
                            int visitotherstate = (int)l.startkind;
                            int chatstate = (int)l.chatkind;
                            int visitstate = (int)l.endkind;
                            // Incremented once per visitor row, not per track row, so it counts
                            // visits.
                            visit_accumulativeTime++;//记录访问总次数
                            cpv = CheckData.Check_Int(l.cpv);
                            visit_largePages = Math.Max(visit_largePages, cpv);
                            // A minimum of zero is treated as unset, so the next cpv replaces it;
                            // e.g. cpv values 4, 2, 7 give a minimum of 4, then 2, then 2 and a
                            // maximum of 7.
                            if (visit_smallPages == 0)
                                visit_smallPages = cpv;
                            else
                                visit_smallPages = Math.Min(visit_smallPages, cpv);//判断最少最多，其中我们可以判定小于零的情况
                            //邀请接受状态
                            if (visitotherstate == 2)
                                invatationright++;
                            //邀请拒绝状态
                            if (visitstate == 1)
                                invatationleft++;
                            //是否说过话
                            if (visitotherstate == 1)
                                ef4++;
                            // chatkind 1 counts as invalid chat; 5 to 7 are graded by
                            // GetChatkindToInt from both word counts; any other value counts as no
                            // chat. A grade outside 5, 6 and 7 is counted in no bucket.
                            if (chatstate == 1)
                            {
                                chat_effectOne++;//无效聊天
                            }
                            else if (chatstate >= 5 && chatstate <= 7)
                            {
                                int wordcount = CheckData.Check_Int(l.wordscount);
                                int owordcount = CheckData.Check_Int(l.owordscount);
                                int chatnumber = PublicClass.GetChatkindToInt(chatstate, wordcount, owordcount);//得到聊天分类
                                if (chatnumber == 5)
                                {
                                    chat_effectThree++;//正常聊天
                                }
                                else if (chatnumber == 6)
                                {
                                    chat_effectFour++;//优质聊天
                                }
                                else if (chatnumber == 7)
                                {
                                    intPerson_client++;//非常优质
                                }
                            }
                            else
                            {
                                chat_effectTwo++;//未聊天
                            }

                            // wordscount is summed over all visitors; chat_sentCount counts only
                            // visitors whose count is above zero.
                            intWordCount = CheckData.Check_Int(l.wordscount);
                            chat_wordsCount += intWordCount;
                            chat_largeWords = Math.Max(chat_largeWords, intWordCount);
                            chat_smallWords = Math.Min(chat_smallWords, intWordCount);
                            if (intWordCount > 0)
                            {
                                chat_sentCount++;
                            }
                        }
                        catch (Exception e1)
                        {
                            throw;
                        }
                        //转换成明细用的轨迹数据
                        try
                        {
                            HistoryDetailSystemsAnalysis.TrackData trackData = new HistoryDetailSystemsAnalysis.TrackData();
                            string str_search = null;

                            StringBuilder sb = new StringBuilder();
                            // Starts at MinValue for each visitor, so the first track row of every
                            // visitor is compared against no earlier time; afterwards each row
                            // receives the previous row's time.
                            DateTime lastDate = DateTime.MinValue;
                            foreach (HistoryDetailSystemsAnalysis.TrackInfo trackWay in trackList)
                            {
                                if (!string.IsNullOrEmpty(trackWay.searchkey))
                                    str_search = trackWay.searchkey;
                                DateTime intvTime = CheckData.Check_DateTime(trackWay.vtime);
                                string searchk = trackWay.searchkey == null ? "" : trackWay.searchkey;

                                trackData = GetTrackDataForHtml(trackWay, intvTime, lastDate);
                                // TrackDataList is not reset per visitor or per id, so it
                                // accumulates the tracks of every visitor processed.
                                TrackDataList.Add(trackData);
                                lastDate = intvTime;
                            }

                            // Entries without a first time take their own vTime, so the sort below
                            // can parse a value for every entry.
                            TrackDataList = TrackDataList.Select((t) =>
                            {
                                if (t.frist == null)
                                    t.frist = t.vTime;
                                return t;
                            }).ToList();
                            // Re-sorted ascending by first time after each visitor, so entries
                            // from different visitors end up interleaved chronologically.
                            TrackDataList = TrackDataList.OrderBy((t) => t.frist == null ? DateTime.MinValue : DateTime.Parse(t.frist)).ToList();
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }

                    // Only rows of kind 0 or 1 are read, newest amendment first, and the owner
                    // column is aliased to Operator to match ChatRecord.
                    string dialogueSql = "select kind,amendtime,text,sid,`owner` as Operator,vtime,sessionid,endtime from " + idStr + " As l where kind=0 or kind=1  order by amendtime desc";
                    try
                    {
                        List<HistoryDetailSystemsAnalysis.ChatRecord> chatList = await proxyRecordList.GetList<HistoryDetailSystemsAnalysis.ChatRecord>(CommonEnum.SWTDBType.历史记录, dialogueSql, new DynamicParameters());

                        // Set from the first row in that descending order before the empty-text
                        // check, so it can come from a row that is later skipped; it becomes the
                        // chat model's ChatDate.
                        DateTime chatFirstDataTime = DateTime.MinValue;
                        string Sessionid = string.Empty;
                        string Guestname = string.Empty;
                        int currentcount = 0;
                        string woperators = ",";
                        bool offlinemsg = false;
                        string wsid = string.Empty;
                        string wcid = string.Empty;

                        foreach (var item in chatList)
                        {
                            //欢迎语00:00:00其实就是空，没必要处理

                            if (chatFirstDataTime == DateTime.MinValue)
                                chatFirstDataTime = item.Vtime;
                            //现在只有留言大于0的才出现访客信息
                            if (string.IsNullOrEmpty(item.Text))
                                continue;

                            // A row with neither wsid nor wcid is flagged as an offline message.
                            wsid = item.wsid == null ? "" : item.wsid;
                            wcid = item.wcid == null ? "" : item.wcid;
                            offlinemsg = string.IsNullOrEmpty(wsid) && string.IsNullOrEmpty(wcid) ? true : false;

                            Sessionid = item.Sessionid;
                            //维护一个访客的会话
                            if (string.IsNullOrEmpty(chatModel.Sessionid))
                            {
                                chatModel.Sessionid = Sessionid;
                            }
                            if (string.IsNullOrEmpty(chatModel.VisitorEndtime))
                            {
                                chatModel.VisitorEndtime = item.Endtime.ToString("yyyy/M/d HH:mm:ss");
                            }
                            Guestname = item.Sid.ToString();

                            // Builds a delimited list such as ",amy,bob," so the login check below
                            // matches whole names only; a login "bo" will not match ",bob,".
                            woperators += Convert.ToString(item.Operator) + ",";
                            currentcount++;
                            string kind = Convert.ToString(item.Kind);
                            string operatorContent = HttpUtility.UrlDecode(Convert.ToString(item.Operator));
                            string content = item.Text.ToString();
                            //由于历史类型解析的不开 所以才有解析之前判断含有html放置重复解析
                            if (content.Contains("<"))
                            {

                            }
                            else
                            {
                                // Text that already contains "<" is left as is; other text is
                                // URL-decoded once, so content is not decoded twice.
                                content = HttpUtility.UrlDecode(content);
                            }
                            //访客姓名用<>，防脚本攻击
                            string name = item.Cname == null ? item.Cname : item.Cname.ToString();
                            // A null customer name stays null; any other name is masked through
                            // HidePhoneNumberForVisitorName, using the row's end time and sid.
                            if (name != null)
                            {
                                name = item.Cname.ToString();
                                name = PublicClass.HidePhoneNumberForVisitorName(name, item.Endtime.ToString(), item.Sid);
                            }

                            HistoryDetailSystemsAnalysis.ChatRecordContent actModel = new HistoryDetailSystemsAnalysis.ChatRecordContent();
                            actModel.Amendtime = item.Amendtime;
                            actModel.Kind = CheckData.Check_Int(kind);
                            actModel.Text = content;
                            actModel.Operator = operatorContent;
                            actModel.Guestname = name;
                            actModel.OfflineMsg = offlinemsg;
                            chatModel.ChatRecordList.Add(actModel);//进本期对话的集合
                        }
                        // Added even when no row had text, in which case its ChatRecordList is
                        // empty and ChatDate is formatted from MinValue.
                        chatModel.ChatDate = CheckData.DateTime_ToString(chatFirstDataTime, Constant.FormatDay);
                        ChartModel.Add(chatModel);
                        //判断如果和登陆者不一样就标记
                        if (currentcount > 0)
                        {
                            // Applies only when rows with text were seen: if the viewer may not
                            // see others' chats and the login name is not among the operators, the
                            // chat is marked with VisitorType 2.
                            if (!PublicData.Instance.HistoryInitData.canViewOtherChat)
                            {
                                if (woperators.IndexOf("," + PublicData.Instance.HistoryInitData.loginname + ",", StringComparison.OrdinalIgnoreCase) == -1)
                                    chatModel.VisitorType = 2;
                            }
                        }
                        // Re-sorted newest first after each id, which relies on every ChatDate
                        // being parseable by DateTime.Parse.
                        ChartModel = ChartModel.OrderByDescending((l) => DateTime.Parse(l.ChatDate)).ToList();//逆序
                    }
                    catch (Exception e1)
                    {
                        throw;
                    }
                }
            }
            catch (Exception e1)
            {
                // Logged rather than rethrown, so the caller always receives a result object,
                // possibly partial.
                Logger.debug("数据分析报错 ", e1);
            }
            //返回值均做倒叙排列
            VisitorInfoList = VisitorInfoList.OrderByDescending((l) => DateTime.Parse(l.time)).ToList();
            htmlData.Source_Url = ef1;
            htmlData.Source_SearchEngines = ef2;
            htmlData.Source_ExternalLinksEnter = ef3;
            htmlData.ChatEffect_NoChat = chat_effectTwo;
            htmlData.ChatEffect_Invalid = chat_effectOne;
            htmlData.ChatEffect_Normal = chat_effectThree;
            htmlData.ChatEffect_Good = chat_effectFour;
            htmlData.ChatEffect_VeryGood = intPerson_client;
            htmlData.ChatStatistics_ActiveDialogue = ef4;
            htmlData.ChatStatistics_GuestSendInformation = chat_wordsCount;
            // The division happens in integers before the decimal conversion, so the floor has no
            // further effect; e.g. 20 words with visit_sigle 3 gives 6.
            htmlData.ChatStatistics_EveryConversation = Convert.ToInt32(Math.Floor(Convert.ToDecimal(visit_sigle == 0 ? 0 : chat_wordsCount / visit_sigle)));
            htmlData.ChatStatistics_SingleDialogue = chat_largeWords;
            htmlData.ChatStatistics_SmallDialogue = chat_smallWords;
            htmlData.ChatStatistics_SentInformation = chat_sentCount;
            htmlData.Invitation_AcceptInvitation = invatationright;
            htmlData.Invitation_RefusingInvitation = invatationleft;
            htmlData.Visit_AccumulativeTime = visit_accumulativeTime;
            htmlData.Visit_AccumulativePageTime = visit_accumulativePageTime;
            // Also integer division; e.g. 10 track rows over 3 visits gives 3 pages per visit, and
            // zero visits gives 0.
            htmlData.Visit_AverageEachTimePageTime = Convert.ToInt32(Math.Floor(Convert.ToDecimal(visit_accumulativeTime == 0 ? 0 : visit_accumulativePageTime / visit_accumulativeTime)));
            htmlData.Visit_LargePages = visit_largePages;
            htmlData.Visit_SmallPages = visit_smallPages;
            InformationData.HtmlDataForSystem = htmlData;
            InformationData.VisitorInfoList = VisitorInfoList;
            InformationData.trackDataList = TrackDataList;
            InformationData.ChartModel = ChartModel;
            // Nothing is added to this list before it is returned, so it is always empty.
            InformationData.baiduQualityDataList = BaiduQualityDataModel;
            watch.Stop();
            // The elapsed time is logged even when the loop ended early in the outer catch.
            Logger.AddDevLog(string.Format("计数 {0}若打印内容相同，该计数是否有效？", watch.ElapsedMilliseconds));
            return InformationData;
        }
    }
}
