/*
 * Turns one stored chat record into an HTML fragment for the exported chat history, and returns an
 * empty string when the record produces nothing visible. It first normalises the raw message:
 * platform-specific conversion, unwrapping of transfer notices, and rewriting of link and advert
 * notices. It then formats the timestamp and HTML-encodes the guest name once. A switch on the
 * record kind picks a layout: a guest bubble, an operator bubble, or a one-line system tip.
 * Operator-side system messages are recognised by string prefixes and split on '|' or '$'. Several
 * of them rewrite the operator name and text, then jump into the operator or automatic-message
 * case with goto case. The caller passes the full chat list so that a quoted reply can find the
 * record it quotes by its timestamp.
 */
using HistoryRecord.Common;
using HistoryRecord.Common.Enums;
using HistoryRecord.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace HistoryRecord.BusinessLogic
{
    public partial class ExportFrmBLL : Net.HtmlUI.JSObject //导出聊天记录页面BLL层
    {
        /// <summary>
        /// Builds the markup for a single record; callers concatenate the returned fragments. Most
        /// cases append to the initially empty strHtml. A few cases in the hidden-message branch
        /// assign to it instead, which drops anything appended earlier in that branch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MakeChatHtmlForExport(string cid, int kind, DateTime amendtime, string msg, string Operator, string guestname, List<ExportHtmlChatwordsAndVisitor> chatwordsList)
        {
            // Stays empty unless a case recognises the kind and the message format, so unknown
            // kinds and malformed payloads export as nothing.
            string strHtml = ""; 
            // The prefix test is case-insensitive because cid is upper-cased first. kind and msg
            // are passed by ref, so the conversion can change both the text and the case the
            // switch below selects.
            if (cid.ToUpper().StartsWith("SWT"))
            {
                // The converted kind takes effect for the rest of the method.
                TencentTGManage.ConvertContentToSWT(ref kind, ref msg);
            }
            // A transfer-preview payload carries its real text URL-encoded in the third '|'
            // segment.
            if (msg.StartsWith("beforeTranferShow"))
            {
                // Any exception from splitting or decoding is swallowed, and msg keeps its
                // original value.
                try
                {
                    // Only exactly three segments are unwrapped, e.g.
                    // "beforeTranferShow|a|hello%20there" becomes "hello there"; two or four
                    // segments leave msg untouched.
                    if (msg.Split('|').Length == 3)
                    {
                        msg = HttpUtility.UrlDecode(msg.Split('|')[2]);
                    }
                }
                catch (Exception ex)
                {
                    //出错啦~ ignore 
                }
            }
            // Split once after unwrapping. The link-notice check below relies on this array, even
            // though that branch replaces msg.
            string[] array = msg.Split('|');

            // A link notice with at least three segments is replaced by a fixed label. After this
            // replacement msg no longer starts with any "before" prefix, so the advert check below
            // cannot also fire.
            if (msg.StartsWith("beforeLinkNotice") && array.Length > 2)
            {
                msg = "加密网站：";
                // The fourth segment is appended after a '|' only when it exists and is non-empty.
                // For "beforeLinkNotice|a|b|site" the result is the label followed by "|site".
                if (array.Length > 3 && array[3].Length > 0)
                {
                    msg += "|" + array[3];
                }
            }

            if (msg.StartsWith("beforeAdvNotice") && array.Length > 2)
            {
                // Re-split here because the advert payload needs at least five segments; its fifth
                // segment is URL-decoded and appended to a fixed label.
                string[] strs = msg.Split('|');
                if (strs.Length >= 5)
                {
                    msg = "广告提示：" + HttpUtility.UrlDecode(strs[4]);
                }
            }


            // Every layout below shows this second-precision timestamp string.
            string answerTime = CheckData.DateTime_ToString(amendtime, "yyyy-MM-dd HH:mm:ss");

            // Records with no guest name are attributed to a fixed administrator label.
            if (string.IsNullOrEmpty(guestname))
            {
                guestname = "系统管理员";
            }
            // Encoded once here, so every case that embeds guestname uses it without encoding it
            // again.
            guestname = HttpUtility.HtmlEncode(guestname);


            // The cast maps the (possibly converted) numeric kind onto the enum. Values with no
            // matching case fall to default and yield an empty string.
            switch ((ChatWordKind)kind)
            {
                // Guest-side system messages use the guest item layout with only a time line and
                // the body, without a name line.
                case ChatWordKind.SysWordForGuest://访客端 系统消息
                    {
                        strHtml += "<div class=\"guest_item auto_content\"><div class=\"my_send_chat_time\">" + answerTime + "</div>" + "<div class=\"answer_body\">" + msg + "</div></div>";
                    }
                    break;
                // A server tick payload shows only its second '|' segment. An empty message, or
                // one without a '|', produces nothing.
                case ChatWordKind.ServerKindTick:
                    {
                        if (!string.IsNullOrEmpty(msg))
                        {
                            string[] tickInfo = msg.Split('|');
                            if (tickInfo.Length > 1)
                            {
                                strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + tickInfo[1] + "</span></div>";
                            }
                        }
                    }
                    break;
                // Visitor words and file uploads share one layout; messages containing '|' are
                // treated as submitted form data.
                case ChatWordKind.VisitorWord:
                case ChatWordKind.FileUpload:
                    {
                        // Margin formatting runs before the '|' test, so the test sees the
                        // formatted text.
                        msg = PublicClass.FormatMargin(msg.ToString());
                        if (msg.Contains("|"))
                        {
                            StringBuilder formHtml = new StringBuilder();
                            // Tags are stripped before splitting, so the table is built from plain
                            // text.
                            string[] rows = PublicClass.RemoveHtmlTag(msg).Split('|');
                            // With at least two rows the body is replaced by a two-column table.
                            if (rows.Length > 1)
                            {
                                formHtml.Append("<div class=\"guest_form\">");
                                formHtml.Append("<div class=\"guest_form_body\">");
                                formHtml.Append("<table>");
                                foreach (string row in rows)
                                {
                                    // Each row is split on ',' and only the first two cells are
                                    // used. Rows with fewer than two cells are skipped, so
                                    // "Name,Tom|Phone,123" yields two table rows, Name/Tom and
                                    // Phone/123.
                                    string[] cells = row.Split(',');
                                    if (cells.Length > 1)
                                    {
                                        formHtml.Append("\r\n");
                                        formHtml.Append("<tr><td class=\"form_key\">" + cells[0] + "</td>");
                                        formHtml.Append("<td class=\"form_value\">" + cells[1] + "</td>");
                                        formHtml.Append("</tr>");
                                        formHtml.Append("\r\n");
                                    }
                                }
                                formHtml.Append("</table>");
                                formHtml.Append("</div></div>");
                                msg = formHtml.ToString();
                            }
                        }
                        // The guest name sits in the element styled with the chat-time class and
                        // the timestamp in the one below it; the body is either the formatted text
                        // or the form table.
                        strHtml += "<div class=\"guest_item auto_content\"><div class=\"guest_chat_time\">" + guestname + "</div>" + "<div class=\"my_send_chat_time\">" + answerTime + "</div>" + "<div class=\"answer_body\">" + msg + "</div></div>";
                    }
                    break;
                // A phone record must be exactly "name|tel"; any other segment count produces
                // nothing.
                case ChatWordKind.GuestTel:
                    {
                        // ToString on a string returns the same value.
                        string[] telInfo = msg.ToString().Split('|');
                        if (telInfo.Length == 2)
                        {
                            // Both parts are URL-decoded and then HTML-encoded before they replace
                            // the template placeholders. For "A|123", {tel} becomes 123 and {name}
                            // becomes A, while {guestname} is wrapped in the user-id tag.
                            strHtml += "<div class=\"sys_tips guest_tel\">" + answerTime + "<span class=\"sys_default\">" + "{guestname} 留下了电话：{tel}（{name}）".Replace("{guestname}", "<i class=\"tip_userid\">" + guestname + "</i>").Replace("{tel}", HttpUtility.HtmlEncode(HttpUtility.UrlDecode(telInfo[1]))).Replace("{name}", HttpUtility.HtmlEncode(HttpUtility.UrlDecode(telInfo[0]))) + "</span> </div>";
                        }
                    }
                    break;
                // Also reached through goto case from the forAgent$ branches, with Operator and
                // msg already rewritten there.
                case ChatWordKind.OperatorWord:
                    {
                        // Messages with this prefix are rewritten by the helper before the revoke
                        // check and rendering.
                        if (CheckData.Check_String(msg).StartsWith("NMAMWuLiao$"))
                        {
                            msg = PublicClass.AnalyzNMAMWuLiaoMsg(CheckData.Check_String(msg));
                        }
                        // A revoked message renders as a system tip naming the operator, and its
                        // original text is not shown.
                        if (msg.StartsWith("revokeMsg$"))
                        {
                            strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\"><i class=\"tip_userid\">" + Operator + "</i> 撤回了一条消息</span></div>";
                        }
                        else
                        {
                            // An empty Operator, as set by some automatic-message branches, adds a
                            // system-message suffix after the time.
                            strHtml += "<div class=\"cur_customer auto_content\"><div class=\"cur_customer_name\">" + Operator + "</div>" + "<div class=\"cur_customer_time\">" + answerTime + (string.IsNullOrEmpty(Operator) ? " 系统消息" : "") + "</div>" + "<div class=\"word_content\">" + msg + "</div></div>";
                        }
                    }
                    break;
                // Operator-side system messages are told apart by exact text or prefix. The order
                // of the checks matters wherever one prefix is a prefix of another.
                case ChatWordKind.SysWordForOperator://客服端 系统消息
                    {
                        // These two exact values must be tested before the broader "guestJoin"
                        // prefix below, which would otherwise capture them.
                        if (string.Equals(msg, "guestJoinAudience") || string.Equals(msg, "guestJoinAuditRoom"))
                        {
                            strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + string.Format("<a href=\"javascript:void(0);\" tipuserid='{0}' title=\"复制邀请信息到剪切板\">邀请客户进入会话</a>", guestname) + "</span></div>";
                        }
                        else if (msg.StartsWith("agentNotSupportH5VideoAudio"))
                        {
                            // The text after the prefix is URL-decoded and HTML-encoded before it
                            // fills {1}, and the encoded guest name fills the tipuserid attribute.
                            strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + string.Format("<a href=\"javascript:void(0);\" tipuserid='{0}' title=\"复制邀请信息到剪切板\">你拒绝了 {1}的音/视频申请。</a>".ToString(), guestname, HttpUtility.HtmlEncode(HttpUtility.UrlDecode(msg.Replace("agentNotSupportH5VideoAudio", "")))) + "</span></div>";
                        }
                        else if (msg.StartsWith("guestJoin"))
                        {
                            // The wording depends on whether the message mentions video; the video
                            // marker is stripped from msg before formatting.
                            var mycloseInvitationWaitingText = "";
                            if (msg.Contains("guestJoinVideo"))
                            {
                                mycloseInvitationWaitingText = "邀请 <i class=\"tip_userid\">{0}</i> 发起视频申请 ";
                                msg = msg.Replace("guestJoinVideo", "");
                            }
                            else mycloseInvitationWaitingText = "邀请 <i class=\"tip_userid\">{0}</i> 发起视频或音频申请 ";

                            // The guest name fills the {0} slot inside the user-id tag.
                            strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + string.Format(mycloseInvitationWaitingText, guestname, msg.Replace("guestJoin", "")) + "</span></div>";
                        }
                        else if (msg.StartsWith("backFromRobot"))
                        {
                            // Whatever follows the prefix is inserted into the template as given.
                            strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + string.Format("你 <i class=\"tip_userid\">{0}</i> 转接人工服务".ToString(), msg.Replace("backFromRobot", "")) + "</span></div>";
                        }
                        else if (msg.StartsWith("canRobotGetServerByForm"))
                        {
                            // The remainder after the prefix is shown as the tip text, with no
                            // decoding.
                            strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + string.Format("{0}", msg.Replace("canRobotGetServerByForm", "")) + "</span></div>";
                        }
                        else if (msg.StartsWith("RobotSetNewCustomerServiceFormStaet"))
                        {
                            // The text between the first two occurrences of the marker, and the
                            // text after the second, fill the two slots of the "changed from ...
                            // to ..." sentence.
                            var mmmm = msg.IndexOf("COLONmmmm_SIGN");
                            var nnnn = msg.IndexOf("COLONmmmm_SIGN", mmmm + 1);
                            var ssss = msg.Substring(mmmm + 1, nnnn - mmmm - 1);
                            var aaaa = msg.Remove(0, nnnn + 1);
                            strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + string.Format("把你开启的 {0} 更改成 {1}", ssss, aaaa) + "</span></div>";
                        }
                        else if (msg.StartsWith("AgentSetRobotForm"))
                        {
                            // Same handling as the robot-form prefix above: the remainder becomes
                            // the tip text.
                            strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + string.Format("{0}", msg.Replace("AgentSetRobotForm", "")) + "</span></div>";
                        }
                        else if (msg.StartsWith("forAgent$"))
                        {
                            // Automatic-message sub-prefixes rewrite msg and Operator, then render
                            // as an operator bubble through goto case; unrecognised ones become a
                            // plain tip.
                            if (msg.StartsWith("forAgent$xiacl$"))
                            {
                                msg = msg.Replace("forAgent$xiacl$", "");
                                Operator = PublicData.Instance.RobotName + "--心知（自动消息）";
                                // Jumps to the operator case, which runs its own NMAM and revoke
                                // checks on the stripped text.
                                goto case ChatWordKind.OperatorWord;
                            }
                            else if (msg.StartsWith("forAgent$rezhiben$"))
                            {
                                msg = msg.Replace("forAgent$rezhiben$", "");
                                Operator = PublicData.Instance.RobotName;
                                // Uses the robot name from shared data as the sender.
                                goto case ChatWordKind.OperatorWord;
                            }
                            else if (msg.StartsWith("forAgent$zian$askinzian"))
                            {
                                msg = msg.Replace("forAgent$zian$askinzian", "");
                                goto case ChatWordKind.OperatorWord;
                            }
                            else if (msg.StartsWith("forAgent$zian$"))
                            {
                                msg = msg.Replace("forAgent$zian$", "");
                                Operator = "智安理赔（自动消息）";
                                goto case ChatWordKind.OperatorWord;
                            }
                            else if (msg.StartsWith("forAgent$baiduAUto$"))
                            {
                                // Any "robotQues" marker is also removed from the remaining text.
                                msg = msg.Replace("forAgent$baiduAUto$", "").Replace("robotQues", "");
                                Operator = PeldetraManager.baiduAutoMsgName;

                                // A "znt$" prefix after stripping switches the sender to a second
                                // configured name.
                                if (msg.StartsWith("znt$"))
                                {
                                    Operator = PeldetraManager.baiduRobotZhiNengTiMsgName;
                                    msg = msg.Replace("znt$", "");
                                }
                                // Goes to the automatic-message case, which keeps the Operator set
                                // here because it only fills in a default when Operator is empty.
                                goto case ChatWordKind.BaiduAutoMsg;
                            }
                            else if (msg.StartsWith("forAgent$qudaoAUto$"))
                            {
                                msg = msg.Replace("forAgent$qudaoAUto$", "");
                                Operator = QuDao360TGManage.qudaoAutoMsgName;

                                if (msg.StartsWith("znt$"))
                                {
                                    Operator = QuDao360TGManage.qudaoRobotZhiNengTiMsgName;
                                    msg = msg.Replace("znt$", "");
                                }
                                // Mirrors the branch above with names from the other channel
                                // manager.
                                goto case ChatWordKind.BaiduAutoMsg;
                            }
                            else if (msg.StartsWith("forAgent$xianchang$"))
                            {
                                msg = msg.Replace("forAgent$xianchang$", "");
                                Operator = "现场紧急消息（自动消息）";
                                goto case ChatWordKind.OperatorWord;
                            }
                            else if (msg.StartsWith("forAgent$650"))
                            {
                                // Strips both the prefix and any "zxzc" marker; this and the next
                                // branch share the same sender label.
                                msg = msg.Replace("forAgent$650", "").Replace("zxzc", "");
                                Operator = "保险百科助手（自动消息）";
                                goto case ChatWordKind.OperatorWord;
                            }
                            else if (msg.StartsWith("forAgent$scbk"))
                            {
                                msg = msg.Replace("forAgent$scbk", "");
                                Operator = "保险百科助手（自动消息）";
                                goto case ChatWordKind.OperatorWord;
                            }
                            else if (msg.StartsWith("forAgent$machaoyang$"))
                            {
                                // Only this sub-prefix renders anything; other payloads under the
                                // same prefix produce an empty fragment.
                                if (msg.StartsWith("forAgent$machaoyang$askinmacy"))
                                {
                                    msg = msg.Replace("forAgent$machaoyang$askinmacy", "");
                                    // An empty remainder produces no tip.
                                    if (!string.IsNullOrEmpty(msg)) strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + msg + "</span></div>";
                                }
                            }
                            else if (msg.StartsWith("forAgent$hebi$"))
                            {
                                // The shown text is the URL-decoded fourth '|' segment of the
                                // payload after the prefix. Fewer than four segments leave it
                                // empty, and nothing is rendered.
                                string robotGoodQuestion = string.Empty;
                                string paras = msg.Replace("forAgent$hebi$", "");
                                if (!string.IsNullOrEmpty(paras))
                                {
                                    string[] ss = paras.Split('|');
                                    if (ss != null)
                                    {
                                        if (ss.Length > 3)
                                        {
                                            robotGoodQuestion = HttpUtility.UrlDecode(ss[3]);
                                        }
                                    }
                                }

                                if (!string.IsNullOrEmpty(robotGoodQuestion))
                                {
                                    strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + robotGoodQuestion + "</span></div>";
                                }
                            }
                            else if (msg.StartsWith("forAgent$siyueBoke$"))
                            {
                                // Uses the URL-decoded second '|' segment, e.g. "x|hi%21" gives
                                // "hi!"; a single segment renders nothing.
                                string res = string.Empty;
                                string paras = msg.Replace("forAgent$siyueBoke$", "");
                                if (!string.IsNullOrEmpty(paras))
                                {
                                    string[] ss = paras.Split('|');
                                    if (ss != null)
                                    {
                                        if (ss.Length > 1)
                                        {
                                            res = HttpUtility.UrlDecode(ss[1]);
                                        }
                                    }
                                }

                                if (!string.IsNullOrEmpty(res))
                                {
                                    strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + res + "</span></div>";
                                }

                            }
                            else if (msg.StartsWith("forAgent$reokEnginee"))
                            {
                            }
                            else if (msg.StartsWith("forAgent$clearTips$"))
                            {
                                // strHtml is still empty at this point, so the record exports as
                                // nothing.
                                strHtml = string.Empty;
                            }
                            else
                            {
                                // Replace removes every occurrence of "forAgent$", not just the
                                // leading one, before the text is shown as a tip.
                                strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + msg.Replace("forAgent$", "") + "</span></div>";
                            }
                        }
                        else if (msg.StartsWith("forAgentBanCopyOrZzdq$"))
                        {
                            /*机器人请求--开始*/
                            if (msg.StartsWith("forAgentBanCopyOrZzdq$forRobot_needRobotQuestion$"))
                            {
                                strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + msg.Replace("forAgentBanCopyOrZzdq$forRobot_needRobotQuestion$", "") + "</span></div>";
                            }
                            /*机器人请求--结束*/

                            if (msg.StartsWith("forAgentBanCopyOrZzdq$forRobot_getLastMsgs$"))
                            {
                                // Splitting the whole message puts the prefix in segment 0.
                                // Segment 2 picks the suffix: "ZlKF" gives none, anything else
                                // gives a customer label. Segment 3, when present, is URL-decoded,
                                // HTML-encoded and placed in front.
                                string[] strs = msg.Split('|');
                                if (strs.Length >= 3)
                                {
                                    string wholjson = (strs[2] == "ZlKF" ? "" : "【客户】");
                                    if (strs.Length >= 4) { wholjson = HttpUtility.HtmlEncode(HttpUtility.UrlDecode(strs[3])) + wholjson; }
                                    // For "...getLastMsgs$|x|ZlKF|hi" the span reads "hi;", and
                                    // the time is also followed by a semicolon.
                                    strHtml += string.Format("<div class=\"sys_tips\">{0} <span class=\"wholjson\">{1}</span></div>", answerTime + ";", wholjson + ";");

                                }
                            }
                        }
                        else if (msg.Equals("forAgentRevokeRegardAsLeave"))
                        {
                            // Rendered in the red style, naming the robot from shared data.
                            strHtml += string.Format("<div class=\"sys_tips\">{0}<span class=\"sys_red\">{1}</span></div>", answerTime, string.Format("<i class=\"tip_userid\">{0}</i> 取消标留言", PublicData.Instance.RobotName));
                        }
                        else if (msg.StartsWith("forAgent$RobotChosedAfterManaulServége$"))
                        {
                            string inviationDesc = msg.Replace("forAgent$RobotChosedAfterManaulServége$", "");
                            // The decoded remainder becomes the invitation description, and an
                            // empty remainder falls back to a fixed description.
                            inviationDesc = HttpUtility.UrlDecode(inviationDesc);

                            if (!string.IsNullOrEmpty(inviationDesc))
                            {
                                // The visitor link carries the robot name in its tipuserid
                                // attribute in both branches.
                                strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + string.Format("{0} 邀请 {1}  {2}", PublicData.Instance.RobotName, string.Format(@"<a href=""javascript:go();"" tipuserid='{0}' title=""复制邀请信息到剪切板"">访客</a>", PublicData.Instance.RobotName), inviationDesc) + "</span></div>";
                            }
                            else
                            {
                                strHtml += "<div class=\"sys_tips\">" + answerTime + "<span class=\"sys_default\">" + string.Format("{0} 邀请 {1}  {2}", PublicData.Instance.RobotName, string.Format(@"<a href=""javascript:go();"" tipuserid='{0}' title=""复制邀请信息到剪切板"">访客</a>", PublicData.Instance.RobotName), "自动邀请指定人工客服") + "</span></div>";
                            }
                        }
                    }
                    break;
                // Hidden records render only for the listed sub-prefixes. The checks are
                // independent ifs, and the evaluation check matches "evaluate$" anywhere in the
                // text.
                case ChatWordKind.HiddenMsg:
                    {
                        if (msg.StartsWith("forAgentBanCopyOrZzdq$"))
                        {
                            // Same rendering as the matching branch for operator-side system
                            // messages.
                            if (msg.StartsWith("forAgentBanCopyOrZzdq$forRobot_getLastMsgs$"))
                            {
                                string[] strs = msg.Split('|');
                                if (strs.Length >= 3)
                                {
                                    string wholjson = (strs[2] == "ZlKF" ? "" : "【客户】");
                                    if (strs.Length >= 4) { wholjson = HttpUtility.HtmlEncode(HttpUtility.UrlDecode(strs[3])) + wholjson; }
                                    strHtml += string.Format("<div class=\"sys_tips\">{0} <span class=\"wholjson\">{1}</span></div>", answerTime + ";", wholjson + ";");
                                }
                            }
                            if (msg.StartsWith("forAgentBanCopyOrZzdq$appointment$"))
                            {
                                try
                                {
                                    // Needs at least five '|' segments: the fourth is parsed as a
                                    // date and the fifth is shown as the appointment content,
                                    // inserted without encoding.
                                    string[] appointmentInfo = msg.Split('|');
                                    if (appointmentInfo.Length > 4)
                                    {
                                        // Convert.ToDateTime uses the current culture and throws
                                        // on unparseable text; the empty catch then leaves the
                                        // fragment unchanged.
                                        DateTime appointmentTime = Convert.ToDateTime(appointmentInfo[3]);
                                        strHtml += string.Format("<div class=\"sys_tips\"><span class=\"sys_default\">{0}</span></div>", "访客预约时间：" + appointmentTime.ToString("yyyy-MM-dd HH:mm") + "，预约内容：" + appointmentInfo[4] + "。");
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            if (msg.StartsWith("forAgentBanCopyOrZzdq$transfer$"))
                            {
                                // Expects "from|to|reason" after the prefix, with each part
                                // URL-decoded and HTML-encoded.
                                string[] transferInfo = msg.Replace("forAgentBanCopyOrZzdq$transfer$", "").Split('|');
                                if (transferInfo != null && transferInfo.Length != 0)
                                {
                                    string fromName = string.Empty;
                                    string toName = string.Empty;
                                    string transferReason = string.Empty;
                                    if (transferInfo.Length != 0)
                                    {
                                        fromName = HttpUtility.HtmlEncode(HttpUtility.UrlDecode(transferInfo[0]));
                                    }
                                    if (transferInfo.Length > 1)
                                    {
                                        toName = HttpUtility.HtmlEncode(HttpUtility.UrlDecode(transferInfo[1]));
                                    }
                                    if (transferInfo.Length > 2)
                                    {
                                        transferReason = HttpUtility.HtmlEncode(HttpUtility.UrlDecode(transferInfo[2]));
                                    }
                                    // All three parts must be non-empty. The result is assigned
                                    // rather than appended, replacing earlier output for this
                                    // record.
                                    if (!string.IsNullOrEmpty(fromName) && !string.IsNullOrEmpty(toName) && !string.IsNullOrEmpty(transferReason))
                                    {
                                        strHtml = string.Format("<div class=\"sys_tips\"><span class=\"sys_default\">{0} 将会话转接给 {1}：{2}</span></div>", fromName, toName, transferReason);
                                    }
                                }
                            }
                            if (msg.Contains("evaluate$"))
                            {
                                // Every "evaluate$" is removed, and segment 0 is the rating code
                                // while segment 1 is the description.
                                string[] evaluateInfo = msg.Replace("evaluate$", "").Split('|');
                                if (evaluateInfo != null && evaluateInfo.Length != 0)
                                {
                                    string evaluateType = string.Empty;
                                    string evaluateDesc = string.Empty;
                                    if (evaluateInfo.Length != 0)
                                    {
                                        evaluateType = HttpUtility.UrlDecode(evaluateInfo[0]);
                                    }
                                    if (evaluateInfo.Length > 1)
                                    {
                                        evaluateDesc = HttpUtility.HtmlEncode(HttpUtility.UrlDecode(evaluateInfo[1]));
                                    }
                                    if (!string.IsNullOrEmpty(evaluateType) && !string.IsNullOrEmpty(evaluateDesc))
                                    {
                                        // A code of "1" uses the satisfied wording and default
                                        // style. Any other non-empty code uses the dissatisfied
                                        // wording in the red style.
                                        if (evaluateType == "1")
                                        {
                                            strHtml = string.Format("<div class=\"sys_tips\"><span class=\"sys_default\">访客评价：满意 {0}</span></div>", evaluateDesc);
                                        }
                                        else
                                        {
                                            strHtml = string.Format("<div class=\"sys_tips\"><span class=\"sys_red\">访客评价：不满意 {0}</span></div>", evaluateDesc);
                                        }
                                    }
                                }
                            }
                            if (msg.StartsWith("forAgentBanCopyOrZzdq$reply$"))
                            {
                                // The quoted record is the first entry in chatwordsList with
                                // exactly this record's timestamp. If none matches, nothing is
                                // rendered.
                                ExportHtmlChatwordsAndVisitor quoteWord = chatwordsList.Where(x => x.Amendtime == amendtime).FirstOrDefault();
                                if (quoteWord != null)
                                {
                                    // The quoted record's name and text come from its second and
                                    // third '|' segments; with fewer segments both stay empty.
                                    string[] quoteInfo = quoteWord.Text.Split('|');
                                    string quoteName = string.Empty;
                                    string quoteText = string.Empty;
                                    if (quoteInfo != null && quoteInfo.Length > 2)
                                    {
                                        quoteName = quoteInfo[1];
                                        quoteText = quoteInfo[2];
                                    }
                                    // The reply payload after the prefix is "name|text". Fewer
                                    // than two segments render nothing, even when a quoted record
                                    // was found.
                                    string[] replyInfo = msg.Replace("forAgentBanCopyOrZzdq$reply$", "").Split('|');
                                    if (replyInfo != null && replyInfo.Length > 1)
                                    {
                                        string replyName = replyInfo[0];
                                        string replyText = replyInfo[1];
                                        // msg is reused to hold the composed sentence, which
                                        // combines the quoted name, reply name, reply text and
                                        // quoted text.
                                        msg = string.Format("{0} 回复 {1}：{2}（引用：{3}）", quoteName, replyName, replyText, quoteText);
                                        strHtml += string.Format("<div class=\"sys_tips\">{0}<span class=\"sys_default\">{1}</span></div>", answerTime, msg);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case ChatWordKind.RobotQuestion:
                    // Robot questions use the same guest layout as visitor words, but without form
                    // parsing.
                    strHtml += "<div class=\"guest_item auto_content\"><div class=\"guest_chat_time\">" + guestname + "</div>" + "<div class=\"my_send_chat_time\">" + answerTime + "</div>" + "<div class=\"answer_body\">" + msg + "</div></div>";
                    break;
                case ChatWordKind.RobotQuestionAnswer:
                    // A missing or empty Operator falls back to the robot name from the history
                    // initialisation data.
                    if (Operator == null || string.IsNullOrEmpty(Operator.ToString()))
                    {
                        Operator = global::HistoryRecord.Common.PublicData.Instance.HistoryInitData.robotName;
                    }
                    strHtml += "<div class=\"cur_customer auto_content\"><div class=\"cur_customer_name\">" + Operator + "</div>" + "<div class=\"cur_customer_time\">" + answerTime + "</div>" + "<div class=\"word_content\">" + msg + "</div></div>";
                    break;
                case ChatWordKind.LiuYan:
                    // Leave-message records also reuse the guest layout unchanged.
                    strHtml += "<div class=\"guest_item auto_content\"><div class=\"guest_chat_time\">" + guestname + "</div>" + "<div class=\"my_send_chat_time\">" + answerTime + "</div>" + "<div class=\"answer_body\">" + msg + "</div></div>";
                    break;
                // Reached directly by kind or through goto case from the automatic-message
                // branches. The default sender applies only when Operator is still empty.
                case ChatWordKind.BaiduAutoMsg:
                    if (string.IsNullOrEmpty(Operator)) { Operator = PeldetraManager.baiduAutoMsgName; }
                    strHtml += "<div class=\"cur_customer auto_content\"><div class=\"cur_customer_name\">" + Operator + "</div>" + "<div class=\"cur_customer_time\">" + answerTime + "</div>" + "<div class=\"word_content\">" + msg + "</div></div>";
                    break;
                // Unhandled kinds return an empty fragment.
                default:
                    break;
            }
            // Returns the accumulated fragment; an empty string means the record is left out of
            // the export.
            return strHtml;
        }
    }
}
