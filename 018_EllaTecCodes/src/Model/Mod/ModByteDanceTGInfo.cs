/*
 * Turns visitor text from the ByteDance site-building channel into this model's properties. It has
 * three public parsers, one per text format. The visitor-parameter and customer-service-assignment
 * texts are split on the 0x1A control character. The wake-up text is split on '|'. Each parser
 * fills properties by position and swallows any exception, so a bad input leaves the object partly
 * filled rather than failing. Calls can be repeated: a field the input does not reach keeps its
 * earlier value, and the assignment parser deliberately gives earlier results priority in one
 * case.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 字节跳动建站
    /// </summary>
    public partial class ModByteDanceTGInfo : BaseChannelTG
    {
        public bool IsTGRobot { get; set; }
        /// <summary>机器人先对该访客说话时为 1</summary>
        public int bIsRobotVisitorFirstChat { get; set; }
        /// <summary>一分钟窗口打开时为 1</summary>
        public int IsOneMin { get; set; }
        /// <summary>一分钟窗口的开始时间</summary>
        public DateTime tOneMinTime { get; set; } = DateTime.MinValue;

        #region 建站全字段数据

        /// <summary>
        /// 原始访客参数数据（含来源信息）
        /// </summary>
        [JsonIgnore]
        public string OriginalKeShiParamData { get; set; }

        /// <summary>
        /// 建站来源类型
        /// </summary>
        public EnumByteDanceSourceType SourceType { get; set; }

        /// <summary>
        /// 建站来源名称
        /// </summary>
        public string SourceName { get; set; }

        /// <summary>
        /// 字节跳动潜客ID
        /// </summary>
        public string ByteDanceCID { get; set; }

        /// <summary>
        /// 字节跳动访客SID
        /// </summary>
        public string ByteDanceSID { get; set; }

        /// <summary>
        /// 字节跳动访客名称
        /// </summary>
        public string ByteDanceUserName { get; set; }

        /// <summary>
        /// 字节跳动访客设备信息（跳动号）
        /// </summary>
        public string ByteDanceDeviceInfo { get; set; }

        /// <summary>
        /// 字节跳动访客头像链接
        /// </summary>
        public string ByteDanceUserAvatarUrl { get; set; }

        /// <summary>
        /// 字节跳动访客性别名称
        /// </summary>
        public string ByteDanceUserGenderName { get; set; }

        /// <summary>
        /// 字节跳动访客IP地址
        /// </summary>
        public string ByteDanceUserIP { get; set; }

        /// <summary>
        /// 字节跳动访客经度
        /// </summary>
        public string ByteDanceUserLongitude { get; set; }

        /// <summary>
        /// 字节跳动访客纬度
        /// </summary>
        public string ByteDanceUserLatitude { get; set; }

        /// <summary>
        /// 字节跳动访客地区
        /// </summary>
        public string ByteDanceUserRegion { get; set; }

        /// <summary>
        /// 字节跳动访客省份
        /// </summary>
        public string ByteDanceUserProvince { get; set; }

        /// <summary>
        /// 字节跳动访客城市
        /// </summary>
        public string ByteDanceUserCity { get; set; }

        /// <summary>
        /// 字节跳动访客来访来源URL
        /// </summary>
        public string ByteDanceUserRefer { get; set; }

        /// <summary>
        /// 字节跳动访客来访来源页面标题
        /// </summary>
        public string ByteDanceUserReferPageTitle { get; set; }

        /// <summary>
        /// 字节跳动访客用户访问终端信息
        /// </summary>
        public string ByteDanceUserAgent { get; set; }

        /// <summary>
        /// 字节跳动咨询ID（潜客信息中的a_id字段）
        /// </summary>
        public string ByteDanceConsultID { get; set; }

        /// <summary>
        /// 字节跳动广告主ID
        /// </summary>
        public string ByteDanceAdvertiserID { get; set; }

        /// <summary>
        /// 字节跳动创意ID
        /// </summary>
        public string ByteDanceCreativeID { get; set; }

        /// <summary>
        /// 字节跳动广告计划ID
        /// </summary>
        public string ByteDancePlanID { get; set; }

        /// <summary>
        /// 字节跳动本次暂停收线客服名称
        /// </summary>
        public string SWTLastRecvCSName { get; set; }

        /// <summary>
        /// 字节跳动本次暂停收线客服SID
        /// </summary>
        public string SWTLastRecvSID { get; set; }

        /// <summary>
        /// 字节跳动本次暂停当前管理员CID
        /// </summary>
        public string SWTCID { get; set; }

        /// <summary>
        /// 字节跳动本次暂停当前管理员SID
        /// </summary>
        public string SWTSID { get; set; }

        /// <summary>
        /// 当前访客最近1条咨询客服分配信息-客服CID
        /// </summary>
        public string CurrentVisitorRecvCSID { get; set; }

        /// <summary>
        /// 当前访客最近1条咨询客服分配信息-客服昵称
        /// </summary>
        public string CurrentVisitorRecvCSNickName { get; set; }

        /// <summary>
        /// 当前访客最近1条咨询客服分配信息-客服头像链接
        /// </summary>
        public string CurrentVisitorRecvCSAvatarUrl { get; set; }





        /// <summary>
        /// 是否暂停收线-分配为空
        /// </summary>
        public bool CurrentVisitorRecvIsReal;
        #endregion

        #region Private
        /// <summary>
        /// 解析字节跳动KS URL访客参数
        /// </summary>
        public void ParseDataToModelFromKeShiParam(string keshiText)
        {
            // Any exception is swallowed by the empty catch below, so properties assigned before
            // the failure stay set and the caller gets no signal.
            try
            {
                // Null or empty input returns before anything is stored, so OriginalKeShiParamData
                // keeps any earlier value.
                if (string.IsNullOrEmpty(keshiText))
                {
                    return;
                }

                // 存储原始数据
                OriginalKeShiParamData = keshiText;

                // 原文分割
                string[] usrInfos = keshiText.Split(Convert.ToChar(0x1a));

                if (usrInfos == null || usrInfos.Length == 0)
                {
                    return;
                }

                //来源类型判断
                string sourceInfo = usrInfos[0];
                // Index 0 is a short source code that GetSourceType maps to the enum; an unknown
                // or empty code yields TouTiao.
                SourceType = GetSourceType(sourceInfo);

                // Every field after this is positional and guarded by a length check. Input with
                // fewer segments leaves the later properties untouched. For example, "DY0␚Shop␚c1"
                // sets SourceType to DouYin, SourceName to "Shop" and ByteDanceCID to "c1", and
                // nothing else. An empty segment still overwrites with an empty string.
                if (usrInfos.Length > 1)
                {
                    SourceName = usrInfos[1];
                }

                // 解析获得数据
                if (usrInfos.Length > 2)
                {
                    // Index positions do not follow the property declaration order. Keep this
                    // mapping in step with the sender's field order when adding or moving fields.
                    ByteDanceCID = usrInfos[2];
                }

                if (usrInfos.Length > 3)
                {
                    ByteDanceSID = usrInfos[3];
                }

                if (usrInfos.Length > 4)
                {
                    ByteDanceUserName = usrInfos[4];
                }
                if (usrInfos.Length > 5)
                {
                    ByteDanceDeviceInfo = usrInfos[5];
                }
                if (usrInfos.Length > 6)
                {
                    ByteDanceUserGenderName = usrInfos[6];
                }
                if (usrInfos.Length > 7)
                {
                    ByteDanceUserLongitude = usrInfos[7];
                }
                if (usrInfos.Length > 8)
                {
                    ByteDanceUserLatitude = usrInfos[8];
                }
                if (usrInfos.Length > 9)
                {
                    ByteDanceUserRegion = usrInfos[9];
                }
                if (usrInfos.Length > 10)
                {
                    ByteDanceUserProvince = usrInfos[10];
                }
                if (usrInfos.Length > 11)
                {
                    ByteDanceUserCity = usrInfos[11];
                }

                if (usrInfos.Length > 12)
                {
                    // The avatar URL sits at index 12, after the location fields, even though it
                    // is declared earlier.
                    ByteDanceUserAvatarUrl = usrInfos[12];
                }

                if (usrInfos.Length > 13)
                {
                    ByteDanceConsultID = usrInfos[13];
                }
                if (usrInfos.Length > 14)
                {
                    ByteDanceAdvertiserID = usrInfos[14];
                }
                if (usrInfos.Length > 15)
                {
                    ByteDanceCreativeID = usrInfos[15];
                }
                if (usrInfos.Length > 16)
                {
                    ByteDancePlanID = usrInfos[16];
                }

                if (usrInfos.Length > 17)
                {
                    // The IP segment may carry a marker followed by extra text. Only the part
                    // before the marker is kept.
                    ByteDanceUserIP = usrInfos[17];

                    // 判断IP是否已解析地理位置
                    if (!string.IsNullOrEmpty(ByteDanceUserIP) && ByteDanceUserIP.Contains("【已解析】"))
                    {
                        //ip编号分割
                        int iplocid = ByteDanceUserIP.IndexOf("【已解析】");

                        if (iplocid > -1)
                        {
                            //ip转换
                            string realip = ByteDanceUserIP.Substring(0, iplocid);

                            if (!string.IsNullOrEmpty(realip))
                            {
                                ByteDanceUserIP = realip;
                            }
                        }
                    }
                }

                if (usrInfos.Length > 18)
                {
                    // Indexes 18 and 19 hold the paused-reception service name and SID. Indexes 23
                    // and 24 hold the admin CID and SID, with the refer and agent fields placed
                    // between them.
                    SWTLastRecvCSName = usrInfos[18];
                }
                if (usrInfos.Length > 19)
                {
                    SWTLastRecvSID = usrInfos[19];
                }
                if (usrInfos.Length > 20)
                {
                    ByteDanceUserReferPageTitle = usrInfos[20];
                }
                if (usrInfos.Length > 21)
                {
                    ByteDanceUserRefer = usrInfos[21];
                }
                if (usrInfos.Length > 22)
                {
                    ByteDanceUserAgent = usrInfos[22];
                }

                if (usrInfos.Length > 23)
                {
                    SWTCID = usrInfos[23];
                }

                if (usrInfos.Length > 24)
                {
                    SWTSID = usrInfos[24];
                }


            }
            catch
            {
            }
        }


        /// <summary>
        /// 解析字节跳动客服分配参数
        /// </summary>
        public void ParseDataToModelFromFenPeiCSParam(string dataText)
        {
            // The empty catch means a failure leaves the CurrentVisitor fields as they were, or
            // half-updated.
            try
            {
                if (string.IsNullOrEmpty(dataText))
                {
                    return;
                }
                // 原文分割
                string[] usrInfos = dataText.Split(Convert.ToChar(0x1a));

                if (usrInfos == null || usrInfos.Length == 0)
                {
                    return;
                }

                //分配类型
                string recvType = string.Empty;
                if (usrInfos.Length > 0)
                {
                    // All four assignment segments are URL-decoded, unlike the visitor-parameter
                    // segments, which are stored as given.
                    recvType = HttpUtility.UrlDecode(usrInfos[0]);
                }
                // Turns a null decode result into "", so the real-versus-other test below only has
                // to compare against "".
                if (string.IsNullOrEmpty(recvType))
                {
                    recvType = "";
                }

                //客服CID
                string csCID = string.Empty;
                if (usrInfos.Length > 1)
                {
                    csCID = HttpUtility.UrlDecode(usrInfos[1]);
                }

                //客服昵称
                string csNickName = string.Empty;
                if (usrInfos.Length > 2)
                {
                    csNickName = HttpUtility.UrlDecode(usrInfos[2]);
                }

                string csAvatarImageUrl = string.Empty;
                if (usrInfos.Length > 3)
                {
                    csAvatarImageUrl = HttpUtility.UrlDecode(usrInfos[3]);
                }

                //根据分配类型判断是否为正式访客客服分配
                if (recvType == "")
                {
                    CurrentVisitorRecvIsReal = true;

                    if (!string.IsNullOrEmpty(csCID))
                    {
                        CurrentVisitorRecvCSID = csCID;
                        CurrentVisitorRecvCSNickName = csNickName;
                        CurrentVisitorRecvCSAvatarUrl = csAvatarImageUrl;
                    }
                }
                else
                {
                    // A non-empty type counts as not real. It fills the service fields only when
                    // no CID is stored yet. So after a real assignment, a later non-real one
                    // cannot replace the service info. Before any real assignment, the first
                    // non-real one fills it.
                    CurrentVisitorRecvIsReal = false;

                    if (string.IsNullOrEmpty(CurrentVisitorRecvCSID))
                    {
                        // All three values are copied together so that the CID, nickname and
                        // avatar always describe the same assignment.
                        CurrentVisitorRecvCSID = csCID;
                        CurrentVisitorRecvCSNickName = csNickName;
                        CurrentVisitorRecvCSAvatarUrl = csAvatarImageUrl;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 解析字节跳动唤醒参数
        /// </summary>
        public string ParseDataToModelFromAwakeParam(string dataText)
        {
            // Returns the decoded fourth segment as the expiry text. It returns an empty string on
            // empty input, on a short input or on any exception. Fields set before an exception
            // stay set.
            try
            {
                if (string.IsNullOrEmpty(dataText))
                {
                    return string.Empty;
                }

                // This format uses '|' rather than the 0x1A separator used by the other two
                // parsers.
                string[] usrInfos = dataText.Split('|');

                //唤醒标识
                if (usrInfos != null && usrInfos.Length > 0)
                {
                    // The flag is kept to 0 or 1. Any other converted value, such as 2 or -1, is
                    // forced to 0.
                    AwakeFlag = CheckDataUtil.Check_Int(usrInfos[0]);
                    if (AwakeFlag != 0 && AwakeFlag != 1)
                    {
                        AwakeFlag = 0;
                    }
                }

                //重新访问间隔时间
                if (usrInfos != null && usrInfos.Length > 1)
                {
                    // The second and third segments are converted with CheckDataUtil and stored
                    // directly, with no range check here.
                    ReVisitIntervalTime = CheckDataUtil.Check_Int(usrInfos[1]);
                }

                //最近1次【唤醒时间】
                if (usrInfos != null && usrInfos.Length > 2)
                {
                    // The third segment is stored in AwakeExpiration.
                    AwakeExpiration = CheckDataUtil.Check_DateTime(usrInfos[2]);
                }

                //唤醒过期时间
                string strExpireTime = string.Empty;
                if (usrInfos != null && usrInfos.Length > 3)
                {
                    // The expiry segment is only URL-decoded and returned, not stored, so the
                    // caller must keep or convert it.
                    strExpireTime = usrInfos[3];
                    strExpireTime = HttpUtility.UrlDecode(strExpireTime);
                }

                return strExpireTime;
            }
            catch
            {
                return string.Empty;
            }

        }


        /// <summary>
        /// 解析信息源
        /// </summary>
        private EnumByteDanceSourceType GetSourceType(string sourceInfo)
        {
            // TouTiao is the default for empty input, an unknown code and exceptions, so an
            // unrecognised source is indistinguishable from a real TouTiao code.
            EnumByteDanceSourceType resultType = EnumByteDanceSourceType.TouTiao;
            try
            {
                if (string.IsNullOrEmpty(sourceInfo))
                {
                    return resultType;
                }

                string sourceText = sourceInfo;

                // Codes are matched exactly and case-sensitively, with no trimming. "dy0" or "DY0
                // " falls back to TouTiao.
                if (sourceText == "TT0")
                {
                    //头条
                    resultType = EnumByteDanceSourceType.TouTiao;
                }

                // The checks are separate ifs rather than else-if. Because the codes are distinct,
                // at most one can match, and the last match would win if two ever overlapped.
                if (sourceText == "HS0")
                {
                    //火山
                    resultType = EnumByteDanceSourceType.HuoShan;
                }

                if (sourceText == "XG0")
                {
                    //西瓜
                    resultType = EnumByteDanceSourceType.XiGua;
                }

                if (sourceText == "DY0")
                {
                    //抖音
                    resultType = EnumByteDanceSourceType.DouYin;
                }

                // "VUP" is the only code mapped to NotRecognize. It is not the fallback for
                // unknown codes.
                if (sourceText == "VUP")
                {
                    //智能客服唤醒消息
                    resultType = EnumByteDanceSourceType.NotRecognize;
                }

            }
            catch
            {
                return EnumByteDanceSourceType.TouTiao;
            }

            return resultType;
        }
        #endregion
    }
}
