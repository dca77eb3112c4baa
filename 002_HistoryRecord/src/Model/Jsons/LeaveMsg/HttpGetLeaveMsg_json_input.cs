/*
 * Request input for fetching messages of one site and user between statTime and endTime.
 */
using System;

namespace HistoryRecord.Model.Jsons.LeaveMsg
{
    // http请求 获取 留言数据 入参
    public class HttpGetLeaveMsg_json_input
    {
        public string siteid { get; set; }
        public string userid { get; set; }
        /// <summary>
        /// These two are DateTime values, unlike the string fields elsewhere, so their text form
        /// comes from the serializer.
        /// </summary>
        public DateTime statTime { set; get; }
        public DateTime endTime { set; get; }

    }
}
