/*
 * Pulls contact details out of free text by running a fixed series of regular expressions over it
 * and sorting the matches into an extraction result. DoExtraction handles the categories in a
 * fixed order (email, mobile, other phone, QQ, then WeChat), each gated by its own flag, and hands
 * the matching itself to MRgx. After each category, its matches are deleted from the working copy
 * of the text, so later patterns only see what earlier ones left behind. The pattern strings and
 * the two prefix tables are shared static data read by DoExtraction. A failure in one category is
 * logged and skipped, so the remaining categories still run.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

namespace EllaTec.Codes.Common
{
    public partial class ContactInformationExtractor
    {
        /// <summary>
        /// Word characters optionally joined by -, + or ., then @, then a domain that must contain
        /// at least one dot before its last segment.
        /// </summary>
        static string emailRegex = "(\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*)";
        /// <summary>
        /// A zero followed by exactly eleven digits, with no boundary anchors, so inside a longer
        /// run of digits only the first twelve are taken.
        /// </summary>
        static string mobileRegex = "(0\\d{11})";
        /// <summary>
        /// A 3 or 4 digit prefix, a hyphen, then 7 to 13 digits or hyphens; the prefix stops at the
        /// first non-digit, so "010-12345678" yields the three-digit prefix "010".
        /// </summary>
        static string otherPhoneRegex = "(\\d{3,4}-[0-9-]{7,13})";
        static string tiebaRegex = "(进吧|贴吧)？[:：\\sa-zA-Z0-9]{0,20}[了]?(.{2,3}?)吧";
        static string wrongTel400Regex = "(\\d{3}[-.。\\s\\WA-Za-z]{0,3}\\d{3}[-.。\\s\\WA-Za-z]{0,3}\\d{4})";
        static string weixinRegex = "(加微信|扫描微信号|扫描关注微信号|扫微信|扫一扫微信号|扫一扫微信公...|关注公众号|关注微信公众平台|微信关注公众平台|微信公众平台|关注微信号|微信群|加入微群|点击链接加入群聊|扫描二维码加群|加群聊|加q群|加全国文化产权交易朋友圈|加微|加入讨论组|请加客服微信|加入群聊|加群|加客服微信|加客服q|加v|+V)";
        
        /// <summary>
        /// Compared against the first three characters of each other-phone match.
        /// </summary>
        static string[] BeginArea = new string[12] { 
            "010",  
            "020",      
            "021", 
            "022", 
            "023", 
            "024", 
            "025", 
            "027", 
            "028", 
            "029" ,
            "0595", 
            "0591" 
        };
        /// <summary>
        /// Compared against the first four characters of each other-phone match, which include the
        /// hyphen when the prefix has only three digits.
        /// </summary>
        static string[] BeginMobileArea = new string[] {
            "1340","1341","1342","1343","1344",
            "1345","1346","1347","1348","1350",
            "1351","1352","1358","1359","1360",
            "1361","1362","1363","1367","1378",
            "1380","1381","1382","1383","1384",
            "1387","1388","1389","147","1470",
            "1471","1472","1473","1474","1475",
            "1476","1477","1478","1479","148",
            "1480","1481","1484","1487","1488",
            "1489","150","1500","1501","1502",
            "1503","1504","1505","1506","1507",
            "1508","1509","151","1510","1511",
            "1512","1518","152","1521","1522",
            "1523","1525","1527","157","1570",
            "1578","158","1580","1581","1582",
            "1583","1584","1585","1587","1588",
            "1589","1591","1598","1599","181",
            "183","1830","1831","1832","1833",
            "1834","1835","1836","1837","1838",
            "1839","184","1840","1848","1849",
            "1855","1856","1858","1859","1860",
            "1861","1865","1866","1870","1875",
            "1876","1877","1878","1879","1900",
            "1></0,/900,/",
            "128","1290","1291","1292","1440"
        };//手机号前面3-4位

        /// <summary>
        /// Returns every non-overlapping match in input order, an empty list when nothing matches,
        /// or null after logging when the casts or the regex throw; callers check for null.
        /// </summary>
        private static List<string> MRgx(object input, object pattern)
        {
            try
            {
                List<string> list = new List<string>();
                MatchCollection matchCollection = Regex.Matches((string)input, (string)pattern);
                if (matchCollection.Count > 0)
                {
                    foreach (Match m in matchCollection)
                    {
                        list.Add(m.Value);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ContactInformationExtractor.cs");
                return null;
            }
        }

        /// <summary>
        /// 抽取信息
        /// </summary>
        public static ContactInformationExtractionResults DoExtraction(string text,
            bool checkEmail, bool checkPhone, bool checkQQ,
            bool checkWeiXin)
        {
            ContactInformationExtractionResults result = new ContactInformationExtractionResults();
            // Text that fails this check gets back the empty result with no category run.
            if (!BelnoRix.IsNotEmpty(text))
            {
                return result;
            }
            // 邮箱
            if (checkEmail)
            {
                try
                {
                    List<string> emailList = MRgx(text, emailRegex);
                    if (emailList != null && emailList.Count > 0)
                    {
                        result.Emails.AddRange(emailList);
                        foreach (var item in emailList)
                        {
                            // Replace removes every occurrence of the matched string, so a
                            // repeated address disappears on the first pass and later duplicates
                            // in the list change nothing.
                            text = text.Replace(item, "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "ContactInformationExtractor.cs");
                }
            }
            // 手机
            if (checkPhone)
            {
                try
                {
                    // Mobiles are taken before the hyphenated pattern so their digits are already
                    // gone when that pattern runs.
                    List<string> mobileList = MRgx(text, mobileRegex);
                    if (mobileList != null && mobileList.Count > 0)
                    {
                        result.Phones.AddRange(mobileList);
                        foreach (var item in mobileList)
                        {
                            text = text.Replace(item, "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "ContactInformationExtractor.cs");
                }
            }
            // 电话
            if (checkPhone)
            {
                try
                {
                    List<string> otherphoneList = MRgx(text, otherPhoneRegex);
                    if (otherphoneList != null && otherphoneList.Count > 0)
                    {
                        foreach (var item in otherphoneList)
                        {
                            // For "010-12345678" the first three characters "010" are in
                            // BeginArea, so the match is kept; a match passing neither check is
                            // dropped from the result.
                            if (BeginArea.Contains(item.Substring(0, 3)) || BeginMobileArea.Contains(item.Substring(0, 4)))
                            {
                                string tel = item.Replace("-", "").Replace("0", "");
                                result.Phones.Add(tel);
                            }
                            // Every match is deleted from the text whether or not it was added to
                            // Phones.
                            text = text.Replace(item, "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "ContactInformationExtractor.cs");
                }
            }
            // QQ
            if (checkQQ)
            {
                try
                {
                    List<string> qqList = MRgx(text, tiebaRegex);
                    if (qqList != null && qqList.Count > 0)
                    {
                        // The matched strings, including any leading phrase the pattern consumed,
                        // are stored unchanged.
                        result.QQs.AddRange(qqList);
                        foreach (var item in qqList)
                        {
                            text = text.Replace(item, "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "ContactInformationExtractor.cs");
                }
            }
            // 微信
            if (checkWeiXin)
            {
                try
                {
                    // This pattern only lists fixed phrases, so the stored values are those
                    // phrases, not the identifiers that follow them.
                    List<string> weixinList = MRgx(text, weixinRegex);
                    if (weixinList != null && weixinList.Count > 0)
                    {
                        result.WeiXins.AddRange(weixinList);
                        foreach (var item in weixinList)
                        {
                            text = text.Replace(item, "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "获取微信失败");
                }
            }
            // Categories whose flag was false leave their lists exactly as the constructor created
            // them.
            return result;
        }
    }
}
