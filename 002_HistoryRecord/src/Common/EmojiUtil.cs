using System.Text.RegularExpressions;

namespace HistoryRecord.Common
{
    /// <summary>
    /// Emoji codes of a chat text as images (MakeRightDetailsHtml.DisposeChatContent). The helper stands in 018
    /// (EllaTec.Codes.Common.EmojiUtil), which this part cannot reference (018 is not in the solution yet): once it can,
    /// the call points there and this file goes.
    /// </summary>
    public static class EmojiUtil
    {
        /// <summary>
        /// Replaces each emoji code (ESC, the emoji's letters, "|") by its image on the history server
        /// (host + "/favorites/img/minemoji_old/dsc_" + letters + ".png"); false when the text holds none.
        /// </summary>
        public static bool EmojiToImageString(string host, string text, out string newText)
        {
            newText = text;
            if (string.IsNullOrEmpty(text)) return false;
            bool found = false;
            foreach (Match match in Regex.Matches(text, "\u001B([a-z]+)\\|"))
            {
                found = true;
                newText = newText.Replace(match.Value, "<img height=\"19\" width=\"20\" style=\"margin-right:4px;\" src=\"" + host + "/favorites/img/minemoji_old/dsc_" + match.Groups[1].Value + ".png\" aria-hidden=\"true\" alt=\"dsc_png\">");
            }
            return found;
        }
    }
}
