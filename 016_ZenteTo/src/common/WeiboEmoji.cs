/*
 * Rewrites emoticon tags in text using a name-to-code table held in the static property WBEmoji,
 * which is built on first access and then shared by every call. ReplaceWBEmoji scans text for
 * square-bracketed spans and rewrites those whose lookup key is in the table into a "~e...~" form.
 * RestoreWBEmoji scans for "~e...~" spans and replaces those whose derived key is in the table
 * with the table's code string. Both methods take an object, cast it to string, and return an
 * empty string for null or empty input and whenever anything inside their try block throws.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace ZenteTo.common
{
    /// <summary>
    /// Has only static members, so the table and both methods are used without creating an
    /// instance.
    /// </summary>
    internal class WeiboEmoji
    {
        /// <summary>
        /// Backing store for WBEmoji; it stays null until the property is first read and is never
        /// reset by the code here.
        /// </summary>
        private static Hashtable _WBEmoji = null;
        public static Hashtable WBEmoji
        {
            get
            {
                // The block of Add calls runs only while the field is null, so the first get fills
                // the table and later gets return that same instance without rebuilding it.
                if (_WBEmoji == null)
                {
                    // Keys are emoticon names and values are code strings rather than integers;
                    // Hashtable's default comparer matches keys case-sensitively, so "OK" and "ok"
                    // are distinct keys.
                    _WBEmoji = new Hashtable();
                    _WBEmoji.Add("微笑", "2");
                    _WBEmoji.Add("亲亲", "1");
                    _WBEmoji.Add("害羞", "3");
                    _WBEmoji.Add("好爱哦", "4");
                    _WBEmoji.Add("挤眼", "5");
                    _WBEmoji.Add("花心", "6");
                    _WBEmoji.Add("汗", "7");
                    _WBEmoji.Add("吃惊", "8");
                    _WBEmoji.Add("可怜", "9");
                    _WBEmoji.Add("偷笑", "12");
                    _WBEmoji.Add("甩头", "13");
                    _WBEmoji.Add("大哭", "10");
                    _WBEmoji.Add("嘻嘻", "11");
                    _WBEmoji.Add("怒骂", "14");
                    _WBEmoji.Add("抓狂", "15");
                    _WBEmoji.Add("顽皮", "16");
                    _WBEmoji.Add("打哈欠", "17");
                    _WBEmoji.Add("生病", "18");
                    _WBEmoji.Add("疑问", "19");
                    _WBEmoji.Add("嘘", "20");
                    _WBEmoji.Add("酷", "21");
                    _WBEmoji.Add("能", "25");
                    _WBEmoji.Add("不要", "30");
                    _WBEmoji.Add("不要排队", "31");
                    _WBEmoji.Add("顶", "34");
                    _WBEmoji.Add("感谢", "35");
                    _WBEmoji.Add("偷乐", "36");
                    _WBEmoji.Add("拜拜", "38");
                    _WBEmoji.Add("喜欢", "39");
                    _WBEmoji.Add("爱心", "40");
                    _WBEmoji.Add("赞啊", "41");
                    _WBEmoji.Add("haha", "42");
                    _WBEmoji.Add("得意地笑", "43");
                    _WBEmoji.Add("蛋糕", "44");
                    _WBEmoji.Add("金牛", "45");
                    _WBEmoji.Add("浮云", "46");
                    _WBEmoji.Add("good", "47");
                    _WBEmoji.Add("赞", "49");
                    _WBEmoji.Add("耶", "22");
                    _WBEmoji.Add("good", "23");
                    _WBEmoji.Add("OK", "24");
                    _WBEmoji.Add("赞啊", "26");
                    _WBEmoji.Add("握手", "27");
                    _WBEmoji.Add("弱", "28");
                    _WBEmoji.Add("耶", "29");
                    _WBEmoji.Add("good", "32");
                    _WBEmoji.Add("弱", "33");
                    _WBEmoji.Add("haha", "37");
                    _WBEmoji.Add("吐舌", "50");
                    _WBEmoji.Add("自拍", "48");
                    _WBEmoji.Add("握手", "62");
                    _WBEmoji.Add("作揖", "63");
                    _WBEmoji.Add("威武", "64");
                    _WBEmoji.Add("给力", "148");
                    _WBEmoji.Add("钱", "166");
                    _WBEmoji.Add("围观", "167");
                    _WBEmoji.Add("嘻嘻", "204");
                    _WBEmoji.Add("haha", "211");
                    _WBEmoji.Add("打哈欠", "228");
                    _WBEmoji.Add("抱抱", "261");
                    _WBEmoji.Add("怒", "262");
                    _WBEmoji.Add("疑问", "309");
                    _WBEmoji.Add("馋嘴", "220");
                    _WBEmoji.Add("拜拜", "227");
                    _WBEmoji.Add("思考", "229");
                    _WBEmoji.Add("汗", "241");
                    _WBEmoji.Add("困", "253");
                    _WBEmoji.Add("睡", "254");
                    _WBEmoji.Add("钱", "263");
                    _WBEmoji.Add("失望", "271");
                    _WBEmoji.Add("酷", "273");
                    _WBEmoji.Add("色", "283");
                    _WBEmoji.Add("哼", "301");
                    _WBEmoji.Add("鼓掌", "305");
                    _WBEmoji.Add("晕", "306");
                    _WBEmoji.Add("悲伤", "307");
                    _WBEmoji.Add("抓狂", "310");
                    _WBEmoji.Add("黑线", "311");
                    _WBEmoji.Add("阴险", "312");
                    _WBEmoji.Add("怒骂", "313");
                    _WBEmoji.Add("互粉", "329");
                    _WBEmoji.Add("心", "330");
                    _WBEmoji.Add("伤心", "331");
                    _WBEmoji.Add("猪头", "333");
                    _WBEmoji.Add("熊猫", "337");
                    _WBEmoji.Add("兔子", "338");
                    _WBEmoji.Add("ok", "339");
                    _WBEmoji.Add("耶", "340");
                    _WBEmoji.Add("good", "341");
                    _WBEmoji.Add("NO", "342");
                    _WBEmoji.Add("赞", "343");
                    _WBEmoji.Add("来", "344");
                    _WBEmoji.Add("弱", "345");
                    _WBEmoji.Add("草泥马", "346");
                    _WBEmoji.Add("神马", "347");
                    _WBEmoji.Add("囧", "348");
                    _WBEmoji.Add("浮云", "349");
                    _WBEmoji.Add("给力", "350");
                    _WBEmoji.Add("围观", "351");
                    _WBEmoji.Add("威武", "352");
                    _WBEmoji.Add("奥特曼", "353");
                    _WBEmoji.Add("礼物", "354");
                    _WBEmoji.Add("钟", "355");
                    _WBEmoji.Add("话筒", "356");
                    _WBEmoji.Add("蜡烛", "357");
                    _WBEmoji.Add("蛋糕", "358");
                    _WBEmoji.Add("織", "360");
                    _WBEmoji.Add("围脖", "361");
                    _WBEmoji.Add("ws", "362");
                    _WBEmoji.Add("给力", "363");
                    _WBEmoji.Add("心碎", "364");
                    _WBEmoji.Add("斗嘴", "65");
                    _WBEmoji.Add("衰", "66");
                    _WBEmoji.Add("委屈", "67");
                    _WBEmoji.Add("可爱", "68");
                    _WBEmoji.Add("睡觉", "69");
                    _WBEmoji.Add("笑cry", "70");
                    _WBEmoji.Add("doge", "71");
                    _WBEmoji.Add("喵喵", "72");
                    _WBEmoji.Add("酷", "73");
                    _WBEmoji.Add("酷", "74");
                    _WBEmoji.Add("污", "75");
                    _WBEmoji.Add("doge", "76");
                    _WBEmoji.Add("喵喵", "77");
                    _WBEmoji.Add("二哈", "78");
                    _WBEmoji.Add("开心", "79");
                    _WBEmoji.Add("鄙视", "80");
                    _WBEmoji.Add("挖鼻", "81");
                    _WBEmoji.Add("吃惊", "82");
                    _WBEmoji.Add("嘘", "83");
                    _WBEmoji.Add("可怜", "84");
                    _WBEmoji.Add("笑哈哈", "85");
                    _WBEmoji.Add("阴险", "86");
                    _WBEmoji.Add("害羞", "87");
                    _WBEmoji.Add("good", "88");
                    _WBEmoji.Add("弱", "89");

                }

                return _WBEmoji;

            }
        }



        //加载表情替换
        public static string ReplaceWBEmoji(object txt)
        {
            // The parameter is typed object and cast to string at each use; a non-null value that
            // is not a string makes the cast throw, and the catch then returns an empty string.
            try
            {
                // Null and empty input both give "", and the other exits return either txt
                // (non-null here) or string.Empty, so this method never returns null.
                if (String.IsNullOrEmpty((string)txt))
                {
                    return "";
                }
                // Lazy .+? stops at the first closing bracket, so "[a][b]" yields two matches,
                // "[a]" and "[b]", rather than one spanning both; "[]" alone does not match
                // because at least one inner character is required.
                string sRegEx = @"\[(.+?)\]";
                Regex re = new Regex(sRegEx, RegexOptions.IgnoreCase);
                // The match list is taken once from the original text; the replacements at 191
                // change txt but not mc, so every match is still visited in order.
                MatchCollection mc = re.Matches((string)txt);
                if (mc.Count > 0)
                {
                    int i = 0;
                    while (i < mc.Count)
                    {
                        // Each match's text is run through the same pattern again, and the fresh
                        // Match supplies the groups read below; because sTemp is itself a whole
                        // match, the re-match succeeds on it.
                        string sTemp = mc[i].Value;
                        sRegEx = @"\[(.+?)\]";
                        re = new Regex(sRegEx, RegexOptions.IgnoreCase);
                        Match mcResult = re.Match(sTemp);
                        if (mcResult.Success)
                        {
                            // The key is read from the group named "value" with apostrophes
                            // removed, and only a key found among the table's keys leads to a
                            // rewrite.
                            string sKey = mcResult.Groups["value"].Value.Replace("'", "");
                            if (WeiboEmoji.WBEmoji.Contains(sKey))
                            {
                                sKey = "~e" + mcResult.Groups["value"].Value + "~";
                                // String.Replace swaps every occurrence of the tag in txt, so if
                                // the same tag appears twice, the first pass rewrites both and the
                                // later pass for the duplicate finds nothing left to replace.
                                txt = ((string)txt).Replace(sTemp, sKey.Replace("'", ""));
                            }
                        }
                        i++;
                    }
                }
            }
            catch
            {
                // Any exception thrown in the try block yields an empty string rather than the
                // partly rewritten or original text.
                return string.Empty;
            }
            // Spans that did not match, or whose key is not in the table, are left as they were.
            return (string)txt;
        }


        //生成表情替换
        public static string RestoreWBEmoji(object txt)
        {
            // The same input rules apply here: null or empty gives "", and a non-string cast
            // failure falls through to the catch.
            try
            {
                if (String.IsNullOrEmpty((string)txt))
                {
                    return "";
                }
                // Lazy .+? ends each span at the next tilde, so "~ex~~ey~" yields the two matches
                // "~ex~" and "~ey~".
                string sRegEx = @"\~e(.+?)\~";
                Regex re = new Regex(sRegEx, RegexOptions.IgnoreCase);
                MatchCollection mc = re.Matches((string)txt);
                if (mc.Count > 0)
                {
                    int i = 0;
                    while (i < mc.Count)
                    {
                        string aa = mc[i].Value;
                        // Substring(1, Length - 2) drops the first and last characters of the
                        // match, then any "~e" and apostrophes are removed before the result is
                        // used as the lookup key.
                        string sTemp = aa.Substring(1, aa.Length - 2).Replace("~e", "").Replace("'", "");
                        // The index is advanced before the lookup, so each match is visited once
                        // whether or not it is replaced, and the loop ends after mc.Count passes.
                        i++;
                        if (WeiboEmoji.WBEmoji.Contains(sTemp))
                        {
                            // The indexer returns object, so the code string is taken with
                            // ToString; for example, a key of "微笑" yields "2" from the table.
                            string sKey = WeiboEmoji.WBEmoji[sTemp].ToString();
                            // Every occurrence of the matched span is replaced with the code, so
                            // repeated spans are all handled on their first visit.
                            txt = ((string)txt).Replace(aa, sKey);
                        }
                    }
                }
            }
            catch
            {
                // As in ReplaceWBEmoji, an exception returns an empty string instead of the input.
                return string.Empty;
            }
            return (string)txt;
        }
    }
}
