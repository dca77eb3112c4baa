using System;

namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Explicit values are set on every member, so adding or reordering members cannot shift
    /// existing numbers; new channels should take the next unused value after 13.
    /// </summary>
    public enum TGRobotQuDaoHuaShuKindEnum
    {
        /// <summary>
        /// 网站推广机器人话术
        /// </summary>
        SWT = 0,

        /// <summary>
        /// 百度推广
        /// </summary>
        BaiduTGZNZX = 1,

        /// <summary>
        /// 头条广告
        /// </summary>
        ByteDanceTGZNZX = 2,

        /// <summary>
        /// 落地页机器人话术
        /// </summary>
        LandPage = 3,

        /// <summary>
        /// 搜狗推广
        /// </summary>
        SoGouTGZNZX = 4,

        /// <summary>
        /// TG360ZNZX is also a member of the AI-sync source enum, but with the value 1001 instead
        /// of 5, so converting between the two must go by name, not by number.
        /// </summary>
        TG360ZNZX = 5,

        TecentTGZNZX = 6,

        /// <summary>
        /// 神马推广
        /// </summary>
        ShenMaTGZNZX = 7,
        
        /// <summary>
        /// 小红书
        /// </summary>
        XiaoHongShu = 8,

        /// <summary>
        /// 抖音
        /// </summary>
        DouYinSiXin = 9,

        /// <summary>
        /// 快手
        /// </summary>
        KuaiShou = 10,
        JuLiang = 11,
        /// <summary>
        /// 微信
        /// </summary>
        WeChat = 12,
        /// <summary>
        /// B站
        /// </summary>
        Bilibili = 13
    }
}
