/*
 * Shared static helpers for the history-record tool. They turn stored numeric codes and menu texts
 * into labels or filter values, build SQL text for a visitor lookup, pick window titles and
 * version strings by the running AppType, and run script in the form's embedded browser. Most of
 * them read global state from PublicData.Instance, chiefly AppType and HistoryInitData (operator
 * list, chat categories, website id, last sync time), so that singleton must be filled before they
 * are called. BuildSearchMialiceVisitorAttackCondition relies on ToSqlInList to turn a comma list
 * into SQL literals. Several helpers catch exceptions and fall back to a default, most after
 * logging through Logger.debug.
 */
using HistoryRecord;
using HistoryRecord.BLL;
using static HistoryRecord.BusinessLogic.HistoryRecord.Condition;
using HistoryRecord.Common;
using HistoryRecord.Model;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.SqliteModel;
using HistoryRecord.Services.ServicesInterfaces;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using HistoryRecord.Common.Enums;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using Dapper;

namespace HistoryRecord.Common
{
    public static partial class PublicClass
    {
        #region 通用的方法

        /// <summary>
        ///  结止语  转换为  结止语汉化名称
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string EndkindToString(object o)
        {
            // Codes are matched on o.ToString(), so the int 4 and the string "4" give the same
            // label. A null o throws before the switch and is not caught here. Codes outside 0–7
            // return an empty string. Codes 4 and 6 map to the same label.
            string text = "";
            switch (o.ToString())
            {
                case "0":
                    text = "未知";
                    break;
                case "1":
                    text = "被客户";
                    break;
                case "2":
                    text = "被访客";
                    break;
                case "3":
                    text = "访客主动";
                    break;
                case "4":
                    text = "客户主动";
                    break;
                case "5":
                    text = "主动";
                    break;
                case "6":
                    text = "客户主动";
                    break;
                case "7":
                    text = "访客未接";
                    break;
            }

            return text;
        }

        /// <summary>
        /// 开始语 转换为  开始语汉化名称
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string StartkindToString(object o)
        {


            // Only codes 0–3 have labels. Any other value, including the higher codes that
            // EndkindToString knows, returns an empty string.
            string text = "";
            switch (o.ToString())
            {
                case "0":
                    text = "未知";
                    break;
                case "1":
                    text = "被客户";
                    break;
                case "2":
                    text = "被访客";
                    break;
                case "3":
                    text = "访客主动";
                    break;
            }

            return text;
        }

        /// <summary>
        /// 查询恶意访客的联接
        /// </summary>
        /// <param name="byip"></param>
        /// <param name="cidOrIp"></param>
        /// <returns></returns>
        public static string BuildSearchMialiceVisitorAttackCondition(bool byip, string cidOrIp)
        {
            // Every column except ID is a constant null or empty string, so the rows carry a fixed
            // column list but only ID comes from Chat_Track_inf.
            string sql = "select ID,null as Attack_time,null as VisitorIP,null as timesNew,'' as plannumber,'' as cc,'' as creator,'' as businessid,'' as description,null as startkind,'' as firsturl,'' as qq,null as totalsec,'' as state1,null as groupID,null as levelTitle";
            // The raw input is never placed in the SQL directly. ToSqlInList rebuilds each item as
            // a number or an escaped quoted literal first.
            string inList = ToSqlInList(cidOrIp);
            // byip picks the column the list is matched against: VisitorIP for IP text, otherwise
            // CidInt.
            if (byip) sql += $"    from Chat_Track_inf where VisitorIP in ({inList}) ";
            else sql += $"    from Chat_Track_inf where CidInt in ({inList}) ";
            return sql;
        }

        /// <summary>
        /// 将逗号分隔的值转换为 SQL 字面量列表(整数原样,其余加单引号并转义)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string ToSqlInList(string values)
        {
            // Example: the input "007, -5, 'a''b', x" becomes "7,-5,'a''b','x'". Blank items from
            // doubled or trailing commas are dropped, and a null or empty input gives an empty
            // string.
            var items = new List<string>();
            foreach (string part in (values ?? string.Empty).Split(','))
            {
                string item = part.Trim();
                if (item.Length == 0) continue;
                // A value already wrapped in single quotes is treated as text even when its inside
                // is numeric, so "'12'" stays the string literal '12'.
                bool quoted = item.Length > 1 && item.StartsWith("'") && item.EndsWith("'");
                long number;
                // Only an optional leading sign and digits are accepted, with invariant culture.
                // Spaces inside, decimals, thousands separators and values beyond the long range
                // fall through to the quoted-text path.
                if (!quoted && long.TryParse(item, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number))
                {
                    items.Add(number.ToString(CultureInfo.InvariantCulture));
                    continue;
                }
                if (quoted)
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                items.Add("'" + item.Replace("'", "''") + "'");
            }
            return string.Join(",", items);
        }

