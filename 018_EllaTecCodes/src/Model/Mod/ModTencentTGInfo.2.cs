/*
 * Fills a Tencent promotion tracking model from a delimited visitor-info string, in one of two
 * layouts. The SWT parser splits on '|', assigns fields by position and URL-decodes each one, then
 * reads a JSON dictionary from the thirteenth slot. The ZNZX parser stores two session ids, splits
 * on a separator held by QQAdvertUtil, and also copies several values into the Channel*
 * properties. Each parser first records in SourceType which layout it handled, then sets only the
 * fields whose slots exist, so missing trailing slots leave earlier values untouched. Any
 * exception is swallowed, keeping whatever was assigned before it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModTencentTGInfo: BaseChannelTG
    {
        /// <summary>
        /// Set by whichever parse method ran, Chat_Swt or Chat_TencentZNZX, so callers can tell
        /// which layout filled the other fields.
        /// </summary>
        public Enum.EnumTencentTG.EnumTencentTGSourceType SourceType { get; set; }

        /// <summary>
        /// 是否是腾讯推广 访客是否来自腾讯访客true,false 1代表true,0代表false
        /// </summary>
        public bool IsTencentTGVisitor { get; set; }

        /// <summary>
        /// 搜索推广关键词
        /// </summary>
        public string TencentQueryKeyWord { get; set; }

        /// <summary>
        /// 通投推广关键词
        /// </summary>
        public string TencentBuyKeyWord { get; set; }

        /// <summary>
        /// 广告计划id 为腾讯推广结果页中的广告id
        /// </summary>
        public string TencentAduserid { get; set; }

        /// <summary>
        /// 推广地域
        /// </summary>
        public string TencentRegion { get; set; }

        /// <summary>
        /// 关键词ID 腾讯推广后台中的关键词ID
        /// </summary>
        public string TencentKeyWordID { get; set; }

        /// <summary>
        /// 访客IP
        /// </summary>
        public string TencentIP { get; set; }

        /// <summary>
        /// 推广渠道名称
        /// </summary>
        public string TencentChannelName { get; set; }

        /// <summary>
        /// 广告资源位 独立域名使用的字段
        /// </summary>
        public string Tencent_P { get; set; }

        /// <summary>
        /// 广告唯一标识 独立域名使用的字段
        /// </summary>
        public string Tencent_VID { get; set; }

        /// <summary>
        /// 关键词唯一标识 独立域名使用的字段
        /// </summary>
        public string Tencent_XRKID { get; set; }

        /// <summary>
        /// 指令
        /// </summary>
        public string TencentInstruction { get; set; }

        /// <summary>
        /// 使用腾讯投放关键词
        /// </summary>
        public bool IsUseTencentKeyWordFlag { get; set; }

        /// <summary>
        /// 已经设置关键词自动回复
        /// </summary>
        public bool IsHasDealKeyWordAutoReply { get; set; }

        /// <summary>
        /// 腾讯广告关键词前缀和渠道信息
        /// </summary>
        public Dictionary<string, string> DicPAndWordInfo { get; set; }

        /// <summary>
        /// 腾讯智能咨询标向uid
        /// </summary>
        public string TencentZNZXSGUid { get; set; }

        /// <summary>
        /// 腾讯智能咨询标向sid
        /// </summary>
        public string TencentZNZXSGSid { get; set; }

        /// <summary>
        /// 腾讯推广类型
        /// </summary>
        public string TencentZNZXChannelType { get; set; }

        /// <summary>
        /// 腾讯智能咨询设备信息
        /// </summary>
        public string TencentZNZXUserDPI { get; set; }

        /// <summary>
        /// 腾讯智能咨询Agent
        /// </summary>
        public string TencentZNZXUserAgent { get; set; }


        /// <summary>
        /// 腾讯智能咨询访问页面
        /// </summary>
        public string TencentZNZXPage { get; set; }

        /// <summary>
        /// 腾讯智能咨询来源路径
        /// </summary>
        public string TencentZNZXRefer { get; set; }

        /// <summary>
        /// 是否开启腾讯广链
        /// </summary>

        


        #region  解析URL

        public void ParseDataToModelFromTencentVisitorInfoParamForSWT(string visitorInfo)
        {
            // Every exception inside is swallowed, so the method never reports a parse failure,
            // and fields assigned before the failure keep their new values.
            try
            {
                // SourceType is assigned before the empty check, so even an empty visitorInfo
                // marks the model as SWT-sourced while all other fields stay as they were.
                SourceType = Enum.EnumTencentTG.EnumTencentTGSourceType.Chat_Swt;
                if (visitorInfo.IsEmpty())
                {
                    return;
                }

                // Positions are fixed: slot 0 is never read, slot 1 is a flag, slots 2 to 11 are
                // URL-encoded text and slot 12 is JSON. For example "x|1|a%20b" splits into three
                // items, so only IsTencentTGVisitor (true) and TencentQueryKeyWord ("a b") are
                // set.
                var itemArr = visitorInfo.Split('|');
                if (itemArr != null && itemArr.Length > 0)
                {
                    if (itemArr.Length > 1)
                    {
                        // True whenever slot 1 holds any text that IsNotEmpty accepts, and false
                        // only for a blank slot; the value's content is not checked further.
                        IsTencentTGVisitor = itemArr[1].IsNotEmpty();
                    }

                    if (itemArr.Length > 2)
                    {
                        TencentQueryKeyWord = HttpUtility.UrlDecode(itemArr[2]);
                    }

                    if (itemArr.Length > 3)
                    {
                        TencentBuyKeyWord = HttpUtility.UrlDecode(itemArr[3]);
                    }

                    if (itemArr.Length > 4)
                    {
                        TencentChannelName = HttpUtility.UrlDecode(itemArr[4]);
                    }

                    if (itemArr.Length > 5)
                    {
                        TencentAduserid = HttpUtility.UrlDecode(itemArr[5]);
                    }

                    if (itemArr.Length > 6)
                    {
                        TencentRegion = HttpUtility.UrlDecode(itemArr[6]);
                    }

                    if (itemArr.Length > 7)
                    {
                        TencentKeyWordID = HttpUtility.UrlDecode(itemArr[7]);
                    }

                    if (itemArr.Length > 8)
                    {
                        TencentIP = HttpUtility.UrlDecode(itemArr[8]);
                    }

                    if (itemArr.Length > 9)
                    {
                        Tencent_P = HttpUtility.UrlDecode(itemArr[9]);
                    }

                    if (itemArr.Length > 10)
                    {
                        Tencent_VID = HttpUtility.UrlDecode(itemArr[10]);
                    }

                    if (itemArr.Length > 11)
                    {
                        Tencent_XRKID = HttpUtility.UrlDecode(itemArr[11]);
                    }

                    if (itemArr.Length > 12)
                    {
                        // The inner catch confines JSON errors to this step: malformed JSON leaves
                        // DicPAndWordInfo unchanged while the fields from slots 1 to 11 stay set.
                        try
                        {
                            // This slot is not URL-decoded, so the JSON must arrive as raw text.
                            // Because '|' is the separator, JSON containing '|' would be cut into
                            // further slots and fail to parse, and any slots beyond 12 are
                            // ignored.
                            var jsonStr = itemArr[12];
                            if (!string.IsNullOrEmpty(jsonStr))
                            {
                                DicPAndWordInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonStr);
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
        /// sguid and sgsid are stored as given before visitorInfo is examined, so they are kept
        /// even when visitorInfo is empty or parsing fails partway.
        /// </summary>
        public void ParseDataToModelFromTencentVisitorInfoParamForZNZX(string sguid, string sgsid, string visitorInfo)
        {
            try
            {
                SourceType = Enum.EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX;
                TencentZNZXSGUid = sguid;
                TencentZNZXSGSid = sgsid;
                if (!visitorInfo.IsEmpty())
                {
                    // The separator comes from QQAdvertUtil and must match the one used to build
                    // the string. Slot 1 is never read, and the other slots up to 11 map to the
                    // fields below.
                    var itemArr = visitorInfo.Split(Common.QQAdvertUtil.CurrentTXAdvertTGInfoSplit);
                    if (itemArr != null && itemArr.Length != 0)
                    {
                        // Slot 0 is the IP. After decoding it is cut at the first '.', keeping
                        // only the text before it unless that text is empty: "ab.cd" becomes "ab",
                        // while ".cd" stays ".cd". Because Contains was checked first, ipIndex is
                        // never -1 here.
                        TencentIP = HttpUtility.UrlDecode(itemArr[0]);
                        //网友的一个bug 要截取第一个.
                        if (!string.IsNullOrEmpty(TencentIP) && TencentIP.Contains("."))
                        {
                            var ipIndex = TencentIP.IndexOf(".");
                            var ipConvert = ipIndex > -1;
                            if (ipConvert)
                            {
                                var ipValue = TencentIP.Substring(0, ipIndex);
                                if (!string.IsNullOrEmpty(ipValue))
                                {
                                    TencentIP = ipValue;
                                }
                            }
                        }

                        if (itemArr.Length > 1)
                        {
                            TencentKeyWordID = HttpUtility.UrlDecode(itemArr[0]);
                        }
                        if (itemArr.Length > 2)
                        {
                            TencentBuyKeyWord = HttpUtility.UrlDecode(itemArr[2]);

                            // This assignment and the later ChannelSearchKey, ChannelAccountId and
                            // ChannelType ones copy the decoded Tencent value into the
                            // channel-level properties. The SWT parser does not set these
                            // properties.
                            ChannelBuyKey = TencentBuyKeyWord;
                        }
                        if (itemArr.Length > 3)
                        {
                            TencentQueryKeyWord = HttpUtility.UrlDecode(itemArr[3]);

                            ChannelSearchKey = TencentQueryKeyWord;
                        }
                        if (itemArr.Length > 4)
                        {
                            TencentRegion = HttpUtility.UrlDecode(itemArr[4]);
                        }
                        if (itemArr.Length > 5)
                        {
                            TencentAduserid = HttpUtility.UrlDecode(itemArr[5]);

                            ChannelAccountId = TencentAduserid;
                        }
                        if (itemArr.Length > 6)
                        {
                            // Slots 6 and 8 to 11 fill ZNZX-only properties that the SWT layout
                            // never sets. In turn, Tencent_P, Tencent_VID, Tencent_XRKID and
                            // DicPAndWordInfo are never set by this method.
                            TencentZNZXChannelType = HttpUtility.UrlDecode(itemArr[6]);
                        }
                        if (itemArr.Length > 7)
                        {
                            TencentChannelName = HttpUtility.UrlDecode(itemArr[7]);

                            ChannelType = TencentChannelName;
                        }
                        if (itemArr.Length > 8)
                        {
                            TencentZNZXUserDPI = HttpUtility.UrlDecode(itemArr[8]);
                        }
                        if (itemArr.Length > 9)
                        {
                            TencentZNZXUserAgent = HttpUtility.UrlDecode(itemArr[9]);
                        }
                        if (itemArr.Length > 10)
                        {
                            TencentZNZXPage = HttpUtility.UrlDecode(itemArr[10]);
                        }

                        if (itemArr.Length > 11)
                        {
                            // Slot 11 is the last one read, so any further slots in visitorInfo
                            // are ignored.
                            TencentZNZXRefer = HttpUtility.UrlDecode(itemArr[11]);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
