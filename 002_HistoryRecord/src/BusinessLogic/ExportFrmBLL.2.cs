/*
 * Renders one browsing track as an HTML fragment for export. The fragment is a div tagged with the
 * track's pid and cid, a time stamp, an optional origin link and a link to the visited page. The
 * origin link can show the referring page, a search engine or a search keyword. The track's url,
 * refer and rdomain are decoded in place with JAP.JAPDecode and then URL decoding, and every URL
 * or title placed in markup is HTML-encoded. Two permission flags from
 * PublicData.Instance.HistoryInitData decide how much of the origin is shown, and any exception is
 * logged and yields an empty string.
 */
using Net.HtmlUI;
using Dapper;
using AutoMapper.Internal;
using HistoryRecord.Model.SqliteModel;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Common;
using System;
using System.Data.SQLite;
using System.Linq;
using System.Web;
using System.Runtime.CompilerServices;
using System.Text;
using JAP = ZalneZo.JAP;

namespace HistoryRecord.BusinessLogic
{
    public partial class ExportFrmBLL : JSObject
    {
        /// <summary>
        /// Returns an empty string when the track has no url. Otherwise it returns the fragment,
        /// where thetime0 is the previous visit's time, or DateTime.MinValue when there is no
        /// previous visit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static string MakeTrackHtmlForExport(Track track, DateTime thetime, DateTime thetime0)
		{
            if (string.IsNullOrEmpty(track.url))
            {
                return "";
            }
            // Starts empty so that a failure inside the try block also returns an empty string.
            string result = string.Empty;
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("<div class=\"hisDayCnt_track\" ");
                stringBuilder.AppendFormat("pid=\"{0}\" cid=\"{1}\" \r\n                                     domain=''>", track.pid, track.cid);
                // Overwrites the track's fields with their decoded forms, so every later read in
                // this method, including the HTML encoding below, sees decoded text.
                track.url = HttpUtility.UrlDecode(JAP.JAPDecode(track.url));
                track.refer = HttpUtility.UrlDecode(JAP.JAPDecode(track.refer));
                track.rdomain = HttpUtility.UrlDecode(JAP.JAPDecode(track.rdomain));
                // The elapsed time is shown only when a previous time exists, and only then is the
                // time printed with seconds.
                if (thetime0 != DateTime.MinValue)
                {
                    TimeSpan span = (thetime - thetime0);
                    // The minutes are the floor of the total minutes, and the seconds are the
                    // remainder within the minute. For example, a 90.5 second gap gives 1 minute
                    // and 30 seconds.
                    double num = Math.Floor(span.TotalMinutes);
                    int num2 = span.Seconds;
                    // A zero gap would read as 0 minutes 0 seconds, so it is shown as 0 minutes 1
                    // second instead.
                    if (num + (double)num2 == 0.0)
                    {
                        num2 = 1;
                    }
                    stringBuilder.Append(string.Format("<span class=\"hisDayCnt_tracktime\" title=\"耗时{0}分{1}秒\">", num, num2) + "");
                    stringBuilder.Append(CheckData.DateTime_ToString(thetime, "HH:mm:ss") + "");
                }
                else
                {
                    stringBuilder.Append(CheckData.DateTime_ToString(thetime, "HH:mm") + "");
                }
                // The search key is decoded with JAP.JAPDecode only, not URL-decoded, and is
                // compared below against fixed marker strings.
                string text = JAP.JAPDecode(track.searchkey);
                string referHtml = HttpUtility.HtmlEncode(track.refer);
                string urlHtml = HttpUtility.HtmlEncode(track.url);
                bool canViewOrigin = PublicData.Instance.HistoryInitData.canViewOrigin;
                bool canViewSearchKeyWord = PublicData.Instance.HistoryInitData.canViewSearchKeyWord;
                // With an empty refer, no origin part is written at all, and only the visited-page
                // link follows.
                if (!string.IsNullOrEmpty(track.refer))
                {
                    // When the key equals the direct-entry marker, an origin is written only if
                    // canViewOrigin is set. A label span is added only when GetSearchEngine
                    // recognises the refer.
                    if (text == "直接输入网址访问")
                    {
                        if (canViewOrigin)
                        {
                            string text2 = CheckData.Getdomain(track.refer);
                            string text3 = CheckData.GetSearchEngine(track.refer);
                            if (string.IsNullOrEmpty(text3))
                            {
                                stringBuilder.Append("<a class=\"hisDayCnt_trackFromUrl\"  indexid=\"fromUrl\" href=\"" + referHtml + "\"\r\n                                                         target=\"_blank\" title=\"" + referHtml + "\">" + HttpUtility.HtmlEncode(string.IsNullOrEmpty(track.rtitle) ? text2 : track.rtitle) + "</a></div>");
                            }
                            else
                            {
                                stringBuilder.Append(string.Format("<span class=\"hisDayCnt_trackSearchEngine\">{0}</span>", "直接输入网址访问") + "<a class=\"hisDayCnt_trackFromUrl\" indexid=\"fromUrl\" href=\"" + referHtml + "\"\r\n                                                         target=\"_blank\" title=\"" + referHtml + "\">" + HttpUtility.HtmlEncode(string.IsNullOrEmpty(track.rtitle) ? text2 : track.rtitle) + "</a></div>");
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(text) && text != "直接输入网址访问")
                    {
                        if (canViewOrigin)
                        {
                            if (string.IsNullOrEmpty(text) || text == "联想词" || text == "直接输入网址访问" || text == "第三方网站唤起" || text.Contains("www."))
                            {
                                string searchKey = CheckData.GetSearchKey(track.refer);
                                if (!string.IsNullOrEmpty(searchKey))
                                {
                                    text = searchKey;
                                }
                            }
                            if (string.Compare(text, "www.") == 0)
                            {
                                text = "直接输入网址访问";
                            }
                            // The keyword span appears only with canViewSearchKeyWord. Without it,
                            // the link alone is written, with its left border removed.
                            if (canViewSearchKeyWord)
                            {
                                stringBuilder.Append(string.Format("<span class=\"hisDayCnt_trackSearchkey\">{0}</span>", HttpUtility.HtmlEncode(text)) + "<a class=\"hisDayCnt_trackFromUrl\" indexid=\"fromUrl\" href=\"" + referHtml + "\"\r\n                                                         target=\"_blank\" title=\"" + referHtml + "\">" + HttpUtility.HtmlEncode(string.IsNullOrEmpty(track.rtitle) ? CheckData.Getdomain(track.refer) : track.rtitle) + "</a></div>");
                            }
                            else
                            {
                                stringBuilder.Append("<a class=\"hisDayCnt_trackFromUrl\" style=\"border-left:0px solid blue\" indexid=\"fromUrl\"\r\n                                                         href=\"" + referHtml + "\"\r\n                                                         target=\"_blank\" title=\"" + referHtml + "\">" + HttpUtility.HtmlEncode(string.IsNullOrEmpty(track.rtitle) ? CheckData.Getdomain(track.refer) : track.rtitle) + "</a></div>");
                            }
                        }
                    }
                    else
                    {
                        stringBuilder.Append("<a class=\"hisDayCnt_trackFromUrl\" style=\"border-left:0px solid blue\" indexid=\"fromUrl\"\r\n                                                         href=\"" + referHtml + "\"\r\n                                                         target=\"_blank\" title=\"" + referHtml + "\">" + HttpUtility.HtmlEncode(string.IsNullOrEmpty(track.rtitle) ? CheckData.GetLastUrl(track.refer) : track.rtitle) + "</a></div>");
                    }
                }
                // This link is always appended. It falls back to the last part of the visited URL
                // when ptitle is empty.
                stringBuilder.Append("<a class=\"hisDayCnt_trackCurUrl\" indexid=\"url\" href=\"" + urlHtml + "\"\r\n                                             target=\"_blank\" title=\"" + urlHtml + "\">" + HttpUtility.HtmlEncode(string.IsNullOrEmpty(track.ptitle) ? CheckData.GetLastUrl(track.url) : track.ptitle) + "</a>");
                stringBuilder.Append("</div>");
                result = stringBuilder.ToString();
                // Removes the literal doubled line-break token wherever it occurs in the result.
                if (stringBuilder.ToString().IndexOf("[\"<br>\"][\"<br>\"]") > -1)
                {
                    result = result.Replace("[\"<br>\"][\"<br>\"]", "");
                }
            }
            catch (Exception value)
            {
                // The error is only logged, and the caller receives an empty string.
                Logger.debug("", value);
            }
            return result;
		}
    }
}
