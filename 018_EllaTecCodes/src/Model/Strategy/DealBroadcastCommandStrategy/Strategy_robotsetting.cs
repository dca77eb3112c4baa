/*
 * Applies a batch of robot settings, sent from the browser as a JSON array string, to one site's
 * sync item. Execute turns paramInfo into an array of objects and reads each object's "key" and
 * "value" through the CheckDataUtil helpers. It lowercases the key and uses a switch to map each
 * known key to one EnumRobotSettingKey member, which is passed with the value to
 * swtItem.UpdateRobotSettingInfo. Unknown keys are logged instead of applied, and every non-empty
 * item writes one log line with the update outcome, operator name, time stamp and key. Items are
 * handled one at a time in array order, so a failure partway leaves earlier settings already
 * passed to the site item.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Model.Strategy.DealBroadcastCommandStrategy
{
    /// <summary>
    /// 广播命令策略-网站机器人参数指令
    /// </summary>
    public class Strategy_robotsetting : IDealBroadcastCommandStrategy
    {
        /// <summary>
        /// 执行策略
        /// </summary>
        /// <param name="swtItem">当前站点信息</param>
        /// <param name="paramInfo">由浏览器端传入的参数</param>
        /// <param name="operatorName">操作人名称</param>
        /// <param name="timetick">操作时间戳</param>
        /// <param name="commandString">原始指令</param>
        /// <returns></returns>
        public bool Execute(ModSwtPoolSyncItem swtItem, string paramInfo, string operatorName, string timetick, string commandString)
        {
            // Stays false on the early return and when an exception is caught. It becomes true
            // only after the whole loop finishes, so it reports that the batch was walked, not
            // that each update succeeded; the per-item isUpdated values go only to the log.
            bool result = false;
            // Parsing, the per-item casts and the update calls all run inside this try, so any
            // exception is logged and turned into a false result instead of reaching the caller.
            try
            {
                // The helper's result is cast to JArray explicitly; if it hands back some other
                // kind of object, the cast throws and the catch returns false.
                JArray robotSettingArray = (JArray)CheckDataUtil.Check_JArray(paramInfo);//加载设置信息集合
                // A null or empty array means there is nothing to apply: the method returns false
                // without calling any update or writing any log line.
                if (robotSettingArray == null || robotSettingArray.Count == 0)
                {
                    return result;
                }
                if (robotSettingArray != null && robotSettingArray.Count > 0)
                {
                    // foreach with the JObject type inserts a cast on each JToken, so an element
                    // that is a bare string, number or nested array throws here and ends the whole
                    // call in the catch with false, after any earlier items were already applied.
                    foreach (JObject robotSettingItem in robotSettingArray)
                    {
                        // An empty object {} has Count 0 and is skipped silently, with no update
                        // and no log line for it.
                        if (robotSettingItem == null || robotSettingItem.Count <= 0)
                        {
                            continue;
                        }
                        //参数名称
                        string settingKey = string.Empty;
                        // Stays empty when the item has no "key" property; an empty string matches
                        // no case label below, so such an item falls to the default branch and is
                        // logged as unknown.
                        string settingKeyLower = string.Empty;
                        //参数值
                        string settingValue = string.Empty;
                        // JObject.Property(name) looks up the exact property name, so an item that
                        // spells it "Key" or "KEY" is treated as having no key.
                        if (robotSettingItem.Property("key") != null)
                        {
                            // The raw token passes through Check_String, then through
                            // CommonUrlDecodeFunction with argument 1, and each result is cast to
                            // string before it is used.
                            settingKey = (string)CheckDataUtil.CommonUrlDecodeFunction(
                                (string)CheckDataUtil.Check_String(robotSettingItem["key"]), 1);
                            // Lowercasing lets the switch match keys regardless of case, so
                            // "Option_FirstMsg" and "option_firstmsg" both reach the FirstMsg
                            // case; ToLower uses the current culture. If the helper chain above
                            // returned null, this call would throw and the batch would end in the
                            // catch.
                            settingKeyLower = settingKey.ToLower();
                        }
                        // A known key without a "value" property is still applied, with an empty
                        // string as its value.
                        if (robotSettingItem.Property("value") != null)
                        {
                            // Only the key is lowercased; the value keeps its case and is passed
                            // on as a string for every key, so numeric settings such as counts and
                            // seconds arrive here as text.
                            settingValue = (string)CheckDataUtil.CommonUrlDecodeFunction(
                                (string)CheckDataUtil.Check_String(robotSettingItem["value"]), 1);
                        }
                        // Reset for each item. It stays false for unknown keys, otherwise holds
                        // what UpdateRobotSettingInfo returned, and feeds only the log line below.
                        bool isUpdated = false;
                        // Each case maps one lowercase key to one EnumRobotSettingKey member. A
                        // new setting needs a case label written in lowercase, because a label
                        // with any uppercase letter could never equal settingKeyLower.
                        switch (settingKeyLower)
                        {
                            //是否启用托管 
                            case "option_totrusteeship":
                                // Each case hands the value and its enum member to the site item.
                                // A false return does not stop the batch; it only changes the flag
                                // written to the log.
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.TotruSteeship, settingValue);
                                break;
                            //是否启用托管关键词业务
                            case "option_trusteeshipswitch":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.TrusteeshipSwitch, settingValue);
                                break;
                            //是否开启聊天录音功能
                            case "option_isopen":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.IsOpen, settingValue);
                                break;
                            case "option_tolearn":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.ToLearn, settingValue);
                                break;
                            //标题
                            case "option_bytitle":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.byTitle, settingValue);
                                break;
                            //选中按标题智能体飞系统会话
                            case "option_bycontent":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.byContent, settingValue);
                                break;
                            //使用js脚本进行自动回复
                            case "option_scriptjs":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.ScriptJs, settingValue);
                                break;
                            //自动回复
                            case "option_autoreply":
                                // The key and the enum member differ in name (option_autoreply
                                // sets AutoReplyMsg), so the case label is the only link between
                                // what the browser sends and what is updated.
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.AutoReplyMsg, settingValue);
                                break;
                            //图文会话方式
                            case "option_robotimgmsg":
                                // option_robotimgmsg sets SendImgMsg; searching by the enum member
                                // name alone will not find this key.
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.SendImgMsg, settingValue);
                                break;
                            //图片路径
                            case "option_cbrowserimg":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.CBrowserImg, settingValue);
                                break;
                            //页面标题
                            case "option_pagetitle":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.PageTitle, settingValue);
                                break;
                            case "option_knowledgetitle":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.KnowledgeTitle, settingValue);
                                break;
                            //首行问候
                            case "option_firstmsg":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.FirstMsg, settingValue);
                                break;
                            //定时问候
                            case "option_timermsg":
                                // option_timermsg sets DomainStrTime, not a member named after the
                                // timer message, so keep the label and member together when
                                // renaming either.
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.DomainStrTime, settingValue);//时间段
                                break;
                            case "option_delattime":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.DelatTime, settingValue);
                                break;
                            //问候文本
                            case "option_tochatting":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.ToChatting, settingValue);
                                break;
                            //重复问候
                            case "option_repeatspeech":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.RepeatSpeech, settingValue);
                                break;
                            //客户沉溺
                            case "option_cutomerimg":
                                // The key must arrive spelled exactly option_cutomerimg; a client
                                // sending option_customerimg matches no case and lands in the
                                // default branch, while the enum member is CustomerImg.
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.CustomerImg, settingValue);
                                break;
                            //无应答提示
                            case "option_robotnoanswer":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.RobotNoAnswer, settingValue);
                                break;
                            case "option_noanswerrecv":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.NoAnswerRecv, settingValue);
                                break;
                            case "option_lastmsg":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.LastMsg, settingValue);
                                break;
                            //离开提示
                            case "option_tgleavingcount":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.TGLeavingCount, settingValue);
                                break;
                            //未应答文本
                            case "option_tocustomermsgcount":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.ToCustomerMsgCount, settingValue);
                                break;
                            //公司名称
                            case "option_companyname":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.CompanyName, settingValue);
                                break;
                            //会话背景图片路径
                            case "option_chatbgimg":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.ChatBgImg, settingValue);
                                break;
                            //客服列表-关于我们
                            case "option_aboutmark":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.AboutMark, settingValue);
                                break;
                            //离线留言可发送的文件类型
                            case "option_includletters":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.IncludLetters, settingValue);
                                break;
                            //重复催促次数
                            case "option_repeatspeechcount":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.RepeatSpeechCount, settingValue);
                                break;
                            //开启了托管名字弹出询问
                            case "option_openasktel":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.OpenAskTel, settingValue);
                                break;
                            //是否知识库注入会默认加入到追加答案
                            case "option_knowledgeanswer":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.KnowledgeAnswer, settingValue);
                                break;
                            //未知会话四
                            case "option_tocustomerfirstmsg":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.ToCustomerFirstMsg, settingValue);
                                break;
                            case "option_totrusteeshipkefunoanswer":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.ToTrusteeshipKeFuNoAnswer, settingValue);
                                break;
                            //提示词
                            case "option_keywordfirstmsg":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.KeyWordFirstMsg, settingValue);
                                break;
                            //用户停止输入多少秒时触发自动回复
                            case "option_msgstopgetinfo":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.MsgStopGetInfo, settingValue);
                                break;
                            //客户说话中断会话多少秒时触发会话结束
                            case "option_talkstopgetinfo":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.TalkStopGetInfo, settingValue);
                                break;
                            //离线留言名字弹出询问
                            case "option_openasktelnext":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.OpenAskTelNext, settingValue);
                                break;
                            //未处理会话脚本
                            case "option_onlinestopmsg":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.OnLineStopMsg, settingValue);
                                break;
                            //以细胞离开计时器
                            case "option_leavingcount":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.LeavingCount, settingValue);
                                break;
                            //客户多次拖动后，机器人沉溺提示
                            case "option_remindhcount":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.RemindhCount, settingValue);
                                break;
                            //督促提示顺序
                            case "option_remindorder":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.RemindOrder, settingValue);
                                break;
                            //树状体访客名称
                            case "option_logourl":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.LogoUrl, settingValue);
                                break;
                            //是否显示到前台
                            case "option_isshowtocustomer":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.IsShowToCustomer, settingValue);
                                break;
                            case "option_isstopspeechkeys":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.IsStopSpeechKeys, settingValue);
                                break;
                            //停止说话脚本
                            case "option_stopspeechkeys":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.StopSpeechKeys, settingValue);
                                break;
                            //关键词分支数最多5个,以逗号为分隔符
                            case "option_searchkeyppfenzhi":
                                // The value is passed through unchanged: this method does no count
                                // or separator check on it.
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.SearchKeyPPFenZhi, settingValue);
                                break;
                            //任务或厅内自动回复次数
                            case "option_fenzhicount":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.FenZhiCount, settingValue);
                                break;
                            case "option_quicklist":
                                isUpdated = swtItem.UpdateRobotSettingInfo(
                                    EnumRobotSettingKey.QuickList, settingValue);
                                break;
                            // Reached for unrecognised keys, including the empty key of an item
                            // with no "key" property. The site id, user id and lowercase key are
                            // logged, isUpdated stays false, and processing continues with the
                            // next item.
                            default:
                                //未知参数
                                ErrorLog.AddLog(string.Concat(new string[] {
                                    "网站机器人参数指令-未知参数:sitekey=", swtItem.SiteId,
                                    "&userid=", swtItem.UserID,
                                    "&key=", settingKeyLower, ";" }));
                                break;
                        }
                        //创建日志
                        string logExpression = string.Concat(
                            new String[] {
                            "网站机器人参数指令:",
                            (isUpdated ? "1" : "0"),
                            "2",operatorName,"4",timetick,"5",settingKeyLower,"&sitekey=" });
                        // Written once for every non-empty item, whether or not the key was known.
                        // The text joins the update flag, the literal separators, operatorName,
                        // timetick and the lowercase key: for a successful option_firstmsg by
                        // operator "admin" at tick "123" it is
                        // 网站机器人参数指令:12admin41235option_firstmsg&sitekey=.
                        ErrorLog.AddLog(logExpression);
                    }
                    // Reached only when every element was walked without an exception; unknown
                    // keys and updates that returned false still leave the result true.
                    result = true;
                }
            }
            catch (Exception ext)
            {
                // Logged with the method label. Settings applied before the exception are not
                // undone here, and the caller sees false.
                ErrorLog.AddErrorLog(ext, "网站机器人参数指令:Execute");
            }
            // False for a null or empty array or after any exception; true once every element has
            // been processed.
            return result;
        }
    }
}
