using System;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModSwtPoolSyncItem
    /// 类备注: 连线池数据同步单体类
    /// </summary>
    [Serializable]
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// 微博平台信息
        /// </summary>
        public ModWeiboInfo WeiboInfo { set { _weibo = value; } }
        /// <summary>
        /// Only a setter is exposed, so the field always holds a non-null instance until a caller
        /// assigns one, and nothing in this class reads it back.
        /// </summary>
        private ModWeiboInfo _weibo= new ModWeiboInfo();

        /// <summary>
        /// 微博发送人id
        /// </summary>
        public string WeiboOperator { get; set; }
        /// <summary>
        /// 微博发送人名称
        /// </summary>
        public string WeiboOperatorName { get; set; }

        /// <summary>
        /// 微博接收用户UID（订阅的UID）
        /// </summary>
        public string WeiboUID { get; set; }

        /// <summary>
        /// 微博发送消息内容
        /// </summary>
        public string WeiboMsg { get; set; }


        /// <summary>
        /// 微博事件类型
        /// </summary>
        public string WeiboWebHookType { get; set; }

        /// <summary>
        /// 微博消息时间戳
        /// </summary>
        public string WeiboMsgTimeStamp { get; set; }

        /// <summary>
        /// 客户网站来源地区
        /// </summary>
        public string ActiveAddrRegion { set; get; }

        /// <summary>
        /// 第三方渠道推广信息
        /// </summary>
        public ModBaiDuTuiGuangInfo TGInfo { set { _TGInfo = value; } get { return _TGInfo; } }
        /// <summary>
        /// The promotion info (readable too: copies of the seat read every property) starts as an empty
        /// instance rather than null.
        /// </summary>
        private ModBaiDuTuiGuangInfo _TGInfo = new ModBaiDuTuiGuangInfo();

        /// <summary>
        /// 游湖路由信息
        /// </summary>
        public ModSwtTravelRouteInfo TextRoutInfo { set { _textrouteinfo = value; }
            get { return _textrouteinfo; } }
        /// <summary>
        /// Starts as an empty route object, so the getter never returns null unless a caller
        /// assigns null.
        /// </summary>
        private ModSwtTravelRouteInfo _textrouteinfo = new ModSwtTravelRouteInfo();

        /// <summary>
        /// 腾讯睿帆推广关键字集合（508283）
        /// </summary>
        public ModChatMsgList RuiFanWordsInfo { set; get; }

        /// <summary>
        /// 百度推广关键字降级信息集合
        /// </summary>
        public ModSwtKeyWordLevelList ReduceLevelKeyWordItemInfo { set; get; }

        /// <summary>
        /// 微信号QQ
        /// </summary>
        public string WebChatToQQSention { set; get; }


        /// <summary>
        /// 客户访问路由Url(新)
        /// </summary>
        public string VisitUrl { set; get; }
    }
}
