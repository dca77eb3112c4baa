/*
 * Checks and repairs the balance of HTML tags in a fragment, and finds oversized images. getTags
 * scans the text once, skipping quoted runs, and returns two lists: index 0 holds closing tags
 * with no open match, index 1 holds tags still open at the end. CheckTagsIsOk reports balance when
 * both lists are empty. FixTags prepends an opening tag for each stray closing tag and appends a
 * closing tag for each open one. ConvertBigImgToAtag takes the image list from GetHtmlImgTagAndUrl
 * and asks HttpUtil.GetHeadInfo for each size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;            //用于字符匹配
using System.Text.RegularExpressions;
using HistoryRecord.Common.Http;

namespace HistoryRecord.Common
{
    /// <summary>
    /// 微软官方提供 System.Net.WebUtility.HtmlDecode()、System.Net.WebUtility.HtmlEncode()
    /// </summary>
    public class HtmlTagsCheck
    {
        /// <summary>
        /// 判断html标记是否匹配
        /// </summary>
        /// <param name="str">需要解析html字符</param>
        /// <returns></returns>
        public static bool CheckTagsIsOk(string str)
        {
            HtmlTagsCheck._HmtlTags[] alTags = getTags(str);
            if (alTags.Length > 0)
            {
                // Get never returns null for a stored entry, so the loop below returns false as
                // soon as list 1 holds any open tag.
                if (alTags[0].Length != 0) // 匹配不上就是有错
                {
                    return false;
                }
                else
                {
                    if (alTags.Length > 1)
                    {
                        for (int index = 0; index < alTags[1].Length; index++)
                        {
                            if (alTags[1].Get(index) != null)
                                return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 修正成匹配的html标记
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string FixTags(string str)
        {
            StringBuilder sb = new StringBuilder();

            HtmlTagsCheck._HmtlTags[] alTags = getTags(str);
            if (alTags.Length > 1)
            {
                // Both lists are walked from last to first. For "</b>text<i>", list 0 is ["b"] and
                // list 1 is ["i"], giving "<b></b>text<i></i>".
                for (int index = alTags[0].Length - 1; index > -1; index--)
                {
                    sb.Append("<" + alTags[0].Get(index) + ">");
                }
                sb.Append(str);
                for (int index = alTags[1].Length - 1; index > -1; index--)
                {
                    string fullName;
                    if ((fullName = alTags[1].Get(index)) != null)
                    {
                        sb.Append("</" + fullName + ">");
                    }
                }
            }
            else
                return str;

            return sb.ToString();
        }

        #region 私有函数

        /// <summary>
        /// 存放Html标记
        /// </summary>
        private class _HmtlTags
        {
            /// <summary>
            /// Tag names kept in insertion order, with duplicates. Two unclosed &lt;div&gt; tags
            /// give two entries. Get returns null past the end, and Remove drops only the first
            /// equal entry.
            /// </summary>
            private ArrayList tags;

            public int Length
            {
                get { return tags.Count; }
            }

            public _HmtlTags()
            {
                tags = new ArrayList();
            }

            public void Add(string tag)
            {
                tags.Add(tag);
            }

            public string Get(int index)
            {
                if (index < tags.Count)
                    return (string)tags[index];
                else
                    return null;
            }

            public bool Remove(string tag)
            {
                if (tags.IndexOf(tag) == -1)
                    return false;
                else
                {
                    tags.Remove(tag);
                    return true;
                }
            }

            public void RemoveAt(int index)
            {
                tags.RemoveAt(index);
            }
        }

        /// <summary>
        /// 获取数组
        /// </summary>
        /// <param name="inBuff"></param>
        /// <returns></returns>
        private static _HmtlTags[] getTags(string inBuff)
        {
            StringBuilder mTag = new StringBuilder();
            // rTag[0] collects stray closing tags and rTag[1] collects open tags. Both lists are
            // always returned, even for empty input.
            _HmtlTags[] rTag = new _HmtlTags[2] { new _HmtlTags(), new _HmtlTags() };


            bool blnFindQuot = false;
            char qChar = ' ';
            char ch = ' ';
            char temp = ' ';
            int index = 0;
            while (index < inBuff.Length)
            {
                ch = inBuff[index++];

                // A quote found outside a tag skips everything up to the same quote character or
                // the end of input. Any '<' inside that run is not read as a tag.
                if (ch == '"' || ch == '\'')
                {
                    blnFindQuot = !blnFindQuot;
                    qChar = ch;
                    if (blnFindQuot)
                    {
                        while (index < inBuff.Length && (inBuff[index++] != qChar)) ;
                        blnFindQuot = false;
                    }
                }
                else if (ch == '<')
                {
                    ch = inBuff[index++];
                    if (ch == '/')              //关闭标记
                    {
                        ch = inBuff[index++];
                        //获取标记
                        while (index < inBuff.Length && (ch != '>'))
                        {
                            mTag.Append(ch);
                            ch = inBuff[index++];
                        }
                        // A closing name cancels the first equal open entry anywhere in the list,
                        // not only the most recent one. So "<b><i></b></i>" leaves both lists
                        // empty. Names compare case-sensitively, so "<B></b>" leaves "B" open and
                        // "b" stray.
                        if (!rTag[1].Remove(mTag.ToString()))
                        {
                            rTag[0].Add(mTag.ToString());
                        }
                        mTag.Remove(0, mTag.Length);
                    }
                    else//非关闭标记
                    {
                        temp = ch;
                        // The tag name ends at the first of the tested space characters or at '>'.
                        // In "<a href='x'>" the name is "a" and the rest is handled by the
                        // attribute loop.
                        while (index < inBuff.Length && ch != ' ' && ch != ' ' && ch != '>')
                        {
                            mTag.Append(ch);
                            temp = ch;
                            ch = inBuff[index++];
                        }


                        //获取路径
                        while (index < inBuff.Length && (ch != '>'))
                        {
                            temp = ch;
                            ch = inBuff[index++];
                            if (ch == '"' || ch == '\'')
                            {
                                blnFindQuot = !blnFindQuot;
                                qChar = ch;
                                if (blnFindQuot)
                                {
                                    while (index < inBuff.Length && (inBuff[index++] != qChar)) ;
                                    // After a quoted attribute value, the next character is read
                                    // at once, so a '>' right after the closing quote ends the
                                    // tag.
                                    ch = inBuff[index++];
                                    blnFindQuot = false;
                                }
                            }
                        }

                        // temp holds the character before '>'. In "<br/>" and "<br />" it is '/',
                        // so self-closing tags are not recorded. A tag cut off by the end of input
                        // has ch other than '>' and is also not recorded.
                        if (temp != '/' && ch == '>')
                            rTag[1].Add(mTag.ToString());
                        mTag.Remove(0, mTag.Length);
                    }
                }
            }

            return rTag;
        }
        #endregion

        #region 提取<img>门标签和< a >标签
        /// <summary>
        /// 获取<img>标签和 < a >标签,返回集合
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static List<Tuple<string, string>> GetHtmlImgTagAndUrl(string text)
        {
            // The method returns null when nothing matches or the regex step throws, and a list
            // otherwise.
            List<Tuple<string, string>> getResult = null;
            try
            {
                Regex regex = new Regex(@"<img[^>]+.*(?:\/?>|<\/img>)", RegexOptions.Multiline | RegexOptions.Singleline | RegexOptions.IgnoreCase);
                MatchCollection mc = regex.Matches(text);
                if (mc != null && mc.Count > 0)
                {
                    getResult = new List<Tuple<string, string>>();
                    foreach (Match match in mc)
                    {
                        try
                        {
                            string imgUrl;
                            string imgTag;
                            imgTag = match.Value;
                            // Each entry pairs the whole matched text with the value of group 1.
                            // Entries with either part empty are skipped, and an exception on one
                            // match skips only that match.
                            imgUrl = match.Groups[1].Value;
                            if (!string.IsNullOrEmpty(imgTag) && !string.IsNullOrEmpty(imgUrl))
                            {
                                getResult.Add(new Tuple<string, string>(imgTag, imgUrl));
                            }
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.debug("获取<img>标签和 < a >标签出错:" + ex.ToString());
            }
            return getResult;
        }

        /// <summary>
        /// 把大图转成超链接
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ConvertBigImgToAtag(string text)
        {
            try
            {
                //如果消息内容中包含image,才继续进行下面的检查
                if (text.ToLower().Contains("image"))
                {
                    //先用正则表达式把<img>标签和 < a >标签,组成集合
                    List<Tuple<string, string>> getResult = GetHtmlImgTagAndUrl(text);
                    if (getResult != null && getResult.Count > 0)
                    {
                        foreach (var tuple in getResult)
                        {
                            int imgLength;
                            string imgtype;
                            if (HttpUtil.GetHeadInfo(tuple.Item2, out imgLength, out imgtype, 200))
                            {
                                // The threshold is 1048576 bytes (1 MiB), so an image of exactly
                                // 1048576 bytes is kept. Replace swaps every copy of that tag text
                                // for "#". If an exception stops the loop, replacements already
                                // made are still returned.
                                if (imgLength > 1048576)//1048576是1M大小
                                    text = text.Replace(tuple.Item1, "#");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.debug("替换图片出现异常:" + ex.ToString());
            }
            return text;
        }
        #endregion
    }
}
