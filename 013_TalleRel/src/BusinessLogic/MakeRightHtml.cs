/*
 * Renders chat records as HTML fragments. MakeChatHtml walks a list of message models in order,
 * choosing markup by sender side (Type) and content kind (MsgType), and appends everything to one
 * builder inside an outer history div. Text bodies are HTML-encoded and then passed to
 * GetEmoticonsContent, which removes emoticon tokens of the form [:n:]. MakeHistoryChathtml
 * separately builds the fragment for a single record chosen by a numeric kind. The static methods
 * keep no state between calls.
 */
using TalleRel.Common;
using TalleRel.Model.Jsons.AsycArchiveData;
using TalleRel.Model.Jsons.MakeRightHtml;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalleRel.BusinessLogic
{
    public class MakeRightHtml
    {  
        /// <summary>
        /// Any exception thrown while rendering a record is logged and swallowed, so the caller
        /// gets the markup built so far, without the closing div. A null list, for example, returns
        /// only the opening container div.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MakeChatHtml(List<MakeChatHtmlModel> chatDataList)
        {
            StringBuilder strRight = new StringBuilder();
            StringBuilder strReply = new StringBuilder();
            MakeChatHtmlModel sysMsg = new MakeChatHtmlModel();
            try
            {
                strRight.Append("<div class=\"col-md-12 history-chat-box\">");
                // Records are emitted in list order and nothing is sorted here, so the caller
                // decides the display order.
                foreach (var item in chatDataList)
                {  //0	客服 ,1 	访客，2	系统
                    // A Type outside 0–2 emits nothing. Inside a case, each MsgType test is a
                    // separate if, so a MsgType outside 0–2 also emits nothing.
                    switch (item.Type)
                    {
                        case 0:
                            if (item.MsgType == 0)    //文字
                            {
                                // The body is encoded before the tokens are processed. Brackets,
                                // colons and digits pass through HtmlEncode unchanged, so tokens
                                // such as [:3:] are still found afterwards.
                                string content = GetEmoticonsContent(System.Web.HttpUtility.HtmlEncode(item.Message));
                                // The whole name line is encoded, and it falls back to a fixed
                                // label when the name is null or whitespace. With an empty name
                                // and Time "10:05", it shows the label, two spaces, then "10:05".
                                strRight.AppendFormat("<div class=\"chat-person-name text-right\">{0}</div>", System.Web.HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(item.VisitorName) ? "客服" + "  " + item.Time : item.VisitorName + "  " + item.Time));
                                strRight.AppendFormat(" <div class=\"guest-chat-box text-right\"><div class=\"guest-chat\">{0}</div></div>", content);
                            }
                            if (item.MsgType == 1)   //图片
                            {
                                // Message must be JSON with a "url" property. Invalid JSON or a
                                // missing key throws, and the catch below ends the render of every
                                // remaining record.
                                JObject jo = JObject.Parse(item.Message);
                                string picurl = jo["url"].ToString();
                                strRight.AppendFormat("<div class=\"chat-person-name text-right\">{0}</div>", System.Web.HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(item.ServiceName) ? "客服" + "  " + item.Time : item.ServiceName + "  " + item.Time));
                                // The onload script caps width at 170 and height at 180
                                // independently, so an oversized picture is not scaled
                                // proportionally. The URL is HTML-encoded because it sits inside
                                // the src attribute.
                                strRight.AppendFormat("<div class=\"guest-chat-box text-right\"> <div class=\"guest-chat text-left\">{0}</div> </div>", "<image onload=\"if(this.width>170)this.width=170;if(this.height>180)this.height=180;\" src=\"" + System.Web.HttpUtility.HtmlEncode(picurl) + " \"  border=\"0\">");
                            }
                            if (item.MsgType == 2)   //音频和视频
                            {
                                // Audio and video records also need a "len" property, which is
                                // shown as text beside the icon.
                                JObject jo = JObject.Parse(item.Message);
                                string url_vadio = jo["url"].ToString();
                                string len = jo["len"].ToString();
                                strRight.AppendFormat("<div class=\"chat-person-name text-right\">{0}</div>", System.Web.HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(item.ServiceName) ? "客服" + "  " + item.Time : item.ServiceName + "  " + item.Time));
                                // The URL is URL-encoded because it is placed inside a quoted
                                // JavaScript argument in the onclick attribute. The agent side
                                // shows the length before the icon.
                                strRight.AppendFormat("<div class=\"guest-chat-box text-right\" onclick=\"playaudio('" + System.Web.HttpUtility.UrlEncode(url_vadio) + "')\"> <div class=\"guest-chat text-left\">{0}{1}</div> </div>", System.Web.HttpUtility.HtmlEncode(len) + "&nbsp;&nbsp;&nbsp;", "<img style=\"width:8px;height:12px;\" src=\"\\image\\rightvoice.png\" border=\"0\">");
                            }
                            break;
                        case 1:
                            if (item.MsgType == 0)
                            {
                                string content = GetEmoticonsContent(System.Web.HttpUtility.HtmlEncode(item.Message));
                                strRight.AppendFormat("<div class=\"chat-person-name text-left\">{0}</div>", System.Web.HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(item.ServiceName) ? "访客" + "  " + item.Time : item.ServiceName + "  " + item.Time));
                                strRight.AppendFormat("<div class=\"guest-chat-box text-left\"> <div class=\"guest-chat text-left\">{0}</div> </div>", content);
                            }
                            if (item.MsgType == 1)
                            {
                                JObject jo = JObject.Parse(item.Message);
                                string picurl = jo["url"].ToString();
                                strRight.AppendFormat("<div class=\"chat-person-name text-left\">{0}</div>", System.Web.HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(item.ServiceName) ? "访客" + "  " + item.Time : item.ServiceName + "  " + item.Time));
                                strRight.AppendFormat("<div class=\"guest-chat-box text-left\"> <div class=\"guest-chat text-left\">{0}</div> </div>", "<image onload=\"if(this.width>170)this.width=170;if(this.height>180)this.height=180;\" src=\"" + System.Web.HttpUtility.HtmlEncode(picurl) + " \"  border=\"0\">");
                            }
                            if (item.MsgType == 2)
                            {
                                JObject jo = JObject.Parse(item.Message);
                                string url_vadio = jo["url"].ToString();
                                string len = jo["len"].ToString();
                                strRight.AppendFormat("<div class=\"chat-person-name text-left\">{0}</div>", System.Web.HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(item.ServiceName) ? "访客" + "  " + item.Time : item.ServiceName + "  " + item.Time));
                                // The visitor-side audio reverses the order to icon then length,
                                // passes the clicked element as a second playaudio argument, and
                                // adds a small red dot span.
                                strRight.AppendFormat("<div class=\"guest-chat-box text-left\" onclick=\"playaudio('" + System.Web.HttpUtility.UrlEncode(url_vadio) + "',this)\"> <div class=\"guest-chat text-left\">{0}{1}</div><span class=\"new-voice-mess\" style=\"display:inline-block;height:10px;width:10px;background-color:red!important;border-radius:20px;margin-bottom:10px;\"></span> </div>", "<img style=\"width:8px;height:12px;\" src=\"\\image\\leftvoice.png\" border=\"0\">", "&nbsp;&nbsp;&nbsp;" + System.Web.HttpUtility.HtmlEncode(len));
                            }
                            break;
                        case 2:
                            // System entries ignore MsgType and names, and show only the time box
                            // followed by the message.
                            strRight.AppendFormat("<div class=\"tips-box\"><div class=\"chat-tips s\">{0}</div></div>", item.Time);
                            strRight.AppendFormat(" <div class=\"chat-msg\">{0}</div>", item.Message);
                            break;
                        default:
                            break;
                    }
                }

                // The closing tag is reached only when every record rendered without throwing.
                strRight.Append(" </div>");
            }
            catch (Exception ex)
            {
                TalleRel.Common.MyDebug.debug(ex);              
            }
            return strRight.ToString();
        }

       /// <summary>
        /// 替换获取表情图片
       /// </summary>
       /// <param name="contentOld"></param>
       /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetEmoticonsContent(object contentOld)
        {
            int count = 0;           
            // The cast happens outside the try, so a non-string argument throws to the caller. A
            // null string reaches the try and comes back as null from the catch.
            string newContent = (string)contentOld;
            string result;
            try
            {
                // The pattern matches "[:", any number of digits (including none), then ":]". For
                // example, "a[:3:]b[:20:]" becomes "ab[:20:]", because only 3 is in range.
                System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex(@"\[:\d*\:]");
                if (reg1.IsMatch(newContent))
                {
                    System.Text.RegularExpressions.MatchCollection matchs = reg1.Matches(newContent);
                    if (matchs.Count > 0)
                    {
                        for (count = 0; count < matchs.Count; count++)
                        {
                            // Removing the delimiters leaves the digits. For "[::]" this leaves an
                            // empty string, which fails to parse and keeps the token.
                            string value = matchs[count].ToString().Replace("[:", "").Replace(":]", "");
                            int emoticonNum;
                            bool isParse = int.TryParse(value, out emoticonNum);
                            // Only numbers 0 through 16 are removed. A failed parse sets
                            // emoticonNum to 0, so isParse is what excludes unparsable text,
                            // including digit runs beyond int range.
                            if (emoticonNum >= 0 && emoticonNum < 17 && isParse)
                            {
                                // Replace removes every occurrence of this token at once, so a
                                // later match of the same token finds nothing left to replace.
                                newContent = newContent.Replace(matchs[count].ToString(), string.Concat("", ""));
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure returns the input unchanged rather than a partly processed string.
                result = (string)contentOld;
                return result;
            }
            result = newContent;
            return result;
        }

       /// <summary>
       /// //根据聊天类型构建聊天历史
       /// </summary>
       /// <param name="kind">聊天类型</param>
       /// <param name="createtime">创建时间</param>
       /// <param name="text">聊天文本</param>
       /// <param name="Operator">座席名</param>
       /// <param name="guestname">客人名</param>
       /// <returns>构建的聊天记录文本</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MakeHistoryChathtml(int kind, string createtime, string text, object Operator, object guestname)
        {
            StringBuilder sb = null;
            string rightHtml = null;
            guestname = "訪客";
            Operator = "客服";
            sb = new StringBuilder();
            // A null text throws here, before the try, so the caller sees a
            // NullReferenceException.
            string text2 = text.ToString();
            try
            {
                // Kind 2 writes time and text on one line. Kind 1 writes an agent header plus a
                // body. Kind 0 writes a guest header plus a body. Kind 35 writes one paragraph
                // with a bold name. Any other kind returns an empty string.
                switch (kind)
                {
                    case 2:
                        sb.AppendFormat("<div class=\"talk-red\">{0}&nbsp;{1}</div>", createtime, text);
                        break;
                    case 1:
                        sb.AppendFormat("<div class=\"talk-blue\">{0}&nbsp;{1}</div>", Operator, createtime);
                        sb.AppendFormat("<div class=\"talk-gray\">{0}</div>", text);
                        break;
                    case 0:
                        if (guestname == null || string.IsNullOrEmpty(guestname.ToString()))
                        {
                            guestname = "Guest";
                        }
                        sb.AppendFormat("<div class=\"talk-green\">{0}&nbsp;{1}</div>", guestname, createtime);
                        sb.AppendFormat("<div class=\"talk-gray\">{0}</div>", text);
                        break;
                    case 35:
                        if (guestname == null || string.IsNullOrEmpty(guestname.ToString()))
                        {
                            guestname = "Guest";
                        }
                        sb.AppendFormat("<p class=\"clientnamefont\"><b>{0}</b> {1}</p><div style=\"margin-left:5px\"  class=\"clientfont\">{2}</div>", guestname, createtime, text);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Formatting exceptions propagate to the caller with their original stack.
                throw;
            }
            rightHtml = sb.ToString();
            return rightHtml;
        }

       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       public string MakeArchiveHtml(List<ArchiveModel> archiveList)
       {
            return "";
        }
    }
}
