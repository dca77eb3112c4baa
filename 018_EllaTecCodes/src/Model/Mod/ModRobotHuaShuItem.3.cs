using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Routing result: the FenZhi fields describe the branch chosen, the others the script data
    /// IDs.
    /// </summary>
    public class ModRobotHuaShuItem
    {

        /// <summary>
        /// 话术类型
        /// </summary>
        public int FenZhiHuaShuType;

        /// <summary>
        /// 是否使用渠道
        /// </summary>
        public bool FenZhiIsUseQudao;

        /// <summary>
        /// 使用的渠道数据类型
        /// </summary>
        public int FenZhiQudaoKind;

        /// <summary>
        /// Branch copies of the three script IDs, matching getinfoid, getphoneid and
        /// phoneobtainedid in the router reply.
        /// </summary>
        public string FenZhiGetInfoID;
        public string FenZhiGetPhoneID;
        public string FenZhiPhoneObtainedID;


        /// <summary>
        /// get话术ID
        /// </summary>
        public string GetInfoID;

        /// <summary>
        /// get话术 的微信号，供给微信我与对方添加微信好友使用
        /// </summary>
        public string WeChatNumber;

        /// <summary>
        /// get话术获取手机号，供给复制到微信我与对方一致添加微信好友使用
        /// </summary>
        public string PhoneNumber;
        /// <summary>
        /// 是否获取号码
        /// </summary>

        public bool IsGetNumber;
        /// <summary>
        /// get话术获取名称，供给复制到微信我与对方一致添加微信好友使用
        /// </summary>
        public string WeChatCard;

        /// <summary>
        /// phone话术ID
        /// </summary>
        public string GetPhoneID;

        /// <summary>
        /// ID of the script used once a phone number has been obtained.
        /// </summary>
        public string PhoneObtainedID;

        /// <summary>
        /// Non-branch counterparts of FenZhiIsUseQudao and FenZhiQudaoKind.
        /// </summary>
        public bool IsUseQudao;

        public int QudaoKind;

        /// <summary>
        /// 话术记录类型
        /// </summary>
        public int HuaShuLogType;

    }
}
