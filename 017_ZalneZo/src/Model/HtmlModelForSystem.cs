using System.Collections.Generic;

namespace ZalneZo.Model
{
    /// <summary>
    /// Figures for the HTML visitor report, grouped by prefix: source, chat effect, chat
    /// statistics, invitation and visit, each with its own Explain text. The int counts start at
    /// zero, and the class never checks them against each other. For example, the chat effect
    /// buckets need not add up to ChatStatistics_EveryConversation. Visit_AverageEachTimePageTime
    /// is an int, so it cannot hold a fraction: 7 pages over 2 visits cannot be stored as 3.5. The
    /// strings and AccessSourceList stay null until assigned. AccessInfoList is different: it
    /// starts as an empty list, so entries can be added without a null check. AccessInfoList is a
    /// public field, not a property, so code that reflects over properties alone will not see it.
    /// </summary>
    public class HtmlModelForSystem
    {
        /// <summary>
        /// 好友链接
        /// </summary>
        public string FriendLink { get; set; }



        /// <summary>
        /// 访问来源列表
        /// </summary>
        public List<string> AccessSourceList { get; set; }



        /// <summary>
        /// 访问来源_网址
        /// </summary>
        public int Source_Url { get; set; }

        /// <summary>
        /// 访问来源_搜索引擎
        /// </summary>
        public int Source_SearchEngines { get; set; }

        /// <summary>
        /// 访问来源_外部链接进入
        /// </summary>
        public int Source_ExternalLinksEnter { get; set; }

        /// <summary>
        /// 访问来源_说明
        /// </summary>
        public string Source_Explain { get; set; }



        /// <summary>
        /// 聊天效果_没有聊天
        /// </summary>
        public int ChatEffect_NoChat { get; set; }

        /// <summary>
        /// 聊天效果_无效
        /// </summary>
        public int ChatEffect_Invalid { get; set; }

        /// <summary>
        /// 聊天效果_一般
        /// </summary>
        public int ChatEffect_Normal { get; set; }

        /// <summary>
        /// 聊天效果_良好
        /// </summary>
        public int ChatEffect_Good { get; set; }

        /// <summary>
        /// 聊天效果_非常好
        /// </summary>
        public int ChatEffect_VeryGood { get; set; }

        /// <summary>
        /// 聊天效果_说明
        /// </summary>
        public string ChatEffect_Explain { get; set; }



        /// <summary>
        /// 聊天统计_活跃对话
        /// </summary>
        public int ChatStatistics_ActiveDialogue { get; set; }

        /// <summary>
        /// 聊天统计_访客发送信息
        /// </summary>
        public int ChatStatistics_GuestSendInformation { get; set; }

        /// <summary>
        /// 聊天统计_全部对话
        /// </summary>
        public int ChatStatistics_EveryConversation { get; set; }

        /// <summary>
        /// 聊天统计_单条对话
        /// </summary>
        public int ChatStatistics_SingleDialogue { get; set; }

        /// <summary>
        /// 聊天统计_短对话
        /// </summary>
        public int ChatStatistics_SmallDialogue { get; set; }

        /// <summary>
        /// 聊天统计_发送信息
        /// </summary>
        public int ChatStatistics_SentInformation { get; set; }

        /// <summary>
        /// 聊天统计_说明
        /// </summary>
        public string ChatStatistics_Explain { get; set; }



        /// <summary>
        /// 邀请_接受邀请
        /// </summary>
        public int Invitation_AcceptInvitation { get; set; }

        /// <summary>
        /// 邀请_拒绝邀请
        /// </summary>
        public int Invitation_RefusingInvitation { get; set; }

        /// <summary>
        /// 邀请_说明
        /// </summary>
        public string Invitation_Explain { get; set; }



        /// <summary>
        /// 访问统计_累计时间
        /// </summary>
        public int Visit_AccumulativeTime { get; set; }

        /// <summary>
        /// 访问统计_累计页数
        /// </summary>
        public int Visit_AccumulativePageTime { get; set; }

        /// <summary>
        /// 访问统计_平均每次页数
        /// </summary>
        public int Visit_AverageEachTimePageTime { get; set; }

        /// <summary>
        /// 访问统计_大页面
        /// </summary>
        public int Visit_LargePages { get; set; }

        /// <summary>
        /// 访问统计_小页面
        /// </summary>
        public int Visit_SmallPages { get; set; }

        /// <summary>
        /// 访问统计_说明
        /// </summary>
        public string Visit_Explain { get; set; }



        /// <summary>
        /// 访问轨迹_访问轨迹
        /// </summary>
        public List<TrackInfo> AccessInfoList = new List<TrackInfo>();

       
    }
}
