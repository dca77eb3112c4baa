using System.Web;

namespace HistoryRecord.Common.MakeHtml
{
    /// <summary>
    /// Chat text shown in the detail page (HistoryDetailInfoBLL.3, ExportFrmBLL.7 call it under this name; the class
    /// is not in this part, and 018's copy, EllaTec.Codes.Common.SwtAntiInjectionUtil, is out of 018's build).
    /// </summary>
    public static class SwtAntiInjectionUtil
    {
        /// <summary>
        /// Converts the HTML tags of a chat text so that the page shows them as text and does not parse them:
        /// the text is UrlDecoded first when needUrlDecode, then HTML-encoded.
        /// </summary>
        public static string TextConvert(string text, bool needUrlDecode)
        {
            if (string.IsNullOrEmpty(text)) return text;
            if (needUrlDecode) text = HttpUtility.UrlDecode(text);
            return HttpUtility.HtmlEncode(text);
        }
    }
}
