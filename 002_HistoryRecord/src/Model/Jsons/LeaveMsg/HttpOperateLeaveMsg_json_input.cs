/*
 * Request body for an operation on a message, carrying a new state and kind plus a note, all as
 * strings.
 */
namespace HistoryRecord.Model.Jsons.LeaveMsg
{
    // http请求 留言操作 入参
    public class HttpOperateLeaveMsg_json_input
    {
        public string id { get; set; }
        public string tick { get; set; }
        public string state { get; set; }
        public string kind { get; set; }
        public string actnote { get; set; }
    }
}
