/*
 * Holds an on/off switch and a list of token records for the open platform named by the class.
 * Each TecentToken carries string identifiers plus creation and update timestamps.
 */
using HistoryRecord.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace HistoryRecord.Model.Jsons
{
    /// <summary>
    /// 腾讯对话开放平台      
    /// </summary>
    public class TecentOpenPlatform
    {
        /// <summary>
        /// 't_ifshow_chatemploy_system':腾讯聊天机器人的技能-0否-1开启
        /// </summary>
        public bool IsEnabled { get; set; } = false;


        /// <summary>
        /// Starts null, not as an empty list, so readers must check for null before iterating.
        /// </summary>
        public List<TecentToken> TecentTokens { get; set; } = null;

    }

    public class TecentToken
    {
 
        public string ID { get; set; }
        /// <summary>
        /// 设备ID 
        /// </summary>
        public string Account_ID { get; set; }
        /// <summary>
        /// 软件ID
        /// </summary>
        public string Swt_ID { get; set; }

        /// <summary>
        /// 腾讯聊天会话ID
        /// </summary>
        public string Client_ID { get; set; }


        /// <summary>
        /// Both timestamps hold DateTime.MinValue until assigned.
        /// </summary>
        public DateTime CreatedTime { get; set; }
        public DateTime UpdateTime { get; set; }
    }
}
