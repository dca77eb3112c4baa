/*
 * Rewrites a chat record for display: the keyword is URL-decoded, the visit trail text is
 * collapsed into one source label, and the mobile field is replaced by a link string built from
 * the chat's id, sid and endtime. The remaining helpers read a column's order, test an attribute's
 * exact type, and block the calling thread for one second.
 */
using System;
using System.Threading;
using System.Web;
using ZalneZo.Model;
using Net.HtmlUI;

namespace ZalneZo
{
    public partial class GetChat : JSObject
    {
        // 按访问轨迹识别来源并生成会话链接
        private static Chat ApplyVisitSource(Chat chat)
        {
            chat.keyword = HttpUtility.UrlDecode(chat.keyword) != "" ? HttpUtility.UrlDecode(chat.keyword) : "";

            // The application name is the fallback label when none of the trail markers below
            // match.
            string source = ((PublicData)PublicData.Instance).APPName;

            // These checks have no else, so when several markers occur the last matching one wins;
            // a trail containing both {trail-1} and {trail-13} ends as {source-12}.
            if (chat.trails.Contains("{trail-1}"))
            {
                source = "{source-1}";
            }
            if (chat.trails.Contains("{trail-2}"))
            {
                source = "{source-2}";
            }
            if (chat.trails.Contains("{trail-3}"))
            {
                source = "{source-3}";
            }
            if (chat.trails.Contains("{trail-4}"))
            {
                source = "{source-4}";
            }
            if (chat.trails.Contains("{trail-5}"))
            {
                source = "{source-5}";
            }
            if (chat.trails.Contains("{trail-6}"))
            {
                source = "{source-6}";
            }
            if (chat.trails.Contains("{trail-7}"))
            {
                source = "{source-7}";
            }
            if (chat.trails.Contains("{trail-8}"))
            {
                source = "{source-8}";
            }
            if (chat.trails.Contains("{trail-9}"))
            {
                source = "{source-9}";
            }
            if (chat.trails.Contains("{trail-10}"))
            {
                source = "{source-10}";
            }
            if (chat.trails.Contains("{trail-11}") || chat.trails.Contains("{trail-12}"))
            {
                source = "{source-11}";
            }
            if (chat.trails.Contains("{trail-13}"))
            {
                source = "{source-12}";
            }
            // The trail text is overwritten by the label, so the raw trail is gone after this
            // call.
            chat.trails = source;

            // This has to run before ismobile is reassigned below, because the device flag is read
            // from that same field.
            string dw = chat.ismobile == "手机" ? "1" : "device";

            chat.ismobile = "{link-1}" + chat.id
                + "{link-2}" + chat.id
                + "{link-3}" + dw
                + "{link-4}" + chat.id
                + "{link-5}" + chat.id
                + "{sep}" + chat.sid
                + "{sep}" + chat.endtime
                + "{link-6}" + chat.id
                + "{sep}" + chat.sid
                + "{sep}" + chat.endtime
                + "{link-7}";

            return chat;
        }

        private static bool IsTitleAttribute(object attribute)
        {
            // This is an exact type comparison, so subclasses of TitleAttrbute give false.
            return attribute.GetType().Equals(typeof(TitleAttrbute));
        }

        private static int GetColumnOrder(HistoryMainTableColumn column)
        {
            return column.order;
        }

        private static int GetDisplayColumnOrder(DisplayColumn column)
        {
            return column.order;
        }

        private static void WaitOneSecond()
        {
            Thread.Sleep(1000);
        }
    }
}
