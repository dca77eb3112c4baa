using System.Text.RegularExpressions;

namespace EllaTec.Codes.Common
{
public partial class StringUtil
{
    /// <summary>
    /// The image tag of a message that carries the image's detail (a JSON object starting with {"_source"), or "" when
    /// the text has none. Written from its callers (ModSwtPoolSyncItem.GetMsgItem): they take "" as "no such tag" (a
    /// plain &lt;img&gt; message or a [view_shop_task img_] tag then becomes an image item), and read the detail that
    /// follows {"_source" in the tag.
    /// </summary>
    public static string FetchImgTag(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return "";
        }
        foreach (Match m in Regex.Matches(text, "<img\\b[^>]*>", RegexOptions.IgnoreCase))
        {
            if (m.Value.Contains("{\"_source\""))
            {
                return m.Value;
            }
        }
        return "";
    }
}
}
