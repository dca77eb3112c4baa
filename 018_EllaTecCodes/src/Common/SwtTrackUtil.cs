/*
 * Turns one space-separated, URL-encoded track record into a single HTML div that can show a stay
 * time, a source link and a visited-page link. Field 0 becomes the visited-page link, field 1 the
 * source link, fields 2 and 3 their link texts, and field 6 the keyword. Operator and site
 * purviews from SwtPurviewUtil decide whether the source line appears and in which form. The
 * keyword that MakeTrackHtml settles on is handed back by ref, so a caller can pass it in as
 * searchKeyOld for the next record. Hrefs go through HrefAttr, and every other record text is
 * HTML-encoded.
 */
using System;

using System.Text;

using System.Web;

using EllaTec.Codes.Model.Enum;

using EllaTec.Codes.Model.Mod;

using EllaTec.Properties;



namespace EllaTec.Codes.Common

{

    public class SwtTrackUtil

    {

        /// <summary>
        /// Returns an empty string when the record is empty or has fewer than seven fields, or when
        /// an exception is logged before the HTML is finished.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MakeTrackHtml(ModSwtPoolSyncItem swtitem, string oldss, DateTime thetime,
                                            DateTime thetime0, string searchKeyOld, ref string searchkey)

        {
            string tmplinehtml = "";

            try

            {
                // Cleared first so the early returns also leave the caller with an empty keyword.
                searchkey = string.Empty;

                if (string.IsNullOrEmpty(oldss))

                {

                    return tmplinehtml;

                }


                string[] len = oldss.Split(' ');

                if (len.Length < 7)

                {

                    return tmplinehtml;

                }

                // Only fields 0 to 3 and 6 are URL-decoded; fields 4, 5 and 7 are used as they
                // stand.
                len[0] = HttpUtility.UrlDecode(len[0]);

                len[1] = HttpUtility.UrlDecode(len[1]);

                len[2] = HttpUtility.UrlDecode(len[2]);

                len[3] = HttpUtility.UrlDecode(len[3]);

                len[6] = HttpUtility.UrlDecode(len[6]);

                if (string.IsNullOrEmpty(len[0]))

                {

                    // A record whose fields 0 to 5 are all empty, with text in field 6 and a time
                    // in field 7, becomes a short line: the time as yyyy-MM-dd HH:mm:ss followed
                    // by the encoded field 6, with no stay time or links.
                    if (string.IsNullOrEmpty(len[1]) && string.IsNullOrEmpty(len[2])
                            && string.IsNullOrEmpty(len[3]) && string.IsNullOrEmpty(len[4])
                            && string.IsNullOrEmpty(len[5]) && !string.IsNullOrEmpty(len[6])
                            && !string.IsNullOrEmpty(len[7]))

                    {

                        tmplinehtml = "<div class='track'>" + DateTime.Parse(len[7]).ToString("yyyy-MM-dd HH:mm:ss")
                                        + " " + HttpUtility.HtmlEncode(len[6]) + "</div>";

                        return tmplinehtml;

                    }

                }


                StringBuilder sb = new StringBuilder();

                sb.Append("<div class='track'>");

                // DateTime.MinValue in thetime0 means there is no earlier time, so the stay-time
                // prefix is left out.
                if (thetime0 != DateTime.MinValue)

                {

                    TimeSpan span = thetime - thetime0;

                    // Whole minutes are floored from the total and seconds taken from the span's
                    // seconds part. For example, 90 s gives 1 and 30, and a span under one second
                    // gives 0 and 0, which is then shown as 1 second.
                    double minutes = Math.Floor(span.TotalMinutes);

                    int seconds = span.Seconds;

                    if (minutes + seconds == 0d)

                    {

                        seconds = 1;

                    }

                    sb.Append(string.Format(Resources.TrackStayTimeFormat, minutes, seconds) + " ");

                }


                // Empty or placeholder keywords fall back to searchKeyOld when one was given, so a
                // visit without a keyword carries the previous keyword forward.
                searchkey = len[6];

                if (string.IsNullOrEmpty(searchkey) || searchkey == "#SKY1#"
                        || searchkey == Resources.TrackNoKeyword || searchkey == "{#reloc"
                        || searchkey.Contains("*#"))

                {

                    if (!string.IsNullOrEmpty(searchKeyOld))

                    {

                        searchkey = searchKeyOld;

                    }

                }


                // This fixed literal phrase is never kept as a keyword, whether it came from the
                // record or from searchKeyOld.
                if (!string.IsNullOrEmpty(searchkey) && searchkey == "访问 服务器防火墙")

                {

                    searchkey = string.Empty;

                }


                // flag1 allows the keyword form of the source line. It is true for an admin, for
                // an operator without purview k27, or, below, for any site lacking site purview
                // k15. flag2 is only true for a non-admin operator holding k50.
                bool flag1 = swtitem.IsAdmin || !SwtPurviewUtil.CheckOperatorPurview(swtitem, EnumOperatorPurview.k27);

                bool flag2 = !swtitem.IsAdmin && SwtPurviewUtil.CheckOperatorPurview(swtitem, EnumOperatorPurview.k50);

                if (!SwtPurviewUtil.CheckSitePurview(swtitem.SwtLoginResult.SitePV, EnumSitePurview.k15))

                {

                    flag1 = true;

                }


                if (!string.IsNullOrEmpty(len[1]))

                {

                    // The bare placeholder can only still be here when searchKeyOld was empty. The
                    // line then reads as a direct visit, or as a search with the no-keyword marker
                    // when GetSearchEngine recognises the source.
                    if (searchkey == "#SKY1#")

                    {

                        if (flag1)

                        {

                            string url2 = SwtLandPageUtil.GetDomain(len[1]);

                            string sss = SwtLandPageUtil.GetSearchEngine(len[1]);

                            if (string.IsNullOrEmpty(sss))

                            {

                                sb.Append(string.Concat(Resources.TrackDirectVisit, "<a href='", HrefAttr(len[1]),
                                    "' target='_blank' title='", HttpUtility.HtmlEncode(len[1]), "'>",
                                    HttpUtility.HtmlEncode(string.IsNullOrEmpty(len[3]) ? url2 : len[3]), "</a><br/>"));

                            }

                            else

                            {

                                sb.Append(string.Concat(
                                    string.Format(Resources.TrackSearchFormat, "<a>" + Resources.TrackNoKeyword + "</a>"),
                                    "<a href='", HrefAttr(len[1]), "' target='_blank' title='", HttpUtility.HtmlEncode(len[1]), "'>",
                                    HttpUtility.HtmlEncode(string.IsNullOrEmpty(len[3]) ? url2 : len[3]), "</a><br/>"));

                            }

                        }

                    }

                    else if (searchkey == null)

                    {

                        sb.Append(string.Concat(Resources.TrackLinkVisit, "<a href='", HrefAttr(len[1]),
                            "' target='_blank' title='", HttpUtility.HtmlEncode(len[1]), "'>",
                            HttpUtility.HtmlEncode(string.IsNullOrEmpty(len[3]) ? SwtLandPageUtil.GetLastUrl(len[1]) : len[3]), "</a><br/>"));

                    }

                    else if (flag1)

                    {

                        // The keyword is still empty or a placeholder, so a keyword parsed from
                        // the source URL takes its place when GetSearchKey finds one.
                        if (string.IsNullOrEmpty(searchkey) || searchkey == "访问 服务器防火墙"
                                || searchkey == "#SKY1#" || searchkey.Contains(Resources.TrackNoKeyword)
                                || searchkey.Contains("{#reloc") || searchkey.Contains("*#"))

                        {

                            string key = SwtLandPageUtil.GetSearchKey(len[1]);

                            if (!string.IsNullOrEmpty(key))

                            {

                                searchkey = key;

                            }

                        }


                        bool keyIsMarkup = false;

                        // The exact placeholder is swapped for markup, and keyIsMarkup stops the
                        // search-format branch from HTML-encoding it.
                        if (string.Compare(searchkey, "{#reloc") == 0)

                        {

                            searchkey = "<a>" + Resources.TrackNoKeyword + "</a>";

                            keyIsMarkup = true;

                        }


                        // Operators with flag2 see a plain link-visit line titled by domain and
                        // never see the keyword.
                        if (flag2)

                        {

                            sb.Append(string.Concat(Resources.TrackLinkVisit, "<a href='", HrefAttr(len[1]),
                                "' target='_blank' title='", HttpUtility.HtmlEncode(len[1]), "'>",
                                HttpUtility.HtmlEncode(string.IsNullOrEmpty(len[3]) ? SwtLandPageUtil.GetDomain(len[1]) : len[3]), "</a><br/>"));

                        }

                        else

                        {

                            // A source URL ending in g_id=#SKY1# gets the fixed prefix put in
                            // front of the keyword before it is shown.
                            if (len[1].Contains("g_id=") && len[1].EndsWith("g_id=#SKY1#"))

                            {

                                searchkey = "访问 " + searchkey;

                            }


                            if (string.IsNullOrEmpty(searchkey))

                            {

                                sb.Append(string.Concat(Resources.TrackLinkVisit, "<a href='", HrefAttr(len[1]),
                                    "' target='_blank' title='", HttpUtility.HtmlEncode(len[1]), "'>",
                                    HttpUtility.HtmlEncode(string.IsNullOrEmpty(len[3]) ? SwtLandPageUtil.GetLastUrl(len[1]) : len[3]), "</a><br/>"));

                            }

                            else

                            {

                                sb.Append(string.Concat(string.Format(Resources.TrackSearchFormat,
                                        keyIsMarkup ? searchkey : HttpUtility.HtmlEncode(searchkey)),
                                    "<a href='", HrefAttr(len[1]), "' target='_blank' title='", HttpUtility.HtmlEncode(len[1]), "'>",
                                    HttpUtility.HtmlEncode(string.IsNullOrEmpty(len[3]) ? SwtLandPageUtil.GetDomain(len[1]) : len[3]), "</a><br/>"));

                            }

                        }

                    }

                }


                // The visited-page link is always added after any source line. When field 2 is
                // empty, its text comes from GetLastUrl on field 0.
                sb.Append(string.Concat(Resources.TrackPageVisit, "<a href='", HrefAttr(len[0]), "' title='", HttpUtility.HtmlEncode(len[0]), "'>",
                    HttpUtility.HtmlEncode(string.IsNullOrEmpty(len[2]) ? SwtLandPageUtil.GetLastUrl(len[0]) : len[2]), "</a>"));

                sb.Append("</div>");

                tmplinehtml = sb.ToString();

                // Runs of six '#' left in the finished HTML are turned into single spaces.
                // HtmlEncode leaves '#' unchanged, so encoded text is affected too.
                if (tmplinehtml.IndexOf("######") > -1)

                {

                    tmplinehtml = tmplinehtml.Replace("######", " ");

                }

            }

            catch (Exception ex)

            {

                ErrorLog.AddErrorLog(ex, "SwtTrackUtil.MakeTrackHtml");

            }

            return tmplinehtml;

        }

        private static string HrefAttr(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                // Null and empty input come back as given.
                return url;
            }

            int colon = url.IndexOf(':');
            if (colon > -1)
            {
                int end = url.IndexOfAny(new[] { '/', '?', '#' });
                if (end < 0 || colon < end)
                {
                    string scheme = url.Substring(0, colon).Trim().ToLowerInvariant();
                    if (scheme != "http" && scheme != "https")
                    {
                        return "#";
                    }
                }
            }

            return HttpUtility.HtmlEncode(url);
        }

    }

}
