/*
 * Builds the visit, track and chat history for one cid as a ModDetailedInformationDataListForHtml.
 * GetHisData reads lid values from a per-cid list table. For each lid it then reads the visit
 * rows, their track rows and the chat log from SQLite tables whose names are built from cid and
 * quoted by QuoteTableName. Visit rows become VisitorInfo entries, tracks become TrackData entries
 * and feed shared counters, and each lid yields one ChatRecordForHtml unless its chat step fails.
 * The counters live in locals across every lid and are copied into the HtmlModelForSystem only
 * after all queries have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Dapper;
using EllaTec.Codes.Common;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        #region 获取联络详情
        /// <summary>
        /// 获取联系详情
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModDetailedInformationDataListForHtml GetHisData(string cid, ModSwtPoolSyncItem swtItem)
        {
            var result = new ModDetailedInformationDataListForHtml();
            // Per-track class, reassigned for every track: 0 for no exchange, 1 for a text
            // exchange, 2 for a file message.
            int dbType = 0;
            // Starts at 3 and only ever grows, so the zero guard in the AvgCharacterNumber formula
            // never applies. The divisor is 3 plus the number of exchanged tracks counted for
            // privileged operators.
            int successClickCount = 3;

            var html = new HtmlModelForSystem();
            List<VisitorInfo> visitorInfoList = new List<VisitorInfo>();
            List<TrackData> trackDataList = new List<TrackData>();
            //聊天记录
            List<ChatRecordForHtml> chatModel = new List<ChatRecordForHtml>();
            html.AccessSourceList = new List<string>();

            // These counters accumulate across every lid and every visit row. None of them is
            // reset per visitor.
            int testClickCount = 0;
            int myClickCount = 0;
            int otherClickCount = 0;
            int orderCount = 0;
            int sellComplete = 0;
            int brandCount = 0;
            int brandCount2 = 0;
            int cishuCount = 0;
            int accessCount = 0;
            int noaccessCount = 0;
            int joinCount = 0;
            int MyWordsCount = 0;
            int maxWordsCount = 0;
            // Zero doubles as "not yet set", so a stored 0 is replaced by the next cpv rather than
            // kept as the minimum.
            int minWordsCount = 0;
            int workNum = 0;
            int otherSendWords = 0;
            int otherSendWordsNum = 0;
            int chatRecordCount = 0;
            int trackCount = 0;

            try
            {
                // True for administrators and for any operator lacking k27. Only then do exchanged
                // tracks raise successClickCount and get added to AccessInfoList.
                bool isSuperAdministrator = AuthHelper.IsAdministrator(swtItem) || !AuthHelper.HasBusinessFunction(swtItem, EnumOperatorPurview.k27);
                // The list table carries a trailing "s" that the detail table does not. cid is
                // part of an identifier, which cannot be a parameter, so it is quoted instead.
                string conStr = $"select * from {QuoteTableName("T_VisitInfo_" + cid + "s")}";
                // Selects the SQLite store from the credit and site. Every query below reads from
                // this same store.
                string vistId = SqlLiteUtil.GetSwtInfoTableName(swtItem.CreditCommon, swtItem.SwtLoginResult.Site);

                // Only the lid column is kept. A lid listed twice is processed twice and counted
                // twice.
                var Vistlsit = SqlLiteUtil.GetList<V_visitors>(vistId, conStr, new DynamicParameters()).Select(l => l.lid).ToList();
                foreach (var visitorid in Vistlsit)
                {
                    ChatRecordForHtml chatRecordForHtml = new ChatRecordForHtml();
                    string sql1 = $@"select * from {QuoteTableName("T_VisitInfo_" + cid)} where lid=@lid";

                    var visitors = SqlLiteUtil.GetList<V_visitors>(vistId, sql1, new DynamicParameters(new { lid = visitorid }));
                    foreach (var tt in visitors)
                    {
                        // Keyed by the outer lid, not by tt, so every visit row under one lid
                        // reads the same track rows again and adds them to the counters again.
                        // Only kinds 0 and 3 are read.
                        string tConnectStr = $@"select * from {QuoteTableName("T_Track_" + cid)} where visitorid=@visitorid and kind in (0,3)";
                        List<TrackInfo> dataList = SqlLiteUtil.GetList<TrackInfo>(vistId, tConnectStr, new DynamicParameters(new { visitorid = visitorid }));

                        // Each of the three try blocks logs and moves on. A failure while building
                        // the VisitorInfo therefore still lets the counters and the track list run
                        // for this row.
                        try
                        {
                            VisitorInfo info = new VisitorInfo();

                            // An unparsable starttime throws here, and this row then gets no
                            // VisitorInfo.
                            info.VisitorInfoDescription = Convert.ToDateTime(tt.starttime).ToString("yyyy/MM/dd HH:mm:ss:fff");
                            info.ComeinTimeStart = tt.comeintime;

                            int chatkind = NumUtil.GetInt(tt.chatkind);

                            string isocode = StringUtil.ConvertToString(tt.isocode);
                            // An isocode that CultureInfo rejects is logged here without
                            // abandoning the VisitorInfo.
                            try
                            {
                                var culture = new System.Globalization.CultureInfo(isocode);
                                isocode = culture.IetfLanguageTag;
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.AddErrorLog(ex, "VisitorDal.GetHisData class buildtrack");
                            }

                            if (!StringUtil.StringIsNullOrWhiteSpace(tt.visitorname))
                            {
                                info.VisitorName = tt.visitorname;
                            }

                            //ip地址,当前url 
                            string add = "";
                            string weburl = "";
                            if (!StringUtil.StringIsNullOrWhiteSpace(tt.ip))
                            {
                                string iso = StringUtil.ConvertToString(tt.isocode);
                                // The location lookup uses the raw isocode and runs only when an
                                // IP is present.
                                PLocation_json_input address = LocationUrlDal.Get_IP_LOCATION_json(tt.ip, iso, swtItem);
                                if (address != null)
                                {
                                    // String concatenation turns null parts into empty text, so
                                    // missing pieces leave runs of spaces. The area alone becomes
                                    // weburl.
                                    add = (address.country ?? "") + " " + address.area + " " + address.location + " " + address.editor + " " + address.ip + " " + iso + "";

                                    weburl = address.area;
                                }
                            }

                            // info is passed by ref before the assignments below. Those
                            // assignments run afterwards, so wherever they apply they take
                            // precedence.
                            GetSessionInfoForInfoHtml(tt, add, weburl, ref info, swtItem);

                            //会话类型
                            int startkind = NumUtil.GetInt(tt.startkind);
                            int endkind = NumUtil.GetInt(tt.endkind);

                            //pv来源
                            string refer = StringUtil.ConvertToString(tt.pv);

                            info.IP = StringUtil.ConvertToString(tt.ip);

                            // Kind fields are filled only for positive values, so 0 or an
                            // unparsable value leaves them unset.
                            if (chatkind > 0)
                            {
                                info.chatkind = NumUtil.ConvertToString(chatkind);
                            }

                            if (startkind > 0)
                            {
                                info.startkind = NumUtil.ConvertToString(startkind);
                            }

                            if (endkind > 0)
                            {
                                info.endkind = NumUtil.ConvertToString(endkind);
                            }

                            if (!StringUtil.StringIsNullOrWhiteSpace(StringUtil.ConvertToString(tt.groupname)))
                            {
                                info.Address = StringUtil.ConvertToString(tt.groupname);
                            }

                            if (!StringUtil.StringIsNullOrWhiteSpace(refer))
                            {
                                info.Refer = SwtLoginDal.RePlaceReferOldToNewSWT(refer, StringUtil.ConvertToString(tt.lid), swtItem);
                            }

                            if (!StringUtil.StringIsNullOrWhiteSpace(StringUtil.ConvertToString(tt.url)))
                            {
                                info.Url = StringUtil.ConvertToString(tt.url);
                            }

                            // When curl is non-blank it overwrites the url assigned just above.
                            if (!StringUtil.StringIsNullOrWhiteSpace(StringUtil.ConvertToString(tt.curl)))
                            {
                                info.Url = tt.curl;
                            }

                            if (!StringUtil.StringIsNullOrWhiteSpace(StringUtil.ConvertToString(tt.visitorkf)))
                            {
                                string visitorkf = StringUtil.ConvertToString(tt.visitorkf);
                                if (!StringUtil.StringIsNullOrWhiteSpace(visitorkf))
                                {
                                    visitorkf = SwtLoginDal.RePlaceReferOldToNewSWT(visitorkf, StringUtil.ConvertToString(tt.lid), swtItem);
                                }

                                // visitorkf is rewritten through RePlaceReferOldToNewSWT with the
                                // lid and only then URL-decoded.
                                info.AccessSlave = HttpUtility.UrlDecode(visitorkf);
                            }

                            if (!StringUtil.StringIsNullOrWhiteSpace(StringUtil.ConvertToString(tt.operatorid)))
                            {
                                info.AccessMaster = tt.operatorid;
                            }

                            if (!StringUtil.StringIsNullOrWhiteSpace(StringUtil.ConvertToString(tt.groupid)))
                            {
                                info.AccessGroup = tt.groupid;
                            }

                            if (!StringUtil.StringIsNullOrWhiteSpace(StringUtil.ConvertToString(tt.searchword)))
                            {
                                info.SearchWord = tt.searchword;
                            }

                            visitorInfoList.Add(info);
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "VisitorDal.GetHisData class buildtrack");
                        }

                        try
                        {
                            string chatinput = string.Empty;

                            foreach (TrackInfo info2 in dataList)
                            {
                                trackCount++;

                                if (string.IsNullOrEmpty(StringUtil.ConvertToString(info2.Chatinput)))
                                {
                                    chatinput = "";
                                }
                                else
                                {
                                    chatinput = StringUtil.ConvertToString(info2.Chatinput);
                                }

                                string chatmessage = StringUtil.ConvertToString(info2.Chatmessage);

                                // Example: chatinput "hello" with chatmessage "hi" gives 1. The
                                // file marker as chatinput with any non-blank message gives 2. A
                                // chatmessage of "?" or a blank chatinput gives 0.
                                if (!StringUtil.StringIsNullOrWhiteSpace(chatinput) && chatinput != "msgType\":\"file"
                                    && !StringUtil.StringIsNullOrWhiteSpace(chatmessage) && chatmessage != "?")
                                {
                                    dbType = 1;
                                    if (isSuperAdministrator)
                                    {
                                        successClickCount++;
                                        html.AccessInfoList.Add(info2);
                                    }
                                }
                                else if (!StringUtil.StringIsNullOrWhiteSpace(chatmessage) && StringUtil.ConvertToString(chatinput) == "msgType\":\"file")
                                {
                                    dbType = 2;
                                    if (isSuperAdministrator)
                                    {
                                        successClickCount++;
                                    }
                                }
                                else
                                {
                                    dbType = 0;
                                }

                                if (dbType == 0)
                                {
                                    noaccessCount++;
                                }
                                else if (dbType == 1)
                                {
                                    accessCount++;
                                }
                                else if (dbType == 2)
                                {
                                    joinCount++;
                                }
                            }

                            // .Value throws when the column is null, and the catch then skips the
                            // rest of this block for the row. trackCount and the access counters
                            // were already raised for its tracks.
                            int startkindValue = tt.startkind.Value;
                            int chatkindValue = tt.chatkind.Value;
                            int endkindValue = tt.endkind.Value;

                            // Counts visit rows that got past the .Value reads. This is the
                            // divisor of AvgOperatorWordCount.
                            chatRecordCount++;

                            int cpv = NumUtil.GetInt(tt.cpv);
                            maxWordsCount = NumUtil.GetMaxInt(maxWordsCount, cpv);
                            // Example: cpv values 5, 2, 8 give a max of 8. The min is first set to
                            // 5 and then taken through GetMinInt for 2 and 8.
                            if (minWordsCount == 0)
                            {
                                minWordsCount = cpv;
                            }
                            else
                            {
                                minWordsCount = NumUtil.GetMinInt(minWordsCount, cpv);
                            }

                            // startkind 2 feeds RetransferCount, startkind 1 feeds OrderCount and
                            // endkind 1 feeds ValidChatCount.
                            switch (startkindValue)
                            {
                                case 2: //转发咨询
                                    cishuCount = cishuCount + 1;
                                    break;

                            }

                            if (endkindValue == 1)
                            {
                                sellComplete = sellComplete + 1;
                            }

                            if (startkindValue == 1)
                            {
                                orderCount = orderCount + 1;
                            }

                            // chatkind 1 feeds ChatValue. Values 5 to 7 are reclassified by
                            // GetMychatkind from both word counts into test, visitor or operator
                            // sessions. Every other value, 0 included, feeds OtherTypeCount. Rows
                            // of kind 5 to 7 never reach OtherTypeCount, even when GetMychatkind
                            // returns some other value.
                            switch (chatkindValue)
                            {
                                case 1:
                                    brandCount = brandCount + 1;
                                    break;
                                case 5:
                                case 6:
                                case 7:
                                    {
                                        int wordsCount = NumUtil.GetInt(tt.wordscount);
                                        int owordsCount = NumUtil.GetInt(tt.owordscount);

                                        //访客点击
                                        int mychatkind = GetMychatkind(chatkindValue, wordsCount, owordsCount, swtItem);
                                        if (mychatkind == 5)
                                        {
                                            //测试会话量
                                            testClickCount = testClickCount + 1;
                                        }
                                        else if (mychatkind == 6)
                                        {
                                            //客户会话量
                                            myClickCount = myClickCount + 1;
                                        }
                                        else if (mychatkind == 7)
                                        {
                                            //客服会话量
                                            otherClickCount = otherClickCount + 1;
                                        }

                                    }
                                    break;
                                default:
                                    brandCount2 = brandCount2 + 1;
                                    break;
                            }

                            // Summed into VisitorChatLength, which is also the numerator of
                            // AvgCharacterNumber. workNum counts rows whose wordscount is
                            // positive.
                            int wordsCount2 = NumUtil.GetInt(tt.wordscount);
                            MyWordsCount += wordsCount2;

                            otherSendWords = NumUtil.GetMaxInt(otherSendWords, wordsCount2);
                            otherSendWordsNum = NumUtil.GetMinInt(otherSendWordsNum, wordsCount2);
                            if (wordsCount2 > 0) workNum++;
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "VisitorDal.GetHisData class buildtrack");
                        }

                        try
                        {
                            TrackData chatData = new TrackData();
                            // prevTime hands each track the previous track's time. The first track
                            // of every visit row gets MinValue.
                            DateTime prevTime = DateTime.MinValue;

                            foreach (TrackInfo info2 in dataList)
                            {
                                // An unparsable Comeintime throws and ends this row's track list
                                // early. Entries already added stay in the list.
                                DateTime hismsgtime = Convert.ToDateTime(info2.Comeintime);

                                //组装轨迹
                                chatData = ConvertTrackInfoToTrackData(info2, hismsgtime, prevTime, swtItem);
                                trackDataList.Add(chatData);

                                prevTime = hismsgtime;
                            }

                            // The whole accumulated list is re-sorted after each visit row. A null
                            // Viewtime sorts first as MinValue, and OrderBy is stable, so equal
                            // times keep their insertion order.
                            trackDataList = trackDataList.OrderBy((TrackData l) => {
                                DateTime? nullable2 = l.Viewtime;

                                if (nullable2 == null)
                                {
                                    return DateTime.MinValue;
                                }

                                return nullable2.GetValueOrDefault();
                            }).ToList();
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "VisitorDal.GetHisData class buildtrack");
                        }
                    }

                    #region 聊天记录区
                    // Runs once per lid after all its visit rows, so a lid with no visit rows
                    // still gets a ChatRecordForHtml. With one bound value the "in" acts as
                    // equality. Only kinds 0, 1 and 6 are read.
                    string sql2 = $@"
    select chatid,visitorid,listid,comeintime,chatkind,starttime,content,isfile,lineurl,operatorid,sendto,touser,sendfrom,fromuser,ip,
    color,style,face,family,size,revocation,wordscount,owordscount,faceimg,flashimg,flashwidth,flashheight,logid,
    groupid,cpv,kindoftrack
     from {QuoteTableName("T_ChatLog_" + cid)} where visitorid in (@visitorid)
     and kind in (0,1,6)
    ";

                    // This query sits outside the inner try. A failure here reaches only the outer
                    // catch and ends the processing of all remaining lids.
                    List<ChatRecord> dataList2 = SqlLiteUtil.GetList<ChatRecord>(vistId, sql2, new DynamicParameters(new { visitorid = visitorid }));

                    DateTime prevTime2 = DateTime.MinValue;
                    string temp_addtitionaccess = string.Empty;
                    int i = 0;
                    // Starts as a single space, and each sender is appended followed by a space. A
                    // search for " name " therefore matches whole names only. Example: senders A
                    // and Bot give " A Bot ", which contains " Bot " but not " Bo ".
                    string fdasdsa = " ";
                    bool flag = false;
                    string str2 = string.Empty;
                    string str3 = string.Empty;
                    try
                    {
                        foreach (ChatRecord info in dataList2)
                        {
                            // Assigned only while it still holds MinValue, so it keeps the first
                            // record's Starttime, even when that record is skipped below for blank
                            // content.
                            if (prevTime2 == DateTime.MinValue)
                            {
                                prevTime2 = info.Starttime;
                            }

                            // Records with blank content are left out of the list, the sender
                            // string and the count i.
                            if (StringUtil.StringIsNullOrWhiteSpace(info.Content))
                            {
                                continue;
                            }

                            str2 = info.Faceimg == null ? "" : StringUtil.ConvertToString(info.Faceimg);
                            str3 = info.Flashimg == null ? "" : StringUtil.ConvertToString(info.Flashimg);
                            // A record counts as media when either its face image or its flash
                            // image is non-blank.
                            flag = !StringUtil.StringIsNullOrWhiteSpace(str2) || !StringUtil.StringIsNullOrWhiteSpace(str3);

                            temp_addtitionaccess = StringUtil.ConvertToString(info.Operatorid);
                            // OperatorId and StartTime come from the first record that has
                            // content.
                            if (StringUtil.StringIsNullOrWhiteSpace(chatRecordForHtml.OperatorId))
                            {
                                chatRecordForHtml.OperatorId = temp_addtitionaccess;
                            }

                            if (StringUtil.StringIsNullOrWhiteSpace(chatRecordForHtml.StartTime))
                            {
                                chatRecordForHtml.StartTime = info.Comeintime.ToString("yyyy/MM/dd HH:mm:ss:fff");
                            }

                            fdasdsa = fdasdsa + StringUtil.ConvertToString(info.Fromuser) + " ";
                            i++;

                            string chatKind = StringUtil.ConvertToString(info.Chatkind);
                            // Sender and content both pass through XssFilter. The line URL is
                            // rewritten only when the column is non-null.
                            string fromUser = StringUtil.XssFilter(StringUtil.ConvertToString(info.Fromuser));
                            string content = StringUtil.ConvertToString(info.Content);
                            content = StringUtil.XssFilter(content);
                            string lineUrl = StringUtil.ConvertToString(info.Lineurl);
                            if (info.Lineurl != null)
                            {
                                lineUrl = SwtLoginDal.RePlaceReferOldToNewSWT(lineUrl, info.Comeintime.ToString(), swtItem);
                            }

                            ChatRecordContent chatdata = new ChatRecordContent();
                            chatdata.ChatId = info.Chatid;
                            chatdata.Kind = NumUtil.GetInt(chatKind);
                            chatdata.Txt = content;
                            chatdata.By = fromUser;
                            chatdata.Url = lineUrl;
                            chatdata.IsMedia = flag;

                            chatRecordForHtml.ChatRecordList.Add(chatdata);
                        }

                        // EndTime is formatted from prevTime2. An empty chat log leaves it as
                        // DateTime.MinValue formatted.
                        chatRecordForHtml.EndTime = prevTime2.ToString("yyyy/MM/dd HH:mm:ss:fff");
                        chatModel.Add(chatRecordForHtml);

                        if (i > 0)
                        {
                            // Kind 2 marks a lid whose chat has content when the operator is not
                            // an administrator, holds k16, and the site AI name is not among the
                            // senders.
                            if (!AuthHelper.IsAdministrator(swtItem) && AuthHelper.HasBusinessFunction(swtItem, EnumOperatorPurview.k16)
                                && fdasdsa.IndexOf(" " + LoginResultUtil.GetSiteAiName(swtItem.SwtLoginResult) + " ", StringComparison.OrdinalIgnoreCase) == -1)
                            {
                                chatRecordForHtml.Kind = 2;
                            }
                        }

                        // Re-sorted after each lid by Comeintime, newest first, with null treated
                        // as the default date.
                        chatModel = chatModel.OrderByDescending(l => l.Comeintime.GetValueOrDefault()).ToList();
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, "VisitorDal.GetHisData class buildtrack");
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                // Failures outside the inner blocks end the loop. Whatever was gathered so far is
                // still mapped and returned below.
                ErrorLog.AddErrorLog(ex, "VisitorDal.GetHisData class buildtrack");
            }

            // A null ComeinTimeStart becomes the default date, so such entries sort last.
            visitorInfoList = visitorInfoList.OrderByDescending(l => l.ComeinTimeStart.GetValueOrDefault()).ToList();

            html.ChatEffectiveTimes = workNum;
            html.AffectChatEffectiveTimes = trackCount;
            // The largest and smallest cpv seen are stored in the ClickRateOperator fields.
            html.ClickRateOperatorCount = maxWordsCount;
            html.ClickRateOperatorSessionCount = minWordsCount;
            html.ClickRateTotalOperatorChatCount = chatRecordCount;
            html.ClickRateAdmin = testClickCount;
            html.ClickRateOperator = otherClickCount;
            html.ClickRateVisitor = myClickCount;
            html.OrderCount = orderCount;
            html.ValidChatCount = sellComplete;
            html.ChatValue = brandCount;
            html.OtherTypeCount = brandCount2;
            html.RetransferCount = cishuCount;
            html.VisitorActiveCount = accessCount;
            html.VisitorNonActiveCount = noaccessCount;
            html.OperatorDownCount = joinCount;
            html.VisitorChatLength = MyWordsCount;
            html.OperatorChatMaxLength = otherSendWords;
            html.OperatorChatLength = otherSendWordsNum;
            // Integer division happens before Math.Round, so fractions are already lost. Example:
            // 10 words over 3 gives "3".
            html.AvgCharacterNumber = Math.Round((decimal)(successClickCount == 0 ? 0 : MyWordsCount / successClickCount)).ToString();
            // Also integer division. Example: 7 tracks over 2 visit rows gives "3", and no rows
            // gives "0".
            html.AvgOperatorWordCount = Math.Round((decimal)(chatRecordCount == 0 ? 0 : trackCount / chatRecordCount)).ToString();

            //会话轨迹
            result.TrackDataList = trackDataList;

            //聊天记录
            result.ChartModel = chatModel;
            //访问详情
            result.VisitorInfoList = visitorInfoList;

            //把Html生成模型
            result.HtmlModel = html;

            return result;
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any embedded quote, so ab"c becomes "ab""c".
        /// A null name becomes an empty quoted identifier.
        /// </summary>
        private static string QuoteTableName(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        #endregion
    }
}
