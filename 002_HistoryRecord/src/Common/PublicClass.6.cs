/*
 * Builds a human-readable summary of the history search filters held in the shared
 * PublicData.Instance.HisSearchFilters object, for showing the user what conditions are active.
 * GetSerachFilterInstruction reads each filter field in a fixed order and appends one labelled
 * fragment for every field that holds a value, usually ending in a semicolon. A running count of
 * active filters limits most fragments to the first four that are set, while some fragments are
 * appended whatever the count. The result depends only on the state of the shared filter object
 * when the method is called, and is an empty string when no filter is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Web;
using System.Security.Cryptography;
using System.Web.UI;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace HistoryRecord.Common
{
    public static partial class PublicClass
    {
        /// <summary>
        /// 获取查询指令
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSerachFilterInstruction()
        {
            var sb = new StringBuilder();
            //已设置条件统计
            var filtercount = 0;
            #region 查询指令
            // 0 means no visitor-type filter. 1 selects registered users, and any other non-zero
            // value is treated as visitors.
            if (PublicData.Instance.HisSearchFilters.visitorType != 0)
            {
                if (PublicData.Instance.HisSearchFilters.visitorType == 1)
                {
                    filtercount++;
                    if (filtercount <= 4) sb.Append("注册用户");
                }
                else
                {
                    filtercount++;
                    if (filtercount <= 4) sb.Append("游客");
                }
            }
            // The malicious-visitor filter is counted but appended without the four-condition
            // check, so it always shows when set. Only the exact value "sousuoin" selects the
            // "contains search link" text; any other non-empty value selects the opposite text.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.searchMaliciousVisitor))
            {
                if (PublicData.Instance.HisSearchFilters.searchMaliciousVisitor == "sousuoin")
                {
                    filtercount++;
                    sb.Append("含有搜索链接");
                }
                else
                {
                    filtercount++;
                    sb.Append("不含搜索链接");
                }
            }
            // Chat kinds 9, 5, 6 and 7 and every other value except -1 and 0 all append the same
            // service-type fragment through ChatkindToText. Both -1 and 0 mean no chat-kind filter
            // and add nothing.
            if (PublicData.Instance.HisSearchFilters.chatkind == 9)//站内信
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("服务类型:" + ChatkindToText(PublicData.Instance.HisSearchFilters.chatkind) + ";");
            }
            else if (PublicData.Instance.HisSearchFilters.chatkind == 5)
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("服务类型:" + ChatkindToText(PublicData.Instance.HisSearchFilters.chatkind) + ";");
            }
            else if (PublicData.Instance.HisSearchFilters.chatkind == 6)
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("服务类型:" + ChatkindToText(PublicData.Instance.HisSearchFilters.chatkind) + ";");
            }
            else if (PublicData.Instance.HisSearchFilters.chatkind == 7)
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("服务类型:" + ChatkindToText(PublicData.Instance.HisSearchFilters.chatkind) + ";");
            }
            else if (PublicData.Instance.HisSearchFilters.chatkind != -1 && PublicData.Instance.HisSearchFilters.chatkind != 0)
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("服务类型:" + ChatkindToText(PublicData.Instance.HisSearchFilters.chatkind) + ";");
            }

            // The deleted-record option is skipped for chat kind 9, as the inline comment notes.
            // It is also never counted, so it never uses up one of the four displayed slots. del
            // values 1 and 2 pick different texts, and any other value adds nothing.
            if (PublicData.Instance.HisSearchFilters.chatkind != 9)//站内信,站内信没有是否删除
            {
                if (PublicData.Instance.HisSearchFilters.del == 1)
                {
                    sb.Append("含已删除记录;");
                }
                else if (PublicData.Instance.HisSearchFilters.del == 2)
                {
                    sb.Append("含被删除记录;");
                }
            }

            // Start and end kinds are only active when positive. Zero or negative values are
            // treated as unset.
            if (PublicData.Instance.HisSearchFilters.startkind > 0)
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("来路类型:" + StartkindToString(PublicData.Instance.HisSearchFilters.startkind) + ";");
            }
            if (PublicData.Instance.HisSearchFilters.endkind > 0)
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("去向类型:" + EndkindToString(PublicData.Instance.HisSearchFilters.endkind) + ";");
            }
            // The operator filters are plain strings shown as entered. Each non-empty one uses up
            // one slot toward the four-fragment limit.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.theoperator))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("第一处理客服：" + PublicData.Instance.HisSearchFilters.theoperator + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.operators))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("处理客服：" + PublicData.Instance.HisSearchFilters.operators + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ioperators))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("在线处理客服：" + PublicData.Instance.HisSearchFilters.ioperators + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.allstaffoperators))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("接待过客服：" + PublicData.Instance.HisSearchFilters.allstaffoperators + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ipfrom))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("IP地址：" + PublicData.Instance.HisSearchFilters.ipfrom + ";");
            }
            // The search engine filter has one special value that is shown as "contains search
            // link" instead of the engine name. Any other text is shown verbatim.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.searchlink))
            {
                if (PublicData.Instance.HisSearchFilters.searchlink == "指定的搜索引擎包括在内")
                {
                    filtercount++;
                    if (filtercount <= 4) sb.Append("含有搜索链接;");
                }
                else
                {
                    filtercount++;
                    if (filtercount <= 4) sb.Append("搜索引擎：" + PublicData.Instance.HisSearchFilters.searchlink + ";");
                }
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.searchkey))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("搜索引擎及来路关键字：" + PublicData.Instance.HisSearchFilters.searchkey + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_friendlink))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("发起页来路：" + PublicData.Instance.HisSearchFilters.visitorfirstmsg_friendlink + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_pageurl))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("发起页URL：" + PublicData.Instance.HisSearchFilters.visitorfirstmsg_pageurl + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchkey))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("发起页页内来路关键字：" + PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchkey + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchlink))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("发起页搜索引擎：" + PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchlink + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.cname))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("访客名称：" + PublicData.Instance.HisSearchFilters.cname + ";");
            }
            // The friendlink field has the same special value as searchlink and produces the same
            // "contains search link" text. Otherwise it is labelled as an in-page keyword.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.friendlink))
            {
                if (PublicData.Instance.HisSearchFilters.friendlink == "指定的搜索引擎包括在内")
                {
                    filtercount++;
                    if (filtercount <= 4) sb.Append("含有搜索链接;");
                }
                else
                {
                    filtercount++;
                    if (filtercount <= 4) sb.Append("页内关键字：" + PublicData.Instance.HisSearchFilters.friendlink + ";");
                }
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.info))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("访客补充信息：" + PublicData.Instance.HisSearchFilters.info + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sessionid))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("会话号：" + PublicData.Instance.HisSearchFilters.sessionid + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.explain))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("专家说明：" + PublicData.Instance.HisSearchFilters.explain + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.track))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("跟踪号：" + PublicData.Instance.HisSearchFilters.track + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.pageurl))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("访客发起页URL：" + PublicData.Instance.HisSearchFilters.pageurl + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.words))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("留言主题：" + PublicData.Instance.HisSearchFilters.words + ";");
            }
            // A colour filter counts once, however many labels it lists. A stored display name in
            // colorname is preferred. Without one, the comma-separated colour indices are turned
            // into label names one by one.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.color))
            {
                filtercount++;
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.colorname))
                {
                    if (filtercount <= 4) sb.Append("标签：" + PublicData.Instance.HisSearchFilters.colorname + ";");
                }
                else if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.color))
                {
                    // For example, a color value of "1, 3" splits into "1" and " 3". Each part is
                    // trimmed, mapped through GetSwtNameByIndex, and the names are joined back
                    // with commas after the "标签：" prefix.
                    var colorarr = PublicData.Instance.HisSearchFilters.color.Split(',');
                    var labellist = new string[colorarr.Length];
                    for (var i = 0; i < colorarr.Length; i++)
                    {
                        labellist[i] = GetSwtNameByIndex(colorarr[i].Trim());
                    }
                    if (filtercount <= 4) if (labellist.Length > 0) sb.Append("标签：" + string.Join(",", labellist) + ";");
                }
            }

            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.pingjia))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("访客评价：" + PublicData.Instance.HisSearchFilters.pingjia + ";");

            }
            // Report subtypes 1 to 10 map to fixed report names. Any other non-zero value is still
            // counted but leaves showtxt empty, so no fragment is appended for it.
            if (PublicData.Instance.HisSearchFilters.subReportType != 0)
            {
                var showtxt = "";
                switch (PublicData.Instance.HisSearchFilters.subReportType)
                {
                    case 1: showtxt = "综合统计报告"; break;
                    case 2: showtxt = "访客分析报告"; break;
                    case 3: showtxt = "咨询概况报告"; break;
                    case 4: showtxt = "会话情况统计(总对话服务量-人工用户)"; break;
                    case 5: showtxt = "会话情况统计(总对话服务量-人工坐席)"; break;
                    case 6: showtxt = "总对话服务量-人工坐席(明细)"; break;
                    case 7: showtxt = "会话情况统计(总对话服务量-机器人)"; break;
                    case 8: showtxt = "来路明细(人工留言+电话+邮件)"; break;
                    case 9: showtxt = "来路明细(会话+会话语音+机器人)"; break;
                    case 10: showtxt = "每日统计"; break;
                }
                filtercount++;
                if (filtercount <= 4) if (!string.IsNullOrEmpty(showtxt)) { sb.Append(("细分报告：" + showtxt) + ";"); }
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.useragent))
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("浏览器：" + PublicData.Instance.HisSearchFilters.useragent + ";");
            }
            // sidkind uses -1 as "unset", so 0 is a real terminal-kind value and is shown through
            // FindChatKind.
            if (PublicData.Instance.HisSearchFilters.sidkind > -1)
            {
                filtercount++;
                if (filtercount <= 4) sb.Append("客户端终端：" + FindChatKind(PublicData.Instance.HisSearchFilters.sidkind) + ";");
            }

            // From here on, the message-count range filters are counted but appended without the
            // four-condition check. The start values (_S) are lower bounds (greater than or equal)
            // and the end values (_E) are upper bounds (less than or equal). Each is shown as the
            // raw string entered.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.vSCount))
            {
                filtercount++;
                sb.Append("客户发言数量大于等于：" + PublicData.Instance.HisSearchFilters.vSCount + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.vECount))
            {
                filtercount++;
                sb.Append("客户发言数量小于等于：" + PublicData.Instance.HisSearchFilters.vECount + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.oSCount))
            {
                filtercount++;
                sb.Append("坐席发言数量大于等于：" + PublicData.Instance.HisSearchFilters.oSCount + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.oECount))
            {
                filtercount++;
                sb.Append("坐席发言数量小于等于：" + PublicData.Instance.HisSearchFilters.oECount + ";");
            }

            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.humanOperatorMsgCount_S))
            {
                filtercount++;
                sb.Append("人工坐席发言数量大于等于：" + PublicData.Instance.HisSearchFilters.humanOperatorMsgCount_S + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.humanOperatorMsgCount_E))
            {
                filtercount++;
                sb.Append("人工坐席发言数量小于等于：" + PublicData.Instance.HisSearchFilters.humanOperatorMsgCount_E + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.swtRobotMsgCount_S))
            {
                filtercount++;
                sb.Append("普通机器人发发言数量大于等于：" + PublicData.Instance.HisSearchFilters.swtRobotMsgCount_S + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.swtRobotMsgCount_E))
            {
                filtercount++;
                sb.Append("普通机器人发言数量小于等于：" + PublicData.Instance.HisSearchFilters.swtRobotMsgCount_E + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.tuoguanRobotMsgCount_S))
            {
                filtercount++;
                sb.Append("托管机器人发言数量大于等于：" + PublicData.Instance.HisSearchFilters.tuoguanRobotMsgCount_S + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.tuoguanRobotMsgCount_E))
            {
                filtercount++;
                sb.Append("托管机器人发言数量小于等于：" + PublicData.Instance.HisSearchFilters.tuoguanRobotMsgCount_E + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.qvdaoRobotMsgCount_S))
            {
                filtercount++;
                sb.Append("渠道机器人发言数量大于等于：" + PublicData.Instance.HisSearchFilters.qvdaoRobotMsgCount_S + ";");
            }
            // The clearing branch below is the else of the qvdaoRobotMsgCount_E check. It runs
            // only when that field is empty and more than four filters have been counted at this
            // point. In that case it discards every fragment built so far and replaces them with
            // the warning about too many conditions.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.qvdaoRobotMsgCount_E))
            {
                filtercount++;
                sb.Append("渠道机器人发言数量小于等于：" + PublicData.Instance.HisSearchFilters.qvdaoRobotMsgCount_E + ";");
            }
            else if (filtercount > 4)//如果条件太多
            {
                // Clear empties the whole builder, including the fragments that were appended
                // without the four-condition check, so only the warning text stays before the
                // fragments added after it.
                sb.Clear();
                sb.Append("设定的查询条件(在线客服,人工留言,电话,留言,站内信,邮件)过多,建议减少查询条件,一次最多设定四个查询条件");
            }

            // First-response-time bounds are added after the possible reset. They are therefore
            // appended after the warning text instead of being removed by it.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.firstResponseTime_S))
            {
                filtercount++;
                sb.Append("客户发第一条消息坐席回复的时间大于等于：" + PublicData.Instance.HisSearchFilters.firstResponseTime_S + ";");
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.firstResponseTime_E))
            {
                filtercount++;
                sb.Append("客户发第一条消息坐席回复的时间小于等于：" + PublicData.Instance.HisSearchFilters.firstResponseTime_E + ";");
            }
            // The business-robot flag is a bool, so it adds its fixed fragment whenever it is
            // true. It is not limited by the four-condition check.
            if (PublicData.Instance.HisSearchFilters.peldetraBusinessRobot)
            {
                filtercount++;
                sb.Append("业务机器人;");
            }
            // The system-message filter is appended without being counted, so it affects neither
            // the limit nor the reset check, which has already run.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.systemMsg))
            {
                sb.Append("系统消息通知中包含：" + PublicData.Instance.HisSearchFilters.systemMsg + ";");
            }
            //仅显示有留言信息的记录
            if (PublicData.Instance.HisSearchFilters.selectchat_phone ||
                PublicData.Instance.HisSearchFilters.selectchat_QQ ||
                PublicData.Instance.HisSearchFilters.selectchat_Email ||
                PublicData.Instance.HisSearchFilters.selectchat_WeiXin
                )
            {
                List<string> kindcondtions = new List<string>();
                if (PublicData.Instance.HisSearchFilters.selectchat_phone) kindcondtions.Add("电话留言");
                if (PublicData.Instance.HisSearchFilters.selectchat_QQ) kindcondtions.Add("QQ留言");
                if (PublicData.Instance.HisSearchFilters.selectchat_Email) kindcondtions.Add("邮件留言");
                if (PublicData.Instance.HisSearchFilters.selectchat_WeiXin) kindcondtions.Add("微信留言");
                sb.Append("包含：仅显示有留言信息的记录=>(" + string.Join(",", kindcondtions) + ")");
            }

            // Returns the accumulated text as is. There is no final separator beyond what each
            // fragment added, and the result is an empty string when no field was active.
            return sb.ToString();
            #endregion
        }
    }
}
