/*
 * Turns user text into HTML by encoding it and then replacing each emoji keyword, such as "(阳光)",
 * with an img tag pointing at the matching gif under rain/.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace IxreDor.Common
{
    public class EmojiHelper
    {
        private static Dictionary<string, string> dicEmoji = new Dictionary<string, string>()
        {
            { "(正午)","rain1"},
            {"(闲听)","rain2"},
            {"(很柔)","rain3"},
            {"(悄悄)","rain4"},
            {"(新月)","rain5"},
            {"(朦胧)","rain6"},
            {"(烟雨)","rain7"},
            {"(静听)","rain8"},
            {"(好梦)","rain9"},
            {"(回想)","rain10"},
            {"(旧画)","rain11"},
            {"(静谧)","rain12"},
            {"(花语)","rain13"},
            {"(舞伶)","rain14"},
            {"(天鹅)","rain15"},
            {"(阳光)","rain16"},
            {"(生活)","rain17"},
            {"(小满)","rain18"},
        };

        public static string GetEmojiString(string sourceStr)
        {
            if (String.IsNullOrEmpty(sourceStr))
                return "";
            // Encoding comes before replacement, so markup in the input is escaped while the img
            // tags added below are not.
            sourceStr = HttpUtility.HtmlEncode(sourceStr);
            foreach (var kv in dicEmoji)
            {
                string iconImageEl = string.Format("<img src='rain/{0}.gif' />",kv.Value);
                // Every occurrence of a key is replaced. For example, "(阳光)" becomes <img
                // src='rain/rain16.gif' />.
                sourceStr = sourceStr.Replace(kv.Key, iconImageEl);
            }
            return sourceStr;
        }
    }
}