        /// <summary>
        /// 执行Javascript脚本
        /// </summary>
        /// <param name="function"></param>
        public static void ExecuteJS(string function, HistoryFrm form)
        {
            try
            {
                // For these seven app types the script goes to the named frame of the browser
                // object when one exists. Every other app type, and these types before Browser is
                // set, use the control's own ExecuteJavascript.
                if (PublicData.Instance.AppType == OtherAppType.BaiDuNMAM || PublicData.Instance.AppType == OtherAppType.TouTiaoTT || PublicData.Instance.AppType == OtherAppType.SouGouTT || PublicData.Instance.AppType == OtherAppType.ALiOcpcTT || PublicData.Instance.AppType == OtherAppType.TencentTT || PublicData.Instance.AppType == OtherAppType.OcpcTG360 || PublicData.Instance.AppType == OtherAppType.BilibiliTG)
                {
                    if (form.Chromium.Browser != null)
                    {
                        string mainFrameName = "FrameNameAllowingNullForMainFrame";
                        form.Chromium.Browser.GetFrame(mainFrameName).ExecuteJavaScript(function);
                    }
                    else
                    {
                        form.Chromium.ExecuteJavascript(function);
                    }
                }
                else
                {
                    form.Chromium.ExecuteJavascript(function);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged together with the script text, so a caller cannot tell
                // whether the script ran.
                HistoryRecord.Logger.debug("执行JS脚本函数出错[" + function, ex);
            }

        }

        /// <summary>
        /// 为右键菜单构造 visitor_info存储过程参数 
        /// </summary>
        /// <returns></returns>
        public static JObject GetSiteInfo()
        {
            // Only websiteid, the version string and historybegintime (taken from lastSyncHisTime)
            // come from runtime data. The other four values are fixed.
            JObject jo = new JObject();
            jo.Add("websiteid", PublicData.Instance.HistoryInitData.websiteid);
            jo.Add("softwareversionnumforwhere", GetApplicationVersionNum());
            jo.Add("historybegintime", PublicData.Instance.HistoryInitData.lastSyncHisTime);
            bool isonline = true;
            DateTime reportlastSyncHlsTime = DateTime.MaxValue;
            bool noearlydata = false;//是否无早期数据
            int systemperson = 0;//超管人数
            jo.Add("isonline", isonline);
            // DateTime.MaxValue is formatted to millisecond precision, giving "9999-12-31
            // 23:59:59.999" under the Gregorian calendar.
            jo.Add("reportlastsynchlstime", reportlastSyncHlsTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            jo.Add("noearlydata", noearlydata);
            jo.Add("systemperson", systemperson);
            return jo;
        }

        /// <summary>
        /// 获取软件的版本号
        /// </summary>
        public static string GetApplicationVersionNum()
        {
            string versionNum;
            // Every case, including default, assigns the same string, so the result does not vary
            // with AppType.
            switch (PublicData.Instance.AppType)
            {
                case OtherAppType.HistoryRecord:
                    versionNum = "1.19.11.1";
                    break;
                case OtherAppType.LeaveMsg:
                    versionNum = "1.19.11.1";
                    break;
                case OtherAppType.PeldetraRevisit:
                    versionNum = "1.19.11.1";
                    break;
                case OtherAppType.BaiDuNMAM:
                    versionNum = "1.19.11.1";
                    break;
                case OtherAppType.TouTiaoTT:
                    versionNum = "1.19.11.1";
                    break;
                case OtherAppType.SouGouTT:
                    versionNum = "1.19.11.1";
                    break;
                case OtherAppType.ALiOcpcTT:
                    versionNum = "1.19.11.1";
                    break;
                case OtherAppType.OcpcTG360:
                    versionNum = "1.19.11.1";
                    break;
                case OtherAppType.TencentTT:
                    versionNum = "1.19.11.1";
                    break;
                case OtherAppType.BilibiliTG:
                    versionNum = "1.19.11.1";
                    break;
                default:
                    versionNum = "1.19.11.1";
                    break;
            }
            return versionNum;
        }

        /// <summary>
        /// Returns true only when the word's cw_operator exactly matches an entry in operatorList.
        /// The match is case-sensitive and scans the list in order. A null or empty operator gives
        /// false, and an exception, such as a null list, is logged and also gives false.
        /// </summary>
        public static bool IsOperaterWord(HistoryRecord.Model.SqliteModel.Chart.ChatWords word)
        {
            bool result = false;
            try
            {
                if (!string.IsNullOrEmpty(word.cw_operator))
                {
                    foreach (string op in PublicData.Instance.HistoryInitData.operatorList)
                    {
                        if (op == word.cw_operator)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HistoryRecord.Logger.debug("PublicClass.IsOperaterWord", ex);
            }
            return result;
        }

        public static bool CanExportThisColum(string filedName)
        {
            // The names are compared case-sensitively, so for example "id" or "visitorip" is not
            // restricted and is always exported.
            bool result = false;
            try
            {
                // These three columns are exported only in the PeldetraRevisit edition. Every other
                // column name is always allowed.
                if (filedName == "tryas" || filedName == "Id" || filedName == "VisitorIP")
                {
                    if (PublicData.Instance.IsPeldetraRevisit)
                        result = true;
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                HistoryRecord.Logger.debug("PublicClass.CanExportThisColum", ex);
            }

            return result;
        }

        /// <summary>
        /// 获取要显示的工具窗口的标题
        /// </summary>
        /// <returns></returns>
        public static string GetExeTitle()
        {
            string title;
            // The default case repeats the HistoryRecord title, so an AppType not listed here
            // still gets a title.
            switch (PublicData.Instance.AppType)
            {
                case OtherAppType.HistoryRecord:
                    title = "历史聊天记录";
                    break;
                case OtherAppType.LeaveMsg:
                    title = "离线包返访助手";
                    break;
                case OtherAppType.PeldetraRevisit:
                    title = "在线升学通微信防封助手";
                    break;
                case OtherAppType.BaiDuNMAM:
                    title = "自然流数据助手";
                    break;
                case OtherAppType.TouTiaoTT:
                    title = "信推防封助手";
                    break;
                case OtherAppType.SouGouTT:
                    title = "搜狗数据助手";
                    break;
                case OtherAppType.ALiOcpcTT:
                    title = "阿里OCPC数据助手";
                    break;
                case OtherAppType.OcpcTG360:
                    title = "360OCPC数据助手";
                    break;
                case OtherAppType.TencentTT:
                    title = "腾讯微视OCPC数据助手";
                    break;
                case OtherAppType.BilibiliTG:
                    title = "B站防封助手";
                    break;
                default:
                    title = "历史聊天记录";
                    break;
            }

            return title;
        }

        /// <summary>
        /// 去除备注中的特殊字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ReplaceStopChar(string str)
        {
            // Single quotes are doubled so the text can sit inside a single-quoted SQL literal,
            // for example "it's" becomes "it''s". Null becomes an empty string. The IndexOf check
            // only skips the Replace call when no quote is present.
            string temp = str ?? string.Empty;
            if (temp.IndexOf("'") > -1)
                temp = temp.Replace("'", "''");

            return temp;
        }

        /// <summary>
        /// 获取聊天类别的名称 格式: 新,咨询,意向
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetCategoryNameByIndex(string index)
        {
            StringBuilder sb = new StringBuilder();
            // Returns an empty string for null or blank input.
            if (String.IsNullOrWhiteSpace(index)) return "";
            try
            {
                // Each '|'-separated item is parsed with int.Parse and compared with IconIndex.
                // Names are appended in the order of the index string, each followed by a comma.
                // Example: "1|3" with categories 1 "新" and 3 "意向" gives "新,意向,".
                string[] indexArray = index.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < indexArray.Count(); i++)
                {
                    foreach (var temp in PublicData.Instance.HistoryInitData.chatCategoryList)
                    {
                        if (temp.IconIndex == int.Parse(indexArray[i]))
                            sb.Append(temp.Name + ",");
                    }
                }
            }
            catch (Exception ex)
            {
                // A non-numeric item throws in int.Parse. The exception is logged and the names
                // already collected are still returned.
                Logger.debug("PublicClass.GetCategoryNameByIndex", ex);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取聊天类别的名称 新,咨询,意向
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static List<ModSwtChatKindItem> GetChatKindsByIndex(string index)
        {
            // Returns null, not an empty list, for blank input, for input made only of '|' such as
            // "||", and on any exception.
            if (string.IsNullOrWhiteSpace(index))
            {
                return null;
            }
            try
            {
                var indexArray = index.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                // Matching compares IconIndex.ToString() with the raw strings, so "01" does not
                // match 1. The result keeps the order of chatCategoryList, not the order of the
                // index string.
                return indexArray.Length > 0 ?
                    PublicData.Instance.HistoryInitData.chatCategoryList.Where(x => indexArray.ToList().Contains(x.IconIndex.ToString())).ToList() : null;
            }
            catch (Exception ex)
            {
                Logger.debug("PublicClass.GetChatKindNamesByIndex", ex);
                return null;
            }
        }

        /// <summary>
        /// 转换QQ
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string HideTextNum(string text)
        {
            //匹配7位以上的数字
            Regex reg = new Regex(@"((?<!\d)|(?<![0-9a-zA-Z]))(\d{7,11})((?![^0-9a-zA-Z])|(?!\d))");
            // A run of 7 to 11 digits not preceded by a digit is replaced with "__QQ". For example
            // "QQ 12345678" becomes "QQ __QQ", while a 6-digit run is left alone.
            Match m = reg.Match(text);
            while (m.Success)
            {
                // string.Replace changes every occurrence of the matched digits in the text, not
                // only the matched position. Later matches still come from the original input, so
                // replacing a value that is already gone does nothing.
                text = text.Replace(m.Value, "__QQ");
                m = m.NextMatch();
            }
            return text;
        }

        /// <summary>
        /// 克隆对像
        /// </summary>
        /// <param name="RealObject"></param>
        /// <returns></returns>
        public static List<T> Clone<T>(List<T> RealObject)
        {

            //利用 JSON 序列化与反序列化完成引用对象的复制

            string json = JsonConvert.SerializeObject(RealObject);

            // The JSON round trip yields new objects, so the copy shares no references with the
            // source. Only members that Json.NET serializes are copied, and a null list comes back
            // as null.
            return JsonConvert.DeserializeObject<List<T>>(json);


        }

        /// <summary>
        /// Converts the robot-chat filter text shown in the menu into the value produced by
        /// CheckData.Check_String for codes 1001–1004. Empty input, "无" and any unknown text give
        /// an empty string.
        /// </summary>
        public static string GetQuDaoRobotChatTypeIDByName(string qudaoRobotChatTypeText)
        {
            string allText = "无";
            string excludeQuDaoRobotText = "排除机器人聊天";
            string onlyQuDaoRobotText = "仅限机器人聊天";
            string onlyQuDaoRobotAllText = "机器人全部结束语";
            string onlyHistoryRobotAllText = "全部机器人结束语";
            string result = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(qudaoRobotChatTypeText))
                {
                    return result;
                }
                if (qudaoRobotChatTypeText == allText)
                {
                    result = string.Empty;
                }
                else if (qudaoRobotChatTypeText == excludeQuDaoRobotText)
                {
                    // If Check_String throws, the empty catch below swallows the exception and the
                    // method returns the empty string it started with.
                    result = CheckData.Check_String(1001);
                }
                else if (qudaoRobotChatTypeText == onlyQuDaoRobotText)
                {
                    result = CheckData.Check_String(1002);
                }
                else if (qudaoRobotChatTypeText == onlyQuDaoRobotAllText)
                {
                    result = CheckData.Check_String(1003);
                }
                else if (qudaoRobotChatTypeText == onlyHistoryRobotAllText)
                {
                    result = CheckData.Check_String(1004);
                }
                else
                {
                    result = string.Empty;
                }
            }
            catch
            {
            }
            return result;

        }
        #endregion
    }
}
