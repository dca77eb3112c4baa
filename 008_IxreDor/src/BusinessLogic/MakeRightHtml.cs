/*
 * Renders chat records as HTML fragments built by string concatenation. MakeChatHtml walks a list
 * of message models in order and picks the markup for each from its Type, which sets the bubble
 * side or a system tip, and its MsgType, which selects text, image or file. For text it
 * HTML-encodes the message first, then passes it through GetEmoticonsContent and
 * EmojiHelper.GetEmojiString so the image tags they insert stay live markup. MakeHistoryChathtml
 * formats a single history record chosen by a kind code. No method keeps state between calls; each
 * builds its own StringBuilder and returns its text.
 */
using IxreDor.Common;
using IxreDor.Model.Jsons.MakeRightHtml;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace IxreDor.BusinessLogic
{
    /// <summary>
    /// Holds no fields; every method works only on its arguments and a local builder.
    /// </summary>
    public class MakeRightHtml
    {
        /// <summary>
        /// Appends a block of markup for each record whose Type is 0 to 4 and whose MsgType has a
        /// branch under that Type, and adds nothing for any other record. A single try surrounds
        /// the whole loop, so a failure on one record is logged and stops the loop. Such a failure
        /// might be a message that is not valid JSON or lacks a key. The returned string then holds
        /// only the records before the failing one. A null list throws on the first iteration and
        /// yields an empty string the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string MakeChatHtml(List<MakeChatHtmlModel> chatDataList)
        {
            // Assigned and read only inside the Type 0 branch.
            string Name;
            StringBuilder stringBuilder = new StringBuilder();
            StringBuilder stringBuilderArchive = new StringBuilder();
            MakeChatHtmlModel archiveItem = new MakeChatHtmlModel();

            try
            {
                foreach (var item in chatDataList)
                {
                    switch (item.Type)
                    {
                        // Type 0 renders a right-aligned bubble (map_right), labelled with
                        // SWTUserName or with a fixed label when that is null or empty.
                        case 0:
                            {
                                Name = string.IsNullOrEmpty(item.SWTUserName) ? "坐席" : HttpUtility.HtmlEncode(item.SWTUserName);

                                #region 自己发的消息
                                // Tokens such as (e5) contain no characters that HtmlEncode
                                // changes, so they survive the encoding and the emoticon pass can
                                // still find them. Encoding must come first, or the img tags
                                // inserted afterwards would be escaped into visible text.
                                if (item.MsgType == 0)
                                {
                                    var str = item.Message;
                                    str = EmojiHelper.GetEmojiString(GetEmoticonsContent(HttpUtility.HtmlEncode(item.Message)));
                                    stringBuilder.AppendFormat("<div class=\"clearfix map_right\" id=\"\" >");
                                    stringBuilder.AppendFormat("<div class=\"user_img\">");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div class=\"user_font\"><div>");
                                    stringBuilder.AppendFormat("<span>{0}</span>", Name);
                                    stringBuilder.AppendFormat("<span>{0}</span>", item.Time);
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div>");
                                    stringBuilder.AppendFormat("<div class=\"inner\">{0}</div>", str);
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                }
                                #endregion
                                #region 图片消息
                                if (item.MsgType == 1)
                                {
                                    // Here Message is the image address itself, attribute-encoded
                                    // so quotes in it are escaped inside the src value.
                                    var str = HttpUtility.HtmlAttributeEncode(item.Message);
                                    stringBuilder.AppendFormat("<div class=\"clearfix map_right\" id=\"\" >");
                                    stringBuilder.AppendFormat("<div class=\"user_img\">");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div class=\"user_font\"><div>");
                                    stringBuilder.AppendFormat("<span>{0}</span>", Name);
                                    stringBuilder.AppendFormat("<span>{0}</span>", item.Time);
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div>");
                                    stringBuilder.AppendFormat("<div class=\"inner\">{0}</div>", "<img src=\"" + str + "\" width=\"320\" height=\"auto\">");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                }
                                #endregion
                                #region 文件消息
                                if (item.MsgType == 2)
                                {
                                    // File messages carry JSON with downloadurl and filename
                                    // fields. A missing key makes the JObject indexer return null,
                                    // so ToString throws and the outer catch ends the whole
                                    // render.
                                    JObject json = JObject.Parse(item.Message);
                                    var fileUrl = json["downloadurl"].ToString();
                                    var filename = json["filename"].ToString();
                                    stringBuilder.AppendFormat("<div class=\"clearfix map_right\" id=\"\" >");
                                    stringBuilder.AppendFormat("<div class=\"user_img\">");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div class=\"user_font\"><div>");
                                    stringBuilder.AppendFormat("<span>{0}</span>", Name);
                                    stringBuilder.AppendFormat("<span>{0}</span>", item.Time);
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div>");
                                    // The link text is the encoded file name, a non-breaking space
                                    // and then the icon span. The Type 1 file branch swaps that
                                    // order and puts the icon first.
                                    stringBuilder.AppendFormat("<div class=\"inner\"><a target=\"_bank\" href=\"" + HttpUtility.UrlEncode(fileUrl) + "\">{0}{1}</a></div>", HttpUtility.HtmlEncode(filename) + "&nbsp;", "<span class=\"file_icon\"></span>");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                }
                                #endregion
                                break;
                            }
                        // Type 1 renders a left-aligned bubble (map_left). The label is
                        // ServiceName plus a fixed suffix, or a fixed label alone when ServiceName
                        // is null, empty or whitespace. That test is broader than the
                        // IsNullOrEmpty used for Type 0.
                        case 1:
                            {
                                #region 坐席说的话
                                if (item.MsgType == 0)
                                {
                                    var str = EmojiHelper.GetEmojiString(GetEmoticonsContent(HttpUtility.HtmlEncode(item.Message)));
                                    stringBuilder.AppendFormat("<div class=\"clearfix map_left\" id=\"\" >");
                                    stringBuilder.AppendFormat("<div class=\"user_img\">");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div class=\"user_font\"><div>");
                                    stringBuilder.AppendFormat("<span>{0}</span>", string.IsNullOrWhiteSpace(item.ServiceName) ? "坐席" : HttpUtility.HtmlEncode(item.ServiceName) + "（坐席）");
                                    stringBuilder.AppendFormat("<span>{0}</span>", item.Time);
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div>");
                                    stringBuilder.AppendFormat("<div class=\"inner\">{0}</div>", str);
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                }
                                #endregion
                                #region 坐席发图片
                                if (item.MsgType == 1)
                                {
                                    // Unlike the Type 0 image branch, Message here is JSON and the
                                    // image address comes from its downloadurl field.
                                    JObject json = JObject.Parse(item.Message);
                                    var str = HttpUtility.HtmlAttributeEncode(json["downloadurl"].ToString());
                                    stringBuilder.AppendFormat("<div class=\"clearfix map_left\" id=\"\" >");
                                    stringBuilder.AppendFormat("<div class=\"user_img\">");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div class=\"user_font\"><div>");
                                    stringBuilder.AppendFormat("<span>{0}</span>", string.IsNullOrWhiteSpace(item.ServiceName) ? "坐席" : HttpUtility.HtmlEncode(item.ServiceName) + "（坐席）");
                                    stringBuilder.AppendFormat("<span>{0}</span>", item.Time);
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div>");
                                    stringBuilder.AppendFormat("<div class=\"inner\">{0}</div>", "<img src=\"" + str + "\" width=\"320\" height=\"auto\">");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                }
                                #endregion
                                #region 坐席发文件
                                if (item.MsgType == 2)
                                {
                                    JObject json = JObject.Parse(item.Message);
                                    var fileUrl = json["downloadurl"].ToString();
                                    var filename = json["filename"].ToString();
                                    stringBuilder.AppendFormat("<div class=\"clearfix map_left\" id=\"\" >");
                                    stringBuilder.AppendFormat("<div class=\"user_img\">");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div class=\"user_font\"><div>");
                                    stringBuilder.AppendFormat("<span>{0}</span>", string.IsNullOrWhiteSpace(item.ServiceName) ? "坐席" : HttpUtility.HtmlEncode(item.ServiceName) + "（坐席）");
                                    stringBuilder.AppendFormat("<span>{0}</span>", item.Time);
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div>");
                                    stringBuilder.AppendFormat("<div class=\"inner\"><a target=\"_bank\" href=\"" + HttpUtility.UrlEncode(fileUrl) + "\">{0}{1}</a></div>", "<span class=\"file_icon\"></span>", "&nbsp;" + HttpUtility.HtmlEncode(filename));
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                }
                                #endregion
                                break;
                            }
                        case 2:
                            {
                                #region 系统消息
                                // Type 2 renders a centred tip line (txt_tip): the time, a space,
                                // then the message after EmojiHelper.GetEmojiString, without the
                                // emoticon pass.
                                stringBuilder.AppendFormat("<div class=\"clearfix txt_tip\" id=\"\"><div class=\"sys\">{0} ", item.Time);
                                stringBuilder.AppendFormat("{0}<span class=\"now_time\"></span><span class=\"sys_word\"></span></div></div>", EmojiHelper.GetEmojiString(item.Message));
                                #endregion
                                break;
                            }
                        case 3:
                            {
                                // MsgType 0 renders the message like Type 2. Any other MsgType
                                // shows a fixed recall notice in its place, so the original text
                                // never reaches the output.
                                if (item.MsgType == 0) //系统消息
                                {
                                    #region 系统消息
                                    stringBuilder.AppendFormat("<div class=\"clearfix txt_tip\" id=\"\"><div class=\"sys\">{0} ", item.Time);
                                    stringBuilder.AppendFormat("{0}<span class=\"now_time\"></span><span class=\"sys_word\"></span></div></div>", EmojiHelper.GetEmojiString(item.Message));
                                    #endregion
                                }
                                else//撤回消息
                                {
                                    #region 系统消息
                                    stringBuilder.AppendFormat("<div class=\"clearfix txt_tip\" id=\"\"><div class=\"sys\">{0} ", item.Time);
                                    stringBuilder.AppendFormat("{0}<span class=\"now_time\"></span><span class=\"sys_word\"></span></div></div>", "消息已经撤回");
                                    #endregion
                                }
                                break;
                            }
                        case 4:
                            {
                                // Only MsgType 0 produces output under Type 4. Its Message goes
                                // into the bubble as ready-made markup, and ServiceName labels it,
                                // with a fixed label when blank.
                                if (item.MsgType == 0) //海报消息
                                {
                                    #region 客服发的海报
                                    stringBuilder.AppendFormat("<div class=\"clearfix map_right\" id=\"\" >");
                                    stringBuilder.AppendFormat("<div class=\"user_img\">");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div class=\"user_font\"><div>");
                                    stringBuilder.AppendFormat("<span>{0}</span>", string.IsNullOrWhiteSpace(item.ServiceName) ? "海报" : HttpUtility.HtmlEncode(item.ServiceName));
                                    stringBuilder.AppendFormat("<span>{0}</span>", item.Time);
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("<div>");
                                    stringBuilder.AppendFormat("<div class=\"inner\">{0}</div>", item.Message);
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                    stringBuilder.AppendFormat("</div>");
                                    #endregion
                                }
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.debug(ex);
            }

            return stringBuilder.ToString();
        }
        /// <summary>
        /// Replaces each (eN) token, where N parses as an int below 18, with an img tag under
        /// img/emotion. The file name is whatever Enum.Parse on FaceType yields for N, and the alt
        /// text keeps N. For example, "hi (e5)" gets an img whose name is the FaceType value for 5;
        /// that is the member name if 5 is defined, otherwise "5". Tokens with N of 18 or more stay
        /// as typed. Any exception returns the input unchanged, dropping replacements already made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetEmoticonsContent(string contentOld)
        {
            string str = contentOld;

            try
            {
                // \d{1,} needs at least one digit, so "(e)" is not matched and stays in the text.
                Regex re = new Regex(@"\(e\d{1,}\)");
                if (re.IsMatch(str))
                {
                    var reResult = re.Matches(str);
                    if (reResult.Count > 0)
                    {
                        for (int i = 0; i < reResult.Count; i++)
                        {
                            // The initial 19 never decides anything, because TryParse overwrites a
                            // and sets it to 0 on failure. The c check then rejects that case; for
                            // instance (e99999999999) overflows int and is left as typed.
                            int a = 19;
                            string b = reResult[i].ToString().Replace(@"(e", "").Replace(@")", "");
                            bool c = int.TryParse(b, out a);
                            if (a < 18 && c)
                            {
                                string ss = @"<img src='img/emotion/" +
                                Enum.Parse(typeof(CommonEnum.FaceType), b) + ".gif' class='sysEmotion' alt='" + b + "' />";

                                // Replace swaps every copy of the token at once, so a repeated
                                // token is handled on its first match and later matches find
                                // nothing left. The closing parenthesis in the token keeps (e1)
                                // from altering (e12).
                                str = str.Replace(reResult[i].ToString(), ss);
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddDebug("转换表情失败,我替你把信息发出去", e);
                return contentOld;
            }
            return str;
        }
        /// <summary>
        /// Builds markup for one history record chosen by kind. Kinds 0 and 1 give a tip line with
        /// the sender label and the time in its title, followed by the text in a left word bubble.
        /// Kind 2 gives a system line, and kind 35 gives a leave-message block with name, time and
        /// content. Any other kind returns an empty string. A null text throws before the try, so
        /// it is not logged. Errors inside the try are logged and rethrown, unlike MakeChatHtml,
        /// which swallows them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string MakeHistoryChathtml(int kind, string createtime, string text, object Operator, object guestname)
        {
            Operator = "坐席";
            guestname = "访客";
            var stringBuilder = new StringBuilder();
            var ct = text.ToString();
            var at = createtime;

            try
            {
                switch (kind)
                {
                    case 0:
                        if (guestname == null || string.IsNullOrEmpty(guestname.ToString()))
                        {
                            guestname = "访客";
                        }
                        // {0} is the sender label and {1} the creation time, placed in the title
                        // attribute so the browser shows it on hover.
                        stringBuilder.AppendFormat(@"<div class='txt_tip' title=""访客发送于{1}"">{0}说：</div>", guestname, at);
                        stringBuilder.AppendFormat(@"<div class='word left'><a href='javascript:;'>{0}</a><span class='b_l'></span><span class='b_r'></span></div>", text);

                        break;
                    case 1:
                        stringBuilder.AppendFormat(@"<div class='txt_tip' title=""坐席发送于{1}"">{0}说：</div>", Operator, at);
                        stringBuilder.AppendFormat(@"<div class='word left'><a href='javascript:;'>{0}</a><span class='b_l'></span><span class='b_r'></span></div>", text);

                        break;
                    case 2://系统

                        // System lines put the time before the text in one div, with no separate
                        // tip line.
                        stringBuilder.AppendFormat(@"<div  class='sys'>{0} {1}<span class='now_time'></span><span class='sys_word'></span></div>", at, text);

                        break;
                    case 35://留言
                        if (guestname == null || string.IsNullOrEmpty(guestname.ToString()))
                        {
                            guestname = "访客";
                        }
                        // Built with Append and plain concatenation rather than AppendFormat, so
                        // braces in the text or name need no escaping here. The null test yields
                        // an empty name segment instead of throwing.
                        stringBuilder.Append(@"<div class='txt_tip'>留言信息</div><div class='word left2'><a href='javascript:;' title='访客说：' onclick=''>姓名：" + (guestname != null ? guestname.ToString() : null) + "</a><br> <a href='javascript:;' title='访客说：'>留言时间：" + at + "</a><br> 留言内容：" + text + "</div>");

                        break;
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddDebug("转换HTML失败！", e);
                // throw; rethrows the caught exception with its original stack trace after it has
                // been logged.
                throw;
            }
            return stringBuilder.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string MakeArchiveHtml(List<IxreDor.Model.Jsons.AsycArchiveData.ArchiveModel> archiveList)
        {
            return "";
        }
    }
}
