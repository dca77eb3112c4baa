/*
 * Request body for changing a message's kind mark. All four fields are strings, so kind is sent as
 * text.
 */
namespace HistoryRecord.Model.Jsons.LeaveMsg
{
    // http请求 修改类型标记 入参
    public class HttpChangeLeaveMsgKind_json_input
    {
        public string id { get; set; }
        public string tick { get; set; }
        public string kind { get; set; }
        public string actnote { get; set; }

    }

}
