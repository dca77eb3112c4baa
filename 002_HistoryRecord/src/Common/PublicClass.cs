/*
 * Static helpers that read the shared PublicData.Instance.HistoryInitData and turn raw
 * history-record values into display text and filter lists. FilterData is the largest piece: it
 * folds a list of SearchConditon rows into capped, de-duplicated ArrayLists for filter drop-downs.
 * Lookup helpers map ids, codes and index strings to names through the category, customer-type and
 * IP lists held in that shared data. Report helpers read ComReportConfig.GetAllReport. Two HTTP
 * helpers fetch a token and post an audio file; SpeechToText needs the token from
 * GetSpeeachTextToken. Most methods catch exceptions, log them and return an empty or partial
 * result instead of throwing.
 */
namespace HistoryRecord.Common
{
    using static HistoryRecord.BusinessLogic.HistoryRecord.Condition;
    using HistoryRecord.Model;
    using HistoryRecord.Model.Jsons;
    using HistoryRecord.Model.Jsons.PLocation;
    using HistoryRecord.Services.ServicesInterfaces;
    using Net.HtmlUI;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Web;
    using System.Windows.Forms;

    public static partial class PublicClass
    {
        public const string RobotServiceUrl = "http://robot.chatvendor.example";
        /// <summary>
        /// Control character 0x1A kept as a separator constant, chosen so that it cannot collide
        /// with ordinary text.
        /// </summary>
        public const char SplitChar = '\x001a';
        /// <summary>
        /// Matches seven digits followed directly by a fixed literal markup fragment, so only
        /// digits embedded in that exact markup are found.
        /// </summary>
        public const string RegexPhoneStr = "[0-9]{7}<a target=_blank href=http://down.chatvendor.example/gettelhelp.aspx#LRhiddenTel";
        /// <summary>
        /// Matches a whole string of five or more digits, anchored at both ends.
        /// </summary>
        public const string RegexQQStr = "^[0-9]{5,}$";
        /// <summary>
        /// Word characters, '@', word characters, then any single character followed by "com",
        /// because the dot is unescaped; lazy quantifiers keep each run as short as a match allows.
        /// </summary>
        public const string RegexEmailStr = "\\w+?@\\w+?.com";
        public const string TencentipStr = "【tencentip】";
        public const string TencenfinallStr = "。如果您在对话中发现客人的IP定位不正确，可以使用腾讯位置服务，帮您提高识别精准度。开启位置如下【参数设置=>通用设置=>访客位置服务】。";
        /// <summary>
        /// Prefixes laid out as a parenthesized, comma-separated list of quoted values, ready to be
        /// placed into a query text as it stands.
        /// </summary>
        public const string ForbidCid = "('weibo_','LRWXBIZ_','LRDYKF_','LRWT_LRDY','_LRTT_','TELBEZO_','LRQQKF_')";
        public static string EncryptKey;

