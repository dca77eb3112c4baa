/*
 * Numbers message kinds in blocks by range. General kinds run from 0 to 18, Weibo messages from
 * 1001 to 1008, Weibo events from 2001 to 2010, card and XiaoHS kinds sit in the 3000s, Juliang
 * kinds in the 4000s, and KfCard is 10000. Each value is set explicitly, so the order of
 * declaration has no effect on it.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumMsgType
    {
        Text = 0,
        Voice = 1,
        Image = 2,
        File = 3,
        Video = 4,
        ClickMenu = 5,
        Subscribe = 6,
        Unsubscribe = 7,
        Location = 8,
        ImageText = 9,
        ChatTransfer = 10,
        AutoText = 11,
        NMGoods = 12,
        NMYouhuiQuan = 13,
        DouYinKFEmojo = 14,
        NMAnLi = 15,
        WXMMLocatioin = 16,//微信MM主订单发送位置信息
        SwtForm=17,
        CiteMsg =18,

        /// <summary>
        /// 微博文本消息
        /// </summary>
        WeiboText = 1001,
        /// <summary>
        /// 微博位置消息
        /// </summary>
        WeiboLocation = 1002,
        /// <summary>
        /// 微博语音消息
        /// </summary>
        WeiboVoice = 1003,
        /// <summary>
        /// 微博图片消息
        /// </summary>
        WeiboImage = 1004,
        /// <summary>
        /// 微博微博
        /// </summary>
        WeiboArticle = 1005,
        /// <summary>
        /// 微博评论
        /// </summary>
        WeiboComment = 1006,
        /// <summary>
        /// 微博表态
        /// </summary>
        WeiboAttitude = 1007,
        /// <summary>
        /// 微博视频
        /// </summary>
        WeiboVideo = 1008,
        /// <summary>
        /// 微博关注
        /// </summary>
        WeiboFollow = 2001,
        /// <summary>
        /// 微博取消关注
        /// </summary>
        WeiboUnFollow = 2002,
        /// <summary>
        /// These Weibo event kinds continue the 2001 block in steps of one, ending at
        /// WeiboUploadLocation, 2010.
        /// </summary>
        WeiboSubscription = 2003,
        WeiboUnSubscription = 2004,
        WeiboScan = 2005,
        WeiboUnFollowScan = 2006,
        WeiboAt = 2007,
        WeiboMenuClick = 2008,
        WeiboMenuJumpUrl = 2009,
        WeiboUploadLocation = 2010,
        /// <summary>
        /// Douyin and card kinds share the 3000 block with the XiaoHS kinds declared below. 3000,
        /// 3006, 3007 and 3008 are used here, and 3001 to 3005 below.
        /// </summary>
        DouyinMiniCard = 3000,
        KeepFundsCard = 3006,
        QuestionCard = 3007,
        QrCard = 3008,
        /// <summary>
        /// KfCard stands alone at 10000. The XiaoHS values after it still fall between 3001 and
        /// 3005, because each is set explicitly.
        /// </summary>
        KfCard = 10000,
        /// <summary>
        /// 小红书后台消息类型
        /// </summary>
        XiaoHSCard = 3001,
        XiaoHSLuoDi = 3002,
        XiaoHSLiuZi = 3003,
        XiaoHSJyk = 3005,

        /// <summary>
        /// XiaoHSHistoryImg is declared after 3005 but holds 3004. Enum.GetValues lists members by
        /// value, so it appears before XiaoHSJyk.
        /// </summary>
        XiaoHSHistoryImg =3004,//客服发给访客的历史消息映射图片

        /// <summary>
        /// Juliang kinds open the 4000 block, and Emoji follows at 4002.
        /// </summary>
        JuliangliuZI =4000,
        //巨量引擎卡片消息类型
        JuliangQcard = 4001,
        //微信表情消息，内容为 JSON（ExportChatHistoryUtil 使用；服务器的编号不在仓库中）
        Emoji = 4002,
    }
}
