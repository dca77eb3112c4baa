/*
 * Extracts and URL-decodes a tracking link embedded in a visitor's first URL, only for site ids
 * that are substrings of a fixed literal; other sites, no match and any exception give an empty
 * string.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.DingZhi
{
    public class VELRETIABusinessUtil
    {
        public static string GetWechatTrack(string sitid, string firsturl)
        {
            string result = "";
            Regex regExp;
            Match match;
            string str;
            bool b;

            try
            {
                if (!"skyeurope".ToLower().Contains(sitid.ToLower()))
                {
                    return result;
                }
                regExp = new Regex(@"(http://tracking-site\.example.*)&winZoosWindow");
                match = regExp.Match(firsturl);
                if (match != null && match.Groups.Count > 0)
                {
                    str = match.Groups[0].Value.Trim('&').Trim('?').Replace(@"&winZoosWindow", "");
                    b = BelnoRix.IsEmpty(str);
                    if (!b)
                    {
                        result = System.Web.HttpUtility.UrlDecode(str) ?? "";
                    }
                    else
                    {
                        result = "";
                    }
                }
                else
                {
                    result = "";
                }
            }
            catch (Exception ex)
            {
                // A null site id or first URL throws inside the try and is logged here with the
                // tag "253".
                ErrorLog.AddErrorLog(ex, "253");
                return result;
            }
            return result;
        }
    }
}
