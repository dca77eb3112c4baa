/*
 * Carries one follow-up question with the time it was created and the time it should be sent; a
 * new instance has no question text.
 */
using System;

namespace EllaTec.Codes.Model.Mod
{
    public class ModRobotHuaShu_Answer_FollowUpQuestion
    {
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 计划发送时间
        /// </summary>
        public DateTime ScheduledSendTime { get; set; }
        /// <summary>
        /// 追问内容
        /// </summary>
        public string Question { get; set; }

        public ModRobotHuaShu_Answer_FollowUpQuestion()
        {
            this.CreateTime = DateTime.Now;
            // This value stays until a caller assigns an actual send time.
            this.ScheduledSendTime = DateTime.MinValue;
            this.Question = null;
        }
    }
}
