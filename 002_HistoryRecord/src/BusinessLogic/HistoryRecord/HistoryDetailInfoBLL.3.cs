/*
 * Builds the data for a visitor history detail page from the history database. For each requested
 * id it loads the visitor session rows, their page-track rows and the chat log, and turns them
 * into visitor entries, chart track entries and one transcript per id. While walking the ids it
 * adds to counters for access source, chat effect, invitations, chat words and pages visited, all
 * kept in locals. Only after the loop are these counters and two averages copied into the
 * HtmlModelForSystem summary and packed, with the lists, into one
 * DetailedInformationDataListForHtml. Any exception raised inside the loop is logged and the
 * partly filled result is still returned.
 */
using System;
using System.Collections.Generic;
using HistoryRecord.Common;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Model;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using Net.HtmlUI;
using Newtonsoft.Json;
using System.Web;
using System.Threading.Tasks;
using HistoryRecord.Model.SqliteModel;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    public partial class HistoryDetailInfoBLL:JSObject
    {
        /// <summary>
        /// 获取历史详细信息
        /// </summary>
        /// <param name="idList">记录的ID列表</param>
        /// <returns></returns>
        public async Task<DetailedInformationDataListForHtml> GetHistoryDetailInfoBySql(List<int> idList, bool cannView)
        {
            // dataList is the single return value; everything below fills locals and is only
            // attached to it at the end of the method.
            DetailedInformationDataListForHtml dataList = new DetailedInformationDataListForHtml();
            List<TrackInfo> trackInfoList = new List<TrackInfo>();
            // Access-source code of the current track row: 1 means reached after a search, 2 means
            // the direct-address marker, 0 means anything else. Each branch of the classification
            // sets it, so no value carries over from one row to the next.
            var isAccessWebListTmp = 0;
            // Counts track rows classified as 1 or 2, but only when cannView is true; it is the
            // divisor of ChatStatistics_EveryConversation at the end.
            int CanViewChatCount = 0;//可查看自己记录的访问次数
            var HtmlDataForSystemModel = new HtmlModelForSystem();//Html显示数据对象

            //html使用数据
            var visitorInfoList = new List<VisitorInfo>();
            // Accumulates chart entries across every id and visitor row, and is re-sorted as a
            // whole after each visitor row.
            var trackDataList = new List<TrackData>();
            // Gets exactly one entry per id, added even when that id has no chat rows.
            var chatRecordList = new List<ChatRecordForHtml>();
            var baiduqualityList = new List<BaiduQualityDetailData>();

            //Html显示数据对象
            HtmlDataForSystemModel.AccessSourceList = new List<string>();
            // These counters are never reset inside the loop, so the summary describes the whole
            // id set, not a single record.
            int Source_Url = 0;
            int Source_SearchEngines = 0;
            int Source_ExternalLinksEnter = 0;
            int ChatEffect_NoChat = 0;
            int ChatEffect_Invalid = 0;
            int ChatEffect_Normal = 0;
            int ChatEffect_Good = 0;
            int ChatEffect_VeryGood = 0;
            int ChatStatistics_ActiveDialogue = 0;
            int ChatStatistics_GuestSendInformation = 0;
            int ChatStatistics_SingleDialogue = 0;
            int ChatStatistics_SmallDialogue = 0;
            int ChatStatistics_SentInformation = 0;
            int Invitation_AcceptInvitation = 0;
            int Invitation_RefusingInvitation = 0;
            // Visit_AccumulativeTime counts visitor rows, while Visit_AccumulativePageTime counts
            // track rows; their ratio is the pages-per-visit average.
            int Visit_AccumulativeTime = 0;
            int Visit_AccumulativePageTime = 0;
            int Visit_LargePages = 0;
            // Zero doubles as "not yet set" for Visit_SmallPages, see the min/max update below.
            int Visit_SmallPages = 0;

            // Exceptions from any step in here end the loop early; they are logged at the outer
            // catch and the lists gathered so far are still returned.
            try
            {
                foreach (var id in idList)
                {
                    // Capital-C ChatRecordModel is this id's transcript container; the loop
                    // variable chatRecordModel further down is a single chat row, and the two
                    // differ only in case.
                    var ChatRecordModel = new ChatRecordForHtml();
                    //更新记录相应的详细信息
                    var cid = GetFirstValue(id);
                    // The visitor query and the chat query are keyed by the cid returned from
                    // GetFirstValue, while the track query below uses the raw id as the Sessionid.
                    var visitorInfoSql = @"SELECT * FROM view_visitors WHERE ID = @cid";
                    var visitorInfoParameters = new Dapper.DynamicParameters();
                    visitorInfoParameters.Add("cid", cid);
                    var visitorInfo = await _iDal.GetList<V_visitors>(CommonEnum.SWTDBType.历史记录, visitorInfoSql, visitorInfoParameters);
                    foreach (var visitorInfoModel in visitorInfo)
                    {
                        // The id is formatted straight into the SQL text, so the empty
                        // DynamicParameters passed with it binds nothing.
                        var trackInfo =
                            string.Format(@"SELECT * FROM view_qurl WHERE Sessionid={0} ORDER BY vTime", id.ToString());
                        // Reassigned for each visitor row. The query depends only on id, so
                        // several visitor rows for one id reload the same tracks, and those tracks
                        // are counted and charted once per row.
                        trackInfoList =
                            await
                                _iDal.GetList<TrackInfo>(CommonEnum.SWTDBType.历史记录,
                                    trackInfo,
                                    new Dapper.DynamicParameters());

                        // This try, and the others in the loop, only rethrow; the error reaches
                        // the outer catch.
                        try
                        {
                            //进线信息
                            var modelInfo = new VisitorInfo();
                            // Formatted as yyyy-MM-dd HH:mm:ss; this string is parsed back with
                            // DateTime.Parse when visitorInfoList is sorted after the loop.
                            modelInfo.time = CheckData.DateTime_ToString(CheckData.Check_DateTime(visitorInfoModel.vtime), "yyyy-MM-dd HH:mm:ss");
                            modelInfo.Operator = visitorInfoModel.Operator;
                            //chatkind
                            int chatkind = CheckData.Check_Int(visitorInfoModel.chatkind);
                            string lngKey = visitorInfoModel.lng.ToString();
                            // If the language key cannot be turned into a culture, the exception
                            // is only logged at debug level and lngKey keeps its raw string value.
                            try
                            {
                                lngKey = new System.Globalization.CultureInfo(PublicClass.CheckLngFromKey(lngKey)).DisplayName;
                            }
                            catch (Exception e)
                            {
                                Logger.debug(e);
                            }

                            // Optional fields are copied only when non-empty, so the VisitorInfo
                            // defaults remain otherwise.
                            if (!string.IsNullOrEmpty(visitorInfoModel.explain)) modelInfo.explain = visitorInfoModel.explain;
                            var address = "";
                            var province = "";
                            // Without an IP, address and province stay empty strings when passed
                            // on.
                            if (!string.IsNullOrEmpty(visitorInfoModel.ip))
                            {
                                var lngname = PublicClass.CheckLngKey(visitorInfoModel.lng);
                                var mip = PublicClass.SearchIPLocation(visitorInfoModel.ip, lngname);
                                if (mip != null)
                                {
                                    // The address is six comma-separated parts in the order
                                    // IPFrom1, IPFrom2, IP3, IP4, ID, language name; province is
                                    // the second part on its own.
                                    address = mip.IPFrom1 + "," + mip.IPFrom2 + "," + mip.IP3 + "," + mip.IP4 + "," + mip.ID + "," + lngname;
                                    province = mip.IPFrom2;
                                }
                            }
                            // Passed by ref so the helper can fill further fields on modelInfo
                            // from the session row and the location strings.
                            this.GetSessionInfoForInfoHtml(visitorInfoModel, address, province, ref  modelInfo);
                            //startkind
                            int startkind = CheckData.Check_Int(visitorInfoModel.startkind);
                            int endkind = CheckData.Check_Int(visitorInfoModel.endkind);

                            string cName = visitorInfoModel.cname.ToString();
                            modelInfo.cid = visitorInfoModel.cid;

                            // A kind of 0 or less, which includes values Check_Int produces from
                            // unparsable input, leaves the text field at its default.
                            if (chatkind > 0) modelInfo.chatkind = PublicClass.ChatkindToText(chatkind);
                            if (startkind > 0) modelInfo.startkind = PublicClass.StartkindToString(startkind);
                            if (endkind > 0) modelInfo.endkind = PublicClass.EndkindToString(endkind);
                            if (!string.IsNullOrEmpty(visitorInfoModel.pingjia)) modelInfo.pingjia = visitorInfoModel.pingjia;
                            // The visitor name goes through HidePhoneNumberForVisitorName with the
                            // session end time and sid before display.
                            if (!string.IsNullOrEmpty(cName)) modelInfo.cname = PublicClass.HidePhoneNumberForVisitorName(cName, visitorInfoModel.endtime.ToString(), visitorInfoModel.sid);
                            if (!string.IsNullOrEmpty(visitorInfoModel.username)) modelInfo.username = visitorInfoModel.username;
                            // usernote is assigned after username, so when both are present the
                            // note wins.
                            if (!string.IsNullOrEmpty(visitorInfoModel.usernote)) modelInfo.username = visitorInfoModel.usernote;
                            if (!string.IsNullOrEmpty(visitorInfoModel.adminnote))
                            {
                                var h1 = visitorInfoModel.adminnote;
                                if (!string.IsNullOrEmpty(h1)) h1 = PublicClass.HidePhoneNumberForVisitorName(h1, visitorInfoModel.endtime, visitorInfoModel.sid);
                                // The admin note gets the same phone masking as the name and is
                                // then passed to ConvertToLi.
                                modelInfo.adminnote = CheckData.ConvertToLi(h1);
                            }
                            if (!string.IsNullOrEmpty(visitorInfoModel.colornames)) modelInfo.colornames = visitorInfoModel.colornames;
                            if (!string.IsNullOrEmpty(visitorInfoModel.ipv6)) modelInfo.ipv6 = visitorInfoModel.ipv6;

                            visitorInfoList.Add(modelInfo);
                        }
                        catch (Exception)
                        {
                            throw;
                        }

                        try
                        {
                            //访问统计(开始)
                            //1)页面访问情况
                            string searchKeyValue = string.Empty;
                            // Each track row increments the page counter and falls into exactly
                            // one access-source category.
                            foreach (var trackInfoModel in trackInfoList)
                            {
                                Visit_AccumulativePageTime += 1;
                                // A blank search key is normalized to an empty string so the
                                // equality checks below never see null.
                                if (string.IsNullOrWhiteSpace(trackInfoModel.searchkey))
                                    searchKeyValue = "";
                                else
                                    searchKeyValue = trackInfoModel.searchkey;//是否被搜索后访问
                                var refer = trackInfoModel.refer;//来源URL
                                // A referrer of just the bare scheme prefix is treated like no
                                // referrer at all.
                                if (!string.IsNullOrEmpty(refer) && !refer.Equals(@"http://"))
                                {
                                    var serchEngine = CheckData.GetSearchEngine(refer);
                                    if (!string.IsNullOrEmpty(serchEngine))
                                    {
                                        // When the referrer is a recognized search engine and the
                                        // key is empty or the direct-address marker, the key is
                                        // relabelled so the row lands in category 1. Example:
                                        // direct marker plus a search-engine referrer gives
                                        // category 1, not 2.
                                        if (string.IsNullOrEmpty(searchKeyValue) ||
                                            searchKeyValue.Equals("（访问直接输入的地址）"))
                                            searchKeyValue = "通过搜索引擎后访问";
                                    }
                                }
                                #region 数据统计

                                // Category 1 requires a real search key (not the marker) and a
                                // real referrer; the inner IsNullOrEmpty check repeats a condition
                                // already tested here.
                                if (!string.IsNullOrEmpty(searchKeyValue) && !searchKeyValue.Equals("（访问直接输入的地址）") &&
                                    !string.IsNullOrEmpty(refer) && !refer.Equals(@"http://"))
                                {
                                    //根据关键字判断是否搜索后访问
                                    if (!String.IsNullOrEmpty(refer))
                                    {
                                        isAccessWebListTmp = 1;  //搜索后访问

                                        // Only with cannView are these rows counted toward
                                        // CanViewChatCount and added to AccessInfoList.
                                        if (cannView)
                                        {
                                            CanViewChatCount += 1;//记录次数统计加一
                                            HtmlDataForSystemModel.AccessInfoList.Add(trackInfoModel);//被搜索后访问
                                        }
                                    }

                                }
                                else if (!string.IsNullOrEmpty(refer) &&
                                         searchKeyValue.ToString().Equals("（访问直接输入的地址）"))
                                {
                                    //直接访问(输入网址访问)
                                    isAccessWebListTmp = 2;
                                    // Category 2 needs a non-empty referrer plus the
                                    // direct-address marker; the bare-scheme check is not repeated
                                    // for this branch.
                                    if (cannView)
                                    {
                                        CanViewChatCount += 1;//记录次数统计加一
                                    }
                                }
                                else
                                {
                                    //内部链接
                                    isAccessWebListTmp = 0;
                                }

                                //1.URL访问
                                if (isAccessWebListTmp == 0)
                                {
                                    // Codes map to counters as 0 to Source_Url, 1 to
                                    // Source_SearchEngines, 2 to Source_ExternalLinksEnter.
                                    Source_Url += 1;
                                }
                                //2.搜索引擎
                                else if (isAccessWebListTmp == 1)
                                {
                                    Source_SearchEngines += 1;
                                }
                                //3.外部链接
                                else if (isAccessWebListTmp == 2)
                                {
                                    Source_ExternalLinksEnter += 1;
                                }

                                #endregion
                            }

                            //2)对话效果
                            var startType = CheckData.Check_Int(visitorInfoModel.startkind);
                            // These re-read the same fields already parsed into the modelInfo
                            // block, because those locals live in the earlier try scope.
                            var chatKind = CheckData.Check_Int(visitorInfoModel.chatkind);
                            var EndKind = CheckData.Check_Int(visitorInfoModel.endkind);
                            // One per visitor row, whatever the row's kinds are.
                            Visit_AccumulativeTime += 1;

                            // The page maximum and minimum are taken over cpv.
                            var wordsCount = CheckData.Check_Int(visitorInfoModel.cpv);
                            Visit_LargePages = Math.Max(Visit_LargePages, wordsCount);
                            // Because 0 means unset, the first row seeds the minimum. Example: cpv
                            // 4 then 2 gives Visit_SmallPages 2 and Visit_LargePages 4.
                            if (Visit_SmallPages == 0)
                                Visit_SmallPages = wordsCount;
                            else
                                Visit_SmallPages = Math.Min(Visit_SmallPages, wordsCount);

                            // These are independent ifs, so one row can count as an accepted
                            // invitation, a refusal and an active dialogue at once.
                            if (startType == 2)
                            {
                                Invitation_AcceptInvitation += 1;//接受邀请
                            }
                            if (EndKind == 1)
                            {
                                Invitation_RefusingInvitation += 1;//拒绝邀请
                            }
                            if (startType == 1)
                            {
                                ChatStatistics_ActiveDialogue += 1;
                            }
                            // Chat effect has three paths: kind 1 is invalid, kinds 5 to 7 are
                            // rescored, and every other value, including 0, counts as no chat.
                            if (chatKind == 1)
                            {
                                ChatEffect_Invalid += 1;//无效会话
                            }
                            //chatkind=5普通对话,chatkind=6有效影响,chatkind=7非常投入
                            else if (chatKind >= 5 && chatKind <= 7)
                            {
                                var wordscount = CheckData.Check_Int(visitorInfoModel.wordscount);
                                var OperatorWordsCount = CheckData.Check_Int(visitorInfoModel.owordscount);
                                // GetChatkindToInt rescored the kind using the guest and operator
                                // word counts. Only results 5, 6 and 7 are counted, so any other
                                // result leaves all five effect counters unchanged.
                                var kindvalue = PublicClass.GetChatkindToInt(chatKind, wordscount, OperatorWordsCount);
                                if (kindvalue == 5)
                                {
                                    ChatEffect_Normal += 1;
                                }
                                else if (kindvalue == 6)
                                {
                                    ChatEffect_Good += 1;
                                }
                                else if (kindvalue == 7)
                                {
                                    ChatEffect_VeryGood += 1;
                                }
                            }
                            else
                            {
                                ChatEffect_NoChat += 1;
                            }


                            // wordsCount is reused here for the guest word count, replacing the
                            // cpv value used above.
                            wordsCount = CheckData.Check_Int(visitorInfoModel.wordscount);
                            // This sum over all rows is the numerator of the per-conversation
                            // average at the end.
                            ChatStatistics_GuestSendInformation += wordsCount;
                            ChatStatistics_SingleDialogue = Math.Max(ChatStatistics_SingleDialogue, wordsCount);
                            ChatStatistics_SmallDialogue = Math.Min(ChatStatistics_SmallDialogue, wordsCount);
                            if (wordsCount > 0)
                            {
                                // Counts visitor rows whose guest sent at least one word.
                                ChatStatistics_SentInformation += 1;
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }

                        //4)图表数据(统计图的统计)
                        var trackInfoQurlModel = new TrackData();

                        try
                        {
                            // Resets for each visitor row, so the first track row of each one is
                            // passed DateTime.MinValue as its predecessor time.
                            DateTime lastTrackInfoTime = DateTime.MinValue;

                            foreach (var item in trackInfoList)
                            {
                                DateTime dt = CheckData.Check_DateTime(item.vtime);

                                // GetTrackDataForHtml receives the current row's time and the
                                // previous row's time, so rows must arrive in vTime order, which
                                // the ORDER BY in the track query provides.
                                trackInfoQurlModel = GetTrackDataForHtml(item, dt, lastTrackInfoTime);

                                trackDataList.Add(trackInfoQurlModel);
                                // After this loop, entries whose frist is null take their vTime,
                                // and the whole accumulated list is re-sorted ascending by frist,
                                // entries from earlier ids included.
                                lastTrackInfoTime = dt;
                            }

                            //补全首次访问时间
                            trackDataList =
                                trackDataList.Select(
                                    l => { if (l.frist == null) l.frist = l.vTime; return l; }).ToList();
                            //数据处理排序
                            trackDataList =
                            trackDataList.OrderBy(
                                l => l.frist == null ? DateTime.MinValue : DateTime.Parse(l.frist)).ToList();
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }

                    //聊天记录
                    string chatrecord_sql = @"SELECT * FROM view_lsjl WHERE ID = @cid";
                    // The chat log runs once per id, keyed by cid, whether or not any visitor rows
                    // were found.
                    var chatRecordParameters = new Dapper.DynamicParameters();
                    chatRecordParameters.Add("cid", cid);
                    var chatRecords = await
                                    _iDal.GetList<ChatRecord>(CommonEnum.SWTDBType.历史记录, chatrecord_sql,
                                    chatRecordParameters);

                    // chatDate ends up as the time of the first returned row; it stays MinValue
                    // only when there are no rows.
                    DateTime chatDate = DateTime.MinValue;
                    string Sessionid = string.Empty;

                    // operators starts with a comma and every name is appended with a trailing
                    // comma, giving the form ",a,b," that the comma-bounded lookup below relies
                    // on.
                    int chatnum = 0; string operators = ","; bool offlineMsg = false;
                    string limit_word_user = "", limit_word_guest = "";
                    try
                    {
                        foreach (var chatRecordModel in chatRecords)
                        {

                            // This is set before the empty-text skip, so a first row with no text
                            // still supplies the date.
                            if (chatDate == DateTime.MinValue) chatDate = chatRecordModel.Vtime;
                            if (String.IsNullOrEmpty(chatRecordModel.Text)) continue;

                            // Null wsid or wcid becomes an empty string.
                            limit_word_user = chatRecordModel.wsid == null ? "" : chatRecordModel.wsid;
                            limit_word_guest = chatRecordModel.wcid == null ? "" : chatRecordModel.wcid;


                            offlineMsg = false;
                            // A row is flagged as an offline message when either of the two values
                            // is non-empty.
                            if (!String.IsNullOrEmpty(limit_word_user) || !String.IsNullOrEmpty(limit_word_guest))
                            {
                                offlineMsg = true;
                            }

                            // Sessionid and VisitorEndtime on the transcript come from the first
                            // row with text, because later rows only fill them while they are
                            // empty.
                            Sessionid = chatRecordModel.Sessionid;
                            if (string.IsNullOrEmpty(ChatRecordModel.Sessionid)) ChatRecordModel.Sessionid = Sessionid;
                            if (string.IsNullOrEmpty(ChatRecordModel.VisitorEndtime))
                                ChatRecordModel.VisitorEndtime = chatRecordModel.Endtime.ToString("yyyy-MM-dd HH:mm:ss");

                            //客服成员
                            operators += Convert.ToString(chatRecordModel.Operator) + ",";
                            // chatnum counts only rows with text; it gates the operator fallback
                            // and the access check after the loop.
                            chatnum += 1;

                            // Kind is compared as a string with the numeric form ("D") of
                            // ChatWordKind.OperatorWord.
                            var kind = Convert.ToString(chatRecordModel.Kind);

                            var operato = HttpUtility.UrlDecode(Convert.ToString(chatRecordModel.Operator));

                            string value = chatRecordModel.Text.ToString();
                            // Text is URL-decoded unless it carries the fixed cache-URL prefix.
                            if (!value.Contains("http://piccache.baidu.com/sitedetail")) value = HttpUtility.UrlDecode(value);
                            // An operator-word row that starts with that prefix counts as an
                            // automated reply; the operator name gets a marker suffix, and the
                            // message is pulled out of the payload after the prefix.
                            if (value.Contains("http://piccache.baidu.com/sitedetail") && kind == Common.Enums.ChatWordKind.OperatorWord.ToString("D") && value.StartsWith("http://piccache.baidu.com/sitedetail"))
                            {
                                operato += "（机器人代回复）";
                                //百度客户质量保障体系接入数据存储使用
                                try
                                {
                                    // The payload is expected to be a JSON array whose first
                                    // element has a "message" property.
                                    JArray array = JArray.Parse(value.Replace("http://piccache.baidu.com/sitedetail", ""));//必须为JSON数据
                                    value = (array[0]["message"]).ToString();
                                }
                                catch (Exception ex)
                                {
                                    // If parsing fails or the array has no first element, the text
                                    // keeps everything after the removed prefix.
                                    value = value.Replace("http://piccache.baidu.com/sitedetail", "");
                                }
                            }
                            string cname = chatRecordModel.Cname;
                            // When a guest name is present it is masked the same way as the
                            // visitor name, using this row's end time and sid.
                            if (chatRecordModel.Cname != null)
                            {
                                cname = chatRecordModel.Cname.ToString();
                                cname = PublicClass.HidePhoneNumberForVisitorName(cname, chatRecordModel.Endtime.ToString(), chatRecordModel.Sid);
                            }

                            #region 聊天记录
                            var model = new ChatRecordContent();
                            model.Amendtime = chatRecordModel.Amendtime;
                            model.Kind = CheckData.Check_Int(kind);
                            model.Text = value;
                            model.Operator = operato;
                            model.Guestname = cname;
                            model.OfflineMsg = offlineMsg;

                            // Only kind 2 rows without the prefix go through TextConvert with
                            // true.
                            if (model.Kind == 2 && !(model.Text.Contains("http://piccache.baidu.com/sitedetail")))
                            {
                                model.Text = global::HistoryRecord.Common.MakeHtml.SwtAntiInjectionUtil.TextConvert(model.Text, true);
                            }
                            ChatRecordModel.ChatRecordList.Add(model);
                            // Kind 31 system lines for a supervisor viewing the session or a
                            // transfer add the name after the marker to operators, so those people
                            // also count as participants in the access check.
                            if (model.Kind == 31 && model.Text.StartsWith("上级客服查看此会话"))
                            {
                                var displayname = model.Text.Replace("上级客服查看此会话", "");
                                operators += displayname + ",";
                            }
                            if (model.Kind == 31 && model.Text.StartsWith("该会话被客服转接"))
                            {
                                var displayname = model.Text.Replace("该会话被客服转接", "");
                                operators += displayname + ",";
                            }
                            #endregion
                        }


                        // The transcript date keeps only the day part of the first row's time.
                        ChatRecordModel.ChatDate = CheckData.DateTime_ToString(chatDate, "yyyy-MM-dd");
                        chatRecordList.Add(ChatRecordModel);

                        if (chatnum > 0)
                        {
                            // When no row named an operator, the Operators values of this id's
                            // visitor rows are used instead.
                            if (operators.Replace(",", "").Trim() == "")
                            {
                                var sarr =
                                    (from x in visitorInfo select x.Operators).ToArray();
                                if (sarr != null && sarr.Length > 0)
                                {
                                    operators += string.Join(",", sarr) + ",";
                                }
                            }

                            //做判断,是否改身份登陆可以查看刚才的对话
                            if (!PublicData.Instance.HistoryInitData.canViewOtherChat && operators.IndexOf("," + PublicData.Instance.HistoryInitData.loginname + ",", StringComparison.OrdinalIgnoreCase) == -1)
                            {
                                // Without permission to view others' chats, the login name must
                                // appear as a whole comma-bounded entry, compared ignoring case.
                                // Example: ",alice,bob," matches login "Bob" and the session stays
                                // viewable; "bo" does not match.
                                ChatRecordModel.VisitorType = 2; //不可查看的会话
                            }
                        }
                        // The transcripts, newest day first, are re-sorted after every id; a
                        // ChatDate that DateTime.Parse rejects throws into the outer catch.
                        chatRecordList =
                            chatRecordList.OrderByDescending(l => DateTime.Parse(l.ChatDate)).ToList();//降序
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // The loop's failures end here, so the caller cannot tell a partial result from a
                // complete one.
                Logger.debug(@"历史详细信息数据库读取出错", ex);
            }

            //显示处理
            //1)访问来源(URL访问、搜索引擎直接访问、页面直接访问、内部链接)
            visitorInfoList =
                visitorInfoList.OrderByDescending(l => DateTime.Parse(l.time)).ToList();//降序
            // visitorInfoList was just sorted newest first outside any try, so a time string that
            // fails to parse throws to the caller instead of being logged.
            HtmlDataForSystemModel.Source_Url = Source_Url;
            HtmlDataForSystemModel.Source_SearchEngines = Source_SearchEngines;
            HtmlDataForSystemModel.Source_ExternalLinksEnter = Source_ExternalLinksEnter;

            //2)对话效果(无会话、无效会话、普通对话、有效影响、非常投入)
            HtmlDataForSystemModel.ChatEffect_NoChat = ChatEffect_NoChat;
            HtmlDataForSystemModel.ChatEffect_Invalid = ChatEffect_Invalid;
            HtmlDataForSystemModel.ChatEffect_Normal = ChatEffect_Normal;
            HtmlDataForSystemModel.ChatEffect_Good = ChatEffect_Good;
            HtmlDataForSystemModel.ChatEffect_VeryGood = ChatEffect_VeryGood;

            //3)对话统计(活动对话、客户发送信息、平均每次对话、发送信息、单次对话、小对话)
            HtmlDataForSystemModel.ChatStatistics_ActiveDialogue = ChatStatistics_ActiveDialogue;
            HtmlDataForSystemModel.ChatStatistics_GuestSendInformation = ChatStatistics_GuestSendInformation;
            // The division is integer division done before the Convert.ToDecimal and Math.Floor
            // calls, so it already truncates. Example: 17 words over 4 counted rows gives 4, and 0
            // counted rows gives 0.
            HtmlDataForSystemModel.ChatStatistics_EveryConversation = Convert.ToInt32(
                Math.Floor(
                    Convert.ToDecimal(CanViewChatCount == 0 ? 0 : ChatStatistics_GuestSendInformation / CanViewChatCount))
                .ToString());
            HtmlDataForSystemModel.ChatStatistics_SingleDialogue = ChatStatistics_SingleDialogue;
            HtmlDataForSystemModel.ChatStatistics_SmallDialogue = ChatStatistics_SmallDialogue;
            HtmlDataForSystemModel.ChatStatistics_SentInformation = ChatStatistics_SentInformation;

            //4)邀请统计(接受邀请、拒绝邀请)
            HtmlDataForSystemModel.Invitation_AcceptInvitation = Invitation_AcceptInvitation;
            HtmlDataForSystemModel.Invitation_RefusingInvitation = Invitation_RefusingInvitation;

            //5)访问统计(累计时间、累计页次、每次页次、大页面、小页面)
            HtmlDataForSystemModel.Visit_AccumulativeTime = Visit_AccumulativeTime;
            HtmlDataForSystemModel.Visit_AccumulativePageTime = Visit_AccumulativePageTime;
            // This is also integer division by visitor rows. Example: 7 track rows over 2 visitor
            // rows gives 3.
            HtmlDataForSystemModel.Visit_AverageEachTimePageTime = Convert.ToInt32(
                    Math.Floor(
                        Convert.ToDecimal(Visit_AccumulativeTime == 0 ? 0 : Visit_AccumulativePageTime / Visit_AccumulativeTime)).ToString());
            HtmlDataForSystemModel.Visit_LargePages = Visit_LargePages;
            HtmlDataForSystemModel.Visit_SmallPages = Visit_SmallPages;
            // The summary object goes on the result only after every field has been copied into
            // it.
            dataList.HtmlDataForSystem = HtmlDataForSystemModel;

            // The four lists are attached as they are at this point, in the order they were last
            // sorted.
            dataList.VisitorInfoList = visitorInfoList;
            dataList.trackDataList = trackDataList;
            dataList.ChartModel = chatRecordList;
            dataList.baiduQualityDataList = baiduqualityList;

            return dataList;
        }
    }
}
