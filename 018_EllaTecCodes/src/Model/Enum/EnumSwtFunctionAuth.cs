namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Codes are in the 100xx range, except XiaoYuXiaoKe at 20000. The numbers 10015 and 10024 are
    /// not used.
    /// </summary>
    public enum EnumSwtFunctionAuth
    {
        /// <summary>
        /// 目标域名权限
        /// </summary>
        Domains=10001,
        /// <summary>
        /// 发送访客信息功能权限
        /// </summary>
        SendVisitorInfo=10002,
        /// <summary>
        /// 用户历史数据同步功能
        /// </summary>
        HistorySyncSDK=10003,
        /// <summary>
        /// 广告系统功能权限
        /// </summary>
        AdvertSystem=10004,
        /// <summary>
        /// 关键词个性化功能权限
        /// </summary>
        KeyWordsIndividuation=10005,
        /// <summary>
        /// 关键词推送服务功能权限
        /// </summary>
        KeyWordsService=10006,
        /// <summary>
        /// 落地页客户端功能权限
        /// </summary>
        LandPageChatWindow = 10007,
        /// <summary>
        /// 快应用功能权限
        /// </summary>
        QuickApp = 10008,
        /// <summary>
        /// 机器人功能权限
        /// </summary>
        Robot = 10009,
        /// <summary>
        /// 语音包功能权限
        /// </summary>
        VoicePackage = 10010,
        /// <summary>
        /// 关键词触发自动回复功能权限
        /// </summary>
        KeyWordsAutoReplay=10011,
        /// <summary>
        /// 微博平台功能权限
        /// </summary>
        WeiBo =10012,
        /// <summary>
        /// 微信小程序功能权限
        /// </summary>
        WeiXinXiaoChengXu = 10013,
        /// <summary>
        /// 百度小程序功能权限
        /// </summary>
        BaiDuXiaoChengXu = 10014,
        /// <summary>
        /// 微信智能客服功能权限
        /// </summary>
        WeChat = 10016,
        /// <summary>
        /// 字节跳动(头条或抖音)小程序功能权限
        /// </summary>
        TouTiaoDouYinXiaoChengXu = 10017,
        /// <summary>
        /// 抖音客服
        /// </summary>
        DouYin = 10018,
        /// <summary>
        /// 云客座席功能权限
        /// </summary>
        YKZuoXiCount = 10019,
        /// <summary>
        /// 头条抖音推广功能权限
        /// </summary>
        ByteDanceTG = 10020,
        /// <summary>
        /// 小鱼小客功能权限
        /// </summary>
        XiaoYuXiaoKe = 20000,
        /// <summary>
        /// 不良信息提交功能权限
        /// </summary>
        SubmitArchive=10021,
        /// <summary>
        /// 业务定制页面权限
        /// </summary>
        CustomPage=10022,

        /// <summary>
        /// 智汇宝服务权限
        /// </summary>
        RobotZhiHuiBao =10023,

        /// <summary>
        /// 表单系统权限
        /// </summary>
        FormSystem = 10025,
        /// <summary>
        /// 腾讯客服系统
        /// </summary>
        QQKF = 10026,

        /// <summary>
        /// 快手系统
        /// </summary>
        KuaiShou = 10027,

        /// <summary>
        /// 第三方智能托管功能
        /// </summary>
        BaiduAIRobot = 10028,
        /// <summary>
        /// 小红书
        /// </summary>
        XiaoHS = 10029,

        /// <summary>
        /// 巨量引擎
        /// </summary>
        JuLiang = 10030,
    }
}
