namespace EllaTec.Codes.Model.Enum
{
    using System.ComponentModel;

    /// <summary>
    /// Numbers identify the channel a visitor or message came from, and each Description text is
    /// the label shown for it. The values are not contiguous because 19 is unassigned, so a channel
    /// number cannot be used as a list index.
    /// </summary>
    public enum EnumAppType
    {
        /// <summary>Not yet registered to a channel: the default of a new chat (ModChatItem.2); it stood in no piece.</summary>
        NoRegit = 0,
        /// <summary>
        /// 即时通讯
        /// </summary>
        [Description("商务通")]
        SWT = 1,
        /// <summary>
        /// 微博
        /// </summary>
        [Description("微博")]
        WB = 2,
        /// <summary>
        /// 百度推广
        /// </summary>
        [Description("百度推广")]
        BDTG = 3,
        /// <summary>
        /// 快应用
        /// </summary>
        [Description("快应用")]
        LKB = 4,
        /// <summary>
        /// 微信小程序
        /// </summary>
        [Description("微信小程序")]
        WKB = 5,
        /// <summary>
        /// 百度小程序
        /// </summary>
        [Description("百度小程序")]
        BDMA = 6,
        /// <summary>
        /// 微信公众号
        /// </summary>
        [Description("微信公众号")]
        WeChat = 7,
        /// <summary>
        /// 机器人
        /// </summary>
        [Description("机器人")]
        JQR = 8,
        /// <summary>
        /// 头条小程序
        /// </summary>
        [Description("头条小程序")]
        TouTiao = 9,
        /// <summary>
        /// 抖音小程序
        /// </summary>
        [Description("抖音小程序")]
        DouYin = 10,
        /// <summary>
        /// 抖音客服
        /// </summary>
        [Description("抖音")]
        DouYinKF = 11,
        /// <summary>
        /// 小鱼小客
        /// </summary>
        [Description("小鱼小客")]
        XiaoyuXiaoke = 12,
        /// <summary>
        /// 头条抖音推广
        /// </summary>
        [Description("头条抖音推广")]
        ByteDanceTG = 13,
        /// <summary>
        /// 搜狗推广
        /// </summary>
        [Description("搜狗推广")]
        SouGouTG = 14,
        /// <summary>
        /// 神马推广
        /// </summary>
        [Description("神马推广")]
        ALiOcpcTG = 15,
        /// <summary>
        /// 腾讯推广
        /// </summary>
        [Description("腾讯广告")]
        QQAdvert = 16,
        /// <summary>
        /// 360推广
        /// </summary>
        [Description("360推广")]
        TG360 = 17,
        /// <summary>
        /// 腾讯客服
        /// </summary>
        [Description("腾讯客服")]
        QQKF = 18,
        /// <summary>
        /// 快手
        /// </summary>
        [Description("快手私信")]
        KUAISHOU = 20,
        /// <summary>
        /// 小红书私信
        /// </summary>
        [Description("小红书私信")]
        XIAOHS = 21,
        /// <summary>
        /// B站推广
        /// </summary>
        [Description("Bilibili")]
        Bilibili = 22,

        /// <summary>
        /// 巨量引擎
        /// </summary>
        [Description("巨量引擎")]
        JULIANG = 23,
        /// <summary>
        /// 微信（CefAsyncTalkTree.7 使用；服务器的编号不在仓库中）
        /// </summary>
        Weixin692 = 24,
        /// <summary>
        /// 搜狗智能咨询（ModChatItem.7 只与它比较；服务器的编号不在仓库中：下一个空号）
        /// </summary>
        SogouZNZX = 25,
    }
}
