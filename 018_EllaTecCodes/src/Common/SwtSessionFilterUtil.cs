/*
 * Builds a JSON snapshot of the session-filter settings held in
 * Pool.AsApplication.SystemSettingInfo, then turns that snapshot into Chinese text with one line
 * per active rule. GetSessionFilterJson reads the shared settings and may append app type codes to
 * the stored SessionFilter_AppType string. It also gathers the distinct site ids of the task list
 * and nests the display options under "Setting". GetSessionFilterText calls it and reads the keys
 * back by name, so the key spellings in the two methods must stay in step. Reading the JSON
 * therefore also changes application-wide settings.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// Stateless helper with static members only. All data comes from Pool.AsApplication, so
    /// results follow whatever the shared settings hold at call time.
    /// </summary>
    public class SwtSessionFilterUtil
    {
        /// <summary>
        /// 获取会话过滤设置
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject GetSessionFilterJson()
        {
            // Copies the current filter settings into a flat JObject, with the display options in
            // a nested "Setting" object. GetSessionFilterText depends on every key written here.
            JObject data = new JObject();
            // This snapshot is taken before the appends below. The JValue holds the old string, so
            // codes added on this call show up in the returned JSON only on the next call.
            data["SessionFilter_AppType"] = Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType;

            // Each check writes into the shared setting itself, not into data. The Contains test
            // stops a second call from adding the same code twice. It is a substring test, so a
            // list such as "114" already counts as holding "14". If the setting is empty, the
            // result starts with a comma, e.g. "" becomes ",14".
            if (Pool.AsApplication.SystemSettingInfo.Others_IsFirstAddApptype14 && !Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType.Contains("14"))
            {
                Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType += ",14";
            }

            if (Pool.AsApplication.SystemSettingInfo.Others_IsFirstAddApptype15 && !Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType.Contains("15"))
            {
                Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType += ",15";
            }

            if (Pool.AsApplication.SystemSettingInfo.Others_IsFirstAddApptype16 && !Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType.Contains("16"))
            {
                Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType += ",16";
            }

            if (Pool.AsApplication.SystemSettingInfo.Others_IsFirstAddApptype17 && !Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType.Contains("17"))
            {
                Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType += ",17";
            }

            if (Pool.AsApplication.SystemSettingInfo.Others_IsFirstAddApptype18 && !Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType.Contains("18"))
            {
                Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType += ",18";
            }

            // No flag or append exists for 19 in this sequence; codes go from 18 straight to 20.
            if (Pool.AsApplication.SystemSettingInfo.Others_IsFirstAddApptype20 && !Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType.Contains("20"))
            {
                Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType += ",20";
            }

            if (Pool.AsApplication.SystemSettingInfo.Others_IsFirstAddApptype21 && !Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType.Contains("21"))
            {
                Pool.AsApplication.SystemSettingInfo.SessionFilter_AppType += ",21";
            }

            data.Add("SessionFilter_SiteID", Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_SiteID);

            // Site ids come from the live task list, not from the settings. Each item contributes
            // its SiteId, so duplicates are possible before Distinct.
            List<EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem> swtTasks = Codes.Pool.AsApplication.SwtTaskList.GetList();
            List<string> siteids = new List<string>();
            foreach (var item in swtTasks)
            {
                siteids.Add(item.SiteId);
            }
            // Distinct keeps the first occurrence of each id. The result is passed to
            // BelnoRix.ToListString with a comma separator, and GetSessionFilterText later splits
            // it on ','.
            data.Add("SiteAllIds", BelnoRix.ToListString<string>(siteids.Distinct(), ","));
            // Stored as is. GetSessionFilterText treats it as a '|'-separated list.
            data.Add("SessionFilter_IPs", Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_IPs);

            // The nested object keeps the per-rule display options apart from the type and site
            // lists. Its keys are read back one by one in GetSessionFilterText.
            JObject obj = new JObject();
            // GetSessionFilterText casts this value with (bool), so it must convert to a boolean
            // there or the whole text build stops.
            obj["SessionFilter_IgnoreNoWord"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_IgnoreNoWord;
            obj["SessionFilter_IgnoreNoWordType"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_IgnoreNoWordType;
            obj["SessionFilter_IgnoreNoWordDelayTime"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_IgnoreNoWordDelayTime;
            // These three toggles are read back as strings and passed through BelnoRix.ToBool,
            // unlike IgnoreNoWord.
            obj["SessionFilter_OnlyShowMyChat"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_OnlyShowMyChat;
            obj["SessionFilter_OnlyShowMyChatType"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_OnlyShowMyChatType;
            obj["SessionFilter_OnlyShowLeavePhoneChat"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_OnlyShowLeavePhoneChat;
            obj["SessionFilter_ShowVisitingOnly"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_ShowVisitingOnly;
            // The time and count values below are read back with (int) casts, and a rule is
            // described only when its value is above zero.
            obj["SessionFilter_VisitMinTime"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_VisitMinTime;
            obj["SessionFilter_VisitMaxTime"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_VisitMaxTime;
            obj["SessionFilter_TerminatedTime"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_TerminatedTime;
            obj["SessionFilter_VisitingTime"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_VisitingTime;
            obj["SessionFilter_MaxCumulativeVisiteCount"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_MaxCumulativeVisiteCount;
            obj["SessionFilter_WaitingMaxCount"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_WaitingMaxCount;
            obj["SessionFilter_RobotingMaxCount"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_RobotingMaxCount;
            obj["SessionFilter_VisitingMaxCount"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_VisitingMaxCount;
            obj["SessionFilter_TerminatedMaxCount"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_TerminatedMaxCount;
            // The "Ttpe" spelling and the lowercase "ignoreJuliang" are part of the key contract
            // and must match the reader exactly.
            obj["SessionFilter_IgnoreWechatTtpe"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_IgnoreWechatTtpe;
            obj["SessionFilter_IgnoreDouyinTtpe"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_IgnoreDouyinTtpe;
            obj["SessionFilter_IgnoreKuaishouTtpe"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_IgnoreKuaishouTtpe;
            obj["SessionFilter_ignoreJuliangTtpe"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_ignoreJuliangTtpe;
            obj["SessionFilter_IgnoreXiaoHSTtpe"] = Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_IgnoreXiaoHSTtpe;
            data.Add("Setting", obj);

            // Kept as a raw value. The reader parses it as a JSON string holding KeyWord and Url
            // objects.
            data.Add("SessionFilter_AdvancedFilter", Codes.Pool.AsApplication.SystemSettingInfo.SessionFilter_AdvancedFilter);
            return data;
        }

        /// <summary>
        /// 获取会话过滤设置的说明文字
        /// </summary>
        /// <returns>过滤说明文字</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StringBuilder GetSessionFilterText()
        {
            // Produces one line, ending in a newline, per rule that hides or limits sessions. Any
            // exception while reading the snapshot ends the build, and the lines gathered so far
            // are returned.
            StringBuilder sb = new StringBuilder();

            try
            {
                // This call also applies the app type appends to the shared settings, as a side
                // effect of building the text.
                JObject filterObj = (JObject)GetSessionFilterJson();

                // Wrapping the list in commas lets each code be matched as a whole item. For
                // example, "1,13" becomes ",1,13,", which contains ",1," but not ",3,", so type 3
                // is reported as hidden.
                var appTypes = "," + (string)filterObj["SessionFilter_AppType"] + ",";

                if (!appTypes.Contains(",0,"))
                    sb.AppendLine("不显示类型0的会话");
                if (!appTypes.Contains(",1,"))
                    sb.AppendLine("不显示类型1的会话");
                if (!appTypes.Contains(",2,"))
                    sb.AppendLine("不显示类型2的会话");
                if (!appTypes.Contains(",3,"))
                    sb.AppendLine("不显示类型3的会话");
                // Types 18, 14 to 17, 20 and 21 use a bare substring test, matching how
                // GetSessionFilterJson appends them. A list holding "114" therefore counts as
                // showing 14.
                if (!appTypes.Contains("18"))
                    sb.AppendLine("不显示类型18的会话");
                if (!appTypes.Contains(",4,"))
                    sb.AppendLine("不显示类型4的会话");
                if (!appTypes.Contains(",5,"))
                    sb.AppendLine("不显示类型5的会话");
                if (!appTypes.Contains(",6,"))
                    sb.AppendLine("不显示类型6的会话");
                if (!appTypes.Contains(",7,"))
                    sb.AppendLine("不显示类型7的会话");
                if (!appTypes.Contains(",8,"))
                    sb.AppendLine("不显示类型8的会话");
                if (!appTypes.Contains(",9,"))
                    sb.AppendLine("不显示类型9的会话");
                if (!appTypes.Contains(",10,"))
                    sb.AppendLine("不显示类型10的会话");
                if (!appTypes.Contains("14"))
                    sb.AppendLine("不显示类型14的会话");
                if (!appTypes.Contains("15"))
                    sb.AppendLine("不显示类型15的会话");
                if (!appTypes.Contains("16"))
                    sb.AppendLine("不显示类型16的会话");
                if (!appTypes.Contains("17"))
                    sb.AppendLine("不显示类型17的会话");
                if (!appTypes.Contains("20"))
                    sb.AppendLine("不显示类型20的会话");
                if (!appTypes.Contains("21"))
                    sb.AppendLine("不显示类型21的会话");
                if (!appTypes.Contains(",11,"))
                    sb.AppendLine("不显示类型11的会话");
                if (!appTypes.Contains(",12,"))
                    sb.AppendLine("不显示类型12的会话");

                // Every known site id that is missing from SessionFilter_SiteID produces a line.
                // Example: SiteAllIds "a,b" with SessionFilter_SiteID "a" gives ",a,", and only b
                // is reported.
                var filterSplits = filterObj["SiteAllIds"].ToString().Split(',');
                var siteIds = "," + (string)filterObj["SessionFilter_SiteID"] + ",";
                for (int i = 0; i < filterSplits.Length; i++)
                {
                    // With no tasks, the split yields one empty entry, so ",," is searched for.
                    // That matches only when SessionFilter_SiteID is itself empty, in which case
                    // no line is written.
                    if (!siteIds.Contains("," + filterSplits[i] + ","))
                        sb.AppendLine("不显示站点 " + filterSplits[i] + " 的会话");
                }

                var ips = (string)filterObj["SessionFilter_IPs"];
                if (!string.IsNullOrEmpty(ips))
                    sb.AppendLine(string.Format("屏蔽IP数：{0}", ips.Split(new char[] { '|' }).Length));

                var filterJObj = filterObj["Setting"];

                // A missing or null value makes this cast throw, and the catch below then drops
                // every later line.
                if ((bool)filterJObj["SessionFilter_IgnoreNoWord"])
                    sb.AppendLine("忽略无对话的会话");

                var ignoreWechat = (string)filterJObj["SessionFilter_IgnoreWechatTtpe"];
                if (!string.IsNullOrEmpty(ignoreWechat))
                {
                    List<string> wechatNames = new List<string>();
                    // Codes are matched exactly. Unknown codes are skipped, and the names are
                    // written as a JSON array. Example: "1,4" gives ["公众号","视频号"], and "9" alone
                    // still writes the line with [].
                    foreach (var item in ignoreWechat.Split(','))
                    {
                        if (item == "1")
                            wechatNames.Add("公众号");
                        else if (item == "2")
                            wechatNames.Add("小程序");
                        else if (item == "3")
                            wechatNames.Add("企业微信");
                        else if (item == "4")
                            wechatNames.Add("视频号");
                        else if (item == "5")
                            wechatNames.Add("个人号");
                    }
                    sb.AppendLine("忽略微信会话：" + Newtonsoft.Json.JsonConvert.SerializeObject(wechatNames));
                }

                var ignoreDouyin = (string)filterJObj["SessionFilter_IgnoreDouyinTtpe"];
                if (!string.IsNullOrEmpty(ignoreDouyin))
                {
                    List<string> douyinNames = new List<string>();
                    // Same mapping scheme as the WeChat list, with codes 1 to 6.
                    foreach (var item in ignoreDouyin.Split(','))
                    {
                        if (item == "1")
                            douyinNames.Add("私信");
                        else if (item == "2")
                            douyinNames.Add("评论");
                        else if (item == "3")
                            douyinNames.Add("直播");
                        else if (item == "4")
                            douyinNames.Add("表单");
                        else if (item == "5")
                            douyinNames.Add("留资");
                        else if (item == "6")
                            douyinNames.Add("企业号");
                    }
                    sb.AppendLine("忽略抖音会话：" + Newtonsoft.Json.JsonConvert.SerializeObject(douyinNames));
                }

                var ignoreKuaishou = (string)filterJObj["SessionFilter_IgnoreKuaishouTtpe"];
                if (!string.IsNullOrEmpty(ignoreKuaishou))
                {
                    List<string> kuaishouNames = new List<string>();
                    // Only code 1 has a name here. Any other codes leave the array empty, but the
                    // line is still written.
                    foreach (var item in ignoreKuaishou.Split(','))
                    {
                        if (item == "1")
                            kuaishouNames.Add("快手私信");
                    }
                    sb.AppendLine("忽略快手会话：" + Newtonsoft.Json.JsonConvert.SerializeObject(kuaishouNames));
                }

                var ignoreJuliang = (string)filterJObj["SessionFilter_ignoreJuliangTtpe"];
                if (!string.IsNullOrEmpty(ignoreJuliang))
                {
                    List<string> juliangNames = new List<string>();
                    // Only code 1 has a name here, as in the Kuaishou list above.
                    foreach (var item in ignoreJuliang.Split(','))
                    {
                        if (item == "1")
                            juliangNames.Add("巨量私信");
                    }
                    sb.AppendLine("忽略巨量会话：" + Newtonsoft.Json.JsonConvert.SerializeObject(juliangNames));
                }

                var onlyShowMyChat = (string)filterJObj["SessionFilter_OnlyShowMyChat"];
                // A missing or empty value counts as off. Otherwise BelnoRix.ToBool decides.
                if (!string.IsNullOrEmpty(onlyShowMyChat) && BelnoRix.ToBool(onlyShowMyChat))
                    sb.AppendLine("只显示我的对话");

                var onlyShowLeavePhoneChat = (string)filterJObj["SessionFilter_OnlyShowLeavePhoneChat"];
                if (!string.IsNullOrEmpty(onlyShowLeavePhoneChat) && BelnoRix.ToBool(onlyShowLeavePhoneChat))
                    sb.AppendLine("只显示留电话的对话");

                var showVisitingOnly = (string)filterJObj["SessionFilter_ShowVisitingOnly"];
                // The test is inverted compared with the two toggles above. The line appears only
                // when the value is non-empty and BelnoRix.ToBool returns false.
                if (!string.IsNullOrEmpty(showVisitingOnly) && !BelnoRix.ToBool(showVisitingOnly))
                    sb.AppendLine("不只显示访问中的会话");

                // A value of zero or below means no limit, so no line is written. The same holds
                // for each time and count value below.
                var sessionFilter_VisitMaxTime = (int)filterJObj["SessionFilter_VisitMaxTime"];
                if (sessionFilter_VisitMaxTime > 0)
                    sb.AppendLine(string.Format("访问时长不超过：{0}", sessionFilter_VisitMaxTime));

                var sessionFilter_VisitMinTime = (int)filterJObj["SessionFilter_VisitMinTime"];
                if (sessionFilter_VisitMinTime > 0)
                    sb.AppendLine(string.Format("访问时长不少于：{0}", sessionFilter_VisitMinTime));

                // The advanced filter must be a JSON object string with KeyWord and Url entries,
                // each holding Value and Type. A null or malformed string, or a missing entry,
                // throws and ends the text.
                var advancedFilter = JObject.Parse((string)filterObj["SessionFilter_AdvancedFilter"]);
                var keyWord = (string)advancedFilter["KeyWord"]["Value"];
                if (!string.IsNullOrEmpty(keyWord))
                {
                    var keyWordType = (int)advancedFilter["KeyWord"]["Type"];
                    // Type 0 reads as contains ("包含"). Every other value reads as does-not-contain
                    // ("不包含").
                    sb.AppendLine(string.Format("关键词{0}：{1}", keyWordType == 0 ? "包含" : "不包含", keyWord));
                }
                var url = (string)advancedFilter["Url"]["Value"];
                if (!string.IsNullOrEmpty(url))
                {
                    var urlType = (int)advancedFilter["Url"]["Type"];
                    // Same Type rule as the keyword filter: 0 means contains, anything else means
                    // does not contain.
                    sb.AppendLine(string.Format("来源{0}：{1}", urlType == 0 ? "包含" : "不包含", url));
                }

                var sessionFilter_TerminatedTime = (int)filterJObj["SessionFilter_TerminatedTime"];
                if (sessionFilter_TerminatedTime > 0)
                    sb.AppendLine(string.Format("已结束会话保留时长：{0}", sessionFilter_TerminatedTime));

                var sessionFilter_MaxCumulativeVisiteCount = (int)filterJObj["SessionFilter_MaxCumulativeVisiteCount"];
                if (sessionFilter_MaxCumulativeVisiteCount > 0)
                    sb.AppendLine(string.Format("累计访问次数不超过：{0}", sessionFilter_MaxCumulativeVisiteCount));

                var sessionFilter_VisitingTime = (int)filterJObj["SessionFilter_VisitingTime"];
                if (sessionFilter_VisitingTime > 0)
                    sb.AppendLine(string.Format("访问中会话保留时长：{0}", sessionFilter_VisitingTime));

                var sessionFilter_RobotingMaxCount = (int)filterJObj["SessionFilter_RobotingMaxCount"];
                if (sessionFilter_RobotingMaxCount > 0)
                    sb.AppendLine(string.Format("机器人会话最多显示：{0}", sessionFilter_RobotingMaxCount));

                var sessionFilter_WaitingMaxCount = (int)filterJObj["SessionFilter_WaitingMaxCount"];
                if (sessionFilter_WaitingMaxCount > 0)
                    sb.AppendLine(string.Format("等待中会话最多显示：{0}", sessionFilter_WaitingMaxCount));

                var sessionFilter_VisitingMaxCount = (int)filterJObj["SessionFilter_VisitingMaxCount"];
                if (sessionFilter_VisitingMaxCount > 0)
                    sb.AppendLine(string.Format("访问中会话最多显示：{0}", sessionFilter_VisitingMaxCount));

                var sessionFilter_TerminatedMaxCount = (int)filterJObj["SessionFilter_TerminatedMaxCount"];
                if (sessionFilter_TerminatedMaxCount > 0)
                    sb.AppendLine(string.Format("已结束会话最多显示：{0}", sessionFilter_TerminatedMaxCount));

                // The search key comes straight from application state, not from the filter
                // snapshot, so it shows even when no filter rule applies.
                if (!string.IsNullOrEmpty(Pool.AsApplication.TalkPageSearchSessionKey))
                    sb.AppendLine("搜索关键字：" + Pool.AsApplication.TalkPageSearchSessionKey + "");
            }
            catch (Exception)
            {
            }

            // The builder is returned even after a caught exception. It may hold only part of the
            // lines, or be empty if the failure came before the first append.
            return sb;
        }
    }
}