        /// <summary>
        /// Returns the 8 characters starting at index 3 of websiteid. For example, "abc12345678xyz"
        /// yields "12345678". A websiteid shorter than 11 characters makes Substring throw.
        /// </summary>
        public static string GetShortSiteid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PublicData.Instance.HistoryInitData.websiteid.Substring(3, 8);
            }
        }

        /// <summary>
        /// Finds the first entry in ipList that matches the given IP and turns it into a
        /// PLocation_json_input.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PLocation_json_input SearchIPLocation(string ip, string lng)
        {
            // The location scope carries lng into the matcher, so IpMatchScope.IsMatch can take
            // the language into account along with the numeric IP.
            IpLocationScope locationScope = new IpLocationScope();
            locationScope.lng = lng;	
            PLocation_json_input pLocation = null;
            try
            {
                IpMatchScope matchScope = new IpMatchScope();
                matchScope.locationScope = locationScope;
                // An absent or empty IP table short-circuits to null before any conversion of the
                // IP string.
                if (PublicData.Instance.HistoryInitData.ipList == null || PublicData.Instance.HistoryInitData.ipList.Count<IPItem>() == 0)
                {
                    return null;
                }
                // The IP is turned into an integer once, so each IsMatch call can compare numbers
                // rather than strings.
                matchScope.intip = CheckData.IpToInt(ip);
                List<IPItem> list = PublicData.Instance.HistoryInitData.ipList.Where<IPItem>(matchScope.IsMatch).ToList<IPItem>();
                // Only the first match is used even when several entries overlap. Null fields
                // become "" so callers can concatenate them without checks.
                if (list.Count<IPItem>() > 0)
                {
                    pLocation = new PLocation_json_input();
                    pLocation.IPFrom1 = list[0].IPFrom1 ?? "";
                    pLocation.IPFrom2 = list[0].IPFrom2 ?? "";
                    pLocation.IP3 = list[0].IP3 ?? "";
                    pLocation.IP4 = list[0].IP4 ?? "";
                    pLocation.ID = list[0].ID ?? "";
                }
            }
            catch (Exception)
            {
            }
            return pLocation;
        }

        /// <summary>
        /// Builds the filter option lists from every condition row. Each list is de-duplicated with
        /// Contains, capped by a count check made before each add, and skips values that
        /// CheckData.Above65520 rejects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RecordsFilters FilterData(List<SearchConditon> condition)
        {
            // The lists are created inside the try, so if a failure occurs before they exist, some
            // of the returned list fields may still be null.
            RecordsFilters filters = new RecordsFilters();
            try
            {
                filters.friendlink = new ArrayList();
                filters.searchlink = new ArrayList();
                filters.searchkey = new ArrayList();
                filters.ipfrom = new ArrayList();
                filters.pageurl = new ArrayList();
                filters.pingjias = new ArrayList();
                filters.visitorfirstmsg_friendlink = new ArrayList();
                filters.visitorfirstmsg_pageurl = new ArrayList();
                filters.visitorfirstmsg_searchkey = new ArrayList();
                filters.visitorfirstmsg_searchlink = new ArrayList();
                foreach (HistoryRecord.Model.SearchConditon conditon in condition)
                {
                    // referScope holds the referrer currently being reduced; it is rewritten in
                    // place as the host part is cut out.
                    ReferScope referScope = new ReferScope();
                    string searchKey = conditon.SearchKey;
                    referScope.refer = conditon.Refer;
                    // A row with a search key counts as search traffic: its key and referrer go to
                    // searchkey and searchlink. A row without one is treated as a link visit
                    // instead.
                    if (!string.IsNullOrEmpty(searchKey))
                    {
                        // Keys starting with either of two decoded prefixes are excluded. The cap
                        // of 500 means the list holds at most 500 keys.
                        if (((filters.searchkey.Count < 500) && !filters.searchkey.Contains(searchKey)) && (!searchKey.StartsWith(StringTable.Decoder.Get(70536)) && !searchKey.StartsWith(StringTable.Decoder.Get(70550))))
                        {
                            if(!CheckData.Above65520(searchKey))
                            {
                                filters.searchkey.Add(searchKey);
                            }
                        }
                        if (!string.IsNullOrEmpty(referScope.refer) && (filters.searchlink.Count < 300))
                        {
                            // Host extraction: if the marker is found, the start moves 2
                            // characters past where it begins; the end is the first '/' or '?' at
                            // or after the start. For example, with the marker at 4 and the first
                            // '/' at 20, the kept text is characters 6 to 19. If no delimiter is
                            // found, the whole referrer is kept.
                            int index = referScope.refer.IndexOf(StringTable.Decoder.Get(70566));
                            index = (index == -1) ? 0 : (index + 2);
                            int num = referScope.refer.IndexOfAny(new char[] { '/', '?' }, (index == 0) ? 0 : index);
                            if (num > 0)
                            {
                                referScope.refer = referScope.refer.Substring(index, num - index);
                            }
                            if ((!filters.searchlink.Contains(referScope.refer)) && !CheckData.Above65520(referScope.refer))
                            {
                                filters.searchlink.Add(referScope.refer);
                            }
                        }
                    }
                    else
                    {

                        // Referrers without a search key always go to friendlink, up to 300
                        // entries.
                        if (!string.IsNullOrEmpty(referScope.refer) && filters.friendlink.Count < 300)
                        {
                            int index = referScope.refer.IndexOf(StringTable.Decoder.Get(70566));
                            index = (index == -1) ? 0 : (index + 2);
                            int num = referScope.refer.IndexOfAny(new char[] { '/', '?' }, (index == 0) ? 0 : index);
                            if (num > 0)
                            {
                                referScope.refer = referScope.refer.Substring(index, num - index);
                            }
                            if ((!filters.friendlink.Contains(referScope.refer)) && !CheckData.Above65520(referScope.refer))
                            {
                                filters.friendlink.Add(referScope.refer);
                            }
                        }
                        
                        // This block sees the referrer already shortened by the block above, so
                        // the marker is normally gone and the cut starts at 0.
                        if (!string.IsNullOrEmpty(referScope.refer) && (filters.searchlink.Count < 300))
                        {
                            int index = referScope.refer.IndexOf(StringTable.Decoder.Get(70566));
                            index = (index == -1) ? 0 : (index + 2);
                            int num = referScope.refer.IndexOfAny(new char[] { '/', '?' }, (index == 0) ? 0 : index);
                            if (num > 0)
                            {
                                referScope.refer = referScope.refer.Substring(index, num - index);
                            }
                            if ((!filters.searchlink.Contains(referScope.refer)) && !CheckData.Above65520(referScope.refer))
                            {
                                string[] strArray = new string[] { StringTable.Decoder.Get(70574), StringTable.Decoder.Get(70594), StringTable.Decoder.Get(70610) };
                                // Without a search key, a referrer still enters searchlink if
                                // ReferScope.IsSearchEngine accepts it against any of three
                                // decoded engine names.
                                if (strArray.Any<string>(new Func<string, bool>(referScope.IsSearchEngine)))
                                {
                                    filters.searchlink.Add(referScope.refer);
                                }
                            }
                        }
                    }
                    searchKey = conditon.IpFrom;
                    if (!string.IsNullOrEmpty(searchKey) && (filters.ipfrom.Count < 500))
                    {
                        // IP origins containing the first marker are skipped entirely.
                        if (searchKey.IndexOf(StringTable.Decoder.Get(70632)) == -1)
                        {
                            // Otherwise the origin is cut just after the first character of the
                            // first marker found, preferring the second marker over the third. For
                            // example, with the marker at index 5 the first 6 characters remain. A
                            // marker at index 0 does not count as found.
                            int num3 = searchKey.IndexOf(StringTable.Decoder.Get(70640));
                            if (num3 > 0)
                            {
                                searchKey = searchKey.Substring(0, num3 + 1);
                            }
                            else
                            {
                                 num3 = searchKey.IndexOf(StringTable.Decoder.Get(70646));
                                if (num3 > 0)
                                {
                                    searchKey = searchKey.Substring(0, num3 + 1);
                                }
                            }
                            if (!filters.ipfrom.Contains(searchKey) && !CheckData.Above65520(searchKey))
                            {
                                filters.ipfrom.Add(searchKey);
                            }
                        }
                    }
                    searchKey = conditon.PageUrl;
                    if (!string.IsNullOrEmpty(searchKey) && ((filters.pageurl.Count < 100) && !CheckData.Above65520(searchKey)))
                    {
                        if (!filters.pageurl.Contains(searchKey))
                        {
                            // URLs of 70 characters or more are stored as their first 68
                            // characters; the duplicate check runs on the full URL.
                            filters.pageurl.Add((searchKey.Length >= 70) ? searchKey.Substring(0, 70 - 2) : searchKey);
                        }
                    }
                    searchKey = conditon.Pingjia;
                    // Only an exact empty string is excluded here, unlike the other fields, which
                    // use IsNullOrEmpty.
                    if ((searchKey != "") && (filters.pingjias.Count < 100))
                    {
                        if (!filters.pingjias.Contains(searchKey))
                        {
                            filters.pingjias.Add(searchKey);
                        }
                    }
                    // The extendfield23/21/22 values feed the visitorfirstmsg_* lists with the
                    // same prefix rules, caps and host extraction as the search key, referrer and
                    // page URL above.
                    searchKey = conditon.extendfield23;
                    referScope.refer = conditon.extendfield21;
                    if (!string.IsNullOrEmpty(searchKey))
                    {
                        if (((filters.visitorfirstmsg_searchkey.Count < 500) && !filters.visitorfirstmsg_searchkey.Contains(searchKey)) && (!searchKey.StartsWith(StringTable.Decoder.Get(70536)) && !searchKey.StartsWith(StringTable.Decoder.Get(70550))))
                        {
                            if (!CheckData.Above65520(searchKey))
                            {
                                filters.visitorfirstmsg_searchkey.Add(searchKey);
                            }
                        }
                        if (!string.IsNullOrEmpty(referScope.refer) && (filters.visitorfirstmsg_searchlink.Count < 300))
                        {
                            int index = referScope.refer.IndexOf(StringTable.Decoder.Get(70566));
                            if (index == -1)
                            {
                                index = 0;
                            }
                            else
                            {
                                index += 2;
                            }
                            int num5 = referScope.refer.IndexOfAny(new char[] { '/', '?' }, (index == 0) ? 0 : index);
                            if (num5 > 0)
                            {
                                referScope.refer = referScope.refer.Substring(index, num5 - index);
                            }
                            if ((!filters.visitorfirstmsg_searchlink.Contains(referScope.refer)) && !CheckData.Above65520(referScope.refer))
                            {
                                filters.visitorfirstmsg_searchlink.Add(referScope.refer);
                            }
                        }
                    }
                    else
                    {
                        // The first-message branch adds no search-engine test, so referrers
                        // without a key go only to visitorfirstmsg_friendlink.
                        if (!string.IsNullOrEmpty(referScope.refer) && filters.visitorfirstmsg_friendlink.Count < 300)
                        {
                            int index = referScope.refer.IndexOf(StringTable.Decoder.Get(70566));
                            if (index == -1)
                            {
                                index = 0;
                            }
                            else
                            {
                                index += 2;
                            }
                            int num5 = referScope.refer.IndexOfAny(new char[] { '/', '?' }, (index == 0) ? 0 : index);
                            if (num5 > 0)
                            {
                                referScope.refer = referScope.refer.Substring(index, num5 - index);
                            }
                            if ((!filters.visitorfirstmsg_friendlink.Contains(referScope.refer)) && !CheckData.Above65520(referScope.refer))
                            {
                                filters.visitorfirstmsg_friendlink.Add(referScope.refer);
                            }
                        }
                    }
                    searchKey = conditon.extendfield22;
                    if (!string.IsNullOrEmpty(searchKey) && ((filters.visitorfirstmsg_pageurl.Count < 100) && !CheckData.Above65520(searchKey)))
                    {
                        if (!filters.visitorfirstmsg_pageurl.Contains(searchKey))
                        {
                            filters.visitorfirstmsg_pageurl.Add(searchKey);
                        }
                    }
                }
                // Only the six main lists are sorted; the visitorfirstmsg_* lists keep the order
                // of the input rows.
                filters.friendlink.Sort();
                filters.searchlink.Sort();
                filters.searchkey.Sort();
                filters.ipfrom.Sort();
                filters.pageurl.Sort();
                filters.pingjias.Sort();
            }
            catch (Exception exception)
            {
                // On failure the exception is logged, and the lists built so far are returned as
                // they stand.
                Logger.debug(StringTable.Decoder.Get(70652), exception);
            }
            return filters;
        }

        /// <summary>
        /// Picks a referrer tag from markers found in the URL-decoded text and wraps it in a fixed
        /// prefix and suffix. Empty input or any exception gives "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildReferTypeTag(string text, bool flag)
        {
            string str = string.Empty;
            string str2 = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    text = HttpUtility.UrlDecode(text);
                    // Branch order matters. Marker A together with marker B, or marker C alone,
                    // gives the first tag. If neither A nor C is present, flag chooses between two
                    // tags. The last branch can only run when A is present and both B and C are
                    // absent.
                    if (text.Contains(StringTable.Decoder.Get(70676)) && text.Contains(StringTable.Decoder.Get(70696)))
                    {
                        str2 = StringTable.Decoder.Get(70736);
                    }
                    else if (text.Contains(StringTable.Decoder.Get(70750)))
                    {
                        str2 = StringTable.Decoder.Get(70736);
                    }
                    else if (!text.Contains(StringTable.Decoder.Get(70676)) && !text.Contains(StringTable.Decoder.Get(70750)))
                    {
                        if (flag)
                        {
                            str2 = StringTable.Decoder.Get(70780);
                        }
                        else
                        {
                            str2 = StringTable.Decoder.Get(70798);
                        }
                    }
                    else if (text.Contains(StringTable.Decoder.Get(70676)) && !text.Contains(StringTable.Decoder.Get(70696)))
                    {
                        str2 = StringTable.Decoder.Get(70816);
                    }
                }
                else
                {
                    str2 = string.Empty;
                }
                // No wrapper is added when no branch set a tag.
                if (!string.IsNullOrEmpty(str2))
                {
                    str = StringTable.Decoder.Get(70834) + str2 + StringTable.Decoder.Get(70982);
                }
            }
            catch
            {
                str = string.Empty;
            }
            return str;
        }

        /// <summary>
        /// With the cdn flag set, returns the decoded prefix, the site's sn and a suffix; otherwise
        /// returns a fixed decoded string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CdnQurey()
        {
            if (PublicData.Instance.HistoryInitData.cdn)
            {
                return (StringTable.Decoder.Get(71000) + PublicData.Instance.HistoryInitData.sn + StringTable.Decoder.Get(71012));
            }
            return StringTable.Decoder.Get(35024);
        }

        /// <summary>
        /// Turns a '|'-separated list of chat category ids into their names, in input order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CheckChatKindText(string kinds)
        {
            string str = "";
            try
            {
                // A null or empty input, or a missing category list, yields "".
                if (!(string.IsNullOrEmpty(kinds) || (PublicData.Instance.HistoryInitData.chatCategoryList == null)))
                {
                    string[] strArray = kinds.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strArray.Length == 0)
                    {
                        return str;
                    }
                    foreach (string str2 in strArray)
                    {
                        ChatKindScope chatKindScope = new ChatKindScope();
                        chatKindScope.s = str2;
                        // Ids with no matching category, or whose name is blank, are skipped. For
                        // example, "1||9" with only id 1 known yields just that one name; the
                        // empty entry is removed by the split.
                        HistoryRecord.Model.Jsons.ModSwtChatKindItem item = PublicData.Instance.HistoryInitData.chatCategoryList.Find(new Predicate<HistoryRecord.Model.Jsons.ModSwtChatKindItem>(chatKindScope.IsMatch));
                        string name = (item == null) ? null : item.Name;
                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            str = str + name + StringTable.Decoder.Get(3916);
                        }
                    }
                    // Strips the trailing separator's comma left by the last append.
                    str = str.TrimEnd(new char[] { ',' });
                }
            }
            catch (Exception exception)
            {
                Logger.debug(StringTable.Decoder.Get(71018), exception);
            }
            return str;
        }

        /// <summary>
        /// Maps five known kind codes to their labels. Any other code is returned unchanged, a null
        /// or empty code gives "", and on an exception the input itself is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertByteDanceTGKindToText(string kind)
        {
            string str = "";
            try
            {
                if (!string.IsNullOrEmpty(kind))
                {
                    string str2 = kind;
                    if (str2 == StringTable.Decoder.Get(71056))
                    {
                        str = StringTable.Decoder.Get(71150);
                    }
                    else if (str2 == StringTable.Decoder.Get(71074))
                    {
                        str = StringTable.Decoder.Get(71162);
                    }
                    else if (str2 == StringTable.Decoder.Get(71090))
                    {
                        str = StringTable.Decoder.Get(71174);
                    }
                    else if (str2 == StringTable.Decoder.Get(71104))
                    {
                        str = StringTable.Decoder.Get(71186);
                    }
                    else if (str2 == StringTable.Decoder.Get(71122))
                    {
                        str = StringTable.Decoder.Get(71198);
                    }
                    else
                    {
                        str = kind;
                    }
                }
            }
            catch (Exception exception)
            {
                str = kind;
                Logger.debug(StringTable.Decoder.Get(71208), exception);
            }
            return str;
        }

        /// <summary>
        /// Normalizes both word counts with Check_Int, then picks the ChatkindToText overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetChatKindName(string chatkind, int wordscount, int owordscount)
        {
            wordscount = CheckData.Check_Int(wordscount);
            owordscount = CheckData.Check_Int(owordscount);
            // Only chat kinds whose numeric value is 5, 6 or 7 use the word counts. For example,
            // "6" goes to the three-argument call, while "4" and "8" do not.
            if ((CheckData.Check_Int(chatkind) > 4) && (CheckData.Check_Int(chatkind) < 8))
            {
                return ChatkindToText(chatkind, wordscount, owordscount);
            }
            return ChatkindToText(chatkind);
        }

        /// <summary>
        /// Returns the SubReportCategory member name matching the default report's subCategory, or
        /// "" if no enum value equals it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSubReprortNmaeOfDefaultReportName()
        {
            string str = string.Empty;
            try
            {
                List<ReportXMLModel> allReport = ComReportConfig.GetAllReport();
                // With no default report, FirstOrDefault gives null, the access throws, and the
                // catch returns the decoded fallback name.
                int defaultCategory = allReport.Where<ReportXMLModel>(DefaultReportScope.Instance.IsDefaultReport).FirstOrDefault<ReportXMLModel>().subCategory;
                foreach (CommonEnum.SubReportCategory category in Enum.GetValues(typeof(CommonEnum.SubReportCategory)))
                {
                    if( defaultCategory == (int)category)
                    {
                        str = category.ToString();
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.debug(StringTable.Decoder.Get(71782), exception);
                str = StringTable.Decoder.Get(71858);
            }
            return str;
        }

        /// <summary>
        /// Scans the whole customerTypeList without breaking, so when several entries share an
        /// index, the last one's colorName wins. No match gives "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSwtNameByIndex(string index)
        {
            string str = "";
            try
            {
                for (int i = 0; i < PublicData.Instance.HistoryInitData.customerTypeList.Count; i++)
                {
                    if (PublicData.Instance.HistoryInitData.customerTypeList[i].colorIndex.Equals(index))
                    {
                        str = PublicData.Instance.HistoryInitData.customerTypeList[i].colorName;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.debug(StringTable.Decoder.Get(71268), exception);
            }
            return str;
        }

        /// <summary>
        /// Returns the matching report's subCategory and defaultCategory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<int, int> GetSearchConditionByReportName(string reportName)
        {
            ReportNameScope reportNameScope = new ReportNameScope();
            reportNameScope.reportName = reportName;
            List<ReportXMLModel> allReport = ComReportConfig.GetAllReport();

			ReportXMLModel defaultReport = allReport.Where<ReportXMLModel>(reportNameScope.IsMatch).FirstOrDefault<ReportXMLModel>();
            // An unknown name falls back to the first report. With no reports at all, this is
            // still null and the call throws, because this method has no catch.
            if (defaultReport == null)
                defaultReport = allReport.FirstOrDefault<ReportXMLModel>();

			return new Tuple<int, int>(defaultReport.subCategory, defaultReport.defaultCategory);
        }

        /// <summary>
        /// Reads the whole file into memory and sends it as the request body. The returned value is
        /// the raw response text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SpeechToText(string filePath, string token)
        {
            // The file read happens before the try, so a missing or unreadable file throws to the
            // caller instead of being logged.
            FileInfo info = new FileInfo(filePath);
            byte[] buffer = new byte[(int)info.Length];
            FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            stream.Read(buffer, 0, buffer.Length);
            stream.Close();
            string str = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                // Each request URL gets a new GUID plus the token, which comes from
                // GetSpeeachTextToken.
                request = (HttpWebRequest)WebRequest.Create(StringTable.Decoder.Get(71306) + Guid.NewGuid().ToString() + StringTable.Decoder.Get(71386) + token);
                request.Method = StringTable.Decoder.Get(71404);
                byte[] buffer2 = buffer;
                request.ContentType = StringTable.Decoder.Get(71416);
                request.ContentLength = buffer.Length;
                request.Timeout = 30000000;
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(buffer2, 0, buffer2.Length);
                requestStream.Close();
                response = (HttpWebResponse)request.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                str = reader.ReadToEnd();
                reader.Close();
            }
            catch (Exception exception)
            {
                // Network or server failures are logged and give "".
                Logger.debug(StringTable.Decoder.Get(71460) + ((exception == null) ? null : exception.ToString()));
            }
            finally
            {
                // Cleanup runs on every path; the response is closed only if one was received.
                if (request != null)
                {
                    request.Abort();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            return str;
        }

        /// <summary>
        /// Requests a token using the app key and secret, and returns the value of one named JSON
        /// field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSpeeachTextToken(BaiDuAppKey baiDuAppKey)
        {
            string str = string.Empty;
            try
            {
                string requestUriString = StringTable.Decoder.Get(71510) + baiDuAppKey.appKey + StringTable.Decoder.Get(71678) + baiDuAppKey.appSecret;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUriString);
                request.Method = StringTable.Decoder.Get(71404);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(responseStream, Encoding.UTF8))
                {
                    str = reader.ReadToEnd();
                }
                // If that field is absent, the whole response body is returned as is.
                JObject obj2 = JObject.Parse(str);
                if (obj2[StringTable.Decoder.Get(71712)] != null)
                {
                    str = obj2[StringTable.Decoder.Get(71712)].ToString();
                }
                return str;
            }
            catch (Exception exception)
            {
                // If parsing fails after the body was read, the raw body is still returned. If the
                // request itself fails, "" is returned.
                Logger.debug(StringTable.Decoder.Get(71740), exception);
            }
            return str;
        }
    }
}
