/*
 * Request body for deleting a message; id, tick and cid are all passed as strings.
 */
namespace HistoryRecord.Model.Jsons.LeaveMsg
{
    // http请求 删除 留言 入参
    public class HttpDelLeaveMsg_json_input
    {
        public string id { get; set; }
        public string tick { get; set; }
        public string cid { get; set; }
    }
}
