// ConvertTo stands in part 006 (ObdaNor, referenced): its IP, time and text conversions.
using ConvertTo = ObdaNor.ConvertTo;
using System;
using System.Collections.Generic;
using System.Web;
using System.Text.RegularExpressions;
using System.Text;
using EllaTec.Codes.Model.Mod;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Common;
namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 解析来访URL工具
    /// </summary>
    public class SwtLandPageUtil
    {
        /// <summary>
        /// Every literal text this class compares, searches, matches or emits comes through this
        /// one wrapper, looked up by numeric id.
        /// </summary>
        private static string GetText(int id)
        {
            return gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
        }

        #region 搜索引擎分辨

        /// <summary>
        /// 获取搜索引擎分辨
        /// 获取来访URL的搜索引擎信息
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetSearchEngine(string url)
        {
            // Returns the empty string for a null or empty url, when the host part comes out
            // empty, and when no host test matches.
            string urlHost = "";
            string result = "";

            if (string.IsNullOrEmpty(url))
                return result;

            // Only the part GetDomain returns is tested: the lower-cased url cut before the first
            // occurrence of its cut text. Texts beyond that cut cannot cause a match.
            urlHost = GetDomain(url);
            if (string.IsNullOrEmpty(urlHost))
                return result;

            //忽略大小写，搜索字符
            if (urlHost.IndexOf(GetText(130996), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(49492);
            }
            else if (urlHost.IndexOf(GetText(533198), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(49458);
            }
            else if (urlHost.IndexOf(GetText(492850), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(533224);
            }
            else if (urlHost.IndexOf(GetText(492868), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(49492);
            }
            else if (urlHost.IndexOf(GetText(485706), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(49472);
            }
            else if (urlHost.IndexOf(GetText(533244), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(49528);
            }
            else if (urlHost.IndexOf(GetText(492924), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(49544);
            }
            else if (urlHost.IndexOf(GetText(141008), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(49510);
            }
            // SoGouTGManage.VytzxnTXXX(urlHost): a second Sogou host test that stands nowhere, its host held back like the
            // ones above; the branch stays and matches nothing.
            else if (false)
            {
                result = GetText(49510);
            }
            else if (urlHost.IndexOf(GetText(213182), StringComparison.OrdinalIgnoreCase) > -1
                || urlHost.IndexOf(GetText(533260), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(49560);
            }
            else if (urlHost.IndexOf(GetText(492946), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(49572);
            }
            else if (urlHost.IndexOf(GetText(492972), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(492996);
            }
            else if (urlHost.IndexOf(GetText(493012), StringComparison.OrdinalIgnoreCase) > -1)
            {
                result = GetText(49592);
            }
            // ShenMaTGManage.sgozmqacGN(urlHost): a second ShenMa host test that stands nowhere (ShenMaTGManage is not in
            // the repo), its host held back like the ones above; the branch stays and matches nothing.
            else if (false)
            {
                result = GetText(49592);
            }

            return result;
        }

        #endregion

        #region 获取域名
        /// <summary>
        /// 获取域名
        /// </summary>
        /// <param name="_url"></param>
        /// <returns></returns>
        public static string GetDomain(string _url)
        {
            // Null or empty input yields the empty string.
            var result = "";
            if (string.IsNullOrEmpty(_url))
                return result;

            // Lower-casing and trimming happen before every test below, so the returned part is
            // lower case.
            _url = _url.ToLower().Trim();
            // When the url starts with this text, both texts are removed wherever they occur in
            // the string, not only at its start, because Replace acts on every occurrence.
            if (_url.StartsWith(GetText(17980)))
            {
                _url = _url.Replace(GetText(124316), "").Replace(GetText(124334), "");
            }

            // The result is everything before the first occurrence of the cut text, searched from
            // index 0, or the whole prepared string when the text does not occur. For example, a
            // first occurrence at index 14 returns characters 0 to 13.
            var n = _url.IndexOf(GetText(17974), 0);
            if (n == -1)
            {
                result = _url;
            }
            else
            {
                result = _url.Substring(0, n);
            }

            return result;
        }

        #endregion

        #region 获取一层级URL
        /// <summary>
        /// 获取一层级URL
        /// </summary>
        /// <param name="_url"></param>
        /// <returns></returns>
        public static string GetFirstUrl(string _url)
        {
            var result = "";
            var n = 0;

            // Null input or input shorter than 8 characters gives the empty string. Unlike
            // GetDomain, the url is neither trimmed nor lower-cased.
            if (_url == null || _url.Length < 8)
                return result;

            // Searching from index 8 keeps the first 8 characters out of the cut, so an occurrence
            // inside them is ignored. For example, a 30-character url whose cut text next occurs
            // at index 19 returns characters 0 to 18; with no later occurrence, the whole url is
            // returned.
            n = _url.IndexOf(GetText(17974), 8);
            if (n == -1)
            {
                result = _url;
            }
            else
            {
                result = _url.Substring(0, n);
            }

            return result;
        }

        #endregion

        #region 获取最后访问URL
        /// <summary>
        /// 获取最后访问URL
        /// </summary>
        /// <param name="_url"></param>
        /// <returns></returns>
        public static string GetLastUrl(string _url)
        {
            var result = "";
            // Null or empty input yields the empty string.
            if (string.IsNullOrEmpty(_url))
                return result;

            // When this system setting is on, the url is returned in full and none of the
            // shortening below applies.
            if (EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.SystemParaSetting_ShowCompleteFirstVisitTrack)
                return _url;

            // A url containing the first text but not the second is replaced by one of two fixed
            // texts, chosen by whether it contains a third text. Nothing of the url itself is
            // returned then.
            if (_url.Contains(GetText(533282)) && !_url.Contains(GetText(533298)))
            {
                _url = _url.Contains(GetText(533310)) ? GetText(533322) : GetText(533342);
                return _url;
            }

            // If Acturl's pattern matches, its first captured group replaces the url for every
            // following step; with no match, the url stays as is.
            var urlArr = Acturl(_url);
            if (urlArr != null)
            {
                _url = urlArr[0];
            }

            // Values shorter than 8 characters, or not starting with this text (ignoring case),
            // skip the path extraction and are only capped. For example, a 75-character value
            // becomes its first 60 characters followed by the suffix text.
            if (_url.Length < 8 || !_url.StartsWith(GetText(17980), StringComparison.OrdinalIgnoreCase))
            {
                if (_url.Length > 60)
                {
                    _url = _url.Substring(0, 60) + GetText(36992);
                }
                return _url;
            }

            // The search again starts at index 8, as in GetFirstUrl. When the text is absent, or
            // fewer than 5 characters remain from it to the end (length 25 with n at 22 leaves 3),
            // only one text is stripped and the rest kept. Otherwise the tail from n onward is
            // kept.
            var n = _url.IndexOf(GetText(17974), 8);
            if (n == -1 || _url.Length - n < 5)
            {
                _url = _url.Replace(GetText(124316), "");
            }
            else
            {
                _url = _url.Substring(n, _url.Length - n);
            }

            // Final cap: anything longer than 60 characters is cut to 60 and the suffix appended,
            // so the result never exceeds 60 characters plus that suffix.
            if (!string.IsNullOrEmpty(_url) && _url.Length > 60)
            {
                _url = _url.Substring(0, 60) + GetText(36992);
            }

            result = _url;
            return result;
        }

        #endregion

        #region 获取受访首页网址
        /// <summary>
        /// 获取受访首页网址
        /// </summary>
        /// <param name="_url"></param>
        /// <returns></returns>
        public static string[] Acturl(string _url)
        {
            // Returns null for null input or when the pattern does not match. Otherwise it returns
            // a two-element array of the two named groups, the first being the one GetLastUrl
            // takes as the replacement url.
            if (_url == null)
            {
                return null;
            }

            string vrid;
            string ActURL;
            // The pattern is built on every call and matched ignoring case. A named group that
            // took no part in the match yields an empty string rather than null.
            var r = new Regex(GetText(493028), RegexOptions.IgnoreCase);
            var matchResult = r.Match(_url);
            if (matchResult.Success)
            {
                var st = matchResult.Groups;
                ActURL = st[GetText(493088)].Value;
                vrid = st[GetText(154732)].Value;
            }
            else
            {
                return null;
            }

            return new[] { ActURL, vrid };
        }

        #endregion

        #region 获取搜索关键字

        /// <summary>
        /// 获取搜索关键字
        /// </summary>
        /// <param name="_url"></param>
        /// <returns></returns>
        public static string GetSearchKey(string _url)
        {
            // Any exception raised during the parsing is swallowed by the empty catch, and the
            // method returns null. It also returns null for empty input and when no pattern
            // matches.
            try
            {
                Regex r;
                Match matchResult;
                string key;
                Encoding encoding;

                if (string.IsNullOrEmpty(_url))
                    return null;

                // Five texts are removed from the whole url before anything else, so no later
                // pattern sees them.
                _url = _url.Replace(GetText(145290), "").Replace(GetText(143566), "").Replace(GetText(214294), "").Replace(GetText(214300), "").Replace(GetText(214306), "");
                // GetSearchURL may substitute a decoded inner url, and it can return null, so the
                // result is tested again.
                _url = GetSearchURL(_url);
                if (string.IsNullOrEmpty(_url))
                    return null;

                // For urls starting with any of three texts, a dedicated pattern is tried first.
                // Its key is passed to GetEncoding1 as the encoding name, which gives UTF-8 for
                // any text that is not a known name and null only for an empty key. The key is
                // then decoded with that encoding and once more with the UTF-8 default. If the
                // pattern does not match, or the key is empty, control falls through to the
                // general patterns.
                if (_url.StartsWith(GetText(484888)) || _url.StartsWith(GetText(484932)) || _url.StartsWith(GetText(484978)))
                {
                    r = new Regex(GetText(485008), RegexOptions.IgnoreCase);
                    matchResult = r.Match(_url);
                    if (matchResult.Success)
                    {
                        key = matchResult.Groups[GetText(250142)].Value;
                        encoding = GetEncoding1(key);
                        if (encoding != null)
                            return HttpUtility.UrlDecode(HttpUtility.UrlDecode(key, encoding));
                    }
                }

                r = new Regex(GetText(533366), RegexOptions.IgnoreCase);
                // This pattern runs on a once-decoded copy of the url, so its key is already
                // decoded text, while the encoding group below is read from the undecoded url.
                matchResult = r.Match(HttpUtility.UrlDecode(_url));
                if (matchResult.Success)
                {
                    key = matchResult.Groups[GetText(250142)].Value;
                    // An empty key on a url containing this text returns a fixed text instead of
                    // trying the later patterns.
                    if (string.IsNullOrEmpty(key) && _url.IndexOf(GetText(485642)) > -1)
                        return GetText(114520);

                    // The encoding named in the url is accepted only if decoding the key with it
                    // and encoding it back reproduces the key, ignoring case. Otherwise the key is
                    // decoded with the encoding GetUrlEncoding infers, then decoded once more with
                    // UTF-8.
                    r = new Regex(GetText(485660), RegexOptions.IgnoreCase);
                    matchResult = r.Match(_url);
                    if (matchResult.Success)
                    {
                        encoding = GetEncoding1(matchResult.Groups[GetText(250142)].Value);
                        var decoded = HttpUtility.UrlDecode(key, encoding);
                        if (string.Compare(HttpUtility.UrlEncode(decoded, encoding), key, true) == 0)
                            return decoded;
                    }
                    return HttpUtility.UrlDecode(HttpUtility.UrlDecode(key, GetUrlEncoding(key)));
                }

                // Urls containing this text get their own pattern; the same id is also tested as a
                // host in GetSearchEngine. Without a key match, a url of this kind returns the
                // fixed text instead of going on to the later patterns.
                if (_url.IndexOf(GetText(485706)) > -1)
                {
                    r = new Regex(GetText(485726), RegexOptions.IgnoreCase);
                    matchResult = r.Match(_url);
                    if (!matchResult.Success)
                        return GetText(114520);

                    key = matchResult.Groups[GetText(250142)].Value;
                    r = new Regex(GetText(485660), RegexOptions.IgnoreCase);
                    matchResult = r.Match(_url);
                    if (matchResult.Success)
                    {
                        // A named encoding equal to the text for id 484444 is mapped to the one
                        // for id 484456 before lookup, the same mapping GetEncoding1 applies.
                        var ie = matchResult.Groups[GetText(250142)].Value;
                        if (ie.Equals(GetText(484444), StringComparison.OrdinalIgnoreCase))
                            ie = GetText(484456);
                        encoding = GetEncoding1(ie);
                        if (encoding != null)
                            return HttpUtility.UrlDecode(key, encoding);
                    }
                    // Without a usable encoding group, the encoding is inferred from the key's
                    // round trip by GetUrlEncoding.
                    return HttpUtility.UrlDecode(key, GetUrlEncoding(key));
                }

                // The remaining patterns are tried in this order, and the first that matches
                // returns. Each reads the same named group as the key and differs only in how the
                // decoding is chosen: an inferred encoding, a fixed encoding name, a name read
                // from the url, or StringUtil.CommonDecode.
                r = new Regex(GetText(534014), RegexOptions.IgnoreCase);
                matchResult = r.Match(_url);
                if (matchResult.Success)
                {
                    key = matchResult.Groups[GetText(250142)].Value;
                    return HttpUtility.UrlDecode(key, GetUrlEncoding(key));
                }

                r = new Regex(GetText(486512), RegexOptions.IgnoreCase);
                matchResult = r.Match(_url);
                if (matchResult.Success)
                {
                    key = matchResult.Groups[GetText(250142)].Value;
                    return StringUtil.CommonDecode(key);
                }

                r = new Regex(GetText(486658), RegexOptions.IgnoreCase);
                matchResult = r.Match(_url);
                if (matchResult.Success)
                {
                    key = matchResult.Groups[GetText(250142)].Value;
                    // The key is first decoded with one encoding. If the result holds any
                    // character outside the ranges above65520 accepts, the key is decoded again
                    // with the second encoding that GetUrlEncoding also tries, and that result is
                    // returned without further checks.
                    var decoded = HttpUtility.UrlDecode(key, Encoding.GetEncoding(GetText(484456)));
                    if (decoded.Length > 0 && above65520(decoded))
                        return HttpUtility.UrlDecode(key, Encoding.GetEncoding(GetText(484504)));
                    return decoded;
                }

                r = new Regex(GetText(487032), RegexOptions.IgnoreCase);
                matchResult = r.Match(_url);
                if (matchResult.Success)
                {
                    key = matchResult.Groups[GetText(250142)].Value;
                    r = new Regex(GetText(485660), RegexOptions.IgnoreCase);
                    matchResult = r.Match(_url);
                    if (matchResult.Success)
                    {
                        // A null from GetEncoding1 here only means the encoding group was empty.
                        // Any other name, known or not, yields an encoding, so the fixed fallback
                        // applies only then or when the encoding pattern does not match.
                        encoding = GetEncoding1(matchResult.Groups[GetText(250142)].Value);
                        if (encoding != null)
                            return HttpUtility.UrlDecode(key, encoding);
                    }
                    return HttpUtility.UrlDecode(key, Encoding.GetEncoding(GetText(487096)));
                }

                r = new Regex(GetText(487112), RegexOptions.IgnoreCase);
                matchResult = r.Match(_url);
                if (matchResult.Success)
                {
                    key = matchResult.Groups[GetText(250142)].Value;
                    return HttpUtility.UrlDecode(key, GetUrlEncoding(key));
                }

                r = new Regex(GetText(487726), RegexOptions.IgnoreCase);
                matchResult = r.Match(_url);
                if (matchResult.Success)
                {
                    key = matchResult.Groups[GetText(250142)].Value;
                    return HttpUtility.UrlDecode(key, Encoding.GetEncoding(GetText(487878)));
                }

                r = new Regex(GetText(487900), RegexOptions.IgnoreCase);
                matchResult = r.Match(_url);
                if (matchResult.Success)
                {
                    key = matchResult.Groups[GetText(250142)].Value;
                    return HttpUtility.UrlDecode(key, Encoding.GetEncoding(GetText(487096)));
                }

                r = new Regex(GetText(488110), RegexOptions.IgnoreCase);
                matchResult = r.Match(_url);
                if (matchResult.Success)
                {
                    key = matchResult.Groups[GetText(250142)].Value;
                    return HttpUtility.UrlDecode(key, Encoding.GetEncoding(GetText(488698)));
                }

                r = new Regex(GetText(488714), RegexOptions.IgnoreCase);
                matchResult = r.Match(_url);
                if (matchResult.Success)
                {
                    key = matchResult.Groups[GetText(250142)].Value;
                    return HttpUtility.UrlDecode(key, Encoding.GetEncoding(GetText(325864)));
                }

                r = new Regex(GetText(488822), RegexOptions.IgnoreCase);
                matchResult = r.Match(_url);
                if (matchResult.Success)
                {
                    key = matchResult.Groups[GetText(250142)].Value;
                    r = new Regex(GetText(489104), RegexOptions.IgnoreCase);
                    matchResult = r.Match(_url);
                    if (matchResult.Success)
                        return HttpUtility.UrlDecode(key, Encoding.GetEncoding(matchResult.Groups[GetText(250142)].Value));
                    return HttpUtility.UrlDecode(key, GetUrlEncoding(key));
                }
            }
            catch
            {
            }
            // Reached when no pattern matched or an exception was swallowed.
            return null;
        }
        #endregion

        #region 编码辅助

        /// <summary>
        /// 检测字符串中是否存在ASCII、常用符号和中日韩文字以外的字符
        /// </summary>
        public static bool above65520(string s)
        {
            // Returns true at the first character outside three ranges: 0–127, 8192–8959
            // (U+2000–U+22FF) and 12352–40959 (U+3040–U+9FFF). An empty string returns false. For
            // example, "ab" followed by a character with code 233 returns true, while a string
            // made only of characters with code 20013 returns false.
            int i, sl;
            int c;

            for (i = 0, sl = s.Length; i < sl; i++)
            {
                c = s[i];
                if (c >= 0 && c <= 127)
                    continue;
                if (c >= 8192 && c <= 8959)
                    continue;
                if (c >= 12352 && c <= 40959)
                    continue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 根据编码前后是否一致推断URL参数的编码
        /// </summary>
        private static Encoding GetUrlEncoding(string value)
        {
            // Parts matched by two patterns, and one literal text, are removed so that only the
            // remainder takes part in the round-trip tests.
            value = Regex.Replace(value, GetText(199930), "");
            value = value.Replace(GetText(38512), "");
            value = Regex.Replace(value, GetText(484470), "");

            // If decoding as UTF-8 and encoding back reproduces the value, ignoring case, the
            // first encoding name is chosen. Next the second encoding is tried the same way. When
            // neither round trip holds, the first name is returned as the default, so this method
            // never returns null.
            var decoded = HttpUtility.UrlDecode(value, Encoding.UTF8);
            if (string.Compare(HttpUtility.UrlEncode(decoded, Encoding.UTF8), value, true) == 0)
                return Encoding.GetEncoding(GetText(484456));

            var otherEncoding = Encoding.GetEncoding(GetText(484504));
            decoded = HttpUtility.UrlDecode(value, otherEncoding);
            if (string.Compare(HttpUtility.UrlEncode(decoded, otherEncoding), value, true) == 0)
                return otherEncoding;

            return Encoding.GetEncoding(GetText(484456));
        }

        /// <summary>
        /// 得到正确的编码
        /// </summary>
        /// <param name="ie"></param>
        /// <returns></returns>
        public static Encoding GetEncoding1(string ie)
        {
            Encoding result;
            // Returns null only for a null or empty name. The text for id 484444, compared after
            // lower-casing, is mapped to the one for 484456. Any name Encoding.GetEncoding rejects
            // falls back to UTF-8 in the catch, so callers' null checks catch only empty input.
            if (string.IsNullOrEmpty(ie))
                return null;
            try
            {
                if (String.Compare(ie.ToLower(), GetText(484444)) == 0)
                    ie = GetText(484456);
                result = Encoding.GetEncoding(ie);
            }
            catch
            {
                result = Encoding.UTF8;
            }
            return result;
        }


        /// <summary>
        /// 获取搜索地址
        /// </summary>
        /// <param name="_url"></param>
        /// <returns></returns>
        public static string GetSearchURL(string _url)
        {
            string results;
            try
            {
                // Returns null for null or empty input. When the pattern matches, its named group
                // is URL-decoded and the suffix text appended; a group "x%20y" yields "x y"
                // followed by that suffix. Otherwise, including after a caught exception, the
                // input is returned unchanged.
                if (string.IsNullOrEmpty(_url))
                    return null;

                Regex r = new Regex(GetText(484520), RegexOptions.IgnoreCase);
                Match matchResult = r.Match(_url);
                if (matchResult.Success)
                {
                    results = HttpUtility.UrlDecode(matchResult.Groups[GetText(250142)].Value) + GetText(484620);
                    return results;
                }
            }
            catch { }
            results = _url;
            return results;
        }


        #endregion

        #region 外模块2

        /// <summary>
        /// Splits the notice text into entries and rewrites each one. Two exact entries map to
        /// fixed replacements. Entries starting with a prefix text are URL-decoded and have every
        /// occurrence of that prefix removed. All others are only URL-decoded.
        /// </summary>
        public static List<string> GetSwtVisitorNoticeInfo(string swtinfo)
        {
            var arr = new List<string>();
            try
            {
                // StringUtil.ClearEndLIBR processes the text before splitting, and the split
                // option drops empty pieces.
                swtinfo = StringUtil.ClearEndLIBR(swtinfo);
                var tempList = swtinfo.Split(new[] { gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(131474) }, StringSplitOptions.RemoveEmptyEntries);
                if (tempList.Length > 0)
                {
                    foreach (var ent in tempList)
                    {
                        // The duplicate test compares the raw piece with entries already stored in
                        // rewritten form, so a piece is skipped only when an equal rewritten entry
                        // is already in the list.
                        if (!arr.Contains(ent))
                        {
                            var tempEnt = ent;
                            if (ent == gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(141992))
                            {
                                tempEnt = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(142012);
                            }
                            else if (ent == gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(142026))
                            {
                                tempEnt = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(142046);
                            }
                            else if (tempEnt.StartsWith(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(131728)))
                            {
                                tempEnt = HttpUtility.UrlDecode(tempEnt).Replace(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(131728), "");
                            }
                            else
                            {
                                tempEnt = HttpUtility.UrlDecode(tempEnt);
                            }
                            arr.Add(tempEnt);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged under a fixed label, and the entries collected so far
                // are still returned.
                ErrorLog.AddErrorLog(e, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(534486));
            }
            return arr;
        }

        private static bool IsIpFromLng(ModSwtPoolSyncItem swtitem)
        {
            // True when the item's language field equals any of three texts. GetSwtSessionInfo
            // then appends the encoded ipfrom1 and the checked language key to the IP value.
            return swtitem.Lng == GetText(132982) || swtitem.Lng == GetText(325864) || swtitem.Lng == GetText(325876);
        }

        /// <summary>
        /// 生成会话信息
        /// </summary>
        /// <returns></returns>
        public static JObject GetSwtSessionInfo(ModSwtPoolSyncItem swtitem, string info1, bool timepm, string ipfrom1, string ipfrom2)
        {
            // Properties are added only for parts that are present and non-empty, so the returned
            // object may lack any key. On any exception the error is logged and the partly filled
            // object is returned.
            JObject jo = new JObject();
            try
            {
                // info1 is split on single spaces with empty parts kept, so positions stay fixed.
                // Every part is URL-decoded and passed through IsolateCefSensitiveWords before any
                // part is read. A null info1 throws here and ends in the catch with an empty
                // object.
                var arr = info1.Split(' ');
                string arrvalue;

                for (var k = 0; k < arr.Length; k++)
                {
                    arr[k] = SwtAntiInjectionUtil.IsolateCefSensitiveWords(HttpUtility.UrlDecode(arr[k]));
                }

                // At least 13 parts are required because indexes 0 to 12 are read below without
                // further checks.
                if (arr.Length < 13)
                    return jo;

                // Part 13 is read only from 16 parts upward, and parts 14 to 16 only from 17
                // upward. A value equal to this text counts as missing.
                if (arr.Length > 15)
                {
                    arrvalue = arr[13];
                    if (!string.IsNullOrEmpty(arrvalue) && arrvalue != GetText(141090))
                    {
                        // With timepm false, the value is converted by ConvertTo.DateToLocalTime
                        // and formatted with the format text; with timepm true, it is stored as
                        // received.
                        if (!timepm)
                            arrvalue = ConvertTo.DateToLocalTime(arrvalue).ToString(GetText(6112));
                        jo.Add(GetText(534582), arrvalue);
                    }

                    if (arr.Length > 16)
                    {
                        arrvalue = arr[16];
                        if (!string.IsNullOrEmpty(arrvalue) && arrvalue != GetText(141090))
                        {
                            if (!timepm)
                                arrvalue = ConvertTo.DateToLocalTime(arrvalue).ToString(GetText(6112));
                            jo.Add(GetText(534618), arrvalue);
                        }

                        arrvalue = arr[14];
                        // Parts 14 and 15 are stored as received, but only when BelnoRix.ToInt
                        // gives a value above zero.
                        if (BelnoRix.ToInt(arrvalue) > 0)
                            jo.Add(GetText(534652), arrvalue);

                        arrvalue = arr[15];
                        if (BelnoRix.ToInt(arrvalue) > 0)
                            jo.Add(GetText(534704), arrvalue);
                    }
                }

                arrvalue = arr[0];
                if (!string.IsNullOrEmpty(arrvalue))
                    jo.Add(GetText(30608), arrvalue);

                arrvalue = arr[1];
                string[] ipArr = null;
                // ipfrom1 is split on '|' with empty pieces dropped. So "a|b" gives a first entry
                // "a", while "||" gives no entries and control falls to the branch that uses part
                // 1.
                if (!string.IsNullOrEmpty(ipfrom1))
                    ipArr = ipfrom1.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                if (ipArr != null && ipArr.Length > 0)
                {
                    // Admins and holders of purview k57 see part 1 under the IP key and the first
                    // ipfrom1 entry under a separate key. Others see only the first ipfrom1 entry
                    // under the IP key.
                    var ispower = swtitem.IsAdmin || SwtPurviewUtil.CheckOperatorPurview(swtitem, EnumOperatorPurview.k57);
                    if (!ispower)
                        arrvalue = ipArr[0];
                    // For the three matching languages, the IP value is extended with a separator
                    // text, the URL-encoded ipfrom1, the separator again, and the language key
                    // checked from part 9.
                    if (IsIpFromLng(swtitem))
                        arrvalue = string.Concat(arrvalue, GetText(6568), HttpUtility.UrlEncode(ipfrom1), GetText(6568), LanguageUtil.CheckLngKey(arr[9]));
                    jo.Add(GetText(166164), arrvalue);
                    if (ispower)
                        jo.Add(GetText(534766), ipArr[0]);
                }
                else if (!string.IsNullOrEmpty(arrvalue))
                {
                    if (IsIpFromLng(swtitem))
                        arrvalue = string.Concat(arrvalue, GetText(6568), HttpUtility.UrlEncode(ipfrom1), GetText(6568), LanguageUtil.CheckLngKey(arr[9]));
                    jo.Add(GetText(166164), arrvalue);
                }

                arrvalue = arr[2];
                var arrvalue3 = arr[3];
                // With ipfrom2 present, privileged callers get part 2 (or a fixed text when it
                // contains this text) plus ipfrom2 under its own key. Others get ipfrom2 in place
                // of part 2.
                if (!string.IsNullOrEmpty(ipfrom2))
                {
                    if (swtitem.IsAdmin || SwtPurviewUtil.CheckOperatorPurview(swtitem, EnumOperatorPurview.k57))
                    {
                        if (!string.IsNullOrEmpty(arrvalue))
                            jo.Add(GetText(166142), arrvalue.IndexOf(GetText(309542)) > -1 ? GetText(146070) : arrvalue);
                        jo.Add(GetText(534804), ipfrom2);
                    }
                    else
                    {
                        jo.Add(GetText(166142), ipfrom2);
                    }

                    // JObject.Add throws on a repeated key, so on each path this online-type key
                    // is added at most once with Add.
                    if (!string.IsNullOrEmpty(arrvalue) && !string.IsNullOrEmpty(arrvalue3) && swtitem.Lng == GetText(132982))
                        jo.Add(GetText(534838), StringUtil.GetOnlineType(arrvalue));
                }
                else if (!string.IsNullOrEmpty(arrvalue))
                {
                    jo.Add(GetText(166142), arrvalue.IndexOf(GetText(309542)) > -1 ? GetText(146070) : arrvalue);
                    if (!string.IsNullOrEmpty(arrvalue3) && swtitem.Lng == GetText(132982))
                        jo.Add(GetText(534838), StringUtil.GetOnlineType(arrvalue));
                }

                if (!string.IsNullOrEmpty(arrvalue3))
                {
                    jo.Add(GetText(534870), arrvalue3);
                    if (swtitem.Lng == GetText(132982))
                        jo[GetText(534838)] = StringUtil.GetOnlineType(arrvalue3);
                }

                arrvalue = arr[7];
                if (!string.IsNullOrEmpty(arrvalue))
                    jo.Add(GetText(166190), arrvalue);

                arrvalue = arr[8];
                if (!string.IsNullOrEmpty(arrvalue))
                {
                    // Part 8 is turned into an integer by BelnoRix.ToInt and then into text by
                    // StringUtil.ColorDepthTostring before it is stored.
                    arrvalue = StringUtil.ColorDepthTostring(BelnoRix.ToInt(arrvalue));
                    jo.Add(GetText(166224), arrvalue);
                }

                arrvalue = arr[9];
                if (!string.IsNullOrEmpty(arrvalue))
                    jo.Add(GetText(166266), arrvalue);

                arrvalue = arr[10];
                if (!string.IsNullOrEmpty(arrvalue))
                {
                    // Part 10 is converted by StringUtil.TimeZonetoString before it is stored.
                    arrvalue = StringUtil.TimeZonetoString(arrvalue);
                    jo.Add(GetText(166282), arrvalue);
                }

                arrvalue = arr[11];
                // Parts 11, 12 and, from 18 parts upward, 17 are capped at 150 characters plus a
                // suffix text; a 200-character value keeps its first 150.
                if (!string.IsNullOrEmpty(arrvalue))
                    jo.Add(GetText(166302), arrvalue.Length > 150 ? arrvalue.Substring(0, 150) + GetText(534898) : arrvalue);

                arrvalue = arr[12];
                if (!string.IsNullOrEmpty(arrvalue))
                    jo.Add(GetText(166338), arrvalue.Length > 150 ? arrvalue.Substring(0, 150) + GetText(534898) : arrvalue);

                if (arr.Length > 17)
                {
                    arrvalue = arr[17];
                    if (!string.IsNullOrEmpty(arrvalue))
                        jo.Add(GetText(166372), arrvalue.Length > 150 ? arrvalue.Substring(0, 150) + GetText(534898) : arrvalue);
                }
            }
            catch (System.Exception ex)
            {
                // The exception is logged under a fixed label, and whatever properties were added
                // before it stay in the returned object.
                ErrorLog.AddErrorLog(ex, GetText(534914));
            }
            return jo;

        }
        #endregion

    }
}
