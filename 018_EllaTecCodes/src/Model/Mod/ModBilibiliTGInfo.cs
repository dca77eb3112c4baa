/*
 * Fills a Bilibili visitor model from one delimited visitor string, in either of two layouts. The
 * '|' layout puts each value at a fixed position and may end with a JSON map at position 12. The
 * other layout splits on a shared separator from QQAdvertUtil and takes two session ids as
 * separate arguments. It also copies several values into the general properties ChannelBuyKey,
 * ChannelSearchKey, ChannelAccountId and ChannelType. Both parsers URL-decode most values, write
 * only positions that exist, and swallow every exception, so the caller gets a partly filled model
 * rather than an error.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 哔哩哔哩站点的信息
    /// </summary>
    public partial class ModBilibiliTGInfo : BaseChannelTG
    {
        /// <summary>
        /// 商户的来源
        /// </summary>
        public EnumBilibiliTG.EnumBilibiliTGSourceType SourceType { get; set; }

        /// <summary>
        /// 是否是访客
        /// </summary>
        public bool IsBilibiliTGVisitor { get; set; }
        

       


        /// <summary>
        /// bilibili自动回复ID
        /// </summary>
        public string BilibiliAduserid { get; set; }

        /// <summary>
        /// 地区
        /// </summary>
        public string BilibiliRegion { get; set; }

        /// <summary>
        /// 关键词ID
        /// </summary>
        public string BilibiliKeyWordID { get; set; }

        /// <summary>
        /// IP
        /// </summary>
        public string BilibiliIP { get; set; }

        /// <summary>
        /// bilibili渠道名称
        /// </summary>
        public string BilibiliChannelName { get; set; }

        /// <summary>
        /// 视频P数
        /// </summary>
        public string Bilibili_P { get; set; }

        /// <summary>
        /// 视频id
        /// </summary>
        public string Bilibili_VID { get; set; }

        /// <summary>
        /// 商户自动回复关键词xr2k
        /// </summary>
        public string Bilibili_XRKID { get; set; }

        /// <summary>
        /// 指令
        /// </summary>
        public string BilibiliInstruction { get; set; }


        /// <summary>
        /// 是否使用Bilibili关键词模式
        /// </summary>
        public bool IsUseBilibiliKeyWordFlag { get; set; }

        /// <summary>
        /// 是否已经实现了自动回复的关键词
        /// </summary>
        public bool IsHasDealKeyWordAutoReply { get; set; }

        /// <summary>
        /// 当前匹配的关键词信息
        /// </summary>
        public Dictionary<string, string> DicPAndWordInfo { get; set; }

        /// <summary>
        /// 站长助手的组
        /// </summary>
        public string BilibiliZNZXSGUid { get; set; }

        /// <summary>
        /// 站长助手的SID
        /// </summary>
        public string BilibiliZNZXSGSid { get; set; }

        /// <summary>
        /// 站长助手的渠道类型
        /// </summary>
        public string BilibiliZNZXChannelType { get; set; }

        /// <summary>
        /// 站长助手的显示器DPI
        /// </summary>
        public string BilibiliZNZXUserDPI { get; set; }

        /// <summary>
        /// 站长助手的UA
        /// </summary>
        public string BilibiliZNZXUserAgent { get; set; }

        /// <summary>
        /// 站长助手的页面
        /// </summary>
        public string BilibiliZNZXPage { get; set; }

        /// <summary>
        /// 站长助手的来源
        /// </summary>
        public string BilibiliZNZXRefer { get; set; }


        /// <summary>
        /// 解析访客信息里面的
        /// 例如：IsFromBilibiliTG|True|路由器|修复WiFi|移动_网上营业厅|13244|2388|2425
        /// </summary>
        /// <param name="visitorInfo"></param>
        public void ParseDataToModelFromBilibiliVisitorInfoParamForSWT(string visitorInfo)
        {
            // The outer catch-all means a failure part way leaves each property already assigned
            // in place and every later one unchanged.
            try
            {
                // This is set before the empty check, so even an empty visitor string still marks
                // the source type.
                SourceType = EnumBilibiliTG.EnumBilibiliTGSourceType.Chat_BilibiliZNZX;
                if (visitorInfo.IsEmpty())
                {
                    return;
                }
                // Position 0 is never read, and each later position is read only when the array is
                // long enough, so a short string fills a prefix of the fields. For the sample in
                // the summary, position 1 "True" marks a visitor, position 5 gives Aduserid 13244,
                // position 6 gives Region 2388 and position 7 gives KeyWordID 2425, while
                // positions 8 to 12 leave their properties untouched.
                string[] splitInfo = visitorInfo.Split('|');
                if (splitInfo != null && splitInfo.Length > 0)
                {
                    if (splitInfo.Length > 1)
                    {
                        // The flag depends only on whether position 1 has content as judged by
                        // IsNotEmpty; the text is not parsed as a boolean.
                        IsBilibiliTGVisitor = splitInfo[1].IsNotEmpty();
                    }
                    if (splitInfo.Length > 2)
                    {
                        // In this layout position 2 is the search keyword and position 3 the
                        // bought keyword, the reverse of the other parser, where 2 is bought and 3
                        // is search.
                        BilibiliQueryKeyWord = HttpUtility.UrlDecode(splitInfo[2]);
                    }
                    if (splitInfo.Length > 3)
                    {
                        BilibiliBuyKeyWord = HttpUtility.UrlDecode(splitInfo[3]);
                    }
                    if (splitInfo.Length > 4)
                    {
                        BilibiliChannelName = HttpUtility.UrlDecode(splitInfo[4]);
                    }
                    if (splitInfo.Length > 5)
                    {
                        BilibiliAduserid = HttpUtility.UrlDecode(splitInfo[5]);
                    }
                    if (splitInfo.Length > 6)
                    {
                        BilibiliRegion = HttpUtility.UrlDecode(splitInfo[6]);
                    }
                    if (splitInfo.Length > 7)
                    {
                        BilibiliKeyWordID = HttpUtility.UrlDecode(splitInfo[7]);
                    }
                    if (splitInfo.Length > 8)
                    {
                        BilibiliIP = HttpUtility.UrlDecode(splitInfo[8]);
                    }
                    if (splitInfo.Length > 9)
                    {
                        Bilibili_P = HttpUtility.UrlDecode(splitInfo[9]);
                    }
                    if (splitInfo.Length > 10)
                    {
                        Bilibili_VID = HttpUtility.UrlDecode(splitInfo[10]);
                    }
                    if (splitInfo.Length > 11)
                    {
                        Bilibili_XRKID = HttpUtility.UrlDecode(splitInfo[11]);
                    }
                    if (splitInfo.Length > 12)
                    {
                        try
                        {
                            // Position 12 is used raw, without URL decoding, and must be a JSON
                            // object of string pairs such as {"1":"a"} to deserialize.
                            string dicStringInfo = splitInfo[12];
                            if (!string.IsNullOrEmpty(dicStringInfo))
                            {
                                // Malformed JSON is absorbed by the inner catch, so the fields set
                                // above remain and DicPAndWordInfo keeps whatever value it had
                                // before.
                                DicPAndWordInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(dicStringInfo);
                            }
                        }
                        catch
                        {

                        }

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 解析站长助手的参数信息，把字符串信息解析到模型里面
        /// </summary>
        /// <param name="sguid"></param>
        /// <param name="sgsid"></param>
        /// <param name="visitorInfo"></param>
        public void ParseDataToModelFromBilibiliVisitorInfoParamForZNZX(string sguid, string sgsid, string visitorInfo)
        {
            // As in the other parser, the catch-all keeps every property assigned before a failure
            // and skips the rest.
            try
            {
                SourceType = EnumBilibiliTG.EnumBilibiliTGSourceType.Chat_BilibiliZNZX;
                // Both ids are stored before the empty check, so they are kept even when
                // visitorInfo carries nothing.
                BilibiliZNZXSGUid = sguid;
                BilibiliZNZXSGSid = sgsid;
                bool isVisitorInfoIsEmpty = visitorInfo.IsEmpty();
                if (isVisitorInfoIsEmpty)
                {
                    return;
                }
                // The separator comes from QQAdvertUtil rather than '|', and positions here map to
                // different fields than in the other parser.
                string[] splitInfo = visitorInfo.Split(QQAdvertUtil.CurrentTXAdvertTGInfoSplit);
                if (splitInfo != null && splitInfo.Length > 0)
                {
                    bool visitorParamCountGreaterThan0 = splitInfo.Length > 0;
                    if (visitorParamCountGreaterThan0)
                    {
                        BilibiliIP = HttpUtility.UrlDecode(splitInfo[0]);
                        if (!string.IsNullOrEmpty(BilibiliIP) && BilibiliIP.Contains("."))
                        {
                            int index = BilibiliIP.IndexOf(".");
                            if (index > -1)
                            {
                                string ipInfo = BilibiliIP.Substring(0, index);
                                if (!string.IsNullOrEmpty(ipInfo))
                                {
                                    BilibiliIP = ipInfo;
                                }
                            }
                        }
                    }

                    bool visitorParamCountGreaterThan1 = splitInfo.Length > 1;
                    if (visitorParamCountGreaterThan1)
                    {
                        BilibiliKeyWordID = HttpUtility.UrlDecode(splitInfo[0]);
                    }

                    bool visitorParamCountGreaterThan2 = splitInfo.Length > 2;
                    if (visitorParamCountGreaterThan2)
                    {
                        // Position 2 is the bought keyword and is mirrored into ChannelBuyKey.
                        BilibiliBuyKeyWord = HttpUtility.UrlDecode(splitInfo[2]);
                        ChannelBuyKey = this.BilibiliBuyKeyWord;
                    }

                    bool visitorParamCountGreaterThan3 = splitInfo.Length > 3;
                    if (visitorParamCountGreaterThan3)
                    {
                        // Position 3 is the search keyword and is mirrored into ChannelSearchKey.
                        BilibiliQueryKeyWord = HttpUtility.UrlDecode(splitInfo[3]);
                        ChannelSearchKey = this.BilibiliQueryKeyWord;
                    }

                    bool visitorParamCountGreaterThan4 = splitInfo.Length > 4;
                    if (visitorParamCountGreaterThan4)
                    {
                        BilibiliRegion = HttpUtility.UrlDecode(splitInfo[4]);
                    }

                    bool visitorParamCountGreaterThan5 = splitInfo.Length > 5;
                    if (visitorParamCountGreaterThan5)
                    {
                        // Position 5, the ad user id, also becomes ChannelAccountId.
                        BilibiliAduserid = HttpUtility.UrlDecode(splitInfo[5]);
                        ChannelAccountId = this.BilibiliAduserid;
                    }

                    bool visitorParamCountGreaterThan6 = splitInfo.Length > 6;
                    if (visitorParamCountGreaterThan6)
                    {
                        // Position 6 is stored only in the ZNZX channel type and is not mirrored
                        // into any general channel property.
                        BilibiliZNZXChannelType = HttpUtility.UrlDecode(splitInfo[6]);
                    }

                    bool visitorParamCountGreaterThan7 = splitInfo.Length > 7;
                    if (visitorParamCountGreaterThan7)
                    {
                        // Position 7, the channel name, is copied into ChannelType, so ChannelType
                        // holds the name text rather than the value from position 6.
                        BilibiliChannelName = HttpUtility.UrlDecode(splitInfo[7]);
                        ChannelType = this.BilibiliChannelName;
                    }

                    bool visitorParamCountGreaterThan8 = splitInfo.Length > 8;
                    if (visitorParamCountGreaterThan8)
                    {
                        // Positions 8 to 11 fill the display DPI, user agent, page and referrer,
                        // each only when present. A string with nine parts stops after DPI and
                        // leaves the last three unchanged.
                        BilibiliZNZXUserDPI = HttpUtility.UrlDecode(splitInfo[8]);
                    }

                    bool visitorParamCountGreaterThan9 = splitInfo.Length > 9;
                    if (visitorParamCountGreaterThan9)
                    {
                        BilibiliZNZXUserAgent = HttpUtility.UrlDecode(splitInfo[9]);
                    }

                    bool visitorParamCountGreaterThan10 = splitInfo.Length > 10;
                    if (visitorParamCountGreaterThan10)
                    {
                        BilibiliZNZXPage = HttpUtility.UrlDecode(splitInfo[10]);
                    }

                    bool visitorParamCountGreaterThan11 = splitInfo.Length > 11;
                    if (visitorParamCountGreaterThan11)
                    {
                        BilibiliZNZXRefer = HttpUtility.UrlDecode(splitInfo[11]);
                    }
                }
            }
            catch
            {
            }
        }

    }
}
