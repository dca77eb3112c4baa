/*
 * Fetches a remote verification page for a site and user and returns the text found between
 * "userName" and "vCACodeID", with HTML tags removed. It returns an empty string when the page
 * lacks the expected marker, when nothing matches, or when any exception occurs; exceptions are
 * logged with both ids.
 */
using System;
using System.Text.RegularExpressions;
using System.Net;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// ΢У ´ц АНˇЈ╗╣
    /// </summary>
    public class WxAuthHelper
    {

        /// <summary>
        /// Тртћ╗╬
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNickName(string siteid, string userid)
        {
            try
            {
                string huifu = "";

                // The tick count makes every request URL distinct.
                var url = $"{SystemPara.SWT_OLDWXVERIFY_SERVER_HOST}/award/document/verifyCode?centreId={siteid}&userId={StringUtil.Base64Encode(userid)}&_={DateTime.Now.Ticks}";
                string html = Http.HttpUtil.SendHttpGet(url, new CookieContainer(), 10000);
                if(html.Contains("ФтТуНц│Ц"))
                {
                    // Line breaks become spaces so that text on either side stays apart once tags
                    // are stripped.
                    html = html.Replace("<br>", " ");

                    // The lazy pattern takes the shortest span, and the match value keeps both
                    // delimiter words.
                    MatchCollection matchs = Regex.Matches(html, @"userName(.*?)vCACodeID", RegexOptions.IgnoreCase);
                    if (matchs.Count > 0)
                    {
                        huifu = StringUtil.RemoveHtmlTag(matchs[0].Value);
                    }
                    else
                    {
                        huifu = "";
                    }
                }

                return huifu;
            }
            catch(Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetNickName--->siteid=" + siteid + ",userid=" + userid);
                return "";
            }
        }
    }
}
