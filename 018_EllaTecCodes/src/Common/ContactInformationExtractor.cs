/*
 * Finds contact details in free text with static helpers that each build a new list of matched
 * substrings. The phone, email and QQ helpers run a regular expression over the input and hand the
 * matches to ExtractMatchedResult, which appends them in the order they occur. The phone pass
 * first deletes year-like digit runs, and the QQ pass first turns every whitespace character into
 * a plain space. No state is shared, so calls can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using EllaTec.Properties;

/// <summary>
///命名空间详解:
///EllaTec.Codes   项目名字
///.Common     文件夹名字
///.ContactInformationExtractor.cs      文件名
///文件样例可以通过模板创建
/// </summary>
namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 功能类: 访客联系方式提取
    /// </summary>
    public partial class ContactInformationExtractor
    {

        #region 私有方法

        /// <summary>
        /// 进行处理之前，把空白字符替换成空格
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        private static string ReplaceWhitespaceToSpace(string src)
        {
            // The builder starts as a copy of src, so it has the same length and each index i
            // lines up with src[i]. A null src throws on src.Length.
            StringBuilder sb = new StringBuilder(src);
            for (int i = 0; i < src.Length; i++)
            {
                if (char.IsWhiteSpace(src[i]))
                {
                    // Any char.IsWhiteSpace character, such as a tab, newline or full-width space,
                    // becomes U+0020. The patterns that follow then need only \x20 or \b to see a
                    // separator.
                    sb[i] = (char)32;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 检索到手机号码信息
        /// </summary>
        /// <param name="src"></param>
        private static List<string> GetPhoneInfo(string src)
        {
            // 过滤掉年份
            src = Regex.Replace(src, @"(19|20)\d{2}", "");
            List<string> result = new List<string>();
            // Matches 11 digits whose first two are 13 to 20, with a word boundary before and no
            // ASCII letter or digit after. It runs on the text with years already removed, so
            // digits on either side of a removed "19xx" or "20xx" join up. For example, "abc 2023
            // 13812345678" becomes "abc  13812345678", and the number matches.
            var matches = Regex.Matches(src, @"\b((13|14|15|16|17|18|19|20)\d{9})(?![0-9a-zA-Z])");
            ExtractMatchedResult(src, result, matches);
            return result;
        }

        /// <summary>
        /// 邮箱格式说明：https://baike.baidu.com/item/%E7%94%B5%E5%AD%90%E9%82%AE%E4%BB%B6%E5%9C%B0%E5%9D%80/10286137?fr=kg_general
        /// 检索到邮箱地址信息
        /// </summary>
        /// <param name="src"></param>
        private static List<string> GetEMailInfo(string src)
        {
            List<string> result = new List<string>();
            // Only \x20 is allowed between parts, because this pass does not normalize whitespace.
            // Repeated segments may be joined by ".", by a spelled-out "at" (bare or in brackets)
            // with one to five spaces on each side, or by the "@mail to" form. The text must end
            // with "." or "dot" (any case), then 2 to 18 letters or one of the listed two-letter
            // suffixes, and no ASCII letter may follow.
            var matches = Regex.Matches(src, @"[\w!#$%&'*+/=?^_`{|}~-]+(\x20?("
                            + @"(\.|@[Mm][Aa][Ii][Ll](|\.)[Tt][Oo](|\.))|\x20{1,5}(|[Aa][Tt][^\w]|[\[\(\{\<][Aa][Tt]["
                            + @"\]\)\}\>])\x20{1,5})\x20?[\w!#$%&'*+/=?^_`{|}~-]+)*(\x20?(\.|[Dd][Oo][Tt])\x20?)([a-zA-Z]{2,18}|([Aa][Ee]|[Aa][Ff]|[Aa][Qq]|[Aa][Rr]|[Aa][Ss]|[Aa][Tt]|[Aa][Uu]|[Aa][Ww]|[Aa][Xx]|[Aa][Zz]|[Bb][Aa]|[Bb][Bb]|[Bb][Dd]|[Bb][Ee]|[Bb][Ff]|[Bb][Gg]|[Bb][Hh]|[Bb][Ii]|[Bb][Jj]|[Bb][Mm]|[Bb][Nn]|[Bb][Oo]|[Bb][Qq]|[Bb][Rr]|[Bb][Ss]|[Bb][Tt]|[Bb][Vv]|[Bb][Ww]|[Bb][Yy]|[Bb][Zz]|[Cc][Aa]|[Cc][Cc]|[Cc][Dd]|[Cc][Ff]|[Cc][Gg]|[Cc][Hh]|[Cc][Ii]|[Cc][Kk]|[Cc][Ll]|[Cc][Mm]|[Cc][Nn]|[Cc][Oo]|[Cc][Rr]|[Cc][Uu]|[Cc][Vv]|[Cc][Ww]|[Cc][Xx]|[Cc][Yy]|[Cc][Zz]|[Dd][Ee]|[Dd][Jj]|[Dd][Kk]|[Dd][Mm]|[Dd][Oo]|[Dd][Zz]|[Ee][Cc]|[Ee][Ee]|[Ee][Gg]|[Ee][Hh]|[Ee][Rr]|[Ee][Ss]|[Ee][Tt]|[Ee][Uu]|[Ff][Ii]|[Ff][Jj]|[Ff][Kk]|[Ff][Mm]|[Ff][Oo]|[Ff][Rr]|[Gg][Aa]|[Gg][Bb]|[Gg][Dd]|[Gg][Ee]|[Gg][Ff]|[Gg][Gg]|[Gg][Hh]|[Gg][Ii]|[Gg][Ll]|[Gg][Mm]|[Gg][Nn]|[Gg][Pp]|[Gg][Qq]|[Gg][Rr]|[Gg][Ss]|[Gg][Tt]|[Gg][Uu]|[Gg][Ww]|[Gg][Yy]|[Hh][Kk]|[Hh][Mm]|[Hh][Nn]|[Hh][Rr]|[Hh][Tt]|[Hh][Uu]|[Ii][Dd]|[Ii][Ee]|[Ii][Ll]|[Ii][Mm]|[Ii][Nn]|[Ii][Oo]|[Ii][Qq]|[Ii][Rr]|[Ii][Ss]|[Ii][Tt]|[Jj][Ee]|[Jj][Mm]|[Jj][Oo]|[Jj][Pp]|[Kk][Gg]|[Kk][Hh]|[Kk][Ii]|[Kk][Mm]|[Kk][Nn]|[Kk][Pp]|[Kk][Rr]|[Kk][Ww]|[Kk][Yy]|[Kk][Zz]|[Ll][Aa]|[Ll][Bb]|[Ll][Cc]|[Ll][Ii]|[Ll][Kk]|[Ll][Rr]|[Ll][Ss]|[Ll][Tt]|[Ll][Uu]|[Ll][Vv]|[Ll][Yy]|[Mm][Aa]|[Mm][Cc]|[Mm][Dd]|[Mm][Ee]|[Mm][Gg]|[Mm][Hh]|[Mm][Ii]|[Mm][Kk]|[Mm][Ll]|[Mm][Mm]|[Mm][Nn]|[Mm][Oo]|[Mm][Pp]|[Mm][Qq]|[Mm][Rr]|[Mm][Ss]|[Mm][Tt]|[Mm][Uu]|[Mm][Vv]|[Mm][Ww]|[Mm][Xx]|[Mm][Yy]|[Mm][Zz]|[Nn][Aa]|[Nn][Cc]|[Nn][Ee]|[Nn][Ff]|[Nn][Gg]|[Nn][Ii]|[Nn][Ll]|[Nn][Oo]|[Nn][Pp]|[Nn][Rr]|[Nn][Uu]|[Nn][Zz]|[Oo][Mm]|[Pp][Aa]|[Pp][Ee]|[Pp][Ff]|[Pp][Gg]|[Pp][Hh]|[Pp][Kk]|[Pp][Ll]|[Pp][Mm]|[Pp][Nn]|[Pp][Rr]|[Pp][Ss]|[Pp][Tt]|[Pp][Ww]|[Pp][Yy]|[Qq][Aa]|[Rr][Ee]|[Rr][Oo]|[Rr][Ss]|[Rr][Uu]|[Rr][Ww]|[Ss][Aa]|[Ss][Bb]|[Ss][Cc]|[Ss][Dd]|[Ss][Ee]|[Ss][Gg]|[Ss][Hh]|[Ss][Ii]|[Ss][Jj]|[Ss][Kk]|[Ss][Ll]|[Ss][Mm]|[Ss][Nn]|[Ss][Oo]|[Ss][Rr]|[Ss][Ss]|[Ss][Tt]|[Ss][Uu]|[Ss][Vv]|[Ss][Xx]|[Ss][Yy]|[Ss][Zz]|[Tt][Cc]|[Tt][Dd]|[Tt][Ff]|[Tt][Gg]|[Tt][Hh]|[Tt][Jj]|[Tt][Kk]|[Tt][Ll]|[Tt][Mm]|[Tt][Nn]|[Tt][Oo]|[Tt][Pp]|[Tt][Rr]|[Tt][Tt]|[Tt][Vv]|[Tt][Ww]|[Tt][Zz]|[Uu][Aa]|[Uu][Gg]|[Uu][Kk]|[Uu][Mm]|[Uu][Ss]|[Uu][Yy]|[Uu][Zz]|[Vv][Aa]|[Vv][Cc]|[Vv][Ee]|[Vv][Gg]|[Vv][Ii]|[Vv][Nn]|[Vv][Uu]|[Ww][Ff]|[Ww][Ss]|[Yy][Ee]|[Yy][Tt]|[Zz][Aa]|[Zz][Mm]|[Zz][Ww]))(?![0\-9a-zA-Z])");
            ExtractMatchedResult(src, result, matches);
            return result;
        }

        /// <summary>
        /// 将提取结果存到返回值里
        /// </summary>
        /// <param name="src"></param>
        /// <param name="result"></param>
        /// <param name="matches"></param>
        private static void ExtractMatchedResult(string src, List<string> result, MatchCollection matches)
        {
            // Each match's full text is added in the order it was found, and duplicates are kept.
            foreach (Match item in matches)
            {
                Group g = item.Groups[0];
                if (src.Substring(g.Index).StartsWith(g.Value))
                {
                    result.Add(item.Value);
                }
            }
        }

        /// <summary>
        /// 腾讯QQ号格式说明：https://baike.baidu.com/item/QQ%E5%8F%B7/7718776
        /// 检索到QQ号码信息
        ///  规则说明： 拦截QQ号码
        /// </summary>
        /// <param name="src"></param>
        private static List<string> GetQQInfo(string src)
        {
            //进行处理之前，把空白字符替换成空格
            //修复某些情况下颜文字的英文部分被判断成QQ号码的异常
            //参考示例：
            //自从抓到某只狐狸客人，就再也没有人送qq号了
            //QB09017键魔女老师,为什么我老是上课睡觉
            //(☆・ェ・☆)
            src = ReplaceWhitespaceToSpace(src);

            List<string> result = new List<string>();
            // Matches runs of five or more digits that do not start with 0, with a word boundary
            // before and no ASCII letter, digit or "." after. In .NET, \b treats Chinese
            // characters as word characters, so "号12345" does not match. In "QB09017", there is no
            // boundary between "B" and "0", so nothing matches there either.
            var matches = Regex.Matches(src, @"\b([1-9][0-9]{4,})(?![0-9a-zA-Z\.])");
            ExtractMatchedResult(src, result, matches);
            return result;
        }

        /// <summary>
        /// 微信号码格式说明：https://baike.baidu.com/item/%E5%BE%AE%E4%BF%A1
        /// </summary>
        /// <param name="src"></param>
        private static List<string> GetWeiXinInfo(string src)
        {
            List<string> result = new List<string>();

            return result;
        }

        #endregion
        #region 对外方法

        #endregion
    }
}
