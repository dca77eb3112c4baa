/*
 * Pulls contact details out of a chat session's messages and returns them as a JSON object.
 * GetChatInfo loads the session from the shared chat pool, copies its identifiers into a ChatInfo,
 * and derives the promotion channel from the app type through GetApp_id. It then scans each
 * qualifying message with ListMatches in a fixed order: email, identity card, mobile, QQ, WeChat.
 * Each step removes its matches from the text before the next pattern runs, so later patterns do
 * not capture the same text again. Failures are logged rather than thrown, so callers always get a
 * JObject back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity.SolbeviaDotCom;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi
{
    /// <summary>
    /// 解析 用户信息
    /// </summary>
    public class SolbeviaDotComBusinessUtil
    {     

        private static string QqVariantPattern = @"((?<!(wx|微信))hhq1234|AJAJAJ|"">
        [,;.\s，；。]?)  .   [,;.\s，；。]? 
        ( m | 码+ | 正 + | 正 + 的 | 真 + + | 质 + + ) .  {0,10} 
        (
        业务 + 
        [,;.\s，；。]?
        ) 
        ( 
        (q|扣|球) + +
        [2|二|贰] + 
        [一|吣|衣|衤|伊|依|壹|医|仪]? .  { 0,5 } 
        [九|酒|昨|舅|揪|9|玖] 
        [+]?
        )
        (
        [.,?•:-:。\s，：]{0,5} . {0,3}
        (三|san|sam)\s{0,1} . {0,3}
        [栗\s]{0,1} . {0,3} 
        [三|san|sam]^|
        [．/-]^|
        [,;.\s，；。]^
        [三|san|sam]^
        ([栗\s][,;.\s，；。]){0,1}^
        )
        ".Replace("\r", "").Replace("\n", "").Replace(" ", "");

        /// <summary>
        /// 微信
        /// </summary>
        private static string WeChatPattern = @"[,;.\s，；。]?(@猎.{0,10}?多)?" +
            @"((不要|不能).{0,5})?[,;.\s，；。]?" +
            @"(v|q|\+)[,;.\s，；。:-：]?" +
            "((?!微信|微聊|微O|微o|微q|wexin|weixin)" +
            "[0-9a-zA-Z_]{5,20})" +
            @"[,;.]?(\s+)?";

        /// <summary>
        /// QQ
        /// </summary>
        private static string QqPattern = "QQ_PATTERN_PLACEHOLDER";

        /// <summary>
        /// 电话
        /// </summary>
        private static string MobilePattern = @"(\d{3}-\d{3}-\d{4})|((._|^)((13[0-9])|(15[^4])|" +
            "(14[5,7,9])|(16[6])|(17[0-9])|(18[0-9])|(19[0-9])|(166)|(198)|(199)|" +
            @"(191))[0-9]{8}(._|$)))";

        /// <summary>
        /// Email
        /// </summary>
        private static string EmailPattern = @"\w+([-+.]\w+)*-?f?@((?!(meida|douyin)\.com|adquan|wxchina|cnxad)" +
            @"[-a-z0-9]+\.)*[a-z0-9]+([-.][a-z0-9]+)*\.([a-z]{2,4})";

        /// <summary>
        /// 身份证
        /// </summary>
        private static string IdentityCardPattern = @"([^0-9@/.,;'^+=}&][+-]?((?![a-zA-Z])\d){5,12})[%A-z_─]*";

        private static string IdNumberPattern = @"(^[1-9]\d{5}" +
            @"(18|19|([23]\d))" +
            "\\d{2}((0[1-9])|(10|11|12))" +
            "(([0-2][1-9])|10|20|30|31)" +
            @"\d{3}[0-9Xx]((?![./\s])$)|[1-9]\d{7}" +
            @"((0[1-9])|(10|11|12))(([0-2][1-9])" +
            @"|10|20|30|31)(([0-8][1-9])|[9]{2})\" +
            "d{2}[./\\s]{0,}$)";

        /// <summary>
        /// Case-insensitive substring test, so "api.Solbevia.com" and "SOLBEVIA" both return true.
        /// </summary>
        public static bool IsHostMatch(string host)
        {
            return host.ToLower().Contains("solbevia")?
                true:false;
        }

        /// <summary>
        /// 获取app_id
        /// </summary>
        private static string GetApp_id(object source)
        {
            string str = "";
            try
            {
                // The cast sits inside the try, so a source that is not a ModChatItem is logged
                // and yields an empty string.
                ModChatItem item = (ModChatItem)source;
                EnumAppType apptype = item.AppType;
                // Maps groups of app types onto one of three channel strings, and several enum
                // values share each result.
                switch (apptype)
                {
                    case EnumAppType.QQAdvert:
                    case EnumAppType.SouGouTG:
                    case EnumAppType.BDTG:
                    case EnumAppType.ALiOcpcTG:
                    case EnumAppType.TG360:
                        str = "zoos";
                        break;
                    case EnumAppType.LKB:
                    case EnumAppType.WKB:
                    case EnumAppType.WeChat:
                    case EnumAppType.WB:
                    case EnumAppType.BDMA:
                    case EnumAppType.QQKF:
                        str = "lks";
                        break;
                    case EnumAppType.TouTiao:
                    case EnumAppType.DouYin:
                    case EnumAppType.DouYinKF:
                    case EnumAppType.ByteDanceTG:
                        str = "toutiao";
                        break;
                    // Any app type not listed above gives an empty channel rather than an error.
                    default:
                        str = "";
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetApp_id");
                str = "";
            }
            return str;
        }

        /// <summary>
        /// 正则匹配
        /// </summary>
        private static List<string> ListMatches(object inputValue, object patternValue)
        {
            string input = (string)inputValue;
            string pattern = (string)patternValue;
            try
            {
                List<string> list = new List<string>();
                // Matches are added in the order they occur in the input, and input with no match
                // gives an empty list rather than null.
                MatchCollection matches = Regex.Matches(input, pattern);
                if (matches.Count > 0)
                {
                    for (int i = 0; i < matches.Count; i++)
                    {
                        list.Add(matches[i].Value);
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ListMatches");
                // Null is returned only when matching throws, for example on an invalid pattern,
                // which is why every caller checks for null before using the list.
                return null;
            }
        }

        /// <summary>
        /// 获取会话中的联系方式
        /// </summary>
        public static JObject GetChatInfo(string sid)
        {
            //滤掉聊天内容里面的菠菜干扰广告

            ChatInfo chatInfo = new ChatInfo();
            try
            {
                // The session is looked up in the application-wide chat pool by its session id;
                // any failure from here on lands in the catch below.
                ModChatItem item = EllaTec.Codes.Pool.AsApplication.ChatList.GetChatItem(sid);

                chatInfo.site_id = item.AppID;
                chatInfo.responsible_person = item.AppUserId;
                chatInfo.chat_id = item.SessionID;
                chatInfo.permanent_id = item.SwtVisitorInfo.VisitorID;
                chatInfo.data_source = "upload";
                // The channel comes from the session's app type, so, for example, a DouYin session
                // is reported as "toutiao".
                chatInfo.promotion_channel = GetApp_id(item);
                // Only messages whose MsgKind equals 2 are scanned, and the other messages
                // contribute nothing to the result.
                var chatItems = (item.MsgList as PoolListBase<ModChatMsgItem>).GetListByWhere(le => le.MsgKind == 2).ToList();
                foreach (ModChatMsgItem chatMsg in chatItems)
                {
                    string str = chatMsg.MsgContent;
                    // Messages containing HTML markers such as "<strong>" or "</div>" are skipped
                    // entirely, so contacts inside them are never extracted.
                    if (str.Contains("<strong>") || str.Contains("html") || str.Contains("</div>") || str.Contains("<style>") ||
                        str.Contains("</strong>"))
                    {//过滤聊天内容里面的菠菜干扰广告
                        continue;
                    }
                    if (string.IsNullOrEmpty(str)) continue;

                    // Emails are taken first so that the digits and letters inside an address are
                    // not later read as an identity card, phone, QQ or WeChat id.
                    List<string> emails = ListMatches(str, EmailPattern);
                    if (emails != null && emails.Count > 0)
                    {
                        chatInfo.emails.AddRange(emails);
                        foreach (string email in emails)
                        {
                            // string.Replace removes every occurrence of the matched text, not
                            // only the matched position, so repeated copies disappear from later
                            // scans too.
                            str = str.Replace(email, "");
                        }
                    }

                    // The match includes the single non-digit character before the digit run, so
                    // stored values can start with a space or letter.
                    List<string> identity_cards = ListMatches(str, IdentityCardPattern);
                    if (identity_cards != null && identity_cards.Count > 0)
                    {
                        chatInfo.identity_cards.AddRange(identity_cards);
                        foreach (string identity_card in identity_cards)
                        {
                            str = str.Replace(identity_card, "");
                        }
                    }

                    // Accepts either the dashed 3-3-4 form or an 11-digit number beginning with
                    // listed prefixes such as 13x or 18x, and any number already removed as an
                    // identity card is no longer present here.
                    List<string> phones = ListMatches(str, MobilePattern);
                    if (phones != null && phones.Count > 0)
                    {
                        chatInfo.mobiles.AddRange(phones);
                        foreach (string phone in phones)
                        {
                            str = str.Replace(phone, "");
                        }
                    }

                    // QQ matches run after phones, so an 11-digit mobile already stripped out
                    // cannot also be recorded as a QQ number.
                    List<string> qqs = ListMatches(str, QqPattern);
                    if (qqs != null && qqs.Count > 0)
                    {
                        chatInfo.qqs.AddRange(qqs);
                        foreach (string qq in qqs)
                        {
                            str = str.Replace(qq, "");
                        }
                    }

                    // WeChat ids need a v, q or + marker before 5 to 20 word characters, so
                    // "v:abc12345" is captured, and running last keeps earlier categories from
                    // being reclassified as WeChat.
                    List<string> wxcodes = ListMatches(str, WeChatPattern);
                    if (wxcodes != null && wxcodes.Count > 0)
                    {
                        chatInfo.wxCode.AddRange(wxcodes);
                        foreach (string wxcode in wxcodes)
                        {
                            str = str.Replace(wxcode, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so contacts gathered before the failure
                // are still returned.
                ErrorLog.AddErrorLog(ex, "API/SolbeviaDotCom/GetChatInfo");
            }
            // JObject.FromObject turns the ChatInfo into JSON, including any lists left empty.
            return JObject.FromObject(chatInfo);
        }
    }
}
