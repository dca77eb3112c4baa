using System;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 百度推广model
    /// </summary>
    public partial class ModBaiDuTuiGuangInfo : BaseChannelTG
    {
        /// <summary>
        /// Put in front of the URL-encoded raw string to build PeldetraNotice in
        /// SetBaiduTGCharString.
        /// </summary>
        private const string PeldetraNoticePrefix = "XSTNOTICE_PREFIX";

        private const string DefaultFlagValue = "DEFAULT_FLAG";

        private const string SupportInviteValue = "SUPPORT_INVITE";



        /// <summary>
        /// 访客地区
        /// </summary>
        public string Location { get; private set; }

        /// <summary>
        /// 访客来源
        /// </summary>
        public string Peldetra { get; internal set; }

        /// <summary>
        /// 站内访问身份ID
        /// </summary>
        public string InSiteVisitID { get; set; }

        /// <summary>
        /// 是否能邀请
        /// </summary>
        public bool IsBaiduSupportInvite { get; set; }

        /// <summary>
        /// Only SetBaiduTGCharString fills this, with the prefixed encoded raw string;
        /// AwakenTheBaiduFlag empties it, and PeldetraGetMlqVisitorCharString leaves it alone.
        /// </summary>
        public string PeldetraNotice
        {
            get;
            set;
        }

        /// <summary>
        /// 访客来源类型
        /// </summary>
        public EnumBdtgSourceType SourceType { get; private set; }

        /// <summary>
        /// 百度推广说明字符串
        /// </summary>
        public string BaiduInstruction { get; set; }

        /// <summary>
        /// 百度账户
        /// </summary>
        public string BaiduUID { get; set; }



        /// <summary>
        /// 是否使用搜索关键词标记
        /// </summary>       
        public bool IsUseBaiduKeyWordFlag { get; set; }

        /// <summary>
        /// 是否已经处理关键词对应的自动回复
        /// </summary>        
        public bool IsHasDealKeyWordAutoReply{get;set;}

        /// <summary>
        /// 搜索关键词和对应欢迎语留言相关
        /// </summary>        
        public Dictionary<string, string> DicPeldetraAndWordInfo { get; set; }

        /// <summary>
        /// 广告账户ID
        /// </summary>
        public string AdUserID { get; set; }
        /// <summary>
        /// 渠道参数Uid
        /// </summary>
        public string QuDaoUid { get; set; }
        /// <summary>
        /// 渠道参数Sid
        /// </summary>
        public string QuDaoSid { get; set; }
        /// <summary>
        /// 整个sid的列表
        /// </summary>
        public string QuDaoSidList { get; set; }
        /// <summary>
        /// 渠道参数Qudaochatvmsginfo
        /// </summary>
        public string qudaochatvmsginfo { get; set; }
        /// <summary>
        /// 从百度推广信息串转换成实体
        /// </summary>
        /// <param name="strBaiduInfo"></param>
        internal void SetBaiduTGCharString(string strBaiduInfo)
        {
            try
            {
                // Fields are positional. Split always returns at least one element, and every
                // later index is guarded by a length check, so a field that is absent leaves its
                // property at the value from any earlier call. A null strBaiduInfo throws here and
                // is only logged.
                string[] arrBaiduInfo = strBaiduInfo.Split(new char[] { '\u001a' });
                SourceType = GetSwtSourceType(arrBaiduInfo);
                if (arrBaiduInfo.Length > 1)
                {
                    Peldetra = arrBaiduInfo[1];
                }
                if (arrBaiduInfo.Length > 4)
                {
                    //访客地区
                    Location = HttpUtility.UrlDecode(arrBaiduInfo[4]);
                }
                if (arrBaiduInfo.Length > 5)
                {
                    //广告账户ID
                    AdUserID = arrBaiduInfo[5];
                    // Keeps the inherited channel account in step with AdUserID.
                    ChannelAccountId = AdUserID;
                }
                if (arrBaiduInfo.Length > 9)
                {
                    // A repeat parse keeps an existing AwakeFlag of 1 only when
                    // PeldetraManager.moreVisitCanAwakeType is 1; otherwise field 9 overwrites it.
                    // Non-numeric text goes through BelnoRix.ToInt.
                    if (AwakeFlag != 1 || PeldetraManager.moreVisitCanAwakeType != 1)
                    {
                        AwakeFlag = BelnoRix.ToInt(arrBaiduInfo[9]);
                    }
                }
                if (arrBaiduInfo.Length > 13)
                {
                    ChannelType = arrBaiduInfo[13];
                }
                if (arrBaiduInfo.Length > 14)
                {
                    InSiteVisitID = arrBaiduInfo[14];
                }
                if (arrBaiduInfo.Length > 15)
                {
                    IsBaiduSupportInvite = arrBaiduInfo[15] == SupportInviteValue;
                }
                // With moreVisitDealBaiduTGInfoType set to 1, the NingMengAiMei pair is taken only
                // while IsBaiduNingMengAiMei is still empty. Because the fallback is non-empty,
                // later parses change neither field unless field 21 itself was an empty string.
                // With any other setting, each parse overwrites both.
                if (PeldetraManager.moreVisitDealBaiduTGInfoType == 1)
                {
                    if (string.IsNullOrEmpty(IsBaiduNingMengAiMei))
                    {
                        //是否为百度宁盟艾美化广告账户
                        if (arrBaiduInfo.Length > 21)
                        {
                            IsBaiduNingMengAiMei = arrBaiduInfo[21];
                        }
                        else
                        {
                            IsBaiduNingMengAiMei = DefaultFlagValue;
                        }
                        //百度宁盟艾美化广告源
                        if (arrBaiduInfo.Length > 22)
                        {
                            BaiduNingMengAiMeiSourceType = arrBaiduInfo[22];
                        }
                        else
                        {
                            BaiduNingMengAiMeiSourceType = DefaultFlagValue;
                        }
                    }
                }
                else
                {
                    //是否为百度宁盟艾美化广告账户
                    if (arrBaiduInfo.Length > 21)
                    {
                        IsBaiduNingMengAiMei = arrBaiduInfo[21];
                    }
                    else
                    {
                        IsBaiduNingMengAiMei = DefaultFlagValue;
                    }
                    //百度宁盟艾美化广告源
                    if (arrBaiduInfo.Length > 22)
                    {
                        BaiduNingMengAiMeiSourceType = arrBaiduInfo[22];
                    }
                    else
                    {
                        BaiduNingMengAiMeiSourceType = DefaultFlagValue;
                    }
                }
                if (arrBaiduInfo.Length > 23)
                {
                    IPV6 = arrBaiduInfo[23];
                }
                // Strings with more than 28 fields take the bought and searched keywords from
                // fields 28 and 29; shorter ones fall back to fields 2 and 3. For example, a
                // 5-field string sets BuyKey from field 2 and SearchKey from field 3, while a
                // 30-field string ignores those and uses 28 and 29.
                if (arrBaiduInfo.Length > 28)
                {
                    BuyKey = arrBaiduInfo[28];
                    ChannelBuyKey = BuyKey;
                }
                else if (arrBaiduInfo.Length > 2)
                {
                    BuyKey = arrBaiduInfo[2];
                    ChannelBuyKey = BuyKey;
                }
                if (arrBaiduInfo.Length > 29)
                {
                    SearchKey = arrBaiduInfo[29];
                    ChannelSearchKey = SearchKey;
                }
                else if (arrBaiduInfo.Length > 3)
                {
                    SearchKey = arrBaiduInfo[3];
                    ChannelSearchKey = SearchKey;
                }
                // PeldetraNotice carries the whole raw string, URL-encoded and behind the prefix, so
                // the separator character and any '|' survive being passed on.
                PeldetraNotice = PeldetraNoticePrefix + HttpUtility.UrlEncode(strBaiduInfo);
            }
            catch (Exception ex)
            {
                // A failure part-way leaves the properties set before it in place, and
                // PeldetraNotice is then not refreshed.
                ErrorLog.AddErrorLog(ex, "peldetraManager-PeldetraGetMlqVisitorCharString");
            }
        }

        /// <summary>
        /// 解除百度推广唤醒标记
        /// </summary>
        /// <param name="sourceType"></param>
        internal void AwakenTheBaiduFlag(EnumBdtgSourceType sourceType)
        {
            try
            {
                // isSwtType is true for every source other than Swt, and in that case nothing is
                // reset.
                bool isSwtType = sourceType != EnumBdtgSourceType.Swt;

                if (isSwtType)
                {
                    return;//非Swt来源不做设置
                }
                // Only visit-specific fields are reset. SearchKey, BuyKey, AdUserID, ChannelType,
                // Peldetra and DicPeldetraAndWordInfo keep their values.
                SourceType = EnumBdtgSourceType.Swt;
                //失效时间
                AwakeExpiration = System.DateTime.MaxValue;
                Location = string.Empty;
                PeldetraNotice = string.Empty;
                // With the flag at 0, the next parse rewrites it even when moreVisitCanAwakeType
                // is 1, because the keep rule needs the flag to be 1.
                AwakeFlag = 0;
                BaiduInstruction = string.Empty;
                InSiteVisitID = string.Empty;
                IsBaiduSupportInvite = false;

                IsBaiduNingMengAiMei = string.Empty;
                BaiduUID = string.Empty;
                BaiduNingMengAiMeiSourceType = string.Empty;

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "PeldetraGetMlqVisitorCharString");
            }
        }

        /// <summary>
        /// 访客初始化 百度推广字段信息
        /// </summary>
        /// <param name="strBaiduInfo"></param>
        /// <param name="sourceType"></param>
        /// <param name="isLandingPage"></param>
        internal void PeldetraGetMlqVisitorCharString(string strBaiduInfo, EnumBdtgSourceType sourceType, bool isLandingPage)
        {
            try
            {
                // Non-Swt sources return before any property changes, so this method never moves
                // SourceType away from its current value.
                if (sourceType != EnumBdtgSourceType.Swt)
                    return;
                SourceType = EnumBdtgSourceType.Swt;
                string strSearchKey = string.Empty;
                string strBuyKey = string.Empty;
                string strChannelType = string.Empty;
                string strAdUserID = string.Empty;
                string strLocation = string.Empty;
                string strPeldetraNotice = string.Empty;
                string strAwakeFlag = string.Empty;
                string strNingMengAiMei = string.Empty;

                // Each field except field 10 is URL-decoded after the split, so an encoded '|'
                // inside a value survives. Split returns at least one element, so the Length check
                // below is always met. For example, "kw|buy" sets SearchKey to "kw" and BuyKey to
                // "buy", and leaves strAwakeFlag empty.
                string[] arrBaiduInfo = strBaiduInfo.Split(new char[] { '|' });
                if (arrBaiduInfo.Length != 0)
                {
                    strSearchKey = HttpUtility.UrlDecode(arrBaiduInfo[0]);//关键词
                    SearchKey = strSearchKey;
                }
                if (arrBaiduInfo.Length > 1)
                {
                    strBuyKey = HttpUtility.UrlDecode(arrBaiduInfo[1]);//购买词
                    BuyKey = strBuyKey;
                }
                if (arrBaiduInfo.Length > 2)
                {
                    strChannelType = HttpUtility.UrlDecode(arrBaiduInfo[2]);//渠道类型
                    // ChannelType stores the channel mapped by PeldetraManager. The raw decoded
                    // value in strChannelType is what goes to the explanation and to the
                    // NingMengAiMei fallback.
                    if (BelnoRix.IsNotEmpty(strChannelType)) { ChannelType = PeldetraManager.GetPeldetraVisitorChannel(strChannelType); }
                }
                if (arrBaiduInfo.Length > 3)
                {
                    strAdUserID = HttpUtility.UrlDecode(arrBaiduInfo[3]);//广告账户id
                    AdUserID = strAdUserID;
                }
                if (arrBaiduInfo.Length > 4)
                {
                    strLocation = HttpUtility.UrlDecode(arrBaiduInfo[4]);//访客来源
                    Location = strLocation;
                }
                if (arrBaiduInfo.Length > 5)
                {
                    strPeldetraNotice = HttpUtility.UrlDecode(arrBaiduInfo[5]);//百度说明
                }

                if (arrBaiduInfo.Length > 6)
                {
                    strAwakeFlag = HttpUtility.UrlDecode(arrBaiduInfo[6]);
                }
                // The same keep-the-awake-flag rule as in SetBaiduTGCharString applies here. If
                // field 6 is absent, strAwakeFlag stays empty and goes through BelnoRix.ToInt.
                // BaiduUID is refreshed only when the flag is rewritten.
                if (PeldetraManager.moreVisitCanAwakeType != 1 || AwakeFlag != 1)
                {
                    AwakeFlag = BelnoRix.ToInt(strAwakeFlag);//弹出标记
                    if (arrBaiduInfo.Length > 8)
                    {
                        //访客百度账户
                        BaiduUID = HttpUtility.UrlDecode(arrBaiduInfo[8]);
                    }
                }
                // When the awake flag was kept and no account is stored yet, this fills BaiduUID
                // from field 8. A stored account is therefore never overwritten while the flag is
                // kept.
                if (string.IsNullOrEmpty(BaiduUID) && arrBaiduInfo.Length > 8)
                {
                    //访客百度账户
                    BaiduUID = HttpUtility.UrlDecode(arrBaiduInfo[8]);
                }
                if (arrBaiduInfo.Length > 7)
                {
                    //是否为百度宁盟艾美化广告账户
                    strNingMengAiMei = HttpUtility.UrlDecode(arrBaiduInfo[7]);

                }
                // The fallback maps the raw channel type, so an empty or missing field 7 still
                // yields a value for the explanation. This method never sets the
                // IsBaiduNingMengAiMei property itself.
                if (string.IsNullOrEmpty(strNingMengAiMei))
                {
                    //是否为百度宁盟艾美化广告账户
                    strNingMengAiMei = PeldetraManager.GetPeldetraVisitorChannel(strChannelType);
                }
                // Field 10 holds a JSON object of keyword to welcome-text pairs. Invalid JSON is
                // ignored, so DicPeldetraAndWordInfo keeps its earlier value, and it stays null if it
                // was never set.
                if (arrBaiduInfo.Length > 10)
                {
                    try
                    {
                        string strKeyWordObj = arrBaiduInfo[10];
                        if (BelnoRix.IsNotEmpty(strKeyWordObj))
                        {
                            DicPeldetraAndWordInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(strKeyWordObj);
                        }
                    }
                    catch
                    {
                    }
                }
                // The explanation uses the decoded local values, not the properties, so field 5
                // (strPeldetraNotice) reaches it without being stored on the model.
                BaiduInstruction = (string)PeldetraManager.PeldetraVisitorExplan_SWTZX_After(true, strSearchKey, strBuyKey, strChannelType, strNingMengAiMei, strAdUserID, strLocation, strPeldetraNotice, strAwakeFlag, isLandingPage);

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "PeldetraGetMlqVisitorCharString");
            }
        }
        /// <summary>
        /// 是否能具有百度客户端智能询问机器人功能
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        public bool IsChatUseBaiduIntelligentRobot(ModChatItem chatItem)
        {
            bool result = false;
            // Decides from the chat item's own BaiduTuiGuangInfo, not from this instance. Only
            // BDTG chats from either smart-consult source type qualify, and only when the operator
            // is not the one fixed value excluded here. The robot info must then also exist, with
            // ReleasedBaiduRobot equal to DefaultFlagValue.
            if (chatItem.AppType == EnumAppType.BDTG
                && (chatItem.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.ZhiNengZiXun || chatItem.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.NewZhiNengZiXun)
                && chatItem.Operator != "lzw")
            {
                //使用百度智能询问(单独影响工号，账号，大版本)
                if (chatItem.BaiduRobotInfo != null && chatItem.BaiduRobotInfo.ReleasedBaiduRobot == DefaultFlagValue)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 访客来源类型
        /// 根据来源值取出访客来源类型
        /// </summary>
        private EnumBdtgSourceType GetSwtSourceType(string[] strBaiduInfo)
        {
            try
            {
                string strAdSource = strBaiduInfo[0];
                switch (strAdSource)
                {
                    case "bdbox":
                        return EnumBdtgSourceType.BaiduBox;
                    case "telcom":
                        return EnumBdtgSourceType.Swt;
                    case "consult":
                        return EnumBdtgSourceType.ZhiNengZiXun;
                    case "newconsultative":
                        return EnumBdtgSourceType.NewZhiNengZiXun;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetSwtSourceType");
            }
            // Unknown values, an explicit "telcom" and any exception all give Swt, so a malformed
            // string is treated as coming from an Swt source.
            return EnumBdtgSourceType.Swt;
        }
    }
}
