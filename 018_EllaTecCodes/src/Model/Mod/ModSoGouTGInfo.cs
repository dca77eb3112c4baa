/*
 * Holds the tracking values attached to a chat visitor and fills them from one delimited string,
 * with one parser for each chat source. The parameterless constructor sets every string field to
 * empty, the source type to Chat_Swt, all flags to false and the dictionary to an empty one, so a
 * parser that stops early still leaves readable defaults. Each parser first stamps SourceType,
 * then splits its input and copies fields by position, URL-decoding each one. A position past the
 * end of the split array leaves its field untouched. Both parsers swallow every exception, so a
 * failure partway keeps whatever fields were already assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 搜狗推广


    /// SoGouQueryKeyWord|搜索词

    /// SoGouBuyKeyWord|购买词

    /// SoGouChannelName|渠道名字

    /// SoGouAduserid|计划ID

    /// SoGouRegion|区域

    /// SoGouKeyWordID|关键词ID

    /// SoGouIP|客户IP

    /// SoGou_P|来路

    /// SoGou_VID|客户UID

    /// SoGou_XRKID|访客ID

    /// 对整个sogou字符串进行URL解码

    /// and进行分隔得到最终的数据
    /// </summary>
    public class ModSoGouTGInfo
    {
        #region 属性


        /// <summary>
        /// 数据来源
        /// </summary>
        public EnumSoGouTG.EnumSoGouTGSourceType SourceType { get; set; }


        /// <summary>
        /// 是否是搜狗推广来源
        /// </summary>
        public bool IsSoGouTGVisitor { get; set; }


        /// <summary>
        /// 搜索词
        /// </summary>
        public string SoGouQueryKeyWord { get; set; }


        /// <summary>
        /// 购买词
        /// </summary>
        public string SoGouBuyKeyWord { get; set; }


        /// <summary>
        /// 计划id
        /// </summary>
        public string SoGouAduserid { get; set; }


        /// <summary>
        /// 区域
        /// </summary>
        public string SoGouRegion { get; set; }


        /// <summary>
        /// 关键词id
        /// </summary>
        public string SoGouKeyWordID { get; set; }


        /// <summary>
        /// 客户ip
        /// </summary>
        public string SoGouIP { get; set; }


        /// <summary>
        /// 渠道名字
        /// </summary>
        public string SoGouChannelName { get; set; }


        /// <summary>
        /// 搜狗推广链接来源
        /// </summary>
        public string SoGou_P { get; set; }


        /// <summary>
        /// 客户id
        /// </summary>
        public string SoGou_VID { get; set; }


        /// <summary>
        /// 访客id
        /// </summary>
        public string SoGou_XRKID { get; set; }

        /// <summary>
        /// 操作指令
        /// </summary>
        public string SoGouInstruction { get; set; }


        /// <summary>
        /// 是否存在搜索词/购买词
        /// </summary>
        public bool IsUseSoGouKeyWordFlag { get; set; }


        /// <summary>
        /// 是否已经经过了自动回复

        /// 当一个新客户咨询时区分这个客户是否已经由客户接应，如果用了自动回复，则后续的信息不做处理

        /// 到转内勤信息时，再将信息清空
        /// </summary>
        public bool IsHasDealKeyWordAutoReply { get; set; }

        /// <summary>
        /// UTF8里-pAndWordInfo对应的内容
        /// </summary>
        public Dictionary<string, string> DicPAndWordInfo { get; set; }


        #region 智能咨询师soGou结构附加值

        /// <summary>
        /// 搜狗关键词guid
        /// </summary>
        public string SoGouZNZXSGUid { get; set; }

        /// <summary>
        /// 搜狗关键词guid
        /// </summary>
        public string SoGouZNZXSGSid { get; set; }




        /// <summary>
        /// 渠道类型
        /// </summary>
        public string SoGouZNZXChannelType { get; set; }

        /// <summary>
        /// 用户分辨率
        /// </summary>
        public string SoGouZNZXUserDPI { get; set; }

        /// <summary>
        /// 客户端
        /// </summary>
        public string SoGouZNZXUserAgent { get; set; }

        /// <summary>
        /// 落地页
        /// </summary>
        public string SoGouZNZXPage { get; set; }

        /// <summary>
        /// 客户来源
        /// </summary>
        public string SoGouZNZXRefer { get; set; }
        #endregion
        #endregion

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public ModSoGouTGInfo()
        {
            // Empty rather than null, so callers can read or concatenate any field without null
            // checks, even when a parser gets a short string or returns early.
            SoGouQueryKeyWord = string.Empty;
            SoGouBuyKeyWord = string.Empty;
            SoGouAduserid = string.Empty;
            SoGouRegion = string.Empty;
            SoGouKeyWordID = string.Empty;
            SoGouIP = string.Empty;
            SoGouChannelName = string.Empty;
            SoGou_P = string.Empty;
            SoGou_VID = string.Empty;
            SoGou_XRKID = string.Empty;
            SoGouInstruction = string.Empty;
            SoGouZNZXSGUid = string.Empty;
            SoGouZNZXSGSid = string.Empty;
            SoGouZNZXChannelType = string.Empty;
            SoGouZNZXUserDPI = string.Empty;
            SoGouZNZXUserAgent = string.Empty;
            SoGouZNZXPage = string.Empty;
            SoGouZNZXRefer = string.Empty;

            // This default matches the SWT parser; the ZNZX parser overwrites it with its own
            // source type.
            SourceType = EnumSoGouTG.EnumSoGouTGSourceType.Chat_Swt;
            IsSoGouTGVisitor = false;
            IsUseSoGouKeyWordFlag = false;
            IsHasDealKeyWordAutoReply = false;
            // Starts empty and is only replaced when the SWT input has a thirteenth segment.
            DicPAndWordInfo = new Dictionary<string, string>();
        }

        /// <summary>
        /// 根据SWT的访客来源参数解析数据
        /// </summary>
        /// <param name="visitorInfo">客服通SWT中的访客的来源的传递参数


        /// SoGouQueryKeyWord|搜索词

        /// SoGouBuyKeyWord|购买词

        /// SoGouChannelName|渠道名字

        /// SoGouAduserid|计划ID

        /// SoGouRegion|区域

        /// SoGouKeyWordID|关键词ID

        /// SoGouIP|客户IP

        /// SoGou_P|来路

        /// SoGou_VID|客户UID

        /// SoGou_XRKID|访客ID

        /// 对整个sogou字符串进行URL解码

        /// and进行分隔得到最终的数据
        /// </param>
        public void ParseDataToModelFromSoGouVisitorInfoParamForSWT(string visitorInfo)
        {
            // The whole parse is wrapped so malformed input never throws to the caller; fields
            // assigned before an exception keep their new values.
            try
            {
                // Set before the empty check, so even empty input marks the model as coming from
                // SWT.
                SourceType = EnumSoGouTG.EnumSoGouTGSourceType.Chat_Swt;

                // On empty input every other field keeps its current value, which on a fresh
                // object is the constructor default.
                if (visitorInfo.IsEmpty())
                {
                    return;
                }

                // Segments are positional: index 0 is never read, index 1 only decides the visitor
                // flag, and indexes 2 to 11 fill the query word, buy word, channel name, plan id,
                // region, keyword id, IP, source, client id and visitor id in that order.
                string[] strArrInfo = visitorInfo.Split('|');

                // Fields are not cleared first, so reusing one object keeps earlier values
                // wherever the new string has fewer segments.
                if (strArrInfo != null && strArrInfo.Length > 0)
                {
                    if (strArrInfo.Length > 1)
                    {
                        // Any non-empty second segment marks the visitor, and its content is not
                        // stored. For example, "x|1|k%20w" splits into three parts, sets
                        // IsSoGouTGVisitor to true and decodes "k w" into SoGouQueryKeyWord, while
                        // the later fields stay empty.
                        IsSoGouTGVisitor = strArrInfo[1].IsNotEmpty();
                    }

                    if (strArrInfo.Length > 2)
                    {
                        // Decoding happens after splitting, so an encoded separator (%7C) inside a
                        // value stays part of that value instead of creating a new segment.
                        SoGouQueryKeyWord = System.Web.HttpUtility.UrlDecode(strArrInfo[2]);
                    }

                    if (strArrInfo.Length > 3)
                    {
                        SoGouBuyKeyWord = System.Web.HttpUtility.UrlDecode(strArrInfo[3]);
                    }

                    if (strArrInfo.Length > 4)
                    {
                        SoGouChannelName = System.Web.HttpUtility.UrlDecode(strArrInfo[4]);
                    }

                    if (strArrInfo.Length > 5)
                    {
                        SoGouAduserid = System.Web.HttpUtility.UrlDecode(strArrInfo[5]);
                    }

                    if (strArrInfo.Length > 6)
                    {
                        SoGouRegion = System.Web.HttpUtility.UrlDecode(strArrInfo[6]);
                    }

                    if (strArrInfo.Length > 7)
                    {
                        SoGouKeyWordID = System.Web.HttpUtility.UrlDecode(strArrInfo[7]);
                    }

                    if (strArrInfo.Length > 8)
                    {
                        SoGouIP = System.Web.HttpUtility.UrlDecode(strArrInfo[8]);
                    }

                    if (strArrInfo.Length > 9)
                    {
                        SoGou_P = System.Web.HttpUtility.UrlDecode(strArrInfo[9]);
                    }

                    if (strArrInfo.Length > 10)
                    {
                        SoGou_VID = System.Web.HttpUtility.UrlDecode(strArrInfo[10]);
                    }

                    if (strArrInfo.Length > 11)
                    {
                        SoGou_XRKID = System.Web.HttpUtility.UrlDecode(strArrInfo[11]);
                    }

                    // 判断是否有更多信息
                    if (strArrInfo.Length > 12)
                    {
                        // A separate try, so invalid JSON in this segment leaves the dictionary as
                        // it was without being treated differently from any other failure.
                        try
                        {
                            // This segment is given to the JSON reader as is, without URL
                            // decoding, and has to be an object whose values are strings.
                            string temp = strArrInfo[12];

                            if (!string.IsNullOrEmpty(temp))
                            {
                                DicPAndWordInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(temp);
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }

        }




        /// <summary>
        /// Parses the visitor string sent by the ZNZX chat source, whose field order differs from
        /// the SWT layout.
        /// </summary>
        public void ParseDataToModelFromSoGouVisitorInfoParamForZNZX(string sguid, string sgsid, string visitorInfo)
        {

            try
            {
                // The source type and the two ids are stored before the empty check, so they are
                // kept even when visitorInfo is empty.
                SourceType = EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX;

                SoGouZNZXSGUid = sguid;
                SoGouZNZXSGSid = sgsid;

                bool flag1 = visitorInfo.IsEmpty();
                if (flag1)
                {
                    return;
                }

                // The separator comes from SoGouTGManage rather than a literal character, so this
                // layout may use a different delimiter than the SWT one.
                string[] strArrInfo = visitorInfo.Split(EllaTec.Codes.Common.SoGouTGManage.CurrentSoGouTGInfoSplit);
                if (strArrInfo != null && strArrInfo.Length != 0)
                {

                    if (strArrInfo.Length > 0)
                    {
                        // Segment 0 carries the client IP, possibly followed by the text "ip" and
                        // more content; only the part before the first "ip" is kept.
                        SoGouIP = HttpUtility.UrlDecode(strArrInfo[0]);
                        //处理获取ip
                        bool flag2 = !string.IsNullOrEmpty(SoGouIP) && SoGouIP.Contains("ip");
                        if (flag2)
                        {
                            int index = SoGouIP.IndexOf("ip");//客户IP
                            if (index > -1)
                            {
                                string ipaddress = SoGouIP.Substring(0, index);
                                bool flag3 = !string.IsNullOrEmpty(ipaddress);
                                if (flag3)
                                {
                                    SoGouIP = ipaddress;
                                }
                            }
                        }
                    }
                    if (strArrInfo.Length > 1) SoGouKeyWordID = HttpUtility.UrlDecode(strArrInfo[0]);
                    // Indexes 2 to 11 map in ZNZX order: buy word, query word, region, plan id,
                    // channel type, channel name, screen resolution, user agent, landing page and
                    // referrer.
                    if (strArrInfo.Length > 2) SoGouBuyKeyWord = HttpUtility.UrlDecode(strArrInfo[2]);
                    if (strArrInfo.Length > 3) SoGouQueryKeyWord = HttpUtility.UrlDecode(strArrInfo[3]);
                    if (strArrInfo.Length > 4) SoGouRegion = HttpUtility.UrlDecode(strArrInfo[4]);
                    if (strArrInfo.Length > 5) SoGouAduserid = HttpUtility.UrlDecode(strArrInfo[5]);
                    if (strArrInfo.Length > 6) SoGouZNZXChannelType = HttpUtility.UrlDecode(strArrInfo[6]);
                    if (strArrInfo.Length > 7) SoGouChannelName = HttpUtility.UrlDecode(strArrInfo[7]);
                    if (strArrInfo.Length > 8) SoGouZNZXUserDPI = HttpUtility.UrlDecode(strArrInfo[8]);
                    if (strArrInfo.Length > 9) SoGouZNZXUserAgent = HttpUtility.UrlDecode(strArrInfo[9]);
                    if (strArrInfo.Length > 10) SoGouZNZXPage = HttpUtility.UrlDecode(strArrInfo[10]);
                    if (strArrInfo.Length > 11) SoGouZNZXRefer = HttpUtility.UrlDecode(strArrInfo[11]);

                    // When no channel name arrived, from a short input or an empty segment 7, it
                    // is derived from the channel type read at index 6. That channel type is
                    // itself empty when the input had fewer than seven segments.
                    if (string.IsNullOrEmpty(SoGouChannelName))
                    {
                        SoGouChannelName = EllaTec.Codes.Common.SoGouTGManage.GetChannelNameByChannelType(SoGouZNZXChannelType);
                    }
                }
            }
            catch { }
        }
    }
}
