/*
 * Holds a history-chat response: a success flag, error text, a total kept as a string, and a list
 * of DouYinHistoryChatItem records.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.JsonEntity.DouYin
{
    /// <summary>
    /// 抖音会话中消息记录
    /// </summary>
    public class DouYinHistoryChat
    {
        public bool success { get; set; }

        public string error { get; set; }

        public List<DouYinHistoryChatItem> list { get; set; }

        /// <summary>
        /// Starts the list empty so an instance built here never has a null list.
        /// </summary>
        public DouYinHistoryChat()
        {
            list = new List<DouYinHistoryChatItem>();
        }

        public string total { get; set; }
    }
}
