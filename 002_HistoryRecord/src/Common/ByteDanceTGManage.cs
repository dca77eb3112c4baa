using System;
using System.Text.RegularExpressions;

namespace HistoryRecord.Common
{
    public class ByteDanceTGManage
    {
        /// <summary>
        /// Visitor id prefix that marks ByteDance ad-channel visitors.
        /// </summary>
        public const string ByteDanceTGVisitorIdentityPrefix = "LRBYTETG_";

        /// <summary>
        /// Area text is left as is when the user may see areas. Otherwise the first '&gt;' segment
        /// that contains "北京市" and ends in "市" gives the name without "市", and every occurrence of
        /// that name becomes "北京市：". Text with no such segment is returned unchanged. Null input
        /// fails inside the try and comes back as null.
        /// </summary>
        internal static string convertAreaInfo(string str)
        {
            try
            {
                if (PublicData.Instance.HistoryInitData.canShowArea) return str;
                var strArry = str.Split('>');
                if (strArry.Length == 0) return str;
                var cityBeiJing = "北京市";
                var cityName = string.Empty;
                foreach (var item in strArry)
                {
                    if (item.Contains(cityBeiJing) && item.EndsWith("市"))
                    {
                        if (string.IsNullOrEmpty(cityName))
                        {
                            cityName = item.Replace("市", "");
                            break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(cityName)) str = str.Replace(cityName, cityBeiJing + "：");
            }
            catch
            {
                return str;
            }
            return str;
        }
        /// <summary>
        /// 去除图片里显示的淘宝头像
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        internal static string removeTaobaoAvatarImg(string str)
        {
            try
            {
                // Removes any img tag whose source path contains the TG_tb_v22.png avatar,
                // case-insensitively. Lazy matching stops each removal at the first closing '>'.
                str = Regex.Replace(str, @"<img.*?\/lx-webdesk-server\/img\/TgImg\/TG_tb_v22.png.*?>", "", RegexOptions.IgnoreCase);
            }
            catch
            {
                return str;
            }
            return str;
        }
    
        /// <summary>
        /// The "explain" column of a QTT visitor as the grid shows it. How the channel packs it is not in the repo:
        /// the stored text is shown as it is.
        /// </summary>
        public static string QTTGetExplain(string explain) => explain;

        /// <summary>
        /// A ByteDance keyword without the mark that the channel puts at its start (the export's keyword column). The
        /// mark is not in the repo: the keyword is kept as stored.
        /// </summary>
        public static string RemoveKeywordWordBeginMd(string keyword) => keyword;

        /// <summary>The same for the mark at the keyword's end (not in the repo either: kept as stored).</summary>
        public static string RemoveKeywordWordEndMd(string keyword) => keyword;
    }
}
