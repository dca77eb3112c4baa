/*
 * Numbers the app and channel kinds for archive records, each tagged with a System.ComponentModel
 * Description holding its Chinese display name, which code can read back by reflection.
 */
using System;
using System.ComponentModel;

namespace HistoryRecord.Model.Enum
{
    public enum EnumAppTypeForArchive {
        /// <summary>
        /// Starts at 1, so default(EnumAppTypeForArchive), which is 0, names no member.
        /// </summary>
        [Description("商务通")]
        SWT = 1, // 商务通
        [Description("微博")]
        WB=2, //微博
        [Description("百度推广")]
        BDTG=3, //百度推广
        [Description("快应用")]
        LKB=4, //快应用
        [Description("微信小程序")]
        WKB=5, // 微信小程序
        [Description("百度小程序")]
        BDMA=6, //百度小程序
        [Description("微信公众号")]
        WeChat=7, // 微信公众号
        [Description("机器人")]
        JQR=8, //机器人
        [Description("头条小程序")]
        TouTiao=9, 
        [Description("抖音小程序")]
        DouYin=10, 
        [Description("抖音")]
        DouYinKF=11, 
        [Description("小鱼小客")]
        XiaoyuXiaoke=12,
        [Description("头条抖音推广")]
        ByteDanceTG =13,
        [Description("搜狗推广")]
        SouGouTG=14, 
        [Description("神马推广")]
        ALiOcpcTG=15, 
        [Description("腾讯广告")]
        QQAdvert=16, 
        [Description("360推广")]
        TG360=17,
        [Description("腾讯客服")]
        QQKF = 18,
        /// <summary>
        /// The numbers skip 19: QQKF is 18 and KUAISHOU 20, so casting 19 gives an unnamed value
        /// with no Description.
        /// </summary>
        [Description("快手私信")]
        KUAISHOU = 20,
        [Description("小红书私信")]
        XIAOHS = 21,
        [Description("Bilibili")]
        Bilibili = 22,
        [Description("巨量引擎")]
        JULIANG = 23
    }
}
