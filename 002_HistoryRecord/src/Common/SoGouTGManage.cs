/*
 * Recognises chat-history records from a search-promotion channel, hides their search-area and
 * keyword markup from viewers without permission, and posts visitor and audit data to a remote
 * endpoint. The two ToPost callbacks take a JSON string as an object state, pull out its fields
 * and pass them to CommitUserVisitorSoGou or CommitUserVisitorSoGouTX. Both of those check kind,
 * turn the categories into a JSON list of names and post a form. The request URL carries a tick
 * timestamp and a lowercase SHA-1 of the fields joined by U+0015. SubmitAudit signs a serialized
 * JObject the same way, and the static SoGouTGRandomID fills the first argument of every signed
 * URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using HistoryRecord.Common.Http;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace HistoryRecord.Common
{
    /// <summary>
    /// 搜狗推广管理
    /// </summary>
    public class SoGouTGManage
    {
        /// <summary>
        /// 搜狗推广[小助手访客身份码 前缀]
        /// </summary>
        public const string SoGouTGZNZXVisitorIdentityPrefix = "sogouznzx_";

        /// <summary>
        /// 搜狗推广[等待排队GROUP_ID]
        /// </summary>
        private static string SoGouTGRandomID = "20";

        /// <summary>
        /// 绑定通知-提交搜狗推广IADP访客信息
        /// </summary>
        /// <param name="state">state参数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ToPostCommitUserVisitorSoGou(System.Object state)
        {
            // A state that is not JSON object text makes JObject.Parse throw; the catch only logs
            // it, so that submission is dropped.
            try
            {
                // The state is turned into a string first, so the callback expects JSON text
                // rather than a JObject.
                JObject jsonState = JObject.Parse(CheckData.Check_String(state));
                if (jsonState == null || jsonState.Count == 0)
                {
                    return;
                }

                // Most keys come from _Param constants, but the icid and category-description
                // fields are read by the literal keys "Icid" and "jsonstr_arry".
                string GroupId = CheckData.Check_String(jsonState[_Param.GroupId]);
                string LSID = CheckData.Check_String(jsonState[_Param.LSID]);
                string KeyWord = CheckData.Check_String(jsonState[_Param.KeyWord]);
                string icid = CheckData.Check_String(jsonState["Icid"]);
                string chatCategoryArry = CheckData.Check_String(jsonState[_Param.ChatCategoryGroupList]);
                string categoryName = CheckData.Check_String(jsonState["jsonstr_arry"]);
                int kind = CheckData.Check_Int(jsonState[_Param.Kind]);
                string EnterpriseCode = CheckData.Check_String(jsonState[_Param.EnterpriseCode]);
                string Referer = CheckData.Check_String(jsonState[_Param.Referer]);

                // Group id and LSID are required before any network work; CommitUserVisitorSoGou
                // repeats this check and adds rules of its own for kind and keyword.
                if (string.IsNullOrEmpty(GroupId) || string.IsNullOrEmpty(LSID))
                {
                    return;
                }

                //方法：提交搜狗竞斩UserVisitor
                string result = CommitUserVisitorSoGou(GroupId, LSID, KeyWord, icid, chatCategoryArry, categoryName, kind, EnterpriseCode, Referer);
            }
            catch (Exception exc)
            {
                // Any parse or submission exception ends here and is logged under the chat-record
                // scope; the caller gets nothing back.
                Logger.debug(_Param.作用范围_聊天记录, exc);
            }
        }

        /// <summary>
        /// 绑定通知-提交搜狗推广IADP访客信息
        /// </summary>
        /// <param name="state">state参数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ToPostCommitUserVisitorSoGou2(System.Object state)
        {
            // Same flow as ToPostCommitUserVisitorSoGou, but it also forwards the visitor-login
            // and user-id fields to the TX variant.
            try
            {
                JObject jsonState = JObject.Parse(CheckData.Check_String(state));
                if (jsonState == null || jsonState.Count == 0)
                {
                    return;
                }

                // The field set is that of the first callback plus VisitorLogin and UserID, and
                // the argument order of the call below is different, so keep the two in step when
                // editing.
                string GroupId = CheckData.Check_String(jsonState[_Param.GroupId]);
                string LSID = CheckData.Check_String(jsonState[_Param.LSID]);
                string KeyWord = CheckData.Check_String(jsonState[_Param.KeyWord]);
                // These two values go into both the posted form and the signature of
                // CommitUserVisitorSoGouTX.
                string visitorLogin = CheckData.Check_String(jsonState[_Param.VisitorLogin]);
                string txUserId = CheckData.Check_String(jsonState[_Param.UserID]);
                int kind = CheckData.Check_Int(jsonState[_Param.Kind]);
                string chatCategoryArry = CheckData.Check_String(jsonState[_Param.ChatCategoryGroupList]);
                string categoryName = CheckData.Check_String(jsonState["jsonstr_arry"]);
                string EnterpriseCode = CheckData.Check_String(jsonState[_Param.EnterpriseCode]);
                string Referer = CheckData.Check_String(jsonState[_Param.Referer]);
                string icid = CheckData.Check_String(jsonState["Icid"]);

                // An empty group id or LSID returns silently, with no log entry.
                if (string.IsNullOrEmpty(GroupId) || string.IsNullOrEmpty(LSID))
                {
                    return;
                }

                //方法：提交搜狗竞斩UserVisitor
                string result = CommitUserVisitorSoGouTX(GroupId, LSID, KeyWord, visitorLogin, txUserId, kind, chatCategoryArry, categoryName, EnterpriseCode, Referer, icid);
            }
            catch (Exception exc)
            {
                // Exceptions are only logged, as in the first callback.
                Logger.debug(_Param.作用范围_聊天记录, exc);
            }
        }

        /// <summary>
        /// Encodes the text as UTF-8, hashes it with SHA-1 and renders the 20 bytes as 40 lowercase
        /// hex characters; for example, the bytes 0xAB 0x0C become "AB-0C" and then "ab0c".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string SHA1(string entity)
        {
            // Any exception, including a null entity in GetBytes, yields string.Empty instead of a
            // hash.
            try
            {
                //将mystr转换成byte[] 
                Byte[] OriginalBytes = Encoding.UTF8.GetBytes(entity);

                //创建SHA1哈希算法
                HashAlgorithm Sha1 = (HashAlgorithm)CryptoConfig.CreateFromName("SHA1");

                //使用ComputeHash方法来得到原文的SHA1摘要.
                Byte[] EncryptedBytes = Sha1.ComputeHash(OriginalBytes);
                // The result is already lowercase, so the extra ToLower calls made by callers
                // change nothing.
                return BitConverter.ToString(EncryptedBytes).Replace("-", "").ToLower();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 是不是搜狗渠道的聊天记录
        /// </summary>
        /// <param name="dataSource">聊天记录数据源</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSoGouTGDataSource(string dataSource)
        {
            // Matches only on exact, case-sensitive equality with the configured data-source
            // constant; null or empty input gives false.
            bool result = false;
            try
            {
                // The empty check comes first, so a null data source never reaches the comparison.
                if (!string.IsNullOrEmpty(dataSource)
                    && dataSource == _Param.Param_当前聊天记录_数据源_搜狗推广)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// 是不是来自搜狗渠道的聊天记录
        /// </summary>
        /// <param name="inString">搜索来源URL</param>
        /// <param name="refererUrl">入站来源URL</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsFromSoGouChannel(string inString, string refererUrl)
        {
            // The search URL is tested first and the referer only as a fallback; either one
            // starting with the channel prefix gives true.
            bool result = false;
            try
            {
                // StartsWith(string) with no comparison argument uses the current culture and is
                // case-sensitive.
                if (!string.IsNullOrEmpty(inString)
                    && inString.StartsWith(_Param.SoGouTG_sogouurl_Str关键字))
                {
                    result = true;
                }
                else
                {
                    // Reached only when the search URL is empty or lacks the prefix.
                    if (!string.IsNullOrEmpty(refererUrl)
                        && refererUrl.StartsWith(_Param.SoGouTG_sogouurl_Str关键字))
                    {
                        result = true;
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// 是否显示搜索次数、搜索关键词领域信息
        /// </summary>
        /// <param name="inString">聊天内容</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FilterSoGouSearchInfo(string inString)
        {
            // Hides the location span when canShowArea is off and hides both the keyword and URL
            // spans when canViewSearchKeyWord is off.
            try
            {
                // When both permissions are granted the text is returned untouched and nothing is
                // parsed.
                if (PublicData.Instance.HistoryInitData.canShowArea
                    && PublicData.Instance.HistoryInitData.canViewSearchKeyWord)
                {
                    return inString;
                }

                // Splitting on '>' leaves each tag or text run without its closing bracket, so a
                // piece that ends with _Param.liStrSpanEnd is the text before a span's end tag. A
                // null inString throws here, and the catch returns it unchanged as null.
                string[] strArray = inString.Split(new[] { '>' });
                if (strArray.Length == 0)
                {
                    return inString;
                }

                // The three markers pick out the location span ("<span"), the keyword span and the
                // URL span; each captured text starts out empty.
                string spanStr1 = "<span", sogouArea = string.Empty;
                string spanStr2 = "sogouwords", sogouWords = string.Empty;
                string spanStr3 = "sogouurl", sogouUrl = string.Empty;

                // The else-if order matters: any piece that contains "<span" is taken as the
                // location, so only pieces without "<span" can be captured as keyword or URL.
                foreach (string str in strArray)
                {
                    if (str.Contains(spanStr1) && str.EndsWith(_Param.liStrSpanEnd))
                    {
                        // Only the first matching piece of each kind is kept, so later spans of
                        // the same kind stay visible.
                        if (string.IsNullOrEmpty(sogouArea))
                        {
                            // The end marker is removed so the captured text can be used as the
                            // search string for the replacements below.
                            sogouArea = str.Replace(_Param.liStrSpanEnd, "");
                        }
                    }
                    else if (str.Contains(spanStr2) && str.EndsWith(_Param.liStrSpanEnd))
                    {
                        if (string.IsNullOrEmpty(sogouWords))
                        {
                            sogouWords = str.Replace(_Param.liStrSpanEnd, "");
                        }
                    }
                    else if (str.Contains(spanStr3) && str.EndsWith(_Param.liStrSpanEnd))
                    {
                        if (string.IsNullOrEmpty(sogouUrl))
                        {
                            sogouUrl = str.Replace(_Param.liStrSpanEnd, "");
                        }
                    }
                }

                // string.Replace swaps every occurrence of the captured piece, not only the first,
                // for the marker plus _Param.SoGouTGChatAreaColor.
                if (!PublicData.Instance.HistoryInitData.canShowArea)
                {
                    if (!string.IsNullOrEmpty(sogouArea))
                    {
                        inString = inString.Replace(sogouArea, spanStr1 + _Param.SoGouTGChatAreaColor);
                    }
                }
                // One permission controls both the keyword span and the search-URL span.
                if (!PublicData.Instance.HistoryInitData.canViewSearchKeyWord)
                {
                    if (!string.IsNullOrEmpty(sogouWords))
                    {
                        inString = inString.Replace(sogouWords, spanStr2 + _Param.SoGouTGChatAreaColor);
                    }
                    if (!string.IsNullOrEmpty(sogouUrl))
                    {
                        inString = inString.Replace(sogouUrl, spanStr3 + _Param.SoGouTGChatAreaColor);
                    }
                }
            }
            catch
            {
                // A failure returns the text as it stood at that moment, which may already include
                // the location replacement.
                return inString;
            }
            return inString;
        }

        /// <summary>
        /// 转义字符替换[按需显示搜索关键词、搜关次数、搜索来自]
        /// </summary>
        /// <param name="inString">聊天内容</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ReplaceSoGouEscapeString(string inString)
        {
            // Removes every match of _Param.SoGouTG_Replace_Str正则表达式, ignoring case.
            try
            {
                // A null inString makes Regex.Replace throw; the catch then returns null
                // unchanged.
                inString = Regex.Replace(inString, _Param.SoGouTG_Replace_Str正则表达式, "", RegexOptions.IgnoreCase);
            }
            catch
            {
                return inString;
            }
            return inString;
        }

        /// <summary>
        /// 检查URL是否包含搜狗推广域名
        /// </summary>
        /// <param name="url">URL</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIsHasSoGouJianZhanDomain(string url)
        {
            // Returns true when the URL contains any of the configured domain strings anywhere,
            // ignoring case, so a match inside a query string also counts.
            bool result = false;
            try
            {
                // Null or empty URLs return false before any lookup.
                if (string.IsNullOrEmpty(url))
                {
                    return result;
                }

                // The chain stops at the first hit and every hit sets the same result, so the
                // order of the checks only affects how long the scan takes.
                if (url.IndexOf(_Param.SoGouTG_wwwsogoucom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwsogoucomcn_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_www6262221_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_www2345com_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_website360cn_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwbaiducom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwbaiducomcn_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwyahoocom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwmyaolcom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwgooglecom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwgooglecomhk_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwcokr_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wzsahadocom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwpcvisttop_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwhaosocom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwlongdisecn_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwdagouyicom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_searchpclksscom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_searchclksscom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwbingcom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_searchbingcom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwsosoiadpsogoucomcn_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_searchzhizizhcom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwd1soso_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwpcbcom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(_Param.SoGouTG_wwwpcinbcom_domainName_Str关键字, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
            }
            catch
            {
                // Any exception is reported as "not a channel domain".
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 绑定通知提交搜狗推广IADP访客信息
        /// </summary>
        /// <param name="groupId">等候组ID</param>
        /// <param name="lsid">访客身份码</param>
        /// <param name="keyWord">付费关键词</param>
        /// <param name="icid">搜狗竞斩推广唯一标识符</param>
        /// <param name="chatCategoryArry">访客会话分组列表</param>
        /// <param name="categoryName">会话分组描述</param>
        /// <param name="kind">客户端类别</param>
        /// <param name="enterpriseCode">企业代码</param>
        /// <param name="referer">入站来源</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CommitUserVisitorSoGou(string groupId, string lsid, string keyWord, string icid, string chatCategoryArry,
            string categoryName, int kind, string enterpriseCode, string referer)
        {
            // Checks the inputs, builds the category-name list, then posts the form up to two
            // times and returns a success prefix with the URL-encoded response, a failure message,
            // or an exception marker.
            try
            {
                // Only kinds 1 and 2 are accepted; any other value fails before any request is
                // made.
                if (kind != 1
                    && kind != 2)
                {
                    return _Param.ConStr_执行结果_失败;
                }

                if (string.IsNullOrEmpty(groupId) || string.IsNullOrEmpty(lsid))
                {
                    return _Param.ConStr_执行结果_失败;
                }

                // Kind 2 also requires a paid keyword.
                if (kind == 2
                    && string.IsNullOrEmpty(keyWord))
                {
                    return _Param.ConStr_执行结果_失败;
                }

                string Jstr = string.Empty;
                // This list becomes the JSON "jsonstr_arry" value that is both posted and signed.
                List<string> arryList = new List<string>();

                //访客会话分组列表
                if (kind == 2)
                {
                    // Errors while mapping categories are swallowed, so the names added before the
                    // error are still sent.
                    try
                    {
                        // Names are resolved only when ids were given and the configured category
                        // list is not empty; otherwise kind 2 sends "[]".
                        if (!string.IsNullOrEmpty(chatCategoryArry)
                            && PublicData.Instance.HistoryInitData.chatCategoryList != null
                            && PublicData.Instance.HistoryInitData.chatCategoryList.Count > 0)
                        {
                            // Ids are split on '|' with empty entries dropped; for example, "3||7"
                            // gives "3" and "7", each turned into an int and looked up through
                            // PublicClass.FindChatKind.
                            string[] categorySplit = chatCategoryArry.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if (categorySplit.Length > 0)
                            {
                                foreach (string item in categorySplit)
                                {
                                    string chatCategoryName = PublicClass.FindChatKind(CheckData.Check_Int(item));
                                    // Ids that resolve to no name are skipped, so the list can be
                                    // shorter than the id string.
                                    if (!string.IsNullOrEmpty(chatCategoryName))
                                    {
                                        arryList.Add(chatCategoryName);
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }
                else if (kind == 1)
                {
                    // Kind 1 sends the single category description that the caller passed in.
                    arryList.Add(CheckData.Check_String(categoryName));
                }
                else
                {
                    arryList.Add(CheckData.Check_String(categoryName));
                }

                // For example, the names A and B serialize to ["A","B"]; this text is URL-encoded
                // both in the form and in the signature.
                Jstr = JsonConvert.SerializeObject(arryList);

                //提交搜狗竞斩UserVisitor
                bool check = false;
                // Runs at most twice: the first network error sets check and retries with a new
                // connection, and a second error returns the message.
                while (true)
                {
                    // A new connection is created on each attempt, so the post keys are added
                    // again each time.
                    HistoryRecord.Common.Http.wwHttp wwHttpConnection = new HistoryRecord.Common.Http.wwHttp();
                    wwHttpConnection.KeepAlive = true;
                    wwHttpConnection.PostMode = 2;
                    // IMSID is always posted with an empty value.
                    wwHttpConnection.AddPostKey(_Param.IMSID, "");
                    //group_id 分配客服ID
                    wwHttpConnection.AddPostKey(_Param.GroupId, groupId);
                    //lsid 访客身份码
                    wwHttpConnection.AddPostKey(_Param.LSID, lsid);
                    //keyword 付费关键词
                    wwHttpConnection.AddPostKey(_Param.KeyWord, keyWord);
                    //kind聊天种类
                    wwHttpConnection.AddPostKey(_Param.Kind, CheckData.Check_String(kind));
                    //访客会话分组列表
                    wwHttpConnection.AddPostKey(_Param.ChatCategoryGroupList, chatCategoryArry);
                    //jsonstr_arry描述
                    wwHttpConnection.AddPostKey("jsonstr_arry", HttpUtility.UrlEncode(Jstr));
                    //enterpriseCode服务端企业ID
                    wwHttpConnection.AddPostKey(_Param.EnterpriseCode, enterpriseCode);
                    //referer
                    wwHttpConnection.AddPostKey(_Param.Referer, referer);
                    // Icid is posted under _Param.Icid, not under the literal "Icid" key that the
                    // callback reads.
                    wwHttpConnection.AddPostKey(_Param.Icid, icid);
                    // The lowercase product version is both posted and signed, so both places must
                    // use the same form.
                    wwHttpConnection.AddPostKey(_Param.Version, Application.ProductVersion.ToLower());

                    // DateTime ticks count 100 ns units. The URL carries reqTime, but the hash
                    // covers reqTime + 10, so 638000000000000000 is sent while 638000000000000010
                    // is hashed.
                    long reqTime = DateTime.Now.Ticks;
                    // The U+0015 character separates the fields and is also appended after the
                    // last one.
                    char spILT = '\u0015';
                    StringBuilder sb = new StringBuilder();
                    // The signed order is time, group, icid, lsid, keyword, kind, category ids,
                    // enterprise code, referer, encoded JSON, version. It differs from the post
                    // order and from the TX variant, and reordering or adding a field changes the
                    // hash.
                    sb.Append(reqTime + 10L).Append(spILT).
                        Append(groupId).Append(spILT).
                        Append(icid).Append(spILT).
                        Append(lsid).Append(spILT).
                        Append(keyWord).Append(spILT).
                        Append(kind).Append(spILT).
                        Append(chatCategoryArry).Append(spILT).
                        Append(enterpriseCode).Append(spILT).
                        Append(referer).Append(spILT).
                        Append(HttpUtility.UrlEncode(Jstr)).Append(spILT).
                        Append(Application.ProductVersion.ToLower()).Append(spILT);
                    // SoGouTGRandomID, reqTime and the hash are passed as the three format
                    // arguments in that order; the request URL is whatever _Param.CheckSum
                    // produces from them.
                    string checkSum = string.Format(_Param.CheckSum, SoGouTGRandomID, reqTime, SHA1(sb.ToString()).ToLower());
                    // GetUrl sends the post keys added above to that URL; the outcome is read from
                    // the Error flag, not from the returned text.
                    string htmlResult = wwHttpConnection.GetUrl(checkSum);
                    if (!wwHttpConnection.Error)
                    {
                        // The response body is URL-encoded after the success prefix, so callers
                        // must decode it to read it.
                        return _Param.ConStr_执行结果_成功 + HttpUtility.UrlEncode(htmlResult);
                    }
                    // A second failure returns a fixed message that the TX variant also uses, so
                    // the text alone does not show which method failed.
                    if (check)
                    {
                        return "CommitUserVisitorSoGou网络请求出错！";
                    }
                    // Marks the first failure so the loop makes exactly one more attempt.
                    check = true;
                }
            }
            catch (Exception exc)
            {
                // Exceptions outside the category block, for example from serialization or string
                // formatting, are logged here.
                Logger.debug(_Param.作用范围_聊天记录, exc);
                // Callers can tell an exception apart from a validation failure by comparing with
                // this constant.
                return _Param.ConStr_执行异常_信息;
            }
        }

        /// <summary>
        /// 绑定通知提交搜狗推广IADP访客信息
        /// </summary>
        /// <param name="groupId">等候组ID</param>
        /// <param name="lsid">访客身份码</param>
        /// <param name="keyWord">付费关键词</param>
        /// <param name="visitorLogin">企鹅对接statistics.VisitorLogin</param>
        /// <param name="txUserId">企鹅对接statistics.UserId</param>
        /// <param name="kind">客户端类别</param>
        /// <param name="chatCategoryArry">访客会话分组列表</param>
        /// <param name="categoryName">会话分组描述</param>
        /// <param name="enterpriseCode">企业代码</param>
        /// <param name="referer">入站来源</param>
        /// <param name="icid">搜狗竞斩推广唯一标识符</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CommitUserVisitorSoGouTX(string groupId, string lsid, string keyWord, string visitorLogin, string txUserId, int kind, string chatCategoryArry,
            string categoryName, string enterpriseCode, string referer, string icid)
        {
            // Works like CommitUserVisitorSoGou, but it also posts and signs the visitor login and
            // the user id, in its own field order.
            try
            {
                // The same kind rule applies: only kinds 1 and 2 are accepted.
                if (kind != 1
                    && kind != 2)
                {
                    return _Param.ConStr_执行结果_失败;
                }

                if (string.IsNullOrEmpty(groupId) || string.IsNullOrEmpty(lsid))
                {
                    return _Param.ConStr_执行结果_失败;
                }

                // Kind 2 without a keyword fails, as in the non-TX variant.
                if (kind == 2
                    && string.IsNullOrEmpty(keyWord))
                {
                    return _Param.ConStr_执行结果_失败;
                }

                string Jstr = string.Empty;
                List<string> arryList = new List<string>();

                //访客会话分组列表
                if (kind == 2)
                {
                    try
                    {
                        // Ids are resolved only when ids were given and categories are configured;
                        // otherwise kind 2 sends "[]".
                        if (!string.IsNullOrEmpty(chatCategoryArry)
                            && PublicData.Instance.HistoryInitData.chatCategoryList != null
                            && PublicData.Instance.HistoryInitData.chatCategoryList.Count > 0)
                        {
                            // Ids are split on '|' with empty entries dropped, and unresolved ids
                            // are skipped below.
                            string[] categorySplit = chatCategoryArry.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if (categorySplit.Length > 0)
                            {
                                foreach (string item in categorySplit)
                                {
                                    string chatCategoryName = PublicClass.FindChatKind(CheckData.Check_Int(item));
                                    if (!string.IsNullOrEmpty(chatCategoryName))
                                    {
                                        arryList.Add(chatCategoryName);
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }
                else if (kind == 1)
                {
                    arryList.Add(CheckData.Check_String(categoryName));
                }
                else
                {
                    arryList.Add(CheckData.Check_String(categoryName));
                }

                // The serialized list is URL-encoded both in the form and in the signature.
                Jstr = JsonConvert.SerializeObject(arryList);

                //提交搜狗竞斩UserVisitor
                bool check = false;
                // At most two attempts, each with a new connection, as in the non-TX variant.
                while (true)
                {
                    HistoryRecord.Common.Http.wwHttp wwHttpConnection = new HistoryRecord.Common.Http.wwHttp();
                    wwHttpConnection.KeepAlive = true;
                    wwHttpConnection.PostMode = 2;
                    wwHttpConnection.AddPostKey(_Param.IMSID, "");
                    //group_id分配客服ID
                    wwHttpConnection.AddPostKey(_Param.GroupId, groupId);
                    //lsid访客身份码
                    wwHttpConnection.AddPostKey(_Param.LSID, lsid);
                    //keyword 付费关键词
                    wwHttpConnection.AddPostKey(_Param.KeyWord, keyWord);
                    //企鹅对接statistics.VisitorLogin
                    wwHttpConnection.AddPostKey(_Param.VisitorLogin, visitorLogin);
                    //企鹅对接statistics.UserId
                    wwHttpConnection.AddPostKey(_Param.UserID, txUserId);
                    //聊天种类ID
                    wwHttpConnection.AddPostKey(_Param.Kind, CheckData.Check_String(kind));
                    //访客会话分组列表
                    wwHttpConnection.AddPostKey(_Param.ChatCategoryGroupList, chatCategoryArry);
                    //jsonstr_arry描述
                    wwHttpConnection.AddPostKey("jsonstr_arry", HttpUtility.UrlEncode(Jstr));
                    //enterpriseCode服务端企业ID
                    wwHttpConnection.AddPostKey(_Param.EnterpriseCode, enterpriseCode);
                    //referer 入站来源URL
                    wwHttpConnection.AddPostKey(_Param.Referer, referer);
                    // Icid is posted last here but signed just before the version.
                    wwHttpConnection.AddPostKey(_Param.Icid, icid);
                    wwHttpConnection.AddPostKey(_Param.Version, Application.ProductVersion.ToLower());

                    // As in the non-TX variant, reqTime is sent while reqTime + 10 is hashed.
                    long reqTime = DateTime.Now.Ticks;
                    char spILT = '\u0015';
                    StringBuilder sb = new StringBuilder();
                    // The signed order is time, group, lsid, keyword, visitor login, user id,
                    // kind, category ids, encoded JSON, enterprise code, referer, icid, version.
                    // The encoded JSON comes before the enterprise code here but after the referer
                    // in the non-TX variant.
                    sb.Append(reqTime + 10L).Append(spILT).
                        Append(groupId).Append(spILT).
                        Append(lsid).Append(spILT).
                        Append(keyWord).Append(spILT).
                        Append(visitorLogin).Append(spILT).
                        Append(txUserId).Append(spILT).
                        Append(kind).Append(spILT).
                        Append(chatCategoryArry).Append(spILT).
                        Append(HttpUtility.UrlEncode(Jstr)).Append(spILT).
                        Append(enterpriseCode).Append(spILT).
                        Append(referer).Append(spILT).
                        Append(icid).Append(spILT).
                        Append(Application.ProductVersion.ToLower()).Append(spILT);
                    // The URL is built from the same format and arguments as in the non-TX
                    // variant.
                    string checkSum = string.Format(_Param.CheckSum, SoGouTGRandomID, reqTime, SHA1(sb.ToString()).ToLower());

                    string htmlResult = wwHttpConnection.GetUrl(checkSum);

                    if (!wwHttpConnection.Error)
                    {
                        // The response is returned URL-encoded after the success prefix.
                        return _Param.ConStr_执行结果_成功 + HttpUtility.UrlEncode(htmlResult);
                    }
                    if (check)
                    {
                        // This fixed message is identical to the non-TX variant's.
                        return "CommitUserVisitorSoGou网络请求出错！";
                    }
                    check = true;
                }
            }
            catch (Exception exc)
            {
                // Exceptions are logged and mapped to the exception marker.
                Logger.debug(_Param.作用范围_聊天记录, exc);
                return _Param.ConStr_执行异常_信息;
            }
        }
    
        /// <summary>
        /// Whether extendfield3 marks a Sogou visitor whose "explain" column is packed by the channel. The mark is not in
        /// the repo, so no visitor is taken for one.
        /// </summary>
        public static bool checkType(string extendfield3) => false;

        /// <summary>The "explain" column of a Sogou visitor: shown as stored (see checkType).</summary>
        public static string SoGouGetExplain(string explain) => explain;

        /// <summary>
        /// Whether extendfield3 carries the Sogou ad-word mark (the export then cleans the keyword). The mark is not in the
        /// repo (as for checkType), so no visitor is taken for one and the cleaners below keep the keyword as stored.
        /// </summary>
        public static bool CheckHasQuanziGuanggaoWord(string extendfield3) => false;

        /// <summary>Whether a chat came from the Sogou mobile ad channel (its mark is not in the repo: see above).</summary>
        public static bool IsQuanzishouji(string cid, string sid) => false;

        /// <summary>The keyword without the Sogou channel's title (not in the repo: kept as stored).</summary>
        public static string removeSougouQuanziTitle(string keyword) => keyword;

        /// <summary>The keyword without the Sogou channel's end mark (not in the repo: kept as stored).</summary>
        public static string removeEndMd(string keyword) => keyword;

        /// <summary>Whether a chat is one of the Sogou assistant (its visitor identity carries SoGouTGZNZXVisitorIdentityPrefix).</summary>
        public static bool IsTGChat(string cid, string sid) =>
            !string.IsNullOrEmpty(cid) && cid.StartsWith(SoGouTGZNZXVisitorIdentityPrefix, StringComparison.OrdinalIgnoreCase);

        /// <summary>Submits the agent's audit of a Sogou assistant chat (a JObject queued by SetChatCategoryBLL).</summary>
        public static void subtgAuditInfo(System.Object state) => SubmitAudit("subtgAuditInfo", state);

        /// <summary>Submits the agent's audit of another Sogou chat (a JObject queued by SetChatCategoryBLL).</summary>
        public static void subTianruoAudit(System.Object state) => SubmitAudit("subTianruoAudit", state);

        /// <summary>
        /// Posts the audit to the Sogou address signed as CommitUserVisitorSoGou signs its request (that address and
        /// its format are the hidden string _Param.CheckSum); a failure is only logged.
        /// </summary>
        private static void SubmitAudit(string name, System.Object state)
        {
            // A state that is not a JObject throws on the cast and is only logged.
            try
            {
                // The JSON is compacted once, so the posted text and the signed text are the same
                // serialization.
                string json = ((JObject)state).ToString(Formatting.None);
                HistoryRecord.Common.Http.wwHttp http = new HistoryRecord.Common.Http.wwHttp();
                http.PostMode = 2;
                // The form carries the URL-encoded JSON, but the hash below covers the raw JSON.
                http.AddPostKey("jsonstr", HttpUtility.UrlEncode(json));
                long reqTime = DateTime.Now.Ticks;
                // The signature is SHA-1 of (reqTime + 10), U+0015 and the JSON, with no trailing
                // separator. Unlike the commit methods, there is a single attempt.
                http.GetUrl(string.Format(_Param.CheckSum, SoGouTGRandomID, reqTime, SHA1((reqTime + 10L) + "\u0015" + json).ToLower()));
                // A request error writes the method name and ErrorMsg to the log; nothing is
                // returned to the caller.
                if (http.Error) Logger.debug(name + " " + http.ErrorMsg);
            }
            catch (Exception exc)
            {
                Logger.debug(name, exc);
            }
        }
    }
}
