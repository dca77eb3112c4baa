/*
 * One remark entry inside a returned message: name, time and remark text, with time kept as a
 * string.
 */
namespace HistoryRecord.Model.Jsons.LeaveMsg
{
    // 返回消息 里的备注
    public class NoteRemark
    {
        public string name { get; set; }
        public string time { get; set; }
        public string remark { get; set; }
    }
}
