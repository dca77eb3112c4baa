/*
 * Builds export text for one cid from the history database: chat transcripts grouped per visitor,
 * and visitor track entries wrapped in HTML blocks. The chat path loads the visitor rows for the
 * cid, then each visitor's chatwords rows. It rewrites each message according to its markers
 * (emoji, deleted message, survey, form, URL, quote) and renders it through MakeChatHtmlForExport
 * or CheckData.DealVisitorMsgCiteMsgInfo into one block per visitor. The track path filters the
 * passed visitor list to the cid and renders each row of that cid's track table through
 * MakeTrackHtmlForExport. Both methods set the thread UI culture first, log exceptions from their
 * main loops through Logger.debug and return the text built up to that point.
 */
using Dapper;
using HistoryRecord.Common;
using HistoryRecord.Common.Enums;
using HistoryRecord.Common.MakeHtml;
using HistoryRecord.Model;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Model.Jsons.ExportHtmlOrExcel;
using HistoryRecord.Model.SqliteModel.Chart;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace HistoryRecord.BusinessLogic
{
    /// <summary>
    /// 导出记录BLL
    /// </summary>
    public partial class ExportFrmBLL : JSObject
    {
        /// <summary>
        /// Returns one line per visitor in the form "[visit time] body", with the time as
        /// yyyy-MM-dd HH:mm:ss. The body is the visitor's rendered messages joined by line breaks,
        /// or 无记录 when the visitor has no chatwords rows other than kind 31.
        /// </summary>
        private async Task<string> GetExportChatHistoryForExcel(string cid, DateTime startTime, DateTime endTime, List<V_visitorsOutputDto> totalList)
        {
            // Sets the current thread's UI culture to the name CheckLngFromKey returns for this
            // key, before any text is produced.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(PublicClass.CheckLngFromKey("Sys_ExportToClipboard_CretingHistory"));
            StringBuilder result = new StringBuilder();
            // {0} takes the visitor's formatted vtime and {1} the visitor's body block.
            string body_itemFormat = "[{0}] {1}";
            try
            {
                var visitor = new List<VisItorIdAndVtime>();
                string sql_0 = string.Empty;
                var parameters_0 = new DynamicParameters();
                parameters_0.Add("cid", cid);
                // Without the view-deleted permission, only visitors whose del column is null or
                // empty are exported; with it, every visitor row of the cid is read.
                if (PublicData.Instance.HistoryInitData.canViewDelHistory)
                {
                    sql_0 = "select id,vtime,cid,sid from visitors where cid=@cid";
                }
                else
                {
                    sql_0 = "select id,vtime,cid,sid from visitors where cid=@cid and (del is null or del='') ";
                }
                visitor = await _dal.GetList<VisItorIdAndVtime>(CommonEnum.SWTDBType.历史记录, sql_0, parameters_0);
                foreach (var item in visitor)
                {
                    // Counts every chatwords row read, including rows that add no text, so a
                    // visitor whose rows all render empty is not marked 无记录.
                    int iNnerKindsCount = 0;
                    string visitorHead = "";
                    StringBuilder oneMsg = new StringBuilder();

                    // Loads this visitor's chatwords rows, skipping kind 31; the id is
                    // concatenated into the SQL text, so the DynamicParameters passed next binds
                    // nothing.
                    string sql_1 = "select Amendtime,Text,Kind,`Operator`,0 as sessionDelCLSTagFlag, 0 VisitorNameCLSTagFlag,Cname from chatwords where Vid=" + item.id + " and Kind<>31 ";
                    var chat = await _dal.GetList<ExportHtmlChatwordsAndVisitor>(CommonEnum.SWTDBType.历史记录, sql_1, new DynamicParameters());

                    foreach (var itemChat in chat)
                    {
                        iNnerKindsCount++;
                        // When EmojiUtil converts emoji codes against the server URL, the
                        // converted text replaces the row's text for every later step.
                        if (EmojiUtil.EmojiToImageString(PublicData.Instance.HistoryInitData.serverurl, itemChat.Text, out string email))
                        {
                            itemChat.Text = email;
                        }

                        // A deleted-message marker with a blank operator is appended as stored,
                        // bypassing decoding, marker handling and rendering.
                        if (itemChat.Text.StartsWith("%%PocDeleteMsg%%", StringComparison.OrdinalIgnoreCase) && itemChat.Operator.Trim() == "")
                        {
                            oneMsg.AppendLine(itemChat.Text);
                        }
                        else
                        {
                            string itemChat_Kind = itemChat.Kind.ToString();
                            var itemChat_Amendtime = itemChat.Amendtime;
                            // The URL-decoded operator is the label handed to the renderer,
                            // alongside the row's Cname.
                            var itemChat_OperatorOrCname = HttpUtility.UrlDecode(itemChat.Operator);
                            string itemChat_Text = itemChat.Text;

                            // Kind is compared as a string against the numeric value of the enum
                            // member, e.g. both sides render as the same digits.
                            if (itemChat_Kind == ((int)ChatWordKind.VisitorWord).ToString())
                            {
                                //聊天_访客对话 ,内容敏感字符转换
                                itemChat_Text = SwtAntiInjectionUtil.TextConvert(itemChat_Text, false);
                            }

                            //截取（访客、坐席）自动消息
                            if (!itemChat_Text.Contains("%%178@@||@@"))
                            {
                                // Texts carrying the %%178@@||@@ automatic-message marker stay
                                // encoded; all others are URL-decoded once here.
                                itemChat_Text = HttpUtility.UrlDecode(itemChat_Text);
                            }

                            if (itemChat_Text.Contains("%%UE%%FF"))
                            {
                                 
                                // Only an operator message that begins with %%UE%%FF is rewritten;
                                // a text that contains the marker elsewhere keeps it. The operator
                                // label gets the -来自PC客户端 suffix, and the rest after the marker is
                                // parsed as a JSON array whose first element's Subject becomes the
                                // text.
                                if (itemChat.Kind == (int)ChatWordKind.OperatorWord && itemChat_Text.StartsWith("%%UE%%FF"))
                                {
                                    //%%FF开头是调查问卷消息
                                    itemChat_OperatorOrCname += ( "-来自PC客户端");
                                    try
                                    {
                                        JArray parseJArry = JArray.Parse(itemChat_Text.Replace("%%UE%%FF", ""));
                                        itemChat_Text = parseJArry[0]["Subject"].ToString();
                                    }
                                    catch (Exception getFormParse)
                                    {
                                        // If parsing or the Subject lookup fails, the text falls
                                        // back to the raw content with the marker removed.
                                        itemChat_Text = itemChat_Text.Replace("%%UE%%FF", "");
                                    }
                                }
                            }

                                // For a visitor form message such as %%form%%abc|x, the part
                                // before the first '|' (abc) is URL-decoded as the search keyword.
                                // It is re-emitted HTML-encoded inside a red span, keeping the
                                // %%form%% prefix; an empty keyword leaves the text unchanged.
                                if (itemChat_Kind == ((int)ChatWordKind.VisitorWord).ToString() && itemChat_Text.StartsWith("%%form%%"))
                                {
                                    string searchkeyValue = string.Empty;
                                    string url = itemChat_Text.Replace("%%form%%", "");
                                    if (!string.IsNullOrEmpty(url))
                                    {
                                        string[] urls = url.Split('|');
                                        if (urls != null && urls.Length > 0)
                                        {
                                            if (urls.Length > 0)
                                            {
                                                searchkeyValue = HttpUtility.UrlDecode(urls[0]);
                                            }
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(searchkeyValue))
                                    {
                                        string _temp_searchKey = $"来自在线咨询：搜索关键字：<span style='color: red;'>{HttpUtility.HtmlEncode(searchkeyValue)}</span>' 咨询";
                                        if (!string.IsNullOrEmpty(_temp_searchKey))
                                        {
                                            itemChat_Text = string.Concat("%%form%%", _temp_searchKey);
                                        }
                                    }
                                }

                                if (itemChat_Text.ToLower().StartsWith("%%url%%"))
                                {
                                    // URL messages are matched case-insensitively; the segment
                                    // after the first '|' is scanned as '&'-separated pairs for
                                    // Source= and FromDetail= values.
                                    string[] urlGroup= itemChat_Text.Split('|');
                                    if (urlGroup .Length>1)
                                    {
                                        string[] urlFirstGroup = urlGroup[1].Split('&');
                                        string urlFirstgroup = urlGroup[1];
                                        string source = "";
                                        string fromDetail = "";
                                        foreach (var urlItme in urlFirstGroup)
                                        {
                                            if (urlItme.Contains("Source="))
                                                source = urlItme.Replace("Source=", "");
                                            if (urlItme.Contains("FromDetail="))
                                                fromDetail = urlItme.Replace("FromDetail=", "");
                                        }

                                        // Only Source=PageURL is rewritten, and other sources keep
                                        // their text unchanged. The whole second segment is
                                        // HTML-encoded and becomes a clickable link when it parses
                                        // as an absolute http or https URI; otherwise it stays
                                        // plain text.
                                        if (source == "PageURL")
                                        {
                                            string encodedUrl = HttpUtility.HtmlEncode(urlFirstgroup);
                                            Uri pageUri;
                                            if (Uri.TryCreate(urlFirstgroup, UriKind.Absolute, out pageUri)
                                                && (pageUri.Scheme == Uri.UriSchemeHttp || pageUri.Scheme == Uri.UriSchemeHttps))
                                            {
                                                // The encoded segment fills both the href and the
                                                // shown link text.
                                                itemChat_Text = string.Format("%%url%%在线咨询:<a href='{0}' target='_blank' style='text-decoration: underline;'>{0}</a>", encodedUrl);
                                            }
                                            else
                                            {
                                                itemChat_Text = string.Concat("%%url%%在线咨询:", encodedUrl);
                                            }
                                        }
                                    }
                                }

                                // 访客对话会带一个 符号   __tempx-1-1__
                                // 这是访客在聊天窗口中非法手动输入的符号，显示时应该去掉
                                itemChat_Text = System.Text.RegularExpressions.Regex.Replace(itemChat_Text,
                                    @"\_\_tempx\-[0-9]+\-[0-9-]+\_\_",
                                    "");

                            //访客消息"__Source=Quote_CiteMsg|123||{abc}__" 引用消息，单独处理
                            if (itemChat_Kind == ((int)ChatWordKind.VisitorWord).ToString() && itemChat_Text.StartsWith("__Source=Quote_CiteMsg|"))
                            {
                                // Any exception while splitting or decoding the quote is
                                // swallowed, so that message adds nothing to the block.
                                try
                                {
                                    string contentSource = itemChat_Text.Replace("__Source=Quote_CiteMsg|", "");
                                    if (!string.IsNullOrEmpty(contentSource))
                                    {
                                        string _textCiteMsg_From = string.Empty;
                                        string _textCiteMsg_To = string.Empty;
                                        string _textCiteMsg_MsgContent = string.Empty;
                                        // After the prefix, the text is split on '|'; fields 5, 6
                                        // and 7 are URL-decoded into the From, To and content
                                        // values, each left empty when the array is too short.
                                        string[] jsonList = contentSource.Split('|');
                                        if (jsonList != null && jsonList.Length > 0)
                                        {
                                            if (jsonList.Length > 5)
                                            {
                                                _textCiteMsg_From = HttpUtility.UrlDecode(jsonList[5]);
                                            }

                                            if (jsonList.Length > 6)
                                            {
                                                _textCiteMsg_To = HttpUtility.UrlDecode(jsonList[6]);
                                            }

                                            if (jsonList.Length > 7)
                                            {
                                                _textCiteMsg_MsgContent = HttpUtility.UrlDecode(jsonList[7]);
                                            }
                                        }

                                        // The quote is written into oneMsg only when both the From
                                        // and content values are present; otherwise the message
                                        // yields nothing.
                                        if (!string.IsNullOrEmpty(_textCiteMsg_From) && !string.IsNullOrEmpty(_textCiteMsg_MsgContent))
                                        {
                                            CheckData.DealVisitorMsgCiteMsgInfo(oneMsg, _textCiteMsg_From, _textCiteMsg_To, _textCiteMsg_MsgContent);
                                        }
                                    }
                                }
                                catch {
                                }
                            }
                            else
                            {
                                // Every other message is rendered by MakeChatHtmlForExport, which
                                // receives the kind as an int via Check_Int, the processed text,
                                // operator label, Cname and the visitor's full chat list; an empty
                                // result is dropped.
                                string itemChat_Port = MakeChatHtmlForExport(cid, CheckData.Check_Int(itemChat_Kind), itemChat_Amendtime,
                                    itemChat_Text, itemChat_OperatorOrCname,itemChat.Cname, chat);
                                //if 会话消息内容不为空
                                if (!string.IsNullOrEmpty(itemChat_Port))
                                {
                                    oneMsg.AppendLine(itemChat_Port);
                                }
                            }
                        }
                    }

                    // A visitor with no rows gets 无记录; otherwise the accumulated messages form the
                    // body.
                    if (iNnerKindsCount == 0)
                    {
                        visitorHead = "无记录";
                    }
                    else
                        visitorHead = oneMsg.ToString();

                    // A body left empty because every row rendered nothing skips the visitor
                    // entirely.
                    if (!string.IsNullOrEmpty(visitorHead))
                        result.AppendLine(string.Format(body_itemFormat, CheckData.DateTime_ToString(CheckData.Check_DateTime(item.vtime), "yyyy-MM-dd HH:mm:ss"), visitorHead));
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the result keeps the lines of visitors finished before the
                // exception, while the current visitor's partial block is lost.
                Logger.debug("GetExportChatHistoryForExcel", ex);
            }

            return result.ToString();
        }

        /// <summary>
        /// 生成访客轨迹导出内容
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="visitorsList"></param>
        /// <returns></returns>
        private async Task<string> GetExportTrackHistory(string cid, List<V_visitorsOutputDto> visitorsList)
        {
            // Only element 24 is read below, where it selects the separator and the odd-row class.
            int[] counts = new int[25];
            StringBuilder result = new StringBuilder();
            // Keeps only entries of this cid; vtime is parsed here, before the try block, so a
            // value DateTime.Parse rejects throws out of the method instead of being logged.
            List<VisItorIdAndVtime> visitors = visitorsList
                .Where(l => l.cid == cid)
                .Select(l => new VisItorIdAndVtime { id = l.id, vtime = DateTime.Parse(l.vtime), cid = l.cid, sid = l.sid })
                .ToList();
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(PublicClass.CheckLngFromKey("Sys_ExportToClipboard_CretingHistory"));
            try
            {
                foreach (var visitor in visitors)
                {
                    // Rows come from a per-cid table named track_ followed by the cid, one row per
                    // distinct vtime, ordered by vtime, amendtime and createtime; id and cid are
                    // formatted into the SQL text.
                    string sql_track = string.Format("select * from track_{1} where vid={0} group by vtime order by vtime,amendtime,createtime asc", visitor.id, visitor.cid);
                    var tracks = await _dal.GetList<Track>(CommonEnum.SWTDBType.历史记录, sql_track, new DynamicParameters());
                    foreach (var track in tracks)
                    {
                        StringBuilder oneTrack = new StringBuilder();
                        // MakeTrackHtmlForExport gets DateTime.MinValue as the previous time for
                        // every row, together with the row's vtime converted by Check_DateTime.
                        DateTime timePrivate = DateTime.MinValue;
                        DateTime time = CheckData.Check_DateTime(track.vtime);
                        string trackPort = MakeTrackHtmlForExport(track, time, timePrivate);
                        // Rows that render to nothing add no block and no separator.
                        if (string.IsNullOrEmpty(trackPort))
                        {
                            continue;
                        }

                        oneTrack.AppendLine(trackPort);
                        string trackHtml = oneTrack.ToString();
                        if (!string.IsNullOrEmpty(trackHtml))
                        {
                            // An <hr/> separator precedes the block when counts[24] is positive.
                            if (counts[24] > 0)
                                result.AppendLine("<hr/>");
                            int remainder;
                            Math.DivRem(counts[24], 2, out remainder);
                            // An odd counts[24] adds the trackItemOdd class to the wrapper div; an
                            // even one gives plain trackItem.
                            result.AppendLine(string.Concat("<div class=\"trackItem", remainder == 1 ? " trackItemOdd" : "", "\">"));
                            result.AppendLine(trackHtml);
                            result.AppendLine("</div>");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed; blocks appended before the exception are still returned.
                Logger.debug("GetExportTrackHistory", ex);
            }

            return result.ToString();
        }
    }
}
