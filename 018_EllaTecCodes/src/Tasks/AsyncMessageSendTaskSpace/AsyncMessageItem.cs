/*
 * Describes one pending outgoing chat message: when it was created, when it should go out, the
 * chat identifiers it belongs to, and its content, source, description and freeze flag. Both
 * constructors stamp CreatedTime from the local clock, derive Ticks from it and clear Freeze, so
 * Ticks orders items by creation rather than by scheduled send time.
 */
using System;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Tasks.AsyncMessageSendTaskSpace
{
    /// <summary>
    /// 异步消息任务对象
    /// </summary>
    public class AsyncMessageItem
    {
        /// <summary>
        /// 消息任务创建时间
        /// </summary>
        public DateTime CreatedTime { get; set; }

        /// <summary>
        /// 消息预计发送时间
        /// </summary>
        public DateTime ScheduledSendTime { get; set; }

        /// <summary>
        /// 日期顺序排序索引
        /// </summary>
        public long Ticks { get; set; }

        /// <summary>
        /// 渠道ID
        /// </summary>
        public string Cid { get; set; }

        /// <summary>
        /// 会话Id
        /// </summary>
        public string Sid { get; set; }

        /// <summary>
        /// 站点ID
        /// </summary>
        public string SiteId { get; set; }

        /// <summary>
        /// 坐席名称
        /// </summary>
        public string OperatorName { get; set; }

        /// <summary>
        /// 访客名称
        /// </summary>
        public string GuestName { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string MsgContent { get; set; }

        /// <summary>
        /// 消息来源
        /// </summary>
        public string MsgSource { get; set; }

        /// <summary>
        /// 是否已冻结
        /// </summary>
        public bool Freeze { get; set; }

        /// <summary>
        /// 会话描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// A default item is due at once; the two DateTime.Now reads are separate, so
        /// ScheduledSendTime can differ from CreatedTime by a few ticks.
        /// </summary>
        public AsyncMessageItem()
        {
            this.Freeze = false;

            this.CreatedTime = DateTime.Now;
            this.ScheduledSendTime = DateTime.Now;
            // Ticks follows CreatedTime, not ScheduledSendTime: an item created at 10:00 for 10:05
            // sorts before one created at 10:01 for 10:02.
            this.Ticks = this.CreatedTime.Ticks;
        }

        public AsyncMessageItem(ModChatItem chatItem, DateTime scheduledSendTime, string msgContent, string msgSource = null, string description = null)
        {
            var hasChatItem = chatItem != null;

            this.CreatedTime = DateTime.Now;
            this.ScheduledSendTime = scheduledSendTime;
            this.Ticks = this.CreatedTime.Ticks;

            this.MsgContent = msgContent;
            this.MsgSource = msgSource;
            this.Freeze = false;
            this.Description = description;

            // With a null chatItem, Cid, SiteId, Sid, OperatorName and GuestName all stay null and
            // only the message fields are set.
            if (hasChatItem)
            {
                this.Cid = chatItem.SwtVisitorInfo.VisitorID;
                this.SiteId = chatItem.AppID;
                this.Sid = chatItem.SessionID;
                this.OperatorName = chatItem.Operator;
                this.GuestName = chatItem.GetCName();
            }
        }
    }
}
