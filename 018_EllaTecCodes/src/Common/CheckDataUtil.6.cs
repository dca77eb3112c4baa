/*
 * Helpers that turn raw chat and visitor data into display values. An IPv4 address is converted to
 * a number and matched against the IP ranges held by the sync item. Chat kind, start kind and end
 * kind values are mapped to labels, and a chat is graded by how many words each side spoke against
 * thresholds in the sync item's settings. A visitor's text can have its digits masked depending on
 * operator permissions, and newlines can be turned into list items. Most methods catch their own
 * exceptions and return a fallback, but the start and end kind mappers do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Common
{
    public partial class CheckDataUtil
    {
        /// <summary>
        /// 搜索ip的归属地
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="lng"></param>
        /// <param name="swtItem"></param>
        /// <returns></returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PLocation_json_input SearchIPLocation(string ip, string lng,ModSwtPoolSyncItem swtItem)
        {
            // Stays null unless a range matches, so every failure path returns null.
            PLocation_json_input loc = null;
            try
            {
                // An exception here or below, such as a null swtItem or a malformed ip rejected by
                // IpToInt, is swallowed and null is returned.
                List<ModSwtIPItem> iplist = swtItem.SwtIPList.GetList();
                if (iplist == null || iplist.Count() == 0)
                {
                    return null;
                }
                //获取ip的10进制，用于精准匹配
                var intip= IpToInt(ip);
                // The model's IP table (ModSwtIPItem, filled by DaoSwtIP.InitIPRecord) holds ranges IP1..IP2, no
                // single code per address: the address's number is matched against the range (as ModSwtIPList does).
                iplist = iplist.Where(a => a.IP1 <= intip && intip <= a.IP2).ToList();//筛选IP地址
                if (iplist.Count() > 0)
                {
                    // If ranges overlap, the first matching entry in list order wins.
                    var result = iplist[0];
                    var j = new PLocation_json_input();
                    // country/city/province/isp/ip stand in no model: PLocation_json_input carries the entry's
                    // IPFrom1/IPFrom2/IP3/IP4/ID, as 002's SearchIPLocation fills it and DaoSwtDownHistory.15 reads it.
                    j.IPFrom1 = result.IPFrom1 ?? "";
                    j.IPFrom2 = result.IPFrom2 ?? "";
                    j.IP3 = result.IP3 ?? "";
                    j.IP4 = result.IP4 ?? "";
                    j.ID = result.ID.ToString();
                    loc = j;
                }

            }
            catch
            {
            }
            return loc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long IpToInt(string ip)
        {
            // Expects a dotted IPv4 string with four numeric parts: fewer parts throw
            // IndexOutOfRangeException and non-numeric parts throw FormatException.
            char[] dot = new char[] { '.' };
            string[] ipArr = ip.Split(dot);
            //“<<” 为左移位操作符
            return (long)Convert.ToInt32(ipArr[0]) << 24 |
            (long)Convert.ToInt32(ipArr[1]) << 16 |
            (long)Convert.ToInt32(ipArr[2]) << 8 |
            (long)Convert.ToInt32(ipArr[3]);
        }

        /// <summary>
        /// 会话类型转字符串
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Chatkind_toString(object o)
        {
            string kind="";
            try
            {
                // A number with no ChatKind member makes Enum.GetName return null instead of
                // throwing, so the caller can receive null. A null or non-numeric o throws and
                // falls through to the 未分类 label.
                kind = Enum.GetName(typeof(ChatKind), Convert.ToInt32(o.ToString()));
            }
            catch
            {
                kind = ChatKind.未分类.ToString();
            }
            return kind;
        }

        /// <summary>
        /// 会话初始类型转字符串
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Startkind_toString(object o)
        {
            string startkind = "";
            // The value is compared by its text against the enum member names, so o must be a
            // StartChatKind value or its exact name; a numeric string matches nothing and yields
            // "". A null o throws, because this method has no try block.
            string kind= o.ToString();
            if (kind.Equals(StartChatKind.Auto.ToString()))
            {
                startkind = "发起_自动触发";
            }
            else if (kind.Equals(StartChatKind.HotKey.ToString()))
            {
                startkind = "发起_热键";
            }
            else if (kind.Equals(StartChatKind.HtmlA.ToString()))
            {
                startkind = "发起_超链接";
            }
            else if (kind.Equals(StartChatKind.HtmlButton.ToString()))
            {
                startkind = "发起_按钮";
            }
            else
            {
                startkind = "";
            }
            return startkind;
        }

        /// <summary>
        /// 会话结束类型转字符串
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Endkind_toString(object o)
        {
            string endkind = "";
            // Matching works the same way as in Startkind_toString: by member-name text, unmatched
            // values yield "", and a null o throws to the caller.
            string kind = o.ToString();
            if (kind.Equals(EndChatKind.CloseWindow.ToString())){
                endkind = "结束_客户关了窗口";
            }
            else if (kind.Equals(EndChatKind.HotKey.ToString()))
            {
                endkind = "结束_热键";
            }
            else if (kind.Equals(EndChatKind.HtmlA.ToString()))
            {
                endkind = "结束_超链接";
            }
            else if (kind.Equals(EndChatKind.HtmlButton.ToString()))
            {
                endkind = "结束_按钮";
            }
            else if (kind.Equals(EndChatKind.IdleTimeout.ToString()))
            {
                endkind = "结束_客户超时不说话";
            }
            else if (kind.Equals(EndChatKind.MonitorTerminal.ToString()))
            {
                endkind = "结束_管理员手工关闭";
            }
            else if (kind.Equals(EndChatKind.Other.ToString()))
            {
                endkind = "结束_其他";
            }
            else if (kind.Equals(EndChatKind.ReplaceOldChat.ToString()))
            {
                endkind = "结束_客服替代旧会话";
            }
            else if (kind.Equals(EndChatKind.VisitorOffline.ToString()))
            {
                endkind = "结束_客户关了网页";
            }
            else
            {
                endkind = "";
            }
            return endkind;
        }

        /// <summary>
        /// 根据列表权限设置隐藏访客姓名电话中的数字
        /// </summary>
        /// <param name="num_text"></param>
        /// <param name="vend_time"></param>
        /// <param name="swtItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HidePhoneNumberForVisitorName(string num_text, string vend_time, ModSwtPoolSyncItem swtItem)
        {
            try
            {
                // The pattern matches runs that begin with a nonzero digit, optionally with a
                // decimal point, so a lone "0" or leading zeros are not matched themselves.
                Regex reg = new Regex(@"[1-9]\d*\.?\d*");
                var match = reg.Matches(num_text);
                Boolean isNum = match.Count > 0;
                string NumSrt = "●";
                // Without the k54 permission, each matched run is replaced by a single "●", so
                // "Tom 13800138000" becomes "Tom ●" and the length of the number is not revealed.
                if (!EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.k54))
                {
                    //没查看手机号的权限        
                    num_text = Regex.Replace(num_text, @"[1-9]\d*\.?\d*", NumSrt);
                }
                // If vend_time cannot be parsed, the exception is caught and num_text is still
                // returned with any masking already applied.
                DateTime vend_ = DateTime.Parse(vend_time);
                long vend_t = vend_.Ticks;
            }
            catch
            {
            }

            return num_text;
        }

        //换行转为<li>列表项
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertToLi(string Contents)
        {
            //清除\r，以<li></li>为单位
            Contents = System.Text.RegularExpressions.Regex.Replace(Contents, '\r'.ToString(), "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Double newlines are replaced before single ones, so a blank line produces one item
            // break rather than two.
            Contents = System.Text.RegularExpressions.Regex.Replace(Contents,
                '\n'.ToString() + '\n'.ToString(), "</li><li>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            Contents = System.Text.RegularExpressions.Regex.Replace(Contents, '\n'.ToString(), "</li><li>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Trims only the trailing "<li>", keeping the closing "</li>". For example, "a\r\nb\n"
            // becomes "a</li><li>b</li><li>" and then "a</li><li>b</li>".
            if (Contents.EndsWith("</li><li>"))
            {
                int startIndex = Contents.Length - 4;
                Contents = Contents.Substring(0, startIndex);
            }

            return Contents;
        }

        /// <summary>
        /// 根据访客和客服的说话数量计算会话类型
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="vwordscount"></param>
        /// <param name="owordscount"></param>
        /// <param name="swtItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetChatkind_toInt(int kind, int vwordscount, int owordscount, ModSwtPoolSyncItem swtItem)
        {
            // The incoming kind is kept only if reading the settings throws, for example when
            // swtItem or SwtSettingInfo is null; otherwise it is always replaced.
            int result = kind;
            try
            {
                // Tiers are tested from the strictest down, and both the visitor and operator
                // counts must be strictly greater than that tier's thresholds. For example, with
                // JiJia thresholds of 10/10 and JiaoHao thresholds of 5/5, counts of 12 and 8 fail
                // the first tier and return 6.
                if (vwordscount > swtItem.SwtSettingInfo.HistoryChatType_JiJiaVisitor && owordscount > swtItem.SwtSettingInfo.HistoryChatType_JiJiaOperator)
                {
                    result = 7;
                }
                else if (vwordscount > swtItem.SwtSettingInfo.HistoryChatType_JiaoHaoVisitor && owordscount > swtItem.SwtSettingInfo.HistoryChatType_JiaoHaoOperator)
                {
                    result = 6;
                }
                else if (vwordscount > swtItem.SwtSettingInfo.HistoryChatType_YiBanVisitor && owordscount > swtItem.SwtSettingInfo.HistoryChatType_YiBanOperator)
                {
                    result = 5;
                }
                else
                {
                    // Reached when no tier has both counts above its thresholds, including when
                    // both counts are zero and the thresholds are zero or more.
                    result = 9;
                }
            }
            catch
            {
                result = kind;
            }
            return result;
        }
    }
}
